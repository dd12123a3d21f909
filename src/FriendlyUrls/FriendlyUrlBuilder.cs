using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;
using Lookup;

namespace FriendlyUrls
{
    internal sealed class FriendlyUrlBuilder
    {
        private const string FriendlyUrlCacheKeyTemplate = "friendlyUrlSettings:{0}";

        internal static string ResolveLocalizedUrl(string url, string resourceFile, out string firstText, out string secondText, out string thirdText, out int aliasCount)
        {
            ArrayList portals = new PortalController().GetPortals();
            PortalAliasController objPortalAliases = new PortalAliasController();
            aliasCount = 0;
            List<string> aliases = new List<string>();
            foreach (PortalInfo pInfo in portals)
            {
                PortalAliasCollection portalAliases = objPortalAliases.GetPortalAliasByPortalID(pInfo.PortalID);
                if (portalAliases != null)
                {
                    foreach (string key in portalAliases.Keys)
                    {
                        string alias = StripAliasPath(key);
                        if (!aliases.Contains(alias))
                        {
                            aliases.Add(alias);
                        }
                    }
                }
            }

            aliasCount = aliases.Count;
            string settings = GetLocalizedString(resourceFile, StringDecoder.rGmboZA89FE("nopchahdopndnpeedamefpcfepjfaoagcaiggpogiofhdpmhlkdiomkimnbjmoijfopj", 101724065), StringDecoder.rGmboZA89FE("kcdloeklpebmneimcapmiagnmpmnaaeogpkoipbp", 90223330));
            string keyPrefix = null;
            string[] parts = settings.Split(new char[] { ',' });
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i];
                int threshold;
                if (!int.TryParse(part, out threshold))
                {
                    keyPrefix = part;
                }
                else if (aliasCount <= threshold)
                {
                    keyPrefix = StringDecoder.rGmboZA89FE("gehaagoahffbgfmbmfdcoekcnebd", 658114298) + part;
                }
            }

            firstText = GetLocalizedString(resourceFile, keyPrefix + StringDecoder.rGmboZA89FE("phadmjhdmkodflfekkme", 852832337), keyPrefix + StringDecoder.rGmboZA89FE("enpgnpghhbohoafinamidbdjfakjeabk", 1671131060));
            secondText = GetLocalizedString(resourceFile, keyPrefix + StringDecoder.rGmboZA89FE("aacedbjebdafmdhfjcof", 1665941970), keyPrefix + StringDecoder.rGmboZA89FE("deoomgfpgimpnhdamhkacibbehibdhpb", 1790963235));
            thirdText = GetLocalizedString(resourceFile, keyPrefix + StringDecoder.rGmboZA89FE("jaljncckhejkodal", 728734427), StringDecoder.rGmboZA89FE("fmofomfglmmgemdhlikhnhbikhiiplpimlgjjlnjngekoglkkgclmjjlmkamdkhmlfomnifngjmnbjdoafkoogbpniiphippjhgahinachebailbmhcc", 1616928349));

            if (!url.EndsWith(StringDecoder.rGmboZA89FE("lpod", 1907244748)))
            {
                url += StringDecoder.rGmboZA89FE("eimd", 483474517);
            }

            if (keyPrefix == StringDecoder.rGmboZA89FE("jppknbhlobolmbfm", 1361555377))
            {
                return BuildLocalizedUrl(url);
            }
            return BuildAbsoluteUrl(url, keyPrefix);
        }

        internal static string BuildUrl(string url)
        {
            return BuildAbsoluteUrl(url, null);
        }

        internal static string BuildAbsoluteUrl(string url, string query)
        {
            string result = url;
            PortalAliasInfo portalAlias = Globals.GetPortalSettings().PortalAlias;
            if (portalAlias != null)
            {
                if (!result.EndsWith(StringDecoder.rGmboZA89FE("flom", 436588166)))
                {
                    result += StringDecoder.rGmboZA89FE("mada", 166134493);
                }
                result = result + StringDecoder.rGmboZA89FE("ddelkdllipbm", 842838991) + StripAliasPath(HttpUtility.UrlEncode(portalAlias.HTTPAlias));
            }

            if (query != null && query != "")
            {
                if (!result.EndsWith(StringDecoder.rGmboZA89FE("ncae", 1211252734)))
                {
                    result += StringDecoder.rGmboZA89FE("gcld", 1970486007);
                }
                return result + StringDecoder.rGmboZA89FE("ocmgdddhlojh", 585657282) + query;
            }
            return result;
        }

        internal static string JoinPortalAliases(string url, string query, int maxAliases)
        {
            ArrayList portals = new PortalController().GetPortals();
            PortalAliasController objPortalAliases = new PortalAliasController();
            List<string> aliases = new List<string>();
            foreach (PortalInfo pInfo in portals)
            {
                PortalAliasCollection portalAliases = objPortalAliases.GetPortalAliasByPortalID(pInfo.PortalID);
                if (portalAliases != null)
                {
                    foreach (string key in portalAliases.Keys)
                    {
                        string alias = StripAliasPath(key);
                        if (!aliases.Contains(alias))
                        {
                            aliases.Add(alias);
                        }
                        if (aliases.Count >= maxAliases)
                        {
                            break;
                        }
                    }
                }
                if (aliases.Count >= maxAliases)
                {
                    break;
                }
            }

            string result = url;
            if (aliases.Count > 0)
            {
                if (!result.EndsWith(StringDecoder.rGmboZA89FE("oamb", 2120358863)))
                {
                    result += StringDecoder.rGmboZA89FE("adjp", 945879281);
                }
                string joined = "";
                foreach (string alias in aliases)
                {
                    if (joined == "")
                    {
                        joined = alias;
                    }
                    else
                    {
                        joined = joined + StringDecoder.rGmboZA89FE("eeml", 449362969) + alias;
                    }
                }
                result = result + StringDecoder.rGmboZA89FE("pglighcjihjjpdak", 867928843) + joined;
            }

            if (query == null || query == "")
            {
                return result;
            }
            if (!result.EndsWith(StringDecoder.rGmboZA89FE("hnch", 354185905)))
            {
                result += StringDecoder.rGmboZA89FE("omaj", 1857065128);
            }
            return result + StringDecoder.rGmboZA89FE("dcgeicneoodf", 62932407) + query;
        }

        internal static void LoadPortalAliasSettings(out string settingValue, out string portalAlias)
        {
            string portalIdSetting = (string)Globals.HostSettings[StringDecoder.rGmboZA89FE("ikfbmmmbnmdclmkcekbdamidampdplgejknebleflilfdkcg", 272897376)];
            int portalId = 0;
            settingValue = (string)Globals.HostSettings[StringDecoder.rGmboZA89FE("cicmnijmohanghhn", 421315131)];
            portalAlias = "";
            int.TryParse(portalIdSetting, out portalId);
            PortalAliasCollection aliases = new PortalAliasController().GetPortalAliasByPortalID(portalId);
            if (aliases != null && aliases.Count > 0)
            {
                foreach (string key in aliases.Keys)
                {
                    PortalAliasInfo aliasInfo = aliases[key];
                    portalAlias = StripAliasPath(aliasInfo.HTTPAlias);
                }
            }
        }

        internal static string BuildLocalizedUrl(string url)
        {
            string settingValue;
            string portalAlias;
            LoadPortalAliasSettings(out settingValue, out portalAlias);
            string result = url;
            if (settingValue != "" && settingValue != null)
            {
                if (!result.EndsWith(StringDecoder.rGmboZA89FE("jfmk", 2095754266)))
                {
                    result += StringDecoder.rGmboZA89FE("fkin", 1967970406);
                }
                result = result + StringDecoder.rGmboZA89FE("lhpbhhgckenc", 1314791187) + settingValue + StringDecoder.rGmboZA89FE("jpcpmdkpbebahaiapapaddgbednbcdec", 901771987);
            }

            if (portalAlias != "" && portalAlias != null)
            {
                if (!result.EndsWith(StringDecoder.rGmboZA89FE("mgjm", 613861702)))
                {
                    result += StringDecoder.rGmboZA89FE("ngdc", 933372743);
                }
                return result + StringDecoder.rGmboZA89FE("ojelfkllbhcm", 127513658) + HttpUtility.UrlEncode(portalAlias);
            }
            return result;
        }

        public static string GetApplicationRootPath()
        {
            string path = Globals.ApplicationMapPath;
            if (!path.EndsWith(StringDecoder.rGmboZA89FE("icmm", 1739574220)))
            {
                path += StringDecoder.rGmboZA89FE("biba", 220397861);
            }
            return path + StringDecoder.rGmboZA89FE("gbppedgapdnaedebkdlbcdccadjckaadjchdlbodjcfenbmedbdfobkfeabgiohgbbpgnaghabnhopdiealihacjnnijoopjipgkionkloelgollapcmhnjm", 635174610);
        }

        #region Version

        /// <summary>
        /// GetAssemblyVersion returns the version of this assembly.
        /// </summary>
        public static string GetAssemblyVersion()
        {
            return Assembly.GetExecutingAssembly().GetName(false).Version.ToString();
        }

        #endregion

        public static string GetLocalizedString(string resourceFile, string key, string defaultValue)
        {
            string LTV = Localization.GetString(key, resourceFile);
            if (LTV == null)
            {
                LTV = defaultValue;
            }
            return LTV;
        }

        private static string StripAliasPath(string alias)
        {
            string decoded = HttpUtility.UrlDecode(alias);
            if (decoded.Contains(StringDecoder.rGmboZA89FE("jmfh", 749827482)))
            {
                decoded = decoded.Substring(0, decoded.IndexOf('/'));
            }
            return decoded;
        }
    }
}
