/*
 * Builds the edit form for the current content type inside TypeFields: one panel per field
 * definition, holding a label, an input control and any validators it needs. Each input control
 * and its definition are stored in fieldControls and fieldDefinitions under the same control ID
 * key. The content field gets a rich text editor inside an UpdatePanel and skips validation.
 * Required check box lists are only recorded in checkBoxListsById during the build.
 * AddCheckBoxListValidators, which must run after BuildFieldControls, later gives each of them a
 * client-side validator and the inline script from BuildCheckBoxValidationScript.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using DotNetNuke.UI.UserControls;
using System.Collections.Generic;

using GalvaRio.ContentManager.Components.Business;
using DotNetNuke.Services.Localization;
using System.Text;

namespace GalvaRio.ContentManager
{
    public partial class EditArchive : ContentManagerModuleBase
    {
        #region DynamicControls
        /// <summary>
        /// 获取创建动态控件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void BuildFieldControls()
        {
            // Clearing removes panels from an earlier build, so calling this again does not stack
            // a second set of fields.
            this.TypeFields.Controls.Clear();
            // Without a content type the container stays empty and nothing is added to the maps.
            if (this.ContentType != null)
            {
                //獲取所有欄位
                GalvaRio.ContentManager.Components.Business.ContentTypeFieldDefController ctfdctrlManager = new GalvaRio.ContentManager.Components.Business.ContentTypeFieldDefController();
                // The second argument is 0 here and 1 on the next line, so fields from the 0 query
                // are rendered first, followed by the fields from the 1 query. Both queries use
                // the portal's active language.
                List<ContentTypeFieldDefInfo> typeFields = ctfdctrlManager.GetTypeFieldsByTypePath(this.ContentType.TypePath, 0, base.PortalId, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(base.PortalId));
                typeFields.AddRange(ctfdctrlManager.GetTypeFieldsByTypePath(this.ContentType.TypePath, 1, base.PortalId, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(base.PortalId)));
                foreach (ContentTypeFieldDefInfo fldInfo in typeFields)
                {
                    Panel pnlContainer = new Panel();
                    pnlContainer.CssClass = "TypeField";

                    //Tag名稱
                    LabelControl lblTag = (LabelControl)LoadControl(this.PathSystemScript + "controls/LabelControl.ascx");
                    // The label ends with a full-width colon. Help text falls back to the display
                    // name when HelpInfo is empty or only whitespace.
                    lblTag.Text = fldInfo.DisplayName + "：";
                    //Tag解釋
                    lblTag.HelpText = (fldInfo.HelpInfo.Trim() == "") ? fldInfo.DisplayName : fldInfo.HelpInfo;
                    pnlContainer.Controls.Add(lblTag);

                    Control objControl = null;

                    // The content field is handled on its own and ends with continue, so it never
                    // gets a required or regular expression validator.
                    if (fldInfo.SystemName == DefaultContentField.CONTENT)
                    {
                        //創建EditorControl
                        TextEditor teContent = (TextEditor)LoadControl(this.PathSystemScript + "controls/TextEditor.ascx");
                        teContent.Width = Unit.Pixel(500);
                        teContent.Height = Unit.Pixel(400);
                        teContent.ChooseMode = true;
                        teContent.DefaultMode = "RICH";
                        UpdatePanel pnlUpdate = new UpdatePanel();
                        pnlUpdate.ChildrenAsTriggers = true;
                        Panel pnlEditor = new Panel();
                        pnlEditor.CssClass = "EditorContainer";
                        pnlEditor.Controls.Add(teContent);
                        pnlUpdate.ContentTemplateContainer.Controls.Add(pnlEditor);
                        //ID根据字段配置的I_D来设置

                        teContent.ID = fldInfo.FieldDefinitionID.ToString();
                        // The UpdatePanel goes into the visible panel, but the editor's ID is the
                        // field definition ID as a string, for example 17 becomes "17".
                        objControl = pnlUpdate;

                        pnlContainer.Controls.Add(objControl);
                        // The editor itself is stored, not the UpdatePanel, so later reads reach
                        // the editor control directly.
                        this.fieldControls.Add(teContent.ID, teContent);
                        this.fieldDefinitions.Add(teContent.ID, fldInfo);
                        this.TypeFields.Controls.Add(pnlContainer);
                        continue;
                    }

                    //根据字段类型创建对应控件
                    objControl = GalvaRio.ContentManager.Components.Business.ContentTypeFieldDefController.CreateFieldControl(fldInfo);
                    // CreateFieldControl picks the control from the field definition. The
                    // control's ID serves as the map key and as the validator target.
                    pnlContainer.Controls.Add(objControl);

                    // The match is on the exact runtime type name, so a subclass with another name
                    // gets no validator here. A required CheckBoxList only gets recorded, and its
                    // validator is added later by AddCheckBoxListValidators.
                    if (fldInfo.IsRequired &&
                        (objControl.GetType().Name == "TextBox" ||
                         objControl.GetType().Name == "DropDownList"))
                    {
                        //增加验证 2012/11/21
                        RequiredFieldValidator rfvValidator = new RequiredFieldValidator();
                        rfvValidator.ControlToValidate = objControl.ID;
                        rfvValidator.CssClass = "NormalRed";
                        rfvValidator.Text = "*";
                        // The error text is the display name followed by a localized suffix from
                        // the module's resource file.
                        rfvValidator.ErrorMessage = fldInfo.DisplayName + Localization.GetString("_RequriedValidatorText.Text", this.LocalResourceFile);
                        pnlContainer.Controls.Add(rfvValidator);
                    }
                    else if (fldInfo.IsRequired && objControl.GetType().Name == "CheckBoxList")
                    {
                        //如果是多选
                        this.checkBoxListsById.Add(objControl.ID, objControl);
                    }

                    //Regular验证 2012/11/21
                    if (fldInfo.SystemName == DefaultValidationType.URL ||
                                         fldInfo.SystemName == DefaultValidationType.Email ||
                                         fldInfo.SystemName == DefaultValidationType.DateTime ||
                                         fldInfo.SystemName == DefaultValidationType.Number)
                    {
                        // A regular expression validator is added only when SystemName equals one
                        // of the four validation type constants. The pattern comes from
                        // GetDisplayNameKey. An empty value passes this kind of validator, so
                        // emptiness is caught only by the required check.
                        RegularExpressionValidator revValidator = new RegularExpressionValidator();
                        revValidator.ControlToValidate = objControl.ID;
                        revValidator.ValidationExpression = GalvaRio.ContentManager.Components.Business.ContentTypeFieldDefController.GetDisplayNameKey(fldInfo.SystemName);
                        revValidator.CssClass = "NormalRed";
                        revValidator.Text = "*";
                        revValidator.ErrorMessage = fldInfo.DisplayName + Localization.GetString("_RegularValidatorText.Text", this.LocalResourceFile);
                        pnlContainer.Controls.Add(revValidator);
                    }

                    // Every field except the content field reaches this point and is registered
                    // under its control ID.
                    this.fieldControls.Add(objControl.ID, objControl);
                    this.fieldDefinitions.Add(objControl.ID, fldInfo);

                    // The panel is attached only after all of its children have been added.
                    this.TypeFields.Controls.Add(pnlContainer);
                }
            }

        }

        /// <summary>
        /// 动态验证方法，给JS调用 2012/11/21
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddCheckBoxListValidators()
        {
            // Each key was added to both checkBoxListsById and fieldDefinitions by
            // BuildFieldControls, so the lookups below find a matching entry.
            foreach (string sKey in this.checkBoxListsById.Keys)
            {
                ContentTypeFieldDefInfo fldInfo = (ContentTypeFieldDefInfo)this.fieldDefinitions[sKey];
                CheckBoxList prtTypeControl = (CheckBoxList)this.checkBoxListsById[sKey];

                // No ControlToValidate is set and no server handler is attached here, so the check
                // runs only through the browser function.
                CustomValidator cfvValidator = new CustomValidator();
                cfvValidator.CssClass = "NormalRed";
                // This name must match the function emitted by BuildCheckBoxValidationScript. For
                // example, ClientID "cbl1" gives "checkcbl1".
                cfvValidator.ClientValidationFunction = "check" + prtTypeControl.ClientID;
                cfvValidator.Text = "*";
                cfvValidator.ErrorMessage = fldInfo.DisplayName + Localization.GetString("_MultiListSelectedRequiredValidatorText.Text", this.LocalResourceFile);
                // The list's parent is the field panel built earlier, so the star appears in the
                // same panel, after the list.
                prtTypeControl.Parent.Controls.Add(cfvValidator);

                LiteralControl literalScript = new LiteralControl();
                // The script is placed right after the validator, in the same panel.
                literalScript.Text = BuildCheckBoxValidationScript(prtTypeControl);
                prtTypeControl.Parent.Controls.Add(literalScript);
            }
        }

        /// <summary>
        /// 获取验证脚本 2012/11/21
        /// </summary>
        /// <param name="objText"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string BuildCheckBoxValidationScript(CheckBoxList objText)
        {
            // CRLF separates the generated script lines.
            string strLine = "\r\n";
            StringBuilder strValidatorStr = new StringBuilder();
            strValidatorStr.Append("<script type=\"text/javascript\">");
            strValidatorStr.Append(strLine);
            // The (sender, args) signature is the form ASP.NET client validators call, and they
            // read args.IsValid.
            strValidatorStr.Append("function check" + objText.ClientID + "(sender, args){");
            strValidatorStr.Append(strLine);
            strValidatorStr.Append("args.IsValid=false;" + strLine + "var checkedCount=0;");
            strValidatorStr.Append(strLine + "var chkObj=document.getElementById('" + objText.ClientID + "');" + strLine);
            // One test is emitted per item, using the element IDs ClientID_0, ClientID_1 and so
            // on. For example, three items give tests on _0, _1 and _2. Only items present at
            // build time are covered.
            for (int i = 0; i < objText.Items.Count; i++)
            {
                strValidatorStr.Append(strLine);
                strValidatorStr.Append("if(document.getElementById('" + objText.ClientID + "_" + i.ToString() + "').checked){checkedCount=checkedCount+1;}");
            }
            strValidatorStr.Append(strLine);
            // The list is valid when at least one box is checked. With zero items checkedCount
            // stays 0, so the check always fails.
            strValidatorStr.Append("if(checkedCount>0){");
            strValidatorStr.Append(strLine);
            strValidatorStr.Append("args.IsValid=true;");
            strValidatorStr.Append(strLine);
            strValidatorStr.Append("}");
            strValidatorStr.Append(strLine);
            strValidatorStr.Append("else{");
            strValidatorStr.Append(strLine);
            // On failure, jQuery shows the last p child of the first div sibling of the list
            // element's parent, so the page needs jQuery loaded.
            strValidatorStr.Append(" $(chkObj).parent().siblings('div:eq(0)').children('p:last-child').show();");
            strValidatorStr.Append(strLine + "}" + strLine + "}" + strLine);
            strValidatorStr.Append("</script>");
            // The returned string is markup meant for a LiteralControl, not a bare script.
            return strValidatorStr.ToString();
        }
        #endregion

    }
}
