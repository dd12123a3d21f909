/*
 * Static helpers for content archives: culture-aware date checks, a pass-through setting save, a
 * single-integer read from a named table, tab URL building, and two routines that turn a licensing
 * client's resolution state into a yes/no result. The main data path starts in
 * ProcessArchiveLinks. It decodes an archive's HTML, fetches each iframe link, and scans the page
 * with ExtractFirstHttpUrl. The first absolute http image address found goes to the archive
 * picture saver. The two licensing routines build a LicenseClient and switch on
 * RequestGate.ResolveContentState, and ValidateArchiveUrl also fills a localized message for its
 * caller.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using ContentManagerUtilities;
using DotNetNuke.Common;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Services.Localization;
using GalvaRio.ContentManager;
using Licensing;
    internal partial class CategoryAccess
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsValidDateForCulture(string myDate, string sCultureInfo)
        {
            // The CultureInfo is built with useUserOverride false, so parsing follows the
            // culture's default formats rather than machine overrides; an unknown culture name
            // throws here, outside the try, so it reaches the caller instead of returning false.
            DateTimeFormatInfo format = new CultureInfo(sCultureInfo, false).DateTimeFormat;
            try
            {
                // Any parse failure, including a null or empty string, lands in the catch and
                // yields false; the parsed value itself is discarded.
                DateTime.Parse(myDate, format);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SaveBlogModuleSetting(int portalId, int tabId, string key, string value)
        {
            // Passes straight to the content manager data provider with no checks; portalId and
            // tabId scope the key.
            GalvaRio.ContentManager.DataProvider.Instance().UpdateBlogModuleSetting(portalId, tabId, key, value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int ReadScalarIntFromSql(string tableName)
        {
            int num = 0;
            // The query reads the LAZYLOAD column from whatever table name is passed, inserted as
            // given.
            string str = "SELECT LAZYLOAD FROM " + tableName + "";
            using (IDataReader dataReader = DotNetNuke.Data.DataProvider.Instance().ExecuteSQL(str))
            {
                // Only the first row is read; with no rows the method returns 0, and a DBNull in
                // the column makes GetInt32 throw; the reader is disposed by the using block
                // either way.
                if (dataReader.Read())
                    num = dataReader.GetInt32(dataReader.GetOrdinal("LAZYLOAD"));
            }
            return num;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ExtractFirstHttpUrl(string s)
        {
            string pattern = "(<img[^>]+src\\s*=\\s*['\"](?<url>[^'\"]+)['\"][^>]*>)";
            Regex imageRegex = new Regex(pattern, RegexOptions.IgnoreCase);
            foreach (Match match in imageRegex.Matches(s))
            {
                string pattern1 = "src\\s*=\\s*['\"](?<url>[^'\"]+)['\"]";
                Regex regex = new Regex(pattern1, RegexOptions.IgnoreCase);
                Match match1 = regex.Match(match.Value);
                if (string.IsNullOrEmpty(match1.Groups["url"].Value))
                    continue;
                Uri uri;
                if (!Uri.TryCreate(match1.Groups["url"].Value, UriKind.Absolute, out uri))
                    continue;
                if (uri.Scheme != Uri.UriSchemeHttp)
                    continue;
                return (uri.ToString());
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ProcessArchiveLinks(ArchiveInfo archive, string basePath)
        {
            // A null archive makes the method do nothing.
            if (archive != null)
            {
                // Content is HTML-decoded first so iframe tags stored as entities such as
                // &lt;iframe still match; the pattern is case-sensitive and needs a double-quoted
                // src.
                Regex regex = new Regex("<iframe[^>]+src=\"(?<Link>[^\"]+)\"");
                foreach (Match match in regex.Matches(HttpUtility.HtmlDecode(archive.ArcContent)))
                {
                    string link = match.Groups["Link"].Value;
                    // The loop acts as one guarded attempt: both the success path and the catch
                    // break, so each link starting with "http" is fetched at most once and other
                    // links are skipped.
                    while (link.StartsWith("http"))
                    {
                        try
                        {
                            WebRequest webRequest = WebRequest.Create(link);
                            HttpWebRequest httpWebRequest = (HttpWebRequest) webRequest;
                            if (httpWebRequest != null)
                            {
                                httpWebRequest.UserAgent =
                                    "Mozilla/5.0 (Windows; U; Windows NT 6.1; zh-CN; rv:1.9.2.9) Gecko/20100824 Firefox/3.6.9 (.NET CLR 3.5.30729)";
                                // The referer is the scheme, host and port of the current request,
                                // so this method needs HttpContext.Current.
                                httpWebRequest.Referer = HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority);
                                // Timeout is in milliseconds, so 60000 is one minute.
                                httpWebRequest.Timeout = 60000;
                            }
                            HttpWebResponse httpWebResponse = (HttpWebResponse) httpWebRequest.GetResponse();
                            Stream responseStream = httpWebResponse.GetResponseStream();
                            // The response's ContentEncoding header is taken as the text encoding
                            // name, falling back to utf-8 when empty; a name Encoding.GetEncoding
                            // does not know throws, and the catch then skips the link.
                            string text = httpWebResponse.ContentEncoding.Trim();
                            if (string.IsNullOrEmpty(text))
                                text = "utf-8";
                            Encoding encoding = Encoding.GetEncoding(text);
                            StreamReader reader = new StreamReader(responseStream, encoding);
                            string content = reader.ReadToEnd();
                            // Only the first http image of each fetched page is saved, once per
                            // iframe.
                            string imageUrl = ExtractFirstHttpUrl(content);
                            if (imageUrl != null)
                                ArchiveFiles.ArchiveFileSaver.SaveAsArchivePicture(imageUrl, archive, basePath);
                            httpWebResponse.Close();
                            break;
                        }
                        catch (Exception)
                        {
                            // Any failure, whether network, timeout, HTTP error status, decoding
                            // or saving, abandons this link silently and moves on to the next
                            // match.
                            break;
                        }
                    }
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string BuildTabUrl(int portalId, int tabId, string controlKey, string pageName, params string[] cultureCode)
        {
            // When the portal's settings, looked up with Null.NullInteger as the second key,
            // report read-only, a friendly URL is built by hand; otherwise NavigateURL uses the
            // control key.
            if (ModuleSettings.SettingsCache.GetOrCreate(portalId, DotNetNuke.Common.Utilities.Null.NullInteger)
                .GetIsReadOnly())
            {
                TabInfo tab = new TabController().GetTab(tabId, portalId, false);
                // Each culture code adds its own language parameter: tab 42 with "en-US" and
                // "fr-FR" gives "?TabId=42&language=en-US&language=fr-FR"; controlKey plays no
                // part in this branch.
                string text = "?TabId=" + tab.TabID;
                foreach (string text2 in cultureCode)
                    text = text + "&language=" + text2;
                // A null or empty page name becomes "default".
                if (string.IsNullOrEmpty(pageName))
                    pageName = "default";
                return Globals.FriendlyUrl(tab, text, pageName);
            }
            return Globals.NavigateURL(tabId, controlKey, cultureCode);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool LoadArchiveSettings()
        {
            // result starts true and is cleared when the activation file is missing, but it only
            // decides the outcome for states the switch does not list.
            bool result = true;
            string appPath = HttpContext.Current.Server.MapPath("~/");
            string moduleName = ".NET Project";
            string packageInstallationId =
                (string)
                    Globals.HostSettings["PackageInstallationID"];
            // The client is built from the host's PackageInstallationID setting, a fixed module
            // name, the active tab's full URL and the site root path.
            LicenseClient licenseClient = new LicenseClient(packageInstallationId, moduleName, "",
                new Uri(DotNetNuke.Entities.Portals.PortalSettings.Current.ActiveTab.FullUrl), appPath, "");
            if (!File.Exists(licenseClient.GetActivationUrl()))
                result = false;
            string message;
            string status;
            string details;
            // None and Disabled return true and every other listed state returns false, Success
            // included; the message, status and details outputs are discarded.
            switch (RequestGate.ResolveContentState(licenseClient, out message, out status, out details))
            {
                case RequestGate.ResolutionState.None:
                case RequestGate.ResolutionState.Disabled:
                    return true;
                case RequestGate.ResolutionState.Retry:
                case RequestGate.ResolutionState.Success:
                case RequestGate.ResolutionState.Pending:
                case RequestGate.ResolutionState.Failed:
                case RequestGate.ResolutionState.Error:
                case RequestGate.ResolutionState.Expired:
                case RequestGate.ResolutionState.Redirect:
                    return false;
                default:
                    return result;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool ValidateArchiveUrl(Uri url, ref string message, ContentManagerModuleBase module, string resourceFile)
        {
            bool result = true;
            string controlPath = module.Server.MapPath(module.ControlPath);
            string moduleName;
            string friendlyName;
            module.GetDesktopModuleNames(out moduleName, out friendlyName);
            // Unlike LoadArchiveSettings, this uses the HostGUID setting, the module's own names
            // and request URL, and its control folder as the path.
            string packageInstallationId = (string) Globals.HostSettings["HostGUID"];
            LicenseClient licenseClient = new LicenseClient(packageInstallationId, moduleName, friendlyName,
                module.Request.Url, controlPath, "");
            // The missing-file message is overwritten by any listed state below and survives only
            // through the default branch.
            if (!File.Exists(licenseClient.GetActivationUrl()))
            {
                message = Localization.GetString("LicenseFileMissing.Text", resourceFile);
                result = false;
            }
            string state;
            string status;
            string details;
            // Each listed state sets its own localized message from resourceFile; as in
            // LoadArchiveSettings only None and Disabled return true, and the state, status and
            // details outputs go unused.
            switch (RequestGate.ResolveContentState(licenseClient, out state, out status, out details))
            {
                case RequestGate.ResolutionState.Success:
                    message = Localization.GetString("LicenseSuccess.Text", resourceFile);
                    return false;
                case RequestGate.ResolutionState.Pending:
                    message = Localization.GetString("LicensePending.Text", resourceFile);
                    return false;
                case RequestGate.ResolutionState.Retry:
                    message = Localization.GetString("LicenseRetry.Text", resourceFile);
                    return false;
                case RequestGate.ResolutionState.Expired:
                    message = Localization.GetString("LicenseExpired.Text", resourceFile);
                    return false;
                case RequestGate.ResolutionState.None:
                    message = Localization.GetString("LicenseNone.Text", resourceFile);
                    return true;
                case RequestGate.ResolutionState.Failed:
                    message = Localization.GetString("LicenseFailed.Text", resourceFile);
                    return false;
                case RequestGate.ResolutionState.Error:
                    message = Localization.GetString("LicenseError.Text", resourceFile);
                    return false;
                case RequestGate.ResolutionState.Redirect:
                    message = Localization.GetString("LicenseRedirect.Text", resourceFile);
                    return false;
                case RequestGate.ResolutionState.Disabled:
                    message = Localization.GetString("LicenseDisabled.Text", resourceFile);
                    return true;
                default:
                    return result;
            }
        }
    }
