/*
 * Builds URLs for content manager archives and tabs, and checks the module's license state for a
 * request. TryLocalize creates a license client from the host GUID, the desktop module names and
 * the mapped control path, then turns the resolved state into a localized message and a pass/fail
 * flag. GetArchiveUrl finds a title when none is given, reads portal settings and calls GetTabUrl,
 * which, like GetArchiveTabUrl, loads a tab and passes an id and a title to FriendlyUrl.
 * AbsolutizeLinks, ToAbsoluteUrl and GetArchiveUrl read HttpContext.Current, so they need an
 * active request.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using GalvaRio.ContentManager;

internal partial class CategoryAccess
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool TryLocalize(Uri requestUri, ref string sError, ContentManagerSettingsBase objSettings, string sResourceFile)
    {
        // Ends true only when the state is None or Disabled, or when it is Unknown and the
        // activation file exists.
        bool bRetVal = true;
        Licensing.LicenseClient objClient = null;
        // MapPath turns the virtual ControlPath into a physical path for the license client.
        string sControlPath = objSettings.Server.MapPath(objSettings.ControlPath);
        string sModuleName = "";
        string sFolderName = "";
        string sResult = "";
        string sUploader = "";
        string sLogin = "";

        // Both out values must be filled before the client is built, because they are passed to
        // its constructor.
        objSettings.GetDesktopModuleNames(out sModuleName, out sFolderName);
        string sHostValue = (string)Globals.HostSettings["HostGUID"];
        objClient = new Licensing.LicenseClient(sHostValue, sModuleName, sFolderName, objSettings.Request.Url, sControlPath, "");

        // A missing activation file sets a failure here, but the switch below still runs and can
        // overwrite both sError and bRetVal.
        if (!File.Exists(objClient.GetActivationUrl()))
        {
            sError = Localization.GetString("ClientDomainRestrictedException", sResourceFile);
            bRetVal = false;
        }

        ContentManagerUtilities.RequestGate.ResolutionState eStatus = ContentManagerUtilities.RequestGate.ResolveContentState(objClient, out sResult, out sUploader, out sLogin);
        switch (eStatus)
        {
            // None and Disabled set a message yet return true, so the caller gets text alongside
            // success.
            case ContentManagerUtilities.RequestGate.ResolutionState.None:
                sError = Localization.GetString("WarningXmlParsing", sResourceFile);
                bRetVal = true;
                break;
            // Unknown changes nothing, so the result is whatever the activation file check left:
            // true with an unchanged sError, or false with the domain message.
            case ContentManagerUtilities.RequestGate.ResolutionState.Unknown:
                break;
            case ContentManagerUtilities.RequestGate.ResolutionState.Pending:
                sError = Localization.GetString("DomainException", sResourceFile);
                bRetVal = false;
                break;
            case ContentManagerUtilities.RequestGate.ResolutionState.Failed:
                sError = Localization.GetString("ClientDomainRestrictedException", sResourceFile);
                bRetVal = false;
                break;
            case ContentManagerUtilities.RequestGate.ResolutionState.Expired:
                sError = Localization.GetString("AccessLevelRestrictedException", sResourceFile);
                bRetVal = false;
                break;
            case ContentManagerUtilities.RequestGate.ResolutionState.Retry:
                sError = Localization.GetString("AuthenticationException", sResourceFile);
                bRetVal = false;
                break;
            case ContentManagerUtilities.RequestGate.ResolutionState.Success:
                sError = Localization.GetString("LicenseExpiredException", sResourceFile);
                bRetVal = false;
                break;
            case ContentManagerUtilities.RequestGate.ResolutionState.Redirect:
                sError = Localization.GetString("ServerNotActivatedException", sResourceFile);
                bRetVal = false;
                break;
            case ContentManagerUtilities.RequestGate.ResolutionState.Error:
                sError = Localization.GetString("UnknownException", sResourceFile);
                bRetVal = false;
                break;
            case ContentManagerUtilities.RequestGate.ResolutionState.Disabled:
                sError = Localization.GetString("UnableToBind", sResourceFile);
                bRetVal = true;
                break;
        }
        return bRetVal;
    }

    // returns the absolute url of an archive
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetArchiveUrl(int iPortalId, int iArchiveId, int iModuleId, string sTitle = null)
    {
        // The archive is looked up only for a null title. An empty title skips the lookup and is
        // replaced by the default below.
        if (sTitle == null)
        {
            ContentRendering.ArchiveController objCMController = new ContentRendering.ArchiveController();
            // Uses the portal's active language. If no archive is found, sTitle stays null and
            // falls through to the default.
            ArchiveInfo objcmarchive = objCMController.GetArchive(iPortalId, iArchiveId, true, PortalController.GetActivePortalLanguage(iPortalId), false);
            if (objcmarchive != null)
            {
                sTitle = objcmarchive.Title;
            }
        }

        // Settings are keyed by the portal and DNN's null integer. The read-only flag is later
        // passed on as the SEO keyword switch.
        ModuleSettings.SettingsCache objSettings = ModuleSettings.SettingsCache.GetOrCreate(iPortalId, DotNetNuke.Common.Utilities.Null.NullInteger);
        bool bReadOnly = objSettings.GetIsReadOnly();

        // Replaces a null or empty title with a fixed default, so GetTabUrl always receives a
        // non-empty title.
        if (sTitle == null | sTitle == string.Empty)
        {
            sTitle = string.Intern(Lookup.StringDecoder.rGmboZA89FE("키", 1412995237));
        }

        // The settings' parent id is used as the tab to load, and the archive id becomes the query
        // value.
        string sCiteServer = GetTabUrl(objSettings.GetParentId(), iPortalId, iArchiveId, sTitle, bReadOnly);

        // If the first four characters differ from a fixed prefix, the URL is treated as relative.
        // It is then prefixed with the request scheme, a fixed separator and the host.
        if (sCiteServer.Substring(0, 4) != string.Intern(Lookup.StringDecoder.rGmboZA89FE("키", 1270360763)))
        {
            string sFirstPart = HttpContext.Current.Request.Url.Scheme + string.Intern(Lookup.StringDecoder.rGmboZA89FE("키", 1251754713)) + HttpContext.Current.Request.Url.Host;
            sCiteServer = sFirstPart + sCiteServer;
        }
        return sCiteServer;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string AbsolutizeLinks(string sContent)
    {
        string sRetVal = null;
        string sPattern = null;
        string sOldPath = null;

        sPattern = string.Intern(Lookup.StringDecoder.rGmboZA89FE("키", 761407773));

        // Decoding comes first so that encoded markup can match the pattern. The decoded text is
        // returned even when nothing matches.
        sRetVal = HttpUtility.HtmlDecode(sContent);

        MatchCollection arrMatches = null;

        arrMatches = Regex.Matches(sRetVal, sPattern, RegexOptions.IgnoreCase);

        if (arrMatches.Count > 0)
        {
            try
            {
                foreach (Match objMatch in arrMatches)
                {
                    // get the url between the quotes (last but one group)
                    sOldPath = objMatch.Groups[objMatch.Groups.Count - 2].Value;
                    // A second pattern, tested on the lower-cased match, decides which matches are
                    // rewritten at all.
                    if (Regex.IsMatch(objMatch.Value.ToLower(), string.Intern(Lookup.StringDecoder.rGmboZA89FE("키", 531341612))))
                    {
                        // Paths that already start with a fixed prefix are left unchanged.
                        if (sOldPath.StartsWith(string.Intern(Lookup.StringDecoder.rGmboZA89FE("키", 1428423127))))
                        {
                            continue;
                        }
                        // String.Replace rewrites every occurrence of the matched text in the
                        // content at once, not only this match's position.
                        sRetVal = sRetVal.Replace(objMatch.Value, objMatch.Value.Replace(sOldPath, string.Intern(Lookup.StringDecoder.rGmboZA89FE("키", 1788455464)) + HttpContext.Current.Request.Url.Host + sOldPath));
                    }
                }
            }catch(Exception ex) {
                // Any exception stops the loop. It is logged, and the content is returned with the
                // replacements made up to that point.
                Exceptions.LogException(ex);
            }
        }
        return sRetVal;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ToAbsoluteUrl(string sUrl)
    {
        if (sUrl.StartsWith(string.Intern(Lookup.StringDecoder.rGmboZA89FE("키", 2072200869))))
        {
            return sUrl;
        }
        return HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + sUrl;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string NavigateUrl(int iTabId, string sControlKey, params string[] additionalParameters)
    {
        string sRetVal = Globals.NavigateURL(iTabId, sControlKey, additionalParameters);
        return sRetVal;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetArchiveTabUrl(int iTabId, int iPortalId, ArchiveInfo objArchive, bool bAddSeoKeywords)
    {
        TabInfo objtab = null;
        TabController objtabman = new TabController();
        // GetTab is called with ignoreCache false. The returned tab goes straight to FriendlyUrl.
        objtab = objtabman.GetTab(iTabId, iPortalId, false);
        // The archive id is used as the query value and its title as the keywords.
        string sQueryString = objArchive.ArcId.ToString();
        string sKeywords = objArchive.Title;
        return FriendlyUrl(objtab, sQueryString, sKeywords, bAddSeoKeywords);
    }

    // returns full url path to tab
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetTabUrl(int iCitationTabId, int iPortalId, int iTabId, string sTitle, bool bAddSeoKeywords)
    {
        TabInfo objTab = null;
        TabController objtabman = new TabController();
        // Loads the tab given by iCitationTabId. iTabId is used only as the query value.
        objTab = objtabman.GetTab(iCitationTabId, iPortalId, false);
        string sQueryString = iTabId.ToString();
        string sKeywords = sTitle;
        return FriendlyUrl(objTab, sQueryString, sKeywords, bAddSeoKeywords);
    }
}
