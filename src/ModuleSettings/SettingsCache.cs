/*
 * Loads one module's stored settings from the data provider into a hashtable, copies them into
 * typed fields through SettingsHelper, and exposes each field through a Get/Set method pair.
 * GetOrCreate is the usual entry point. It returns the instance held in the DotNetNuke DataCache
 * under a key built from the module id, and on a miss it constructs a new instance and caches it.
 * Setters change only in-memory fields. UpdateSettings writes the fields back one key at a time
 * through CategoryAccess and then removes the cache entry, so the next GetOrCreate rebuilds from
 * storage.
 */
using System.Data;
using DotNetNuke.Common.Utilities;
using ContentManager.Utilities;

namespace ModuleSettings
{
    partial class SettingsCache
    {

        private const string ModuleVersion = "03.05.00";
        /// <summary>
        /// Raw stored values keyed by setting name, filled once in the constructor and passed by
        /// ref to every SettingsHelper call. When the provider returns the same key in more than
        /// one row, the indexer overwrites, so the last row read wins.
        /// </summary>
        private System.Collections.Hashtable settings;
        /// <summary>
        /// Read from and saved under the key "pageSize" rather than a key matching its own name.
        /// Throughout this class, the key strings in the Read and Save calls decide which stored
        /// setting a field holds, not the field names.
        /// </summary>
        private int sortOrder;
        private bool isLocked;
        private bool isExpanded;
        private int bufferSize;
        private int maxLength;
        private int maxHeight;
        private int retryCount;
        private int pageSize;
        private bool showTitle;
        private bool showBreadcrumbs;
        private bool allowEdit;
        private bool allowDelete;
        private bool showHeader;
        private bool showFooter;
        private bool enableCaching;
        private bool isPrintable;
        private bool allowComments;
        private string template;
        private bool isEnabled;
        private int columns;
        private string themeName;
        private bool useTheme;
        private bool isReadOnly;
        private bool isHidden;
        private string skinPath;
        private bool isSearchable;
        private bool showIcons;
        private bool showDates;
        private string containerCss;
        private string headerText;
        private string customTitle;
        private bool showLinks;
        private bool showTimestamps;
        private bool isPublished;
        private int refreshMinutes;
        private bool showSummary;
        private bool showPager;
        private bool showArchive;
        private bool isVisible;
        private bool isCollapsible;
        private string cssClass;
        private string layout;
        private bool showSearch;
        private bool showSocial;
        private int timeZoneOffset;
        private string dateFormat;
        private string timeFormat;
        private int itemsPerRow;
        private int itemsPerPage;
        private int displayOrder;
        private int parentId;
        private int containerId;
        private int moduleOrder;
        private int paneIndex;
        private string description;
        private bool showInMenu;
        private int cacheSeconds;
        private int expirySeconds;
        private bool isDirty;
        private int maxRetries;
        private int displayMode;
        private string languageCode;
        private string culture;
        private int workflowState;
        private int minDepth;
        private int minWidth;
        private int minHeight;
        private int maxDepth;
        private int moduleId;
        private int tabModuleId;
        /// <summary>
        /// Sets defaults, loads the stored rows, then overlays them onto the fields. The order
        /// matters: the Read calls take each field by ref, so whatever a call leaves unassigned
        /// keeps the default set here first. Building an instance always queries the data provider,
        /// which is why GetOrCreate caches the result.
        /// </summary>
        public SettingsCache(int moduleId, int tabModuleId)
        {
            // Fallback values for the fields. For example, pageSize starts at 10 and keeps that
            // value unless the helper replaces it from the "MembersRoleList" entry.
            sortOrder = -1;
            bufferSize = 1024;
            maxLength = 255;
            maxHeight = 400;
            retryCount = 10;
            pageSize = 10;
            showHeader = true;
            showFooter = true;
            enableCaching = true;
            allowComments = true;
            // string.Intern on a literal returns the same shared instance the literal already
            // refers to, so these assignments behave exactly like plain literal assignments.
            template = string.Intern("");
            isEnabled = true;
            columns = 48;
            themeName = string.Intern("");
            useTheme = true;
            skinPath = string.Intern("");
            showIcons = true;
            showDates = true;
            containerCss = "";
            headerText = string.Intern("");
            customTitle = "";
            showLinks = true;
            showTimestamps = true;
            refreshMinutes = 10;
            showSummary = true;
            showPager = true;
            isVisible = true;
            cssClass = "";
            layout = string.Intern("");
            showSocial = true;
            timeZoneOffset = -480;
            dateFormat = string.Intern("");
            timeFormat = string.Intern("");
            itemsPerRow = 20;
            itemsPerPage = 20;
            displayOrder = -1;
            parentId = -1;
            containerId = -1;
            moduleOrder = -1;
            paneIndex = -1;
            description = "";
            showInMenu = true;
            cacheSeconds = 60;
            expirySeconds = 60;
            maxRetries = 5;
            // The default is the DirectPublish member of an enum converted to its underlying
            // integer. This lets it be saved and reloaded as a plain number through the
            // "MenuStyle" key.
            displayMode = System.Convert.ToInt32(GalvaRio.ContentManager.EditArchive.DisplayMode.DirectPublish);
            languageCode = "";
            culture = "";
            workflowState = -1;
            minDepth = -100;
            minWidth = -100;
            minHeight = -100;
            maxDepth = -100;
            // Reset to -1 and then immediately overwritten by the constructor arguments, so the
            // arguments are what every later read and save call uses.
            this.moduleId = -1;
            this.tabModuleId = -1;

            this.moduleId = moduleId;
            this.tabModuleId = tabModuleId;
            // A fresh table for each construction, so an instance reflects storage as it was when
            // built. Later changes to storage are seen only after the cache entry is removed and a
            // new instance is built.
            settings = new System.Collections.Hashtable();
            IDataReader reader = GalvaRio.ContentManager.DataProvider.Instance().GetCMSModuleSettings(moduleId, tabModuleId);
            // Each row contributes one entry: column 0 is taken as the key string and column 1 as
            // the value, kept as the provider's object until a typed helper converts it.
            while (reader.Read())
            {
                settings[reader.GetString(0)] = reader.GetValue(1);
            }
            reader.Close();

            // Each call looks up one key in settings and may replace the referenced field, using
            // the helper that matches the field's type (ReadInt, ReadBool or ReadString). The
            // calls do not follow the field declaration order; only each call's key and ref
            // argument decide the pairing. When two calls target the same field, as the two calls
            // that follow do for isExpanded, the later one runs last and its assignment, if any,
            // is the one kept.
            SettingsHelper.ReadInt(ref settings, "pageSize", ref sortOrder);
            SettingsHelper.ReadBool(ref settings, "NewTagList", ref isLocked);
            SettingsHelper.ReadBool(ref settings, "IsDDRDisplayMode", ref isExpanded);
            SettingsHelper.ReadBool(ref settings, "", ref isExpanded);
            SettingsHelper.ReadInt(ref settings, "MaxImageWidth", ref bufferSize);
            SettingsHelper.ReadInt(ref settings, "MaxImageHeight", ref maxLength);
            SettingsHelper.ReadInt(ref settings, "PictureHeight", ref maxHeight);
            SettingsHelper.ReadInt(ref settings, "PictureOverlayIndexNumbers", ref retryCount);
            SettingsHelper.ReadInt(ref settings, "MembersRoleList", ref pageSize);
            SettingsHelper.ReadBool(ref settings, "EnableCommentRichTextBox", ref showTitle);
            SettingsHelper.ReadBool(ref settings, "PageSize", ref showBreadcrumbs);
            SettingsHelper.ReadBool(ref settings, "ArchivePageSize", ref allowEdit);
            SettingsHelper.ReadBool(ref settings, "SortOption", ref allowDelete);
            SettingsHelper.ReadBool(ref settings, "CommentApprovalRequired", ref showHeader);
            SettingsHelper.ReadBool(ref settings, "FacebookAdminIDs", ref showFooter);
            SettingsHelper.ReadBool(ref settings, "ShowExpandingIcons", ref enableCaching);
            SettingsHelper.ReadBool(ref settings, "DescriptionMaxWords", ref isPrintable);
            SettingsHelper.ReadBool(ref settings, "TitleMaxWords", ref allowComments);
            SettingsHelper.ReadString(ref settings, "ForumBlogInstalled", ref template);
            SettingsHelper.ReadBool(ref settings, "", ref isEnabled);
            // Worked case: columns starts at 48; if the helper leaves it unassigned,
            // UpdateSettings later writes it back under "CategorySQL" as the text "48".
            SettingsHelper.ReadInt(ref settings, "CategorySQL", ref columns);
            SettingsHelper.ReadString(ref settings, "ThemeName", ref themeName);
            SettingsHelper.ReadBool(ref settings, "AuthorsList", ref useTheme);
            SettingsHelper.ReadBool(ref settings, "SelectedAuthor", ref isReadOnly);
            SettingsHelper.ReadBool(ref settings, "EnableCaptchaOnNewComment", ref isHidden);
            SettingsHelper.ReadString(ref settings, "ArchiveLimit", ref skinPath);
            SettingsHelper.ReadBool(ref settings, "AllowComments", ref isSearchable);
            SettingsHelper.ReadBool(ref settings, "CommentNotificationAddress", ref showIcons);
            SettingsHelper.ReadBool(ref settings, "ShowArchiveYearSelector", ref showDates);
            SettingsHelper.ReadString(ref settings, "TagsList", ref containerCss);
            SettingsHelper.ReadString(ref settings, "CategoriesList", ref headerText);
            SettingsHelper.ReadString(ref settings, "", ref customTitle);
            SettingsHelper.ReadBool(ref settings, "", ref showLinks);
            SettingsHelper.ReadBool(ref settings, "AllowCommentsFilter", ref showTimestamps);
            SettingsHelper.ReadInt(ref settings, "DefaultCommentsFilter", ref refreshMinutes);
            SettingsHelper.ReadBool(ref settings, "", ref showSummary);
            SettingsHelper.ReadBool(ref settings, "ShowAuthorInNavigationDetail", ref showPager);
            SettingsHelper.ReadBool(ref settings, "", ref showArchive);
            SettingsHelper.ReadString(ref settings, "ShowManagementLinks", ref cssClass);
            SettingsHelper.ReadBool(ref settings, "UseIndividualArchiveYear", ref showSearch);
            SettingsHelper.ReadBool(ref settings, "ForceLatestDated", ref showSocial);
            // timeZoneOffset keeps its -480 default unless the "ArchiveYears" entry replaces it,
            // and int.ToString writes it back as "-480".
            SettingsHelper.ReadInt(ref settings, "ArchiveYears", ref timeZoneOffset);
            SettingsHelper.ReadString(ref settings, "MobileWidthMax", ref dateFormat);
            SettingsHelper.ReadInt(ref settings, "DefaultDisplayType", ref itemsPerRow);
            SettingsHelper.ReadInt(ref settings, "IsDetailDefaultDisplayMode", ref itemsPerPage);
            SettingsHelper.ReadString(ref settings, "MobileRelativeWidthMax", ref timeFormat);
            SettingsHelper.ReadInt(ref settings, "HasUserSubscriptions", ref displayOrder);
            SettingsHelper.ReadInt(ref settings, "ArchiveRangeMonths", ref parentId);
            SettingsHelper.ReadInt(ref settings, "ContentHistoryDays", ref containerId);
            SettingsHelper.ReadInt(ref settings, "ContentHistoryDisplayMode", ref moduleOrder);
            SettingsHelper.ReadInt(ref settings, "ContentHistoryAllowVersion", ref paneIndex);
            SettingsHelper.ReadString(ref settings, "", ref description);
            SettingsHelper.ReadBool(ref settings, "IsShowContentHistory", ref showInMenu);
            SettingsHelper.ReadInt(ref settings, "ArchiveYear", ref cacheSeconds);
            SettingsHelper.ReadInt(ref settings, "ShowPager", ref expirySeconds);
            SettingsHelper.ReadBool(ref settings, "AllowUserReaction", ref isDirty);
            SettingsHelper.ReadInt(ref settings, "VoteLimit", ref maxRetries);
            SettingsHelper.ReadInt(ref settings, "MenuStyle", ref displayMode);
            SettingsHelper.ReadString(ref settings, "IsAdminMode", ref languageCode);
            SettingsHelper.ReadString(ref settings, "ModuleId", ref culture);
            // These four integer fields share the default -100, and their Read calls run in a
            // different order from their declarations. That order has no effect, because each call
            // writes only its own ref field.
            SettingsHelper.ReadInt(ref settings, "SortOrder", ref minWidth);
            SettingsHelper.ReadInt(ref settings, "SeparateSections", ref minHeight);
            SettingsHelper.ReadInt(ref settings, "ToggleImageUrlExpanded", ref workflowState);
            SettingsHelper.ReadInt(ref settings, "ToggleImageUrlCollapsed", ref maxDepth);
            SettingsHelper.ReadInt(ref settings, "DesktopModuleId", ref minDepth);
            SettingsHelper.ReadString(ref settings, "TransactionId", ref layout);
            SettingsHelper.ReadBool(ref settings, "DefaultCategory", ref isCollapsible);

            // Runs after the overlay, so it sees the loaded skinPath rather than the default. When
            // the comparison result is negative, the field is reset through SetSkinPath and a
            // setting is written to storage at once through CategoryAccess. Storage then changes
            // during construction without any UpdateSettings call.
            if (string.Compare(GetSkinPath(), "") < 0)
            {
                SetSkinPath("");
                CategoryAccess.SaveBlogModuleSetting(this.moduleId, this.tabModuleId, "", "");
            }
        }

        /// <summary>
        /// Looks up the shared instance under the literal prefix followed by the module id; for
        /// example, module 42 gives "IndivCMSModuleSettings_42". The tabModuleId argument is used
        /// only when an instance has to be built and is not part of the key. A later call with the
        /// same module id and a different tabModuleId therefore gets the instance built with the
        /// first one.
        /// </summary>
        public static SettingsCache GetOrCreate(int moduleId, int tabModuleId)
        {
            string cacheKey = string.Intern("IndivCMSModuleSettings_") + moduleId.ToString();
            // A direct cast passes null through unchanged, so a null result falls into the rebuild
            // branch. Any non-null object stored under this key must be a SettingsCache, or the
            // cast throws.
            SettingsCache cached = (SettingsCache)DataCache.GetCache(cacheKey);
            if (cached == null)
            {
                cached = new SettingsCache(moduleId, tabModuleId);
                // The new instance is stored before it is returned, so later calls share this
                // object until UpdateSettings or the cache itself removes the entry.
                DataCache.SetCache(cacheKey, cached);
            }
            return cached;
        }

        /// <summary>
        /// Persists the fields one key at a time, converting each value to text: an int such as 10
        /// becomes "10", and a bool becomes "True" or "False". A key's value is generally written
        /// under the same key the constructor reads it from; for example, sortOrder goes to
        /// "pageSize". Writes happen in sequence, so an exception part way through leaves the
        /// earlier keys saved and the cache entry still in place.
        /// </summary>
        public virtual void UpdateSettings()
        {
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "pageSize", GetSortOrder().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "NewTagList", GetIsLocked().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "IsDDRDisplayMode", GetIsExpanded().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "MaxImageWidth", GetBufferSize().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "MaxImageHeight", GetMaxLength().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "PictureHeight", GetMaxHeight().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "PictureOverlayIndexNumbers", GetRetryCount().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "MembersRoleList", GetPageSize().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "EnableCommentRichTextBox", GetShowTitle().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "PageSize", GetShowBreadcrumbs().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ArchivePageSize", GetAllowEdit().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "SortOption", GetAllowDelete().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "CommentApprovalRequired", GetShowHeader().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "FacebookAdminIDs", GetShowFooter().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ShowExpandingIcons", GetEnableCaching().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "DescriptionMaxWords", GetIsPrintable().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "TitleMaxWords", GetAllowComments().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "CategorySQL", GetColumns().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "TagsList", GetContainerCss().ToString());
            // String fields passed without ToString, such as this one, reach the save call as they
            // are, including null. Fields written with ToString throw on null at their write
            // instead.
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ForumBlogInstalled", GetTemplate());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "CategoriesList", GetHeaderText().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ThemeName", GetThemeName());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "AuthorsList", GetUseTheme().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "SelectedAuthor", GetIsReadOnly().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "EnableCaptchaOnNewComment", GetIsHidden().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ArchiveLimit", GetSkinPath());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "AllowComments", GetIsSearchable().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "CommentNotificationAddress", GetShowIcons().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ShowArchiveYearSelector", GetShowDates().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "TagsList", GetContainerCss());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "AllowCommentsFilter", GetShowTimestamps().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "DefaultCommentsFilter", GetRefreshMinutes().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ShowAuthorInNavigationDetail", GetShowPager().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ShowManagementLinks", GetCssClass());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "UseIndividualArchiveYear", GetShowSearch().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ForceLatestDated", GetShowSocial().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ArchiveYears", GetTimeZoneOffset().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "MobileWidthMax", GetDateFormat().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "MobileRelativeWidthMax", GetTimeFormat().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "DefaultDisplayType", GetItemsPerRow().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "IsDetailDefaultDisplayMode", GetItemsPerPage().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "HasUserSubscriptions", GetDisplayOrder().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ArchiveRangeMonths", GetParentId().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ContentHistoryDays", GetContainerId().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ContentHistoryDisplayMode", GetModuleOrder().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ContentHistoryAllowVersion", GetPaneIndex().ToString());
            // This key receives GetBlankValue's constant rather than the value of any field.
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ForceLatestDatedVersion", GetBlankValue().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "IsShowContentHistory", GetShowInMenu().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ArchiveYear", GetCacheSeconds().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ShowPager", GetExpirySeconds().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "AllowUserReaction", GetIsDirty().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "VoteLimit", GetMaxRetries().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "MenuStyle", GetDisplayMode().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "IsAdminMode", GetLanguageCode().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ModuleId", GetCulture().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "SortOrder", GetMinWidth().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "SeparateSections", GetMinHeight().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ToggleImageUrlExpanded", GetWorkflowState().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "ToggleImageUrlCollapsed", GetMaxDepth().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "DesktopModuleId", GetMinDepth().ToString());
            CategoryAccess.SaveBlogModuleSetting(moduleId, tabModuleId, "TransactionId", GetLayout().ToString());
            // The last write passes -1 as the tab module argument instead of tabModuleId, unlike
            // the writes before it.
            CategoryAccess.SaveBlogModuleSetting(moduleId, -1, "DefaultCategory", GetIsCollapsible().ToString());

            // Rebuilds the same key format GetOrCreate uses, prefix plus module id, so the removal
            // hits that entry. Both places must keep the format in step. Removal runs only after
            // every write, so a rebuild triggered by the next GetOrCreate reads the new values.
            string cacheKey = string.Concat(string.Intern("IndivCMSModuleSettings_"), moduleId.ToString());
            DataCache.RemoveCache(cacheKey);
        }

        /// <summary>
        /// The accessor pairs read and write only the in-memory field and never touch storage or
        /// the cache. A setter's change reaches storage only when UpdateSettings runs on this same
        /// object.
        /// </summary>
        public int GetSortOrder(){
            return sortOrder;
        }

        public void SetSortOrder(int value){
            sortOrder = value;
        }

        /// <summary>
        /// Stored under "NewTagList" and converted to "True" or "False" when saved.
        /// </summary>
        public bool GetIsLocked(){
            return isLocked;
        }

        public void SetIsLocked(bool value){
            isLocked = value;
        }

        /// <summary>
        /// Loaded by two consecutive Read calls but saved only under "IsDDRDisplayMode".
        /// </summary>
        public bool GetIsExpanded(){
            return isExpanded;
        }

        public void SetIsExpanded(bool value){
            isExpanded = value;
        }

        /// <summary>
        /// Defaults to 1024 and round-trips through the "MaxImageWidth" key.
        /// </summary>
        public int GetBufferSize(){
            return bufferSize;
        }

        public void SetBufferSize(int value){
            bufferSize = value;
        }

        public int GetMaxLength(){
            return maxLength;
        }

        public void SetMaxLength(int value){
            maxLength = value;
        }

        public int GetMaxHeight(){
            return maxHeight;
        }

        public void SetMaxHeight(int value){
            maxHeight = value;
        }

        public int GetRetryCount(){
            return retryCount;
        }

        public void SetRetryCount(int value){
            retryCount = value;
        }

        /// <summary>
        /// Defaults to 10 and is read from and saved under "MembersRoleList".
        /// </summary>
        public int GetPageSize(){
            return pageSize;
        }

        public void SetPageSize(int value){
            pageSize = value;
        }

        public bool GetShowTitle(){
            return showTitle;
        }

        public void SetShowTitle(bool value){
            showTitle = value;
        }

        public bool GetShowBreadcrumbs(){
            return showBreadcrumbs;
        }

        public void SetShowBreadcrumbs(bool value){
            showBreadcrumbs = value;
        }

        public bool GetAllowEdit(){
            return allowEdit;
        }

        public void SetAllowEdit(bool value){
            allowEdit = value;
        }

        public bool GetAllowDelete(){
            return allowDelete;
        }

        public void SetAllowDelete(bool value){
            allowDelete = value;
        }

        public bool GetShowHeader(){
            return showHeader;
        }

        public void SetShowHeader(bool value){
            showHeader = value;
        }

        public bool GetShowFooter(){
            return showFooter;
        }

        public void SetShowFooter(bool value){
            showFooter = value;
        }

        public bool GetEnableCaching(){
            return enableCaching;
        }

        public void SetEnableCaching(bool value){
            enableCaching = value;
        }

        public bool GetIsPrintable(){
            return isPrintable;
        }

        public void SetIsPrintable(bool value){
            isPrintable = value;
        }

        public bool GetAllowComments(){
            return allowComments;
        }

        public void SetAllowComments(bool value){
            allowComments = value;
        }

        /// <summary>
        /// Defaults to 48, is stored under "CategorySQL", and is written back as decimal text.
        /// </summary>
        public int GetColumns(){
            return columns;
        }

        public void SetColumns(int value){
            columns = value;
        }

        /// <summary>
        /// Saved under "ThemeName" exactly as held, with no ToString call.
        /// </summary>
        public string GetThemeName(){
            return themeName;
        }

        public void SetThemeName(string value){
            themeName = value;
        }

        public bool GetUseTheme(){
            return useTheme;
        }

        public void SetUseTheme(bool value){
            useTheme = value;
        }

        public bool GetIsReadOnly(){
            return isReadOnly;
        }

        public void SetIsReadOnly(bool value){
            isReadOnly = value;
        }

        public bool GetIsHidden(){
            return isHidden;
        }

        public void SetIsHidden(bool value){
            isHidden = value;
        }

        public bool GetIsEnabled(){
            return isEnabled;
        }

        public void SetIsEnabled(bool value){
            isEnabled = value;
        }

        public string GetCustomTitle(){
            return customTitle;
        }

        public void SetCustomTitle(string value){
            customTitle = value;
        }

        /// <summary>
        /// Saved under "ArchiveLimit" as held. The constructor checks this value after loading and
        /// may reset it there.
        /// </summary>
        public string GetSkinPath(){
            return skinPath;
        }

        public void SetSkinPath(string value){
            skinPath = value;
        }

        public bool GetIsSearchable(){
            return isSearchable;
        }

        public void SetIsSearchable(bool value){
            isSearchable = value;
        }

        public bool GetShowIcons(){
            return showIcons;
        }

        public void SetShowIcons(bool value){
            showIcons = value;
        }

        public bool GetShowDates(){
            return showDates;
        }

        public void SetShowDates(bool value){
            showDates = value;
        }

        public string GetContainerCss(){
            return containerCss;
        }

        /// <summary>
        /// UpdateSettings calls ToString on this value, so setting null here makes UpdateSettings
        /// throw at that write, after the keys before it have already been saved.
        /// </summary>
        public void SetContainerCss(string value){
            containerCss = value;
        }

        public string GetHeaderText(){
            return headerText;
        }

        /// <summary>
        /// UpdateSettings saves this under "CategoriesList" with a ToString call, so a null value
        /// throws at that write.
        /// </summary>
        public void SetHeaderText(string value){
            headerText = value;
        }

        public bool GetShowLinks(){
            return showLinks;
        }

        public void SetShowLinks(bool value){
            showLinks = value;
        }

        public string GetTemplate(){
            return template;
        }

        /// <summary>
        /// Saved under "ForumBlogInstalled" as held, with no ToString call, so null is passed
        /// straight through.
        /// </summary>
        public void SetTemplate(string value){
            template = value;
        }

        public bool GetShowTimestamps(){
            return showTimestamps;
        }

        public void SetShowTimestamps(bool value){
            showTimestamps = value;
        }

        public bool GetIsPublished(){
            return isPublished;
        }

        public int GetRefreshMinutes(){
            return refreshMinutes;
        }

        public void SetRefreshMinutes(int value){
            refreshMinutes = value;
        }

        public bool GetShowPager(){
            return showPager;
        }

        public void SetShowPager(bool value){
            showPager = value;
        }

        /// <summary>
        /// Loaded from the rows for the constructor's tabModuleId, but UpdateSettings saves it
        /// under "DefaultCategory" with -1 as the tab module.
        /// </summary>
        public bool GetIsCollapsible(){
            return isCollapsible;
        }

        public void SetIsCollapsible(bool value){
            isCollapsible = value;
        }

        public string GetCssClass(){
            return cssClass;
        }

        /// <summary>
        /// Saved under "ShowManagementLinks" as held, with no ToString call.
        /// </summary>
        public void SetCssClass(string value){
            cssClass = value;
        }

        public bool GetShowSearch(){
            return showSearch;
        }

        public void SetShowSearch(bool value){
            showSearch = value;
        }

        public bool GetShowSocial(){
            return showSocial;
        }

        public void SetShowSocial(bool value){
            showSocial = value;
        }

        /// <summary>
        /// Defaults to -480 and round-trips through "ArchiveYears" as signed decimal text.
        /// </summary>
        public int GetTimeZoneOffset(){
            return timeZoneOffset;
        }

        public void SetTimeZoneOffset(int value){
            timeZoneOffset = value;
        }

        public string GetDateFormat(){
            return dateFormat;
        }

        /// <summary>
        /// UpdateSettings saves this under "MobileWidthMax" through ToString, so null throws at
        /// that write.
        /// </summary>
        public void SetDateFormat(string value){
            dateFormat = value;
        }

        public string GetTimeFormat(){
            return timeFormat;
        }

        /// <summary>
        /// Saved under "MobileRelativeWidthMax" through ToString, with the same null behaviour as
        /// the date format.
        /// </summary>
        public void SetTimeFormat(string value){
            timeFormat = value;
        }

        public int GetItemsPerRow(){
            return itemsPerRow;
        }

        public void SetItemsPerRow(int value){
            itemsPerRow = value;
        }

        public int GetItemsPerPage(){
            return itemsPerPage;
        }

        public void SetItemsPerPage(int value){
            itemsPerPage = value;
        }

        public int GetDisplayOrder(){
            return displayOrder;
        }

        public void SetDisplayOrder(int value){
            displayOrder = value;
        }

        public int GetParentId(){
            return parentId;
        }

        public void SetParentId(int value){
            parentId = value;
        }

        public int GetContainerId(){
            return containerId;
        }

        public void SetContainerId(int value){
            containerId = value;
        }

        public int GetModuleOrder(){
            return moduleOrder;
        }

        public void SetModuleOrder(int value){
            moduleOrder = value;
        }

        public int GetPaneIndex(){
            return paneIndex;
        }

        public void SetPaneIndex(int value){
            paneIndex = value;
        }

        /// <summary>
        /// Returns a constant literal and reads no field. UpdateSettings saves its result under
        /// "ForceLatestDatedVersion".
        /// </summary>
        public string GetBlankValue(){
            return "";
        }

        /// <summary>
        /// Changes only the in-memory field.
        /// </summary>
        public void SetDescription(string value){
            description = value;
        }

        public bool GetShowInMenu(){
            return showInMenu;
        }

        public void SetShowInMenu(bool value){
            showInMenu = value;
        }

        public int GetCacheSeconds(){
            return cacheSeconds;
        }

        public void SetCacheSeconds(int value){
            cacheSeconds = value;
        }

        public int GetExpirySeconds(){
            return expirySeconds;
        }

        public void SetExpirySeconds(int value){
            expirySeconds = value;
        }

        public bool GetIsDirty(){
            return isDirty;
        }

        public void SetIsDirty(bool value){
            isDirty = value;
        }

        public int GetMaxRetries(){
            return maxRetries;
        }

        public void SetMaxRetries(int value){
            maxRetries = value;
        }

        /// <summary>
        /// Holds the integer form of the enum default unless "MenuStyle" replaces it. Code
        /// comparing it with that enum must convert, because the field is a plain int.
        /// </summary>
        public int GetDisplayMode(){
            return displayMode;
        }

        public void SetDisplayMode(int value){
            displayMode = value;
        }

        public string GetLanguageCode(){
            return languageCode;
        }

        /// <summary>
        /// Saved under "IsAdminMode" through ToString, so null throws at that write.
        /// </summary>
        public void SetLanguageCode(string value){
            languageCode = value;
        }

        public string GetCulture(){
            return culture;
        }

        /// <summary>
        /// Saved under "ModuleId" through ToString, so null throws at that write. This key is
        /// unrelated to the moduleId field.
        /// </summary>
        public void SetCulture(string value){
            culture = value;
        }

        public int GetWorkflowState(){
            return workflowState;
        }

        /// <summary>
        /// Defaults to -1 and is stored under "ToggleImageUrlExpanded".
        /// </summary>
        public void SetWorkflowState(int value){
            workflowState = value;
        }

        public int GetMinWidth(){
            return minWidth;
        }

        /// <summary>
        /// Defaults to -100 and is stored under "SortOrder", which is a different key from the
        /// "pageSize" key used for sortOrder.
        /// </summary>
        public void SetMinWidth(int value){
            minWidth = value;
        }

        public int GetMinHeight(){
            return minHeight;
        }

        /// <summary>
        /// Defaults to -100 and is stored under "SeparateSections".
        /// </summary>
        public void SetMinHeight(int value){
            minHeight = value;
        }

        public int GetMaxDepth(){
            return maxDepth;
        }

        /// <summary>
        /// Defaults to -100 and is stored under "ToggleImageUrlCollapsed".
        /// </summary>
        public void SetMaxDepth(int value){
            maxDepth = value;
        }

        public int GetMinDepth(){
            return minDepth;
        }

        /// <summary>
        /// Defaults to -100 and is stored under "DesktopModuleId".
        /// </summary>
        public void SetMinDepth(int value){
            minDepth = value;
        }

        public string GetLayout(){
            return layout;
        }

        /// <summary>
        /// Saved under "TransactionId" through ToString, so null throws at that write.
        /// </summary>
        public void SetLayout(string value){
            layout = value;
        }
    }
}
