using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Host;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Controllers;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Search;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.Skins.Controls;
using DotNetNuke.Entities.Content;
using DotNetNuke.Entities.Content.Common;
using DotNetNuke.Entities.Content.Taxonomy;
using DotNetNuke.Common.Lists;
using System.Web.UI.WebControls;
using GalvaRio.ContentManager.Infomation.Entities;
using App.Sessions;
using ContentManagerUtilities;
using FriendlyUrls;
using Licensing;
using PortalAliasing;
using AliasResolution;

namespace GalvaRio.ContentManager
{
    /// -----------------------------------------------------------------------------
    /// <summary>
    /// LicenceManage shows the licence details of the module in the user control LicenceManage.ascx
    /// </summary>
    /// -----------------------------------------------------------------------------

    public partial class LicenceManage : ContentManagerModuleBase
    {
        protected string _day;
        protected string _days;
        protected string _false;
        private bool _hasExpiryDate;
        protected Dictionary<int, List<string>> _portalAliases;
        protected string _recommendedLicnece;
        protected string _true;
        private string _cachedContent = "";

        #region Web Form Designer Generated Code
        protected override void OnInit(EventArgs e)
        {
            //
            //CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);

            btnManageArchives.NavigateUrl = Globals.NavigateURL();
            btnManageCategories.NavigateUrl = EditUrl("", "", "Categories");
            btnManageTypes.NavigateUrl = EditUrl("", "", "Types");
            btnManageTemplates.NavigateUrl = EditUrl("", "", "Templates");
            btnManageOptions.NavigateUrl = EditUrl("", "", "Options");
            btnSyncronizeCulture.NavigateUrl = EditUrl("", "", "Culture");
            btnManageLicence.NavigateUrl = EditUrl("", "", "Licence");
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.rptLicenceTypes.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.rptLicenceTypes_ItemDataBound);
            this.rptPortals.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.rptPortals_ItemDataBound);
        }

        #endregion

        #region Event Handlers

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Page_Load runs when the control is loaded
        /// </summary>
        /// -----------------------------------------------------------------------------
        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (!this.IsPostBack)
                {
                    GetLicenceDetails(null);
                }
            }
            catch (Exception exc)    //Module failed to load
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// rptPortalLicenses_ItemDataBound runs when an item of the portal licence repeater is bound
        /// </summary>
        /// -----------------------------------------------------------------------------
        protected void rptPortalLicenses_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            rptPortalLicense_ItemDataBound(e.Item);
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// rptLicenceTypes_ItemDataBound runs when an item of the licence type repeater is bound
        /// </summary>
        /// -----------------------------------------------------------------------------
        private void rptLicenceTypes_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            rptLicenceType_ItemDataBound(e);
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// rptPortals_ItemDataBound runs when an item of the portal repeater is bound
        /// </summary>
        /// -----------------------------------------------------------------------------
        private void rptPortals_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            rptPortal_ItemDataBound(e.Item);
        }

        #endregion

        #region Methods

        private string GetLocalisation(string key, string defaultValue)
        {
            string value = Localization.GetString(key, LocalResourceFile);
            if (value == null)
            {
                value = defaultValue;
            }
            return value;
        }

        private void rptPortal_ItemDataBound(RepeaterItem e)
        {
            DotNetNuke.Entities.Portals.PortalInfo portal = (DotNetNuke.Entities.Portals.PortalInfo)e.DataItem;

            if (!(portal == null))
            {
                // ReSharper disable PossibleNullReferenceException
                Repeater rptPortalLicenses = (Repeater)e.FindControl("rptPortalLicenses");

                if (rptPortalLicenses == null || _portalAliases == null)
                    return; 
                
                rptPortalLicenses.ItemDataBound += new RepeaterItemEventHandler(this.rptPortalLicenses_ItemDataBound);
                if (_portalAliases.ContainsKey(portal.PortalID))
                {
                    var aliases = _portalAliases[portal.PortalID];
                    rptPortalLicenses.DataSource = aliases;
                    rptPortalLicenses.DataBind();

                    Label lblPortalName = (Label)e.FindControl("lblPortalName");
                    if (lblPortalName != null)
                    {
                        lblPortalName.Text = portal.PortalName + " (ID: " + portal.PortalID + ")";
                    }
                }

                // ReSharper restore PossibleNullReferenceException
            }
        }

        private void rptPortalLicense_ItemDataBound(RepeaterItem e)
        {
            string aliasEntry = (string)e.DataItem;

            if (aliasEntry != null)
            {
                Label lblAlias = (Label)e.FindControl("lblAlias");
                Label lblAliasStatus = (Label)e.FindControl("lblAliasStatus");
                System.Web.UI.WebControls.Image imgAliasStatus = (System.Web.UI.WebControls.Image)e.FindControl("imgAliasStatus");

                if (lblAlias == null || lblLicenceType == null)
                    return;

                string[] parts = aliasEntry.Split(new char[] { '|' });
                if (parts.GetUpperBound(0) >= 0)
                {
                    lblAlias.Text = "http://" + parts[0];
                }
                if (parts.GetUpperBound(0) >= 1)
                {
                    lblAliasStatus.Text = parts[1];
                }
                if (parts.GetUpperBound(0) >= 2)
                {
                    imgAliasStatus.ImageUrl = ModulePath + "images/" + parts[2];
                }
                else
                {
                    imgAliasStatus.Visible = false;
                }
                if (parts.GetUpperBound(0) >= 3)
                {
                    lblAliasStatus.Text = lblAliasStatus.Text + " - " + parts[3];
                }
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// rptLicenceType_ItemDataBound fills an item of the licence type repeater
        /// </summary>
        /// -----------------------------------------------------------------------------
        private void rptLicenceType_ItemDataBound(RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                //pull the controls from the repeater
                Label lbl = (Label)e.Item.FindControl("lblLevel");
                Label lblPortalAliases = (Label)e.Item.FindControl("lblPortalAliases");
                HyperLink hlLicenceDetails = (HyperLink)e.Item.FindControl("hlLicenceDetails");
                HyperLink hlLicenceWarnings = (HyperLink)e.Item.FindControl("hlLicenceWarnings");
                HtmlTableRow tr = (HtmlTableRow)e.Item.FindControl("trEditionWarning");

                string licence = (string)e.Item.DataItem;

                string rptLblTextKey = "rptLbl" + licence;
                lbl.Text = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, rptLblTextKey + ".Text", rptLblTextKey);
                lblPortalAliases.Text = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, rptLblTextKey + ".Description", rptLblTextKey);

                hlLicenceDetails.Text = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, rptLblTextKey + "DetailText", "Details");
                hlLicenceDetails.Target = "_blank";

                string licenceInfoUrl = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, "LicenceInfoUrl", "");

                if (licence != "None")
                {
                    int val = 1;
                    int.TryParse(licence, out val);

                    hlLicenceWarnings.NavigateUrl = FriendlyUrlBuilder.JoinPortalAliases(licenceInfoUrl, licence, val) + "&level=" + val.ToString() + "#warnings";
                    hlLicenceWarnings.Target = "_blank";
                    hlLicenceDetails.NavigateUrl = FriendlyUrlBuilder.JoinPortalAliases(licenceInfoUrl, licence, val) + "&level=" + val.ToString() + "#details";
                } else
                {
                    string aliasName;
                    string aliasDescription;
                    FriendlyUrlBuilder.LoadPortalAliasSettings(out aliasName, out aliasDescription);

                    lblPortalAliases.Text = lblPortalAliases.Text + "\r\n<br />";
                    var innerHtml = lblPortalAliases.Text;

                    lblPortalAliases.Text = innerHtml + "\"" + aliasName + "\": " + aliasDescription + "<br />";
                    hlLicenceWarnings.NavigateUrl = FriendlyUrlBuilder.BuildLocalizedUrl(licenceInfoUrl) + "#" + aliasName + "-warnings";
                    hlLicenceWarnings.Target = "_blank";
                    hlLicenceDetails.NavigateUrl = FriendlyUrlBuilder.BuildLocalizedUrl(licenceInfoUrl) + "#" + aliasName + "-details";
                }

                if (_hasExpiryDate)
                {
                    if (_cachedContent != "")
                    {
                        hlLicenceWarnings.NavigateUrl = licenceInfoUrl + "?content=" + _cachedContent;
                    }
                    hlLicenceWarnings.Text = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, rptLblTextKey + "RenewText", "Renew");
                }
                else
                {
                    hlLicenceWarnings.Text = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, rptLblTextKey + "WarningText", "Warnings");
                }

                System.Web.UI.WebControls.Image imgRecommended = (System.Web.UI.WebControls.Image)e.Item.FindControl("imgRecommended");
                if (lbl.Text == _recommendedLicnece)
                {
                    imgRecommended.ImageUrl = ResolveUrl(ControlPath + "images/recommended.png");
                    imgRecommended.Visible = true;
                    imgRecommended.ToolTip = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, "RecommendedTooltip", "Recommended");
                    tr.Attributes.Add("class", "recommended");
                }
                else
                {
                    imgRecommended.Visible = false;
                }
            }
        }

        private RequestGate.ResolutionState CheckLicenceStatus(string dnaConnections, string webUrl, string desktopModuleName, string friendlyName, string modulePath, out string productName, out string customerKey, out string licenceKey, out string userName, out bool isValid)
        {
            string urlPrefix = @"http://";
            webUrl = webUrl.ToLower();
            if (!webUrl.StartsWith(urlPrefix))
            {
                webUrl = urlPrefix + webUrl;
            }
            Uri url = new Uri(webUrl);

            var service = new LicenseClient(dnaConnections, desktopModuleName, friendlyName, url, modulePath, "");
            service.SetIsActive(true);
            var retVal = RequestGate.ResolveContentState(service, out productName, out customerKey, out licenceKey);
            SessionSnapshot session = RequestGate.LoadHostSession(service);
            isValid = session != null && session.GetIsValid();
            userName = service.GetUserName();
            return retVal;
        }

        private void GetLicenceDetails(string message)
        {
            try
            {
                hlReturn.NavigateUrl = Globals.NavigateURL();
                hlReturn.Text = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, "hlReturn.Text", "Return");
                hlUpload.NavigateUrl = EditUrl("Upload");
                hlUpload.Text = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, "hlUpload.Text", "Upload Licence");
                hlFaqLink.Text = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, "hlFaqLink.Text", "FAQ");
                hlFaqLink.NavigateUrl = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, "hlFaqLink.NavigateUrl", "");
                hlFaqLink.Target = "_blank";

                _true = GetLocalisation("NoteLabel0", "-1");
                _false = GetLocalisation("NoteLabel1", "-1");
                _days = GetLocalisation("NoteLabel5", "-1");
                _day = GetLocalisation("NoteLabel4", "-1");
                string expiresSoonSuffix = GetLocalisation("NoteLabel7_2", "-1");
                bool isValid = false;

                var directoryNameHiddenForWebServerUser = Server.MapPath(ModulePath);
                string desktopModuleName;
                string friendlyName;
                GetDesktopModuleNames(out desktopModuleName, out friendlyName);

                var dnaConnectionString = (string)Globals.HostSettings["HostGUID"];
                LicenseClient licenseClient = new LicenseClient(dnaConnectionString, desktopModuleName, friendlyName,
                                                                Request.Url, directoryNameHiddenForWebServerUser, "");

                if (!File.Exists(licenseClient.GetActivationUrl()))
                {
                    message = GetLocalisation("TMSWarningMessage", "None");
                }

                string productName;
                string customerKey;
                string licenceKey;

                RequestGate.ResolutionState status = RequestGate.ResolveContentState(licenseClient, out productName, out customerKey, out licenceKey);

                lblStatus.Text = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, status.ToString() + "Message", status.ToString());
                if (status == RequestGate.ResolutionState.Disabled)
                {
                    licenceKey = RequestGate.BuildEncodedPayload(licenseClient.GetIdentifier(), licenceKey, HttpContext.Current.Request.Url, licenseClient);
                    licenceLink.InnerHtml = "<p class =\"proceed_panel\">" + licenceKey + "</p>";
                }

                // the aliases chosen for each portal
                Dictionary<int, List<string>> chosenAliases = new Dictionary<int, List<string>>();
                ChosenPortalAliasList chosenPortalAliasList = AliasResolver.GetSettings(false, true, -1).GetChosenPortalAliases();
                if (chosenPortalAliasList != null)
                {
                    foreach (ChosenPortalAlias chosenPortalAlias in chosenPortalAliasList)
                    {
                        if (!chosenAliases.ContainsKey(chosenPortalAlias.PortalId))
                        {
                            chosenAliases.Add(chosenPortalAlias.PortalId, new List<string>());
                        }
                        List<string> aliases = chosenAliases[chosenPortalAlias.PortalId];
                        if (!aliases.Contains(chosenPortalAlias.HttpAlias))
                        {
                            aliases.Add(chosenPortalAlias.HttpAlias);
                            chosenAliases[chosenPortalAlias.PortalId] = aliases;
                        }
                    }
                }

                ArrayList portals = new PortalController().GetPortals();
                foreach (PortalInfo portal in portals)
                {
                    if (AliasResolver.GetSettings(false, true, portal.PortalID).SettingsOwner == "Host")
                        continue;
                    if (chosenPortalAliasList == null)
                        continue;

                    foreach (ChosenPortalAlias chosenPortalAlias in chosenPortalAliasList)
                    {
                        if (!chosenAliases.ContainsKey(chosenPortalAlias.PortalId))
                        {
                            chosenAliases.Add(chosenPortalAlias.PortalId, new List<string>());
                        }
                        List<string> aliases = chosenAliases[chosenPortalAlias.PortalId];
                        if (!aliases.Contains(chosenPortalAlias.HttpAlias))
                        {
                            aliases.Add(chosenPortalAlias.HttpAlias);
                            chosenAliases[chosenPortalAlias.PortalId] = aliases;
                        }
                    }
                }

                PortalAliasCollection portalList = new PortalAliasController().GetPortalAliases();

                //Get the licence state of every portal alias that has been configured in the database.
                _portalAliases = new Dictionary<int, List<string>>();
                bool showRecommendations = false;
                bool aliasNotChosen = false;
                foreach (string alias in portalList.Keys)
                {
                    List<string> chosenPortalAliases = null;
                    PortalAliasInfo aliasInfo = portalList[alias];

                    var portalId = aliasInfo.PortalID;
                    if (_portalAliases.ContainsKey(portalId))
                    {
                        chosenPortalAliases = _portalAliases[portalId];
                    }
                    else
                    {
                        chosenPortalAliases = new List<string>();
                        _portalAliases.Add(portalId, chosenPortalAliases);
                    }

                    string userName = "";
                    try
                    {
                        RequestGate.ResolutionState aliasStatus = CheckLicenceStatus(dnaConnectionString, aliasInfo.HTTPAlias,
                            desktopModuleName, friendlyName, directoryNameHiddenForWebServerUser,
                            out productName, out customerKey, out licenceKey, out userName, out isValid);

                        string aliasEntry = aliasInfo.HTTPAlias + "|";
                        if (aliasStatus == RequestGate.ResolutionState.None)
                        {
                            if (isValid)
                            {
                                aliasEntry = aliasEntry + userName + GetLocalisation("AliasLicensed", "Licensed") + "|licensed.png";
                            }
                            else
                            {
                                aliasEntry = aliasEntry + "Unlicensed: " + userName;
                            }
                        }
                        else if (aliasStatus == RequestGate.ResolutionState.Disabled)
                        {
                            aliasEntry = aliasEntry + "Disabled: " + userName;
                        }
                        else
                        {
                            showRecommendations = true;
                            aliasNotChosen = false;
                            if (chosenAliases != null && chosenAliases.ContainsKey(portalId))
                            {
                                bool aliasFound = false;
                                foreach (string chosenAlias in chosenAliases[portalId])
                                {
                                    if (String.Compare(chosenAlias, aliasInfo.HTTPAlias, true) == 0)
                                    {
                                        aliasFound = true;
                                        break;
                                    }
                                }
                                if (!aliasFound)
                                {
                                    aliasNotChosen = true;
                                    aliasEntry += "NotSelected|unlicensed.png";
                                }
                            }
                            if (!aliasNotChosen)
                            {
                                aliasEntry = aliasEntry + userName + "|licensed.png";
                            }
                        }
                        chosenPortalAliases.Add(aliasEntry);
                    }
                    catch (Exception aliasException)
                    {
                        chosenPortalAliases.Add(aliasInfo.HTTPAlias + "|" + aliasException.Message);
                    }
                }

                rptPortals.DataSource = portals;
                rptPortals.DataBind();

                _hasExpiryDate = false;
                SessionSnapshot licence = RequestGate.LoadHostSession(licenseClient);
                _cachedContent = RequestGate.GetCachedContent(licenseClient);

                if (status == RequestGate.ResolutionState.None)
                {
                    if (!licence.GetIsActive() && licence.GetIsValid())
                    {
                        lblStatus.Text = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, "NoteLabel3", "-1");
                    }
                }

                if (licence != null)
                {
                    trContactEmail.Visible = true;
                    trCustomerName.Visible = true;
                    trProductVersion.Visible = true;
                    trProductName.Visible = true;

                    lblContactEmail.Text = licence.GetAccountName();
                    lblCustomerName.Text = licence.GetSourceKey();
                    lblProductName.Text = licence.GetRegion();
                    lblFunctionLevel.Text = licence.GetOwnerName();

                    if (status != RequestGate.ResolutionState.Retry)
                    {
                        lblProductName.Text = lblProductName.Text + " (Unverified)";
                    }

                    lblProductVersion.Text = licence.GetFullPath();
                    if (status != RequestGate.ResolutionState.Success)
                    {
                        lblProductVersion.Text = lblProductVersion.Text + " (End of support). Please consider upgrading to the latest release";
                    }

                    // Has an expiry date
                    if (licence.GetIsValid())
                    {
                        if (licence.GetIsActive())
                        {
                            trIsExpired.Visible = true;
                            lblIsExpired.Text = _true;
                        }
                        else
                        {
                            trIsExpired.Visible = false;
                        }

                        trExpiryDate.Visible = true;

                        string expiresSoonMessage = "";
                        if (!licence.GetIsActive())
                        {
                            int daysLeft = (licence.GetExpiresAt() - DateTime.Now).Days;
                            if (daysLeft == 1)
                            {
                                expiresSoonMessage = " (1 " + _day + expiresSoonSuffix;
                            }
                            else
                            {
                                expiresSoonMessage = string.Concat(new string[]
                                                                       {
                                                                           " (", daysLeft.ToString(), " ", _days, " ",
                                                                           expiresSoonSuffix, ")"
                                                                       });
                            }
                        }

                        // Set Expiry Date
                        lblExpiryDate.Text = licence.GetExpiresAt().ToShortDateString() + expiresSoonMessage;
                        _hasExpiryDate = true;
                    }
                    else
                    {
                        trExpiryDate.Visible = false;
                        trIsExpired.Visible = false;
                    }

                    if (licence.GetIsAnonymous())
                    {
                        trIsTrial.Visible = true;
                        lblIsTrial.Text = _true;
                    }
                    else
                    {
                        trIsTrial.Visible = false;
                    }

                    if (licence.GetDisplayTitle() != "")
                    {
                        lblLicenceType.Text = "Registered";
                    }
                    else
                    {
                        lblLicenceType.Text = "Unregistered";
                    }
                }

                if (showRecommendations || _hasExpiryDate)
                {
                    trRecommended.Visible = true;

                    string recommendedLicence;
                    string recommendedUrl;
                    string recommendedNotes;
                    int recommendedCount;
                    FriendlyUrlBuilder.ResolveLocalizedUrl(productName, LocalResourceFile, out recommendedLicence,
                                                             out recommendedUrl, out recommendedNotes, out recommendedCount);

                    var strRecommend4Client = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, "NoteLabel2", "-1");
                    _recommendedLicnece = recommendedLicence;
                    lblLicenceNameHdr.Text = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, "tabRecommendedVersions.Text", "");
                    lblLicenceDetailHdr.Text = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, "tabLicenceDetails", "None");
                    lblRecommendations.Text = string.Format(strRecommend4Client, recommendedCount);

                    List<string> repeaterLicenceTypesContentStringList = new List<string>();
                    string[] repeaterLicenceTypesContents = FriendlyUrlBuilder.GetLocalizedString(LocalResourceFile, "TMSLicenceTypes", "None").Split(new char[] { ',' });
                    foreach (string value in repeaterLicenceTypesContents)
                    {
                        repeaterLicenceTypesContentStringList.Insert(0, value);
                    }

                    rptLicenceTypes.DataSource = repeaterLicenceTypesContentStringList;
                    rptLicenceTypes.DataBind();
                }
                else
                {
                    trRecommended.Visible = false;
                }

                if (message != null)
                {
                    trExpiryDate.Visible = false;
                    trContactEmail.Visible = false;
                    trCustomerName.Visible = false;
                    trProductVersion.Visible = false;
                    trProductName.Visible = false;
                    trIsTrial.Visible = false;
                    trLicenceType.Visible = false;
                    trIsExpired.Visible = false;
                    lblStatus.Text = message;
                }

            }
            catch (Exception ex)
            {
                trExpiryDate.Visible = false;
                trContactEmail.Visible = false;
                trCustomerName.Visible = false;
                trProductVersion.Visible = false;
                trProductName.Visible = false;
                trIsTrial.Visible = false;
                trLicenceType.Visible = false;
                trIsExpired.Visible = false;
                lblStatus.Text = ex.Message;
                lblStatus.Style.Add("visibility", "hidden");
            }

        }
        #endregion

    }
}
