/*
 * Part of the archive edit control that turns submitted custom field controls into stored values,
 * builds paging links and handles the preview and history grid events. ValidateCustomFields reads
 * each control in fieldControls according to its field definition in fieldDefinitions, collects
 * non-empty results in fieldValues, and then moves them onto the ArchiveInfo. Either as a named
 * property or as CustomFieldInfo entries. BuildNavigationUrl picks URL parameters by comparing
 * TabId with two module settings. The grid handler swaps resource keys in two columns for their
 * localized text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.UserControls;
using DotNetNuke.UI.WebControls;
using GalvaRio.ContentManager.Components.Business;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

using Control =System.Web.UI.Control;

namespace GalvaRio.ContentManager
{
    public partial class EditArchive : ContentManagerModuleBase
    {
        /// <summary>
        /// Joins the texts of checked items in a check box list; the Substring call in the check
        /// box list case strips a trailing copy of exactly two characters, so a separator of
        /// another length needs that call changed too.
        /// </summary>
        private const string CheckBoxListSeparator = "||";

        #region "Private mehtods"

        //validates the custom field controls and fills ArchiveInfo.CustomFieldDictionary
        private bool ValidateCustomFields(ArchiveInfo objArchInfoFromControl, out string pErrMsg)
        {
            // Each message is appended directly after the field's DisplayName when an error is
            // reported.
            string requiredMsg = Localization.GetString("IsRequiredMessage", LocalResourceFile);
            string invalidFormatMsg = Localization.GetString("Error1", LocalResourceFile);
            string invalidMsg = Localization.GetString("InvalidEntry", LocalResourceFile);
            Control ctrl;
            ContentTypeFieldDefInfo objFldDefInfo;
            string systemName;
            object objVal = null;
            string sTemp;
            pErrMsg = "";
            // Any format error only ends the switch, leaving objVal null, so the loop goes on; a
            // later error overwrites pErrMsg, and a missing required field replaces it and returns
            // at once.
            foreach (string colName in fieldControls.Keys)
            {
                ctrl = ((Control)(fieldControls[colName]));
                objFldDefInfo = ((ContentTypeFieldDefInfo)(fieldDefinitions[colName]));
                systemName = objFldDefInfo.SystemName;
                sTemp = "";
                objVal = null;
                switch (systemName)
                {
                    case ContentTypeFieldDefController.BELMEVELConstants.starSingleLineTextBox:      //TextBox
                        sTemp = ((TextBox)ctrl).Text.Trim();
                        // Text fields are trimmed and then filtered with NoMarkup and NoScripting,
                        // so an entry made only of markup can end empty and count as missing.
                        sTemp = portalSecurity.InputFilter(sTemp, PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                        if (sTemp.Length > 0)
                        {
                            objVal = sTemp;
                        }
                        break;
                    case ContentTypeFieldDefController.BELMEVELConstants.starSingleLineTextBoxSelection:      //TextBox
                        sTemp = ((TextBox)ctrl).Text.Trim();
                        sTemp = portalSecurity.InputFilter(sTemp, PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                        if (sTemp.Length > 0)
                        {
                            objVal = sTemp;
                        }
                        break;
                    case ContentTypeFieldDefController.BELMEVELConstants.starSingleLineTextBoxOrDropDownListWithEntry:
                        sTemp = ((TextBox)ctrl).Text.Trim();
                        sTemp = portalSecurity.InputFilter(sTemp, PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                        if (sTemp.Length > 0)
                        {
                            // The pattern comes from GetDisplayNameKey for this system name;
                            // Regex.IsMatch without anchors succeeds if any part of the text
                            // matches.
                            string sCharSet = ContentTypeFieldDefController.GetDisplayNameKey(objFldDefInfo.SystemName);
                            if (!Regex.IsMatch(sTemp, sCharSet))
                            {
                                pErrMsg = objFldDefInfo.DisplayName + invalidFormatMsg;
                                break;
                            }
                            objVal = sTemp;
                        }
                        break;
                    case ContentTypeFieldDefController.BELMEVELConstants.starMultipleLineRich0TextBox:          //TextEditor
                        {
                            // Every HTTP alias of the current portal is gathered so that absolute
                            // links to this portal in the editor HTML become relative before
                            // filtering.
                            IEnumerable<string> relativeUrls = from item in new PortalAliasController().GetPortalAliasByPortalID(PortalSettings.PortalId).Values.Cast<PortalAliasInfo>()
                                                               select item.HTTPAlias;
                            sTemp = ((TextEditor) ctrl).Text.Trim();
                            // Only NoScripting is applied here, so rich text keeps its markup,
                            // unlike the plain text boxes.
                            sTemp = portalSecurity.InputFilter(HtmlUtils.AbsoluteToRelativeUrls(sTemp, relativeUrls), PortalSecurity.FilterFlag.NoScripting);
                        }
                        if (sTemp.Length > 0)
                        {
                            objVal = sTemp;
                        }
                        break;
                    case ContentTypeFieldDefController.BELMEVELConstants.starMultipleLineTextBox:
                        sTemp = ((TextBox)ctrl).Text.Trim();
                        sTemp = portalSecurity.InputFilter(sTemp, PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                        if (sTemp.Length > 0)
                        {
                            string sCharSet = ContentTypeFieldDefController.GetDisplayNameKey(objFldDefInfo.SystemName);
                            if (!Regex.IsMatch(sTemp, sCharSet))
                            {
                                pErrMsg = objFldDefInfo.DisplayName + invalidFormatMsg;
                                break;
                            }
                            objVal = sTemp;
                        }
                        break;
                    case ContentTypeFieldDefController.BELMEVELConstants.starCheckbox:   //Checkbox
                        // A check box always yields a bool, even when unchecked, so a required
                        // check box never triggers the required message.
                        bool isChecked = ((CheckBox)ctrl).Checked;
                        objVal = isChecked;
                        break;
                    case ContentTypeFieldDefController.BELMEVELConstants.starRadioButtonlist:      //ASP.NET RadioButtonList 
                        sTemp = ((RadioButtonList)ctrl).SelectedValue.Trim();
                        if (sTemp.Length > 0)
                        {
                            objVal = sTemp;
                        }
                        break;
                    case ContentTypeFieldDefController.BELMEVELConstants.starCheckBoxList:      //checkbox list
                        sTemp = "";
                        foreach (ListItem item in ((CheckBoxList)ctrl).Items)
                        {
                            if (item.Selected)
                            {
                                // Texts, not values, are stored; with items A and C checked, the
                                // loop builds "A||C||" and the Substring below leaves "A||C".
                                sTemp = sTemp + item.Text + CheckBoxListSeparator;
                            }
                        }
                        if (sTemp.Length > 0)
                        {
                            objVal = sTemp.Substring(0, sTemp.Length - 2);
                        }

                        break;
                    case ContentTypeFieldDefController.BELMEVELConstants.starDropdownlist:      //DropDownList
                        sTemp = ((DropDownList)ctrl).SelectedValue.Trim();
                        if (sTemp.Length > 0)
                        {
                            objVal = sTemp;
                        }

                        break;
                    case ContentTypeFieldDefController.BELMEVELConstants.datetimeTextbox:
                        DateTime dt = DateTime.MinValue;
                        // The editor value is turned into a string and parsed again with
                        // DateTime.TryParse, which uses the current culture's format.
                        sTemp = Convert.ToString(((DateTimeEditControl)ctrl).Value).Trim();
                        if (sTemp.Length > 0)
                        {
                            if (!DateTime.TryParse(sTemp, out dt))
                            {
                                pErrMsg = objFldDefInfo.DisplayName + invalidMsg;
                                break;
                            }
                            // A value that parses to exactly DateTime.MinValue is rejected as
                            // invalid rather than stored.
                            if (dt <= DateTime.MinValue)
                            {
                                pErrMsg = objFldDefInfo.DisplayName + invalidMsg;
                                break;
                            }

                            objVal = dt;
                        }

                        break;
                    case ContentTypeFieldDefController.BELMEVELConstants.dateTextbox:        
                        DateTime dte = DateTime.MinValue;
                        sTemp = Convert.ToString(((DateEditControl)ctrl).Value).Trim();
                        if (sTemp.Length > 0)
                        {
                            if (!DateTime.TryParse(sTemp, out dte))
                            {
                                pErrMsg = objFldDefInfo.DisplayName + invalidMsg;
                                break;
                            }
                            if (dte.Date <= DateTime.MinValue.Date)
                            {
                                pErrMsg = objFldDefInfo.DisplayName + invalidMsg;
                                break;
                            }

                            // Only the date part is stored; any time of day in the parsed value is
                            // dropped to midnight.
                            objVal = dte.Date;
                        }

                        break;
                    case ContentTypeFieldDefController.BELMEVELConstants.numericTextbox:
                        double dou = 0.0;
                        sTemp = ((TextBox)ctrl).Text.Trim();
                        if (sTemp.Length > 0)
                        {
                            // double.TryParse follows the current culture, so the decimal
                            // separator accepted depends on the request's culture.
                            if (!double.TryParse(sTemp, out dou))
                            {
                                pErrMsg = objFldDefInfo.DisplayName + invalidMsg;
                                break;
                            }

                            objVal = dou;
                        }

                        break;
                    case ContentTypeFieldDefController.BELMEVELConstants.numericTextboxInteger:
                        int intValue = 0;
                        sTemp = ((TextBox)ctrl).Text.Trim();
                        if (sTemp.Length > 0)
                        {
                            // Text outside the Int32 range, such as 3000000000, fails TryParse and
                            // gets the invalid message instead of overflowing.
                            if (Int32.TryParse(sTemp, out intValue))
                            {
                                objVal = intValue;
                            }
                            else
                            {
                                pErrMsg = objFldDefInfo.DisplayName + invalidMsg;
                            }
                        }

                        break;
                }

                // An empty optional field adds nothing to fieldValues and raises no error.
                if (objVal != null)
                {
                    // fieldValues is filled here and is the sole source the second loop reads
                    // from.
                    fieldValues.Add(colName, objVal);
                }
                else if (objFldDefInfo.IsRequired)
                {
                    pErrMsg = objFldDefInfo.DisplayName + requiredMsg;
                    return false;
                }
            }

            // Reached only when no required field is missing; the dictionary is rebuilt from
            // scratch, even if an optional field had a format error.
            objArchInfoFromControl.CustomFieldDictionary.Clear();


            object colVal;
            foreach (string item in fieldValues.Keys)
            {
                objFldDefInfo = ((ContentTypeFieldDefInfo)(fieldDefinitions[item]));
                int fldDefID = objFldDefInfo.FieldDefinitionID;
                int fldType = objFldDefInfo.FieldType; 
                string sFldType = fldType.ToString();
                colVal = fieldValues[item];

                // FieldType 0 marks a value that belongs to an ArchiveInfo property whose name is
                // the definition's ColumnName, not to a custom field row.
                if (sFldType == "0")
                {
                    objArchInfoFromControl.SetPropertyValue(objFldDefInfo.ColumnName, colVal);
                    continue;
                }
                CustomFieldInfo col = new CustomFieldInfo();
                col.ArchiveID = objArchInfoFromControl.ArcId;
                col.FieldDefinitionID = Convert.ToInt32(fldDefID);
                col.PortalId = PortalId;
                // Values of every type are stored as text through ToString, so a bool becomes
                // "True" or "False" and numbers and dates use the current culture's format.
                col.FieldValue = colVal.ToString();
                // Culture code is set only for localizable fields, so other rows keep
                // CustomFieldInfo's default for it.
                if (objFldDefInfo.IsLocalizable)
                {
                    col.IsLocalized = objFldDefInfo.IsLocalizable;
                    col.CultureCode = GetActiveLanguage();
                }

                // Entries are keyed by FieldDefinitionID, so two columns sharing one definition ID
                // would collide on Add.
                objArchInfoFromControl.CustomFieldDictionary.Add(col.FieldDefinitionID, col);
            }
            // True only when no error message was set, so an invalid optional field still fails
            // validation after the dictionary was filled.
            return pErrMsg.Length == 0;
        }

        //builds the page navigation url for the current tab
        private string BuildNavigationUrl(string pPageNumber)
        {
            // pPageNumber must not be null, since each branch calls Trim on it; a blank or
            // whitespace page number leaves the page parameter out.
            var retUrl = "";

            // Parameters are chosen by comparing TabId with GetParentId first and then
            // GetDisplayOrder from the module settings; the first match wins.
            if (TabId == GetModuleSettings().GetParentId())
            {
                if (pPageNumber.Trim().Length <= 0)
                {
                    // On this tab the link carries the archive ID read from the request rather
                    // than a category ID.
                    retUrl = Globals.NavigateURL(TabId, "", new[] { string.Format(BELMEVELConstants.starEditArchID_v, GetArchiveIdFromRequest()) });
                }
                else
                {
                    retUrl = Globals.NavigateURL(TabId, "", new[] { string.Format(BELMEVELConstants.starEditArchID_v, GetArchiveIdFromRequest()), string.Format(BELMEVELConstants.starArchPageNumber, pPageNumber) });
                }
            }
            else if (TabId == GetModuleSettings().GetDisplayOrder())
            {
                if (pPageNumber.Trim().Length <= 0)
                {
                    // Here the link uses the starEditArchID format with the category ID plus the
                    // requested page under starArchShortName.
                    retUrl = Globals.NavigateURL(TabId, "", new[] { string.Format(BELMEVELConstants.starEditArchID, GetCategoryId()), string.Format(BELMEVELConstants.starArchShortName, GetRequestedPage()) });
                }
                else
                {
                    retUrl = Globals.NavigateURL(TabId, "", new[] { string.Format(BELMEVELConstants.starEditArchID, GetCategoryId()), string.Format(BELMEVELConstants.starArchShortName, GetRequestedPage()), string.Format(BELMEVELConstants.starArchPageNumber, pPageNumber) });
                }
            }
            else
            {
                if (pPageNumber.Trim().Length <= 0)
                {
                    // Any other tab uses the starArchID format, otherwise the same parameters as
                    // the branch above.
                    retUrl = Globals.NavigateURL(TabId, "", new[] { string.Format(BELMEVELConstants.starArchID, GetCategoryId()), string.Format(BELMEVELConstants.starArchShortName, GetRequestedPage()) });
                }
                else
                {
                    retUrl = Globals.NavigateURL(TabId, "", new[] { string.Format(BELMEVELConstants.starArchID, GetCategoryId()), string.Format(BELMEVELConstants.starArchShortName, GetRequestedPage()), string.Format(BELMEVELConstants.starArchPageNumber, pPageNumber) });
                }
            }

            return retUrl;
        }


        #endregion

        #region "Event method"

        protected void OnPreviewClick(object sender, EventArgs e)
        {
            try
            {
                // The preview is built from the current, unsaved text of txtContent.
                ShowContentPreview(this.txtContent.Text);
            }
            catch (Exception exc)
            {
                // Any failure while building the preview is passed to the DNN module exception
                // handler instead of escaping the click event.
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        //used to translate resource strings
        protected void OnHistoryGridItemDataBound(object sender, GridItemEventArgs e)
        {
            GridItem item = e.Item;
            // Header and alternating rows return early after translation, so the check below
            // handles plain items only.
            if ((item.ItemType == GridItemType.Header) || (item.ItemType == GridItemType.AlternatingItem))
            {
                // The cell's current text is used as the resource key, so columns 2 and 3 must
                // carry keys from LocalResourceFile; reordering grid columns changes which cells
                // are translated.
                item.Cells[2].Text = Localization.GetString(item.Cells[2].Text, LocalResourceFile);
                item.Cells[3].Text = Localization.GetString(item.Cells[3].Text, LocalResourceFile);
                return;
            }
            // Footer, pager and other row types pass through without translation.
            if (item.ItemType == GridItemType.Item)
            {
                item.Cells[2].Text = Localization.GetString(item.Cells[2].Text, LocalResourceFile);
                item.Cells[3].Text = Localization.GetString(item.Cells[3].Text, LocalResourceFile);
            }
        }

        #endregion

    }
}
