/*
 * Lets a user pick a document library, which is a category, and one of its SharePoint templates,
 * then creates a document from that template and redirects back. OnInit reads the category id from
 * the query and wires the events. On the first request OnLoad fills the library list with the
 * categories the user can reach, selects the current one and loads its templates. After that,
 * bindTemplates and cmdCreate_Click read the library dropdown again, so its value decides which
 * category both of them use. The SharePoint credentials are fetched again for each call.
 */
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components;
using CategoryData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalvaRio.ContentManager.Controls
{
    public class CreateSharePointDocument : ContentManagerModuleBase
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl divSharepoint;
        protected System.Web.UI.UserControl lblLibrary;
        protected System.Web.UI.WebControls.DropDownList ddlLibrary;
        protected System.Web.UI.UserControl lblTemplates;
        protected System.Web.UI.WebControls.DropDownList ddlTemplates;
        protected System.Web.UI.WebControls.LinkButton cmdCreate;
        protected System.Web.UI.WebControls.HyperLink hlCancel;

        /// <summary>
        /// Stays -1 until OnInit parses CateId, and is later overwritten with the library
        /// dropdown's value.
        /// </summary>
        private int _folderParentId = -1;
        public string SharePointSite;
        public string ServerRelativeUrl;

        protected override void OnInit(EventArgs e)
        {
            LocalResourceFile = "~/DesktopModules/ContentManager/App_LocalResources/View.ascx.resx";
            base.OnInit(e);

            // A missing CateId gives null, which Convert.ToInt32 turns into 0, while non-numeric
            // text throws FormatException.
            _folderParentId = Convert.ToInt32(Request.Params["CateId"]);
            ddlLibrary.SelectedIndexChanged += new EventHandler(ddlLibrary_SelectedIndexChanged);
            // The client function runs first, and returning false from onclick stops the postback,
            // so Click then never fires.
            cmdCreate.Attributes.Add("onclick", "return yfl_Document_OnNavigateCreateNew();");
            cmdCreate.Click += new EventHandler(cmdCreate_Click);
            // Cancel goes back to this tab with the category the page was opened with.
            hlCancel.NavigateUrl = DotNetNuke.Common.Globals.NavigateURL(this.TabId, "", "CateId=" + _folderParentId);

        }

        private void ddlLibrary_SelectedIndexChanged(object o, EventArgs e)
        {
            bindTemplates();
        }

        private void bindTemplates()
        {
            List<System.Web.UI.WebControls.ListItem> items = new List<System.Web.UI.WebControls.ListItem>();

            SharePointController core = new SharePointController();

            string userName = "";
            string password = "";

            GetSPNameAndPassword(ref userName, ref password);

            CategoryController cc = new CategoryController();
            // Uses the dropdown rather than the query string, so picking another library changes
            // which templates are listed.
            _folderParentId = Convert.ToInt32(ddlLibrary.SelectedValue);
            var currentCate = cc.GetCategory(_folderParentId, this.PortalId, false, CultureCode);

            SharePointSite = currentCate.SharePointSite;
            ServerRelativeUrl = currentCate.ServerRelativeUrl;

            var lsCate = CategoryController.GetCategories(PortalId, "");
            // Finds the category whose ServerRelativeUrl equals the current category's library
            // path, and FirstOrDefault yields null when none matches.
            var mappedCate = lsCate.Where(item => item.ServerRelativeUrl == currentCate.SharePointLibraryPath).FirstOrDefault();

            var sourceList = core.GetDocumentLibraryInfo(currentCate.SharePointSite, currentCate.SharePointSubSite, mappedCate.SPId, userName, password);
            var lstTemplates = sourceList.ContentTypes;
            foreach (var contentType in lstTemplates)
            {
                // Only file-form content types that have a template URL are offered, shown by name
                // and keyed by that URL.
                if (contentType.DisplayFormTemplateName == "FileForm" && contentType.DocumentTemplateUrl != null)
                {
                    items.Add(new System.Web.UI.WebControls.ListItem(contentType.Name, contentType.DocumentTemplateUrl));
                }
            }

            // ListItem exposes Text and Value, so these names bind its own properties.
            ddlTemplates.DataTextField = "Text";
            ddlTemplates.DataValueField = "Value";
            ddlTemplates.DataSource = items;
            ddlTemplates.DataBind();
        }

        private void cmdCreate_Click(object o, EventArgs e)
        {
            // Without a selected template there is nothing to create, so no call or redirect
            // happens.
            if (ddlTemplates.SelectedItem == null)
            {
                return;
            }
            _folderParentId = Convert.ToInt32(ddlLibrary.SelectedValue);
            CategoryController cc = new CategoryController();
            var currentCate = cc.GetCategory(this._folderParentId, this.PortalId, false, CultureCode);

            //Redirect to create page with token
            string templateURL = System.Web.HttpUtility.UrlEncode(currentCate.SharePointSite + ddlTemplates.SelectedValue);
            string createPage = System.Web.HttpUtility.UrlEncode(currentCate.SharePointSite + currentCate.ServerRelativeUrl);

            string userName = "";
            string password = "";
            GetSPNameAndPassword(ref userName, ref password);
            // The document is created on the server before the redirect, using the
            // subsite-relative template and library path.
            new SharePointController().CreateDocumentFromTemplate(currentCate.SharePointSubSite, ddlTemplates.SelectedValue, currentCate.ServerRelativeUrl, ddlTemplates.SelectedItem.Text, userName, password);

            // For category 5 this navigates with CateId=5 plus the encoded Templ and Create values
            // as extra query parameters.
            Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(this.TabId, "", "CateId=" + Convert.ToString(this._folderParentId), "Templ=" + templateURL, "Create=" + createPage));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binding only on the first request keeps a postback from resetting the user's library
            // choice.
            if (!IsPostBack)
            {
                CategoryController cc = new CategoryController();
                var currentCate = cc.GetCategory(this._folderParentId, this.PortalId, false, CultureCode);
                var lsCate = CategoryController.GetCategories(PortalId, "");
                // Matches a category with a non-empty subsite that ends with its own relative URL
                // and equals the current subsite, e.g. subsite "/sites/a/docs" with URL "/docs".
                var mappedCate = lsCate.Where(item => item.SharePointSubSite.Length > 0 && item.SharePointSubSite.EndsWith(item.ServerRelativeUrl) && item.SharePointSubSite == currentCate.SharePointSubSite).FirstOrDefault();

                SharePointSite = currentCate.SharePointSite;
                ServerRelativeUrl = currentCate.ServerRelativeUrl;

                // When no category matches, an empty id path is passed.
                var userGroups = CategoryAccess.GetCategoryListItems(this.PortalId, this.UserId, mappedCate == null ? "" : mappedCate.CateIDPath, true);

                ddlLibrary.DataTextField = "Text";
                ddlLibrary.DataValueField = "Value";
                ddlLibrary.DataSource = userGroups;
                ddlLibrary.DataBind();
                // The current category's id must be one of the bound values, otherwise setting
                // SelectedValue throws ArgumentOutOfRangeException.
                ddlLibrary.SelectedValue = currentCate.CategoryID.ToString();

                // Loads the templates for the preselected library so the list is filled on first
                // view.
                bindTemplates();
            }
        }
    }
}
