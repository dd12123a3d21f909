/*
 * Fills the archive edit form from an ArchiveInfo and keeps the image and download-link grids in
 * step with stored data. BindArchive copies the archive's fields into the form controls. It then
 * compares Archive.ContentTypeId against the module settings' image, document and video type ids
 * to decide which extra editor to fill, calling BindImages or BindDownloadLinks. BindHistory and
 * BindVersions fill their grids from the history repository and archive controller. OnImageCommand
 * applies a grid command, renumbers the archive's images to consecutive OrderIndex values from 1,
 * and rebinds the grid. OnImageItemDataBound then dresses each image row.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.UI.WebControls;
using DotNetNuke.UI.UserControls;
using DotNetNuke.Web.UI.WebControls;
using ContentTagHelpers;
using GalvaRio.ContentManager.Components;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Controls;
using GalvaRio.ContentManager.TypeImages;
using ImageManagement;
using Telerik.Web.UI;

namespace GalvaRio.ContentManager
{
    public partial class EditArchive : ContentManagerModuleBase
    {
        private void BindHistory(ArchiveInfo objArchive)
        {
            // Both history containers are hidden in DirectPublish mode before the early return, so
            // they stay hidden in that mode.
            dnnSitePanelEditHTMLHistory.Visible = (GetViewStateEditView() != DisplayMode.DirectPublish);
            fsEditHtmlHistory.Visible = (GetViewStateEditView() != DisplayMode.DirectPublish);

            if (GetViewStateEditView() == DisplayMode.DirectPublish)
                return;
            ArrayList historyData = historyRepository.GetArchiveLogs(objArchive.ItemId);
            dgHistory.DataSource = historyData;
            dgHistory.DataBind();
            // Outside DirectPublish, the history containers show only when at least one log entry
            // exists, overriding the assignments above.
            dnnSitePanelEditHTMLHistory.Visible = (historyData.Count > 0);
            fsEditHtmlHistory.Visible = (historyData.Count > 0);
        }

        private void BindVersions(int itemId, string cultureCode)
        {
            // Lists the versions of this item in the given culture within the current portal.
            var versions = archiveController.GetArchives(PortalId, itemId, cultureCode);
            dgVersions.DataSource = versions;
            dgVersions.DataBind();
        }

        private void BindArchive(ArchiveInfo archive)
        {
            // Property holds comma-separated checkbox values; for example "a,c" selects the items
            // valued a and c, and empty segments such as those from "" or "a,,c" are skipped.
            string[] properties = archive.Property.Split(',');

            for (int i = 0; i < properties.Length; i++)
            {
                string item = properties[i];
                if (item.Length > 0)
                    cblProperty.Items.FindByValue(item).Selected = true;
            }

            lblCurrentWorkflowInUse.Text = Localize(archive.WorkflowName);
            lblCurrentWorkflowState.Text = Localize(archive.StateName);
            // Summary and content pass through NormalizeHtmlLinks with the portal settings before
            // they reach the editors.
            txtSummary.Text = CategoryAccess.NormalizeHtmlLinks(PortalSettings, archive.Summary);
            txtContent.Text = CategoryAccess.NormalizeHtmlLinks(PortalSettings, archive.ArcContent);

            //Title
            arcTitle.Text = archive.Title;
            arcShortTitle.Text = archive.ShortTitle;
            txtSEOTitle.Text = archive.SEOTitle;

            arcLitPic.FilePath = archive.Litpic;
            arcPubDate.Value = archive.PubDate;
            arcStartDate.Value = archive.StartDate;
            var endTime = archive.EndDate;
            // An end date in year 9999 means no end date, so the end-date control is left unset;
            // for example 9999-12-31 shows an empty field.
            if (endTime.Year != 9999)
            {
                arcEndDate.Value = archive.EndDate;
            }

            //Metadata
            arcKeyword.Value = archive.Keywords;
            arcDescription.Value = archive.Description;

            arcMoney.Text = archive.Money.ToString();
            arcAuthor.Text = archive.Author;
            arcSource.Text = archive.Source;
            arcCreator.Text = archive.CreateByUserName;
            txtClick.Text = archive.Click.ToString();

            chkAllowComments.Checked = archive.AllowComments;
            txtPermaLink.Text = archive.PermaLink;
   
            // With no archive id in the request (-1), the download-image box takes its default
            // from the module settings' GetShowInMenu; otherwise it shows the archive's stored
            // flag.
            if (GetArchiveIdFromRequest() == -1)
                chkDownloadImage.Checked = GetModuleSettings().GetShowInMenu();
            else
                chkDownloadImage.Checked = archive.DownloadImage;
            //metadata
            chkDisplayCopyright.Checked = archive.DisplayCopyright;
            txtCopyright.Text = archive.Copyright;
            txtCommentCount.Text = archive.CommentCount.ToString();
            //Tag
            tbTags.Text = TagQueries.JoinArchiveTagNames(archive.ArcId, PortalController.GetActivePortalLanguage(PortalId));

            lblCurrentVersion.Text = archive.Version.ToString();

            // These type checks read the Archive property, not the archive parameter. The images
            // grid shows only for the image content type.
            if (Archive.ContentTypeId == GetModuleSettings().GetImageContentTypeId())
            {
                imagesGrid.Visible = true;
                BindImages();
            }
            else
            {
                imagesGrid.Visible = false;
            }

            // The document content type shows the download-links grid and fills the type-document
            // editor when a record exists for this archive.
            if (Archive.ContentTypeId == GetModuleSettings().GetDocumentContentTypeId())
            {
                linksGrid.Visible = true;
                BindDownloadLinks();
                var typeDocument = TypeDocumentController.GetTypeDocumentByArchiveId(Archive.ArcId, PortalId);
                if (typeDocument != null)
                    editTypeDocumentControl.DisplayTypeDocument(typeDocument);
            }
            else
            {
                linksGrid.Visible = false;
            }

            // The video type has no else branch, so the video editor is left untouched for other
            // content types.
            if (Archive.ContentTypeId == GetModuleSettings().GetVideoContentTypeId())
            {
                var typeVideo = TypeVideoController.GetTypeVideo(PortalId, archive.ArcId);
                if (typeVideo != null)
                    editTypeVideoControl.BindVideoInfo(typeVideo);
            }
               
                
            cbPermissionControl.Checked = archive.PermissionControl;
            // ArcID is always passed to the permissions grid, but the grid is bound only when
            // permission control is on.
            dgPermissions.ArcID = archive.ArcId;
            if (archive.PermissionControl)
            {
                dgPermissions.DataBind();
            }
             
        }

        private void BindImages()
        {
            if (GetTypeImages() != null)
            {
                // The loop breaks after one pass, so it binds only when at least one image exists.
                // The first row loses its move-up button and the last row its move-down; with one
                // image, both are hidden on the same row.
                while (GetTypeImages().Count > 0)
                {
                    imagesGrid.DataSource = GetTypeImages();
                    imagesGrid.DataBind();
                    imagesGrid.Items[0].FindControl("btnMoveUp").Visible = false;
                    imagesGrid.Items[GetTypeImages().Count - 1].FindControl("btnMoveDown").Visible = false;
                    break;
                }
            }
        }

        private void BindDownloadLinks()
        {
            var list = TypeDocumentController.GetDownloadLinksByArchiveId(Archive.ArcId, Archive.CultureCode, PortalId);
            // An empty list returns before binding, so the grid keeps whatever it was last bound
            // to.
            if (list.Count <= 0) return;
            linksGrid.DataSource = list;
            linksGrid.DataBind();

            linksGrid.Items[0].FindControl("btnMoveUp").Visible = false;
            linksGrid.Items[list.Count - 1].FindControl("btnMoveDown").Visible = false;
        }

        private void OnImageCommand(object sender, GridCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Delete":
                    {
                        new ImageManagerControl(PortalId, TabId);
                        int imageId = Convert.ToInt32(e.CommandArgument);
                        // The command argument carries the image id of the clicked row.
                        TypeImageService.DeleteTypeImageByImageId(PortalId, imageId);
                    }
                    break;
                case "MoveUp":
                    {
                        // Walking images in ascending OrderIndex, previousImage ends up as the
                        // image just before the target; it starts at the list's first element.
                        var previousImage = GetTypeImages()[0];
                        foreach (var typeImageInfo in GetTypeImages().OrderBy(image => image.OrderIndex))
                        {
                            if (typeImageInfo.ImageID != Convert.ToInt32(e.CommandArgument))
                            {
                                previousImage = typeImageInfo;
                                continue;
                            }
                            // An image already at position 1 cannot move up; this return also
                            // skips the renumbering and rebinding below.
                            if (typeImageInfo.OrderIndex == 1) return;
                            var temp = typeImageInfo;
                            // Swaps positions with the predecessor. For example, with orders
                            // 1,2,3, moving the third image makes it 2 and the former second 3.
                            // temp refers to the same object.
                            typeImageInfo.OrderIndex -= 1;
                            TypeImageService.UpdateTypeImage(temp);
                            previousImage.OrderIndex += 1;
                            TypeImageService.UpdateTypeImage(previousImage);
                            break;
                        }

                        break;
                    }
                case "MoveDown":
                    {
                        // This mirrors MoveUp in descending order, so nextImage ends up as the
                        // image just after the target.
                        var nextImage = GetTypeImages()[GetTypeImages().Count - 1];

                        foreach (var typeImageInfo in GetTypeImages().OrderByDescending(image => image.OrderIndex))
                        {
                            if (typeImageInfo.ImageID != Convert.ToInt32(e.CommandArgument))
                            {
                                nextImage = typeImageInfo;
                                continue;
                            }
                            // The last position equals the image count; such an image cannot move
                            // down, and the return skips renumbering.
                            if (typeImageInfo.OrderIndex == GetTypeImages().Count) return;
                            var temp = typeImageInfo;
                            typeImageInfo.OrderIndex += 1;
                            TypeImageService.UpdateTypeImage(temp);
                            nextImage.OrderIndex -= 1;
                            TypeImageService.UpdateTypeImage(nextImage);
                            break;
                        }

                        break;
                    }
                case "DefaultImage":
                    {
                        // Looks up the image using the archive id from the request and the active
                        // language, then marks it as the default.
                        var typeImage = TypeImageService.GetTypeImageByImageId(Convert.ToInt32(e.CommandArgument), PortalId, GetArchiveIdFromRequest(), GetActiveLanguage());
                        typeImage.IsDefaultImage = true;
                        TypeImageService.UpdateTypeImage(typeImage);
                        archiveImages = TypeImageService.GetTypeImagesByArchiveId(Archive.ArcId, Archive.PortalID, Archive.CultureCode);
                        break;
                    }
                case "Edit":
                    {
                        // Loads the chosen image into the image edit control.
                        editTypeImageControl.SetCurrentImage(TypeImageService.GetTypeImageByImageId(Convert.ToInt32(e.CommandArgument), PortalId, GetArchiveIdFromRequest(), GetActiveLanguage()));
                        break;
                    }
            }
            // After any command that did not return early, images are reloaded and renumbered 1..n
            // in OrderIndex order, saving only rows whose index changes. For example, after
            // deleting the middle image of 1,2,3, the remaining 1,3 become 1,2, and only the
            // second is updated.
            var i = 1;
            archiveImages = TypeImageService.GetTypeImagesByArchiveId(Archive.ArcId, Archive.PortalID, Archive.CultureCode);
            var sortedlist = from item in archiveImages
                             orderby item.OrderIndex
                             select item;
            foreach (var item in sortedlist)
            {
                if (item.OrderIndex != i)
                {
                    item.OrderIndex = i;
                    TypeImageService.UpdateTypeImage(item);
                }
                i += 1;
            }
            BindImages();
        }

        private void OnImageItemDataBound(object sender, GridItemEventArgs e)
        {
            // Only data rows are processed, so header and footer rows are skipped.
            if (e.Item.ItemType == GridItemType.Item || e.Item.ItemType == GridItemType.AlternatingItem)
            {
                var imageInfo = (TypeImageInfo) e.Item.DataItem;
                var image = (Image) e.Item.FindControl("ThumbnailImage");
                image.ImageUrl = imageInfo.Thumnail;
                var title = (Label) e.Item.FindControl("ImageTitle");
                // Title and caption are shortened by TruncateWithEllipsis with a limit of 30.
                title.Text = CategoryAccess.TruncateWithEllipsis(imageInfo.Title, 30);
                var caption = (Label) e.Item.FindControl("ImageCaption");
                caption.Text = CategoryAccess.TruncateWithEllipsis(imageInfo.Caption, 30);
                var deleteConfirm = (DnnImageButton) e.Item.FindControl("btnDelete");
                // The delete button asks for confirmation with a fixed prompt plus the title,
                // encoded by JavaScriptStringEncode so quotes in the title keep the script intact.
                // If the user cancels, the handler returns false and the postback stops.
                deleteConfirm.Attributes.Add("onclick", " return confirm('" + "确认删除？" + HttpUtility.JavaScriptStringEncode(imageInfo.Title) + "\\n');");
                // The current default image gets the "Manager" icon on its default-image button.
                if (imageInfo.IsDefaultImage)
                {
                    var btnDefaultImage = (DnnImageButton) e.Item.FindControl("btnDefaultImage");
                    btnDefaultImage.IconKey = "Manager";
                }
            }
        }
    }
}
