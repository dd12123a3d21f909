using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using GalvaRio.ContentManager.Infomation.Entities;

namespace GalvaRio.LicenceManager.Licensing.Entities {
    public partial class LICFriendlyUrlSettings {

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ParseSettings(string sectionName, string prefix, bool isMaster, NameValueCollection settings) {
            string value;

            IsInstalled = true;
            ReplacementPrefix = prefix;
            TabKeys = new List<string>();
            IgnoredKeys = new List<string>();
            ExcludedPaths = new List<string>();
            ModifiedKeys = new List<string>();
            IsMasterProvider = isMaster;
            PageSize = GetIntSetting("pageListSize", PageListSizeKey, DefaultPageSize);
            IsPageListEnabled = GetBoolSetting("portalAdminsFullPermissions", PortalAdminsFullPermissionsKey, true);

            if (settings != null) {
                IsMultiPortal = ReadBoolSetting("includePageName", settings, true);
                DefaultPortalKey = GetStringFromCollection("regexMatch", settings, DefaultPortalKey);
                DefaultTabPath = GetStringFromCollection("urlFormat", settings, DefaultTabPath);
                IsSettingsLoaded = ReadBoolSetting("redirectUnfriendly", settings, false);
                BasePath = GetStringFromCollection("doNotRedirect", settings, "");
                PageIdKey = GetStringFromCollection("doNotRedirectRegex", settings, PageIdKey);
                DefaultPrefix = GetStringFromCollection("doNotRedirectSecureRegex", settings, DefaultPrefix);
                IsLocalized = ReadBoolSetting("redirectDefaultPage", settings, false);
                MasterLocale = GetStringFromCollection("pageExtension", settings, MasterLocale);

                value = GetStringFromCollection("ignoreRegex", settings, "");
                if (value == "")
                    SignupPathKey = ReadStringSetting("", "ignoreRegex", settings, SignupPathKey);
                else
                    SignupPathKey = value;

                ProcessPathKey = GetStringFromCollection("doNotRewriteRegex", settings, ProcessPathKey);
                ValidateKey = GetStringFromCollection("useSiteUrlsRegex", settings, ValidateKey);
                IsRewriteEnabled = ReadBoolSetting("forceLowerCase", settings, false);
                SuffixText = GetStringFromCollection("forceLowerCaseRegex", settings, SuffixText);
                IsUpdating = ReadBoolSetting("redirectWrongCase", settings, false);
                IsValidated = ReadBoolSetting("rebaseClientPath", settings, false);
                ShouldTrimSlash = ReadBoolSetting("sslClientRedirect", settings, true);
                ShouldCheckExtensions = ReadBoolSetting("logCacheMessages", settings, false);
                IsCached = ReadBoolSetting("cachePersistRestart", settings, false);
                IsRedirectEnabled = ReadBoolSetting("useCacheDependency", settings, true);
                IsPrimary = ReadBoolSetting("useThreadLocking", settings, true);
                IncludePattern = GetStringFromCollection("replaceSpaceWith", settings, "");
                ExclusionPattern = GetStringFromCollection("replaceCharWithChar", settings, "");
                ParseMappings();
                ActionPath = GetStringFromCollection("spaceEncodingValue", settings, ActionPath);
                AdminRewritePath = GetStringFromCollection("triggerDictionaryRebuildRegex", settings, "");
                CharacterMapKey = GetStringFromCollection("mobileBrowsersRegex", settings, CharacterMapKey);
                RootLanguageKey = GetStringFromCollection("validExtensionlessUrlsRegex", settings, RootLanguageKey);
                ParameterPrefix = GetStringFromCollection("replaceChars", settings, ParameterPrefix);
                AdminPathKey = GetStringFromCollection("illegalChars", settings, AdminPathKey);
                IsRulesEnabled = ReadBoolSetting("replaceDoubleChars", settings, true);
                IsReady = ReadBoolSetting("checkForDupUrls", settings, IsReady);

                if (AdminRewritePath.StartsWith("")) {
                    AdminRewritePath = "";
                    if (IgnoredKeys.Contains("triggerDictionaryRebuildRegex"))
                        IgnoredKeys.Remove("triggerDictionaryRebuildRegex");
                    IgnoredKeys.Add("triggerDictionaryRebuildRegex");
                }

                portalId = GetIntFromCollection("portalId", settings, -1);
                VirtualRoot = GetStringFromCollection("regex404", settings, null);
                int.TryParse(GetStringFromCollection("tabId404", settings, ""), out RequestedTabId);
                CultureName = GetStringFromCollection("url404", settings, null);
                IsAlwaysRewrite = ReadBoolSetting("log404s", settings, false);
                MaxUrlLength = GetIntFromCollection("max404LogSize", settings, 1000);
                int.TryParse(GetStringFromCollection("tabId500", settings, ""), out SelectedTabId);
                if (SelectedTabId == -1)
                    SelectedTabId = RequestedTabId;

                LanguageCode = GetStringFromCollection("url500", settings, null);
                if (LanguageCode == null)
                    LanguageCode = CultureName;

                MasterVersion = GetStringFromCollection("pageExtensionUsage", settings, PageExtensionUsageTypes.AlwaysUse.ToString());
                ContextTypeName = GetStringFromCollection("providerType", settings, DNNPageForwardTypes.Redirect301.ToString());
                ProviderId = GetStringFromCollection("pageNaming", settings, ParameterHandlingTypes.OrderedParameters.ToString());
                ProviderTypeName = GetStringFromCollection("friendlyUrlProvider", settings, ProviderSettings.SwitchState.Off.ToString());

                value = GetStringFromCollection("redirectToSubDomain", settings, null);
                if (value != null) {
                    TabKeyName = value;
                    if (TabKeyName.EndsWith(""))
                        TabKeyName = TabKeyName.Substring(0, TabKeyName.Length - 2);
                }

                UserSettingsPath = GetStringFromCollection("useBaseFriendlyUrls", settings, UserSettingsPath);
                if (!UserSettingsPath.EndsWith(""))
                    UserSettingsPath += "";

                FriendlyPrefix = GetStringFromCollection("noFriendlyUrlRegex", settings, "");
                IsInitialized = ReadBoolSetting("allowDebugCode", settings, false);
                IsLoaded = ReadBoolSetting("skipSlugRewrite", settings, true);
                UrlRewriteTypeName = GetStringFromCollection("usePortalAlias", settings, null);
                ProviderKey = GetStringFromCollection("providerKey", settings, null);
                LoadPortalAliases();
                InstanceName = GetStringFromCollection("internalAliases", settings, null);
                ParseUrlEntries();

                value = GetStringFromCollection("doNotIncludeInPathRegex", settings, null);
                if (value != null)
                    UrlRewriteType = value;
                else
                    UrlRewriteType = ReadStringSetting("", "doNotIncludeInPathRegex", settings, "");

                if (settings["processRequests"] != null)
                    ProcessRequests = settings["processRequests"].ToLower();

                LastRedirectUrl = GetStringFromCollection("postProcessFriendlyUrls", settings, null);
                IsDirty2 = ReadBoolSetting("autoAsciiConvert", settings, false);
                IsTabRewriteEnabled = ReadBoolSetting("forcePortalDefaultLanguage", settings, false);
                IsNotFoundHandled = ReadBoolSetting("friendlyAdminHostUrls", settings, false);
                IsSecureRequired = ReadBoolSetting("ignoreCustomProviders", settings, false);

                value = GetStringFromCollection("cacheTime", settings, "");
                int minutes = 0;
                if (int.TryParse(value, out minutes))
                    cacheTimeSpan = new TimeSpan(0, minutes, 0);

                PortalIdNames = new Dictionary<int, string>();
                PortalIdNames.Add(-1, "");

                value = GetStringFromCollection("adminPageNames", settings, null);
                if (value != null) {
                    foreach (string entry in value.Split(new char[] { ';' })) {
                        string[] parts = entry.Split(new char[] { ',' });
                        if (parts.GetUpperBound(0) > 0) {
                            string idText = parts[0];
                            string name = parts[1];
                            int id = -1;
                            if (int.TryParse(idText, out id)) {
                                if (PortalIdNames.ContainsKey(id))
                                    PortalIdNames[id] = name;
                                else
                                    PortalIdNames.Add(id, name);
                            }
                        }
                    }
                }
            }

            IsPortalSpecific = false;
            IsInstalled = false;
        }
    }
}
