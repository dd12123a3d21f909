/*
 * Handles the category tree's editing events: renaming a node in place, toggling whole-tree
 * expansion, filling in a node's children when it expands, and creating categories in bulk from a
 * slash-separated text box. Renaming and bulk creation check permissions before they change stored
 * categories, and both finish by reselecting a node through SelectCategoryNode. Bulk creation
 * first builds a list of pending entries, then creates them in order. That order lets an indented
 * entry take an earlier entry one level up as its parent. For SharePoint-typed entries, the remote
 * library or folder is created before the local record.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Web.UI.WebControls;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Objects;
using System.Collections.Generic;
using DotNetNuke.Common.Utilities;
using CategoryController = CategoryData.CategoryController;

namespace GalvaRio.ContentManager
{
	public partial class EditCategories : ContentManagerModuleBase
	{
		/// <summary>
        /// Node edit
        /// </summary>
        protected void CtlCategoriesNodeEdit(object sender, RadTreeNodeEditEventArgs e)
        {
            var objCategories = new CategoryController();
            // The node's Value holds the category id, and int.Parse throws if it is not numeric.
            var objCategory = objCategories.GetCategory(int.Parse(e.Node.Value), PortalId, false, "");
            // A missing category or a lack of edit permission ends the handler before any save or
            // reselection.
            if (objCategory == null || !CategoryPermissionController.HasEditPermission(objCategory))
                return;

            // The candidate path is built from the new name under the same parent and culture, so
            // a rename that would collide or produce an invalid path is rejected before anything
            // changes.
            if (IsValidSeoName(e.Text) && IsValidCategoryPath(objCategory, CategoryController.GetCategoryPath(objCategory.ParentId, PortalId, objCategory.CultureCode, e.Text)))
            {
                objCategory.CategoryName = e.Text;
                objCategory.CategoryPath = CategoryController.GetCategoryPath(objCategory.ParentId, PortalId, objCategory.CultureCode, e.Text);
                objCategories.UpdateCategory(objCategory, true, true);
            }
            else
            {
                // On rejection the node shows the stored name again: HTML-encoded for display, and
                // raw in e.Text.
                e.Node.Text = System.Web.HttpUtility.HtmlEncode(objCategory.CategoryName);
                e.Text = objCategory.CategoryName;
            }

            SelectCategoryNode(objCategory.CategoryID);
        }

		/// <summary>
        /// Expands the tree.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void OnExpandTreeClick(object sender, EventArgs e)
        {
            var cmd = (LinkButton)sender;
            // CommandName holds the toggle state, and lowercasing lets "expandTree" match
            // "expandtree".
            if (cmd.CommandName.ToLower() != "expandtree")
            {
                // Collapsing everything hides the whole tree, so the first root node is reopened;
                // this needs at least one root node to exist.
                ctlPages.CollapseAllNodes();
                ctlPages.Nodes[0].Expanded = true;
                cmd.CommandName = "expandTree";
                cmdExpandTree.Text = LocalizeString("ExpandTree");
                return;
            }
            ctlPages.ExpandAllNodes();
            cmd.CommandName = "collapseTree";
            cmdExpandTree.Text = LocalizeString("CollapseTree");
        }

		/// <summary>
        /// Expand the specified tree node for Category.
        /// </summary>
        /// <param name="sender">
        /// Sender.
        /// </param>
        /// <param name="e">
        /// Event argument.
        /// </param>
        protected void CtlCategoryNodesExpand(object sender, RadTreeNodeEventArgs e)
        {
            var bHasChildren = false;

            // Children are marked as present only when the count attribute exists and the
            // hascategories attribute parses as true.
            if (e.Node.Attributes["numberofcategoriesnodes"] != null && bool.Parse(e.Node.Attributes["hascategories"]))
            {
                bHasChildren = true;
            }

            PopulateCategoryNodes(e.Node, bHasChildren);
        }

		/// <summary>
        /// Creates new categories in bulk
        /// </summary>
        protected void OnCreateCategoryClick(object sender, EventArgs e)
        {
            var archiveName = "";
            // ValidateArchiveUrl fills FunctionLevel by reference, and the content-type rules
            // below apply only when that check succeeds.
            if (ValidateArchiveUrl(HttpContext.Current.Request.Url, ref FunctionLevel, ref archiveName))
            {
                // At site level only the default content type may be used, so the dropdown is
                // reset and nothing is created.
                if (FunctionLevel.ToLower() == "site" && Convert.ToInt16(ddlBaseType.SelectedValue) != GetModuleSettings().GetDefaultTypeId())
                {
                    ShowWarningMessage(Localization.GetString("DefaultTypeRequired.Text", SharedResourceFilePath()));
                    ddlBaseType.SelectedValue = GetModuleSettings().GetDefaultTypeId().ToString();
                    return;
                }

                // The SharePoint content type is accepted only at the sharepoint function level.
                if (FunctionLevel.ToLower() != "sharepoint" && Convert.ToInt16(ddlBaseType.SelectedValue) == GetModuleSettings().GetSharePointContentTypeId())
                {
                    ShowWarningMessage(Localization.GetString("SharePointTypeNotAllowed.Text", SharedResourceFilePath()));
                    ddlBaseType.SelectedValue = GetModuleSettings().GetDefaultTypeId().ToString();
                    return;
                }
            }

            // Backslashes become slashes so either separator splits names, for example "A\B/C"
            // gives A, B and C; line breaks are removed without a separator, so separate lines
            // join into one name.
            var sName = txtBulk.Text;
            sName = sName.Replace("\\", "/");
            sName = sName.Replace(Environment.NewLine, "");
            sName = sName.Replace("\r", string.Empty).Trim();

            // The whole normalized string is validated once, before it is split.
            if (!IsValidSeoName(sName))
                return;

            var names = sName.Split('/');
            // The button's CommandArgument carries the parent id; -1 means the portal root.
            var parentId = Convert.ToInt32(((LinkButton)sender).CommandArgument);
            var objCategories = new CategoryController();

            CategoryInfo objParentCategory = null;
            if (parentId != -1)
            {
                objParentCategory = objCategories.GetCategory(parentId, PortalId, true, "");
                if (!CategoryPermissionController.HasAddPermission(objParentCategory))
                    return;
            }
            else
            {
                // Creating at the root requires the administrator role. The parent is then an
                // in-memory placeholder with id -1, path "/" and id path "-1", and it is not
                // saved.
                if (!PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName))
                    return;
                objParentCategory = new CategoryInfo();
                objParentCategory.CategoryName = PortalSettings.PortalName;
                objParentCategory.CategoryID = -1;
                objParentCategory.CategoryPath = "/";
                objParentCategory.CateIDPath = "-1";
            }

            List<CategoryInfo> categoriesToCreate = new List<CategoryInfo>();

            foreach (string name in names)
            {
                var info = new CategoryInfo() { CategoryName = name };
                info.PortalID = PortalId;
                info.ParentId = parentId;
                info.ContentTypeId = Convert.ToInt32(ddlBaseType.SelectedValue);
                // The level is the position of the last indent marker plus one. For example, with
                // a one-character marker repeated twice at the start, the last index is 1, so the
                // level is 2. Names without a leading marker are level 0.
                if (name.StartsWith(CyreTroCmsConstants.TAB_INDENT))
                {
                    info.Level = name.LastIndexOf(CyreTroCmsConstants.TAB_INDENT) + 1;
                }
                else
                {
                    info.Level = 0;
                }
                categoriesToCreate.Add(info);
            }

            #region Logic to create categories on Sharepoint

            // index is the current entry's position, which lets FindCategoryIdAtLevel look back
            // through earlier entries for a parent.
            var index = -1;
            foreach (var info in categoriesToCreate)
            {
                index++;
                // Each entry has its own try block, so a failure shows an error and processing
                // moves on. Indented entries below a failed one may then find no parent.
                try
                {
                    CategoryInfo categoryInfo = null;

                    // A remote library or folder is created only when both the parent and the new
                    // entry use the SharePoint content type.
                    if (objParentCategory.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId() && info.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
                    {
                        var sharePoint = new SharePointController();
                        var userName = "";
                        var password = "";
                        GetSPNameAndPassword(ref userName, ref password);

                        // When the parent's URL equals its library path, the parent is a library
                        // root and a new library is created.
                        if (objParentCategory.ServerRelativeUrl == objParentCategory.SharePointLibraryPath)
                        {
                            categoryInfo = sharePoint.CreateDocumentLibrary(objParentCategory.SharePointSubSite, info.CategoryName, userName, password);
                        }
                        else
                        {
                            var parent = objParentCategory;
                            string strSubSite = objParentCategory.ServerRelativeUrl.Trim(new char[] { '/' });
                            // The first URL segment is dropped. For example, "/sites/Docs/Folder/"
                            // trims to "sites/Docs/Folder" and becomes "Docs/Folder", so the
                            // folder path is "Docs/Folder/Name".
                            strSubSite = strSubSite.Substring(objParentCategory.ServerRelativeUrl.Trim(new char[] { '/' }).IndexOf("/") + 1);
                            string path = strSubSite + "/" + info.CategoryName;
                            if (parent.SharePointLibraryPath != parent.ServerRelativeUrl)
                            {
                                // The folder call needs the library's Guid, which comes from the
                                // root category above a nested folder.
                                parent = SharePointController.GetRootCategory(parent);
                            }
                            categoryInfo = sharePoint.AddNewFolder(objParentCategory.SharePointSubSite, new Guid(parent.SPId), path, userName, password);
                        }
                    }

                    // Indented names lose every marker and are attached to the nearest earlier
                    // entry one level up. Unindented names go directly under parentId.
                    info.CategoryID = info.CategoryName.StartsWith(CyreTroCmsConstants.TAB_INDENT) ?
                        CreateCateFromParent(objParentCategory, info.CategoryName.Replace(CyreTroCmsConstants.TAB_INDENT, ""),
                        FindCategoryIdAtLevel(categoriesToCreate, index, info.Level - 1), Convert.ToInt32(ddlBaseType.SelectedValue)) :
                        CreateCateFromParent(objParentCategory, info.CategoryName,
                        parentId, Convert.ToInt32(ddlBaseType.SelectedValue));

                    // The record is reloaded after creation because its id path can only be
                    // computed once it has a stored id.
                    var updatedCategory = objCategories.GetCategory(info.CategoryID, info.PortalID, true, "");
                    updatedCategory.CateIDPath = CategoryController.GetCategoryIDPath(updatedCategory);
                    if (info.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
                    {
                        // The site is inherited from the parent. The remaining remote identifiers
                        // are copied only if a remote object was actually created.
                        updatedCategory.SharePointSite = objParentCategory.SharePointSite;
                        if (categoryInfo != null)
                        {
                            updatedCategory.SharePointSubSite = categoryInfo.SharePointSubSite;
                            updatedCategory.SharePointLibraryPath = categoryInfo.SharePointLibraryPath;
                            updatedCategory.SPId = categoryInfo.SPId;
                            updatedCategory.ServerRelativeUrl = categoryInfo.ServerRelativeUrl;
                        }
                    }
                    objCategories.UpdateCategory(updatedCategory, false, true);
                }
                catch (Exception ex)
                {
                    ShowErrorMessage(ex.ToString());
                }
            }

            #endregion

            // Split always returns at least one element, so the first entry exists. Its id picks
            // the node to select, and the parent is the fallback when that id is Null.NullInteger.
            var newCateParenId = Convert.ToInt32(categoriesToCreate[0].CategoryID);

            if (newCateParenId == Null.NullInteger)
                newCateParenId = parentId;

            // The text box is cleared only after every entry has been processed.
            txtBulk.Text = string.Empty;
            SelectCategoryNode(newCateParenId);
        }
	}
}
