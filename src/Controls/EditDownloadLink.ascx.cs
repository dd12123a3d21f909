/*
 * Edits a single download link, made of its text, its URL and hidden archive, link and order
 * values, for the active portal language. On the first request, OnLoad fetches the link named by
 * the request's link id through GetDownloadLink, which caches it in objLink, and DisplayLink
 * copies it into the controls. A host can push a link in through SetDownloadLink instead. On save,
 * cmdSave_Click rebuilds a new DownloadLinkInfo from the posted controls and hands it out through
 * the LinkSaved event. The control stores nothing itself.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Framework;
using DotNetNuke.Security;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.UserControls;

using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager.Controls
{
    public class EditDownloadLink : ContentManagerModuleBase
    {
        #region Private Members

        /// <summary>
        /// Starts at -1, meaning no link. The LinkId getter overwrites it whenever the request
        /// carries a link id.
        /// </summary>
        private int m_LinkId = -1;
        PortalSecurity security = new PortalSecurity();
        string _LocalResourceFile = "";

        internal event Add_Link LinkSaved;

        /// <summary>
        /// Holds the cached result of GetDownloadLink, or the value passed to SetDownloadLink.
        /// </summary>
        DownloadLinkInfo objLink = null;
        #endregion

        #region Private Methods
        private static PortalSettings PortalSettings
        {
            get { return PortalSettings.Current; }
        }

        internal string LocalSharedResourcePath
        {
            get
            {
                return "~/" + DotNetNuke.Services.Localization.Localization.LocalResourceDirectory +
                       "/" +
                       DotNetNuke.Services.Localization.Localization.LocalSharedResourceFile;
            }
        }

        /// <summary>
        /// Fetches the active portal language once and caches it in _LocalResourceFile. If the
        /// lookup returns an empty string, it runs again on the next read.
        /// </summary>
        private string cultureCode
        {
            get
            {
                if(_LocalResourceFile.Length == 0)
                    _LocalResourceFile = DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalSettings.PortalId);
                return _LocalResourceFile;
            }
        }

        private string docTypeCodeFromUrl
        {
            get
            {
                string s = "";
                // The while loop with a break runs at most once, so it acts as an if. With no
                // parameter, the result is an empty string.
                while (Request.Params[CommonVariables.DOCTYPECODE] != null)
                {
                    // Joins the scheme, "://", the host and the raw parameter with no separator
                    // between host and parameter.
                    s = Request.Url.Scheme + "://" + Request.Url.Host + Request.Params[CommonVariables.DOCTYPECODE];
                    break;
                }

                return s;
            }
        }

        private int UserInPortal
        {
            get
            {
                int value = -1;
                // Returns -1 when the parameter is absent. If it is present but not numeric,
                // TryParse has already set value to 0, so 0 is returned.
                while(Request.Params[CommonVariables.USERINPORT] != null
                    && int.TryParse(Request.Params[CommonVariables.USERINPORT], out value))
                {
                    value = Convert.ToInt32(Request.Params[CommonVariables.USERINPORT]);
                    break;
                }
                return value;
            }
        }

        /// <summary>
        /// When the request carries a link id, that value overrides any value given through the
        /// setter. A non-numeric id leaves m_LinkId at 0 because TryParse resets it.
        /// </summary>
        private int LinkId
        {
            get
            {
                if (Request.Params[CommonVariables.LINKID] != null &&
                    int.TryParse(Request.Params[CommonVariables.LINKID], out m_LinkId))
                {
                    m_LinkId = Convert.ToInt32(Request.Params[CommonVariables.LINKID]);
                }
                return m_LinkId;
            }

            set { m_LinkId = value; }
        }

        /// <summary>
        /// The first non-null lookup is cached, so repeated calls hit the database once. A null
        /// result is not cached and is looked up again on the next call.
        /// </summary>
        internal DownloadLinkInfo GetDownloadLink()
        {
            if (objLink == null)
            {
                objLink = TypeDocumentController.GetDownloadLinkByLinkId(LinkId, cultureCode, PortalSettings.PortalId);
            }
            return objLink;
        }

        /// <summary>
        /// Replaces the cached link and writes it into the controls at once. The value must not be
        /// null, because DisplayLink dereferences it.
        /// </summary>
        internal void SetDownloadLink(DownloadLinkInfo value)
        {
            objLink = value;
            DisplayLink(objLink);
        }
        
        #endregion
        #region Protected Controls
        protected LabelControl lblLinkText;
        protected TextBox txtLinkText;
        protected RequiredFieldValidator reqLinkTextValidator;
        protected LabelControl lblLinkUrl;
        protected TextBox txtLinkUrl;
        protected RequiredFieldValidator reqLinkUrlValidator;
        protected HtmlInputHidden hidArchiveId;
        protected HtmlInputHidden hidLinkId;
        protected HtmlInputHidden hidOrderIndex;
        protected HtmlGenericControl TypeFields;
        protected ValidationSummary ValidationSummary1;
        protected LinkButton cmdSave;
        #endregion
        #region Event Handlers
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);

            // Builds ControlPath + resource directory + "/EditDownloadLink.ascx.resx". It must be
            // set before any of the GetString calls below.
            LocalResourceFile = string.Format("{0}{1}/{2}.ascx.resx", ControlPath,
                                            Localization.LocalResourceDirectory, "EditDownloadLink");
            lblLinkText.Text = Localization.GetString("lblLinkText", LocalResourceFile);
            lblLinkText.HelpText = Localization.GetString("lblHelpMsg", LocalResourceFile);
            lblLinkUrl.Text = Localization.GetString("lblLinkUrl", LocalResourceFile);
            lblLinkUrl.HelpText = Localization.GetString("lblHelpMsg", LocalResourceFile);
            cmdSave.ValidationGroup = "saveLink";
            // The message is the field's label text followed by the "noValue" text.
            reqLinkTextValidator.ErrorMessage = Localization.GetString("lblLinkText", LocalResourceFile) +
                Localization.GetString("noValue", LocalResourceFile);
            reqLinkUrlValidator.ErrorMessage = Localization.GetString("lblLinkUrl", LocalResourceFile) +
                Localization.GetString("noValue", LocalResourceFile);
            cmdSave.Text = Localization.GetString("cmdSave", LocalResourceFile);


            cmdSave.Click += new EventHandler(cmdSave_Click);
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // Only the first request loads from storage. On postbacks the controls keep the posted
            // edits, so cmdSave_Click reads what the user typed.
            if (!IsPostBack)
            {
                while (GetDownloadLink() != null)
                {
                    DisplayLink(GetDownloadLink());
                    break;
                }
            }
        }

        /// <summary>
        /// The hidden fields carry the archive id, link id and order index across postbacks, so the
        /// save can rebuild the link without reloading it.
        /// </summary>
        private void DisplayLink(DownloadLinkInfo link )
        {
            txtLinkText.Text = link.LinkText;
            txtLinkUrl.Text = link.LinkUrl;
            hidArchiveId.Value = link.ArcID.ToString();
            hidLinkId.Value = link.LinkID.ToString();
            hidOrderIndex.Value = link.OrderIndex.ToString();
        }

        private void cmdSave_Click(Object sender, EventArgs e)
        {
            int orderindex;
            string errorMessage;
            DownloadLinkInfo info = new DownloadLinkInfo();

            // An empty hidden field yields -1, which marks a new link. A non-numeric value makes
            // Convert.ToInt32 throw.
            info.ArcID = hidArchiveId.Value.Length > 0 ? Convert.ToInt32(hidArchiveId.Value) : -1;
            info.LinkID = hidLinkId.Value.Length > 0 ? Convert.ToInt32(hidLinkId.Value) : -1;

            // An empty order index defaults to 1. A non-numeric one leaves TryParse's 0.
            if (hidOrderIndex.Value.Length > 0)
            {
                int.TryParse(hidOrderIndex.Value, out orderindex);
            }
            else
            {
                orderindex = 1;
            }

            info.OrderIndex = orderindex;
            info.DefaultCultureCode = cultureCode;
            info.CultureCode = cultureCode;

            info.PortalID = PortalSettings.PortalId;

            // An empty link text or an empty URL stops the save, and no event is raised.
            if (txtLinkText.Text.Trim().Length == 0)
            {
                errorMessage = Localization.GetString("notextlink", LocalResourceFile) +
                    Localization.GetString("validatorfix", LocalResourceFile);
            }
            else
            {
                info.LinkText = security.InputFilter(txtLinkText.Text.Trim(), PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoSQL);
                if (txtLinkUrl.Text.Trim().Length == 0)
                {
                    errorMessage = Localization.GetString("nolinkaddress", LocalResourceFile) +
                    Localization.GetString("validatorfix", LocalResourceFile);
                }
                else
                {
                    info.LinkUrl = security.InputFilter(txtLinkUrl.Text.Trim(), PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoSQL);

                    // With no subscriber the method returns and the form keeps its values.
                    // Otherwise the form is cleared before the event is raised, so a handler that
                    // calls SetDownloadLink repopulates it.
                    if (LinkSaved != null)
                    {
                        LinkEventArgs ArgsLink = new LinkEventArgs();
                        ArgsLink.link = info;

                        txtLinkText.Text = "";
                        txtLinkUrl.Text = "";
                        hidArchiveId.Value = "";
                        hidLinkId.Value = "";
                        hidOrderIndex.Value = "";
                        LinkSaved(this, ArgsLink);
                    }
                    else return;
                }
            }
        }

        /// <summary>
        /// Looks up the string in this control's resource file, which is only set once OnInit has
        /// run.
        /// </summary>
        public string LocalizeString(string StringName)
        {
            return Localization.GetString(StringName, LocalResourceFile);
        }

        #endregion


    }
}
