/*
 * Lets a user build a search query from fixed filters (content type, category, keyword, created
 * and published date ranges, click count, item properties) and from input controls generated at
 * run time for each searchable field of the chosen content type. OnInit localizes the labels and
 * wires the handlers, and OnLoad rebinds the category and type lists on every request and restores
 * the selections. OnLoad also regenerates the field controls when a positive type is selected.
 * Changing the type list raises TypeChanged and regenerates the fields. The search button calls
 * BuildSearchCondition, which joins " @[Key]=value" tokens into one string (ranges as "start~end")
 * and passes it to SearchBegin subscribers. The shCtrl and shFields tables, filled by
 * BindFieldControls, are the shared state that BuildFieldFilter reads, so fields must be bound in
 * the same request before the condition is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Portals;
using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager.Controls
{
    /// <summary>        
    /// User control for advanced search
    /// </summary>  
    public class AdvanceSearch : System.Web.UI.UserControl, DotNetNuke.Web.UI.WebControls.IDnnRibbonBarTool
    {
        #region Controls
        protected System.Web.UI.UpdatePanel UpdateSearchModule;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl txtFields;
        protected System.Web.UI.WebControls.Panel ContentTypePanel;
        protected System.Web.UI.WebControls.Label lblContentType;
        protected System.Web.UI.WebControls.DropDownList ddlContentType;
        protected System.Web.UI.WebControls.Panel CategoryPanel;
        protected System.Web.UI.WebControls.Label lblParentType;
        protected System.Web.UI.WebControls.DropDownList ddlCategories;
        /// <summary>
        /// Hidden input whose value, when not empty, overrides the category selection in OnLoad;
        /// GetSelectedManualId reads it as an integer.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden SelectedManaul;
        protected System.Web.UI.WebControls.Panel KeywordPanel;
        protected System.Web.UI.WebControls.Label lblKeyword;
        protected System.Web.UI.WebControls.TextBox txtKeyword;
        protected System.Web.UI.WebControls.Panel ClickPanel;
        protected System.Web.UI.WebControls.Label lblClick;
        protected System.Web.UI.WebControls.TextBox txtClick;
        /// <summary>
        /// Its validation group is set from strGroupName in OnLoad, so it validates together with
        /// the search button.
        /// </summary>
        protected System.Web.UI.WebControls.RegularExpressionValidator revClick;
        /// <summary>
        /// commonFields, dtFields and numberFields are the containers that BindFieldControls
        /// empties and refills: single-value and yes/no fields, date/time ranges, and numeric
        /// ranges respectively.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl commonFields;
        protected System.Web.UI.WebControls.Panel PropertyPanel;
        protected System.Web.UI.WebControls.Label lblProperty;
        protected System.Web.UI.WebControls.CheckBoxList cblProperty;
        protected System.Web.UI.WebControls.Label lblCreatedDate;
        protected System.Web.UI.WebControls.Panel CreatedStartDatePanel;
        protected System.Web.UI.WebControls.Label lblCreatedDateLater;
        protected DotNetNuke.UI.WebControls.DateEditControl CreatedDateStart;
        protected System.Web.UI.WebControls.Panel CreatedEndDatePanel;
        protected System.Web.UI.WebControls.Label lblCreatedDateEalier;
        protected DotNetNuke.UI.WebControls.DateEditControl CreatedDateEnd;
        protected System.Web.UI.WebControls.Label lblPublishedDate;
        protected System.Web.UI.WebControls.Panel PublishedStartDatePanel;
        protected System.Web.UI.WebControls.Label lblPublishedDateLater;
        protected DotNetNuke.UI.WebControls.DateEditControl PublishedDateStart;
        protected System.Web.UI.WebControls.Panel PublishedEndDatePanel;
        protected System.Web.UI.WebControls.Label lblPublishedDateEalier;
        protected DotNetNuke.UI.WebControls.DateEditControl PublishedDateEnd;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dtFields;
        protected System.Web.UI.HtmlControls.HtmlGenericControl numberFields;
        protected System.Web.UI.WebControls.LinkButton cmdSearch;
        protected DotNetNuke.Web.UI.WebControls.DnnScriptBlock RadScriptBlock1;
        #endregion

        #region Private Members        
        /// <summary>
        /// Backing delegates for the two events; the explicit accessors below combine and remove
        /// subscribers on these fields, and null means nobody has subscribed.
        /// </summary>
        private AdvanceSearch_SearchBegin searchBeginHandler;
        private AdvanceSearch_TypeChanged typeChangedHandler;
        
        internal string resourcePath = "";
        /// <summary>
        /// Type id actually posted by the type list, captured in OnLoad before the list is reset to
        /// intOrigType, and applied by SearchClickCombine when the list changes.
        /// </summary>
        private int intFirstTypeIDRelated;
        /// <summary>
        /// Current content type id; -1 means none and matches the value of the trailing item added
        /// by BindTypes. As a plain field it lasts one request, so the host must set it again each
        /// time before OnLoad.
        /// </summary>
        private int intOrigType = -1;
        /// <summary>
        /// Category chosen at the last BuildSearchCondition, -1 for all categories; OnLoad selects
        /// it in the list only when it is positive.
        /// </summary>
        private int originalCategoruyId;
        /// <summary>
        /// Last condition string built by BuildSearchCondition, or set by the host.
        /// </summary>
        private String strCondition = "";
        /// <summary>
        /// Validation group given to the search button, the click validator and every validator
        /// created by getValidator.
        /// </summary>
        private String strGroupName = "";

        /// <summary>
        /// Maps a generated control's ID to the control. Range fields use "&lt;fieldId&gt;_start"
        /// and "&lt;fieldId&gt;_end", and yes/no fields add "&lt;fieldId&gt;_DDL". shFields maps a
        /// key to the field definition so BuildFieldFilter knows how to read each field.
        /// </summary>
        private Hashtable shCtrl = new Hashtable();
        private Hashtable shFields = new Hashtable();
        #endregion

        #region Public Events
        /// <summary>
        /// Raised by the search button handler with the built condition in MyEventArgs.condition.
        /// </summary>
        internal event AdvanceSearch_SearchBegin SearchBegin
        {
            add
            {
                searchBeginHandler = (AdvanceSearch_SearchBegin) System.Delegate.Combine(searchBeginHandler, value);
            }
            remove
            {
                searchBeginHandler = (AdvanceSearch_SearchBegin) System.Delegate.Remove(searchBeginHandler, value);
            }
        }
        /// <summary>
        /// Raised when the type list changes, with the newly selected list value as the condition.
        /// </summary>
        internal event AdvanceSearch_TypeChanged TypeChanged
        {
            add
            {
                typeChangedHandler = (AdvanceSearch_TypeChanged) System.Delegate.Combine(typeChangedHandler, value);
            }
            remove
            {
                typeChangedHandler = (AdvanceSearch_TypeChanged) System.Delegate.Remove(typeChangedHandler, value);
            }
        }
        #endregion

        #region Public Methods

        #region Localization
        /// <summary>
        /// Resource file used for every localization lookup in this control: the module folder
        /// joined with the shared resource file path from GetSharedResourceFile.
        /// </summary>
        private string GetResourceFilePath
        {
            get
            {
                return "~/DesktopModules/ContentManager/" +
                       GetSharedResourceFile();
            }
        }

        /// <summary>
        /// Joins the localization library's local resource directory and shared resource file name
        /// with "/".
        /// </summary>
        internal string GetSharedResourceFile()
        {
            return DotNetNuke.Services.Localization.Localization.LocalResourceDirectory + "/" +
                   DotNetNuke.Services.Localization.Localization.LocalSharedResourceFile;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns intOrigType, which BindFieldControls uses to choose which content type's fields
        /// to show.
        /// </summary>
        internal int GetContentTypeId()
        {
            return intOrigType;
        }

        /// <summary>
        /// Stores the type id for this request; OnLoad then selects it in the list and, if it is
        /// positive, binds that type's field controls.
        /// </summary>
        internal void SetContentTypeId(int TID)
        {
            intOrigType = Convert.ToInt32(TID);
        }

        /// <summary>
        /// Selects the list item whose value equals TID; the value is expected to be one of the
        /// type ids or "-1" bound by BindTypes.
        /// </summary>
        internal void SelectContentType(int TID)
        {
            this.ddlContentType.SelectedValue = TID.ToString();
        }

        /// <summary>
        /// Returns the category chosen at the last BuildSearchCondition, or the value set by
        /// SetCategoryId.
        /// </summary>
        internal int GetCategoryId()
        {
            return originalCategoruyId;
        }

        internal void SetCategoryId(int CID)
        {
            originalCategoruyId = CID;
        }

        /// <summary>
        /// Returns -1 when the hidden input is empty; otherwise Convert.ToInt32 parses it and
        /// throws FormatException on non-numeric text.
        /// </summary>
        internal int GetSelectedManualId()
        {
            if (this.SelectedManaul.Value.Length > 0)
            {
                return Convert.ToInt32(SelectedManaul.Value);
            }
            return -1;
        }

        /// <summary>
        /// con must not be null, because ToString is called on it.
        /// </summary>
        internal void SetSearchCondition(string con)
        {
            strCondition = con.ToString();
        }

        internal string GetSearchCondition()
        {
            return this.strCondition;
        }

        /// <summary>
        /// groupName must not be null; OnLoad applies the stored value, so it must be set before
        /// OnLoad to take effect.
        /// </summary>
        internal void SetValidationGroup(string groupName)
        {
            strGroupName = groupName.ToString();
        }

        internal string GetValidationGroup()
        {
            return this.strGroupName;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Search button handler: the condition is built even when no one has subscribed, so
        /// strCondition and the category id are always refreshed by a click.
        /// </summary>
        private void search(object sender, EventArgs e)
        {
            BuildSearchCondition();

            if (searchBeginHandler != null)
            {
                MyEventArgs ne = new MyEventArgs();
                ne.condition = strCondition;
                searchBeginHandler(this, ne);
            }
        }

        /// <summary>
        /// Builds strCondition from the fixed filters, then appends the dynamic field filters. For
        /// example, type 5, keyword "a&amp;b" and click count 10 give " @[TypeID]=5
        /// @[Keyword]=a&amp;amp;b @[Click]=10", with a leading space. Empty or unparsable inputs
        /// add no token.
        /// </summary>
        internal void BuildSearchCondition()
        {
            string mainCondition = "";
            DateTime condDate = DateTime.Now;
            int condIntTmp = 0;
            string categoryId = "-1";

            // "A" is the all-categories item value, which leaves categoryId at -1.
            if (this.ddlCategories.SelectedValue != "A")
            {
                categoryId = this.ddlCategories.SelectedValue;
            }

            // A type stored in ViewState by SearchClickCombine takes priority over the list's
            // selected value; if parsing fails, condIntTmp stays 0 and no TypeID token is added.
            if (this.ViewState["TypeID"] != null)
            {
                int.TryParse(this.ViewState["TypeID"].ToString(), out condIntTmp);
            }
            else if (this.ddlContentType.SelectedValue != "")
            {
                int.TryParse(this.ddlContentType.SelectedValue, out condIntTmp);
            }

            // Only positive ids are sent, so the "-1" no-type item adds nothing.
            if (condIntTmp > 0)
            {
                mainCondition = mainCondition + " @[TypeID]=" + condIntTmp.ToString();
            }

            if (this.txtKeyword.Text.Trim().Length > 0)
            {
                // Only the keyword is HTML-encoded; every other value is appended as typed or as
                // formatted by ToString.
                mainCondition = mainCondition + " @[Keyword]=" + System.Web.HttpUtility.HtmlEncode(this.txtKeyword.Text.Trim());
            }

            // Each date bound is added only when the editor has a value that parses; the dates are
            // written with the current culture's DateTime.ToString format.
            if (this.CreatedDateStart.Value != null)
            {
                if (DateTime.TryParse(this.CreatedDateStart.Value.ToString(), out condDate))
                {
                    mainCondition = mainCondition + " @[CreatedDateStart]=" + condDate.ToString();
                }
            }

            if (this.CreatedDateEnd.Value != null)
            {
                if (DateTime.TryParse(this.CreatedDateEnd.Value.ToString(), out condDate))
                {
                    mainCondition = mainCondition + " @[CreatedDateEnd]=" + condDate.ToString();
                }
            }

            if (this.PublishedDateStart.Value != null)
            {
                if (DateTime.TryParse(this.PublishedDateStart.Value.ToString(), out condDate))
                {
                    mainCondition = mainCondition + " @[PublishedDateStart]=" + condDate.ToString();
                }
            }

            if (this.PublishedDateEnd.Value != null)
            {
                if (DateTime.TryParse(this.PublishedDateEnd.Value.ToString(), out condDate))
                {
                    mainCondition = mainCondition + " @[PublishedDateEnd]=" + condDate.ToString();
                }
            }

            // condIntTmp is reused here, so a click text that does not parse is simply left out of
            // the condition.
            if (!string.IsNullOrEmpty(this.txtClick.Text))
            {
                if (int.TryParse(this.txtClick.Text.Trim(), out condIntTmp))
                {
                    mainCondition = mainCondition + " @[Click]=" + condIntTmp.ToString();
                }
            }

            // SelectedValue is the first checked item's value, so being non-empty means at least
            // one item is checked. Each checked value is followed by "|": checking M and P gives "
            // @[Property]=M|P|".
            if (this.cblProperty.SelectedValue != null && this.cblProperty.SelectedValue != "")
            {
                string condPro = "";
                foreach (ListItem listItem in this.cblProperty.Items)
                {
                    if (listItem.Selected){
                        condPro = condPro + listItem.Value + "|";
                    }
                }
                mainCondition = mainCondition + " @[Property]=" + condPro.TrimEnd(',');
            }

            // Field filters come after all fixed filters and already start with their own space.
            string filters = BuildFieldFilter();
            if (filters.Length > 0)
            {
                mainCondition = mainCondition + filters;
            }

            strCondition = mainCondition;
            // The category id is stored only when a condition is built; Convert.ToInt32 expects
            // the list value to be numeric or to have been replaced by "-1" above.
            SetCategoryId(Convert.ToInt32(categoryId));
        }

        /// <summary>
        /// Walks every field registered in shFields and reads its controls from shCtrl by ID. A
        /// field id 7 with start 3 and end 9 gives " @[7]=3~9", only an end gives " @[7]=~9", and
        /// only a start gives " @[7]=3". Hashtable order is unspecified, so the order of field
        /// tokens can vary between builds.
        /// </summary>
        internal string BuildFieldFilter()
        {
            string filters = "";

            foreach (ContentTypeFieldDefInfo ctrAttr in this.shFields.Values)
            {
                string attrID = ctrAttr.FieldDefinitionID.ToString();

                switch (ctrAttr.SystemName)
                {
                    // Single-value fields read one TextBox stored under the field definition id,
                    // so the lookup expects the generated control's ID to equal that id.
                    case ArchiveInfo.TextSingleLineType:
                    case ArchiveInfo.TextMultipleLineType:
                    case ArchiveInfo.TextHtmlType:
                    case ArchiveInfo.EmailType:
                    case ArchiveInfo.WebsiteType:
                    case ArchiveInfo.DropDownType:
                    case ArchiveInfo.CheckBoxesType:
                    case ArchiveInfo.RadioButtonsType:
                        {
                            TextBox txt = (TextBox)this.shCtrl[attrID];
                            if (txt.Text.Trim().Length > 0)
                            {
                                filters = filters + " @[" + attrID + "]=" + txt.Text.Trim();
                            }
                            break;
                        }
                    case ArchiveInfo.DateType:
                    case ArchiveInfo.TimeType:
                        {
                            // Date fields are reduced to their date part, dropping the time, while
                            // time fields keep the full DateTime value.
                            if (ctrAttr.SystemName == ArchiveInfo.DateType)
                            {
                                DateTime condDate = DateTime.MinValue.Date;
                                DotNetNuke.UI.WebControls.DateEditControl dtStart = (DotNetNuke.UI.WebControls.DateEditControl)this.shCtrl[attrID + "_start"];
                                if (dtStart.Value != null)
                                {
                                    if (DateTime.TryParse(dtStart.Value.ToString(), out condDate))
                                    {
                                        filters = filters + " @[" + attrID + "]=" + condDate.Date.ToString();
                                    }
                                }
                                DotNetNuke.UI.WebControls.DateEditControl dtEnd = (DotNetNuke.UI.WebControls.DateEditControl)this.shCtrl[attrID + "_end"];
                                if (dtEnd.Value != null)
                                {
                                    if (DateTime.TryParse(dtEnd.Value.ToString(), out condDate))
                                    {
                                        // If the start bound already wrote this field's key, only
                                        // "~end" is appended; otherwise the key is written first,
                                        // so the value always has the form "[start]~end".
                                        filters = filters + (filters.Contains(" @[" + attrID + "]=") ? "" : " @[" + attrID + "]=") + "~" + condDate.Date.ToString();
                                    }
                                }
                            }
                            else if (ctrAttr.SystemName == ArchiveInfo.TimeType)
                            {
                                DateTime condDate = DateTime.MinValue;
                                DotNetNuke.UI.WebControls.DateEditControl dtStart = (DotNetNuke.UI.WebControls.DateEditControl)this.shCtrl[attrID + "_start"];
                                if (dtStart.Value != null)
                                {
                                    if (DateTime.TryParse(dtStart.Value.ToString(), out condDate))
                                    {
                                        filters = filters + " @[" + attrID + "]=" + condDate.ToString();
                                    }
                                }
                                DotNetNuke.UI.WebControls.DateEditControl dtEnd = (DotNetNuke.UI.WebControls.DateEditControl)this.shCtrl[attrID + "_end"];
                                if (dtEnd.Value != null)
                                {
                                    if (DateTime.TryParse(dtEnd.Value.ToString(), out condDate))
                                    {
                                        filters = filters + (filters.Contains(" @[" + attrID + "]=") ? "" : " @[" + attrID + "]=") + "~" + condDate.ToString();
                                    }
                                }
                            }
                            break;
                        }
                    // Numeric bounds that fail to parse are dropped; doubles are written with the
                    // current culture's formatting.
                    case ArchiveInfo.FloatType:
                        {
                            double condDouble = 0d;
                            TextBox txtStart = (TextBox)this.shCtrl[attrID + "_start"];
                            if (txtStart.Text.Trim() != "")
                            {
                                if (double.TryParse(txtStart.Text.Trim(), out condDouble))
                                {
                                    filters = filters + " @[" + attrID + "]=" + condDouble.ToString();
                                }
                            }
                            TextBox txtEnd = (TextBox)this.shCtrl[attrID + "_end"];
                            if (txtEnd.Text.Trim() != "")
                            {
                                if (double.TryParse(txtEnd.Text.Trim(), out condDouble))
                                {
                                    filters = filters + (filters.Contains(" @[" + attrID + "]=") ? "" : " @[" + attrID + "]=") + "~" + condDouble.ToString();
                                }
                            }
                            break;
                        }
                    // Same start/end scheme as the float case, parsed and written as int.
                    case "Integer":
                        {
                            int condInt = 0;
                            TextBox txtStart = (TextBox)this.shCtrl[attrID + "_start"];
                            if (txtStart.Text.Trim() != "")
                            {
                                if (int.TryParse(txtStart.Text.Trim(), out condInt))
                                {
                                    filters = filters + " @[" + attrID + "]=" + condInt.ToString();
                                }
                            }
                            TextBox txtEnd = (TextBox)this.shCtrl[attrID + "_end"];
                            if (txtEnd.Text.Trim() != "")
                            {
                                if (int.TryParse(txtEnd.Text.Trim(), out condInt))
                                {
                                    filters = filters + (filters.Contains(" @[" + attrID + "]=") ? "" : " @[" + attrID + "]=") + "~" + condInt.ToString();
                                }
                            }
                            break;
                        }
                    // The check box only switches the filter on; the drop-down gives the value
                    // actually searched, "1" for Yes or "0" for No.
                    case ArchiveInfo.TrueFalseType:
                        {
                            CheckBox cbx = (CheckBox)this.shCtrl[attrID];
                            if (cbx.Checked)
                            {
                                DropDownList ddl = (DropDownList)this.shCtrl[attrID + "_DDL"];
                                filters = filters + " @[" + attrID + "]=" + ddl.SelectedValue;
                            }
                            break;
                        }
                    // Any other field type adds no filter.
                    default:
                        break;
                }
            }
            return filters;
        }
        #endregion

        #endregion

        #region private methods
        /// <summary>
        /// Type list change handler. After TypeChanged subscribers run, intOrigType is overwritten
        /// with the posted type id captured in OnLoad, because OnLoad had reset the list to the old
        /// type. The id is put in ViewState so BuildSearchCondition uses it on later postbacks, and
        /// the fields are rebound for the new type.
        /// </summary>
        private void SearchClickCombine(object sender, EventArgs e)
        {
            if (typeChangedHandler != null)
            {
                MyEventArgs ne = new MyEventArgs();
                ne.condition = ddlContentType.SelectedValue;
                typeChangedHandler(this, ne);
            }
            intOrigType = intFirstTypeIDRelated;
            ddlContentType.SelectedValue = intFirstTypeIDRelated.ToString();
            this.ViewState["TypeID"] = this.ddlContentType.SelectedValue;
            BindFieldControls();
        }

        /// <summary>
        /// Returns a RegularExpressionValidator for email, website, integer and float fields and
        /// null for every other type. Its pattern comes from
        /// ContentTypeFieldDefController.GetDisplayNameKey for the field's system name, and its
        /// message is the display name followed by a localized suffix.
        /// </summary>
        private System.Web.UI.WebControls.BaseValidator getValidator(
                ContentTypeFieldDefInfo contentTypeFieldDef, System.Web.UI.Control ctrl, string strType)
        {
            System.Web.UI.WebControls.BaseValidator retValidator = null;            
            if (strType == ArchiveInfo.EmailType || strType == ArchiveInfo.WebsiteType || strType == ArchiveInfo.IntegerType || strType == ArchiveInfo.FloatType)
            {
                retValidator = new System.Web.UI.WebControls.RegularExpressionValidator();
                retValidator.ControlToValidate = ctrl.ID;
                ((System.Web.UI.WebControls.RegularExpressionValidator)retValidator).ValidationExpression =
                        ContentTypeFieldDefController.GetDisplayNameKey(contentTypeFieldDef.SystemName);
                retValidator.CssClass = "NormalRed";
                retValidator.Text = "*";
                retValidator.ErrorMessage = contentTypeFieldDef.DisplayName +
                                            DotNetNuke.Services.Localization.Localization.GetString(
                                                "ValidationExpressionMsg.Text", GetResourceFilePath);
                retValidator.ValidationGroup = strGroupName;
            }
            return retValidator;
        }
        #endregion

        #region Control Events
        /// <summary>
        /// Handlers are wired in OnInit so that they are attached before postback events are raised
        /// later in the page cycle.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.lblContentType.Text =
                DotNetNuke.Services.Localization.Localization.GetString("cselectContentType.Text", GetResourceFilePath);
            this.lblParentType.Text =
               DotNetNuke.Services.Localization.Localization.GetString("cselectCategory.Text", GetResourceFilePath);
            this.lblKeyword.Text =
              DotNetNuke.Services.Localization.Localization.GetString("cselectKeyword.Text", GetResourceFilePath);
            this.lblClick.Text =
              DotNetNuke.Services.Localization.Localization.GetString("cselectClick.Text", GetResourceFilePath);
            this.lblProperty.Text =
              DotNetNuke.Services.Localization.Localization.GetString("cselectProperty.Text", GetResourceFilePath);

            this.lblPublishedDate.Text =
              DotNetNuke.Services.Localization.Localization.GetString("cselectPublishedDate.Text",GetResourceFilePath);
            this.lblCreatedDate.Text =
              DotNetNuke.Services.Localization.Localization.GetString("cselectCreatedDate.Text", GetResourceFilePath);
            this.lblCreatedDateLater.Text =
              DotNetNuke.Services.Localization.Localization.GetString("Option.Itm.StartDateLater", GetResourceFilePath);
            this.lblCreatedDateEalier.Text =
              DotNetNuke.Services.Localization.Localization.GetString("Option.Itm.StartDateEarlier", GetResourceFilePath);
            this.lblPublishedDateLater.Text =
              DotNetNuke.Services.Localization.Localization.GetString("Option.Itm.EndDateLater", GetResourceFilePath);
            this.lblPublishedDateEalier.Text =
              DotNetNuke.Services.Localization.Localization.GetString("Option.Itm.EndDateEarlier", GetResourceFilePath);

            this.cmdSearch.Text =
                DotNetNuke.Services.Localization.Localization.GetString("submit.Text", GetResourceFilePath);

            this.ddlContentType.SelectedIndexChanged += new System.EventHandler(this.SearchClickCombine);
            // The category list runs the client function catSelected with its own element id
            // whenever the selection changes.
            this.ddlCategories.Attributes.Add("onchange", "catSelected(this.id);");
            this.cmdSearch.Click += new EventHandler(this.search);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        /// <summary>
        /// Categories and types are rebound on every request, before any selection is restored, so
        /// the SelectedValue assignments below apply to freshly bound items.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            int searchTypeID = 0;
            base.OnLoad(e);
            BindCategories();
            BindTypes();
            // Property items are added only on the first request; on postbacks the check box list
            // gets its items and checked states from view state.
            if (!IsPostBack)
            {
                this.cblProperty.Items.Clear();
                cblProperty.Items.Add(new System.Web.UI.WebControls.ListItem(DotNetNuke.Services.Localization.Localization.GetString("Option.Itm.ManaulReview", GetResourceFilePath), "M"));
                cblProperty.Items.Add(new System.Web.UI.WebControls.ListItem(DotNetNuke.Services.Localization.Localization.GetString("Option.Itm.Deleted", GetResourceFilePath), "D"));
                cblProperty.Items.Add(new System.Web.UI.WebControls.ListItem(DotNetNuke.Services.Localization.Localization.GetString("Option.Itm.Published", GetResourceFilePath), "P"));
                cblProperty.Items.Add(new System.Web.UI.WebControls.ListItem(DotNetNuke.Services.Localization.Localization.GetString("Option.Itm.Draft", GetResourceFilePath), "R"));
                cblProperty.Items.Add(new System.Web.UI.WebControls.ListItem(DotNetNuke.Services.Localization.Localization.GetString("Option.Itm.Featured", GetResourceFilePath), "F"));
            }

            // A value in the hidden input takes priority over the stored category id.
            if (SelectedManaul.Value.Length > 0)
            {
                this.ddlCategories.SelectedValue = SelectedManaul.Value;
            }
            else
            {
                if (originalCategoruyId > 0)
                {
                    this.ddlCategories.SelectedValue = originalCategoruyId.ToString();
                }
            }

            // The posted type is read from the form before the list is reset, because the reset
            // would hide which type the user picked; if nothing was posted, the current selection
            // is used. Convert.ToInt32 throws if the value is not numeric.
            intFirstTypeIDRelated = Convert.ToInt32(Request.Form[this.ddlContentType.UniqueID] ?? this.ddlContentType.SelectedValue);
            // Shows the type the host set; with the default -1 this selects the trailing no-type
            // item.
            this.ddlContentType.SelectedValue = intOrigType.ToString();
            this.cmdSearch.ValidationGroup = strGroupName;
            this.revClick.ValidationGroup = this.strGroupName;

            // Fields are bound only for a positive type id. SearchClickCombine may bind again in
            // the same request, which is harmless because BindFieldControls empties everything
            // first.
            if (this.ddlContentType.SelectedValue != null)
            { 
                if (int.TryParse(this.ddlContentType.SelectedValue, out searchTypeID))
                {
                    if (searchTypeID > 0)
                    {
                        BindFieldControls();
                    }
                }
            }
        }
        #endregion

        #region Binding
        /// <summary>
        /// Lists every non-deleted content type of the current portal and language, prefixing each
        /// with one gray corner marker per Level; a level-2 type gets two markers. It then appends
        /// a no-type item with value "-1", padded with non-breaking spaces.
        /// </summary>
        private void BindTypes(){            
            ddlContentType.Items.Clear();            
            List<ContentTypeInfo> lstContentType = ContentServices.ContentTypeController.GetContentTypeCollection(PortalSettings.Current.PortalId, PortalController.GetActivePortalLanguage(PortalSettings.Current.PortalId)).ToTypeList();                        

            for (int i = 0; i < lstContentType.Count; i++)
            {
                ContentTypeInfo t = lstContentType[i];
                if (!t.IsDeleted )
                {
                    ListItem lt = new System.Web.UI.WebControls.ListItem(t.TypeName, t.TypeId.ToString());
                    for (int j = 0; j < t.Level; j++)
                    {
                        lt.Text = "<span style=\"color: gray\"> └ </span>" + lt.Text; 
                    }
                    ddlContentType.Items.Add(lt);
                }
            }
            this.ddlContentType.Items.Add(new System.Web.UI.WebControls.ListItem(("&nbsp;") + DotNetNuke.Services.Localization.Localization.GetString("cnoContentType.Text", GetResourceFilePath) + ("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"), "-1"));
        }

        /// <summary>
        /// Binds the category list from CategoryAccess for the current portal and user; it runs on
        /// every request, so the list always reflects the current data before a selection is
        /// restored.
        /// </summary>
        private void BindCategories()
        {            
            System.Collections.ArrayList CategoryListDateSource = CategoryAccess.GetCategoryListItems(PortalSettings.Current.PortalId, PortalSettings.Current.UserId, "", true);
            this.ddlCategories.DataSource = CategoryListDateSource;
            ddlCategories.DataBind();
        }
        #endregion

        #region CreateTable

        /// <summary>
        /// Show attributes by content type
        /// </summary>
        internal void BindFieldControls()
        {
            // Regenerates the search inputs for the type returned by GetContentTypeId. Controls
            // created in code exist only in the request that creates them, so this must run on
            // each postback before BuildFieldFilter reads their posted values. It empties the
            // three containers and both maps first, so calling it twice in a request leaves one
            // set of controls.
            int PortalID = PortalSettings.Current.PortalId;

            numberFields.Controls.Clear();
            commonFields.Controls.Clear();
            dtFields.Controls.Clear();

            shCtrl.Clear();
            shFields.Clear();
            
            // A null type, as for -1, leaves the containers and maps empty, so BuildFieldFilter
            // then adds no field tokens.
            ContentTypeInfo objTypeInfo = ContentServices.ContentTypeController.GetContentType(GetContentTypeId(), PortalID, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalID), false);
            
            if (objTypeInfo != null)
            {
                ContentTypeFieldDefController ctrFieldDefController = new ContentTypeFieldDefController();
                List<ContentTypeFieldDefInfo> lstFields = ctrFieldDefController.
                        GetTypeFieldsByTypePath(objTypeInfo.TypePath, 0, PortalID, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalID));

                foreach (ContentTypeFieldDefInfo attr in lstFields)
                {                
                    // Only searchable fields get controls; the others are never added to shFields
                    // and so never reach the condition.
                    if (attr.IsSearchable)
                    {
                    Panel pnl = new Panel();                        
                    pnl.CssClass = "Std_Stable_Panel";

                    #region dynamicAssignWebControl
                    switch (attr.SystemName)
                    {
                        // Date and time fields get a title panel and a From/To range, each part
                        // created by CreateTypedFieldControl with IDs "<fieldId>_start" and
                        // "<fieldId>_end", placed in dtFields without validators.
                        case ArchiveInfo.DateType:
                        case ArchiveInfo.TimeType:
                            {
                                Label lbl = new Label();
                                lbl.Text = attr.DisplayName;
                                lbl.CssClass = "Std_Stable_title";

                                Panel pnlTitle = new Panel();
                                pnlTitle.CssClass = "Std_Stable_Panel";
                                pnlTitle.Controls.Add(lbl);
                                dtFields.Controls.Add(pnlTitle);

                                Panel pnlRange = new Panel();
                                pnlRange.CssClass = "Std_Stable_Panel";

                                Panel pnlStart = new Panel();
                                pnlStart.CssClass = "Std_Stable_Panel";
                                Label lblStart = new Label();
                                lblStart.Text = "From";
                                Control ctrlStart = ContentTypeFieldDefController.CreateTypedFieldControl(attr);
                                ctrlStart.ID = attr.FieldDefinitionID.ToString() + "_start";
                                lblStart.AssociatedControlID = ctrlStart.ID;
                                pnlStart.Controls.Add(lblStart);
                                pnlStart.Controls.Add(ctrlStart);
                                pnlRange.Controls.Add(pnlStart);

                                Panel pnlEnd = new Panel();
                                pnlEnd.CssClass = "Std_Stable_Panel";
                                Label lblEnd = new Label();
                                lblEnd.Text = "To";
                                Control ctrlEnd = ContentTypeFieldDefController.CreateTypedFieldControl(attr);
                                ctrlEnd.ID = attr.FieldDefinitionID.ToString() + "_end";
                                lblEnd.AssociatedControlID = ctrlEnd.ID;
                                pnlEnd.Controls.Add(lblEnd);
                                pnlEnd.Controls.Add(ctrlEnd);
                                pnlRange.Controls.Add(pnlEnd);

                                dtFields.Controls.Add(pnlRange);
                                // Hashtable.Add throws ArgumentException on a duplicate key, so
                                // each field definition id must appear only once in the type's
                                // field list.
                                shCtrl.Add(ctrlStart.ID, ctrlStart);
                                shCtrl.Add(ctrlEnd.ID, ctrlEnd);
                                shFields.Add(attr.FieldDefinitionID.ToString(), attr);
                                break;
                            }
                        // Numeric fields get start and end inputs, each with its own validator,
                        // separated by a "~" label and placed in numberFields. getValidator always
                        // returns a validator for these two types, so adding both validators
                        // without a null check is sound.
                        case ArchiveInfo.IntegerType:
                        case ArchiveInfo.FloatType:
                            {
                                Control ctrlStart = ContentTypeFieldDefController.CreateTypedFieldControl(attr);
                                Control ctrlEnd = ContentTypeFieldDefController.CreateTypedFieldControl(attr);
                                ctrlStart.ID = attr.FieldDefinitionID.ToString() + "_start";
                                BaseValidator valStart = getValidator(attr, ctrlStart, attr.SystemName);
                                ctrlEnd.ID = attr.FieldDefinitionID.ToString() + "_end";
                                BaseValidator valEnd = getValidator(attr, ctrlEnd, attr.SystemName);

                                Label lbl = new Label();
                                lbl.Text = attr.DisplayName;
                                lbl.AssociatedControlID = ctrlStart.ID;
                                pnl.Controls.Add(lbl);
                                pnl.Controls.Add(ctrlStart);

                                Label lblTo = new Label();
                                lblTo.Text = "~";
                                lblTo.AssociatedControlID = ctrlEnd.ID;
                                lblTo.Style.Add("width", "20px");
                                lblTo.Style.Add("text-align", "center");
                                pnl.Controls.Add(valStart);
                                pnl.Controls.Add(lblTo);
                                pnl.Controls.Add(ctrlEnd);
                                pnl.Controls.Add(valEnd);

                                numberFields.Controls.Add(pnl);
                                shCtrl.Add(ctrlStart.ID, ctrlStart);
                                shCtrl.Add(ctrlEnd.ID, ctrlEnd);
                                shFields.Add(attr.FieldDefinitionID.ToString(), attr);
                                break;
                            }
                        // Yes/no fields get the typed control plus a Yes ("1") / No ("0") list
                        // with ID "<fieldId>_DDL". The label shows FieldName rather than
                        // DisplayName, and both maps are keyed by the typed control's ID.
                        case ArchiveInfo.TrueFalseType:
                            {
                                Control cbx = ContentTypeFieldDefController.CreateTypedFieldControl(attr);
                                Label lbl = new Label();
                                lbl.Text = attr.FieldName;
                                lbl.AssociatedControlID = cbx.ID;

                                DropDownList ddl = new DropDownList();
                                ddl.ID = attr.FieldDefinitionID.ToString() + "_DDL";
                                ddl.Items.Add(new System.Web.UI.WebControls.ListItem(DotNetNuke.Services.Localization.Localization.GetString("Option.Itm.Yes", GetResourceFilePath), "1"));
                                ddl.Items.Add(new System.Web.UI.WebControls.ListItem(DotNetNuke.Services.Localization.Localization.GetString("Option.Itm.No", GetResourceFilePath), "0"));
                                ddl.Style.Add("width", "151px");
                                ddl.Style.Add("border-width", "1px");
                                ddl.Style.Add("border-style", "solid");

                                pnl.Controls.Add(lbl);
                                pnl.Controls.Add(cbx);
                                pnl.Controls.Add(ddl);
                                commonFields.Controls.Add(pnl);

                                shCtrl.Add(cbx.ID, cbx);
                                shCtrl.Add(ddl.ID, ddl);
                                shFields.Add(cbx.ID, attr);
                                break;                                
                            }
                        // Every other type gets one control with an optional validator, keyed in
                        // both maps by the control's own ID.
                        default:
                            {
                                Control ctrl = ContentTypeFieldDefController.CreateTypedFieldControl(attr);
                                Label lbl = new Label();
                                lbl.Text = attr.DisplayName;
                                lbl.AssociatedControlID = ctrl.ID;

                                pnl.Controls.Add(lbl);
                                pnl.Controls.Add(ctrl);

                                BaseValidator val = getValidator(attr, ctrl, attr.SystemName);
                                if (val != null)
                                {
                                    pnl.Controls.Add(val);
                                }

                                commonFields.Controls.Add(pnl);
                                shCtrl.Add(ctrl.ID, ctrl);
                                shFields.Add(ctrl.ID, attr);
                                break;
                            }
                    }
                    #endregion
                    }
                }
            }
        }

        #endregion

        #region stableExtention

        /// <summary>
        /// Passes straight through to the base property.
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        /// <summary>
        /// Always returns an empty string and ignores assigned values, which satisfies the ribbon
        /// bar tool interface.
        /// </summary>
        public string ToolName
        {
            get { return ""; }
            set { }
        }

        #endregion

    }
}
