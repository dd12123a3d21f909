using System.Collections.Generic;
using SettingDescriptor = GalvaRio.ContentManager.Infomation.Entities.CMSFriendlyUrlSettings.SettingDescriptor;

namespace GalvaRio.LicenceManager.Licensing.Entities
{
    /// <summary>
    /// The FriendlyUrlSettings class represents the settings for a Friendly Url
    /// </summary>
    public partial class LICFriendlyUrlSettings
    {
        #region Public Properties

        #region Settings Read From Config

        /// <summary>
        /// Gets the FriendlyUrlSettings owner (portal id)
        /// </summary>
        public string SettingsOwner
        {
            get
            {
                if (portalId > -1)
                {
                    return portalId.ToString();
                }
                return "none";
            }
        }

        /// <summary>
        /// Gets the format of the Friendly Url
        /// </summary>
        public string UrlFormat { get { return urlFormat; } set { ShouldUpdateString(value, urlFormat, "c1080701-cbbc-46f0-a146-897b2167e2a1"); urlFormat = value; } }
        internal SettingDescriptor GetUrlFormatSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1151283932))); }

        /// <summary>
        /// Gets the Friendly Url Regex that should be replaced
        /// </summary>
        public string RegexMatch { get { return regexMatch; } set { ShouldUpdateString(value, regexMatch, "236bbe99-8770-4ad0-a75f-1a41abce0897"); regexMatch = value; } }
        internal SettingDescriptor GetRegexMatchSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 142564321))); }

        /// <summary>
        /// Gets the regular expression for the 404 handling
        /// </summary>
        public string Regex404 { get { return regex404; } set { ShouldUpdateString(value, regex404, string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1419452829))); regex404 = value; } }
        internal SettingDescriptor GetRegex404Setting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1762085686))); }

        /// <summary>
        /// Gets whether to redirect to the sub domain
        /// </summary>
        public string RedirectToSubDomain { get { return redirectToSubDomain; } set { ShouldUpdateString(value, redirectToSubDomain, "750df2ad-1aa0-458c-9b20-f6ee3d5fa27e"); redirectToSubDomain = value; } }
        internal SettingDescriptor GetRedirectToSubDomainSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 30794842))); }

        /// <summary>
        /// Gets whether to use the PortalAlias Provider
        /// </summary>
        public string UsePortalAlias { get { return usePortalAlias; } set { usePortalAlias = value; LoadPortalAliases(); } }
        internal SettingDescriptor GetUsePortalAliasSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 352776655))); }

        /// <summary>
        /// Gets whether to redirect unfriendly URLs
        /// </summary>
        public bool RedirectUnfriendly { get { return redirectUnfriendly; } set { ShouldUpdateBool(value, redirectUnfriendly, "733ad004-9712-439e-bbe6-8e5bb676ade1"); redirectUnfriendly = value; } }
        internal SettingDescriptor GetRedirectUnfriendlySetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 23395075))); }

        /// <summary>
        /// Gets whether to use redirect wrong case to the proper case
        /// </summary>
        public bool RedirectWrongCase { get { return redirectWrongCase; } set { ShouldUpdateBool(value, redirectWrongCase, "8c597820-a771-47df-bfef-e7b6ff450765"); redirectWrongCase = value; } }
        internal SettingDescriptor GetRedirectWrongCaseSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1490639320))); }

        /// <summary>
        /// Gets the Whether to redirect to Secure Url for Secure Clients
        /// </summary>
        public bool SslClientRedirect { get { return sslClientRedirect; } set { ShouldUpdateBool(value, sslClientRedirect, "c91eea75-8211-4713-a9f1-592990777967"); sslClientRedirect = value; } }
        internal SettingDescriptor GetSslClientRedirectSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1581175435))); }

        /// <summary>
        /// Gets the TabId for the 404 page
        /// </summary>
        public int TabId404 { get { return tabId404; } set { ShouldUpdateInt(value, tabId404, "255d33ed-2680-4ebc-b82c-f20efe1c6267"); tabId404 = value; } }
        internal SettingDescriptor GetTabId404Setting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1455975007))); }

        /// <summary>
        /// Gets the TabId for the 500 page
        /// </summary>
        public int TabId500 { get { return tabId500; } set { ShouldUpdateInt(value, tabId500, "d74359cc-3a58-4544-84c2-62759342ea31"); tabId500 = value; } }
        internal SettingDescriptor GetTabId500Setting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1503804418))); }

        /// <summary>
        /// Gets the Url for 404 page (only valid when TabId404 is not 0)
        /// </summary>
        public string Url404 { get { return url404; } set { ShouldUpdateString(value, url404, "78900961-2e58-45f2-8a3f-138da87e857f"); url404 = value; } }
        internal SettingDescriptor GetUrl404Setting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 9304310))); }

        /// <summary>
        /// Gets the Url for 500 page (only valid when TabId500 is not 0)
        /// </summary>
        public string Url500 { get { return url500; } set { ShouldUpdateString(value, url500, "cff9d300-64ca-4f07-9f99-909116e7d334"); url500 = value; } }
        internal SettingDescriptor GetUrl500Setting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1892692977))); }

        /// <summary>
        /// Gets whether to use Friendly Urls after rewrite (true) or call friendly url provider like link control(false)
        /// </summary>
        public string UseBaseFriendlyUrls { get { return useBaseFriendlyUrls; } set { ShouldUpdateString(value, useBaseFriendlyUrls, "cd907719-6909-4732-8865-04822b90de7c"); useBaseFriendlyUrls = value; } }
        internal SettingDescriptor GetUseBaseFriendlyUrlsSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 481643253))); }

        /// <summary>
        /// Gets whether or not to escape or not
        /// </summary>
        public string ReplaceChars { get { return replaceChars; } set { ShouldUpdateString(value, replaceChars, "39a79c59-c907-4072-9cc8-a49eff46a04b"); replaceChars = value; } }
        internal SettingDescriptor GetReplaceCharsSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 951459086))); }

        /// <summary>
        /// Gets whether or not to escape or not
        /// </summary>
        public string ReplaceSpaceWith { get { return replaceSpaceWith; } set { ShouldUpdateString(value, replaceSpaceWith, "18356131-8f34-4ad6-b96f-828007b76450"); replaceSpaceWith = value; } }
        internal SettingDescriptor GetReplaceSpaceWithSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1124278534))); }

        /// <summary>
        /// Gets whether or not to escape or not
        /// </summary>
        public string ReplaceCharWithChar
        {
            get { return replaceCharWithChar; }
            set { ShouldUpdateString(value, replaceCharWithChar, "840e915c-63ee-4bfd-b6cb-8c0626e03c31"); replaceCharWithChar = value; ParseMappings(); }
        }
        public Dictionary<string, string> ReplaceCharWithCharDict { get { return CustomRules; } }
        internal SettingDescriptor GetReplaceCharWithCharSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1769615596))); }

        /// <summary>
        /// Gets how to deal with double quotes
        /// </summary>
        public bool ReplaceDoubleChars { get { return replaceDoubleChars; } set { ShouldUpdateBool(value, replaceDoubleChars, "a210ef5f-4b0c-4127-a634-6c0dbb579d7c"); replaceDoubleChars = value; } }
        internal SettingDescriptor GetReplaceDoubleCharsSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1429134379))); }

        /// <summary>
        /// Gets the value to use for space encoding during decoding
        /// </summary>
        public string SpaceEncodingValue { get { return spaceEncodingValue; } set { ShouldUpdateString(value, spaceEncodingValue, "1e2ee4eb-e955-4ec3-bdfc-61a88c04ca9b"); spaceEncodingValue = value; } }
        internal SettingDescriptor GetSpaceEncodingValueSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 844715634))); }

        /// <summary>
        /// Gets the regular expression that triggers a rebuild of the dictionary
        /// </summary>
        public string TriggerDictionaryRebuildRegex { get { return triggerDictionaryRebuildRegex; } set { ShouldUpdateString(value, triggerDictionaryRebuildRegex, string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1383041906))); triggerDictionaryRebuildRegex = value; } }
        internal SettingDescriptor GetTriggerDictionaryRebuildRegexSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1887977250))); }

        /// <summary>
        /// Gets the regular expression for valid Site Url pass the Base friendly Url regular expression
        /// </summary>
        public string UseSiteUrlsRegex { get { return useSiteUrlsRegex; } set { ShouldUpdateString(value, useSiteUrlsRegex, "45e30a59-19b8-48d7-b244-1ce03dce2087"); useSiteUrlsRegex = value; } }
        internal SettingDescriptor GetUseSiteUrlsRegexSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 333436288))); }

        /// <summary>
        /// Gets whether or not to use cache dependency
        /// </summary>
        public bool UseCacheDependency { get { return useCacheDependency; } set { ShouldUpdateBool(value, useCacheDependency, "4b9d3355-cf45-414c-8885-b52218ba4888"); useCacheDependency = value; } }
        internal SettingDescriptor GetUseCacheDependencySetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 793118476))); }

        /// <summary>
        /// Gets whether or not to use thread locking
        /// </summary>
        public bool UseThreadLocking { get { return useThreadLocking; } set { ShouldUpdateBool(value, useThreadLocking, "6e402dbb-bbfb-4abc-9377-d926d057321f"); useThreadLocking = value; } }
        internal SettingDescriptor GetUseThreadLockingSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 241820129))); }

        /// <summary>
        /// Gets whether the Url Master Is Provider
        /// </summary>
        public bool UrlMasterIsProvider { get { return urlMasterIsProvider; } }

        /// <summary>
        /// Gets the ValidExtensionlessUrlsRegex
        /// </summary>
        public string ValidExtensionlessUrlsRegex { get { return validExtensionlessUrlsRegex; } set { ShouldUpdateString(value, validExtensionlessUrlsRegex, "444b5290-d1a4-4168-90dd-9d750717fc90"); validExtensionlessUrlsRegex = value; } }
        internal SettingDescriptor GetValidExtensionlessUrlsRegexSetting() { return GetSettingOrigin(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 445275853))); }

        internal List<string> GetIgnoredUrlList() { return IgnoredKeys; }

        internal List<string> GetAllowedUrlList() { return TabKeys; }

        #endregion
        #endregion
    }
}
