/*
 * Handles the category view's grid, menu and search events: restoring, recycling or removing
 * archives, sending a SharePoint document to the browser, applying label conditions and search
 * filters, and copying streams. Every grid command first looks up the archive named by its command
 * argument and the category selected in ctlPages. It then checks permission through
 * CategoryAccess, acts through the archive or SharePoint controller, and reloads a view with the
 * current page and module page size. The condition and search handlers set the shared fields
 * RequestedLabel or ContentTemplateName before reloading, so later reloads that pass these fields
 * reuse the filter.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Data.SqlTypes;

using DotNetNuke.Common;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.Skins;

using Telerik.Web.UI;

using GalvaRio.ContentManager.Components.Data;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Controls;


using ICSharpCode.SharpZipLib.Zip;


using System.Web;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// This is the View for the Content Manager Module for DotNetNuke
    /// </summary>
    public partial class ViewCategories : ContentManagerModuleBase, IActionable
    {

        #region Private Methods


        /// <summary>
        /// Copies source into output in 25,600-byte chunks until Read returns zero or less, then
        /// closes both streams, so neither can be used afterwards. An exception from Read or Write
        /// leaves both streams open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CopyStream(System.IO.Stream source, System.IO.Stream output)
        {
            Int32 inBufferSize = 25600;
            byte[] buffer = new byte[inBufferSize];


            // Reading once before the loop means an empty source writes nothing but still closes
            // both streams.
            Int32 i = source.Read(buffer, 0, inBufferSize);

            while (true)
            {
                if (i <= 0)
                {
                    source.Close();

                    break;
                }

                output.Write(buffer, 0, i);
                i = source.Read(buffer, 0, inBufferSize);
            }

            output.Close();


        }


        #endregion


        #region Private Events

        /// <summary>
        /// The sender must be the DDRMenu skin object, or the cast throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DetermineNodesToInclude(object sender, EventArgs e)
        {
            DotNetNuke.Web.DDRMenu.SkinObject menu = (DotNetNuke.Web.DDRMenu.SkinObject)sender;

            menu.IncludeNodes = "";


        }

        /// <summary>
        /// Archive and category lookups run before the command name is checked. For every command,
        /// download included, the argument and the ctlPages value must therefore convert to
        /// integers, or Convert.ToInt32 throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleGridCommand(object source, GridCommandEventArgs e)
        {

            ContentRendering.ArchiveController oAC = new ContentRendering.ArchiveController();
            ArchiveInfo oAI = oAC.GetArchive(PortalId, Convert.ToInt32(e.CommandArgument), false, PortalController.GetActivePortalLanguage(PortalId), true);
            int selectedCategoryId = Convert.ToInt32(ctlPages.SelectedValue);
            CategoryData.CategoryController oCC = new CategoryData.CategoryController();
            CategoryInfo oCI = oCC.GetCategory(selectedCategoryId, PortalId, false, CultureCode);


            // Restoring needs CanAddArchive. It clears IsDeleted and saves under the portal's
            // version limit, then returns to the category view.
            if (e.CommandName == Constants.gsRestoreByList)
            {

                if (!CategoryAccess.CanAddArchive(UserId, oAI, PortalId))
                {
                    ShowErrorMessage("You do not have permission to restore '" + oAI.Title + "'.");
                    return;
                }

                oAI.IsDeleted = false;
                oAC.UpdateArchive(oAI, archiveController.GetMaxVersions(PortalId), false);

                LoadCategoryView(Convert.ToInt32(ctlPages.SelectedValue), currentPage, GetModuleSettings().GetPageSize());



            }
            else if (e.CommandName == Constants.gsDownload)
            {


                byte[] outfile;
                string sFileName;
                SharePointController ccdh = new SharePointController();
                string strUser;
                string strPassword;

                Control cControl = e.Item.FindControl("ctlManageSubType");
                Label objMyAssetType = (Label)cControl;

                strUser = "";
                strPassword = "";
                GetSPNameAndPassword(ref strUser, ref strPassword);



                // The file is found by subsite, root category name and the text of the row's
                // ctlManageSubType label. Its name comes back through sFileName.
                outfile = ccdh.DownloadDocument(oCI.SharePointSubSite, SharePointController.GetRootCategory(oCI).CategoryName, objMyAssetType.Text, out sFileName, strUser, strPassword);

                Response.ContentType = "application/octet-stream";
                // The name is URL-encoded as UTF-8 so spaces and non-ASCII characters survive in
                // the header.
                Response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(sFileName, Encoding.UTF8));
                Response.BinaryWrite(outfile);
                Response.Flush();
                // Response.End stops page processing, so no page markup follows the file bytes.
                Response.End();

            }
            else if (e.CommandName == Constants.gsDeleteByList)
            {
                // Delete permission is judged on the category, not the archive. The message falls
                // back to the raw argument when the archive lookup gave null.
                if (!CategoryAccess.CanManageCategory2(UserId, oCI, PortalId))
                {
                    ShowErrorMessage("You do not have permission to delete '" + (oAI == null ? e.CommandArgument : oAI.Title) + "'.");
                    return;
                }

                // For SharePoint categories, the command argument is sent as the item identifier
                // to the root category's library and recycled there. The local archive is
                // untouched, and the method returns after reloading the archive view.
                if (oCI.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
                {

                    SharePointController oSharePointController = new SharePointController();

                    String sUserName;
                    String sPassword;
                    sUserName = "";
                    sPassword = "";
                    GetSPNameAndPassword(ref sUserName, ref sPassword);



                    CategoryInfo oResultCategory = SharePointController.GetRootCategory(oCI);

                    oSharePointController.RecycleFileFromDocumentLibrary(
                    oResultCategory.SharePointSubSite,
                    oResultCategory.SPId,
                    e.CommandArgument.ToString(),
                    sUserName,
                    sPassword
                    );

                    LoadArchiveView(Convert.ToInt32(ctlPages.SelectedValue), false, currentPage, GetModuleSettings().GetPageSize(), ContentTemplateName, RequestedViewState, RequestedLabel, RequestedReturnUrl);
                    return;
                }

                // Deletion has two stages: an archive not yet flagged is recycled and the archive
                // view reloads, while one already flagged deleted is removed and the category view
                // reloads.
                if (oAI.IsDeleted)
                {
                    oAC.RemoveArchive(oAI);

                    LoadCategoryView(Convert.ToInt32(ctlPages.SelectedValue), currentPage, GetModuleSettings().GetPageSize());
                }
                else
                {
                    oAC.RecycleArchive(oAI);

                    LoadArchiveView(Convert.ToInt32(ctlPages.SelectedValue), false, currentPage, GetModuleSettings().GetPageSize(), ContentTemplateName, RequestedViewState, RequestedLabel, RequestedReturnUrl);
                }


            }
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleConditionSelected(object sender, MyEventArgs e)
        {
            // An empty condition leaves RequestedLabel unchanged, but the raw condition is still
            // passed as the last LoadArchiveView argument.
            if (e.condition.Length > 0)
            {
                RequestedLabel = CategoryAccess.NormalizeCategoryPaths(e.condition);
            }



            LoadArchiveView(Convert.ToInt32(ctlPages.SelectedValue), false, currentPage, GetModuleSettings().GetPageSize(), ContentTemplateName, RequestedViewState, RequestedLabel, e.condition);



        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplySearch(object source, MyEventArgs e)
        {
            if (e.condition.Length > 0)
            {
                // BuildFilterClause may also update LookupTable through ref. An empty condition
                // keeps the previous ContentTemplateName.
                ContentTemplateName = CategoryAccess.BuildFilterClause(ref LookupTable, PortalId, searchModule.GetContentTypeId(), e.condition);
            }

            LoadArchiveView(searchModule.GetCategoryId(), false, currentPage, GetModuleSettings().GetPageSize(), ContentTemplateName, e.condition, "", "");


            int SelectedContentType = searchModule.GetContentTypeId();
            // When the pattern has exactly one capture group, the captured text replaces the
            // module's content type. TryParse writes 0 when that text is not an integer.
            System.Text.RegularExpressions.Match re2 = System.Text.RegularExpressions.Regex.Match(ContentTemplateName, Constants.SCContenterTypeSearchQueryPattern);

            if (re2 != null && re2.Groups.Count == 2)
            {
                int.TryParse(re2.Groups[1].Value, out SelectedContentType);
            }

            // Reselects the searched category in the tree; FindNodeByValue returning null would
            // throw here.
            ctlPages.FindNodeByValue(searchModule.GetCategoryId().ToString()).Selected = true;

            // The type is stored and selected before BindFieldControls, so binding runs after the
            // type is set.
            searchModule.SetContentTypeId(SelectedContentType);
            searchModule.SelectContentType(SelectedContentType);
            searchModule.BindFieldControls();


        }

        /// <summary>
        /// Removes only one leading "+", so "+a" gives "a" and "++a" gives "+a". A null argument
        /// throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string StripPrefix(string FilterCondition)
        {
            if (FilterCondition.StartsWith("+"))
            {
                return FilterCondition.Substring("+".Length);
            }

            return FilterCondition;

        }


        #endregion

    }

}
