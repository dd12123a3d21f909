/*
 * Code-behind for a repeater that lists archives. The host must set the archive list, tab settings
 * and tab id through the setters before the page loads. OnLoad binds the list on the first
 * request. ArchiveList_ItemDataBound then fills each row's title through ProcessTabSettingsTokens
 * and inserts a table row break after every col-th item. A repeater command looks up the archive
 * by the id in its argument and redirects to its permalink.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using GalvaRio.ContentManager.Components.Settings;
using System.Collections.Generic;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;

namespace GalvaRio.ContentManager.Components.Templates
{
    public class SpecialListTemplate : ContentManagerModuleBase
    {       
        #region Override Init&Load

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);            
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                // Binding only when the request is not a postback leaves later postbacks to
                // rebuild rows from view state. ArchiveListSource must already be set, and so must
                // SetTabSettings, because the item handler reads _TabSettings during this bind.
                ArchiveList.DataSource = _ListDataSource;
                ArchiveList.DataBind();
            }
        }
        #endregion

        public Repeater ArchiveList;
        CategoryData.CategoryController mCategoryController = new CategoryData.CategoryController();
        CategoryInfo mCurrCat = null;
        protected HiddenField hidCol;
        int mValidIndex = 0, _TabId, ColCnt = 1, RecordPerPage=20, MaxItems=0, RecordCount;
        TabSettingsInfo _TabSettings;
        List<ArchiveInfo> _ListDataSource;

        /// <summary>
        /// Joins the localization resource directory and the shared resource file name with a
        /// slash.
        /// </summary>
        internal string GetLocalResourceFile()
        {
            return Localization.LocalResourceDirectory + "/" + Localization.LocalSharedResourceFile;
        }

        internal void SetMaxItems(int value)
        {
            MaxItems = value;
        }

        internal void SetSeparatorInterval(int value)
        {
            ColCnt = value;
        }

        internal void SetPageSize(int value)
        {
            RecordPerPage = value;
        }

        internal void SetArchiveCount(int value)
        {
            RecordCount = value;
        }

        internal void SetTabSettings(TabSettingsInfo value)
        {
            _TabSettings = value;
        }

        public List<ArchiveInfo> ArchiveListSource
        {
            set
            {
                _ListDataSource = value;
            }
        }
        public int TabId
        {
            set
            {
                _TabId = value;
            }
        }
        #region RepeaterEvent
        public void ArchiveList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Only Item and AlternatingItem rows reach this count, so header, footer and
                // separator rows do not shift it. The field is never reset, so it numbers every
                // data row of this instance's bind.
                mValidIndex++;
                Literal lblTitle = (Literal)e.Item.FindControl("lblTitle");
                HyperLink lnkPermanentLink = (HyperLink)e.Item.FindControl("lnkPermanentLink");
                HyperLink lnkPermanentThumbnail = (HyperLink)e.Item.FindControl("lnkPermanentThumbnail");

                if (e.Item.DataItem != null)
                {
                    lblTitle.Text = ProcessTabSettingsTokens(lblTitle.Text, (ArchiveInfo)e.Item.DataItem, this._TabSettings);
                }

                // The category is fetched only when this item's category id differs from the
                // previous item's, so a run of items in one category needs a single lookup.
                if (mCurrCat == null || mCurrCat.CategoryID != Convert.ToInt32(((ArchiveInfo)e.Item.DataItem).CategoryId))
                {
                    mCurrCat = mCategoryController.GetCategory(Convert.ToInt32(((ArchiveInfo)e.Item.DataItem).CategoryId), PortalId, false, PortalController.GetActivePortalLanguage(PortalId));
                }

                // The column count is read from the hidden field's value through
                // CategoryAccess.ExtractBetween with the markers "x" and ";". With col 3, rows 3,
                // 6, 9 and so on get "</tr><tr>", which closes the table row after every third
                // item.
                int col = Convert.ToInt32(CategoryAccess.ExtractBetween(hidCol.Value, "x", ";"));
                if (mValidIndex % col == 0)
                {
                    Literal lblSplitter = (Literal)e.Item.FindControl("lblSplitter");
                    lblSplitter.Text = @"</tr><tr>";
                }
            }
        }
        public void lstBlogView_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            // The command argument must be an archive id in integer form, since int.Parse throws
            // on anything else.
            int id = int.Parse(Convert.ToString(e.CommandArgument));
            ContentRendering.ArchiveController o = new ContentRendering.ArchiveController();
            ArchiveInfo aInfo = o.GetArchive(base.PortalId, id, true, PortalController.GetActivePortalLanguage(PortalId), false);
            switch (e.CommandName)
            {
                case "":
                    Response.Redirect(aInfo.PermaLink);
                    break;
                case "Details":
                    // When the host setting UseFriendlyUrls is exactly "Y", ".aspx" is appended to
                    // the permalink; any other value redirects to the permalink unchanged.
                    if (DotNetNuke.Entities.Host.HostSettings.GetHostSetting("UseFriendlyUrls") == "Y")
                    {
                        Response.Redirect(aInfo.PermaLink + ".aspx");
                    }
                    else
                    {
                        Response.Redirect(aInfo.PermaLink);
                    }
                    break;
                case "Edit":
                    break;
            }
        }
        #endregion

    }
}
