/*
 * Holds friendly-URL configuration for a provider and builds it in one of two ways. The first
 * constructor applies hard-coded defaults and then parses a provider's name, type and attributes.
 * With no provider, it keeps the defaults and creates empty key lists. The second constructor
 * copies an existing settings object key by key, and any key present in a configuration collection
 * overrides the copied value. It records where each key's value came from in ModifiedKeys, TabKeys
 * or IgnoredKeys. Both constructors call InitDefaults first, so every field it sets starts from
 * the same baseline before anything overrides it.
 */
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
        /// <summary>
        /// Assembly-qualified type names in the form "Namespace.Type, Assembly".
        /// </summary>
        public const string DNNFriendlyUrlType = "DotNetNuke.Services.Url.FriendlyUrl.DNNFriendlyUrlProvider, DotNetNuke.HttpModules";
        public const string DNNUrlRewriteType = "DotNetNuke.HttpModules.UrlRewriteModule, DotNetNuke.HttpModules";

        internal const string InstanceGuidKey = "ifty_InstanceGuid";
        /// <summary>
        /// Fallback page list size handed to GetIntPortalSetting by the copying constructor when a
        /// portal id is set.
        /// </summary>
        internal const int DefaultPageSize = 20;
        internal const string PageListSizeKey = "ifty_um_PageListSize";
        internal const string PortalAdminsFullPermissionsKey = "ifty_um_PortalAdminsFullPermissionsKey";

        public const string UrlMasterFriendlyUrl = "GalvaRio.LicenceManager";
        public const string UrlMasterFriendlyUrlType = "GalvaRio.LicenceManager.Licensing.Entities.DNNFriendlyUrlProvider, GalvaRio.LicenceManager.FriendlyUrlProvider";

        #endregion

        #region Private Members

        /// <summary>
        /// Regex with two alternatives. The first matches "&amp;ctl=tab" with at least one
        /// character on each side, e.g. "a&amp;ctl=tabs" captures "a", "&amp;ctl=tab" and "s". The
        /// second matches any text containing "/Admin/Tabs/".
        /// </summary>
        private const string TabPathPattern = "(.+)(\\&ctl=tab)(.+)|(/Admin/Tabs/)";
        /// <summary>
        /// The markers are regex alternatives separated by |. The plus in "Add\\+Page" is escaped
        /// so it matches a literal "Add+Page" rather than one or more "d" characters.
        /// </summary>
        private const string TabUrlMarkers = "&ctl=tab|/ctl/tab|/Admin/Tabs/|/ctl/Signup|cmdAddPage=Add\\+Page";
        private Dictionary<int, String> PortalIdNames;
        private bool allowDebugCode;
        private bool IsLoaded;
        private bool autoAsciiConvert;
        private bool cachePersistRestart;
        private TimeSpan cacheTime;
        private List<String> ExcludedPaths;
        private bool checkForDupUrls;
        private ChosenPortalAliasCol PortalAliases;
        private Dictionary<string, string> PageRedirects;
        private string ProviderTypeName;
        private string doNotIncludeInPathRegex;
        private string doNotRedirect;
        private string doNotRedirectRegex;
        private string doNotRedirectSecureRegex;
        private string doNotRewriteRegex;
        private bool forceLowerCase;
        private string forceLowerCaseRegex;
        private bool forcePortalDefaultLanguage;
        private string ContextTypeName;
        private bool friendlyAdminHostUrls;
        private string friendlyUrlProviderType;
        private bool ignoreCustomProviders;
        private string ignoreRegex;
        private bool IsAdminTabRedirect;
        private string illegalChars;
        private bool includePageName;
        private Guid InstanceGuid;
        private string internalAliases;
        private List<StateModels.SerializableState> PortalRecords;
        private bool isDirty;
        private bool isLoading;
        private List<string> ReservedPaths;
        private bool log404s;
        private bool logCacheMessages;
        private int max404LogSize;
        private string mobileBrowsersRegex;
        private string noFriendlyUrlRegex;
        private string pageExtension;
        private string MasterVersion;
        private int pageListSize;
        private string ProviderId;
        private bool portalAdminsFullPermissions;
        private int portalId;
        private List<string> ModifiedKeys;
        private string postProcessFriendlyUrls;
        private string processRequests;
        private List<string> processRequestList;
        private bool rebaseClientPath;
        private bool redirectDefaultPage;
        private string redirectToSubDomain;
        private bool redirectUnfriendly;
        private bool redirectWrongCase;
        private string regex404;
        private string regexMatch;
        private string replaceChars;
        private string replaceCharWithChar;
        private Dictionary<string, string> CustomRules;
        private bool replaceDoubleChars;
        private string ExtensionText;
        private string spaceEncodingValue;
        private bool sslClientRedirect;
        private int tabId404;
        private int tabId500;
        private string triggerDictionaryRebuildRegex;
        private string url404;
        private string url500;
        private string urlFormat;
        private bool urlMasterIsProvider;
        private string useBaseFriendlyUrls;
        private bool IsOverridden;
        private string ProviderKey;
        private string usePortalAlias;
        private string useSiteUrlsRegex;
        private bool useThreadLocking;
        private bool useCacheDependency;
        private string replaceSpaceWith;
        private List<string> IgnoredKeys;
        private List<string> TabKeys;
        private string validExtensionlessUrlsRegex;

        #endregion

        #region Constructors

        public LICFriendlyUrlSettings(Provider provider, bool isCurrentProvider)
        {
            // Defaults are set first so that values parsed from the provider's attributes
            // overwrite them rather than the reverse.
            InitDefaults();
            EnsureHostGuid();

            if (provider != null)
            {
                ParseSettings(provider.Name, provider.Type, isCurrentProvider, provider.Attributes);
            }
            else
            {
                // With no provider, the four key lists are created empty so readers see empty
                // lists instead of null, and all other fields keep the InitDefaults values.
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
            // Enum ToString yields the member name, so ProviderTypeName holds "Off".
            this.ProviderTypeName = ProviderSettings.SwitchState.Off.ToString();

            // Both arguments are required: install is checked first, then attributes in the else
            // branch below.
            if (install == null)
            {
                throw new ArgumentNullException("install");
            }

            if (attributes != null)
            {
                isLoading = true;
                IgnoredKeys = new List<string>();
                TabKeys = new List<string>();
                ExcludedPaths = new List<string>();
                ModifiedKeys = new List<string>();
                urlMasterIsProvider = install.UrlMasterIsProvider;
                EnsureHostGuid();

                // Only an explicit portalId attribute changes portalId. Otherwise it stays -1 from
                // InitDefaults and the portal-level lookups further down are skipped.
                if (attributes["portalId"] != null)
                {
                    string value = attributes["portalId"];
                    int.TryParse(value, out portalId);
                    ModifiedKeys.Add("portalId");
                }

                // For each allowed key, a value present in attributes wins and the key goes to
                // ModifiedKeys. Otherwise the value is copied from install and the key goes to
                // TabKeys. For example, if attributes holds only key A, then A lands in
                // ModifiedKeys and every other allowed key lands in TabKeys.
                foreach (var prop in install.GetAllowedUrlList())
                {
                    //attributes in config string will always overwrite the settings.
                    if (attributes[prop] != null)
                    {
                        // SetPropertyFromCollection writes into this from attributes, while
                        // CopyProperty below takes install as source and this as target.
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

                // Each lookup gets a setting name, a portal key and a fallback (DefaultPageSize,
                // i.e. 20, and true). When portalId is -1, pageListSize stays 0 and
                // portalAdminsFullPermissions stays false, since InitDefaults sets neither.
                if (portalId > -1)
                {
                    pageListSize = GetIntPortalSetting(portalId, "pageListSize", PageListSizeKey, DefaultPageSize);
                    portalAdminsFullPermissions = GetBoolPortalSetting(portalId, "portalAdminsFullPermissions", PortalAdminsFullPermissionsKey, true);
                }

                // isLoading is true only while the copy and override steps above run.
                isLoading = false;
            }
            else
            {
                throw new ArgumentNullException("attributes");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Baseline values shared by both constructors. Fields not touched here, such as
        /// pageListSize, CustomRules and the key lists, keep the language default (0, false or
        /// null) until a constructor sets them.
        /// </summary>
        private void InitDefaults()
        {
            this.PageRedirects = new Dictionary<string, string>();
            this.redirectUnfriendly = true;
            this.doNotRedirect = "";
            this.checkForDupUrls = true;
            // string.Intern returns the runtime's pooled instance for each value, so equal strings
            // share one reference. The values are stored as given and not interpreted here.
            this.doNotRedirectRegex = string.Intern("ifty_um_ad_404");
            this.ignoreRegex = string.Intern("ifty_um_ad_must");
            this.doNotRewriteRegex = string.Intern("ifty_um_ph_urlast");
            this.useSiteUrlsRegex = string.Intern("ifty_um_ph_last");
            this.doNotRedirectSecureRegex = "";
            this.forceLowerCaseRegex = "";
            this.doNotIncludeInPathRegex = string.Intern("ifty_um_re_maxst");
            this.triggerDictionaryRebuildRegex = string.Intern("ifty_um_re_maxen");
            this.replaceChars = string.Intern("ifty_um_ch_dgts");
            this.illegalChars = string.Intern("ifty_um_cu_ex");
            this.replaceDoubleChars = true;
            this.mobileBrowsersRegex = string.Intern("ifty_um_ch_repmap");
            this.validExtensionlessUrlsRegex = string.Intern("ifty_um_sttng_inst");
            this.useThreadLocking = true;
            this.IsLoaded = true;
            this.regexMatch = string.Intern("ifty_um_cu_np");
            this.urlFormat = string.Intern("ifty_um_cu_siterp");
            this.pageExtension = string.Intern("ifty_um_cu_sitert");
            // Enum member names are stored as strings, e.g. ProviderId becomes
            // "OrderedParameters", MasterVersion "AlwaysUse" and ContextTypeName "Redirect301".
            this.ProviderId = ParameterHandlingTypes.OrderedParameters.ToString();
            this.MasterVersion = PageExtensionUsageTypes.AlwaysUse.ToString();
            this.ExtensionText = "";
            this.replaceCharWithChar = "";
            this.spaceEncodingValue = string.Intern("ifty_um_se_usel");
            this.useBaseFriendlyUrls = string.Intern("ifty_um_se_uselsw");
            this.noFriendlyUrlRegex = "";
            this.ContextTypeName = DNNPageForwardTypes.Redirect301.ToString();
            this.processRequests = "";
            // -1 is the unset value for the portal and error-page tab ids. The copying constructor
            // tests portalId against it with portalId > -1.
            this.portalId = -1;
            this.tabId404 = -1;
            this.max404LogSize = 1000;
            this.tabId500 = -1;
        }

        #endregion

    }
}
