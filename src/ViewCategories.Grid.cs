/*
 * Binds each data row of the content grid and handles the bulk restore, purge and recycle buttons
 * that act on the rows a user has checked. OnGridItemDataBound fills the row labels and sets
 * whether each action control is visible and what it does on click, based on permission checks,
 * the archive's and category's deleted flags and the content type. It also appends one entry per
 * row to the hidden arcIdDictionary field, pairing the checkbox client id with the archive id and
 * permalink. The bulk handlers read the checkbox in cell 3 and the archive id label in cell 2 of
 * every grid item, so they depend on that column layout. Each handler then reloads the view for
 * the category selected in ctlPages.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;
using System.Collections;
using DotNetNuke.Common;
using DotNetNuke.UI.WebControls;
using DotNetNuke.Web.UI.WebControls;
using DotNetNuke.Entities.Modules.Actions;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Controls;
using DotNetNuke.UI.Skins;

using DotNetNuke.Security;
using Telerik.Web.UI;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Instrumentation;
using DotNetNuke.Security.Roles;
using ContentAccess;

using Telerik.Web.UI.GridExcelBuilder;

namespace GalvaRio.ContentManager
{
    public partial class ViewCategories : ContentManagerModuleBase, IActionable
    {
        #region "Bind Data"

        /// <summary>
        /// Runs for every grid item, but only Item and AlternatingItem rows are handled, so header,
        /// footer and pager rows are left alone; DataItem is cast directly to ArchiveInfo.
        /// </summary>
        private void OnGridItemDataBound(object sender, GridItemEventArgs e)
        {

            if (e.Item.ItemType == GridItemType.Item || e.Item.ItemType == GridItemType.AlternatingItem)
            {
                var arc = (ArchiveInfo)e.Item.DataItem;

                Label lblTitle = (Label)e.Item.FindControl("lblTitle");
                if (lblTitle != null)
                {
                    // The label shows at most 40 characters through TruncateWithEllipsis, while
                    // the tooltip keeps the full title.
                    lblTitle.Text = CategoryAccess.TruncateWithEllipsis(arc.Title, 40);
                    lblTitle.ToolTip = arc.Title;
                }

                Label lblCategories = (Label)e.Item.FindControl("lblCategories");
                if (lblCategories != null)
                {
                    if (!string.IsNullOrEmpty(arc.Property))
                    {
                        // Trim(',') strips only leading and trailing commas, so ",News,Sport,"
                        // displays as "News,Sport"; a null or empty Property leaves the label text
                        // unchanged.
                        lblCategories.Text = arc.Property.Trim(',');
                    }

                }
                Label lblCreatedDate = (Label)e.Item.FindControl("lblCreatedDate");
                if (lblCreatedDate != null)
                {
                    // The date is rendered using the module's time format, date format and time
                    // zone offset, read from a fresh GetModuleSettings call for each argument.
                    lblCreatedDate.Text = CategoryAccess.FormatLocalDate(arc.AddedDate, GetModuleSettings().GetTimeFormat(), GetModuleSettings().GetDateFormat(), GetModuleSettings().GetTimeZoneOffset(), false);
                }

                Label lblCategoryName = (Label)e.Item.FindControl("lblCategoryName");
                if (lblTitle != null)
                {
                    lblCategoryName.Text = CategoryAccess.TruncateWithEllipsis(arc.CategoryName, 40);
                    // The tooltip is the full category path with "/" turned into ">" and outer ">"
                    // removed, so "/News/Local/" becomes "News>Local"; this costs one category
                    // lookup per row.
                    lblCategoryName.ToolTip = new CategoryData.CategoryController().GetCategory(arc.CategoryId, PortalId, false, "").CategoryPath.Replace("/", ">").Trim('>');
                }

                var lnkHistory = (HyperLink)e.Item.FindControl("lnkHistory");
                // The history link needs manage permission and requires that neither the archive
                // nor its category is deleted.
                if (CategoryAccess.CanManageArchive(UserId, arc, PortalId) && !arc.IsDeleted && !arc.CateIsDeleted)
                {
                    lnkHistory.Visible = true;
                    lnkHistory.NavigateUrl = GetEditArchiveUrl(arc.ArcId.ToString());
                }
                else
                {
                    lnkHistory.Visible = false;
                }
                // For document rows the plain URL set above is cleared and the click instead calls
                // ViewDocLibrary with the category's SharePointSite joined to the permalink,
                // JavaScript-encoded; this runs only when the link is already visible.
                if (lnkHistory.Visible && arc.ContentTypeId == GetModuleSettings().GetDocumentContentTypeId())
                {
                    lnkHistory.NavigateUrl = "";
                    var objCat = new CategoryData.CategoryController().GetCategory(arc.CategoryId, arc.PortalID, false, "");
                    lnkHistory.Attributes.Add("onclick", "return ViewDocLibrary('" + HttpUtility.JavaScriptStringEncode(objCat.SharePointSite + arc.PermaLink) + "');");
                }

                HyperLink hplCategoryInfo = (HyperLink)e.Item.FindControl("hplCategoryInfo");
                var deleted = (DnnImageButton)e.Item.FindControl("lnkRecycle");
                // Hidden by default; only document rows make it visible below.
                deleted.Visible = false;

                if (arc.ContentTypeId == GetModuleSettings().GetDocumentContentTypeId())
                {
                    hplCategoryInfo.Visible = false;
                    deleted.Visible = true;
                    // Reads back the label text set earlier, so the currentpage parameter carries
                    // the truncated title, not the full one.
                    var title = ((Label)e.Item.FindControl("lblTitle")).Text.Trim();
                    var url = EditUrl("", arc.CategoryId.ToString(), "EditArchive",
                                      String.Format("currentpage={0}", title),
                                      String.Format("time={0}", currentPage));
                    const int popUpWidth = 300;
                    const int popUpHeight = 550;
                    // The popup onclick is attached only when portal popups are enabled; otherwise
                    // the button is still shown but gets no click script here.
                    if (PortalSettings.EnablePopUps)
                    {
                        deleted.Attributes.Add("onclick",
                                              "return " +
                                              UrlUtils.PopUpUrl(url, this, PortalSettings, true, false,
                                                                popUpWidth, popUpHeight));
                    }

                }
                else
                {
                    // Non-document rows show the info link only with view permission and when
                    // neither the archive nor its category is deleted.
                    if (CategoryAccess.CanViewArchive(UserId, arc, PortalId) && !arc.IsDeleted && !arc.CateIsDeleted)
                    {
                        hplCategoryInfo.Visible = true;
                    }
                    else
                    {
                        hplCategoryInfo.Visible = false;
                    }
                }

                var lnkMove = (DnnImageButton)e.Item.FindControl("lnkMove");
                // Needs add permission and a non-deleted category; deleted archives are wired to
                // MoveDeletedContentAction, others to MoveContentAction. Double quotes are
                // stripped from the title before it is JavaScript-encoded.
                if (CategoryAccess.CanAddArchive(UserId, arc, PortalId) && !arc.CateIsDeleted)
                {
                    lnkMove.Visible = true;

                    if (arc.IsDeleted)
                    {
                        lnkMove.Attributes.Add("onclick",
                                               "return MoveDeletedContentAction('" +
                                               HttpUtility.JavaScriptStringEncode(arc.Title.Replace("\"", "")) + "');");
                    }
                    else
                    {
                        lnkMove.Attributes.Add("onclick",
                                               "return MoveContentAction('" +
                                               HttpUtility.JavaScriptStringEncode(arc.Title.Replace("\"", "")) + "');");
                    }
                }
                else
                {
                    lnkMove.Visible = false;
                }

                var lnkRestore = (DnnImageButton)e.Item.FindControl("lnkRestore");
                // Restore appears only for deleted archives whose category is not deleted and only
                // for users with add permission.
                if (CategoryAccess.CanAddArchive(UserId, arc, PortalId) && arc.IsDeleted && !arc.CateIsDeleted)
                {
                    lnkRestore.Visible = true;
                }
                else
                {
                    lnkRestore.Visible = false;
                }

                DnnImageButton lnkEdit = (DnnImageButton)e.Item.FindControl("lnkEdit");
                // Edit visibility depends only on the content type being the document or
                // SharePoint type, with no permission check here.
                if (arc.ContentTypeId == GetModuleSettings().GetDocumentContentTypeId() || arc.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
                {
                    lnkEdit.Visible = true;
                }
                else
                {
                    lnkEdit.Visible = false;
                }

                var chkSelection = (DnnCheckBox)e.Item.FindControl("chkSelection");
                // Entries are comma-separated and each one is "clientId;arcId;permalink"; the
                // field is appended to on every bound row and is not cleared in this method.
                if (arcIdDictionary.Value.Length > 0)
                {
                    arcIdDictionary.Value += ",";
                }
                arcIdDictionary.Value += chkSelection.ClientID + ";" + arc.ArcId + ";" + arc.PermaLink;
            }
            
        }
        #endregion

        /// <summary>
        /// For each checked row, loads the archive in the portal's active language, clears
        /// IsDeleted and saves it through UpdateArchive with the portal's maximum version count.
        /// </summary>
        void RestoreCheckedArchives(object sender, EventArgs e)
        {

            foreach (GridDataItem item in contentGrid.Items)
            {
                if (((DnnCheckBox)item.Cells[3].Controls[1]).Checked)
                {
                    // The archive id comes from the text of the label in cell 2; Convert.ToInt32
                    // throws if that text is not a whole number.
                    int archiveId = Convert.ToInt32(((Label)item.Cells[2].Controls[1]).Text);
                    var arc = archiveController.GetArchive(PortalId, archiveId, false, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalId), true);
                    if (arc != null)
                    {
                        arc.IsDeleted = false;
                    }
                    archiveController.UpdateArchive(arc, archiveController.GetMaxVersions(PortalId), false);
                }
            }
            // The grid is rebuilt only when a category is selected, keeping the paging control's
            // current page and the configured page size.
            if (ctlPages.SelectedValue != null)
            {
                int categoryId = Convert.ToInt32(ctlPages.SelectedValue);
                LoadCategoryView(categoryId, this.ctlPagingControl.CurrentPage, GetModuleSettings().GetItemsPerPage());
            }
            
        }

        /// <summary>
        /// Permanently removes each checked archive, then deletes the files and records of its
        /// images through one shared ImageManagerControl.
        /// </summary>
        void PurgeCheckedArchives(object sender, EventArgs e)
        {
            var imageManager = new ImageManagement.ImageManagerControl(PortalId, TabId);
            foreach (GridDataItem item in contentGrid.Items)
            {
                if (((DnnCheckBox)item.Cells[3].Controls[1]).Checked)
                {
                    string archiveId = ((Label)item.Cells[2].Controls[1]).Text;
                    var arc = archiveController.GetArchive(PortalId, Convert.ToInt32(archiveId), false, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalId), true);

                    archiveController.RemoveArchive(arc);

                    // Images are looked up by archive id after RemoveArchive; for each one the
                    // file is deleted first and then its archive-image record.
                    ArrayList objImages = archiveController.GetArchiveImages(PortalId, Convert.ToInt32(archiveId));
                    foreach (ImageInfo image in objImages)
                    {
                        imageManager.DeleteImageFile(image.ImageName);
                        archiveController.DeleteArchiveImageByArchiveIdandImageId(PortalId,
                                                                                   image.ImageId);
                    }
                }
            }

            if (ctlPages.SelectedValue != null)
            {
                int categoryId = Convert.ToInt32(ctlPages.SelectedValue);
                LoadCategoryView(categoryId, this.ctlPagingControl.CurrentPage, GetModuleSettings().GetItemsPerPage());
            }
        }

        /// <summary>
        /// Recycles the checked rows. The branch is chosen by the content type of the category in
        /// ctlPages' selected node, loaded with CultureCode.
        /// </summary>
        void lnkMove_Click(object sender, EventArgs e)
        {
            int cateId = Convert.ToInt32(ctlPages.SelectedNode.Value);
            CategoryInfo objCate = new CategoryData.CategoryController().GetCategory(cateId, PortalId, false, CultureCode);
            foreach (GridDataItem item in contentGrid.Items)
            {
                if (((DnnCheckBox)item.Cells[3].Controls[1]).Checked)
                {
                    string archiveId = ((Label)item.Cells[2].Controls[1]).Text;
                    // For the SharePoint content type, credentials are filled through
                    // GetSPNameAndPassword's ref parameters, and the file is recycled in the root
                    // category's subsite and library by archive id. The archive view is then
                    // reloaded once per checked item.
                    if (objCate.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
                    {
                        SharePointController spController = new SharePointController();
                        string spName = "";
                        string sPPassword = "";
                        GetSPNameAndPassword(ref spName, ref sPPassword);
                        CategoryInfo parentCate = SharePointController.GetRootCategory(objCate);
                        spController.RecycleFileFromDocumentLibrary(parentCate.SharePointSubSite, parentCate.SPId, archiveId.ToString(), spName, sPPassword);
                        LoadArchiveView(Convert.ToInt32(ctlPages.SelectedValue), false, currentPage, GetModuleSettings().GetItemsPerPage(), ContentTemplateName, RequestedViewState, RequestedLabel, RequestedReturnUrl);
                    }
                    else
                    {
                        // For every other content type, the archive is loaded in the active portal
                        // language and passed to RecycleArchive.
                        var arc = archiveController.GetArchive(PortalId, Convert.ToInt32(archiveId), false, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalId), true);
                        archiveController.RecycleArchive(arc);
                    }
                }
            }
            // After the loop, the archive view is reloaded on the paging control's current page
            // with empty template, view state, label and return URL arguments, and the archive
            // links are refreshed for the selected node.
            if (ctlPages.SelectedValue != null)
            {
                int newCateId = Convert.ToInt32(ctlPages.SelectedValue.ToString());
                LoadArchiveView(newCateId, false, this.ctlPagingControl.CurrentPage, GetModuleSettings().GetItemsPerPage(), "", "", "", "");

                UpdateArchiveLinks(ctlPages.SelectedNode);
            }
        }
    }
}
