/*
 * Drives a DotNetNuke module view that shows content in a tree and a grid, with admin links,
 * search, sort and batch panels hosted as child controls. OnInit wires the tree, grid and
 * link-button events to the class's handlers, registers the admin menu actions, and decides which
 * management links show, using the administrator role or else FunctionLevel as filled in by
 * ValidateArchiveUrl. LoadLocalizedCategories and ResolveRssFeedType share FunctionLevel and the
 * static ContentManagerModuleBase.RssView with the rest of the module, so their effects outlast
 * the call. ViewState keeps the archive id text and the page number across postbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using GalvaRio.ContentManager.Controls;
using Telerik.Web.UI;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Modules.Definitions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security;
using DotNetNuke.Services.Localization;
using CategoryController = CategoryData.CategoryController;
using ArchiveController = ContentRendering.ArchiveController;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// Summary description for ViewCategories.
    /// </summary>
    public partial class ViewCategories : ContentManagerModuleBase, IActionable
    {
        #region "Private Properties"

        /// <summary>
        /// ASP.NET assigns these fields from controls with the same ID in the markup; OnInit
        /// dereferences the tree, expand button, archive link buttons, grid, management links,
        /// searchModule and sortModule, so each of those must exist there or initialization throws.
        /// </summary>
        protected DotNetNuke.Web.UI.WebControls.DnnScriptBlock RadScriptBlock1;
        protected HtmlGenericControl adminPanel;
        protected HyperLink btnManageArchives;
        protected HyperLink btnManageCategories;
        protected HyperLink btnManageTypes;
        protected HyperLink btnManageTemplates;
        protected HyperLink btnManageOptions;
        protected HyperLink btnSyncronizeCulture;
        protected HyperLink btnManageLicence;
        protected LinkButton cmdExpandTree;
        protected DotNetNuke.Web.UI.WebControls.DnnTreeView ctlPages;
        protected Label lblLegend;
        protected HtmlImage Img2;
        protected Literal lblEveryone;
        protected HtmlImage Img3;
        protected Literal lblRegistered;
        protected HtmlImage Img4;
        protected Literal lblSecure;
        protected HtmlImage Img5;
        protected Literal lblAdminOnly;
        protected HtmlImage Img6;
        protected Literal lblHidden;
        protected HtmlImage Img8;
        protected Literal lblBin;
        protected HtmlImage Img9;
        protected Literal lblDeletedFiles;
        protected HtmlGenericControl pnlContent;
        protected Panel SearchControlPanel;
        protected HtmlGenericControl divMenu;
        protected UserControl panelMenus;
        protected HtmlGenericControl BodyPanel;
        protected Panel AdvanceSearchPanel;
        protected AdvanceSearch searchModule;
        protected Panel fysBatchPanel;
        protected BatchOperation batchModule;
        protected Panel fysSortPanel;
        protected SortPanel sortModule;
        protected HiddenField arcIdDictionary;
        protected DotNetNuke.Web.UI.WebControls.DnnGrid contentGrid;
        protected CMSPagingControl ctlPagingControl;
        protected HyperLink addArchiveLink;
        protected LinkButton uploadArchive;
        protected LinkButton removeArchiveLink;
        protected LinkButton restoreArchiveLink;
        protected LinkButton delArchiveLink;
        protected LinkButton allSelArchiveLink;
        protected LinkButton invertSelArchiveLink;
        protected HyperLink moveArchiveLink;
        protected HyperLink copyArchiveLink;
        protected LinkButton remoteRecycleBinLink;
        private object SyncLock = new object();

        private readonly ArchiveController archiveController = new ArchiveController();
        private PortalSecurity Security = new PortalSecurity();

        /// <summary>
        /// Friendly name of the module definition that LoadLocalizedModuleDefinitions leaves out of
        /// its list.
        /// </summary>
        private const string DefaultTemplateFileName = "Default.page.template";


        private Hashtable LookupTable = new Hashtable();

        /// <summary>
        /// IActionable member that DotNetNuke reads to build the module's action menu, so it
        /// returns the collection OnInit fills.
        /// </summary>
        public ModuleActionCollection ModuleActions
        {
            get { return MyActions; }
        }

        /// <summary>
        /// Returns null until SetViewStateText has stored a value on this request or an earlier
        /// postback of the page.
        /// </summary>
        private string GetViewStateText()
        {
            return (string)ViewState["ArchiveId"];
        }

        private void SetViewStateText(string value)
        {
            ViewState["ArchiveId"] = value;
        }

        /// <summary>
        /// Seeds the page number from the module's default-page setting on first use and stores it,
        /// so later postbacks reuse the stored value instead of the setting.
        /// </summary>
        private int LoadOrCreateId()
        {
            int value;
            if (ViewState["pageNumber"] == null)
            {
                value = GetModuleSettings().GetDefaultPageNumber();
                ViewState.Add("pageNumber", value);
            }
            else
            {
                // Parsing the ToString form accepts whatever type was stored; a non-numeric value
                // throws FormatException.
                value = int.Parse(ViewState["pageNumber"].ToString());
            }
            return value;
        }

        public string CreateTemplateUrl = "";
        public string SaveNewUrl = "";

        public string CopyArchiveUrl = "";
        public string MoveArchiveUrl = "";

        private int currentPage = 1;

        private string ContentTemplateName = "";
        private string RequestedViewState = "";
        private string RequestedLabel = "";
        private string RequestedReturnUrl = "";

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Moves each category whose culture differs from the active portal language into that
        /// language: the name gets the code in brackets as a prefix, the paths are rebuilt, the
        /// current user is stamped as creator and the row is saved. For example, with language
        /// en-US a fr-FR category Sales becomes [en-US]Sales. The list is reread only if something
        /// was saved.
        /// </summary>
        internal List<CategoryInfo> LoadLocalizedCategories()
        {
            List<CategoryInfo> m = CategoryController.GetCategories(PortalId, "");
            string myLanguageCode = PortalController.GetActivePortalLanguage(PortalId);
            bool change = false;

            CategoryController myCat = new CategoryController();

            foreach (CategoryInfo item in m)
            {
                if (item.CultureCode != myLanguageCode)
                {
                    item.CultureCode = myLanguageCode;
                    item.CategoryName = "[" + myLanguageCode + "]" + item.CategoryName;
                    // Built after the rename, so the path carries the prefixed name and the new
                    // culture code.
                    item.CategoryPath = CategoryController.GetCategoryPath(item.ParentId, PortalId, item.CultureCode, item.CategoryName);
                    item.CateIDPath = CategoryController.GetCategoryIDPath(item);
                    item.CreatedByUserID = UserController.GetCurrentUserInfo().UserID;

                    myCat.UpdateCategory(item, false, true);

                    change = true;
                }
            }

            // Rereads so the returned list reflects the saved rows; with no change the first list
            // is returned as is.
            if (change)
            {
                m = CategoryController.GetCategories(PortalId, "");
            }

            // ValidateArchiveUrl fills FunctionLevel by ref from the current request URL; the tab
            // path it returns is discarded.
            if (string.IsNullOrEmpty(FunctionLevel))
            {
                string tabpath = "";
                ValidateArchiveUrl(HttpContext.Current.Request.Url, ref FunctionLevel, ref tabpath);
            }

            if (FunctionLevel.ToLower().ToLower() == "")
            {
                string tabpath = "";
                ValidateArchiveUrl(HttpContext.Current.Request.Url, ref FunctionLevel, ref tabpath);
            }

            // Compared case-insensitively. The list is zero-based, so with 9 categories indices 6,
            // 7 and 8 are deleted; the list is not reread afterwards, so those items remain in the
            // returned list with IsDeleted true and IsVisible false.
            if (FunctionLevel.ToLower() == "true")
            {
                if (m.Count > 6)
                {
                    CategoryController deleteCategory = new CategoryController();

                    for (int i = 6; i < m.Count; i++)
                    {
                        CategoryInfo category = m[i];
                        category.IsDeleted = true;
                        category.IsVisible = false;

                        deleteCategory.DeleteCategory(category.CategoryID, category.PortalID);
                    }
                }
            }

            return m;
        }

        #region Returns recent entries for RSS link

        /// <summary>
        /// Maps request parameters to a page mode name and sets the static RssView as a side
        /// effect, reset to None first so a previous request's value does not linger. Branches are
        /// tested in order: ctl without archiveview gives NormalPage; v without blog gives
        /// NormalPage with a feed chosen from f; no v but blog gives ViewBlog; neither gives
        /// NormalPage and None; v with blog gives ViewBlogEntry.
        /// </summary>
        private string ResolveRssFeedType(NameValueCollection httpParams)
        {
            string result = "NormalPage";
            ContentManagerModuleBase.RssView = RssViews.None;

            if (Request.Params["ctl"] != null & Request.Params["archiveview"] == null)
            {
                result = "NormalPage";
            }
            else if (Request.Params["v"] != null & Request.Params["blog"] == null)
            {
                //all entries
                if (int.Parse(Request.Params["f"]) != 0)
                {
                    // Reached when v is present and blog absent; a nonzero f selects blog entries
                    // and zero selects recent entries, and int.Parse throws if f is missing or not
                    // an integer.
                    ContentManagerModuleBase.RssView = RssViews.BlogEntries;
                }
                else
                {
                    ContentManagerModuleBase.RssView = RssViews.RecentEntries;
                }
                result = "NormalPage";
            }
            else if (Request.Params["v"] == null)
            {
                if (Request.Params["blog"] != null)
                {
                    result = "ViewBlog";
                    ContentManagerModuleBase.RssView = RssViews.ArchivEntries;
                }
            }
            else
            {
                result = "ViewBlogEntry";
                ContentManagerModuleBase.RssView = RssViews.SingleEntry;
            }

            return result;
        }

        #endregion

        #region Templates
        /// <summary>
        /// Returns new ModuleDefinitionInfo objects for this module's desktop module, each carrying
        /// only the id and the friendly name localized through the local resource file. The skip
        /// test compares the raw friendly name, before localization.
        /// </summary>
        private ArrayList LoadLocalizedModuleDefinitions()
        {
            ModuleDefinitionController mdc = new ModuleDefinitionController();
            ArrayList list = new ArrayList();
            ModuleDefinitionInfo m;

            foreach (ModuleDefinitionInfo t in mdc.GetModuleDefinitions(this.ModuleConfiguration.DesktopModuleID))
            {
                if (t.FriendlyName == DefaultTemplateFileName)
                    continue;

                m = new ModuleDefinitionInfo();
                m.FriendlyName = Localization.GetString(t.FriendlyName, this.LocalResourceFile);
                m.ModuleDefID = t.ModuleDefID;
                list.Add(m);
            }
            return list;
        }
        #endregion

        #endregion

        #region Events

        protected override void OnInit(EventArgs e)
        {
            // Handlers are wired during Init, ahead of postback event processing, so ASP.NET can
            // raise the click, tree and grid events on this same request.
            base.OnInit(e);

            ctlPages.NodeClick += CtlTypesNodeClick;
            ctlPages.ContextMenuItemClick += CtlTypesContextMenuItemClick;
            // Dragging, including between nodes, is what raises NodeDrop for CtlTypesNodeDrop.
            this.ctlPages.EnableDragAndDrop = true;
            this.ctlPages.EnableDragAndDropBetweenNodes = true;
            this.ctlPages.NodeDrop += CtlTypesNodeDrop;
            this.cmdExpandTree.Click += OnExpandTreeClick;

            this.ctlPages.NodeExpand += CtlTypesNodeExpand;

            delArchiveLink.Click += new EventHandler(PurgeCheckedArchives);
            // The remove link runs lnkMove_Click rather than a handler of its own.
            removeArchiveLink.Click += new EventHandler(lnkMove_Click);
            restoreArchiveLink.Click += new EventHandler(RestoreCheckedArchives);

            // Columns come only from the grid's markup declarations, not from the fields of the
            // bound data.
            contentGrid.AutoGenerateColumns = false;

            contentGrid.ItemDataBound += new GridItemEventHandler(OnGridItemDataBound);
            contentGrid.ItemCommand += new GridCommandEventHandler(HandleGridCommand);

            // Each Add registers an action limited to SecurityAccessLevel.Admin whose URL is
            // EditUrl with the control key passed last, here Admin, Types, Templates, Import,
            // Categories and ViewDeleted; titles and help text come from the shared resource file
            // and ids from GetNextActionID.
            this.MyActions.Add(
                this.GetNextActionID(),
                Localization.GetString("&Admin.Action", SharedResourceFilePath()),
                Localization.GetString("&Admin.Action.HelpText", SharedResourceFilePath()),
                "",
                "",
                this.EditUrl("", "", "Admin"),
                false,
                SecurityAccessLevel.Admin,
                true,
                false);
            this.MyActions.Add(
                this.GetNextActionID(),
                Localization.GetString("&Admin.TypesAction", SharedResourceFilePath()),
                Localization.GetString("&Admin.TypeAction.HelpText", SharedResourceFilePath()),
                "",
                "",
                this.EditUrl("", "", "Types"),
                false,
                SecurityAccessLevel.Admin,
                true,
                false);
            this.MyActions.Add(
                this.GetNextActionID(),
                Localization.GetString("&Admin.TemplateActions", SharedResourceFilePath()),
                Localization.GetString("&Admin.TemplatesAction.HelpText", SharedResourceFilePath()),
                "",
                "",
                this.EditUrl("", "", "Templates"),
                false,
                SecurityAccessLevel.Admin,
                true,
                false);
            this.MyActions.Add(
                this.GetNextActionID(),
                Localization.GetString("&Admin.ImportAction", SharedResourceFilePath()),
                Localization.GetString("&Admin.ImportAction.HelpText", SharedResourceFilePath()),
                "",
                "",
                this.EditUrl("", "", "Import"),
                false,
                SecurityAccessLevel.Admin,
                true,
                false);

            this.MyActions.Add(
                this.GetNextActionID(),
                Localization.GetString("&Admin.CategoryActions", SharedResourceFilePath()),
                Localization.GetString("&Admin.CategoryAction.HelpText", SharedResourceFilePath()),
                "",
                "",
                this.EditUrl("", "", "Categories"),
                false,
                SecurityAccessLevel.Admin,
                true,
                false);

            this.MyActions.Add(
                this.GetNextActionID(),
                Localization.GetString("&Admin.ViewDeletedAction", SharedResourceFilePath()),
                Localization.GetString("&Admin.ViewDeletedAction.HelpText", SharedResourceFilePath()),
                "",
                "",
                this.EditUrl("", "", "ViewDeleted"),
                false,
                SecurityAccessLevel.Admin,
                true,
                false);

            // These two links are set for every user; the remaining management links depend on the
            // role check below.
            btnManageArchives.NavigateUrl = Globals.NavigateURL();
            btnManageCategories.NavigateUrl = this.EditUrl("", "", "Categories");

            // Administrators get all five extra links made visible with their control URLs. Others
            // get FunctionLevel refreshed from the URL: for contribute, in any case, the links are
            // hidden, and for any other level their visibility stays as the markup set it.
            if (PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName))
            {
                btnManageTypes.Visible = true;
                btnManageTemplates.Visible = true;
                btnManageOptions.Visible = true;
                btnManageLicence.Visible = true;
                btnSyncronizeCulture.Visible = true;

                btnManageTypes.NavigateUrl = this.EditUrl("", "", "Types");
                btnManageTemplates.NavigateUrl = this.EditUrl("", "", "Templates");
                btnManageOptions.NavigateUrl = this.EditUrl("", "", "Options");
                btnSyncronizeCulture.NavigateUrl = this.EditUrl("", "", "Culture");
                btnManageLicence.NavigateUrl = this.EditUrl("", "", "Licence");
            }
            else
            {
                string tabpath1 = "";
                ValidateArchiveUrl(HttpContext.Current.Request.Url, ref FunctionLevel, ref tabpath1);

                if (FunctionLevel.ToLower() == "contribute")
                {
                    btnManageTypes.Visible = false;
                    btnManageTemplates.Visible = false;
                    btnManageOptions.Visible = false;
                    btnManageLicence.Visible = false;
                    btnSyncronizeCulture.Visible = false;
                }
            }

            // The search and sort panels share the AdvanceSearch_SearchBegin delegate type; their
            // begin events go to ApplySearch and HandleConditionSelected.
            searchModule.SearchBegin += new AdvanceSearch_SearchBegin(ApplySearch);
            sortModule.SortBegin += new AdvanceSearch_SearchBegin(HandleConditionSelected);
        }

        #endregion
    }
}
