/*
 * Copies selected documents from one SharePoint-backed category to another category that the user
 * picks from a dropdown. OnInit reads the source category id and the comma-separated document ids
 * from the request, then wires up the copy and cancel controls. OnLoad, on the first request only,
 * fills the dropdown with the folders beneath the category that shares the source's SharePoint
 * subsite. The copy handler resolves both categories, loads credentials, calls the SharePoint
 * copy, then redirects back to the source category view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using Microsoft.ApplicationBlocks.Data;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Business.DataAccess;
namespace GalvaRio.ContentManager.Controls
{
    public class SharePointCopy : ContentManagerModuleBase
    {
        public string SharePointSite;
        public string ServerRelativeUrl;
        int catID = -1;
        string copyIDs = "";

        protected HtmlGenericControl divSharepoint;
        protected System.Web.UI.UserControl lblDestinationLocation;
        protected DropDownList ddlLibrary;
        protected LinkButton cmdCopy;
        protected HyperLink hlCancel;

        #region Overrides Members
        protected override void OnInit(EventArgs e)
        {
            LocalResourceFile = "~/DesktopModules/ContentManager/Controls/App_LocalResources/SharePointCopy.ascx.resx";
            base.OnInit(e);

            // Convert.ToInt32 gives 0 when the i parameter is absent and throws on non-numeric
            // text.
            catID = Convert.ToInt32(Request.Params["i"]);
            copyIDs = Request.Params["ids"].ToString();

            this.cmdCopy.Click += cmdCopy_Click;
            // Cancel leads to the same source-category view that a finished copy redirects to.
            this.hlCancel.NavigateUrl = DotNetNuke.Common.Globals.NavigateURL(TabId, "", string.Format("action=view&i={0}", catID));
        }

        private void cmdCopy_Click(object e, EventArgs o)
        {
            //Checking whether User select a destination folder. The value of last option in folder dropdown list is an empty text.
            if (ddlLibrary.SelectedValue.Length == 0)
            {
                // The localized InvalidDestination text is formatted with the localized NotesName
                // string as its placeholder argument.
                ShowErrorMessage(string.Format(Localization.GetString("InvalidDestination", SharedResourceFilePath()), Localization.GetString("NotesName", LocalResourceFile)));
                return;
            }

            // The ids are URL-decoded before splitting, so "12%2C15" becomes ["12","15"]; an empty
            // ids value yields a single empty element.
            string[] selectedIDs = Regex.Split(HttpUtility.UrlDecode(copyIDs), ",", RegexOptions.IgnoreCase | RegexOptions.Multiline);

            SharePointController controller = new SharePointController();

            CategoryData.CategoryController dc = new CategoryData.CategoryController();
            CategoryInfo sourceCat = dc.GetCategory(catID, PortalId, false, CultureCode);
            // Each category's SharePoint info is filled before its subsite, root category name and
            // server-relative URL are read for the copy call.
            SharePointController.CheckAndFillSharePointInfo(sourceCat);
            CategoryInfo desCat = dc.GetCategory(Convert.ToInt32(ddlLibrary.SelectedValue), PortalId, false, CultureCode);
            SharePointController.CheckAndFillSharePointInfo(desCat);

            // Get username and password from module settign
            string SPUserName = "";
            string SPPassWord = "";
            GetSPNameAndPassword(ref SPUserName, ref SPPassWord);

            string[] listDocIds = new string[]{};

            // Do copy file
            controller.CopyDocuments(sourceCat.SharePointSubSite, desCat.SharePointSubSite,
                SharePointController.GetRootCategory(sourceCat).CategoryName, SharePointController.GetRootCategory(desCat).CategoryName, desCat.ServerRelativeUrl, selectedIDs, listDocIds, SPUserName, SPPassWord);

            // Redirect to category page after done
            Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(TabId, "", string.Format("action=view&i={0}", catID)));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // On first load the prompt item is selected. Rebinding here on a postback would reset
            // the selection to it before the click handler runs, so every copy would be rejected.
            if (IsPostBack)
            {
                return;
            }

            //Initial destination folder list
            ArrayList folderList = null;

            CategoryData.CategoryController dc = new CategoryData.CategoryController();
            CategoryInfo cat = dc.GetCategory(catID, PortalId, false, CultureCode);
            // This get all categories and sub categories for a portal
            IList<CategoryInfo> categories = CategoryData.CategoryController.GetCategories(PortalId, "");
            // Select only sharepoint folder
            CategoryInfo foundCategory = categories.Where(c => c.SharePointSubSite.Length > 0).Where(c => c.SharePointSubSite.EndsWith(c.ServerRelativeUrl) && c.SharePointSubSite == cat.SharePointSubSite).FirstOrDefault();
            
            // These public fields record the source category's SharePoint location, and they are
            // set only on a first load.
            SharePointSite = cat.SharePointSite;
            ServerRelativeUrl = cat.ServerRelativeUrl;

            // foundCategory is the first category with a subsite that ends with its own
            // server-relative URL and equals the source's subsite. Its CateIDPath limits the
            // folder list to that branch.
            folderList = CategoryAccess.GetCategoryListItems(PortalId, this.UserId, foundCategory.CateIDPath, true);

            this.ddlLibrary.DataTextField = RoleInfo.ROLE_Name;
            // The bound value must be a category id, because the copy handler parses SelectedValue
            // with Convert.ToInt32.
            this.ddlLibrary.DataValueField = FolderInfo.Parameter_CateID;
            this.ddlLibrary.DataSource = folderList;
            this.ddlLibrary.DataBind();
            // The prompt item has an empty value and is added last, and the next line selects it.
            // An untouched dropdown therefore fails the InvalidDestination check.
            this.ddlLibrary.Items.Add(new ListItem("----" + Localization.GetString("MakeSelection.Text", this.LocalResourceFile) + "----", ""));
            this.ddlLibrary.SelectedValue = "";
            
        }

        #endregion Overrides Members
    }
}
