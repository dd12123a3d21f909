using System;
using System.Threading;

namespace ModuleSettings
{
    /// <summary>
    /// The module settings the callers read that the first part of this class does not load: each is kept under its own
    /// name in the CMS settings table (loaded into `settings` by the constructor) and written at once by its setter.
    /// </summary>
    partial class SettingsCache
    {
        private int ReadSetting(string name, int defaultValue)
        {
            int value;
            return settings[name] != null && int.TryParse(settings[name].ToString(), out value) ? value : defaultValue;
        }

        private bool ReadSetting(string name, bool defaultValue)
        {
            bool value;
            return settings[name] != null && bool.TryParse(settings[name].ToString(), out value) ? value : defaultValue;
        }

        private string ReadSetting(string name, string defaultValue)
        {
            return settings[name] != null ? settings[name].ToString() : defaultValue;
        }

        private void WriteSetting(string name, object value)
        {
            settings[name] = value.ToString();
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, name, value.ToString());
        }

        #region Content types

        /// <summary>The content types the module treats apart (-1 while none is set).</summary>
        public int GetImageContentTypeId() { return ReadSetting("ImageContentTypeId", -1); }

        public int GetVideoContentTypeId() { return settings["VideoContentTypeId"] != null ? ReadSetting("VideoContentTypeId", -1) : MediaContentTypeId(); }

        /// <summary>The media (video) type the first run made, kept by name: AddMediaContentType is given it before it has an id.</summary>
        private int MediaContentTypeId()
        {
            string name = ReadSetting("MediaContentType", "");
            var media = ContentServices.ContentTypeController.GetContentTypeCollection(moduleId, "").Find(t => t.TypeName == name);
            return media == null ? -1 : media.TypeId;
        }

        public int GetDocumentContentTypeId() { return ReadSetting("DocumentContentTypeId", -1); }

        public int GetSharePointContentTypeId() { return ReadSetting("SharePointContentTypeId", -1); }

        public int GetDefaultTypeId() { return ReadSetting("DefaultTypeId", -1); }

        /// <summary>How many content types the portal has.</summary>
        public int GetContentTypeCount()
        {
            return ContentServices.ContentTypeController.GetContentTypeCollection(moduleId, "").Count;
        }

        /// <summary>The default content types the first run creates, each remembered by the list page it got.</summary>
        public int MediaListTabId { get { return ReadSetting("MediaListTabId", -1); } }
        public int EventsListTabId { get { return ReadSetting("EventsListTabId", -1); } }
        public int FAQsListTabId { get { return ReadSetting("FAQsListTabId", -1); } }
        public int NewsListTabId { get { return ReadSetting("NewsListTabId", -1); } }
        public int GeneralContentListTabId { get { return ReadSetting("GeneralContentListTabId", -1); } }

        public void AddMediaContentType(dynamic contentType) { WriteSetting("MediaListTabId", contentType.ListTabId); WriteSetting("MediaContentType", contentType.TypeName); }
        public void AddEventsContentType(dynamic contentType) { WriteSetting("EventsListTabId", contentType.ListTabId); }
        public void AddFAQsContentType(dynamic contentType) { WriteSetting("FAQsListTabId", contentType.ListTabId); }
        public void AddNewsContentType(dynamic contentType) { WriteSetting("NewsListTabId", contentType.ListTabId); }
        public void AddGeneralContentType(dynamic contentType) { WriteSetting("GeneralContentListTabId", contentType.ListTabId); }

        #endregion

        #region Lists and display

        /// <summary>The ORDER BY the article lists use ("" = newest first).</summary>
        public string GetSortField() { return ReadSetting("SortField", ""); }

        public string ListTemplateName { get { return ReadSetting("ListTemplateName", "ArchiveList.ascx"); } }

        public int DefaultCategoryId { get { return ReadSetting("DefaultCategoryId", -1); } }

        public bool ShowRss { get { return ReadSetting("ShowRss", true); } }

        public int SummaryLength { get { return ReadSetting("SummaryLength", 300); } }

        public int SearchSummaryLength { get { return ReadSetting("SearchSummaryLength", 300); } }

        public bool TruncateSummary { get { return ReadSetting("TruncateSummary", true); } }

        /// <summary>Whether paging links are page urls rather than postbacks.</summary>
        public bool UsePageUrls() { return ReadSetting("UsePageUrls", false); }

        public int GetDefaultPageNumber() { return ReadSetting("DefaultPageNumber", 1); }

        #endregion

        #region Languages

        public string GetEnabledLocales() { return ReadSetting("EnabledLocales", ""); }

        public void SetEnabledLocales(string locales) { WriteSetting("EnabledLocales", locales); }

        public void SetDefaultLocale(string locale) { WriteSetting("DefaultLocale", locale); }

        /// <summary>The language the visitor chose (DNN keeps it in the session and sets it on the request's thread).</summary>
        public string GetSelectedCultureFromSession()
        {
            return Thread.CurrentThread.CurrentCulture.Name;
        }

        #endregion
    }
}
