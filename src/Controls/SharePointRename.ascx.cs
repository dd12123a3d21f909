/*
 * Renames a file held in SharePoint from a DotNetNuke page. OnInit reads the Category,
 * forShareContWorksheet and ArchId query values and points the cancel link back to the category
 * listing. On the first request OnLoad looks up the archive and fills the text box with its
 * current title. On submit, the click handler checks whether another archive already has the typed
 * name, shows an error if so, and otherwise renames the file and redirects to the same listing.
 * Both handlers look up the category, its root SharePoint category and the credentials from
 * GetSPNameAndPassword in the same way.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Services.Localization;
using DotNetNuke.Common;
using Microsoft.SharePoint.Client;
using GalvaRio.ContentManager.Components.Business;
using System.Web.UI.HtmlControls;



namespace GalvaRio.ContentManager.Controls
{
    public partial class SharePointRename : ContentManagerModuleBase
    {
        /// <summary>
        /// These defaults are always replaced in OnInit, where a missing query value becomes 0
        /// rather than -1.
        /// </summary>
        private int _category = -1;
        private int _archid = -1;
        private int _forShareContWorksheet = 1;

        protected override void OnInit(EventArgs e)
        {
            LocalResourceFile = ContentManagerModuleBase.C_LOCAL_RESOURCE_FILE;
            base.OnInit(e);
            cmdRename.Click += new EventHandler(this.cmdRename_Click);
            // Convert.ToInt32 returns 0 for a null (absent) parameter and throws FormatException
            // for non-numeric text.
            _category = Convert.ToInt32(Request.Params["Category"]);
            _forShareContWorksheet = Convert.ToInt32(Request.Params["forShareContWorksheet"]);
            _archid = Convert.ToInt32(Request.Params["ArchId"]);
            this.hlCancel.NavigateUrl = Globals.NavigateURL(TabId, "", new string[] { "Category=" + _category, "forShareContWorksheet=" + _forShareContWorksheet });
        }

        private void cmdRename_Click(object e, EventArgs o)
        {
            string strFileName = txtFileName.Text.Trim();
            // A blank or whitespace-only name does nothing: no rename, no redirect, and the page
            // simply posts back.
            if (strFileName.Length > 0)
            {
                //Save the information in the SharePoint.
                SharePointController sharePointController = new SharePointController();

                string username = "", password = "";
                GetSPNameAndPassword(ref username, ref password);

                CategoryData.CategoryController categoryController = new CategoryData.CategoryController();
                CategoryInfo parentCatInfo = categoryController.GetCategory(_category, PortalId, false, this.CultureCode);
                //Get the "shared" tab to access the SharePoint content
                CategoryInfo sharePointCatInfo = SharePointController.GetRootCategory(parentCatInfo);
                ArchiveInfo Archive = sharePointController.GetArchiveByFileName(parentCatInfo.SharePointSubSite, sharePointCatInfo.SPId, strFileName, parentCatInfo.ServerRelativeUrl, username, password);

                if (Archive != null)
                {
                    // A match with the same ArcId is the file being renamed (e.g. the name was
                    // left unchanged), so the rename goes ahead; any other id means the name is
                    // already taken.
                    if (Archive.ArcId != _archid)
                    {
                        string strMessage = Localization.GetString("ListOfficeFilesSPFluxError", LocalResourceFile);
                        ShowErrorMessage(strMessage);
                        return;
                    }
                }

                sharePointController.ChangeFileName(parentCatInfo.SharePointSubSite, sharePointCatInfo.SPId, _archid, strFileName, username, password);
                Response.Redirect(Globals.NavigateURL(TabId, "", new string[] { "Category=" + _category, "forShareContWorksheet=" + _forShareContWorksheet }));
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Filling the box only on the first request keeps the user's typed name on postback;
            // otherwise it would be reset to the stored title before the click handler reads it.
            if (!Page.IsPostBack)
            {
                // Get the connexion information
                SharePointController controller = new SharePointController();
                string username = "", password = "";
                GetSPNameAndPassword(ref username, ref password);


                CategoryData.CategoryController categoryController = new CategoryData.CategoryController();
                CategoryInfo parentCatInfo = categoryController.GetCategory(_category, PortalId, false, this.CultureCode);

                CategoryInfo sharePointCatInfo = SharePointController.GetRootCategory(parentCatInfo);
                ArchiveInfo Archive = controller.GetArchive(parentCatInfo.SharePointSubSite, sharePointCatInfo.SPId, _archid, parentCatInfo.ServerRelativeUrl, username, password);

                txtFileName.Text = Archive.Title;
            }

        }
    }
}
