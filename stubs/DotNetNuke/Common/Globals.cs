// Stand-in for DotNetNuke.Common.Globals (DotNetNuke.dll): page URLs in DNN's
// "Default.aspx?tabid=..&ctl=..&mid=.." form and the host settings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using DotNetNuke.Entities.Portals;
using DotNetNuke.StandIn;

namespace DotNetNuke.Common
{
    public static class Globals
    {
        public static string ApplicationPath
        {
            get { return (HttpRuntime.AppDomainAppVirtualPath ?? "/").TrimEnd('/'); }
        }

        public const string glbDefaultPage = "Default.aspx";

        public enum PerformanceSettings { NoCaching = 0, LightCaching = 1, ModerateCaching = 3, HeavyCaching = 6 }

        public static string ApplicationMapPath { get { return Store.SiteRoot.TrimEnd('/', '\\'); } }
        public static string HostMapPath { get { return System.IO.Path.Combine(ApplicationMapPath, "Portals", "_default") + System.IO.Path.DirectorySeparatorChar; } }

        public static PortalSettings GetPortalSettings()
        {
            return PortalSettings.Current;
        }

        public static bool IsHostTab(int tabId)
        {
            var tab = Entities.Tabs.TabController.Instance.GetTab(tabId);
            return tab != null && tab.PortalID < 0;
        }

        public static string AddHTTP(string url)
        {
            if (string.IsNullOrEmpty(url) || url.StartsWith("mailto:") || url.Contains("://") || url.StartsWith("\\\\")) return url;
            return (HttpContext.Current != null && HttpContext.Current.Handler != null && HttpContext.Current.Request.IsSecureConnection ? "https://" : "http://") + url;
        }

        public static Entities.Tabs.TabType GetURLType(string url)
        {
            int id;
            if (string.IsNullOrEmpty(url)) return Entities.Tabs.TabType.Normal;
            if (url.StartsWith("FileID=", StringComparison.OrdinalIgnoreCase)) return Entities.Tabs.TabType.File;
            if (url.StartsWith("UserID=", StringComparison.OrdinalIgnoreCase)) return Entities.Tabs.TabType.Member;
            return int.TryParse(url, out id) ? Entities.Tabs.TabType.Tab : Entities.Tabs.TabType.Url;
        }

        // where DNN's LinkClick.aspx would send the link: a page, a portal file, or the url itself
        public static string LinkClick(string link, int tabId, int moduleId)
        {
            switch (GetURLType(link))
            {
                case Entities.Tabs.TabType.Tab: return NavigateURL(int.Parse(link));
                case Entities.Tabs.TabType.File:
                    var file = Services.FileSystem.FileManager.Instance.GetFile(int.Parse(link.Substring(7)));
                    return file == null ? "" : Services.FileSystem.FileManager.Instance.GetUrl(file);
                default: return link ?? "";
            }
        }

        // friendly urls are off in the stand-in: the page's own url
        public static string FriendlyUrl(Entities.Tabs.TabInfo tab, string path, string pageName)
        {
            return path != null && path.StartsWith("~/") ? ApplicationPath + path.Substring(1) : path;
        }

        public static System.Collections.Hashtable HostSettings
        {
            get { return Store.HostSettings; }
        }

        public static string NavigateURL()
        {
            var settings = PortalSettings.Current;
            return NavigateURL(settings != null && settings.ActiveTab != null ? settings.ActiveTab.TabID : 1, "");
        }

        public static string NavigateURL(int tabId)
        {
            return NavigateURL(tabId, "");
        }

        public static string NavigateURL(string controlKey)
        {
            var settings = PortalSettings.Current;
            return NavigateURL(settings != null && settings.ActiveTab != null ? settings.ActiveTab.TabID : 1, controlKey);
        }

        public static string NavigateURL(string controlKey, params string[] additionalParameters)
        {
            var settings = PortalSettings.Current;
            return NavigateURL(settings != null && settings.ActiveTab != null ? settings.ActiveTab.TabID : 1, controlKey, additionalParameters);
        }

        public static string NavigateURL(int tabId, string controlKey, params string[] additionalParameters)
        {
            var url = ApplicationPath + "/Default.aspx?tabid=" + tabId;
            if (!string.IsNullOrEmpty(controlKey)) url += "&ctl=" + controlKey;
            // Each extra parameter goes into the query string as given, with no encoding, and
            // empty ones are dropped. With friendly URLs on, DNN writes key=value pairs like these
            // as path segments instead.
            foreach (var parameter in additionalParameters ?? new string[0])
                if (!string.IsNullOrEmpty(parameter)) url += "&" + parameter;
            return url;
        }
    }
}
