/*
 * Holds the page-naming, page-extension, logging and request-filtering settings of a partial
 * settings class, each kept in a backing field. Most public setters pass the new value, the old
 * value and a setting name to a MarkIf…Changed helper before storing the value. Each paired
 * internal Get…Descriptor method returns the SettingDescriptor that GetUrlMatchKind gives for a
 * key from Lookup.StringDecoder. Enum-valued settings are stored as text and turned back into enum
 * values when read. A few setters also derive state: InternalAliases calls ParseUrlRules, and
 * ProcessRequests rebuilds a list.
 */
#region using
using System;
using System.Collections.Generic;
#endregion

namespace GalvaRio.ContentManager.Infomation.Entities
{
	public partial class CMSFriendlyUrlSettings
	{
		#region Properties

        /// <summary>
        /// Each descriptor getter in this file follows this shape, and only the numeric argument
        /// passed to the decoder differs between them.
        /// </summary>
        internal SettingDescriptor GetIgnoreRegexDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 1714055586));
        }

        public string IgnoreRegex
        {
            get
            {
                return ignoreRegex;
            }
            set
            {
                // The helper is called before the assignment because its arguments are evaluated
                // at the call, so it receives the old field value. If the field were assigned
                // first, the old and new values would be equal and no change would show.
                MarkIfTextChanged(value, ignoreRegex, "IgnoreRegex");

                ignoreRegex = value;
            }
        }

        internal SettingDescriptor GetIgnoreUnlicensedPortalsDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 1056733414));
        }

        public Boolean IgnoreUnlicensedPortals
        {
            get
            {
                return ignoreUnlicensedPortals;
            }
            set
            {
                MarkIfFlagChanged(value, ignoreUnlicensedPortals, "IgnoreUnlicensedPortals");

                ignoreUnlicensedPortals = value;
            }
        }

        internal SettingDescriptor GetIllegalCharsDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 1361280261));
        }

        public string IllegalChars
        {
            get
            {
                return illegalChars;
            }
            set
            {
                MarkIfTextChanged(value, illegalChars, "IllegalChars");

                illegalChars = value;
            }
        }

        internal SettingDescriptor GetIncludePageNameDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 859641533));
        }

        public Boolean IncludePageName
        {
            get
            {
                return includePageName;
            }
            set
            {
                MarkIfFlagChanged(value, includePageName, "IncludePageName");

                includePageName = value;
            }
        }

        internal SettingDescriptor GetInternalAliasesDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 1874017906));
        }

        /// <summary>
        /// The alias text is the source that the parsed rule list returned by GetUrlRules is
        /// rebuilt from.
        /// </summary>
        public string InternalAliases
        {
            get
            {
                return internalAliases;
            }
            set
            {
                // ParseUrlRules runs only after the field is set, so it runs once the new alias
                // text is stored. This setter calls no MarkIf…Changed helper.
                internalAliases = value;
                ParseUrlRules();
            }
        }

        /// <summary>
        /// Returns the stored list reference rather than a copy, so changes a caller makes to it
        /// change this object's rules.
        /// </summary>
        internal List<UrlRules.UrlRule> GetUrlRules()
        {
            return urlRules;
        }

        /// <summary>
        /// A plain flag with no helper call: setting it directly overrides whatever the
        /// MarkIf…Changed helpers would track.
        /// </summary>
        public Boolean IsDirty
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
        /// Read-only here; the field is set elsewhere in the class.
        /// </summary>
        public Boolean IsLoading
        {
            get
            {
                return isLoading;
            }
        }

        /// <summary>
        /// Like GetUrlRules, this hands out the live list, and SetIgnoredPaths replaces the
        /// reference without copying or marking a change.
        /// </summary>
        internal List<string> GetIgnoredPaths()
        {
            return ignoredFolders;
        }

        internal void SetIgnoredPaths(List<string> value)
        {
            ignoredFolders = value;
        }

        public Boolean Log404s
        {
            get
            {
                return log404s;
            }
            set
            {
                MarkIfFlagChanged(value, log404s, "Log404s");

                log404s = value;
            }
        }

        internal SettingDescriptor GetLog404sDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 422563974));
        }

        public Boolean LogCacheMessages
        {
            get
            {
                return logCacheMessages;
            }
            set
            {
                MarkIfFlagChanged(value, logCacheMessages, "LogCacheMessages");

                logCacheMessages = value;
            }
        }

        internal SettingDescriptor GetLogCacheMessagesDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 1638199757));
        }

        /// <summary>
        /// The value is stored as given. No range check is made here, so zero or a negative size is
        /// kept as it is.
        /// </summary>
        public int Max404LogSize
        {
            get
            {
                return max404LogSize;
            }
            set
            {
                MarkIfNumberChanged(value, max404LogSize, "Max404LogSize");

                max404LogSize = value;
            }
        }

        internal SettingDescriptor GetMax404LogSizeDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 1210601240));
        }

        public string MobileBrowsersRegex
        {
            get
            {
                return mobileBrowsersRegex;
            }
            set
            {
                MarkIfTextChanged(value, mobileBrowsersRegex, "MobileBrowsersRegex");

                mobileBrowsersRegex = value;
            }
        }

        internal SettingDescriptor GetMobileBrowsersRegexDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 579141571));
        }

        public string NoFriendlyUrlRegex
        {
            get
            {
                return noFriendlyUrlRegex;
            }
            set
            {
                MarkIfTextChanged(value, noFriendlyUrlRegex, "NoFriendlyUrlRegex");

                noFriendlyUrlRegex = value;
            }
        }

        internal SettingDescriptor GetNoFriendlyUrlRegexDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 161953849));
        }

        public string PageExtension
        {
            get
            {
                return pageExtension;
            }
            set
            {
                MarkIfTextChanged(value, pageExtension, "PageExtension");

                pageExtension = value;
            }
        }

        internal SettingDescriptor GetPageExtensionDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 1043848277));
        }

        /// <summary>
        /// Reads the same ExtensionList text that PageExtensionUsageValue parses, so both accessors
        /// see one stored value.
        /// </summary>
        private string GetPageExtensionUsage()
        {
            return ExtensionList;
        }

        private void SetPageExtensionUsage(string value)
        {
            MarkIfTextChanged(value, ExtensionList, Lookup.StringDecoder.rGmboZA89FE("", 1398667433));

            ExtensionList = value;
        }

        internal SettingDescriptor GetPageExtensionUsageValueDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 283776317));
        }

        /// <summary>
        /// The usage is kept as text in ExtensionList and parsed on every read.
        /// </summary>
        public PageExtensionUsageTypes PageExtensionUsageValue
        {
            get
            {
                PageExtensionUsageTypes PageExtensionUsageType = PageExtensionUsageTypes.AlwaysUse;
                // ToLower makes the match case-insensitive, so a stored "PageOnly" and "pageonly"
                // both match the "pageonly" case.
                string usage = ExtensionList.ToLower();
                // A decoder-supplied key is checked before the switch and also maps to AlwaysUse.
                if (usage == Lookup.StringDecoder.rGmboZA89FE("", 1071527506))
                {
                    return PageExtensionUsageTypes.AlwaysUse;
                }
                switch (usage)
                {
                    case "alwaysuse":
                        return PageExtensionUsageTypes.AlwaysUse;
                    case "pageonly":
                        return PageExtensionUsageTypes.PageOnly;
                    case "never":
                        return PageExtensionUsageTypes.Never;
                }

                // Any text that matches none of the cases falls back to AlwaysUse, the default set
                // at the top of the getter.
                return PageExtensionUsageType;
            }
            set
            {
                // The setter stores the enum member's name, so Never is saved as "Never". The
                // getter lowercases it to "never", which matches a case, so a set value reads back
                // as the same member.
                string Value = value.ToString();
                MarkIfTextChanged(Value, ExtensionList, "PageExtensionUsage");

                ExtensionList = Value;
            }
        }

        public int PageListSize
        {
            get
            {
                return pageListSize;
            }
            set
            {
                MarkIfNumberChanged(value, pageListSize, "PageListSize");

                pageListSize = value;
            }
        }

        internal SettingDescriptor GetPageListSizeDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 1936526928));
        }

        private string GetParameterHandling()
        {
            return parameterHandling;
        }

        private void SetParameterHandling(string value)
        {
            MarkIfTextChanged(value, parameterHandling, Lookup.StringDecoder.rGmboZA89FE("", 368985238));

            parameterHandling = value;
        }

        /// <summary>
        /// Stored as text in parameterHandling and parsed on each read, like
        /// PageExtensionUsageValue.
        /// </summary>
        public ParameterHandlingTypes ParameterHandlingValue
        {
            get
            {
                ParameterHandlingTypes ParameterHandlingType = ParameterHandlingTypes.OrderedParameters;
                // Lowercasing makes the match case-insensitive. Any unrecognised text falls back
                // to OrderedParameters.
                switch (parameterHandling.ToLower())
                {
                    case "firstparameterlast":
                        return ParameterHandlingTypes.FirstParameterLast;
                    case "orderedparameters":
                        return ParameterHandlingTypes.OrderedParameters;
                }

                return ParameterHandlingType;
            }
            set
            {
                // Writing the member name gives, for example, "FirstParameterLast". The getter
                // lowercases this to "firstparameterlast", which maps back to the same member.
                string Value = value.ToString();
                MarkIfTextChanged(Value, parameterHandling, "ParameterHandling");

                parameterHandling = Value;
            }
        }

        public Boolean PortalAdminsFullPermissions
        {
            get
            {
                return portalAdminsFullPermissions;
            }
            set
            {
                MarkIfFlagChanged(value, portalAdminsFullPermissions, "PortalAdminsFullPermissions");

                portalAdminsFullPermissions = value;
            }
        }

        internal SettingDescriptor GetPortalAdminsFullPermissionsDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 194286521));
        }

        /// <summary>
        /// Returns the PageUrls list reference itself, so the caller and this object share one
        /// list.
        /// </summary>
        internal List<string> GetPostProcessPaths()
        {
            return PageUrls;
        }

        public string PostProcessFriendlyUrls
        {
            get
            {
                return postProcessFriendlyUrls;
            }
            set
            {
                MarkIfTextChanged(value, postProcessFriendlyUrls, "PostProcessFriendlyUrls");

                postProcessFriendlyUrls = value;
            }
        }

        internal SettingDescriptor GetPostProcessFriendlyUrlsDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 980054145));
        }

        /// <summary>
        /// Derived from ProcessRequests and rebuilt by that property's setter. It is null whenever
        /// the source text is null or empty.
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
                MarkIfTextChanged(value, processRequests, "ProcessRequests");
                processRequests = value;
                // A null or empty string sets the list to null rather than to an empty list, so
                // readers of ProcessRequestList must check for null.
                if (processRequests == null || processRequests.Length <= 0)
                {
                    processRequestList = null;
                    return;
                }
                // String.Split keeps empty entries, so "a;b" gives ["a", "b"] and "a;;b" or a
                // trailing "a;" also yields an empty string in the list. The entries are not
                // trimmed, so "a; b" keeps the leading space in " b".
                processRequestList = new List<string>(processRequests.Split(';'));
                
            }
        }

        public Boolean RebaseClientPath
        {
            get
            {
                return rebaseClientPath;
            }
            set
            {
                MarkIfFlagChanged(value, rebaseClientPath, "RebaseClientPath");

                rebaseClientPath = value;
            }
        }

        internal SettingDescriptor GetRebaseClientPathDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 1758535698));
        }

        public Boolean RedirectDefaultPage
        {
            get
            {
                return redirectDefaultPage;
            }
            set
            {
                MarkIfFlagChanged(value, redirectDefaultPage, "RedirectDefaultPage");

                redirectDefaultPage = value;
            }
        }

        internal SettingDescriptor GetRedirectDefaultPageDescriptor()
        {
            return GetUrlMatchKind(Lookup.StringDecoder.rGmboZA89FE("", 1830319849));
        }

        public string RedirectToSubDomain
        {
            get
            {
                return redirectToSubDomain;
            }
            set
            {
                MarkIfTextChanged(value, redirectToSubDomain, "RedirectToSubDomain");

                redirectToSubDomain = value;
            }
        }

		#endregion
	}
}
