/*
 * Reads and writes articles, each stored as several versions per culture, through
 * DataProvider.Instance(), and keeps one cached list of versions per portal, article and culture.
 * GetArchive fills that cache from GetArchives, while UpdateArchive and RemoveArchive write to the
 * database and then drop the same entry, built by CacheKey from a culture that Culture has filled
 * in. Both writers also record an audit event, and UpdateArchive saves the article's permissions
 * once its ArcId is known. FormatBody and NormalizeLinks stand apart, rewriting src and background
 * links in an article body so they point into the portal's home directory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cms.Auditing;
using Cms.Caching;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using GalvaRio.ContentManager;
using GalvaRio.ContentManager.Components.Business;

namespace ContentRendering
{
    /// <summary>Articles (archives) with their versions, images, secondary categories and relations, over the DataProvider.</summary>
    public class ArchiveController
    {
        /// <summary>
        /// A null or empty code means the portal's active language; any other code is returned as
        /// given. Cache keys are built from this result, so a caller passing null and one naming
        /// that language explicitly share one entry.
        /// </summary>
        static string Culture(int portalId, string cultureCode)
        {
            return string.IsNullOrEmpty(cultureCode) ? PortalController.GetActivePortalLanguage(portalId) : cultureCode;
        }

        /// <summary>
        /// Receives portal, article and culture in that order; GetArchive, UpdateArchive and
        /// RemoveArchive must all build the key this way, or a write would clear a different entry
        /// than reads fill.
        /// </summary>
        static string CacheKey(int portalId, int arcId, string cultureCode)
        {
            return string.Format(CacheManager.ArchiveArchivesCacheKey, portalId, arcId, cultureCode);
        }

        /// <summary>
        /// Read anew on each access, so RecycleArchive, which logs after UpdateArchive, asks
        /// UserController twice.
        /// </summary>
        static int CurrentUserId
        {
            get { return UserController.GetCurrentUserInfo().UserID; }
        }

        #region Reading

        /// <summary>Every version of an article in a culture, newest first.</summary>
        public List<ArchiveInfo> GetArchives(int portalId, int arcId, string cultureCode)
        {
            // Sorting by Version and then by ItemId fixes the order when two rows share a version:
            // (V3, item 8), (V3, item 12) and (V2, item 10) come out as item 12, item 8, item 10.
            // GetArchive takes the first matching entry of this order.
            return CBO.FillCollection<ArchiveInfo>(DataProvider.Instance().GetArchivesByArcId(portalId, arcId, Culture(portalId, cultureCode)))
                .OrderByDescending(a => a.Version).ThenByDescending(a => a.ItemId).ToList();
        }

        /// <summary>An article as readers see it: its newest published version (a version's own flag is IsActive), or with
        /// showNonPublished its newest version.</summary>
        public ArchiveInfo GetArchive(int portalId, int arcId, bool showNonPublished, string cultureCode, bool ignoreCache)
        {
            // Normalising the culture first makes the cache key the same one UpdateArchive and
            // RemoveArchive clear.
            cultureCode = Culture(portalId, cultureCode);
            string key = CacheKey(portalId, arcId, cultureCode);
            // With ignoreCache the cache is not read, but the fresh list is still written below,
            // which refreshes the entry for later callers. The as cast yields null both on a miss
            // and for any other object stored under the key, and either case leads to a reload.
            var versions = ignoreCache ? null : DataCache.GetCache(key) as List<ArchiveInfo>;
            if (versions == null)
            {
                versions = GetArchives(portalId, arcId, cultureCode);
                // The whole list is cached, not the chosen version, so calls with and without
                // showNonPublished share one entry; an empty list is cached too. The ArchiveInfo
                // objects in it are shared with every caller until the entry expires, so changing
                // a returned version changes the cached one.
                DataCache.SetCache(key, versions, TimeSpan.FromMinutes(CacheManager.ArchiveArchivesCacheTimeout));
            }
            // With V3 not active and V2 active, showNonPublished false returns V2 and true returns
            // V3; if no version is active and showNonPublished is false, the result is null.
            return versions.FirstOrDefault(a => showNonPublished || a.IsActive);
        }

        /// <summary>The article version stored under an item id.</summary>
        public ArchiveInfo GetArchiveCategoryInfo(int itemId)
        {
            // Reads straight from the database by item id, bypassing the cache, so it can see
            // versions GetArchive has not reloaded yet.
            return CBO.FillObject<ArchiveInfo>(DataProvider.Instance().GetArchiveByItemId(itemId));
        }

        /// <summary>How many versions of an article are kept: the module option, or one when versions are off.</summary>
        public int GetMaxVersions(int portalId)
        {
            ModuleSettings.SettingsCache moduleSettings = ModuleSettings.SettingsCache.GetOrCreate(portalId, Null.NullInteger);
            // When GetIsDirty() is false the answer is 1; otherwise GetMaxRetries() is raised to
            // at least 1, so 0 or -3 give 1 and 5 gives 5. RecycleArchive passes this value to
            // UpdateArchive as maxVersions.
            return moduleSettings.GetIsDirty() ? Math.Max(1, moduleSettings.GetMaxRetries()) : 1;
        }

        /// <summary>
        /// Collects the article's secondary categories keyed by CategoryId. The indexer assignment
        /// lets a later row with the same CategoryId replace an earlier one instead of throwing as
        /// Add would, and cultureCode is passed on without the fallback Culture applies.
        /// </summary>
        public Dictionary<int, ViceCategory> GetViceCategories(int arcId, string cultureCode)
        {
            var categories = new Dictionary<int, ViceCategory>();
            foreach (ViceCategory category in CBO.FillCollection<ViceCategory>(DataProvider.Instance().GetViceCategoriesByArchiveId(arcId, cultureCode)))
                categories[category.CategoryId] = category;
            return categories;
        }

        public List<RelatedArchive> GetRelatedArchives(int arcId, bool showPublished, string cultureCode)
        {
            // Like GetViceCategories, this neither normalises cultureCode nor caches the result.
            return CBO.FillCollection<RelatedArchive>(DataProvider.Instance().GetRelatedArchivesByArchiveId(arcId, showPublished, cultureCode));
        }

        /// <summary>The images found in an article's content (ImageInfo items).</summary>
        public ArrayList GetArchiveImages(int portalId, int arcId)
        {
            // The non-generic FillCollection with typeof(ImageInfo) returns an ArrayList whose
            // items callers must cast to ImageInfo.
            return CBO.FillCollection(DataProvider.Instance().GetArchiveImages(portalId, arcId), typeof(ImageInfo));
        }

        #endregion

        #region Writing

        /// <summary>Adds a new article (ArcId &lt;= 0) or a new version of it (newVersion), else updates its current version.</summary>
        public void UpdateArchive(ArchiveInfo archive, int maxVersions, bool newVersion)
        {
            var a = archive;
            // The culture is normalised on the caller's own object before anything is stored, and
            // the same value later builds the cache key that is cleared, so a null CultureCode
            // ends up as the portal's active language.
            a.CultureCode = Culture(a.PortalID, a.CultureCode);
            // A missing DefaultCultureCode falls back to the article's own culture; only the add
            // path sends it to the provider.
            if (string.IsNullOrEmpty(a.DefaultCultureCode))
                a.DefaultCultureCode = a.CultureCode;
            int userId = CurrentUserId;
            // A brand-new article (ArcId 0 or less) and a new version of an existing one both go
            // through AddArchive; only an existing article without newVersion is updated in place.
            if (a.ArcId <= 0 || newVersion)
            {
                // Captured before ArcId is overwritten below, because the audit choice after the
                // call depends on the id the caller passed.
                bool isNew = a.ArcId <= 0;
                // The ref argument needs an initialised local; it starts as the incoming ItemId
                // and receives the item id the provider hands back, which is copied onto the
                // object afterwards.
                int itemId = a.ItemId;
                // A new article passes Null.NullInteger for the id and a new version passes the
                // existing ArcId; either way the returned ArcId is stored on the object. The
                // creator stays CreateByUser when positive, else the current user. Arguments are
                // positional and many share a type, so swapping two compiles and stores values in
                // the wrong columns; the order must match the provider signature exactly.
                a.ArcId = DataProvider.Instance().AddArchive(isNew ? Null.NullInteger : a.ArcId, a.PortalID, a.CategoryId, a.ContentTypeId,
                    a.DetailTabId, a.DetailTemplate, a.UnauthorizedDetailTemplate, a.SpecialListTemplate, a.PermissionControl, a.Property, a.Money,
                    a.ArcOrder, a.PubDate, a.StartDate, a.EndDate, a.Flag, a.Click, a.IsDeleted, a.IsPublished, a.PublishedDate, a.Litpic,
                    a.AllowComments, a.PermaLink, a.DownloadImage, a.Copyright, a.DisplayCopyright, a.CommentCount,
                    a.CreateByUser > 0 ? a.CreateByUser : userId, a.CultureCode, a.DefaultCultureCode, a.Author, a.Source, a.Keywords,
                    a.Description, a.Summary, a.ArcContent, a.Version, a.StateID, a.Title, a.ShortTitle, a.SEOTitle, maxVersions, ref itemId,
                    a.HeadingTextGroup2Item1, a.HeadingTextGroup2Item2, a.HeadingTextGroup2Item3, a.HeadingTextGroup2Item4, a.HeadingTextGroup2Item5,
                    a.HeadingTextGroup2Item6, a.HeadingTextGroup2Item7, a.HeadingTextGroup2Item8, a.HeadingTextGroup2Item9, a.HeadingTextGroup2Item10,
                    a.HeadingTextGroup5Item1, a.HeadingTextGroup5Item2, a.HeadingTextGroup5Item3, a.HeadingTextGroup5Item4, a.HeadingTextGroup5Item5,
                    a.HeadingTextGroup5Item6, a.KeyTextGroup2Item1, a.KeyTextGroup2Item2, a.KeyTextGroup2Item3, a.KeyTextGroup2Item4,
                    a.KeyTextGroup2Item5, a.KeyTextGroup2Item6, a.MemoTextItem1, a.MemoTextItem2, a.MemoTextItem3, a.MemoTextItem4, a.MemoTextItem5,
                    a.OptionalIntItem1, a.OptionalIntItem2, a.OptionalIntItem3, a.OptionalIntItem4, a.OptionalIntItem5, a.OptionalIntItem6,
                    a.OptionalIntItem7, a.OptionalIntItem8, a.OptionalFlagItem1, a.OptionalFlagItem2, a.OptionalFlagItem3, a.OptionalFlagItem4,
                    a.OptionalFlagItem5, a.OptionalFlagItem6, a.OptionalFlagItem7, a.OptionalFlagItem8, a.OptionalDateItem1, a.OptionalDateItem2,
                    a.OptionalDateItem3, a.OptionalDateItem4, a.OptionalDateItem5, a.OptionalDateItem6, a.OptionalDateItem7, a.OptionalDateItem8,
                    a.OptionalDecimalItem1, a.OptionalDecimalItem2, a.OptionalDecimalItem3, a.OptionalDecimalItem4, a.OptionalDecimalItem5,
                    a.OptionalDecimalItem6, a.OptionalDecimalItem7, a.OptionalDecimalItem8,
                    a.LabelTextGroup2Item1, a.LabelTextGroup2Item2, a.LabelTextGroup2Item3, a.LabelTextGroup2Item4, a.LabelTextGroup2Item5,
                    a.LabelTextGroup2Item6, a.LabelTextGroup2Item7, a.LabelTextGroup2Item8, a.LabelTextGroup2Item9, a.LabelTextGroup2Item10,
                    a.LabelTextGroup5Item1, a.LabelTextGroup5Item2, a.LabelTextGroup5Item3, a.LabelTextGroup5Item4, a.LabelTextGroup5Item5, a.Text1,
                    a.Text2, a.Text3, a.Text4, a.Text5, a.Text6, a.Text7, a.Text8, a.Text9, a.Text10, a.Text11, a.Text12,
                    a.IntValue1, a.IntValue2, a.IntValue3, a.IntValue4, a.IntValue5, a.IntValue6, a.IntValue7, a.IntValue8,
                    a.BoolValue1, a.BoolValue2, a.BoolValue3, a.BoolValue4, a.BoolValue5, a.BoolValue6, a.BoolValue7, a.BoolValue8,
                    a.Date1, a.Date2, a.Date3, a.Date4, a.Date5, a.Date6, a.Date7, a.Date8,
                    a.Amount1, a.Amount2, a.Amount3, a.Amount4, a.Amount5, a.Amount6, a.Amount7, a.Amount8);
                a.ItemId = itemId;
                // A new article is logged as a create, a new version of an existing one as an
                // edit.
                AuditLogger.LogArchiveEvent(isNew ? AuditLogger.CreateArchiveAction : AuditLogger.EditArchiveAction, a,
                    PortalController.GetCurrentPortalSettings(), userId);
            }
            else
            {
                // The in-place update sends the current user where AddArchive sends the creator,
                // passes ItemId by value to pick the version row, and sends no DefaultCultureCode.
                DataProvider.Instance().UpdateArchive(a.ArcId, a.PortalID, a.CategoryId, a.ContentTypeId, a.DetailTabId, a.DetailTemplate,
                    a.UnauthorizedDetailTemplate, a.SpecialListTemplate, a.PermissionControl, a.Property, a.Money, a.ArcOrder, a.PubDate,
                    a.StartDate, a.EndDate, a.Flag, a.Click, a.IsDeleted, a.IsPublished, a.PublishedDate, a.Litpic, a.AllowComments, a.PermaLink,
                    a.DownloadImage, a.Copyright, a.DisplayCopyright, a.CommentCount, userId, a.CultureCode, a.Author, a.Source, a.Keywords,
                    a.Description, a.Summary, a.ArcContent, a.Version, a.StateID, a.Title, a.ShortTitle, a.SEOTitle, maxVersions, a.ItemId,
                    a.HeadingTextGroup2Item1, a.HeadingTextGroup2Item2, a.HeadingTextGroup2Item3, a.HeadingTextGroup2Item4, a.HeadingTextGroup2Item5,
                    a.HeadingTextGroup2Item6, a.HeadingTextGroup2Item7, a.HeadingTextGroup2Item8, a.HeadingTextGroup2Item9, a.HeadingTextGroup2Item10,
                    a.HeadingTextGroup5Item1, a.HeadingTextGroup5Item2, a.HeadingTextGroup5Item3, a.HeadingTextGroup5Item4, a.HeadingTextGroup5Item5,
                    a.HeadingTextGroup5Item6, a.KeyTextGroup2Item1, a.KeyTextGroup2Item2, a.KeyTextGroup2Item3, a.KeyTextGroup2Item4,
                    a.KeyTextGroup2Item5, a.KeyTextGroup2Item6, a.MemoTextItem1, a.MemoTextItem2, a.MemoTextItem3, a.MemoTextItem4, a.MemoTextItem5,
                    a.OptionalIntItem1, a.OptionalIntItem2, a.OptionalIntItem3, a.OptionalIntItem4, a.OptionalIntItem5, a.OptionalIntItem6,
                    a.OptionalIntItem7, a.OptionalIntItem8, a.OptionalFlagItem1, a.OptionalFlagItem2, a.OptionalFlagItem3, a.OptionalFlagItem4,
                    a.OptionalFlagItem5, a.OptionalFlagItem6, a.OptionalFlagItem7, a.OptionalFlagItem8, a.OptionalDateItem1, a.OptionalDateItem2,
                    a.OptionalDateItem3, a.OptionalDateItem4, a.OptionalDateItem5, a.OptionalDateItem6, a.OptionalDateItem7, a.OptionalDateItem8,
                    a.OptionalDecimalItem1, a.OptionalDecimalItem2, a.OptionalDecimalItem3, a.OptionalDecimalItem4, a.OptionalDecimalItem5,
                    a.OptionalDecimalItem6, a.OptionalDecimalItem7, a.OptionalDecimalItem8,
                    a.LabelTextGroup2Item1, a.LabelTextGroup2Item2, a.LabelTextGroup2Item3, a.LabelTextGroup2Item4, a.LabelTextGroup2Item5,
                    a.LabelTextGroup2Item6, a.LabelTextGroup2Item7, a.LabelTextGroup2Item8, a.LabelTextGroup2Item9, a.LabelTextGroup2Item10,
                    a.LabelTextGroup5Item1, a.LabelTextGroup5Item2, a.LabelTextGroup5Item3, a.LabelTextGroup5Item4, a.LabelTextGroup5Item5, a.Text1,
                    a.Text2, a.Text3, a.Text4, a.Text5, a.Text6, a.Text7, a.Text8, a.Text9, a.Text10, a.Text11, a.Text12,
                    a.IntValue1, a.IntValue2, a.IntValue3, a.IntValue4, a.IntValue5, a.IntValue6, a.IntValue7, a.IntValue8,
                    a.BoolValue1, a.BoolValue2, a.BoolValue3, a.BoolValue4, a.BoolValue5, a.BoolValue6, a.BoolValue7, a.BoolValue8,
                    a.Date1, a.Date2, a.Date3, a.Date4, a.Date5, a.Date6, a.Date7, a.Date8,
                    a.Amount1, a.Amount2, a.Amount3, a.Amount4, a.Amount5, a.Amount6, a.Amount7, a.Amount8);
                AuditLogger.LogArchiveEvent(AuditLogger.EditArchiveAction, a, PortalController.GetCurrentPortalSettings(), userId);
            }
            // Runs after either branch, so a new article already carries the ArcId that AddArchive
            // returned.
            ArchivePermissionProvider.Instance().SaveArchivePermissions(a);
            // Only the entry for this article's own culture is removed; cached lists of the same
            // article in other cultures stay until they time out.
            DataCache.RemoveCache(CacheKey(a.PortalID, a.ArcId, a.CultureCode));
        }

        /// <summary>Copies an article's language fields to the portal's other languages (the stored procedure does the copying).</summary>
        public static void SyncronizeArchive(ArchiveInfo archive, bool deleteDisabledLanguage)
        {
            var a = archive;
            // Unlike UpdateArchive, it does not normalise CultureCode, save permissions, write an
            // audit event or touch the cache. Besides the core fields it sends only the label,
            // Text, IntValue, BoolValue, Date and Amount groups; the heading, key, memo and
            // optional groups, SEOTitle and maxVersions are not passed.
            DataProvider.Instance().SyncronizeArchive(a.ArcId, a.PortalID, a.CategoryId, a.ContentTypeId, a.DetailTabId, a.DetailTemplate,
                a.UnauthorizedDetailTemplate, a.SpecialListTemplate, a.PermissionControl, a.Property, a.Money, a.ArcOrder, a.PubDate, a.StartDate,
                a.EndDate, a.Flag, a.Click, a.IsDeleted, a.IsPublished, a.PublishedDate, a.Litpic, a.AllowComments, a.PermaLink, a.DownloadImage,
                a.Copyright, a.DisplayCopyright, a.CommentCount, CurrentUserId, a.CultureCode, a.Author, a.Source, a.Keywords, a.Description,
                a.Summary, a.ArcContent, a.Version, a.StateID, a.Title, a.ShortTitle, a.ItemId,
                a.LabelTextGroup2Item1, a.LabelTextGroup2Item2, a.LabelTextGroup2Item3, a.LabelTextGroup2Item4, a.LabelTextGroup2Item5,
                a.LabelTextGroup2Item6, a.LabelTextGroup2Item7, a.LabelTextGroup2Item8, a.LabelTextGroup2Item9, a.LabelTextGroup2Item10,
                a.LabelTextGroup5Item1, a.LabelTextGroup5Item2, a.LabelTextGroup5Item3, a.LabelTextGroup5Item4, a.LabelTextGroup5Item5, a.Text1,
                a.Text2, a.Text3, a.Text4, a.Text5, a.Text6, a.Text7, a.Text8, a.Text9, a.Text10, a.Text11, a.Text12,
                a.IntValue1, a.IntValue2, a.IntValue3, a.IntValue4, a.IntValue5, a.IntValue6, a.IntValue7, a.IntValue8,
                a.BoolValue1, a.BoolValue2, a.BoolValue3, a.BoolValue4, a.BoolValue5, a.BoolValue6, a.BoolValue7, a.BoolValue8,
                a.Date1, a.Date2, a.Date3, a.Date4, a.Date5, a.Date6, a.Date7, a.Date8,
                a.Amount1, a.Amount2, a.Amount3, a.Amount4, a.Amount5, a.Amount6, a.Amount7, a.Amount8, deleteDisabledLanguage);
        }

        /// <summary>
        /// Goes straight to the provider, so a cached ArchiveInfo keeps its old Click value until
        /// its entry is refreshed.
        /// </summary>
        public void UpdateClicks(int arcId)
        {
            DataProvider.Instance().UpdateArchiveClick(arcId);
        }

        /// <summary>Sets an article's secondary categories ("1,5,7,").</summary>
        public void UpdateArchiveCategories(int arcId, string categoryIds)
        {
            // The comma-separated ids reach the provider as one string, without parsing or
            // checking here.
            DataProvider.Instance().AddViceCategory(arcId, categoryIds);
        }

        /// <summary>Sets an article's related articles ("3,9,"); relationType 1 = one way, 2 = two way.</summary>
        public void UpdateArchiveRelations(int arcId, string archiveIds, int relationType)
        {
            // The id list and relationType are passed on unchecked, so a value other than 1 or 2
            // reaches the provider as it is.
            DataProvider.Instance().AddRelatedArchive(arcId, archiveIds, relationType);
        }

        public void AddArchiveImage(int portalId, int arcId, string imageName, string imageUrl)
        {
            DataProvider.Instance().AddArchiveImage(portalId, arcId, imageName, imageUrl);
        }

        public void DeleteArchiveImageByArchiveIdandImageId(int portalId, int imageId)
        {
            DataProvider.Instance().DeleteArchiveImage(portalId, imageId);
        }

        /// <summary>Moves an article to the recycle bin.</summary>
        public void RecycleArchive(ArchiveInfo archive)
        {
            // Sets the flag on the caller's own object, which UpdateArchive then stores in place,
            // so the article must already have an ArcId above 0; with 0 or less the update path
            // would add a new article instead.
            archive.IsDeleted = true;
            UpdateArchive(archive, GetMaxVersions(archive.PortalID), false);
            // Two audit events result: the edit logged inside UpdateArchive, then this recycle-bin
            // event.
            AuditLogger.LogArchiveEvent(AuditLogger.RemoveArchiveToRecycleBinAction, archive, PortalController.GetCurrentPortalSettings(), CurrentUserId);
        }

        /// <summary>Deletes an article for good, with its permissions.</summary>
        public void RemoveArchive(ArchiveInfo archive)
        {
            // The pre-delete step and the permission rows go while the article row still exists;
            // the article itself is deleted last.
            DataProvider.Instance().PreDeleteArchiveByArcId(archive.ArcId);
            DataProvider.Instance().DeleteArchivePermissionsByArchiveID(archive.ArcId);
            DataProvider.Instance().DeleteArchiveByArcId(archive.ArcId);
            // Built with the normalised culture, matching the key GetArchive used, so the entry
            // that would still return the deleted article is dropped.
            DataCache.RemoveCache(CacheKey(archive.PortalID, archive.ArcId, Culture(archive.PortalID, archive.CultureCode)));
            AuditLogger.LogArchiveEvent(AuditLogger.DeleteArchiveAction, archive, PortalController.GetCurrentPortalSettings(), CurrentUserId);
        }

        #endregion

        /// <summary>An article body as the page shows it: html-decoded, its images and backgrounds pointing into the portal's home directory.</summary>
        public static string FormatBody(int moduleId, string html, Hashtable settings)
        {
            // Links are rewritten against the current portal's home directory, not one taken from
            // the arguments.
            PortalSettings portalSettings = PortalController.GetCurrentPortalSettings();
            // A null body becomes an empty string. Decoding comes first so that an encoded
            // attribute such as src=&quot;img/a.png&quot; turns into real quotes the link pattern
            // can match.
            string text = System.Web.HttpUtility.HtmlDecode(html ?? "");
            text = NormalizeLinks(text, portalSettings.HomeDirectory, "src=\"", portalSettings.PortalId);
            // src and background links are handled in two passes; with home directory /files/,
            // src="img/a.png" becomes src="/files/img/a.png" in the first.
            return NormalizeLinks(text, portalSettings.HomeDirectory, "background=\"", portalSettings.PortalId);
        }

        /// <summary>
        /// Makes the local links of html that follow token (e.g. src=") point into the portal's home directory: a relative link gets
        /// the home directory in front of it, one that already runs through the home directory is cut back to start at it.
        /// </summary>
        public static string NormalizeLinks(string html, string homeDirectory, string token, int portalId)
        {
            // Null or empty html comes back exactly as passed, null included.
            if (string.IsNullOrEmpty(html) || string.IsNullOrEmpty(token))
                return html;
            // Guarantees a trailing slash: "/files" and "/files/" both give "/files/", and a null
            // directory gives "/" because concatenating null with "/" yields "/".
            string home = (homeDirectory ?? "").EndsWith("/") ? homeDirectory : homeDirectory + "/";
            // The token's last character is taken as the attribute's quote, so the token must end
            // with it; the url group runs up to, but not including, the next such character.
            string quote = token.Substring(token.Length - 1);
            // The token is escaped so it matches literally; IgnoreCase lets SRC=" match, but the
            // replacement writes the token as given, so the attribute name comes out in the
            // token's case.
            var link = new Regex(Regex.Escape(token) + "(?<url>[^" + Regex.Escape(quote) + "]*)", RegexOptions.IgnoreCase);
            return link.Replace(html, m =>
            {
                string url = m.Groups["url"].Value;
                // Empty values, urls with a scheme, data: and mailto: values and in-page anchors
                // are returned exactly as matched.
                if (url.Length == 0 || url.Contains("://") || url.StartsWith("data:", StringComparison.OrdinalIgnoreCase)
                    || url.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) || url.StartsWith("#"))
                    return m.Value;
                // When the url contains the home directory anywhere, everything before it is cut:
                // with home /files/, "../../files/img/a.png" becomes "/files/img/a.png". The
                // search ignores case, but the rebuilt url uses home's own case.
                int inHome = url.IndexOf(home, StringComparison.OrdinalIgnoreCase);
                // A url without the home directory is prefixed only when it is relative:
                // "img/a.png" gives "/files/img/a.png", while "/other/a.png" is left as it is.
                if (inHome >= 0)
                    url = home + url.Substring(inHome + home.Length);
                else if (!url.StartsWith("/"))
                    url = home + url;
                // The match excluded the closing quote, so the quote from the original html stays
                // in place after token plus url.
                return token + url;
            });
        }
    }
}
