/*
 * Defines a key format, a priority and a timeout for each item the content manager caches, and
 * removes selected portal-scoped entries from the DotNetNuke data cache. Each key is a composite
 * format string whose {n} placeholders string.Format fills with ids or a language. Each clear
 * method builds its key that way and passes it to DataCache.RemoveCache. The clear methods do not
 * read the public key constants; they format interned strings returned by
 * Lookup.StringDecoder.Decode. No state is held, so the clear methods can be called in any order.
 */
using System.Runtime.CompilerServices;
using System.Web.Caching;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;

namespace Cms.Caching {
    /// <summary>
    /// Each cached item is described by three constants sharing a prefix: Key, Priority and
    /// Timeout.
    /// </summary>
    internal class CacheManager {
        /// <summary>
        /// With portalId 3 this format yields CMS_SPSubSiteCollectionCache_3.
        /// </summary>
        public const string SubSiteCollectionCacheKey = "CMS_SPSubSiteCollectionCache_{0}";

        /// <summary>
        /// ASP.NET evicts High-priority entries under memory pressure only after Normal ones.
        /// </summary>
        public const CacheItemPriority SubSiteCollectionCachePriority = CacheItemPriority.High;

        /// <summary>
        /// The timeout is a plain integer; its unit is set by whatever code inserts the entry.
        /// </summary>
        public const int SubSiteCollectionCacheTimeout = 60;

        /// <summary>
        ///   Cache definition for Content manager SubSiteCollection alias
        /// </summary>
        public const string SubSiteCollectionCacheKeyAlias = "CMS_SPSubSiteCollectionCache_{0}";

        /// <summary>
        /// The alias key has the same format text as SubSiteCollectionCacheKey, so for the same
        /// portal both name one cache entry.
        /// </summary>
        public const CacheItemPriority SubSiteCollectionCacheAliasPriority = CacheItemPriority.High;

        public const int SubSiteCollectionCacheAliasTimeout = 60;

        /// <summary>
        /// Two placeholders: with 0 and 5 this formats to CMS_ContentTypeCache_0_5.
        /// </summary>
        public const string ContentTypeCacheKey = "CMS_ContentTypeCache_{0}_{1}";

        public const CacheItemPriority ContentTypeCachePriority = CacheItemPriority.High;

        public const int ContentTypeCacheTimeout = 20;

        public const string ContentTypePermissionCacheKey = "CMS_ContentTypePermissionCache_{0}";

        public const CacheItemPriority ContentTypePermissionCachePriority = CacheItemPriority.High;

        public const int ContentTypePermissionCacheTimeout = 20;

        public const string ContentTypeFieldDefinitionCacheKey = "CMS_ContentTypeFiledDefinitionCache_{0}_{1}";

        public const CacheItemPriority ContentTypeFieldDefinitionCachePriority = CacheItemPriority.High;

        public const int ContentTypeFieldDefinitionCacheTimeout = 20;

        /// <summary>
        ///   Cache definition for ContentTypeFiledDefinition option
        /// </summary>
        public const string ContentTypeFieldDefinitionOptionCacheKey = "CMS_ContentTypeFiledDefinitionOptionCache_{0}_{1}_{2}";

        /// <summary>
        /// Unlike the other content-type entries, field definition options use Normal priority, so
        /// they are evicted before the High ones.
        /// </summary>
        public const CacheItemPriority ContentTypeFieldDefinitionOptionCachePriority = CacheItemPriority.Normal;

        public const int ContentTypeFieldDefinitionOptionCacheTimeout = 20;

        /// <summary>
        /// Three placeholders, and every one needs an argument, because string.Format throws
        /// FormatException when a placeholder index has no matching argument.
        /// </summary>
        public const string CategoryCategoriesCacheKey = "Category_Categorys_{0}_{1}_{2}";

        public const CacheItemPriority CategoryCategoriesCachePriority = CacheItemPriority.High;

        public const int CategoryCategoriesCacheTimeout = 20;

        /// <summary>
        /// No underscore before {0}: with 1 and 23 this gives Category_CategoryPathDictionary1_23.
        /// </summary>
        public const string CategoryPathDictionaryCacheKey = "Category_CategoryPathDictionary{0}_{1}";

        public const CacheItemPriority CategoryPathDictionaryCachePriority = CacheItemPriority.High;

        public const int CategoryPathDictionaryCacheTimeout = 20;

        public const string CategoryPermissionsCacheKey = "Category_CategoryPermissions_{0}";

        public const CacheItemPriority CategoryPermissionsCachePriority = CacheItemPriority.High;

        public const int CategoryPermissionsCacheTimeout = 20;

        /// <summary>
        /// Archive entries use Normal priority and a timeout of 1, the smallest value here, against
        /// 20 for most items and 60 for the sub-site entries.
        /// </summary>
        public const string ArchiveArchivesCacheKey = "Archive_Archives_{0}_{1}_{2}";

        public const CacheItemPriority ArchiveArchivesCachePriority = CacheItemPriority.Normal;

        public const int ArchiveArchivesCacheTimeout = 1;

        public const string ArchivePathDictionaryCacheKey = "Archive_ArchivePathDictionary_{0}_{1}";

        public const CacheItemPriority ArchivePathDictionaryCachePriority = CacheItemPriority.Normal;

        public const int ArchivePathDictionaryCacheTimeout = 1;

        public const string ArchivePermissionsCacheKey = "Archive_ArchivePermissions_{0}_{1}";

        public const CacheItemPriority ArchivePermissionsCachePriority = CacheItemPriority.Normal;

        public const int ArchivePermissionsCacheTimeout = 1;

        /// <summary>
        /// Neither placeholder has a separator: with 4 and 7 this gives Tag_Tags47.
        /// </summary>
        public const string TagsCacheKey = "Tag_Tags{0}{1}";

        public const CacheItemPriority TagsCachePriority = CacheItemPriority.Normal;

        public const int TagsCacheTimeout = 20;

        public const string TemplatesCacheKey = "Template_Templates{0}";

        public const CacheItemPriority TemplatesCachePriority = CacheItemPriority.Normal;

        public const int TemplatesCacheTimeout = 20;

        public const string ArchiveViewSettingsCacheKey = "ArchiveViewSettings_{0}";

        public const CacheItemPriority ArchiveViewSettingsCachePriority = CacheItemPriority.Normal;

        public const int ArchiveViewSettingsCacheTimeout = 20;

        /// <summary>
        /// The only view-settings key with three placeholders; the other view-settings keys take a
        /// single value.
        /// </summary>
        public const string FlashBannerViewSettingsCacheKey = "FlashBannerViewSettings_{0}_{1}_{2}";

        public const CacheItemPriority FlashBannerViewSettingsCachePriority = CacheItemPriority.Normal;

        public const int FlashBannerViewSettingsCacheTimeout = 20;

        public const string SpecialListViewSettingsCacheKey = "SpecialListViewSettings_{0}";

        public const CacheItemPriority SpecialListViewSettingsCachePriority = CacheItemPriority.Normal;

        public const int SpecialListViewSettingsCacheTimeout = 20;

        public const string ArchiveListViewSettingsCacheKey = "ArchiveListViewSettings_{0}";

        public const CacheItemPriority ArchiveListViewSettingsCachePriority = CacheItemPriority.Normal;

        public const int ArchiveListViewSettingsCacheTimeout = 20;

        /// <summary>
        /// No placeholders, so this key names a single entry whatever portal is being served.
        /// </summary>
        public const string LicenceCacheKey = "CMS_LicenceCache";

        public const CacheItemPriority LicenceCachePriority = CacheItemPriority.Normal;

        public const int LicenceCacheTimeout = 20;

        /// <summary>
        /// NoInlining keeps each clear method visible as its own frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void ClearSubSiteCollectionCache(int portalId) {
            // Formats a Decode string with portalId as its only argument and removes that entry; a
            // placeholder beyond {0} in that string would throw FormatException.
            DataCache.RemoveCache(string.Format(string.Intern(Lookup.StringDecoder.Decode("", 1391258959)), portalId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void ClearCacheForPortalLanguage(int portalId) {
            // string.Format gets three arguments: portalId, a second Decode string and the
            // portal's active language from PortalController.GetActivePortalLanguage. The removed
            // key therefore follows the current language, and arguments the format does not
            // reference are ignored.
            DataCache.RemoveCache(string.Format(string.Intern(Lookup.StringDecoder.Decode("", 1356959326)), portalId, string.Intern(Lookup.StringDecoder.Decode("", 1387414380)), PortalController.GetActivePortalLanguage(portalId)));
        }

        /// <summary>
        ///   Clears the cache entry for a portal and its active language
        /// </summary>
        /// <param name="portalId">Portal ID</param>
        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void ClearPortalLanguageCache(int portalId) {
            // Same pattern with two arguments, portalId and then the active language. The language
            // is read on every call, so clearing after a language switch targets the new
            // language's entry, not the old one.
            DataCache.RemoveCache(string.Format(string.Intern(Lookup.StringDecoder.Decode("", 1461551227)), portalId, PortalController.GetActivePortalLanguage(portalId)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void ClearContentTypeCache(int portalId) {
            // Removes one key per portal, formatted from portalId only.
            DataCache.RemoveCache(string.Format(string.Intern(Lookup.StringDecoder.Decode("", 943992134)), portalId));
        }

        /// <summary>
        ///   Clears the field definition option cache
        /// </summary>
        /// <param name="portalId">Portal ID</param>
        /// <param name="contentTypeId">Content type ID</param>
        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void ClearFieldDefinitionOptionCache(int portalId, int contentTypeId) {
            // Formats portalId and contentTypeId into the key, so only the options cached for that
            // one content type in that portal are removed.
            DataCache.RemoveCache(string.Format(string.Intern(Lookup.StringDecoder.Decode("", 371845890)), portalId, contentTypeId));
        }
    }
}
