/*
 * Code-behind for a DotNetNuke user control that creates or edits one field definition of a
 * content type, including its storage column and, for radio-button, checkbox and drop-down types,
 * its option list. OnInit reads ContentTypeID, FieldID and FieldType from the query string on
 * every request and builds the verify URL. OnLoad fills the form on the first request, or answers
 * a mode=verify request by deserializing a field definition from the request body and writing the
 * JSON produced by VerifyFieldInfo. On postback, cmdUpdate_OnClick checks the function level and
 * loads or creates the definition. It picks a storage column through the four column-name helpers
 * when the type or localizable flag changes, copies filtered input from either the True/False
 * layout or the general layout, then adds or updates the record and saves its options. Options
 * travel between server and page in the OptionValue hidden input, which BindFieldOptions writes
 * and SaveFieldOptions parses.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security;
using DotNetNuke.Services.Localization;

using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager
{
    /// -----------------------------------------------------------------------------
    /// <summary>
    /// The EditContentTypeField class is used to add or edit a field of a Content
    /// Item Type
    /// </summary>
    /// -----------------------------------------------------------------------------
    public class EditContentTypeField : ContentManagerModuleBase
    {
        /// <summary>
        /// Set from the ContentTypeID query value in OnInit, and replaced by the stored TypeId when
        /// an existing field is loaded. It is also embedded in every template token that
        /// BuildTemplateToken builds.
        /// </summary>
        public int ContentTypeId;
        /// <summary>
        /// Zero means a new field: cmdUpdate_OnClick then calls AddTypeField instead of
        /// UpdateTypeField, and OnLoad leaves the form empty. It is re-read from the query string
        /// on every request, because a plain field does not survive a postback.
        /// </summary>
        private int FieldDefinitionID;
        /// <summary>
        /// Value 0 enables the searchable and sortable options and the type-0 column lookups; value
        /// 2 selects the list column lookups; any other value keeps the existing column name.
        /// </summary>
        private int FieldType;

        /// <summary>
        /// Points back to this control with mode=verify, which OnLoad answers with the JSON result
        /// of VerifyFieldInfo instead of rendering the form.
        /// </summary>
        public string VerifyFieldInfoPath = "";

        /// <summary>
        /// Used to strip markup and scripting from every free-text input before it is stored on the
        /// field definition.
        /// </summary>
        readonly PortalSecurity _pSecurity = new PortalSecurity();

        /// <summary>
        /// Controls prefixed TF make up the True/False field layout and the others serve every
        /// other field type; cmdUpdate_OnClick and OnLoad choose between the two sets by comparing
        /// the selected system name with ArchiveInfo.TrueFalseType.
        /// </summary>
        protected UserControl lblFieldType;
        protected DropDownList ddlFieldType;
        protected UserControl labelDisplayName;
        protected TextBox txtDisplayName;
        protected UserControl lblFieldName;
        protected TextBox txtFieldName;
        protected UserControl lblUserToken;
        protected TextBox txtUserToken;
        protected UserControl lblDefaultValue;
        protected TextBox txtDefaultValue;
        protected DotNetNuke.UI.WebControls.DateEditControl selDate;
        protected DotNetNuke.UI.WebControls.DateTimeEditControl selTime;
        protected UserControl lblFieldHelp;
        protected TextBox txtHelp;
        protected UserControl lblIsRequired;
        protected CheckBox cbIsRequired;
        protected UserControl lblIsLocalizable;
        protected CheckBox cbIsLocalizable;
        protected HtmlGenericControl divSearchable;
        protected UserControl lblIsSearchable;
        protected CheckBox cbIsSearchable;
        protected HtmlGenericControl divSortable;
        protected UserControl lblIsSortable;
        protected CheckBox cbIsSortable;
        protected UserControl lblOptions;
        /// <summary>
        /// Carries the option list as comma-separated entries of the form selected:id;text, for
        /// example 1:0;Red,0:12;Blue. BindFieldOptions writes this format and SaveFieldOptions
        /// parses it.
        /// </summary>
        protected HtmlInputHidden OptionValue;
        /// <summary>
        /// Comma-separated ids of options to delete on save; SaveFieldOptions tolerates leading or
        /// trailing commas and skips entries that are not numbers.
        /// </summary>
        protected HtmlInputHidden DeletedOption;
        protected HtmlInputHidden FDID;
        protected UserControl lblTFFieldName;
        protected TextBox txtTFFieldName;
        protected UserControl lblQuestion;
        protected HtmlTextArea txtQuestion;
        protected UserControl lblTFUserToken;
        protected TextBox txtTFUserToken;
        protected UserControl lblTFFieldHelp;
        protected TextBox txtTFHelp;
        protected UserControl lblSelected;
        protected CheckBox cbSelected;
        protected UserControl lblTFIsLocalizable;
        protected CheckBox cbTFIsLocalizable;
        protected HtmlGenericControl divTFSearchable;
        protected UserControl lblTFIsSearchable;
        protected CheckBox cbTFIsSearchable;
        protected HtmlGenericControl divTFSortable;
        protected UserControl lblTFIsSortable;
        protected CheckBox cbTFIsSortable;
        protected LinkButton cmdUpdate;
        protected DotNetNuke.Web.UI.WebControls.DnnScriptBlock RadScriptBlock1;

        #region Event Handlers

        #region OnInit

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Raises OnInit event
        /// </summary>
        /// <param name="e">Arguments for OnInit event.</param>
        /// -----------------------------------------------------------------------------
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (Request.QueryString["ContentTypeID"] != null)
            {
                // TryParse sets the out value to 0 when parsing fails, so a malformed id behaves
                // as if it were absent.
                Int32.TryParse(Request.QueryString["ContentTypeID"], out ContentTypeId);
            }
            if (Request.QueryString["FieldID"] != null)
            {
                // A missing or unparsable FieldID leaves FieldDefinitionID at 0, which puts the
                // page in add mode.
                Int32.TryParse(Request.QueryString["FieldID"], out FieldDefinitionID);
            }
            if (Request.QueryString["FieldType"] != null)
            {
                Int32.TryParse(Request.QueryString["FieldType"], out FieldType);
            }
            // Only type 0 offers searchable and sortable settings. Setting visibility to hidden
            // hides both layouts' sections while keeping their place in the page layout.
            if (FieldType != 0)
            {
                divSearchable.Style.Add("visibility", "hidden");
                divSortable.Style.Add("visibility", "hidden");
                divTFSearchable.Style.Add("visibility", "hidden");
                divTFSortable.Style.Add("visibility", "hidden");
            }
            // The verify URL carries the current field and content type ids, so a verify request
            // is answered for the same field the form is editing.
            VerifyFieldInfoPath = Globals.NavigateURL(PortalSettings.ActiveTab.TabID,
                                               "EditField",
                                               "mid=" + ModuleId,
                                               "mode=verify",
                                               "FieldID=" + FieldDefinitionID,
                                               "ContentTypeID=" + ContentTypeId,
                                               "PortalID=" + PortalId);
            cmdUpdate.Click += new EventHandler(cmdUpdate_OnClick);
            // The inline handler opens a radconfirm dialog and returns false, which stops the
            // link's own postback from running on that click.
            cmdUpdate.Attributes.Add("onclick", "javascript:radconfirm('UpdateField.Confirm', callBackFunction, 400, 150);  return false;");
            ddlFieldType.Attributes.Add("onchange", "onDDLChange();");
        }
        #endregion

        #region cmdUpdate_Click

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// When the user clicks this button the field is added to or updated in
        /// the database
        /// </summary>
        /// -----------------------------------------------------------------------------
        private void cmdUpdate_OnClick(Object e, EventArgs o)
        {
            String funRegPath = "";
            // ValidateArchiveUrl fills FunctionLevel for the current URL. A level of read, in any
            // letter case, stops the save with a warning before anything is loaded or written.
            this.ValidateArchiveUrl(System.Web.HttpContext.Current.Request.Url, ref FunctionLevel, ref funRegPath);
            if (FunctionLevel.ToLower() == "read")
            {
                ShowWarningMessage(Localization.GetString("NotPermission", SharedResourceFilePath()));
                return;
            }

            ContentTypeFieldDefController ctc = new ContentTypeFieldDefController();
            // An existing definition supplies the authoritative TypeId and FieldType, overriding
            // the query-string values. A null result, such as for FieldDefinitionID 0, starts a
            // new definition from the query-string values instead.
            ContentTypeFieldDefInfo oc = ctc.GetTypeFieldsByFieldDefinitionId(FieldDefinitionID, PortalId, PortalController.GetActivePortalLanguage(PortalId));
            if (oc != null)
            {
                ContentTypeId = oc.TypeId;
                FieldType = oc.FieldType;
                // Server-side counterpart of the visibility rule in OnInit: for any field type
                // other than 0, the searchable and sortable inputs are not rendered.
                if (oc.FieldType != 0)
                {
                    lblIsSearchable.Visible = false;
                    cbIsSearchable.Visible = false;
                    lblIsSortable.Visible = false;
                    cbIsSortable.Visible = false;
                }
            }
            else
            {
                oc = new ContentTypeFieldDefInfo();
                oc.TypeId = ContentTypeId;
                oc.FieldType = FieldType;
            }

            // The current column is kept unless the condition below finds that the field needs a
            // different kind of storage.
            string columnName = oc.ColumnName;
            // The localizable flag comes from whichever layout is active, so the column choice
            // matches the input the user actually filled in.
            bool isLocalizable = ddlFieldType.SelectedValue == ArchiveInfo.TrueFalseType ? cbTFIsLocalizable.Checked : cbIsLocalizable.Checked;
            // A new column is looked up when a type-0 or type-2 field switches to a system name
            // whose field-type key differs, or when the localizable flag changes for any field
            // type. For example, changing an existing Text field to Date yields a different key
            // and triggers a lookup, while a switch that maps to the same key keeps the current
            // column.
            if (
                (
                (oc.FieldType == 0 || oc.FieldType == 2)
                    &&
                (oc.SystemName != ddlFieldType.SelectedValue)
                    &&
                (ContentTypeFieldDefController.GetFieldTypeKey(oc.SystemName, isLocalizable, oc.FieldType) !=
                ContentTypeFieldDefController.GetFieldTypeKey(ddlFieldType.SelectedValue, isLocalizable, oc.FieldType))
                )
                    ||
                (oc.IsLocalizable != isLocalizable)
            )
            {
                // The key combines the new system name, the localizable flag and the field type.
                // The same key both selects the column and gives the data size shown in the error
                // message.
                String fieldTypeKey = ContentTypeFieldDefController.GetFieldTypeKey(ddlFieldType.SelectedValue, isLocalizable, oc.FieldType);
                int dataTypeSize = ContentTypeFieldDefController.GetDataTypeSize(fieldTypeKey);
                // Localizable and neutral values live in different columns, and list fields (type
                // 2) use their own lookups; the four combinations map to the four helper methods
                // below.
                if (isLocalizable)
                {
                    if (oc.FieldType == 0)
                    {
                        columnName = GetLocalizedColumnName(fieldTypeKey, oc.TypeId);
                    }
                    else if (oc.FieldType == 2)
                    {
                        columnName = GetLocalizedListColumnName(fieldTypeKey, oc.TypeId);
                    }
                }
                else
                {
                    if (oc.FieldType == 0)
                    {
                        columnName = GetNeutralColumnName(fieldTypeKey, oc.TypeId);
                    }
                    else if (oc.FieldType == 2)
                    {
                        columnName = GetNeutralListColumnName(fieldTypeKey, oc.TypeId);
                    }
                }
                // An empty name means no usable column was found. The save aborts with a warning
                // built from the selected type's text and its data size, and nothing is written.
                if (columnName == "")
                {
                    ShowWarningMessage(string.Format(Localization.GetString("NullColumn.Error", LocalResourceFile), ddlFieldType.SelectedItem.Text, dataTypeSize));
                    return;
                }
            }

            // The True/False layout stores the question as the display name and the Selected
            // checkbox both as the default value and as IsRequired.
            if (ddlFieldType.SelectedValue == ArchiveInfo.TrueFalseType)
            {
                oc.DisplayName = _pSecurity.InputFilter(txtQuestion.Value.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                oc.FieldName = _pSecurity.InputFilter(txtTFFieldName.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                oc.TemplateToken = BuildTemplateToken(oc.FieldName);
                // Boolean.ToString gives True or False, so the stored default is always one of
                // those two words.
                oc.DefaultValue = (cbSelected.Checked).ToString();
                oc.HelpInfo = _pSecurity.InputFilter(txtTFHelp.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                oc.IsRequired = cbSelected.Checked;
                oc.IsLocalizable = cbTFIsLocalizable.Checked;
                // Searchable and sortable are only copied for type 0, matching the inputs that are
                // shown. For other types the values already on the definition are left as they
                // were.
                if (oc.FieldType == 0)
                {
                    oc.IsSearchable = cbTFIsSearchable.Checked;
                    oc.IsSortable = cbTFIsSortable.Checked;
                }
            }
            else
            {
                oc.DisplayName = _pSecurity.InputFilter(txtDisplayName.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                oc.FieldName = _pSecurity.InputFilter(txtFieldName.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                oc.TemplateToken = BuildTemplateToken(oc.FieldName);
                switch (ddlFieldType.SelectedValue)
                {
                    // A date that is present but does not parse ends the handler silently without
                    // saving. No date stores an empty default; a valid date is reduced to midnight
                    // with .Date before it is formatted.
                    case ArchiveInfo.DateType:
                        DateTime tm2 = DateTime.Now;
                        if (selDate.Value != null && !DateTime.TryParse(Convert.ToString(selDate.Value), out tm2))
                        {
                            return;
                        }
                        oc.DefaultValue = selDate.Value == null ? "" : tm2.Date.ToString();
                        break;
                    case ArchiveInfo.TimeType:
                        // Same rule as the date case, except the full date and time text is stored
                        // as the default value.
                        DateTime tm = DateTime.Now;
                        if (selTime.Value != null && !DateTime.TryParse(Convert.ToString(selTime.Value), out tm))
                        {
                            return;
                        }
                        oc.DefaultValue = selTime.Value == null ? "" : tm.ToString();
                        break;
                    default:
                        oc.DefaultValue = _pSecurity.InputFilter(txtDefaultValue.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                        break;
                }
                oc.HelpInfo = _pSecurity.InputFilter(txtHelp.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                oc.IsRequired = cbIsRequired.Checked;
                oc.IsLocalizable = cbIsLocalizable.Checked;
                if (oc.FieldType == 0)
                {
                    oc.IsSearchable = cbIsSearchable.Checked;
                    oc.IsSortable = cbIsSortable.Checked;
                }
            }

            // Both the default and the current culture are set to the active portal language, so a
            // field saved here is recorded in that language.
            oc.DefaultCultureCode = PortalController.GetActivePortalLanguage(PortalId);
            oc.CultureCode = PortalController.GetActivePortalLanguage(PortalId);
            oc.ColumnName = columnName;
            oc.IsNumber = ContentTypeFieldDefController.IsFlagValue(ddlFieldType.SelectedValue);
            // The expression returned by GetDisplayNameKey for the system name is stored here.
            // VerifyFieldInfo uses the same lookup as the regular expression that checks default
            // values.
            oc.VerifyExpression = ContentTypeFieldDefController.GetDisplayNameKey(ddlFieldType.SelectedValue);
            oc.SystemName = _pSecurity.InputFilter(ddlFieldType.SelectedValue, PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
            oc.REStringResource = "";
            oc.PortalId = PortalId;
            // On add, the id returned by AddTypeField is stored on oc, so that SaveFieldOptions
            // can link the new options to the new field.
            if (this.FieldDefinitionID == 0)
            {
                oc.FieldDefinitionID = ctc.AddTypeField(oc);
            }
            else
            {
                ctc.UpdateTypeField(oc);
            }
            // Options are saved only after the field record exists, and only for the radio-button,
            // checkbox and drop-down types.
            if (IsOptionType(ddlFieldType.SelectedValue))
            {
                SaveFieldOptions(oc, OptionValue.Value, DeletedOption.Value);
            }

            // The redirect happens only when the return value resolves to an http or https URL on
            // the current host and port; otherwise the response ends on this page.
            if (Request.QueryString["return"] != null && IsLocalReturnUrl(Request.QueryString["return"]))
            {
                Response.Redirect(Request.QueryString["return"]);
            }
        }

        /// <summary>
        /// Resolves returnUrl against the current request URL, so relative paths gain the current
        /// scheme and authority while absolute and protocol-relative URLs keep their own. Null,
        /// empty or unparsable input returns false.
        /// </summary>
        private bool IsLocalReturnUrl(String returnUrl)
        {
            if (String.IsNullOrEmpty(returnUrl))
            {
                return false;
            }
            Uri current = Request.Url;
            Uri target;
            if (!Uri.TryCreate(current, returnUrl, out target))
            {
                return false;
            }
            // Authority includes the port, so the same host name on a different port is rejected;
            // the comparison ignores letter case.
            return (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && String.Equals(target.Authority, current.Authority, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// These three system names are the only types that carry an option list.
        /// </summary>
        private bool IsOptionType(String p_SystemName)
        {
            return p_SystemName == ArchiveInfo.RadioButtonsType || p_SystemName == ArchiveInfo.CheckBoxesType || p_SystemName == ArchiveInfo.DropDownType;
        }

        /// <summary>
        /// Each non-empty entry of selected:id;text is turned into an option that is added when its
        /// id is 0 and updated otherwise. Its OptionValue and SortOrder are set from the entry's
        /// position in the split list. Ids listed in deletedOption are then removed.
        /// </summary>
        private void SaveFieldOptions(ContentTypeFieldDefInfo _ctfdefinfo, String optionValue, String deletedOption = "")
        {
            // Regex.Split on a plain comma splits exactly like string.Split(','). Empty entries
            // are kept here and skipped inside the loop.
            String[] valuebuilder = System.Text.RegularExpressions.Regex.Split(optionValue.Trim(), ",",
                                                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            String[] mys;
            int i;
            int index;
            int v_FieldOptionID;
            FieldOptionsInfo fo_info;
            int sepposition;
            int FieldOptionId;
            String CultureCode;
            // Positions count skipped empty entries as well, so gaps in the input leave gaps in
            // SortOrder and OptionValue.
            for (i = 0; i < valuebuilder.Length; i++)
            {
                if (valuebuilder[i].Trim().Length != 0)
                {
                    // For the entry 0:12;Blue, index is 1 and sepposition is 4, so the id
                    // substring starts at 2 with length 2 and yields 12. A non-numeric id makes
                    // Convert.ToInt32 throw FormatException.
                    index = valuebuilder[i].IndexOf(':');
                    sepposition = valuebuilder[i].IndexOf(';');
                    FieldOptionId = System.Convert.ToInt32(valuebuilder[i].Substring(index + 1, (sepposition - index - 1)));
                    CultureCode = PortalController.GetActivePortalLanguage(PortalId);
                    // A non-zero id loads the stored option so that fields not set below keep
                    // their saved values; a zero id starts a new option for the current portal.
                    if (FieldOptionId != 0)
                    {
                        fo_info = FieldOptionController.GetFieldOption(this.FieldDefinitionID, ContentTypeId, FieldOptionId, PortalId, CultureCode);
                    }
                    else
                    {
                        fo_info = new FieldOptionsInfo();
                        fo_info.PortalId = PortalId;
                    }
                    // Any non-zero number before the colon marks the option as selected.
                    if (System.Convert.ToInt32(valuebuilder[i].Substring(0, index)) != 0)
                    {
                        fo_info.IsSelected = true;
                    }
                    else
                    {
                        fo_info.IsSelected = false;
                    }
                    fo_info.FieldOptionID = FieldOptionId;
                    fo_info.FieldDefinitionID = _ctfdefinfo.FieldDefinitionID;
                    fo_info.CultureCode = CultureCode;
                    // Only new options receive a default culture; existing options keep the one
                    // they were created with.
                    if (fo_info.FieldOptionID == 0)
                    {
                        fo_info.DefaultCultureCode = CultureCode;
                    }
                    // The text is everything after the first semicolon, so semicolons inside the
                    // option text are preserved.
                    fo_info.OptionText = valuebuilder[i].Substring(sepposition + 1);
                    fo_info.OptionValue = i.ToString();
                    fo_info.SortOrder = i;
                    if (fo_info.FieldOptionID == 0)
                    {
                        FieldOptionController.AddFieldOptionInfo(fo_info, ContentTypeId);
                    }
                    else
                    {
                        FieldOptionController.UpdateFieldOptionInfo(fo_info, ContentTypeId);
                    }
                }
            }
            if (deletedOption.Length > 0)
            {
                // Surrounding commas are trimmed first, so input such as 5,7, yields the ids 5 and
                // 7. Entries that do not parse, and ids of zero or less, are ignored.
                mys = System.Text.RegularExpressions.Regex.Split(deletedOption.Trim().Trim(','), ",",
                                                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                foreach (String tmpOptionID in mys)
                {
                    v_FieldOptionID = 0;
                    if (Int32.TryParse(tmpOptionID, out v_FieldOptionID))
                    {
                        if (v_FieldOptionID > 0)
                        {
                            FieldOptionController.DeleteFieldOptionById(
                                FieldDefinitionID,
                                ContentTypeId,
                                v_FieldOptionID,
                                PortalId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks for a localizable type-0 column for the given key. The REGION_CONTENTTEXT key falls
        /// back to REGION_CONTENTDATE and then REGION_CONTENTOPTION; the REGION_CONTENTDATE key
        /// falls back to REGION_CONTENTTEXT and then REGION_CONTENTOPTION. Any other key gets no
        /// fallback, and an empty result tells cmdUpdate_OnClick that no column is available.
        /// </summary>
        private String GetLocalizedColumnName(String p_SystemName, Int32 p_TypeId)
        {
            ContentTypeFieldDefController ctc = new ContentTypeFieldDefController();
            String CultureCode = PortalController.GetActivePortalLanguage(PortalId);
            String columnName = ctc.GetColumnName(p_TypeId, 0, PortalId, CultureCode, p_SystemName, true);
            if (columnName == "" && p_SystemName == ContentTypeFieldDefController.REGION_CONTENTTEXT)
            {
                columnName = ctc.GetColumnName(p_TypeId, 0, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTDATE, true);
                if (columnName == "")
                {
                    columnName = ctc.GetColumnName(p_TypeId, 0, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTOPTION, true);
                }
                return columnName;
            }
            // Only an empty result for the REGION_CONTENTDATE key reaches another lookup here,
            // because the text key already returned above.
            switch (columnName)
            {
                case "":
                    if (p_SystemName == ContentTypeFieldDefController.REGION_CONTENTDATE)
                    {
                        columnName = ctc.GetColumnName(p_TypeId, 0, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTTEXT, true);
                        if (columnName == "")
                        {
                            columnName = ctc.GetColumnName(p_TypeId, 0, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTOPTION, true);
                        }
                    }
                    break;
            }
            return columnName;
        }

        /// <summary>
        /// Neutral counterpart of GetLocalizedColumnName: the same fallback order, with the
        /// localizable argument set to false.
        /// </summary>
        private String GetNeutralColumnName(String p_SystemName, Int32 p_TypeId)
        {
            ContentTypeFieldDefController ctc = new ContentTypeFieldDefController();
            String CultureCode = PortalController.GetActivePortalLanguage(PortalId);
            String columnName = ctc.GetColumnName(p_TypeId, 0, PortalId, CultureCode, p_SystemName, false);
            if (columnName == "" && p_SystemName == ContentTypeFieldDefController.REGION_CONTENTTEXT)
            {
                columnName = ctc.GetColumnName(p_TypeId, 0, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTDATE, false);
                if (columnName == "")
                {
                    columnName = ctc.GetColumnName(p_TypeId, 0, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTOPTION, false);
                }
            }
            // The text key never matches the date case, so this block only adds the date-key
            // fallback, as in the localizable version.
            switch (columnName)
            {
                case "":
                    if (p_SystemName == ContentTypeFieldDefController.REGION_CONTENTDATE)
                    {
                        columnName = ctc.GetColumnName(p_TypeId, 0, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTTEXT, false);
                        if (columnName == "")
                        {
                            columnName = ctc.GetColumnName(p_TypeId, 0, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTOPTION, false);
                        }
                    }
                    break;
            }
            return columnName;
        }

        /// <summary>
        /// Type-2 (list) version of the localizable lookup. It uses REGION_CONTENTDATECULTURES in
        /// place of REGION_CONTENTDATE in both fallback chains.
        /// </summary>
        private String GetLocalizedListColumnName(String p_SystemName, Int32 p_TypeId)
        {
            ContentTypeFieldDefController ctc = new ContentTypeFieldDefController();
            String CultureCode = PortalController.GetActivePortalLanguage(PortalId);
            String columnName = ctc.GetColumnName(p_TypeId, 2, PortalId, CultureCode, p_SystemName, true);
            if (columnName == "" && p_SystemName == ContentTypeFieldDefController.REGION_CONTENTTEXT)
            {
                columnName = ctc.GetColumnName(p_TypeId, 2, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTDATECULTURES, true);
                if (columnName == "")
                {
                    columnName = ctc.GetColumnName(p_TypeId, 2, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTOPTION, true);
                }
                return columnName;
            }
            switch (columnName)
            {
                case "":
                    if (p_SystemName == ContentTypeFieldDefController.REGION_CONTENTDATECULTURES)
                    {
                        columnName = ctc.GetColumnName(p_TypeId, 2, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTTEXT, true);
                        if (columnName == "")
                        {
                            columnName = ctc.GetColumnName(p_TypeId, 2, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTOPTION, true);
                        }
                    }
                    break;
            }
            return columnName;
        }

        /// <summary>
        /// Type-2 (list) version of the neutral lookup, with the same REGION_CONTENTDATECULTURES
        /// substitution and the localizable argument set to false.
        /// </summary>
        private String GetNeutralListColumnName(String p_SystemName, Int32 p_TypeId)
        {
            ContentTypeFieldDefController ctc = new ContentTypeFieldDefController();
            String CultureCode = PortalController.GetActivePortalLanguage(PortalId);
            String columnName = ctc.GetColumnName(p_TypeId, 2, PortalId, CultureCode, p_SystemName, false);
            if (columnName == "" && p_SystemName == ContentTypeFieldDefController.REGION_CONTENTTEXT)
            {
                columnName = ctc.GetColumnName(p_TypeId, 2, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTDATECULTURES, false);
                if (columnName == "")
                {
                    columnName = ctc.GetColumnName(p_TypeId, 2, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTOPTION, false);
                }
            }
            switch (columnName)
            {
                case "":
                    if (p_SystemName == ContentTypeFieldDefController.REGION_CONTENTDATECULTURES)
                    {
                        columnName = ctc.GetColumnName(p_TypeId, 2, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTTEXT, false);
                        if (columnName == "")
                        {
                            columnName = ctc.GetColumnName(p_TypeId, 2, PortalId, CultureCode, ContentTypeFieldDefController.REGION_CONTENTOPTION, false);
                        }
                    }
                    break;
            }
            return columnName;
        }

        /// <summary>
        /// Runs the checks in order and returns the JSON of the first failure, or OK.
        /// VerifyProperty names the input the message belongs to: TFFieldName for the True/False
        /// type, FieldName for every other type, or DefaultValue. The name checks are the character
        /// rule, the 20-character limit, uniqueness and the reserved words.
        /// </summary>
        private String VerifyFieldInfo(ContentTypeFieldDefInfo e)
        {
            VerifyResults results = new VerifyResults();
            results.VerifyResult = "OK";
            results.VerifyMsg = "";
            // Requires one or more ASCII letters or digits with nothing else, so an empty name,
            // spaces, underscores and hyphens all fail.
            if (!Regex.IsMatch(e.FieldName, "^[0-9a-zA-Z][0-9a-zA-Z]*$"))
            {
                results.VerifyResult = "Error";
                if (e.SystemName != ArchiveInfo.TrueFalseType)
                {
                    results.VerifyProperty = "FieldName";
                }
                else
                {
                    results.VerifyProperty = "TFFieldName";
                }
                results.VerifyMsg = string.Format(Localization.GetString("FieldName.Error", base.LocalResourceFile), e.FieldName);
                return JsonExtensionsWeb.ToJson(results);
            }
            // Names longer than 20 characters fail, and they get the same message as an invalid
            // name.
            if (e.FieldName.Length > 20)
            {
                results.VerifyResult = "Error";
                if (e.SystemName != ArchiveInfo.TrueFalseType)
                {
                    results.VerifyProperty = "FieldName";
                }
                else
                {
                    results.VerifyProperty = "TFFieldName";
                }
                results.VerifyMsg = string.Format(Localization.GetString("FieldName.Error", base.LocalResourceFile), e.FieldName);
                return JsonExtensionsWeb.ToJson(results);
            }

            ContentTypeInfo cti;
            cti = ContentServices.ContentTypeController.GetContentType(ContentTypeId, PortalId, PortalController.GetActivePortalLanguage(PortalId), false);

            List<ContentTypeFieldDefInfo> typeFields;
            ContentTypeFieldDefController c_ctfd = new ContentTypeFieldDefController();
            // Fields are gathered by the content type's TypePath. The field being edited is
            // skipped by id, so keeping its own name is not reported as a duplicate.
            typeFields = c_ctfd.GetTypeFieldsByTypePath(cti.TypePath, PortalId, PortalController.GetActivePortalLanguage(PortalId));
            foreach (ContentTypeFieldDefInfo f in typeFields)
            {
                if (f.FieldDefinitionID == e.FieldDefinitionID) continue;
                if (f.FieldName == e.FieldName)
                {
                    results.VerifyResult = "Error";
                    if (e.SystemName != ArchiveInfo.TrueFalseType)
                    {
                        results.VerifyProperty = "FieldName";
                    }
                    else
                    {
                        results.VerifyProperty = "TFFieldName";
                    }
                    results.VerifyMsg = string.Format(Localization.GetString("FieldName.Repeat", base.LocalResourceFile), e.FieldName);
                    return JsonExtensionsWeb.ToJson(results);
                }
            }

            // Each name is wrapped in pipes before the search, so only whole names match. The
            // search is case-sensitive, so Text is rejected while text passes this check.
            if (("|RichText|Text|Number|Currency|Date|DateTime|Option|CheckBox|CheckBoxs|File|Files|Image|Video|Audio|Link|Links|").IndexOf("|" + e.FieldName + "|") > -1)
            {
                results.VerifyResult = "Error";
                if (e.SystemName != ArchiveInfo.TrueFalseType)
                {
                    results.VerifyProperty = "FieldName";
                }
                else
                {
                    results.VerifyProperty = "TFFieldName";
                }
                results.VerifyMsg = string.Format(Localization.GetString("FieldName.Error", base.LocalResourceFile), e.FieldName);
                return JsonExtensionsWeb.ToJson(results);
            }

            // When the system name has a non-empty expression, the default value must match it as
            // a regular expression; otherwise no default-value check runs.
            String verifyExpression = ContentTypeFieldDefController.GetDisplayNameKey(e.SystemName);
            if (verifyExpression != null && verifyExpression != "")
            {
                if (Regex.IsMatch(e.DefaultValue, verifyExpression))
                {
                    results.VerifyResult = "OK";
                    results.VerifyMsg = "";
                }
                else
                {
                    results.VerifyResult = "Error";
                    results.VerifyProperty = "DefaultValue";
                    results.VerifyMsg = Localization.GetString("DefaultValue.Error." + e.SystemName, base.LocalResourceFile);
                }
            }
            return JsonExtensionsWeb.ToJson(results);
        }
        #endregion

        #region OnLoad

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Raises <see cref="Control.OnLoad"/> event.
        /// </summary>
        /// <param name="e">Arguments for OnLoad event.</param>
        /// -----------------------------------------------------------------------------
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Form population and verify handling run only on the first request; on postback the
            // controls keep their posted values for cmdUpdate_OnClick.
            if (Page.IsPostBack == false)
            {
                ContentTypeFieldDefInfo oc = new ContentTypeFieldDefController().GetTypeFieldsByFieldDefinitionId(this.FieldDefinitionID, PortalId,
                                                                                                              PortalController.GetActivePortalLanguage(PortalId));
                if (oc != null)
                {
                    ContentTypeId = oc.TypeId;
                }
                if (Request.Params["mode"] != null)
                {
                    // Verify requests post a JSON field definition in the request body. The JSON
                    // result replaces the page, and Response.End stops the rest of OnLoad and the
                    // page rendering.
                    if (Request.Params["mode"] == "verify")
                    {
                        String rstHtml = "";
                        ContentTypeFieldDefInfo fdf_info = JsonExtensionsWeb.FromJson<ContentTypeFieldDefInfo>(ReadRequestBody());
                        rstHtml = VerifyFieldInfo(fdf_info);
                        Response.Write(rstHtml);
                        Response.End();
                    }
                }
                // FDID exposes the current field id as a string; it is 0 in add mode.
                FDID.Value = FieldDefinitionID.ToString();
                ddlFieldType.DataSource = ContentTypeFieldDefController.GetLocalizedListItems(base.LocalResourceFile);
                ddlFieldType.DataBind();
                cbSelected.Text = Localization.GetString("IsDefault.Text", LocalResourceFile);
                if (FieldDefinitionID != 0)
                {
                    // The stored system name selects both the drop-down entry and which of the two
                    // layouts is filled.
                    ddlFieldType.SelectedValue = oc.SystemName;
                    if (oc.SystemName != ArchiveInfo.TrueFalseType)
                    {
                        txtFieldName.Text = oc.FieldName;
                        txtDisplayName.Text = oc.DisplayName;
                        // Date and time defaults go to their picker controls; txtDefaultValue is
                        // also assigned the stored default on the line after this block, whatever
                        // the type.
                        if (ddlFieldType.SelectedValue == ArchiveInfo.DateType)
                        {
                            selDate.Value = oc.DefaultValue;
                        }
                        else if (ddlFieldType.SelectedValue == ArchiveInfo.TimeType)
                        {
                            selTime.Value = oc.DefaultValue;
                        }
                        else
                        {
                            txtDefaultValue.Text = oc.DefaultValue;
                        }
                        txtDefaultValue.Text = oc.DefaultValue;
                        txtUserToken.Text = oc.TemplateToken;
                        txtHelp.Text = oc.HelpInfo;
                        cbIsRequired.Checked = oc.IsRequired;
                        cbIsLocalizable.Checked = oc.IsLocalizable;
                        if (oc.FieldType == 0)
                        {
                            cbIsSearchable.Checked = oc.IsSearchable;
                            cbIsSortable.Checked = oc.IsSortable;
                        }
                    }
                    else
                    {
                        txtTFFieldName.Text = oc.FieldName;
                        txtQuestion.Value = oc.DisplayName;
                        txtTFUserToken.Text = oc.TemplateToken;
                        txtTFHelp.Text = oc.HelpInfo;
                        cbSelected.Checked = oc.IsRequired;
                        cbTFIsLocalizable.Checked = oc.IsLocalizable;
                        if (oc.FieldType == 0)
                        {
                            cbTFIsSearchable.Checked = oc.IsSearchable;
                            cbTFIsSortable.Checked = oc.IsSortable;
                        }
                    }
                    // Option types also get their options serialized into OptionValue for the
                    // page.
                    if (IsOptionType(oc.SystemName))
                    {
                        BindFieldOptions(oc);
                    }
                }
                else
                {
                    // A new field for a known content type starts with the general layout cleared
                    // and the drop-down set to an empty value.
                    if (ContentTypeId != 0)
                    {
                        ddlFieldType.SelectedValue = "";
                        txtFieldName.Text = "";
                        txtDisplayName.Text = "";
                        txtDefaultValue.Text = "";
                        txtUserToken.Text = "";
                        cbIsRequired.Checked = false;
                    }
                }
            }
        }
        #endregion
        #region BindFieldOptions
        /// <summary>
        /// Serializes each option as selected:id;text with a comma after every entry, then drops
        /// the last comma. For example, one selected option with id 12 and text Red gives 1:12;Red.
        /// An empty list gives an empty value, because any entry makes the string longer than two
        /// characters.
        /// </summary>
        private void BindFieldOptions(ContentTypeFieldDefInfo ctfdi)
        {
            String arrayOptions = "";
            for (int i = 0; i < ctfdi.FieldOptions.Count; i++)
            {
                var fi = ctfdi.FieldOptions[i];
                arrayOptions = arrayOptions + (fi.IsSelected ? 1 : 0) + ":" + fi.FieldOptionID + ";" + fi.OptionText + ",";
            }
            if (arrayOptions.Length > 2)
            {
                OptionValue.Value = arrayOptions.Substring(0, arrayOptions.Length - 1);
            }
            else
            {
                OptionValue.Value = "";
            }
        }
        #endregion

        #region BuildTemplateToken
        /// <summary>
        /// Strips any existing token markers from the name, trims hyphens and then underscores from
        /// both ends, and wraps the result with the content type id. For example, Price with
        /// ContentTypeId 7 becomes [[Content-Item-Token/7/Price]/Token-Value/]. Because hyphens are
        /// trimmed before underscores, _-a-_ becomes -a-.
        /// </summary>
        private String BuildTemplateToken(String fieldName)
        {
            fieldName = Regex.Replace(fieldName, "\\[Content-Item-Token\\]", "");
            fieldName = Regex.Replace(fieldName, "\\[Token-Value\\]", "");
            fieldName = fieldName.Trim(new char[] { '-' });
            fieldName = fieldName.Trim(new char[] { '_' });
            // ContentTypeId here is the value current at call time, which in cmdUpdate_OnClick is
            // the stored TypeId when an existing field was loaded.
            String token = "[Content-Item-Token/" + ContentTypeId.ToString() + "/";
            token = token + fieldName + "]";
            token = "[" + token + "/Token-Value/]";
            return token;
        }
        #endregion

        #endregion
    }
}
