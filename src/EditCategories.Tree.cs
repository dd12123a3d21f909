/*
 * Builds the category tree shown in the editor: a root node plus a recycle-bin node, filled from
 * LoadCategoryList and then restored to a saved selection. LoadCategoryTree decides where each
 * category goes: under the bin if deleted, otherwise under the root, but only direct children of a
 * configured root category, or only level-0 categories when there is none. ConfigureNode turns
 * each node's state into string attributes named Can*, which record what the user may do with it.
 * SelectCategoryNode rebuilds the whole tree before selecting and binding a category, so selection
 * always reflects freshly loaded data.
 */
using System;
using System.Data;
using DotNetNuke;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using GalvaRio;
using Lookup;
using Telerik.Web.UI;
using DotNetNuke.Entities.Content.Taxonomy;
using CategoryData;

namespace GalvaRio.ContentManager
{
    public partial class EditCategories : ContentManagerModuleBase
    {
        /// <summary>
        /// Node values follow one scheme: "-2" is the bin, "-1" is the portal root, and any other
        /// value is a category ID, which FindNodeByValue later relies on.
        /// </summary>
        private void LoadCategoryTree()
        {
            #region Categories

            // Clearing first lets the method be called again, as SelectCategoryNode does, without
            // adding duplicate root and bin nodes.
            ctlPages.Nodes.Clear();
            PortalController.GetActivePortalLanguage(base.PortalId);

            RadTreeNode nodePortal = new RadTreeNode();

            // recycle bin node
            RadTreeNode nodeBin = new RadTreeNode();
            nodeBin.Text = Localization.GetString("Bin", base.LocalResourceFile);
            nodeBin.ImageUrl = IconBin;
            nodeBin.Value = "-2";
            nodeBin.Expanded = false;
            nodeBin.AllowEdit = false;
            nodeBin.EnableContextMenu = true;
            nodeBin.AllowDrag = false;
            nodeBin.AllowDrop = true;
            // ConfigureNode reads this attribute, so it must be set before the call below; with
            // it, every Can* flag on the bin comes out False.
            nodeBin.Attributes.Add("IsInRecycle", "True");
            ConfigureNode(ref nodeBin, null);

            // "-1" means no root category is configured and the portal itself is the root; any
            // other value is parsed as a category ID.
            string parentTaxonomyId = "-1";
            if (base.Settings["PortalCategory"] != null)
                parentTaxonomyId = Convert.ToString(base.Settings["PortalCategory"]);

            if (parentTaxonomyId == "-1")
            {   // the portal is the root
                nodePortal.Text = base.PortalSettings.PortalName;
                nodePortal.ImageUrl = IconPortal;
                nodePortal.Value = "-1";
                nodePortal.Expanded = true;
                nodePortal.AllowEdit = false;
                nodePortal.EnableContextMenu = true;
                nodePortal.AllowDrag = false;
                nodePortal.AllowDrop = true;
                nodePortal.Attributes.Add("isPortalRoot", "True");
                // Because isPortalRoot is already set, ConfigureNode allows only view and, for
                // members of the administrator role, delete.
                ConfigureNode(ref nodePortal, null);
            }
            else
            {   // the configured category is the root
                CategoryController vocabulary = new CategoryController();
                CategoryInfo parentCategory = vocabulary.GetCategory(Convert.ToInt32(parentTaxonomyId), -1, false, "");
                // ConfigureNode is not called in this branch, so a category root carries no Can*
                // attributes; if the lookup returns null the node stays blank but is still added
                // to the tree.
                if (parentCategory != null)
                {
                    nodePortal.Text = parentCategory.CategoryName;
                    nodePortal.ImageUrl = IconPortal;
                    nodePortal.Value = parentCategory.CategoryID.ToString();
                    nodePortal.Expanded = true;
                    nodePortal.EnableContextMenu = true;
                    nodePortal.PostBack = false;
                }
            }

            RadTreeNode nodeCategories;

            foreach (CategoryInfo category in LoadCategoryList())
            {
                bool regenerated = false;
                // Categories of the SharePoint content type are regenerated first; any exception
                // is swallowed and leaves regenerated false, which later stops their children from
                // being loaded.
                if (category.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
                {
                    try
                    {
                        RegenerateAllCategoriesForWeb(category.CategoryID);
                        regenerated = true;
                    }
                    catch (Exception)
                    {
                        // do nothing as sync fails
                    }
                }

                // Check the user has security to view category
                if (!CategoryAccess.CanAddCategoryContent(base.UserId, category, base.PortalId))
                    continue;

                // Deleted categories go under the bin, so this check runs before the
                // root-placement rules below and ends with continue.
                if (category.IsDeleted) //whether it has been deleted
                {
                    // get the parent of the deleted category
                    CategoryInfo cat = new CategoryController().GetCategory(category.ParentId, base.PortalId, false, "");
                    // Short-circuit order matters: a top-level deleted category (ParentId -1) is
                    // listed without touching cat; otherwise it is skipped when its parent is also
                    // deleted.
                    if (category.ParentId != -1 && cat.IsDeleted)
                        continue;

                    nodeCategories = new RadTreeNode();
                    nodeCategories.Text = String.Format(EditCategories.Resources.TaxonomyFormat, category.CategoryName, BuildCategoryLabel(category));
                    nodeCategories.Value = category.CategoryID.ToString();
                    nodeCategories.AllowEdit = true;
                    nodeCategories.ImageUrl = GetCategoryIconUrl(category);
                    nodeCategories.AllowDrag = false;

                    nodeCategories.Attributes.Add("allowEdit", "false");
                    ConfigureNode(ref nodeCategories, category);
                    nodeBin.Nodes.Add(nodeCategories);
                    // Bin entries are the only place PopulateCategoryNodes is called with true.
                    PopulateCategoryNodes(nodeCategories, true);
                    continue;
                }

                // With a configured root, for example PortalCategory 12, only categories whose
                // ParentId is 12 are added here.
                if (parentTaxonomyId != "-1")
                {
                    if (category.ParentId != Convert.ToInt32(parentTaxonomyId))
                        continue;

                    nodeCategories = new RadTreeNode();
                    nodeCategories.Text = String.Format(EditCategories.Resources.TaxonomyRestrictedFormat, category.CategoryName, BuildCategoryLabel(category));
                    nodeCategories.Value = category.CategoryID.ToString();
                    nodeCategories.AllowEdit = true;
                    nodeCategories.ImageUrl = GetCategoryIconUrl(category);
                    ConfigureNode(ref nodeCategories, category);
                    PopulateCategoryNodes(nodeCategories, false);
                    nodePortal.Nodes.Add(nodeCategories);
                }
                else
                {
                    // Without a configured root, only level-0 categories are added here.
                    if (category.Level != 0) //root level only
                        continue;

                    nodeCategories = new RadTreeNode();
                    nodeCategories.Text = String.Format(EditCategories.Resources.TaxonomyDeletedItemOption, category.CategoryName, BuildCategoryLabel(category));
                    nodeCategories.Value = category.CategoryID.ToString();
                    nodeCategories.AllowEdit = true;
                    nodeCategories.ImageUrl = GetCategoryIconUrl(category);
                    ConfigureNode(ref nodeCategories, category);
                    // A SharePoint category whose regeneration failed is still shown but gets no
                    // child nodes.
                    if (category.ContentTypeId != GetModuleSettings().GetSharePointContentTypeId() || regenerated)
                        PopulateCategoryNodes(nodeCategories, false);
                    nodePortal.Nodes.Add(nodeCategories);
                }
            }

            #endregion

            // The root is added before the bin, so the bin is always the second top-level node.
            ctlPages.Nodes.Add(nodePortal);
            ctlPages.Nodes.Add(nodeBin);
            // The saved selection is applied only on first load, not on postback.
            if (GetViewStateText() != null && !(Page.IsPostBack))
            {
                try
                {
                    // If no node matches the saved value, this dereference throws and the
                    // exception goes to ProcessModuleLoadException, leaving nothing selected.
                    ctlPages.FindNodeByValue(GetViewStateText()).Selected = true;
                    ctlPages.FindNodeByValue(GetViewStateText()).ExpandParentNodes();
                    // A non-numeric saved value makes Convert.ToInt32 throw, so pnlBulk is hidden
                    // only when the value is a number.
                    Convert.ToInt32(GetViewStateText());
                    pnlBulk.Visible = false;
                }
                catch (Exception ex)
                {
                    Exceptions.ProcessModuleLoadException(this, ex);
                }
            }
        }

        /// <summary>
        /// Later checks apply only when no earlier one matched: portal root, then recycle bin, then
        /// deleted, then archive, then a null category, then visibility. bool.Parse throws if any
        /// of these attributes holds text other than True or False.
        /// </summary>
        private void ConfigureNode(ref Telerik.Web.UI.RadTreeNode e, CategoryInfo o)
        {
            bool add = true;
            bool view = true;
            bool edit = true;
            bool delete = true;
            bool other = false;
            bool hide = true;
            bool show = true;
            bool rename = true;
            bool share = true;
            // For an ordinary category these defaults allow everything except purge and restore;
            // only CanHide or CanMakeVisible is then turned off.
            bool restore = false;
            bool syndicate = true;

            if (e.Attributes["isPortalRoot"] != null
                && bool.Parse(e.Attributes["isPortalRoot"]))
            {
                add = false;
                view = true;
                edit = false;
                delete = PortalSecurity.IsInRole(base.PortalSettings.AdministratorRoleName);
                other = false;
                hide = false;
                show = false;
                rename = false;
                share = false;
                restore = false;
                syndicate = false;
            }
            else if (e.Attributes["IsInRecycle"] != null
                && bool.Parse(e.Attributes["IsInRecycle"]))
            {
                add = false;
                view = false;
                edit = false;
                delete = false;
                other = false;
                hide = false;
                show = false;
                rename = false;
                share = false;
                restore = false;
                syndicate = false;
            }
            else if (e.Attributes["deleted"] != null
                && bool.Parse(e.Attributes["deleted"]))
            {
                add = false;
                view = true;
                edit = false;
                delete = false;
                other = true;
                hide = false;
                show = false;
                rename = false;
                share = false;
                restore = true;
                syndicate = false;
            }
            else if (e.Attributes["archive"] != null
                && bool.Parse(e.Attributes["archive"]))
            {
                add = false;
                view = false;
                edit = false;
                delete = false;
                other = true;
                hide = false;
                show = false;
                rename = false;
                share = false;
                restore = false;
                syndicate = false;
            }
            else if (o == null)
            {
                add = false;
                view = false;
                edit = false;
                delete = false;
                other = false;
                hide = false;
                show = false;
                rename = false;
                share = false;
                restore = false;
                syndicate = false;
            }
            else if (o.IsVisible)
            {
                show = false;
            }
            else
            {
                hide = false;
            }

            // Flags are stored as bool.ToString text ("True" or "False"), the same form bool.Parse
            // reads back above.
            e.Attributes.Add("CanAdd", add.ToString());
            e.Attributes.Add("CanView", view.ToString());
            e.Attributes.Add("CanEdit", edit.ToString());
            e.Attributes.Add("CanDelete", delete.ToString());
            e.Attributes.Add("CanPurge", other.ToString());
            e.Attributes.Add("CanHide", hide.ToString());
            e.Attributes.Add("CanMakeVisible", show.ToString());
            e.Attributes.Add("CanRename", rename.ToString());
            e.Attributes.Add("CanShare", share.ToString());
            e.Attributes.Add("CanRestore", restore.ToString());
            e.Attributes.Add("CanSyndicate", syndicate.ToString());
            // The tree's inline edit follows the computed edit flag, so only ordinary categories
            // can be edited inline.
            e.AllowEdit = edit;
        }

        private void SelectCategoryNode(int vid)
        {
            // The tree is rebuilt before searching, so a category just created or moved can be
            // found by its ID.
            LoadCategoryTree();
            Telerik.Web.UI.RadTreeNode node = ctlPages.FindNodeByValue(vid.ToString());
            if (node != null)
            {
                node.Selected = true;
                node.ExpandParentNodes();
            }
            // Controls are bound to vid even when no matching node was found.
            BindCategoryToControls(vid);
        }
    }
}
