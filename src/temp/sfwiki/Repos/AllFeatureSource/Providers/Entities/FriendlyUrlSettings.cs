using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace GalvaRio.LicenceManager.Licensing.Entities {
    public partial class LICFriendlyUrlSettings {

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ParseSettings(string sectionName, string prefix, bool isMaster, NameValueCollection settings) {
            string value;

            IsInstalled = true;
            ReplacementPrefix = prefix;
            TabKeys = new List<string>();
            SpecialPaths = new List<string>();
            ExcludedPaths = new List<string>();
            ModifiedKeys = new List<string>();
            IsMasterProvider = isMaster;
            PageSize = GetIntSetting("", "", DefaultPageSize);
            IsPageListEnabled = GetBoolSetting("", "", true);

            if (settings != null) {
                IsMultiPortal = ReadBoolSetting("", settings, true);
                DefaultPortalKey = ReadSetting("", settings, DefaultPortalKey);
                DefaultTabPath = ReadSetting("", settings, DefaultTabPath);
                IsSettingsLoaded = ReadBoolSetting("", settings, false);
                BasePath = ReadSetting("", settings, "");
                PageIdKey = ReadSetting("", settings, PageIdKey);
                DefaultPrefix = ReadSetting("", settings, DefaultPrefix);
                IsLocalized = ReadBoolSetting("", settings, false);
                MasterLocale = ReadSetting("", settings, MasterLocale);

                value = ReadSetting("", settings, "");
                if (value == "")
                    SignupPathKey = ReadSettingWithFallback("", "", settings, SignupPathKey);
                else
                    SignupPathKey = value;

                ProcessPathKey = ReadSetting("", settings, ProcessPathKey);
                ValidateKey = ReadSetting("", settings, ValidateKey);
                IsRewriteEnabled = ReadBoolSetting("", settings, false);
                SuffixText = ReadSetting("", settings, SuffixText);
                IsUpdating = ReadBoolSetting("", settings, false);
                IsValidated = ReadBoolSetting("", settings, false);
                ShouldTrimSlash = ReadBoolSetting("", settings, true);
                ShouldCheckExtensions = ReadBoolSetting("", settings, false);
                IsCached = ReadBoolSetting("", settings, false);
                IsRedirectEnabled = ReadBoolSetting("", settings, true);
                IsPrimary = ReadBoolSetting("", settings, true);
                IncludePattern = ReadSetting("", settings, "");
                ExclusionPattern = ReadSetting("", settings, "");
                ParseMappings();
                ActionPath = ReadSetting("", settings, ActionPath);
                AdminRewritePath = ReadSetting("", settings, "");
                AdminTabPath = ReadSetting("", settings, AdminTabPath);
                RootLanguageKey = ReadSetting("", settings, RootLanguageKey);
                ParameterPrefix = ReadSetting("", settings, ParameterPrefix);
                AdminPathKey = ReadSetting("", settings, AdminPathKey);
                IsRulesEnabled = ReadBoolSetting("", settings, true);
                IsReady = ReadBoolSetting("", settings, IsReady);

                if (AdminRewritePath.StartsWith("")) {
                    AdminRewritePath = "";
                    if (SpecialPaths.Contains(""))
                        SpecialPaths.Remove("");
                    SpecialPaths.Add("");
                }

                portalId = GetIntFromCollection("", settings, -1);
                VirtualRoot = ReadSetting("", settings, null);
                int.TryParse(ReadSetting("", settings, ""), out RequestedTabId);
                CultureName = ReadSetting("", settings, null);
                IsAlwaysRewrite = ReadBoolSetting("", settings, false);
                MaxUrlLength = GetIntFromCollection("", settings, 1000);
                int.TryParse(ReadSetting("", settings, ""), out SelectedTabId);
                if (SelectedTabId == -1)
                    SelectedTabId = RequestedTabId;

                LanguageCode = ReadSetting("", settings, null);
                if (LanguageCode == null)
                    LanguageCode = CultureName;

                MasterVersion = ReadSetting("", settings, ContextKeys.ResultCode.Success.ToString());
                ContextTypeName = ReadSetting("", settings, ProcessingModes.ProcessingMode.Stream.ToString());
                ProviderId = ReadSetting("", settings, Formats.VisibilityState.Hidden.ToString());
                ProviderTypeName = ReadSetting("", settings, ActivationStates.ActivationState.Inactive.ToString());

                value = ReadSetting("", settings, null);
                if (value != null) {
                    TabKeyName = value;
                    if (TabKeyName.EndsWith(""))
                        TabKeyName = TabKeyName.Substring(0, TabKeyName.Length - 2);
                }

                UserSettingsPath = ReadSetting("", settings, UserSettingsPath);
                if (!UserSettingsPath.EndsWith(""))
                    UserSettingsPath += "";

                FriendlyPrefix = ReadSetting("", settings, "");
                IsInitialized = ReadBoolSetting("", settings, false);
                IsLoaded = ReadBoolSetting("", settings, true);
                UrlRewriteTypeName = ReadSetting("", settings, null);
                ProviderKey = ReadSetting("", settings, null);
                LoadPortalAliases();
                InstanceName = ReadSetting("", settings, null);
                ParseUrlEntries();

                value = ReadSetting("", settings, null);
                if (value != null)
                    UrlRewriteType = value;
                else
                    UrlRewriteType = ReadSettingWithFallback("", "", settings, "");

                if (settings[""] != null)
                    ProcessRequests = settings[""].ToLower();

                LastRedirectUrl = ReadSetting("", settings, null);
                IsDirty2 = ReadBoolSetting("", settings, false);
                IsTabRewriteEnabled = ReadBoolSetting("", settings, false);
                IsNotFoundHandled = ReadBoolSetting("", settings, false);
                IsSecureRequired = ReadBoolSetting("", settings, false);

                value = ReadSetting("", settings, "");
                int minutes = 0;
                if (int.TryParse(value, out minutes))
                    CacheDuration = new TimeSpan(0, minutes, 0);

                PortalIdNames = new Dictionary<int, string>();
                PortalIdNames.Add(-1, "");

                value = ReadSetting("", settings, null);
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
