/*
 * Handles the category editor's loading and user actions. On the first request it checks
 * permissions, sets up the controls, validates the request URL and builds the category tree in
 * ctlPages; if a catid query value is present, it selects that node and binds that category.
 * Clicking a tree node binds the clicked category and hides panels according to the node's
 * CategorySettings and IsCategory attributes. Changing the content type rebinds the template lists
 * and reapplies the category's saved tab and template choices. The button handlers act on the node
 * currently selected in ctlPages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using Telerik.Web.UI;
using Exceptions = DotNetNuke.Services.Exceptions.Exceptions;
using sp = Microsoft.SharePoint.Client;

namespace GalvaRio.ContentManager
{
	public partial class EditCategories : ContentManagerModuleBase
	{
		/// <summary>
		/// BindPositionControls - Fills in the cboPositionTab control with page names from the selected cboParentTab Items List selection
		/// </summary>
		private void BindPositionControls()
		{
			List<ListItem> oTabs = null;
			TabInfo oParent = null;

			// With no parent selected, oParent stays null and that null is passed to
			// GetTabListItems; the selected value is parsed as a tab id and throws if it is not an
			// integer.
			if (cboParentTab.SelectedItem != null)
			{
				int iParent = int.Parse(cboParentTab.SelectedItem.Value);
				var oTabCtrl = new TabController();
				oParent = oTabCtrl.GetTab(iParent, -1, false);
			}

			oTabs = CategoryAccess.GetTabListItems(oParent, PortalId, Localization.GetString("DefaultFirst", LocalResourceFile));

			cboPositionTab.DataSource = oTabs;
			cboPositionTab.DataBind();
			// After every rebind the position list is reset to "-1" and the insert mode to "", so
			// a changed parent never keeps a stale position.
			cboPositionTab.SelectedValue = "-1";
			rbInsertPosition.Items.Clear();
			rbInsertPosition.Items.Add(new ListItem(Localization.GetString("InsertPositionBeforeEnd", LocalResourceFile), ""));
			rbInsertPosition.Items.Add(new ListItem(Localization.GetString("InsertPositionBeforeBeginning", LocalResourceFile), "After"));
			rbInsertPosition.Items.Add(new ListItem(Localization.GetString("InsertPositionBefore", LocalResourceFile), "Before"));
			rbInsertPosition.SelectedValue = "";
		}

		/// <summary>
		/// RegenerateCategoriesClick - Regenerates all of the pages for all sub categories under the selected category
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RegenerateCategoriesClick(object sender, EventArgs e)
		{
			// A blank or whitespace-only site value stops the regeneration before the tree
			// selection is read, and the message names the field using its label resource.
			if (txtSPSite.Text.Trim().Length == 0)
			{
				ShowErrorMessage(string.Format(Localization.GetString("SPSiteInvalid", SharedResourceFilePath()), Localization.GetString("SPSiteLabel.Text", LocalResourceFile)));
				txtSPSite.Focus();
				return;
			}

			int iParent = Convert.ToInt32(ctlPages.SelectedNode.Value);
			try
			{
				RegenerateAllCategoriesForWeb(iParent);
				// The tree is reloaded after regeneration so the new sub-category pages show in
				// ctlPages; any exception from either step shows the Required message instead.
				LoadCategoryTree();
			}
			catch (Exception)
			{
				ShowErrorMessage(Localization.GetString("Required.Text", LocalResourceFile));
			}
		}

		private void ProcessCategory(CategoryInfo oDetail)
		{
		}


		private void RegenerateTreeClick(object sender, EventArgs e)
		{
			// Any exception ends the handler without a success message and without any other
			// feedback.
			try
			{
				UpdateCategoryLinksForLocales(PortalId, Convert.ToInt32(ctlPages.SelectedValue));
				ShowSuccessMessage(Localization.GetString("LevelExpandedSuccessfully.Text", LocalResourceFile));
			}
			catch
			{
				return;
			}
		}

		private void CreateEntryLinksClick(object sender, EventArgs e)
		{
			try
			{
				// Uses the same ctlPages selection as the tree regeneration; the success message
				// appears only if CreateAllEntryLinks returns without throwing.
				CreateAllEntryLinks(PortalId, Convert.ToInt32(ctlPages.SelectedValue));
				ShowSuccessMessage(Localization.GetString("PageLinksCreatedSuccessfully.Text", LocalResourceFile));
			}
			catch
			{
				return;
			}
		}

		private void ContentTypeChanged(object sender, EventArgs e)
		{
			CategoryInfo oDetail = null;
			string TemplateDirectory = null;

			// When no content type matches the selected id, the templates come from "Default/".
			int i = Convert.ToInt32(ddlContentType.SelectedValue);
			var oCType = ContentServices.ContentTypeController.GetContentType(i, PortalId, PortalController.GetActivePortalLanguage(PortalId), false);
			TemplateDirectory = "Default/";
			if (oCType != null)
			{
				TemplateDirectory = oCType.TemplateDirectory;
			}

			BindTemplates(TemplateDirectory);
			// The category is looked up by the id held in categoryCount, which OnLoad sets from
			// the catid query value, and its saved choices are then applied to the rebound lists.
			oDetail = new CategoryData.CategoryController().GetCategory(categoryCount, PortalId, false, "");

			LoadCategoryDetails(oDetail);

		}

		private void LoadCategoryDetails(CategoryInfo oCategoryInfo)
		{
			// A missing category, or one saved under a different content type, resets every tab
			// and template selection, because its saved templates belong to another template
			// directory.
			if (oCategoryInfo == null || oCategoryInfo.ContentTypeId != Convert.ToInt32(ddlContentType.SelectedValue))
			{
				ddlListTab.SelectedValue = "-1";
				ddlListTemplate.SelectedValue = "";
				ddlUnauthorizedListTemplate.SelectedValue = "";
				ddlDetailTab.SelectedValue = "0";
				ddlDetailTemplate.SelectedValue = "";
				ddlUnauthorizedDetailTemplate.SelectedValue = "";
				ddlSpecialListTemplate.SelectedValue = "";

				return;
			}

			// A tab id of zero or less maps to the "-1" list entry; for example, ListTabId 0
			// selects "-1" and ListTabId 57 selects "57".
			if (oCategoryInfo.ListTabId > 0)
			{
				ddlListTab.SelectedValue = oCategoryInfo.ListTabId.ToString();
			}
			else
			{
				ddlListTab.SelectedValue = "-1";
			}

			// Each template list is changed only when it differs from the saved value, and the
			// saved value is used only if it is non-blank and present among the rebound items;
			// otherwise the list falls back to "".
			if (ddlListTemplate.SelectedValue != oCategoryInfo.ListTemplate)
			{
				if (oCategoryInfo.ListTemplate.Trim().Length > 0 && ddlListTemplate.Items.FindByValue(oCategoryInfo.ListTemplate) != null)
				{
					ddlListTemplate.SelectedValue = oCategoryInfo.ListTemplate;
				}
				else
				{
					ddlListTemplate.SelectedValue = "";
				}
			}

			if (ddlUnauthorizedListTemplate.SelectedValue != oCategoryInfo.UnauthorizedListTemplate)
			{
				if (oCategoryInfo.UnauthorizedListTemplate.Trim().Length > 0 && ddlUnauthorizedListTemplate.Items.FindByValue(oCategoryInfo.UnauthorizedListTemplate) != null)
				{
					ddlUnauthorizedListTemplate.SelectedValue = oCategoryInfo.UnauthorizedListTemplate;
				}
				else
				{
					ddlUnauthorizedListTemplate.SelectedValue = "";
				}
			}

			// Unlike the list tab, a detail tab id of zero or less maps to "0", not "-1".
			if (oCategoryInfo.DetailTabId > 0)
			{
				ddlDetailTab.SelectedValue = oCategoryInfo.DetailTabId.ToString();
			}
			else
			{
				ddlDetailTab.SelectedValue = "0";
			}

			if (ddlDetailTemplate.SelectedValue != oCategoryInfo.DetailTemplate)
			{
				if (oCategoryInfo.DetailTemplate.Trim().Length > 0 && ddlDetailTemplate.Items.FindByValue(oCategoryInfo.DetailTemplate) != null)
				{
					ddlDetailTemplate.SelectedValue = oCategoryInfo.DetailTemplate;
				}
				else
				{
					ddlDetailTemplate.SelectedValue = "";
				}
			}

			if (ddlUnauthorizedDetailTemplate.SelectedValue != oCategoryInfo.UnauthorizedDetailTemplate)
			{
				if (oCategoryInfo.UnauthorizedDetailTemplate.Trim().Length > 0 && ddlUnauthorizedDetailTemplate.Items.FindByValue(oCategoryInfo.UnauthorizedDetailTemplate) != null)
				{
					ddlUnauthorizedDetailTemplate.SelectedValue = oCategoryInfo.UnauthorizedDetailTemplate;
				}
				else
				{
					ddlUnauthorizedDetailTemplate.SelectedValue = "";
				}
			}
			
			if (ddlSpecialListTemplate.SelectedValue != oCategoryInfo.SpecialListTemplate)
			{
				if (oCategoryInfo.SpecialListTemplate.Trim().Length > 0 && ddlSpecialListTemplate.Items.FindByValue(oCategoryInfo.SpecialListTemplate) != null)
				{
					ddlSpecialListTemplate.SelectedValue = oCategoryInfo.SpecialListTemplate;
				}
				else
				{
					ddlSpecialListTemplate.SelectedValue = "";
				}
			}
			
		}

		#region Event Handlers

		/// <summary>
		/// OnLoad - Initializes the user control
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			string ErrorMsg = string.Empty;

			try
			{
				// Permissions are checked on every request, including postbacks, before any
				// control setup.
				CheckPagePermissions();

				if (Page.IsPostBack == false)
				{
					ConfigureControls();

					// If URL validation fails, the expand button is hidden and the method returns
					// before any catid or MdlErr handling, so the error from ValidateArchiveUrl is
					// the only message shown.
					if (ValidateArchiveUrl(Request.Url, ref FunctionLevel, ref ErrorMsg))
					{
						ResetState();
						LoadCategoryTree();
					}
					else
					{
						cmdExpandTree.Visible = false;
						ShowErrorMessage(ErrorMsg);
						return;
					}

					if (!string.IsNullOrEmpty(Request.QueryString["catid"]))
					{
						// A catid that does not parse as an integer, or that matches no tree node,
						// throws here and is handled by the module load exception handler below.
						categoryCount = int.Parse(Request.QueryString["catid"]);
						ctlPages.FindNodeByValue(categoryCount.ToString()).Selected = true;
						UpdatePanelVisibility(ctlPages.SelectedNode);
						BindCategoryToControls(categoryCount);
					}

					if (Request.QueryString["MdlErr"] != null && Request.QueryString["MdlErr"] != "")
					{
						// The query text is HTML-encoded so that it is displayed as literal text
						// rather than rendered as markup.
						ShowErrorMessage(HttpUtility.HtmlEncode(Request.QueryString["MdlErr"]));
					}
				}
			}
			catch (Exception exc)
			{
				//Module failed to load
				Exceptions.ProcessModuleLoadException(this, exc);
			}
		}

		/// <summary>
		/// UpdatePanelVisibility - Hides the main setting panels based on the selected tree view item's attributes
		/// </summary>
		/// <param name="oSettingNode"></param>
		private void UpdatePanelVisibility(RadTreeNode oSettingNode)
		{
			// Both attributes are parsed with bool.Parse, so any value other than "true" or
			// "false" throws. Either attribute being true hides both panels; otherwise the panels
			// keep their current visibility.
			if (oSettingNode.Attributes["CategorySettings"] != null)
			{
				if (bool.Parse(oSettingNode.Attributes["CategorySettings"]))
				{
					pnlDetails.Visible = false;
					pnlBulk.Visible = false;
					return;
				}
			}
			if (oSettingNode.Attributes["IsCategory"] != null)
			{
				if (bool.Parse(oSettingNode.Attributes["IsCategory"]))
				{
					pnlDetails.Visible = false;
					pnlBulk.Visible = false;
					return;
				}
			}
		}

		protected void CtlCategoryNodesClick(object sender, RadTreeNodeEventArgs e)
		{

			// The category is bound whenever CategorySettings is absent or false; both inner
			// branches pass the node value to BindCategoryToControls, so IsCategory does not
			// change the outcome here.
			if (e.Node.Attributes["CategorySettings"] == null || !bool.Parse(e.Node.Attributes["CategorySettings"]))
			{
				if (e.Node.Attributes["IsCategory"] != null && bool.Parse(e.Node.Attributes["IsCategory"]))
				{
					var _oCategoryId = Convert.ToInt32(e.Node.Value);
					BindCategoryToControls(_oCategoryId);
				}
				else
				{
					BindCategoryToControls(Convert.ToInt32(e.Node.Value));
				}
			}

			// Visibility is updated after binding on every click, including settings nodes, which
			// are not bound.
			UpdatePanelVisibility(e.Node);
		}

		#endregion
	}
}
