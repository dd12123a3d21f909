/*
 * Loads, caches and saves one tab module's list settings. GetSettings looks in DotNetNuke's
 * DataCache under a key built from the tab module id and, on a miss, builds a new instance and
 * stores it. The constructor layers three sources in order: fixed values, then values from
 * ModuleSettings.SettingsCache for the portal and module, then the tab module's stored settings
 * read through SettingsHelper. UpdateSettings writes the fields back as tab module settings and
 * removes the cache entry, so the next GetSettings call rebuilds from storage.
 */
namespace ContentManager.Caching
{
    internal class TabModuleSettingsCache
    {
        /// <summary>
        /// The tab module's settings table, fetched once in the constructor and passed by reference
        /// to each SettingsHelper read; UpdateSettings does not use it.
        /// </summary>
        private System.Collections.Hashtable settings;
        /// <summary>
        /// Starts at -1 in the constructor but is then replaced by the argument. UpdateSettings and
        /// the cache key both depend on it.
        /// </summary>
        private int tabModuleId;
        private int cacheDuration;
        private string title;
        private string header;
        private string footer;
        private string summary;
        /// <summary>
        /// Has no fixed default; it is 0 until the constructor assigns the value from
        /// ModuleSettings.SettingsCache.
        /// </summary>
        private int itemCount;
        private string categoryId;
        private string displayMode;
        private string extraOptions;
        public int CacheDuration
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.cacheDuration;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.cacheDuration = value;
            }
        }
        public string Title
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.title;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.title = value;
            }
        }
        public string Header
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.header;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.header = value;
            }
        }
        public string Footer
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.footer;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.footer = value;
            }
        }
        public string Summary
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.summary;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.summary = value;
            }
        }
        public int ItemCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.itemCount;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.itemCount = value;
            }
        }
        public string CategoryId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.categoryId;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.categoryId = value;
            }
        }
        public string DisplayMode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.displayMode;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.displayMode = value;
            }
        }
        public string ExtraOptions
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.extraOptions;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.extraOptions = value;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TabModuleSettingsCache(int portalId, int moduleId, int tabModuleId)
        {
            // These are fixed fallbacks. Header, footer, summary and extraOptions keep these
            // values until the stored settings are read, while cacheDuration, title, categoryId
            // and displayMode are replaced in the next block.
            this.tabModuleId = -1;
            this.cacheDuration = 5;
            this.title = string.Intern(Lookup.StringDecoder.Decode("", 1512965810));
            this.header = string.Intern(Lookup.StringDecoder.Decode("", 1291684855));
            this.footer = string.Intern(Lookup.StringDecoder.Decode("", 969389031));
            this.summary = "";
            this.categoryId = "";
            this.displayMode = "";
            this.extraOptions = string.Intern(Lookup.StringDecoder.Decode("", 1139846312));
            // Overwrites the -1 above with the argument, which is the id used for the settings
            // lookup, the saves and the cache key.
            this.tabModuleId = tabModuleId;
            // This is the second layer, with values for the portal and module. Each field takes
            // the result of the call on its own line: cacheDuration from GetItemsPerRow, title
            // from GetBlankValue, itemCount from GetTimeZoneOffset, categoryId from GetDateFormat
            // and displayMode from GetTimeFormat. Keep this pairing in step if either side
            // changes.
            ModuleSettings.SettingsCache defaults = new ModuleSettings.SettingsCache(portalId, moduleId);
            this.cacheDuration = defaults.GetItemsPerRow();
            this.title = defaults.GetBlankValue();
            this.itemCount = defaults.GetTimeZoneOffset();
            this.categoryId = defaults.GetDateFormat();
            this.displayMode = defaults.GetTimeFormat();
            // This is the third layer, the tab module's stored settings. The reads below run after
            // both layers of defaults, and each field is passed by reference, so whatever a field
            // holds when its helper returns is what the instance keeps.
            this.settings = new DotNetNuke.Entities.Modules.ModuleController().GetTabModuleSettings(tabModuleId);
            ContentManager.Utilities.SettingsHelper.ReadString(ref this.settings, string.Intern(Lookup.StringDecoder.Decode("", 92769016)), ref this.extraOptions);
            ContentManager.Utilities.SettingsHelper.ReadInt(ref this.settings, string.Intern(Lookup.StringDecoder.Decode("", 234415298)), ref this.cacheDuration);
            ContentManager.Utilities.SettingsHelper.ReadString(ref this.settings, string.Intern(Lookup.StringDecoder.Decode("", 767429808)), ref this.title);
            ContentManager.Utilities.SettingsHelper.ReadString(ref this.settings, string.Intern(Lookup.StringDecoder.Decode("", 1947603198)), ref this.header);
            ContentManager.Utilities.SettingsHelper.ReadString(ref this.settings, string.Intern(Lookup.StringDecoder.Decode("", 1729958125)), ref this.footer);
            ContentManager.Utilities.SettingsHelper.ReadString(ref this.settings, string.Intern(Lookup.StringDecoder.Decode("", 1669191802)), ref this.summary);
            // The plain keys "tabId", "filterTags" and "displayTab" feed itemCount, categoryId and
            // displayMode. UpdateSettings writes the same three fields under the same three keys,
            // so renaming a key on only one side breaks the round trip.
            ContentManager.Utilities.SettingsHelper.ReadInt(ref this.settings, "tabId", ref this.itemCount);
            ContentManager.Utilities.SettingsHelper.ReadString(ref this.settings, "filterTags", ref this.categoryId);
            ContentManager.Utilities.SettingsHelper.ReadString(ref this.settings, "displayTab", ref this.displayMode);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TabModuleSettingsCache GetSettings(int portalId, int moduleId, int tabModuleId)
        {
            // The key holds only the tab module id, so calls with the same tabModuleId share one
            // entry whatever portalId and moduleId they pass. For id 42 the key is
            // "CM_ListSettings_42". UpdateSettings builds the identical key to remove the entry.
            string cacheKey = string.Format("CM_ListSettings_{0}", tabModuleId.ToString());
            // A null result means a miss. An entry of another type stored under this key would
            // make the cast throw InvalidCastException.
            TabModuleSettingsCache cached = (TabModuleSettingsCache)DotNetNuke.Common.Utilities.DataCache.GetCache(cacheKey);
            if (cached == null)
            {
                // The instance is built only on a miss, so the constructor's settings read and
                // defaults lookup run once per key until the entry leaves the cache.
                cached = new TabModuleSettingsCache(portalId, moduleId, tabModuleId);
                DotNetNuke.Common.Utilities.DataCache.SetCache(cacheKey, cached);
            }
            return cached;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void UpdateSettings()
        {
            // Persists every field except tabModuleId and settings, converting the two ints with
            // ToString so the constructor can read them back with ReadInt.
            DotNetNuke.Entities.Modules.ModuleController moduleController = new DotNetNuke.Entities.Modules.ModuleController();
            DotNetNuke.Entities.Modules.ModuleController controller = moduleController;
            controller.UpdateTabModuleSetting(this.tabModuleId, string.Intern(Lookup.StringDecoder.Decode("", 976091026)), this.extraOptions);
            controller.UpdateTabModuleSetting(this.tabModuleId, string.Intern(Lookup.StringDecoder.Decode("", 731733944)), this.cacheDuration.ToString());
            controller.UpdateTabModuleSetting(this.tabModuleId, string.Intern(Lookup.StringDecoder.Decode("", 852166229)), this.title);
            controller.UpdateTabModuleSetting(this.tabModuleId, string.Intern(Lookup.StringDecoder.Decode("", 2138905714)), this.header);
            controller.UpdateTabModuleSetting(this.tabModuleId, string.Intern(Lookup.StringDecoder.Decode("", 676159993)), this.footer);
            controller.UpdateTabModuleSetting(this.tabModuleId, string.Intern(Lookup.StringDecoder.Decode("", 1078598720)), this.summary);
            controller.UpdateTabModuleSetting(this.tabModuleId, "tabId", this.itemCount.ToString());
            controller.UpdateTabModuleSetting(this.tabModuleId, "filterTags", this.categoryId);
            controller.UpdateTabModuleSetting(this.tabModuleId, "displayTab", this.displayMode);
            // Removing the entry after all the writes makes the next GetSettings build a fresh
            // instance from the stored settings. Without it, GetSettings would keep returning the
            // instance cached before the update.
            string cacheKey = string.Format("CM_ListSettings_{0}", this.tabModuleId.ToString());
            DotNetNuke.Common.Utilities.DataCache.RemoveCache(cacheKey);
        }
    }
}
