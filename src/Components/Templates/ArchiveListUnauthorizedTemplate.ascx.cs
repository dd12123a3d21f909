/*
 * Renders a text block for an archive list by replacing category tokens in a literal's markup and
 * HTML-decoding the result. The hosting code passes in the category and archive settings through
 * the two internal setters. These must be called before the load phase, because OnLoad reads the
 * stored category. Rendering runs only on the first request, and on postbacks the literal's text
 * is left untouched.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Localization;


namespace GalvaRio.ContentManager.Components.Templates
{
    public class ArchiveListUnauthorizedTemplate : ContentManagerModuleBase
    {
        #region Controls
        public Literal ArchiveListInfo;
        protected DotNetNuke.UI.WebControls.PagingControl ctlPagingControl;
        protected Literal litTwoColSeperator;
        protected HiddenField hidCol;
        #endregion

        #region Private Members
        /// <summary>
        /// App-relative path to the shared localization resource file, joined from the portal's
        /// local resource directory and shared resource file name.
        /// </summary>
        internal string LocSharedPath
        {
            get { return "~/" + Localization.LocalResourceDirectory + "/" + Localization.LocalSharedResourceFile; }
        }

        private global::CategoryData.CategoryController _categoryController;
        private CategoryInfo _category;
        private global::ContentManager.Caching.TabModuleSettingsCache _archiveSetting;
        #endregion

        public ArchiveListUnauthorizedTemplate()
        {
            _categoryController = new global::CategoryData.CategoryController();
        }

        #region Internal Methods

        /// <summary>
        /// Must be called before OnLoad; otherwise the token replacer is built with a null
        /// category.
        /// </summary>
        internal void SetCategory(CategoryInfo category)
        {
            _category = category;
        }

        internal void SetArchiveSettings(global::ContentManager.Caching.TabModuleSettingsCache archiveSetting)
        {
            _archiveSetting = archiveSetting;
        }

        #endregion

        #region Event Handlers

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipping postbacks keeps the replacement from running again over text that was
            // already rendered.
            if (!IsPostBack)
            {
                ArchiveListInfo.Text = LiquidStringRender(ArchiveListInfo.Text, _category);
            }
        }
        #endregion

        #region Private Methods
        private string LiquidStringRender(string htmlString, CategoryInfo category)
        {
            global::CategoryTokens.CategoryTokenReplacer liquidClass = new global::CategoryTokens.CategoryTokenReplacer(category);
            string renderedHtml = htmlString;
            // Tokens are replaced first and the combined text is then HTML-decoded, so entities in
            // the template or in token values come out as real markup.
            renderedHtml = Server.HtmlDecode(liquidClass.ReplaceTokenText(renderedHtml));
            return renderedHtml;
        }
        #endregion
    }
}
