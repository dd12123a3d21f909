/*
 * Edits a document's metadata: the picked file, size, type, click count and last download time.
 * GetTypeDocument turns the controls into a new TypeDocumentInfo through CreateDocumentInfo, and
 * DisplayTypeDocument does the reverse. Size is stored as a number followed by a two-letter unit,
 * and both directions rely on that shape. The document id travels in a hidden field so it survives
 * the round trip.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Framework;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.WebControls;
using DotNetNuke.Web.UI.WebControls;
using GalvaRio.ContentManager.Components.Business;


namespace GalvaRio.ContentManager.Controls
{
    public class EditTypeDocument : ContentManagerModuleBase
    {
        #region Protected Controls
        protected UserControl lblDocument;
        protected DnnFilePicker documentPicker;
        protected UserControl lblSize;
        protected TextBox txtSize;
        protected DropDownList ddlSizeUnit;
        protected UserControl lblDocumentType;
        protected DropDownList ddlDocumentType;
        protected UserControl lblClicks;
        protected TextBox txtClicks;
        protected UserControl lblLastDownloadTime;
        protected TextBox txtLastDownloadTime;
        protected HtmlInputHidden hidArchiveId;
        protected HtmlInputHidden hidDocumentId;
        #endregion

        #region Private Methods

        internal string LocalResourceFilePath
        {
            get
            {
                return "~/" + DotNetNuke.Services.Localization.Localization.LocalResourceDirectory +
                       "/" +
                       DotNetNuke.Services.Localization.Localization.LocalSharedResourceFile;
            }
        }

        /// <summary>
        /// Values typed into the form come first. If the picked file exists, its extension and real
        /// size replace the chosen type and size.
        /// </summary>
        private TypeDocumentInfo CreateDocumentInfo(out string msg)
        {
            msg = "";
            TypeDocumentInfo newDoc = new TypeDocumentInfo();
            newDoc.FileType = ddlDocumentType.SelectedValue;

            int size = 0;
            if (txtSize.Text.Trim().Length > 0 && int.TryParse(txtSize.Text.Trim(), out size))
            {
                // The unit is appended directly, so 15 with "MB" gives "15MB".
                newDoc.Size = size + ddlSizeUnit.SelectedValue;
            }

            IFileInfo oFile;
            //Check whether the uploaded document exists
            if (!string.IsNullOrEmpty(documentPicker.FilePath))
            {
                // Every occurrence of the portal home directory, with its trailing slash trimmed,
                // is removed. For example, with "Portals/0/" as home, "Portals/0/docs/a.pdf"
                // becomes "/docs/a.pdf".
                newDoc.FileName = documentPicker.FilePath.Replace(PortalSettings.HomeDirectory.TrimEnd('/'), "");
                oFile = FileManager.Instance.GetFile(PortalId, newDoc.FileName);
                if (oFile != null)
                {
                    newDoc.FileType = oFile.Extension;

                    // Uses decimal (1000-based) thresholds and integer division. For example,
                    // 2,500,000 bytes gives "2MB", and 500 bytes gives "0KB". Every unit is two
                    // letters, which DisplayTypeDocument depends on.
                    if (Convert.ToInt32(oFile.Size) > 999999999)
                    {
                        newDoc.Size = (oFile.Size / 1000000000) + "GB";
                    }
                    else
                    {
                        if (oFile.Size > 999999)
                        {
                            newDoc.Size = (oFile.Size / 1000000) + "MB";
                        }
                        else
                        {
                            newDoc.Size = (oFile.Size / 1000) + "KB";
                        }
                    }
                }
            }

            newDoc.PortalID = PortalId;
            // Set to the current time on every call, so each save records a new upload time.
            newDoc.UploadTime = DateTime.Now;
            if (txtLastDownloadTime.Text.Trim().Length > 0)
            {
                // Text that is not a valid date makes Convert.ToDateTime throw.
                newDoc.LastDownloadTime = Convert.ToDateTime(txtLastDownloadTime.Text.Trim());
            }

            if (hidDocumentId.Value.Trim().Length > 0)
            {
                newDoc.DocumentID = Convert.ToInt32(hidDocumentId.Value.Trim());
            }
            else
            {
                // -1 marks a new document.
                newDoc.DocumentID = -1;
            }

            int clicks;
            // An empty or non-numeric entry gives 0 clicks.
            int.TryParse(txtClicks.Text.Trim(), out clicks);
            newDoc.Clicks = clicks;

            return newDoc;
        }

        #endregion

        #region Event Handlers
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);

            documentPicker.UsePersonalFolder = false;
            LocalResourceFile = string.Format("{0}{1}/{2}.ascx.resx", ControlPath, Localization.LocalResourceDirectory, "EditTypeDocument");
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Builds a fresh object from the current controls on each call, including a file-system
        /// lookup when a file is picked.
        /// </summary>
        internal TypeDocumentInfo GetTypeDocument()
        {
            string msg = "";
            TypeDocumentInfo _docInfo = CreateDocumentInfo(out msg);
            return _docInfo;
        }

        internal void DisplayTypeDocument(TypeDocumentInfo value)
        {
            if (!string.IsNullOrEmpty(value.FileName))
            {
                documentPicker.FilePath = value.FileName;
            }
            // Splits off the last two characters as the unit, so "15MB" becomes "15" and "MB".
            // Values of two characters or fewer leave the size controls unchanged.
            if (value.Size != null && value.Size.Length > 2)
            {
                txtSize.Text = value.Size.Substring(0, value.Size.Length - 2);
                ddlSizeUnit.SelectedValue = value.Size.Substring(value.Size.Length - 2);
            }

            // The value must match an item in the list, or ASP.NET throws.
            ddlDocumentType.SelectedValue = value.FileType;
            txtClicks.Text = value.Clicks.ToString();
            // DateTime.MinValue means the document was never downloaded, so the box is left empty.
            if (value.LastDownloadTime > DateTime.MinValue)
            {
                txtLastDownloadTime.Text = value.LastDownloadTime.ToString();
            }
            hidDocumentId.Value = value.DocumentID.ToString();
        }
        #endregion


    }
}
