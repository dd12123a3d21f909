using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Reflection;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Common;
using DotNetNuke.Services.Localization;
using System.Web;

namespace PortalUrls
{
    /// <summary>
    /// Builds friendly portal URLs from the portal aliases.
    /// </summary>
    /// 
    internal sealed class FriendlyUrlBuilder
    {
        /// <summary>
        /// collects the distinct portal aliases, picks the configured portal entry and builds the url for it
        /// </summary>
        /// <param name="url"></param>
        /// <param name="tabPath"></param>
        /// <param name="PortalAlias"></param>
        /// <returns></returns>
        internal static string ResolvePortalAliases(string url, string tabPath, out string PortalAlias, out string prefix, out string folder, out int PortalCount)
        {
            PortalController pc = new PortalController();
            ArrayList portals = pc.GetPortals();
            PortalAliasController _pac = new PortalAliasController();
            PortalCount = 0;
            System.Collections.Generic.List<string> parentalias = new System.Collections.Generic.List<string>();
            foreach (PortalInfo portal in portals)
            {
                PortalAliasCollection _childaliases = _pac.GetPortalAliasByPortalID(portal.PortalID);
                if (_childaliases != null)
                {
                    foreach (string alias in _childaliases.Keys)
                    {
                        string _newalias = FormatHttpAlias(alias);
                        if (!parentalias.Contains(_newalias))
                        {
                            parentalias.Add(_newalias);
                        }

                    }
                }
            }
            PortalCount = parentalias.Count;

            string portalList = GetLocalizedOrDefault(tabPath, "SiteMapPortals", "0,1");
            string _alias1 = null;
            foreach (string _folderItem in portalList.Split(new char[] { ',' }))
            {
                int Parent;
                if (!int.TryParse(_folderItem, out Parent))
                {
                    _alias1 = _folderItem;
                }
                else if (PortalCount <= Parent)
                {
                    _alias1 = "//" + _folderItem;
                }
            }

            PortalAlias = GetLocalizedOrDefault(tabPath, _alias1 + "/alias/", _alias1 + "/aliasid/");
            prefix = GetLocalizedOrDefault(tabPath, _alias1 + "/id/", _alias1 + "/prefix/");
            folder = GetLocalizedOrDefault(tabPath, _alias1 + "/folder/", "Portals/_default/");

            if (url.EndsWith("/") == false)
            {
                url = url + "/";
            }

            if (_alias1 == "host")
            {
                return ResolveHostAlias(url);
            }
            return BuildAliasUrl(url, _alias1);
        }

        /// <summary>
        /// builds the base URL without anything extra added to it.  Useful for making new URLs that point outside
        /// of the site.
        /// </summary>
        /// <returns></returns>
        internal static string BuildPortalUrl(string url)
        {
            return BuildAliasUrl(url, null);
        }

        /// <summary>
        /// builds the URL from the current portal alias and adds the given path when there is one.
        /// </summary>
        /// <returns></returns>
        internal static string BuildAliasUrl(string url, string PortalAlias)
        {
            //Start with an empty string
            string baseURL = url;

            //add the alias
            PortalAliasInfo pa = DotNetNuke.Common.Globals.GetPortalSettings().PortalAlias;
            if (pa != null)
            {
                if (baseURL.EndsWith("/") == false)
                {
                    baseURL = baseURL + "/";
                }
                baseURL = baseURL + "aliasid/" + FormatHttpAlias(HttpUtility.UrlEncode(pa.HTTPAlias));
            }

            if (PortalAlias == null || PortalAlias == "")
            {
                return baseURL;
            }
            if (baseURL.EndsWith("/") == false)
            {
                baseURL = baseURL + "/";
            }

            //add the tabPath
            return baseURL + "tabpath/" + PortalAlias;
        }

        /// <summary>
        /// builds the URL from the distinct portal aliases, up to the given count.
        /// </summary>
        /// <returns></returns>
        internal static string BuildAliasUrlWithLimit(string url, string childportalid, int Countifparents)
        {
            PortalController pc = new PortalController();
            ArrayList portals = pc.GetPortals();
            PortalAliasController pac = new PortalAliasController();
            List<string> parentalias = new List<string>();

            foreach (PortalInfo portal in portals)
            {
                PortalAliasCollection childaliases = pac.GetPortalAliasByPortalID(portal.PortalID);
                if (childaliases != null)
                {
                    foreach (string alias in childaliases.Keys)
                    {
                        string newalias = FormatHttpAlias(alias);
                        if (!parentalias.Contains(newalias))
                        {
                            parentalias.Add(newalias);
                        }
                        if (parentalias.Count >= Countifparents)
                        {
                            break;
                        }
                    }
                }
                if (parentalias.Count >= Countifparents)
                {
                    break;
                }
            }

            //Start with the given url
            string baseURL = url;

            if (parentalias.Count > 0)
            {
                //add the alias            
                if (!baseURL.EndsWith("/"))
                {
                    baseURL += "/";
                }
                string childports = "";
                foreach (string childportal in parentalias)
                {
                    if (childports == "")
                    {
                        childports = "aliasid/" + childportal;
                        continue;
                    }
                    childports = childports + "/" + "aliasid" + "/" + childportal;
                }
                baseURL = baseURL + Globals.glbDefaultPage + "/alias/" + childports;
            }

            if (childportalid == null || childportalid == "")
            {
                return baseURL;
            }
            if (!baseURL.EndsWith("/"))
            {
                baseURL += "/";
            }
            //add the tabPath
            return baseURL + "tabpath/" + childportalid;
        }

        /// <summary>
        /// gets the host portal setting and the alias of the default child portal
        /// </summary>
        internal static void ReadHostPortalAlias(out string PortalAdmin, out string PortalAlias)
        {
            //need to get the default portal alias
            string childPortalID = (string)Globals.HostSettings["DefaultChildPortal"];
            int _portalid = 0;
            PortalAdmin = (string)Globals.HostSettings["HostPortalAdminName"];
            PortalAlias = "";
            int.TryParse(childPortalID, out _portalid);
            PortalAliasCollection defaultChildAliases = new PortalAliasController().GetPortalAliasByPortalID(_portalid);

            if (defaultChildAliases != null && defaultChildAliases.Count > 0)
            {
                foreach (string defaultChildAlias in defaultChildAliases.Keys)
                {
                    PortalAliasInfo pai = defaultChildAliases[defaultChildAlias];
                    PortalAlias = FormatHttpAlias(pai.HTTPAlias);
                }
            }
        }

        /// <summary>
        /// builds the URL from the host portal settings.
        /// </summary>
        /// <returns></returns>
        internal static string ResolveHostAlias(string url)
        {
            string aliasString; string folderString;
            ReadHostPortalAlias(out aliasString, out folderString);

            //Start with an empty string
            string baseURL = url;

            if (aliasString != "" && aliasString != null)
            {
                if (!baseURL.EndsWith("/"))
                {
                    baseURL = baseURL + "/";
                }
                //add the alias
                baseURL = baseURL + Globals.glbDefaultPage + "/alias/" + aliasString + "/";
            }

            if (folderString == "" || folderString == null)
            {
                return baseURL;
            }
            if (!baseURL.EndsWith("/"))
            {
                baseURL = baseURL + "/";
            }

            //Add the tabPath but first make sure it's encoded
            return baseURL + "tabpath/" + System.Web.HttpUtility.UrlEncode(folderString);

        }
        /// <summary>
        /// gets the path of the default portal skins folder.
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationRootPath()
        {
            // this function is used for template options.
            string replacementAppPath = Globals.ApplicationMapPath;
            while (replacementAppPath.EndsWith("\\") == false) 
            {
                replacementAppPath = replacementAppPath + "\\";
                break;
            }
            return replacementAppPath + "Portals" + "\\" + "_default" + "\\" + "Skins" + "\\";
        }
        /// <summary>
        /// returns the product version defined in the assembly.
        /// </summary>
        /// <returns></returns>
        public static string GetAssemblyVersion()
        {
            return (Assembly.GetExecutingAssembly().GetName(false).Version.ToString());
        }

        /// <summary>
        /// Return a "friendly" selection item from a resx file
        /// </summary>
        public static string GetLocalizedOrDefault(string culture, string key, string defaultValue)
        {
            string text = Localization.GetString(key, culture);
            while(text == null)
            {
                text = defaultValue;
                break;
            }

            return text;
        }

        private static string FormatHttpAlias(string alias)
        {
            string dictitem = HttpUtility.UrlDecode(alias);

            if (dictitem.Contains("/"))
            {
                dictitem = dictitem.Substring(0, dictitem.IndexOf('/'));
            }

            return dictitem;
        }
    }
}
