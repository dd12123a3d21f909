/*
 * Edits one image record of a content archive and hands the result to subscribers instead of
 * storing it. OnInit builds extra input fields from the category's content type, adds their
 * validators and wires the save button. OnLoad fills every input from the stored image on the
 * first request only. cmdSave_Click builds a new TypeImageInfo from the hidden fields and inputs,
 * derives a thumbnail path, and reads each extra field through ValidateFields. It then clears the
 * form and raises ImageSaved. fieldControls and fieldDefinitions share their keys (control IDs),
 * so BuildTypeFields must fill them before BindImage, ValidateFields or the post-save reset can
 * reach any extra field.
 */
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
        /// <summary>
        /// Created in cmdSave_Click just before thumbnail resizing and null until the first save.
        /// </summary>
        private ImageManagerControl imageManager;
        /// <summary>
        /// Maps each extra field's control ID to its input control, filled by BuildTypeFields;
        /// BindImage, ValidateFields and the post-save reset iterate it.
        /// </summary>
        private Hashtable fieldControls = new Hashtable();
        /// <summary>
        /// Holds the field definition for each key of fieldControls, so a control and its
        /// definition are always looked up by the same ID.
        /// </summary>
        private Hashtable fieldDefinitions = new Hashtable();
        /// <summary>
        /// Collects the parsed value of each extra field that produced one, keyed by control ID,
        /// for ValidateFields to copy into the image afterwards.
        /// </summary>
        private Hashtable fieldValues = new Hashtable();
        /// <summary>
        /// Required CheckBoxList controls by ID; they get a CustomValidator with client script in
        /// AddCheckBoxListValidators, because RequiredFieldValidator cannot target a CheckBoxList.
        /// </summary>
        private Hashtable checkBoxLists = new Hashtable();
        private PortalSecurity portalSecurity = new PortalSecurity();
        /// <summary>
        /// An empty string means the active portal language has not been fetched yet;
        /// CurrentLanguage fills it on first use.
        /// </summary>
        private string currentLanguage = "";
        /// <summary>
        /// Starts at -1 for no image; the ImageId property writes parsed request values into this
        /// field.
        /// </summary>
        private int imageId = -1;
        private TypeImageInfo currentImage;

        /// <summary>
        /// Raised by cmdSave_Click only after every check passes and only when at least one handler
        /// is attached.
        /// </summary>
        internal event Add_Image ImageSaved;

        private static PortalSettings CurrentPortalSettings
        {
            get { return PortalSettings.Current; }
        }

        internal string GetLocalResourceFile()
        {
            // Combines the module folder with the localization library's resource directory and
            // shared file names.
            return "~/DesktopModules/ContentManager/" + Localization.LocalResourceDirectory + "/" + Localization.LocalSharedResourceFile;
        }

        /// <summary>
        /// Fetched once per control instance, then reused by both culture fields that cmdSave_Click
        /// sets.
        /// </summary>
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

        /// <summary>
        /// With no CategoryId parameter this returns -1; a present but non-numeric value returns 0,
        /// because int.TryParse sets its out argument to 0 on failure. For example "7" gives 7 and
        /// "x" gives 0.
        /// </summary>
        private int CategoryId
        {
            get
            {
                int categoryId = -1;
                if (Request.Params["CategoryId"] != null)
                {
                    if (int.TryParse(Request.Params["CategoryId"], out categoryId))
                    {
                        categoryId = Convert.ToInt32(Request.Params["CategoryId"]);
                    }
                }
                return categoryId;
            }
        }

        /// <summary>
        /// Same rule as CategoryId for the ArcId parameter: absent gives -1, non-numeric gives 0.
        /// </summary>
        private int ArchiveId
        {
            get
            {
                int archiveId = -1;
                if (Request.Params["ArcId"] != null)
                {
                    if (int.TryParse(Request.Params["ArcId"], out archiveId))
                    {
                        archiveId = Convert.ToInt32(Request.Params["ArcId"]);
                    }
                }
                return archiveId;
            }
        }

        /// <summary>
        /// Unlike the other two, this stores into the imageId field, so an absent parameter returns
        /// whatever the field already holds (-1 at first) and a non-numeric one sets it to 0.
        /// </summary>
        private int ImageId
        {
            get
            {
                if (Request.Params["ImageId"] != null)
                {
                    if (int.TryParse(Request.Params["ImageId"], out imageId))
                    {
                        imageId = Convert.ToInt32(Request.Params["ImageId"]);
                    }
                }
                return imageId;
            }
        }

        /// <summary>
        /// Looks up the image by ImageId, ArchiveId, portal and active language and caches it; a
        /// null result is not cached, so the next call queries again.
        /// </summary>
        internal TypeImageInfo GetCurrentImage()
        {
            if (currentImage == null)
            {
                currentImage = TypeImageService.GetTypeImageByImageId(ImageId, CurrentPortalSettings.PortalId, ArchiveId, PortalController.GetActivePortalLanguage(CurrentPortalSettings.PortalId));
            }
            return currentImage;
        }

        /// <summary>
        /// Replaces the cached image and immediately pushes it into the inputs, so the extra fields
        /// must already have been built.
        /// </summary>
        internal void SetCurrentImage(TypeImageInfo value)
        {
            currentImage = value;
            BindImage(currentImage);
        }

        /// <summary>
        /// Rebuilds TypeFields from the category's content type: one panel per field definition,
        /// holding a label and an input. The rich content field gets a TextEditor inside an
        /// UpdatePanel; others come from CreateFieldControl. All validators use the SaveImage
        /// group, so only cmdSave triggers them. Each control's ID becomes the key in both
        /// hashtables; two fields with the same ID would make Hashtable.Add throw
        /// ArgumentException.
        /// </summary>
        internal void BuildTypeFields()
        {
            TypeFields.Controls.Clear();
            CategoryInfo category = new CategoryController().GetCategory(CategoryId, CurrentPortalSettings.PortalId, false, "");
            ContentTypeInfo contentType = ContentTypeController.GetContentType(category.ContentTypeId, CurrentPortalSettings.PortalId, PortalController.GetActivePortalLanguage(CurrentPortalSettings.PortalId), false);
            // No content type means no extra fields; the fixed title, caption and picture inputs
            // still work.
            if (contentType == null)
            {
                return;
            }

            ContentTypeFieldDefController fieldController = new ContentTypeFieldDefController();
            List<ContentTypeFieldDefInfo> fields = fieldController.GetTypeFieldsByTypePath(contentType.TypePath, 2, CurrentPortalSettings.PortalId, PortalController.GetActivePortalLanguage(CurrentPortalSettings.PortalId));
            foreach (ContentTypeFieldDefInfo field in fields)
            {
                Panel fieldPanel = new Panel();
                fieldPanel.CssClass = "TypeField";
                LabelControl fieldLabel = (LabelControl)LoadControl(PathSystemScript + "controls/LabelControl.ascx");
                fieldLabel.Text = field.DisplayName + "：";
                // Blank or whitespace-only help text falls back to the display name, so every
                // label shows some help.
                fieldLabel.HelpText = field.HelpInfo.Trim() == "" ? field.DisplayName : field.HelpInfo;
                fieldPanel.Controls.Add(fieldLabel);

                if (field.SystemName == DefaultContentField.CONTENT)
                {
                    TextEditor editor = (TextEditor)LoadControl(PathSystemScript + "controls/TextEditor.ascx");
                    editor.HtmlEncode = false;
                    editor.Width = 500;
                    editor.Height = 400;
                    editor.TextRenderMode = "Raw";
                    editor.ChooseMode = true;
                    editor.Mode = "RICH";

                    // ChildrenAsTriggers lets postbacks raised inside the editor refresh just this
                    // panel.
                    UpdatePanel updatePanel = new UpdatePanel();
                    updatePanel.ChildrenAsTriggers = true;
                    Panel editorPanel = new Panel();
                    editorPanel.CssClass = "EditorContainer";
                    editorPanel.Controls.Add(editor);
                    updatePanel.ContentTemplateContainer.Controls.Add(editorPanel);
                    // The editor's ID is the field definition ID, and that string is the key
                    // shared by fieldControls and fieldDefinitions.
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
                    // Matching is by exact runtime type name, so only plain TextBox and
                    // DropDownList inputs get a RequiredFieldValidator here.
                    if (field.IsRequired && (controlTypeName == "TextBox" || controlTypeName == "DropDownList"))
                    {
                        RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                        requiredValidator.ControlToValidate = fieldControl.ID;
                        requiredValidator.CssClass = "NormalRed";
                        requiredValidator.Text = "*";
                        requiredValidator.ValidationGroup = "SaveImage";
                        requiredValidator.ErrorMessage = field.DisplayName + Localization.GetString("_RequriedValidatorText.Text", LocalResourceFile);
                        fieldPanel.Controls.Add(requiredValidator);
                    }
                    else if (field.IsRequired && controlTypeName == "CheckBoxList")
                    {
                        // Deferred to AddCheckBoxListValidators, which needs the list's ClientID
                        // and parent panel.
                        checkBoxLists.Add(fieldControl.ID, fieldControl);
                    }

                    // The four validation types get a pattern check; the pattern comes from
                    // GetDisplayNameKey, the same source ValidateFields matches against on the
                    // server.
                    if (field.SystemName == DefaultValidationType.URL
                        || field.SystemName == DefaultValidationType.Email
                        || field.SystemName == DefaultValidationType.DateTime
                        || field.SystemName == DefaultValidationType.Number)
                    {
                        RegularExpressionValidator formatValidator = new RegularExpressionValidator();
                        formatValidator.ControlToValidate = fieldControl.ID;
                        formatValidator.ValidationExpression = ContentTypeFieldDefController.GetDisplayNameKey(field.SystemName);
                        formatValidator.CssClass = "NormalRed";
                        formatValidator.Text = "*";
                        formatValidator.ValidationGroup = "SaveImage";
                        formatValidator.ErrorMessage = field.DisplayName + Localization.GetString("_RegularValidatorText.Text", LocalResourceFile);
                        fieldPanel.Controls.Add(formatValidator);
                    }

                    fieldControls.Add(fieldControl.ID, fieldControl);
                    fieldDefinitions.Add(fieldControl.ID, field);
                }

                TypeFields.Controls.Add(fieldPanel);
            }
        }

        /// <summary>
        /// Called from OnInit after BuildTypeFields has filled checkBoxLists. For each required
        /// list it appends a CustomValidator, whose client function name is "check" plus the list's
        /// ClientID, and the script defining that function, both to the list's own panel.
        /// </summary>
        private void AddCheckBoxListValidators()
        {
            foreach (string key in checkBoxLists.Keys)
            {
                ContentTypeFieldDefInfo field = (ContentTypeFieldDefInfo)fieldDefinitions[key];
                CheckBoxList checkBoxList = (CheckBoxList)checkBoxLists[key];

                CustomValidator validator = new CustomValidator();
                validator.CssClass = "NormalRed";
                validator.ClientValidationFunction = "check" + checkBoxList.ClientID;
                validator.Text = "*";
                validator.ValidationGroup = "SaveImage";
                validator.ErrorMessage = field.DisplayName + Localization.GetString("_MultiListSelectedRequiredValidatorText.Text", LocalResourceFile);
                checkBoxList.Parent.Controls.Add(validator);

                LiteralControl script = new LiteralControl();
                script.Text = BuildCheckBoxListScript(checkBoxList);
                checkBoxList.Parent.Controls.Add(script);
            }
        }

        /// <summary>
        /// Builds the client check by testing each generated checkbox element, whose IDs are the
        /// list's ClientID, an underscore and the item index. A list with ClientID "L" and three
        /// items tests L_0, L_1 and L_2. The result is valid when at least one is checked. Items
        /// are counted when the script is built, so items added later are not tested. When none is
        /// checked, jQuery shows the last paragraph in the first div sibling of the validated
        /// element's parent.
        /// </summary>
        private string BuildCheckBoxListScript(CheckBoxList checkBoxList)
        {
            string lineBreak = "\r\n";
            StringBuilder script = new StringBuilder();
            script.Append("<script type=\"text/javascript\">");
            script.Append(lineBreak);
            script.Append("function check" + checkBoxList.ClientID + "(sender, args){");
            script.Append(lineBreak);
            script.Append("args.IsValid=false;" + lineBreak + "var checkedCount=0;");
            script.Append(lineBreak + "var chkObj=document.getElementById(sender.controltovalidate);" + lineBreak);
            script.Append(lineBreak + "");
            for (int index = 0; index < checkBoxList.Items.Count; index++)
            {
                script.Append(lineBreak);
                script.Append("if(document.getElementById('" + checkBoxList.ClientID + "_" + index.ToString() + "').checked){checkedCount=checkedCount+1;}");
            }
            script.Append(lineBreak);
            script.Append("if(checkedCount>0){");
            script.Append(lineBreak);
            script.Append("args.IsValid=true;");
            script.Append(lineBreak);
            script.Append("}");
            script.Append(lineBreak);
            script.Append("else{");
            script.Append(lineBreak);
            script.Append(" $(chkObj).parent().siblings('div:eq(0)').children('p:last-child').show();");
            script.Append(lineBreak + "}" + lineBreak + "}" + lineBreak);
            script.Append("</script>");
            return script.ToString();
        }

        protected override void OnInit(EventArgs e)
        {
            // The extra fields are created before base.OnInit so they are in the tree before view
            // state and posted values are loaded, letting their entries survive postbacks.
            BuildTypeFields();
            base.OnInit(e);
            // LocalResourceFile is reassigned here; the label texts and title message below read
            // this control's own resx file.
            LocalResourceFile = string.Format("{0}{1}/{2}.ascx.resx", ControlPath, Localization.LocalResourceDirectory, "EditTypeImage");
            ((LabelControl)lblImageTitle).Text = Localization.GetString("lblImageTitle", LocalResourceFile);
            ((LabelControl)lblImageTitle).HelpText = Localization.GetString("lblImageTitle.Help", LocalResourceFile);
            ((LabelControl)lblCaption).Text = Localization.GetString("lblCaption", LocalResourceFile);
            ((LabelControl)lblCaption).HelpText = Localization.GetString("lblCaption.Help", LocalResourceFile);
            ((LabelControl)lblPicture).Text = Localization.GetString("lblPicture", LocalResourceFile);
            ((LabelControl)lblPicture).HelpText = Localization.GetString("lblPicture.Help", LocalResourceFile);
            reqTitleValidator.ValidationGroup = "SaveImage";
            cmdSave.ValidationGroup = "SaveImage";
            // Must run after BuildTypeFields, which fills checkBoxLists, and the lists must
            // already be placed in their panels.
            AddCheckBoxListValidators();
            reqTitleValidator.ErrorMessage = Localization.GetString("lblImageTitle", LocalResourceFile) + Localization.GetString("noValue", LocalResourceFile);
            cmdSave.Click += new EventHandler(cmdSave_Click);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Binding only on the first request keeps posted user input from being overwritten by
            // stored values on postback.
            if (!IsPostBack)
            {
                if (GetCurrentImage() != null)
                {
                    BindImage(GetCurrentImage());
                }
            }
        }

        /// <summary>
        /// Copies the image into the fixed inputs and the hidden fields. The hidden fields carry
        /// archive ID, image ID, order index and default flag across the round trip, because
        /// cmdSave_Click rebuilds the image from them rather than from the cached object. The extra
        /// fields are then bound one by one through BindImageFieldControl.
        /// </summary>
        private void BindImage(TypeImageInfo image)
        {
            txtTitle.Text = image.Title;
            txtCaption.Text = image.Caption;
            Picture.FilePath = image.FileName;
            hidArchiveId.Value = image.ArchiveID.ToString();
            hidImageId.Value = image.ImageID.ToString();
            hidOrderIndex.Value = image.OrderIndex.ToString();
            // Written as lowercase "true" or "false", the exact text cmdSave_Click compares
            // against.
            hidIsDefaultImage.Value = image.IsDefaultImage ? "true" : "false";
            foreach (object key in fieldControls.Keys)
            {
                ContentTypeFieldDefController.BindImageFieldControl((Control)fieldControls[key], (ContentTypeFieldDefInfo)fieldDefinitions[key], image);
            }
        }

        private void cmdSave_Click(object sender, EventArgs e)
        {
            TypeImageInfo image = new TypeImageInfo();
            // An empty hidden value becomes -1; a non-numeric one would make Convert.ToInt32 throw
            // FormatException.
            image.ArchiveID = hidArchiveId.Value.Length > 0 ? Convert.ToInt32(hidArchiveId.Value) : -1;
            image.ImageID = hidImageId.Value.Length > 0 ? Convert.ToInt32(hidImageId.Value) : -1;

            // Defaults to 1 when the hidden value is empty; a non-numeric value becomes 0 through
            // int.TryParse.
            int orderIndex = 1;
            if (hidOrderIndex.Value.Length > 0)
            {
                int.TryParse(hidOrderIndex.Value, out orderIndex);
            }
            image.OrderIndex = orderIndex;
            image.IsDefaultImage = hidIsDefaultImage.Value == "true";
            image.DefaultCultureCode = CurrentLanguage;
            image.CultureCode = CurrentLanguage;
            image.PortalID = CurrentPortalSettings.PortalId;

            string errorMessage = "";
            // The picture is checked first, so no thumbnail is looked up or resized when none was
            // chosen.
            if (Picture.FilePath == null || Picture.FilePath.Length == 0)
            {
                errorMessage = Localization.GetString("lblPicture", LocalResourceFile) + Localization.GetString("noValue", LocalResourceFile);
                // the editor saves inside its update panel: its validation summary is where the user reads why
                Page.Validators.Add(new CustomValidator { IsValid = false, ValidationGroup = "SaveImage", ErrorMessage = errorMessage });
                return;
            }

            // Backslashes become forward slashes; the same path is stored as FileName and passed
            // to FileManager to find the file.
            string filePath = Picture.FilePath.Replace("\\", "/");
            imageManager = new ImageManagerControl(CurrentPortalSettings.PortalId, CurrentPortalSettings.ActiveTab.TabID);
            image.FileName = filePath;

            string extension = Path.GetExtension(image.FileName).Replace(".", "");
            // Inserts "_thumb" before the extension, so "gallery/photo.jpg" gives
            // "gallery/photo_thumb.jpg". A path with no dot makes LastIndexOf return -1 and
            // Substring throw.
            string thumbnail = image.FileName.Substring(0, image.FileName.LastIndexOf(".")) + "_thumb." + extension;
            if (!File.Exists(thumbnail))
            {
                IFileInfo file = FileManager.Instance.GetFile(CurrentPortalSettings.PortalId, filePath);
                if (file != null)
                {
                    // The second size is scaled from the file's proportions against 60: a file 800
                    // wide and 600 high gives 800 * (60 / 600) = 80. When FileManager finds no
                    // file, the derived name is kept unchanged.
                    thumbnail = imageManager.ResizeImageFile(CurrentPortalSettings.HomeDirectory + filePath, 60, Convert.ToInt32(file.Width * (60d / file.Height)), Path.GetFileName(thumbnail));
                }
            }

            // Prefixes the portal home directory only when it is missing, so a path that already
            // starts with it is not doubled.
            if (!thumbnail.StartsWith(CurrentPortalSettings.HomeDirectory))
            {
                thumbnail = CurrentPortalSettings.HomeDirectory + thumbnail;
            }
            image.Thumnail = thumbnail;

            // A title that trims to empty ends the save here, before any extra field is read.
            if (txtTitle.Text.Trim().Length == 0)
            {
                errorMessage = Localization.GetString("lblImageTitle", LocalResourceFile) + Localization.GetString("noValue", LocalResourceFile);
                return;
            }

            image.Title = txtTitle.Text.Trim();
            image.Caption = txtCaption.Text;
            // A failing validator added to the page carries the field message to the SaveImage
            // validation summary.
            if (!ValidateFields(image, out errorMessage))
            {
                Page.Validators.Add(new CustomValidator { IsValid = false, ValidationGroup = "SaveImage", ErrorMessage = errorMessage });
                return;
            }

            // Without a subscriber nothing further happens and the form stays filled. With one,
            // the fixed inputs and hidden fields are cleared first. Each extra field is then reset
            // through BindArchiveFieldControl with a null source, so the control is ready for
            // another image. The new image object travels in args and holds none of the cleared
            // inputs.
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

        /// <summary>
        /// Looks up a key in this control's current LocalResourceFile.
        /// </summary>
        public string LocalizeString(string StringName)
        {
            return Localization.GetString(StringName, LocalResourceFile);
        }

        /// <summary>
        /// For each extra field, maps the system name to a kind from 0 to 12 and reads the control
        /// as the matching type. It filters or parses the input and keeps a non-null result in
        /// fieldValues. A missing value on a required field returns false at once with that
        /// message. Format and parse errors only record a message and the loop goes on, so a later
        /// error replaces an earlier one. Collected values are copied into the image afterwards,
        /// and the result is true only when no message was recorded.
        /// </summary>
        private bool ValidateFields(TypeImageInfo image, out string message)
        {
            message = "";
            string requiredMessage = Localization.GetString("IsRequiredMessage", LocalResourceFile);
            string formatMessage = Localization.GetString("Error1", LocalResourceFile);
            string invalidMessage = Localization.GetString("InvalidEntry", LocalResourceFile);

            foreach (string key in fieldControls.Keys)
            {
                Control control = (Control)fieldControls[key];
                ContentTypeFieldDefInfo field = (ContentTypeFieldDefInfo)fieldDefinitions[key];
                string systemName = field.SystemName;
                string text = "";
                object value = null;

                if (systemName != null)
                {
                    // The name-to-kind table is built once and kept in the static LookupTables
                    // holder, so later calls and requests reuse it.
                    if (LookupTables.LookupTable02 == null)
                    {
                        Dictionary<string, int> table = new Dictionary<string, int>(13);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.starSingleLineTextBox, 0);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.starSingleLineTextBoxSelection, 1);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.starSingleLineTextBoxOrDropDownListWithEntry, 2);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.starMultipleLineTextBox, 3);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.starMultipleLineRich0TextBox, 4);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.numericTextboxInteger, 5);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.numericTextbox, 6);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.dateTextbox, 7);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.datetimeTextbox, 8);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.starDropdownlist, 9);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.starCheckBoxList, 10);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.starRadioButtonlist, 11);
                        table.Add(ContentTypeFieldDefController.BELMEVELConstants.starCheckbox, 12);
                        LookupTables.LookupTable02 = table;
                    }

                    int fieldKind;
                    // A system name missing from the table leaves value null: the field fails if
                    // required and is skipped otherwise.
                    if (LookupTables.LookupTable02.TryGetValue(systemName, out fieldKind))
                    {
                        switch (fieldKind)
                        {
                            case 0:
                            case 1:
                                text = ((TextBox)control).Text.Trim();
                                // Plain text is stripped of both markup and script; the rich
                                // editor in case 4 filters scripting only, so its HTML formatting
                                // survives.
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
                                    // The same pattern source as the client-side
                                    // RegularExpressionValidator, so both sides check the same
                                    // format.
                                    string pattern = ContentTypeFieldDefController.GetDisplayNameKey(field.SystemName);
                                    if (Regex.IsMatch(text, pattern))
                                    {
                                        value = text;
                                    }
                                    else
                                    {
                                        // Value stays null here, so if the field is required the
                                        // required message replaces this one and the method
                                        // returns false.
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
                                    text = Convert.ToString(((DotNetNuke.UI.WebControls.DateEditControl)control).Value).Trim();
                                    if (text.Length > 0)
                                    {
                                        // Only dates after the minimum date count, and the time
                                        // part is dropped from the stored value.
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
                                    text = Convert.ToString(((DotNetNuke.UI.WebControls.DateTimeEditControl)control).Value).Trim();
                                    if (text.Length > 0)
                                    {
                                        // Unlike case 7, the full date and time is kept.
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
                                // Joins the text, not the value, of each selected item with "||"
                                // and cuts the trailing separator: selecting A and C gives "A||C".
                                foreach (ListItem item in ((CheckBoxList)control).Items)
                                {
                                    if (item.Selected)
                                    {
                                        text = text + item.Text + "||";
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
                                // A checkbox always yields true or false, never null, so the
                                // required check below never fails for it.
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

            // Only definitions whose FieldType prints as "2" are copied, each written to the image
            // property named by ColumnName.
            foreach (string key in fieldValues.Keys)
            {
                ContentTypeFieldDefInfo field = (ContentTypeFieldDefInfo)fieldDefinitions[key];
                string fieldType = field.FieldType.ToString();
                object value = fieldValues[key];
                if (fieldType == "2")
                {
                    image.SetValueByName(field.ColumnName, value);
                }
            }
            // Any recorded format or parse message makes the result false, even though all
            // required fields had values.
            return message.Length == 0;
        }

        private static string Decoded(int key)
        {
            return string.Intern(StringDecoder.Decode("", key));
        }
    }
}
