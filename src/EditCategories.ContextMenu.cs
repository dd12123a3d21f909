/*
 * Handles the category tree's context menu and drag-and-drop on the category edit page. The menu
 * handler loads the clicked category and validates module settings. It then branches on the
 * lowercased menu item value to redirect, bind the edit controls, delete or restore, reorder, open
 * the bulk-add panel, or set visibility and syndication flags, each behind a CategoryAccess
 * permission check. The drop handler runs only for portal administrators. It blocks drags out of
 * the recycle node, turns drops onto it into soft deletes, and otherwise passes each dragged node
 * to HandleNodeDrop. Before a tree reload, both handlers write the node value to be reselected
 * into view state and find that node again from it.
 */
#region

using System;
using System.Web;

using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Localization;

using Telerik.Web.UI;

using GalvaRio.ContentManager.Components.Business;
using ContentManagerUtilities;
using Lookup;

using CategoryController = CategoryData.CategoryController;
#endregion

namespace GalvaRio.ContentManager
{
    public partial class EditCategories : ContentManagerModuleBase
    {

        #region Protected Function
        /// <summary>
        /// Runs when a context menu item is clicked on a tree node. The node's Value holds the
        /// category ID and the menu item's Value names the action.
        /// </summary>
        protected void CtlCategoryContextMenuItemClick(object sender, RadTreeViewContextMenuEventArgs e)
        {
            // Recorded first, so the clicked node is kept in view state even when settings
            // validation below returns early.
            SetViewStateText(e.Node.Value);
            CategoryController objCategoryController = new CategoryController();
            // int.Parse throws if the node value is not numeric. The category is loaded before
            // validation, so the lookup happens even when validation then stops the handler.
            CategoryInfo objCategory = objCategoryController.GetCategory(int.Parse(e.Node.Value), PortalId, false, "");
            string errorMessage = "";
            // errorMessage is filled by reference. On failure it is shown and no menu action runs.
            if (!RequestGate.ValidateModuleSettings(ref errorMessage, this, SharedResourceFilePath()))
            {
                ShowErrorMessage(errorMessage);
                return;
            }

            // Lowercasing makes the comparisons below case-insensitive, so a value of "MoveUp"
            // still matches "moveup".
            string menuValue = e.MenuItem.Value.ToLower();

            if (menuValue == "view")
            {
                if (CategoryAccess.CanAddCategoryContent(UserId, objCategory, PortalId))
                {
                    // Sends the user to the display-order page with a query parameter such as
                    // CategoryId=42 for category 42.
                    Response.Redirect(CategoryAccess.NavigateUrl(GetModuleSettings().GetDisplayOrder(), "", new string[1] { "CategoryId=" + objCategory.CategoryID }));
                }
            }
            else if (menuValue == "edit")
            {
                if (CategoryAccess.CanEditCategory2(UserId, objCategory, PortalId))
                {
                    // The attribute name comes from StringDecoder. When the attribute is present
                    // and parses as true, both panels are hidden and nothing is bound. bool.Parse
                    // throws on anything but true or false.
                    if (e.Node.Attributes[StringDecoder.Decode("", 419834783)] != null)
                    {
                        if (bool.Parse(e.Node.Attributes[StringDecoder.Decode("", 1784199995)]))
                        {
                            pnlDetails.Visible = false;
                            pnlBulk.Visible = false;
                            return;
                        }
                    }

                    // The node is selected before binding so that the tree highlight matches the
                    // details shown.
                    e.Node.Selected = true;
                    BindCategoryToControls(Convert.ToInt32(e.Node.Value));
                }
            }
            else if (menuValue == "delete")
            {
                if (CategoryAccess.CanPublishCategory(UserId, objCategory, PortalId))
                {
                    // Categories of the module's SharePoint content type have their remote folder
                    // or library recycled and then go through ChangeParentCategory. All other
                    // categories are soft-deleted through the IsDeleted flag.
                    if (objCategory.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
                    {
                        SharePointController objSharePoint = new SharePointController();
                        string userName = "";
                        string password = "";
                        // The credentials are filled by reference from the module's stored
                        // SharePoint account.
                        GetSPNameAndPassword(ref userName, ref password);

                        // An empty ServerRelativeUrl means there is no remote item, so the remote
                        // recycle is skipped but the parent change still runs.
                        if (objCategory.ServerRelativeUrl.Trim().Length > 0)
                        {
                            //only delete sharePoint folder
                            if (objCategory.ServerRelativeUrl != objCategory.SharePointLibraryPath)
                            {
                                // A URL that differs from the library path marks a folder inside a
                                // library. The root category supplies that library's SPId.
                                CategoryInfo rootCategory = SharePointController.GetRootCategory(objCategory);
                                objSharePoint.RecycleFolderUnderLibrary(objCategory.SharePointSubSite, rootCategory.SPId, objCategory.ServerRelativeUrl, userName, password);
                            }
                            else
                            {
                                // The URL equals the library path, so the category is the library
                                // itself and is recycled by its name.
                                objSharePoint.RecycleDocumentLibrary(objCategory.SharePointSubSite, objCategory.CategoryName, userName, password);
                            }
                        }

                        CategoryController.ChangeParentCategory(objCategory.CategoryID, PortalSettings, UserId);
                    }
                    else
                    {
                        objCategory.IsDeleted = true;
                        objCategoryController.UpdateCategory(objCategory, false, true);
                    }

                    // The tree is reloaded before the node lookups, so the parent is found among
                    // fresh nodes, then selected, expanded and bound.
                    LoadCategoryTree();
                    if (objCategory.ParentId != Null.NullInteger)
                    {
                        SetViewStateText(objCategory.ParentId.ToString());
                        ctlPages.FindNodeByValue(GetViewStateText()).Selected = true;
                        ctlPages.FindNodeByValue(GetViewStateText()).ExpandParentNodes();
                        BindCategoryToControls(objCategory.ParentId);
                    }
                    else
                    {
                        // A root-level category has no parent to show, so the details panel is
                        // simply hidden.
                        pnlDetails.Visible = false;
                    }

                    ShowSuccessMessage(String.Format(Localization.GetString("CategoryDeleted", this.LocalResourceFile), objCategory.CategoryName));
                }
                else
                {
                    // The category name fills the {0} placeholder of the localized error text.
                    ShowErrorMessage(String.Format(Localization.GetString("CategoryDeleteError", this.LocalResourceFile), objCategory.CategoryName));
                }
            }
            else if (menuValue == "restore")
            {
                if (CategoryAccess.CanPublishCategory(UserId, objCategory, PortalId))
                {
                    // Restore uses the same ChangeParentCategory call as the SharePoint delete
                    // path, followed by the same parent reselection.
                    CategoryController.ChangeParentCategory(objCategory.CategoryID, PortalSettings, UserId);
                    LoadCategoryTree();
                    if (objCategory.ParentId != Null.NullInteger)
                    {
                        SetViewStateText(objCategory.ParentId.ToString());
                        ctlPages.FindNodeByValue(GetViewStateText()).Selected = true;
                        ctlPages.FindNodeByValue(GetViewStateText()).ExpandParentNodes();
                        BindCategoryToControls(objCategory.ParentId);
                    }
                    else
                    {
                        pnlDetails.Visible = false;
                    }

                    ShowSuccessMessage(String.Format(Localization.GetString("CategoryRestored", this.LocalResourceFile), objCategory.CategoryName));
                }
                else
                {
                    ShowErrorMessage(String.Format(Localization.GetString("CategoryRestoreError", this.LocalResourceFile), objCategory.CategoryName));
                }
            }
            else if (menuValue == "moveup")
            {
                if (CategoryAccess.CanApproveCategory(UserId, objCategory, PortalId))
                {
                    // The tree is reloaded after the move so that the new sibling order is
                    // displayed.
                    objCategoryController.MoveCategory(objCategory, CategoryMoveOperation.Up);
                    LoadCategoryTree();
                }
            }
            else if (menuValue == "movedown")
            {
                if (CategoryAccess.CanApproveCategory(UserId, objCategory, PortalId))
                {
                    objCategoryController.MoveCategory(objCategory, CategoryMoveOperation.Down);
                    LoadCategoryTree();
                }
            }
            else if (menuValue == "add")
            {
                // ValidateArchiveUrl fills FunctionLevel and errorMessage by reference. When it
                // succeeds, the level matches the decoded value and at least 6 categories exist,
                // adding is refused with the limit shown as "6". Short-circuiting means
                // LoadCategoryList runs only when the first two conditions hold.
                if (ValidateArchiveUrl(HttpContext.Current.Request.Url, ref FunctionLevel, ref errorMessage)
                    && FunctionLevel.ToLower() == StringDecoder.Decode("", 1752679388)
                    && LoadCategoryList().Count >= 6)
                {
                    string limitMessage = Localization.GetString("CategoryLimit", SharedResourceFilePath());
                    ShowWarningMessage(String.Format(limitMessage, 6.ToString()));
                    pnlBulk.Visible = false;
                    return;
                }

                // The bulk-add panel is gated by CanDeleteCategory. The clicked node's value is
                // stored as the create button's CommandArgument, so the bulk-create handler knows
                // which parent to add under.
                if (CategoryAccess.CanDeleteCategory(UserId, objCategory, PortalId))
                {
                    this.pnlBulk.Visible = true;
                    btnBulkCreate.CommandArgument = e.Node.Value;
                    LoadBaseTypes();

                    // The base type drop-down is preselected with the parent's content type only
                    // when a real category (ID above 0) was loaded.
                    if (objCategory != null && objCategory.CategoryID > 0)
                    {
                        this.ddlBaseType.SelectedValue = objCategory.ContentTypeId.ToString();
                    }

                    // The clicked node is selected, the input box gets focus, and the details
                    // panel is hidden so that only the bulk panel shows.
                    ctlPages.FindNodeByValue(e.Node.Value).Selected = true;
                    txtBulk.Focus();
                    pnlDetails.Visible = false;
                }
                else
                {
                    ShowErrorMessage(String.Format(Localization.GetString("Category_Create_Error", this.LocalResourceFile), objCategory.CategoryName));
                }
            }
            else if (menuValue == "hide")
            {
                if (CategoryAccess.CanApproveCategory(UserId, objCategory, PortalId))
                {
                    // Hide, show and syndicate follow the same pattern: set one flag, persist it,
                    // then reselect the node so the tree reflects the change.
                    objCategory.IsVisible = false;
                    objCategoryController.UpdateCategory(objCategory, true, true);
                    SelectCategoryNode(objCategory.CategoryID);
                    ShowSuccessMessage(String.Format(Localization.GetString("CategoryHidden", this.LocalResourceFile), objCategory.CategoryName));
                }
            }
            else if (menuValue == "show")
            {
                if (CategoryAccess.CanApproveCategory(UserId, objCategory, PortalId))
                {
                    objCategory.IsVisible = true;
                    objCategoryController.UpdateCategory(objCategory, true, true);
                    SelectCategoryNode(objCategory.CategoryID);
                    ShowSuccessMessage(String.Format(Localization.GetString("CategoryShown", this.LocalResourceFile), objCategory.CategoryName));
                }
            }
            else if (menuValue == "syndicate")
            {
                if (CategoryAccess.CanApproveCategory(UserId, objCategory, PortalId))
                {
                    objCategory.Syndicated = true;
                    objCategoryController.UpdateCategory(objCategory, true, true);
                    SelectCategoryNode(objCategory.CategoryID);
                    ShowSuccessMessage(String.Format(Localization.GetString("CategorySyndicated", this.LocalResourceFile), objCategory.CategoryName));
                }
            }
            else if (menuValue == "share")
            {
                if (CategoryAccess.CanApproveCategory(UserId, objCategory, PortalId))
                {
                    // Saves the category as it was loaded, with no field changed first.
                    objCategoryController.UpdateCategory(objCategory, true, true);
                    SelectCategoryNode(objCategory.CategoryID);
                    ShowSuccessMessage(String.Format(Localization.GetString("CategoryShared", this.LocalResourceFile), objCategory.CategoryName));
                }
            }
            else if (menuValue == "purge")
            {
                if (CategoryAccess.CanApproveCategory(UserId, objCategory, PortalId))
                {
                    objCategory.IsDeleted = true;
                    // Purge removes the record through DeleteCategory by ID and portal, instead of
                    // only setting the soft-delete flag.
                    objCategoryController.DeleteCategory(objCategory.CategoryID, PortalId);
                    SelectCategoryNode(objCategory.CategoryID);
                    ShowSuccessMessage(String.Format(Localization.GetString("CategoryPurged", this.LocalResourceFile), objCategory.CategoryName));
                }
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// Runs when tree nodes are dragged and dropped. The drop position and destination decide
        /// where each category goes.
        /// </summary>
        protected void CtlCategoriesNodeDrop(object sender, RadTreeNodeDragDropEventArgs e)
        {
            // Users outside the portal administrator role get no effect and no message.
            if (DotNetNuke.Security.PortalSecurity.IsInRole(this.PortalSettings.AdministratorRoleName))
            {
                RadTreeNode sourceNode = e.SourceDragNode;
                RadTreeNode destNode = e.DestDragNode;
                RadTreeViewDropPosition dropPosition = e.DropPosition;
                CategoryController objCategoryContorller = new CategoryController();
                CategoryInfo objSourceCategory = objCategoryContorller.GetCategory(int.Parse(sourceNode.Value), this.PortalId, false, "");

                // A source node marked IsInRecycle="True" cannot be dragged out of the recycle
                // bin. A prompt is shown instead.
                if (sourceNode.Attributes["IsInRecycle"] != null)
                {
                    if (bool.Parse(sourceNode.Attributes["IsInRecycle"]))
                    {
                        ShowWarningMessage(Localization.GetString("Category_Move_Prompt", LocalResourceFile));
                        return;
                    }
                }

                // A drop outside any node leaves no destination, so nothing changes. This check
                // comes after the recycle check on the source.
                if (destNode == null)
                {
                    return;
                }

                // A drop onto the recycle node soft-deletes the source category, mirroring the
                // menu delete for non-SharePoint categories, including the parent reselection.
                if (destNode.Attributes["IsInRecycle"] != null)
                {
                    if (bool.Parse(destNode.Attributes["IsInRecycle"]))
                    {
                        objSourceCategory.IsDeleted = true;
                        new CategoryController().UpdateCategory(objSourceCategory, false, true);
                        LoadCategoryTree();
                        if (objSourceCategory.ParentId != Null.NullInteger)
                        {
                            SetViewStateText(objSourceCategory.ParentId.ToString());
                            ctlPages.FindNodeByValue(GetViewStateText()).Selected = true;
                            ctlPages.FindNodeByValue(GetViewStateText()).ExpandParentNodes();
                            BindCategoryToControls(objSourceCategory.ParentId);
                        }
                        else
                        {
                            pnlDetails.Visible = false;
                        }

                        ShowSuccessMessage(String.Format(Localization.GetString("CategoryDeleted", LocalResourceFile), objSourceCategory.CategoryName));
                        return;
                    }
                }

                // A destination carrying the decoded attribute set to true refuses the drop, with
                // a warning that names the source category.
                if (destNode.Attributes[StringDecoder.Decode("", 764440778)] != null && bool.Parse(destNode.Attributes[StringDecoder.Decode("", 1373083855)]))
                {
                    ShowWarningMessage(String.Format(Localization.GetString(StringDecoder.Decode("", 32978975), LocalResourceFile), objSourceCategory.CategoryName));
                    return;
                }

                // With several nodes selected, every selected node is moved to the same
                // destination and position, not only the one being dragged.
                if (sourceNode.TreeView.SelectedNodes.Count > 1)
                {
                    foreach (RadTreeNode selectedNode in sourceNode.TreeView.SelectedNodes)
                    {
                        HandleNodeDrop(dropPosition, selectedNode, destNode);
                    }
                }
                else
                {
                    HandleNodeDrop(dropPosition, sourceNode, destNode);
                }

                // The destination is expanded to show what was moved. The loop then leaves only
                // the dragged node selected across the whole tree.
                destNode.Expanded = true;
                foreach (RadTreeNode node in ctlPages.GetAllNodes())
                {
                    node.Selected = node.Value == e.SourceDragNode.Value;
                }
            }
        }

        #endregion
    }
}
