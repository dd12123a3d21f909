/*
 * Shows three sort levels, each a pair of field and direction dropdowns, and turns the choices
 * into a sort condition string that is handed out through the SortBegin event. OnInit sets the
 * localized labels and attaches the button's click handler. OnLoad fills the dropdowns with fixed
 * fields on the first request. On every load where both CurrentCategoryId and CurrentTypeId are
 * positive, it also calls LoadSortFields to append the content type's sortable fields. A click
 * runs build_sort, which writes SortString, and the event is raised only when that string is not
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

using DotNetNuke;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;
using GalvaRio.ContentManager.Components.Common;
using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager.Controls
{
    public partial class SortPanel : System.Web.UI.UserControl, DotNetNuke.Web.UI.WebControls.IDnnRibbonBarTool
    {

        #region events
        /// <summary>
        /// Raised by cmdSort_Click with a MyEventArgs whose condition holds the built sort string,
        /// for example "title=asc&amp;views_count=desc".
        /// </summary>
        public event AdvanceSearch_SearchBegin SortBegin;
        #endregion

        #region properties
        private PortalSettings _portalSettings
        {
            get { return PortalSettings.Current; }
        }
        
        /// <summary>
        /// Joins the control folder, the localization resource directory and the control file name
        /// into the resource path that every GetString call in this class uses.
        /// </summary>
        private string local_resource_file
        {
            get
            {
                return string.Format("{0}{1}{2}", "/DesktopModules/ContentManager/Controls/", Localization.LocalResourceDirectory, "/SortPanel.ascx");
            }
        }
        public string local_shared_resource_file
        {
            get
            {
                return string.Format("{0}{1}{2}", "/DesktopModules/ContentManager/", Localization.LocalResourceDirectory, "/" + Localization.LocalSharedResourceFile);
            }
        }
        /// <summary>
        /// Together with CurrentCategoryId, this must be set before OnLoad runs for type-specific
        /// sort fields to be added; a zero or negative value skips LoadSortFields.
        /// </summary>
        public int CurrentTypeId { get; set; }
        public int CurrentCategoryId { get; set; }
        private string _sortString = "";
        public string SortString
        {
            get { return _sortString; }
            set { _sortString = value.ToString(); }
        }
        #endregion

        #region events
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            lblSortFields.Text = Localization.GetString("coreBlock.SortFields", local_resource_file);
            lblSortOne.Text = Localization.GetString("coreBlock.SortBy", local_resource_file);
            lblSortTwo.Text = Localization.GetString("coreBlock.ThenBy", local_resource_file);
            lblSortThree.Text = Localization.GetString("coreBlock.ThenBy", local_resource_file);
            cmdSort.Text = Localization.GetString("Sort", local_resource_file);
            // The handler is attached during OnInit on every request, so it is in place before the
            // postback click event is raised.
            cmdSort.Click += new EventHandler(cmdSort_Click);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The fixed items are added only on the first request, so postbacks keep the lists the
            // controls already hold instead of adding a second copy.
            if (!IsPostBack)
            {
                // The empty first item stands for "no sort at this level"; build_sort skips any
                // level whose selected value is empty.
                ddlSortOne.Items.Add(new ListItem("", ""));
                ddlSortOne.Items.Add(new ListItem(Localization.GetString("coreBlock.Title", local_resource_file), "title"));
                ddlSortOne.Items.Add(new ListItem(Localization.GetString("coreBlock.PublishedOn", local_resource_file), "published_date"));
                ddlSortOne.Items.Add(new ListItem(Localization.GetString("coreBlock.CreatedBy", local_resource_file), "created_by"));
                ddlSortOne.Items.Add(new ListItem(Localization.GetString("coreBlock.LastModifiedBy", local_resource_file), "last_modified_by"));
                ddlSortOne.Items.Add(new ListItem(Localization.GetString("coreBlock.ViewsCount", local_resource_file), "views_count"));
                ddlSortOne.Items.Add(new ListItem(Localization.GetString("coreBlock.PageHits", local_resource_file), "page_hits"));

                ddlSortTwo.Items.Add(new ListItem("", ""));
                ddlSortTwo.Items.Add(new ListItem(Localization.GetString("coreBlock.Title", local_resource_file), "title"));
                ddlSortTwo.Items.Add(new ListItem(Localization.GetString("coreBlock.PublishedOn", local_resource_file), "published_date"));
                ddlSortTwo.Items.Add(new ListItem(Localization.GetString("coreBlock.CreatedBy", local_resource_file), "created_by"));
                ddlSortTwo.Items.Add(new ListItem(Localization.GetString("coreBlock.LastModifiedBy", local_resource_file), "last_modified_by"));
                ddlSortTwo.Items.Add(new ListItem(Localization.GetString("coreBlock.ViewsCount", local_resource_file), "views_count"));
                ddlSortTwo.Items.Add(new ListItem(Localization.GetString("coreBlock.PageHits", local_resource_file), "page_hits"));

                ddlSortThree.Items.Add(new ListItem("", ""));
                ddlSortThree.Items.Add(new ListItem(Localization.GetString("coreBlock.Title", local_resource_file), "title"));
                ddlSortThree.Items.Add(new ListItem(Localization.GetString("coreBlock.PublishedOn", local_resource_file), "published_date"));
                ddlSortThree.Items.Add(new ListItem(Localization.GetString("coreBlock.CreatedBy", local_resource_file), "created_by"));
                ddlSortThree.Items.Add(new ListItem(Localization.GetString("coreBlock.LastModifiedBy", local_resource_file), "last_modified_by"));
                ddlSortThree.Items.Add(new ListItem(Localization.GetString("coreBlock.ViewsCount", local_resource_file), "views_count"));
                ddlSortThree.Items.Add(new ListItem(Localization.GetString("coreBlock.PageHits", local_resource_file), "page_hits"));

                ddlMethodOne.Items.Add(new ListItem(Localization.GetString("coreBlock.Asc", local_resource_file), "asc"));
                ddlMethodOne.Items.Add(new ListItem(Localization.GetString("coreBlock.Desc", local_resource_file), "desc"));

                ddlMethodTwo.Items.Add(new ListItem(Localization.GetString("coreBlock.Asc", local_resource_file), "asc"));
                ddlMethodTwo.Items.Add(new ListItem(Localization.GetString("coreBlock.Desc", local_resource_file), "desc"));

                ddlMethodThree.Items.Add(new ListItem(Localization.GetString("coreBlock.Asc", local_resource_file), "asc"));
                ddlMethodThree.Items.Add(new ListItem(Localization.GetString("coreBlock.Desc", local_resource_file), "desc"));
            }
            // This runs on postbacks too, so LoadSortFields must avoid adding a field twice, which
            // its FindByValue check does.
            if (CurrentCategoryId > 0 &&  CurrentTypeId > 0)
            {
                LoadSortFields();
            }
        }
        #endregion

        #region private methods

        private void cmdSort_Click(object sender , System.EventArgs e)
        {
            build_sort();
            // Nothing is raised when no level has a field selected, or when no handler is
            // subscribed.
            if (SortString.Length > 0)
            {
                if( this.SortBegin != null)
                {
                    MyEventArgs myEventArgs = new MyEventArgs();
                    myEventArgs.condition = SortString;
                    this.SortBegin(this, myEventArgs);
                }
            }
        }
        /// <summary>
        /// Each chosen level adds "column=direction&amp;". Level two is dropped if it repeats level
        /// one, and level three if it repeats level one or two. Example: one=title/asc,
        /// two=title/desc, three=views_count/desc gives "title=asc&amp;views_count=desc&amp;",
        /// which is then trimmed to "title=asc&amp;views_count=desc". Levels need not be filled in
        /// order: an empty level one with level two set still yields a string.
        /// </summary>
        private void build_sort()
        {
            StringBuilder sb = new StringBuilder();
            if (ddlSortOne.SelectedValue.Length > 0)
            {
                sb.Append(ddlSortOne.SelectedValue + "=" + ddlMethodOne.SelectedValue + "&");
            }
            if ((ddlSortTwo.SelectedValue.Length > 0) && (ddlSortTwo.SelectedValue != ddlSortOne.SelectedValue))
            {
                sb.Append(ddlSortTwo.SelectedValue + "=" + ddlMethodTwo.SelectedValue + "&");
            }
            if ((ddlSortThree.SelectedValue.Length > 0) && (ddlSortThree.SelectedValue != ddlSortTwo.SelectedValue))
            {
                if(ddlSortThree.SelectedValue != ddlSortOne.SelectedValue)
                {
                    sb.Append(ddlSortThree.SelectedValue + "=" + ddlMethodThree.SelectedValue + "&");
                }
            }
            // Trimming '&' removes the trailing separator left by the last level. With no level
            // chosen, the builder is empty and SortString becomes "".
            SortString = sb.ToString().Trim().Trim(new char[] { '&' });
        }

        /// <summary>
        /// Looks up the content type for CurrentTypeId in the current portal and its active
        /// language; if none is found, the lists are left unchanged. Otherwise it reads the field
        /// definitions by the type's path and appends each sortable field to all three sort lists.
        /// The column name is used as the value, and the display name is shortened with
        /// TruncateWithEllipsis at 20 as the text. CurrentCategoryId is not read here and only
        /// gates the call in OnLoad.
        /// </summary>
        internal void LoadSortFields()
        {
            int portalid = _portalSettings.PortalId;
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(this.CurrentTypeId, portalid, PortalController.GetActivePortalLanguage(portalid), false);
            if (contentType != null)
            {
                ContentTypeFieldDefController ctfordController = new ContentTypeFieldDefController();
                // sort fields
                List<ContentTypeFieldDefInfo> columnlist = ctfordController.GetTypeFieldsByTypePath(
                                contentType.TypePath, 0, portalid,
                                PortalController.GetActivePortalLanguage(portalid)
                            );
                foreach (ContentTypeFieldDefInfo c in columnlist)
                {
                    // Only ddlSortOne is checked because the three lists always receive the same
                    // items. The check also keeps a column whose name matches a fixed value, such
                    // as "title", from appearing twice.
                    if (c.IsSortable == true && ddlSortOne.Items.FindByValue(c.ColumnName) == null)
                    {
                        ddlSortOne.Items.Add(new ListItem(CategoryAccess.TruncateWithEllipsis(c.DisplayName, 20), c.ColumnName));
                        ddlSortTwo.Items.Add(new ListItem(CategoryAccess.TruncateWithEllipsis(c.DisplayName, 20), c.ColumnName));
                        ddlSortThree.Items.Add(new ListItem(CategoryAccess.TruncateWithEllipsis(c.DisplayName, 20), c.ColumnName));
                    }
                }
            }
        }
        #endregion

        #region IDnnRibbonBarTool interface
        /// <summary>
        /// Passes straight through to the base control.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Always reports "SortPanel"; assigned values are ignored.
        /// </summary>
        public string ToolName
        {
            get
            {
                return "SortPanel";
            }
            set
            {
            }
        }
        #endregion
    }
}
