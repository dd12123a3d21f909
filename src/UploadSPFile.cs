/*
 * Module control that uploads a posted file into a document library tied to a category. OnInit
 * reads ArticleId and CategoryId from the request, wires the upload click, and builds a Cancel
 * link back carrying both IDs. On the first load, the dropdown is filled with categories under the
 * root category sharing the current category's subsite, preselecting ArticleId. On upload, the
 * selected dropdown value replaces i_ArticleId; if a file of the same name already exists a
 * message is shown, otherwise the file is uploaded and the page redirects back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using DotNetNuke.Services.Localization;
using DotNetNuke.Common;

using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Entities;
using GalvaRio.ContentManager.Components.Common;

using CategoryController = CategoryData.CategoryController;

namespace GalvaRio.ContentManager
{
    public class UploadSPFile : ContentManagerModuleBase
    {
        /// <summary>
        /// Both defaults are overwritten in OnInit; a missing request parameter arrives as null,
        /// which Convert.ToInt32 turns into 0.
        /// </summary>
        private int i_ArticleId = -1;
        private int i_CategoryId = 1;

        protected HtmlGenericControl divSharepoint;
        protected UserControl lblLibrary;
        protected DropDownList ddlLibrary;
        protected UserControl lblSelectFile;
        protected FileUpload fuSelectFile;
        protected LinkButton cmdUpload;
        protected HyperLink hlCancel;

        protected override void OnInit(EventArgs e)
        {
            LocalResourceFile = "~/DesktopModules/ContentManager/Controls/App_LocalResources/UploadSPFile.ascx.resx";

            base.OnInit(e);

            i_ArticleId = Convert.ToInt32(Request.Params["ArticleId"]);
            i_CategoryId = Convert.ToInt32(Request.Params["CategoryId"]);
            this.cmdUpload.Click += new EventHandler(cmdUpload_Click);

            hlCancel.NavigateUrl = DotNetNuke.Common.Globals.NavigateURL(TabId, "", new string[] { String.Format(BaseConstants.ARTICLE_ID + "={0}", i_ArticleId), String.Format(BaseConstants.CATEGORY_ID + "={0}", i_CategoryId) });
        }

        private void cmdUpload_Click(object sender, EventArgs e)
        {
            SharePointController _sharePointController = new SharePointController();

            string strAccount = "";
            string strPassword = "";
            // The account and password are filled through the ref parameters and passed to both
            // the lookup and the upload.
            GetSPNameAndPassword(ref strAccount, ref strPassword);

            CategoryController _categoryController = new CategoryController();

            // The dropdown value is a category ID; storing it in i_ArticleId makes the redirect
            // carry the chosen library's ID.
            i_ArticleId = Convert.ToInt32(ddlLibrary.SelectedValue);
            CategoryInfo _categoryinfo = _categoryController.GetCategory(i_ArticleId, PortalId, false, CultureCode);
            // The root category supplies the SPId for the lookup and the CategoryName passed as
            // the library name for the upload.
            CategoryInfo _subSiteInfo = SharePointController.GetRootCategory(_categoryinfo);
            // Keeps only the text after the last backslash, so "C:\docs\a.pdf" becomes "a.pdf";
            // without a backslash LastIndexOf gives -1, and the start index becomes 0, keeping the
            // whole name.
            String fileName = fuSelectFile.PostedFile.FileName.Substring(fuSelectFile.PostedFile.FileName.LastIndexOf("\\") + 1);

            try
            {
                ArchiveInfo _archiveinfo = _sharePointController.GetArchiveByFileName(_categoryinfo.SharePointSubSite, _subSiteInfo.SPId, fileName, _categoryinfo.ServerRelativeUrl, strAccount, strPassword);

                // A match by file name stops here with the localized message, without uploading or
                // redirecting.
                if (_archiveinfo != null)
                {
                    ShowErrorMessage(Localization.GetString("UploadSPFile_Success", LocalResourceFile));
                    return;
                }

                _sharePointController.UploadFileToDocumntLibrary(_categoryinfo.SharePointSite, _categoryinfo.SharePointSubSite, _subSiteInfo.CategoryName, _categoryinfo.ServerRelativeUrl, fileName, fuSelectFile.FileBytes, strAccount, strPassword);
                Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(TabId, "", new string[] { String.Format(BaseConstants.ARTICLE_ID + "={0}", i_ArticleId), String.Format(BaseConstants.CATEGORY_ID + "={0}", i_CategoryId) }));
            }
            catch (Exception ex)
            {
                // Any failure in lookup, upload or redirect is shown to the user as its exception
                // message.
                ShowErrorMessage(ex.Message);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binding only on the first request keeps the user's posted selection on postbacks.
            if (!IsPostBack)
            {
                CategoryController _categoryController = new CategoryController();
                CategoryInfo _currentInfo = _categoryController.GetCategory(i_ArticleId, PortalId, false, CultureCode);

                List<CategoryInfo> _List = CategoryController.GetCategories(PortalId, "");
                // The root is the first category whose subsite ends with its own ServerRelativeUrl
                // and equals the current category's subsite; if there is none, an empty ID path is
                // passed below.
                CategoryInfo _rootCategoryInfo = _List.Where(item => item.SharePointSubSite.Length > 0).Where(item => item.SharePointSubSite.EndsWith(item.ServerRelativeUrl) && item.SharePointSubSite == _currentInfo.SharePointSubSite).FirstOrDefault();

                ArrayList _arrayList = CategoryAccess.GetCategoryListItems(PortalId, UserId, _rootCategoryInfo == null ? "" : _rootCategoryInfo.CateIDPath, true);

                ddlLibrary.DataTextField = "Text";
                ddlLibrary.DataValueField = "Value";
                ddlLibrary.DataSource = _arrayList;
                ddlLibrary.DataBind();
                ddlLibrary.SelectedValue = i_ArticleId.ToString();

            }
        }
    }
}
