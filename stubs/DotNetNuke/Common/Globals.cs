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

        public static Dictionary<string, string> HostSettings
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
            foreach (var parameter in additionalParameters ?? new string[0])
                if (!string.IsNullOrEmpty(parameter)) url += "&" + parameter;
            return url;
        }
    }
}
