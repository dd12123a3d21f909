/*
 * Decides whether a content-manager module may run for the current request, using a license file
 * and the request's host. ProcessRequest does the core work: it finds the license file, keeps the
 * parsed entry in the "LicenseInfo" cache for twenty minutes, and checks identifier, version,
 * markers and domains in a fixed order. It hands host matching to CheckDomain or
 * CheckPortalDomains. ResolveContentState, ValidateModuleSettings and ValidateSettingsBase turn
 * the resulting ResolutionState into service names, text and localized messages. CheckDomain may
 * also start a remote check, whose reply reaches OnLicenseDataReceived, which updates and saves
 * the entry; the static fields carry the entry, URI and server position between these calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using App.Sessions;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using GalvaRio.ContentManager;
using GalvaRio.ContentManager.Components.Common;
using Licensing;

namespace ContentManagerUtilities
{
    static class RequestGate
    {
        /// <summary>
        /// Outcome codes whose names do not match their effect: IsSuccess treats only None and
        /// Disabled as passing, and ProcessRequest returns Success when the assembly's major
        /// version is higher than the licensed one. Unknown, Offline and Cached have no case in the
        /// Validate methods, so the flag from their file check stands for those values.
        /// </summary>
        internal enum ResolutionState
        {
            None,
            Unknown,
            Pending,
            Failed,
            Expired,
            Retry,
            Success,
            Redirect,
            Error,
            Disabled,
            Offline,
            Cached
        }

        internal enum LicenseTier
        {
            Free,
            Professional,
            Enterprise
        }

        /// <summary>
        /// Position in the entry's server-name list for NextServerUrl. CheckDomain resets it to 0,
        /// so each domain check starts the server rotation again from the first name.
        /// </summary>
        static int hostIndex = 0;
        /// <summary>
        /// Entry from the most recent CheckDomain call that got past the empty-contact test.
        /// BeginLicenseCheck, RetryLicenseCheck and OnLicenseDataReceived all read it.
        /// GetCachedContent prefers it over the cache whenever it is set.
        /// </summary>
        static HostCaching.HostCacheEntry currentEntry;
        /// <summary>
        /// URI from the most recent CheckDomain call. The reply handler uses its host for the
        /// domain updates and for retries, so after CheckPortalDomains loops it holds the last
        /// alias that was checked.
        /// </summary>
        static Uri currentUri;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ResolutionState CheckDomain(Uri uri, HostCaching.HostCacheEntry entry)
        {
            // An entry with an empty contact email passes at once, before the static fields are
            // set. In that case no remote check starts and currentEntry keeps whatever an earlier
            // call left.
            if (entry.GetContactEmail() == "")
            {
                return ResolutionState.None;
            }

            // These three fields must be set before BeginLicenseCheck runs, because it and the
            // reply handler read currentEntry and currentUri rather than parameters.
            hostIndex = 0;
            currentEntry = entry;
            currentUri = uri;

            // Used only for its anonymous flag: anonymous sessions never start the remote check
            // and never get the Cached result.
            SessionSnapshot session = new SessionSnapshot(entry);
            ResolutionState state;
            string host = uri.Host;
            string parentHost = "";
            if (entry.ContainsDomain(host))
            {
                state = ResolutionState.None;
            }
            else if (host.Contains("."))
            {
                int index = host.IndexOf('.');
                // The test is true when the host has at least three dots. For example,
                // "a.b.example.com" has its second dot at 3 and its last at 11. In that case index
                // moves to the second dot, so two labels are stripped instead of one.
                if (host.IndexOf('.', index + 1) != host.LastIndexOf('.'))
                {
                    parentHost = host.Substring(index + 1);
                    index = host.IndexOf('.', index + 1);
                }

                host = host.Substring(index + 1);
                // For a two-dot host the original host is passed as the first MatchesDomain
                // argument. For longer hosts the one-label-stripped parent is passed.
                if (entry.ContainsDomain(host) || entry.MatchesDomain((parentHost.Length == 0) ? uri.Host : parentHost, host))
                {
                    state = ResolutionState.None;
                }
                else
                {
                    state = ResolutionState.Pending;
                }
            }
            else
            {
                // A dotless host not listed exactly, such as "intranet", is always Pending.
                state = ResolutionState.Pending;
            }

            // For the single contact value compared here, the domain result is returned as it is,
            // skipping the remote check and the age rule below.
            if (entry.GetContactEmail() == "[unchecked_contact]")
            {
                return state;
            }

            // The remote check is only attempted for a passing host whose last successful check
            // was not today, and only for a non-anonymous session.
            if (state == ResolutionState.None && entry.GetLastCheckDate() != DateTime.Now.Date && !session.GetIsAnonymous())
            {
                // The reply handler stores the last request date as a midnight value. When that
                // value is today, BeginLicenseCheck's own guard stops the call, so the two-hour
                // clause does not by itself lead to a request.
                if (entry.GetLastRequestDate() != DateTime.Now.Date || (DateTime.Now - entry.GetLastRequestDate()).TotalHours > 2.0)
                {
                    BeginLicenseCheck(uri);
                }
            }

            // This overrides even a passing result. For example, with the last check on the 1st,
            // the 7th gives 6 days, which is more than 5, so the result is Cached; the 6th gives
            // exactly 5 and leaves the state alone.
            if ((DateTime.Now.Date - entry.GetLastCheckDate()).TotalDays > 5.0 && !session.GetIsAnonymous())
            {
                state = ResolutionState.Cached;
            }

            return state;
        }
        
        /// <summary>
        /// Returns the next handler URL built from a non-empty server name, skipping empty names.
        /// Once the list is used up, it returns the fixed host name once, with no scheme or path,
        /// and returns "" from then on. With names ["", "s1"], successive calls give s1's URL
        /// (index 2), then the fixed name (index 3), then "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string NextServerUrl(HostCaching.HostCacheEntry entry)
        {
            string text = "";

            while (true)
            {
                // Empty names are skipped without producing a URL, so hostIndex can advance
                // several places in one call.
                if (hostIndex < entry.GetServerNames().Count && entry.GetServerNames()[hostIndex].Length <= 0)
                {
                    hostIndex++;
                    continue;
                }

                // The fixed fallback is reachable only when hostIndex equals the count exactly.
                // Moving hostIndex past the count makes every later call return "" until
                // CheckDomain resets it.
                if (hostIndex == entry.GetServerNames().Count && text.Length == 0)
                {
                    text = "www.vendor-site.example";
                    hostIndex++;
                    break;
                }

                if (hostIndex < entry.GetServerNames().Count)
                {
                    text = "http://" + entry.GetServerNames()[hostIndex] + ".vendor-net.example/WebSite/GetLicense.ashx";
                    hostIndex++;
                }

                break;
            }

            return text;
        }
        
        /// <summary>
        /// Starts one background request to the entry's base URL, with an encrypted, URL-encoded
        /// query that carries the request host and today's date. OnLicenseDataReceived receives the
        /// reply. The request object also gets the entry and URI.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void BeginLicenseCheck(Uri uri)
        {
            // Skips localhost, the fixed host, hosts in the entry's own server list, and any host
            // already requested today, so at most one request per entry is started per calendar
            // day. The '/' in the date format is the culture's date separator.
            if ((uri.Host != "localhost") && (uri.Host != "www.vendor-net.example") && !currentEntry.GetServerNames().Contains(uri.Host) && (currentEntry.GetLastRequestDate() != DateTime.Now.Date))
            {
                // Any exception while building or starting the request is caught and dropped, so
                // the state CheckDomain returns does not depend on the remote side.
                try
                {
                    string text = currentEntry.Encrypt(((currentEntry.GetBaseUrl() + "/GetLicenseHandler.aspx/BeginGetLicenseRequestChecking/?server=") + uri.Host) + "&issue=" + DateTime.Now.Date.ToString("yyyy/MM/dd"));
                    text = currentEntry.EncodeForUrl(text);
                    AsynchronousWebRequestThread asynchronousWebRequestThread = new AsynchronousWebRequestThread();
                    asynchronousWebRequestThread.OnReadDataCompleted += (new ReadDataComplectedEventHandler(OnLicenseDataReceived));
                    asynchronousWebRequestThread.RequestData = ("Request: " + text);
                    asynchronousWebRequestThread.CacheEntry = currentEntry;
                    asynchronousWebRequestThread.RequestUri = uri;
                    asynchronousWebRequestThread.Run();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Sends the same encrypted query through the next server from NextServerUrl, using the
        /// "?url=" form. It calls itself again when the reply is "false" or when an exception
        /// occurs. Each call advances hostIndex, so the chain ends once NextServerUrl returns "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void RetryLicenseCheck(Uri uri)
        {
            if (uri.Host != "localhost" && uri.Host != "www.vendor-net.example" &&
                !currentEntry.GetServerNames().Contains(uri.Host) &&
                currentEntry.GetLastRequestDate() != DateTime.Now.Date)
            {
                string serverUrl = NextServerUrl(currentEntry);
                // An empty result means the server list and the fallback are used up. This is the
                // only way the recursion stops.
                if (serverUrl == "")
                {
                    return;
                }

                try
                {
                    string text = currentEntry.Encrypt(currentEntry.GetBaseUrl() + "/GetLicenseHandler.aspx/BeginGetLicenseRequestChecking/?server=" + uri.Host + "&issue=" + DateTime.Now.Date.ToString("yyyy/MM/dd"));
                    text = currentEntry.EncodeForUrl(text);
                    // The encrypted query is wrapped in a fixed check URL and passed unescaped as
                    // the url parameter of the chosen server.
                    string checkUrl = "http://www.vendor-site.example/GetLicenseHandler.aspx/BeginGetLicenseRequestChecking?Key=" + text;
                    string response = "";
                    AsynchronousWebRequest asynchronousWebRequest = new AsynchronousWebRequest();
                    asynchronousWebRequest.OnReadDataCompleted += new ReadDataComplectedEventHandler(OnLicenseDataReceived);
                    asynchronousWebRequest.BeginRequest(serverUrl + "?url=" + checkUrl, "GET", "", out response);
                    // Only the exact text "false" triggers the next server. Any other immediate
                    // reply, and any later data, goes to OnLicenseDataReceived.
                    if (response.Length > 0 && response == "false")
                    {
                        RetryLicenseCheck(uri);
                    }
                }
                catch (Exception)
                {
                    // A failure on one server moves on to the next. Because NextServerUrl has
                    // already advanced hostIndex, the same server is not tried twice.
                    RetryLicenseCheck(uri);
                }
            }
        }

        /// <summary>
        /// Handles a remote reply. It decodes the bytes as UTF-8, decrypts them with the entry, and
        /// reads '&amp;'-separated key=value pairs, keyed on the first three characters. It then
        /// updates the entry according to the status, saves the entry, and clears the portal alias
        /// cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void OnLicenseDataReceived(byte[] data)
        {
            int status = 0;
            string message = "";
            string url = "";
            string time = "";
            string period = "";
            string s = Encoding.UTF8.GetString(data);
            // This call runs for every reply, including ones that decrypt, so each reply advances
            // hostIndex by one. A retry after a failed decryption then advances it once more.
            string nextServer = NextServerUrl(currentEntry);

            string decoded;
            if (!currentEntry.TryDecrypt(s, out decoded))
            {
                // Whether another server exists is judged from the URL taken above, but
                // RetryLicenseCheck fetches a further one. With one server left, the check passes
                // and the retry then stops on "".
                if (nextServer != null && nextServer != "")
                {
                    RetryLicenseCheck(currentUri);
                }

                return;
            }

            string[] parts = decoded.Split(new[] { '&' });
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i];
                if (part.IndexOf("meg") == 0)
                {
                    // The value is everything after the first '=', so "url=a=b" yields "a=b". A
                    // part with no '=' yields the whole part, because IndexOf gives -1 and -1 + 1
                    // is 0.
                    message = part.Substring(part.IndexOf('=') + 1);
                }
                else if (part.IndexOf("url") == 0)
                {
                    url = part.Substring(part.IndexOf('=') + 1);
                }
                else if (part.IndexOf("sta") == 0)
                {
                    // For example, "sta=2" gives 2. A non-numeric value makes Convert.ToInt32
                    // throw FormatException out of this handler, and the entry is then not saved.
                    status = Convert.ToInt32(part.Substring(part.IndexOf('=') + 1));
                }
                else if (part.IndexOf("tim") == 0)
                {
                    time = part.Substring(part.IndexOf('=') + 1);
                }
                else if (part.IndexOf("per") == 0)
                {
                    period = part.Substring(part.IndexOf('=') + 1);
                }
            }

            // Set for every reply that decrypts, before the status is looked at. This means
            // BeginLicenseCheck will not start another request for the rest of the day.
            currentEntry.SetLastRequestDate(DateTime.Now.Date);
            // An empty or missing per value keeps the stored period.
            if (period != "")
            {
                currentEntry.SetPeriod(period);
            }

            switch (status)
            {
                // Status 0 also records today as the last check date, which resets CheckDomain's
                // five-day Cached rule.
                case 0:
                    currentEntry.SetLastRequestDate(DateTime.Now.Date);
                    currentEntry.SetLastCheckDate(DateTime.Now.Date);
                    break;
                case 1:
                    // Statuses 1 and 2 change the entry only when the current host is already
                    // listed in it.
                    if (currentEntry.ContainsDomain(currentUri.Host))
                    {
                        currentEntry.SetMessage(message);
                        currentEntry.SetUrl(url);
                        currentEntry.AddDomain(currentUri.Host);
                    }

                    break;
                case 2:
                    if (currentEntry.ContainsDomain(currentUri.Host))
                    {
                        currentEntry.SetMessage(message);
                        currentEntry.SetUrl(url);
                        currentEntry.SetIssueTime(time);
                    }

                    break;
                // Status 3 sets the message and URL for any host. Any other status changes only
                // the dates and period set above.
                case 3:
                    currentEntry.SetMessage(message);
                    currentEntry.SetUrl(url);
                    break;
            }

            // The entry is written back to the file it was loaded from. Removing DotNetNuke's
            // "PortalAliases" cache entry makes the portal aliases reload on later requests.
            currentEntry.Save(currentEntry.GetFilePath());
            DataCache.RemoveCache("PortalAliases");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ResolutionState CheckPortalDomains(LicenseClient client, HostCaching.HostCacheEntry entry)
        {
            ResolutionState state = ResolutionState.Pending;
            if (string.Compare(entry.GetProductCode(), client.GetProductCode(), true) != 0)
            {
                if (client.GetIsActive())
                {
                    // When the client is active, its user name is replaced by a diagnostic line
                    // that holds both product codes. The other branches below do the same, with
                    // the alias added inside the loop.
                    client.SetUserName("Chinese Domain : " + client.GetProductCode() + "      Current Domain: " + entry.GetProductCode());
                }

                return ResolutionState.Pending;
            }

            state = CheckDomain(client.GetServiceUri(), entry);
            if (state == ResolutionState.None)
            {
                if (client.GetIsActive())
                {
                    client.SetUserName("Chinese Domain : " + client.GetProductCode() + "      Current Domain: " + entry.GetProductCode());
                }

                return state;
            }

            int portalId;
            string setting = (string)DotNetNuke.Common.Globals.HostSettings["DefaultPortalAlias"];
            // A missing or non-numeric DefaultPortalAlias setting leaves portalId at 0.
            int.TryParse(setting, out portalId);
            PortalAliasCollection portalAliases = new PortalAliasController().GetPortalAliasByPortalID(portalId);
            // With no aliases, the failing state from the service URI check is returned.
            if (portalAliases == null || portalAliases.Count <= 0)
            {
                return state;
            }

            foreach (string key in portalAliases.Keys)
            {
                // An alias that does not form a valid URI throws here. ProcessRequest's general
                // catch then turns that into Error.
                Uri requestUri = new Uri("http://" + portalAliases[key].HTTPAlias);
                // Each call resets hostIndex, currentEntry and currentUri, and may start its own
                // remote check for that alias's host.
                state = CheckDomain(requestUri, entry);
                if (client.GetIsActive())
                {
                    client.SetUserName("Chinese Domain : " + client.GetProductCode() + "      Current Domain: " + entry.GetProductCode() + "      Current Request RequestUri:" + requestUri.ToString());
                }

                if (state == ResolutionState.None)
                {
                    return state;
                }
            }

            return state;
        }
        
        /// <summary>
        /// Builds a LicenseClient from the HostGUID host setting, the module's desktop module and
        /// folder names, the request URL and the mapped control path. It resolves the state and
        /// returns whether the module may run, with a localized message set through message. A
        /// missing activation file sets a message and false first, but any state with a case in the
        /// switch then replaces both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ValidateModuleSettings(ref string message, ContentManagerModuleBase module, string resourceFile)
        {
            bool flag = true;
            string controlPath = module.Server.MapPath(module.ControlPath);
            string desktopModuleName = "";
            string folderName = "";
            string production = "";
            string serviceUrl = "";
            string details = "";
            module.GetDesktopModuleNames(out desktopModuleName, out folderName);
            string hostSetting = (string)DotNetNuke.Common.Globals.HostSettings["HostGUID"];
            LicenseClient client = new LicenseClient(hostSetting, desktopModuleName, folderName, module.Request.Url, controlPath, "");
            if (!File.Exists(client.GetActivationUrl()))
            {
                message = DotNetNuke.Services.Localization.Localization.GetString("ClientDomainRestrictedException", resourceFile);
                flag = false;
            }

            // The production, service URL and details outputs are not used after this call.
            ResolutionState state = ResolveContentState(client, out production, out serviceUrl, out details);
            switch (state)
            {
                // Only None and Disabled return true from the switch. The localization keys used
                // for each state follow the table shared with ValidateSettingsBase.
                case ResolutionState.None:
                    message = DotNetNuke.Services.Localization.Localization.GetString("WarningXmlParsing", resourceFile);
                    flag = true;
                    break;
                case ResolutionState.Pending:
                    message = DotNetNuke.Services.Localization.Localization.GetString("DomainException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Failed:
                    message = DotNetNuke.Services.Localization.Localization.GetString("ClientDomainRestrictedException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Expired:
                    message = DotNetNuke.Services.Localization.Localization.GetString("AccessLevelRestrictedException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Retry:
                    message = DotNetNuke.Services.Localization.Localization.GetString("AuthenticationException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Success:
                    message = DotNetNuke.Services.Localization.Localization.GetString("LicenseExpiredException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Redirect:
                    message = DotNetNuke.Services.Localization.Localization.GetString("ServerNotActivatedException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Error:
                    message = DotNetNuke.Services.Localization.Localization.GetString("UnknownException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Disabled:
                    message = DotNetNuke.Services.Localization.Localization.GetString("UnableToBind", resourceFile);
                    flag = true;
                    break;
            }

            return flag;
        }

        /// <summary>
        /// Follows the same steps as ValidateModuleSettings, but for a settings control. The two
        /// state-to-message tables are identical and must be changed together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ValidateSettingsBase(ref string message, ContentManagerSettingsBase settings, string resourceFile)
        {
            bool flag = true;
            string controlPath = settings.Server.MapPath(settings.ControlPath);
            string desktopModuleName = "";
            string folderName = "";
            string production = "";
            string serviceUrl = "";
            string details = "";
            settings.GetDesktopModuleNames(out desktopModuleName, out folderName);
            string hostSetting = (string)DotNetNuke.Common.Globals.HostSettings["HostGUID"];
            LicenseClient client = new LicenseClient(hostSetting, desktopModuleName, folderName, settings.Request.Url, controlPath, "");
            if (!File.Exists(client.GetActivationUrl()))
            {
                message = DotNetNuke.Services.Localization.Localization.GetString("ClientDomainRestrictedException", resourceFile);
                flag = false;
            }

            // The out values are discarded here as well. Only the state drives the message and the
            // flag.
            ResolutionState state = ResolveContentState(client, out production, out serviceUrl, out details);
            switch (state)
            {
                case ResolutionState.None:
                    message = DotNetNuke.Services.Localization.Localization.GetString("WarningXmlParsing", resourceFile);
                    flag = true;
                    break;
                case ResolutionState.Pending:
                    message = DotNetNuke.Services.Localization.Localization.GetString("DomainException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Failed:
                    message = DotNetNuke.Services.Localization.Localization.GetString("ClientDomainRestrictedException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Expired:
                    message = DotNetNuke.Services.Localization.Localization.GetString("AccessLevelRestrictedException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Retry:
                    message = DotNetNuke.Services.Localization.Localization.GetString("AuthenticationException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Success:
                    message = DotNetNuke.Services.Localization.Localization.GetString("LicenseExpiredException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Redirect:
                    message = DotNetNuke.Services.Localization.Localization.GetString("ServerNotActivatedException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Error:
                    message = DotNetNuke.Services.Localization.Localization.GetString("UnknownException", resourceFile);
                    flag = false;
                    break;
                case ResolutionState.Disabled:
                    message = DotNetNuke.Services.Localization.Localization.GetString("UnableToBind", resourceFile);
                    flag = true;
                    break;
            }

            return flag;
        }

        /// <summary>
        /// Returns the primary path when that file exists, otherwise the fallback path when that
        /// file exists, and otherwise null. Callers treat null as "no license file".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string ResolveLicensePath(string primaryPath, string fallbackPath)
        {
            string path = null;
            if (File.Exists(primaryPath))
            {
                return primaryPath;
            }

            if (File.Exists(fallbackPath))
            {
                path = fallbackPath;
            }

            return path;
        }
        
        /// <summary>
        /// Returns null when neither license file exists. Unlike ProcessRequest, it builds a new
        /// entry from the path on each call instead of using the "LicenseInfo" cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionSnapshot LoadHostSession(LicenseClient client)
        {
            SessionSnapshot clsLicenseInfo = null;
            string pathToLicenseFile = ResolveLicensePath(client.GetActivationUrl(), client.GetSecondaryUrl());
            if (pathToLicenseFile == null)
            {
                return null;
            }

            HostCaching.HostCacheEntry objDecodeLicense = new HostCaching.HostCacheEntry(pathToLicenseFile);
            clsLicenseInfo = new SessionSnapshot(objDecodeLicense);
            return clsLicenseInfo;
        }
        
        /// <summary>
        /// Sets status to a fixed text for each state. The "License Status: " start survives only
        /// for Offline and Cached, which have no case. Details join a label-dependent text with the
        /// session's tag and item counts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BuildStatusMessage(ResolutionState state, SessionSnapshot session, out string status, out string details)
        {
            status = "License Status: ";

            switch (state)
            {
                case ResolutionState.None:
                    status = "[status_none]";
                    break;
                case ResolutionState.Unknown:
                    status = "Administrators Only";
                    break;
                case ResolutionState.Pending:
                    status = "[status_pending]";
                    break;
                case ResolutionState.Failed:
                    status = "Client Domain Restricted";
                    break;
                case ResolutionState.Expired:
                case ResolutionState.Retry:
                    status = "Authentication Exception";
                    break;
                case ResolutionState.Success:
                    status = "License Expired";
                    break;
                case ResolutionState.Redirect:
                    status = "Server Not Activated";
                    break;
                case ResolutionState.Error:
                    status = "Unknown Exception";
                    break;
                case ResolutionState.Disabled:
                    status = "Unable to Bind";
                    break;
            }

            int tagCount = session.GetTagCount();
            int itemCount = session.GetItemCount();
            string label = session.GetPrimaryLabel();
            string text = label;
            if (label != null)
            {
                // The label table is built on first use and kept in a shared static field for
                // later calls.
                if (LookupTables.LookupTable03 == null)
                {
                    var dictionary = new Dictionary<string, int>(12)
                                         {
                                             { "7.0.0", 0 },
                                             { "7.0.1", 1 },
                                             { "7.0.2", 2 },
                                             { "7.1.0", 3 },
                                             { "7.0.3", 4 },
                                             { "7.0.4", 5 },
                                             { "7.1.1", 6 },
                                             { "7.1.2", 7 },
                                             { "7.1.3", 8 },
                                             { "7.2.0", 9 },
                                             { "7.2.1", 10 },
                                             { "7.2.2", 11 }
                                         };
                    LookupTables.LookupTable03 = dictionary;
                }

                int index;
                // A label not in the table keeps the label itself as the text. For example, "9.0"
                // produces details that begin "9.0License Key Valid To: ", because no separator is
                // inserted.
                if (LookupTables.LookupTable03.TryGetValue(label, out index))
                {
                    switch (index)
                    {
                        case 0:
                            text = "[release_note_0]";
                            break;
                        case 1:
                            text = "[release_note_1]";
                            break;
                        case 2:
                        // Several labels share one text. For example, "7.1.0" maps to index 3 and
                        // gets the same change-log line as "7.0.2".
                        case 3:
                            text = "Change Log: http://www.vendor-net.example/contentmanager/changelog.pdf";
                            break;
                        case 4:
                        case 5:
                        case 6:
                            text = "[release_note_4]";
                            break;
                        case 7:
                            text = "Service Support Time Extend";
                            break;
                        case 8:
                        case 9:
                            text = "Change Log: http://www.vendor-net.example/legacy/contentmanager/changelog.pdf";
                            break;
                        case 10:
                        case 11:
                            text = "[release_note_10]";
                            break;
                    }
                }
            }

            // A null label leaves text null, which the concatenation treats as empty, so details
            // then start with "License Key Valid To: ".
            details = text + "License Key Valid To: " + tagCount.ToString() + ". Note: Service Support Time ends at " + itemCount.ToString();
        }

        /// <summary>
        /// Modes 0 to 2 wrap the signature and method, then the customer name, in fixed fragments.
        /// Any other mode builds a document-ready script that calls with signature plus method and
        /// uses the customer name as the callback body. The ${...} tokens stay in the string
        /// exactly as written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildUrlPart(LicenseClient client, int mode, string method)
        {
            switch (mode)
            {
                case 0:
                    return "[script_start_0]" + client.GetSignature() + method + "[script_middle_0]" + client.GetCustomerName() + "[script_end_0]";
                case 1:
                    return "[script_start_1]" + client.GetSignature() + method + "[script_middle_1]" + client.GetCustomerName() + "[script_end_1]";
                case 2:
                    return "[script_start_2]" + client.GetSignature() + method + "[script_middle_2]" + client.GetCustomerName() + "[script_end_2]";
                default:
                    return "<script type=\"text/javascript\">${jquery}(document).ready(function () {${external_api_module}(" + client.GetSignature() + method + "',function(result){" + client.GetCustomerName() + "});});</script>";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildEncodedPayload(string prefix, string baseUrl, Uri uri, LicenseClient client)
        {
            var version = Assembly.GetExecutingAssembly().GetName(false).Version.ToString();
            // An unresolvable host makes Dns.GetHostAddresses throw. An empty address list would
            // make the index below throw.
            var hostAddresses = Dns.GetHostAddresses(uri.Host);
            var location = hostAddresses[0].ToString();
            var obj = ResolutionState.Disabled.ToString();
            var s = prefix + "-" + version + "-" + obj + "-" + uri.Host + "-" + location + "-" + client.GetProductKey();
            var data = Encoding.UTF8.GetBytes(s);

            var base64 = Convert.ToBase64String(data);
            return baseUrl + "?" + HttpUtility.UrlEncode(base64);
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure returns: a missing file gives
        /// Expired, an identifier mismatch gives Retry, a newer assembly major version gives
        /// Success, product key "Y" gives Unknown, and the trial-domain marker on a non-strict
        /// license gives Disabled. After that comes the domain check, and a strict license turns a
        /// pass into Redirect. A LicenseKeyException becomes Failed and any other exception becomes
        /// Error, each logged at most once per hour per exception type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ResolutionState ProcessRequest(ref LicenseClient client)
        {
            ResolutionState state = ResolutionState.Pending;

            try
            {
                string path = ResolveLicensePath(client.GetActivationUrl(), client.GetSecondaryUrl());
                if (path == null)
                {
                    state = ResolutionState.Expired;
                    if (client.GetIsActive())
                    {
                        // path is null on this branch, so the recorded text ends right after
                        // "LicenseFile Error: ".
                        client.SetUserName("LicenseFile Error: " + path);
                    }

                    return state;
                }

                // The parsed entry is shared by all requests for twenty minutes under one key that
                // does not include the path. Changes to the file, or a different resolved path,
                // are not seen until the cache entry expires.
                var licenseInfo = (HostCaching.HostCacheEntry)DataCache.GetCache("LicenseInfo");
                if (licenseInfo == null)
                {
                    licenseInfo = new HostCaching.HostCacheEntry(path);
                    DataCache.SetCache("LicenseInfo", licenseInfo, TimeSpan.FromMinutes(20.0));
                }

                if (licenseInfo.GetIdentifier() != client.GetIdentifier())
                {
                    state = ResolutionState.Retry;
                    if (client.GetIsActive())
                    {
                        client.SetUserName("[identifier_mismatch]" + licenseInfo.GetIdentifier() + "[identifier_expected]" + client.GetIdentifier());
                    }

                    return state;
                }

                int major = Assembly.GetExecutingAssembly().GetName(false).Version.Major;
                var version = Assembly.GetExecutingAssembly().GetName(false).Version.ToString();
                var licensedVersion = licenseInfo.GetMajorVersion() + "." + licenseInfo.GetMinorVersion();
                // The client receives the running version, product key and contact email before
                // the remaining checks, so these are set even when a later check fails.
                client.SetToken(version);
                client.SetProductKey(licenseInfo.GetProductKey());
                client.SetContactEmail(licenseInfo.GetContactEmail());
                // For example, an assembly with major version 8 and a licensed major of "7" gives
                // 8 > 7, which returns Success. A non-numeric licensed major throws here and ends
                // as Error.
                if (major > int.Parse(licenseInfo.GetMajorVersion()))
                {
                    if (client.GetIsActive())
                    {
                        client.SetUserName("[bad_version]" + version + "[licensed_version]" + licensedVersion + "[bad_version_end]");
                    }

                    return ResolutionState.Success;
                }

                if (licenseInfo.GetProductKey() == "Y")
                {
                    if (client.GetIsActive())
                    {
                        client.SetUserName("LicenseFile Error: Decode Error");
                    }

                    return ResolutionState.Unknown;
                }

                // The trial-domain marker returns Disabled, which IsSuccess counts as passing,
                // before any host is compared.
                if (licenseInfo.ContainsDomain("[trial_domain]") && !licenseInfo.IsStrict())
                {
                    return ResolutionState.Disabled;
                }

                // A product code on the license selects the portal-alias path. Without one, only
                // the client's service URI is checked.
                if (licenseInfo.GetProductCode() != null && licenseInfo.GetProductCode().Length > 0)
                {
                    state = CheckPortalDomains(client, licenseInfo);
                }
                else
                {
                    state = CheckDomain(client.GetServiceUri(), licenseInfo);
                    // Builds a diagnostic suffix for the active client. The chosen text goes
                    // through string.Format with the service URI as argument {0}. Pending, the
                    // usual failing result, has no case and takes the default text.
                    string format = "";
                    if (client.GetIsActive())
                    {
                        string serviceUri = client.GetServiceUri().ToString();
                        switch (state)
                        {
                            case ResolutionState.None:
                                format = "";
                                break;
                            case ResolutionState.Unknown:
                                format = "[state_unknown]";
                                break;
                            case ResolutionState.Failed:
                                format = "[state_failed]";
                                break;
                            case ResolutionState.Expired:
                                format = "[state_expired]";
                                break;
                            case ResolutionState.Retry:
                                format = "[state_retry]" + licenseInfo.GetIdentifier() + "[state_retry_end]";
                                break;
                            case ResolutionState.Success:
                                format = "[state_success]" + licenseInfo.GetMajorVersion() + "[state_success_end]";
                                break;
                            case ResolutionState.Redirect:
                                DateTime expiry;
                                // DateTime.TryParse uses the current culture. When the expiry text
                                // does not parse, the text without a date is used.
                                if (DateTime.TryParse(licenseInfo.GetExpiryDate(), out expiry))
                                {
                                    format = "[state_redirect]" + expiry.ToShortDateString() + "[state_redirect_end]";
                                }
                                else
                                {
                                    format = "[state_redirect_no_date]";
                                }

                                break;
                            case ResolutionState.Disabled:
                                format = "[state_disabled]";
                                break;
                            case ResolutionState.Offline:
                                format = "[state_offline]";
                                break;
                            case ResolutionState.Cached:
                                format = "[state_cached]";
                                break;
                            default:
                                format = "[state_other]";
                                break;
                        }

                        client.SetUserName(client.GetUserName() + string.Format(format, serviceUri));
                    }
                }

                // A strict license converts a passing domain result into Redirect. This applies on
                // both domain paths.
                if (state == ResolutionState.None && licenseInfo.IsStrict())
                {
                    state = ResolutionState.Redirect;
                    if (client.GetIsActive())
                    {
                        client.SetUserName(client.GetUserName() + " is not activated");
                    }
                }
            }
            catch (LicenseKeyException clsInvalidLicenseException)
            {
                state = ResolutionState.Failed;

                if (client.GetIsActive())
                {
                    client.SetUserName("LicenseFile Error: " + clsInvalidLicenseException.Message);
                }

                // LogOnce keys on the exception type, so repeated key errors are logged only once
                // per hour.
                LogOnce(clsInvalidLicenseException);
            }
            catch (Exception ex)
            {
                state = ResolutionState.Error;

                if (client.GetIsActive())
                {
                    client.SetUserName("Unknown Exception: " + ex.Message);
                }

                LogOnce(ex);
            }
            return state;
        }

        /// <summary>
        /// Returns the summary of the entry from the latest CheckDomain call when there is one.
        /// Otherwise it uses the cached or newly loaded entry, and returns "" when no license file
        /// exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCachedContent(LicenseClient client)
        {
            if (currentEntry != null)
            {
                return currentEntry.GetSummary();
            }

            string pathToLicenseFile;
            if ((pathToLicenseFile = ResolveLicensePath(client.GetActivationUrl(), client.GetSecondaryUrl())) == null)
            {
                return "";
            }

            // Shares the "LicenseInfo" cache key and twenty-minute lifetime with ProcessRequest,
            // so whichever of the two runs first fills the cache for both.
            var objDecodeLicense = (HostCaching.HostCacheEntry)DataCache.GetCache("LicenseInfo");
            if (objDecodeLicense == null)
            {
                objDecodeLicense = new HostCaching.HostCacheEntry(pathToLicenseFile);
                DataCache.SetCache("LicenseInfo", objDecodeLicense, TimeSpan.FromMinutes(20.0));
            }

            return objDecodeLicense.GetSummary();
        }

        /// <summary>
        /// Runs ProcessRequest, then maps the state to a service name, built as the customer name
        /// plus ".asmx/" plus a state-specific suffix, and to a production text. details is always
        /// "". trialText keeps its {0} placeholder unfilled. None and Disabled give empty service
        /// and production strings, and Success puts the license summary into production.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ResolutionState ResolveContentState(LicenseClient client, out string production, out string serviceUrl, out string details)
        {
            var trialText = "The trial period will be expired in {0} day(s).";
            ResolutionState state = ProcessRequest(ref client);
            details = "";

            switch (state)
            {
                case ResolutionState.Offline:
                    serviceUrl = client.GetCustomerName() + ".asmx/LicenseCheckSuccess";
                    production = "";
                    return state;
                case ResolutionState.Cached:
                    serviceUrl = client.GetCustomerName() + ".asmx/[cached]";
                    production = "";
                    return state;
                case ResolutionState.Disabled:
                    serviceUrl = "";
                    production = "";
                    return state;
                case ResolutionState.Redirect:
                    serviceUrl = client.GetCustomerName() + ".asmx/Load";
                    production = trialText;
                    return state;
                case ResolutionState.Error:
                    serviceUrl = client.GetCustomerName() + ".asmx/[error]";
                    production = trialText;
                    return state;
                case ResolutionState.Success:
                    serviceUrl = client.GetCustomerName() + ".asmx/LicenseExpiredException";
                    production = "[summary_prefix]" + GetCachedContent(client);
                    return state;
                case ResolutionState.Retry:
                    serviceUrl = client.GetCustomerName() + ".asmx/Authentication";
                    production = trialText;
                    return state;
                case ResolutionState.Expired:
                    serviceUrl = client.GetCustomerName() + ".asmx/SqlBreakRun";
                    production = trialText;
                    return state;
                case ResolutionState.Failed:
                    serviceUrl = client.GetCustomerName() + ".asmx/[failed]";
                    production = trialText;
                    return state;
                case ResolutionState.Pending:
                    serviceUrl = client.GetCustomerName() + ".asmx/DomainException";
                    production = trialText;
                    return state;
                case ResolutionState.Unknown:
                    serviceUrl = client.GetCustomerName() + ".asmx/TrialExpire";
                    production = trialText;
                    return state;
                case ResolutionState.None:
                    serviceUrl = "";
                    production = "";
                    return state;
                default:
                    serviceUrl = client.GetCustomerName() + ".asmx/UnknownException";
                    production = trialText;
                    return state;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSuccess(ResolutionState state)
        {
            return IsStateMatch(state, ResolutionState.None);
        }

        /// <summary>
        /// Only three expected values are recognised. None and Disabled accept None or Disabled,
        /// Unknown also accepts Unknown, and any other expected value returns false even for an
        /// identical state. For example, IsStateMatch(Pending, Pending) is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsStateMatch(ResolutionState state, ResolutionState expected)
        {
            switch (expected)
            {
                case ResolutionState.None:
                case ResolutionState.Disabled:
                    return state == ResolutionState.None || state == ResolutionState.Disabled;
                case ResolutionState.Unknown:
                    return state == ResolutionState.None || state == ResolutionState.Unknown || state == ResolutionState.Disabled;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Logs an exception only when no cache entry exists for its type name, then stores the
        /// error under that key for one hour. Each exception type is therefore logged at most once
        /// per hour for every process sharing this cache. The argument must be an Exception, or the
        /// cast throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void LogOnce(object error)
        {
            string text = "err://" + error.GetType();
            if (DataCache.GetCache(text) == null)
            {
                DotNetNuke.Services.Exceptions.Exceptions.LogException((Exception)error);
                DataCache.SetCache(text, error, DateTime.Now.AddHours(1.0));
            }
        }
    }
}
