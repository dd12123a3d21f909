/*
 * Handles the save button of the archive edit form, turning the posted controls into an
 * ArchiveInfo and writing it and its related records. The flow runs in a fixed order: a permission
 * check, then reading and checking every field, where any failure shows a message and returns.
 * Next come one or two archive updates chosen by the edit view and read-only setting. Then
 * type-specific data (video or document), custom fields, tags, new images, categories and
 * relations are written against Archive.ArcId. Errors thrown anywhere in the try block are logged
 * and shown on the page; only a fully completed save redirects away.
 */
using System;
using System.Data;
using System.Collections;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Urls;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Security;
using DotNetNuke.Services.Authentication;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI;
using DotNetNuke.UI.Skins;
using GalvaRio.ContentManager.Business;
using GalvaRio.ContentManager.Components;
using GalvaRio.ContentManager.Components.Business;
using ContentTagHelpers;
using CustomFields;
using ImageManagement;

namespace GalvaRio.ContentManager
{
    public partial class EditArchive : ContentManagerModuleBase
    {

        #region "Event Handlers"

        /// <summary>
        /// 保存资料档案的内部实现方法，执行相应的保存逻辑
        /// </summary>
        /// <param name="sender">触发事件的控件。</param>
        /// <param name="e">事件触发时传递的参数。</param>
        protected void OnSaveClick( object sender, EventArgs e )
        {
            // Filled by ValidateArchiveUrl together with FunctionLevel, though only FunctionLevel
            // is read afterwards.
            string url = "";
            ValidateArchiveUrl( HttpContext.Current.Request.Url, ref FunctionLevel, ref url );
            // Any level other than "admin" (compared case-insensitively) still lets the save go
            // ahead when the current user is in the portal's administrator role; everyone else
            // gets the NoPermission message and nothing is written.
            if ( FunctionLevel.ToLower() != "admin" )
            {
                if ( !PortalSecurity.IsInRoles( PortalSettings.AdministratorRoleName ) )
                {
                    ShowModuleMessage( Localization.GetString( "NoPermission", SharedResourceFilePath() ) );
                    return;
                }
            }
            // Declared outside the try block because ResizeImagesInHtml may set it and the
            // redirect after the try block puts it into the navigation URL.
            string ProcImagFile = "";
            try
            {
                string ErrorMessage = "";
                string FinalContent = "";
                DateTime InputDate;
                int InputNumber;
                // Passed as the last argument of UpdateArchive; it becomes true only when the
                // content changed or the culture differs.
                bool IsSaveArticle = false;

                ImageManagerControl ProcImageObj = new ImageManagerControl( base.PortalId, base.TabId );
                ArchiveInfo Archive = GetOrCreateArchive();
                // Permissions are rebuilt from the grid on every save instead of merged, and an
                // archive whose PortalID is the null integer keeps an empty permission list.
                Archive.ArchivePermissions.Clear( );
                if ( Archive.PortalID != Null.NullInteger )
                {
                    Archive.ArchivePermissions.AddRange(dgPermissions.Permissions);
                }
                PortalAliasController aliases = new PortalAliasController();
                // The portal's HTTP aliases are collected so that absolute links pointing at this
                // portal can be turned into relative ones before the HTML is stored.
                IEnumerable<string> languageCodes = from p in aliases.GetPortalAliasByPortalID( PortalSettings.PortalId ).Values.Cast<PortalAliasInfo>( )
                                                    select p.HTTPAlias;
                // URLs are made relative first and scripting is filtered second, so the filter
                // runs on the text that is actually saved.
                Archive.Summary = portalSecurity.InputFilter(HtmlUtils.AbsoluteToRelativeUrls(txtSummary.Text, languageCodes), PortalSecurity.FilterFlag.NoScripting);
                FinalContent = portalSecurity.InputFilter(HtmlUtils.AbsoluteToRelativeUrls(txtContent.Text, languageCodes), PortalSecurity.FilterFlag.NoScripting);
                if ( FinalContent.Length > 0 )
                {
                    ///当内容不为空的时候...
                    if ( arcLitPic.FilePath != null && arcLitPic.FilePath != "" )
                    {
                        ///存储路径
                        Archive.Litpic = arcLitPic.FilePath.Replace( "/Portals/", "/Data/" );
                    }
                    else
                    {
                        // With no thumbnail picked, the image manager is told to use a local copy,
                        // and after image processing its resized image path becomes the thumbnail.
                        ProcImageObj.SetUseLocalCopy( true );
                    }
                }
                else
                {
                    // Empty content stops the save here, before any field below is read.
                    ErrorMessage = Localization.GetString( "Content", base.LocalResourceFile ) + Localization.GetString( "IsRequired", base.LocalResourceFile );
                    ShowErrorMessage( ErrorMessage );
                    return;
                }
                // Comparing against the content already on the archive means the image download
                // and resize pass runs only when the body text actually changed.
                if ( Archive.ArcContent != FinalContent )
                {
                    IsSaveArticle = true;
                    Archive.ArcContent = FinalContent;
                    if ( chkDownloadImage.Checked )
                    {
                        ProcImageObj.LocalResourceFile = base.LocalResourceFile;
                        if ( Archive.ArcId != -1 )
                        {
                            // For an existing archive (ArcId not -1) its stored images are loaded
                            // first, so images it already has are not added again by the loop near
                            // the end.
                            ProcImageObj.SetImages( archiveController.GetArchiveImages( base.PortalId, Archive.ArcId ) );
                        }
                        // The rewritten HTML replaces the content just assigned, and ProcImagFile
                        // may be set by reference for the redirect.
                        Archive.ArcContent = ProcImageObj.ResizeImagesInHtml( Archive.ArcId, FinalContent, ref ProcImagFile );
                    }
                }
                // This also picks up a local copy requested during the resize pass, not only the
                // flag set above when no thumbnail was chosen.
                if ( ProcImageObj.GetUseLocalCopy() )
                {
                    Archive.Litpic = ProcImageObj.GetResizedImagePath();
                }
                // Editing an existing archive under a language other than its stored culture
                // counts as a content save even when the text is unchanged.
                if ( Archive.ArcId != -1 && Archive.CultureCode != GetActiveLanguage() )
                {
                    IsSaveArticle = true;
                }

                // The property string is rebuilt from the checkbox list each time, e.g. selecting
                // "h" and "c" gives "h,c," here.
                Archive.Property = "";
                if ( cblProperty.SelectedValue != null && cblProperty.SelectedValue != "" )
                {
                    foreach ( ListItem item in cblProperty.Items )
                    {
                        if ( item.Selected )
                        {
                            Archive.Property = Archive.Property + item.Value + ",";
                        }
                    }
                }
                // Having a thumbnail adds "p" to the front, so "h,c," becomes "p,h,c,". The test
                // is a substring search, so any selected value containing the letter p also counts
                // as present.
                if ( Archive.Litpic != "" && Archive.Property.IndexOf( "p" ) == -1 )
                {
                    Archive.Property = "p," + Archive.Property;
                }
                // Strips the trailing comma left by the loop, giving e.g. "p,h,c".
                Archive.Property = Archive.Property.Trim( new char[] { ',' } );

                Archive.Title = portalSecurity.InputFilter( arcTitle.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting );
                Archive.ShortTitle = portalSecurity.InputFilter( arcShortTitle.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting );
                Archive.SEOTitle = portalSecurity.InputFilter( txtSEOTitle.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting );
                // Checked after filtering, so a title made only of markup also counts as empty.
                if ( Archive.Title.Length == 0 )
                {
                    ErrorMessage = Localization.GetString( "Title", base.LocalResourceFile ) + Localization.GetString( "IsRequired", base.LocalResourceFile );
                    ShowErrorMessage( ErrorMessage );
                    return;
                }
                Archive.Keywords = arcKeyword.InnerText.Trim();
                // Keywords and description are cut to their first 250 characters instead of being
                // rejected.
                if ( Archive.Keywords.Length > 250 )
                {
                    Archive.Keywords = arcKeyword.InnerText.Trim().Substring( 0, 250 );
                }
                Archive.Description = arcDescription.InnerText.Trim();
                if ( Archive.Description.Length > 250 )
                {
                    Archive.Description = arcDescription.InnerText.Trim().Substring( 0, 250 );
                }

                InputDate = DateTime.MinValue;
                // A null publish-date control leaves PubDate as it was; a value that does not
                // parse stops the save.
                if ( arcPubDate.Value != null )
                {
                    if ( !DateTime.TryParse( arcPubDate.Value.ToString(), out InputDate ) )
                    {
                        ErrorMessage = Localization.GetString( "PubDate", base.LocalResourceFile ) + Localization.GetString( "IsInvalid", base.LocalResourceFile );
                        ShowErrorMessage( ErrorMessage );
                        return;
                    }
                    Archive.PubDate = InputDate;
                }
                // The start date comes from the control when it parses. Otherwise it is required
                // unless Publish is checked. When Publish is checked a new archive (ArcId of 0 or
                // less) gets the current time and an existing one keeps its stored start date.
                if ( arcStartDate.Value != null && DateTime.TryParse( arcStartDate.Value.ToString(), out InputDate ) )
                {
                    Archive.StartDate = InputDate;
                }
                else if ( !chkPublish.Checked )
                {
                    ErrorMessage = Localization.GetString( "StartDate", base.LocalResourceFile ) + Localization.GetString( "IsRequired", base.LocalResourceFile );
                    ShowErrorMessage( ErrorMessage );
                    return;
                }
                else if ( Archive.ArcId <= 0 )
                {
                    Archive.StartDate = DateTime.Now;
                }
                if ( arcEndDate.Value == null )
                {
                    // A missing end date is stored as 31 December 9999, which leaves the archive
                    // with no practical end.
                    Archive.EndDate = new DateTime( 9999, 12, 31 );
                }
                else
                {
                    if ( !DateTime.TryParse( arcEndDate.Value.ToString(), out InputDate ) )
                    {
                        ErrorMessage = Localization.GetString( "EndDate", base.LocalResourceFile ) + Localization.GetString( "IsInvalid", base.LocalResourceFile );
                        ShowErrorMessage( ErrorMessage );
                        return;
                    }
                    // The end date must be strictly later than the start date chosen above; an
                    // equal value is rejected as well.
                    if ( InputDate <= Archive.StartDate )
                    {
                        ErrorMessage = Localization.GetString( "EndDateError", base.LocalResourceFile );
                        ShowErrorMessage( ErrorMessage );
                        return;
                    }
                    Archive.EndDate = InputDate;
                }
                // PublishedDate always follows the start date rather than the time of saving.
                Archive.PublishedDate = Archive.StartDate;
                Archive.Source = portalSecurity.InputFilter( arcSource.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting );
                // A blank author falls back to the current user's display name, which then goes
                // through the same filter.
                Archive.Author = portalSecurity.InputFilter( arcAuthor.Text.Trim().Length > 0 ? arcAuthor.Text.Trim() : base.UserInfo.DisplayName, PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting );

                InputNumber = 0;
                // Money, Click and CommentCount must each be a whole number; an empty box counts
                // as invalid rather than zero.
                if ( string.IsNullOrEmpty( arcMoney.Text ) || !int.TryParse( arcMoney.Text.Trim(), out InputNumber ) )
                {
                    ErrorMessage = Localization.GetString( "Money", base.LocalResourceFile ) + Localization.GetString( "IsInvalid", base.LocalResourceFile );
                    ShowErrorMessage( ErrorMessage );
                    return;
                }
                Archive.Money = InputNumber;
                if ( string.IsNullOrEmpty( txtClick.Text ) || !int.TryParse( txtClick.Text.Trim(), out InputNumber ) )
                {
                    ErrorMessage = Localization.GetString( "Click", base.LocalResourceFile ) + Localization.GetString( "IsInvalid", base.LocalResourceFile );
                    ShowErrorMessage( ErrorMessage );
                    return;
                }
                Archive.Click = InputNumber;
                // Convert.ToInt32 on these drop-down values throws for non-numeric text, and the
                // catch block below reports that.
                Archive.CategoryId = Convert.ToInt32( ddlCategories.SelectedValue );
                Archive.AllowComments = chkAllowComments.Checked;
                Archive.DisplayCopyright = chkDisplayCopyright.Checked;
                Archive.Copyright = portalSecurity.InputFilter( txtCopyright.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting );
                if ( string.IsNullOrEmpty( txtCommentCount.Text.Trim() ) || !int.TryParse( txtCommentCount.Text.Trim(), out InputNumber ) )
                {
                    ErrorMessage = Localization.GetString( "CommentCount", base.LocalResourceFile ) + Localization.GetString( "IsInvalid", base.LocalResourceFile );
                    ShowErrorMessage( ErrorMessage );
                    return;
                }
                Archive.CommentCount = InputNumber;
                Archive.DownloadImage = chkDownloadImage.Checked;
                Archive.PermissionControl = cbPermissionControl.Checked;
                Archive.ContentTypeId = Convert.ToInt32( ddlContentType.SelectedValue );
                Archive.DetailTabId = Convert.ToInt32( ddlDetailTab.SelectedValue );
                Archive.DetailTemplate = ddlDetailTemplate.SelectedValue;
                Archive.UnauthorizedDetailTemplate = ddlUnauthorizedDetailTemplate.SelectedValue;
                Archive.SpecialListTemplate = ddlSpecialListTemplate.SelectedValue;

                // The first and last workflow states of this instance are the two states the
                // content-staging branch switches between.
                int FirstStateID = workflowStateController.GetFirstWorkflowStateID( GetOrCreateInstanceId() );
                int LastStateID = workflowStateController.GetLastWorkflowStateID( GetOrCreateInstanceId() );
                // Custom fields are checked after every other field but before any archive update
                // call, so a rejected form causes no archive write.
                if ( !ValidateCustomFields( Archive, out ErrorMessage ) )
                {
                    ShowErrorMessage( ErrorMessage );
                    return;
                }
                // Video input is checked only for archives that already exist (ArcId above 0).
                if ( Archive.ContentTypeId == GetModuleSettings().GetVideoContentTypeId() && Archive.ArcId > 0 )
                {
                    if ( !editTypeVideoControl.ValidateVideoInput( out ErrorMessage ) )
                    {
                        ShowErrorMessage( ErrorMessage );
                        return;
                    }
                }

                // Only the two view modes listed here cause an UpdateArchive call; any other mode
                // leaves this step out.
                switch ( GetViewStateEditView() )
                {
                    case DisplayMode.DirectPublish:
                        // Direct publishing keeps the current workflow state and marks the archive
                        // published only if that state is the last one.
                        Archive.IsPublished = Archive.StateID == LastStateID;
                        archiveController.UpdateArchive( Archive, archiveController.GetMaxVersions( base.PortalId ), IsSaveArticle );
                        break;
                    case DisplayMode.ContentStaging:
                        // In staging, the Publish box moves the archive to the last state and
                        // leaving it clear resets it to the first state. A log entry then records
                        // the item, the state ID as the version number and the published flag.
                        if ( chkPublish.Checked )
                        {
                            if ( Archive.StateID != LastStateID )
                            {
                                Archive.StateID = LastStateID;
                            }
                        }
                        else if ( Archive.StateID != FirstStateID )
                        {
                            Archive.StateID = FirstStateID;
                        }
                        Archive.IsPublished = Archive.StateID == LastStateID;
                        archiveController.UpdateArchive( Archive, archiveController.GetMaxVersions( base.PortalId ), IsSaveArticle );
                        ArchiveLogModels.ArchiveLogInfo stateLog = new ArchiveLogModels.ArchiveLogInfo();
                        stateLog.SetItemId( Archive.ItemId );
                        stateLog.SetVersionNumber( Archive.StateID );
                        stateLog.SetIsArchived( Archive.IsPublished );
                        historyRepository.AddArchiveLog( stateLog );
                        break;
                }
                if ( GetModuleSettings().GetIsReadOnly() )
                {
                    // With the read-only setting on, SEO keywords and the permalink are filled in
                    // and the archive is updated a second time with the content-save flag false.
                    FillArchiveSEOKeywords( CategoryObj, Archive, 1 );
                    Archive.PermaLink = GenerateArchiveLink( Archive, CategoryObj.ArchiveSEOLink );
                    archiveController.UpdateArchive( Archive, archiveController.GetMaxVersions( base.PortalId ), false );
                }

                ///视频
                if ( GetModuleSettings().GetVideoContentTypeId() == Archive.ContentTypeId && editTypeVideoControl != null )
                {
                    TypeVideoInfo VideoInfo = editTypeVideoControl.BuildVideoInfo();
                    VideoInfo.ArchiveID = Archive.ArcId;
                    // A video record is added when none exists for this archive and updated
                    // otherwise; the document branch below decides by whether DocumentID is
                    // positive.
                    if ( TypeVideoController.GetTypeVideo( PortalId, Archive.ArcId ) == null )
                    {
                        TypeVideoController.AddTypeVideo( VideoInfo );
                    }
                    else
                    {
                        TypeVideoController.UpdateTypeVideo( VideoInfo );
                    }
                }
                else if ( GetModuleSettings().GetDocumentContentTypeId() == Archive.ContentTypeId && editTypeDocumentControl != null )
                {
                    TypeDocumentInfo DocumentInfo = editTypeDocumentControl.GetTypeDocument();
                    DocumentInfo.ArcID = Archive.ArcId;
                    if ( DocumentInfo.DocumentID > 0 )
                    {
                        TypeDocumentController.UpdateTypeDocument( DocumentInfo );
                    }
                    else
                    {
                        TypeDocumentController.AddTypeDocument(DocumentInfo);
                    }
                }

                ///处理所有自定义字段
                foreach ( CustomFieldInfo info3 in Archive.CustomFieldDictionary.Values )
                {
                    info3.ArchiveID = Archive.ArcId;
                    // Non-localized fields are saved once, while localized ones are saved against
                    // the archive's default culture code.
                    if ( !info3.IsLocalized )
                    {
                        CustomFieldController.UpdateCustomField(info3);
                        continue;
                    }
                    CustomFieldController.UpdateCustomLocalizedField( info3, Archive.DefaultCultureCode );
                }

                ///标签
                TagQueries.UpdateArchiveTags(Archive.ArcId, tbTags.Text, PortalController.GetActivePortalLanguage(base.PortalId));

                foreach ( ImageInfo sImageInfo in ProcImageObj.GetImages() )
                {
                    // Only images found in use that have no stored ID yet (ImageId -1) are
                    // recorded, so already stored images are not added twice.
                    if ( sImageInfo.UsedTimes > 0 && sImageInfo.ImageId == -1 )
                    {
                        archiveController.AddArchiveImage( Archive.PortalID, Archive.ArcId, sImageInfo.ImageName, sImageInfo.ImageUrl );
                    }
                }

                // The hidden list holds entries split by "||", each starting with an ID before a
                // comma. For example "12,News||15,Sports||" gives "12,15,", because Trim removes
                // only whitespace and the trailing comma stays. An entry with no comma makes
                // Substring throw, which the catch block below reports.
                if ( originalSelectedCategoryList.Value != selectedCategoryList.Value )
                {
                    string CategoryIds = "";
                    foreach ( string item in Regex.Split( selectedCategoryList.Value, "\\|\\|" ) )
                    {
                        if ( item.Length > 0 )
                        {
                            CategoryIds = CategoryIds + item.Substring( 0, item.IndexOf( ',' ) ) + ",";
                        }
                    }
                    archiveController.UpdateArchiveCategories( Archive.ArcId, CategoryIds.Trim() );
                }
                // One-way relations are saved with relation type 1 and two-way relations below
                // with type 2, each only when its list differs from the value first loaded.
                if ( originalSelectedOneWayArchiveList.Value != selectedOneWayArchiveList.Value )
                {
                    string OneWayIds = "";
                    foreach ( string item in Regex.Split( selectedOneWayArchiveList.Value, "\\|\\|" ) )
                    {
                        if ( item.Length > 0 )
                        {
                            OneWayIds = OneWayIds + item.Substring( 0, item.IndexOf( ',' ) ) + ",";
                        }
                    }
                    archiveController.UpdateArchiveRelations( Archive.ArcId, OneWayIds.Trim(), 1 );
                }
                if ( originalSelectedTwoWayArchiveList.Value != selectedTwoWayArchiveList.Value )
                {
                    string TwoWayIds = "";
                    foreach ( string item in Regex.Split( selectedTwoWayArchiveList.Value, "\\|\\|" ) )
                    {
                        if ( item.Length > 0 )
                        {
                            TwoWayIds = TwoWayIds + item.Substring( 0, item.IndexOf( ',' ) ) + ",";
                        }
                    }
                    archiveController.UpdateArchiveRelations( Archive.ArcId, TwoWayIds.Trim(), 2 );
                }
            }
            catch ( Exception exc )
            {
                // The exception is logged and its message shown as a red module message. Returning
                // skips the redirect, so the user stays on the form with what they typed.
                Exceptions.LogException( exc );
                Skin.AddModuleMessage( Page, "Edit Content.Error", exc.Message , DotNetNuke.UI.Skins.Controls.ModuleMessage.ModuleMessageType.RedError );
                return;
            }
            // Reached only when the whole save finished, using the image file name that the resize
            // pass may have set.
            Response.Redirect( BuildNavigationUrl( ProcImagFile ) );
        }
        #endregion

    }

}
