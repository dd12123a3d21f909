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

using App.Configuration.Profiles;
using GalvaRio.LicenceManager.Licensing.Entities;
using Lookup;
using PortalAliasResolution;
using PortalUrls;

namespace GalvaRio.LicenceManager
{
    /// <summary>
    /// A user control that shows the licence status of the module and of the portal aliases it runs on.
    /// </summary>
    public class LicenceStatusControl : LicenceModule
    {
		protected string LicenceTypeText;
		protected string ExpiryText;
		protected string ActivationText;
		private Boolean multilicense;
		protected Dictionary<int, List<string>> PortalAliasMap;
		protected string ProductCode;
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

		private static string DecodeString(int id)
		{
			return string.Intern(StringDecoder.rGmboZA89FE("", id));
		}

		PortalResolver.AliasStatus ScanServerForPortal(string hostKey, string HTTPAlias, string folder, string moduleName, string mapPath, out string aliasDetails, out string statusDetails, out string fingerprint, out string description, out bool isLegacy)
		{
			HTTPAlias = HTTPAlias.ToLower();
			while (!HTTPAlias.StartsWith(@"www."))
			{
				HTTPAlias = @"www." + HTTPAlias;
			}
			System.Uri requiredURI = new System.Uri(HTTPAlias);

			PaymentLinks.PaymentLink validForPage = new PaymentLinks.PaymentLink(hostKey, folder, moduleName, requiredURI, mapPath, "");
			validForPage.Auy15Pivt8(true);
			PortalResolver.AliasStatus tempCheck = PortalResolver.GetStatusDetails(validForPage, out aliasDetails, out statusDetails, out fingerprint);
			ProfileSnapshot snapshot = PortalResolver.LoadPortalRequest(validForPage);
			isLegacy = snapshot.IsLegacy;
			description = validForPage.Description();
			return tempCheck;
		}

		/// <summary>
		/// this function reads the folder and the friendly name of the desktop module of this module
		/// </summary>
		private void GetDNNVersion(out string ModuleFolderName, out string ModuleName)
		{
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
				HomeLink.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, DecodeString(1641940640), DecodeString(2073699436));
				EditLink.NavigateUrl = EditUrl(DecodeString(974464675));
				EditLink.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, DecodeString(1305337432), DecodeString(1047853849));
				HelpLink.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, DecodeString(380505378), DecodeString(762256565));
				HelpLink.NavigateUrl = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, DecodeString(27123933), DecodeString(1862110150));
				HelpLink.Target = DecodeString(613097262);

				NotAvailableText = StandardDNNTranslationMethod(DecodeString(1197549859), DecodeString(201110392));
				ActivationText = StandardDNNTranslationMethod(DecodeString(1669716085), DecodeString(1881435086));
				ExpiryText = StandardDNNTranslationMethod(DecodeString(1282208915), DecodeString(917818600));
				LicenceTypeText = StandardDNNTranslationMethod(DecodeString(961876867), DecodeString(661747933));
				string suffixText = StandardDNNTranslationMethod(DecodeString(498418802), DecodeString(1625300198));
				bool isLegacy = false;

				string ModuleMapPath = Server.MapPath(ModulePath);
				string ModuleFolderName, ModuleName;
				GetDNNVersion(out ModuleFolderName, out ModuleName);
				ModuleFolderName = DecodeString(572139336);
				ModuleName = DecodeString(1214019777);
				string hostKey = (string)DotNetNuke.Common.Globals.HostSettings[DecodeString(1134943863)];
				PaymentLinks.PaymentLink request = new PaymentLinks.PaymentLink(hostKey, ModuleFolderName, ModuleName, Request.Url, ModuleMapPath, "");

				if (!File.Exists(request.CheckoutUrl()))
				{
					message = StandardDNNTranslationMethod(@"doesNotExists.exception", @"Certificates are missing  -  ");
				}

				string aliasDetails, statusDetails, fingerprint;
				PortalResolver.AliasStatus status = PortalResolver.GetStatusDetails(request, out aliasDetails, out statusDetails, out fingerprint);
				MessageLabel.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, status.ToString() + DecodeString(2111727378), status.ToString());

				if (status == PortalResolver.AliasStatus.Disabled)
				{
					fingerprint = PortalResolver.BuildEncodedFingerprint(request.ItemCode(), fingerprint, HttpContext.Current.Request.Url, request);
					string html = DecodeString(1491073567) + fingerprint + DecodeString(1156563704);
					LicenceHtml.InnerHtml = html;
				}

				Dictionary<int, List<string>> chosenAliases = new Dictionary<int, List<string>>();
				ChosenPortalAliasCol chosenPortalAliases = ScT6qOmPN0TMcnXSo9.PortalSettingsManager.JunPYogdTK(false, true, -1).ChosenPortalAliases;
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
					if (ScT6qOmPN0TMcnXSo9.PortalSettingsManager.JunPYogdTK(false, true, portal.PortalID).SettingsOwner != "Shared")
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
						PortalResolver.AliasStatus aliasStatus = ScanServerForPortal(hostKey, alias.HTTPAlias, ModuleFolderName, ModuleName, ModuleMapPath, out aliasDetails, out statusDetails, out fingerprint, out aliasDescription, out isLegacy);
						string line = alias.HTTPAlias + DecodeString(836534625);
						if (aliasStatus == PortalResolver.AliasStatus.Valid)
						{
							if (isLegacy)
							{
								line = line + aliasDescription + DecodeString(2059519991);
							}
							else
							{
								line = line + DecodeString(585175378) + aliasDescription;
							}
						}
						else if (aliasStatus == PortalResolver.AliasStatus.Disabled)
						{
							line = line + DecodeString(325854478) + aliasDescription;
						}
						else
						{
							anyAliasChecked = true;
							bool notChosen = false;
							if (chosenAliases != null && chosenAliases.ContainsKey(portalId))
							{
								List<string> chosenList = chosenAliases[portalId];
								bool isChosen = false;
								foreach (string chosenAlias in chosenList)
								{
									if (string.Compare(chosenAlias, alias.HTTPAlias, true) == 0)
									{
										isChosen = true;
										break;
									}
								}
								if (!isChosen)
								{
									notChosen = true;
									line += DecodeString(474830505);
								}
							}
							if (!notChosen)
							{
								line = line + aliasDescription + DecodeString(697965029);
							}
						}
						lines.Add(line);
					}
					catch (Exception cek9)
					{
						string narrative = alias.HTTPAlias + " - " + cek9.Message;
						lines.Add(narrative);
					}
				}

				PortalRepeater.DataSource = portals;
				PortalRepeater.DataBind();
				multilicense = false;
				ProfileSnapshot profile = PortalResolver.LoadPortalRequest(request);

				if (status == PortalResolver.AliasStatus.Valid && !profile.IsStale && profile.IsLegacy)
				{
					MessageLabel.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, DecodeString(1438053274), DecodeString(2036186894));
				}

				if (profile != null)
				{
					DetailsRow.Visible = true;
					ExpiryRow.Visible = true;
					VersionRow.Visible = true;
					ProductRow.Visible = true;
					ProductNameLabel.Text = profile.Source;
					VersionLabel.Text = profile.NH9QWusy5i();
					PortalCountLabel.Text = profile.Category;
					if (status != PortalResolver.AliasStatus.Invalid)
					{
						PortalCountLabel.Text = PortalCountLabel.Text + DecodeString(176822733);
					}
					ExpiryNoteLabel.Text = profile.Label;
					if (status != PortalResolver.AliasStatus.Denied)
					{
						ExpiryNoteLabel.Text = ExpiryNoteLabel.Text + DecodeString(1802228145);
					}

					if (!profile.IsLegacy)
					{
						ValidityRow.Visible = false;
						DaysRow.Visible = false;
					}
					else
					{
						if (profile.IsStale)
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
						if (!profile.IsStale)
						{
							TimeSpan remaining = profile.ExpiresAt - DateTime.Now;
							int daysLeft = remaining.Days;
							if (daysLeft == 1)
							{
								expirySuffix = DecodeString(777821310) + LicenceTypeText + suffixText;
							}
							else
							{
								expirySuffix = DecodeString(846422228) + daysLeft.ToString() + DecodeString(682931795) + ExpiryText + DecodeString(2035712553) + suffixText + DecodeString(1100654740);
							}
						}
						ExpiryDateLabel.Text = profile.ExpiresAt.ToShortDateString() + expirySuffix;
						multilicense = true;
					}

					if (profile.IsReadOnly)
					{
						RenewalRow.Visible = true;
						RenewalLabel.Text = NotAvailableText;
					}
					else
					{
						RenewalRow.Visible = false;
					}

					if (profile.Owner != "")
					{
						StatusLabel.Text = DecodeString(1309340636);
					}
					else
					{
						StatusLabel.Text = DecodeString(1493173550);
					}
				}

				if (anyAliasChecked || multilicense)
				{
					PortalsRow.Visible = true;
					string productCode, aliasUrl, aliasName;
					int aliasCount;
					FriendlyUrlBuilder.ResolvePortalAliases(aliasDetails, LocalResourceFile, out productCode, out aliasUrl, out aliasName, out aliasCount);
					string daysFormat = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, DecodeString(1071002996), DecodeString(979712748));
					ProductCode = productCode;
					TitleLabel.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, DecodeString(1108457823), DecodeString(471472516));
					SubtitleLabel.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, DecodeString(1082090018), DecodeString(503229921));
					DaysLeftLabel.Text = string.Format(daysFormat, aliasCount);
					List<string> aliasOptions = new List<string>();
					string[] optionKeys = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, DecodeString(897075298), DecodeString(510339137)).Split(new char[] { ',' });
					for (int i = 0; i < optionKeys.Length; i++)
					{
						aliasOptions.Insert(0, optionKeys[i]);
					}
					AliasRepeater.DataSource = aliasOptions;
					AliasRepeater.DataBind();
				}
				else
				{
					PortalsRow.Visible = false;
				}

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
				ValidityRow.Visible = false;
				DetailsRow.Visible = false;
				ExpiryRow.Visible = false;
				VersionRow.Visible = false;
				ProductRow.Visible = false;
				RenewalRow.Visible = false;
				ErrorRow.Visible = false;
				DaysRow.Visible = false;
				MessageLabel.Text = ex1.Message;
				MessageLabel.Style.Add(DecodeString(422244793), DecodeString(2072647406));
			}
		}

		private void BindAliasItem(RepeaterItemEventArgs e)
		{
			if (e.Item.ItemType != ListItemType.AlternatingItem && e.Item.ItemType != ListItemType.Item)
			{
				return;
			}

			Label nameLabel = (Label)e.Item.FindControl(DecodeString(863167922));
			Label infoLabel = (Label)e.Item.FindControl(DecodeString(166979339));
			HyperLink infoLink = (HyperLink)e.Item.FindControl(DecodeString(1818763373));
			HyperLink aliasLink = (HyperLink)e.Item.FindControl(DecodeString(1364269063));
			HtmlTableRow row = (HtmlTableRow)e.Item.FindControl(DecodeString(710055728));
			string option = (string)e.Item.DataItem;
			string prefix = DecodeString(492447813) + option;
			nameLabel.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, prefix + DecodeString(267841760), prefix);
			infoLabel.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, prefix + DecodeString(1941589615), prefix);
			infoLink.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, prefix + DecodeString(7437836), DecodeString(1807759438));
			infoLink.Target = DecodeString(578471291);
			string baseUrl = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, DecodeString(268734284), DecodeString(1608678793));

			if (option == DecodeString(1988821596))
			{
				string hostAlias, hostPortal;
				FriendlyUrlBuilder.ReadHostPortalAlias(out hostAlias, out hostPortal);
				infoLabel.Text = infoLabel.Text + DecodeString(1785438836);
				string current = infoLabel.Text;
				infoLabel.Text = current + DecodeString(1301923202) + hostAlias + DecodeString(170474567) + hostPortal + DecodeString(2111095075);
				aliasLink.NavigateUrl = FriendlyUrlBuilder.ResolveHostAlias(baseUrl) + DecodeString(1707888996);
				aliasLink.Target = DecodeString(1309568215);
				infoLink.NavigateUrl = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, LicenceHtml + DecodeString(2141188601), DecodeString(816041457));
			}
			else
			{
				int limit = 1;
				int.TryParse(option, out limit);
				aliasLink.NavigateUrl = FriendlyUrlBuilder.BuildAliasUrlWithLimit(baseUrl, option, limit) + DecodeString(796128583) + limit.ToString() + DecodeString(481412277);
				aliasLink.Target = DecodeString(1765632450);
				infoLink.NavigateUrl = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, LicenceHtml + DecodeString(1983521380), DecodeString(1424405464) + limit.ToString() + DecodeString(1783007104));
			}

			if (multilicense)
			{
				aliasLink.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, prefix + DecodeString(245451169), DecodeString(490507635));
			}
			else
			{
				aliasLink.Text = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, prefix + DecodeString(594588762), DecodeString(297729771));
			}

			Image marker = (Image)e.Item.FindControl(DecodeString(482268341));
			if (!(nameLabel.Text == ProductCode))
			{
				marker.Visible = false;
				return;
			}
			marker.ImageUrl = ResolveUrl(ModulePath + DecodeString(170527687));
			marker.Visible = true;
			marker.ToolTip = FriendlyUrlBuilder.GetLocalizedOrDefault(LocalResourceFile, DecodeString(106611084), DecodeString(1674142083));
			row.Attributes.Add(DecodeString(850463503), DecodeString(492070997));
		}

		private void BindPortalAliasItem(RepeaterItem item)
		{
			string line = (string)item.DataItem;
			if (line == null)
			{
				return;
			}

			Label aliasLabel = (Label)item.FindControl(DecodeString(1595136846));
			Label detailLabel = (Label)item.FindControl(DecodeString(1727413076));
			Image statusImage = (Image)item.FindControl(DecodeString(1970632691));
			if (aliasLabel == null || StatusLabel == null)
			{
				return;
			}

			string[] parts = line.Split(new char[] { '|' });
			if (parts.GetUpperBound(0) >= 0)
			{
				aliasLabel.Text = DecodeString(245555393) + parts[0];
			}
			if (parts.GetUpperBound(0) >= 1)
			{
				detailLabel.Text = parts[1];
			}
			if (parts.GetUpperBound(0) >= 2)
			{
				statusImage.ImageUrl = ModulePath + DecodeString(145618038) + parts[2];
			}
			else
			{
				statusImage.Visible = false;
			}
			if (parts.GetUpperBound(0) >= 3)
			{
				detailLabel.Text = detailLabel.Text + DecodeString(1196421479) + parts[3];
			}
		}

		private void BindPortalItem(RepeaterItem item)
		{
			Repeater aliasList = (Repeater)item.FindControl(DecodeString(1528929819));
			PortalInfo portal = (PortalInfo)item.DataItem;
			if (portal == null || aliasList == null || PortalAliasMap == null)
			{
				return;
			}

			aliasList.ItemDataBound += new RepeaterItemEventHandler(OnPortalAliasItemDataBound);
			if (!PortalAliasMap.ContainsKey(portal.PortalID))
			{
				return;
			}
			List<string> aliases = PortalAliasMap[portal.PortalID];
			aliasList.DataSource = aliases;
			aliasList.DataBind();

			Label portalLabel = (Label)item.FindControl(DecodeString(1877481116));
			if (portalLabel != null)
			{
				portalLabel.Text = portal.PortalName + DecodeString(1482410385) + portal.PortalID.ToString() + DecodeString(900768690);
			}
		}
	}
}
