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
        private void LoadCategoryTree()
        {
            #region Categories

            ctlPages.Nodes.Clear();
            PortalController.GetActivePortalLanguage(base.PortalId);

            RadTreeNode nodePortal = new RadTreeNode();

            // recycle bin node
            RadTreeNode nodeBin = new RadTreeNode();
            nodeBin.Text = Localization.GetString(StringDecoder.rGmboZA89FE("", 634019131), base.LocalResourceFile);
            nodeBin.ImageUrl = IconBin;
            nodeBin.Value = StringDecoder.rGmboZA89FE("", 78549461);
            nodeBin.Expanded = false;
            nodeBin.AllowEdit = false;
            nodeBin.EnableContextMenu = true;
            nodeBin.AllowDrag = false;
            nodeBin.AllowDrop = true;
            nodeBin.Attributes.Add(StringDecoder.rGmboZA89FE("", 2083763547), StringDecoder.rGmboZA89FE("", 136005599));
            ConfigureNode(ref nodeBin, null);

            string parentTaxonomyId = StringDecoder.rGmboZA89FE("", 1113606856);
            if (base.Settings[StringDecoder.rGmboZA89FE("", 1500985964)] != null)
                parentTaxonomyId = Convert.ToString(base.Settings[StringDecoder.rGmboZA89FE("", 1317967074)]);

            if (parentTaxonomyId == StringDecoder.rGmboZA89FE("", 959283486))
            {   // the portal is the root
                nodePortal.Text = base.PortalSettings.PortalName;
                nodePortal.ImageUrl = IconPortal;
                nodePortal.Value = StringDecoder.rGmboZA89FE("", 995947973);
                nodePortal.Expanded = true;
                nodePortal.AllowEdit = false;
                nodePortal.EnableContextMenu = true;
                nodePortal.AllowDrag = false;
                nodePortal.AllowDrop = true;
                nodePortal.Attributes.Add(StringDecoder.rGmboZA89FE("", 323596873), StringDecoder.rGmboZA89FE("", 1545206468));
                ConfigureNode(ref nodePortal, null);
            }
            else
            {   // the configured category is the root
                CategoryController vocabulary = new CategoryController();
                CategoryInfo parentCategory = vocabulary.GetCategory(Convert.ToInt32(parentTaxonomyId), -1, false, "");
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

                if (category.IsDeleted) //whether it has been deleted
                {
                    // get the parent of the deleted category
                    CategoryInfo cat = new CategoryController().GetCategory(category.ParentId, base.PortalId, false, "");
                    if (category.ParentId != -1 && cat.IsDeleted)
                        continue;

                    nodeCategories = new RadTreeNode();
                    nodeCategories.Text = String.Format(EditCategories.Resources.TaxonomyFormat, category.CategoryName, BuildCategoryLabel(category));
                    nodeCategories.Value = category.CategoryID.ToString();
                    nodeCategories.AllowEdit = true;
                    nodeCategories.ImageUrl = esebQNGNTJT(category);
                    nodeCategories.AllowDrag = false;

                    nodeCategories.Attributes.Add("allowEdit", "false");
                    ConfigureNode(ref nodeCategories, category);
                    nodeBin.Nodes.Add(nodeCategories);
                    PopulateCategoryNodes(nodeCategories, true);
                    continue;
                }

                if (parentTaxonomyId != StringDecoder.rGmboZA89FE("", 860934559))
                {
                    if (category.ParentId != Convert.ToInt32(parentTaxonomyId))
                        continue;

                    nodeCategories = new RadTreeNode();
                    nodeCategories.Text = String.Format(EditCategories.Resources.TaxonomyRestrictedFormat, category.CategoryName, BuildCategoryLabel(category));
                    nodeCategories.Value = category.CategoryID.ToString();
                    nodeCategories.AllowEdit = true;
                    nodeCategories.ImageUrl = esebQNGNTJT(category);
                    ConfigureNode(ref nodeCategories, category);
                    PopulateCategoryNodes(nodeCategories, false);
                    nodePortal.Nodes.Add(nodeCategories);
                }
                else
                {
                    if (category.Level != 0) //root level only
                        continue;

                    nodeCategories = new RadTreeNode();
                    nodeCategories.Text = String.Format(EditCategories.Resources.TaxonomyDeletedItemOption, category.CategoryName, BuildCategoryLabel(category));
                    nodeCategories.Value = category.CategoryID.ToString();
                    nodeCategories.AllowEdit = true;
                    nodeCategories.ImageUrl = esebQNGNTJT(category);
                    ConfigureNode(ref nodeCategories, category);
                    if (category.ContentTypeId != GetModuleSettings().GetSharePointContentTypeId() || regenerated)
                        PopulateCategoryNodes(nodeCategories, false);
                    nodePortal.Nodes.Add(nodeCategories);
                }
            }

            #endregion

            ctlPages.Nodes.Add(nodePortal);
            ctlPages.Nodes.Add(nodeBin);
            if (GetViewStateText() != null && !(Page.IsPostBack))
            {
                try
                {
                    ctlPages.FindNodeByValue(GetViewStateText()).Selected = true;
                    ctlPages.FindNodeByValue(GetViewStateText()).ExpandParentNodes();
                    Convert.ToInt32(GetViewStateText());
                    pnlBulk.Visible = false;
                }
                catch (Exception ex)
                {
                    Exceptions.ProcessModuleLoadException(this, ex);
                }
            }
        }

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
            bool restore = false;
            bool syndicate = true;

            if (e.Attributes[StringDecoder.rGmboZA89FE("", 893992876)] != null
                && bool.Parse(e.Attributes[StringDecoder.rGmboZA89FE("", 502387255)]))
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
            else if (e.Attributes[StringDecoder.rGmboZA89FE("", 255735591)] != null
                && bool.Parse(e.Attributes[StringDecoder.rGmboZA89FE("", 670594751)]))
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
            else if (e.Attributes[StringDecoder.rGmboZA89FE("", 346327759)] != null
                && bool.Parse(e.Attributes[StringDecoder.rGmboZA89FE("", 1438572630)]))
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
            else if (e.Attributes[StringDecoder.rGmboZA89FE("", 771033116)] != null
                && bool.Parse(e.Attributes[StringDecoder.rGmboZA89FE("", 477856075)]))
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

            e.Attributes.Add(StringDecoder.rGmboZA89FE("", 1028277650), add.ToString());
            e.Attributes.Add(StringDecoder.rGmboZA89FE("", 1748383697), view.ToString());
            e.Attributes.Add(StringDecoder.rGmboZA89FE("", 734884693), edit.ToString());
            e.Attributes.Add(StringDecoder.rGmboZA89FE("", 1588326357), delete.ToString());
            e.Attributes.Add(StringDecoder.rGmboZA89FE("", 1082989654), other.ToString());
            e.Attributes.Add(StringDecoder.rGmboZA89FE("", 845489425), hide.ToString());
            e.Attributes.Add(StringDecoder.rGmboZA89FE("", 1821710576), show.ToString());
            e.Attributes.Add(StringDecoder.rGmboZA89FE("", 456428254), rename.ToString());
            e.Attributes.Add(StringDecoder.rGmboZA89FE("", 1966584254), share.ToString());
            e.Attributes.Add(StringDecoder.rGmboZA89FE("", 1833071021), restore.ToString());
            e.Attributes.Add(StringDecoder.rGmboZA89FE("", 2137380248), syndicate.ToString());
            e.AllowEdit = edit;
        }

        private void SelectCategoryNode(int vid)
        {
            LoadCategoryTree();
            Telerik.Web.UI.RadTreeNode node = ctlPages.FindNodeByValue(vid.ToString());
            if (node != null)
            {
                node.Selected = true;
                node.ExpandParentNodes();
            }
            BindCategoryToControls(vid);
        }
    }
}
