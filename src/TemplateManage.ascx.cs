/*
 * Edits HTML template files on disk under the module's Templates folder. The user picks a
 * directory, a subdirectory and then a file from three linked drop-downs. Picking a file loads its
 * marker-delimited blocks (archive pattern, item pattern, style sheet, column count) into editors.
 * Save writes the edited text back into the same file, Add copies the selected file's text under a
 * new .html name, and Delete removes the selected file. Every file path is built from the three
 * selections and checked with IsInTemplateFolder before the file is touched. A palette of template
 * placeholders for the chosen content type is rebuilt on each file or type change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

using DotNetNuke;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Common;

using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// 控制面板
    /// </summary>
    public class TemplateManage : ContentManagerModuleBase
    {
        #region control declare
        /// <summary>
        /// Protected fields whose names match control IDs in the markup, so ASP.NET assigns the
        /// rendered controls to them before OnInit runs.
        /// </summary>
        protected DotNetNuke.Web.UI.WebControls.DnnScriptBlock RadScriptBlock1;
        protected HyperLink btnManageArchives;
        protected HyperLink btnManageCategories;
        protected HyperLink btnManageTypes;

        protected HyperLink btnManageTemplates;
        protected HyperLink btnManageOptions;
        protected HyperLink btnSyncronizeCulture;
        protected HyperLink btnManageLicence;
        protected UserControl lblTemplateName;
        protected TextBox txtTemplateName;
        protected LinkButton cmdAddTemplate;

        protected UserControl lblTemplateDirectory;
        protected DropDownList ddlTemplateDirectory;
        protected UserControl lblTemplateSubDirectory;
        protected DropDownList ddlTemplateSubDirectory;

        protected UserControl lblTemplate;
        protected DropDownList ddlTemplate;
        protected LinkButton cmdDeleteTemplate;

        protected UserControl lblArchiveTemplate;
        protected DropDownList ddlContentType;
        protected HtmlGenericControl archiveTemplateToken;
        protected DotNetNuke.UI.UserControls.TextEditor txtArchiveTemplate;

        protected HtmlGenericControl divColNum;
        protected UserControl lblColNum;
        protected TextBox txtColNum;
        protected RequiredFieldValidator rfvColNum;

        protected UserControl lblItemTemplate;
        protected HtmlGenericControl itemTemplateToken;
        protected DotNetNuke.UI.UserControls.TextEditor txtItemTemplate;

        protected UserControl lblTemplateStyle;
        protected TextBox txtStyleSheet;

        protected LinkButton cmdSave;
        #endregion
        /// <summary>
        /// Working lists for the token palette, filled by ArchiveTemplatePreviewBind during a
        /// single request. Each entry holds the token as its Text and the localized help string as
        /// its Value.
        /// </summary>
        private ArrayList contentStyleList = new ArrayList();
        private ArrayList columnStyleList = new ArrayList();
        private ArrayList iconStyleList = new ArrayList();
        private ArrayList sourceTokenList = new ArrayList();
        #region event handle
        /// <summary>
        /// OnInit事件处理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // The base class runs first, so ControlPath, EditUrl and the resource files are
            // available to the set-up below.
            base.OnInit(e);

            // Both token palettes start hidden through an inline style rather than Visible=false,
            // so their child controls are still rendered into the page.
            archiveTemplateToken.Style.Add("display", "none");
            itemTemplateToken.Style.Add("display", "none");
            // Handlers are wired in OnInit on every request, postbacks included. Without this,
            // ASP.NET would raise the change and click events with no handler attached.
            ddlTemplateDirectory.SelectedIndexChanged += new EventHandler(ddlTemplateDirectory_SelectedIndexChanged);
            ddlTemplateSubDirectory.SelectedIndexChanged += new EventHandler(ddlTemplateSubDirectory_SelectedIndexChanged);
            ddlTemplate.SelectedIndexChanged += new EventHandler(ddlTemplate_SelectedIndexChanged);
            ddlContentType.SelectedIndexChanged += new EventHandler(ContentType_SelectedIndexChanged);

            cmdAddTemplate.Click += new EventHandler(cmdAddTemplate_Click);
            cmdDeleteTemplate.Click += new EventHandler(cmdDeleteTemplate_Click);            
            cmdSave.Click += new EventHandler(cmdSave_Click);

            // The browser's confirm dialog returns false on Cancel, and returning that from
            // onclick stops the postback, so Add and Delete run only after the user confirms.
            cmdAddTemplate.Attributes.Add("onclick", "return confirm('Add this template?');");
            cmdDeleteTemplate.Attributes.Add("onclick", "return confirm('Delete this template?');");
            // Editor text is stored and read back unencoded, because it is spliced verbatim
            // between the HTML comment markers in the template file.
            txtArchiveTemplate.HtmlEncode = false;
            txtItemTemplate.HtmlEncode = false;
            txtArchiveTemplate.Mode = "RICH";

            // Builds the navigation bar. The first link goes back to the module's main view, and
            // each other link opens the module's edit control with that key.
            btnManageArchives.NavigateUrl = Globals.NavigateURL();
            btnManageCategories.NavigateUrl = EditUrl("", "", "Categories");
            btnManageTypes.NavigateUrl = EditUrl("", "", "Types");
            btnManageTemplates.NavigateUrl = EditUrl("", "", "Templates");
            btnManageOptions.NavigateUrl = EditUrl("", "", "Options");
            btnSyncronizeCulture.NavigateUrl = EditUrl("", "", "Culture");
            btnManageLicence.NavigateUrl = EditUrl("", "", "Licence");
        }
        private void ContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Content type values come from ContentTypeListBind, so they are type ids or "-1" for
            // the NotSet entry.
            int _typeId = Convert.ToInt32(ddlContentType.SelectedValue);
            ContentServices.ContentTypeController.GetContentType(_typeId, PortalId, PortalController.GetActivePortalLanguage(PortalId), true);
            // Rebuilds the token palette for the newly selected type.
            ArchiveTemplatePreviewBind();
        }
        /// <summary>
        /// Fills the content type list with every type that is not marked deleted and appends a
        /// NotSet entry with value "-1" at the end.
        /// </summary>
        private void ContentTypeListBind()
        {
            ddlContentType.Items.Clear();
            List<ContentTypeInfo> _types = ContentServices.ContentTypeController.GetContentTypeCollection(PortalId, PortalController.GetActivePortalLanguage(PortalId)).ToTypeList();
            for (int i = 0; i < _types.Count; i++)
            {
                if (_types[i].IsDeleted)
                    continue;

                // The item is added before its text is indented. ListItem is a reference type, so
                // the later prefixing still changes the entry in the list.
                ListItem item = new ListItem(_types[i].TypeName, _types[i].TypeId.ToString());
                ddlContentType.Items.Add(item);
                // Indents by nesting depth with two non-breaking spaces per level. For example, a
                // type at Level 2 named "News" becomes "&nbsp;&nbsp;&nbsp;&nbsp;News".
                for (int n = 0; n < _types[i].Level; n++)
                {
                    item.Text = "&nbsp;&nbsp;" + item.Text;
                }
            }
            ddlContentType.Items.Add(new ListItem("--" + Localization.GetString("NotSet", this.LocalResourceFile) + "--", "-1"));
        }
        /// <summary>
        /// Writes the editors back into the selected template file. The column count is validated
        /// only while its panel is visible. The file is then read, each marked block is swapped for
        /// the edited text, and the whole file is rewritten.
        /// </summary>
        private void cmdSave_Click(object sender, EventArgs e)
        {
            string _errorMessage = "";
            int _i;
            if (divColNum.Visible)
            {
                // An empty column count and a non-integer column count give different resource
                // messages. Both are followed by the shared ErrorHelp text.
                if (string.IsNullOrEmpty(txtColNum.Text.Trim()))
                {
                    _errorMessage = Localization.GetString("rfvColNum.ErrorMessage", LocalResourceFile) + Localization.GetString("ErrorHelp", SharedResourceFilePath());
                }
                else if (!int.TryParse(txtColNum.Text.Trim(), out _i))
                {
                    _errorMessage = Localization.GetString("Check_rfvColNum.ErrorMessage", LocalResourceFile) + Localization.GetString("ErrorHelp", SharedResourceFilePath());
                }
                
            }
            if (_errorMessage.Length > 0)
            {
                ShowErrorMessage(_errorMessage);
                // Marking the validator invalid makes the column count field show as failed along
                // with the message. Returning here leaves the file untouched.
                rfvColNum.IsValid = false;
                return;
            }

            string _fileName, _templateString;
            string _archiveToken, _itemToken, _styleToken;
            try
            {
                // The path is made from the directory ("\List" style, with a leading separator),
                // the subdirectory (same form), a "/" and the bare file name, all under the
                // module's Templates class folder.
                _fileName = Server.MapPath("~" + this.ControlPath + "Templates/" + TEMPLATE_CLASS_DIRECTORRY + ddlTemplateDirectory.SelectedValue + ddlTemplateSubDirectory.SelectedValue + "/" + ddlTemplate.SelectedValue);
                // Rejects any selection whose full path resolves outside the Templates class
                // folder before the file is opened or rewritten.
                if (!IsInTemplateFolder(_fileName))
                {
                    ShowErrorMessage(Localization.GetString("AddTemplateFail", this.LocalResourceFile));
                    return;
                }
                // These stay empty when the file does not exist yet, so nothing is read from it.
                _styleToken = "";
                _archiveToken = "";
                _itemToken = "";
                _templateString = "";
                if (File.Exists(_fileName))
                {
                    using (StreamReader sr = File.OpenText(_fileName))
                    {
                        _templateString = sr.ReadToEnd();
                        // Captures the current text of each block. The Replace calls below rely on
                        // it to find the exact old block, start marker through end marker, and
                        // swap in the new text.
                        _archiveToken = CategoryAccess.ExtractBetween(_templateString, "<!--ARCHIVE_TOKEN-->", "<!--ARCHIVE_TOKEN_END-->");
                        _styleToken = CategoryAccess.ExtractBetween(_templateString, "<!--TEMPLATE_STYLE_TOKEN-->", "<!--TEMPLATE_STYLE_TOKEN_END-->");
                        // Only templates in the List or Grid directory have a separate item block.
                        // The directory values keep their leading separator, hence the comparison
                        // with DirectorySeparatorChar + name.
                        if (Path.DirectorySeparatorChar + "List" == ddlTemplateDirectory.SelectedValue || Path.DirectorySeparatorChar + "Grid" == ddlTemplateDirectory.SelectedValue)
                        {
                            _itemToken = CategoryAccess.ExtractBetween(_templateString, "<!--ARCHIVE_ITEM_TOKEN-->", "<!--ARCHIVE_ITEM_TOKEN_END-->");
                        }
                        // The column count is replaced as the start marker plus the old value,
                        // leaving the end marker in place. For example,
                        // "<!--CONTENT_TEMPLATE_COLNUM_TOKEN-->3" becomes
                        // "<!--CONTENT_TEMPLATE_COLNUM_TOKEN-->4" when the box holds " 4 ".
                        if (_templateString.IndexOf("<!--CONTENT_TEMPLATE_COLNUM_TOKEN-->") != -1)
                        {
                            string _oldColNum = CategoryAccess.ExtractBetween(_templateString, "<!--CONTENT_TEMPLATE_COLNUM_TOKEN-->", "<!--CONTENT_TEMPLATE_COLNUM_TOKEN_END-->");
                            _templateString = _templateString.Replace("<!--CONTENT_TEMPLATE_COLNUM_TOKEN-->" + _oldColNum, "<!--CONTENT_TEMPLATE_COLNUM_TOKEN-->" + txtColNum.Text.Trim());
                        }
                    }
                }
                // File.CreateText truncates or creates the file. The reader above has already been
                // disposed, so the file is no longer open for reading here.
                using (StreamWriter sw = File.CreateText(_fileName))
                {
                    // Each block is replaced only where the exact old marker-plus-content sequence
                    // occurs. Text outside the markers is written back unchanged.
                    _templateString = _templateString.Replace("<!--ARCHIVE_TOKEN-->" + _archiveToken + "<!--ARCHIVE_TOKEN_END-->", "<!--ARCHIVE_TOKEN-->" + txtArchiveTemplate.Text + "<!--ARCHIVE_TOKEN_END-->");
                    _templateString = _templateString.Replace("<!--TEMPLATE_STYLE_TOKEN-->" + _styleToken + "<!--TEMPLATE_STYLE_TOKEN_END-->", "<!--TEMPLATE_STYLE_TOKEN-->" + txtStyleSheet.Text + "<!--TEMPLATE_STYLE_TOKEN_END-->");

                    if (Path.DirectorySeparatorChar + "List" == ddlTemplateDirectory.SelectedValue || Path.DirectorySeparatorChar + "Grid" == ddlTemplateDirectory.SelectedValue)
                        _templateString = _templateString.Replace("<!--ARCHIVE_ITEM_TOKEN-->" + _itemToken + "<!--ARCHIVE_ITEM_TOKEN_END-->", "<!--ARCHIVE_ITEM_TOKEN-->" + txtItemTemplate.Text + "<!--ARCHIVE_ITEM_TOKEN_END-->");

                    // WriteLine appends a line terminator after the template text on every save.
                    sw.WriteLine(_templateString);
                    ShowSuccessMessage(Localization.GetString("AddTemplateSuccess", this.LocalResourceFile));
                }
            }
            catch (Exception exc)
            {
                // Any read, write or path failure is logged through the platform's module
                // exception handler, and the user sees the generic failure message.
                Exceptions.ProcessModuleLoadException(this, exc);
                ShowErrorMessage(Localization.GetString("AddTemplateFail", this.LocalResourceFile));
                return;
            }

        }
        /// <summary>
        /// A new directory invalidates the subdirectory list, so it is rebound and set to its
        /// NotSet entry. The file list is not rebound here and keeps its previous items.
        /// </summary>
        private void ddlTemplateDirectory_SelectedIndexChanged(object sender, EventArgs e)
        {
            TemplateSubDirectoryBind();
            ddlTemplateSubDirectory.SelectedValue = "";
            ddlTemplate.SelectedValue = "";
        }
        private void ddlTemplateSubDirectory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty value is the NotSet entry, which empties the file list. Any other value
            // lists that subdirectory's files with NotSet selected.
            if (ddlTemplateSubDirectory.SelectedValue.Length > 0)
            {
                TemplateBind(ddlTemplateDirectory.SelectedValue + ddlTemplateSubDirectory.SelectedValue);
                ddlTemplate.SelectedValue = "";
            }
            else
                ddlTemplate.Items.Clear();
        }
        /// <summary>
        /// Lists the immediate subdirectories of the selected directory. Each entry keeps its
        /// leading separator, so it can be appended straight onto the directory path.
        /// </summary>
        private void TemplateSubDirectoryBind()
        {
            ddlTemplateSubDirectory.Items.Clear();
            string _path = Server.MapPath("~" + this.ControlPath + "Templates/" + TEMPLATE_CLASS_DIRECTORRY + ddlTemplateDirectory.SelectedValue);
            string[] _paths = Directory.GetDirectories(_path);
            for (int i = 0; i < _paths.Length; i++)
                _paths[i] = _paths[i].Substring(_paths[i].LastIndexOf(Path.DirectorySeparatorChar));

            ddlTemplateSubDirectory.DataSource = _paths;
            // DataBind replaces the list's items with the array, so the NotSet entry, with value
            // "", has to be appended afterwards and ends up last.
            ddlTemplateSubDirectory.DataBind();

            ddlTemplateSubDirectory.Items.Add(new ListItem("--" + Localization.GetString("NotSet", this.LocalResourceFile) + "--", ""));
        }
        /// <summary>
        /// Lists the files in the given directory-plus-subdirectory path, followed by a NotSet
        /// entry. If the folder does not exist, the current items are left unchanged.
        /// </summary>
        private void TemplateBind(string path)

        {
            string _path = Server.MapPath("~" + this.ControlPath + "Templates/" + TEMPLATE_CLASS_DIRECTORRY + path);
            if (Directory.Exists(_path))
            {
                string[] strs = Directory.GetFiles(_path);
                for (int i = 0; i < strs.Length; i++)
                    strs[i] = strs[i].Substring(strs[i].LastIndexOf(Path.DirectorySeparatorChar) + 1);

                ddlTemplate.DataSource = strs;
                ddlTemplate.DataBind();

                ddlTemplate.Items.Add(new ListItem("--" + Localization.GetString("NotSet", this.LocalResourceFile) + "--", ""));
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The lists are built only on the first request. On postbacks they are restored from
            // view state, so the user's selections survive.
            if (!Page.IsPostBack)
            {
                ContentTypeListBind();
                // "-1" is the NotSet entry added by ContentTypeListBind.
                ddlContentType.SelectedValue = "-1";
                TemplateBind();
                // "" selects the NotSet entry that TemplateBind appends after the directory names.
                ddlTemplateDirectory.SelectedValue = "";
            }
        }
        #endregion  

        #region preivew
        /// <summary>
        /// Builds the placeholder palette shown beside the editors. The common tokens always go
        /// into the archive palette. Field tokens come from the selected content type: field type 0
        /// gives column tokens and 1 gives source tokens, both shown in the archive palette, while
        /// 2 gives icon tokens, shown in the item palette.
        /// </summary>
        private void ArchiveTemplatePreviewBind()
        {
            // Only the archive palette is cleared before rebuilding.
            archiveTemplateToken.Controls.Clear();
            Literal _contentTitleLiteral = new Literal();
            _contentTitleLiteral.Text = "<div style=\"line-height:25px; font-size:14px; border-bottom:1px dotted black; font-weight:bold; font-color:black; float:left; width:100%;\">" + Localization.GetString("ContentPatternTokens", this.LocalResourceFile) + "</div>";
            archiveTemplateToken.Controls.Add(_contentTitleLiteral);
            #region common token
            // The 24 common tokens, each paired with its help text from the shared resource file.
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_CONTENT_TOKEN%%", Localization.GetString("SystemDataContentToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_DATE_TIME_TOKEN%%", Localization.GetString("SystemDataDateTimeToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_FLAG_TOKEN%%", Localization.GetString("SystemDataFlagToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_VOTE_INFO_TOKEN%%", Localization.GetString("SystemDataVoteInfoToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_IMAGE_TOKEN%%", Localization.GetString("SystemDataImageToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_IMAGE_SRC_TOKEN%%", Localization.GetString("SystemDataImageSrcToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_IMAGE_WIDTH_TOKEN%%", Localization.GetString("SystemDataImageWidthToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_IMAGE_HEIGHT_TOKEN%%", Localization.GetString("SystemDataImageHeightToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_DETAIL_URL_TOKEN%%", Localization.GetString("SystemDataDetailUrlToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_SUBPAGE_NUMBERS_TOKEN%%", Localization.GetString("SystemDataSubPageNumbersToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_COUNT_TOKEN%%", Localization.GetString("SystemDataCountToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_CON_NUM_TOKEN%%", Localization.GetString("SystemDataConNumToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%SYSTEM_DATA_ATTACH_TOKEN%%", Localization.GetString("SystemDataAttachToken.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%PAGE_FIRST_URL%%", Localization.GetString("PageFirstUrl.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%PAGE_GO%%", Localization.GetString("PageGo.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%PAGE_SELECT_BAR%%", Localization.GetString("PageSelectBar.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%PAGE_DEFAULT_BAR%%", Localization.GetString("PageDefaultBar.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%PAGE_OTHER_BAR%%", Localization.GetString("PageOtherBar.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%TOKEN_19%%", Localization.GetString("Token19.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%TOKEN_20%%", Localization.GetString("Token20.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%TOKEN_21%%", Localization.GetString("Token21.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%TOKEN_22%%", Localization.GetString("Token22.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%TOKEN_23%%", Localization.GetString("Token23.HelpInfo", SharedResourceFilePath())));
            contentStyleList.Add(new ListItem("%%TOKEN_24%%", Localization.GetString("Token24.HelpInfo", SharedResourceFilePath())));
            #endregion
            int _typeId = 0;
            // TOKEN_25 is listed only when the selected type is the module's default type. A
            // failed parse leaves _typeId at 0, so the NotSet entry ("-1") and unparsable values
            // get neither this token nor any field tokens.
            if (int.TryParse(ddlContentType.SelectedValue, out _typeId) && _typeId > 0 && GetModuleSettings().GetDefaultTypeId() == _typeId)
            {
                contentStyleList.Add(new ListItem("%%TOKEN_25%%", Localization.GetString("Token25.HelpInfo", SharedResourceFilePath())));
            }
            // This call also empties contentStyleList.
            AddToArchiveTemplateToken(contentStyleList);

            if (_typeId > 0)
            {
                ContentTypeInfo _contentType = ContentServices.ContentTypeController.GetContentType(_typeId, PortalId, PortalController.GetActivePortalLanguage(PortalId), true);

                // Each field definition supplies its own token text and help text. Fields with a
                // FieldType other than 0, 1 or 2 are skipped.
                foreach (ContentTypeFieldDefInfo _fieldDefInfo in _contentType.TypeFieldDefList)
                {
                    switch (_fieldDefInfo.FieldType)
                    {
                        case 0:
                            columnStyleList.Add(new ListItem(_fieldDefInfo.TemplateToken, _fieldDefInfo.HelpInfo));
                            break;
                        case 1:
                            sourceTokenList.Add(new ListItem(_fieldDefInfo.TemplateToken, _fieldDefInfo.HelpInfo));
                            break;
                        case 2:
                            iconStyleList.Add(new ListItem(_fieldDefInfo.TemplateToken, _fieldDefInfo.HelpInfo));
                            break;
                        default:
                            break;
                    }
                }
                // Row start and end markers are offered in the item palette only for the module's
                // default type.
                if (GetModuleSettings().GetDefaultTypeId() == _typeId)
                {
                    iconStyleList.Add(new ListItem("%%ROW_START%%", Localization.GetString("RowStart.HelpInfo", SharedResourceFilePath())));
                    iconStyleList.Add(new ListItem("%%ROW_END%%", Localization.GetString("RowEnd.HelpInfo", SharedResourceFilePath())));
                }
                // A section heading is added only when its list has entries, so an empty category
                // shows no heading.
                if (columnStyleList.Count > 0)
                {
                    Literal _columnTitleLiteral = new Literal();
                    _columnTitleLiteral.Text = "<div style=\"line-height:25px; font-size:14px; border-bottom:1px dotted black; font-weight:bold; font-color:black; float:left; width:100%;\">" + Localization.GetString("ColumnPatternTokens", this.LocalResourceFile) + "</div>";
                    archiveTemplateToken.Controls.Add(_columnTitleLiteral);
                    AddToArchiveTemplateToken(columnStyleList);
                }
                if (sourceTokenList.Count > 0)
                {
                    Literal _sourceTitleLiteral = new Literal();
                    _sourceTitleLiteral.Text = "<div style=\"line-height:25px; font-size:14px; border-bottom:1px dotted black; font-weight:bold; font-color:black; float:left; width:100%;\">" + Localization.GetString("SourcePatternTokens", this.LocalResourceFile) + "</div>";
                    archiveTemplateToken.Controls.Add(_sourceTitleLiteral);
                    AddToArchiveTemplateToken(sourceTokenList);
                }
                if (iconStyleList.Count > 0)
                {
                    Literal _iconTitleLiteral = new Literal();
                    _iconTitleLiteral.Text = "<div style=\"line-height:25px; font-size:14px; border-bottom:1px dotted black; font-weight:bold; font-color:black; float:left; width:100%;\">" + Localization.GetString("IconPatternTokens", this.LocalResourceFile) + "</div>";
                    // Icon tokens go into the item template palette rather than the archive
                    // palette.
                    itemTemplateToken.Controls.Add(_iconTitleLiteral);
                    AddToItemTemplateToken(iconStyleList);
                }

                // The paging heading and its help text are added whenever a content type is
                // selected, whether or not it has any fields.
                Literal _pageTitleLiteral = new Literal();
                Literal _pageHelpLiteral = new Literal();
                _pageTitleLiteral.Text = "<div style=\"line-height:25px; font-size:14px; border-bottom:1px dotted black; font-weight:bold; font-color:black; float:left; width:100%;\">" + Localization.GetString("PagePatternTokens", this.LocalResourceFile) + "</div>";
                _pageHelpLiteral.Text = "<div style=\"line-height:25px; font-size:14px; border-bottom:1px dotted black; font-weight:bold; font-color:black; float:left; width:100%;\">" + Localization.GetString("PagePatternTokens.Help", this.LocalResourceFile) + "</div>";
                archiveTemplateToken.Controls.Add(_pageTitleLiteral);
                archiveTemplateToken.Controls.Add(_pageHelpLiteral);
            }
        }
        /// <summary>
        /// Renders each entry as a grey label with the token as its text and the help string as its
        /// tooltip. Afterwards it clears contentStyleList, whichever list was passed in.
        /// </summary>
        private void AddToArchiveTemplateToken(ArrayList list)
        {
            foreach (ListItem _item in list)
            {
                Label _itemLabel = new Label();
                _itemLabel.Style.Add("background-color", "#d0d0d0");
                _itemLabel.Text = _item.Text;
                _itemLabel.ToolTip = _item.Value;
                archiveTemplateToken.Controls.Add(_itemLabel);
            }
            contentStyleList.Clear();
        }
        /// <summary>
        /// Same as AddToArchiveTemplateToken but adds green labels to the item palette. It also
        /// clears contentStyleList rather than the list passed in.
        /// </summary>
        private void AddToItemTemplateToken(ArrayList list)
        {
            foreach (ListItem _item in list)
            {
                Label _itemLabel = new Label();
                _itemLabel.Style.Add("background-color", "#99CC99");
                _itemLabel.Text = _item.Text;
                _itemLabel.ToolTip = _item.Value;
                itemTemplateToken.Controls.Add(_itemLabel);
            }
            contentStyleList.Clear();
        }

        #endregion

        #region load template & style
        /// <summary>
        /// Lists the top-level template directories, such as "\List" or "\Grid", with their leading
        /// separator kept, followed by a NotSet entry with value "".
        /// </summary>
        private void TemplateBind()
        {
            string _path = Server.MapPath("~" + this.ControlPath + "Templates/" + TEMPLATE_CLASS_DIRECTORRY);
            string[] strs = Directory.GetDirectories(_path);
            for (int i = 0; i < strs.Length; i++)
            {
                strs[i] = strs[i].Substring(strs[i].LastIndexOf(Path.DirectorySeparatorChar));
            }            
            ddlTemplateDirectory.DataSource = strs;
            ddlTemplateDirectory.DataBind();
            ddlTemplateDirectory.Items.Add(new ListItem("--" + Localization.GetString("NotSet", this.LocalResourceFile) + "--", ""));
        }
        /// <summary>
        /// Deletes the selected file only if it resolves inside the Templates class folder and
        /// exists. A failed delete is logged, not shown to the user. The file list is then rebound,
        /// and the selection and archive editor are reset in either case.
        /// </summary>
        private void cmdDeleteTemplate_Click(object sender, EventArgs e)
        {
            string _fileName = Server.MapPath("~" + this.ControlPath + "Templates/" + TEMPLATE_CLASS_DIRECTORRY + ddlTemplateDirectory.SelectedValue + ddlTemplateSubDirectory.SelectedValue + "/" + ddlTemplate.SelectedValue);
            if (IsInTemplateFolder(_fileName) && File.Exists(_fileName))
            {
                try
                {
                    File.Delete(_fileName);
                }
                catch (Exception exc)
                {
                    Exceptions.ProcessModuleLoadException(this, exc);
                }
            }
            TemplateBind(ddlTemplateDirectory.SelectedValue + ddlTemplateSubDirectory.SelectedValue);
            ddlTemplate.SelectedValue = "";
            txtArchiveTemplate.Text = "";
        }
        /// <summary>
        /// Creates or overwrites a template named by txtTemplateName in the current subdirectory.
        /// The selected file's text, or a minimal skeleton when nothing valid is selected, is used
        /// as the base, and its archive block is replaced with the editor text.
        /// </summary>
        private void cmdAddTemplate_Click(object sender, EventArgs e)
        {
            string _fileName = Server.MapPath("~" + this.ControlPath + "Templates/" + TEMPLATE_CLASS_DIRECTORRY + ddlTemplateDirectory.SelectedValue + ddlTemplateSubDirectory.SelectedValue + "/" + ddlTemplate.SelectedValue);
            string _archiveString, _templateString;
            _archiveString = "";
            // The skeleton has an empty archive block. With _archiveString left as "", the Replace
            // below matches the skeleton exactly and fills in the editor text.
            _templateString = "<!--ARCHIVE_TOKEN--><!--ARCHIVE_TOKEN_END-->";
            if (IsInTemplateFolder(_fileName) && File.Exists(_fileName))
            {
                using (StreamReader sr = File.OpenText(_fileName))
                {
                    _templateString = sr.ReadToEnd();
                    _archiveString = CategoryAccess.ExtractBetween(_templateString, "<!--ARCHIVE_TOKEN-->", "<!--ARCHIVE_TOKEN_END-->");
                }
            }
            // The target path reuses the current directory and subdirectory but takes the file
            // name from the text box.
            _fileName = Server.MapPath("~" + this.ControlPath + "Templates/" + TEMPLATE_CLASS_DIRECTORRY + ddlTemplateDirectory.SelectedValue + ddlTemplateSubDirectory.SelectedValue + "/" + txtTemplateName.Text.Trim());
            try
            {
                // The file is written only if it stays inside the Templates class folder and has
                // an .html extension, compared without regard to case. Otherwise the write is
                // skipped with no message.
                if (IsInTemplateFolder(_fileName) && Path.GetExtension(_fileName).Equals(".html", StringComparison.OrdinalIgnoreCase))
                {
                    // File.CreateText overwrites an existing file with the same name.
                    using (StreamWriter sw = File.CreateText(_fileName))
                    {
                        _templateString = _templateString.Replace("<!--ARCHIVE_TOKEN-->" + _archiveString + "<!--ARCHIVE_TOKEN_END-->", "<!--ARCHIVE_TOKEN-->" + txtArchiveTemplate.Text + "<!--ARCHIVE_TOKEN_END-->");
                        sw.WriteLine(_templateString);
                    }
                }
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
            TemplateBind(ddlTemplateDirectory.SelectedValue + ddlTemplateSubDirectory.SelectedValue);
            // FindByValue returns null when the name is not in the rebound list, and IndexOf(null)
            // gives -1, which clears the selection.
            ddlTemplate.SelectedIndex = ddlTemplate.Items.IndexOf(ddlTemplate.Items.FindByValue(txtTemplateName.Text.Trim()));
        }
        public void LoadSettings()
        {

            try
            {
                if ((Page.IsPostBack == false))
                {
                }
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }
        /// <summary>
        /// Loads the selected file into the editors. An empty value (NotSet) or a path outside the
        /// template folder leaves the editors as they were.
        /// </summary>
        private void ddlTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (ddlTemplate.SelectedValue.Length > 0)
            {
                string _fileName = Server.MapPath("~" + this.ControlPath + "Templates/" + TEMPLATE_CLASS_DIRECTORRY + ddlTemplateDirectory.SelectedValue + ddlTemplateSubDirectory.SelectedValue + "/" + ddlTemplate.SelectedValue);
                if (IsInTemplateFolder(_fileName) && File.Exists(_fileName))
                {
                    using (StreamReader sr = File.OpenText(_fileName))
                    {
                        string _templateString = sr.ReadToEnd();
                        // The column count field is shown only for templates that contain the
                        // column count marker, and cmdSave validates it only while shown.
                        if (_templateString.IndexOf("<!--CONTENT_TEMPLATE_COLNUM_TOKEN-->") != -1)
                        {
                            divColNum.Visible = true;
                            txtColNum.Text = CategoryAccess.ExtractBetween(_templateString, "<!--CONTENT_TEMPLATE_COLNUM_TOKEN-->", "<!--CONTENT_TEMPLATE_COLNUM_TOKEN_END-->");
                        }
                        else
                            divColNum.Visible = false;


                        txtArchiveTemplate.Text = CategoryAccess.ExtractBetween(_templateString, "<!--ARCHIVE_TOKEN-->", "<!--ARCHIVE_TOKEN_END-->");
                        // The item editor is filled only for List and Grid templates and is
                        // emptied for the others, matching what cmdSave writes back.
                        if (Path.DirectorySeparatorChar + "List" == ddlTemplateDirectory.SelectedValue || Path.DirectorySeparatorChar + "Grid" == ddlTemplateDirectory.SelectedValue)
                            txtItemTemplate.Text = CategoryAccess.ExtractBetween(_templateString, "<!--ARCHIVE_ITEM_TOKEN-->", "<!--ARCHIVE_ITEM_TOKEN_END-->");
                        else
                            txtItemTemplate.Text = "";
                    }

                    // The palette is rebuilt here because it depends on the selected content type,
                    // not on the file.
                    this.ArchiveTemplatePreviewBind();

                    // The file is opened a second time to read the style block into the style
                    // sheet box.
                    using (StreamReader sr1 = File.OpenText(_fileName))
                    {
                        string _templateString1 = sr1.ReadToEnd();
                        txtStyleSheet.Text = CategoryAccess.ExtractBetween(_templateString1, "<!--TEMPLATE_STYLE_TOKEN-->", "<!--TEMPLATE_STYLE_TOKEN_END-->");
                    }
                }
            }
        }
        /// <summary>
        /// Decides whether a path lies inside the Templates class folder. Both sides go through
        /// Path.GetFullPath, so "..\" segments are resolved before the comparison.
        /// </summary>
        private bool IsInTemplateFolder(string fileName)
        {
            // The base gets exactly one trailing separator. Without it,
            // "...\Templates\<class>X\a.html" would pass the prefix test for the folder
            // "...\Templates\<class>".
            string _base = Path.GetFullPath(Server.MapPath("~" + this.ControlPath + "Templates/" + TEMPLATE_CLASS_DIRECTORRY)).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(fileName).StartsWith(_base, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Decodes the HTML, rewrites src and href attribute values through the archive
        /// controller's NormalizeLinks using the portal home directory, then encodes the result
        /// again.
        /// </summary>
        private string ConvertContentUrls(string input)
        {
            string s = Server.HtmlDecode(input);
            s = ContentRendering.ArchiveController.NormalizeLinks(s, this.PortalSettings.HomeDirectory, "src=\"", PortalId);
            s = ContentRendering.ArchiveController.NormalizeLinks(s, this.PortalSettings.HomeDirectory, "href=\"", PortalId);
            return Server.HtmlEncode(s);
        }
        #endregion
        #region info string
        /// <summary>
        /// Looks up a localized string by key in this control's resource file, for use from the
        /// markup.
        /// </summary>
        public string GetConfirmString(string resourceKey)
        {
            return Localization.GetString(resourceKey, LocalResourceFile);
        }
        #endregion
    }
}
