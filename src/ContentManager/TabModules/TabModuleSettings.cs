/*
 * Holds one tab-module's display settings in memory, cached per tab-module id. The constructor
 * starts from defaults, takes item count, footer and header from ModuleSettings.SettingsCache,
 * then overwrites each field from the tab-module settings hashtable when its key is present.
 * GetMySettings returns the instance cached under "CM_Settings_{id}" or builds and caches a new
 * one. UpdateSettings writes the fields back under the same keys and drops that cache entry so the
 * next GetMySettings rebuilds from storage.
 */
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Modules;
using System.Web.Caching;
using DotNetNuke.Common.Utilities;
using DotNetNuke.UI.Skins.Controls;
using DotNetNuke.Security.Roles;
using DotNetNuke.Services.Mail;
using DotNetNuke.Security;
using DotNetNuke.Entities.Host;
using Microsoft.ApplicationBlocks.Data;
using DotNetNuke.Entities.Content;

namespace ContentManager.TabModules
{
    internal class TabModuleSettings
    {
        /// <summary>
        /// Raw tab-module settings loaded in the constructor; only read there.
        /// </summary>
        private Hashtable settings;

        private string _title;
        private string _description;
        private int _tabModuleId;
        private string _template;
        private int _itemCount;
        private string _footer;
        private string _header;

        public string Template() {
            return _template;
        }

        public void SetTemplate(string value) {
            _template = value;
        }

        public string Title() {
            return _title;
        }

        public void SetTitle(string value) {
            _title = value;
        }

        public string Description() {
            return _description;
        }

        public void SetDescription(string value) {
            _description = value;
        }

        public int ItemCount() {
            return _itemCount;
        }

        public void SetItemCount(int value) {
            _itemCount = value;
        }

        public string Footer() {
            return _footer;
        }

        public void SetFooter(string value) {
            _footer = value;
        }

        public string Header() {
            return _header;
        }

        public void SetHeader(string value) {
            _header = value;
        }

        public TabModuleSettings(int PortalId, int ModuleId, int TabModuleId)
        {
            _title = "";
            _description = "";
            _tabModuleId = -1;
            _template = "";
            _footer = "";
            _header = "";

            _tabModuleId = TabModuleId;
            ModuleSettings.SettingsCache moduleSettings = new ModuleSettings.SettingsCache(PortalId, ModuleId);
            // These module-level values are fallbacks only; the tab-module reads below run
            // afterwards and win whenever their keys exist.
            _itemCount = moduleSettings.GetTimeZoneOffset();
            _footer = moduleSettings.GetDateFormat();
            _header = moduleSettings.GetTimeFormat();

            settings = new ModuleController().GetTabModuleSettings(TabModuleId);

            // Keys differ from field names: tabId_str feeds the template, archiveTitle the title,
            // archiveLink the description, tabId the item count, filterTags the footer and
            // displayTab the header. UpdateSettings must write the same keys.
            ContentManager.Utilities.SettingsHelper.ReadString(ref settings, "tabId_str", ref _template);
            ContentManager.Utilities.SettingsHelper.ReadString(ref settings, "archiveTitle", ref _title);
            ContentManager.Utilities.SettingsHelper.ReadString(ref settings, "archiveLink", ref _description);
            // A value that does not convert to an int leaves the module-level item count in place.
            ContentManager.Utilities.SettingsHelper.ReadInt(ref settings, "tabId", ref _itemCount);
            ContentManager.Utilities.SettingsHelper.ReadString(ref settings, "filterTags", ref _footer);
            ContentManager.Utilities.SettingsHelper.ReadString(ref settings, "displayTab", ref _header);
        }

        public static TabModuleSettings GetMySettings(int PortalId, int ModuleId, int TabModuleId)
        {
            // For example, TabModuleId 42 gives the key "CM_Settings_42".
            string cacheKey = string.Format("CM_Settings_{0}", TabModuleId.ToString());

            TabModuleSettings ms = (TabModuleSettings)DataCache.GetCache(cacheKey);

            if (ms == null)
            {
                // PortalId and ModuleId matter only on a cache miss; a cached instance is returned
                // whatever they are.
                ms = new TabModuleSettings(PortalId, ModuleId, TabModuleId);
                DataCache.SetCache(cacheKey, ms);
            }

            return ms;
        }

        public virtual void UpdateSettings()
        {
            ModuleController objModules;

            objModules = new ModuleController();

            objModules.UpdateTabModuleSetting(_tabModuleId, "tabId_str", this.Template());
            // A title or description set to null makes ToString throw NullReferenceException here.
            objModules.UpdateTabModuleSetting(_tabModuleId, "archiveTitle", _title.ToString());
            objModules.UpdateTabModuleSetting(_tabModuleId, "archiveLink", _description.ToString());
            objModules.UpdateTabModuleSetting(_tabModuleId, "tabId", this.ItemCount().ToString());
            objModules.UpdateTabModuleSetting(_tabModuleId, "filterTags", this.Footer());
            objModules.UpdateTabModuleSetting(_tabModuleId, "displayTab", this.Header());

            string cacheKey = string.Format("CM_Settings_{0}", _tabModuleId.ToString());
            // Removing the entry after the writes is what makes later GetMySettings calls see the
            // new values.
            DataCache.RemoveCache(cacheKey);
        }
    }
}
