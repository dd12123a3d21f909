/*
 * Handles page load for a module that shows site content in a category tree. On the first,
 * non-postback request it creates default content types and tabs when the module settings report
 * none, reads optional URL and filter values from the request, builds the tree, and, given a
 * CategoryId, selects that node and loads its archive view. On every request where the search
 * panel is visible, it passes the selected category and the checked grid rows to the search, sort
 * and batch modules. It then registers the stylesheet and scripts, and any exception goes to the
 * module load exception handler.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.UI.Utilities;

using GalvaRio.ContentManager.Controls;
using System.Text;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using Telerik.Web.UI;
using System.Data.SqlClient;
using System.Web.Caching;
using DotNetNuke.Security.Membership;
using DotNetNuke.Entities.Controllers;
using ICSharpCode.SharpZipLib.Zip;
using DotNetNuke.Common;
using CategoryData;

namespace GalvaRio.ContentManager
{
	/// <summary>
	/// This module is used for managing content by viewing all the content on the site in a tree format, organzied by category
	/// </summary>
	public partial class ViewCategories : ContentManagerModuleBase, IActionable
	{
		#region event methods

		protected override void OnLoad(EventArgs e)
		{
			int currentID;
			base.OnLoad(e);

			try
			{
				RedirectIfUnauthorized();

				// Web Forms does not keep event subscriptions between requests, so the paging
				// handler is attached on every load, postbacks included.
				ctlPagingControl.PageChanged += new EventHandler(ctlPagingControl_PageChanged);

				#region select category node when page is first loaded

				if (!this.Page.IsPostBack)
				{
					// Seeding happens only when the stored count is zero or less, so repeated
					// first loads do not recreate the defaults.
					if (GetModuleSettings().GetContentTypeCount() <= 0)
					{
						EnsureDefaultContentTypes();
					}

					if (GetModuleSettings().GetDisplayOrder() <= 0)
					{
						CategoryAccess.ProvisionTabs(GetModuleSettings(), PortalId);
					}

					if (!string.IsNullOrEmpty(Request.Params["ActionButtons"]))
					{
						// SaveNewUrl is read only when ActionButtons is present, so the two values
						// are set together.
						CreateTemplateUrl = HttpUtility.UrlDecode(Request.Params["ActionButtons"]);
						SaveNewUrl = HttpUtility.UrlDecode(Request.Params["Save"]);
					}

					LocalizeLabels();
					BuildCategoryTree();

					if (!string.IsNullOrEmpty(Request.QueryString["CategoryId"]))
					{
						// A non-numeric CategoryId, or an id that is not in the tree built above,
						// throws here and ends in the catch block, which skips the rest of the
						// load.
						int categoryId = int.Parse(Request.QueryString["CategoryId"]);
						ctlPages.FindNodeByValue(categoryId.ToString()).Selected = true;
						UpdateArchiveLinks(ctlPages.SelectedNode);
						pnlContent.Visible = true;

						if (!string.IsNullOrEmpty(Request.QueryString["page"]))
						{
							// With no page parameter, currentPage keeps the value it already had.
							currentPage = Convert.ToInt32(Request.QueryString["page"]);
						}

						if (!string.IsNullOrEmpty(Request.QueryString["InternalTagId"]))
						{
							CategoryInfo cTypeInfo = new CategoryController().GetCategory(categoryId, PortalId, false, "");
							// BuildFilterClause fills LookupTable through the ref argument, and
							// its return value becomes the template name passed to
							// LoadArchiveView.
							ContentTemplateName = CategoryAccess.BuildFilterClause(ref LookupTable, PortalId, cTypeInfo.ContentTypeId, Request.QueryString["InternalTagId"]);
							RequestedViewState = Request.QueryString["SubCategoryName"];
						}

						if (!string.IsNullOrEmpty(Request.QueryString["contentName"]))
						{
							new CategoryController().GetCategory(categoryId, PortalId, false, "");
							RequestedLabel = CategoryAccess.NormalizeCategoryPaths(Request.QueryString["contentName"]);
							RequestedReturnUrl = HttpUtility.UrlDecode(Request.QueryString["ReturnUrl"]);
						}

						// Any of these values that the query string did not set are passed with
						// whatever they already held.
						LoadArchiveView(categoryId, false, currentPage, GetModuleSettings().GetItemsPerPage(),
										ContentTemplateName, RequestedViewState, RequestedLabel, RequestedReturnUrl);
					}

					if (Request.QueryString["search"] != null && Request.QueryString["search"] != "")
					{
						// The search term is HTML-encoded before it is shown.
						ShowErrorMessage(HttpUtility.HtmlEncode(Request.QueryString["search"]));
					}
				}

				#endregion

				// This block runs on postbacks too, so the helper modules follow the node the user
				// currently has selected.
				if (SearchControlPanel.Visible)
				{
					currentID = 0;
					// A null or non-numeric selection hides the menu; a selection of "0" leaves
					// currentID at 0 and takes the role-based branch below.
					if (ctlPages.SelectedValue != null && int.TryParse(ctlPages.SelectedValue, out currentID))
					{
						if (currentID > 0)
						{
							CategoryInfo cInfo = new CategoryController().GetCategory(currentID, PortalId, true, "");
							// For a deleted category the menu is hidden and the helper modules
							// keep their previous ids.
							if (!cInfo.IsDeleted)
							{
								searchModule.SetCategoryId(cInfo.CategoryID);
								searchModule.SetContentTypeId(cInfo.ContentTypeId);
								sortModule.CurrentCategoryId = cInfo.CategoryID;
								sortModule.CurrentTypeId = cInfo.ContentTypeId;
								divMenu.Style.Remove("display");
							}
							else
							{
								divMenu.Style.Add("display", "none");
							}
						}
						else if (PortalSecurity.IsInRole("Content Manager"))
						{
							//for search panel
							searchModule.SetCategoryId(-1);
							searchModule.SetContentTypeId(-1);
							sortModule.CurrentCategoryId = -1;
							sortModule.CurrentTypeId = -1;
							divMenu.Style.Remove("display");
						}
						else
						{
							// Users without the Content Manager role still see the menu, shifted
							// left, and the helper modules are not given a category.
							divMenu.Style.Add("left", "-18px");
						}
					}
					else
					{
						divMenu.Style.Add("display", "none");
					}

					if (LookupTable["ContentId"] != null)
					{
						batchModule.SetPropertyList(LookupTable["CategoryId"].ToString());
					}

					StringBuilder sbContentIds = new StringBuilder();
					// Collects the ids of checked rows; for example, checked rows 5 and 9 give
					// "5,9," and after trimming "5,9".
					foreach (GridDataItem dataItem in contentGrid.Items)
					{
						if (((CheckBox)dataItem.FindControl("chkSelection")).Checked)
						{
							sbContentIds.Append(((Label)dataItem.FindControl("lblContentId")).Text.Trim() + ",");
						}
					}
					// When no row is checked, ArcIdList keeps its earlier value.
					if (sbContentIds.Length > 0)
						batchModule.ArcIdList = sbContentIds.ToString().Trim(',');

					if (!string.IsNullOrEmpty(ctlPages.SelectedValue))
					{
						batchModule.SetSelectedCategoryId(Convert.ToInt32(ctlPages.SelectedValue));
					}
				}

				DotNetNuke.Web.Client.ClientResourceManagement.ClientResourceManager.RegisterStyleSheet(this.Page, ControlPath + "css/viewcategories.css");
				DotNetNuke.Framework.jQuery.RequestHoverIntentRegistration();
				DotNetNuke.Web.Client.ClientResourceManagement.ClientResourceManager.RegisterScript(this.Page, ControlPath + "scripts/ViewCategoriesScript.js");
			}
			catch (Exception exc)
			{
				Exceptions.ProcessModuleLoadException(this, exc);
			}
		}

		#endregion

	}
}
