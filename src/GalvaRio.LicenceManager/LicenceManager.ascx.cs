/*
 * Shows the licence status of a module for the current site and for every portal alias on the
 * installation. On the first request PageLoad calls biConfig, which checks the licence for the
 * current request URL, reads the host session profile to fill the detail rows, and checks each
 * portal alias in turn. biConfig fills PortalAliasMap, multilicense and ProductCode before it
 * binds the two repeaters, because the ItemDataBound handlers read that shared state while
 * binding. Each alias result is stored as a pipe-separated line that BindPortalAliasItem later
 * splits into alias text, a detail text and a status image name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;

using AliasResolution;
using App.Sessions;
using ContentManagerUtilities;
using GalvaRio.ContentManager.Infomation.Entities;
using Licensing;
using Lookup;
using PortalAliasing;
using PortalUrls;

namespace GalvaRio.LicenceManager
{
    /// <summary>
    /// A user control that shows the licence status of the module and of the portal aliases it runs on.
    /// </summary>
    public class LicenceStatusControl : LicenceModule
    {
		/// <summary>
		/// Localized word placed in the days-left suffix when the remaining day count is not one.
		/// </summary>
		protected string LicenceTypeText;
		/// <summary>
		/// Localized word placed in the days-left suffix when exactly one day remains.
		/// </summary>
		protected string ExpiryText;
		protected string ActivationText;
		/// <summary>
		/// Set to true by biConfig only when the host profile is valid, and read by BindAliasItem
		/// to choose "Renew" rather than "Warnings" link text, so it must be set before
		/// AliasRepeater is bound.
		/// </summary>
		private Boolean multilicense;
		/// <summary>
		/// Portal id mapped to that portal's alias result lines, each in the form
		/// "alias|detail|image"; filled by biConfig before PortalRepeater binds and read by
		/// BindPortalItem.
		/// </summary>
		protected Dictionary<int, List<string>> PortalAliasMap;
		/// <summary>
		/// Product code from the resolved alias details; the licence option whose localized name
		/// equals it is marked as recommended.
		/// </summary>
		protected string ProductCode;
		/// <summary>
		/// Localized placeholder text shown in the activation and renewal labels.
		/// </summary>
		protected string NotAvailableText;

		protected HyperLink HelpLink;
		protected HyperLink HomeLink;
		protected HyperLink EditLink;
		protected Label ProductNameLabel;
		protected Label VersionLabel;
		protected Label ExpiryDateLabel;
		protected Label ActivationLabel;
		protected Label RenewalLabel;
		protected Label SubtitleLabel;
		protected Label TitleLabel;
		protected Label StatusLabel;
		protected Label PortalCountLabel;
		protected Label ExpiryNoteLabel;
		protected Label DaysLeftLabel;
		protected Label MessageLabel;
		protected HtmlGenericControl LicenceHtml;
		protected Repeater AliasRepeater;
		protected Repeater PortalRepeater;
		protected HtmlTableRow DetailsRow;
		protected HtmlTableRow ExpiryRow;
		protected HtmlTableRow ValidityRow;
		protected HtmlTableRow DaysRow;
		protected HtmlTableRow RenewalRow;
		protected HtmlTableRow ErrorRow;
		protected HtmlTableRow ProductRow;
		protected HtmlTableRow VersionRow;
		protected HtmlTableRow PortalsRow;
		protected FileUpload LicenceFileUpload;
		protected UserControl UploadControl;
		protected DropDownList AliasDropDown;
		protected UserControl ActivationControl;
		protected UserControl ProductControl;
		protected UserControl StatusControl;
		protected UserControl LicenceKeyControl;
		protected UserControl RenewalControl;
		protected UserControl ExpiryControl;
		protected UserControl DetailsControl;
		protected UserControl PortalListControl;
		protected UserControl SupportControl;
		protected UserControl NoticeControl;
		protected UserControl FooterControl;
		protected UserControl HeaderControl;



		#region Event Handlers

		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load and ItemDataBound handlers are
		/// attached before any of those events can fire.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///   This routine sets up the event handlers for this module.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.PageLoad);
			this.AliasRepeater.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.AliasRepeater_ItemDataBound);
			this.PortalRepeater.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.PortalRepeater_ItemDataBound);
		}


		/// <summary>
		///   The PageLoad server event handler on this page is used
		///   to fill the licence status on the first request.
		/// </summary>
		protected void PageLoad(object sender, System.EventArgs e)
		{
			// Only the first request fills the status; postbacks keep what view state restored.
			// Any failure goes to the DNN module load exception handling instead of breaking the
			// page.
			try 
			{
				if (!IsPostBack) 
				{	
					biConfig(null);
				}

			}
			catch (Exception exc) 
			{
				Exceptions.ProcessModuleLoadException(this, exc);
			}
		}

		private void AliasRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			BindAliasItem(e);
		}

		protected void OnPortalAliasItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			BindPortalAliasItem(e.Item);
		}

		private void PortalRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			BindPortalItem(e.Item);
		}

		#endregion

		/// <summary>
		/// Interns the string returned by StringDecoder for the given id, so repeated calls return
		/// one shared instance.
		/// </summary>
		private static string DecodeString(int id)
		{
			return string.Intern(StringDecoder.rGmboZA89FE("", id));
		}

		RequestGate.ResolutionState ScanServerForPortal(string hostKey, string HTTPAlias, string folder, string moduleName, string mapPath, out string aliasDetails, out string statusDetails, out string fingerprint, out string description, out bool isLegacy)
		{
			HTTPAlias = HTTPAlias.ToLower();
			while (!HTTPAlias.StartsWith(@"http://"))
			{
				HTTPAlias = @"http://" + HTTPAlias;
			}
			System.Uri requiredURI = new System.Uri(HTTPAlias);

			// Builds a licence request for the alias instead of the current page URL, so each
			// alias is checked as if the module were served from it.
			LicenseClient validForPage = new LicenseClient(hostKey, folder, moduleName, requiredURI, mapPath, "");
			validForPage.SetIsActive(true);
			RequestGate.ResolutionState tempCheck = RequestGate.ResolveContentState(validForPage, out aliasDetails, out statusDetails, out fingerprint);
			SessionSnapshot snapshot = RequestGate.LoadHostSession(validForPage);
			// isLegacy is true only when a host session exists and reports itself valid; a missing
			// session counts as false.
			isLegacy = snapshot != null && snapshot.GetIsValid();
			description = validForPage.GetUserName();
			return tempCheck;
		}

		/// <summary>
		/// this function reads the folder and the friendly name of the desktop module of this module
		/// </summary>
		private void GetDNNVersion(out string ModuleFolderName, out string ModuleName)
		{
            // Looks up the desktop module behind this module instance by its ModuleId and TabId
            // and returns the folder name and friendly name.
            DesktopModuleController dmcDesktopModule = new DesktopModuleController();

            ModuleInfo moduleInfo = new ModuleController().GetModule(this.ModuleId, this.TabId);
            DesktopModuleInfo dmiDModule = dmcDesktopModule.GetDesktopModule(moduleInfo.DesktopModuleID);

            ModuleFolderName = dmiDModule.FolderName;
            ModuleName = dmiDModule.FriendlyName;
		}

		/// <summary>
		/// this function pulls from local language texts - in standard DNN convention
		/// and returns the given default text when no translation is found
		/// </summary>
		/// <param name="resource"></param>
		/// <param name="localResource"></param>
		/// <returns></returns>
		private string StandardDNNTranslationMethod(string resource, string localResource)
		{
			// Falls back to the given default only when the localized lookup returns null; the
			// loop body runs at most once because of the break, so it acts as an if.
			string sReply = Localization.GetString(resource, this.LocalResourceFile);
			while (sReply == null)
			{
				sReply = localResource;
				break;
			}
			return sReply;
		}

		/// <summary>
		/// this function fills the licence status of the module and of the portal aliases; a given message hides the details and is shown instead
		/// </summary>
		void biConfig(string message)
		{
			try
			{
				HomeLink.NavigateUrl = DotNetNuke.Common.Globals.NavigateURL();
				HomeLink.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, "hlReturn.Text", "Return");
				EditLink.NavigateUrl = EditUrl("Upload");
				EditLink.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, "hlUpload.Text", "Upload Licence");
				HelpLink.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, "hlFaqLink.Text", "FAQ");
				HelpLink.NavigateUrl = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, "hlFaqLink.NavigateUrl", "");
				HelpLink.Target = "_blank";

				// Each of these calls falls back to "-1" when the resource file has no entry for
				// the key.
				NotAvailableText = StandardDNNTranslationMethod("NoteLabel0", "-1");
				ActivationText = StandardDNNTranslationMethod("NoteLabel1", "-1");
				ExpiryText = StandardDNNTranslationMethod("NoteLabel5", "-1");
				LicenceTypeText = StandardDNNTranslationMethod("NoteLabel4", "-1");
				string suffixText = StandardDNNTranslationMethod("NoteLabel7_2", "-1");
				bool isLegacy = false;

				string ModuleMapPath = Server.MapPath(ModulePath);
				string ModuleFolderName, ModuleName;
				GetDNNVersion(out ModuleFolderName, out ModuleName);
				// These fixed values replace the ones GetDNNVersion returned, so every licence
				// check below uses these folder and module names.
				ModuleFolderName = "ContentManager";
				ModuleName = "Content Manager";
				string hostKey = (string)DotNetNuke.Common.Globals.HostSettings["HostGUID"];
				LicenseClient request = new LicenseClient(hostKey, ModuleFolderName, ModuleName, Request.Url, ModuleMapPath, "");

				// The activation URL is checked as a file path on disk; when that file is missing,
				// the message set here later hides the detail rows.
				if (!File.Exists(request.GetActivationUrl()))
				{
					message = StandardDNNTranslationMethod(@"doesNotExists.exception", @"Certificates are missing  -  ");
				}

				string aliasDetails, statusDetails, fingerprint;
				// Checks the licence for the current request URL; the alias, status and
				// fingerprint details come back through the out parameters.
				RequestGate.ResolutionState status = RequestGate.ResolveContentState(request, out aliasDetails, out statusDetails, out fingerprint);
				// The message resource key is the status name followed by "Message", and the
				// status name itself is the fallback text.
				MessageLabel.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, status.ToString() + "Message", status.ToString());

				if (status == RequestGate.ResolutionState.Disabled)
				{
					// For a disabled licence the fingerprint is replaced by an encoded payload
					// built from the request identifier and URL, and that payload is shown in the
					// proceed panel.
					fingerprint = RequestGate.BuildEncodedPayload(request.GetIdentifier(), fingerprint, HttpContext.Current.Request.Url, request);
					string html = "<p class =\"proceed_panel\">" + fingerprint + "</p>";
					LicenceHtml.InnerHtml = html;
				}

				Dictionary<int, List<string>> chosenAliases = new Dictionary<int, List<string>>();
				// Groups the chosen aliases of the shared settings (portal -1) by portal id; the
				// Contains check keeps each alias only once per portal, so a repeated pass adds no
				// duplicates.
				ChosenPortalAliasList chosenPortalAliases = AliasResolver.GetSettings(false, true, -1).GetChosenPortalAliases();
				if (chosenPortalAliases != null)
				{
					foreach (ChosenPortalAlias chosen in chosenPortalAliases)
					{
						if (!chosenAliases.ContainsKey(chosen.PortalId))
						{
							chosenAliases.Add(chosen.PortalId, new List<string>());
						}
						List<string> aliases = chosenAliases[chosen.PortalId];
						if (!aliases.Contains(chosen.HttpAlias))
						{
							aliases.Add(chosen.HttpAlias);
							chosenAliases[chosen.PortalId] = aliases;
						}
					}
				}

				ArrayList portals = new PortalController().GetPortals();
				foreach (PortalInfo portal in portals)
				{
					// For each portal whose settings owner is not "Shared", the same chosen list
					// is merged again under the same duplicate check.
					if (AliasResolver.GetSettings(false, true, portal.PortalID).SettingsOwner != "Shared")
					{
						if (chosenPortalAliases == null)
						{
							continue;
						}
						foreach (ChosenPortalAlias chosen in chosenPortalAliases)
						{
							if (!chosenAliases.ContainsKey(chosen.PortalId))
							{
								chosenAliases.Add(chosen.PortalId, new List<string>());
							}
							List<string> aliases = chosenAliases[chosen.PortalId];
							if (!aliases.Contains(chosen.HttpAlias))
							{
								aliases.Add(chosen.HttpAlias);
								chosenAliases[chosen.PortalId] = aliases;
							}
						}
					}
				}

				PortalAliasCollection portalAliases = new PortalAliasController().GetPortalAliases();
				PortalAliasMap = new Dictionary<int, List<string>>();
				bool anyAliasChecked = false;
				// Checks every portal alias on the installation and stores one result line for it
				// under its portal id.
				foreach (string key in portalAliases.Keys)
				{
					PortalAliasInfo alias = portalAliases[key];
					int portalId = alias.PortalID;
					List<string> lines;
					if (!PortalAliasMap.ContainsKey(portalId))
					{
						lines = new List<string>();
						PortalAliasMap.Add(portalId, lines);
					}
					else
					{
						lines = PortalAliasMap[portalId];
					}

					string aliasDescription = "";
					try
					{
						// This overwrites aliasDetails, statusDetails and fingerprint, so after
						// the loop they hold the values from the last alias checked rather than
						// from the current request.
						RequestGate.ResolutionState aliasStatus = ScanServerForPortal(hostKey, alias.HTTPAlias, ModuleFolderName, ModuleName, ModuleMapPath, out aliasDetails, out statusDetails, out fingerprint, out aliasDescription, out isLegacy);
						string line = alias.HTTPAlias + "|";
						// A None status gives "alias|description licensed|licensed.png" for a
						// legacy session, otherwise "alias|Unlicensed: description" with no image
						// part, so the row's image is hidden.
						if (aliasStatus == RequestGate.ResolutionState.None)
						{
							if (isLegacy)
							{
								line = line + aliasDescription + " licensed|licensed.png";
							}
							else
							{
								line = line + "Unlicensed: " + aliasDescription;
							}
						}
						else if (aliasStatus == RequestGate.ResolutionState.Disabled)
						{
							line = line + "Disabled: " + aliasDescription;
						}
						else
						{
							// Any status other than None or Disabled counts as a checked alias,
							// which is enough to show the licence options row.
							anyAliasChecked = true;
							bool notChosen = false;
							if (chosenAliases != null && chosenAliases.ContainsKey(portalId))
							{
								List<string> chosenList = chosenAliases[portalId];
								bool isChosen = false;
								foreach (string chosenAlias in chosenList)
								{
									// The alias is matched case-insensitively against the chosen
									// aliases of its own portal; a portal with no chosen list
									// treats every alias as chosen.
									if (string.Compare(chosenAlias, alias.HTTPAlias, true) == 0)
									{
										isChosen = true;
										break;
									}
								}
								if (!isChosen)
								{
									notChosen = true;
									// Gives "alias|NotSelected|unlicensed.png", so the detail text
									// becomes "NotSelected".
									line += "NotSelected|unlicensed.png";
								}
							}
							if (!notChosen)
							{
								line = line + aliasDescription + "|licensed.png";
							}
						}
						lines.Add(line);
					}
					catch (Exception cek9)
					{
						// A failed check stores "alias - message" with no pipe, so when bound the
						// whole text goes into the alias label and the image is hidden.
						string narrative = alias.HTTPAlias + " - " + cek9.Message;
						lines.Add(narrative);
					}
				}

				// PortalAliasMap is complete by this point, which BindPortalItem needs when it
				// runs during DataBind.
				PortalRepeater.DataSource = portals;
				PortalRepeater.DataBind();
				multilicense = false;
				SessionSnapshot profile = RequestGate.LoadHostSession(request);

				// When the status is None and the profile is valid but not active, a localized
				// note replaces the status message.
				if (status == RequestGate.ResolutionState.None && !profile.GetIsActive() && profile.GetIsValid())
				{
					MessageLabel.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, "NoteLabel3", "-1");
				}

				if (profile != null)
				{
					DetailsRow.Visible = true;
					ExpiryRow.Visible = true;
					VersionRow.Visible = true;
					ProductRow.Visible = true;
					ProductNameLabel.Text = profile.GetAccountName();
					VersionLabel.Text = profile.GetSourceKey();
					PortalCountLabel.Text = profile.GetRegion();
					// "(Unverified)" is added for every status except Retry, and the support note
					// below for every status except Success.
					if (status != RequestGate.ResolutionState.Retry)
					{
						PortalCountLabel.Text = PortalCountLabel.Text + " (Unverified)";
					}
					ExpiryNoteLabel.Text = profile.GetFullPath();
					if (status != RequestGate.ResolutionState.Success)
					{
						ExpiryNoteLabel.Text = ExpiryNoteLabel.Text + " (End of support). Please consider upgrading to the latest release";
					}

					// An invalid profile hides both the validity and days rows; a valid one shows
					// the expiry date and sets multilicense.
					if (!profile.GetIsValid())
					{
						ValidityRow.Visible = false;
						DaysRow.Visible = false;
					}
					else
					{
						if (profile.GetIsActive())
						{
							DaysRow.Visible = true;
							ActivationLabel.Text = NotAvailableText;
						}
						else
						{
							DaysRow.Visible = false;
						}
						ValidityRow.Visible = true;
						string expirySuffix = "";
						if (!profile.GetIsActive())
						{
							// TimeSpan.Days drops the fractional part, so 36 hours remaining gives
							// 1 and takes the singular branch, and 23 hours gives 0 and takes the
							// plural branch.
							TimeSpan remaining = profile.GetExpiresAt() - DateTime.Now;
							int daysLeft = remaining.Days;
							if (daysLeft == 1)
							{
								expirySuffix = " (1 " + LicenceTypeText + suffixText;
							}
							else
							{
								expirySuffix = " (" + daysLeft.ToString() + " " + ExpiryText + " " + suffixText + ")";
							}
						}
						ExpiryDateLabel.Text = profile.GetExpiresAt().ToShortDateString() + expirySuffix;
						multilicense = true;
					}

					if (profile.GetIsAnonymous())
					{
						RenewalRow.Visible = true;
						RenewalLabel.Text = NotAvailableText;
					}
					else
					{
						RenewalRow.Visible = false;
					}

					if (profile.GetDisplayTitle() != "")
					{
						StatusLabel.Text = "Registered";
					}
					else
					{
						StatusLabel.Text = "Unregistered";
					}
				}

				// The licence options row is shown when any alias reached a checked status or when
				// the profile is valid.
				if (anyAliasChecked || multilicense)
				{
					PortalsRow.Visible = true;
					string productCode, aliasUrl, aliasName;
					int aliasCount;
					FriendlyUrlBuilder.ResolvePortalAliases(aliasDetails, LocalResourceFile, out productCode, out aliasUrl, out aliasName, out aliasCount);
					string daysFormat = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, "NoteLabel2", "-1");
					ProductCode = productCode;
					TitleLabel.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, "tabRecommendedVersions.Text", "");
					SubtitleLabel.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, "tabLicenceDetails", "None");
					// The localized NoteLabel2 format receives the alias count from the resolved
					// alias details as its {0} argument.
					DaysLeftLabel.Text = string.Format(daysFormat, aliasCount);
					List<string> aliasOptions = new List<string>();
					string[] optionKeys = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, "TMSLicenceTypes", "None").Split(new char[] { ',' });
					for (int i = 0; i < optionKeys.Length; i++)
					{
						// Inserting at index 0 reverses the configured order: "A,B,C" is bound as
						// C, B, A.
						aliasOptions.Insert(0, optionKeys[i]);
					}
					AliasRepeater.DataSource = aliasOptions;
					AliasRepeater.DataBind();
				}
				else
				{
					PortalsRow.Visible = false;
				}

				// A non-null message, given by the caller or set when the certificates file is
				// missing, hides every detail row and replaces the status text.
				if (message != null)
				{
					ValidityRow.Visible = false;
					DetailsRow.Visible = false;
					ExpiryRow.Visible = false;
					VersionRow.Visible = false;
					ProductRow.Visible = false;
					RenewalRow.Visible = false;
					ErrorRow.Visible = false;
					DaysRow.Visible = false;
					MessageLabel.Text = message;
				}
			}
			catch (Exception ex1)
			{
				// On any failure the detail rows are hidden and the exception text is put in the
				// message label, but the label is hidden with CSS, so the text is in the page
				// markup without being visible.
				ValidityRow.Visible = false;
				DetailsRow.Visible = false;
				ExpiryRow.Visible = false;
				VersionRow.Visible = false;
				ProductRow.Visible = false;
				RenewalRow.Visible = false;
				ErrorRow.Visible = false;
				DaysRow.Visible = false;
				MessageLabel.Text = ex1.Message;
				MessageLabel.Style.Add("visibility", "hidden");
			}
		}

		private void BindAliasItem(RepeaterItemEventArgs e)
		{
			// Header, footer and separator items have no data item and are skipped.
			if (e.Item.ItemType != ListItemType.AlternatingItem && e.Item.ItemType != ListItemType.Item)
			{
				return;
			}

			Label nameLabel = (Label)e.Item.FindControl("lblLevel");
			Label infoLabel = (Label)e.Item.FindControl("lblPortalAliases");
			HyperLink infoLink = (HyperLink)e.Item.FindControl("hlLicenceDetails");
			HyperLink aliasLink = (HyperLink)e.Item.FindControl("hlLicenceWarnings");
			HtmlTableRow row = (HtmlTableRow)e.Item.FindControl("trEditionWarning");
			string option = (string)e.Item.DataItem;
			// Every localized key for an option is built from "rptLbl" plus the option text, and
			// the prefix itself is the fallback for the name and description.
			string prefix = "rptLbl" + option;
			nameLabel.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, prefix + ".Text", prefix);
			infoLabel.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, prefix + ".Description", prefix);
			infoLink.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, prefix + "DetailText", "Details");
			infoLink.Target = "_blank";
			string baseUrl = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, "LicenceInfoUrl", "");

			// The "None" option adds the host alias and host portal to the description and links
			// to the warnings anchor of the host alias URL.
			if (option == "None")
			{
				string hostAlias, hostPortal;
				FriendlyUrlBuilder.ReadHostPortalAlias(out hostAlias, out hostPortal);
				infoLabel.Text = infoLabel.Text + "\r\n<br />";
				string current = infoLabel.Text;
				infoLabel.Text = current + "\"" + hostAlias + "\": " + hostPortal + "<br />";
				aliasLink.NavigateUrl = FriendlyUrlBuilder.ResolveHostAlias(baseUrl) + "#warnings";
				aliasLink.Target = "_blank";
				infoLink.NavigateUrl = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, LicenceHtml + DecodeString(2141188601), DecodeString(816041457));
			}
			else
			{
				int limit = 1;
				// TryParse sets limit to 0 when the option is not a number, replacing the starting
				// value of 1; an option of "5" gives limit 5 and "&level=5".
				int.TryParse(option, out limit);
				aliasLink.NavigateUrl = FriendlyUrlBuilder.BuildAliasUrlWithLimit(baseUrl, option, limit) + "&level=" + limit.ToString() + "#warnings";
				aliasLink.Target = "_blank";
				infoLink.NavigateUrl = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, LicenceHtml + DecodeString(1983521380), DecodeString(1424405464) + limit.ToString() + DecodeString(1783007104));
			}

			if (multilicense)
			{
				aliasLink.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, prefix + "RenewText", "Renew");
			}
			else
			{
				aliasLink.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, prefix + "WarningText", "Warnings");
			}

			Image marker = (Image)e.Item.FindControl("imgRecommended");
			// The recommended marker and the row class are applied only when the localized option
			// name equals ProductCode.
			if (!(nameLabel.Text == ProductCode))
			{
				marker.Visible = false;
				return;
			}
			marker.ImageUrl = ResolveUrl(ModulePath + "images/recommended.png");
			marker.Visible = true;
			marker.ToolTip = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, "RecommendedTooltip", "Recommended");
			row.Attributes.Add("class", "recommended");
		}

		private void BindPortalAliasItem(RepeaterItem item)
		{
			// Splits a stored alias line on '|' and fills one item from its parts in order: alias,
			// detail, image, extra detail.
			string line = (string)item.DataItem;
			if (line == null)
			{
				return;
			}

			Label aliasLabel = (Label)item.FindControl("lblAlias");
			Label detailLabel = (Label)item.FindControl("lblAliasStatus");
			Image statusImage = (Image)item.FindControl("imgAliasStatus");
			if (aliasLabel == null || StatusLabel == null)
			{
				return;
			}

			string[] parts = line.Split(new char[] { '|' });
			if (parts.GetUpperBound(0) >= 0)
			{
				aliasLabel.Text = "http://" + parts[0];
			}
			if (parts.GetUpperBound(0) >= 1)
			{
				detailLabel.Text = parts[1];
			}
			if (parts.GetUpperBound(0) >= 2)
			{
				// The third part is an image file name resolved against the module's images
				// folder; lines with fewer than three parts hide the image.
				statusImage.ImageUrl = ModulePath + "images/" + parts[2];
			}
			else
			{
				statusImage.Visible = false;
			}
			// A fourth part, if present, is appended to the detail text after " - ".
			if (parts.GetUpperBound(0) >= 3)
			{
				detailLabel.Text = detailLabel.Text + " - " + parts[3];
			}
		}

		private void BindPortalItem(RepeaterItem item)
		{
			// Binds the nested alias repeater of one portal item with that portal's lines from
			// PortalAliasMap and labels it with the portal name and id.
			Repeater aliasList = (Repeater)item.FindControl("rptPortalLicenses");
			PortalInfo portal = (PortalInfo)item.DataItem;
			if (portal == null || aliasList == null || PortalAliasMap == null)
			{
				return;
			}

			// The handler is attached before DataBind so each nested alias item is filled by
			// BindPortalAliasItem; a portal with no entry in the map returns before binding and
			// keeps its name label unset.
			aliasList.ItemDataBound += new RepeaterItemEventHandler(OnPortalAliasItemDataBound);
			if (!PortalAliasMap.ContainsKey(portal.PortalID))
			{
				return;
			}
			List<string> aliases = PortalAliasMap[portal.PortalID];
			aliasList.DataSource = aliases;
			aliasList.DataBind();

			Label portalLabel = (Label)item.FindControl("lblPortalName");
			if (portalLabel != null)
			{
				portalLabel.Text = portal.PortalName + " (ID: " + portal.PortalID.ToString() + ")";
			}
		}
	}
}
