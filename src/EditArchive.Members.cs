/*
 * Declares the edit-archive page's server controls and the per-request accessors that the rest of
 * the page reads. The archive being edited comes from the ArcId request parameter. It is fetched
 * once and cached, and its content type id falls back to the category's when no archive is loaded.
 * Image and download-link lists are loaded lazily from that archive, so the Archive property must
 * return a non-null object before either getter runs. The language override, module instance id,
 * saved action and editor status all live in ViewState, so they survive postbacks of the same
 * page.
 */
using System;
using System.Linq;

using System.Collections;
using System.Collections.Generic;


using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Content.Common;
using DotNetNuke.Security;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Security.Roles;
using DotNetNuke.Services.Localization;
using DotNetNuke.Framework.JavaScriptLibraries;
using DotNetNuke.Framework.Providers;
using DotNetNuke.UI.WebControls;

using DotNetNuke.Web.UI.WebControls;

using DotNetNuke.Modules.Html;

using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.TypeImages;

using GalvaRio.ContentManager.Controls;

using ArchiveLogs;
using CategoryData;
using ContentRendering;
using ContentServices;

namespace GalvaRio.ContentManager
{
    public partial class EditArchive : ContentManagerModuleBase
    {
        #region Controls

        /// <summary>
        /// Tab containers for the page's sections; as HtmlGenericControl they can be shown, hidden
        /// or given attributes from server code.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tabList;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl imagesTab;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl videosTab;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl linksTab;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl SEOTab;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl versionsTab;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl permissionsTab;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl viceCategoriesTab;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl relatedTab;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl contentTypeTab;
        protected global::System.Web.UI.UserControl lblTitle;
        protected global::System.Web.UI.WebControls.TextBox arcTitle;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator titleRequiredValidator;
        protected global::System.Web.UI.UserControl lblShortTitle;
        protected global::System.Web.UI.WebControls.TextBox arcShortTitle;
        protected global::System.Web.UI.UserControl plParentType;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategories;
        protected global::System.Web.UI.UserControl LblMoney;
        protected global::System.Web.UI.WebControls.TextBox arcMoney;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator moneyRequiredValidator;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator moneyValidator;
        protected global::System.Web.UI.UserControl LblCreator;
        protected global::System.Web.UI.WebControls.TextBox arcCreator;
        protected global::System.Web.UI.UserControl lblClick;
        protected global::System.Web.UI.WebControls.TextBox txtClick;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator clickRequiredValidator;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator clickValidator;
        protected global::System.Web.UI.UserControl lblStartDate;
        protected global::DotNetNuke.UI.WebControls.DateEditControl arcStartDate;
        protected global::System.Web.UI.UserControl lblEndDate;
        protected global::DotNetNuke.UI.WebControls.DateEditControl arcEndDate;
        protected global::System.Web.UI.UserControl LblProperty;
        protected global::System.Web.UI.WebControls.CheckBoxList cblProperty;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.UserControl LblLitpic;
        protected global::DotNetNuke.Web.UI.WebControls.DnnFilePicker arcLitPic;
        protected global::System.Web.UI.UserControl lblSummary;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::DotNetNuke.UI.UserControls.TextEditor txtSummary;
        protected global::System.Web.UI.UserControl lblContent;
        protected global::System.Web.UI.UpdatePanel UpdatePanel3;
        protected global::DotNetNuke.UI.UserControls.TextEditor txtContent;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSubmittedContent;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div3;
        protected global::System.Web.UI.WebControls.Literal litCurrentContentPreview;
        protected global::System.Web.UI.UserControl lblTags;
        protected global::System.Web.UI.WebControls.TextBox tbTags;
        protected global::System.Web.UI.UserControl lblAllowComments;
        protected global::System.Web.UI.WebControls.CheckBox chkAllowComments;
        protected global::System.Web.UI.UserControl lblCommentCount;
        protected global::System.Web.UI.WebControls.TextBox txtCommentCount;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCurrentVersion;
        protected global::System.Web.UI.UserControl plCurrentWorkVersion;
        protected global::System.Web.UI.WebControls.Label lblCurrentVersion;
        protected global::System.Web.UI.UserControl plCurrentWorkflowInUse;
        protected global::System.Web.UI.WebControls.Label lblCurrentWorkflowInUse;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCurrentWorkflowState;
        protected global::System.Web.UI.UserControl plCurrentWorkflowState;
        protected global::System.Web.UI.WebControls.Label lblCurrentWorkflowState;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPublish;
        protected global::System.Web.UI.UserControl plActionOnSave;
        protected global::System.Web.UI.WebControls.CheckBox chkPublish;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TypeFields;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Fieldset1;
        protected global::System.Web.UI.UserControl lblSEOTitle;
        protected global::System.Web.UI.WebControls.TextBox txtSEOTitle;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator seotitleRequiredValidator;
        protected global::System.Web.UI.UserControl lblKeyword;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea arcKeyword;
        protected global::System.Web.UI.UserControl lblDescription;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea arcDescription;
        protected global::System.Web.UI.UserControl lblPermaLink;
        protected global::System.Web.UI.WebControls.TextBox txtPermaLink;
        protected global::System.Web.UI.UpdatePanel AddImagePanel;
        protected global::DotNetNuke.Web.UI.WebControls.DnnGrid imagesGrid;
        protected global::System.Web.UI.UpdatePanel documentPanel;
        protected global::System.Web.UI.UpdatePanel AddLinkPanel;
        protected global::DotNetNuke.Web.UI.WebControls.DnnGrid linksGrid;
        protected global::System.Web.UI.UpdatePanel AddVideoPanel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPreviewVersion;
        protected global::System.Web.UI.UserControl plPreviewVersion;
        protected global::System.Web.UI.WebControls.Label lblPreviewVersion;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPreviewWorlflow;
        protected global::System.Web.UI.UserControl plPreviewWorkflowInUse;
        protected global::System.Web.UI.WebControls.Label lblPreviewWorkflowInUse;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPreviewWorkflowState;
        protected global::System.Web.UI.UserControl plPreviewWorkflowState;
        protected global::System.Web.UI.WebControls.Label lblPreviewWorkflowState;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected global::System.Web.UI.WebControls.Literal litPreview;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dnnSitePanelEditHTMLHistory;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fsEditHtmlHistory;
        protected global::DotNetNuke.Web.UI.WebControls.DnnGrid dgHistory;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dnnVersions;
        protected global::System.Web.UI.UserControl plMaxVersions;
        protected global::System.Web.UI.WebControls.Label lblMaxVersions;
        protected global::DotNetNuke.Web.UI.WebControls.DnnGrid dgVersions;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl permissionRow;
        /// <summary>
        /// Permission grid built from a control type in this module, not from a DotNetNuke grid.
        /// </summary>
        protected global::GalvaRio.ContentManager.Controls.ArchivePermissionsGrid dgPermissions;
        protected global::System.Web.UI.UserControl lblPermissionControl;
        protected global::System.Web.UI.WebControls.CheckBox cbPermissionControl;
        protected global::System.Web.UI.UpdatePanel viceCategoriesPanel;
        protected global::System.Web.UI.UserControl plContentCategories;
        protected global::DotNetNuke.UI.WebControls.DualListBox ctlContentCategories;
        /// <summary>
        /// Hidden inputs post their Value back with the form, so client-side changes to the
        /// category selection reach the server on the next postback.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden selectedCategoryList;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden originalSelectedCategoryList;
        protected global::System.Web.UI.UserControl lblSearchArchives;
        protected global::System.Web.UI.WebControls.Panel SearchControlPanel;
        protected global::System.Web.UI.UserControl panelMenus;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl BodyPanel;
        protected global::System.Web.UI.WebControls.Panel OneWayAdvanceSearchPanel;
        protected global::GalvaRio.ContentManager.Controls.AdvanceSearch searchModule;
        protected global::System.Web.UI.WebControls.RadioButtonList searchTarget;
        protected global::System.Web.UI.UpdatePanel relatedArchivePanel;
        protected global::System.Web.UI.UserControl plOneWayRelatedArchives;
        protected global::DotNetNuke.UI.WebControls.DualListBox ctlOneWayRelatedArchives;
        /// <summary>
        /// Each related-archive list (one-way and two-way) has an available, an original-selection
        /// and a current-selection hidden field; all three values post back with the form.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden availableOneWayArchiveList;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden originalSelectedOneWayArchiveList;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden selectedOneWayArchiveList;
        protected global::System.Web.UI.UserControl plTwoWayRelatedArchives;
        protected global::DotNetNuke.UI.WebControls.DualListBox ctlTwoWayRelatedArchives;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden availableTwoWayArchiveList;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden originalSelectedTwoWayArchiveList;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden selectedTwoWayArchiveList;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl localizationPanel;
        protected global::System.Web.UI.UserControl lblContentType;
        protected global::System.Web.UI.WebControls.DropDownList ddlContentType;
        protected global::System.Web.UI.UserControl lblDetailTabId;
        protected global::System.Web.UI.WebControls.DropDownList ddlDetailTab;
        protected global::System.Web.UI.UserControl lblDetailTemplate;
        protected global::System.Web.UI.WebControls.DropDownList ddlDetailTemplate;
        protected global::System.Web.UI.UserControl lblUnauthorizedDetailTemplate;
        protected global::System.Web.UI.WebControls.DropDownList ddlUnauthorizedDetailTemplate;
        protected global::System.Web.UI.UserControl lblSpecialListTemplate;
        protected global::System.Web.UI.WebControls.DropDownList ddlSpecialListTemplate;
        protected global::System.Web.UI.UserControl lblSource;
        protected global::System.Web.UI.WebControls.TextBox arcSource;
        protected global::System.Web.UI.UserControl LblAuthor;
        protected global::System.Web.UI.WebControls.TextBox arcAuthor;
        protected global::System.Web.UI.UserControl LblPubDate;
        protected global::DotNetNuke.UI.WebControls.DateEditControl arcPubDate;
        protected global::System.Web.UI.UserControl lblDisplayCopyright;
        protected global::System.Web.UI.WebControls.CheckBox chkDisplayCopyright;
        protected global::System.Web.UI.UserControl lblCopyright;
        protected global::System.Web.UI.WebControls.TextBox txtCopyright;
        protected global::System.Web.UI.UserControl lblDownloadImage;
        protected global::System.Web.UI.WebControls.CheckBox chkDownloadImage;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::System.Web.UI.WebControls.LinkButton cmdSave;
        protected global::System.Web.UI.WebControls.HyperLink hlCancel;

        #endregion

        #region Private Members

        /// <summary>
        /// Data-access controllers created once per page instance; they are readonly, so every
        /// accessor below shares the same instance for the whole request.
        /// </summary>
        private readonly ArchiveController archiveController = new ArchiveController();
        private readonly ArchiveLogController historyRepository = new ArchiveLogController();
        private readonly WorkflowStateController workflowStateController = new WorkflowStateController();
        private ModuleController moduleController = new ModuleController();
        /// <summary>
        /// Untyped collections, so items read from them must be cast by the caller.
        /// </summary>
        private ArrayList selectedItems;
        private Hashtable selectedItemTable;
        private EditTypeImage editTypeImageControl;
        private EditTypeVideo editTypeVideoControl;
        private EditTypeDocument editTypeDocumentControl;
        private EditDownloadLink editDownloadLinkControl;

        /// <summary>
        /// Lazy caches for GetTypeImages and GetDownloadLinks; null means not yet loaded, so
        /// assigning null through a setter forces a reload on the next get.
        /// </summary>
        private List<Components.Business.TypeImageInfo> archiveImages;
        private List<DownloadLinkInfo> downloadLinks;

        /// <summary>
        /// Starts at -1 but GetCategoryId overwrites it on every call, including with 0 when
        /// TryParse fails.
        /// </summary>
        private int selectedCategoryId = -1;
        private CategoryController categoryController = new CategoryController();
        /// <summary>
        /// Cache fields; a null value counts as not loaded, so a lookup that returns null is
        /// repeated on every access.
        /// </summary>
        private CategoryInfo cachedCategory;
        private ArchiveInfo cachedArchive;
        private ContentTypeInfo cachedContentType;
        private PortalSecurity portalSecurity = new PortalSecurity();

        /// <summary>
        /// Non-generic Hashtables, so keys and values are object and every read needs a cast.
        /// </summary>
        private Hashtable fieldControls = new Hashtable();
        private Hashtable fieldDefinitions = new Hashtable();
        private Hashtable fieldValues = new Hashtable();
        private Hashtable checkBoxListsById = new Hashtable();

        #endregion

        #region Private Properties

        /// <summary>
        /// Loads the images for the current archive id, portal and culture on first call and
        /// returns the cached list afterwards. Archive is dereferenced, so it must not be null.
        /// </summary>
        private List<Components.Business.TypeImageInfo> GetTypeImages()
        {
            if (archiveImages == null)
            {
                // Archive.CultureCode is used here, not the ViewState language from
                // GetCurrentLanguage.
                archiveImages = TypeImageService.GetTypeImagesByArchiveId(Archive.ArcId, Archive.PortalID, Archive.CultureCode);
            }
            return archiveImages;
        }

        private void SetTypeImages(List<Components.Business.TypeImageInfo> value)
        {
            archiveImages = value;
        }

        /// <summary>
        /// Same lazy pattern as GetTypeImages, but this controller takes culture before portal, the
        /// reverse of the image service's argument order.
        /// </summary>
        private List<DownloadLinkInfo> GetDownloadLinks()
        {
            if (downloadLinks == null)
            {
                downloadLinks = Components.Business.TypeDocumentController.GetDownloadLinksByArchiveId(Archive.ArcId, Archive.CultureCode, Archive.PortalID);
            }
            return downloadLinks;
        }

        private void SetDownloadLinks(List<DownloadLinkInfo> value)
        {
            downloadLinks = value;
        }

        /// <summary>
        /// Returns the portal's active language as reported by PortalController; Archive and
        /// ContentType load with this value.
        /// </summary>
        private string GetActiveLanguage()
        {
            return PortalController.GetActivePortalLanguage(PortalId);
        }

        /// <summary>
        /// Starts from the portal default language and replaces it with ViewState["lang"] when that
        /// entry exists. For example, with a default of en-US and ViewState["lang"] set to fr-FR,
        /// the result is fr-FR.
        /// </summary>
        private string GetCurrentLanguage()
        {
            string defLan = PortalController.GetPortalDefaultLanguage(PortalId);

            // The loop body ends in break, so it runs at most once and acts as a plain if.
            while (ViewState["lang"] != null)
            {
                defLan = ViewState["lang"].ToString();
                break;
            }
            return defLan;
        }

        /// <summary>
        /// Returns -1 when ArcId is absent. A non-numeric ArcId makes int.TryParse set arcId to 0,
        /// so the result is 0 in that case. For example, ArcId=abc yields 0 and ArcId=42 yields 42.
        /// </summary>
        private int GetArchiveIdFromRequest()
        {
            int arcId = -1;
            if (Request.Params["ArcId"] != null)
            {
                if (int.TryParse(Request.Params["ArcId"], out arcId))
                {
                    arcId = System.Convert.ToInt32(Request.Params["ArcId"]);
                }
            }
            return arcId;
        }

        /// <summary>
        /// The query string takes precedence over the category dropdown. TryParse writes straight
        /// into the field, so CategoryId=x leaves it at 0 before the dropdown is checked. If the
        /// dropdown value is also empty, the method returns 0 rather than -1.
        /// </summary>
        private int GetCategoryId()
        {
            if (Request.Params["CategoryId"] != null && int.TryParse(Request.Params["CategoryId"], out selectedCategoryId)) 
            {
                selectedCategoryId = Convert.ToInt32(Request.Params["CategoryId"]);
            }
            else if (!string.IsNullOrEmpty(ddlCategories.SelectedValue))
            {
                // Convert.ToInt32 throws if the dropdown holds a non-empty value that is not an
                // integer.
                selectedCategoryId = Convert.ToInt32(ddlCategories.SelectedValue);
            }
             
            return selectedCategoryId;
        }

        /// <summary>
        /// Resolves the category once via GetCategoryId, passing false and an empty string as the
        /// last two arguments, and caches a non-null result. Because GetCategoryId may read
        /// ddlCategories, the value depends on when in the page lifecycle this is first read.
        /// </summary>
        public CategoryInfo CategoryObj
        {
            get
            {
                if (cachedCategory == null)
                {
                    cachedCategory = categoryController.GetCategory(GetCategoryId(), PortalId, false, "");
                }

                return cachedCategory;
            }
        }

        /// <summary>
        ///     Gets the archive object being edited
        /// </summary>
        public ArchiveInfo Archive
        {
            // Loads only when the parsed id is positive, so an id of -1 or 0 leaves the result
            // null. Such a null is not cached, and the request is parsed again on the next access.
            get
            {
                if (cachedArchive == null)
                {
                    int arcId = GetArchiveIdFromRequest();
                    if (arcId > 0)
                    {
                        // Loads in the active portal language from GetActiveLanguage, not the
                        // ViewState language.
                        cachedArchive = archiveController.GetArchive(PortalId, arcId, true,
                                                                      GetActiveLanguage(),
                                                                      true);
                    }
                }
                return cachedArchive;
            }
        }

        /// <summary>
        ///     Gets the content type ID of the archive from the category.
        /// </summary>
        public int ContentTypeId
        {
            // Prefers the loaded archive's own content type. When no archive is loaded (a new
            // item), the category must resolve, because CategoryObj.ContentTypeId is read without
            // a null check.
            get
            {
                if (Archive != null)
                {
                    return Archive.ContentTypeId;
                }
                else
                {
                    return CategoryObj.ContentTypeId;
                }
            }
        }

        /// <summary>
        ///     Gets the ContentTypeInfo object of this module's category.
        /// </summary>
        public ContentTypeInfo ContentType
        {
            // Calls ContentTypeController on every read, passing false as the last argument;
            // cachedContentType only keeps the latest result and is never checked before fetching.
            get
            {
                cachedContentType =
                    ContentTypeController.GetContentType(ContentTypeId, PortalId, PortalController.GetActivePortalLanguage(PortalId),
                                                               false);
                return cachedContentType;
            }
        }

        /// <summary>
        /// Parses ArcId with the same rules as GetArchiveIdFromRequest: -1 when absent, 0 when
        /// non-numeric.
        /// </summary>
        private int GetRequestedItemId()
        {
            int stateId = -1;
            if (Request.Params["ArcId"] != null)
            {
                if (int.TryParse(Request.Params["ArcId"], out stateId))
                {
                    stateId = System.Convert.ToInt32(Request.Params["ArcId"]);
                }
            }
            return stateId;
        }

        /// <summary>
        /// On the first request the id comes from GetModuleSettings().GetDisplayMode() and is
        /// stored in ViewState under HTML_MODULE_ID. Postbacks then read the stored value back, so
        /// a change to the module setting is not seen until a fresh, non-postback load.
        /// </summary>
        private int GetOrCreateInstanceId()
        {
            int instanceId;
            if (ViewState["HTML_MODULE_ID"] == null)
            {
                instanceId = GetModuleSettings().GetDisplayMode();
                ViewState.Add("HTML_MODULE_ID", instanceId);
            }
            else
            {
                // The value is stored as an int and read back through ToString and int.Parse, so
                // it round-trips unchanged.
                instanceId = int.Parse(ViewState["HTML_MODULE_ID"].ToString());
            }

            return instanceId;
        }

        /// <summary>
        /// Returns -1 when the setting key is missing. int.Parse throws if the stored setting is
        /// not an integer string.
        /// </summary>
        private int GetModuleSettingInt()
        {
            int specialListTabId = -1;
            if (Settings[SETTING_KEY_SPECIAL_LIST_TAB] != null)
            {
                specialListTabId = int.Parse(Settings[SETTING_KEY_SPECIAL_LIST_TAB].ToString());
            }
            return specialListTabId;
        }

        /// <summary>
        /// Writes only into the Settings collection held by this control.
        /// </summary>
        private void SetModuleSettingInt(int value)
        {
            Settings[SETTING_KEY_SPECIAL_LIST_TAB] = value;
        }

        /// <summary>
        /// Returns an empty string until a value has been stored under STATE_SAVED_ACTION, so
        /// callers can compare against an empty string rather than check for null.
        /// </summary>
        private string GetViewStateString()
        {
            string action = "";
            if (ViewState[STATE_SAVED_ACTION] != null)
            {
                action = ViewState[STATE_SAVED_ACTION].ToString();
            }
            return action;
        }

        private void SetViewStateString(string value)
        {
            ViewState[STATE_SAVED_ACTION] = value;
        }

        /// <summary>
        /// Defaults to DisplayMode.None. The stored enum's ToString gives its member name, and
        /// Enum.Parse turns that name back into the same member.
        /// </summary>
        private DisplayMode GetViewStateEditView()
        {
            DisplayMode status = DisplayMode.None;
            if (ViewState[STATE_EDITOR_STATUS] != null)
            {
                status = (DisplayMode)Enum.Parse(typeof(DisplayMode), ViewState[STATE_EDITOR_STATUS].ToString());
            }
            return status;
        }

        /// <summary>
        /// Stores the enum value itself in ViewState; GetViewStateEditView converts it back through
        /// its string name.
        /// </summary>
        private void SetViewStateEditView(DisplayMode value)
        {
            ViewState[STATE_EDITOR_STATUS] = value;
        }

        /// <summary>
        /// Defaults to page 1 when the page parameter is absent. A non-numeric value makes TryParse
        /// set page to 0, so page=x yields 0 and page=3 yields 3.
        /// </summary>
        private int GetRequestedPage()
        {
            int page = 1;
            if (Request.Params["page"] != null)
            {
                if (int.TryParse(Request.Params["page"], out page))
                {
                    page = System.Convert.ToInt32(Request.Params["page"]);
                }
            }
            return page;
        }

        #endregion
    }
}
