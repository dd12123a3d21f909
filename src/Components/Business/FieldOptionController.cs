/*
 * Reads and writes the selectable options of field definitions, keeping cached option lists in the
 * DotNetNuke data cache. Reads go through GetCachedFieldOptions, which loads the whole list from
 * the data provider only on a cache miss. GetFieldOptions then filters that list by field
 * definition and returns copies, and GetFieldOption picks one entry from that result. Most write
 * methods first call ClearFieldOptionCache, which removes one cache key per portal locale, and
 * then pass their values to the data provider.
 */
using DotNetNuke.Common.Utilities;
using DotNetNuke.ComponentModel;
using DotNetNuke.Services.Localization;
using System;
using System.Collections.Generic;
using System.Web.Caching;

namespace GalvaRio.ContentManager.Components.Business
{
    public class FieldOptionController
    {
        #region Private
        /// <summary>
        /// Readers fill the slots with portalId, iPortalID and the culture code, while
        /// ClearFieldOptionCache fills them with its portal id, a definition id and each locale
        /// code.
        /// </summary>
        private const string FieldOptionCacheKey = "FieldOptions_{0}_{1}_{2}";

        #region X_Cache

        internal static List<FieldOptionsInfo> GetFieldOptions(int iFieldDefinitionID, int iPortalID, int portalId, string cultureCode)
        {
            // An empty cached list, or one with no matching definition, yields this empty list
            // rather than null.
            List<FieldOptionsInfo> listFieldOptions = new List<FieldOptionsInfo>();
            List<FieldOptionsInfo> FOI = GetCachedFieldOptions(iPortalID, portalId, cultureCode);
            foreach (FieldOptionsInfo content in FOI)
            {
                if (content.FieldDefinitionID == iFieldDefinitionID)
                {
                    // Each match is copied through the copy constructor, so callers can change the
                    // returned objects without altering the shared cached list.
                    FieldOptionsInfo newContent = new FieldOptionsInfo(content);
                    listFieldOptions.Add(newContent);
                }
            }
            return listFieldOptions;
        }
        internal static List<FieldOptionsInfo> GetCachedFieldOptions(int iPortalID, int portalId, string cultureCode)
        {
            string cacheKey = string.Format(FieldOptionCacheKey, portalId, iPortalID, cultureCode);
            // CBO.GetCachedObject returns the cached list when present. Otherwise it invokes the
            // lambda, which reads ParamList in the order iPortalID, portalId, cultureCode, and it
            // stores the result with High priority and a timeout of 20.
            return CBO.GetCachedObject<List<FieldOptionsInfo>>(new CacheItemArgs(cacheKey, 20,
                CacheItemPriority.High, iPortalID, portalId, cultureCode), (c) => FillFieldOptions((int)c.ParamList[0], (int)c.ParamList[1], (string)c.ParamList[2]));
        }
        private static object FillFieldOptions(int iPortalID, int iPortalId, String iCultureCode)
        {

            // CBO.FillCollection builds one FieldOptionsInfo per reader row through its
            // IHydratable Fill method.
            List<FieldOptionsInfo> list = CBO.FillCollection<FieldOptionsInfo>(DataProvider.Instance().GetFieldOptionByContentTypeID(iPortalID, iPortalId, iCultureCode));
            return list;
        }
        internal static FieldOptionsInfo GetFieldOption(int iFieldDefinitionID, int iPortalID, int iFieldOptionID, int portalId, string cultureCode)
        {
            List<FieldOptionsInfo> FOIs = GetFieldOptions(iFieldDefinitionID, iPortalID, portalId, cultureCode);
            // Returns the first copy whose FieldOptionID matches, or null when the definition has
            // no such option.
            foreach (FieldOptionsInfo FOI in FOIs)
            {
                if (FOI.FieldOptionID == iFieldOptionID)
                {
                    return FOI;
                }
            }
            return null;
        }
        internal static void ClearFieldOptionCache(int iPortalId, int iFieldDefinitionID)
        {
            // Only the locales returned for this portal are cleared, so entries keyed by any other
            // culture code stay cached.
            var cultures = ComponentBase<ILocaleController, LocaleController>.Instance.GetLocales(iPortalId);
            foreach (Locale l in cultures.Values)
            {
                var cacheKey = string.Format(FieldOptionCacheKey, iPortalId, iFieldDefinitionID, l.Code);
                DataCache.RemoveCache(cacheKey);
            }
        }
        #endregion
        internal static Int32 AddFieldOptionInfo(FieldOptionsInfo FOI, int iPortalID)
        {
            // The option's PortalId and the iPortalID argument fill the first two key slots before
            // the insert. The provider's Int32 result is returned unchanged.
            ClearFieldOptionCache(FOI.PortalId, iPortalID);             
            return DataProvider.Instance().AddFieldOption(FOI.FieldDefinitionID, FOI.PortalId, FOI.CultureCode,
                FOI.DefaultCultureCode, FOI.OptionText, FOI.OptionValue, FOI.IsSelected, FOI.SortOrder);
        }
        internal static Int32 AddFieldOptionParts(int iFieldDefinitionID, int iPortalID, int portalId, string cultureCode, string defaultCultureCode, string optionText, string optionValue, bool isSelected, int sortOrder)
        {
            ClearFieldOptionCache(portalId, iPortalID);
            return DataProvider.Instance().AddFieldOption(iFieldDefinitionID, portalId, cultureCode, defaultCultureCode, optionText, optionValue, isSelected, sortOrder);
        }
        internal static void UpdateFieldOptionInfo(FieldOptionsInfo FOI, int iPortalID)
        {
            ClearFieldOptionCache(FOI.PortalId, iPortalID);
            DataProvider.Instance().UpdateFieldOption(FOI.FieldOptionID, FOI.FieldDefinitionID, FOI.PortalId, FOI.CultureCode, FOI.DefaultCultureCode, FOI.OptionText, FOI.OptionValue, FOI.IsSelected, FOI.SortOrder);
        }
        internal static void UpdateFieldOptionParts(int iFieldOptionID, int iContentTypeID, int iFieldDefinitionID, int iPortalID, string cultureCode, string defaultCultureCode, string optionText, string optionValue, bool isSelected, int sortOrder)
        {
            // Here iContentTypeID, not iFieldDefinitionID, fills the second key slot.
            ClearFieldOptionCache(iPortalID, iContentTypeID);
            DataProvider.Instance().UpdateFieldOption(iFieldOptionID, iFieldDefinitionID, iPortalID, cultureCode, defaultCultureCode, optionText, optionValue, isSelected, sortOrder);
        }
        internal static void SynchronizeFieldOption(FieldOptionsInfo FOI, int iPortalID, bool isOverrideFieldOptions)
        {
            // Sends every property plus the override flag to the provider, and removes no cache
            // entry.
            DataProvider.Instance().SyncronizeFieldOption(FOI.FieldOptionID, FOI.FieldDefinitionID, FOI.PortalId, FOI.CultureCode, FOI.DefaultCultureCode, FOI.OptionText, FOI.OptionValue, FOI.IsSelected, FOI.SortOrder, isOverrideFieldOptions);
        }
        internal static void DeleteFieldOptionsByDefinition(int iFieldDefinitionID, int iPortalID, int iPortalId)
        {
            ClearFieldOptionCache(iPortalId, iPortalID);
            // Deletes all options of the definition within portal iPortalId.
            DataProvider.Instance().DeleteFieldOptionByFieldDefinitionID(iFieldDefinitionID, iPortalId);
        }
        internal static void DeleteFieldOptionById(int iFieldDefinitionID, int iPortalID, int iFieldOptionID, int iPortalId)
        {
            ClearFieldOptionCache(iPortalId, iPortalID);
            DataProvider.Instance().DeleteFieldOptionByFieldOptionID(iFieldDefinitionID, iFieldOptionID, iPortalId);
        }
        #endregion
    }
}
