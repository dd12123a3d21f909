/*
 * Handles the category tree's events on a DotNetNuke module page: node clicks, context-menu
 * commands, drag-and-drop moves, expand/collapse-all and on-demand child loading. Clicks and menu
 * commands load a category or archive view into the content panel. They then call
 * UpdateArchiveLinks, which sets the four archive links from the flags the tree stores as string
 * attributes on each node. Menu commands first save the node value through SetViewStateText and
 * check a CategoryAccess permission before changing data. Commands that add, remove or reorder
 * nodes rebuild the whole tree with BuildCategoryTree before any node in it is looked up again.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Framework;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using Telerik.Web.UI;
using System.Text;
using Microsoft.ApplicationBlocks.Data;
using CategoryData;


namespace GalvaRio.ContentManager
{
    public partial class ViewCategories : ContentManagerModuleBase, IActionable
    {
        /// <summary>
        /// Checks the node's flags in a fixed order (archive, hide, editable, deleted), and the
        /// first true flag decides the result. For example, a node marked both archive and deleted
        /// gets the archive layout, with only the remove link shown. A missing attribute counts as
        /// false. A present value that bool.Parse cannot read, anything other than "true" or
        /// "false" in any case, throws FormatException.
        /// </summary>
        private void UpdateArchiveLinks(RadTreeNode node)
        {
            if ((node.Attributes["archive"] != null) && bool.Parse(node.Attributes["archive"]))
            {
                addArchiveLink.Visible = false;
                removeArchiveLink.Visible = true;
                restoreArchiveLink.Visible = false;
                delArchiveLink.Visible = false;
                return;
            }

            // Hidden nodes only hide the content panel and return early, so the link visibility
            // from the previous selection stays as it was.
            if ((node.Attributes["hide"] != null) && bool.Parse(node.Attributes["hide"]))
            {
                pnlContent.Visible = false;
                return;
            }

            if ((node.Attributes["editable"] != null) && bool.Parse(node.Attributes["editable"]))
            {
                Convert.ToInt32(node.Value);
                addArchiveLink.Visible = false;
                removeArchiveLink.Visible = true;
                restoreArchiveLink.Visible = false;
                delArchiveLink.Visible = false;
                return;
            }

            // Deleted nodes reload their own category view here before the restore and delete
            // links are shown.
            if ((node.Attributes["deleted"] != null) && bool.Parse(node.Attributes["deleted"]))
            {
                LoadCategoryView(Convert.ToInt32(node.Value), currentPage, GetModuleSettings().GetItemsPerPage());

                addArchiveLink.Visible = false;
                removeArchiveLink.Visible = false;
                restoreArchiveLink.Visible = true;
                delArchiveLink.Visible = true;
                return;
            }

            // No flag matched: an ordinary category gets the add and remove links.
            Convert.ToInt32(node.Value);
            addArchiveLink.Visible = true;
            removeArchiveLink.Visible = true;
            restoreArchiveLink.Visible = false;
            delArchiveLink.Visible = false;
        }

        /// <summary>
        /// Chooses which view to load from the clicked node's flags, then always updates the
        /// archive links, even for root nodes, which load no view.
        /// </summary>
        protected void CtlTypesNodeClick(object sender, RadTreeNodeEventArgs e)
        {
            // The node value is parsed before any flag is checked, so a non-numeric value throws
            // before any view loads.
            var nId = Convert.ToInt32(e.Node.Value);

            // For nodes flagged NodeClickDesactivate, only members of the Administrators role get
            // a view; everyone else sees only the link update.
            if (e.Node.Attributes["NodeClickDesactivate"] != null && bool.Parse(e.Node.Attributes["NodeClickDesactivate"]))
            {
                if (PortalSecurity.IsInRole("Administrators"))
                {
                    LoadArchiveView(nId, false, currentPage, GetModuleSettings().GetItemsPerPage(), "", "", "", "");
                }
            }
            else if (!(e.Node.Attributes["root"] != null && bool.Parse(e.Node.Attributes["root"])))
            {
                if (e.Node.Attributes["archive"] != null && bool.Parse(e.Node.Attributes["archive"]))
                {
                    LoadArchiveView(nId, true, currentPage, GetModuleSettings().GetItemsPerPage(), "", "", "", "");
                }
                else if (e.Node.Attributes["deleted"] != null && bool.Parse(e.Node.Attributes["deleted"]))
                {
                    LoadCategoryView(Convert.ToInt32(e.Node.Value), currentPage, GetModuleSettings().GetItemsPerPage());
                }
                else
                {
                    LoadArchiveView(nId, false, currentPage, GetModuleSettings().GetItemsPerPage(), "", "", "", "");
                }
            }

            UpdateArchiveLinks(e.Node);
        }

        /// <summary>
        /// Dispatches on the lowercased menu item value, so "MoveUp" and "moveup" match the same
        /// case. Each command runs only if the current user passes its CategoryAccess check;
        /// otherwise nothing changes.
        /// </summary>
        protected void CtlTypesContextMenuItemClick(object sender, RadTreeViewContextMenuEventArgs e)
        {
            // The node value is saved before the category is fetched, so later lookups through
            // GetViewStateText start from the clicked node.
            SetViewStateText(e.Node.Value);
            var objCourse = new CategoryController();
            var catInfo = objCourse.GetCategory(int.Parse(e.Node.Value), PortalId, false, "");

            switch (e.MenuItem.Value.ToLower())
            {
                case "edit":
                    if (CategoryAccess.CanEditCategory(UserId, catInfo, PortalId))
                    {
                        Response.Redirect(EditUrl("catid", catInfo.CategoryID.ToString(), "Categories"));
                    }
                    break;
                case "showall":
                    if (CategoryAccess.CanAddCategoryContent(UserId, catInfo, PortalId))
                    {
                        pnlContent.Visible = true;
                        // -1 is used as the category id when the lookup returned no category.
                        var viewCategoryId = -1;
                        if (catInfo != null)
                        {
                            viewCategoryId = catInfo.CategoryID;
                        }

                        LoadArchiveView(viewCategoryId, false, currentPage, GetModuleSettings().GetItemsPerPage(), "", "", "", "");
                        UpdateArchiveLinks(e.Node);
                    }
                    break;
                case "removealllanguages":
                    if (CategoryAccess.CanPublishCategory(UserId, catInfo, PortalId))
                    {
                        // The flag is set on the object before DeleteCategory receives it. This
                        // command passes true as the last argument, where "remove" below passes
                        // false.
                        catInfo.IsDeleted = true;
                        CategoryController.DeleteCategory(catInfo, PortalSettings, UserId, true);
                        // The tree is rebuilt before the parent is looked up, so FindNodeByValue
                        // searches the refreshed nodes. The parent is then selected, its ancestors
                        // are expanded so it is in view, and its archive view is loaded.
                        BuildCategoryTree();

                        var parentId = catInfo.ParentId;
                        SetViewStateText(parentId.ToString());
                        ctlPages.FindNodeByValue(GetViewStateText()).Selected = true;
                        ctlPages.FindNodeByValue(GetViewStateText()).ExpandParentNodes();
                        LoadArchiveView(catInfo.ParentId, false, currentPage, GetModuleSettings().GetItemsPerPage(), "", "", "", "");

                        ShowSuccessMessage(string.Format(Localization.GetString("CategoryRemovedAllLanguages.Text", LocalResourceFile), catInfo.CategoryName));
                    }
                    break;
                case "movetoarchive":
                    if (CategoryAccess.CanPublishCategory(UserId, catInfo, PortalId))
                    {
                        CategoryController.ToArchive(catInfo.CategoryID, PortalSettings, UserId);

                        BuildCategoryTree();

                        // A category whose ParentId is DotNetNuke's null integer has no parent to
                        // select, so only the success message is shown.
                        if (catInfo.ParentId != Null.NullInteger)
                        {
                            int categoryId = catInfo.ParentId;
                            SetViewStateText(categoryId.ToString());
                            ctlPages.FindNodeByValue(GetViewStateText()).Selected = true;
                            ctlPages.FindNodeByValue(GetViewStateText()).ExpandParentNodes();
                            LoadArchiveView(catInfo.ParentId, false, currentPage, GetModuleSettings().GetItemsPerPage(), "", "", "", "");
                        }

                        ShowSuccessMessage(string.Format(Localization.GetString("CategoryArchived.Text", LocalResourceFile), catInfo.CategoryName));
                    }
                    break;
                case "moveup":
                    if (CategoryAccess.CanApproveCategory(UserId, catInfo, PortalId))
                    {
                        // Reordering changes only the tree, so the rebuild shows the new position
                        // and no view is reloaded.
                        objCourse.MoveCategory(catInfo, CategoryMoveOperation.Up);

                        BuildCategoryTree();
                    }
                    break;
                case "movedown":
                    if (CategoryAccess.CanApproveCategory(UserId, catInfo, PortalId))
                    {
                        objCourse.MoveCategory(catInfo, CategoryMoveOperation.Down);

                        BuildCategoryTree();
                    }
                    break;
                case "changeview":
                    if (CategoryAccess.CanApproveCategory(UserId, catInfo, PortalId))
                    {
                        // Hides the category (IsVisible false); "toggleonmenu" below sets it back
                        // to true. Both reload the category's own archive view afterwards.
                        catInfo.IsVisible = false;
                        objCourse.UpdateCategory(catInfo, true, true);

                        LoadArchiveView(catInfo.CategoryID, false, currentPage, GetModuleSettings().GetItemsPerPage(), "", "", "", "");

                        ShowSuccessMessage(string.Format(Localization.GetString("CategoryHidden.Text", LocalResourceFile), catInfo.CategoryName));
                    }
                    break;
                case "toggleonmenu":
                    if (CategoryAccess.CanApproveCategory(UserId, catInfo, PortalId))
                    {
                        catInfo.IsVisible = true;
                        objCourse.UpdateCategory(catInfo, true, true);

                        LoadArchiveView(catInfo.CategoryID, false, currentPage, GetModuleSettings().GetItemsPerPage(), "", "", "", "");

                        ShowSuccessMessage(string.Format(Localization.GetString("MoveChildren.Text", LocalResourceFile), catInfo.CategoryName));
                    }
                    break;
                case "moveonarchive":
                    if (CategoryAccess.CanApproveCategory(UserId, catInfo, PortalId))
                    {
                        // Saves the category unchanged, then reloads its view and shows the
                        // message for this command.
                        objCourse.UpdateCategory(catInfo, true, true);

                        LoadArchiveView(catInfo.CategoryID, false, currentPage, GetModuleSettings().GetItemsPerPage(), "", "", "", "");
                        ShowSuccessMessage(string.Format(Localization.GetString("MoveChildrenOnArchive.Text", LocalResourceFile), catInfo.CategoryName));
                    }

                    break;

                case "moveout":
                    if (CategoryAccess.CanApproveCategory(UserId, catInfo, PortalId))
                    {
                        objCourse.UpdateCategory(catInfo, true, true);

                        LoadArchiveView(catInfo.CategoryID, false, currentPage, GetModuleSettings().GetItemsPerPage(), "", "", "", "");
                        ShowSuccessMessage(string.Format(Localization.GetString("CategoryMove.Text", LocalResourceFile), catInfo.CategoryName));
                    }

                    break;

                case "remove":
                    if (CategoryAccess.CanApproveCategory(UserId, catInfo, PortalId))
                    {
                        // After the delete, the view is reloaded for the same category id, not for
                        // its parent as in "removealllanguages".
                        catInfo.IsDeleted = true;
                        CategoryController.DeleteCategory(catInfo, PortalSettings, UserId, false);

                        LoadArchiveView(catInfo.CategoryID, false, currentPage, GetModuleSettings().GetItemsPerPage(), "", "", "", "");

                        ShowSuccessMessage(string.Format(Localization.GetString("CategoryRemoved.Text", LocalResourceFile), catInfo.CategoryName));
                    }

                    break;
            }
        }

        /// <summary>
        /// Only members of the portal's administrator role can move categories by dragging. A drop
        /// with no destination node, for example outside the tree, does nothing.
        /// </summary>
        protected void CtlTypesNodeDrop(object sender, RadTreeNodeDragDropEventArgs e)
        {
            if (PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName))
            {
                var sourceNode = e.SourceDragNode;
                var destNode = e.DestDragNode;
                var dropPosition = e.DropPosition;

                if (destNode != null)
                {
                    // When several nodes are selected, each one is moved to the same destination
                    // with the same drop position, one after another in SelectedNodes order.
                    if (sourceNode.TreeView.SelectedNodes.Count > 1)
                    {
                        foreach (RadTreeNode node in sourceNode.TreeView.SelectedNodes)
                        {
                            MoveCategoryNode(dropPosition, node, destNode);
                        }
                    }
                    else
                    {
                        MoveCategoryNode(dropPosition, sourceNode, destNode);
                    }

                    // The destination is expanded so the moved nodes are visible.
                    destNode.Expanded = true;

                    // Selection is reset across the whole tree, leaving only the node or nodes
                    // whose value matches the dragged node's value selected.
                    foreach (var node in ctlPages.GetAllNodes())
                    {
                        node.Selected = node.Value == e.SourceDragNode.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles between expanding and collapsing the whole tree. The next action is stored in
        /// the button's CommandName, so each click reverses the previous one, and the button text
        /// is switched to match.
        /// </summary>
        protected void OnExpandTreeClick(object sender, EventArgs e)
        {
            var control = (LinkButton)sender;
            if (control.CommandName.ToLower() == "showall")
            {
                ctlPages.ExpandAllNodes();
                control.CommandName = "hideall";
                cmdExpandTree.Text = LocalizeString("cmdExpandTreeHide.Text");
            }
            else
            {
                ctlPages.CollapseAllNodes();
                // After collapsing, the first top-level node is reopened so its direct children
                // stay visible.
                ctlPages.Nodes[0].Expanded = true;
                control.CommandName = "showall";
                cmdExpandTree.Text = LocalizeString("cmdExpandTree.Text");
            }
        }

        /// <summary>
        /// Loads a node's children when it is expanded, rather than building them all up front.
        /// </summary>
        protected void CtlTypesNodeExpand(object sender, RadTreeNodeEventArgs e)
        {
            // A node with no archive attribute is treated as not archived. The flag is passed on
            // to AddChildCategoryNodes together with the node.
            var bIsArchive = false;
            if (e.Node.Attributes["archive"] != null)
                bIsArchive = bool.Parse(e.Node.Attributes["archive"]);

            AddChildCategoryNodes(e.Node, bIsArchive);
        }
    }
}
