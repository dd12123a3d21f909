/*
 * Sets up the archive edit page and handles its postbacks. OnInit builds the field controls and
 * adds the editor that matches the archive's content type (document, video or image). It also
 * fills the property checklist, writes the validator messages and wires the grid, dual-list-box
 * and search events. Selected categories and related archives are kept between requests as string
 * Values of entries joined by "||". The add and remove handlers edit those strings and then
 * rebuild the list boxes from them. Download links are saved through TypeDocumentController, and a
 * search reloads the one-way or two-way related archive lists.
 */
namespace GalvaRio.ContentManager {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Text;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using DotNetNuke;
    using DotNetNuke.Common;
    using DotNetNuke.Common.Utilities;
    using DotNetNuke.Services.Localization;
    using DotNetNuke.Security;
    using DotNetNuke.UI.WebControls;
    using GalvaRio.ContentManager.Components.Business;
    using GalvaRio.ContentManager.Controls;

    public partial class EditArchive : GalvaRio.ContentManager.ContentManagerModuleBase {

        #region Event handlers

        #region Module events

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnInit(EventArgs e) {
            // Field controls are built before base.OnInit runs, and the type editors are added
            // later in this method on every request. Controls added this early take part in view
            // state loading and postback event handling, which the handlers below rely on.
            this.BuildFieldControls();
            base.OnInit(e);
            this.LoadActionControls();

            // Type-specific editors and the links and images grids are set up only when the
            // request carries a positive archive id. Otherwise none of these editors are loaded.
            if (this.GetArchiveIdFromRequest() > 0) {
                // The document and video branches are exclusive. The image check below is a
                // separate if, so it is tested whatever the first two comparisons gave.
                if (this.Archive.ContentTypeId == this.GetModuleSettings().GetDocumentContentTypeId()) {
                    this.editTypeDocumentControl = (GalvaRio.ContentManager.Controls.EditTypeDocument)this.LoadControl("~/DesktopModules/ContentManager/Edit/EditTypeDocument.ascx");
                    this.documentPanel.ContentTemplateContainer.Controls.Add(this.editTypeDocumentControl);
                    this.editDownloadLinkControl = (GalvaRio.ContentManager.Controls.EditDownloadLink)this.LoadControl("~/DesktopModules/ContentManager/Edit/EditLink.ascx");
                    // Saving a link in the loaded link editor calls SaveDownloadLink, which stores
                    // the link and rebinds the links grid.
                    this.editDownloadLinkControl.LinkSaved += new Add_Link(SaveDownloadLink);
                    this.AddLinkPanel.ContentTemplateContainer.Controls.Add(this.editDownloadLinkControl);
                    // The links grid gets a fixed 200px height with vertical scrolling. The image
                    // grid below uses the same setup at 100px.
                    this.linksGrid.Style.Add(HtmlTextWriterStyle.OverflowY, "Scroll");
                    this.linksGrid.Style.Add(HtmlTextWriterStyle.Height, "200px");
                    this.linksGrid.Visible = true;
                    this.linksGrid.ItemDataBound += new Telerik.Web.UI.GridItemEventHandler(gvDownloadLink_ItemDataBound);
                    this.linksGrid.ItemCommand += new Telerik.Web.UI.GridCommandEventHandler(gvDownloadLink_ItemCommand);

                }
                else if (this.Archive.ContentTypeId == this.GetModuleSettings().GetVideoContentTypeId()) {
                    this.editTypeVideoControl = (GalvaRio.ContentManager.Controls.EditTypeVideo)this.LoadControl("~/DesktopModules/ContentManager/Edit/EditTypeVideo.ascx");
                    this.AddVideoPanel.ContentTemplateContainer.Controls.Add(this.editTypeVideoControl);
                }
                if (this.Archive.ContentTypeId == this.GetModuleSettings().GetImageContentTypeId()) {
                    this.editTypeImageControl = (GalvaRio.ContentManager.Controls.EditTypeImage)this.LoadControl("~/DesktopModules/ContentManager/Edit/EditTypeImage.ascx");
                    this.editTypeImageControl.ImageSaved += new Add_Image(ihlBorder_ImageUploaded);
                    this.AddImagePanel.ContentTemplateContainer.Controls.Add(this.editTypeImageControl);
                    this.imagesGrid.Style.Add(HtmlTextWriterStyle.OverflowY, "Scroll");
                    this.imagesGrid.Style.Add(HtmlTextWriterStyle.Height, "100px");
                    this.imagesGrid.Visible = true;
                    this.imagesGrid.ItemDataBound += new Telerik.Web.UI.GridItemEventHandler(OnImageItemDataBound);
                    this.imagesGrid.ItemCommand += new Telerik.Web.UI.GridCommandEventHandler(OnImageCommand);
                }

            }
            #region [ Cblproperty Item Binding ]
            // Each checklist item shows the localized label from the shared resource file plus a
            // trailing space. Its value is a fixed key such as "IsHot".
            this.cblProperty.Items.Add(new ListItem(Localization.GetString("PropertyNew", this.SharedResourceFilePath()) + " ", "New"));
            this.cblProperty.Items.Add(new ListItem(Localization.GetString("PropertyHot", this.SharedResourceFilePath()) + " ", "IsHot"));
            this.cblProperty.Items.Add(new ListItem(Localization.GetString("PropertyPublishedInPrint", this.SharedResourceFilePath()) + " ", "PublishedInPrint"));
            this.cblProperty.Items.Add(new ListItem(Localization.GetString("PropertyRegistration", this.SharedResourceFilePath()) + " ", "Registration"));
            this.cblProperty.Items.Add(new ListItem(Localization.GetString("PropertyHotHome", this.SharedResourceFilePath()) + " ", "HotHome"));
            #endregion
            #region [ Validators ]
            // Each validator message joins a "Required" or "Invalid" prefix with the localized
            // field name, both read from the local resource file.
            this.titleRequiredValidator.ErrorMessage = Localization.GetString("Required.Text", this.LocalResourceFile) + Localization.GetString("Title.Text", this.LocalResourceFile);
            this.moneyRequiredValidator.ErrorMessage = Localization.GetString("Required.Text", this.LocalResourceFile) + Localization.GetString("Money.Text", this.LocalResourceFile);
            this.moneyValidator.ErrorMessage = Localization.GetString("Invalid.Text", this.LocalResourceFile) + Localization.GetString("Money.Text", this.LocalResourceFile);
            this.clickRequiredValidator.ErrorMessage = Localization.GetString("Required.Text", this.LocalResourceFile) + Localization.GetString("Click.Text", this.LocalResourceFile);
            this.clickValidator.ErrorMessage = Localization.GetString("Invalid.Text", this.LocalResourceFile) + Localization.GetString("Click.Text", this.LocalResourceFile);
            this.seotitleRequiredValidator.ErrorMessage = Localization.GetString("Required.Text", this.LocalResourceFile) + Localization.GetString("SEOTitle.Text", this.LocalResourceFile);
            this.moneyValidator.ValidationExpression = ContentTypeFieldDefController.GetDisplayNameKey("Price");
            this.clickValidator.ValidationExpression = ContentTypeFieldDefController.GetDisplayNameKey("Click");
            #endregion
            #region [ Event Handlers binding ]
            this.cmdSave.Click += new EventHandler(OnSaveClick);
            this.ddlCategories.SelectedIndexChanged += new EventHandler(OnCategoriesSelectedIndexChanged);
            // The content type list is always disabled, so the content type cannot be changed from
            // this page.
            this.ddlContentType.Enabled = false;
            this.dgHistory.ItemDataBound += new Telerik.Web.UI.GridItemEventHandler(OnHistoryGridItemDataBound);

            this.dgVersions.ItemCommand += new Telerik.Web.UI.GridCommandEventHandler(OnVersionsGridItemCommand);
            this.dgVersions.ItemDataBound += new Telerik.Web.UI.GridItemEventHandler(OnVersionsGridItemDataBound);
            this.dgVersions.PageIndexChanged += new Telerik.Web.UI.GridPageChangedEventHandler(OnVersionsGridPageIndexChanged);

            this.dgPermissions.RegisterScriptsForAjaxPanel();

            this.ctlContentCategories.LocalResourceFile = this.LocalResourceFile;
            this.ctlOneWayRelatedArchives.LocalResourceFile = this.LocalResourceFile;
            this.ctlContentCategories.EnableViewState = true;
            this.ctlOneWayRelatedArchives.EnableViewState = true;
            this.ctlTwoWayRelatedArchives.EnableViewState = true;
            this.ctlContentCategories.ShowAddAllButton = false;
            // The category list box has no add-all button, so only the add, remove and remove-all
            // events are wired for it.
            this.ctlContentCategories.AddButtonClick += new DualListBoxEventHandler(OnAddCategoryClick);
            this.ctlContentCategories.RemoveAllButtonClick += new EventHandler(OnRemoveAllCategoriesClick);
            this.ctlContentCategories.RemoveButtonClick += new DualListBoxEventHandler(OnRemoveCategoryClick);


            this.ctlOneWayRelatedArchives.AddAllButtonClick += new EventHandler(OnAddAllOneWayArchivesClick);
            this.ctlOneWayRelatedArchives.AddButtonClick += new DualListBoxEventHandler(OnAddOneWayArchiveClick);
            this.ctlOneWayRelatedArchives.RemoveAllButtonClick += new EventHandler(OnRemoveAllOneWayArchivesClick);
            this.ctlOneWayRelatedArchives.RemoveButtonClick += new DualListBoxEventHandler(OnRemoveOneWayArchiveClick);

            this.ctlTwoWayRelatedArchives.AddAllButtonClick += new EventHandler(OnAddAllTwoWayArchivesClick);
            this.ctlTwoWayRelatedArchives.AddButtonClick += new DualListBoxEventHandler(OnAddTwoWayArchiveClick);
            this.ctlTwoWayRelatedArchives.RemoveAllButtonClick += new EventHandler(OnRemoveAllTwoWayArchivesClick);
            this.ctlTwoWayRelatedArchives.RemoveButtonClick += new DualListBoxEventHandler(OnRemoveTwoWayArchiveClick);

            this.searchModule.SearchBegin +=new AdvanceSearch_SearchBegin(OnSearchBegin);
            this.txtContent.Mode = "Advance";

            this.txtSummary.Mode = "Summary";
            #endregion
        }
        #endregion

        #region Value changed event handlers

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveDownloadLink(object sender, LinkEventArgs e) {
            try {
                // A positive LinkID marks a stored link, which is updated in place.
                if (e.link.LinkID > 0) {
                    TypeDocumentController.UpdateDownloadLink(e.link);
                } else {
                    e.link.ArcID = this.GetArchiveIdFromRequest();
                    // A new link is placed after the current links. For example, with 3 links
                    // already bound it gets OrderIndex 4. The id returned by the insert is then
                    // written back onto the link object.
                    e.link.OrderIndex = this.GetDownloadLinks().Count + 1;
                    int linkID = TypeDocumentController.AddDownloadLink(e.link);
                    e.link.LinkID = linkID;
                }
                this.BindDownloadLinks();
            } catch {
            }

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCategoriesSelectedIndexChanged(object sender, EventArgs e) {
            // Reloads the edit page for the chosen category. Convert.ToInt32 throws if the
            // selected value is not numeric. Response.Redirect ends the current request, so
            // nothing after it on this page runs.
            this.Response.Redirect(this.ModuleContext.EditUrl("", "", "EditArchive", "CategoryId=" + string.Format("{0}", Convert.ToInt32(this.ddlCategories.SelectedValue))));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSearchBegin(object sender, MyEventArgs e) {
            // An empty search condition does nothing: no list is reloaded and the search module is
            // left as it was.
            if (this.searchModule.GetSearchCondition().Length > 0) {
                int searchContentType;
                Match groupmatch;
                // BuildFilterClause returns the filter clause and also fills searchParameters
                // through the ref argument. The LoadOneWayArchives and LoadTwoWayArchives calls
                // below use that field.
                string sl = CategoryAccess.BuildFilterClause(ref this.searchParameters, this.PortalId, this.searchModule.GetContentTypeId(), this.searchModule.GetSearchCondition());
                // An empty target value reloads the one-way candidates and "0" reloads the two-way
                // candidates. Any other value reloads neither, yet both lists are still rebound.
                if (this.searchTarget.SelectedValue == "") {
                    this.LoadOneWayArchives(this.searchModule.GetCategoryId(), this.GetRequestedPage(), this.PortalId, sl);
                } else if (this.searchTarget.SelectedValue == "0") {
                    this.LoadTwoWayArchives(this.searchModule.GetCategoryId(), this.GetRequestedPage(), this.PortalId, sl);
                }
                this.BindOneWayLists();
                this.BindTwoWayLists();
                searchContentType = this.searchModule.GetContentTypeId();
                // When the whole clause has the form Group_<digits>, the digits become the content
                // type. For example, "Group_12" gives 12. Any other clause keeps the content type
                // read from the search module. If the digits overflow an int, TryParse sets the
                // value to 0.
                groupmatch = System.Text.RegularExpressions.Regex.Match(sl, @"^Group_(\d+)$");
                if (groupmatch != null && groupmatch.Success) {
                    if (groupmatch.Groups.Count == 2) {
                        int.TryParse(groupmatch.Groups[1].Value, out searchContentType);
                    }
                }
                this.searchModule.SetContentTypeId(searchContentType);
                // The chosen content type is pushed back into the search module and its field
                // controls are rebuilt to match.
                this.searchModule.SelectContentType(searchContentType);
                this.searchModule.BindFieldControls();
            }
        }

        #endregion

        #region Category sub control value changed event handlers

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void OnAddCategoryClick(object sender, DualListBoxEventArgs e) {
            if (e.Items != null) {
                foreach (string s in e.Items) {
                    CategoryInfo cat = this.categoryController.GetCategory(Convert.ToInt32(s), this.PortalId, false, "");
                    string node = cat.CategoryName;
                    // The name is indented by three non-breaking spaces per level. A level-2
                    // category gets six.
                    for (int i = 0; i < cat.Level; ++i) {
                        node = "&nbsp;&nbsp;&nbsp;" + node;
                    }
                    // A separator is added only when the list already has entries, so the first
                    // entry has no leading "||". Adding an id twice appends it twice, and
                    // RebindCategoryLists keeps one entry per id.
                    if (this.selectedCategoryList.Value.Length > 0) {
                        this.selectedCategoryList.Value += "||" + s + "," + node;
                    } else {
                        this.selectedCategoryList.Value += s + "," + node;
                    }
                }
                this.RebindCategoryLists();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void OnRemoveAllCategoriesClick(object sender, EventArgs e) {

            // Clearing the string empties the selected list. The rebind then returns every
            // category to the available side.
            this.selectedCategoryList.Value = "";

            this.RebindCategoryLists();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void OnRemoveCategoryClick(object sender, DualListBoxEventArgs e) {
            if (e.Items != null) {
                foreach (string s in e.Items) {
                    // Each id is removed by cutting its whole entry out of the string. If the id
                    // is not present, GetCategoryToRemove returns "". Replace also drops any other
                    // identical copy of the entry.
                    this.selectedCategoryList.Value = this.selectedCategoryList.Value.Replace(GetCategoryToRemove(this.selectedCategoryList.Value, s), "");
                }

            }

            this.RebindCategoryLists();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetCategoryToRemove(string AllNodes, string curCatID) {
            string ret = "";
            int begindex, endindex;
            begindex = AllNodes.IndexOf("||" + curCatID + ",");
            if (begindex == -1) {
                // Only an entry at index 0 may lack the leading "||". Checking for position 0
                // stops "5," from matching the tail of "15,".
                if (AllNodes.IndexOf(curCatID + ",") == 0) {
                    begindex = 0;
                } else {
                    begindex = -1;
                }
            }
            if (begindex != -1) {
                // The search starts two characters past begindex to step over the entry's own
                // "||". The next "|" then marks the start of the following separator. With no
                // later separator, the entry runs to the end of the string.
                endindex = AllNodes.IndexOf("|", begindex + 2);
                if (endindex == -1) {
                    ret = AllNodes.Substring(begindex);
                } else {
                    ret = AllNodes.Substring(begindex, endindex - begindex);
                }
            }
            return ret;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RebindCategoryLists() {
            int pos;
            Dictionary<int, ViceCategory> SelectedCategories = new Dictionary<int, ViceCategory>();
            ViceCategory ucat;
            // Splitting on the escaped "||" pattern gives empty pieces for a leading separator or
            // an empty value, and those pieces are skipped.
            string[] allnodes = System.Text.RegularExpressions.Regex.Split(this.selectedCategoryList.Value, "\\|\\|");
            for (int i = 0; i < allnodes.Length; ++i) {
                string catnode = allnodes[i];
                if (catnode.Length > 0) {
                    ucat = new ViceCategory();
                    pos = catnode.IndexOf(",");
                    // The id is the text before the first comma and the name is everything after
                    // it, so a name that contains commas stays whole. A repeated id overwrites the
                    // earlier entry in the dictionary.
                    ucat.CategoryId = Convert.ToInt32(catnode.Substring(0, pos));
                    ucat.CategoryName = catnode.Substring(pos + 1);
                    SelectedCategories[ucat.CategoryId] = ucat;
                }
            }
            // The available side starts from the category map for this portal, user and current
            // category. Every selected id is then removed from it, so no category appears in both
            // lists.
            Dictionary<int, ViceCategory> AvailableCategories = CategoryAccess.BuildViceCategoryMap(this.PortalId, this.UserId, this.GetCategoryId());

            foreach (ViceCategory sv in SelectedCategories.Values) {
                AvailableCategories.Remove(sv.CategoryId);
            }

            this.ctlContentCategories.AvailableDataSource = AvailableCategories.Values;
            this.ctlContentCategories.SelectedDataSource = SelectedCategories.Values;
        }

        #endregion

        #region Archive one way sub control value changed event handlers

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void OnAddAllOneWayArchivesClick(object sender, EventArgs e) {
            // Moves the whole available string onto the selected one with a "||" separator and
            // then empties the available side. If the selected value was empty, it now begins with
            // "||".
            this.selectedOneWayArchiveList.Value += "||"  + this.availableOneWayArchiveList.Value;
            this.availableOneWayArchiveList.Value = "";
            this.BindOneWayLists();
        }
        #endregion

        #endregion
    }
}
