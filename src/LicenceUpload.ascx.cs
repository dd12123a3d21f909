/*
 * Lets an admin upload a licence file for this module and shows licence status for the host and
 * for every portal alias. On first load, Page_Load calls LoadLicenceInfo. That method builds a
 * LicenseClient from the host key and the module's desktop folder, resolves its state through
 * RequestGate, checks each portal alias in turn, and fills the detail rows from the host session.
 * Per-alias result lines are stored in _portalAliases before the portal repeater binds, because
 * the nested repeater handlers read that dictionary while binding. btnUpload_Click writes an
 * uploaded file under the module's Licences folder and then either redirects to the Licence edit
 * view or redisplays the status with an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;

using ICSharpCode.SharpZipLib.Zip;

using App.Sessions;
using AliasResolution;
using ContentManagerUtilities;
using Licensing;
using PortalAliasing;

namespace GalvaRio.ContentManager
{
    public class LicenceUpload : ContentManagerModuleBase
    {
        /// <summary>
        /// Singular and plural day words, localized in LoadLicenceInfo and used to build the expiry
        /// countdown text.
        /// </summary>
        protected string _day;
        protected string _days;
        /// <summary>
        /// Localized text shown in the expired and trial rows when their flag is set; filled in
        /// LoadLicenceInfo before the session is read.
        /// </summary>
        protected string _false;
        /// <summary>
        /// Maps a portal ID to display lines, one per alias of that portal. It is rebuilt on each
        /// LoadLicenceInfo call and read by BindPortalItem while rptPortals binds.
        /// </summary>
        protected Dictionary<int, List<string>> _portalAliases;
        protected string _true;

        protected Button btnUpload;
        protected HyperLink hlDetails;
        protected HyperLink hlLicensingLink;
        protected HyperLink hlReturn;
        protected Label lblContactEmail;
        protected Label lblCustomerName;
        protected Label lblExpiryDate;
        protected Label lblIsExpired;
        protected Label lblIsTrial;
        protected Label lblLicenceType;
        protected Label lblProductName;
        protected Label lblProductVersion;
        protected Label lblStatus;
        protected HtmlGenericControl licenceLink;
        protected Repeater rptPortals;
        protected HtmlTableRow trContactEmail;
        protected HtmlTableRow trCustomerName;
        protected HtmlTableRow trExpiryDate;
        protected HtmlTableRow trIsExpired;
        protected HtmlTableRow trIsTrial;
        protected HtmlTableRow trLicenceType;
        protected HtmlTableRow trProductName;
        protected HtmlTableRow trProductVersion;
        protected FileUpload uplLicenseFile;

        #region Protected Methods

        /// <summary>
        /// Does nothing when no file was posted. The extension comparison is case-sensitive, so a
        /// name ending in ".TXT" or ".XML" matches neither branch, and the page is left as it was.
        /// </summary>
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            if (uplLicenseFile.HasFile)
            {
                try
                {
                    var postedFile = uplLicenseFile.PostedFile;
                    if (postedFile == null)
                    {
                        return;
                    }

                    // The licence directory is the module's mapped path plus "Licences/". A
                    // separator is appended first so the folder name does not run into the last
                    // path segment. The directory is created on first use.
                    var licFilePath = Server.MapPath(ModulePath);

                    if (licFilePath.EndsWith("/") == false)
                    {
                        licFilePath += "/";
                    }

                    licFilePath += "Licences/";

                    if (!Directory.Exists(licFilePath))
                    {
                        Directory.CreateDirectory(licFilePath);
                    }

                    // Names the saved file after the desktop module's folder name. For a folder
                    // "Menu", both upload branches write "Menu.xml", so a new upload replaces the
                    // previous licence.
                    GetPath(out string fileName, out string friendlyName);

                    string fileExtension = Path.GetExtension(Path.GetFileName(postedFile.FileName));
                    if (fileExtension == ".txt")
                    {
                        if (postedFile.ContentType == "text/plain")
                        {
                            // A .txt upload with content type text/plain is saved as-is under the
                            // .xml name. Any other content type shows an error through
                            // LoadLicenceInfo instead of saving.
                            var licenceFile = fileName + ".xml";

                            postedFile.SaveAs(licFilePath + licenceFile);
                            // Drops any cached entry under "LicenseInfo" before redirecting to the
                            // Licence edit view.
                            DataCache.RemoveCache("LicenseInfo");

                            var url = EditUrl("Licence");
                            Response.Redirect(url);
                        }
                        else
                        {
                            var err = GetString("Admin.FilesWithContentTypeTextPlain", "Please ensure you upload '.txt' files with the content type of 'text/plain'");
                            LoadLicenceInfo(err);
                        }
                    }
                    else if (fileExtension == ".xml")
                    {
                        //install the licence
                        var licenceFile = fileName + ".xml";
                        // The uploaded .xml is first stored as ".xml.past" and treated as a zip
                        // archive. InstallLicence then extracts its contents into the ".xml"
                        // licence file.
                        var destinationFile = fileName + ".xml.past";

                        postedFile.SaveAs(licFilePath + destinationFile);

                        InstallLicence(licFilePath + destinationFile, licFilePath + licenceFile);

                        // The redirect happens only for text/xml or application/xml. The
                        // extraction above has already run whatever the content type was;
                        // otherwise an error message is shown.
                        if ((postedFile.ContentType == "text/xml") || (postedFile.ContentType == "application/xml"))
                        {
                            DataCache.RemoveCache("LicenseInfo");

                            var url = EditUrl("Licence");
                            Response.Redirect(url);
                        }
                        else
                        {
                            var err = GetString("Admin.FilesWithContentTypeTextXML", "Please ensure you upload '.xml' files with the content type of 'text/xml'");
                            LoadLicenceInfo(err);
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Any failure while saving or extracting is handed to the platform's module
                    // exception handling rather than shown in lblStatus.
                    Exceptions.ProcessModuleLoadException(this, exc);
                }
            }
        }

        /// <summary>
        /// Reads the archive at licencePath entry by entry. Every entry with a file name is written
        /// to the same destination, so when an archive holds several files, the last one wins.
        /// </summary>
        private void InstallLicence(string licencePath, string destination)
        {
            using (var fs = File.OpenRead(licencePath))
            {
                var zipInputStream = new ZipInputStream(fs);

                //get each entry (file/folder) in the zip archive
                ZipEntry zipEntry;
                while ((zipEntry = zipInputStream.GetNextEntry()) != null)
                {
                    // Directory entries have an empty file name and are skipped, so only file
                    // entries are written.
                    var entryName = Path.GetFileName(zipEntry.Name);
                    if (entryName == string.Empty)
                    {
                        continue;
                    }

                    //Unzip file in buffered chunks. This is just as fast as unpacking
                    //to a buffer the full size of the file, but does not waste memory.
                    var streamWriter = File.Create(destination);
                    // Copies in 2049-byte chunks until Read returns 0. For example, a 5000-byte
                    // entry is written as 2049, 2049 and 902 bytes.
                    var data = new byte[2049];
                    int locatedSize;
                    while ((locatedSize = zipInputStream.Read(data, 0, data.Length)) > 0)
                    {
                        streamWriter.Write(data, 0, locatedSize);
                    }

                    streamWriter.Close();
                }

                zipInputStream.Close();
            }
        }

        private RequestGate.ResolutionState CheckAlias(string hostKey, string alias, string folderName, string friendlyName, string modulePath, out string licensingUrl, out string licensingText, out string payload, out string userName)
        {
            var prefix = "http://";
            alias = alias.ToLower();

            if (!alias.StartsWith(prefix))
            {
                alias = prefix + alias;
            }

            // The Uri constructor throws on a malformed alias. In LoadLicenceInfo that exception
            // is caught per alias and turned into a "License error" line.
            var aliasUrl = new Uri(alias);
            var licenseClient = new LicenseClient(hostKey, folderName, friendlyName, aliasUrl, modulePath, "");
            licenseClient.SetIsActive(true);

            var state = RequestGate.ResolveContentState(licenseClient, out licensingText, out licensingUrl, out payload);
            userName = licenseClient.GetUserName();

            return state;
        }

        /// <summary>
        /// Looks up this module instance by ModuleId and TabId, then returns its desktop module's
        /// folder name and friendly name. Both the upload path and the LicenseClient are keyed on
        /// these values.
        /// </summary>
        private void GetPath(out string fileName, out string friendlyName)
        {
            var dm = new DesktopModuleController();
            var mc = new ModuleController();

            var mod = mc.GetModule(ModuleId, TabId);

            var deskMod = dm.GetDesktopModule(mod.DesktopModuleID);
            fileName = deskMod.FolderName;
            friendlyName = deskMod.FriendlyName;
        }

        /// <summary>
        /// Returns the resource string from LocalResourceFile, or defaultValue when the lookup
        /// yields null.
        /// </summary>
        private string GetString(string strKey, string defaultValue)
        {
            var strVal = Localization.GetString(strKey, LocalResourceFile);
            if (strVal == null)
            {
                strVal = defaultValue;
            }

            return strVal;
        }

        /// <summary>
        /// Wires the page Load, the upload button and the outer portal repeater to their handlers.
        /// It runs from OnInit before base.OnInit, so the Load subscription is in place before Load
        /// fires.
        /// </summary>
        private void Initialise()
        {
            Load += Page_Load;
            btnUpload.Click += btnUpload_Click;
            rptPortals.ItemDataBound += rptPortals_ItemDataBound;
        }

        #endregion
        #region Event Handlers

        protected override void OnInit(EventArgs e)
        {
            Initialise();
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Licence details are loaded only on the first request. On postbacks, the upload
                // handler reloads them itself when it reports an error.
                if (!IsPostBack)
                {
                    LoadLicenceInfo();
                }
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        /// <summary>
        /// Fills one nested repeater row from a '|'-separated string. Field 0 goes to the type
        /// label, field 1 to the result label, field 2 is an image file under ModulePath "Images/",
        /// and field 3 is appended to the result after a line break. For "A|B|c.png|D", the result
        /// reads "B&lt;br /&gt;D". For "A|B", the icon is hidden.
        /// </summary>
        private void BindLicenceItem(RepeaterItem item)
        {
            var licenceInfo = (string)item.DataItem;
            if (licenceInfo == null)
            {
                return;
            }

            var lblLicenceType = (Label)item.FindControl("lblLicenceType");
            var lblLicenceResult = (Label)item.FindControl("lblLicenceResult");
            var imgLicenceIcon = (Image)item.FindControl("imgLicenceIcon");
            if (lblLicenceType == null)
            {
                return;
            }

            var splitArray = licenceInfo.Split('|');
            // GetUpperBound(0) is the array length minus one, so each check tests whether that
            // field exists.
            if (splitArray.GetUpperBound(0) >= 0)
            {
                lblLicenceType.Text = "Licnece Number: " + splitArray[0];
            }

            if (splitArray.GetUpperBound(0) >= 1)
            {
                lblLicenceResult.Text = splitArray[1];
            }

            if (splitArray.GetUpperBound(0) >= 2)
            {
                imgLicenceIcon.ImageUrl = ModulePath + "Images/" + splitArray[2];
            }
            else
            {
                imgLicenceIcon.Visible = false;
            }

            if (splitArray.GetUpperBound(0) < 3)
            {
                return;
            }

            lblLicenceResult.Text = lblLicenceResult.Text + "<br />" + splitArray[3];
        }

        /// <summary>
        /// Binds the alias list for one portal. Its nested repeater is bound, and the portal name
        /// with ID is shown, only when _portalAliases holds an entry for that portal. Portals with
        /// no aliases keep an empty nested repeater.
        /// </summary>
        private void BindPortalItem(RepeaterItem item)
        {
            var gvLicenceInfo = (Repeater)item.FindControl("rptLicenceInfo");
            var portal = (PortalInfo)item.DataItem;

            if (portal != null && gvLicenceInfo != null)
            {
                if (_portalAliases != null)
                {
                    // The handler is attached to each nested repeater before DataBind, so that
                    // BindLicenceItem runs for every alias line.
                    gvLicenceInfo.ItemDataBound += rptPortalLicenses_ItemDataBound;

                    if (_portalAliases.ContainsKey(portal.PortalID))
                    {
                        var aliases = _portalAliases[portal.PortalID];
                        gvLicenceInfo.DataSource = aliases;
                        gvLicenceInfo.DataBind();

                        var lblPortalName = (Label)item.FindControl("lblPortalName");
                        if (lblPortalName != null)
                        {
                            lblPortalName.Text = portal.PortalName + " (" + portal.PortalID.ToString() + ")";
                        }
                    }
                }
            }
        }

        protected void rptPortalLicenses_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            BindLicenceItem(e.Item);
        }

        private void rptPortals_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            BindPortalItem(e.Item);
        }

        /// <summary>
        /// Builds the whole status display. A non-null errorMessage, or a missing activation file,
        /// skips all licence checks: every detail row is hidden and the message is shown in
        /// lblStatus. An exception anywhere does the same, but shows the exception text in red.
        /// </summary>
        private void LoadLicenceInfo(string errorMessage = null)
        {
            try
            {
                hlReturn.NavigateUrl = Globals.NavigateURL();

                hlDetails.NavigateUrl = EditUrl("Licence");
                _true = GetString("FAQs.True", "True");
                _false = GetString("FAQs.False", "False");
                _days = GetString("LiceneInfo.Days", "days");
                _day = GetString("LiceneInfo.Day", "day");
                var remainingText = GetString("LiceneInfo.Remaining", " remaining");
                var mapPath = Server.MapPath(ModulePath);

                LicenseClient licenseClient = null;

                GetPath(out string folderName, out string friendlyName);

                var hostKey = (string)Globals.HostSettings["HostGUID"];
                licenseClient = new LicenseClient(hostKey, folderName, friendlyName, Request.Url, mapPath, "");

                // The value returned by GetActivationUrl is checked as a local file path. When
                // nothing exists there, a not-installed message replaces any caller-supplied
                // error.
                if (!File.Exists(licenseClient.GetActivationUrl()))
                {
                    errorMessage = GetString("Admin.LicenceNotInstalled", "DDR Menu License Not Installed Please Check The License Manager Site");
                }

                if (errorMessage == null)
                {
                    string licensingUrl;
                    string licensingText;
                    string payload;
                    var state = RequestGate.ResolveContentState(licenseClient, out licensingText, out licensingUrl, out payload);

                    // When the state is not Disabled, the licensing link shows the URL and text
                    // that RequestGate returned. When it is Disabled, the link is hidden and an
                    // inline anchor to an encoded payload URL is rendered instead.
                    if (state != RequestGate.ResolutionState.Disabled)
                    {
                        hlLicensingLink.NavigateUrl = licensingUrl;
                        hlLicensingLink.Text = licensingText;
                    }
                    else
                    {
                        hlLicensingLink.Visible = false;
                        payload = RequestGate.BuildEncodedPayload(licenseClient.GetIdentifier(), payload, HttpContext.Current.Request.Url, licenseClient);
                        var message = "DNN Menu License Not Installed Please goto <a href='" + payload + "'> License Manager </a>To Subscribe.";

                        licenceLink.InnerHtml = message;
                    }

                    PortalAliasController portalAliasController = new PortalAliasController();
                    ArrayList portals = new PortalController().GetPortals();
                    PortalAliasCollection portalAliasCollection = portalAliasController.GetPortalAliases();
                    // Groups every portal alias by its PortalID and adds one display line per
                    // alias. This must finish before rptPortals.DataBind, because BindPortalItem
                    // reads this dictionary.
                    _portalAliases = new Dictionary<int, List<string>>();
                    foreach (string alias in portalAliasCollection.Keys)
                    {
                        List<string> aliases = null;
                        PortalAliasInfo aliasInfo = portalAliasCollection[alias];
                        int portalId = aliasInfo.PortalID;
                        // Chosen-alias settings are fetched per alias. A non-null list decides
                        // whether an alias that is neither licensed nor disabled is reported as
                        // not chosen.
                        ChosenPortalAliasList chosenAliases = AliasResolver.GetSettings(false, true, portalId).GetChosenPortalAliases();

                        if (_portalAliases.ContainsKey(portalId))
                        {
                            aliases = _portalAliases[portalId];
                        }
                        else
                        {
                            aliases = new List<string>();
                            _portalAliases.Add(portalId, aliases);
                        }

                        string message = "";
                        try
                        {
                            // The last out parameter of CheckAlias is the licence user name,
                            // reused here as message. The shared out variables for URL, text and
                            // payload are overwritten on each alias.
                            var aliasState = CheckAlias(hostKey, aliasInfo.HTTPAlias, folderName, friendlyName, mapPath, out licensingUrl, out licensingText, out payload, out message);
                            string licence = aliasInfo.HTTPAlias + "<br />";

                            if (aliasState == RequestGate.ResolutionState.Success)
                            {
                                licence = licence + "Licensed to: " + message;
                            }
                            else if (aliasState == RequestGate.ResolutionState.Disabled)
                            {
                                licence = licence + "Licence disabled: " + message;
                            }
                            else
                            {
                                bool notChosen = false;
                                // For any state other than Success or Disabled, an alias missing
                                // from a non-null chosen list gets "Not a chosen portal alias".
                                // Otherwise the user name is appended followed by a line break.
                                if (chosenAliases != null && !chosenAliases.Contains(-1, aliasInfo.HTTPAlias))
                                {
                                    notChosen = true;
                                    licence += "Not a chosen portal alias";
                                }

                                if (!notChosen)
                                {
                                    licence = licence + message + "<br />";
                                }
                            }

                            aliases.Add(licence);
                        }
                        catch (Exception exc) { aliases.Add(aliasInfo.HTTPAlias + " License error: " + exc.Message); }
                    }

                    rptPortals.DataSource = portals;
                    rptPortals.DataBind();

                    // The host session fills the detail rows. Account name goes to contact email,
                    // source key to customer name, region to product name, and full path to
                    // product version. With no session, those rows keep their markup defaults.
                    SessionSnapshot session = RequestGate.LoadHostSession(licenseClient);
                    if (session != null)
                    {
                        trContactEmail.Visible = true;
                        trCustomerName.Visible = true;
                        trProductVersion.Visible = true;
                        trProductName.Visible = true;

                        lblContactEmail.Text = session.GetAccountName();
                        lblCustomerName.Text = session.GetSourceKey();
                        lblProductName.Text = session.GetRegion();

                        // Product name gets " (unregistered)" unless the overall state is Retry.
                        // Product version gets " (unverified)" unless the state is Success.
                        if (state != RequestGate.ResolutionState.Retry)
                        {
                            lblProductName.Text += " (unregistered)";
                        }

                        lblProductVersion.Text = session.GetFullPath();

                        if (state != RequestGate.ResolutionState.Success)
                        {
                            lblProductVersion.Text += " (unverified)";
                        }

                        // Expiry rows appear only for a valid session. The expired row is shown
                        // with the true text when GetIsActive is true. The countdown is added only
                        // when it is false.
                        if (session.GetIsValid())
                        {
                            if (session.GetIsActive())
                            {
                                trIsExpired.Visible = true;
                                lblIsExpired.Text = _true;
                            }
                            else
                            {
                                trIsExpired.Visible = false;
                            }

                            trExpiryDate.Visible = true;

                            var expiryText = "";
                            if (!session.GetIsActive())
                            {
                                // TimeSpan.Days truncates toward zero. An expiry 3.5 days away
                                // gives " - 3 days remaining", exactly 1 day uses the singular
                                // word, and a past date gives a negative count.
                                var daysLeft = (session.GetExpiresAt() - DateTime.Now).Days;
                                if (daysLeft == 1)
                                {
                                    expiryText = " - 1 " + _day + remainingText;
                                }
                                else
                                {
                                    expiryText = " - " + daysLeft.ToString() + " " + _days + remainingText;
                                }
                            }

                            lblExpiryDate.Text = session.GetExpiresAt().ToShortDateString() + expiryText;
                        }
                        else
                        {
                            trExpiryDate.Visible = false;
                            trIsExpired.Visible = false;
                        }

                        if (session.GetIsAnonymous())
                        {
                            trIsTrial.Visible = true;
                            lblIsTrial.Text = _true;
                        }
                        else
                        {
                            trIsTrial.Visible = false;
                        }

                        // The licence type reads "Subscribed" for any non-empty display title and
                        // "Unsubscribed" for an empty one.
                        if (session.GetDisplayTitle() != "")
                        {
                            lblLicenceType.Text = "Subscribed";
                        }
                        else
                        {
                            lblLicenceType.Text = "Unsubscribed";
                        }
                    }
                }
                else
                {
                    trExpiryDate.Visible = false;
                    trContactEmail.Visible = false;
                    trCustomerName.Visible = false;
                    trProductVersion.Visible = false;
                    trProductName.Visible = false;
                    trIsTrial.Visible = false;
                    trLicenceType.Visible = false;
                    trIsExpired.Visible = false;
                    lblStatus.Text = errorMessage;
                }
            }
            catch (Exception exc)
            {
                trExpiryDate.Visible = false;
                trContactEmail.Visible = false;
                trCustomerName.Visible = false;
                trProductVersion.Visible = false;
                trProductName.Visible = false;
                trIsTrial.Visible = false;
                trLicenceType.Visible = false;
                trIsExpired.Visible = false;
                lblStatus.Text = exc.Message;
                lblStatus.Style.Add("color", "red");
            }
        }

        #endregion
    }
}
