/*
 * Renders the detail page for one archive item inside a DotNetNuke module. OnLoad reads the
 * archive id from the request and loads the archive and its category. On the first request it
 * checks publication and view rights, then LoadArchive or LoadArchivePreview loads a template user
 * control into archivePanel. It also updates click counts and page metadata. On every request it
 * registers the share scripts and adds the comment control. The helpers read the fields Archive,
 * Category, taxonomyController and isRss, so they depend on OnLoad having set those fields first.
 */
using GalvaRio.ContentManager.Components.Business;
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Common;
using DotNetNuke.Common.Lists;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Security;
using DotNetNuke.Security.Roles;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Journal;
using DotNetNuke.Security.Profile;
using DotNetNuke.Services.Mail;
using GalvaRio.ContentManager.Controls;
using DotNetNuke.Framework;
using DotNetNuke.Entities.Portals;
using DotNetNuke.UI.Utilities;
using DotNetNuke.Web.Client.ClientResourceManagement;
using ContentManager.TabModules;
using ContentManager.Tokens;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// 归档内容元素控件类。
    /// </summary>
	public class ArchiveElement : ContentManagerModuleBase
    {
        /// <summary>
        /// Controls declared in the matching markup; OnLoad and the share helper toggle their
        /// Visible flags or add child controls to them.
        /// </summary>
        protected Label InfoEntry;
        protected HtmlGenericControl archiveBody;
        protected Panel archivePanel;
        protected HtmlGenericControl jiathis;
        protected HtmlGenericControl divArchiveComment;
        protected Image imgGravatar;
        protected LinkButton lnkCheckGravatar;
        protected HtmlTableRow AuthorRow;
        protected CheckBox cbUseGravatar;
        /// <summary>
        /// Each control instance owns its own archive and category controllers; OnLoad uses them to
        /// fetch the archive and its category.
        /// </summary>
        private ContentRendering.ArchiveController archiveController = new ContentRendering.ArchiveController();
        private CategoryData.CategoryController categoryController = new CategoryData.CategoryController();
        /// <summary>
        /// Assigned only on a first request, just before LoadArchive or LoadArchivePreview runs, so
        /// it stays null during postbacks.
        /// </summary>
        private TabModuleSettings taxonomyController;
        /// <summary>
        /// Set only when the archive lookup succeeds; GetMonthName, GetDayOfMonth and the comment
        /// check read it.
        /// </summary>
        private CategoryInfo Category;
        private ArchiveInfo Archive;
        private string _locale;
        /// <summary>
        /// Stays -1 when the request has no archive id parameter; a parameter that fails
        /// int.TryParse leaves it at 0, and Archive stays null in both cases.
        /// </summary>
        private int InfoId = -1;
        /// <summary>
        /// Defaults to 1 and is overwritten by the "Page" request parameter (a non-numeric value
        /// becomes 0); it is passed to the templates as their detail level, display mode or column
        /// count.
        /// </summary>
        private int isRss = 1;

        /// <summary>
        /// Module time zone offset in minutes, kept in ViewState so it survives postbacks.
        /// </summary>
        private int TimeOffset
        {
            get
            {
                int timeOffset;

                // When the checked ViewState entry is absent, the offset is read from module
                // settings and added to ViewState; otherwise the stored entry's text is parsed
                // back into an int.
                if (ViewState["@dB~aWHp{ZCao05CTmI~#qPIDc$zB<nh-,'=8?MQUP\\CFO:0Gy%@y\"F*+CODZY;C<O0Mw_FL8H><P["] == null)
                {
                    timeOffset = GetModuleSettings().GetTimeZoneOffset();
                    ViewState.Add("pTTBQPETIER<]EpSUXq;HVoESp^FIY>eAjB:maT:_G7%d6\"g\".,aC:Q[9FPPFPP5%'sG1@m&)kwD'F3:_8<", timeOffset);
                }
                else
                {
                    timeOffset = int.Parse(ViewState["qTTBQPETIER<]EpSUXq;HVoESp^FIY>edAjB:maT:_G7%d6\"g\".,aC:Q[9FPPFPP5%'sG1@m&)kwD'F3:_8<"].ToString());
                }
                return timeOffset;
            }
        }

		/// <summary>
		/// 在DotNetNuke.Entities.Modules.PortalModuleBase触发Init事件时执行此方法。
		/// </summary>
		/// <param name="e">包含事件数据的EventArgs。</param>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
            // Turns off the print action and clears SupportedFeatures for this module on every
            // request; the active portal language is kept in _locale.
            ModuleConfiguration.DisplayPrint = false;
            OutputAdditionalFiles = true;
            _locale = PortalController.GetActivePortalLanguage(PortalId);
            ModuleConfiguration.SupportedFeatures = 0;
        }
        
        /// <summary>
        /// 在DotNetNuke.Entities.Modules.PortalModuleBase触发Load事件时执行此方法。
        /// </summary>
        /// <param name="e">包含事件数据的EventArgs。</param>
        protected override void OnLoad(EventArgs e)
        {

            base.OnLoad(e);
            // Both conditions must hold: the parameter must exist and parse as an int, and the
            // parse writes the id straight into InfoId.
            if (Request.Params[GalvaRio.ContentManager.Components.Business.GUtil.ArchiveId] != null && int.TryParse(Request.Params[GalvaRio.ContentManager.Components.Business.GUtil.ArchiveId], out InfoId))
            {
                // The third argument is true for any signed-in user, because it is computed as not
                // being in the "Unauthenticated" role.
                Archive = archiveController.GetArchive(PortalId, InfoId, !DotNetNuke.Security.PortalSecurity.IsInRole("Unauthenticated"), DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalId), false);
                if (Archive != null)
                {
                    Category = categoryController.GetCategory(Archive.CategoryId, PortalId, false, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalId));
                }
                else
                {
                    // An id that matches no archive stops the whole load here, before the click
                    // counting, rendering, share scripts and comment control run.
                    ShowWarningMessage(Localization.GetString("InfoUnexist", LocalResourceFile));
                    return;
                }
            }

            if (!Page.IsPostBack)
            {
                #region 记录文章点击次数
                // A download-counting request: when ResourceId equals GUtil.TypeDocument, the
                // linked document's Clicks goes up by one and the method returns without
                // rendering; any other ResourceId value falls through to normal rendering.
                if (Request.Params[GalvaRio.ContentManager.Components.Business.GUtil.ResourceId] != null && Archive != null)
                {
                    if (Request.Params[GalvaRio.ContentManager.Components.Business.GUtil.ResourceId] == GalvaRio.ContentManager.Components.Business.GUtil.TypeDocument)
                    {
                        TypeDocumentInfo downLoadType = GalvaRio.ContentManager.Components.Business.TypeDocumentController.GetTypeDocumentByArchiveId(Archive.ArcId, PortalId);
                        if (downLoadType != null)
                        {
                            downLoadType.Clicks += 1;
                            GalvaRio.ContentManager.Components.Business.TypeDocumentController.UpdateTypeDocument(downLoadType);
                        }
                        return;
                    }
                }
                #endregion

                // Reached here only when no archive id was supplied, because a supplied id with no
                // matching archive already returned above.
                if (InfoId == -1 || Archive == null)
                {
                    archiveBody.Visible = false;
                    InfoEntry.Visible = true;
                    InfoEntry.Text = Localization.GetString("InfoUnexist", LocalResourceFile);
                    return;
                }

                taxonomyController = TabModuleSettings.GetMySettings(PortalId, TabId, TabModuleId);

                if (Request.Params["Page"] != null)
                {
                    int.TryParse(Request.Params["Page"].ToString(), out isRss);
                }

                // Users who cannot edit the module only see published archives inside their
                // StartDate–EndDate window. For example, a StartDate one hour from now gives the
                // NoActive1 warning. Editors skip this check and can view unpublished or expired
                // items.
                if (!CategoryAccess.CanEditModule(UserId, ModuleId))
                {
                    if (Archive.IsPublished)
                    {
                        if (Archive.StartDate > DateTime.Now || Archive.EndDate < DateTime.Now)
                        {
                            ShowWarningMessage(Localization.GetString("NoActive1", LocalResourceFile));
                            return;
                        }
                    }
                    else
                    {
                        ShowWarningMessage(Localization.GetString("NoActive2", LocalResourceFile));
                        return;
                    }
                }

                // Viewers with permission get the full template. Anonymous visitors (UserID -1)
                // get the preview template instead. Signed-in users without permission get only
                // the InfoNoLogin message.
                if (CategoryAccess.CanViewArchive(UserId, Archive, PortalId))
                {
                    LoadArchive(Archive, isRss);
                }
                else
                {
                    if (UserInfo.UserID == -1)
                    {
                        LoadArchivePreview(Archive, isRss);
                    }
                    else
                    {
                        archiveBody.Visible = false;
                        InfoEntry.Visible = true;
                        InfoEntry.Text = Localization.GetString("InfoNoLogin", LocalResourceFile);
                        return;
                    }
                }

                // Runs for both the full and the preview rendering, so each first-request view
                // that reaches this point counts as a click.
                new ContentRendering.ArchiveController().UpdateClicks(InfoId);
                if (GetModuleSettings().GetShowHeader())
                {
                    // If filling the SEO keywords or replacing tokens throws, the exception is
                    // swallowed, so the page still renders with its default title, keywords and
                    // description.
                    try
                    {
                        FillArchiveSEOKeywords(Category, Archive, isRss);
                        BasePage.Title = ReplaceKeywords(Archive.SEOTitle);
                        BasePage.KeyWords = ReplaceKeywords(Archive.Keywords);
                        BasePage.Description = ReplaceKeywords(Archive.Description);
                    }
                    catch
                    {
                    }
                }
                if (Archive.DisplayCopyright)
                {
                    BasePage.Copyright = Archive.Copyright;
                }
                BasePage.Author = Archive.CreateByUserName;
            }

            // Outside the IsPostBack block, so the share scripts are registered on every request,
            // postbacks included.
            if (Archive != null)
            {
                if (GetModuleSettings().GetShowSocial())
                {
                    DivishareJournalItem(Archive.Title, Archive.PermaLink);
                }
            }

            //增加评论控件
            if (Archive != null && Category.AllowComments)
            {
                // The comment control is added only when the category allows comments, the archive
                // allows comments and the viewer can view the archive. It is loaded on every
                // request so it exists again on postbacks.
                if (Archive.AllowComments)
                {
                    if (CategoryAccess.CanViewArchive(UserId, Archive, PortalId) && Archive.AllowComments)
                    {
                        ArchiveComment newArchiveComment = (ArchiveComment)LoadControl("Controls/ArchiveComment.ascx");
                        newArchiveComment.Archive = Archive;
                        newArchiveComment.Category = Category;
                        divArchiveComment.Controls.Add(newArchiveComment);
                    }
                }
            }
        }

        /// <summary>
        /// 加载详细信息模板。
        /// </summary>
        /// <param name="Archive">归档内容信息。</param>
        private void LoadArchive(ArchiveInfo Archive, int showViews)
        {
            // The arguments are the tab-module item count and footer settings plus a fixed 1. This
            // method runs only on first requests, after taxonomyController has been assigned.
            InitializeArchiveInfo(Archive, taxonomyController.ItemCount(), taxonomyController.Footer(), 1);
            new ArchiveTokenReplace(Archive);
            // A template path stored on the archive wins; otherwise BuildDetailTemplate derives
            // one from the archive id.
            var templatePath = Archive.DetailTemplate.Length > 0 ? Archive.DetailTemplate : BuildDetailTemplate(Archive.ArcId);

            // The content type ids for image, document and video come from module settings. Every
            // branch follows the same steps: load the template, hand it the module configuration,
            // name it, copy the configuration back, pass the settings and isRss, set Archive and
            // add it to archivePanel.
            if (Archive.ContentTypeId == GetModuleSettings().GetImageContentTypeId())
            {
                var archiveImageSmall = (GalvaRio.ContentManager.Components.Templates.ImageDetailTemplate)LoadControl(templatePath);
                archiveImageSmall.SetModuleConfiguration(this.ModuleConfiguration);
                // The control ID is the template file name without its extension, so
                // ".../Detail/ArchiveDetail.ascx" becomes "ArchiveDetail".
                archiveImageSmall.ID = System.IO.Path.GetFileNameWithoutExtension(templatePath);
                // Copies the configuration back from the template, so any change the template made
                // to ModuleConfiguration applies to this module too.
                this.ModuleConfiguration = archiveImageSmall.ModuleConfiguration;
                archiveImageSmall.SetDisplayFormat(taxonomyController);
                archiveImageSmall.SetDetailLevel(isRss);
                archiveImageSmall.Archive = Archive;
                archivePanel.Controls.Add(archiveImageSmall);
            }
            else if (Archive.ContentTypeId == GetModuleSettings().GetDocumentContentTypeId())
            {
                var docItem = (GalvaRio.ContentManager.Components.Templates.DocumentDetailTemplate)LoadControl(templatePath);
                docItem.SetModuleConfiguration(this.ModuleConfiguration);
                docItem.ID = System.IO.Path.GetFileNameWithoutExtension(templatePath);
                ModuleConfiguration = docItem.ModuleConfiguration;
                docItem.SetDisplayTemplate(taxonomyController);
                docItem.SetColumnCount(isRss);
                docItem.Archive = Archive;
                archivePanel.Controls.Add(docItem);
            }
            else if (Archive.ContentTypeId == GetModuleSettings().GetVideoContentTypeId())
            {
                var videoItem = (GalvaRio.ContentManager.Components.Templates.VideoDetailTemplate)LoadControl(templatePath);
                videoItem.SetModuleConfiguration(this.ModuleConfiguration);
                videoItem.ID = System.IO.Path.GetFileNameWithoutExtension(templatePath);
                this.ModuleConfiguration = videoItem.ModuleConfiguration;
                videoItem.SetCurrentModule(taxonomyController);
                videoItem.SetDisplayMode(isRss);
                videoItem.Archive = Archive;
                archivePanel.Controls.Add(videoItem);
            }
            else
            {
                // Only the generic branch falls back to the default detail template when no path
                // is found; the image, document and video branches pass an empty path straight to
                // LoadControl.
                if (templatePath.Length == 0)
                    templatePath = TemplateBasePath + "Default/Detail/ArchiveDetail.ascx";
                var archiveDetail = (GalvaRio.ContentManager.Components.Templates.ArchiveDetailTemplate)LoadControl(templatePath);
                archiveDetail.SetModuleConfiguration(this.ModuleConfiguration);
                archiveDetail.ID = System.IO.Path.GetFileNameWithoutExtension(templatePath);
                this.ModuleConfiguration = archiveDetail.ModuleConfiguration;
                archiveDetail.SetDisplayTemplate(taxonomyController);
                archiveDetail.SetColumnCount(isRss);
                archiveDetail.Archive = Archive;
                archivePanel.Controls.Add(archiveDetail);
            }
        }
        /// <summary>
        /// 加载无权限详细信息模板。
        /// </summary>
        /// <param name="Archive">归档内容信息。</param>
        private void LoadArchivePreview(ArchiveInfo Archive, int showViews)
        {
            InitializeArchiveInfo(Archive, taxonomyController.ItemCount(), taxonomyController.Footer(), 1);
            new ArchiveTokenReplace(Archive);
            // The template path comes from the archive's unauthorized template or from
            // BuildUnauthorizedDetailTemplate. Unlike LoadArchive, this method does not branch on
            // content type and has no fallback for an empty path.
            string templatePath = Archive.UnauthorizedDetailTemplate.Length > 0 ? Archive.UnauthorizedDetailTemplate : BuildUnauthorizedDetailTemplate(Archive.ArcId);
            var archiveDetailUnauthorized = (GalvaRio.ContentManager.Components.Templates.ArchiveDetailUnauthorizedTemplate)LoadControl(templatePath);
            archiveDetailUnauthorized.SetModuleConfiguration(this.ModuleConfiguration);
            archiveDetailUnauthorized.ID = System.IO.Path.GetFileNameWithoutExtension(templatePath);
            this.ModuleConfiguration = archiveDetailUnauthorized.ModuleConfiguration;
            archiveDetailUnauthorized.SetDisplayOptions(taxonomyController);
            archiveDetailUnauthorized.SetDisplayMode(isRss);
            archiveDetailUnauthorized.Archive = Archive;
            archivePanel.Controls.Add(archiveDetailUnauthorized);
        }

        /// <summary>
        /// 转换资源模板表达式为对应值。
        /// </summary>
        /// <param name="sExp">模板表达式。</param>
        /// <returns>转换后的返回值。</returns>
        private string ReplaceMultiResourceExpression(string sExp)
        {
            string retVal = sExp;
            // Object-less expressions are enabled, and tokens resolve against this control's local
            // resource file and, through CustomResourceFile, the module's resource folder.
            ResourceTokenReplace tokenReplace = new ResourceTokenReplace();
            tokenReplace.UseObjectLessExpression = true;

            tokenReplace.LocalResourceFile = LocalResourceFile;
            tokenReplace.CustomResourceFile = LocalResourceFolder();
            retVal = tokenReplace.ReplaceTokens(sExp);
            return retVal;
        }


        private void EditButton_Click(object sender, EventArgs e)
        {
            // Redirects to the edit control and passes the archive id plus a CategoryId query
            // pair; the true argument ends the current response.
            Response.Redirect(EditUrl(GalvaRio.ContentManager.Components.Business.GUtil.ArchiveId, Archive.ArcId.ToString(), GalvaRio.ContentManager.Components.Business.GUtil.EditArchive, "CategoryId=" + Archive.CategoryId), true);
        }
        private void Button_Click_back(object sender, EventArgs e)
        {
            try
            {
                // Sends the browser to the default page of the current tab; exceptions in the
                // catch below go to DotNetNuke's module load exception handler.
                Response.Redirect(Globals.NavigateURL(), true);
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        /// <summary>
        /// 输出内容摘要。
        /// </summary>
        /// <param name="sender">事件来源。</param>
        /// <param name="e">包含事件数据的EventArgs。</param>
        private void splBtn_sendamail(object sender, EventArgs e)
        {
            // Clears whatever the page has buffered so far, so the response holds only the
            // plain-text summary built below.
            Response.Clear();
            string smsText = null;
            // retVal is never assigned, and a null string concatenates as empty, so nothing
            // appears after the sendbook1 text.
            string retVal = null;

            smsText = "示例学院开放却兽医发表称，文章标题为：" + Archive.Title + "内容大家应为必读，示例学院开放却摘要如下：" + "\r\n" +
              "标题：" + Archive.Title + "\r\n" + Localization.GetString("sendbook1", LocalResourceFile) + retVal + "\r\n" +
              Archive.CreateOnDate.ToLocalTime().ToString() + "\r\n" + "摘要：" + "\r\n";
            if (Archive.Description != string.Empty)
            {
                smsText = smsText + HttpContext.Current.Server.HtmlDecode(Archive.Description) + "\r\n" +
                     Localization.GetString("copyright", LocalResourceFile);
            }
            smsText = smsText + HttpContext.Current.Server.HtmlDecode(Archive.ArcContent)
                + "\r\n" + Localization.GetString("copyright", LocalResourceFile) +
                       new PortalSecurity().InputFilter(HttpContext.Current.Server.HtmlDecode(Archive.Copyright), PortalSecurity.FilterFlag.NoScripting)
                + "\r\n" + Localization.GetString("ProduceDate", LocalResourceFile);
            Response.Write(smsText);
            // Response.End stops the rest of the page lifecycle, so no page markup follows the
            // text.
            Response.End();
        }

        private string GetMessageType(NameValueCollection parameters)
        {
            var messageType = "Űі«¦";
            // RssView is reset to None first. Depending on which request parameters are present,
            // the method then picks one of four results and sets RssView to RecentEntries,
            // BlogEntries, ArchivEntries or SingleEntry.
            RssView = RssViews.None;
            if (Request.Params["ń±"] != null && Request.Params["Ż­"] == null)
            {
                messageType = "";
            }
            else
            {
                if (Request.Params["Ŵ°²²¡"] != null && Request.Params["\u009eƳ"] == null)
                {
                    // A value of 0 selects RecentEntries and any other number selects BlogEntries;
                    // int.Parse throws if this parameter is missing or not numeric.
                    if (int.Parse(Request.Params["¶ô´"]) == 0)
                    {
                        RssView = RssViews.RecentEntries;
                    }
                    else
                    {
                        RssView = RssViews.BlogEntries;
                    }
                    messageType = "";
                }
                else if (Request.Params["ţ¹¸²²"] == null)
                {
                    if (Request.Params["Ǹ¯¡®żɫ"] != null)
                    {
                        messageType = "̼³́¯³";
                        RssView = RssViews.ArchivEntries;
                    }
                }
                else
                {
                    messageType = "͇·͍ͅ·Ͱň";
                    RssView = RssViews.SingleEntry;
                }
            }
            return messageType;
        }

        /// <summary>
        /// 分享页面功能。
        /// </summary>
        /// <param name="title">标题。</param>
        /// <param name="url">路径。</param>
        private void DivishareJournalItem(string title, string url)
        {
            // Each of the four registrations below is wrapped in a Page.ClientScript check, and
            // the script and style text is built by concatenating fixed literals with portal and
            // module paths.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("GƗʭʪʩȩŹ¾§{ƴŭŤŴŤʨʥɧʦǰǭǡǶǧĦśŴŭ¦ĥ}©ʮ{Ŧ¬˚"))
            {
                // Built from the portal's HTTP alias, this control's path and the module path,
                // placed between fixed literals.
                var navigateUrl = string.Concat("Ůê÷", PortalAlias.HTTPAlias, ControlPath,
                    "ÊèâæÛî÷ì÷", ModulePath, "");
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "ĞűÆƿőÊǑǛǙŻşŹĦÓŰŝŜŷÔÌÍÖÎÑȆʑʌʏǞʅȈûśȢƪŷŰĴ×ĸ¼ɨ­¿º·ŷſĩŬĬŶŹĺŶź", navigateUrl);
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("}|}yzayǪķǣǨ˭ņǪǔśǬƘÂʛ˿ƌƍƆƎŻƏƃɯŤɯǑŴƇƎż¤ĲƐǑɱÁ¾½ĸÞÀĿêȱǫŲȢłŕŎ©ſŮĤśŶ¿ĹÃ¹ĿĦıʢ͏ʦ˻ʹŨƌğŹĤĩŌÅŎʞ"))
            {
                var paths = "ǣȬĮķŹŒ" + ModulePath + "Ľ´ǫľȡÇÌÊ´Ýķĵĺ¿ĿºÝĺÝ";
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "", paths);
            }

            // AddStyleSheet is reached through a cast to CDefault, so the hosting page must be a
            // CDefault or the cast throws InvalidCastException.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("ŞƗɃɈɄȇŴŅȩŞŵƊ¿¤ƈ´ŹŢŞ´Ž¥ŭŵȶŖꜧƙŴּƖƤŏƚǩƯŬ£ɝɄƸŵź¸ĭſƒ¿¨Ű´ź¥Ş{Ś¶Ź¸ƌ¡ƍÒŰƀ§ĢĿ¾ŐÇÊĶŰšŴ"))
            {
                ((CDefault)Page).AddStyleSheet("Ž¤ƾƲƯ¶ƃȱȯſƃŶ", ModulePath + "ŹŨż¯ÃÉÀ¤ĩŴŤžŴżğń¿¯ÃÉÀ", false);
            }

            if (!Page.ClientScript.IsStartupScriptRegistered("ǑŋŕƑŉřƇƏŀƋƗŃŶƋŝ§˂ʉ˂ʊȡʃȥƩʗƩġŃŨŎƲƧŗŒƛƋƗŃŶƋŝ"))
            {
                // The branch depends on the active portal language: one language shows the jiathis
                // element and registers a fixed script, and every other language hides it and
                // registers a script that embeds the title and URL.
                if (DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalId) !=
                    "\u0083őŮ")
                {
                    jiathis.Visible = false;
                    // Before the title is concatenated into the script, a literal replacement is
                    // applied to it and the result goes through CategoryAccess.FilterInput.
                    var js =
                        "Çâçãíà" +
                        CategoryAccess.FilterInput(
                            title.Replace("̯Ńŵ", "ľƂĩſ")) +
                        "ÎèňÉÝøâ" + url +
                        "ê÷ÒîìæÛÞï";
                    Page.ClientScript.RegisterStartupScript(GetType(),
                        "ōƑŎňƒňƓōŋňūƁőŃƌŜșŖȚŗƘƖƗşƔŃƗƭƗǜüƚǾźŗƉơňūƁőŃƌŜș", js);
                }
                else
                {
                    jiathis.Visible = true;
                    var jsUsual =
                        "öńã÷òïäîïâûâþïèøçÞêîìãáÒðíãýâÎçâïìùúäûÍîïìãÎøí÷æÛê÷Ûøýóø÷ëÒòî÷ûÎõìýÞøÛáîÒêðî÷íýÒôï÷þäÙêøâäÒòîèÎäóãæâïÍè÷îùÒêðî÷íýÒôï÷þÙæìâáõÒêðî÷íýÒôï÷þäÑãáÞí÷ìàúÒêðî÷íýÒôï÷þÛî÷ôîãíúØøæÞêÒêçèæÒôï÷þäÑãáÞí÷ìàûìýýãìâàÒêðî÷íýÒôï÷þäÛî÷ôîãíúãæìâöãæÒêðî÷íýÒôï÷þùèîÑãíúçäõàÒêðî÷íýÒôï÷þùèîÒçèæûêìæÒêðî÷íýÒôï÷þùèîÒáøãßóûÛî÷ôîãíúäîóãÒêðî÷íýÒôï÷þùèîÙæìâáòÞíÒÑğÉÑĞÌÍãíýÞìóðøïíã";
                    Page.ClientScript.RegisterStartupScript(GetType(),
                        "öńã÷òïäîïâûâýùî`æøýãøâÞíÿãýçûî`èîìãáÒðíãýâÌÍùîÒçäâ÷ùäãÒèòØîÞøâçïõøùáîÒìøÑàæøõàáûçú`âãïÛæìïùùèîÒìøÑàæøõàáûçú`ÜæìÍæßçáðîïÑèóïíûÝæøÛîõ÷ãæÌâïæÐâïíøáîðõâûìáúƌøýóûìïÞèòØîÞøâçï",
                        jsUsual);
                }
            }
        }

        /// <summary>
        /// Uses Category.CultureCode, so Category must be set. The date is shifted by timeOffset
        /// minutes before the month is taken, and the 1-based month is turned into an index into
        /// AbbreviatedMonthNames. For example, 23:30 on a month's last day with an offset of 60
        /// returns the next month's abbreviation.
        /// </summary>
        private string GetMonthName(DateTime date, int timeOffset)
        {
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(Category.CultureCode);
            System.Globalization.DateTimeFormatInfo formatInfo = culture.DateTimeFormat;
            return formatInfo.AbbreviatedMonthNames[culture.Calendar.GetMonth(date.AddMinutes(timeOffset)) - 1];
        }

        /// <summary>
        /// Uses the same culture and the same shift as GetMonthName. For example, 23:30 on day 14
        /// with an offset of 60 returns "15", and an offset of -60 returns "14".
        /// </summary>
        private string GetDayOfMonth(DateTime date, int timeOffset)
        {
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(Category.CultureCode);
            return culture.Calendar.GetDayOfMonth(date.AddMinutes(timeOffset)).ToString();
        }

    }

}
