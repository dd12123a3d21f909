/*
 * Decides a status for a PaymentLink request by reading a configuration file found on disk and
 * checking its product code, major version, edition, owner name and host entries against the
 * request and the running assembly. CheckRequestStatus is the main entry point: it locates the
 * file with FindConfigFile, runs the checks in a fixed order and hands owner and host matching to
 * ResolveContextStatus and ResolveHostStatus. When the request is active, each step writes or
 * appends explanatory text through request.Description. GetStatusDetails, BuildResponseMessage,
 * FormatDiagnosticLine and BuildEncodedFingerprint turn a status or request into display text,
 * redirect URLs or an encoded string. IsSuccessful and MatchesStatus decide which statuses count
 * as passing; the only shared state is a lazily built lookup table and a per-exception-type cache
 * entry used to limit logging.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Exceptions;
using App.Configuration.Profiles;
using Lookup;

namespace PortalAliasResolution
{
    /// <summary>
    /// Stateless apart from descriptionIndexes and DataCache entries written by LogOnce, so every
    /// public method can be called on its own without setup.
    /// </summary>
    internal static class PortalResolver
    {
        /// <summary>
        /// Maps each known snapshot description to a message group index 0 to 11; stays null until
        /// the first call to GetDescriptionIndexes fills it.
        /// </summary>
        private static Dictionary<string, int> descriptionIndexes;

        //portal validation function
        private static AliasStatus ResolveHostStatus(Uri aliasUri, ConfigSources.IConfigSource config)
        {
            // Default (value 2) is only the early-exit result here; the successful outcome is
            // Unknown, which IsSuccessful treats as passing.
            AliasStatus status = AliasStatus.Default;
            // The host is checked first as given, and only a miss falls through to the
            // parent-domain retry below.
            string host = aliasUri.Host;
            if (!config.HasEntry(host))
            {
                // Hosts that do not contain this StringDecoder.Decode result get no second chance
                // and return Default.
                if (!host.Contains(string.Intern(StringDecoder.Decode("", 1564877593))))
                    return status;

                int dotIndex = host.IndexOf('.');
                host = host.Substring(dotIndex + 1);
                if (!config.HasEntry(host))
                    return status;
            }

            // Reached only when the host or its parent domain has an entry; the IsAtLeast(1.4)
            // result alone decides between success (Unknown) and Failed.
            if (config.IsAtLeast(1.4))
                return AliasStatus.Unknown;
            return AliasStatus.Failed;
        }

        //portal validation function
        private static AliasStatus ResolveContextStatus(PaymentLinks.PaymentLink request, ConfigSources.IConfigSource config)
        {
            // Owner matching comes first; a case-insensitive mismatch between the configured owner
            // and the seller email ends the check with Default before any host lookup.
            AliasStatus status = AliasStatus.Default;

            if (string.Compare(config.OwnerName(), request.SellerEmail(), true) != 0)
            {
                if (request.IsActive())
                    request.Description(string.Intern(StringDecoder.Decode("", 1226656338)) + request.SellerEmail() + string.Intern(StringDecoder.Decode("", 851968294)) + config.OwnerName());
                return AliasStatus.Default;
            }

            // The request's own host is tried first; a match there means the portal aliases are
            // never read.
            status = ResolveHostStatus(request.RequestUri(), config);
            if (status == AliasStatus.Unknown)
            {
                if (request.IsActive())
                    request.Description(string.Intern(StringDecoder.Decode("", 1813334356)) + request.SellerEmail() + string.Intern(StringDecoder.Decode("", 1953096082)) + config.OwnerName());
                return status;
            }

            // The portal id comes from a host setting; a missing or non-numeric value leaves
            // TryParse with 0, so portal 0's aliases are used.
            string portalIdSetting = (string)Globals.HostSettings[string.Intern(StringDecoder.Decode("", 685820481))];
            int portalId = 0;
            int.TryParse(portalIdSetting, out portalId);

            PortalAliasCollection colPortalAliases = new PortalAliasController().GetPortalAliasByPortalID(portalId);
            // With no aliases the result is whatever the request-host check returned, Default or
            // Failed.
            if (colPortalAliases == null || colPortalAliases.Count <= 0)
                return status;

            // Returns on the first alias that resolves to Unknown; otherwise every alias is tried,
            // each one overwrites the description, and the final status is the last alias's
            // result.
            foreach (string strAlias in colPortalAliases.Keys)
            {
                // If the prefix plus HTTPAlias does not form a valid URI, the Uri constructor
                // throws, and the exception reaches the general catch in CheckRequestStatus, which
                // reports Expired.
                Uri aliasUri = new Uri(string.Intern(StringDecoder.Decode("", 852314261)) + colPortalAliases[strAlias].HTTPAlias);
                status = ResolveHostStatus(aliasUri, config);
                if (status == AliasStatus.Unknown)
                {
                    if (request.IsActive())
                        request.Description(string.Intern(StringDecoder.Decode("", 1766019825)) + request.SellerEmail() + string.Intern(StringDecoder.Decode("", 327965603)) + config.OwnerName() + string.Intern(StringDecoder.Decode("", 583909836)) + aliasUri.ToString());
                    return status;
                }

                if (request.IsActive())
                    request.Description(string.Intern(StringDecoder.Decode("", 1225677038)) + request.SellerEmail() + string.Intern(StringDecoder.Decode("", 629309501)) + config.OwnerName() + string.Intern(StringDecoder.Decode("", 1782217290)) + aliasUri.ToString());
            }

            return status;
        }

        //portal validation function
        private static string FindConfigFile(string fnLocal, string fnRoot)
        {
            // The first path wins over the second when both exist; null tells callers that neither
            // file is present.
            if (File.Exists(fnLocal))
                return fnLocal;

            if (File.Exists(fnRoot))
                return fnRoot;

            return null;
        }

        //portal validation function
        public static ProfileSnapshot LoadPortalRequest(PaymentLinks.PaymentLink request)
        {
            // Stays null when no file is found, and callers must check for that before passing the
            // result to BuildResponseMessage.
            ProfileSnapshot snapshot = null;
            // CheckoutUrl and CartUrl are used here as file-system paths and are tested in that
            // order.
            string fnRes = FindConfigFile(request.CheckoutUrl(), request.CartUrl());
            if (fnRes != null)
            {
                ConfigSources.IConfigSource config = new ConfigSources.IConfigSource(fnRes);
                snapshot = new ProfileSnapshot(config);
            }
            return snapshot;
        }

        //portal validation function
        internal static void BuildResponseMessage(AliasStatus status, ProfileSnapshot snapshot, out string headline, out string message)
        {
            // This starting headline remains only for values outside the enum, because the switch
            // covers all ten named members.
            headline = string.Intern(StringDecoder.Decode("", 338316732));

            switch (status)
            {
                case AliasStatus.Disabled:
                    headline = string.Intern(StringDecoder.Decode("", 1419988605));
                    break;
                case AliasStatus.Denied:
                    headline = string.Intern(StringDecoder.Decode("", 1752095268));
                    break;
                case AliasStatus.Blocked:
                    headline = string.Intern(StringDecoder.Decode("", 1237344531));
                    break;
                case AliasStatus.Expired:
                    headline = string.Intern(StringDecoder.Decode("", 474219247));
                    break;
                case AliasStatus.Invalid:
                    headline = string.Intern(StringDecoder.Decode("", 1953416758));
                    break;
                case AliasStatus.Failed:
                    headline = string.Intern(StringDecoder.Decode("", 1113213709));
                    break;
                case AliasStatus.Missing:
                    headline = string.Intern(StringDecoder.Decode("", 1891135797));
                    break;
                case AliasStatus.Pending:
                    headline = string.Intern(StringDecoder.Decode("", 509819501));
                    break;
                case AliasStatus.Default:
                    headline = string.Intern(StringDecoder.Decode("", 947117777));
                    break;
                case AliasStatus.Unknown:
                    headline = string.Intern(StringDecoder.Decode("", 1124511964));
                    break;
            }

            // snapshot must not be null; a null snapshot, for example from LoadPortalRequest when
            // no file exists, throws here.
            string tagCount = snapshot.TagCount.ToString();
            int size = snapshot.Size;
            string sizeText = size.ToString();
            string description = snapshot.Description;

            int index;
            // Known descriptions are replaced by a grouped message, such as indexes 4, 5 and 6
            // sharing one text, and any other description, including null, passes through
            // unchanged.
            if (description != null && GetDescriptionIndexes().TryGetValue(description, out index))
            {
                switch (index)
                {
                    case 0:
                        message = string.Intern(StringDecoder.Decode("", 430610240));
                        break;
                    case 1:
                        message = string.Intern(StringDecoder.Decode("", 174879389));
                        break;
                    case 2:
                    case 3:
                        message = string.Intern(StringDecoder.Decode("", 1365961014));
                        break;
                    case 4:
                    case 5:
                    case 6:
                        message = string.Intern(StringDecoder.Decode("", 1259909249));
                        break;
                    case 7:
                        message = string.Intern(StringDecoder.Decode("", 1357623953));
                        break;
                    case 8:
                    case 9:
                        message = string.Intern(StringDecoder.Decode("", 1229270762));
                        break;
                    case 10:
                    case 11:
                        message = string.Intern(StringDecoder.Decode("", 964451924));
                        break;
                    default:
                        message = description;
                        break;
                }
            }
            else
            {
                message = description;
            }

            // A null message concatenates as empty, so the result always ends with the tag count
            // and size pieces.
            message = message + string.Intern(StringDecoder.Decode("", 570857540)) + tagCount + string.Intern(StringDecoder.Decode("", 1652636779)) + sizeText;
        }

        private static Dictionary<string, int> GetDescriptionIndexes()
        {
            // Built into a local dictionary and assigned only once it is complete, so a caller
            // never sees a half-filled table; concurrent first calls may each build one, and the
            // last assignment is kept.
            if (descriptionIndexes == null)
            {
                // Capacity 12 matches the twelve entries added; Add throws ArgumentException if
                // two of the StringDecoder.Decode results are equal.
                Dictionary<string, int> indexes = new Dictionary<string, int>(12);
                indexes.Add(string.Intern(StringDecoder.Decode("", 2076871722)), 0);
                indexes.Add(string.Intern(StringDecoder.Decode("", 1290323778)), 1);
                indexes.Add(string.Intern(StringDecoder.Decode("", 405815784)), 2);
                indexes.Add(string.Intern(StringDecoder.Decode("", 695489876)), 3);
                indexes.Add(string.Intern(StringDecoder.Decode("", 1066758966)), 4);
                indexes.Add(string.Intern(StringDecoder.Decode("", 2071077476)), 5);
                indexes.Add(string.Intern(StringDecoder.Decode("", 1840041277)), 6);
                indexes.Add(string.Intern(StringDecoder.Decode("", 1593560361)), 7);
                indexes.Add(string.Intern(StringDecoder.Decode("", 1839994880)), 8);
                indexes.Add(string.Intern(StringDecoder.Decode("", 500463068)), 9);
                indexes.Add(string.Intern(StringDecoder.Decode("", 15231429)), 10);
                indexes.Add(string.Intern(StringDecoder.Decode("", 1569412948)), 11);
                descriptionIndexes = indexes;
            }
            return descriptionIndexes;
        }

        //portal validation function
        public static string FormatDiagnosticLine(PaymentLinks.PaymentLink request, int iColor, string strContent)
        {
            // Values 0, 1 and 2 each select their own wrapper strings, and every other value,
            // including negatives, uses the default wrapper; all four lay out Amount, strContent
            // and ReturnUrl in the same order.
            switch (iColor)
            {
                case 0:
                    return string.Intern(StringDecoder.Decode("", 922580219)) + request.Amount() + strContent + string.Intern(StringDecoder.Decode("", 1134267353)) + request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 1051776949));
                case 1:
                    return string.Intern(StringDecoder.Decode("", 1197048054)) + request.Amount() + strContent + string.Intern(StringDecoder.Decode("", 522538878)) + request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 1524570327));
                case 2:
                    return string.Intern(StringDecoder.Decode("", 1534150249)) + request.Amount() + strContent + string.Intern(StringDecoder.Decode("", 1643020688)) + request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 1875035788));
                default:
                    return string.Intern(StringDecoder.Decode("", 1204142664)) + request.Amount() + strContent + string.Intern(StringDecoder.Decode("", 329564723)) + request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 1326190928));
            }
        }

        //portal validation function
        internal static string BuildEncodedFingerprint(string strMessage, string fromDisplayName, Uri hostUri, PaymentLinks.PaymentLink req)
        {
            // Includes the full four-part version of the executing assembly, not just the major
            // number.
            var strAssemblyName = Assembly.GetExecutingAssembly().GetName(false).Version.ToString();
            // Performs a DNS lookup on the host and takes the first address; an unresolvable host
            // throws, and an empty result throws on the index.
            var strHostIpFromHostUri = Dns.GetHostAddresses(hostUri.Host)[0].ToString();
            // Enum ToString gives the member name, so this piece is always the text "Disabled"
            // whatever the actual status is.
            var UriTypeName = AliasStatus.Disabled.ToString();
            string strEncodedMsg = strMessage + string.Intern(StringDecoder.Decode("", 1710034182)) + strAssemblyName + string.Intern(StringDecoder.Decode("", 1858623461)) + UriTypeName + string.Intern(StringDecoder.Decode("", 523010578)) + hostUri.Host + string.Intern(StringDecoder.Decode("", 1547280298)) + strHostIpFromHostUri + string.Intern(StringDecoder.Decode("", 530187162)) + req.ItemName();

            // The text is UTF-8 encoded and then Base64 encoded, and the Base64 is URL-encoded
            // afterwards because the characters '+', '/' and '=' are not valid as plain
            // query-string text.
            string strEncodedMsgBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(strEncodedMsg));

            return fromDisplayName + string.Intern(StringDecoder.Decode("", 2073462195)) + HttpUtility.UrlEncode(strEncodedMsgBase64);
        }

        //user validation function
        public static AliasStatus CheckRequestStatus(PaymentLinks.PaymentLink request)
        {
            // The checks below run in order and the first failing one returns, so for example a
            // missing file is reported as Missing even if other values would also fail.
            AliasStatus status = AliasStatus.Default;

            try
            {
                string strLocalFileName = FindConfigFile(request.CheckoutUrl(), request.CartUrl());
                if (strLocalFileName == null)
                {
                    // strLocalFileName is null on this branch, so the appended value adds nothing
                    // to the description.
                    status = AliasStatus.Missing;
                    if (request.IsActive())
                        request.Description(string.Intern(StringDecoder.Decode("", 881888889)) + strLocalFileName);
                    return status;
                }

                ConfigSources.IConfigSource config = new ConfigSources.IConfigSource(strLocalFileName);

                // A mismatch between the file's product code and the request's item code stops the
                // check before any version or owner test.
                if (config.ProductCode() != request.ItemCode())
                {
                    status = AliasStatus.Invalid;
                    if (request.IsActive())
                        request.Description(string.Intern(StringDecoder.Decode("", 891398603)) + config.ProductCode() + string.Intern(StringDecoder.Decode("", 351851193)) + request.ItemCode());
                    return status;
                }

                int iMajorVersion = Assembly.GetExecutingAssembly().GetName(false).Version.Major;
                string strLocalVersion = Assembly.GetExecutingAssembly().GetName(false).Version.ToString();
                string strLicensedVersion = config.VersionMajor() + string.Intern(StringDecoder.Decode("", 305844631)) + config.VersionMinor();
                // Notes and ItemName are written before the version test, so they are set even
                // when the result is Denied.
                request.Notes(strLocalVersion);
                request.ItemName(config.Edition());

                // Only the major numbers are compared: assembly major 5 against a configured "4"
                // gives Denied, and 4 against "4" passes; a non-numeric VersionMajor makes
                // int.Parse throw, which the general catch reports as Expired.
                if (iMajorVersion > int.Parse(config.VersionMajor()))
                {
                    if (request.IsActive())
                        request.Description(string.Intern(StringDecoder.Decode("", 670589052)) + strLocalVersion + string.Intern(StringDecoder.Decode("", 916387431)) + strLicensedVersion + string.Intern(StringDecoder.Decode("", 23008483)));
                    return AliasStatus.Denied;
                }

                // An edition equal to this StringDecoder.Decode result returns Pending before the
                // owner and host checks run.
                if (config.Edition() == string.Intern(StringDecoder.Decode("", 866934812)))
                {
                    if (request.IsActive())
                        request.Description(string.Intern(StringDecoder.Decode("", 68990034)));
                    return AliasStatus.Pending;
                }

                // Returns Disabled, one of the two statuses IsSuccessful accepts, without writing
                // any description.
                if (config.HasEntry(string.Intern(StringDecoder.Decode("", 197020589))) && !config.IsLocked())
                    return AliasStatus.Disabled;

                // With no owner name set, only host matching applies; otherwise
                // ResolveContextStatus adds the owner comparison and the portal-alias fallback.
                if (config.OwnerName() == null || config.OwnerName().Length <= 0)
                {
                    status = ResolveHostStatus(request.RequestUri(), config);
                    if (request.IsActive())
                    {
                        string strRequestUri = request.RequestUri().ToString();
                        string strFormat;
                        switch (status)
                        {
                            case AliasStatus.Disabled:
                                strFormat = string.Intern(StringDecoder.Decode("", 1874591040));
                                break;
                            case AliasStatus.Blocked:
                                {
                                    DateTime expiryDate;
                                    // Uses the parsed expiry date in the text only when TryParse
                                    // succeeds; otherwise a fixed text without the date is used.
                                    if (DateTime.TryParse(config.ExpiryDate(), out expiryDate))
                                        strFormat = string.Intern(StringDecoder.Decode("", 1551690842)) + expiryDate.ToShortDateString() + string.Intern(StringDecoder.Decode("", 252747305));
                                    else
                                        strFormat = string.Intern(StringDecoder.Decode("", 1624659141));
                                    break;
                                }
                            case AliasStatus.Denied:
                                strFormat = string.Intern(StringDecoder.Decode("", 686958090)) + config.VersionMajor() + string.Intern(StringDecoder.Decode("", 1812543535));
                                break;
                            case AliasStatus.Missing:
                                strFormat = string.Intern(StringDecoder.Decode("", 1129753945));
                                break;
                            case AliasStatus.Invalid:
                                strFormat = string.Intern(StringDecoder.Decode("", 165811814)) + config.ProductCode() + string.Intern(StringDecoder.Decode("", 1227108503));
                                break;
                            case AliasStatus.Failed:
                                strFormat = string.Intern(StringDecoder.Decode("", 365925153));
                                break;
                            case AliasStatus.Unknown:
                                strFormat = "";
                                break;
                            case AliasStatus.Pending:
                                strFormat = string.Intern(StringDecoder.Decode("", 1339206825));
                                break;
                            default:
                                strFormat = string.Intern(StringDecoder.Decode("", 785690002));
                                break;
                        }
                        // Appends rather than replaces; strFormat is passed to string.Format with
                        // the request URI as {0}, so a format string with unmatched braces would
                        // throw and be caught below as Expired.
                        request.Description(request.Description() + string.Format(strFormat, strRequestUri));
                    }
                }
                else
                {
                    status = ResolveContextStatus(request, config);
                }

                // A host or owner pass is downgraded to Blocked when the configuration is locked,
                // and this applies to both branches above.
                if (status == AliasStatus.Unknown && config.IsLocked())
                {
                    status = AliasStatus.Blocked;
                    if (request.IsActive())
                        request.Description(request.Description() + string.Intern(StringDecoder.Decode("", 232648174)));
                }
            }
            catch (Licensing2.InvalidLicenseKeyException ex)
            {
                // Key exceptions map to Failed, while every other exception, including parse and
                // DNS errors from the steps above, maps to Expired.
                status = AliasStatus.Failed;
                if (request.IsActive())
                    request.Description(string.Intern(StringDecoder.Decode("", 1450898661)) + ex.Message);
                LogOnce(ex);
            }
            catch (Exception e)
            {
                status = AliasStatus.Expired;
                if (request.IsActive())
                    request.Description(string.Intern(StringDecoder.Decode("", 1640176198)) + e.Message);
                LogOnce(e);
            }

            return status;
        }

        //portal validation function
        public static AliasStatus GetStatusDetails(PaymentLinks.PaymentLink request, out string strStatusText, out string strRedirectURL, out string strLinkText)
        {
            // The item text is built before the check, and most failing statuses reuse it as their
            // status text.
            string strItemText = string.Intern(StringDecoder.Decode("", 435145595)) + request.ItemCode();
            // Runs the full check, so its description and Notes side effects on the request also
            // happen here.
            AliasStatus status = CheckRequestStatus(request);
            strLinkText = string.Intern(StringDecoder.Decode("", 772660771));
            switch (status)
            {
                case AliasStatus.Disabled:
                    // Disabled and Unknown, the two statuses IsSuccessful accepts, get an empty
                    // redirect and empty status text.
                    strRedirectURL = "";
                    strStatusText = "";
                    break;
                case AliasStatus.Blocked:
                    strRedirectURL = request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 497408386));
                    strStatusText = strItemText;
                    break;
                case AliasStatus.Expired:
                    strRedirectURL = request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 1229084690));
                    strStatusText = strItemText;
                    break;
                case AliasStatus.Denied:
                    strRedirectURL = request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 1837547880));
                    // Denied is the only failing status that uses its own status text instead of
                    // strItemText.
                    strStatusText = string.Intern(StringDecoder.Decode("", 2091515732));
                    break;
                case AliasStatus.Invalid:
                    strRedirectURL = request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 243382576));
                    strStatusText = strItemText;
                    break;
                case AliasStatus.Missing:
                    strRedirectURL = request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 1402073895));
                    strStatusText = strItemText;
                    break;
                case AliasStatus.Failed:
                    strRedirectURL = request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 1965157249));
                    strStatusText = strItemText;
                    break;
                case AliasStatus.Default:
                    strRedirectURL = request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 1775414259));
                    strStatusText = strItemText;
                    break;
                case AliasStatus.Pending:
                    strRedirectURL = request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 55719174));
                    strStatusText = strItemText;
                    break;
                case AliasStatus.Unknown:
                    strRedirectURL = "";
                    strStatusText = "";
                    break;
                default:
                    // Reached only for values outside the named members.
                    strRedirectURL = request.ReturnUrl() + string.Intern(StringDecoder.Decode("", 1643555755));
                    strStatusText = strItemText;
                    break;
            }
            return status;
        }

        public static bool IsSuccessful(AliasStatus status)
        {
            // True exactly when the status is Unknown or Disabled.
            return MatchesStatus(status, AliasStatus.Unknown);
        }

        public static bool MatchesStatus(AliasStatus actual, AliasStatus expected)
        {
            // The result depends on expected, not on equality, so MatchesStatus(Failed, Failed) is
            // false; any expected value other than Unknown, Disabled or Pending always gives
            // false.
            switch (expected)
            {
                case AliasStatus.Unknown:
                case AliasStatus.Disabled:
                    return actual == AliasStatus.Unknown || actual == AliasStatus.Disabled;
                case AliasStatus.Pending:
                    // Pending is the looser test: it also accepts Pending itself, alongside the
                    // two full successes.
                    return actual == AliasStatus.Unknown || actual == AliasStatus.Pending || actual == AliasStatus.Disabled;
                default:
                    return false;
            }
        }

        private static void LogOnce(Exception e)
        {
            // The key combines a fixed prefix with the exception's type name, so the limit applies
            // per exception type, not per message.
            string key = string.Intern(StringDecoder.Decode("", 655601876)) + e.GetType().ToString();
            // An exception is logged only when no entry for its type is cached, which limits
            // logging to about once an hour per type unless the cache drops the entry earlier; two
            // callers at the same moment can both log.
            if (DataCache.GetCache(key) == null)
            {
                Exceptions.LogException(e);
                DataCache.SetCache(key, e, DateTime.Now.AddHours(1d));
            }
        }

        public enum AliasStatus
        {
            /// <summary>
            /// Unknown is 0 and so is default(AliasStatus), yet it is the value that IsSuccessful
            /// treats as success.
            /// </summary>
            Unknown = 0,
            Pending = 1,
            Default = 2,
            Failed = 3,
            Missing = 4,
            Invalid = 5,
            Denied = 6,
            Blocked = 7,
            Expired = 8,
            Disabled = 9
        }
    }
}
