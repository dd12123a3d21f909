// Stand-in for DotNetNuke.Entities.Modules (DotNetNuke.dll): module instances, desktop modules from the
// manifests, PortalModuleBase (the base of every module control) and the module settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules.Definitions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Services.Localization;
using DotNetNuke.StandIn;

namespace DotNetNuke.Entities.Modules
{
    public interface IHydratable
    {
        int KeyID { get; set; }
        void Fill(IDataReader dr);
    }

    public enum VisibilityState { Maximized, Minimized, None }

    public class ModuleInfo : Content.ContentItem
    {
        public ModuleInfo() { ModuleID = -1; TabModuleID = -1; TabID = -1; ModulePermissions = new ModulePermissionCollection(); }
        public int TabModuleID { get; set; }
        public int PortalID { get; set; }
        public bool InheritViewPermissions { get; set; }
        public bool AllTabs { get; set; }
        public VisibilityState Visibility { get; set; }
        public string IconFile { get; set; }
        public int CacheTime { get; set; }
        public string Alignment { get; set; }
        public bool DisplayPrint { get; set; } = true;
        public int SupportedFeatures { get; set; }
        public ModulePermissionCollection ModulePermissions { get; private set; }
        public int ModuleDefID { get; set; }
        public int DesktopModuleID { get; set; }
        public string ModuleTitle { get; set; }
        public string PaneName { get; set; }
        public int ModuleOrder { get; set; }
        public string CultureCode { get; set; }
        public Hashtable ModuleSettings { get { return ModuleController.Instance.GetModuleSettings(ModuleID); } }
        public Hashtable TabModuleSettings { get { return ModuleController.Instance.GetTabModuleSettings(TabModuleID); } }
        public DesktopModuleInfo DesktopModule { get { return Store.DesktopModules.FirstOrDefault(d => d.DesktopModuleID == DesktopModuleID); } }
        public ModuleDefinitionInfo ModuleDefinition { get { return Store.Definitions.FirstOrDefault(d => d.ModuleDefID == ModuleDefID); } }

        public void Initialize(int portalId)
        {
            PortalID = portalId; ModuleID = -1; TabModuleID = -1; ModuleOrder = -1; PaneName = "ContentPane"; Alignment = ""; Visibility = VisibilityState.Maximized;
        }
    }

    public class DesktopModuleInfo
    {
        public int DesktopModuleID { get; set; }
        public int PackageID { get; set; }
        public string ModuleName { get; set; }
        public string FolderName { get; set; }
        public string FriendlyName { get; set; }
        public string BusinessControllerClass { get; set; }
        public string Version { get; set; }
    }

    public class ModuleControlInfo
    {
        public int ModuleControlID { get; set; }
        public int ModuleDefID { get; set; }
        public string ControlKey { get; set; }
        public string ControlSrc { get; set; }
        public string ControlTitle { get; set; }
        public string ControlType { get; set; }
        public bool SupportsPopUps { get; set; }
    }

    public class DesktopModuleController
    {
        public DesktopModuleInfo GetDesktopModule(int desktopModuleId)
        {
            return Store.DesktopModules.FirstOrDefault(d => d.DesktopModuleID == desktopModuleId);
        }

        public DesktopModuleInfo GetDesktopModuleByModuleName(string moduleName)
        {
            return GetDesktopModuleByModuleName(moduleName, -1);
        }

        public static DesktopModuleInfo GetDesktopModuleByModuleName(string moduleName, int portalId)
        {
            return Store.DesktopModules.FirstOrDefault(d => string.Equals(d.ModuleName, moduleName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class ModuleController
    {
        public static ModuleController Instance { get { return new ModuleController(); } }

        public ModuleInfo GetModule(int moduleId, int tabId)
        {
            lock (Store.Gate) return Store.Modules.FirstOrDefault(m => m.ModuleID == moduleId && (tabId < 0 || m.TabID == tabId));
        }

        public ModuleInfo GetModule(int moduleId)
        {
            return GetModule(moduleId, -1);
        }

        public ModuleInfo GetModuleByDefinition(int portalId, string friendlyName)
        {
            lock (Store.Gate) return Store.Modules.FirstOrDefault(m => m.PortalID == portalId && m.ModuleDefinition != null && m.ModuleDefinition.FriendlyName == friendlyName);
        }

        public Dictionary<int, ModuleInfo> GetTabModules(int tabId)
        {
            lock (Store.Gate) return Store.Modules.Where(m => m.TabID == tabId).ToDictionary(m => m.ModuleID);
        }

        public int AddModule(ModuleInfo module)
        {
            lock (Store.Gate)
            {
                if (module.ModuleID < 0) module.ModuleID = Store.NextId(Store.Modules, m => m.ModuleID);
                module.TabModuleID = Store.NextId(Store.Modules, m => m.TabModuleID);
                if (module.DesktopModuleID <= 0 && module.ModuleDefinition != null) module.DesktopModuleID = module.ModuleDefinition.DesktopModuleID;
                if (module.ModuleOrder < 0) module.ModuleOrder = Store.Modules.Where(m => m.TabID == module.TabID).Select(m => m.ModuleOrder).DefaultIfEmpty(0).Max() + 2;
                Store.Modules.Add(module);
                Store.Save();
                return module.ModuleID;
            }
        }

        public Hashtable GetModuleSettings(int moduleId)
        {
            lock (Store.Gate)
            {
                Hashtable settings;
                if (!Store.ModuleSettings.TryGetValue(moduleId, out settings))
                    Store.ModuleSettings[moduleId] = settings = new Hashtable();
                return settings;
            }
        }

        public Hashtable GetTabModuleSettings(int tabModuleId)
        {
            lock (Store.Gate)
            {
                Hashtable settings;
                if (!Store.TabModuleSettings.TryGetValue(tabModuleId, out settings))
                    Store.TabModuleSettings[tabModuleId] = settings = new Hashtable();
                return settings;
            }
        }

        public void UpdateModuleSetting(int moduleId, string name, string value)
        {
            lock (Store.Gate)
            {
                GetModuleSettings(moduleId)[name] = value;
                Store.Save();
            }
        }

        public void UpdateTabModuleSetting(int tabModuleId, string name, string value)
        {
            lock (Store.Gate)
            {
                GetTabModuleSettings(tabModuleId)[name] = value;
                Store.Save();
            }
        }
    }

    public class PortalModuleBase : UserControl
    {
        private ModuleInfo _moduleConfiguration;
        private string _localResourceFile;

        public ModuleInfo ModuleConfiguration
        {
            get { return _moduleConfiguration ?? (_moduleConfiguration = new ModuleInfo { ModuleID = -1, TabModuleID = -1, TabID = -1, PortalID = 0 }); }
            set { _moduleConfiguration = value; }
        }

        public PortalSettings PortalSettings { get { return PortalSettings.Current; } }
        public int PortalId { get { return ModuleConfiguration.PortalID; } }
        public int TabId { get { return ModuleConfiguration.TabID; } }
        public int ModuleId { get { return ModuleConfiguration.ModuleID; } set { ModuleConfiguration.ModuleID = value; } }
        public int TabModuleId { get { return ModuleConfiguration.TabModuleID; } set { ModuleConfiguration.TabModuleID = value; } }
        public UserInfo UserInfo { get { return UserController.GetCurrentUserInfo(); } }
        public int UserId { get { return UserInfo.UserID; } }
        public string ControlPath { get { return TemplateSourceDirectory + "/"; } }
        public string ModulePath { get { return TemplateSourceDirectory + "/"; } }
        public PortalAliasInfo PortalAlias { get { return PortalSettings.PortalAlias; } }
        public string ControlName { get { return GetType().Name; } }
        public string HelpURL { get; set; }
        public UI.Modules.ModuleInstanceContext ModuleContext { get { return new UI.Modules.ModuleInstanceContext(this); } }

        public Hashtable Settings
        {
            get
            {
                var settings = new Hashtable(ModuleConfiguration.ModuleSettings);
                foreach (DictionaryEntry entry in ModuleConfiguration.TabModuleSettings) settings[entry.Key] = entry.Value;
                return settings;
            }
        }

        public string LocalResourceFile
        {
            get { return _localResourceFile ?? (ControlPath + Localization.LocalResourceDirectory + "/" + System.IO.Path.GetFileName(AppRelativeVirtualPath ?? GetType().Name + ".ascx")); }
            set { _localResourceFile = value; }
        }

        public bool IsEditable
        {
            get { return UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName); }
        }

        public string EditUrl()
        {
            return EditUrl("", "", "Edit");
        }

        public string EditUrl(string controlKey)
        {
            return EditUrl("", "", controlKey);
        }

        public string EditUrl(string keyName, string keyValue)
        {
            return EditUrl(keyName, keyValue, "Edit");
        }

        public string EditUrl(string keyName, string keyValue, string controlKey)
        {
            return EditUrl(keyName, keyValue, controlKey, new string[0]);
        }

        public string EditUrl(string keyName, string keyValue, string controlKey, params string[] additionalParameters)
        {
            var parameters = new List<string> { "mid=" + ModuleId };
            if (!string.IsNullOrEmpty(keyName) && !string.IsNullOrEmpty(keyValue)) parameters.Add(keyName + "=" + keyValue);
            parameters.AddRange(additionalParameters ?? new string[0]);
            return Globals.NavigateURL(TabId, controlKey, parameters.ToArray());
        }

        public string LocalizeString(string key)
        {
            return Localization.GetString(key, LocalResourceFile);
        }

        private int _nextActionId = -1;

        public int GetNextActionID()
        {
            return ++_nextActionId;
        }
    }

    public class ModuleSettingsBase : PortalModuleBase
    {
        public Hashtable ModuleSettings { get { return ModuleConfiguration.ModuleSettings; } }
        public Hashtable TabModuleSettings { get { return ModuleConfiguration.TabModuleSettings; } }

        public virtual void LoadSettings() { }
        public virtual void UpdateSettings() { }
    }
}

namespace DotNetNuke.Entities.Modules.Definitions
{
    public class ModuleDefinitionController
    {
        public static ModuleDefinitionInfo GetModuleDefinitionByID(int moduleDefId)
        {
            return Store.Definitions.FirstOrDefault(d => d.ModuleDefID == moduleDefId);
        }

        public static ModuleDefinitionInfo GetModuleDefinitionByFriendlyName(string friendlyName, int desktopModuleId)
        {
            return Store.Definitions.FirstOrDefault(d => d.FriendlyName == friendlyName && d.DesktopModuleID == desktopModuleId);
        }

        public ArrayList GetModuleDefinitions(int desktopModuleId)
        {
            return new ArrayList(Store.Definitions.Where(d => d.DesktopModuleID == desktopModuleId).ToList());
        }
    }

    public class ModuleDefinitionInfo
    {
        public int ModuleDefID { get; set; }
        public int DesktopModuleID { get; set; }
        public string FriendlyName { get; set; }
        public string DefinitionName { get; set; }
    }
}

namespace DotNetNuke.Entities.Modules
{
    /// <summary>Implemented by a module's business controller; DNN's installer calls it after installing.</summary>
    public interface IUpgradeable
    {
        string UpgradeModule(string Version);
    }
}
