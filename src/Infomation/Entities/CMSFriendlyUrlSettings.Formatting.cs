/*
 * Builds a text report of the friendly-URL settings held by this partial class. FormatSettings
 * first writes a header line through the caller's composite format string. It then walks
 * ConfiguredKeys in order and maps each key to a case number through a key table that is built on
 * first use and cached in LookupTables.LookupTable34. Each case hands one member and a label to
 * AppendFlagFormat, AppendTextFormat, AppendIntFormat or AppendRawFormat, all sharing the same
 * StringBuilder and format. Key texts and labels both come from ResourceText, which resolves
 * numeric ids through Lookup.StringDecoder; keys that are null or not in the table add nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using DotNetNuke.Entities.Portals;
using System.Text;

namespace GalvaRio.ContentManager.Infomation.Entities
{
    public partial class CMSFriendlyUrlSettings
    {
        /// <summary>
        /// NoInlining keeps the JIT from folding this method into its callers, so it always runs as
        /// its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string FormatSettings(string format)
        {
            // Holds the case number found for the current key; TryGetValue overwrites it on every
            // iteration, so the initial zero is never used to pick a case.
            int tableInInt = default(int);
            // A single builder collects the header and every setting line, and each Append helper
            // receives it, so output order follows the order of the calls below.
            StringBuilder builder = new StringBuilder();
            // The same format string later goes to every Append helper, so it is used here with
            // two arguments: index 0 gets a resource label and index 1 gets InstanceId. As with
            // any composite format, a placeholder index above 1 throws FormatException.
            builder.AppendFormat(format, ResourceText(1749163422), InstanceId);
            // Output follows the order of ConfiguredKeys, and a key listed twice is written twice,
            // because nothing here tracks keys already handled.
            foreach (string _columnList in ConfiguredKeys)
            {
                // Null entries are skipped rather than passed to TryGetValue, which would throw
                // ArgumentNullException on a null key.
                if (_columnList == null)
                {
                    continue;
                }
                // The key table is built only when the cached reference is null. After the first
                // call, every later iteration and call reuses the stored dictionary without
                // resolving the 47 key texts again.
                if (LookupTables.LookupTable34 == null)
                {
                    // The capacity of 47 matches the entries added below, numbered 0 through 46,
                    // so the dictionary never has to grow. Add throws ArgumentException on a
                    // repeated key, so every id below must resolve to distinct text.
                    Dictionary<string, int> keys = new Dictionary<string, int>(47);
                    keys.Add(ResourceText(452630876), 0);
                    keys.Add(ResourceText(852981097), 1);
                    keys.Add(ResourceText(1772423786), 2);
                    keys.Add(ResourceText(1928994982), 3);
                    keys.Add(ResourceText(1673418686), 4);
                    keys.Add(ResourceText(244275187), 5);
                    keys.Add(ResourceText(1205125896), 6);
                    keys.Add(ResourceText(2105298458), 7);
                    keys.Add(ResourceText(2057821600), 8);
                    keys.Add(ResourceText(682843207), 9);
                    keys.Add(ResourceText(294619569), 10);
                    keys.Add(ResourceText(275321069), 11);
                    keys.Add(ResourceText(1626319516), 12);
                    keys.Add(ResourceText(1925966071), 13);
                    keys.Add(ResourceText(1888921502), 14);
                    keys.Add(ResourceText(1626799752), 15);
                    keys.Add(ResourceText(1276507870), 16);
                    keys.Add(ResourceText(784063747), 17);
                    keys.Add(ResourceText(134897782), 18);
                    keys.Add(ResourceText(1194946868), 19);
                    keys.Add(ResourceText(503996354), 20);
                    keys.Add(ResourceText(559646841), 21);
                    keys.Add(ResourceText(152177186), 22);
                    keys.Add(ResourceText(2073833558), 23);
                    keys.Add(ResourceText(1120957088), 24);
                    keys.Add(ResourceText(1441580521), 25);
                    keys.Add(ResourceText(242886976), 26);
                    keys.Add(ResourceText(797779204), 27);
                    keys.Add(ResourceText(161759680), 28);
                    keys.Add(ResourceText(836862073), 29);
                    keys.Add(ResourceText(1861001138), 30);
                    keys.Add(ResourceText(492961079), 31);
                    keys.Add(ResourceText(437752348), 32);
                    keys.Add(ResourceText(1961985058), 33);
                    keys.Add(ResourceText(1035503774), 34);
                    keys.Add(ResourceText(1031183221), 35);
                    keys.Add(ResourceText(1114726683), 36);
                    keys.Add(ResourceText(374609833), 37);
                    keys.Add(ResourceText(1484549519), 38);
                    keys.Add(ResourceText(1058121625), 39);
                    keys.Add(ResourceText(1384861531), 40);
                    keys.Add(ResourceText(1157335392), 41);
                    keys.Add(ResourceText(828616655), 42);
                    keys.Add(ResourceText(1828967249), 43);
                    keys.Add(ResourceText(1271607960), 44);
                    keys.Add(ResourceText(1711586627), 45);
                    keys.Add(ResourceText(1493518673), 46);
                    // The table is published only after it is completely filled. If any Add
                    // throws, nothing is cached and the next call starts the build again.
                    LookupTables.LookupTable34 = keys;
                }
                // Keys that are not in the table add no output, so ConfiguredKeys may hold entries
                // this method does not report.
                if (!LookupTables.LookupTable34.TryGetValue(_columnList, out tableInInt))
                {
                    continue;
                }
                // Each case number selects one member and one label. The helper chosen depends on
                // the member: AppendFlagFormat for flags, AppendTextFormat for text,
                // AppendIntFormat for numbers, and AppendRawFormat for the culture list.
                switch (tableInInt)
                {
                    case 0:
                        {
                            AppendFlagFormat(EnableFriendlyUrls, ResourceText(1023148545), builder, format);
                            break;
                        }
                    case 1:
                        {
                            AppendTextFormat(ReplacementCharacter, ResourceText(290255238), builder, format);
                            break;
                        }
                    case 2:
                        {
                            AppendTextFormat(InvalidCharacterMap, ResourceText(1584173776), builder, format);
                            break;
                        }
                    case 3:
                        {
                            AppendTextFormat(PunctuationReplacement, ResourceText(1294179215), builder, format);
                            break;
                        }
                    case 4:
                        {
                            AppendFlagFormat(StripTrailingSlash, ResourceText(1629588931), builder, format);
                            break;
                        }
                    case 5:
                        {
                            AppendFlagFormat(redirectDefaultPage, ResourceText(1904644626), builder, format);
                            break;
                        }
                    case 6:
                        {
                            AppendTextFormat(pageExtension, ResourceText(972354542), builder, format);
                            break;
                        }
                    case 7:
                        {
                            AppendTextFormat(ExtensionList, ResourceText(1091508695), builder, format);
                            break;
                        }
                    // Key numbers 8 and 9 share one case, so either key writes the same
                    // ignoreRegex line with the same label.
                    case 8:
                    case 9:
                        {
                            AppendTextFormat(ignoreRegex, ResourceText(258973785), builder, format);
                            break;
                        }
                    case 10:
                        {
                            AppendTextFormat(SuffixText, ResourceText(1986907696), builder, format);
                            break;
                        }
                    case 11:
                        {
                            AppendTextFormat(ValidCharacters, ResourceText(1566227529), builder, format);
                            break;
                        }
                    case 12:
                        {
                            AppendFlagFormat(RemoveDiacritics, ResourceText(364326809), builder, format);
                            break;
                        }
                    case 13:
                        {
                            AppendTextFormat(ForbiddenWords, ResourceText(1115150203), builder, format);
                            break;
                        }
                    case 14:
                        {
                            AppendFlagFormat(AddTrailingSlash, ResourceText(738954608), builder, format);
                            break;
                        }
                    case 15:
                        {
                            AppendFlagFormat(rebaseClientPath, ResourceText(442503780), builder, format);
                            break;
                        }
                    case 16:
                        {
                            AppendFlagFormat(UseTabId, ResourceText(1302396812), builder, format);
                            break;
                        }
                    case 17:
                        {
                            AppendFlagFormat(logCacheMessages, ResourceText(156121168), builder, format);
                            break;
                        }
                    case 18:
                        {
                            AppendFlagFormat(ReplaceSpaces, ResourceText(1010484558), builder, format);
                            break;
                        }
                    case 19:
                        {
                            AppendFlagFormat(RemovePageName, ResourceText(1488134650), builder, format);
                            break;
                        }
                    case 20:
                        {
                            AppendFlagFormat(EnableRedirects, ResourceText(1884164318), builder, format);
                            break;
                        }
                    case 21:
                        {
                            AppendTextFormat(PortalRoot, ResourceText(739666822), builder, format);
                            break;
                        }
                    case 22:
                        {
                            AppendTextFormat(PageExtension2, ResourceText(837649956), builder, format);
                            break;
                        }
                    case 23:
                        {
                            AppendTextFormat(TabPath, ResourceText(783216317), builder, format);
                            break;
                        }
                    case 24:
                        {
                            AppendTextFormat(NotFoundPage, ResourceText(2021926124), builder, format);
                            break;
                        }
                    case 25:
                        {
                            AppendFlagFormat(UseCanonicalHost, ResourceText(1007696706), builder, format);
                            break;
                        }
                    case 26:
                        {
                            AppendTextFormat(ExcludedFolders, ResourceText(1056752989), builder, format);
                            break;
                        }
                    case 27:
                        {
                            // TabIdLength, max404LogSize and MaxPathDepth are the only members
                            // routed through AppendIntFormat.
                            AppendIntFormat(TabIdLength, ResourceText(1791348611), builder, format);
                            break;
                        }
                    case 28:
                        {
                            AppendTextFormat(IgnoredParameters, ResourceText(594023052), builder, format);
                            break;
                        }
                    case 29:
                        {
                            AppendFlagFormat(log404s, ResourceText(266451416), builder, format);
                            break;
                        }
                    case 30:
                        {
                            AppendIntFormat(max404LogSize, ResourceText(1334395671), builder, format);
                            break;
                        }
                    case 31:
                        {
                            AppendIntFormat(MaxPathDepth, ResourceText(516503995), builder, format);
                            break;
                        }
                    case 32:
                        {
                            AppendTextFormat(HostPattern, ResourceText(1492577440), builder, format);
                            break;
                        }
                    case 33:
                        {
                            AppendTextFormat(SlugTemplate, ResourceText(960381137), builder, format);
                            break;
                        }
                    case 34:
                        {
                            AppendTextFormat(parameterHandling, ResourceText(1619146557), builder, format);
                            break;
                        }
                    case 35:
                        {
                            AppendTextFormat(DefaultPage, ResourceText(1298601449), builder, format);
                            break;
                        }
                    case 36:
                        {
                            AppendTextFormat(redirectToSubDomain, ResourceText(1637450648), builder, format);
                            break;
                        }
                    case 37:
                        {
                            AppendTextFormat(SiteRootUrl, ResourceText(1794548305), builder, format);
                            break;
                        }
                    case 38:
                        {
                            AppendTextFormat(noFriendlyUrlRegex, ResourceText(1437294594), builder, format);
                            break;
                        }
                    case 39:
                        {
                            // Builds a summary of PortalAliases and passes it to AppendRawFormat
                            // as an extra argument alongside CultureListText.
                            string build = "";
                            if (PortalAliases != null)
                            {
                                // Writes the alias count first, followed by a fixed marker. For
                                // example, two aliases start the text as "2 aliases>>>>>>>". When
                                // PortalAliases is null, the text stays empty.
                                build = build + PortalAliases.Count.ToString() + " aliases>>>>>>>";
                                foreach (var _forInt in PortalAliases)
                                {
                                    // Aliases with a null or empty CultureCode are counted above
                                    // but not listed. For example, aliases with codes "en-US" and
                                    // "" produce "2 aliases>>>>>>>en-US////////".
                                    if (_forInt.CultureCode != "" && _forInt.CultureCode != null)
                                    {
                                        build = build + _forInt.CultureCode + "////////";
                                    }
                                }
                            }
                            // This is the only case that uses AppendRawFormat and the only one
                            // that passes two values, the stored CultureListText and the alias
                            // summary just built.
                            AppendRawFormat(CultureListText, build, ResourceText(1432629038), builder, format);
                            break;
                        }
                    // Key numbers 40 and 41 share one case and both write the IgnoredPaths line
                    // with the same label.
                    case 40:
                    case 41:
                        {
                            AppendTextFormat(IgnoredPaths, ResourceText(316485825), builder, format);
                            break;
                        }
                    case 42:
                        {
                            AppendTextFormat(postProcessFriendlyUrls, ResourceText(1266617074), builder, format);
                            break;
                        }
                    case 43:
                        {
                            AppendFlagFormat(AddExtensionToUrls, ResourceText(1077835886), builder, format);
                            break;
                        }
                    case 44:
                        {
                            AppendFlagFormat(RedirectOnMismatch, ResourceText(149763546), builder, format);
                            break;
                        }
                    case 45:
                        {
                            AppendFlagFormat(AppendSlash, ResourceText(504361005), builder, format);
                            break;
                        }
                    case 46:
                        {
                            // CacheDuration is converted with its own ToString before being
                            // passed, so it goes through the text helper rather than
                            // AppendIntFormat.
                            AppendTextFormat(CacheDuration.ToString(), ResourceText(1690539913), builder, format);
                            break;
                        }
                }
            }
            // If no key matches, the result holds only the header written before the loop.
            return builder.ToString();
        }

        /// <summary>
        /// Resolves display and key text from a numeric id. Both the key table and the labels in
        /// FormatSettings depend on it.
        /// </summary>
        private static string ResourceText(int id)
        {
            // string.Intern returns the runtime's single shared instance for equal text, so
            // repeated calls for the same id give the same string reference.
            return string.Intern(Lookup.StringDecoder.rGmboZA89FE("", id));
        }
    }
}
