/*
 * Shows the recycle bin of a category's SharePoint subsite in a grid and lets the user restore or
 * permanently delete the checked rows. OnInit reads the "tab" and "page" query values into fields.
 * OnLoad uses the tab to find the category and its subsite, then binds that subsite's recycle bin
 * items to the grid. Each row gets an icon as it binds. Both buttons act on the checked rows by
 * their item ID, regenerate the categories for the tab, and redirect back to the same tab and
 * page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Common;
using Telerik.Web.UI;
using Microsoft.SharePoint.Client;
using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager.Controls
{
    public partial class SharePointRecycleBin : ContentManagerModuleBase {
        /// <summary>
        /// Starts at -1 but OnInit always overwrites it, and Convert.ToInt32 turns a missing "tab"
        /// value into 0, not -1.
        /// </summary>
        int selectedTab = -1;
        int selectedPageNumber = 1;
        #region Event Handlers

        protected override void OnInit(EventArgs e) {
            this.LocalResourceFile = "~/DesktopModules/ContentManager/Controls/SharePointRecycleBin.ascx.resx";

            base.OnInit(e);

            // Handlers are attached in OnInit so they are in place before postback events are
            // raised.
            this.cmdRestore.Click += new EventHandler(this.cmdRestore_Click);
            this.cmdDelete.Click += new EventHandler(this.cmdDelete_Click);
            this.contentGrid.ItemDataBound += new GridItemEventHandler(this.contentGrid_ItemDataBound);

            // A missing parameter gives 0, but a non-numeric value makes Convert.ToInt32 throw a
            // FormatException.
            selectedTab = Convert.ToInt32(Request.Params["tab"]);
            selectedPageNumber = Convert.ToInt32(Request.Params["page"]);
            // Cancel goes back to the tab and page the user came from, the same URL both buttons
            // redirect to after they act.
            hlCancel.NavigateUrl = Globals.NavigateURL(TabId, "", String.Format("tab={0}", selectedTab), String.Format("page={0}", selectedPageNumber));
        }

        private void cmdDelete_Click(object sender, EventArgs e) {
            SharePointController sp = new SharePointController();
            string SharePointAdminUsername = "";
            string SharePointAdminPassword = "";
            // Both strings start empty and are filled through the ref parameters.
            GetSPNameAndPassword(ref SharePointAdminUsername, ref SharePointAdminPassword);

            // The category is looked up only to get the SharePoint subsite whose recycle bin is
            // acted on.
            CategoryInfo category = new CategoryData.CategoryController().GetCategory(selectedTab, this.PortalId, false, this.CultureCode);

            foreach (GridDataItem item in contentGrid.Items) {
                var checkBox = (CheckBox)item.FindControl("cbSelectAllItems");
                // Because of the break, the body runs at most once per row, so each checked row is
                // deleted once.
                while (checkBox.Checked == true) {
                    var lblSPRecycleBinItemID = (Label)item.FindControl("lblSPRecycleBinItemID");
                    // The hidden label holds the recycle bin item ID that was bound to the row.
                    sp.DeleteRecycledItem(lblSPRecycleBinItemID.Text, category.SharePointSubSite, SharePointAdminUsername, SharePointAdminPassword);
                    break;
                }

            }

            // The redirect turns the postback into a fresh GET, so OnLoad binds the grid again and
            // deleted items drop out of it.
            RegenerateAllCategoriesForWeb(selectedTab);
            Response.Redirect(Globals.NavigateURL(TabId, "", String.Format("tab={0}", selectedTab), String.Format("page={0}", selectedPageNumber)));
        }

        private void cmdRestore_Click(object sender, EventArgs e) {
            SharePointController sp = new SharePointController();
            string SharePointAdminUsername = "";
            string SharePointAdminPassword = "";
            GetSPNameAndPassword(ref SharePointAdminUsername, ref SharePointAdminPassword);

            CategoryInfo category = new CategoryData.CategoryController().GetCategory(selectedTab, this.PortalId, false, this.CultureCode);

            foreach (GridDataItem item in contentGrid.Items) {
                var checkBox = (CheckBox)item.FindControl("cbSelectAllItems");

                while (checkBox.Checked == true) {
                    var lblSPRecycleBinItemID = (Label)item.FindControl("lblSPRecycleBinItemID");
                    sp.RestoreRecycledItem(lblSPRecycleBinItemID.Text, category.SharePointSubSite, SharePointAdminUsername, SharePointAdminPassword);
                    break;
                }
            }
            // As with delete, the redirect makes OnLoad rebind, so restored items leave the grid.
            RegenerateAllCategoriesForWeb(selectedTab);
            Response.Redirect(Globals.NavigateURL(TabId, "", String.Format("tab={0}", selectedTab), String.Format("page={0}", selectedPageNumber)));
        }


        private void contentGrid_ItemDataBound(object sender, GridItemEventArgs e) {
            // Header, footer and other non-data rows have no SharePointRecycleItemInfo behind them
            // and are skipped.
            if (e.Item.ItemType == GridItemType.AlternatingItem
                                || e.Item.ItemType == GridItemType.Item) {
                var typedItem = (SharePointRecycleItemInfo)e.Item.DataItem;
                var lblSPFileIcon = (Image)e.Item.FindControl("lblSPFileIcon");
                // Folders and lists get fixed icons. Every other item type gets an icon chosen
                // from its file extension.
                switch (typedItem.ItemType) {
                    case RecycleBinItemType.Folder:
                        lblSPFileIcon.ImageUrl = SPFolderIcon;
                        break;
                    case RecycleBinItemType.List:
                        lblSPFileIcon.ImageUrl = SPLibraryIcon;
                        break;
                    default:
                        lblSPFileIcon.ImageUrl = GetSPFileIcon(typedItem.ExtensionName);
                        break;

                }
            }
        }

        /// <summary>
        /// The grid is bound only on the first request. On a postback, the click handlers read the
        /// checkboxes from rows the grid already holds.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Test for a PostBack.
            if (!Page.IsPostBack)
            {

                SharePointController spControl = new SharePointController();
                string SharePointAdminUsername = "";
                string SharePointAdminPassword = "";
                GetSPNameAndPassword(ref SharePointAdminUsername, ref SharePointAdminPassword);
                var category = new CategoryData.CategoryController().GetCategory(selectedTab, this.PortalId, false, this.CultureCode);

                var categories = CategoryData.CategoryController.GetCategories(this.PortalId, "");
                var thisCategory = categories.Where(item => item.ServerRelativeUrl == category.SharePointLibraryPath).FirstOrDefault();
                // Items come from the subsite's recycle bin, fetched with the admin credentials
                // loaded above.
                var items = spControl.GetRecycleBinItems(category.SharePointSubSite, SharePointAdminUsername, SharePointAdminPassword);
                this.contentGrid.DataSource = items;
                this.contentGrid.DataBind();
            }
        }


        #endregion
    }
}
