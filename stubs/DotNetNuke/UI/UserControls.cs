// Stand-in for DotNetNuke.UI.UserControls (DotNetNuke.dll; DNN's ~/controls/*.ascx): the text editor (a text
// area; as in DNN its Text is HTML-encoded when HtmlEncode is on, the default), the label with help text
// (localized from ResourceKey with the module's resource file), and the link picker (a url, one of the
// portal's pages, or one of its files as "FileID=n").
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.Services.Localization;

namespace DotNetNuke.UI.UserControls
{
    public class TextEditor : UserControl
    {
        readonly TextBox _text = new TextBox { ID = "TextBox", TextMode = TextBoxMode.MultiLine, Rows = 12, Columns = 80 };

        /// <summary>
        /// This stub never reads Mode, DefaultMode or ChooseMode and always shows the plain text
        /// box, whereas DNN uses them to choose between the rich editor and the basic text area.
        /// </summary>
        public string Mode { get; set; } = "RICH";
        public string DefaultMode { get; set; } = "RICH";
        public bool ChooseMode { get; set; } = true;
        public bool HtmlEncode { get; set; } = true;
        // "T": the box holds plain text, given out as HTML
        public string TextRenderMode { get; set; } = "";
        public Unit Width { get { return _text.Width; } set { _text.Width = value; } }
        public Unit Height { get { return _text.Height; } set { _text.Height = value; } }

        public string Text
        {
            get
            {
                string html = TextRenderMode.StartsWith("T", StringComparison.OrdinalIgnoreCase) ? HttpUtility.HtmlEncode(_text.Text).Replace("\n", "<br />") : _text.Text;
                return HtmlEncode ? HttpUtility.HtmlEncode(html) : html;
            }
            set
            {
                string html = HtmlEncode ? HttpUtility.HtmlDecode(value ?? "") : value ?? "";
                _text.Text = TextRenderMode.StartsWith("T", StringComparison.OrdinalIgnoreCase) ? HttpUtility.HtmlDecode(html.Replace("<br />", "\n")) : html;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Controls.Add(_text);
        }
    }

    public class LabelControl : UserControl
    {
        public string Text { get; set; }
        public string HelpText { get; set; }
        public string ResourceKey { get; set; }
        public string ControlName { get; set; }
        public string Suffix { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            string text = Text, help = HelpText;
            if (!string.IsNullOrEmpty(ResourceKey))
            {
                Control parent = Parent;
                while (parent != null && !(parent is PortalModuleBase)) parent = parent.Parent;
                string file = parent == null ? Localization.SharedResourceFile : ((PortalModuleBase)parent).LocalResourceFile;
                text = text ?? Localization.GetString(ResourceKey + ".Text", file);
                help = help ?? Localization.GetString(ResourceKey + ".Help", file);
            }
            var target = string.IsNullOrEmpty(ControlName) || NamingContainer == null ? null : NamingContainer.FindControl(ControlName);
            // The help text only becomes a title attribute here, where DNN shows it in a help
            // pop-up beside the label.
            writer.Write("<label" + (target != null ? " for=\"" + target.ClientID + "\"" : "") + (string.IsNullOrEmpty(help) ? "" : " title=\"" + HttpUtility.HtmlAttributeEncode(help) + "\"") + ">" + text + Suffix + "</label>");
        }
    }

    public class UrlControl : UserControl
    {
        readonly RadioButtonList _type = new RadioButtonList { ID = "UrlType", RepeatDirection = RepeatDirection.Horizontal, AutoPostBack = true };
        readonly TextBox _url = new TextBox { ID = "Url" };
        readonly DropDownList _tabs = new DropDownList { ID = "Tab" };
        readonly DropDownList _files = new DropDownList { ID = "File" };

        public bool ShowUrls { get; set; } = true;
        public bool ShowTabs { get; set; } = true;
        public bool ShowFiles { get; set; } = true;
        public bool ShowImages { get; set; } = true;
        public bool ShowNone { get; set; }
        public bool ShowLog { get; set; }
        public bool ShowTrack { get; set; }
        public bool ShowNewWindow { get; set; }
        public bool Required { get; set; }
        public bool Log { get; set; }
        public bool Track { get; set; }
        public bool NewWindow { get; set; }
        public string FileFilter { get; set; } = "";
        public string Width { get; set; }

        // "U" url, "T" page, "F" file, "N" none
        public string UrlType
        {
            get { EnsureChildControls(); return _type.SelectedValue == "" ? "N" : _type.SelectedValue; }
            set { EnsureChildControls(); Select(_type, value); }
        }

        public string Url
        {
            get
            {
                EnsureChildControls();
                switch (UrlType)
                {
                    case "U": return _url.Text.Trim();
                    case "T": return _tabs.SelectedValue;
                    case "F":
                        var file = _files.SelectedValue == "" ? null : FileManager.Instance.GetFile(0, _files.SelectedValue);
                        return file == null ? "" : "FileID=" + file.FileId;
                    default: return "";
                }
            }
            set
            {
                EnsureChildControls();
                value = value ?? "";
                switch (Globals.GetURLType(value))
                {
                    case TabType.Tab: UrlType = "T"; Select(_tabs, value); break;
                    case TabType.File:
                        var file = FileManager.Instance.GetFile(int.Parse(value.Substring(7)));
                        UrlType = "F";
                        if (file != null) Select(_files, file.RelativePath);
                        break;
                    case TabType.Url: UrlType = "U"; _url.Text = value; break;
                    default: if (ShowNone) UrlType = "N"; break;
                }
            }
        }

        static void Select(ListControl list, string value)
        {
            var item = list.Items.FindByValue(value ?? "");
            if (item == null) return;
            list.ClearSelection();
            item.Selected = true;
        }

        protected override void CreateChildControls()
        {
            if (ShowUrls) _type.Items.Add(new ListItem("URL", "U"));
            if (ShowTabs) _type.Items.Add(new ListItem("Page", "T"));
            if (ShowFiles || ShowImages) _type.Items.Add(new ListItem("File", "F"));
            if (ShowNone) _type.Items.Add(new ListItem("None", "N"));
            // Pages and files always come from portal 0 here, unlike DNN, which lists those of the
            // current portal.
            foreach (var tab in TabController.GetPortalTabs(0, -1, false, "", true, false, true, false, false)) _tabs.Items.Add(new ListItem(tab.IndentedTabName, tab.TabID.ToString()));
            string root = PathUtils.Instance.GetRootFolderMapPath(0);
            var filters = FileFilter.ToLowerInvariant().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (Directory.Exists(root))
                foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).Select(f => f.Substring(root.Length).Replace('\\', '/').TrimStart('/')).Where(f => f != "files.idx").OrderBy(f => f))
                    if (filters.Length == 0 || filters.Contains(Path.GetExtension(file).TrimStart('.').ToLowerInvariant())) _files.Items.Add(file);
            if (_type.Items.Count > 0) _type.Items[0].Selected = true;
            if (!string.IsNullOrEmpty(Width)) _url.Width = _tabs.Width = _files.Width = Unit.Parse(Width);
            Controls.Add(_type);
            Controls.Add(_url);
            Controls.Add(_tabs);
            Controls.Add(_files);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            foreach (ListItem item in _type.Items) item.Enabled = item.Value == "U" ? ShowUrls : item.Value == "T" ? ShowTabs : item.Value == "F" ? ShowFiles || ShowImages : ShowNone;
            _url.Visible = UrlType == "U";
            _tabs.Visible = UrlType == "T";
            _files.Visible = UrlType == "F";
        }
    }
}
