/*
 * Manages two dual-list pickers, one-way and two-way, for choosing related archives, keeping each
 * picker's state in a pair of hidden fields as "||"-joined "id,title" entries. The Load methods
 * fill the available field from FindArchives. The click handlers move entries between the
 * available and selected fields. Each handler ends by calling the matching Bind method, which
 * parses both fields and rebuilds the list control's data sources. The file also restores the
 * content type, detail tab and template dropdowns from an archive when the content type changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;

using DotNetNuke.Entities.Modules;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Security;

using GalvaRio.ContentManager.Components.Business;


namespace GalvaRio.ContentManager
{
    public partial class EditArchive : ContentManagerModuleBase
    {
        #region Event Handler
        /// <summary>
        /// Moves each item picked in the one-way control from the available field to the selected
        /// field, then rebinds so the control matches the fields.
        /// </summary>
        protected void OnAddOneWayArchiveClick(Object sender, DotNetNuke.UI.WebControls.DualListBoxEventArgs e)
        {
            if (e.Items != null)
            {
                String selectedItemText = "";
                foreach (string selectedItem in e.Items)
                {
                    // GetCategoryToRemove picks the text for this item out of the available field,
                    // and that exact text is what the next two lines remove and append.
                    selectedItemText = GetCategoryToRemove(availableOneWayArchiveList.Value, selectedItem);
                    // Replace removes every occurrence of the text, not just the first. Any
                    // leftover empty segment between "||" separators is skipped later by
                    // BindOneWayLists.
                    availableOneWayArchiveList.Value = availableOneWayArchiveList.Value.Replace(selectedItemText, "");
                    // Any "<option value=\"" prefix is stripped before the text is appended, so
                    // the selected field holds only "id,title" text. The leading "||" is harmless
                    // when the field was empty, because empty segments are ignored on bind.
                    selectedOneWayArchiveList.Value = selectedOneWayArchiveList.Value + "||" + selectedItemText.Replace("<option value=\"", "");
                }
            }
            BindOneWayLists();
        }
        /// <summary>
        /// Returns every selected one-way entry to the available pool and empties the selected
        /// field.
        /// </summary>
        protected void OnRemoveAllOneWayArchivesClick(Object sender, EventArgs e)
        {
            // Duplicates that appear after the fields are concatenated collapse during binding,
            // because both lists are keyed by archive id.
            availableOneWayArchiveList.Value = availableOneWayArchiveList.Value + "||" + selectedOneWayArchiveList.Value;
            selectedOneWayArchiveList.Value = "";
            BindOneWayLists();
        }
        /// <summary>
        /// Mirror of OnAddOneWayArchiveClick: each picked item leaves the selected field and is
        /// appended to the available field.
        /// </summary>
        protected void OnRemoveOneWayArchiveClick(Object sender, DotNetNuke.UI.WebControls.DualListBoxEventArgs e)
        {
            if (e.Items != null)
            {
                String selectedItemText = "";
                foreach (string selectedItem in e.Items)
                {
                    selectedItemText = GetCategoryToRemove(selectedOneWayArchiveList.Value, selectedItem);
                    selectedOneWayArchiveList.Value = selectedOneWayArchiveList.Value.Replace(selectedItemText, "");
                    availableOneWayArchiveList.Value = availableOneWayArchiveList.Value + "||" + selectedItemText.Replace("<option value=\"", "");
                }
            }
            BindOneWayLists();
        }
        /// <summary>
        /// Parses the one-way hidden fields into id-keyed dictionaries and hands their values to
        /// the dual list control. The selected field is read first so that the available side can
        /// exclude anything already selected.
        /// </summary>
        private void BindOneWayLists()
        {

            String[] arrCombo, arrData;
            String availableItem = "";
            int commanIndex = 0;
            Dictionary<int, RelatedArchive> selectedItems = new Dictionary<int, RelatedArchive>();
            RelatedArchive tmpRelatedArchive;

            // Each segment must be "id,title" with an integer before the first comma. A segment
            // with no comma makes IndexOf return -1, and Substring then throws. For example,
            // "42,42_News" gives RelatedArcId 42 and Title "42_News", and a title may itself
            // contain commas.
            arrData = Regex.Split(selectedOneWayArchiveList.Value, "\\|\\|");
            foreach (string availableItemText in arrData)
            {
                availableItem = availableItemText;
                // Empty segments come from a leading or trailing "||" or from text removed by
                // Replace, and they are skipped here.
                if (availableItem.Length > 0)
                {
                    tmpRelatedArchive = new RelatedArchive();

                    commanIndex = availableItem.IndexOf(",");
                    tmpRelatedArchive.RelatedArcId = Convert.ToInt32(availableItem.Substring(0, commanIndex));
                    tmpRelatedArchive.Title = availableItem.Substring(commanIndex + 1);

                    // An indexer assignment instead of Add means a repeated id overwrites the
                    // earlier entry instead of throwing, so the last title for that id wins.
                    selectedItems[tmpRelatedArchive.RelatedArcId] = tmpRelatedArchive;
                }
            }

            RelatedArchive availableRelatedArchive;
            Dictionary<int, RelatedArchive> availableItems = new Dictionary<int, RelatedArchive>();
            // The available side applies two filters: the archive currently being edited is
            // dropped so it cannot relate to itself, and ids already in the selected dictionary
            // are dropped so no archive shows on both sides.
            arrCombo = Regex.Split(availableOneWayArchiveList.Value, "\\|\\|");

            foreach (string availableItemText in arrCombo)
            {
                availableItem = availableItemText;
                if (availableItem.Length > 0)
                {
                    availableRelatedArchive = new RelatedArchive();

                    commanIndex = availableItem.IndexOf(",");
                    availableRelatedArchive.RelatedArcId = Convert.ToInt32(availableItem.Substring(0, commanIndex));
                    // GetArchiveIdFromRequest is called once per segment rather than once before
                    // the loop.
                    if (availableRelatedArchive.RelatedArcId != GetArchiveIdFromRequest())
                    {
                        if (!selectedItems.ContainsKey(availableRelatedArchive.RelatedArcId))
                        {
                            availableRelatedArchive.Title = availableItem.Substring(commanIndex + 1);
                            availableItems[availableRelatedArchive.RelatedArcId] = availableRelatedArchive;
                        }
                    }
                }
            }

            // The controls receive dictionary value collections, so their order follows the
            // dictionaries' own enumeration.
            ctlOneWayRelatedArchives.AvailableDataSource = availableItems.Values;
            ctlOneWayRelatedArchives.SelectedDataSource = selectedItems.Values;
        }

        /// <summary>
        /// Moves the whole two-way available pool into the selected field in one step.
        /// </summary>
        protected void OnAddAllTwoWayArchivesClick(Object sender, EventArgs e)
        {
            // The filtering in BindTwoWayLists rebuilds the available list from its field. Because
            // the field is cleared below, the available side becomes empty.
            selectedTwoWayArchiveList.Value = selectedTwoWayArchiveList.Value + "||" + availableTwoWayArchiveList.Value;
            availableTwoWayArchiveList.Value = "";
            BindTwoWayLists();
        }

        /// <summary>
        /// Two-way counterpart of OnAddOneWayArchiveClick, working on the two-way hidden fields and
        /// control.
        /// </summary>
        protected void OnAddTwoWayArchiveClick(Object sender, DotNetNuke.UI.WebControls.DualListBoxEventArgs e)
        {
            if (e.Items != null)
            {
                string selectedItemText = "";
                foreach (string selectedItem in e.Items)
                {
                    selectedItemText = GetCategoryToRemove(availableTwoWayArchiveList.Value, selectedItem);
                    availableTwoWayArchiveList.Value = availableTwoWayArchiveList.Value.Replace(selectedItemText, "");
                    selectedTwoWayArchiveList.Value = selectedTwoWayArchiveList.Value + "||" + selectedItemText.Replace("<option value=\"", "");
                }
            }
            BindTwoWayLists();
        }
        /// <summary>
        /// Returns all selected two-way entries to the available field and clears the selection.
        /// </summary>
        protected void OnRemoveAllTwoWayArchivesClick(Object sender, EventArgs e)
        {
            availableTwoWayArchiveList.Value = availableTwoWayArchiveList.Value + "||" + selectedTwoWayArchiveList.Value;
            selectedTwoWayArchiveList.Value = "";
            BindTwoWayLists();
        }
        /// <summary>
        /// Moves each picked two-way item from the selected field back to the available field,
        /// stripping any "&lt;option value=\"" prefix as it goes.
        /// </summary>
        protected void OnRemoveTwoWayArchiveClick(Object sender, DotNetNuke.UI.WebControls.DualListBoxEventArgs e)
        {
            if (e.Items != null)
            {
                String selectedItemText = "";
                foreach (string selectedItem in e.Items)
                {
                    selectedItemText = GetCategoryToRemove(selectedTwoWayArchiveList.Value, selectedItem);
                    selectedTwoWayArchiveList.Value = selectedTwoWayArchiveList.Value.Replace(selectedItemText, "");
                    availableTwoWayArchiveList.Value = availableTwoWayArchiveList.Value + "||" + selectedItemText.Replace("<option value=\"", "");
                }
            }
            BindTwoWayLists();
        }
        /// <summary>
        /// Same parsing and filtering as BindOneWayLists, applied to the two-way fields and the
        /// ctlTwoWayRelatedArchives control.
        /// </summary>
        private void BindTwoWayLists()
        {

            String[] arrCombo, arrData;
            String availableItem = "";
            int commanIndex = 0;
            Dictionary<int, RelatedArchive> selectedItems = new Dictionary<int, RelatedArchive>();
            RelatedArchive tmpRelatedArchive;

            // Segment format and the comma rule are the same as in the one-way binding. A
            // malformed segment throws from Substring or Convert.ToInt32.
            arrData = Regex.Split(selectedTwoWayArchiveList.Value, "\\|\\|");
            foreach (string availableItemText in arrData)
            {
                availableItem = availableItemText;
                if (availableItem.Length > 0)
                {
                    tmpRelatedArchive = new RelatedArchive();

                    commanIndex = availableItem.IndexOf(",");
                    tmpRelatedArchive.RelatedArcId = Convert.ToInt32(availableItem.Substring(0, commanIndex));
                    tmpRelatedArchive.Title = availableItem.Substring(commanIndex + 1);

                    selectedItems[tmpRelatedArchive.RelatedArcId] = tmpRelatedArchive;
                }
            }

            RelatedArchive availableRelatedArchive;
            Dictionary<int, RelatedArchive> availableItems = new Dictionary<int, RelatedArchive>();
            arrCombo = Regex.Split(availableTwoWayArchiveList.Value, "\\|\\|");

            foreach (string availableItemText in arrCombo)
            {
                availableItem = availableItemText;
                if (availableItem.Length > 0)
                {
                    availableRelatedArchive = new RelatedArchive();

                    commanIndex = availableItem.IndexOf(",");
                    availableRelatedArchive.RelatedArcId = Convert.ToInt32(availableItem.Substring(0, commanIndex));

                    // Excluding the current archive and already-selected ids keeps the two sides
                    // disjoint.
                    if (availableRelatedArchive.RelatedArcId != GetArchiveIdFromRequest())
                    {
                        if (!selectedItems.ContainsKey(availableRelatedArchive.RelatedArcId))
                        {
                            availableRelatedArchive.Title = availableItem.Substring(commanIndex + 1);
                            availableItems[availableRelatedArchive.RelatedArcId] = availableRelatedArchive;
                        }
                    }
                }
            }

            ctlTwoWayRelatedArchives.AvailableDataSource = availableItems.Values;
            ctlTwoWayRelatedArchives.SelectedDataSource = selectedItems.Values;
        }
        #endregion

        /// <summary>
        /// Fills the one-way available field with archives from FindArchives. Nothing changes when
        /// the user cannot add content to the category or when no archives come back.
        /// </summary>
        private void LoadOneWayArchives(int categoryId, int relatedArchiveTypeId, int portalId, String allRelatedArchives = "")
        {
            // The access check runs before any archive lookup. On failure the method returns early
            // and leaves availableOneWayArchiveList untouched.
            CategoryInfo category = categoryController.GetCategory(categoryId, PortalId, true, "");
            if (!CategoryAccess.CanAddCategoryContent(UserId, category, PortalId))
            {
                return;
            }

            // The result is cast to List<ArchiveInfo>, so FindArchives must return that concrete
            // type or null. The administrator-role flag and module sort settings are passed
            // through to the lookup.
            List<ArchiveInfo> archives = (List<ArchiveInfo>)FindArchives(PortalId, categoryId, relatedArchiveTypeId, GetModuleSettings().GetSortOrder(), GetModuleSettings().GetSortField(), allRelatedArchives, false, false, PortalSecurity.IsInRole(PortalSettings.AdministratorRoleId.ToString()), -1, "");
            if (archives != null)
            {
                if (archives.Count > 0)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    foreach (ArchiveInfo tmpArchive in archives)
                    {
                        // Each entry is written as "ArcId,ArcId_Title||", so the parsed title
                        // shown in the list carries the id as a prefix.
                        sb.Append(tmpArchive.ArcId + "," + tmpArchive.ArcId + "_" + tmpArchive.Title + "||");
                    }
                    // Drops the final "||". For example, archives 5 "A" and 7 "B" build
                    // "5,5_A||7,7_B||", which becomes "5,5_A||7,7_B".
                    availableOneWayArchiveList.Value = sb.ToString().Substring(0, sb.Length - 2);
                }
            }
        }

        /// <summary>
        /// Two-way counterpart of LoadOneWayArchives, writing into availableTwoWayArchiveList under
        /// the same access check and entry format.
        /// </summary>
        private void LoadTwoWayArchives(int categoryId, int relatedArchiveTypeId, int portalId, String allRelatedArchives = "")
        {
            CategoryInfo category = categoryController.GetCategory(categoryId, PortalId, true, "");
            if (!CategoryAccess.CanAddCategoryContent(UserId, category, PortalId))
            {
                return;
            }

            List<ArchiveInfo> archives = (List<ArchiveInfo>)FindArchives(PortalId, categoryId, relatedArchiveTypeId, GetModuleSettings().GetSortOrder(), GetModuleSettings().GetSortField(), allRelatedArchives, false, false, DotNetNuke.Security.PortalSecurity.IsInRole(PortalSettings.AdministratorRoleId.ToString()), -1, "");
            if (archives != null)
            {
                if (archives.Count > 0)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    foreach (ArchiveInfo tmpArchive in archives)
                    {
                        sb.Append(tmpArchive.ArcId + "," + tmpArchive.ArcId + "_" + tmpArchive.Title + "||");
                    }
                    // Trailing separator trimmed as in the one-way loader. This line runs only
                    // when Count > 0, so the length is at least two.
                    availableTwoWayArchiveList.Value = sb.ToString().Substring(0, sb.Length - 2);
                }
            }
        }


        /// <summary>
        /// Reapplies the common settings for the newly chosen content type, then re-syncs the
        /// template dropdowns with the current archive.
        /// </summary>
        private void OnContentTypeChanged(Object sender, EventArgs e)
        {

            string contentTypeName = "";
            if (ContentType != null)
            {
                // When no content type is set, an empty template directory is passed on.
                contentTypeName = ContentType.TemplateDirectory;
            }
            SetCommn(contentTypeName);
            // This runs after SetCommn so the archive's stored values are compared against the
            // dropdowns as they stand after the type change.
            BindArchiveTemplates(Archive);

        }

        /// <summary>
        /// Binding information of an archive into control (dropdown lists)
        /// </summary>
        private void BindArchiveTemplates(ArchiveInfo specificArchive)
        {

            // A null archive falls through to the defaults in the final else branch.
            if (specificArchive != null)
            {

                // Stored tab and template choices are restored only when the archive's content
                // type matches the dropdown. Otherwise its templates belong to another type and
                // everything is reset.
                if (specificArchive.ContentTypeId == Convert.ToInt32(ddlContentType.SelectedValue))
                {
                    ddlContentType.SelectedValue = specificArchive.ContentTypeId.ToString();
                    // A DetailTabId of 0 or less maps to "0", the value used throughout for no
                    // detail tab.
                    if (specificArchive.DetailTabId > 0)
                        ddlDetailTab.SelectedValue = specificArchive.DetailTabId.ToString();
                    else
                        ddlDetailTab.SelectedValue = "0";

                    // It means not found it (if there is no match value in dropdown list control, it will set the selected value to empty string)
                    if (specificArchive.DetailTemplate.Trim().Length > 0)
                    {
                        // Checking FindByValue first avoids setting SelectedValue to a value the
                        // list lacks, which ListControl rejects with an exception.
                        if (ddlDetailTemplate.Items.FindByValue(specificArchive.DetailTemplate) != null)
                            ddlDetailTemplate.SelectedValue = specificArchive.DetailTemplate;
                        else
                            ddlDetailTemplate.SelectedValue = "";   

                    }
                    else
                        ddlDetailTemplate.SelectedValue = "";


                    // It means not found it (if there is no match value in dropdown list control, it will set the selected value to empty string)
                    if (specificArchive.UnauthorizedDetailTemplate.Trim().Length > 0)
                    {
                        if (ddlUnauthorizedDetailTemplate.Items.FindByValue(specificArchive.UnauthorizedDetailTemplate) != null)
                            ddlUnauthorizedDetailTemplate.SelectedValue = specificArchive.UnauthorizedDetailTemplate;
                        else
                            ddlUnauthorizedDetailTemplate.SelectedValue = "";   

                    }
                    else
                        ddlUnauthorizedDetailTemplate.SelectedValue = "";

                    // It means not found it (if there is no match value in dropdown list control, it will set the selected value to empty string)
                    if (specificArchive.SpecialListTemplate.Trim().Length > 0)
                    {
                        if (ddlSpecialListTemplate.Items.FindByValue(specificArchive.SpecialListTemplate) != null)
                            ddlSpecialListTemplate.SelectedValue = specificArchive.SpecialListTemplate;
                        else
                            ddlSpecialListTemplate.SelectedValue = "";   

                    }
                    else
                        ddlSpecialListTemplate.SelectedValue = "";

                }
                else
                {

                    // On a type mismatch the content type dropdown is set back to the category's
                    // content type, and every template choice is cleared.
                    ddlDetailTab.SelectedValue = "0";
                    ddlContentType.SelectedValue = CategoryObj.ContentTypeId.ToString();
                    ddlDetailTemplate.SelectedValue = "";
                    ddlUnauthorizedDetailTemplate.SelectedValue = "";
                    ddlSpecialListTemplate.SelectedValue = "";

                }

            }
            else
            {

                // With no archive, the same defaults apply: the category's content type, tab "0"
                // and empty templates.
                ddlContentType.SelectedValue = CategoryObj.ContentTypeId.ToString();
                ddlDetailTab.SelectedValue = "0";
                ddlDetailTemplate.SelectedValue = "";
                ddlUnauthorizedDetailTemplate.SelectedValue = "";
                ddlSpecialListTemplate.SelectedValue = "";

            }
        }
    }
}
