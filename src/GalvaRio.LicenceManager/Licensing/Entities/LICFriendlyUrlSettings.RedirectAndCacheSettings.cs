/*
 * Exposes the redirect, rewrite and cache settings of LICFriendlyUrlSettings as typed properties
 * over backing members declared elsewhere in the class. Most setters first pass the new value, the
 * current value and a lowercase setting key to a ShouldUpdateBool, ShouldUpdateString or
 * ShouldUpdateTimeSpan helper, and only then overwrite the field, so the helper sees both values.
 * The Get...Info methods fetch a SettingDescriptor from GetSettingOrigin, each with a key produced
 * by StringDecoder.Decode and interned. Two text settings, ProviderTypeName and ContextTypeName,
 * can also be read as enums by matching their lowercased text, and text that matches nothing falls
 * back to Off or NoForward.
 */
using System;
using System.Collections.Generic;
using DotNetNuke;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Urls;
using DotNetNuke.Entities.Host;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Security.Roles;
using System.Linq;
using System.Web;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Entities.Users;
using Lookup;
using GalvaRio.ContentManager.Infomation.Entities;
using SettingDescriptor = GalvaRio.ContentManager.Infomation.Entities.CMSFriendlyUrlSettings.SettingDescriptor;

namespace GalvaRio.LicenceManager.Licensing.Entities
{
    public  partial class LICFriendlyUrlSettings
    {
        /// <summary>
        /// A plain pass-through to PortalIdNames with no ShouldUpdate call, unlike most settable
        /// properties in this part of the class.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string> AdminPageNames
        {
		    get{ return PortalIdNames;}
		    set{ PortalIdNames = value;}
        }

        public bool AllowDebugCode
        {
		    get{ return allowDebugCode;}
		    set{ 
                // ShouldUpdateBool gets the new value, the old value and the key. It must run
                // before the assignment below, because after the assignment both values would be
                // the same.
                ShouldUpdateBool(value, allowDebugCode, "allowdebugcode");
                allowDebugCode = value;
                }
        }

        internal SettingDescriptor GetAllowDebugCodeInfo()
        {
            // GetSettingOrigin receives the decoded key after string.Intern, so equal keys share
            // one pooled string instance. Every other Get...Info method here follows the same
            // pattern with its own key.
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 455783412)));
        }

        /// <summary>
        /// IsSkipSlugRewrite and SetSkipSlugRewrite are only a get/set pair over IsLoaded, with no
        /// change tracking.
        /// </summary>
        internal bool IsSkipSlugRewrite()
        {
            return IsLoaded;
        }

        internal void SetSkipSlugRewrite(bool value)
        {
            IsLoaded = value;
        }

        public bool AutoAsciiConvert
        {
		    get{ return autoAsciiConvert;}
		    set{ 
                ShouldUpdateBool(value, autoAsciiConvert, "autoasciiconvert");
                autoAsciiConvert = value;
                }
        }

        internal SettingDescriptor GetAutoAsciiConvertInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 1048681469)));
        }

        public bool CachePersistRestart
        {
		    get{ return cachePersistRestart;}
		    set{ 
                ShouldUpdateBool(value, cachePersistRestart, "cachepersistrestart");
                cachePersistRestart = value;
                }
        }

        internal SettingDescriptor GetCachePersistRestartInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 1928447185)));
        }

        public System.TimeSpan CacheTime
        {
		    get{ return cacheTime;}
		    set{ 
                // TimeSpan values use their own ShouldUpdateTimeSpan helper but keep the same
                // compare-then-assign order.
                ShouldUpdateTimeSpan(value, cacheTime, "cachetime");
                cacheTime = value;
                }
        }

        internal SettingDescriptor GetCacheTimeInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 1845158113)));
        }

        /// <summary>
        /// Reads and writes ExcludedPaths directly, with no ShouldUpdate call on set.
        /// </summary>
        internal System.Collections.Generic.List<string> GetDoNotRedirectPageList()
        {
            return ExcludedPaths;
        }

        internal void SetDoNotRedirectPageList(System.Collections.Generic.List<string> value)
        {
            ExcludedPaths = value;
        }

        public bool CheckForDupUrls
        {
		    get{ return checkForDupUrls;}
		    set{ 
                ShouldUpdateBool(value, checkForDupUrls, "checkfordupurls");
                checkForDupUrls = value;
                }
        }

        internal SettingDescriptor GetCheckForDupUrlsInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 215473549)));
        }

        /// <summary>
        /// Read-only here, so callers can reach PortalAliases but cannot replace it through this
        /// property.
        /// </summary>
        public ChosenPortalAliasCol ChosenPortalAliases
        {
		    get{ return PortalAliases;}
        }

        private string GetRedirectModeText()
        {
            return ProviderTypeName;
        }

        /// <summary>
        /// Stores the raw text, so any string can be saved here, including one that GetRedirectMode
        /// does not recognise.
        /// </summary>
        private void SetRedirectModeText(string value)
        {
            ShouldUpdateString(value, ProviderTypeName, string.Intern(StringDecoder.Decode("", 106090576)));
            ProviderTypeName = value;
        }

        /// <summary>
        /// ProviderTypeName must not be null, because ToLower is called on it. Lowercasing makes
        /// the match case-insensitive. Two accepted texts map to Off and two map to On, and any
        /// other text returns the Off default held in result.
        /// </summary>
        internal ProviderSettings.SwitchState GetRedirectMode()
        {
            ProviderSettings.SwitchState result = ProviderSettings.SwitchState.Off;
            string mode = ProviderTypeName.ToLower();
            if (mode == string.Intern(StringDecoder.Decode("", 1052426722))
                || mode == string.Intern(StringDecoder.Decode("", 1763238409)))
            {
                return ProviderSettings.SwitchState.Off;
            }
            if (mode == string.Intern(StringDecoder.Decode("", 1587402122))
                || mode == string.Intern(StringDecoder.Decode("", 1651860619)))
            {
                return ProviderSettings.SwitchState.On;
            }
            return result;
        }

        internal void SetRedirectMode(ProviderSettings.SwitchState value)
        {
		    // Stores the enum name from ToString, so SwitchState.On is saved as the text "On".
		    string val = value.ToString();
            ShouldUpdateString(val, ProviderTypeName, "friendlyurlprovider");
		    ProviderTypeName = val;
        }

        internal SettingDescriptor GetDoNotIncludeInPathRegexInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 2060709230)));
        }

        /// <summary>
        /// No pattern check happens on set. This regex text, like the other regex properties below,
        /// is stored exactly as given.
        /// </summary>
        public string DoNotIncludeInPathRegex
        {
		    get{ return doNotIncludeInPathRegex;}
		    set{ 
                ShouldUpdateString(value, doNotIncludeInPathRegex, "donotincludeinpathregex");
                doNotIncludeInPathRegex = value;
                }
        }

        internal SettingDescriptor GetDoNotRedirectInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 1972788385)));
        }

        public string DoNotRedirect
        {
		    get{ return doNotRedirect;}
		    set{ 
                ShouldUpdateString(value, doNotRedirect, "donotredirect");
                doNotRedirect = value;
                }
        }

        /// <summary>
        /// A list view over the same doNotRedirect field and donotredirect key that DoNotRedirect
        /// uses, so writing either property changes both.
        /// </summary>
        public System.Collections.Generic.List<string> DoNotRedirectPages
        {
            get
            {
                // A null or empty string yields an empty list rather than a list holding one empty
                // entry. Otherwise each ';' separates entries, so "home;login" gives [home,
                // login], and "a;;b" keeps an empty middle entry.
                if (DoNotRedirect != null && DoNotRedirect != "")
                    return new List<string>(DoNotRedirect.Split(';'));
                else  return new List<string>();
            }
            set
            {
                // Joins the entries with ';', so [home, login] is stored as "home;login" and an
                // empty list is stored as "", which the getter reads back as an empty list. An
                // entry that contains ';' comes back as two entries, and value must not be null
                // because ToArray is called on it.
                string[] al = value.ToArray();
                string s = string.Join(";", al);
                ShouldUpdateString(s, doNotRedirect, "donotredirect");
                doNotRedirect = s;
            }
        }

        internal SettingDescriptor GetDoNotRedirectPagesInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 1898040760)));
        }

        public string DoNotRedirectRegex
        {
		    get{ return doNotRedirectRegex;}
		    set{ 
                ShouldUpdateString(value, doNotRedirectRegex, "donotredirectregex");
                doNotRedirectRegex = value;
                }
        }

        internal SettingDescriptor GetDoNotRedirectRegexInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 174543887)));
        }

        public string DoNotRedirectSecureRegex
        {
		    get{ return doNotRedirectSecureRegex;}
		    set{ 
                ShouldUpdateString(value, doNotRedirectSecureRegex, "donotredirectsecureregex");
                doNotRedirectSecureRegex = value;
                }
        }

        internal SettingDescriptor GetDoNotRedirectSecureRegexInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 1665782813)));
        }

        internal SettingDescriptor GetDoNotRewriteRegexInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 1424624676)));
        }

        public string DoNotRewriteRegex 
        {
		    get{ return doNotRewriteRegex;}
		    set{ 
                ShouldUpdateString(value, doNotRewriteRegex, "donotrewriteregex");
                doNotRewriteRegex = value;
                }
        }

        internal SettingDescriptor GetForceLowerCaseInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 1003360133)));
        }

        public bool ForceLowerCase
        {
		    get{ return forceLowerCase;}
		    set{ 
                ShouldUpdateBool(value, forceLowerCase, "forcelowercase");
                forceLowerCase = value;
                }
        }

        public string ForceLowerCaseRegex
        {
		    get{ return forceLowerCaseRegex;}
		    set{ 
                ShouldUpdateString(value, forceLowerCaseRegex, "forcelowercaseregex");
                forceLowerCaseRegex = value;
                }
        }

        internal SettingDescriptor GetForceLowerCaseRegexInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 2017831595)));
        }

        internal SettingDescriptor GetForcePortalLanguageInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 1234513101)));
        }

        public bool ForcePortalDefaultLanguage
        {
		    get{ return forcePortalDefaultLanguage;}
		    set{ 
                ShouldUpdateBool(value, forcePortalDefaultLanguage, "forceportaldefaultlanguage");
                forcePortalDefaultLanguage = value;
                }
        }

        internal SettingDescriptor GetForcePortalDefaultLanguageInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 728621374)));
        }

        private string GetProviderTypeText()
        {
            return ContextTypeName;
        }

        /// <summary>
        /// Like SetRedirectModeText, this saves any text without checking it against the values
        /// ResolveProviderType recognises.
        /// </summary>
        private void SetProviderTypeText(string value)
        {
            ShouldUpdateString(value, ContextTypeName, string.Intern(StringDecoder.Decode("", 1679494196)));
            ContextTypeName = value;
        }

        internal SettingDescriptor GetProviderTypeInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 217293255)));
        }

        /// <summary>
        /// ContextTypeName must not be null. The lowercased text is checked against three keys in
        /// order, mapping to NoForward, Redirect301 and Redirect302. Unmatched text falls back to
        /// NoForward, so NoForward comes both from its own key and from any unknown value.
        /// </summary>
        internal DNNPageForwardTypes ResolveProviderType()
        {
            DNNPageForwardTypes result = DNNPageForwardTypes.NoForward;
            string type = ContextTypeName.ToLower();
            if (type == string.Intern(StringDecoder.Decode("", 218201861)))
            {
                return DNNPageForwardTypes.NoForward;
            }
            if (type == string.Intern(StringDecoder.Decode("", 1451175585)))
            {
                return DNNPageForwardTypes.Redirect301;
            }
            if (type == string.Intern(StringDecoder.Decode("", 2024750058)))
            {
                return DNNPageForwardTypes.Redirect302;
            }
            return result;
        }

        internal void AssignProviderType(DNNPageForwardTypes value)
        {
            // Saves the enum name, so DNNPageForwardTypes.Redirect301 is stored as "Redirect301".
            // AssignProviderType and SetProviderTypeText both write ContextTypeName through
            // ShouldUpdateString.
            string val = value.ToString();
            ShouldUpdateString(val, ContextTypeName, string.Intern(StringDecoder.Decode("", 511873486)));
            ContextTypeName = val;
        }

        public bool FriendlyAdminHostUrls
        {
		    get{ return friendlyAdminHostUrls;}
		    set{ 
                ShouldUpdateBool(value, friendlyAdminHostUrls, "friendlyadminhosturls");
                friendlyAdminHostUrls = value;
                }
        }

        internal SettingDescriptor GetFriendlyAdminHostUrlsInfo()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.Decode("", 501305821)));
        }

        /// <summary>
        /// Read-only with no change tracking, so this part of the class only reads
        /// friendlyUrlProviderType and never assigns it.
        /// </summary>
        public string FriendlyUrlProviderType
        {
		    get{ return friendlyUrlProviderType;}
        }
    }
}
