/*
 * Renders an archive's detail text for a viewer without access, by running the Literal's current
 * text through ProcessCustomFields with the archive and display settings. The owner must assign
 * Archive and call SetDisplayOptions before the load phase, because both fields start null and
 * BindItem reads them then. The text is bound only on the first request, so postbacks keep
 * whatever the Literal already holds.
 */
using ContentManager.TabModules;

namespace GalvaRio.ContentManager.Components.Templates
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Linq;

    using DotNetNuke;
    using DotNetNuke.Security;
    using DotNetNuke.Entities.Users;
    using DotNetNuke.Entities.Portals;
    using DotNetNuke.Framework;
    using DotNetNuke.Services.Localization;

    using GalvaRio.ContentManager.Components;
    using GalvaRio.ContentManager.Components.Business;
    using GalvaRio.ContentManager.Components.Settings;
    using DotNetNuke.Common.Utilities;
    using DotNetNuke.Entities.Modules;
	using DotNetNuke.Common;

    public class ArchiveDetailUnauthorizedTemplate : ContentManagerModuleBase
    {
        #region private variables
        private ArchiveInfo _archive = null;
        private TabModuleSettings _settings = null;
        private int bindingStatus = 1;
        #endregion

        protected HyperLink lnkEditArchive;
        protected Literal ArchiveDetail;

        #region private methods

        private string BindItem()
        {
            // The Literal's existing text serves as the template, so whatever it holds before load
            // is what gets processed and replaced.
            string text = ArchiveDetail.Text;
            return ProcessCustomFields(text, _archive, _settings, 1);
        }

        #endregion

        #region public properties

        /// <summary>
        /// 设置文章的对象
        /// </summary>
        public ArchiveInfo Archive
        {
            set
            {
                _archive = value;
            }
        }

		internal string GetSharedResourceFilePath()
		{
			// Prefixes a decoded string to the localization resource directory and the shared
			// resource file name, joined with a slash.
			return Lookup.StringDecoder.rGmboZA89FE("", 896900784) + Localization.LocalResourceDirectory + "/" + Localization.LocalSharedResourceFile;
		}

        internal void SetDisplayOptions(TabModuleSettings settings)
        {
            _settings = settings;
        }

        internal void SetDisplayMode(int mode)
        {
            bindingStatus = mode;
        }

        #endregion

        #region Event Handlers

        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                ArchiveDetail.Text = BindItem();
            }
        }
        #endregion
    }
}
