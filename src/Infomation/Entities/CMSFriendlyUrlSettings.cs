/*
 * Holds the settings for friendly URL rewriting and builds them in one of two ways. The first
 * constructor sets built-in defaults and then, if a provider is given, loads that provider's name,
 * type and attributes. The second constructor sets the same defaults, copies selected values from
 * an existing settings object and overrides any key that appears in a supplied attribute
 * collection. While copying, it records where each key's value came from in separate lists. It
 * then reads per-site values once a portal id is known.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.XPath;
using DotNetNuke.ComponentModel;
using DotNetNuke.Entities.Host;
using DotNetNuke.Framework.Providers;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Services.Url.FriendlyUrl;
using System.Runtime.CompilerServices;

namespace GalvaRio.ContentManager.Infomation.Entities
{
    [Serializable]
    public partial class CMSFriendlyUrlSettings
    {
        /// <summary>
        /// Matches "&amp;ctl=tab" with at least one character on each side, or "/Admin/Tabs/"
        /// anywhere. For example, "Default.aspx?tabid=5&amp;ctl=tab&amp;mid=1" matches the first
        /// alternative, and group 2 captures "&amp;ctl=tab".
        /// </summary>
        private const string TabRedirectPattern = @"(.+)(\&ctl=tab)(.+)|(/Admin/Tabs/)";
        /// <summary>
        /// A plain alternation with no anchors, so any one fragment found anywhere in the text is a
        /// match. The backslash makes the "+" in "Add+Page" a literal character rather than a
        /// quantifier.
        /// </summary>
        private const string TabIgnorePatterns = @"&ctl=tab|/ctl/tab|/Admin/Tabs/|/ctl/Signup|cmdAddPage=Add\+Page";
        public const string DNNFriendlyUrl = "DNNFriendlyUrl";
        /// <summary>
        /// Assembly-qualified type names in the "Type, Assembly" form, so they can be compared with
        /// or resolved as a provider type string.
        /// </summary>
        public const string DNNFriendlyUrlType = "DotNetNuke.Services.Url.FriendlyUrl.DNNFriendlyUrlProvider, DotNetNuke.HttpModules";
        public const string DNNUrlRewriteType = "DotNetNuke.HttpModules.UrlRewriteModule, DotNetNuke.HttpModules";

        internal const string InstanceGuidSetting = "ifty_InstanceGuid";

        /// <summary>
        /// Used as the fallback page list size when the second constructor reads per-site settings
        /// for a known portal.
        /// </summary>
        internal const int DefaultPageListSize = 20;
        internal const string PageListSizeSetting = "ifty_um_PageListSize";
        internal const string PortalAdminsKeySetting = "ifty_um_PortalAdminsFullPermissionsKey";
        /// <summary>
        /// The name and assembly-qualified type of this module's own provider, in the same form as
        /// the two constants above.
        /// </summary>
        public const string UrlMasterFriendlyUrl = "GalvaRio.ContentManager";
        public const string UrlMasterFriendlyUrlType = "GalvaRio.ContentManager.Licensing.Entities.DNNFriendlyUrlProvider, GalvaRio.ContentManager.FriendlyUrlProvider";

        private Dictionary<int, string> tabNamesById;
        private bool StripTrailingSlash;
        private bool isSetUp;
        private bool AddExtensionToUrls;
        private bool ReplaceSpaces;
        private TimeSpan CacheDuration;
        private List<string> excludedPaths;
        private bool UseCanonicalHost;
        private PortalAliasing.ChosenPortalAliasList PortalAliases;
        private Dictionary<string, string> pageMappings;
        private string DefaultPage;
        private string IgnoredPaths;
        private string ReplacementCharacter;
        private string InvalidCharacterMap;
        private string PunctuationReplacement;
        private string SuffixText;
        private bool RemoveDiacritics;
        private string ForbiddenWords;
        private bool RedirectOnMismatch;
        private string SlugTemplate;
        private bool AppendSlash;
        private string defaultPage;
        private bool isPageExtensionAllowed;
        private string ignoreRegex;
        private bool ignoreUnlicensedPortals;
        private string illegalChars;
        private bool includePageName;
        private Guid InstanceId;
        private string internalAliases;
        private List<UrlRules.UrlRule> urlRules;
        /// <summary>
        /// isLoading is true only while the second constructor copies or loads keys, and it is
        /// reset at the end of that constructor.
        /// </summary>
        private bool isDirty;
        private bool isLoading;
        private List<string> ignoredFolders;
        private bool log404s;
        private bool logCacheMessages;
        private int max404LogSize;
        private string mobileBrowsersRegex;
        private string noFriendlyUrlRegex;
        private string pageExtension;
        private string ExtensionList;
        private int pageListSize;
        private string parameterHandling;
        private bool portalAdminsFullPermissions;
        /// <summary>
        /// -1 means no portal. Only the second constructor changes it, by parsing the "portalId"
        /// attribute.
        /// </summary>
        private int PortalId;
        /// <summary>
        /// In the second constructor this collects "portalId" and every key whose value was taken
        /// from the attribute collection.
        /// </summary>
        private List<string> PageUrls;
        private string postProcessFriendlyUrls;
        private string processRequests;
        private List<string> processRequestList;
        private bool rebaseClientPath;
        private bool redirectDefaultPage;
        private string redirectToSubDomain;
        private bool EnableFriendlyUrls;
        private bool AddTrailingSlash;
        private string ExcludedFolders;
        private string tabAliasParameter;
        private string hostNameSuffix;
        private string PageExtension2;
        private Dictionary<string, string> parameterRedirects;
        private bool isTabParameterIgnored;
        private string PortalRoot;
        private string TabPath;
        private bool UseTabId;
        private int TabIdLength;
        private int MaxPathDepth;
        private string NotFoundPage;
        private string IgnoredParameters;
        private string HostPattern;
        private string siteRoot;
        private bool urlMasterIsProvider;
        private string SiteRootUrl;
        private bool RemovePageName;
        private string cacheKeyPrefix;
        private string CultureListText;
        private string ValidCharacters;
        private bool EnableRedirects;
        /// <summary>
        /// In the second constructor, DefaultKeys gets the standard keys copied from the source
        /// object, and ConfiguredKeys gets the advanced keys copied from it.
        /// </summary>
        private List<string> ConfiguredKeys;
        private List<string> DefaultKeys;
        private string defaultSettingValue;

        #region Constructors

        /// <summary>
        /// Builds settings from a provider definition, or keeps only the defaults when the provider
        /// is null. NoInlining stops the JIT from inlining this constructor into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CMSFriendlyUrlSettings(Provider provider, bool isCurrentProvider)
        {
            // These defaults match the ones in the second constructor, so a change here should be
            // made in both places. Only the second constructor also sets DefaultPage.
            pageMappings = new Dictionary<string, string>();
            EnableFriendlyUrls = true;
            ReplacementCharacter = "";
            UseCanonicalHost = true;
            InvalidCharacterMap = string.Intern(Lookup.StringDecoder.Decode("", 1998099276));
            ignoreRegex = string.Intern(Lookup.StringDecoder.Decode("", 1722741053));
            SuffixText = string.Intern(Lookup.StringDecoder.Decode("", 1657715167));
            ValidCharacters = string.Intern(Lookup.StringDecoder.Decode("", 227347467));
            PunctuationReplacement = "";
            ForbiddenWords = "";
            IgnoredPaths = string.Intern(Lookup.StringDecoder.Decode("", 1198076554));
            NotFoundPage = string.Intern(Lookup.StringDecoder.Decode("", 2107987598));
            hostNameSuffix = string.Intern(Lookup.StringDecoder.Decode("", 160049652));
            illegalChars = string.Intern(Lookup.StringDecoder.Decode("", 1879788239));
            isTabParameterIgnored = true;
            mobileBrowsersRegex = string.Intern(Lookup.StringDecoder.Decode("", 386491290));
            defaultSettingValue = string.Intern(Lookup.StringDecoder.Decode("", 1936529594));
            EnableRedirects = true;
            isSetUp = true;
            tabAliasParameter = string.Intern(Lookup.StringDecoder.Decode("", 1341118347));
            siteRoot = string.Intern(Lookup.StringDecoder.Decode("", 1548855934));
            pageExtension = string.Intern(Lookup.StringDecoder.Decode("", 357763407));
            // Enum values are stored as their names, so parameterHandling holds
            // "OrderedParameters" and ExtensionList holds "AlwaysUse".
            parameterHandling = ParameterHandlingTypes.OrderedParameters.ToString();
            ExtensionList = PageExtensionUsageTypes.AlwaysUse.ToString();
            PortalRoot = "";
            PageExtension2 = "";
            TabPath = string.Intern(Lookup.StringDecoder.Decode("", 1259971104));
            SiteRootUrl = string.Intern(Lookup.StringDecoder.Decode("", 2023071881));
            noFriendlyUrlRegex = "";
            // SlugTemplate starts as the text "Redirect301".
            SlugTemplate = DNNPageForwardTypes.Redirect301.ToString();
            processRequests = "";
            // -1 marks the portal id, tab id length and path depth as unset. The 404 log size
            // starts at 1000.
            PortalId = -1;
            TabIdLength = -1;
            max404LogSize = 1000;
            MaxPathDepth = -1;
            // Runs before the null check, so both branches end up with an instance id.
            EnsureInstanceId();
            // With no provider, the four key lists are created empty and no provider settings are
            // loaded, so the object keeps only the defaults above.
            if (provider == null)
            {
                DefaultKeys = new List<string>();
                ConfiguredKeys = new List<string>();
                excludedPaths = new List<string>();
                PageUrls = new List<string>();
                return;
            }
            // Hands the provider's name, type and attribute collection to the loader, along with
            // whether it is the current provider.
            LoadProviderSettings(provider.Name, provider.Type, isCurrentProvider, provider.Attributes);
        }

        /// <summary>
        /// Clones the settings in install and overrides any key present in attributes, recording
        /// for each key whether it came from attributes or from install.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CMSFriendlyUrlSettings(CMSFriendlyUrlSettings install, NameValueCollection attributes)
        {
            pageMappings = new Dictionary<string, string>();
            EnableFriendlyUrls = true;
            ReplacementCharacter = "";
            UseCanonicalHost = true;
            InvalidCharacterMap = string.Intern(Lookup.StringDecoder.Decode("", 1733203997));
            ignoreRegex = string.Intern(Lookup.StringDecoder.Decode("", 1512005575));
            SuffixText = string.Intern(Lookup.StringDecoder.Decode("", 1336338567));
            ValidCharacters = string.Intern(Lookup.StringDecoder.Decode("", 597575575));
            PunctuationReplacement = "";
            ForbiddenWords = "";
            IgnoredPaths = string.Intern(Lookup.StringDecoder.Decode("", 625150228));
            NotFoundPage = string.Intern(Lookup.StringDecoder.Decode("", 453001275));
            hostNameSuffix = string.Intern(Lookup.StringDecoder.Decode("", 1407862045));
            illegalChars = string.Intern(Lookup.StringDecoder.Decode("", 1020453203));
            isTabParameterIgnored = true;
            mobileBrowsersRegex = string.Intern(Lookup.StringDecoder.Decode("", 1517229343));
            defaultSettingValue = string.Intern(Lookup.StringDecoder.Decode("", 1301082176));
            DefaultPage = ProviderSettings.SwitchState.Off.ToString();
            EnableRedirects = true;
            isSetUp = true;
            tabAliasParameter = string.Intern(Lookup.StringDecoder.Decode("", 1149968897));
            siteRoot = string.Intern(Lookup.StringDecoder.Decode("", 537149674));
            pageExtension = string.Intern(Lookup.StringDecoder.Decode("", 68841664));
            parameterHandling = ParameterHandlingTypes.OrderedParameters.ToString();
            ExtensionList = PageExtensionUsageTypes.AlwaysUse.ToString();
            PortalRoot = "";
            PageExtension2 = "";
            TabPath = string.Intern(Lookup.StringDecoder.Decode("", 2023462438));
            SiteRootUrl = string.Intern(Lookup.StringDecoder.Decode("", 795438027));
            noFriendlyUrlRegex = "";
            SlugTemplate = DNNPageForwardTypes.Redirect301.ToString();
            processRequests = "";
            PortalId = -1;
            TabIdLength = -1;
            max404LogSize = 1000;
            MaxPathDepth = -1;
            // Both argument checks come after the defaults are assigned, and each throws
            // ArgumentNullException.
            if (install == null)
            {
                throw new ArgumentNullException(string.Intern(Lookup.StringDecoder.Decode("", 1545790330)));
            }

            if (attributes == null)
            {
                throw new ArgumentNullException(string.Intern(Lookup.StringDecoder.Decode("", 1581080684)));
            }

            isLoading = true;
            ConfiguredKeys = new List<string>();
            DefaultKeys = new List<string>();
            excludedPaths = new List<string>();
            PageUrls = new List<string>();
            // These two values always come from install and are never overridden by attributes.
            urlMasterIsProvider = install.UrlMasterIsProvider;
            CultureListText = install.CultureListText;
            EnsureInstanceId();
            // If the value does not parse, int.TryParse sets PortalId to 0, not -1, so the
            // per-site lookup below still runs, for portal 0.
            if (attributes["portalId"] != null)
            {
                string portalIdValue = attributes["portalId"];
                int.TryParse(portalIdValue, out PortalId);
                PageUrls.Add("portalId");
            }

            // For each standard key, a value found in attributes is loaded and the key is added to
            // PageUrls. Otherwise the value is copied from install and the key goes to
            // DefaultKeys. For example, if attributes holds only "portalId" and one standard key,
            // PageUrls ends up with those two names.
            foreach (string item in install.GetStandardKeys())
            {
                if (attributes[item] != null)
                {
                    LoadPropertyFromQuery(this, item, attributes);
                    PageUrls.Add(item);
                }
                else
                {
                    CopyProperty(install, this, item);
                    DefaultKeys.Add(item);
                }
            }

            // Advanced keys follow the same rule, except that keys copied from install are
            // recorded in ConfiguredKeys.
            foreach (string key in install.GetAdvancedKeys())
            {
                if (attributes[key] != null)
                {
                    LoadPropertyFromQuery(this, key, attributes);
                    PageUrls.Add(key);
                }
                else
                {
                    CopyProperty(install, this, key);
                    ConfiguredKeys.Add(key);
                }
            }

            // Per-site values are read only for a known portal, with 20 and true as the fallbacks.
            // Otherwise pageListSize stays 0 and portalAdminsFullPermissions stays false, the
            // field defaults.
            if (PortalId > -1)
            {
                pageListSize = GetSiteIntSetting(PortalId, string.Intern(Lookup.StringDecoder.Decode("", 1844180819)), string.Intern(Lookup.StringDecoder.Decode("", 1336665152)), DefaultPageListSize);
                portalAdminsFullPermissions = GetSiteBoolSetting(PortalId, string.Intern(Lookup.StringDecoder.Decode("", 485528724)), string.Intern(Lookup.StringDecoder.Decode("", 535260159)), true);
            }
            // isLoading has no try/finally around it, so if any step above throws, the constructor
            // does not complete.
            isLoading = false;
        }
        #endregion

        
    }
}
