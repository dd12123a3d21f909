/*
 * Lets a user edit or add one entry in an XML list of file extensions, each entry holding a
 * description and an icon image. On first load, OnLoad reads SPExtensions.xml from the SPBigImage
 * folder and, unless ExtID is "-1", fills the form from the entry whose fileName matches the
 * FileType parameter. On save, cmdSave_Click checks the inputs, stores an uploaded image in the
 * same folder, updates the matching entry or appends a new one, writes the file back and
 * redirects. Query values go into XPath only through ToXPathLiteral.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml;
using DotNetNuke.Security;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Services.Mail;

namespace GalvaRio.ContentManager.Controls
{
    public class SharePointExtension : ContentManagerModuleBase
    {
        /// <summary>
        /// Each handler that uses SPDoc reloads it from disk, so nothing carries over between
        /// requests.
        /// </summary>
        XmlDocument SPDoc;
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            //Define the file, without it the localization will not work.
            this.LocalResourceFile = "~/DesktopModules/ContentManager/Controls/App_LocalResources/SharePointExtension.ascx.resx";

            Convert.ToInt16(Request.Params["ExtID"]);

            this.hlCancel.NavigateUrl = this.ModuleContext.EditUrl("");

            //Wire up the save button
            this.cmdSave.Click += new EventHandler(this.cmdSave_Click);
        }
        private void cmdSave_Click(object sender, EventArgs e)
        {
            String wFileName = this.fuSelectFile.PostedFile.FileName;
            // Keeps only the part after the last backslash, so a client path such as
            // C:\pics\icon.png becomes icon.png; GetFileName then drops any forward-slash path.
            // The result is empty when no file was posted.
            wFileName = System.IO.Path.GetFileName(wFileName.Substring(wFileName.LastIndexOf("\\") + 1));

            if (this.txtSPExtension.Text.Trim().Length == 0)
            {
                this.ShowErrorMessage(Localization.GetString("NoExtension.Text", this.LocalResourceFile));
                return;
            }

            // ExtID "-1" marks a new entry, which must have an icon; edits may keep the stored
            // one.
            if (Request.Params["ExtID"] == "-1" && wFileName.Length == 0)
            {
                this.ShowErrorMessage(Localization.GetString("NoFile.Text", this.LocalResourceFile));
                return;
            }

            // Without a dot, LastIndexOf gives -1, so the whole name becomes the extension. The
            // cases below are case-sensitive, so "PNG" falls to default.
            String wExt = wFileName.Substring(wFileName.LastIndexOf(".") + 1);
            switch (wExt)
            {
                case "jpeg":
                case "jpg":
                case "gif":
                case "png":
                    this.fuSelectFile.PostedFile.SaveAs(SPBigImage + wFileName);
                    break;
                default:
                    if (Request.Params["ExtID"] == "-1")
                    {
                        this.ShowErrorMessage(Localization.GetString("InvalidFile.Text", this.LocalResourceFile));
                        return;
                    }
                    break;
            }

            SPDoc = new System.Xml.XmlDocument();
            // A null resolver keeps Load from fetching external DTDs or entities.
            SPDoc.XmlResolver = null;
            SPDoc.Load(SPBigImage + "SPExtensions.xml");
            XmlNode wRootNode = SPDoc.SelectSingleNode("SPExtensions");

            // The entry is found by the incoming FileType, not the edited text, so changing the
            // extension rewrites fileName in place. If no entry matches, the else branch appends a
            // new one.
            XmlNode wExtNode = wRootNode.SelectSingleNode("//SPExtension[@fileName=" + ToXPathLiteral(Request.Params["FileType"]) + "]");
            if (wExtNode != null)
            {
                wExtNode.Attributes["fileName"].Value = txtSPExtension.Text.Trim();

                // An empty name means nothing was uploaded, so the stored icon stays.
                if (wFileName.Length > 0)
                {
                    wExtNode.Attributes["icon"].Value = wFileName;
                }

                wExtNode.Attributes["description"].Value = txtSPExtDesc.Text;
            }
            else
            {
                wExtNode = SPDoc.CreateElement("SPExtension");
                XmlAttribute wAttrFileName = SPDoc.CreateAttribute("fileName");
                wAttrFileName.Value = txtSPExtension.Text.Trim();
                wExtNode.Attributes.Append(wAttrFileName);
                XmlAttribute wAttrDescription = SPDoc.CreateAttribute("description");
                wAttrDescription.Value = txtSPExtDesc.Text;
                wExtNode.Attributes.Append(wAttrDescription);

                XmlAttribute wAttrIcon = SPDoc.CreateAttribute("icon");
                wAttrIcon.Value = wFileName;
                wExtNode.Attributes.Append(wAttrIcon);
                wRootNode.AppendChild(wExtNode);
            }

            SPDoc.Save(SPBigImage + "SPExtensions.xml");
            String wReturnCommand = HttpUtility.UrlDecode(Request.Params["ReturnURL"]);
            // Only a local path is accepted. It must start with one "/" and not with "//" or "/\",
            // because browsers read those as a host. Anything else falls back to the cancel link.
            if (wReturnCommand == null || !wReturnCommand.StartsWith("/") || wReturnCommand.StartsWith("//") || wReturnCommand.StartsWith("/\\"))
            {
                wReturnCommand = hlCancel.NavigateUrl;
            }
            Response.Redirect(wReturnCommand);
        }
        /// <summary>
        /// Page_Load runs when the control is loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                SPDoc = new System.Xml.XmlDocument();
                SPDoc.XmlResolver = null;
                SPDoc.Load(SPBigImage + "SPExtensions.xml");
                XmlNode wRootNode = SPDoc.SelectSingleNode("SPExtensions");
                // The break makes this loop run at most once, so it acts as an if: the form is
                // filled only when ExtID is absent or differs from "-1".
                while (Request.Params["ExtID"] == null || Request.Params["ExtID"] != "-1")
                {
                    txtSPExtension.Text = Request.Params["FileType"];

                    XmlNode wExtNode = wRootNode.SelectSingleNode("//SPExtension[@fileName=" + ToXPathLiteral(Request.Params["FileType"]) + "]");
                    imSPIcon.ImageUrl = GetSPFileIcon(wExtNode.Attributes["fileName"].Value);
                    txtSPExtDesc.Text = wExtNode.Attributes["description"].Value;
                    break;
                };
            };
        }

        /// <summary>
        /// XPath 1.0 strings have no escape character, so the quote style is chosen from the
        /// content. For example, O'Neil"s becomes concat('O',"'",'Neil"s'). Null becomes '', which
        /// matches only an empty fileName.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (value == null)
            {
                return "''";
            }
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        protected System.Web.UI.HtmlControls.HtmlGenericControl divSharepoint;
        protected System.Web.UI.UserControl lblSPExtension;
        protected System.Web.UI.WebControls.TextBox txtSPExtension;
        protected System.Web.UI.UserControl lblSPExtDesc;
        protected System.Web.UI.WebControls.TextBox txtSPExtDesc;
        protected System.Web.UI.UserControl lblSPIcon;
        protected System.Web.UI.WebControls.Image imSPIcon;
        protected System.Web.UI.UserControl lblSelectIcon;
        protected System.Web.UI.WebControls.FileUpload fuSelectFile;
        protected System.Web.UI.WebControls.LinkButton cmdSave;
        protected System.Web.UI.WebControls.HyperLink hlCancel;
    }
}
