/*
 * Exposes the page, ignore-rule and logging settings of LICFriendlyUrlSettings as properties over
 * private fields and a few shared members. Most setters first pass the new value, the current
 * value and a setting name to ShouldUpdateBool, ShouldUpdateString or ShouldUpdateInt, and only
 * then overwrite the field. Paired internal methods fetch a SettingDescriptor for each setting
 * through GetSettingOrigin. Two settings are stored as text in MasterVersion and ProviderId and
 * read back as enums by matching the lowercased text, with a default when nothing matches.
 * ProcessRequests keeps a semicolon-split list in step with its text.
 */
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
        /// <summary>
        /// The setter calls ShouldUpdateBool before the assignment because the previous value is
        /// gone once the field is overwritten. The other setters that call a ShouldUpdate helper
        /// use the same compare-then-assign order.
        /// </summary>
        public bool IgnoreCustomProviders
        {
            get
            {
                return ignoreCustomProviders;
            }
            set
            {
                ShouldUpdateBool(value, ignoreCustomProviders, "IgnoreCustomProviders");
                ignoreCustomProviders = value;
            }
        }

        /// <summary>
        /// Returns whatever GetSettingOrigin finds for the interned key that StringDecoder
        /// produces. Each Get...Descriptor method below follows this form with its own fixed key.
        /// </summary>
        internal SettingDescriptor GetIgnoreCustomProvidersDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 804210723)));
        }

        /// <summary>
        /// Stores the pattern text exactly as given, since nothing in this setter parses or checks
        /// it.
        /// </summary>
        public string IgnoreRegex
        {
            get
            {
                return ignoreRegex;
            }
            set
            {
                ShouldUpdateString(value, ignoreRegex, "IgnoreRegex");
                ignoreRegex = value;
            }
        }

        internal SettingDescriptor GetIgnoreRegexDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 1143612044)));
        }

        /// <summary>
        /// This property has no field of its own and reads and writes IsAdminTabRedirect, so
        /// assigning either member changes what the other returns.
        /// </summary>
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
                return illegalChars;
            }
            set
            {
                ShouldUpdateString(value, illegalChars, "IllegalChars");
                illegalChars = value;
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
                return includePageName;
            }
            set
            {
                ShouldUpdateBool(value, includePageName, "IncludePageName");
                includePageName = value;
            }
        }

        internal SettingDescriptor GetIncludePageNameDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 1987036753)));
        }

        /// <summary>
        /// The field is assigned first and ParseUrlEntries is called after it. Unlike most setters
        /// here, this one passes nothing to ShouldUpdateString.
        /// </summary>
        public string InternalAliases
        {
            get
            {
                return internalAliases;
            }
            set
            {
                internalAliases = value;
                ParseUrlEntries();
            }
        }

        /// <summary>
        /// Returns the PortalRecords list itself rather than a copy, so a caller that adds or
        /// removes items changes the stored rules.
        /// </summary>
        internal List<SerializableState> GetRewriteRules()
        {
            return PortalRecords;
        }

        /// <summary>
        /// This setter makes no ShouldUpdate call, so callers can set or clear the flag directly.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                isDirty = value;
            }
        }

        /// <summary>
        /// Read-only; only code that assigns the isLoading field can change it.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
        }

        /// <summary>
        /// GetExcludedPaths and SetExcludedPaths share ReservedPaths by reference. SetExcludedPaths
        /// stores the caller's list without copying it, and a null argument is stored as is.
        /// </summary>
        internal List<string> GetExcludedPaths()
        {
            return ReservedPaths;
        }

        internal void SetExcludedPaths(List<string> value)
        {
            ReservedPaths = value;
        }

        /// <summary>
        /// Follows the compare-then-assign pattern; the companion logging settings below work the
        /// same way.
        /// </summary>
        public bool Log404s
        {
            get
            {
                return log404s;
            }
            set
            {
                ShouldUpdateBool(value, log404s, "Log404s");
                log404s = value;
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
                return logCacheMessages;
            }
            set
            {
                ShouldUpdateBool(value, logCacheMessages, "LogCacheMessages");
                logCacheMessages = value;
            }
        }

        internal SettingDescriptor GetLogCacheMessagesDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 333563466)));
        }

        /// <summary>
        /// There is no range check, so zero or negative sizes go to ShouldUpdateInt and are stored
        /// unchanged.
        /// </summary>
        public int Max404LogSize
        {
            get
            {
                return max404LogSize;
            }
            set
            {
                ShouldUpdateInt(value, max404LogSize, "Max404LogSize");
                max404LogSize = value;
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
                return mobileBrowsersRegex;
            }
            set
            {
                ShouldUpdateString(value, mobileBrowsersRegex, "MobileBrowsersRegex");
                mobileBrowsersRegex = value;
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
                return noFriendlyUrlRegex;
            }
            set
            {
                ShouldUpdateString(value, noFriendlyUrlRegex, "NoFriendlyUrlRegex");
                noFriendlyUrlRegex = value;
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
                return pageExtension;
            }
            set
            {
                ShouldUpdateString(value, pageExtension, "PageExtension");
                pageExtension = value;
            }
        }

        internal SettingDescriptor GetPageExtensionDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 1268031201)));
        }

        /// <summary>
        /// ReadPageHandling and WritePageHandling keep the page handling text in MasterVersion.
        /// GetPageHandlingMode parses that same member and SetPageHandlingMode writes it.
        /// </summary>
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

        /// <summary>
        /// Lowercases MasterVersion and compares the result with four decoded keys. Two keys give
        /// AlwaysUse, one gives PageOnly and one gives Never, and any other text falls back to
        /// AlwaysUse.
        /// </summary>
        internal PageExtensionUsageTypes GetPageHandlingMode()
        {
            // This is the fallback returned when no key matches.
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
            // Stores the enum member name from ToString. For example,
            // PageExtensionUsageTypes.Never is stored as "Never", which GetPageHandlingMode later
            // lowercases to "never" before matching.
            string text = value.ToString();
            ShouldUpdateString(text, MasterVersion, string.Intern(StringDecoder.rGmboZA89FE("", 329546425)));
            MasterVersion = text;
        }

        /// <summary>
        /// Like Max404LogSize, any int value, including zero or a negative number, is accepted and
        /// stored.
        /// </summary>
        public int PageListSize
        {
            get
            {
                return pageListSize;
            }
            set
            {
                ShouldUpdateInt(value, pageListSize, "PageListSize");
                pageListSize = value;
            }
        }

        internal SettingDescriptor GetPageListSizeDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 2076522179)));
        }

        /// <summary>
        /// ReadFriendlyUrlFormat and WriteFriendlyUrlFormat keep this text in ProviderId, the
        /// member parsed by GetFriendlyUrlFormatValue.
        /// </summary>
        private string ReadFriendlyUrlFormat()
        {
            return ProviderId;
        }

        private void WriteFriendlyUrlFormat(string value)
        {
            ShouldUpdateString(value, ProviderId, "PageNaming");
            ProviderId = value;
        }

        /// <summary>
        /// Uses the same scheme as GetPageHandlingMode over ProviderId. One key gives
        /// FirstParameterLast, another gives OrderedParameters, and unmatched text also gives
        /// OrderedParameters, so only the first key moves the result off the default.
        /// </summary>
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
            // For example, SetFriendlyUrlFormatValue(ParameterHandlingTypes.FirstParameterLast)
            // stores "FirstParameterLast" in ProviderId.
            string text = value.ToString();
            ShouldUpdateString(text, ProviderId, string.Intern(StringDecoder.rGmboZA89FE("", 1130447343)));
            ProviderId = text;
        }

        public bool PortalAdminsFullPermissions
        {
            get
            {
                return portalAdminsFullPermissions;
            }
            set
            {
                ShouldUpdateBool(value, portalAdminsFullPermissions, "PortalAdminsFullPermissions");
                portalAdminsFullPermissions = value;
            }
        }

        internal SettingDescriptor GetPortalAdminsFullPermissionsDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 796164497)));
        }

        /// <summary>
        /// Returns ModifiedKeys itself, which is a separate member from the ProcessRequestList
        /// built by the ProcessRequests setter.
        /// </summary>
        internal List<string> GetProcessRequestEntries()
        {
            return ModifiedKeys;
        }

        public string PostProcessFriendlyUrls
        {
            get
            {
                return postProcessFriendlyUrls;
            }
            set
            {
                ShouldUpdateString(value, postProcessFriendlyUrls, "PostProcessFriendlyUrls");
                postProcessFriendlyUrls = value;
            }
        }

        internal SettingDescriptor GetPostProcessFriendlyUrlsDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 837405601)));
        }

        /// <summary>
        /// This list is derived from ProcessRequests and is the stored list itself. It is null
        /// after ProcessRequests is set to null or empty text.
        /// </summary>
        public List<string> ProcessRequestList
        {
            get
            {
                return processRequestList;
            }
        }

        public string ProcessRequests
        {
            get
            {
                return processRequests;
            }
            set
            {
                ShouldUpdateString(value, processRequests, "ProcessRequests");
                processRequests = value;
                // Null and empty text both set the list to null rather than to an empty list, so
                // readers of ProcessRequestList must handle null.
                if (processRequests == null || processRequests.Length <= 0)
                {
                    processRequestList = null;
                    return;
                }
                // Split keeps empty pieces. For example, "a;b;" gives three entries, "a", "b" and
                // "", and ";" alone gives two empty entries.
                processRequestList = new List<string>(processRequests.Split(';'));
            }
        }

        public bool RebaseClientPath
        {
            get
            {
                return rebaseClientPath;
            }
            set
            {
                ShouldUpdateBool(value, rebaseClientPath, "RebaseClientPath");
                rebaseClientPath = value;
            }
        }

        internal SettingDescriptor GetRebaseClientPathDescriptor()
        {
            return GetSettingOrigin(string.Intern(StringDecoder.rGmboZA89FE("", 1952121052)));
        }

        /// <summary>
        /// Plain flag using the usual compare-then-assign setter.
        /// </summary>
        public bool RedirectDefaultPage
        {
            get
            {
                return redirectDefaultPage;
            }
            set
            {
                ShouldUpdateBool(value, redirectDefaultPage, "RedirectDefaultPage");
                redirectDefaultPage = value;
            }
        }
    }
}
