/*
 * Code-behind for the archive editing page: it handles reordering, deleting and editing of
 * download links in a Telerik grid, fills dropdowns for content types, categories and templates,
 * and shows current and preview versions of an archive with their workflow labels. Several methods
 * write to the same page controls, so the last method called decides what is visible; for example,
 * ShowCurrentAndPreview calls ShowContentPreview or ShowArchivePreview after setting its own
 * panels. Data comes from ArchiveController, TypeDocumentController and TypeImageService, keyed by
 * PortalId, the archive id taken from the request and the active language.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Collections;
using DotNetNuke.Services.Localization;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.TypeImages;
using CategoryData;
using ContentRendering;
using ContentServices;
using DotNetNuke.Common.Utilities;

using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Log.EventLog;
using DotNetNuke.Services.Exceptions;
using CategoryData;

namespace GalvaRio.ContentManager
{
    public partial class EditArchive : ContentManagerModuleBase
    {
        /// <summary>
        /// Handles grid row commands, where the command argument is the link's LinkID. After any
        /// command that does not return early, the links are reloaded, renumbered and rebound, so
        /// the grid always reflects the stored order.
        /// </summary>
        private void gvDownloadLink_ItemCommand(object sender, Telerik.Web.UI.GridCommandEventArgs e)
        {

            switch (e.CommandName)
            {
                case "MoveDown":
                    DownloadLinkInfo MainValue;

                    // Default swap partner, replaced by the previously visited link on each step
                    // of the loop below.
                    MainValue = GetDownloadLinks()[GetDownloadLinks().Count - 1];

                    // Walks links from highest OrderIndex to lowest, so when the target is found
                    // MainValue holds the link just above it in order, which it swaps with.
                    // Example: indexes 1,2,3 with target at 2 visits 3 (MainValue), then 2, giving
                    // target 3 and the other 2.
                    foreach (DownloadLinkInfo d in GetDownloadLinks().OrderByDescending(c => c.OrderIndex))
                    {
                        if (d.LinkID != Convert.ToInt32(e.CommandArgument))
                        {
                            MainValue = d;
                        }
                        else
                        {
                            // A link already at the last position (OrderIndex equal to the count)
                            // cannot move down; returning here also skips the renumber and rebind
                            // below.
                            if (d.OrderIndex == GetDownloadLinks().Count)
                            {
                                return;
                            }
                            else
                            {
                                // yMainValue refers to the same object as d, so the increment on
                                // the next line is what gets saved.
                                DownloadLinkInfo yMainValue = d;
                                d.OrderIndex += 1;
                                TypeDocumentController.UpdateDownloadLink(yMainValue);
                                MainValue.OrderIndex -= 1;
                                TypeDocumentController.UpdateDownloadLink(MainValue);
                                break;
                            }
                        }
                    }
                    break;
                case "MoveUp":
                    // Mirror of MoveDown: ascending order, so zMainValue ends up as the link just
                    // before the target, and the two swap indexes.
                    DownloadLinkInfo zMainValue = GetDownloadLinks()[0];

                    foreach (DownloadLinkInfo z in GetDownloadLinks().OrderBy(c => c.OrderIndex))
                    {
                        if (z.LinkID != Convert.ToInt32(e.CommandArgument))
                        {
                            zMainValue = z;
                        }
                        else
                        {
                            // OrderIndex 1 is the first position, so the move is ignored and, as
                            // with MoveDown, nothing is rebound.
                            if (z.OrderIndex == 1)
                            {
                                return;
                            }
                            z.OrderIndex -= 1;
                            TypeDocumentController.UpdateDownloadLink(z);
                            zMainValue.OrderIndex += 1;
                            TypeDocumentController.UpdateDownloadLink(zMainValue);
                            break;
                        }
                    }
                    break;
                case "Del":
                    TypeDocumentController.DeleteDownloadLink(Convert.ToInt32(e.CommandArgument));
                    break;
                case "Edit":
                    // Only loads the chosen link into the edit control; saving happens there, not
                    // in this handler.
                    editDownloadLinkControl.SetDownloadLink(TypeDocumentController.GetDownloadLinkByLinkId(Convert.ToInt32(e.CommandArgument), GetActiveLanguage(), PortalId));
                    break;
                default:
                    break;
            }

            // Reload from storage because the commands above changed the database, not the cached
            // downloadLinks list.
            downloadLinks = TypeDocumentController.GetDownloadLinksByArchiveId(Archive.ArcId, Archive.CultureCode,
                Archive.PortalID);
            // Renumbers links contiguously from 1 in current order, closing the gap a delete
            // leaves. Example: indexes 1,3,4 after deleting 2 become 1,2,3, and only the two
            // changed rows are written back.
            int displayIndex = 1;
            foreach (DownloadLinkInfo item in downloadLinks.OrderBy(c => c.OrderIndex))
            {
                if (item.OrderIndex != displayIndex)
                {
                    item.OrderIndex = displayIndex;
                    TypeDocumentController.UpdateDownloadLink(item);
                }
                displayIndex++;
            }
            BindDownloadLinks();
        }
        /// <summary>
        /// Fills each data row's labels with text and URL cut to 30 characters and stores a delete
        /// confirmation message, including the full link text, in the delete button's "message"
        /// attribute.
        /// </summary>
        private void gvDownloadLink_ItemDataBound(object sender, Telerik.Web.UI.GridItemEventArgs e)
        {

            // Header, footer and other non-data rows have no DownloadLinkInfo data item, so they
            // are skipped before the cast.
            if (e.Item.ItemType != Telerik.Web.UI.GridItemType.AlternatingItem && e.Item.ItemType != Telerik.Web.UI.GridItemType.Item)
                return;
            DownloadLinkInfo ILItem = (DownloadLinkInfo)e.Item.DataItem;
            Label lbLinkText = (Label)e.Item.FindControl("lbLinkText");
            lbLinkText.Text = CategoryAccess.TruncateWithEllipsis(ILItem.LinkText, 30);
            Label lbLinkUrl = (Label)e.Item.FindControl("lbLinkUrl");
            lbLinkUrl.Text = CategoryAccess.TruncateWithEllipsis(ILItem.LinkUrl, 30);
            DotNetNuke.Web.UI.WebControls.DnnImageButton ibtnDel = (DotNetNuke.Web.UI.WebControls.DnnImageButton)e.Item.FindControl("ibtnDel");
            ibtnDel.Attributes.Add("message", "确认删除书名为: " + ILItem.LinkText + "  的下载地址?");

        }
        /// <summary>
        /// 显示预览体
        /// </summary>
        /// <param name="e"></param>
        private void ShowArchivePreview(ArchiveInfo e)
        {
            // Shows the given version's number, localized workflow and state names, and its body
            // formatted with the module settings, then binds its history.
            lblPreviewVersion.Text = e.Version.ToString();
            lblPreviewWorkflowInUse.Text = Localize(e.WorkflowName);
            lblPreviewWorkflowState.Text = Localize(e.StateName);
            litPreview.Text = ArchiveController.FormatBody(ModuleId, e.ArcContent, Settings);
            BindHistory(e);
        }
        /// <summary>
        /// 显示 审核中或过期内容
        /// </summary>
        /// <param name="content"></param>
        private void ShowContentPreview(string content)
        {
            // Shows only the formatted content, hides the version and workflow rows, and labels
            // the state with the localized "ContentApproving" text.
            litPreview.Text = ArchiveController.FormatBody(ModuleId, content, Settings);
            divPreviewVersion.Visible = false;
            divPreviewWorlflow.Visible = false;
            divPreviewWorkflowState.Visible = true;
            lblPreviewWorkflowState.Text = Localize("ContentApproving");
        }
        
        /// <summary>
        /// 显示当前和预览内容 
        /// </summary>
        /// <param name="c">当前体</param>
        /// <param name="p">预览体</param>
        private void ShowCurrentAndPreview(ArchiveInfo c, ArchiveInfo p)
        {

            // Hides the editor, save button and publish panel and shows the submitted-content
            // panel, so the page becomes read-only for this archive.
            txtContent.Visible = false;
            cmdSave.Visible = false;
            divPublish.Visible = false;
            divSubmittedContent.Visible = true;
            lblCurrentWorkflowInUse.Text = Localize(c.WorkflowName);
            lblCurrentWorkflowState.Text = Localize(c.StateName);
            litCurrentContentPreview.Text = ArchiveController.FormatBody(ModuleId, c.ArcContent, Settings);
            lblCurrentVersion.Text = c.Version.ToString();

            // Loads the version list for the current archive in its culture.
            BindVersions(c.ArcId, c.CultureCode);

            if (p == null)  //如果没有编辑提交记录，隐藏编辑按钮 和 编辑区
            {
                fsEditHtmlHistory.Visible = false;
                dnnSitePanelEditHTMLHistory.Visible = false;
                ShowContentPreview(c.ArcContent);
            }
            else   //有编辑信提交记录，显示编辑按钮 和 编辑区
            {
                ShowArchivePreview(p);
                BindHistory(p);
            }
        }

        /// <summary>
        /// Event handler for a DDRMenu skin object; sender must be that skin object or the cast
        /// throws. It sets the object's IncludeNodes property.
        /// </summary>
        protected void DetermineNodesToInclude(object sender, EventArgs e)
        {
            DotNetNuke.Web.DDRMenu.SkinObject SkinObject = (DotNetNuke.Web.DDRMenu.SkinObject)sender;
            SkinObject.IncludeNodes = "";
        }
        /// <summary>
        /// 添加 图片进入 imagelist
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ihlBorder_ImageUploaded(object sender, GalvaRio.ContentManager.Controls.ImageEventArgs e)
        {
            // Any exception from the service calls is swallowed, so on failure the image list is
            // not rebound and the user sees no error.
            try
            {
                // An ImageID of zero or less marks a new image; a positive one updates the stored
                // record.
                if (e.image.ImageID <= 0)
                {
                    e.image.ArchiveID = GetArchiveIdFromRequest(); //外键
                    // Appends the new image at the end: with 3 images stored for this archive, the
                    // new one gets OrderIndex 4.
                    e.image.OrderIndex = TypeImageService.GetTypeImagesByArchiveId(GetArchiveIdFromRequest(), PortalId, GetActiveLanguage()).Count + 1;
                    // The id returned by the insert is written back so a later upload event for
                    // the same image updates instead of inserting again.
                    e.image.ImageID = TypeImageService.AddTypeImage(e.image); //插入
                }
                else
                {
                    TypeImageService.UpdateTypeImage(e.image);  //更新
                }
                BindImages();
            }
            catch
            {
                // do nothing
            }
        }
        /// <summary>
        /// 将编辑区设置为新建时的默认值
        /// </summary>
        /// <param name="state">工作流中对应的状态</param>
        private void ResetEditForm(DotNetNuke.Modules.Html.WorkflowStateInfo state)
        {

            // Puts localized default content in both the editor and the preview and hides version,
            // state and history panels that have no data for a new archive.
            this.txtContent.Text = Localize("DefaultHTMLContent");
            this.litPreview.Text = Localize("DefaultHTMLContent");
            this.lblCurrentWorkflowInUse.Text = state.WorkflowName;
            this.lblPreviewWorkflowInUse.Text = state.WorkflowName;
            this.divPreviewVersion.Visible = false;
            this.dnnSitePanelEditHTMLHistory.Visible = false;
            this.fsEditHtmlHistory.Visible = false;
            this.divCurrentWorkflowState.Visible = false;
            this.divCurrentVersion.Visible = false;
            this.divPreviewWorkflowState.Visible = false;
            // Download-image checkbox defaults to the module's show-in-menu setting.
            this.chkDownloadImage.Checked = GetModuleSettings().GetShowInMenu();
            this.lblPreviewWorkflowState.Text = state.StateName;
            this.txtCommentCount.Text = "0";
            this.arcStartDate.Value = DateTime.Now;
            
            this.arcMoney.Text = "0";
            this.txtClick.Text = "0";
            // SEO title starts as the cached category's ArchiveTitle, so cachedCategory must be
            // set before this method runs.
            this.txtSEOTitle.Text = cachedCategory.ArchiveTitle;
          }

        /// <summary>
        /// 设置类别
        /// </summary>
        private void LoadCategories()
        {
            // The category dropdown is only filled when the CategoryId request parameter parses as
            // an integer; otherwise it stays empty.
            int tabIndex = -1;
            if (int.TryParse(Request.Params["CategoryId"], out tabIndex))
            {
                new CategoryController().GetCategory(tabIndex, PortalId, false, GetActiveLanguage());
                ArrayList imgCategories = CategoryAccess.GetCategoryListItems(PortalId, UserId, "", false);
                this.ddlCategories.DataSource = imgCategories;
                this.ddlCategories.DataBind();
            }
        }


        /// <summary>
        /// 设置内容类别
        /// </summary>
        private void BindContentTypes()
        {
            // Rebuilds the content type dropdown from scratch, so calling it twice does not
            // duplicate items.
            this.ddlContentType.Items.Clear();
            List<ContentTypeInfo> typeList = ContentTypeController.GetContentTypeCollection(base.PortalId, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(base.PortalId)).ToTypeList();
            
            for (int i = 0; i < typeList.Count; i++)
            {
                ContentTypeInfo item = typeList[i];
                // Deleted content types are left out of the list.
                if (item.IsDeleted)
                {
                    continue;
                }
                ListItem listItem = new ListItem(item.TypeName, item.TypeId.ToString());
                // Indents each name with one full-width space per Level to show nesting; a Level 2
                // type gets two spaces in front.
                for (int k = 0; k < item.Level; k++)
                {
                    listItem.Text = "　" + listItem.Text;
                }
                this.ddlContentType.Items.Add(listItem);
            }
        }

        /// <summary>
        /// 绑定详细、无权访问及自定义列表模板以及详细页面
        /// </summary>
        private void SetCommn(string templateDirectory)
        {
            // Template root is the module's Templates folder plus TemplatesFolder and the given
            // subdirectory; each of the Detail, Unauthorized and List subfolders below fills its
            // dropdown only if it exists.
            string templatePath = Server.MapPath("~" + this.ControlPath + "Templates/" + TemplatesFolder + templateDirectory);

            if (System.IO.Directory.Exists(templatePath + "/Detail/"))
            {
                string[] objFileInfos = Directory.GetFiles(templatePath + "/Detail/");
                for (int iIndex = 0; iIndex < objFileInfos.Length; iIndex++)
                {
                    // Keeps only the file name after the last directory separator, so the dropdown
                    // shows names rather than full server paths.
                    objFileInfos[iIndex] = objFileInfos[iIndex].Substring(objFileInfos[iIndex].LastIndexOf(Path.DirectorySeparatorChar) + 1);
                }
                this.ddlDetailTemplate.DataSource = objFileInfos;
                this.ddlDetailTemplate.DataBind();
                // The skin default entry, with an empty value, is added after DataBind so it
                // appears last in the list.
                this.ddlDetailTemplate.Items.Add(new ListItem(Localization.GetString("SkinDefaultSetting", this.LocalResourceFile), ""));
            }

            if (System.IO.Directory.Exists(templatePath + "/Unauthorized/"))
            {
                string[] unauthorizedFiles = Directory.GetFiles(templatePath + "/Unauthorized/");
                for (int iIndex = 0; iIndex < unauthorizedFiles.Length; iIndex++)
                {
                    unauthorizedFiles[iIndex] = unauthorizedFiles[iIndex].Substring(unauthorizedFiles[iIndex].LastIndexOf(Path.DirectorySeparatorChar) + 1);
                }
                this.ddlUnauthorizedDetailTemplate.DataSource = unauthorizedFiles;
                this.ddlUnauthorizedDetailTemplate.DataBind();
                this.ddlUnauthorizedDetailTemplate.Items.Add(new ListItem(Localization.GetString("SkinDefaultSetting", this.LocalResourceFile), ""));
            }

            if (System.IO.Directory.Exists(templatePath + "/List/"))
            {
                string[] listFiles = Directory.GetFiles(templatePath + "/List/");
                for (int iIndex = 0; iIndex < listFiles.Length; iIndex++)
                {
                    listFiles[iIndex] = listFiles[iIndex].Substring(listFiles[iIndex].LastIndexOf(Path.DirectorySeparatorChar) + 1);
                }
                this.ddlSpecialListTemplate.DataSource = listFiles;
                this.ddlSpecialListTemplate.DataBind();
                this.ddlSpecialListTemplate.Items.Add(new ListItem(Localization.GetString("SkinDefaultSetting", this.LocalResourceFile), ""));
            }

            // Detail page dropdown lists page tabs, with a localized "NoneSpecified" entry, bound
            // on the Text and Value properties.
            this.ddlDetailTab.DataSource = CategoryAccess.GetPageTabItems(true, true, false, true, this, Localization.GetString("NoneSpecified", this.LocalResourceFile));
            this.ddlDetailTab.DataTextField = "Text";
            this.ddlDetailTab.DataValueField = "Value";
            this.ddlDetailTab.DataBind();
        }

        /// <summary>
        /// 获取字符串
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private string Localize(string p)
        {
            // Looks the key up in the control's resource file and falls back to the key itself
            // when the lookup gives null or empty; the while loop returns on its first pass, so it
            // behaves as an if.
            string html = Localization.GetString(p, this.LocalResourceFile);
            while (!string.IsNullOrEmpty(html))
            {
                return html;
            }
            return p;
        }

        /// <summary>
        /// 获取最新版本的稿件,不存在时构建新的实体
        /// </summary>
        /// <returns></returns>
        private ArchiveInfo GetOrCreateArchive()
        {
            
            // Loads the latest version for the requested archive id in the active language; null
            // means none exists yet.
            ArchiveInfo archive = archiveController.GetArchive(PortalId, GetArchiveIdFromRequest(), true, GetActiveLanguage(), true);

            if (archive == null)
            {
                // A new archive starts at version 1 in the first state of the workflow, with money
                // 0, an empty flag and the current user as creator and modifier.
                archive = new ArchiveInfo();
                archive.PortalID = PortalId;
                archive.CategoryId = GetCategoryId();
                archive.ArcId = GetArchiveIdFromRequest();
                archive.ItemId = GetRequestedItemId();
                archive.StateID = workflowStateController.GetFirstWorkflowStateID(GetOrCreateInstanceId());
                archive.WorkflowID = GetOrCreateInstanceId();
                archive.CreateByUser = UserInfo.UserID;
                archive.ModifyByUser = UserInfo.UserID;
                archive.Version = 1;
                archive.Money = 0;
                archive.Flag = "";
                // Default culture is the portal's active language, not the language passed to
                // GetArchive above.
                archive.DefaultCultureCode = DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalId);
                archive.IsDeleted = false;
            }
            return archive;
        }

        /// <summary>
        /// Determines whether [is user has priority to edit archive] [the specified archive].是否用户有编辑当前稿子的权限
        /// </summary>
        /// <param name="archive">The archive.</param>
        /// <returns>
        /// 	<c>true</c> if [is user has priority to edit archive] [the specified archive]; otherwise, <c>false</c>.
        /// </returns>
        private bool HasEditPermission(ArchiveInfo archive)
        {
            // Null archives give false; otherwise the user needs the "APPROVE" permission on the
            // archive's current workflow state.
            return (archive != null) && (DotNetNuke.Security.Permissions.WorkflowStatePermissionController.HasWorkflowStatePermission(DotNetNuke.Security.Permissions.WorkflowStatePermissionController.GetWorkflowStatePermissions(archive.StateID), "APPROVE"));
        }

        /// <summary>
        /// Obtains the published archive.
        /// </summary>
        /// <param name="publishedStateID">The published state ID.</param>
        /// <returns></returns>
        private ArchiveInfo GetLatestPublishedArchive(int publishedStateID)
        {
            // Takes the highest version among this archive's records in the given state. If no
            // record has that state, indexing the empty list with [0] throws
            // ArgumentOutOfRangeException rather than returning null.
            return (from editor in archiveController.GetArchives(PortalId, GetArchiveIdFromRequest(), GetActiveLanguage())
                    where editor.StateID == publishedStateID
                    orderby editor.Version descending
                    select editor).ToList()[0];
        }
    }
}
