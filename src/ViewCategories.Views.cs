/*
 * Fills the module's content grid and pager for one category, using either a SharePoint document
 * library or locally stored archives, and sets up the toolbar links to match the category's type
 * and the user's rights. LoadArchiveView picks its branch by comparing the category's content type
 * with the module's SharePoint content type setting. LoadArchiveView and LoadCategoryView both put
 * the fetched rows in the shared SyncLock member, bind contentGrid to it, select the category's
 * node in ctlPages and set the pager's total, page size and current page. RedirectIfUnauthorized
 * turns away users who have edit permission on neither the tab nor the module.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Security;
using System.Security.Principal;
using System.Text;

using DotNetNuke.Common.Lists;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security;
using DotNetNuke.UI.Modules;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Web.UI.WebControls;
using Telerik.Web.UI;
using Telerik.Web.UI.Calendar;

using GalvaRio.ContentManager.Controls;
using GalvaRio.ContentManager.Components.Business;
using System.Data;
using System.Linq;

using Microsoft.SharePoint.Client;


namespace GalvaRio.ContentManager
{
	public partial class ViewCategories : ContentManagerModuleBase, IActionable
	{
        #region Private Methods
        /// <summary>
        /// Loads the content view.
        /// </summary>
        private void LoadArchiveView(int catID, bool includeAnalytics, int pageNum, int pageSize, string columnName = "", string columnValue = "", string sortColumn = "", string sortValue = "")
        {
            // The context keeps the loaded category so that its MatchesLibraryPath predicate can
            // be used further down to find the library category.
            CategoryContext context = new CategoryContext();
            context.category = new CategoryData.CategoryController().GetCategory(catID, PortalId, true, "");

            // The rights check runs before the null check, and either failure returns before
            // anything is bound, leaving pnlContent as it was.
            if (!CategoryAccess.CanAddCategoryContent(UserId, context.category, PortalId))
            {
                return;
            }
            if (context.category == null)
            {
                return;
            }

            CategoryInfo category = context.category;
            pnlContent.Visible = true;

            if (category.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
            {
                #region SharePoint Docs
                // The SharePoint listing ignores the column filter and sort arguments, so the
                // search panel is hidden and the hidden id field is cleared.
                arcIdDictionary.Value = "";
                SearchControlPanel.Visible = false;

                // A library folder whose path is the tail of the subsite hides the panel and
                // returns before binding; for example, subsite "/sites/docs" with
                // ServerRelativeUrl "/docs" stops here. An empty ServerRelativeUrl also stops
                // here, because EndsWith of an empty string is true.
                if (category.SharePointSubSite.EndsWith(category.ServerRelativeUrl))
                {
                    pnlContent.Visible = false;
                    return;
                }
                pnlContent.Visible = true;

                #region Upload Link
                // No upload link is offered at the library root.
                if (string.IsNullOrEmpty(category.ServerRelativeUrl) || category.ServerRelativeUrl == "/")
                {
                    uploadArchive.Visible = false;
                }
                else
                {
                    uploadArchive.Visible = true;
                    // The page number travels with the upload URL so the popup can return to the
                    // same page.
                    string uFile = ModuleContext.EditUrl("ArticleId", category.CategoryID.ToString(), "ManageDocument", new string[] { "pageNum=" + pageNum.ToString() });

                    int popUpHeight = 300;
                    int popUpWidth = 550;

                    // The onclick popup script is attached only when the portal enables popups.
                    if (PortalSettings.EnablePopUps)
                    {
                        uploadArchive.Attributes.Add("onclick", "return " + UrlUtils.PopUpUrl(uFile, this, PortalSettings, true, false, popUpHeight, popUpWidth));
                    }
                }
                #endregion

                #region Recycle Bin Link
                // Visible is set just before it is tested, so this block always runs in the
                // SharePoint branch.
                remoteRecycleBinLink.Visible = true;
                if (remoteRecycleBinLink.Visible)
                {
                    string remoteRecycleBinUrl = ModuleContext.EditUrl("tab", category.CategoryID.ToString(), "RemoteArchives", new string[] { "page=" + pageNum.ToString() });
                    int recycleHeight = 400;
                    int recycleWidth = 550;
                    if (PortalSettings.EnablePopUps)
                    {
                        remoteRecycleBinLink.Attributes.Add("onclick", "return " + UrlUtils.PopUpUrl(remoteRecycleBinUrl, this, PortalSettings, true, false, recycleHeight, recycleWidth));
                    }
                }
                #endregion

                #region Archive Controls
                addArchiveLink.Visible = true;
                if (addArchiveLink.Visible)
                {
                    string addArchiveUrl = ModuleContext.EditUrl("CateId", category.CategoryID.ToString(), "Pages");
                    int addHeight = 250;
                    int addWidth = 550;
                    if (PortalSettings.EnablePopUps)
                    {
                        addArchiveLink.Attributes.Add("onclick", "return " + UrlUtils.PopUpUrl(addArchiveUrl, this, PortalSettings, true, false, addHeight, addWidth));
                    }
                }

                removeArchiveLink.Visible = true;
                // The client-side delCheck must return true for the click to go ahead; returning
                // false cancels it.
                removeArchiveLink.Attributes.Add("onclick", "return delCheck();");
                #endregion

                #region Copy Link
                copyArchiveLink.Visible = true;
                if (copyArchiveLink.Visible)
                {
                    // The copy and move URLs go into members rather than onto the links, and the
                    // client-side copyCheck and moveCheck decide whether the click proceeds.
                    CopyArchiveUrl = ModuleContext.EditUrl("i", category.CategoryID.ToString(), "Copy");

                    if (PortalSettings.EnablePopUps)
                    {
                        CopyArchiveUrl += "&isPopup=true";
                    }
                    copyArchiveLink.Attributes.Add("onclick", "return copyCheck();");
                }
                #endregion

                #region Move Link
                moveArchiveLink.Visible = true;
                if (moveArchiveLink.Visible)
                {
                    MoveArchiveUrl = ModuleContext.EditUrl("Id", category.CategoryID.ToString(), "Move");
                    if (PortalSettings.EnablePopUps)
                    {
                        MoveArchiveUrl += "&isPopup=true";
                    }
                    moveArchiveLink.Attributes.Add("onclick", "return moveCheck();");
                }
                #endregion

                // GetFileCollection fills fileCount by ref with the total number of files, and the
                // pager uses that total.
                int fileCount = 0;
                SharePointController sharePointController = new SharePointController();
                string spUserName = "";
                string spPassword = "";
                GetSPNameAndPassword(ref spUserName, ref spPassword);
                List<CategoryInfo> categories = LoadLocalizedCategories();
                // Falls back to the current category when no localized category matches the
                // library path, so the fetch always has a library name and URL.
                CategoryInfo libraryCategory = categories.Where(context.MatchesLibraryPath).FirstOrDefault() ?? category;
                // The fetch takes the module's page-size setting, while the pager below takes the
                // pageSize argument.
                SyncLock = sharePointController.GetFileCollection(category.SharePointSubSite, libraryCategory.CategoryName, libraryCategory.ServerRelativeUrl, category.ServerRelativeUrl, category, spUserName, spPassword, pageNum, GetModuleSettings().GetPageSize(), ref fileCount);
                // Selecting the node and expanding its parents makes the tree show the current
                // category.
                ctlPages.FindNodeByValue(catID.ToString()).Selected = true;
                ctlPages.FindNodeByValue(catID.ToString()).ExpandParentNodes();

                ctlPagingControl.Mode = DotNetNuke.UI.WebControls.PagingControlMode.URL;
                ctlPagingControl.TotalRecords = fileCount;
                ctlPagingControl.PageSize = pageSize;
                ctlPagingControl.CurrentPage = pageNum;
                // Only the category travels in the pager links here; for example, catID 42 gives
                // "CategoryId=42".
                StringBuilder q = new StringBuilder(64);
                q.Append("CategoryId=" + catID);
                ctlPagingControl.TabID = TabId;
                ctlPagingControl.QuerystringParams = q.ToString();
                #endregion
            }
            else
            {
                #region Articles
                SearchControlPanel.Visible = true;

                #region Hide Links
                remoteRecycleBinLink.Visible = false;
                uploadArchive.Visible = false;
                copyArchiveLink.Visible = false;
                moveArchiveLink.Visible = false;
                #endregion

                // The same effective user id goes to both the fetch and the count, so the page
                // rows and the pager total agree.
                int userId = GetEffectiveUserId();
                // An empty sortColumn falls back to the module's sort field, and columnName is
                // passed on as the filter.
                SyncLock = FindArchives(PortalId, catID, pageNum, pageSize, sortColumn.Length > 0 ? sortColumn : GetModuleSettings().GetSortField(), columnName, false, includeAnalytics, true, userId, "");
                ctlPages.FindNodeByValue(catID.ToString()).Selected = true;
                ctlPages.FindNodeByValue(catID.ToString()).ExpandParentNodes();
                // Control attributes persist in view state, so this clears any popup onclick set
                // by an earlier SharePoint render before deciding what the link does.
                addArchiveLink.Attributes.Remove("onclick");

                // The link is hidden with CSS display rather than Visible, so it is still rendered
                // and only shown or hidden.
                if (CategoryAccess.CanManageCategory(UserId, category, PortalId))
                {
                    addArchiveLink.Style.Add("display", "inline-block");
                    addArchiveLink.NavigateUrl = ModuleContext.EditUrl("CategoryId", catID.ToString(), "EditArchive");
                }
                else
                {
                    addArchiveLink.Style.Add("display", "none");
                }

                #region Delete Link
                removeArchiveLink.Attributes.Remove("onclick");
                // Deleting is gated by its own permission check, separate from adding.
                if (CategoryAccess.CanManageCategory2(UserId, category, PortalId))
                {
                    removeArchiveLink.Style.Add("display", "inline-block");
                    removeArchiveLink.Attributes.Add("onclick", "return delCheck();");
                }
                else
                {
                    removeArchiveLink.Style.Add("display", "none");
                }
                #endregion

                ctlPagingControl.Mode = DotNetNuke.UI.WebControls.PagingControlMode.URL;
                ctlPagingControl.TotalRecords = CategoryData.CategoryController.GetArchiveCount(PortalId, catID, columnName, false, false, true, userId);
                ctlPagingControl.PageSize = pageSize;
                ctlPagingControl.CurrentPage = pageNum;
                ctlPagingControl.TabID = TabId;
                StringBuilder q = new StringBuilder(64);
                q.Append("CategoryId=" + catID);
                // The presence of the name decides whether a parameter is added, but the value is
                // what is encoded; for example, columnName "Title" with columnValue "a b" gives
                // "CategoryId=42&CN=a+b".
                if (columnName.Length > 0)
                {
                    q.Append("&CN=" + HttpUtility.UrlEncode(columnValue));
                }
                if (sortColumn.Length > 0)
                {
                    q.Append("&T=" + HttpUtility.UrlEncode(sortValue));
                }
                ctlPagingControl.QuerystringParams = q.ToString();
                #endregion
            }
            // Both branches reach this point with SyncLock filled, since the early returns above
            // skip the binding.
            contentGrid.DataSource = SyncLock;
            contentGrid.DataBind();
        }

        /// <summary>
        /// Lists archives for a category view with no add-rights check, passing true for the flags
        /// that LoadArchiveView passes as false.
        /// </summary>
        private void LoadCategoryView(int catID, int pageNum, int pageSize)
        {
            CategoryInfo category = new CategoryData.CategoryController().GetCategory(catID, this.PortalId, true, "");

            pnlContent.Visible = true;
            int userId = GetEffectiveUserId();
            // Category id -1 shows the deleted items; for example, catID -1 filters on "isdeleted
            // = 1", and any other id gives no filter.
            string filter = catID == -1 ? "isdeleted = 1" : "";
            SyncLock = FindArchives(PortalId, catID, pageNum, pageSize, GetModuleSettings().GetSortField(), filter, true, true, true, userId, "");
            contentGrid.DataSource = SyncLock;
            contentGrid.DataBind();

            // Here the links are shown or hidden through Visible, not through CSS display as in
            // LoadArchiveView.
            if (CategoryAccess.CanManageCategory(UserId, category, PortalId))
            {
                addArchiveLink.Visible = true;
                addArchiveLink.NavigateUrl = ModuleContext.EditUrl("CategoryId", catID.ToString(), "EditArchive");
            }
            else
            {
                addArchiveLink.Visible = false;
            }

            #region Delete Link
            // This view uses delArchiveLink, while LoadArchiveView uses removeArchiveLink.
            if (CategoryAccess.CanManageCategory2(UserId, category, PortalId))
            {
                delArchiveLink.Visible = true;
                delArchiveLink.Attributes.Add("onclick", "return delCheck();");
            }
            else
            {
                delArchiveLink.Visible = false;
            }
            #endregion

            // Unlike LoadArchiveView, this selects the node without expanding its parents and
            // leaves the pager's mode, tab and query string as they are.
            ctlPages.FindNodeByValue(catID.ToString()).Selected = true;
            ctlPagingControl.TotalRecords = CategoryData.CategoryController.GetArchiveCount(PortalId, catID, filter, true, true, true, userId);
            ctlPagingControl.PageSize = pageSize;
            ctlPagingControl.CurrentPage = pageNum;
        }

        private void RedirectIfUnauthorized()
        {
            // Edit permission on either the tab or the module is enough to stay.
            if (!TabPermissionController.HasTabPermission("EDIT") && !ModulePermissionController.HasModulePermission(ModuleConfiguration.ModulePermissions, "EDIT"))
            {
                // Passing true ends the response, so nothing after the redirect runs in this
                // request.
                Response.Redirect(DotNetNuke.Common.Globals.NavigateURL("Access Denied"), true);
            }
        }
        #endregion
    }
}
