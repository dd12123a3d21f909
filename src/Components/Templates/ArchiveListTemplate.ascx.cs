/*
 * Renders one page of archive entries in a repeater, with a paging control below it. The host
 * passes in the entry list, page size, current page, total count, tab id and token settings
 * through the setters before Load. On the first request, OnLoad binds the repeater, configures the
 * paging control and builds its query string from request parameters. Each bound item gets its
 * tokens replaced, edit and comment links shown according to permissions, and a clearing div after
 * every Nth item. Item commands look up the archive and redirect to its permalink.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Host;
using GalvaRio.ContentManager.Components;
using GalvaRio.ContentManager.Controls;
using DotNetNuke.UI.Modules;
using CategoryData;
using ContentRendering;
using ContentManager.Caching;

namespace GalvaRio.ContentManager.Components.Templates
{

    public class ArchiveListTemplate : ContentManagerModuleBase
    {
        
        #region Controls

        public Repeater ArchiveList;
        protected CMSPagingControl ctlPagingControl;
        protected Literal litColSeperator;
        protected HiddenField hidCol;

        #endregion

        #region Private Members

        private CategoryController objCategoryController = new CategoryController();
        
        /// <summary>
        /// Number of items per visual row. It starts at 1 and is overwritten in OnLoad from hidCol.
        /// It is used as a divisor in ArchiveList_ItemDataBound, so a value of 0 would throw
        /// DivideByZeroException there.
        /// </summary>
        private int _intColumns = 1;
        private int _intEditCategoryID;
        /// <summary>
        /// Despite its name, this is a running count of bound items, starting at 0, not an archive
        /// identifier.
        /// </summary>
        private int _intArchiveId = 0;
        private int _intPageSize = 20;
        private int _intCurPageID = 1;
        private int _intTotalResults = 0;
        private CategoryInfo _objCategorySource;
        private TabModuleSettingsCache _objTokenReplace;
        /// <summary>
        /// Must be assigned through ArchiveListSource before OnLoad, because OnLoad binds it and
        /// reads its Count.
        /// </summary>
        private System.Collections.ArrayList _ArchiveListSource;
        private int _intTabId;

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the path of the local resource file that ArchiveList_ItemDataBound reads the
        /// NumCommentFormat string from. The path is relative to this control's template directory.
        /// </summary>
        private string LocalizedModalThankYouMessageResourceFile()
        {
            return this.TemplateSourceDirectory + "/" + Localization.LocalResourceDirectory + "/CompletionModalData.ascx";
        }

        internal string SharedResourceFile()
        {
            return "~/DesktopModules/ContentManager/" + Localization.LocalResourceDirectory + "/" + Localization.LocalSharedResourceFile;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// These setters and the two write-only properties below only store values. They must be
        /// called before OnLoad, which reads them when it binds and configures paging.
        /// </summary>
        internal void SetCategoryId(int value)
        {
            _intEditCategoryID = value;
        }

        internal void SetCurrentPage(int value)
        {
            _intCurPageID = value;
        }

        internal void SetPageSize(int value)
        {
            _intPageSize = value;
        }

        internal void SetTotalRecords(int value)
        {
            _intTotalResults = value;
        }

        internal void SetFormatOptions(TabModuleSettingsCache value)
        {
            _objTokenReplace = value;
        }

        #endregion

        #region Public Properties

        public System.Collections.ArrayList ArchiveListSource
        {
            set { _ArchiveListSource = value; }
        }

        public int TabId
        {
            set { _intTabId = value; }
        }

        #endregion
        #region Event Handeling
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }
        override protected void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                // Reads the column count from hidCol's value, passing "[" and "]" to
                // ExtractBetween and converting the result to an int. Columns must be known before
                // DataBind, because binding raises ItemDataBound, which uses it.
                _intColumns = Convert.ToInt32(CategoryAccess.ExtractBetween(hidCol.Value, "[", "]"));
                ArchiveList.DataSource = _ArchiveListSource;
                ArchiveList.DataBind();
                // Hides paging when the page has no entries, while still applying the settings
                // below.
                this.ctlPagingControl.Visible = (_ArchiveListSource.Count > 0);
                this.ctlPagingControl.Mode = DotNetNuke.UI.WebControls.PagingControlMode.URL;
                this.ctlPagingControl.TotalRecords = _intTotalResults;
                this.ctlPagingControl.PageSize = _intPageSize;
                this.ctlPagingControl.CurrentPage = _intCurPageID;

                this.ctlPagingControl.TabID = _intTabId;

                // Only one query string form is chosen, in this order: page plus CategoryId (with
                // searchText if present), then searchText alone, then TagId, then CategoryId
                // alone. Each branch returns, so later branches never overwrite an earlier one.
                // Request values are URL-encoded before being embedded.
                if (Request.Params["page"] != null && Request.Params["CategoryId"] != null)
                {
                    if (Request.Params["searchText"] != null)
                    {
                        this.ctlPagingControl.QuerystringParams = "CategoryId=" + HttpUtility.UrlEncode(Request.Params["CategoryId"]) + "&page=" + HttpUtility.UrlEncode(Request.Params["page"]) + "&searchText=" + HttpUtility.UrlEncode(Request.Params["searchText"]);
                        return;
                    }
                    this.ctlPagingControl.QuerystringParams = "CategoryId=" + HttpUtility.UrlEncode(Request.Params["CategoryId"]) + "&page=" + HttpUtility.UrlEncode(Request.Params["page"]);
                    return;
                }
                else if (Request.Params["searchText"] != null)
                {
                    this.ctlPagingControl.QuerystringParams = "searchText=" + HttpUtility.UrlEncode(Request.Params["searchText"]);
                    return;
                }
                else if (Request.Params["TagId"] != null)
                {
                    this.ctlPagingControl.QuerystringParams = "TagId=" + HttpUtility.UrlEncode(Request.Params["TagId"]);
                    return;
                }
                else if (Request.Params["CategoryId"] != null)
                {
                    // In the CategoryId-only branch the value is parsed as an integer, so a
                    // non-numeric CategoryId throws FormatException rather than being passed
                    // through.
                    _intEditCategoryID = Convert.ToInt32(Request.Params["CategoryId"]);
                    ctlPagingControl.QuerystringParams = "CategoryId=" + _intEditCategoryID;
                    ctlPagingControl.UseModalString = GetModuleSettings().UsePageUrls();

                    if (this.ctlPagingControl.UseModalString)
                    {

                        // Ceiling division for the page count. For example, 45 results with page
                        // size 20 gives 45 % 20 = 5, so 2 + 1 = 3 pages, while 40 results gives
                        // exactly 2. A page size of 0 would throw here.
                        int intTotalPages = (_intTotalResults % _intPageSize == 0) ? (_intTotalResults / _intPageSize) : (_intTotalResults / _intPageSize) + 1;
                        string[] strPageUrls = new string[intTotalPages];

                        // The category is loaded once for all page links, with an empty language
                        // argument, unlike item binding, which passes the active portal language.
                        CategoryInfo objC = new CategoryController().GetCategory(_intEditCategoryID, this.PortalId, false, "");
                        // Page numbers are 1-based, so slot 0 holds the URL for page 1.
                        // FillCategorySEOKeywords runs for each page number before that page's
                        // link is generated.
                        for (int intNow = 0; intNow < strPageUrls.Length; intNow++)
                        {
                            FillCategorySEOKeywords(objC, intNow + 1);
                            strPageUrls[intNow] = GenerateCategoryLink(objC, intNow + 1);
                        }

                        this.ctlPagingControl.PageUrls = strPageUrls;
                    }
                }
            }
        }
        public void ArchiveList_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows are skipped. The counter is incremented first, so
            // the first entry counts as 1.
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                _intArchiveId = _intArchiveId + 1;
                Literal litContents = (Literal) e.Item.FindControl("litContents");
                HyperLink hypComments = (HyperLink)e.Item.FindControl("hypAddComment");
                HyperLink hypEditArchive = (HyperLink)e.Item.FindControl("hypEditArchive");
                if (e.Item.DataItem != null)
                {
                    // The literal's text from the item template is taken as the token template,
                    // and its contents are replaced with the processed result for this entry.
                    litContents.Text = ProcessArchiveTokens(litContents.Text, (ArchiveInfo)(e.Item.DataItem), _objTokenReplace);
                }
                ArchiveInfo dataitem = (ArchiveInfo) e.Item.DataItem;
                // Entries whose content type matches the SharePoint content type setting skip this
                // block entirely, leaving the edit link's visibility as declared in the markup.
                if (dataitem != null && dataitem.ContentTypeId != GetModuleSettings().GetSharePointContentTypeId())
                {
                    // Check if user may manage the archive then show link to edit
                    if (CategoryAccess.CanManageArchive(UserId, dataitem, PortalId) && hypEditArchive != null)
                    {
                        hypEditArchive.Visible = true;
                        // The edit URL carries ArcId, the EditArchive control key, and the entry's
                        // CategoryId and current page. This lets the edit screen point back to the
                        // same listing page.
                        hypEditArchive.NavigateUrl = ModuleContext.EditUrl("ArcId", dataitem.ArcId.ToString(), "EditArchive", string.Format("CategoryId={0}", dataitem.CategoryId.ToString()), string.Format("page={0}", _intCurPageID.ToString()));
                    }
                    else if (hypEditArchive != null)
                    {
                        hypEditArchive.Visible = false;
                    }
                }
                hypComments.NavigateUrl = dataitem.PermaLink + "#archiveNum";
                // Setup CommentLink to be visible only if the post allows comments and comments are not set to disabled
                CategoryInfo objCat;
                // The comment settings come from _objCategorySource when it matches this entry's
                // category. Otherwise the category is fetched using the active portal language.
                if (_objCategorySource == null || _objCategorySource.CategoryID != System.Convert.ToInt32(((ArchiveInfo)(e.Item.DataItem)).CategoryId))
                {
                    objCat = objCategoryController.GetCategory(System.Convert.ToInt32(((ArchiveInfo)(e.Item.DataItem)).CategoryId), this.PortalId, false, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(this.PortalId));
                }
                else
                {
                    objCat = _objCategorySource;
                }
                // Comments are hidden if either the category or the entry disallows them.
                // Otherwise, anonymous visitors (UserId -1) see the link only when the category
                // allows anonymous comments. All others see the link text formatted with the
                // entry's comment count.
                if ((objCat.AllowComments == false) || (((ArchiveInfo)(e.Item.DataItem)).AllowComments == false))
                {
                    hypComments.Visible = false;
                }
                else if ((UserId == -1) && (objCat.AllowAnonymous == false))
                {
                    hypComments.Visible = false;
                }
                else
                {
                    hypComments.Visible = true;
                    hypComments.Text = string.Format(DotNetNuke.Services.Localization.Localization.GetString("NumCommentFormat", LocalizedModalThankYouMessageResourceFile()), ((ArchiveInfo)(e.Item.DataItem)).CommentCount);
                }
                // Inserts a clearing div after every Nth entry. For example, with 3 columns,
                // entries 3, 6 and 9 get it, which ends each row.
                if (_intArchiveId % (_intColumns) == 0)
                { Literal litColSeperator = (Literal)e.Item.FindControl("litBreakDiv"); litColSeperator.Text = "<div style=\"clear:both;\"> </div>"; }
            }
        }
        public void lstBlogView_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            // CommandArgument must hold an integer archive id. The archive is loaded before the
            // switch, even for command names the switch does not handle.
            int arcId = int.Parse(Convert.ToString(e.CommandArgument));
            ArchiveInfo objArch;
            ArchiveController objArc = new ArchiveController();

            objArch = objArc.GetArchive(this.PortalId, arcId, true, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(this.PortalId), false);



            switch (e.CommandName)
            {
                case "OpenArchive":
                    Response.Redirect(objArch.PermaLink);
                    break;
                case "OpenEditArchive":
                    // Only the exact string "true" selects "?". Otherwise "&" is appended, on the
                    // basis that a non-friendly permalink already carries a query string.
                    if (HostSettings.GetHostSetting("UseFriendlyUrls") == "true")
                    {
                        Response.Redirect(objArch.PermaLink + "?ArchiveManagement");
                    }
                    else
                    {
                        Response.Redirect(objArch.PermaLink + "&ArchiveManagement");
                    }
                    break;
            }
        }
        #endregion
    }
}
