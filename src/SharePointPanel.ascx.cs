/*
 * A DotNetNuke edit control that links a content category to a SharePoint site and one of its
 * sub-sites. On the first request it loads the category named by the SiteID query parameter, fills
 * in the site and stored user name, and, when the category has a server-relative URL, lists the
 * site's sub-sites and preselects the saved one. The Get Sub Site button lists sub-sites for the
 * entered site and saves the site id on the category if it has none yet. It also writes the user
 * name and password, passed through EncryptInformation, to the user's profile. The Update button
 * saves the chosen sub-site to the category and returns to the Categories view.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;

namespace GalvaRio.ContentManager
{
    public class SharePointPanel : ContentManagerModuleBase
    {
        #region Controls

        protected HtmlGenericControl divSharepoint;
        protected UserControl lblSPSite;
        protected TextBox txtSPSite;
        protected UserControl lblSPUserName;
        protected TextBox txtSPUserName;
        protected UserControl lblSPPassword;
        protected TextBox txtSPPassword;
        protected UserControl lblSPSubSite;
        protected DropDownList ddlSPSubSite;
        protected LinkButton cmdGetSubSite;
        protected LinkButton cmdUpdate;
        protected HyperLink hlCancel;

        #endregion

        #region Private Members

		/// <summary>
		/// Set from the SiteID request parameter in OnInit; every handler reads and writes the
		/// category with this id.
		/// </summary>
		private int _categoryId = 0;
		#endregion

        #region Override Methods
        protected override void OnInit(EventArgs e)
        {
            // Localized strings come from the module's shared resource file under DesktopModules,
            // so all lookups below use this path.
            LocalResourceFile = "/DesktopModules/" + Constants.ModuleName + "/" +
                                Constants.LocalResourceDirectory + "/" + Constants.LocalSharedResourceFile + ".resx";
            base.OnInit(e);
            //Get CategoryId from QueryString
            _categoryId = Convert.ToInt32(Request.Params["SiteID"]);
			// Handlers are attached in OnInit so they exist before ASP.NET raises postback events.
			this.cmdGetSubSite.Click += new EventHandler(this.cmdGetSubSite_Click);
			this.cmdUpdate.Click += new EventHandler(this.cmdUpdate_Click);
			// Cancel goes back to the Categories edit view for the same category id.
			this.hlCancel.NavigateUrl = ModuleContext.EditUrl("catid", _categoryId.ToString(), "Categories");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Filled only on the first request, so a postback does not reload stored values over
            // what the user has entered.
            if (!IsPostBack)
            {
                            CategoryInfo objDocument = new CategoryData.CategoryController().GetCategory(_categoryId, base.PortalId, true, "");
                            string username = "";
                            string password = "";
                            // Stored credentials come back through the ref parameters; the fields
                            // are filled only when both a site and a stored user name exist.
                            GetSPNameAndPassword(ref username, ref password);
                            if ((objDocument.SharePointSite != null))
                            {
                                if ((objDocument.SharePointSite.Length > 0) & (username.Length > 0))
                                {
											this.txtSPSite.Text = objDocument.SharePointSite;
											this.txtSPUserName.Text = username;

                                    // A null ServerRelativeUrl also passes this test, because only
                                    // the empty string is excluded.
                                    if (objDocument.ServerRelativeUrl != "")
                                    {
                                        try
                                        {
										Components.Business.SharePointController spController = new Components.Business.SharePointController();
                                            string spId = "";
											List<ListItem> subSites = spController.GetTopSite(objDocument.SharePointSite, username, password, ref spId);
											this.ddlSPSubSite.DataTextField = "Text";
											this.ddlSPSubSite.DataValueField = "Value";
											this.ddlSPSubSite.DataSource = subSites;
											this.ddlSPSubSite.DataBind();
											// The added entry has an empty value, which
											// cmdUpdate_Click treats as the site root.
											this.ddlSPSubSite.Items.Add(new ListItem("(" + Localization.GetString("NewSubSite", LocalResourceFile) + ")", ""));
                                            if (!string.IsNullOrEmpty(objDocument.SharePointSubSite))
                                            {
												// The value must match an item in the form id|path,
												// e.g. SPId "abc" and path "Docs" give "abc|Docs".
												this.ddlSPSubSite.SelectedValue = objDocument.SPId + "|" + objDocument.SharePointLibraryPath;
                                            }
											else
											{
												this.ddlSPSubSite.SelectedValue = "";
											}
                                        }
                                        catch (Exception ex)
                                        {
                                            // Any failure while listing sub-sites shows one
                                            // generic connection message; the site and user name
                                            // fields stay filled.
                                            ShowErrorMessage(Localization.GetString("MsgConnectionError", LocalResourceFile));
                                        }
                                    }
                                }
                            }
            }
        }



		private void cmdGetSubSite_Click(object sender, EventArgs e)
		{
			List<ListItem> subSites;
			if (txtSPSite.Text.Trim().Length == 0)
			{
				ShowErrorMessage(string.Format(Localization.GetString("NotNullMessage", SharedResourceFilePath()), Localization.GetString("GlobalSite.Text", LocalResourceFile)));
				txtSPSite.Focus();
			}
			else
			{
				string spSite = txtSPSite.Text.Trim();
				if (spSite.Length > 0)
				{
					Components.Business.SharePointController spController = new Components.Business.SharePointController();
					CategoryData.CategoryController categoryController = new CategoryData.CategoryController();
					// This read passes false and the current culture code, unlike the reads in
					// OnLoad and cmdUpdate_Click.
					CategoryInfo document = categoryController.GetCategory(this._categoryId, base.PortalId, false, base.CultureCode);
					try
					{
						string spPassword = GetEnteredOrStoredPassword();
						// GetTopSite may change spId through ref, but the new id is saved only
						// when the category had no id.
						string spId = document.SPId;
						subSites = spController.GetTopSite(spSite, txtSPUserName.Text.Trim(), spPassword, ref spId);
						if (String.IsNullOrEmpty(document.SPId))
						{
							document.SharePointSite = spSite;
							document.SPId = spId;
							categoryController.UpdateCategory(document, false, true);
						}
						this.ddlSPSubSite.DataTextField = "Text";
						this.ddlSPSubSite.DataValueField = "Value";
						this.ddlSPSubSite.DataSource = subSites;
						this.ddlSPSubSite.DataBind();
						// The empty-valued entry is appended after binding and selected, so the
						// site root is the default choice.
						this.ddlSPSubSite.Items.Add(new ListItem(Localization.GetString("NoneSubSite.Text", LocalResourceFile), ""));
						this.ddlSPSubSite.SelectedValue = "";
						// Credentials reach the profile only after GetTopSite returns; an
						// exception jumps to the catch and skips saving.
						this.UserInfo.Profile.SetProfileProperty("GTGSPName", EncryptInformation(this.txtSPUserName.Text.Trim()));
						this.UserInfo.Profile.SetProfileProperty("GTGSPPwd", EncryptInformation(spPassword));
						UserController.UpdateUser(base.PortalId, base.UserInfo);
					}
					catch (Exception ex)
					{
						ShowErrorMessage(Localization.GetString("MsgConnectionError", LocalResourceFile));
					}
				}
			}
		}

		/// <summary>
		/// Returns the typed password if there is one, otherwise the stored password when the typed
		/// user name equals the stored one, and otherwise the empty string. Example: blank password
		/// field, stored and typed name both "jo", gives the stored password.
		/// </summary>
		private string GetEnteredOrStoredPassword()
		{
			string enteredPassword = txtSPPassword.Text.Trim();
			if (enteredPassword.Length > 0)
			{
				return enteredPassword;
			}
			string storedName = "";
			string storedPassword = "";
			GetSPNameAndPassword(ref storedName, ref storedPassword);
			if (storedName == txtSPUserName.Text.Trim() && storedPassword != null)
			{
				return storedPassword;
			}
			return enteredPassword;
		}

		private void cmdUpdate_Click(object sender, EventArgs e)
		{
			CategoryData.CategoryController categoryController = new CategoryData.CategoryController();
			CategoryInfo document = categoryController.GetCategory(this._categoryId, PortalId, true, "");
			// An empty value means the site root: the sub-site name is set to the site URL and the
			// library to "Shared Documents".
			if (ddlSPSubSite.SelectedValue == "")

			{
				document.SharePointSite = txtSPSite.Text.Trim();
				document.SharePointSubSite = txtSPSite.Text.Trim();
				document.SPId = "";
				document.SharePointLibraryPath = "Shared Documents";
				document.ServerRelativeUrl = "Shared Documents";
			}
			else
            {
				document.SharePointSite = txtSPSite.Text.Trim();
				document.SharePointSubSite = ddlSPSubSite.SelectedItem.Text;
				// The value is split at its first '|'; "abc|Docs/Lib" gives SPId "abc" and
				// "Docs/Lib" for both library path and server-relative URL.
				document.SPId = this.ddlSPSubSite.SelectedValue.Substring(0, this.ddlSPSubSite.SelectedValue.IndexOf('|'));
				document.SharePointLibraryPath = ddlSPSubSite.SelectedValue.Substring(ddlSPSubSite.SelectedValue.IndexOf('|') + 1);
				document.ServerRelativeUrl = ddlSPSubSite.SelectedValue.Substring(ddlSPSubSite.SelectedValue.IndexOf('|') + 1);
			}
			categoryController.UpdateCategory(document, true, true);

			// Redirects to the same Categories view as the cancel link once the category is saved.
			this.Response.Redirect(ModuleContext.EditUrl("catid", this._categoryId.ToString(), "Categories"));
		}

        #endregion

       
    }
}
