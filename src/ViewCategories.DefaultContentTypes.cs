/*
 * Seeds a portal with five default content types (Film, Events, FAQs, News and General Content)
 * when it has none, builds the edit link for an archive row, and reloads the listing when the
 * pager changes page. EnsureDefaultContentTypes fills a ContentTypeInfo for each missing type and
 * calls SetupDefaultContentTypePermissions on it. It then registers the type in the module
 * settings and saves them, builds its type path and adds it through ContentTypeController.
 * GetEditArchiveUrl reads the archive list held in SyncLock, and the paging handler uses the
 * selected node in ctlPages to pick between the category view and the archive view.
 */
using System;
using System.Web;
using System.Collections;
using DotNetNuke;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security.Roles;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Users;
using ePortal = DotNetNuke.Services.EventQueue;
using System.Collections.Generic;
using DotNetNuke.Framework;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Services.Sitemap;

using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.DataAccess;
using GalvaRio.ContentManager.Components.Security;
using ContentTypeController = ContentServices.ContentTypeController;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// Public view of a story by category
    /// </summary>
    public partial class ViewCategories : ContentManagerModuleBase, IActionable
    {
        #region GetEditArchiveUrl

        /// <summary>
        /// Builds the edit link by walking the archives held in SyncLock and comparing each ArcId,
        /// turned into a string, with the text passed in. An input of "12" matches an archive whose
        /// ArcId is 12, but "012" or " 12" matches nothing. When SyncLock is null or no archive
        /// matches, the result is an empty string.
        /// </summary>
        public String GetEditArchiveUrl(String ArcId)
        {
            int nArcId = 0;
            String sEditUrl = "";
            if (SyncLock != null)
            {
                List<ArchiveInfo> lstArchives = SyncLock as List<ArchiveInfo>;
                foreach (ArchiveInfo oArchive in lstArchives)
                {
                    nArcId = oArchive.ArcId;
                    if (nArcId.ToString() == ArcId)
                    {
                        // "-1" is sent as the referring page when ctlPages has no selection or an
                        // empty one, so the query string always carries a refer value.
                        String strReferer = "-1";
                        if (ctlPages.SelectedValue != null && ctlPages.SelectedValue != "")
                        {
                            strReferer = ctlPages.SelectedValue;
                        }
                        // The link opens the EditArchive control for this ArcId. It also carries
                        // the referring page, the pager's current page and the matched archive's
                        // CategoryId, so the caller can come back to the same place.
                        sEditUrl = this.ModuleContext.EditUrl("ArcId", ArcId, "EditArchive", String.Format("refer={0}", strReferer), String.Format("CurrentPage={0}", ctlPagingControl.CurrentPage), String.Format("CategoryId={0}", oArchive.CategoryId));
                        // Stops at the first match, so if two archives share an ArcId the earlier
                        // one in the list supplies the CategoryId.
                        break;
                    }
                }
            }
            return sEditUrl;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Saves the pager's new page in currentPage before reloading, so later code in the control
        /// sees the same page number the pager shows.
        /// </summary>
        protected void ctlPagingControl_PageChanged(object sender, EventArgs e)
        {
            currentPage = ctlPagingControl.CurrentPage;

            // A node without the IsSpecialList attribute is handled as an archive listing. If the
            // attribute is present, its text must be something bool.Parse accepts ("true" or
            // "false" in any case), or the handler throws.
            if (ctlPages.SelectedNode.Attributes["IsSpecialList"] != null && bool.Parse(ctlPages.SelectedNode.Attributes["IsSpecialList"]))
            {
                // Special-list nodes reload the category view. The selected value is parsed as an
                // integer id, and the page size comes from the module settings.
                LoadCategoryView(int.Parse(ctlPages.SelectedValue), currentPage, GetModuleSettings().GetItemsPerPage());
            }
            else
            {
                // Every other node reloads the archive view for the selected id with the false
                // flag and four empty strings, at the new page and the configured page size.
                LoadArchiveView(int.Parse(ctlPages.SelectedValue), false, currentPage, GetModuleSettings().GetItemsPerPage(), string.Empty, string.Empty, String.Empty, string.Empty);
                // The archive links are refreshed only on this branch, after LoadArchiveView has
                // run for the selected node.
                UpdateArchiveLinks(ctlPages.SelectedNode);
            }
        }
        #endregion

        #region Create Default Content Structure
        /// <summary>
        /// Creates the default types only when the portal has no content types at all for
        /// CultureCode, and each type also needs its own module setting to be unset. Film, Events
        /// and FAQs are created when their setting is 0 or less, while News and General Content
        /// need a negative value. So a setting of 0 creates the first three types but not the last
        /// two.
        /// </summary>
        private void EnsureDefaultContentTypes()
        {

            // Because of this check, once any content type exists for the portal and culture, none
            // of the five blocks runs, even if some default types are absent.
            if (ContentTypeController.GetContentTypeCollection(PortalId, CultureCode).Count <= 0)
            {
                #region Create media content
                // The Film type is skipped when MediaListTabId is already positive.
                if (GetModuleSettings().MediaListTabId <= 0)
                {
                    ContentTypeInfo oContentType = new ContentTypeInfo();
                    oContentType.TypeName = "Film";
                    oContentType.TypeDescription = "Video Content";
                    // The type's culture comes from the portal's active language, not from the
                    // CultureCode used in the existence check above.
                    oContentType.CultureCode = PortalController.GetActivePortalLanguage(PortalId);
                    oContentType.IsDeleted = false;
                    oContentType.TemplateDirectory = "DefaultTypes/Film";
                    // Both branches give the same value as GetDisplayOrder: 5 stays 5, and -1
                    // stays -1.
                    oContentType.ListTabId = ((GetModuleSettings().GetDisplayOrder() != -1) ? GetModuleSettings().GetDisplayOrder() : -1);
                    oContentType.ListTemplate = "VideoBoonTemplate.ascx";
                    oContentType.UnauthorizedListTemplate = "VideoBoonTemplate.ascx";
                    // In the same way, DetailTabId always ends up equal to GetParentId, with -1
                    // passed through unchanged.
                    oContentType.DetailTabId = ((GetModuleSettings().GetParentId() != -1) ? GetModuleSettings().GetParentId() : -1);
                    oContentType.DetailTemplate = "DetailWithVideo.ascx";
                    oContentType.UnauthorizedDetailTemplate = "SimpleDetail.ascx";
                    oContentType.SpecialListTemplate = "";
                    // Permissions are filled in before the settings registration and
                    // AddContentType, so both calls get the object with its permission rows in
                    // place.
                    SetupDefaultContentTypePermissions(ref oContentType);
                    String sContentTypeIcon = "";
                    oContentType.IconFile = sContentTypeIcon;
                    oContentType.Level = 0;
                    // The sort orders are Film 1, News 2, Events 3, FAQs 4 and General Content 4,
                    // so the last two share a position.
                    oContentType.SortOrder = 1;
                    // Null.NullInteger as ParentId, together with Level 0, marks the type as
                    // top-level.
                    oContentType.ParentId = DotNetNuke.Common.Utilities.Null.NullInteger;
                    oContentType.PortalID = this.PortalId;
                    oContentType.DefaultCultureCode = PortalController.GetActivePortalLanguage(PortalId);
                    oContentType.IsSystem = true;
                    oContentType.IsVisible = true;
                    oContentType.HomepageTabId = -1;
                    oContentType.HeaderTemplate = "";

                    // The creator is the current user of the portal settings for this request.
                    oContentType.CreatedByUser = PortalSettings.Current.UserId;
                    // The type is turned into an expando and saved into the module settings before
                    // TypePath is assigned below. The settings are then written at once with
                    // UpdateSettings.
                    GetModuleSettings().AddMediaContentType(ContentTypeController.ContentTypeInfoToExpando(oContentType)); GetModuleSettings().UpdateSettings();
                    // The path is built from the populated type and the portal's active language,
                    // and it is set just before the type is stored.
                    oContentType.TypePath = ContentTypeController.BuildTypePath(oContentType, PortalController.GetActivePortalLanguage(PortalId));
                    // The type is added to the content type store only after its settings entry
                    // has been saved.
                    ContentTypeController.AddContentType(oContentType);
                }
                #endregion


                #region Create events list
                // The Events type follows the same steps as Film and is skipped when
                // EventsListTabId is positive.
                if (GetModuleSettings().EventsListTabId <= 0)
                {
                    ContentTypeInfo oContentType = new ContentTypeInfo();
                    oContentType.TypeName = "Events";
                    oContentType.TypeDescription = "Events";
                    oContentType.CultureCode = PortalController.GetActivePortalLanguage(PortalId);
                    oContentType.IsDeleted = false;
                    oContentType.TemplateDirectory = "DefaultTypes/Events";
                    oContentType.ListTabId = ((GetModuleSettings().GetDisplayOrder() != -1) ? GetModuleSettings().GetDisplayOrder() : -1);
                    oContentType.ListTemplate = "EventsColumnsListing.ascx";
                    oContentType.UnauthorizedListTemplate = "SimpleListing.ascx";
                    oContentType.DetailTabId = ((GetModuleSettings().GetParentId() != -1) ? GetModuleSettings().GetParentId() : -1);
                    oContentType.DetailTemplate = "SimpleDetail.ascx";
                    oContentType.UnauthorizedDetailTemplate = "SimpleDetail.ascx";
                    oContentType.SpecialListTemplate = "";
                    // Each type gets its own new set of permission rows from the helper.
                    SetupDefaultContentTypePermissions(ref oContentType);
                    String sContentTypeIcon = "";
                    oContentType.IconFile = sContentTypeIcon;
                    oContentType.Level = 0;
                    // Events sorts third, between News (2) and FAQs (4).
                    oContentType.SortOrder = 3;
                    oContentType.ParentId = DotNetNuke.Common.Utilities.Null.NullInteger;
                    oContentType.PortalID = this.PortalId;
                    oContentType.DefaultCultureCode = PortalController.GetActivePortalLanguage(PortalId);
                    oContentType.IsSystem = true;
                    oContentType.IsVisible = true;
                    oContentType.HomepageTabId = -1;
                    oContentType.HeaderTemplate = "";

                    oContentType.CreatedByUser = PortalSettings.Current.UserId;
                    // The Events type is registered under its own settings entry and saved before
                    // the path is built and the type is stored.
                    GetModuleSettings().AddEventsContentType(ContentTypeController.ContentTypeInfoToExpando(oContentType)); GetModuleSettings().UpdateSettings();
                    oContentType.TypePath = ContentTypeController.BuildTypePath(oContentType, PortalController.GetActivePortalLanguage(PortalId));
                    ContentTypeController.AddContentType(oContentType);
                }
                #endregion

                #region Create FAQs List
                // The FAQs type is skipped when FAQsListTabId is positive and uses the plain
                // listing and detail templates for all users.
                if (GetModuleSettings().FAQsListTabId <= 0)
                {
                    ContentTypeInfo oContentType = new ContentTypeInfo();
                    oContentType.TypeName = "FAQs";
                    oContentType.TypeDescription = "Frequently Asked Questions";
                    oContentType.CultureCode = PortalController.GetActivePortalLanguage(PortalId);
                    oContentType.IsDeleted = false;
                    oContentType.TemplateDirectory = "DefaultTypes/FAQs";
                    oContentType.ListTabId = ((GetModuleSettings().GetDisplayOrder() != -1) ? GetModuleSettings().GetDisplayOrder() : -1);
                    oContentType.ListTemplate = "SimpleListing.ascx";
                    oContentType.UnauthorizedListTemplate = "SimpleListing.ascx";
                    oContentType.DetailTabId = ((GetModuleSettings().GetParentId() != -1) ? GetModuleSettings().GetParentId() : -1);
                    oContentType.DetailTemplate = "SimpleDetail.ascx";
                    oContentType.UnauthorizedDetailTemplate = "SimpleDetail.ascx";
                    oContentType.SpecialListTemplate = "";
                    SetupDefaultContentTypePermissions(ref oContentType);
                    String sContentTypeIcon = "";
                    oContentType.IconFile = sContentTypeIcon;
                    oContentType.Level = 0;
                    oContentType.SortOrder = 4;
                    oContentType.ParentId = DotNetNuke.Common.Utilities.Null.NullInteger;
                    oContentType.PortalID = this.PortalId;
                    oContentType.DefaultCultureCode = PortalController.GetActivePortalLanguage(PortalId);
                    oContentType.IsSystem = true;
                    oContentType.IsVisible = true;
                    oContentType.HomepageTabId = -1;
                    oContentType.HeaderTemplate = "";

                    oContentType.CreatedByUser = PortalSettings.Current.UserId;
                    // The FAQs type is registered under its own settings entry and saved before
                    // the path is built and the type is stored.
                    GetModuleSettings().AddFAQsContentType(ContentTypeController.ContentTypeInfoToExpando(oContentType)); GetModuleSettings().UpdateSettings();
                    oContentType.TypePath = ContentTypeController.BuildTypePath(oContentType, PortalController.GetActivePortalLanguage(PortalId));
                    ContentTypeController.AddContentType(oContentType);
                }
                #endregion

                #region Create News List
                // News uses a strict negative test, so a NewsListTabId of 0 leaves the News type
                // uncreated.
                if (GetModuleSettings().NewsListTabId < 0)
                {
                    ContentTypeInfo oContentType = new ContentTypeInfo();
                    oContentType.TypeName = "News";
                    oContentType.TypeDescription = "News";
                    oContentType.CultureCode = PortalController.GetActivePortalLanguage(PortalId);
                    oContentType.IsDeleted = false;
                    oContentType.TemplateDirectory = "DefaultTypes/News";
                    oContentType.ListTabId = ((GetModuleSettings().GetDisplayOrder() != -1) ? GetModuleSettings().GetDisplayOrder() : -1);
                    oContentType.ListTemplate = "SimpleListingRoundCornerBoxes.ascx";
                    oContentType.UnauthorizedListTemplate = "SimpleListing.ascx";
                    oContentType.DetailTabId = ((GetModuleSettings().GetParentId() != -1) ? GetModuleSettings().GetParentId() : -1);
                    oContentType.DetailTemplate = "NewsSimpleDetail.ascx";
                    oContentType.UnauthorizedDetailTemplate = "SimpleDetail.ascx";
                    // News is the only default type given a special list template; the other four
                    // leave it empty.
                    oContentType.SpecialListTemplate = "HomepageManualSelectList.ascx";

                    SetupDefaultContentTypePermissions(ref oContentType);
                    String sContentTypeIcon = "";
                    oContentType.IconFile = sContentTypeIcon;
                    oContentType.Level = 0;
                    oContentType.SortOrder = 2;
                    oContentType.ParentId = DotNetNuke.Common.Utilities.Null.NullInteger;
                    oContentType.PortalID = this.PortalId;
                    oContentType.DefaultCultureCode = PortalController.GetActivePortalLanguage(PortalId);
                    oContentType.IsSystem = true;
                    oContentType.IsVisible = true;
                    oContentType.HomepageTabId = -1;
                    oContentType.HeaderTemplate = "";

                    oContentType.CreatedByUser = PortalSettings.Current.UserId;
                    // The News type is registered under its own settings entry and saved before
                    // the path is built and the type is stored.
                    GetModuleSettings().AddNewsContentType(ContentTypeController.ContentTypeInfoToExpando(oContentType)); GetModuleSettings().UpdateSettings();
                    oContentType.TypePath = ContentTypeController.BuildTypePath(oContentType, PortalController.GetActivePortalLanguage(PortalId));
                    ContentTypeController.AddContentType(oContentType);
                }
                #endregion

                #region Create one huge list
                // General Content, like News, is created only when its setting is below zero.
                if (GetModuleSettings().GeneralContentListTabId < 0)
                {
                    ContentTypeInfo oContentType = new ContentTypeInfo();
                    oContentType.TypeName = "General Content";
                    oContentType.TypeDescription = "General Content";
                    oContentType.CultureCode = PortalController.GetActivePortalLanguage(PortalId);
                    oContentType.IsDeleted = false;
                    oContentType.TemplateDirectory = "DefaultTypes/GeneralContent";
                    oContentType.ListTabId = ((GetModuleSettings().GetDisplayOrder() != -1) ? GetModuleSettings().GetDisplayOrder() : -1);
                    // The authorized list and detail templates are left empty for this type; only
                    // the unauthorized templates are named.
                    oContentType.ListTemplate = "";
                    oContentType.UnauthorizedListTemplate = "SimpleListing.ascx";
                    oContentType.DetailTabId = ((GetModuleSettings().GetParentId() != -1) ? GetModuleSettings().GetParentId() : -1);
                    oContentType.DetailTemplate = "";
                    oContentType.UnauthorizedDetailTemplate = "SimpleDetail.ascx";
                    oContentType.SpecialListTemplate = "";

                    SetupDefaultContentTypePermissions(ref oContentType);
                    String sContentTypeIcon = "";
                    oContentType.IconFile = sContentTypeIcon;
                    oContentType.Level = 0;
                    // This sort order repeats the FAQs value of 4.
                    oContentType.SortOrder = 4;
                    oContentType.ParentId = DotNetNuke.Common.Utilities.Null.NullInteger;
                    oContentType.PortalID = this.PortalId;
                    oContentType.DefaultCultureCode = PortalController.GetActivePortalLanguage(PortalId);
                    oContentType.IsSystem = true;
                    oContentType.IsVisible = true;
                    oContentType.HomepageTabId = -1;
                    oContentType.HeaderTemplate = "";

                    oContentType.CreatedByUser = PortalSettings.Current.UserId;
                    // The General Content type is registered under its own settings entry and
                    // saved before the path is built and the type is stored.
                    GetModuleSettings().AddGeneralContentType(ContentTypeController.ContentTypeInfoToExpando(oContentType)); GetModuleSettings().UpdateSettings();
                    oContentType.TypePath = ContentTypeController.BuildTypePath(oContentType, PortalController.GetActivePortalLanguage(PortalId));
                    ContentTypeController.AddContentType(oContentType);
                }
                #endregion

            }
        }

        /// <summary>
        /// Adds permission rows to the type's ContentTypePermissions for every permission
        /// definition returned by ContentTypePermissionController. Each definition gets an allowed
        /// row for the portal administrator role. VIEWTYPE and VIEWTYPEITEM also get an allowed row
        /// for role -1. For example, with the three definitions VIEWTYPE, VIEWTYPEITEM and
        /// EDITTYPE, five rows are added: three for administrators and two for role -1.
        /// </summary>
        private void SetupDefaultContentTypePermissions(ref GalvaRio.ContentManager.Components.Business.ContentTypeInfo oContentType)
        {
            // The loop casts each element of the ArrayList to PermissionInfo, so the list must
            // hold only PermissionInfo objects.
            ArrayList arrPermissions = ContentTypePermissionController.GetContentTypePermissions();
            foreach (PermissionInfo objPermission in arrPermissions)
            {
                ContentTypePermissionInfo objContentTypePermission;

                // Administrators
                objContentTypePermission = new ContentTypePermissionInfo();
                // The id, key and name are taken from the definition so the row points to the same
                // permission.
                objContentTypePermission.PermissionID = objPermission.PermissionID;
                objContentTypePermission.PermissionKey = objPermission.PermissionKey;
                objContentTypePermission.PermissionName = objPermission.PermissionName;
                objContentTypePermission.AllowAccess = true;
                // The administrator role id is read from the current portal settings for every
                // permission, so administrators get every permission that is defined.
                objContentTypePermission.RoleID = PortalSettings.Current.AdministratorRoleId;
                oContentType.ContentTypePermissions.Add(objContentTypePermission);

                // All Users: view only
                if (objPermission.PermissionKey != "VIEWTYPE" && objPermission.PermissionKey != "VIEWTYPEITEM")
                    continue;
                // Only VIEWTYPE and VIEWTYPEITEM get past the continue above, so role -1 never
                // gets a row for any other permission.
                objContentTypePermission = new ContentTypePermissionInfo();
                objContentTypePermission.PermissionID = objPermission.PermissionID;
                objContentTypePermission.PermissionKey = objPermission.PermissionKey;
                objContentTypePermission.PermissionName = objPermission.PermissionName;
                objContentTypePermission.AllowAccess = true;
                // The role id -1 is used for the second row, and it is granted the same way as the
                // administrator row.
                objContentTypePermission.RoleID = -1;
                oContentType.ContentTypePermissions.Add(objContentTypePermission);
            }
        }
        #endregion

    }
}
