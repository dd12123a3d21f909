/*
 * Renders one archive's detail inside a DotNetNuke page, with paging across the archive's pages.
 * The host sets Archive and may call SetDisplayTemplate and SetColumnCount before the load stage.
 * OnInit registers the stylesheet and script and localizes the edit link. On the first request
 * only, OnLoad runs the literal's template text through ProcessCustomFields for the requested
 * page. It then shows the edit link to users who may manage the archive and sets up the pager,
 * which can use prebuilt SEO page URLs.
 */
using DotNetNuke;
using System;
using System.Web.UI.WebControls;
using GalvaRio.ContentManager.Components.Business;
using DotNetNuke.Web.Client.ClientResourceManagement;
using DotNetNuke.Services.Localization;
using ContentManager.TabModules;

namespace GalvaRio.ContentManager.Components.Templates
{
    public class ArchiveDetailTemplate : ContentManagerModuleBase
    {
        #region Private Variables

        /// <summary>
        /// Passed to ProcessCustomFields in OnLoad; it stays null unless SetDisplayTemplate runs
        /// first.
        /// </summary>
        private TabModuleSettings CurrentState;
        private int intColumnCount = 1;

        #endregion

        #region Controls

        protected HyperLink lnkEditArchive;
        protected GalvaRio.ContentManager.Controls.CMSPagingControl ctlPagingControl;
        protected Literal ArchiveDetail;

        #endregion

        #region Public Properties

        /// <summary>
        /// The getter is private, so only this control reads the archive it is given.
        /// </summary>
        public ArchiveInfo Archive { private get; set; }

        #endregion

        #region Private Properties

            /// <summary>
            /// ControlPath, then the local resource directory, then a trailing slash; this is the
            /// resource base used for the "hypEdit" lookup.
            /// </summary>
            private string LocalResourcesPath => String.Format("{0}{1}{2}", ControlPath, Localization.LocalResourceDirectory, "/");

        #endregion

        #region Internal Methods

            internal string GetSharedResourceFilePath() => ControlPath + Localization.LocalResourceDirectory + "/" +
                                                            Localization.LocalSharedResourceFile;

            internal void SetDisplayTemplate(TabModuleSettings settings)
            {
                CurrentState = settings;
            }

            internal void SetColumnCount(int columnCount)
            {
                intColumnCount = columnCount;
            }

        #endregion


        #region Event Handlers

        /// <summary>
        /// Page_Init runs when the control is initialized
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit (e);
            ctlPagingControl.ShowDisplayStatus = false;
            ClientResourceManager.RegisterStyleSheet(Page, ControlPath + "GalvarioCM.css");
            ClientResourceManager.RegisterScript(Page,ControlPath+"Script/Common.js");
            lnkEditArchive.Text = Localization.GetString("hypEdit", LocalResourcesPath);
        }
        /// <summary>
        /// Page_Load runs when the control is loaded
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {

            base.OnLoad (e);

            // Stays at page 1 when the query has no Page parameter.
            int intPage = 1;

            // On postback nothing here is rebuilt, so the literal, link and pager keep what the
            // first request set.
            if (IsPostBack == false)
            {

                if (Request.Params["Page"] != null)
                {
                    // Convert.ToInt32 throws FormatException for a non-numeric value; "?Page=3"
                    // yields 3.
                    intPage = Convert.ToInt32(Request.Params["Page"]);
                }

                //display archive detail
                ArchiveDetail.Text = ProcessCustomFields(ArchiveDetail.Text, Archive, CurrentState, intPage);

                //hot link
                if (Archive != null)
                {
                    // The link is shown only when CanManageArchive allows the current user on this
                    // portal.
                    if (CategoryAccess.CanManageArchive(UserId,Archive,PortalId) == false)
                    {
                        lnkEditArchive.Visible = false;
                    }
                    else
                    {
                        lnkEditArchive.Visible = true;
                        // The edit URL carries ArcId under the EditArchive key plus CategoryId, so
                        // the edit screen opens on this archive in its category.
                        lnkEditArchive.NavigateUrl = EditUrl("ArcId", Archive.ArcId.ToString(), "EditArchive", new[] { String.Format("CategoryId={0}", Archive.CategoryId) });
                    }
                }

                //paging
                ctlPagingControl.Visible = Archive.PageCount > 1;
                ctlPagingControl.Mode = DotNetNuke.UI.WebControls.PagingControlMode.URL;
                // With PageSize 1 each archive page counts as one record, so PageCount 4 gives
                // pager pages 1 to 4.
                ctlPagingControl.TotalRecords = Archive.PageCount;
                ctlPagingControl.PageSize = 1;
                // Highlights the page parsed from the query string, which is also the page
                // ProcessCustomFields rendered.
                ctlPagingControl.CurrentPage = intPage;
                ctlPagingControl.TabID = TabId;
                // Adds the archive id to pager links so that each page link returns to this same
                // archive.
                ctlPagingControl.QuerystringParams = GUtil.ArchiveId + "=" + Archive.ArcId;
                // The module setting decides whether the pager uses the PageUrls array built below
                // instead of query-string links.
                ctlPagingControl.UseModalString = GetModuleSettings().UsePageUrls();

                //paging
                if (ctlPagingControl.UseModalString)
                {
                    // Slot i holds the URL for page i+1.
                    var pageUrls = new string[Archive.PageCount];
                    // The category is loaded once and reused for every page in the loop.
                    var objCategory = new CategoryData.CategoryController().GetCategory(Archive.CategoryId, Archive.PortalID, false, "");

                    for (var i = 0;i<pageUrls.Length;i++)
                    {
                        // Runs for page i+1 just before the link is generated, so each URL is
                        // built after that page's SEO keywords are filled.
                        FillArchiveSEOKeywords(objCategory, Archive, i+1);

                        pageUrls[i] = GenerateArchiveLink(Archive, objCategory.ArchiveSEOLink);
                    }

                    ctlPagingControl.PageUrls = pageUrls;
                }
            }
        }
        #endregion
    }
}
