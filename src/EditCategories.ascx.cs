/*
 * Backs an edit screen for a portal's category tree: OnInit wires tree, button and combo events,
 * and limits drag-and-drop, the permission, type and SEO sections and the management links to
 * administrators. It also fills the required-field validator messages from localized resources.
 * LoadCategoryList fetches the portal's categories and, for one function level, deletes every
 * category past the sixth. ResolveRssView turns request parameters into an RSS view plus a
 * parameter name. BindCategoryForm fills the parent-page and position controls from a
 * CategoryInfo, and a parent-combo change rebinds the position controls the same way.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Specialized;
using System.Linq.Expressions;


namespace GalvaRio.ContentManager
{
    using DotNetNuke.Common;
    using DotNetNuke.Entities.Modules;
    using DotNetNuke.Entities.Modules.Actions;
    using DotNetNuke.Entities.Modules.Definitions;
    using DotNetNuke.Instrumentation;
    using DotNetNuke.Security;
    using DotNetNuke.Services.Localization;
    using DotNetNuke.UI.Skins;
    using DotNetNuke.Web.UI.WebControls;
    using GalvaRio.ContentManager.Common;
    using GalvaRio.ContentManager.UrlMaster;
    using System.Data.SqlClient;

    using Microsoft.SharePoint.Client;
    using Microsoft.SharePoint.Client.Utilities;

    public partial class EditCategories : ContentManagerModuleBase
    {
        private int categoryCount;

        /// <summary>
        /// ASP.NET assigns each of these protected fields from the server control in the markup
        /// whose ID matches the field name. A renamed field or ID leaves that field null at run
        /// time.
        /// </summary>
        protected DotNetNuke.Web.UI.WebControls.DnnScriptBlock RadScriptBlock1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl adminPanel;
        protected System.Web.UI.WebControls.HyperLink btnManageArchives;
        protected System.Web.UI.WebControls.HyperLink btnManageCategories;
        protected System.Web.UI.WebControls.HyperLink btnManageTypes;
        protected System.Web.UI.WebControls.HyperLink btnManageTemplates;
        protected System.Web.UI.WebControls.HyperLink btnManageOptions;
        protected System.Web.UI.WebControls.HyperLink btnSyncronizeCulture;
        protected System.Web.UI.WebControls.HyperLink btnManageLicence;
        protected System.Web.UI.WebControls.LinkButton cmdExpandTree;
        protected DotNetNuke.Web.UI.WebControls.DnnTreeView ctlPages;
        protected DotNetNuke.Web.UI.WebControls.DnnTreeViewContextMenu ctlContext;
        protected System.Web.UI.WebControls.Label lblLegend;
        protected System.Web.UI.HtmlControls.HtmlImage Img2;
        protected System.Web.UI.WebControls.Literal lblEveryone;
        protected System.Web.UI.HtmlControls.HtmlImage Img3;
        protected System.Web.UI.WebControls.Literal lblRegistered;
        protected System.Web.UI.HtmlControls.HtmlImage Img4;
        protected System.Web.UI.WebControls.Literal lblSecure;
        protected System.Web.UI.HtmlControls.HtmlImage Img5;
        protected System.Web.UI.WebControls.Literal lblAdminOnly;
        protected System.Web.UI.HtmlControls.HtmlImage Img6;
        protected System.Web.UI.WebControls.Literal lblHidden;
        protected System.Web.UI.HtmlControls.HtmlImage Img8;
        protected System.Web.UI.WebControls.Literal lblBin;
        protected System.Web.UI.HtmlControls.HtmlGenericControl pnlDetails;
        protected System.Web.UI.UserControl lblName;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvName;
        protected System.Web.UI.UserControl lblVisible;
        protected System.Web.UI.WebControls.CheckBox chkVisible;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divSharepoint;
        protected System.Web.UI.UserControl lblSPSite;
        protected System.Web.UI.WebControls.TextBox txtSPSite;
        protected System.Web.UI.WebControls.LinkButton cmdGetSubSite;
        protected System.Web.UI.UserControl lblCmdRefreshLibrariesAndFolders;
        protected System.Web.UI.WebControls.LinkButton cmdRefreshLibrariesAndFolders;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PermissionsSection;
        protected GalvaRio.ContentManager.Controls.CategoryPermissionsGrid dgPermissions;
        protected System.Web.UI.UserControl lblApplyToDecendants;
        protected System.Web.UI.WebControls.CheckBox cbDecendants;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divSEOSettings;
        protected System.Web.UI.UserControl lblParentTab;
        protected DotNetNuke.Web.UI.WebControls.DnnComboBox cboParentTab;
        protected System.Web.UI.HtmlControls.HtmlGenericControl insertPositionRow;
        protected System.Web.UI.UserControl lblInsertPosition;
        protected System.Web.UI.WebControls.RadioButtonList rbInsertPosition;
        protected DotNetNuke.Web.UI.WebControls.DnnComboBox cboPositionTab;
        protected System.Web.UI.UserControl lblSitemapPriority;
        protected System.Web.UI.WebControls.TextBox txtSitemapPriority;
        protected System.Web.UI.UserControl lblCategorySEOPath;
        protected System.Web.UI.WebControls.TextBox txtCategorySEOPath;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvCategorySEOPath;
        protected System.Web.UI.UserControl lblTitle;
        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvTitle;
        protected System.Web.UI.UserControl lblArchiveTitle;
        protected System.Web.UI.WebControls.TextBox txtArchiveTitle;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvArchiveTitle;
        protected System.Web.UI.UserControl lblCategorySEOLink;
        protected System.Web.UI.WebControls.TextBox txtCategorySEOLink;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvCategorySEOLink;
        protected System.Web.UI.UserControl lblRegenerateCategoryLinks;
        protected System.Web.UI.WebControls.LinkButton cmdGenerateCategoryLinks;
        protected System.Web.UI.UserControl lblArchiveSEOLink;
        protected System.Web.UI.WebControls.TextBox txtArchiveSEOLink;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvArchiveSEOLink;
        protected System.Web.UI.UserControl lblRegenerateArchiveLinks;
        protected System.Web.UI.WebControls.LinkButton cmdGenerateArchiveLinks;
        protected System.Web.UI.UserControl lblDescription;
        protected System.Web.UI.WebControls.TextBox txtDescription;
        protected System.Web.UI.UserControl lblKeywords;
        protected System.Web.UI.WebControls.TextBox txtKeywords;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divTypeSettings;
        protected System.Web.UI.UserControl lblContentType;
        protected System.Web.UI.WebControls.DropDownList ddlContentType;
        protected System.Web.UI.UserControl lblListTabId;
        protected System.Web.UI.WebControls.DropDownList ddlListTab;
        protected System.Web.UI.UserControl lblListTemplate;
        protected System.Web.UI.WebControls.DropDownList ddlListTemplate;
        protected System.Web.UI.UserControl lblUnauthorizedListTemplate;
        protected System.Web.UI.WebControls.DropDownList ddlUnauthorizedListTemplate;
        protected System.Web.UI.UserControl lblDetailTabId;
        protected System.Web.UI.WebControls.DropDownList ddlDetailTab;
        protected System.Web.UI.UserControl lblDetailTemplate;
        protected System.Web.UI.WebControls.DropDownList ddlDetailTemplate;
        protected System.Web.UI.UserControl lblUnauthorizedDetailTemplate;
        protected System.Web.UI.WebControls.DropDownList ddlUnauthorizedDetailTemplate;
        protected System.Web.UI.UserControl lblSpecialListTemplate;
        protected System.Web.UI.WebControls.DropDownList ddlSpecialListTemplate;
        protected System.Web.UI.UserControl lblIconLarge;
        protected DotNetNuke.UI.UserControls.UrlControl ctlIconLarge;
        protected System.Web.UI.UserControl lblIconSmall;
        protected DotNetNuke.UI.UserControls.UrlControl ctlIcon;
        protected System.Web.UI.UserControl lblUrl;
        protected DotNetNuke.UI.UserControls.UrlControl ctlURL;
        protected System.Web.UI.UserControl lblPermanentRedirect;
        protected System.Web.UI.WebControls.CheckBox chkPermanentRedirect;
        protected System.Web.UI.UserControl lblUsersComments;
        protected System.Web.UI.WebControls.RadioButtonList rdoUsersComments;
        protected System.Web.UI.UserControl lblAnonymousComments;
        protected System.Web.UI.WebControls.RadioButtonList rdoAnonymousComments;
        protected System.Web.UI.WebControls.CheckBox chkEmailNotification;
        protected System.Web.UI.UserControl lblSyndicated;
        protected System.Web.UI.WebControls.CheckBox chkSyndicated;
        protected System.Web.UI.UserControl lblSyndicateIndependant;
        protected System.Web.UI.WebControls.CheckBox chkSyndicateIndependant;
        protected System.Web.UI.UserControl lblSyndicationEmail;
        protected System.Web.UI.WebControls.TextBox txtSyndicationEmail;
        protected System.Web.UI.WebControls.LinkButton cmdUpdate;
        protected System.Web.UI.HtmlControls.HtmlGenericControl pnlBulk;
        protected System.Web.UI.UserControl lblBaseType;
        protected System.Web.UI.WebControls.DropDownList ddlBaseType;
        protected System.Web.UI.WebControls.Literal lblBulkIntro;
        protected System.Web.UI.UserControl bulkPagesLabel;
        protected System.Web.UI.WebControls.TextBox txtBulk;
        protected System.Web.UI.WebControls.LinkButton btnBulkCreate;
        protected System.Web.UI.WebControls.HyperLink hlCancel;

        #region Base Module Implementation

        /// <summary>
        /// Exposes the base class's MyActions collection unchanged, so the module menu shows
        /// whatever actions the base defines.
        /// </summary>
        public ModuleActionCollection ModuleActions{get{return MyActions;}}

        #endregion

        #region ViewState

        /// <summary>
        /// ViewState returns null for a key that was never set, so this yields null until
        /// SetViewStateText runs.
        /// </summary>
        private string GetViewStateText()
        {
            return (string)ViewState["WelcomeModuleName"];
        }

        /// <summary>
        /// The value is kept in view state, so it survives postbacks of this control but not a
        /// fresh page load.
        /// </summary>
        private void SetViewStateText(string value)
        {
            ViewState["WelcomeModuleName"] = value;
        }

        #endregion

        /// <summary>
        /// Returns the whole category list for the portal, including any rows this method has just
        /// deleted, which stay in the list with their flags changed.
        /// </summary>
        internal List<CategoryInfo> LoadCategoryList()
        {
            var catagoryList = CategoryData.CategoryController.GetCategories(PortalId, "");

            // FunctionLevel is passed by reference so ValidateArchiveUrl can fill it from the
            // current request URL. The returned URL is discarded.
            if(string.IsNullOrEmpty(FunctionLevel))
            {
                string returnUrl = "";
                ValidateArchiveUrl(HttpContext.Current.Request.Url, ref FunctionLevel, ref returnUrl);
            }

            // The comparison lowercases FunctionLevel, so any casing of the stored value matches.
            // ToLower needs FunctionLevel to be non-null by this point.
            if(FunctionLevel.ToLower() == "educataioncontent")
            {
                // Example: with 9 categories, indices 6, 7 and 8 are marked deleted and hidden and
                // removed through DeleteCategory, and the first six are kept. With 6 or fewer
                // categories nothing happens.
                if(catagoryList.Count > 6)
                {
                    var controller = new CategoryData.CategoryController();
                    for(int i = 6; i < catagoryList.Count; i++)
                    {
                        CategoryInfo row = catagoryList[i];
                        // These flags change the in-memory objects, so callers of the returned
                        // list see the rows as deleted and invisible.
                        row.IsDeleted = true;
                        row.IsVisible = false;
                        controller.DeleteCategory(row.CategoryID, row.PortalID);
                    }
                }
            }

            return catagoryList;
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins. RssView is reset to None
        /// first, so a request that matches no branch leaves None and returns "returnUrl".
        /// </summary>
        private string ResolveRssView(NameValueCollection qs)
        {
            string returnUrl = "returnUrl";
            RssView = RssViews.None;

            // "idate" wins only when "archive" is absent. With both present, this branch is
            // skipped and the later checks decide.
            if(Request.Params["idate"] != null && Request.Params["archive"] == null)
            {
                returnUrl = "idate";
                return returnUrl;
            }

            // Convert.ToInt32 turns a missing "level" into 0, which gives RecentEntries. A nonzero
            // level gives BlogEntries, and non-numeric text throws a FormatException.
            if(Request.Params["tabid"] != null && Request.Params["catid"] == null)
            {
                if(Convert.ToInt32(Request.Params["level"]) != 0)
                {
                    RssView = RssViews.BlogEntries;
                }
                else
                {
                    RssView = RssViews.RecentEntries;
                }
                // An empty string tells the caller that no parameter name applies to this case.
                returnUrl = "";
                return returnUrl;
            }

            // "archivemid" is checked before "archive", so a request carrying both resolves to
            // SingleEntry.
            if(Request.Params["archivemid"] != null)
            {
                returnUrl = "archivemid";
                RssView = RssViews.SingleEntry;
                return returnUrl;
            }

            // An archive request returns "catid" as the parameter name even though "archive" is
            // the parameter that triggered the branch.
            if(Request.Params["archive"] != null)
            {
                returnUrl = "catid";
                RssView = RssViews.ArchivEntries;
                return returnUrl;
            }

            return returnUrl;
        }

        /// <summary>
        /// Builds new ModuleDefinitionInfo objects that carry only a localized FriendlyName and the
        /// ModuleDefID. All other properties are left at their defaults.
        /// </summary>
        private ArrayList GetLocalizedModuleDefinitions()
        {
            var controller = new ModuleDefinitionController();
            var modules    = new ArrayList();

            foreach(ModuleDefinitionInfo m in controller.GetModuleDefinitions(this.ModuleConfiguration.DesktopModuleID))
            {
                // The exclusion compares the raw, unlocalized friendly name exactly and is
                // case-sensitive, before localization is applied.
                if(m.FriendlyName != "Events Calendar")
                {
                    var mod = new ModuleDefinitionInfo
                    {
                        FriendlyName = Localization.GetString(m.FriendlyName, this.LocalResourceFile),
                        ModuleDefID  = m.ModuleDefID
                    };
                    modules.Add(mod);
                }
            }

            return modules;
        }

        protected override void OnInit(EventArgs e)
        {
            // The base initialization runs first so PortalSettings, the resource files and the
            // module configuration used below are already in place.
            base.OnInit(e);
                    
            //add node click event
            ctlPages.NodeClick += CtlCategoryNodesClick;

            //add node context menu event
            ctlPages.ContextMenuItemClick += CtlCategoryContextMenuItemClick;

            ctlPages.NodeEdit += CtlCategoriesNodeEdit;

            // Administrator Only Check
            if(PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName)){
                // Only administrators get the NodeDrop handler. For other users no drop handler is
                // attached at all, in addition to drag-and-drop being switched off.
                ctlPages.EnableDragAndDrop = true;
                ctlPages.EnableDragAndDropBetweenNodes = true;
                ctlPages.NodeDrop += CtlCategoriesNodeDrop;
            }else{
                ctlPages.EnableDragAndDrop = false;
                ctlPages.EnableDragAndDropBetweenNodes = false;
            }
            
            // Non-administrators still see the details form, but without the permissions,
            // content-type and SEO sections.
            if(!PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName))
            {
                PermissionsSection.Visible = false;
                divTypeSettings.Visible = false;
                divSEOSettings.Visible = false;
            }

            // The handlers are attached during Init so they exist before ASP.NET raises postback
            // events for these controls. Attaching them later would drop clicks on the first
            // postback.
            cmdRefreshLibrariesAndFolders.Click += RegenerateCategoriesClick;
            cmdExpandTree.Click += OnExpandTreeClick;
            ctlPages.NodeExpand += CtlCategoryNodesExpand;
            btnBulkCreate.Click += OnCreateCategoryClick;
            cboParentTab.SelectedIndexChanged += OnParentTabSelectedIndexChanged;
            ddlContentType.SelectedIndexChanged += ContentTypeChanged;
            cmdUpdate.Click += CmdUpdateClick;
            cmdGenerateArchiveLinks.Click += CreateEntryLinksClick;
            cmdGenerateCategoryLinks.Click += RegenerateTreeClick;

            dgPermissions.RegisterScriptsForAjaxPanel();

            // NavigateURL with no arguments points at the current tab's default view, so Cancel
            // and the archives link both leave the edit screen.
            hlCancel.NavigateUrl = Globals.NavigateURL();

            btnManageArchives.NavigateUrl = Globals.NavigateURL();
            // The "Categories" control key links back to this same edit screen.
            btnManageCategories.NavigateUrl = EditUrl("", "", "Categories");

            // Administrator Only Check
            if(PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName))
            {
                btnManageTypes.Visible = true;
                btnManageTemplates.Visible = true;
                btnManageOptions.Visible = true;
                btnManageLicence.Visible = true;
                btnSyncronizeCulture.Visible = true;
            
                // Each control key selects a different edit control of this module through
                // EditUrl. These links are set only for administrators, whose buttons are made
                // visible.
                btnManageTypes.NavigateUrl = EditUrl("", "", "Types");
                btnManageTemplates.NavigateUrl = EditUrl("", "", "Templates");
                btnManageOptions.NavigateUrl = EditUrl("", "", "Options");
                btnSyncronizeCulture.NavigateUrl = EditUrl("", "", "Culture");
                btnManageLicence.NavigateUrl = EditUrl("", "", "Licence");
            }
            else
            {
                // Hidden links keep their design-time NavigateUrl, but they do not render, so
                // non-administrators cannot follow them.
                btnManageTypes.Visible = false;
                btnManageTemplates.Visible = false;
                btnManageOptions.Visible = false;
                btnManageLicence.Visible = false;
                btnSyncronizeCulture.Visible = false;
            }

            // set resource strings for required validators
            rfvName.ErrorMessage = string.Format(
                Localization.GetString("RequiredField.Error", SharedResourceFilePath()),
                Localization.GetString("Title", base.LocalResourceFile));

            rfvTitle.ErrorMessage = string.Format(
                Localization.GetString("RequiredField.Error", SharedResourceFilePath()),
                Localization.GetString("MetaTitle", base.LocalResourceFile));

            rfvArchiveSEOLink.ErrorMessage = string.Format(
                Localization.GetString("RequiredField.Error", SharedResourceFilePath()),
                Localization.GetString("ArchiveSEOLink", base.LocalResourceFile));

            rfvArchiveTitle.ErrorMessage = string.Format(
                Localization.GetString("RequiredField.Error", SharedResourceFilePath()),
                Localization.GetString("ArchiveTitle", base.LocalResourceFile));

            rfvCategorySEOLink.ErrorMessage = string.Format( 
                Localization.GetString("RequiredField.Error", SharedResourceFilePath()),
                Localization.GetString("CategorySEOLink", base.LocalResourceFile));
            
            rfvCategorySEOPath.ErrorMessage = string.Format(
                Localization.GetString("RequiredField.Error", SharedResourceFilePath()),
                Localization.GetString("CategorySEOPath", base.LocalResourceFile));
        }

        /// <summary>
        /// When the parent changes, the position choices are rebuilt. The insert-position row is
        /// shown only when at least one position item exists.
        /// </summary>
        private void OnParentTabSelectedIndexChanged(object sender, Telerik.Web.UI.RadComboBoxSelectedIndexChangedEventArgs e)
        {
            BindPositionControls();
            insertPositionRow.Visible = cboPositionTab.Items.Count > 0;
        }

        /// <summary>
        /// Fills the parent-page and position controls for one category. AutoPostBack is switched
        /// on here, so later parent changes post back to OnParentTabSelectedIndexChanged.
        /// </summary>
        private void BindCategoryForm(CategoryInfo categoryInfo)
        {
            // The list is rebuilt on every call and includes a localized "None_Specified" entry.
            cboParentTab.DataSource = CategoryAccess.GetPageTabItems(false, true, true, false, this, Localization.GetString("None_Specified", this.LocalResourceFile));
            cboParentTab.DataBind();

            // The parent is selected only when its ID appears in the list. Otherwise the combo
            // keeps whatever item it selects by default.
            if(cboParentTab.FindItemByValue(categoryInfo.ParentTabId.ToString()) != null)
            {
                cboParentTab.FindItemByValue(categoryInfo.ParentTabId.ToString()).Selected = true;
            }

            // This runs after the parent is selected, the same order the selection-change handler
            // uses.
            BindPositionControls();

            // An empty or null InsertPosition leaves the radio list's current choice unchanged.
            if(!string.IsNullOrEmpty(categoryInfo.InsertPosition))
            {
                rbInsertPosition.SelectedValue = categoryInfo.InsertPosition;
            }

            insertPositionRow.Visible = cboPositionTab.Items.Count > 0;
            cboParentTab.AutoPostBack = true;

            // The position is set after BindPositionControls so that the combo already holds the
            // items this value must match.
            cboPositionTab.SelectedValue = categoryInfo.PositionTabId.ToString();
        }
    }
}
