namespace GalvaRio.LicenceManager.Licensing.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using DotNetNuke.Entities.Portals;
    using DotNetNuke.Framework.Providers;
    using GalvaRio.ContentManager.Infomation.Entities;

    [Serializable]
    public partial class LICFriendlyUrlSettings
    {
        #region Public Shared Members

        public const string DNNFriendlyUrl = "DNNFriendlyUrl";
        public const string DNNFriendlyUrlType = "DotNetNuke.Services.Url.FriendlyUrl.DNNFriendlyUrlProvider, DotNetNuke.HttpModules";
        public const string DNNUrlRewriteType = "DotNetNuke.HttpModules.UrlRewriteModule, DotNetNuke.HttpModules";

        internal const string InstanceGuidKey = "ifty_InstanceGuid";
        internal const int DefaultPageSize = 20;
        internal const string PageListSizeKey = "ifty_um_PageListSize";
        internal const string PortalAdminsFullPermissionsKey = "ifty_um_PortalAdminsFullPermissionsKey";

        public const string UrlMasterFriendlyUrl = "GalvaRio.LicenceManager";
        public const string UrlMasterFriendlyUrlType = "GalvaRio.LicenceManager.Licensing.Entities.DNNFriendlyUrlProvider, GalvaRio.LicenceManager.FriendlyUrlProvider";

        #endregion

        #region Private Members

        private const string TabPathPattern = "(.+)(\\&ctl=tab)(.+)|(/Admin/Tabs/)";
        private const string TabUrlMarkers = "&ctl=tab|/ctl/tab|/Admin/Tabs/|/ctl/Signup|cmdAddPage=Add\\+Page";
        private Dictionary<int, String> PortalIdNames;
        private bool IsInitialized;
        private bool IsLoaded;
        private bool IsDirty2;
        private bool IsCached;
        private TimeSpan cacheTimeSpan;
        private List<String> ExcludedPaths;
        private bool IsReady;
        private ChosenPortalAliasCol PortalAliases;
        private Dictionary<string, string> PageRedirects;
        private string ProviderTypeName;
        private string UrlRewriteType;
        private string BasePath;
        private string PageIdKey;
        private string DefaultPrefix;
        private string ProcessPathKey;
        private bool IsRewriteEnabled;
        private string SuffixText;
        private bool IsTabRewriteEnabled;
        private string ContextTypeName;
        private bool IsNotFoundHandled;
        private string ReplacementPrefix;
        private bool IsSecureRequired;
        private string SignupPathKey;
        private bool IsAdminTabRedirect;
        private string AdminPathKey;
        private bool IsMultiPortal;
        private Guid InstanceGuid;
        private string InstanceName;
        private List<StateModels.SerializableState> PortalRecords;
        private bool IsPortalSpecific;
        private bool IsInstalled;
        private List<string> ReservedPaths;
        private bool IsAlwaysRewrite;
        private bool ShouldCheckExtensions;
        private int MaxUrlLength;
        private string CharacterMapKey;
        private string FriendlyPrefix;
        private string MasterLocale;
        private string MasterVersion;
        private int PageSize;
        private string ProviderId;
        private bool IsPageListEnabled;
        private int portalId;
        private List<string> ModifiedKeys;
        private string LastRedirectUrl;
        private string LastRequestedPath;
        private List<string> PendingKeys;
        private bool IsValidated;
        private bool IsLocalized;
        private string TabKeyName;
        private bool IsSettingsLoaded;
        private bool IsUpdating;
        private string VirtualRoot;
        private string DefaultPortalKey;
        private string ParameterPrefix;
        private string ExclusionPattern;
        private Dictionary<string, string> CustomRules;
        private bool IsRulesEnabled;
        private string ExtensionText;
        private string ActionPath;
        private bool ShouldTrimSlash;
        private int RequestedTabId;
        private int SelectedTabId;
        private string AdminRewritePath;
        private string CultureName;
        private string LanguageCode;
        private string DefaultTabPath;
        private bool IsMasterProvider;
        private string UserSettingsPath;
        private bool IsOverridden;
        private string ProviderKey;
        private string UrlRewriteTypeName;
        private string ValidateKey;
        private bool IsPrimary;
        private bool IsRedirectEnabled;
        private string IncludePattern;
        private List<string> IgnoredKeys;
        private List<string> TabKeys;
        private string RootLanguageKey;

        #endregion

        #region Constructors

        public LICFriendlyUrlSettings(Provider provider, bool isCurrentProvider)
        {
            InitDefaults();
            EnsureHostGuid();

            if (provider != null)
            {
                ParseSettings(provider.Name, provider.Type, isCurrentProvider, provider.Attributes);
            }
            else
            {
                TabKeys = new List<string>();
                IgnoredKeys = new List<string>();
                ExcludedPaths = new List<string>();
                ModifiedKeys = new List<string>();
            }
        }

        /// <summary>
        /// sets current configuration as defaults for a new provider.
        /// </summary>
        /// <param name="install">the current (for now) friendlyurl provider</param>
        /// <param name="attributes">a collection from xml configuration that potentially override the definaults</param>
        public LICFriendlyUrlSettings(LICFriendlyUrlSettings install, NameValueCollection attributes)
        {
            //defaults
            InitDefaults();
            this.ProviderTypeName = ProviderSettings.SwitchState.Off.ToString();

            if (install == null)
            {
                throw new ArgumentNullException("install");
            }

            if (attributes != null)
            {
                IsInstalled = true;
                IgnoredKeys = new List<string>();
                TabKeys = new List<string>();
                ExcludedPaths = new List<string>();
                ModifiedKeys = new List<string>();
                IsMasterProvider = install.UrlMasterIsProvider;
                EnsureHostGuid();

                if (attributes["portalId"] != null)
                {
                    string value = attributes["portalId"];
                    int.TryParse(value, out portalId);
                    ModifiedKeys.Add("portalId");
                }

                foreach (var prop in install.GetAllowedUrlList())
                {
                    //attributes in config string will always overwrite the settings.
                    if (attributes[prop] != null)
                    {
                        SetPropertyFromCollection(this, prop, attributes);
                        ModifiedKeys.Add(prop);
                        continue;
                    }

                    //copy the reference;
                    CopyProperty(install, this, prop);
                    TabKeys.Add(prop);
                }

                //copy the reference
                foreach (var stringprop in install.GetIgnoredUrlList())
                {
                    //attributes in config string will always overwrite the settings.
                    if (attributes[stringprop] != null)
                    {
                        SetPropertyFromCollection(this, stringprop, attributes);
                        ModifiedKeys.Add(stringprop);
                        continue;
                    }

                    //copy the reference;
                    CopyProperty(install, this, stringprop);
                    IgnoredKeys.Add(stringprop);
                }

                if (portalId > -1)
                {
                    PageSize = GetIntPortalSetting(portalId, "pageListSize", PageListSizeKey, DefaultPageSize);
                    IsPageListEnabled = GetBoolPortalSetting(portalId, "portalAdminsFullPermissions", PortalAdminsFullPermissionsKey, true);
                }

                IsInstalled = false;
            }
            else
            {
                throw new ArgumentNullException("attributes");
            }
        }

        #endregion

        #region Private Methods

        private void InitDefaults()
        {
            this.PageRedirects = new Dictionary<string, string>();
            this.IsSettingsLoaded = true;
            this.BasePath = "";
            this.IsReady = true;
            this.PageIdKey = string.Intern("ifty_um_ad_404");
            this.SignupPathKey = string.Intern("ifty_um_ad_must");
            this.ProcessPathKey = string.Intern("ifty_um_ph_urlast");
            this.ValidateKey = string.Intern("ifty_um_ph_last");
            this.DefaultPrefix = "";
            this.SuffixText = "";
            this.UrlRewriteType = string.Intern("ifty_um_re_maxst");
            this.AdminRewritePath = string.Intern("ifty_um_re_maxen");
            this.ParameterPrefix = string.Intern("ifty_um_ch_dgts");
            this.AdminPathKey = string.Intern("ifty_um_cu_ex");
            this.IsRulesEnabled = true;
            this.CharacterMapKey = string.Intern("ifty_um_ch_repmap");
            this.RootLanguageKey = string.Intern("ifty_um_sttng_inst");
            this.IsPrimary = true;
            this.IsLoaded = true;
            this.DefaultPortalKey = string.Intern("ifty_um_cu_np");
            this.DefaultTabPath = string.Intern("ifty_um_cu_siterp");
            this.MasterLocale = string.Intern("ifty_um_cu_sitert");
            this.ProviderId = ParameterHandlingTypes.OrderedParameters.ToString();
            this.MasterVersion = PageExtensionUsageTypes.AlwaysUse.ToString();
            this.ExtensionText = "";
            this.ExclusionPattern = "";
            this.ActionPath = string.Intern("ifty_um_se_usel");
            this.UserSettingsPath = string.Intern("ifty_um_se_uselsw");
            this.FriendlyPrefix = "";
            this.ContextTypeName = DNNPageForwardTypes.Redirect301.ToString();
            this.LastRequestedPath = "";
            this.portalId = -1;
            this.RequestedTabId = -1;
            this.MaxUrlLength = 1000;
            this.SelectedTabId = -1;
        }

        #endregion

    }
}
