// Stand-in for DotNetNuke.Web.UI.WebControls and DotNetNuke.Web.UI.Utilities (DotNetNuke.Web.dll): DNN's
// wrappers of the Telerik controls, its image button and check box, and the file picker (a list of the
// portal's files with an upload box: an uploaded file is saved under the portal's home directory and picked;
// its Upload button sends the file by a full postback, also from inside an update panel, as DNN's does).
using System;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.FileSystem;
using Telerik.Web.UI;

namespace DotNetNuke.Web.UI.WebControls
{
    public class DnnTreeView : RadTreeView { }
    public class DnnTreeViewContextMenu : RadTreeViewContextMenu { }
    public class DnnGrid : RadGrid { }
    public class DnnComboBox : RadComboBox { }
    public class DnnProgressManager : RadProgressManager { }
    public class DnnProgressArea : RadProgressArea { }
    public class DnnImageButton : ImageButton
    {
        // DNN's icon of that key, when no image is given
        public string IconKey { get; set; }
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (string.IsNullOrEmpty(ImageUrl) && !string.IsNullOrEmpty(IconKey)) ImageUrl = "~/Icons/Sigma/" + IconKey + "_16X16_Standard.png";
        }
    }
    public class DnnCheckBox : CheckBox { }
    public class DnnScriptBlock : PlaceHolder { }

    public interface IDnnRibbonBarTool
    {
        string ToolName { get; set; }
        bool Visible { get; set; }
    }

    public class DnnFilePicker : CompositeControl, IPostBackDataHandler
    {
        DropDownList _files;
        FileUpload _upload;
        LinkButton _send;

        public bool UsePersonalFolder { get; set; }
        public string FileFilter { get; set; } = "";

        // the picked file, relative to the portal's home directory
        public string FilePath
        {
            get { EnsureChildControls(); return _files.SelectedValue; }
            set
            {
                EnsureChildControls();
                value = (value ?? "").Replace('\\', '/').TrimStart('/');
                if (value != "" && _files.Items.FindByValue(value) == null) _files.Items.Add(value);
                _files.ClearSelection();
                _files.Items.FindByValue(value).Selected = true;
            }
        }

        public int FileID
        {
            get
            {
                var file = FilePath == "" ? null : FileManager.Instance.GetFile(0, FilePath);
                return file == null ? -1 : file.FileId;
            }
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            string root = PathUtils.Instance.GetRootFolderMapPath(0);
            var filters = FileFilter.ToLowerInvariant().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            _files = new DropDownList { ID = "File" };
            _files.Items.Add(new ListItem("", ""));
            if (Directory.Exists(root))
                foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).Select(f => f.Substring(root.Length).Replace('\\', '/').TrimStart('/')).Where(f => f != "files.idx").OrderBy(f => f))
                    if (filters.Length == 0 || filters.Contains(Path.GetExtension(file).TrimStart('.').ToLowerInvariant())) _files.Items.Add(file);
            _upload = new FileUpload { ID = "Upload" };
            _send = new LinkButton { ID = "cmdUpload", Text = "Upload", CausesValidation = false };
            Controls.Add(_files);
            Controls.Add(_upload);
            Controls.Add(_send);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();
            var scriptManager = ScriptManager.GetCurrent(Page);
            if (scriptManager != null) scriptManager.RegisterPostBackControl(_send);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.RegisterRequiresPostBack(this);
        }

        public void RaisePostDataChangedEvent() { }

        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            EnsureChildControls();
            if (!_upload.HasFile) return false;
            var manager = FolderManager.Instance;
            var mapping = FolderMappingController.Instance.GetDefaultFolderMapping(0);
            var user = UserController.GetCurrentUserInfo();
            string folderPath = UsePersonalFolder && user.UserID >= 0 ? PathUtils.Instance.FormatFolderPath(PathUtils.Instance.GetUserFolderPathElement(user.UserID, PathUtils.UserFolderElement.Root)) + user.UserID + "/" : "";
            var folder = manager.GetFolder(0, folderPath) ?? manager.AddFolder(mapping, folderPath);
            var file = FileManager.Instance.AddFile(folder, Path.GetFileName(_upload.FileName), _upload.FileContent, true);
            FilePath = file.RelativePath;
            return false;
        }
    }
}

namespace DotNetNuke.Web.UI
{
    public class Utilities
    {
        public static string GetLocalizedString(string key)
        {
            return Services.Localization.Localization.GetString(key, Services.Localization.Localization.SharedResourceFile);
        }
    }
}
