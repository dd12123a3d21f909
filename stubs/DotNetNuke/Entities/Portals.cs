// Stand-in for DotNetNuke.Entities.Portals (DotNetNuke.dll): portal, alias and portal settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.StandIn;

namespace DotNetNuke.Entities.Portals
{
    public class PortalInfo
    {
        public int PortalID { get; set; }
        public string PortalName { get; set; }
        public string HomeDirectory { get; set; }
        public int HomeTabId { get; set; }
        public int AdminTabId { get; set; }
        public int AdministratorId { get; set; }
        public int AdministratorRoleId { get; set; }
        public string AdministratorRoleName { get; set; }
        public int RegisteredRoleId { get; set; }
        public string RegisteredRoleName { get; set; }
        public string DefaultLanguage { get; set; }
        public Guid GUID { get; set; }
        public string HomeDirectoryMapPath { get { return System.IO.Path.Combine(Store.SiteRoot, HomeDirectory.Replace('/', System.IO.Path.DirectorySeparatorChar)); } }
    }

    public class PortalAliasInfo
    {
        public int PortalAliasID { get; set; }
        public int PortalID { get; set; }
        public string HTTPAlias { get; set; }
        public bool IsPrimary { get; set; }
        public string CultureCode { get; set; }
    }

    public class PortalAliasCollection : Dictionary<string, PortalAliasInfo>
    {
        public PortalAliasCollection() : base(StringComparer.OrdinalIgnoreCase) { }
    }

    public class PortalAliasController
    {
        public PortalAliasCollection GetPortalAliases()
        {
            return Collect(a => true);
        }

        public PortalAliasCollection GetPortalAliasByPortalID(int portalId)
        {
            return Collect(a => a.PortalID == portalId);
        }

        static PortalAliasCollection Collect(Func<PortalAliasInfo, bool> filter)
        {
            var aliases = new PortalAliasCollection();
            lock (Store.Gate) foreach (var alias in Store.Aliases.Where(filter)) aliases[alias.HTTPAlias] = alias;
            return aliases;
        }
    }

    public class PortalSettings
    {
        public PortalSettings() { }

        public PortalSettings(int tabId, PortalInfo portal)
        {
            Portal = portal;
            ActiveTab = TabController.Instance.GetTab(tabId, portal.PortalID, false) ?? new TabInfo { TabID = tabId, PortalID = portal.PortalID };
            PortalAlias = Store.Aliases.First(a => a.PortalID == portal.PortalID && a.IsPrimary);
        }

        public PortalInfo Portal { get; private set; }
        public int PortalId { get { return Portal.PortalID; } }
        public string PortalName { get { return Portal.PortalName; } }
        public string HomeDirectory { get { return (HttpRuntime.AppDomainAppVirtualPath ?? "/").TrimEnd('/') + "/" + Portal.HomeDirectory; } }
        public string HomeDirectoryMapPath { get { return Portal.HomeDirectoryMapPath; } }
        public int HomeTabId { get { return Portal.HomeTabId; } }
        public int AdministratorId { get { return Portal.AdministratorId; } }
        public int AdministratorRoleId { get { return Portal.AdministratorRoleId; } }
        public string AdministratorRoleName { get { return Portal.AdministratorRoleName; } }
        public int RegisteredRoleId { get { return Portal.RegisteredRoleId; } }
        public string RegisteredRoleName { get { return Portal.RegisteredRoleName; } }
        public string DefaultLanguage { get { return Portal.DefaultLanguage; } }
        public string CultureCode { get { return System.Threading.Thread.CurrentThread.CurrentCulture.Name.Length > 0 ? System.Threading.Thread.CurrentThread.CurrentCulture.Name : DefaultLanguage; } }
        public bool ContentLocalizationEnabled { get; set; }
        // the portal setting EnablePopUps, on unless the site's admin turns it off (DNN's GetPortalSettingAsBoolean, default true)
        public bool EnablePopUps { get { var setting = GetSiteSetting(PortalId, "EnablePopUps"); return string.IsNullOrEmpty(setting) || setting.StartsWith("Y", StringComparison.OrdinalIgnoreCase) || setting.Equals("True", StringComparison.OrdinalIgnoreCase); } }
        public Guid GUID { get { return Portal.GUID; } }
        public TabInfo ActiveTab { get; set; }
        public PortalAliasInfo PortalAlias { get; set; }
        public Mode UserMode { get { return Mode.View; } }
        public int UserId { get { return Users.UserController.GetCurrentUserInfo().UserID; } }
        public int TimeZoneOffset { get { return (int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes; } }

        public static string GetSiteSetting(int portalId, string settingName)
        {
            lock (Store.Gate) return Store.SiteSettings.ContainsKey(settingName) ? Store.SiteSettings[settingName] as string : null;
        }

        // the host:port the request came in on, else the portal's primary alias
        internal static string CurrentAlias()
        {
            var context = HttpContext.Current;
            if (context != null && context.Handler != null) return context.Request.Url.Authority;
            return Current != null ? Current.PortalAlias.HTTPAlias : Store.Aliases.First(a => a.IsPrimary).HTTPAlias;
        }

        public enum Mode { View, Edit, Layout }

        public static PortalSettings Current
        {
            get { return HttpContext.Current == null ? null : HttpContext.Current.Items["PortalSettings"] as PortalSettings; }
        }
    }

    public class PortalController
    {
        public static PortalController Instance { get { return new PortalController(); } }

        public PortalInfo GetPortal(int portalId)
        {
            return Store.Portals.FirstOrDefault(p => p.PortalID == portalId);
        }

        public ArrayList GetPortals()
        {
            return new ArrayList(Store.Portals);
        }

        public static string GetActivePortalLanguage(int portalId)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            return culture == "" ? GetPortalDefaultLanguage(portalId) : culture;
        }

        public static string GetPortalDefaultLanguage(int portalId)
        {
            var portal = Instance.GetPortal(portalId);
            return portal == null ? "en-US" : portal.DefaultLanguage;
        }

        public static PortalSettings GetCurrentPortalSettings()
        {
            return PortalSettings.Current;
        }
    }
}
