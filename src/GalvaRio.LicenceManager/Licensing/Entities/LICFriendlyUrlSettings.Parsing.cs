/*
 * Loads the friendly-URL settings object's fields from a NameValueCollection of string settings,
 * one key at a time, through lookup helpers that take a key and a fallback value. It first resets
 * the key lists and reads the two settings that come from elsewhere, then reads the collection
 * only when one is supplied. Some settings are derived from others: error-page fallbacks, cache
 * minutes and an id-to-name table. A few helper calls are placed after the fields they follow, and
 * the isLoading and isDirty flags are set around the whole load.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using GalvaRio.ContentManager.Infomation.Entities;

namespace GalvaRio.LicenceManager.Licensing.Entities {
    public partial class LICFriendlyUrlSettings {

        /// <summary>
        /// Sets the provider type from prefix and the master flag from isMaster; sectionName is not
        /// read in this method. With a null settings collection, only the lists, those two fields,
        /// the page list size and the admin permission flag change.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ParseSettings(string sectionName, string prefix, bool isMaster, NameValueCollection settings) {
            // Scratch holder reused for several keys whose raw text is checked before it is
            // assigned.
            string value;

            // Raised for the whole load and lowered at the end, on both the null and non-null
            // settings paths.
            isLoading = true;
            friendlyUrlProviderType = prefix;
            // New lists on every call, so keys recorded by an earlier load are not carried into
            // this one.
            TabKeys = new List<string>();
            IgnoredKeys = new List<string>();
            ExcludedPaths = new List<string>();
            ModifiedKeys = new List<string>();
            urlMasterIsProvider = isMaster;
            // These two are read through a different helper, before the null check, so they apply
            // even when settings is null.
            pageListSize = GetIntSetting("pageListSize", PageListSizeKey, DefaultPageSize);
            portalAdminsFullPermissions = GetBoolSetting("portalAdminsFullPermissions", PortalAdminsFullPermissionsKey, true);

            if (settings != null) {
                includePageName = ReadBoolSetting("includePageName", settings, true);
                // Fallbacks differ by key: passing the field itself keeps its current value when
                // the key is missing, while a literal such as "" or false resets it.
                regexMatch = GetStringFromCollection("regexMatch", settings, regexMatch);
                urlFormat = GetStringFromCollection("urlFormat", settings, urlFormat);
                redirectUnfriendly = ReadBoolSetting("redirectUnfriendly", settings, false);
                doNotRedirect = GetStringFromCollection("doNotRedirect", settings, "");
                doNotRedirectRegex = GetStringFromCollection("doNotRedirectRegex", settings, doNotRedirectRegex);
                doNotRedirectSecureRegex = GetStringFromCollection("doNotRedirectSecureRegex", settings, doNotRedirectSecureRegex);
                redirectDefaultPage = ReadBoolSetting("redirectDefaultPage", settings, false);
                pageExtension = GetStringFromCollection("pageExtension", settings, pageExtension);

                // An empty result is treated as missing, and ignoreRegex is then read through
                // ReadStringSetting with its current value as the fallback.
                value = GetStringFromCollection("ignoreRegex", settings, "");
                if (value == "")
                    ignoreRegex = ReadStringSetting("", "ignoreRegex", settings, ignoreRegex);
                else
                    ignoreRegex = value;

                doNotRewriteRegex = GetStringFromCollection("doNotRewriteRegex", settings, doNotRewriteRegex);
                useSiteUrlsRegex = GetStringFromCollection("useSiteUrlsRegex", settings, useSiteUrlsRegex);
                forceLowerCase = ReadBoolSetting("forceLowerCase", settings, false);
                forceLowerCaseRegex = GetStringFromCollection("forceLowerCaseRegex", settings, forceLowerCaseRegex);
                redirectWrongCase = ReadBoolSetting("redirectWrongCase", settings, false);
                rebaseClientPath = ReadBoolSetting("rebaseClientPath", settings, false);
                sslClientRedirect = ReadBoolSetting("sslClientRedirect", settings, true);
                logCacheMessages = ReadBoolSetting("logCacheMessages", settings, false);
                cachePersistRestart = ReadBoolSetting("cachePersistRestart", settings, false);
                useCacheDependency = ReadBoolSetting("useCacheDependency", settings, true);
                useThreadLocking = ReadBoolSetting("useThreadLocking", settings, true);
                replaceSpaceWith = GetStringFromCollection("replaceSpaceWith", settings, "");
                replaceCharWithChar = GetStringFromCollection("replaceCharWithChar", settings, "");
                // Called only after both replacement fields above have been assigned from this
                // collection.
                ParseMappings();
                spaceEncodingValue = GetStringFromCollection("spaceEncodingValue", settings, spaceEncodingValue);
                triggerDictionaryRebuildRegex = GetStringFromCollection("triggerDictionaryRebuildRegex", settings, "");
                mobileBrowsersRegex = GetStringFromCollection("mobileBrowsersRegex", settings, mobileBrowsersRegex);
                validExtensionlessUrlsRegex = GetStringFromCollection("validExtensionlessUrlsRegex", settings, validExtensionlessUrlsRegex);
                replaceChars = GetStringFromCollection("replaceChars", settings, replaceChars);
                illegalChars = GetStringFromCollection("illegalChars", settings, illegalChars);
                replaceDoubleChars = ReadBoolSetting("replaceDoubleChars", settings, true);
                checkForDupUrls = ReadBoolSetting("checkForDupUrls", settings, checkForDupUrls);

                if (triggerDictionaryRebuildRegex.StartsWith("")) {
                    triggerDictionaryRebuildRegex = "";
                    if (IgnoredKeys.Contains("triggerDictionaryRebuildRegex"))
                        IgnoredKeys.Remove("triggerDictionaryRebuildRegex");
                    IgnoredKeys.Add("triggerDictionaryRebuildRegex");
                }

                // A missing portalId yields -1.
                portalId = GetIntFromCollection("portalId", settings, -1);
                regex404 = GetStringFromCollection("regex404", settings, null);
                // int.TryParse writes 0 to tabId404 when the text is empty or not a number, so a
                // missing key gives 0.
                int.TryParse(GetStringFromCollection("tabId404", settings, ""), out tabId404);
                url404 = GetStringFromCollection("url404", settings, null);
                log404s = ReadBoolSetting("log404s", settings, false);
                max404LogSize = GetIntFromCollection("max404LogSize", settings, 1000);
                // Falls back to tabId404 when tabId500 is missing, not numeric, or -1; for example
                // tabId404 = 56 with no tabId500 gives tabId500 = 56.
                if (!int.TryParse(GetStringFromCollection("tabId500", settings, ""), out tabId500) || tabId500 == -1)
                    tabId500 = tabId404;

                // Null fallback marks a missing key, so url500 then copies url404, which may
                // itself be null.
                url500 = GetStringFromCollection("url500", settings, null);
                if (url500 == null)
                    url500 = url404;

                MasterVersion = GetStringFromCollection("pageExtensionUsage", settings, PageExtensionUsageTypes.AlwaysUse.ToString());
                ContextTypeName = GetStringFromCollection("providerType", settings, DNNPageForwardTypes.Redirect301.ToString());
                ProviderId = GetStringFromCollection("pageNaming", settings, ParameterHandlingTypes.OrderedParameters.ToString());
                ProviderTypeName = GetStringFromCollection("friendlyUrlProvider", settings, ProviderSettings.SwitchState.Off.ToString());

                // A null fallback separates a missing key from a present one; redirectToSubDomain
                // is assigned only when the key exists.
                value = GetStringFromCollection("redirectToSubDomain", settings, null);
                if (value != null) {
                    redirectToSubDomain = value;
                    if (redirectToSubDomain.EndsWith(""))
                        redirectToSubDomain = redirectToSubDomain.Substring(0, redirectToSubDomain.Length - 2);
                }

                useBaseFriendlyUrls = GetStringFromCollection("useBaseFriendlyUrls", settings, useBaseFriendlyUrls);
                if (!useBaseFriendlyUrls.EndsWith(""))
                    useBaseFriendlyUrls += "";

                noFriendlyUrlRegex = GetStringFromCollection("noFriendlyUrlRegex", settings, "");
                allowDebugCode = ReadBoolSetting("allowDebugCode", settings, false);
                IsLoaded = ReadBoolSetting("skipSlugRewrite", settings, true);
                usePortalAlias = GetStringFromCollection("usePortalAlias", settings, null);
                ProviderKey = GetStringFromCollection("providerKey", settings, null);
                // Runs after usePortalAlias and ProviderKey have been read from this collection.
                LoadPortalAliases();
                internalAliases = GetStringFromCollection("internalAliases", settings, null);
                // Runs after internalAliases has been read.
                ParseUrlEntries();

                // A present doNotIncludeInPathRegex key wins, even when it is empty; otherwise the
                // value comes from ReadStringSetting with "" as the fallback.
                value = GetStringFromCollection("doNotIncludeInPathRegex", settings, null);
                if (value != null)
                    doNotIncludeInPathRegex = value;
                else
                    doNotIncludeInPathRegex = ReadStringSetting("", "doNotIncludeInPathRegex", settings, "");

                // The NameValueCollection indexer returns null for a missing key, so
                // ProcessRequests keeps its previous value then; a present value is stored
                // lower-cased.
                if (settings["processRequests"] != null)
                    ProcessRequests = settings["processRequests"].ToLower();

                postProcessFriendlyUrls = GetStringFromCollection("postProcessFriendlyUrls", settings, null);
                autoAsciiConvert = ReadBoolSetting("autoAsciiConvert", settings, false);
                forcePortalDefaultLanguage = ReadBoolSetting("forcePortalDefaultLanguage", settings, false);
                friendlyAdminHostUrls = ReadBoolSetting("friendlyAdminHostUrls", settings, false);
                ignoreCustomProviders = ReadBoolSetting("ignoreCustomProviders", settings, false);

                // cacheTime changes only when the text parses as an integer number of minutes;
                // "20" gives 00:20:00, and an empty or non-numeric value leaves it as it was.
                value = GetStringFromCollection("cacheTime", settings, "");
                int minutes = 0;
                if (int.TryParse(value, out minutes))
                    cacheTime = new TimeSpan(0, minutes, 0);

                // Rebuilt on each load and seeded with -1 mapped to "", which an adminPageNames
                // entry for -1 can replace.
                PortalIdNames = new Dictionary<int, string>();
                PortalIdNames.Add(-1, "");

                // Expected as semicolon-separated "id,name" pairs; "0,Admin;3,Manage;x,Bad" gives
                // {-1:"", 0:"Admin", 3:"Manage"}.
                value = GetStringFromCollection("adminPageNames", settings, null);
                if (value != null) {
                    foreach (string entry in value.Split(new char[] { ';' })) {
                        string[] parts = entry.Split(new char[] { ',' });
                        // GetUpperBound(0) > 0 requires at least two comma parts, so an entry
                        // without a comma is skipped and parts after the name are ignored.
                        if (parts.GetUpperBound(0) > 0) {
                            string idText = parts[0];
                            string name = parts[1];
                            int id = -1;
                            // Entries whose id does not parse are dropped; a repeated id keeps the
                            // last name given.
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

            // Cleared after all fields are assigned, on both the null and non-null settings paths.
            isDirty = false;
            isLoading = false;
        }
    }
}
