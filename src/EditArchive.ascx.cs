/*
 * Sets up an archive item's edit form on first load and rebinds its selection lists on every load.
 * The first request checks the URL and reads the workflow states and the version limit. The number
 * of workflow states picks a direct-publish or staging view. Then it fills categories, content
 * types, templates and field controls, and either binds an existing archive or resets the form. It
 * also emits a client script with the portal's tag list and packs secondary categories and related
 * archives into delimited hidden-field strings. Each later load rebinds those lists, selects the
 * content type, seeds the search module and hides media tabs that don't fit the content type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using DotNetNuke.Entities.Portals;
using DotNetNuke.Framework;
using DotNetNuke.Modules.Html;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.Skins.Controls;
using DotNetNuke.Web.Client.ClientResourceManagement;

using GalvaRio.ContentManager.Components.Business;
using ContentTagHelpers;
using Lookup;

namespace GalvaRio.ContentManager
{
    public partial class EditArchive : ContentManagerModuleBase
    {
        protected override void OnLoad(EventArgs e)
        {
            // The base load runs outside the try block, so an exception thrown there is not routed
            // to the module load exception handler below.
            base.OnLoad(e);
            try
            {
                // Everything in this block runs only on the first request, not on postbacks.
                if (!Page.IsPostBack)
                {
                    string errorMessage = "";
                    // ValidateArchiveUrl can update FunctionLevel and fills errorMessage through
                    // ref. On failure the return leaves OnLoad entirely, so the list rebinds and
                    // script registrations after this block are skipped too.
                    if (!ValidateArchiveUrl(HttpContext.Current.Request.Url, ref FunctionLevel, ref errorMessage))
                    {
                        ShowErrorMessage(errorMessage);
                        return;
                    }
                    // -1 marks a new item; it stays -1 when Archive is null and is tested again
                    // below to choose between binding and resetting the form.
                    int itemID = -1;
                    if (Archive != null)
                    {
                        itemID = Archive.ItemId;
                    }
                    ArrayList arcWFStateList = workflowStateController.GetWorkflowStates(GetOrCreateInstanceId());
                    int maxVersions = archiveController.GetMaxVersions(base.PortalId);
                    // GetModuleSettingInt is called only for users who are neither superusers nor
                    // members of the portal's administrator role.
                    if (!base.UserInfo.IsSuperUser && !PortalSecurity.IsInRole(base.PortalSettings.AdministratorRoleName))
                    {
                        GetModuleSettingInt();
                    }
                    hlCancel.NavigateUrl = BuildNavigationUrl("");
                    lblMaxVersions.Text = maxVersions.ToString();
                    // Clamps the version grid page size to 5..10: a limit of 3 gives 5, 7 gives 7,
                    // and 25 gives 10.
                    dgVersions.PageSize = Math.Min(Math.Max(maxVersions, 5), 10);
                    // One workflow state means direct publishing and two mean staging; any other
                    // count leaves the stored view mode as it was.
                    switch (arcWFStateList.Count)
                    {
                        case 1:
                            SetViewStateEditView(DisplayMode.DirectPublish);
                            break;
                        case 2:
                            SetViewStateEditView(DisplayMode.ContentStaging);
                            break;
                    }
                    LoadCategories();
                    BindContentTypes();
                    // Default template directory, replaced by the content type's own directory
                    // when one is resolved.
                    string templateDirectory = StringDecoder.rGmboZA89FE("jpbmopimmppmkpgncpnndafohplompcp", 189841821);
                    if (ContentType != null)
                    {
                        templateDirectory = ContentType.TemplateDirectory;
                    }
                    SetCommn(templateDirectory);
                    BindArchiveTemplates(Archive);
                    // An existing archive is bound only if the user may manage it; otherwise the
                    // form is reset to the first workflow state, just as for a new item.
                    if (itemID != -1 && CategoryAccess.CanManageArchive(base.UserId, Archive, base.PortalId))
                    {
                        BindArchive(Archive);
                        ddlCategories.SelectedValue = "" + Archive.CategoryId + "";
                    }
                    else
                    {
                        ResetEditForm(arcWFStateList[0] as WorkflowStateInfo);
                        if (Request.Params["ctl"] != null)
                        {
                            // When the request carries a ctl parameter, the category list is
                            // preselected from GetCategoryId.
                            ddlCategories.SelectedValue = "" + GetCategoryId() + "";
                        }
                    }
                    // fieldControls and fieldDefinitions share keys; each control is bound with
                    // its matching definition and the current Archive, which is null for a new
                    // item.
                    foreach (object key in fieldControls.Keys)
                    {
                        ContentTypeFieldDefController.BindArchiveFieldControl((Control)fieldControls[key], (ContentTypeFieldDefInfo)fieldDefinitions[key], Archive, base.PortalSettings);
                    }

                    ArrayList tagsList = TagQueries.GetCachedTagCounts(base.PortalId, PortalController.GetActivePortalLanguage(base.PortalId));
                    // The array has one more slot than there are tags. The last slot stays null,
                    // which string.Join writes as empty. Tags a and b give ["a","b",], and no tags
                    // give [].
                    string[] archiveTags = new string[tagsList.Count + 1];
                    for (int num = 0; num <= tagsList.Count - 1; num++)
                    {
                        // Encoding with quotes turns each tag into a JavaScript string literal,
                        // escaping any quotes or backslashes in the tag text.
                        archiveTags[num] = HttpUtility.JavaScriptStringEncode(((TagInfo)tagsList[num]).Tag, true);
                    }
                    string tagList = "var TAG_LIST = [" + string.Join(",", archiveTags) + "];";
                    AddJQuery();

                    String bundlePath;
                    // Each script block is registered under a fixed key, so it is emitted only
                    // once per page.
                    if (!Page.ClientScript.IsClientScriptBlockRegistered("GalvaRio.ContentManager.CategoryTree"))
                    {
                        bundlePath = "\r\n<script type=\"text/javascript\" src=\"" + ModulePath + "/js/GalvaRio.ContentManager.CategoryTree.min.js\"></script>";
                        Page.ClientScript.RegisterClientScriptBlock(GetType(), "GalvaRio.ContentManager.CategoryTree", bundlePath);
                    }
                    if (!Page.ClientScript.IsClientScriptBlockRegistered("GalvaRio.ContentManager.TaggingTools"))
                    {
                        // The five pieces are the opening script tag, the TAG_LIST declaration,
                        // the tagging tool setup, the tag textbox ClientID and the closing part
                        // with empty callbacks. The ClientID links the client-side tool to the
                        // rendered textbox.
                        String[] contentStr = new String[5];
                        contentStr[0] = @"
    <script type=""text/javascript"">
        ";
                        contentStr[1] = tagList;
                        contentStr[2] = @"
        var tempFYTagJson = TAG_LIST;
        var tempFYTaggingTool = { tagInput: null, autocompleteTag: false, tagInputId: '";
                        contentStr[3] = tbTags.ClientID;
                        contentStr[4] = @"',
            onClearPopup: function () {
            }
            , onTagAdded: function (event, ui) {
            }
            , onLoadCompleted: function () {
            }
        };
    </script>
";
                        bundlePath = string.Concat(contentStr);
                        Page.ClientScript.RegisterClientScriptBlock(GetType(), "GalvaRio.ContentManager.TaggingTools", bundlePath);
                    }

                    // In direct-publish mode the publish section is hidden.
                    if (GetViewStateEditView() == DisplayMode.DirectPublish)
                    {
                        divPublish.Visible = false;
                    }
                    // Versions and a preview are shown only for an existing archive, and only when
                    // the module settings report dirty or the view is staging.
                    if (GetModuleSettings().GetIsDirty() || GetViewStateEditView() == DisplayMode.ContentStaging)
                    {
                        if (Archive != null)
                        {
                            BindVersions(GetArchiveIdFromRequest(), GetActiveLanguage());
                            ShowArchivePreview(Archive);
                        }
                    }

                    if (Archive != null)
                    {
                        // Each secondary category is written as id, a separator, its name and
                        // "||". Substring then drops the final "||", so categories 4 and 9 yield
                        // one string with a single "||" between the two entries.
                        Dictionary<int, ViceCategory> viceCategories = archiveController.GetViceCategories(Archive.ArcId, GetActiveLanguage());
                        StringBuilder categoryString = new StringBuilder();
                        foreach (ViceCategory viceCategory in viceCategories.Values)
                        {
                            categoryString.Append(viceCategory.CategoryId.ToString() + StringDecoder.rGmboZA89FE("hdla", 155519755) + viceCategory.CategoryName + "||");
                        }
                        if (categoryString.Length > 0)
                        {
                            selectedCategoryList.Value = categoryString.ToString().Substring(0, categoryString.Length - 2);
                            // The original field starts with the same value as the selected field.
                            originalSelectedCategoryList.Value = selectedCategoryList.Value;
                        }
                    }

                    if (Archive != null)
                    {
                        // Relationship type 1 goes to the one-way list and type 2 to the two-way
                        // list; other types are ignored.
                        List<RelatedArchive> relatedArchives = archiveController.GetRelatedArchives(Archive.ArcId, false, GetActiveLanguage());
                        StringBuilder relaeLeString = new StringBuilder();
                        StringBuilder relastString = new StringBuilder();
                        foreach (RelatedArchive related in relatedArchives)
                        {
                            if (related.RelationshipType == 1)
                            {
                                relaeLeString.Append(related.RelatedArcId.ToString() + StringDecoder.rGmboZA89FE("dnbo", 340648359) + related.RelatedArcId.ToString() + StringDecoder.rGmboZA89FE("jcfn", 1978193098) + related.Title + "||");
                            }
                            else if (related.RelationshipType == 2)
                            {
                                // A two-way row may list the current archive on either side, so
                                // the id written is always the other archive's id.
                                if (related.ArchiveId == Archive.ArcId)
                                {
                                    relastString.Append(related.RelatedArcId.ToString() + StringDecoder.rGmboZA89FE("mlnc", 553069968) + related.RelatedArcId.ToString() + StringDecoder.rGmboZA89FE("hcja", 977602760) + related.Title + "||");
                                }
                                else
                                {
                                    relastString.Append(related.ArchiveId.ToString() + StringDecoder.rGmboZA89FE("fomf", 1587043513) + related.ArchiveId.ToString() + StringDecoder.rGmboZA89FE("keod", 1425817067) + related.Title + "||");
                                }
                            }
                        }
                        if (relaeLeString.Length > 0)
                        {
                            selectedOneWayArchiveList.Value = relaeLeString.ToString().Substring(0, relaeLeString.Length - 2);
                            originalSelectedOneWayArchiveList.Value = selectedOneWayArchiveList.Value;
                        }
                        if (relastString.Length > 0)
                        {
                            selectedTwoWayArchiveList.Value = relastString.ToString().Substring(0, relastString.Length - 2);
                            originalSelectedTwoWayArchiveList.Value = selectedTwoWayArchiveList.Value;
                        }
                    }

                    // The current option has an empty value and the all option has "0"; all is
                    // preselected.
                    searchTarget.Items.Add(new ListItem(Localization.GetString("SearchTarget.Current", base.LocalResourceFile), ""));
                    searchTarget.Items.Add(new ListItem(Localization.GetString("SearchTarget.All", base.LocalResourceFile), "0"));
                    searchTarget.SelectedValue = "0";
                }
                // These rebinds run on every request, postbacks included.
                RebindCategoryLists();
                BindOneWayLists();
                BindTwoWayLists();
                // For an existing archive with a content type, the search module only gets a
                // category or type if it has none yet (a negative value). Each media tab is hidden
                // unless the content type matches the configured image, video or document type id.
                if (Archive != null && Archive.ContentTypeId > 0)
                {
                    ddlContentType.SelectedValue = "" + Archive.ContentTypeId + "";
                    searchModule.SetValidationGroup(StringDecoder.rGmboZA89FE("apadmaidaapdpofegpmelaefcokfbpbgkoigippggoghionh", 1050292385));
                    if (searchModule.GetCategoryId() < 0)
                    {
                        searchModule.SetCategoryId(Archive.CategoryId);
                    }
                    if (searchModule.GetContentTypeId() < 0)
                    {
                        searchModule.SetContentTypeId(Archive.ContentTypeId);
                    }
                    if (ContentType.TypeId != GetModuleSettings().GetImageContentTypeId())
                    {
                        imagesTab.Visible = false;
                    }
                    if (ContentType.TypeId != GetModuleSettings().GetVideoContentTypeId())
                    {
                        videosTab.Visible = false;
                    }
                    if (ContentType.TypeId != GetModuleSettings().GetDocumentContentTypeId())
                    {
                        linksTab.Visible = false;
                    }
                }
                else if (GetCategoryId() > 0)
                {
                    // With no archive but a category in context, all three media tabs are hidden
                    // and the content type comes from ContentTypeId.
                    imagesTab.Visible = false;
                    videosTab.Visible = false;
                    linksTab.Visible = false;
                    ddlContentType.SelectedValue = "" + ContentTypeId + "";
                    searchModule.SetValidationGroup(StringDecoder.rGmboZA89FE("phdmljkmpibnohinfipnkjgobhnoaiepjhlphicafhjahhab", 1375388464));
                    if (searchModule.GetCategoryId() < 0)
                    {
                        searchModule.SetCategoryId(GetCategoryId());
                    }
                    if (searchModule.GetContentTypeId() < 0)
                    {
                        searchModule.SetContentTypeId(ContentType.TypeId);
                    }
                }
                else
                {
                    // When there is neither an archive nor a category, a fixed fallback value is
                    // selected.
                    ddlContentType.SelectedValue = StringDecoder.rGmboZA89FE("iodpjokp", 2140599227);
                }
                // The stylesheet and scripts are registered on every request.
                ClientResourceManager.RegisterStyleSheet(Page, ControlPath + "css/bookmarkPopup.css");
                jQuery.RequestHoverIntentRegistration();
                ClientResourceManager.RegisterScript(Page, ControlPath + "Scripts/Bookmark.js");
            }
            catch (Exception exc)
            {
                // Exceptions from the load steps go to the module load exception handler instead
                // of propagating to the page.
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        /// <summary>
        /// Shows the message as a yellow warning on this module.
        /// </summary>
        private void ShowModuleMessage(string message)
        {
            DotNetNuke.UI.Skins.Skin.AddModuleMessage(this, message, ModuleMessage.ModuleMessageType.YellowWarning);
        }
    }
}
