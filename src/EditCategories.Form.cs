/*
 * Loads a category into the edit form, blocks page access for users without edit rights, and
 * prepares the icon pickers and the page tree's context menu. BindCategoryToControls fetches the
 * category and returns early if the user may not add content to it or it was not found. Otherwise
 * it fills the text fields, the permission grid, the content type and template lists, the comment
 * radio buttons and the syndication fields. CheckPagePermissions sends users lacking both tab and
 * module EDIT rights to an access-denied page. ConfigureControls copies the small icon picker's
 * settings to the large one and localizes the tree menu by fixed item positions.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Modules.Html;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using GalvaRio.ContentManager.Components.Business;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Controllers;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.Web.UI.WebControls;
using GalvaRio.ContentManager.Components.Utils;
using Telerik.Web.UI;

namespace GalvaRio.ContentManager
{
	public partial class EditCategories : ContentManagerModuleBase
	{
		#region "Private Methods"

		private void BindCategoryToControls(int id)
		{
			string postBackUrl = "";
			int height = 0;
			int width = 0;
			ContentTypeInfo objContentType;
			int contentTypeId;
			double sitemapPriority;

			pnlBulk.Visible = false;
			var objCategories = new CategoryData.CategoryController();
			var objCategory = objCategories.GetCategory(id, PortalId, true, "");
			// The access check runs before the null check, so it receives whatever GetCategory
			// returned, even null.
			if (!CategoryAccess.CanAddCategoryContent(UserId, objCategory, PortalId)) {
				return;
			}
			if (objCategory == null) {
				return;
			}
			// Only SharePoint-typed categories show the SharePoint section. The sub-site button
			// opens a 550 by 400 popup when popups are enabled, and otherwise posts back to the
			// same SharePointSites URL.
			if (objCategory.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId()) {
				divSharepoint.Visible = true;
				postBackUrl = ModuleContext.EditUrl("SiteID", objCategory.CategoryID.ToString(), "SharepointSites");
				height = 400;
				width = 550;
				if (PortalSettings.EnablePopUps) {
					cmdGetSubSite.Attributes.Add("onclick", ("return " + UrlUtils.PopUpUrl(postBackUrl, this, PortalSettings, true, false, height, width)));
				}
				else {
					cmdGetSubSite.PostBackUrl = postBackUrl;
				}
				if (objCategory.SharePointSite != null) {
					// The site box is filled only for a non-empty site, joining the site and
					// server-relative URL with no separator.
					if (objCategory.SharePointSite.Length > 0) {
						txtSPSite.Text = (objCategory.SharePointSite + objCategory.ServerRelativeUrl);
					}
				}
			}
			else {
				divSharepoint.Visible = false;
			}
			pnlDetails.Visible = true;
			SetViewStateText(id.ToString());
			dgPermissions.CategoryID = objCategory.CategoryID;
			dgPermissions.DataBind();
			txtTitle.Text = objCategory.Title;
			txtArchiveTitle.Text = objCategory.ArchiveTitle;
			txtName.Text = objCategory.CategoryName;
			chkVisible.Checked = objCategory.IsVisible;
			BindCategoryForm(objCategory);
			txtCategorySEOPath.Text = objCategory.CategorySEOPath;
			txtDescription.Text = objCategory.Description;
			txtKeywords.Text = objCategory.KeyWords;
			// The content type list must be bound before SelectedValue is set, so the category's
			// type id exists among the items.
			BindContentTypes();
			contentTypeId = objCategory.ContentTypeId;
			objContentType = ContentServices.ContentTypeController.GetContentType(contentTypeId, PortalId, PortalController.GetActivePortalLanguage(PortalId), false);
			// Templates come from the content type's template directory; if the type lookup
			// returns null, "/Default.aspx" is used instead.
			if (objContentType == null) {
				BindTemplates("/Default.aspx");
			}
			else {
				BindTemplates(objContentType.TemplateDirectory);
			}
			ddlContentType.SelectedValue = contentTypeId.ToString();
			LoadCategoryDetails(objCategory);
			// With a permanent redirect the URL picker shows the stored PermaLink; otherwise its
			// type is set to "N" and no link is loaded.
			if (objCategory.PermanentRedirect) {
				ctlURL.Url = objCategory.PermaLink;
			}
			else {
				ctlURL.UrlType = "N";
			}
			chkPermanentRedirect.Checked = objCategory.PermanentRedirect;
			txtCategorySEOLink.Text = objCategory.CategorySEOLink;
			txtArchiveSEOLink.Text = objCategory.ArchiveSEOLink;
			txtKeywords.Text = objCategory.KeyWords;
			txtDescription.Text = objCategory.Description;
			// Two flags map to three radio values. Allowed and needing approval gives
			// AllowComment, allowed without approval gives DirectAllowComment, and not allowed
			// gives NotAllowComment. Anonymous comments use the same mapping with AllowAnonymous
			// and MustApproveAnonymous.
			if (objCategory.AllowComments) {
				if (objCategory.MustApproveComments) {
					rdoUsersComments.Items.FindByValue("AllowComment").Selected = true;
				}
				else {
					rdoUsersComments.Items.FindByValue("DirectAllowComment").Selected = true;
				}
			}
			else {
				rdoUsersComments.Items.FindByValue("NotAllowComment").Selected = true;
			}
			if (!objCategory.AllowAnonymous) {
				rdoAnonymousComments.Items.FindByValue("NotAllowComment").Selected = true;
			}
			else if (objCategory.MustApproveAnonymous) {
				rdoAnonymousComments.Items.FindByValue("AllowComment").Selected = true;
			}
			else {
				rdoAnonymousComments.Items.FindByValue("DirectAllowComment").Selected = true;
			}
			chkEmailNotification.Checked = objCategory.EmailNotification;
			chkSyndicated.Checked = objCategory.Syndicated;
			// A ParentId of -1 marks a top-level category, which hides the independent-syndication
			// option. Only child categories can show and set it.
			if (objCategory.ParentId != -1) {
				chkSyndicateIndependant.Visible = true;
				chkSyndicateIndependant.Checked = objCategory.SyndicateIndependant;
			}
			else {
				chkSyndicateIndependant.Visible = false;
			}
			// A null syndication email falls back to the Email of a new UserMembership. An empty
			// string is kept as it is.
			if (objCategory.SyndicationEmail == null) {
				txtSyndicationEmail.Text = new UserMembership().Email;
			}
			else {
				txtSyndicationEmail.Text = objCategory.SyndicationEmail;
			}
			sitemapPriority = objCategory.SiteMapPriority;
			// The priority is shown with one decimal, so a stored 1 appears as "1.0".
			txtSitemapPriority.Text = sitemapPriority.ToString("0.0");
			ctlIcon.Url = objCategory.IconFile;
			ctlIconLarge.Url = objCategory.IconFileLarge;
		}

		private void ResetState()
		{
		}

		private void CheckPagePermissions()
		{
			// The redirect happens only when both tab and module EDIT checks fail. The true
			// argument ends the response, so no later page code runs.
			if (!TabPermissionController.HasTabPermission("EDIT")) {
				if (!ModulePermissionController.HasModulePermission(ModuleConfiguration.ModulePermissions, "EDIT")) {
					Response.Redirect(Globals.NavigateURL("Access Denied"), true);
				}
			}
		}

		private void ConfigureControls()
		{
			ctlIcon.ShowImages = true;
			ctlIcon.ShowTabs = false;
			ctlIcon.ShowUrls = false;
			ctlIcon.Required = false;
			ctlIcon.ShowLog = false;
			ctlIcon.ShowNewWindow = false;
			ctlIcon.ShowTrack = false;
			ctlIcon.FileFilter = "jpg,png,gif,bmp";
			ctlIcon.Width = "30px";
			// ShowFiles is not set on ctlIcon here, so the large picker takes whatever value
			// ctlIcon already has.
			ctlIconLarge.ShowFiles = ctlIcon.ShowFiles;
			ctlIconLarge.ShowImages = ctlIcon.ShowImages;
			ctlIconLarge.ShowTabs = ctlIcon.ShowTabs;
			ctlIconLarge.ShowUrls = ctlIcon.ShowUrls;
			ctlIconLarge.Required = ctlIcon.Required;
			ctlIconLarge.ShowLog = ctlIcon.ShowLog;
			ctlIconLarge.ShowNewWindow = ctlIcon.ShowNewWindow;
			ctlIconLarge.ShowTrack = ctlIcon.ShowTrack;
			ctlIconLarge.FileFilter = ctlIcon.FileFilter;
			ctlIconLarge.Width = ctlIcon.Width;
			// Items are addressed by position 0 to 9, so the menu markup must define at least ten
			// items in this order. Items 2 and 9 share the delete text and icon, and items 6 and 7
			// share the hidden-page icon.
			ctlPages.ContextMenus[0].Items[0].Text = LocalizeString("MenuView");
			ctlPages.ContextMenus[0].Items[1].Text = LocalizeString("MenuEdit");
			ctlPages.ContextMenus[0].Items[2].Text = LocalizeString("MenuDelete");
			ctlPages.ContextMenus[0].Items[3].Text = LocalizeString("MenuPageUp");
			ctlPages.ContextMenus[0].Items[4].Text = LocalizeString("MenuPageDown");
			ctlPages.ContextMenus[0].Items[5].Text = LocalizeString("MenuAddPage");
			ctlPages.ContextMenus[0].Items[6].Text = LocalizeString("MenuMakeHidden");
			ctlPages.ContextMenus[0].Items[7].Text = LocalizeString("MenuMakeVisible");
			ctlPages.ContextMenus[0].Items[8].Text = LocalizeString("MenuRestoreTab");
			ctlPages.ContextMenus[0].Items[9].Text = LocalizeString("MenuDelete");
			lblBulkIntro.Text = LocalizeString("BulkIntro");
			btnBulkCreate.Text = LocalizeString("cmdBulkCreate");
			ctlPages.ContextMenus[0].Items[0].ImageUrl = IconView;
			ctlPages.ContextMenus[0].Items[1].ImageUrl = IconEdit;
			ctlPages.ContextMenus[0].Items[2].ImageUrl = IconDelete;
			ctlPages.ContextMenus[0].Items[3].ImageUrl = IconUp;
			ctlPages.ContextMenus[0].Items[4].ImageUrl = IconDown;
			ctlPages.ContextMenus[0].Items[5].ImageUrl = IconAdd;
			ctlPages.ContextMenus[0].Items[6].ImageUrl = IconPageHidden;
			ctlPages.ContextMenus[0].Items[7].ImageUrl = IconPageHidden;
			ctlPages.ContextMenus[0].Items[8].ImageUrl = IconRestore;
			ctlPages.ContextMenus[0].Items[9].ImageUrl = IconDelete;
			cmdExpandTree.Text = LocalizeString("ExpandTree");
			// Each concatenated argument forms a single resource key, such as Hidden or AdminOnly.
			lblHidden.Text = LocalizeString("Hid" + "den");
			lblSecure.Text = LocalizeString("Sec" + "ure");
			lblEveryone.Text = LocalizeString("Every" + "one");
			lblRegistered.Text = LocalizeString("Regi" + "stere" + "d");
			lblAdminOnly.Text = LocalizeString("Admi" + "n" + "Only");
			lblBin.Text = LocalizeString("Bin");
		}
		#endregion
	}
}
