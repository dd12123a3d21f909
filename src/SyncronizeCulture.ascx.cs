/*
 * Resynchronizes a portal's content types, categories or archives for the culture code returned by
 * GetSelectedCultureFromSession, one button per kind, and shows progress in a Telerik progress
 * area. Each click handler raises the server script timeout, runs one sync routine, then restores
 * the saved timeout. Each routine writes totals, percentages and status text into
 * RadProgressContext.Current, which the progress area displays. Each routine checks
 * Response.IsClientConnected before syncing an item and stops when it is false. It sleeps between
 * items so the display can catch up. OnInit must attach the three handlers before postback events
 * are raised.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DotNetNuke;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using GalvaRio.ContentManager.Components.Business;
using Telerik.Web.UI;
using System.Threading;

namespace GalvaRio.ContentManager
{
    public class SyncronizeCulture : ContentManagerModuleBase
    {
        /// <summary>
        /// One hour, applied as Server.ScriptTimeout only while a sync routine runs.
        /// </summary>
        const int TIMEOUT_IN_SECONDS = 3600;

        protected HtmlGenericControl cultureSyncTypePanel;
        /// <summary>
        /// The progress manager and area are declared in the control's markup; values set on
        /// RadProgressContext.Current during a sync are shown in cultureSyncProgressArea.
        /// </summary>
        protected DotNetNuke.Web.UI.WebControls.DnnProgressManager progressManager;
        protected DotNetNuke.Web.UI.WebControls.DnnProgressArea cultureSyncProgressArea;
        protected LinkButton btnSyncTypes;
        protected LinkButton btnSyncCategories;
        protected LinkButton btnSyncArchives;

        #region Events

        /// <summary>
        /// OnInit
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Handlers are attached in OnInit so they exist before ASP.NET raises the button click
            // events on postback.
            this.btnSyncTypes.Click += new EventHandler(btnSyncTypes_Click);
            this.btnSyncCategories.Click += new EventHandler(btnSyncCategories_Click);
            this.btnSyncArchives.Click += new EventHandler(btnSyncArchives_Click);
        }

        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                //Remove the progress indicator option for upload progress bar.
                this.cultureSyncProgressArea.ProgressIndicators &= ~Telerik.Web.UI.Upload.ProgressIndicators.SelectedFilesCount;
                this.cultureSyncProgressArea.ProgressIndicators &= ~Telerik.Web.UI.Upload.ProgressIndicators.TransferSpeed;
            }
        }

        private void btnSyncCategories_Click(Object sender, EventArgs e)
        {
            // The previous timeout is saved so that the one-hour limit applies only to this
            // request's sync work.
            int scriptTimeOut = this.Server.ScriptTimeout;
            this.Server.ScriptTimeout = TIMEOUT_IN_SECONDS;
            SyncCategories();
            this.Server.ScriptTimeout = scriptTimeOut;
        }

        private void btnSyncTypes_Click(Object sender, EventArgs e)
        {
            int scriptTimeOut = this.Server.ScriptTimeout;
            this.Server.ScriptTimeout = TIMEOUT_IN_SECONDS;
            SyncTypes();
            this.Server.ScriptTimeout = scriptTimeOut;
        }

        private void btnSyncArchives_Click(Object sender, EventArgs e)
        {
            int scriptTimeOut = this.Server.ScriptTimeout;
            this.Server.ScriptTimeout = TIMEOUT_IN_SECONDS;
            SyncArchives();
            this.Server.ScriptTimeout = scriptTimeOut;
        }
        #endregion

        #region Private Methods
        
        private void SyncCategories()
        {
            // Categories are listed for the session culture and each one is resynced in order.
            string cultureCode = GetModuleSettings().GetSelectedCultureFromSession();
            List<CategoryInfo> categories = CategoryData.CategoryController.GetCategories(PortalId, cultureCode);
            // The same progress context is written on every iteration; the client polls it while
            // the request is still running.
            RadProgressContext progress = RadProgressContext.Current;

            //Configure Messages
            this.cultureSyncProgressArea.Localization.Total = Localization.GetString("ProgressTotal", LocalResourceFile);
            this.cultureSyncProgressArea.Localization.TotalFiles = Localization.GetString("ProgressTotalFiles", LocalResourceFile);
            this.cultureSyncProgressArea.Localization.Uploaded = Localization.GetString("ProgressUploaded", LocalResourceFile);
            this.cultureSyncProgressArea.Localization.UploadedFiles = Localization.GetString("ProgressUploadedFiles", LocalResourceFile);
            this.cultureSyncProgressArea.Localization.CurrentFileName = Localization.GetString("ProgressCurrentDoc", LocalResourceFile);

            //Count how many categories we have
            int totalCategories = categories.Count;

            //Set Progess Info
            progress.Speed = "N/A";
            // Categories use one level only, so the primary bar is pinned at 1 of 1 (100%) and the
            // secondary bar carries the real per-item progress.
            progress.PrimaryTotal = 1;
            progress.PrimaryValue = 1;
            progress.PrimaryPercent = 100;
            cultureSyncProgressArea.HeaderText = Localization.GetString("ProgressReSynchingCategories", LocalResourceFile);

            //Resync all Categories
            for (int i = 0; i <= totalCategories - 1; i++)                
            {
                CategoryInfo info = categories[i];
                int updatedIndex = i + 1;

                //Update Progress Area
                progress.SecondaryTotal = totalCategories;
                progress.SecondaryValue = updatedIndex;
                // The float cast avoids integer division: with 4 categories, the first item gives
                // 1 / 4.0 * 100 = 25 rather than 0.
                int percent = System.Convert.ToInt32(updatedIndex / (float)totalCategories * 100);
                progress.SecondaryPercent = percent;
                progress.CurrentOperationText = string.Format(Localization.GetString("ProgressDocProcessed", LocalResourceFile), updatedIndex, totalCategories, info.CategoryName);
                // The check comes before the sync call, so the item whose status was just shown is
                // not synchronized once the client has gone.
                if (!Response.IsClientConnected)
                {
                    //Cancel button was clicked or the browser was closed, so stop processing                    
                    break; //Stop the processing. The response is no longer connected
                }
                // The remaining-time estimate is 100 per unsynced item; with 4 categories, after
                // the first item it is (4 - 1) * 100 = 300.
                progress.TimeEstimated = (totalCategories-updatedIndex) * 100;
                                
                //Sync Categories
                CategoryData.CategoryController.SyncronizeCategory(info, false);

                //Pause to allow for UI Progress to catch up
                Thread.Sleep(500);
            }
        }

        private void SyncArchives()
        {
            string cultureCode = GetModuleSettings().GetSelectedCultureFromSession();
            // Categories are listed with an empty culture argument, but the archives inside them
            // are fetched with cultureCode.
            List<CategoryInfo> categories = CategoryData.CategoryController.GetCategories(PortalId, "");
            int userId = GetEffectiveUserId();
            // A category id of -1 is passed here; the result is the denominator for the primary
            // (overall) percentage across all categories.
            int totalCount = CategoryData.CategoryController.GetArchiveCount(PortalId, -1, string.Empty, true, true, true, userId);
            RadProgressContext progress = RadProgressContext.Current;

            // Passed to FindArchives beside pageIndex on every fetch.
            int transferSpeed = 20;
            progress.Speed = "N/A";

            //Reset Progress Area
            progress.PrimaryTotal = totalCount;
            // In this routine the primary bar tracks all archives, and the secondary bar tracks
            // archives within the current category.
            progress.PrimaryValue = 0;
            this.cultureSyncProgressArea.HeaderText = Localization.GetString("ProgressReSynchingArchives", LocalResourceFile);

            //Configure Messages
            this.cultureSyncProgressArea.Localization.Total = Localization.GetString("ProgressTotal", LocalResourceFile);
            this.cultureSyncProgressArea.Localization.TotalFiles = Localization.GetString("ProgressTotalFiles", LocalResourceFile);
            this.cultureSyncProgressArea.Localization.Uploaded = Localization.GetString("ProgressUploaded", LocalResourceFile);
            this.cultureSyncProgressArea.Localization.UploadedFiles = Localization.GetString("ProgressUploadedFiles", LocalResourceFile);
            this.cultureSyncProgressArea.Localization.CurrentFileName = Localization.GetString("ProgressCurrentDoc", LocalResourceFile);

            int archiveCount = 0;
            int archiveTotalCount = 0;
            int categoryCount = 0;
            int pageIndex = 1;
            float archivePercentage = 0;
            float categoryPercentage = 0;

            // Per category, the archive count is read first and archives are then fetched page by
            // page until that many have been processed.
            foreach (CategoryInfo category in categories)
            {
                //Determine the total archives per category
                archiveTotalCount = CategoryData.CategoryController.GetArchiveCount(PortalId, category.CategoryID, string.Empty, true, true, true, userId);

                // The secondary total and counters are reset for each category; SecondaryValue is
                // set once here from the running total across categories and is not updated per
                // archive.
                progress.SecondaryTotal = archiveTotalCount;
                categoryCount = 0;
                pageIndex = 1;
                progress.SecondaryValue = archiveCount + 1;
                
                // If a category has zero archives the loop body never runs, so the percentage
                // divisions below never see a zero per-category total.
                while (categoryCount < archiveTotalCount)
                {
                    //Get the archives
                    List<ArchiveInfo> archives = (List<ArchiveInfo>)FindArchives(PortalId, category.CategoryID, pageIndex, transferSpeed, string.Empty, string.Empty, true, true, true, userId, cultureCode);
                    // pageIndex advances before the empty check; an empty page ends the loop even
                    // when fewer than archiveTotalCount archives were seen.
                    pageIndex++;
                    if (archives.Count == 0)
                        break;

                    foreach (ArchiveInfo archiveInfo in archives)
                    {
                        archiveCount++;
                        categoryCount++;

                        // Example: the 3rd archive of a 20-archive category gives 3 / 20.0 * 100 =
                        // 15 on the secondary bar.
                        archivePercentage = categoryCount / (float)archiveTotalCount * 100;
                        progress.SecondaryPercent = System.Convert.ToInt32(archivePercentage);

                        // Example: the 30th archive overall out of 120 gives 30 / 120.0 * 100 = 25
                        // on the primary bar.
                        categoryPercentage = archiveCount / (float)totalCount * 100;
                        progress.PrimaryPercent = System.Convert.ToInt32(categoryPercentage);

                        progress.CurrentOperationText = string.Format(Localization.GetString("ProgressArchiveProcessed", LocalResourceFile), archiveCount, archiveTotalCount, archiveInfo.Title);

                        if (!Response.IsClientConnected)
                        {
                            //Cancel button was clicked or the browser was closed, so stop processing                    
                            break; //Stop the processing. The response is no longer connected
                        }

                        // Unlike the other routines, the estimate does not shrink as items finish;
                        // it stays at the category's archive count times 100.
                        progress.TimeEstimated = archiveTotalCount * 100;

                        //Sync Archives
                        ContentRendering.ArchiveController.SyncronizeArchive(archiveInfo, false);

                        //Syncronize custom localized fields
                        if (archiveInfo.CustomLocalizedFieldDictionary != null)
                        {
                            // Every localized custom field value attached to the archive is
                            // resynced after the archive itself.
                            foreach (CustomFieldInfo fieldInfo in archiveInfo.CustomLocalizedFieldDictionary.Values)
                            {
                                CustomFields.CustomFieldController.SynchronizeCustomLocalizedField(fieldInfo, false);
                            }
                        }

                        //Check if this is a document category
                        if (archiveInfo.ContentTypeId == GetModuleSettings().GetDocumentContentTypeId())
                        {
                            // For archives whose content type matches the module's document type
                            // id, each download link for that archive, culture and portal is
                            // resynced.
                            List<DownloadLinkInfo> documentArchives = TypeDocumentController.GetDownloadLinksByArchiveId(archiveInfo.ArcId, archiveInfo.CultureCode, archiveInfo.PortalID);
                            foreach (DownloadLinkInfo documentArchive in documentArchives)
                            {
                                TypeDocumentController.SyncronizeDownloadLink(documentArchive, false);
                            }
                        }
                        //Check if this is an image category
                        else if (archiveInfo.ContentTypeId == GetModuleSettings().GetImageContentTypeId())
                        {
                            // The image branch is tested only when the archive is not a document
                            // type; each type image for the archive is resynced.
                            List<TypeImageInfo> imageArchives = GalvaRio.ContentManager.TypeImages.TypeImageService.GetTypeImagesByArchiveId(archiveInfo.ArcId, archiveInfo.PortalID, archiveInfo.CultureCode);
                            foreach (TypeImageInfo imageArchive in imageArchives)
                            {
                                GalvaRio.ContentManager.TypeImages.TypeImageService.SynchronizeTypeImage(imageArchive, false);
                            }
                        }

                        //Pause to allow for UI Progress to catch up
                        Thread.Sleep(100);
                    }
                }
            }
        }

        private void SyncTypes()
        {
            string cultureCode = GetModuleSettings().GetSelectedCultureFromSession();
            // Types are loaded for the session culture and converted to a list so they can be
            // indexed by position.
            List<ContentTypeInfo> types = ContentServices.ContentTypeController.GetContentTypeCollection(PortalId, cultureCode).ToTypeList();
            RadProgressContext progress = RadProgressContext.Current;

            //Configure Messages
            this.cultureSyncProgressArea.Localization.Total = Localization.GetString("ProgressTotal", LocalResourceFile);
            this.cultureSyncProgressArea.Localization.TotalFiles = Localization.GetString("ProgressTotalFiles", LocalResourceFile);
            this.cultureSyncProgressArea.Localization.Uploaded = Localization.GetString("ProgressUploaded", LocalResourceFile);
            this.cultureSyncProgressArea.Localization.UploadedFiles = Localization.GetString("ProgressUploadedFiles", LocalResourceFile);
            this.cultureSyncProgressArea.Localization.CurrentFileName = Localization.GetString("ProgressCurrentDoc", LocalResourceFile);

            //Count how many types we have
            int totalTypes = types.Count;

            //Set Progess Info
            progress.Speed = "N/A";
            // As with categories, the primary bar is fixed at 100% and the secondary bar reports
            // progress through the type list.
            progress.PrimaryTotal = 1;
            progress.PrimaryValue = 1;
            progress.PrimaryPercent = 100;
            cultureSyncProgressArea.HeaderText = Localization.GetString("ProgressReSynchingTypes", LocalResourceFile);

            //Resync all Types
            for (int i = 0; i <= totalTypes - 1; i++)                
            {
                ContentTypeInfo info = types[i];
                int updatedIndex = i + 1;

                //Update Progress Area
                progress.SecondaryTotal = totalTypes;
                progress.SecondaryValue = updatedIndex;
                // Example: the 2nd of 8 types gives 2 / 8.0 * 100 = 25, computed in float to avoid
                // integer division.
                int percent = System.Convert.ToInt32(updatedIndex / (float)totalTypes * 100);
                progress.SecondaryPercent = percent;
                progress.CurrentOperationText = string.Format(Localization.GetString("ProgressDocProcessed", LocalResourceFile), updatedIndex, totalTypes, info.TypeName);
                if (!Response.IsClientConnected)
                {
                    //Cancel button was clicked or the browser was closed, so stop processing                    
                    break; //Stop the processing. The response is no longer connected
                }
                // Example: after the 2nd of 8 types the estimate is (8 - 2) * 100 = 600.
                progress.TimeEstimated = (totalTypes-updatedIndex) * 100;
                
                //Sync Types
                ContentServices.ContentTypeController.SyncronizeType(info, false);

                // Field definitions are synced only after their type, and each field's options
                // after that field; a null list skips that level.
                if (info.TypeFieldDefList != null)
                {
                    //Sync Type Fields
                    foreach (ContentTypeFieldDefInfo fieldDef in info.TypeFieldDefList)
                    {
                        ContentTypeFieldDefController.SyncronizeTypeField(fieldDef, false);
                        if (fieldDef.FieldOptions != null)
                        {
                            //Sync Options
                            foreach (FieldOptionsInfo option in fieldDef.FieldOptions)
                            {
                                // Each option is synced with the owning type's TypeId, taken from
                                // the outer loop's info rather than from the field definition.
                                FieldOptionController.SynchronizeFieldOption(option, info.TypeId, false);
                            }    
                        }   
                    }
                }

                //Pause to allow for UI Progress to catch up
                System.Threading.Thread.Sleep(500);
            }
        }

        #endregion
    }
}
