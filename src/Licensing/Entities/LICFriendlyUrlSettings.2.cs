using System;
using System.Collections.Generic;
using GalvaRio.ContentManager.Infomation.Entities;
using SettingDescriptor = GalvaRio.ContentManager.Infomation.Entities.CMSFriendlyUrlSettings.SettingDescriptor;
using Lookup;
using StateModels;

namespace GalvaRio.LicenceManager.Licensing.Entities
{
    public partial class LICFriendlyUrlSettings
    {
        public bool IgnoreCustomProviders
        {
            get
            {
                return IsSecureRequired;
            }
            set
            {
                ShouldUpdateBool(value, IsSecureRequired, "IgnoreCustomProviders");
                IsSecureRequired = value;
            }
        }

        internal SettingDescriptor GetIgnoreCustomProvidersDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 804210723)));
        }

        public string IgnoreRegex
        {
            get
            {
                return SignupPathKey;
            }
            set
            {
                ShouldUpdateString(value, SignupPathKey, "IgnoreRegex");
                SignupPathKey = value;
            }
        }

        internal SettingDescriptor GetIgnoreRegexDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 1143612044)));
        }

        public bool IgnoreUnlicensedPortals
        {
            get
            {
                return IsAdminTabRedirect;
            }
            set
            {
                ShouldUpdateBool(value, IsAdminTabRedirect, "IgnoreUnlicensedPortals");
                IsAdminTabRedirect = value;
            }
        }

        internal SettingDescriptor GetIgnoreUnlicensedPortalsDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 1115844093)));
        }

        public string IllegalChars
        {
            get
            {
                return AdminPathKey;
            }
            set
            {
                ShouldUpdateString(value, AdminPathKey, "IllegalChars");
                AdminPathKey = value;
            }
        }

        internal SettingDescriptor GetIllegalCharsDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 860989409)));
        }

        public bool IncludePageName
        {
            get
            {
                return IsMultiPortal;
            }
            set
            {
                ShouldUpdateBool(value, IsMultiPortal, "IncludePageName");
                IsMultiPortal = value;
            }
        }

        internal SettingDescriptor GetIncludePageNameDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 1987036753)));
        }

        public string InternalAliases
        {
            get
            {
                return InstanceName;
            }
            set
            {
                InstanceName = value;
                ParseUrlEntries();
            }
        }

        internal List<SerializableState> GetRewriteRules()
        {
            return PortalRecords;
        }

        public bool IsDirty
        {
            get
            {
                return IsPortalSpecific;
            }
            set
            {
                IsPortalSpecific = value;
            }
        }

        public bool IsLoading
        {
            get
            {
                return IsInstalled;
            }
        }

        internal List<string> GetExcludedPaths()
        {
            return ReservedPaths;
        }

        internal void SetExcludedPaths(List<string> value)
        {
            ReservedPaths = value;
        }

        public bool Log404s
        {
            get
            {
                return IsAlwaysRewrite;
            }
            set
            {
                ShouldUpdateBool(value, IsAlwaysRewrite, "Log404s");
                IsAlwaysRewrite = value;
            }
        }

        internal SettingDescriptor GetLog404sDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 492606398)));
        }

        public bool LogCacheMessages
        {
            get
            {
                return ShouldCheckExtensions;
            }
            set
            {
                ShouldUpdateBool(value, ShouldCheckExtensions, "LogCacheMessages");
                ShouldCheckExtensions = value;
            }
        }

        internal SettingDescriptor GetLogCacheMessagesDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 333563466)));
        }

        public int Max404LogSize
        {
            get
            {
                return MaxUrlLength;
            }
            set
            {
                ShouldUpdateInt(value, MaxUrlLength, "Max404LogSize");
                MaxUrlLength = value;
            }
        }

        internal SettingDescriptor GetMax404LogSizeDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 31722756)));
        }

        public string MobileBrowsersRegex
        {
            get
            {
                return CharacterMapKey;
            }
            set
            {
                ShouldUpdateString(value, CharacterMapKey, "MobileBrowsersRegex");
                CharacterMapKey = value;
            }
        }

        internal SettingDescriptor GetMobileBrowsersRegexDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 1216269229)));
        }

        public string NoFriendlyUrlRegex
        {
            get
            {
                return FriendlyPrefix;
            }
            set
            {
                ShouldUpdateString(value, FriendlyPrefix, "NoFriendlyUrlRegex");
                FriendlyPrefix = value;
            }
        }

        internal SettingDescriptor GetNoFriendlyUrlRegexDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 215820008)));
        }

        public string PageExtension
        {
            get
            {
                return MasterLocale;
            }
            set
            {
                ShouldUpdateString(value, MasterLocale, "PageExtension");
                MasterLocale = value;
            }
        }

        internal SettingDescriptor GetPageExtensionDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 1268031201)));
        }

        private string ReadPageHandling()
        {
            return MasterVersion;
        }

        private void WritePageHandling(string value)
        {
            ShouldUpdateString(value, MasterVersion, "PageExtensionUsage");
            MasterVersion = value;
        }

        internal SettingDescriptor GetPageHandlingDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 417347518)));
        }

        internal PageExtensionUsageTypes GetPageHandlingMode()
        {
            PageExtensionUsageTypes mode = PageExtensionUsageTypes.AlwaysUse;
            string _stringValue = MasterVersion.ToLower();
            if (_stringValue == null)
            {
                return mode;
            }
            if (_stringValue == string.Intern(StringDecoder.rGmboZA89FE("", 1843415975))
                || _stringValue == string.Intern(StringDecoder.rGmboZA89FE("", 1034617035)))
            {
                return PageExtensionUsageTypes.AlwaysUse;
            }
            if (_stringValue == string.Intern(StringDecoder.rGmboZA89FE("", 1861961312)))
            {
                return PageExtensionUsageTypes.PageOnly;
            }
            if (_stringValue == string.Intern(StringDecoder.rGmboZA89FE("", 2139049206)))
            {
                return PageExtensionUsageTypes.Never;
            }
            return mode;
        }

        internal void SetPageHandlingMode(PageExtensionUsageTypes value)
        {
            string text = value.ToString();
            ShouldUpdateString(text, MasterVersion, string.Intern(StringDecoder.rGmboZA89FE("", 329546425)));
            MasterVersion = text;
        }

        public int PageListSize
        {
            get
            {
                return PageSize;
            }
            set
            {
                ShouldUpdateInt(value, PageSize, "PageListSize");
                PageSize = value;
            }
        }

        internal SettingDescriptor GetPageListSizeDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 2076522179)));
        }

        private string ReadFriendlyUrlFormat()
        {
            return ProviderId;
        }

        private void WriteFriendlyUrlFormat(string value)
        {
            ShouldUpdateString(value, ProviderId, "PageNaming");
            ProviderId = value;
        }

        internal ParameterHandlingTypes GetFriendlyUrlFormatValue()
        {
            ParameterHandlingTypes state = ParameterHandlingTypes.OrderedParameters;
            string _stringValue = ProviderId.ToLower();
            if (_stringValue == null)
            {
                return state;
            }
            if (_stringValue == string.Intern(StringDecoder.rGmboZA89FE("", 1396734939)))
            {
                return ParameterHandlingTypes.FirstParameterLast;
            }
            if (_stringValue == string.Intern(StringDecoder.rGmboZA89FE("", 1476598292)))
            {
                return ParameterHandlingTypes.OrderedParameters;
            }
            return state;
        }

        internal void SetFriendlyUrlFormatValue(ParameterHandlingTypes value)
        {
            string text = value.ToString();
            ShouldUpdateString(text, ProviderId, string.Intern(StringDecoder.rGmboZA89FE("", 1130447343)));
            ProviderId = text;
        }

        public bool PortalAdminsFullPermissions
        {
            get
            {
                return IsPageListEnabled;
            }
            set
            {
                ShouldUpdateBool(value, IsPageListEnabled, "PortalAdminsFullPermissions");
                IsPageListEnabled = value;
            }
        }

        internal SettingDescriptor GetPortalAdminsFullPermissionsDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 796164497)));
        }

        internal List<string> GetProcessRequestEntries()
        {
            return ModifiedKeys;
        }

        public string PostProcessFriendlyUrls
        {
            get
            {
                return LastRedirectUrl;
            }
            set
            {
                ShouldUpdateString(value, LastRedirectUrl, "PostProcessFriendlyUrls");
                LastRedirectUrl = value;
            }
        }

        internal SettingDescriptor GetPostProcessFriendlyUrlsDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 837405601)));
        }

        public List<string> ProcessRequestList
        {
            get
            {
                return PendingKeys;
            }
        }

        public string ProcessRequests
        {
            get
            {
                return LastRequestedPath;
            }
            set
            {
                ShouldUpdateString(value, LastRequestedPath, "ProcessRequests");
                LastRequestedPath = value;
                if (LastRequestedPath == null || LastRequestedPath.Length <= 0)
                {
                    PendingKeys = null;
                    return;
                }
                PendingKeys = new List<string>(LastRequestedPath.Split(';'));
            }
        }

        public bool RebaseClientPath
        {
            get
            {
                return IsValidated;
            }
            set
            {
                ShouldUpdateBool(value, IsValidated, "RebaseClientPath");
                IsValidated = value;
            }
        }

        internal SettingDescriptor GetRebaseClientPathDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 1952121052)));
        }

        public bool RedirectDefaultPage
        {
            get
            {
                return IsLocalized;
            }
            set
            {
                ShouldUpdateBool(value, IsLocalized, "RedirectDefaultPage");
                IsLocalized = value;
            }
        }
    }
}
