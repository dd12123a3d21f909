/*
 * Loads the SpecialListTabs tab module setting, a '|'-separated list of JSON objects, into
 * TabSettingsInfo entries ordered by OrderIndex, and keeps one instance per tab module in
 * DataCache. GetCachedSettings returns the cached instance, or builds and caches a new one.
 * UpdateSettings writes SerializedTabs back to the setting, evicts the cache entry and clears the
 * parsed list so that Tabs reparses it on next access.
 */
using System;
using ContentManager.Utilities;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using GalvaRio.ContentManager.Components.Settings;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ModuleSettingsCache
{
    internal class TabModuleSettingsCache
    {
        private Hashtable tabModuleSettings;
        private int tabModuleId;

        private string _Settings;
        private string _DefaultSettings;

        public string SerializedTabs
        {
            get { return _Settings; }
            set { _Settings = value; }
        }

        private List<TabSettingsInfo> _DataSource;
        /// <summary>
        /// Assigning SerializedTabs does not clear the parsed list, so Tabs reflects a new value
        /// only after UpdateSettings sets _DataSource to null.
        /// </summary>
        internal List<TabSettingsInfo> Tabs
        {
            get
            {
                if (_DataSource == null)
                {
                    _DataSource = ParseTabs(_Settings);
                }
                return _DataSource;
            }
        }

        internal List<TabSettingsInfo> ParseTabs(string settings)
        {
            List<TabSettingsInfo> ret = new List<TabSettingsInfo>();
            // Empty segments are dropped, so "{..}|{..}||" yields two entries. OrderBy is stable,
            // so entries that share an OrderIndex keep their stored order.
            var ts = settings.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in ts)
            {
                var x = item.FromJson<TabSettingsInfo>();
                ret.Add(x);
            }
            return ret.OrderBy(_ => _.OrderIndex).ToList();
        }

        public TabModuleSettingsCache(int portalId, int moduleId, int tabModuleId)
        {
            #region object access
            this.tabModuleId = -1;
            SerializedTabs = "";
            _DefaultSettings = "";
            this.tabModuleId = tabModuleId;
            new ModuleSettings.SettingsCache(portalId, moduleId);

            tabModuleSettings = new ModuleController().GetTabModuleSettings(tabModuleId);
            SettingsHelper.ReadString(ref tabModuleSettings, "SpecialListTabs", ref _Settings);
            // A stored value that is absent or empty falls back to _DefaultSettings before
            // parsing.
            if (string.IsNullOrEmpty(SerializedTabs))
            {
                _Settings = _DefaultSettings;
            }
            _DataSource = ParseTabs(SerializedTabs);
            #endregion
        }

        public static TabModuleSettingsCache GetCachedSettings(int portalId, int moduleId, int tabModuleId)
        {
            TabModuleSettingsCache ret = null;
            // The key embeds the tab module id, so tab module 42 uses "SpecialListTabs42", and
            // UpdateSettings removes that same key.
            string key = string.Format("SpecialListTabs{0}", tabModuleId.ToString());
            ret = (TabModuleSettingsCache)DataCache.GetCache(key);
            if (ret == null)
            {
                ret = new TabModuleSettingsCache(portalId, moduleId, tabModuleId);
                DataCache.SetCache(key, ret);
            }
            return ret;
        }

        public virtual void UpdateSettings()
        {
            ModuleController objModules = new ModuleController();
            objModules.UpdateTabModuleSetting(tabModuleId, "SpecialListTabs", SerializedTabs);
            string key = string.Format("SpecialListTabs{0}", tabModuleId.ToString());
            DataCache.RemoveCache(key);
            _DataSource = null;
        }
    }
}
