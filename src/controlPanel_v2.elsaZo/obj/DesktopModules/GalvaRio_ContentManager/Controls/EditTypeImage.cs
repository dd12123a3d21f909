using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using CategoryData;
using ContentServices;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.UserControls;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.TypeImages;
using ImageManagement;
using Lookup;

namespace GalvaRio.ContentManager.Controls
{
    public partial class EditTypeImage : ContentManagerModuleBase
    {
        private ImageManagerControl imageManager;
        private Hashtable fieldControls = new Hashtable();
        private Hashtable fieldDefinitions = new Hashtable();
        private Hashtable fieldValues = new Hashtable();
        private Hashtable checkBoxLists = new Hashtable();
        private PortalSecurity portalSecurity = new PortalSecurity();
        private string currentLanguage = "";
        private int imageId = -1;
        private TypeImageInfo currentImage;

        internal event Add_Image ImageSaved;

        private static PortalSettings CurrentPortalSettings
        {
            get { return PortalSettings.Current; }
        }

        internal string GetLocalResourceFile()
        {
            return Decoded(384893138) + Localization.LocalResourceDirectory + Decoded(1004003484) + Localization.LocalSharedResourceFile;
        }

        private string CurrentLanguage
        {
            get
            {
                if (currentLanguage.Length == 0)
                {
                    currentLanguage = PortalController.GetActivePortalLanguage(CurrentPortalSettings.PortalId);
                }
                return currentLanguage;
            }
        }

        private int CategoryId
        {
            get
            {
                int categoryId = -1;
                if (Request.Params[Decoded(213326896)] != null)
                {
                    if (int.TryParse(Request.Params[Decoded(689746600)], out categoryId))
                    {
                        categoryId = Convert.ToInt32(Request.Params[Decoded(1709807497)]);
                    }
                }
                return categoryId;
            }
        }

        private int ArchiveId
        {
            get
            {
                int archiveId = -1;
                if (Request.Params[Decoded(2060627286)] != null)
                {
                    if (int.TryParse(Request.Params[Decoded(2114080433)], out archiveId))
                    {
                        archiveId = Convert.ToInt32(Request.Params[Decoded(1131480516)]);
                    }
                }
                return archiveId;
            }
        }

        private int ImageId
        {
            get
            {
                if (Request.Params[Decoded(131063436)] != null)
                {
                    if (int.TryParse(Request.Params[Decoded(1845164956)], out imageId))
                    {
                        imageId = Convert.ToInt32(Request.Params[Decoded(1330595264)]);
                    }
                }
                return imageId;
            }
        }

        internal TypeImageInfo GetCurrentImage()
        {
            if (currentImage == null)
            {
                currentImage = TypeImageService.GetTypeImageByImageId(ImageId, CurrentPortalSettings.PortalId, ArchiveId, PortalController.GetActivePortalLanguage(CurrentPortalSettings.PortalId));
            }
            return currentImage;
        }

        internal void SetCurrentImage(TypeImageInfo value)
        {
            currentImage = value;
            BindImage(currentImage);
        }

        internal void BuildTypeFields()
        {
            TypeFields.Controls.Clear();
            CategoryInfo category = new CategoryController().GetCategory(CategoryId, CurrentPortalSettings.PortalId, false, "");
            ContentTypeInfo contentType = ContentTypeController.GetContentType(category.ContentTypeId, CurrentPortalSettings.PortalId, PortalController.GetActivePortalLanguage(CurrentPortalSettings.PortalId), false);
            if (contentType == null)
            {
                return;
            }

            ContentTypeFieldDefController fieldController = new ContentTypeFieldDefController();
            List<ContentTypeFieldDefInfo> fields = fieldController.GetTypeFieldsByTypePath(contentType.TypePath, 2, CurrentPortalSettings.PortalId, PortalController.GetActivePortalLanguage(CurrentPortalSettings.PortalId));
            foreach (ContentTypeFieldDefInfo field in fields)
            {
                Panel fieldPanel = new Panel();
                fieldPanel.CssClass = Decoded(634733325);
                LabelControl fieldLabel = (LabelControl)LoadControl(Decoded(1734151651));
                fieldLabel.Text = field.DisplayName + Decoded(441427880);
                fieldLabel.HelpText = field.HelpInfo.Trim() == "" ? field.DisplayName : field.HelpInfo;
                fieldPanel.Controls.Add(fieldLabel);

                if (field.SystemName == Decoded(436695115))
                {
                    TextEditor editor = (TextEditor)LoadControl(Decoded(562650395));
                    editor.HtmlEncode = false;
                    editor.Width = 500;
                    editor.Height = 400;
                    editor.TextRenderMode = Decoded(1718572975);
                    editor.ChooseMode = true;
                    editor.Mode = Decoded(1340676481);

                    UpdatePanel updatePanel = new UpdatePanel();
                    updatePanel.ChildrenAsTriggers = true;
                    Panel editorPanel = new Panel();
                    editorPanel.CssClass = Decoded(1225960313);
                    editorPanel.Controls.Add(editor);
                    updatePanel.ContentTemplateContainer.Controls.Add(editorPanel);
                    editor.ID = field.FieldDefinitionID.ToString();
                    fieldPanel.Controls.Add(updatePanel);

                    fieldControls.Add(editor.ID, editor);
                    fieldDefinitions.Add(editor.ID, field);
                }
                else
                {
                    Control fieldControl = ContentTypeFieldDefController.CreateFieldControl(field);
                    fieldPanel.Controls.Add(fieldControl);

                    string controlTypeName = fieldControl.GetType().Name;
                    if (field.IsRequired && (controlTypeName == Decoded(1627166249) || controlTypeName == Decoded(2019544519)))
                    {
                        RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                        requiredValidator.ControlToValidate = fieldControl.ID;
                        requiredValidator.CssClass = Decoded(1902748111);
                        requiredValidator.Text = Decoded(1534456091);
                        requiredValidator.ValidationGroup = Decoded(1442675904);
                        requiredValidator.ErrorMessage = field.DisplayName + Localization.GetString(Decoded(1621281711), LocalResourceFile);
                        fieldPanel.Controls.Add(requiredValidator);
                    }
                    else if (field.IsRequired && controlTypeName == Decoded(830267415))
                    {
                        checkBoxLists.Add(fieldControl.ID, fieldControl);
                    }

                    if (field.SystemName == Decoded(594895297)
                        || field.SystemName == Decoded(1574840290)
                        || field.SystemName == Decoded(1251426323)
                        || field.SystemName == Decoded(1490572546))
                    {
                        RegularExpressionValidator formatValidator = new RegularExpressionValidator();
                        formatValidator.ControlToValidate = fieldControl.ID;
                        formatValidator.ValidationExpression = ContentTypeFieldDefController.GetDisplayNameKey(field.SystemName);
                        formatValidator.CssClass = Decoded(1402552201);
                        formatValidator.Text = Decoded(1660687596);
                        formatValidator.ValidationGroup = Decoded(1181799571);
                        formatValidator.ErrorMessage = field.DisplayName + Localization.GetString(Decoded(561530398), LocalResourceFile);
                        fieldPanel.Controls.Add(formatValidator);
                    }

                    fieldControls.Add(fieldControl.ID, fieldControl);
                    fieldDefinitions.Add(fieldControl.ID, field);
                }

                TypeFields.Controls.Add(fieldPanel);
            }
        }

        private void AddCheckBoxListValidators()
        {
            foreach (string key in checkBoxLists.Keys)
            {
                ContentTypeFieldDefInfo field = (ContentTypeFieldDefInfo)fieldDefinitions[key];
                CheckBoxList checkBoxList = (CheckBoxList)checkBoxLists[key];

                CustomValidator validator = new CustomValidator();
                validator.CssClass = Decoded(1101109435);
                validator.ClientValidationFunction = Decoded(216143341) + checkBoxList.ClientID;
                validator.Text = Decoded(286532343);
                validator.ValidationGroup = Decoded(1565342056);
                validator.ErrorMessage = field.DisplayName + Localization.GetString(Decoded(438149670), LocalResourceFile);
                checkBoxList.Parent.Controls.Add(validator);

                LiteralControl script = new LiteralControl();
                script.Text = BuildCheckBoxListScript(checkBoxList);
                checkBoxList.Parent.Controls.Add(script);
            }
        }

        private string BuildCheckBoxListScript(CheckBoxList checkBoxList)
        {
            string lineBreak = Decoded(1196928818);
            StringBuilder script = new StringBuilder();
            script.Append(Decoded(1524320882));
            script.Append(lineBreak);
            script.Append(Decoded(1071322726) + checkBoxList.ClientID + Decoded(709394967));
            script.Append(lineBreak);
            script.Append(Decoded(104599700) + lineBreak + Decoded(739528832));
            script.Append(lineBreak + Decoded(1485480293) + lineBreak);
            script.Append(lineBreak + Decoded(1280950462));
            for (int index = 0; index < checkBoxList.Items.Count; index++)
            {
                script.Append(lineBreak);
                script.Append(Decoded(150249274) + checkBoxList.ClientID + Decoded(1013268510) + index.ToString() + Decoded(609289077));
            }
            script.Append(lineBreak);
            script.Append(Decoded(1311141593));
            script.Append(lineBreak);
            script.Append(Decoded(1149640667));
            script.Append(lineBreak);
            script.Append(Decoded(1072625954));
            script.Append(lineBreak);
            script.Append(Decoded(718410357));
            script.Append(lineBreak);
            script.Append(Decoded(608389772));
            script.Append(lineBreak + Decoded(1083191540) + lineBreak + Decoded(870350668) + lineBreak);
            script.Append(Decoded(562469235));
            return script.ToString();
        }

        protected override void OnInit(EventArgs e)
        {
            BuildTypeFields();
            base.OnInit(e);
            LocalResourceFile = string.Format(Decoded(1815884197), ControlPath, Localization.LocalResourceDirectory, Decoded(1222537926));
            ((LabelControl)lblImageTitle).Text = Localization.GetString(Decoded(80690136), LocalResourceFile);
            ((LabelControl)lblImageTitle).HelpText = Localization.GetString(Decoded(1841851968), LocalResourceFile);
            ((LabelControl)lblCaption).Text = Localization.GetString(Decoded(767944869), LocalResourceFile);
            ((LabelControl)lblCaption).HelpText = Localization.GetString(Decoded(1403737076), LocalResourceFile);
            ((LabelControl)lblPicture).Text = Localization.GetString(Decoded(855839221), LocalResourceFile);
            ((LabelControl)lblPicture).HelpText = Localization.GetString(Decoded(888120120), LocalResourceFile);
            reqTitleValidator.ValidationGroup = Decoded(1560391188);
            cmdSave.ValidationGroup = Decoded(719950805);
            AddCheckBoxListValidators();
            reqTitleValidator.ErrorMessage = Localization.GetString(Decoded(934482136), LocalResourceFile) + Localization.GetString(Decoded(175351406), LocalResourceFile);
            cmdSave.Click += new EventHandler(cmdSave_Click);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                if (GetCurrentImage() != null)
                {
                    BindImage(GetCurrentImage());
                }
            }
        }

        private void BindImage(TypeImageInfo image)
        {
            txtTitle.Text = image.Title;
            txtCaption.Text = image.Caption;
            Picture.FilePath = image.FileName;
            hidArchiveId.Value = image.ArchiveID.ToString();
            hidImageId.Value = image.ImageID.ToString();
            hidOrderIndex.Value = image.OrderIndex.ToString();
            hidIsDefaultImage.Value = image.IsDefaultImage ? Decoded(308362954) : Decoded(345387057);
            foreach (object key in fieldControls.Keys)
            {
                ContentTypeFieldDefController.BindImageFieldControl((Control)fieldControls[key], (ContentTypeFieldDefInfo)fieldDefinitions[key], image);
            }
        }

        private void cmdSave_Click(object sender, EventArgs e)
        {
            TypeImageInfo image = new TypeImageInfo();
            image.ArchiveID = hidArchiveId.Value.Length > 0 ? Convert.ToInt32(hidArchiveId.Value) : -1;
            image.ImageID = hidImageId.Value.Length > 0 ? Convert.ToInt32(hidImageId.Value) : -1;

            int orderIndex = 1;
            if (hidOrderIndex.Value.Length > 0)
            {
                int.TryParse(hidOrderIndex.Value, out orderIndex);
            }
            image.OrderIndex = orderIndex;
            image.IsDefaultImage = hidIsDefaultImage.Value == Decoded(153334359);
            image.DefaultCultureCode = CurrentLanguage;
            image.CultureCode = CurrentLanguage;
            image.PortalID = CurrentPortalSettings.PortalId;

            string errorMessage = "";
            if (Picture.FilePath == null || Picture.FilePath.Length == 0)
            {
                errorMessage = Localization.GetString(Decoded(591606518), LocalResourceFile) + Localization.GetString(Decoded(384815424), LocalResourceFile);
                return;
            }

            string filePath = Picture.FilePath.Replace(Decoded(880206669), Decoded(902871354));
            imageManager = new ImageManagerControl(CurrentPortalSettings.PortalId, CurrentPortalSettings.ActiveTab.TabID);
            image.FileName = filePath;

            string extension = Path.GetExtension(image.FileName).Replace(Decoded(1018776477), "");
            string thumbnail = image.FileName.Substring(0, image.FileName.LastIndexOf(Decoded(936352979))) + Decoded(2107400394) + extension;
            if (!File.Exists(thumbnail))
            {
                IFileInfo file = FileManager.Instance.GetFile(CurrentPortalSettings.PortalId, filePath);
                if (file != null)
                {
                    thumbnail = imageManager.ResizeImageFile(CurrentPortalSettings.HomeDirectory + filePath, Convert.ToInt32(file.Width * (60d / file.Height)), 60, thumbnail);
                }
            }

            if (!thumbnail.StartsWith(CurrentPortalSettings.HomeDirectory))
            {
                thumbnail = CurrentPortalSettings.HomeDirectory + thumbnail;
            }
            image.Thumnail = thumbnail;

            if (txtTitle.Text.Trim().Length == 0)
            {
                errorMessage = Localization.GetString(Decoded(9498234), LocalResourceFile) + Localization.GetString(Decoded(54497505), LocalResourceFile);
                return;
            }

            image.Title = txtTitle.Text.Trim();
            image.Caption = txtCaption.Text;
            if (!ValidateFields(image, out errorMessage))
            {
                return;
            }

            if (ImageSaved != null)
            {
                ImageEventArgs args = new ImageEventArgs();
                args.image = image;
                Picture.FilePath = "";
                txtTitle.Text = "";
                txtCaption.Text = "";
                hidArchiveId.Value = "";
                hidImageId.Value = "";
                hidIsDefaultImage.Value = "";
                hidOrderIndex.Value = "";
                foreach (object key in fieldControls.Keys)
                {
                    ContentTypeFieldDefController.BindArchiveFieldControl((Control)fieldControls[key], (ContentTypeFieldDefInfo)fieldDefinitions[key], null, CurrentPortalSettings);
                }
                ImageSaved(this, args);
            }
        }

        public string LocalizeString(string StringName)
        {
            return Localization.GetString(StringName, LocalResourceFile);
        }

        private bool ValidateFields(TypeImageInfo image, out string message)
        {
            message = "";
            string requiredMessage = Localization.GetString(Decoded(1462156928), LocalResourceFile);
            string formatMessage = Localization.GetString(Decoded(1568323701), LocalResourceFile);
            string invalidMessage = Localization.GetString(Decoded(327407971), LocalResourceFile);

            foreach (string key in fieldControls.Keys)
            {
                Control control = (Control)fieldControls[key];
                ContentTypeFieldDefInfo field = (ContentTypeFieldDefInfo)fieldDefinitions[key];
                string systemName = field.SystemName;
                string text = "";
                object value = null;

                if (systemName != null)
                {
                    if (LookupTables.LookupTable02 == null)
                    {
                        Dictionary<string, int> table = new Dictionary<string, int>(13);
                        table.Add(Decoded(1224653749), 0);
                        table.Add(Decoded(1307961065), 1);
                        table.Add(Decoded(1257896090), 2);
                        table.Add(Decoded(662828925), 3);
                        table.Add(Decoded(1876238350), 4);
                        table.Add(Decoded(996509735), 5);
                        table.Add(Decoded(1624098156), 6);
                        table.Add(Decoded(1499533854), 7);
                        table.Add(Decoded(1389990650), 8);
                        table.Add(Decoded(308808698), 9);
                        table.Add(Decoded(1195482231), 10);
                        table.Add(Decoded(363240735), 11);
                        table.Add(Decoded(1175982347), 12);
                        LookupTables.LookupTable02 = table;
                    }

                    int fieldKind;
                    if (LookupTables.LookupTable02.TryGetValue(systemName, out fieldKind))
                    {
                        switch (fieldKind)
                        {
                            case 0:
                            case 1:
                                text = ((TextBox)control).Text.Trim();
                                text = portalSecurity.InputFilter(text, PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                                if (text.Length > 0)
                                {
                                    value = text;
                                }
                                break;
                            case 2:
                            case 3:
                                text = ((TextBox)control).Text.Trim();
                                text = portalSecurity.InputFilter(text, PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
                                if (text.Length > 0)
                                {
                                    string pattern = ContentTypeFieldDefController.GetDisplayNameKey(field.SystemName);
                                    if (Regex.IsMatch(text, pattern))
                                    {
                                        value = text;
                                    }
                                    else
                                    {
                                        message = field.DisplayName + formatMessage;
                                    }
                                }
                                break;
                            case 4:
                                text = ((TextEditor)control).Text.Trim();
                                text = portalSecurity.InputFilter(text, PortalSecurity.FilterFlag.NoScripting);
                                if (text.Length > 0)
                                {
                                    value = text;
                                }
                                break;
                            case 5:
                                {
                                    int number = 0;
                                    text = ((TextBox)control).Text.Trim();
                                    if (text.Length > 0)
                                    {
                                        if (int.TryParse(text, out number))
                                        {
                                            value = number;
                                        }
                                        else
                                        {
                                            message = field.DisplayName + invalidMessage;
                                        }
                                    }
                                    break;
                                }
                            case 6:
                                {
                                    double number = 0d;
                                    text = ((TextBox)control).Text.Trim();
                                    if (text.Length > 0)
                                    {
                                        if (double.TryParse(text, out number))
                                        {
                                            value = number;
                                        }
                                        else
                                        {
                                            message = field.DisplayName + invalidMessage;
                                        }
                                    }
                                    break;
                                }
                            case 7:
                                {
                                    DateTime date = DateTime.MinValue;
                                    text = ((DotNetNuke.UI.WebControls.DateEditControl)control).Value.ToString().Trim();
                                    if (text.Length > 0)
                                    {
                                        if (DateTime.TryParse(text, out date) && date.Date > DateTime.MinValue.Date)
                                        {
                                            value = date.Date;
                                        }
                                        else
                                        {
                                            message = field.DisplayName + invalidMessage;
                                        }
                                    }
                                    break;
                                }
                            case 8:
                                {
                                    DateTime dateTime = DateTime.MinValue;
                                    text = ((DotNetNuke.UI.WebControls.DateTimeEditControl)control).Value.ToString().Trim();
                                    if (text.Length > 0)
                                    {
                                        if (DateTime.TryParse(text, out dateTime) && dateTime > DateTime.MinValue)
                                        {
                                            value = dateTime;
                                        }
                                        else
                                        {
                                            message = field.DisplayName + invalidMessage;
                                        }
                                    }
                                    break;
                                }
                            case 9:
                                text = ((DropDownList)control).SelectedValue.Trim();
                                if (text.Length > 0)
                                {
                                    value = text;
                                }
                                break;
                            case 10:
                                text = "";
                                foreach (ListItem item in ((CheckBoxList)control).Items)
                                {
                                    if (item.Selected)
                                    {
                                        text = text + item.Text + Decoded(1974889685);
                                    }
                                }
                                if (text.Length > 0)
                                {
                                    value = text.Substring(0, text.Length - 2);
                                }
                                break;
                            case 11:
                                text = ((RadioButtonList)control).SelectedValue.Trim();
                                if (text.Length > 0)
                                {
                                    value = text;
                                }
                                break;
                            case 12:
                                value = ((CheckBox)control).Checked;
                                break;
                        }
                    }
                }

                if (value == null)
                {
                    if (field.IsRequired)
                    {
                        message = field.DisplayName + requiredMessage;
                        return false;
                    }
                }
                else
                {
                    fieldValues.Add(key, value);
                }
            }

            foreach (string key in fieldValues.Keys)
            {
                ContentTypeFieldDefInfo field = (ContentTypeFieldDefInfo)fieldDefinitions[key];
                string fieldType = field.FieldType.ToString();
                object value = fieldValues[key];
                if (fieldType == Decoded(1942008013))
                {
                    image.SetValueByName(field.ColumnName, value);
                }
            }
            return true;
        }

        private static string Decoded(int key)
        {
            return string.Intern(StringDecoder.Decode("", key));
        }
    }
}
