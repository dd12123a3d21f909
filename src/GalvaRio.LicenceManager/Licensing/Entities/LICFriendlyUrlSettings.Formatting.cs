/*
 * Builds a text report of selected settings from a caller-supplied composite format pattern. It
 * first formats a header from an interned string and InstanceGuid. It then walks IgnoredKeys in
 * order and maps each key through the shared table LookupTables.PrimaryIndex. That table is built
 * on first use from 47 strings paired with indexes. Each matched index chooses one field and one
 * of the helpers AppendBoolValue, AppendEmptyValue, AppendIntValue or AppendPair, which get the
 * same builder and pattern. Keys that are null or not in the table add nothing. The output
 * therefore follows the order of IgnoredKeys, not the order of the fields.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Lookup;

namespace GalvaRio.LicenceManager.Licensing.Entities
{
    public partial class LICFriendlyUrlSettings
    {
        /// <summary>
        /// NoInlining keeps the JIT from folding this method into its callers, so it always runs as
        /// its own frame. The method reads this instance's fields and can write the shared
        /// LookupTables.PrimaryIndex, so it depends on both instance and static state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string FormatSettings(string pattern)
        {
            // A single builder collects the header and every per-key entry, and it is passed to
            // each Append helper so they all write into the same output.
            StringBuilder builder = new StringBuilder();
            // The pattern is used as a composite format string with two arguments, so it may refer
            // to {0} and {1}. A placeholder such as {2}, or a null pattern, makes AppendFormat
            // throw before any key is handled.
            builder.AppendFormat(
                pattern,
                string.Intern(StringDecoder.rGmboZA89FE("", 966363354)),
                InstanceGuid
            );

            // If IgnoredKeys holds no entries, the loop never runs, PrimaryIndex is left as it
            // was, and the result is only the formatted header.
            foreach (string key in IgnoredKeys)
            {
                // A null key is skipped before the table lookup, because Dictionary.TryGetValue
                // throws on a null key.
                if (key == null)
                    continue;

                // The table is built lazily, the first time a non-null key is seen, and then
                // reused by every later call on any instance. It is never rebuilt while
                // PrimaryIndex stays non-null.
                if (LookupTables.PrimaryIndex == null)
                {
                    // The capacity of 47 matches the number of Add calls below, so filling the
                    // table needs no resize.
                    Dictionary<string, int> index = new Dictionary<string, int>(47);
                    // Each key is the interned string that StringDecoder.rGmboZA89FE returns for
                    // the given number. Matching still uses the dictionary's default comparer,
                    // which is ordinal and case-sensitive, so interning does not affect lookups.
                    // Add throws if two calls return equal strings.
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1812943615)), 0);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 306901342)), 1);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1375328135)), 2);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1709692297)), 3);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 909568169)), 4);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1453224247)), 5);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 180402461)), 6);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 800159548)), 7);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1587623544)), 8);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1179200307)), 9);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1390302464)), 10);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1631018334)), 11);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 858852512)), 12);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1105805888)), 13);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 787455405)), 14);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 467336483)), 15);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1225106428)), 16);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 2031181332)), 17);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1404027642)), 18);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 101829685)), 19);
                    // This entry takes its value from DefaultPageSize rather than a literal. The
                    // case it reaches in the switch below depends on that value: case 20 only if
                    // DefaultPageSize is 20.
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1627598513)), DefaultPageSize);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 2115269149)), 21);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1235204848)), 22);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1159854586)), 23);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1603601721)), 24);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 2004625094)), 25);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1948847275)), 26);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 740483986)), 27);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1184404786)), 28);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 2064047436)), 29);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1265974724)), 30);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1757064101)), 31);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1805713596)), 32);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 711612119)), 33);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 209547952)), 34);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 265018627)), 35);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 716779370)), 36);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1174116654)), 37);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1856637445)), 38);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 1129861882)), 39);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 583530519)), 40);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 202973837)), 41);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 639420201)), 42);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 231844715)), 43);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 494227772)), 44);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 618058699)), 45);
                    index.Add(string.Intern(StringDecoder.rGmboZA89FE("", 2134277146)), 46);
                    // The local dictionary is filled completely before it is published, so code
                    // that reads PrimaryIndex after this assignment sees all 47 entries.
                    LookupTables.PrimaryIndex = index;
                }

                int settingIndex;
                // A key that is not in the table adds nothing, and the loop moves on to the next
                // key.
                if (!LookupTables.PrimaryIndex.TryGetValue(key, out settingIndex))
                    continue;

                // Each index picks one field and a helper that fits the field's kind:
                // AppendBoolValue for flag fields, AppendIntValue for tab IDs and the log size,
                // and AppendEmptyValue for the rest. Each call passes its own interned label
                // string along with the shared builder and pattern.
                switch (settingIndex)
                {
                    case 0:
                        AppendBoolValue(redirectUnfriendly, string.Intern(StringDecoder.rGmboZA89FE("", 714334174)), builder, pattern);
                        break;
                    case 1:
                        AppendEmptyValue(doNotRedirect, string.Intern(StringDecoder.rGmboZA89FE("", 2121008771)), builder, pattern);
                        break;
                    case 2:
                        AppendEmptyValue(doNotRedirectRegex, string.Intern(StringDecoder.rGmboZA89FE("", 2030276870)), builder, pattern);
                        break;
                    case 3:
                        AppendEmptyValue(doNotRedirectSecureRegex, string.Intern(StringDecoder.rGmboZA89FE("", 1709916158)), builder, pattern);
                        break;
                    case 4:
                        AppendBoolValue(allowDebugCode, string.Intern(StringDecoder.rGmboZA89FE("", 932379154)), builder, pattern);
                        break;
                    case 5:
                        AppendBoolValue(redirectDefaultPage, string.Intern(StringDecoder.rGmboZA89FE("", 923119895)), builder, pattern);
                        break;
                    case 6:
                        AppendEmptyValue(pageExtension, string.Intern(StringDecoder.rGmboZA89FE("", 1609659668)), builder, pattern);
                        break;
                    case 7:
                        AppendEmptyValue(MasterVersion, string.Intern(StringDecoder.rGmboZA89FE("", 1820140062)), builder, pattern);
                        break;
                    // Indexes 8 and 9 both write ignoreRegex, so two different keys give the same
                    // entry. If both keys are in IgnoredKeys, the entry is appended twice.
                    case 8:
                    case 9:
                        AppendEmptyValue(ignoreRegex, string.Intern(StringDecoder.rGmboZA89FE("", 1802498581)), builder, pattern);
                        break;
                    case 10:
                        AppendEmptyValue(doNotRewriteRegex, string.Intern(StringDecoder.rGmboZA89FE("", 101593386)), builder, pattern);
                        break;
                    case 11:
                        AppendEmptyValue(useSiteUrlsRegex, string.Intern(StringDecoder.rGmboZA89FE("", 845646011)), builder, pattern);
                        break;
                    case 12:
                        AppendBoolValue(forceLowerCase, string.Intern(StringDecoder.rGmboZA89FE("", 1884530236)), builder, pattern);
                        break;
                    case 13:
                        AppendEmptyValue(forceLowerCaseRegex, string.Intern(StringDecoder.rGmboZA89FE("", 79560098)), builder, pattern);
                        break;
                    case 14:
                        AppendBoolValue(redirectWrongCase, string.Intern(StringDecoder.rGmboZA89FE("", 1411045022)), builder, pattern);
                        break;
                    case 15:
                        AppendBoolValue(rebaseClientPath, string.Intern(StringDecoder.rGmboZA89FE("", 763932980)), builder, pattern);
                        break;
                    case 16:
                        AppendBoolValue(sslClientRedirect, string.Intern(StringDecoder.rGmboZA89FE("", 1003133385)), builder, pattern);
                        break;
                    case 17:
                        AppendBoolValue(logCacheMessages, string.Intern(StringDecoder.rGmboZA89FE("", 435602482)), builder, pattern);
                        break;
                    case 18:
                        AppendBoolValue(cachePersistRestart, string.Intern(StringDecoder.rGmboZA89FE("", 618721967)), builder, pattern);
                        break;
                    case 19:
                        AppendBoolValue(useCacheDependency, string.Intern(StringDecoder.rGmboZA89FE("", 736325304)), builder, pattern);
                        break;
                    case 20:
                        AppendBoolValue(useThreadLocking, string.Intern(StringDecoder.rGmboZA89FE("", 571919969)), builder, pattern);
                        break;
                    case 21:
                        AppendEmptyValue(replaceSpaceWith, string.Intern(StringDecoder.rGmboZA89FE("", 2092107505)), builder, pattern);
                        break;
                    case 22:
                        AppendEmptyValue(replaceCharWithChar, string.Intern(StringDecoder.rGmboZA89FE("", 2022491567)), builder, pattern);
                        break;
                    case 23:
                        AppendEmptyValue(spaceEncodingValue, string.Intern(StringDecoder.rGmboZA89FE("", 1688506819)), builder, pattern);
                        break;
                    case 24:
                        AppendEmptyValue(triggerDictionaryRebuildRegex, string.Intern(StringDecoder.rGmboZA89FE("", 685137243)), builder, pattern);
                        break;
                    case 25:
                        AppendBoolValue(checkForDupUrls, string.Intern(StringDecoder.rGmboZA89FE("", 50870231)), builder, pattern);
                        break;
                    case 26:
                        AppendEmptyValue(regex404, string.Intern(StringDecoder.rGmboZA89FE("", 1319496612)), builder, pattern);
                        break;
                    case 27:
                        // tabId404, max404LogSize and tabId500 go through AppendIntValue, while
                        // the other 404 and 500 settings (regex404, url404, url500) go through
                        // AppendEmptyValue.
                        AppendIntValue(tabId404, string.Intern(StringDecoder.rGmboZA89FE("", 1526223457)), builder, pattern);
                        break;
                    case 28:
                        AppendEmptyValue(url404, string.Intern(StringDecoder.rGmboZA89FE("", 2107524681)), builder, pattern);
                        break;
                    case 29:
                        AppendBoolValue(log404s, string.Intern(StringDecoder.rGmboZA89FE("", 1621503690)), builder, pattern);
                        break;
                    case 30:
                        AppendIntValue(max404LogSize, string.Intern(StringDecoder.rGmboZA89FE("", 395498920)), builder, pattern);
                        break;
                    case 31:
                        AppendIntValue(tabId500, string.Intern(StringDecoder.rGmboZA89FE("", 896901175)), builder, pattern);
                        break;
                    case 32:
                        AppendEmptyValue(url500, string.Intern(StringDecoder.rGmboZA89FE("", 1705195107)), builder, pattern);
                        break;
                    case 33:
                        AppendEmptyValue(ContextTypeName, string.Intern(StringDecoder.rGmboZA89FE("", 702787458)), builder, pattern);
                        break;
                    case 34:
                        AppendEmptyValue(ProviderId, string.Intern(StringDecoder.rGmboZA89FE("", 47345600)), builder, pattern);
                        break;
                    case 35:
                        AppendEmptyValue(ProviderTypeName, string.Intern(StringDecoder.rGmboZA89FE("", 498766223)), builder, pattern);
                        break;
                    case 36:
                        AppendEmptyValue(redirectToSubDomain, string.Intern(StringDecoder.rGmboZA89FE("", 865762665)), builder, pattern);
                        break;
                    case 37:
                        AppendEmptyValue(useBaseFriendlyUrls, string.Intern(StringDecoder.rGmboZA89FE("", 483248251)), builder, pattern);
                        break;
                    case 38:
                        AppendEmptyValue(noFriendlyUrlRegex, string.Intern(StringDecoder.rGmboZA89FE("", 1839630124)), builder, pattern);
                        break;
                    case 39:
                        {
                            // The alias list starts empty and stays empty when PortalAliases is
                            // null, but AppendPair is still called below in that case.
                            string aliasList = "";
                            if (PortalAliases != null)
                            {
                                // The count includes every alias, including those without a
                                // culture code. With three aliases of which two have codes "en-US"
                                // and "fr-FR", the list is "3", then the first separator, then
                                // "en-US", then the second separator, then "fr-FR", then the
                                // second separator again.
                                int aliasCount = PortalAliases.Count;
                                aliasList = string.Concat(
                                    aliasList,
                                    aliasCount.ToString(),
                                    string.Intern(StringDecoder.rGmboZA89FE("", 1961431732))
                                );
                                // Aliases are visited in the collection's enumeration order, so
                                // culture codes appear in that order, each followed by the same
                                // separator.
                                foreach (var alias in PortalAliases)
                                {
                                    // Aliases whose CultureCode is null or empty are left out of
                                    // the list. The comparisons with != do not throw on null, so
                                    // the order of the two tests does not matter.
                                    if (alias.CultureCode != "" && alias.CultureCode != null)
                                    {
                                        aliasList = string.Concat(
                                            aliasList,
                                            alias.CultureCode,
                                            string.Intern(StringDecoder.rGmboZA89FE("", 502419652))
                                        );
                                    }
                                }
                            }
                            // AppendPair receives both usePortalAlias and the built alias list.
                            // This is the only case that passes a derived value together with a
                            // field.
                            AppendPair(usePortalAlias, aliasList, string.Intern(StringDecoder.rGmboZA89FE("", 980813808)), builder, pattern);
                        }
                        break;
                    // Indexes 40 and 41 share the doNotIncludeInPathRegex entry, just as 8 and 9
                    // share ignoreRegex above.
                    case 40:
                    case 41:
                        AppendEmptyValue(doNotIncludeInPathRegex, string.Intern(StringDecoder.rGmboZA89FE("", 1359375374)), builder, pattern);
                        break;
                    case 42:
                        AppendEmptyValue(postProcessFriendlyUrls, string.Intern(StringDecoder.rGmboZA89FE("", 411960341)), builder, pattern);
                        break;
                    case 43:
                        AppendBoolValue(autoAsciiConvert, string.Intern(StringDecoder.rGmboZA89FE("", 1172041506)), builder, pattern);
                        break;
                    case 44:
                        AppendBoolValue(forcePortalDefaultLanguage, string.Intern(StringDecoder.rGmboZA89FE("", 1543989755)), builder, pattern);
                        break;
                    case 45:
                        AppendBoolValue(friendlyAdminHostUrls, string.Intern(StringDecoder.rGmboZA89FE("", 1230070538)), builder, pattern);
                        break;
                    case 46:
                        // cacheTime is turned into text with its parameterless ToString, so the
                        // text depends on cacheTime's type and may depend on the current culture.
                        AppendEmptyValue(cacheTime.ToString(), string.Intern(StringDecoder.rGmboZA89FE("", 562315429)), builder, pattern);
                        break;
                }
            }

            // The result is the header followed by one entry per matched key, in IgnoredKeys
            // order. Repeated keys in IgnoredKeys produce repeated entries.
            return builder.ToString();
        }
    }
}
