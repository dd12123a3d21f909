/*
 * Builds the category tree in a Telerik RadTreeView. The tree has one root node, either for the
 * portal or for a configured top category, and a bin node that holds deleted categories plus a
 * fixed trash entry. BuildCategoryTree walks the localized category list, drops categories the
 * user cannot add content to, and places each one under the root or the bin. AddChildCategoryNodes
 * then fills in descendants recursively through GetCategoriesByParent. GetCategoryIconUrl and
 * GetIcons supply each node's image and the security and visibility markers in its label.
 * BuildCategoryTree may fill the shared FunctionLevel field from the request URL, and
 * AddChildCategoryNodes also reads that field.
 */
namespace GalvaRio.ContentManager
{
    using DotNetNuke.Common.Utilities;
    using DotNetNuke.Services.Exceptions;
    using DotNetNuke.Services.Localization;
    using GalvaRio.ContentManager.Components.Business;
    using Telerik.Web.UI;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using DotNetNuke.Services.FileSystem;

    /// <summary>Displays a tree view of all module categories.</summary>
    public partial class ViewCategories : ContentManagerModuleBase, DotNetNuke.Entities.Modules.IActionable
    {
        /// <summary>Displays the category tree view.</summary>
        private void BuildCategoryTree()
        {
            // Clearing first means a repeated call rebuilds the tree instead of appending a second
            // copy of every node.
            ctlPages.Nodes.Clear();

            // create root node
            var n = new RadTreeNode();

            // Add Trashbin (deleted Categories)
            var nBin = new RadTreeNode();
            nBin.Text = Localization.GetString("DeletedCategories", LocalResourceFile);
            nBin.ImageUrl = IconBin;
            // The bin uses value "-2", the trash entry "-1" and the portal root Null.NullInteger,
            // so those nodes are not stored as category ids.
            nBin.Value = "-2";
            nBin.Expanded = false;
            nBin.AllowEdit = false;
            nBin.EnableContextMenu = true;
            nBin.Attributes.Add("CategoryID", "0");
            SetNodeState(ref nBin, null);

            // The string "-1" stands for no configured portal category; any other value is parsed
            // as the id of the category whose direct children form the top level.
            string portalCategory = "-1"; // store the PortalCategory for the entire portal
            if (base.Settings["PortalCategory"] != null)
            {
                portalCategory = Convert.ToString(base.Settings["PortalCategory"]);
            }

            if (portalCategory == "-1")
            {
                n.Text = base.PortalSettings.PortalName;
                n.ImageUrl = IconPortal;
                n.Value = Null.NullInteger.ToString();
                n.Expanded = true;
                n.AllowEdit = false;
                n.EnableContextMenu = true;
                n.Attributes.Add("CategoryID", "0");
                SetNodeState(ref n, null);
            }
            else
            {
                var controller = new CategoryData.CategoryController();
                CategoryInfo portalRecord = controller.GetCategory(Convert.ToInt32(portalCategory), -1, false, "");
                if (portalRecord != null)
                {
                    n.Text = HttpUtility.HtmlEncode(portalRecord.CategoryName);
                    n.ImageUrl = IconPortal;
                    n.Value = portalRecord.CategoryID.ToString();
                    n.Expanded = true;
                    n.EnableContextMenu = true;
                    n.PostBack = false;
                }
            }

            // show subcategories
            foreach (CategoryInfo cat in LoadLocalizedCategories())
            {
                bool regenerated = false;
                // SharePoint-type categories are synced only when FunctionLevel is
                // "syncsharepoint" in any letter case; otherwise a warning is shown and the
                // category is skipped entirely. Any exception during the sync is caught,
                // regenerated stays false, and the category is still placed.
                if (cat.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
                {
                    try
                    {
                        // FunctionLevel is filled from the current request URL on first need; the
                        // archive URL returned alongside it is not used here.
                        if (string.IsNullOrEmpty(FunctionLevel))
                        {
                            string archiveUrl = "";
                            ValidateArchiveUrl(HttpContext.Current.Request.Url, ref FunctionLevel, ref archiveUrl);
                        }

                        if (FunctionLevel.ToLower() != "syncsharepoint")
                        {
                            ShowWarningMessage(Localization.GetString("SharePointSyncDisabled", SharedResourceFilePath()));
                            continue;
                        }

                        RegenerateAllCategoriesForWeb(cat.CategoryID);
                        regenerated = true;
                    }
                    catch (Exception)
                    {
                    }
                }

                // The permission check runs before placement, so it filters deleted and live
                // categories alike.
                if (!CategoryAccess.CanAddCategoryContent(base.UserId, cat, base.PortalId))
                {
                    continue;
                }

                if (cat.IsDeleted)
                {
                    // A deleted category is skipped when its parent already sits in the bin,
                    // because AddChildCategoryNodes(deletedNode, true) already added it as a
                    // deleted descendant. For example, with deleted 12 under deleted 5, 12 is
                    // skipped if 5 was placed earlier in the list.
                    if (nBin.Nodes.FindNodeByValue(cat.ParentId.ToString(), true) != null)
                    {
                        continue;
                    }

                    var deletedNode = new RadTreeNode();
                    deletedNode.Text = string.Format(@"<b>{0}</b> <span class=""CategoryListingInfo"">{1}</span>", HttpUtility.HtmlEncode(cat.CategoryName), GetIcons(cat));
                    var tmpCatId = cat.CategoryID;
                    deletedNode.Value = tmpCatId.ToString();
                    deletedNode.AllowEdit = true;
                    deletedNode.ImageUrl = GetCategoryIconUrl(cat);
                    deletedNode.Attributes.Add("Deleted", "true");
                    SetNodeState(ref deletedNode, cat);

                    nBin.Nodes.Add(deletedNode);
                    AddChildCategoryNodes(deletedNode, true);
                }
                else if (portalCategory == "-1")
                {
                    // With no portal category, only level-0 categories become direct children of
                    // the root; deeper ones arrive through recursion.
                    if (cat.Level != 0)
                    {
                        continue;
                    }

                    var pagelistItem = new RadTreeNode();
                    pagelistItem.Text = string.Format(@"<b>{0}</b> <span class=""CategoryListingInfo"">{1}</span>", HttpUtility.HtmlEncode(cat.CategoryName), GetIcons(cat));
                    var tmpCatId = cat.CategoryID;
                    pagelistItem.Value = tmpCatId.ToString();
                    pagelistItem.AllowEdit = true;
                    pagelistItem.ImageUrl = GetCategoryIconUrl(cat);
                    SetNodeState(ref pagelistItem, cat);

                    // A SharePoint category gets its subtree only if it was regenerated during
                    // this pass; other types always get theirs.
                    if (cat.ContentTypeId != GetModuleSettings().GetSharePointContentTypeId() || regenerated)
                    {
                        AddChildCategoryNodes(pagelistItem, false);
                    }

                    n.Nodes.Add(pagelistItem);
                }
                else if (cat.ParentId == Convert.ToInt32(portalCategory))
                {
                    var childNode = new RadTreeNode();
                    childNode.Text = string.Format(@"<b>{0}</b> <span class=""CategoryListingInfo"">{1}</span>", HttpUtility.HtmlEncode(cat.CategoryName), GetIcons(cat));
                    var tmpCatId = cat.CategoryID;
                    childNode.Value = tmpCatId.ToString();
                    childNode.AllowEdit = true;
                    childNode.ImageUrl = GetCategoryIconUrl(cat);
                    SetNodeState(ref childNode, cat);

                    AddChildCategoryNodes(childNode, false);
                    n.Nodes.Add(childNode);
                }
            }

            // The root is added before the bin, so the bin appears below it.
            ctlPages.Nodes.Add(n);

            // The trash entry is nested inside the bin and has no context menu, unlike the bin
            // itself.
            var nDel = new RadTreeNode();
            {
                var withBlock = nDel;
                withBlock.Text = Localization.GetString("Trashbin", LocalResourceFile);
                withBlock.ImageUrl = IconDeletedFiles;
                withBlock.Value = "-1";
                withBlock.Expanded = false;
                withBlock.AllowEdit = false;
                withBlock.EnableContextMenu = false;
            }
            nDel.Attributes.Add("CategoryID", "0");
            nDel.Attributes.Add("deleted", "true");
            SetNodeState(ref nDel, null);

            nBin.Nodes.Add(nDel);
            ctlPages.Nodes.Add(nBin);

            // On first load, the node saved in view state is selected and its ancestors are
            // expanded. If no node has that value, FindNodeByValue returns null and the resulting
            // exception goes to ProcessModuleLoadException. A non-numeric value makes
            // Convert.ToInt32 throw, which is reported the same way.
            if (GetViewStateText() != null)
            {
                if (!this.Page.IsPostBack)
                {
                    try
                    {
                        ctlPages.FindNodeByValue(GetViewStateText()).Selected = true;
                        ctlPages.FindNodeByValue(GetViewStateText()).ExpandParentNodes();
                        Convert.ToInt32(GetViewStateText());
                    }
                    catch (Exception exc)
                    {
                        Exceptions.ProcessModuleLoadException(this, exc);
                    }
                }
            }
        }

        /// <summary>Adds the child category nodes of a node to the view.</summary>
        private void AddChildCategoryNodes(RadTreeNode node, bool deleted)
        {
            // Existing children are cleared so that calling this again on the same node rebuilds
            // rather than duplicates.
            node.Nodes.Clear();
            // node.Value must hold an integer category id; int.Parse throws otherwise.
            var parentNode = int.Parse(node.Value);
            // returns a list of categories where the parent is the same as the RadTreeNode.Value
            List<CategoryInfo> catAsList = CategoryData.CategoryController.GetCategoriesByParent(parentNode, PortalId);
            foreach (CategoryInfo cat in catAsList)
            {
                // restore cat function only for resources
                if (cat.ContentTypeId != GetModuleSettings().GetDocumentContentTypeId() && FunctionLevel.ToLower() == "virtualdeletecategory")
                {
                    ShowWarningMessage(Localization.GetString("RestoreResourcesOnly", SharedResourceFilePath()));
                    continue;
                }

                // Both checks keep subtrees consistent: a deleted branch holds only deleted
                // descendants and a live branch only live ones. For example, a live child 8 under
                // deleted 5 is skipped.
                if (cat.ParentId != parentNode || cat.IsDeleted != deleted)
                {
                    continue;
                }

                var childNode = new RadTreeNode();
                {
                    var withBlock = childNode;
                    // Child labels put the name inside the info span with the icons after it,
                    // while top-level labels bold the name and put the icons in the span.
                    childNode.Text = string.Format(@" <span class=""CategoryListingInfo"">{0}</span> {1} ", HttpUtility.HtmlEncode(cat.CategoryName), GetIcons(cat));

                    RadTreeNode localnodeID = childNode;
                    var tmpCatId = cat.CategoryID;
                    localnodeID.Value = tmpCatId.ToString();

                    withBlock.AllowEdit = true;
                    withBlock.ImageUrl = GetCategoryIconUrl(cat);
                }
                SetNodeState(ref childNode, cat);

                // Recursion happens only when the category reports children, which saves a lookup
                // for leaves; its depth equals the depth of the category tree.
                if (cat.ChildCategoryCount > 0)
                {
                    AddChildCategoryNodes(childNode, deleted);
                }

                node.Nodes.Add(childNode);
            }
        }

        /// <summary>Gets the icon url of a category, falling back to its content type.</summary>
        private string GetCategoryIconUrl(CategoryInfo cat)
        {
            // The category's own icon wins, then the content type's icon, then a built-in icon
            // chosen by type. A "FileID=" prefix means the text after its seven characters is a
            // file id resolved by FileManager; for example, "FileID=42" gives Substring(7) = "42".
            // Otherwise every "~/" in the path is removed.
            if (cat.IconFile != null && cat.IconFile != "")
            {
                if (cat.IconFile.StartsWith("FileID="))
                {
                    return FileManager.Instance.GetUrl(FileManager.Instance.GetFile(Convert.ToInt32(cat.IconFile.Substring(7))));
                }
                return cat.IconFile.Replace("~/", "");
            }

            // The content type is looked up by the category's type id, portal and culture.
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(cat.ContentTypeId, cat.PortalID, cat.CultureCode, false);
            if (contentType != null && contentType.IconFile != null && contentType.IconFile != "")
            {
                if (contentType.IconFile.StartsWith("FileID="))
                {
                    return FileManager.Instance.GetUrl(FileManager.Instance.GetFile(Convert.ToInt32(contentType.IconFile.Substring(7))));
                }
                return contentType.IconFile.Replace("~/", "");
            }

            // Fallback order: image, then video, then SharePoint; any other non-document type gets
            // the archive icon, and documents get the document icon.
            if (cat.ContentTypeId == GetModuleSettings().GetImageContentTypeId())
            {
                return IconImage;
            }
            if (cat.ContentTypeId == GetModuleSettings().GetVideoContentTypeId())
            {
                return IconVideo;
            }
            if (cat.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
            {
                return IconSharepoint;
            }
            if (cat.ContentTypeId != GetModuleSettings().GetDocumentContentTypeId())
            {
                return IconArchive;
            }
            return IconDocument;
        }

        /// <summary>Builds the security and visibility icons of a category.</summary>
        private string GetIcons(CategoryInfo cat)
        {
            // Category 0 gets the home icon, and secured categories get the admin, registered or
            // generic secured icon in that order of precedence.
            string icons = "";
            if (cat.CategoryID == 0)
            {
                icons = "<img src=\"" + IconHome + "\" alt=\"\" />";
            }
            else if (IsSecuredCategory(cat))
            {
                if (IsAdminCategory(cat))
                {
                    icons = "<img src=\"" + AdminOnlyIcon + "\" alt=\"\" />";
                }
                else if (IsRegisteredUserCategory(cat))
                {
                    icons = "<img src=\"" + RegisteredUsersIcon + "\" alt=\"\" />";
                }
                else
                {
                    icons = "<img src=\"" + SecuredIcon + "\" alt=\"\" />";
                }
            }

            // Anything that received no icon above, which is a category that is neither 0 nor
            // secured, is marked as open to all users.
            if (icons.Length == 0)
            {
                icons = "<img src=\"" + AllUsersIcon + "\" alt=\"\" />";
            }

            // A hidden category gets a second icon after a non-breaking space; for example, a
            // hidden public category yields the all-users image followed by the hidden-page image.
            if (!cat.IsVisible)
            {
                icons = icons + "&nbsp;<img src=\"" + IconPageHidden + "\" alt=\"\" />";
            }

            return icons;
        }

        /// <summary>Checks that every permission of the category passes the permission filter.</summary>
        private static bool AreAllPermissionsSatisfied(CategoryInfo e)
        {
            // Cast throws InvalidCastException if an element is not a CategoryPermissionInfo, and
            // All returns true for a category with no permissions.
            return e.CategoryPermissions.Cast<CategoryPermissionInfo>().All(IsNotDefaultPermission);
        }
    }
}
