/*
 * Edit form for one flash banner image, and for the link settings of a flash view that a
 * containing control reads through FlashSettings. The host sets PortalId, TabId, TabModuleId and
 * FlashSettings before the first load. OnLoad then fills the form from the requested image or from
 * those settings. Postbacks either fill an archive dropdown from a category and flag search, or
 * build a FlashImageInfo from the form and pass it out through FlashImageAdded. The chosen link
 * type (URL, flag or archive) controls which fields are read and which panels are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;

using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Settings;

namespace GalvaRio.ContentManager.Controls
{

    public class EditFlashImage : ContentManagerModuleBase
    {
        #region "EditFlashImage Controls"

        protected System.Web.UI.UserControl lblLinkType;
        protected RadioButtonList rbLinkArchiveID;
        protected HtmlGenericControl divSearchArchive;
        protected System.Web.UI.UserControl lblListCount;
        protected TextBox txtListCount;
        protected System.Web.UI.UserControl lblOrder;
        protected DropDownList ddlFrontOrderField;
        protected DropDownList ddlFrontOrderMethod;
        protected System.Web.UI.UserControl lblFlag;
        protected CheckBoxList cblProperty;
        protected System.Web.UI.UserControl lblSelectCategory;
        protected DropDownList ddlCategory;
        protected LinkButton cmdSearch;
        protected System.Web.UI.UserControl lblAvailableArchive;
        protected DropDownList ddlAvailableArchive;
        protected HtmlGenericControl divUrl;
        protected System.Web.UI.UserControl lblLinkUrl;
        protected TextBox txtLinkUrl;
        protected HtmlGenericControl divFlashArchive;
        protected System.Web.UI.UserControl lblFlashCount;
        protected TextBox txtFlashCount;
        protected System.Web.UI.UserControl lblSelectFlashCategory;
        protected DropDownList ddlFlashCategory;
        protected HtmlGenericControl divArchiveItem;
        protected System.Web.UI.UserControl lblImageTitle;
        protected TextBox txtTitle;
        protected System.Web.UI.UserControl lblPicture;
        protected DotNetNuke.Web.UI.WebControls.DnnFilePicker Picture;
        protected System.Web.UI.UserControl lblStartDate;
        protected DotNetNuke.UI.WebControls.DateEditControl startDate;
        protected System.Web.UI.UserControl lblEndDate;
        protected DotNetNuke.UI.WebControls.DateEditControl endDate;
        protected System.Web.UI.UserControl lblCaption;
        protected DotNetNuke.UI.UserControls.TextEditor txtCaption;
        protected HtmlInputHidden hidTabModuleId;
        protected HtmlInputHidden hidImageId;
        protected HtmlInputHidden hidOrderIndex;
        protected HtmlInputHidden hidArcId;
        protected ValidationSummary ValidationSummary1;
        protected LinkButton cmdAdd;
        protected LinkButton cmdCancel;

        #endregion

        #region "EditFlashImage Event"

        /// <summary>
        /// Raised by cmdAdd_Click with the built image and any validation message. Nothing is saved
        /// here, so a subscriber must check errMsg and store the image.
        /// </summary>
        internal event Add_FlashImage FlashImageAdded;

        #endregion

        #region "EditFlashImage Properties"

        /// <summary>
        /// Settings the host supplies. OnLoad applies them to the form on the first request only.
        /// </summary>
        private GalvaRio.ContentManager.Components.Settings.FlashViewSettings _flashSettings;

        /// <summary>
        /// Gets or sets the Flash Settings.
        /// </summary>
        public GalvaRio.ContentManager.Components.Settings.FlashViewSettings FlashSettings
        {
            // The getter never returns the stored _flashSettings. Each read builds a fresh
            // FlashViewSettings from the current control values, so reading it before the controls
            // are populated gives form defaults.
            get { return BuildSettingsFromForm(); }
            set { _flashSettings = value; }
        }

        #endregion

        #region "EditFlashImage Property Methods"

        internal string LocalResourcePath
        {
            // Shared resource file under the control folder. It supplies the order, method and
            // flag labels; other text comes from LocalResourceFile, set in OnInit.
            get { return (this.ControlPath + DotNetNuke.Services.Localization.Localization.LocalResourceDirectory + "/" + DotNetNuke.Services.Localization.Localization.LocalSharedResourceFile); }
        }

        #endregion

        #region "EditFlashImage Methods"

        private string _activeLanguage = "";
        private string ActiveLanguage
        {
            get
            {
                // An empty result is not cached, so the portal is asked again on each read until
                // it returns a non-empty language.
                if (_activeLanguage.Length == 0)
                {
                    _activeLanguage = PortalController.GetActivePortalLanguage(PortalSettings.Current.PortalId);
                }
                return _activeLanguage;
            }
        }

        /// <summary>
        /// Gets or sets the Portal Id.
        /// </summary>
        /// <value>The  portal id.</value>
        public int PortalId
        {
            get { return _PortalId; }
            set { _PortalId = value; }
        }


        /// <summary>
        /// Gets or sets the Tab Id.
        /// </summary>
        /// <value>The  tab id.</value>
        public int TabId
        {
            get { return _TabId; }
            set { _TabId = value; }
        }


        /// <summary>
        /// Gets or sets the Module Id.
        /// </summary>
        /// <value>The  module id.</value>
        public int TabModuleId
        {
            get { return _TabModuleId; }
            set { _TabModuleId = value; }
        }

        private int _PortalId;
        private int _TabId;
        private int _TabModuleId;
        /// <summary>
        /// Starts at -1, so RequestImageId gives -1 when the request has no TAB_MODULE_ID
        /// parameter.
        /// </summary>
        private int _tabModuleId = -1;
        private FlashImageInfo _flashImage;

        /// <summary>
        /// Set in cmdAdd_Click but not read anywhere in this class.
        /// </summary>
        private ImageManagement.ImageManagerControl _imageManager;

        private int RequestImageId
        {
            // Reads the TAB_MODULE_ID request parameter and keeps the last parsed value in
            // _tabModuleId. If the parameter is missing, the value is -1. "42" gives 42. A
            // non-numeric value such as "abc" gives 0, because TryParse writes 0 to its out
            // argument on failure.
            get
            {
                if (Request.Params["TAB_MODULE_ID"] != null)
                {
                    if (Int32.TryParse(Request.Params["TAB_MODULE_ID"], out _tabModuleId))
                    {
                        _tabModuleId = Convert.ToInt32(Request.Params["TAB_MODULE_ID"]);
                    }
                }
                return _tabModuleId;
            }
        }

        /// <summary>
        /// Gets the current Identified Flash Image.
        /// </summary>
        internal FlashImageInfo GetCurrentFlashImage()
        {
            // Loads lazily and caches in _flashImage, so the two calls in OnLoad trigger one
            // lookup. A value from SetCurrentFlashImage is kept and not reloaded.
            if (_flashImage == null)
                _flashImage = FlashBannerController.GetFlashImageByImageId(PortalSettings.Current.PortalId, TabModuleId, PortalController.GetActivePortalLanguage(PortalSettings.Current.PortalId), RequestImageId, false);

            return _flashImage;
        }

        /// <summary>
        /// Sets the current Identified Flash Image.
        /// </summary>
        internal void SetCurrentFlashImage(FlashImageInfo value)
        {
            _flashImage = value;
            // Fills the form at once, so image must not be null; RetrieveImageByImageId reads its
            // members directly.
            RetrieveImageByImageId(_flashImage);
        }

        /// <summary>
        /// OnInit
        /// Initializes the web form.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Page-specific resource file, used for the link type labels, buttons and error texts.
            this.LocalResourceFile = string.Format("{0}/{1}/{2}.ascx.resx", this.ControlPath, Localization.LocalResourceDirectory, "EditFlashImage");

            // These items are added in OnInit on every request, before view state is restored, so
            // the selection survives postbacks. Each value is the enum member name, which
            // BuildSettingsFromForm, cmdAdd_Click and UpdateLinkTypeDisplay turn back with
            // Enum.Parse.
            rbLinkArchiveID.Items.Add(new ListItem(Localization.GetString("LinkUrl", this.LocalResourceFile), GalvaRio.ContentManager.Components.Settings.AvailableLinkType.LinkUrl.ToString()));
            rbLinkArchiveID.Items.Add(new ListItem(Localization.GetString("LinkFlag", this.LocalResourceFile), GalvaRio.ContentManager.Components.Settings.AvailableLinkType.LinkFlag.ToString()));
            rbLinkArchiveID.Items.Add(new ListItem(Localization.GetString("LinkArchive", this.LocalResourceFile), GalvaRio.ContentManager.Components.Settings.AvailableLinkType.LinkArchive.ToString()));

            // The indexes 0, 1 and 2 follow the order in which the three items were just added.
            // Reordering the Add calls without updating these lines would attach the wrong client
            // handler.
            rbLinkArchiveID.Items[0].Attributes.Add("onclick", "javascript:EventClickRBArchiveID('Url');");
            rbLinkArchiveID.Items[1].Attributes.Add("onclick", "javascript:EventClickRBArchiveID('Flag');");
            rbLinkArchiveID.Items[2].Attributes.Add("onclick", "javascript:EventClickRBArchiveID('Archive');");

            ddlAvailableArchive.Attributes.Add("onchange", "javascript:EventChangeDDLAll();");

            ddlFrontOrderField.Items.Add(new ListItem(Localization.GetString("FrontOrderDate.Text", LocalResourcePath), "ArcDate"));
            ddlFrontOrderField.Items.Add(new ListItem(Localization.GetString("FrontOrderTitle.Text", LocalResourcePath), "Title"));

            ddlFrontOrderMethod.Items.Add(new ListItem(Localization.GetString("FrontOrderASC.Text", LocalResourcePath), "ASC"));
            ddlFrontOrderMethod.Items.Add(new ListItem(Localization.GetString("FrontOrderDESC.Text", LocalResourcePath), "DESC"));

            cblProperty.Items.Clear();
            // The values are matched as text inside the flag column by cmdSearch_Click. Their
            // order here only sets display order.
            cblProperty.Items.Add(new ListItem(Localization.GetString("OnTop.Text", LocalResourcePath), "8"));
            cblProperty.Items.Add(new ListItem(Localization.GetString("Headline.Text", LocalResourcePath), "1"));
            cblProperty.Items.Add(new ListItem(Localization.GetString("RecommendOne.Text", LocalResourcePath), "2"));
            cblProperty.Items.Add(new ListItem(Localization.GetString("RecommendTwo.Text", LocalResourcePath), "3"));
            cblProperty.Items.Add(new ListItem(Localization.GetString("RecommendThree.Text", LocalResourcePath), "4"));

            cmdSearch.Text = Localization.GetString("cmdSearch.Text", this.LocalResourceFile);
            cmdSearch.ValidationGroup = "cmdSearchGroup";
            cmdSearch.Click += new EventHandler(cmdSearch_Click);
            // The archive list starts hidden on the server side; any later display change is left
            // to client script.
            ddlAvailableArchive.Style.Add("display", "none");

            cmdAdd.ValidationGroup = "cmdAddGroup";
            cmdAdd.Click += new EventHandler(cmdAdd_Click);
            cmdCancel.Click += new EventHandler(cmdCancel_Click);
            // Returning the script's result lets FormValidation cancel the postback in the browser
            // before cmdAdd_Click runs.
            cmdAdd.Attributes.Add("onclick", "return FormValidation();");


        }

        private void ApplySettings(FlashViewSettings settings)
        {
            // Setting SelectedValue on these lists throws ArgumentOutOfRangeException if the value
            // is not among the items. The category lists must therefore be bound first, as OnLoad
            // does.
            rbLinkArchiveID.SelectedValue = settings.LinkType.ToString();
            switch (settings.LinkType)
            {

                case AvailableLinkType.LinkArchive:
                    txtListCount.Text = settings.ArchiveCount.ToString();
                    ddlCategory.SelectedValue = settings.SelectedCategory.ToString();
                    break;
                case AvailableLinkType.LinkFlag:
                    txtFlashCount.Text = settings.ArchiveCount.ToString();
                    ddlFlashCategory.SelectedValue = settings.SelectedCategory.ToString();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds ddlAvailableArchive from a search on the chosen category and flags. If the user
        /// may not add content to that category, it returns with the list cleared and no
        /// placeholder.
        /// </summary>
        private void cmdSearch_Click(object sender, EventArgs e)
        {
            ddlAvailableArchive.Items.Clear();
            string property = "";
            foreach (ListItem fu in cblProperty.Items)
            {
                if (fu.Selected)
                    property = property + "flag like '%" + fu.Value + "%' or ";
            }
            if (property.Length > 0)
            {
                property = property.Substring(0, property.Length - 4);
            }

            int selCategoryID = Convert.ToInt32(ddlCategory.SelectedValue);
            var frontOrder = ddlFrontOrderField.SelectedValue + " " + ddlFrontOrderMethod.SelectedValue;
            // -2 is the "all/none" entry that BindCategories adds at the top; it is searched as
            // category -1.
            int categoryId = (selCategoryID == -2) ? -1 : selCategoryID;

            CategoryInfo category = new CategoryData.CategoryController().GetCategory(categoryId, PortalSettings.Current.PortalId, true, "");
            if (!CategoryAccess.CanAddCategoryContent(PortalSettings.Current.UserId, category, PortalSettings.Current.PortalId))
                return;

            // The result is cast to List<ArchiveInfo>, so any other returned collection type
            // throws InvalidCastException.
            List<ArchiveInfo> archiveList = (List<ArchiveInfo>)FindArchives(PortalSettings.Current.PortalId, categoryId, 1, 20, frontOrder, property, false, false, true, GetEffectiveUserId(), "");
            ddlAvailableArchive.Items.Add(new ListItem("=== Page " + Localization.GetString("Page.Text", this.LocalResourceFile) + "  ===", "-1"));
            foreach (ArchiveInfo xx in archiveList)
            {
                // Shows the short title when it has non-blank text, and otherwise the full title.
                // The archive id is the item value.
                if (xx.ShortTitle.Trim().Length > 0)
                    ddlAvailableArchive.Items.Add(new ListItem(xx.ShortTitle, xx.ArcId.ToString()));
                else
                    ddlAvailableArchive.Items.Add(new ListItem(xx.Title, xx.ArcId.ToString()));
            }
            // Selects the placeholder with value -1 added just above, so no archive is chosen
            // after a search.
            ddlAvailableArchive.SelectedValue = "-1";
        }

        /// <summary>
        /// OnLoad
        /// Called when the Content Manager is initially loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The form is filled only on the first request; on postback the controls keep their
            // posted values.
            if (!IsPostBack)
            {
                if (GetCurrentFlashImage() != null)
                    RetrieveImageByImageId(GetCurrentFlashImage());

                if (rbLinkArchiveID.SelectedValue == "")
                    rbLinkArchiveID.SelectedValue = AvailableLinkType.LinkUrl.ToString();

                this.BindCategories();

                ddlAvailableArchive.Items.Add(new ListItem("=== " + Localization.GetString("Page.Text", this.LocalResourceFile) + " ===", "-1"));

                // Expects FlashSettings to have been set; a null _flashSettings throws here. This
                // must come after BindCategories so the category values exist.
                ApplySettings(_flashSettings);
                // This runs after RetrieveImageByImageId, so on the first load the start date
                // shown is today, even when an existing image was loaded.
                startDate.Value = DateTime.Now.Date;
            }
            // Applied on every request so the visible panels match the selected link type after
            // each postback.
            UpdateLinkTypeDisplay();
        }

        /// <summary>
        /// Fills the form with the given flash image.
        /// </summary>
        /// <param name="image">The flash image.</param>
        private void RetrieveImageByImageId(FlashImageInfo image)
        {
            txtTitle.Text = image.Title;
            // Year 9999 is the "no end date" value that cmdAdd_Click stores, so it is left blank
            // in the form rather than shown.
            if (image.EndDate.Year < 9999)
            {
                endDate.Value = image.EndDate;
            }
            cmdAdd.Text = Localization.GetString("cmdUpdate.Value", this.LocalResourceFile);
            // The hidden fields carry the image id, archive id, order and tab module across
            // postbacks; cmdAdd_Click reads them back to update the same image.
            hidImageId.Value = image.ImageID.ToString();
            txtLinkUrl.Text = image.LinkUrl;
            hidArcId.Value = image.LinkArchiveID.ToString();
            hidOrderIndex.Value = image.OrderIndex.ToString();
            startDate.Value = image.StartDate;
            txtCaption.Text = image.Caption;
            Picture.FilePath = image.ImageFileName;
            hidTabModuleId.Value = image.TabModuleID.ToString();

        }

        /// <summary>
        /// Builds the flash view settings from the values entered in the form.
        /// </summary>
        internal FlashViewSettings BuildSettingsFromForm()
        {
            // A new settings object every call; the link type picks which inputs are read. LinkUrl
            // reads no category or count.
            FlashViewSettings settings = new FlashViewSettings(PortalId, TabId, TabModuleId, this.ActiveLanguage);

            settings.LinkType = (GalvaRio.ContentManager.Components.Settings.AvailableLinkType)Enum.Parse(typeof(GalvaRio.ContentManager.Components.Settings.AvailableLinkType), rbLinkArchiveID.SelectedValue);
            switch (settings.LinkType)
            {
                case AvailableLinkType.LinkFlag:
                    settings.SelectedCategory = Convert.ToInt32(ddlFlashCategory.SelectedValue);
                    int flashCount;
                    // An unparsable flash count leaves ArchiveCount at whatever the
                    // FlashViewSettings constructor sets.
                    if (Int32.TryParse(txtFlashCount.Text.Trim(), out flashCount))
                        settings.ArchiveCount = flashCount;
                    break;
                case AvailableLinkType.LinkArchive:
                    settings.SelectedCategory = Convert.ToInt32(ddlCategory.SelectedValue);
                    if (txtListCount.Text.Length > 0)
                    {
                        int fujudgeint;

                        // Blank, non-numeric, zero or negative counts all become 20. For example,
                        // "15" gives 15, "0" gives 20 and "" gives 20.
                        if (Int32.TryParse(txtListCount.Text.Trim(), out fujudgeint) && fujudgeint > 0)
                            settings.ArchiveCount = fujudgeint;
                        else
                            settings.ArchiveCount = 20;
                    }
                    else
                        settings.ArchiveCount = 20;

                    break;
                default:
                    break;
            }

            return settings;
        }

        /// <summary>
        /// Hanles the Cancel event.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void cmdCancel_Click(Object sender, EventArgs e)
        {
            ClearImagData();
        }

        /// <summary>
        /// Handles the Add click event.
        /// Builds the flash image from the form and passes it through the FlashImageAdded event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event.</param>
        private void cmdAdd_Click(object sender, EventArgs e)
        {
            // The order index defaults to 1 when the hidden field is empty. A non-empty value that
            // fails to parse gives 0, because TryParse writes 0 to v on failure.
            int v = 1;
            string errMsg = "";
            FlashImageInfo image = new FlashImageInfo();

            AvailableLinkType linkType = (AvailableLinkType)Enum.Parse(typeof(AvailableLinkType), rbLinkArchiveID.SelectedValue);
            image.LinkToArchive = (linkType == AvailableLinkType.LinkArchive);
            switch (linkType)
            {
                case AvailableLinkType.LinkUrl:
                    image.LinkUrl = txtLinkUrl.Text.Trim();
                    break;
                case AvailableLinkType.LinkArchive:
                    // The archive id comes only from hidArcId; the ddlAvailableArchive selection
                    // is not read on the server. An empty field gives -1, which is still passed to
                    // GetArchiveUrl.
                    image.LinkArchiveID = (hidArcId.Value.Length > 0) ? Convert.ToInt32(hidArcId.Value) : -1;
                    image.LinkUrl = CategoryAccess.GetArchiveUrl(PortalId, image.LinkArchiveID, TabId, null);
                    break;
            }

            image.TabModuleID = TabModuleId;
            // -1 marks a new image; a value from RetrieveImageByImageId marks an existing one.
            image.ImageID = (hidImageId.Value.Length > 0) ? Convert.ToInt32(hidImageId.Value) : -1;
            if ((hidOrderIndex.Value.Length > 0))
            {
                int.TryParse(hidOrderIndex.Value, out v);
            }
            image.OrderIndex = v;
            image.DefaultCultureCode = ActiveLanguage;
            image.CultureCode = ActiveLanguage;
            image.PortalID = PortalSettings.Current.PortalId;

            // Each failed check below replaces errMsg rather than adding to it, so when several
            // checks fail, only the message of the last one is passed on.
            if (Picture.FilePath == null || Picture.FilePath.Length == 0)
            {
                errMsg = Localization.GetString("err_Image.Text", this.LocalResourceFile) + Localization.GetString("err_NoImage.Text", this.LocalResourceFile);
            }
            string filepath = Picture.FilePath;
            _imageManager = new ImageManagement.ImageManagerControl(PortalSettings.Current.PortalId, PortalSettings.Current.ActiveTab.TabID);
            // The file name is stored even when empty; the error message is the only sign of a
            // missing picture.
            image.ImageFileName = filepath;

            if (txtTitle.Text.Trim().Length == 0)
                errMsg = Localization.GetString("err_Title.Text", this.LocalResourceFile) + Localization.GetString("err_NoTitle.Text", this.LocalResourceFile);
            else
                image.Title = txtTitle.Text.Trim();

            DateTime sqldate;
            // The start date is turned into a string and parsed again with the current culture.
            // Text that does not parse leaves StartDate unset and reports an error.
            if (!DateTime.TryParse(Convert.ToString(startDate.Value), out sqldate))
            {
                errMsg = Localization.GetString("err_StartDate.Text", this.LocalResourceFile) + Localization.GetString("err_NUll.Text", this.LocalResourceFile);
            }
            else
            {
                image.StartDate = sqldate;
            }
            // A blank or unparsable end date becomes 9999-12-31, the "no end date" value
            // RetrieveImageByImageId recognises.
            if (endDate.Value == null || !DateTime.TryParse(endDate.Value.ToString(), out sqldate))
                image.EndDate = new DateTime(9999, 12, 31);
            else
                image.EndDate = sqldate;

            image.Caption = txtCaption.Text;
            // With no subscriber, the image is built and dropped, and the form is not cleared.
            if (FlashImageAdded != null)
            {
                FlashImageEventArgs fe = new FlashImageEventArgs { image = image, errMsg = errMsg };
                // The form is cleared only when there is no error, and before the event is raised.
                // A handler therefore sees the image object, not the form, and a failed entry
                // stays on screen for correction.
                if (fe.errMsg.Length == 0)
                    ClearImagData();
                FlashImageAdded(this, fe);
                cmdAdd.Text = Localization.GetString("cmdSave.Value", this.LocalResourceFile);
            }
        }




        /// <summary>
        /// Returns the form to "new image" state. The emptied hidImageId makes the next add use
        /// ImageID -1, and the start date resets to today.
        /// </summary>
        private void ClearImagData()
        {
            Picture.FilePath = "";
            txtTitle.Text = "";
            txtCaption.Text = "";
            hidTabModuleId.Value = "";
            hidImageId.Value = "";
            hidOrderIndex.Value = "";
            ddlAvailableArchive.SelectedValue = "-1";
            hidArcId.Value = "";
            startDate.Value = DateTime.Now.Date;
            endDate.Value = "";
        }

        private void BindCategories()
        {
            // One list is bound to both dropdowns.
            ArrayList archiveCategory = CategoryAccess.GetCategoryListItems(PortalSettings.Current.PortalId, PortalSettings.Current.UserId, "", true);

            ddlCategory.DataSource = archiveCategory;
            ddlCategory.DataBind();
            ddlCategory.Items.Insert(0, new ListItem(Localization.GetString("OptAll_None.Text", this.LocalResourceFile), "-2"));

            ddlFlashCategory.DataSource = archiveCategory;
            ddlFlashCategory.DataBind();
            ddlFlashCategory.Items.Insert(0, new ListItem(Localization.GetString("OptAll_None.Text", this.LocalResourceFile), "-2"));
            // Inserted at index 0 after the -2 entry, so in the flash list "0" comes first and
            // "-2" second.
            ddlFlashCategory.Items.Insert(0, new ListItem(Localization.GetString("OptAll_Hidden.Text", this.LocalResourceFile), "0"));
        }

        protected void DetermineNodesToInclude(object sender, EventArgs e)
        {
            // Casts sender to a DDRMenu skin object; any other sender type throws
            // InvalidCastException. Setting IncludeNodes to an empty string clears the menu's
            // include filter.
            DotNetNuke.Web.DDRMenu.SkinObject skinObject = (DotNetNuke.Web.DDRMenu.SkinObject)sender;
            skinObject.IncludeNodes = "";
        }

        public string LocalizeString(string StringName)
        {
            // Looks in this control's own resource file, not in the shared file at
            // LocalResourcePath.
            return Localization.GetString(StringName, this.LocalResourceFile);
        }
        private void UpdateLinkTypeDisplay()
        {
            // Each case shows exactly one of the URL, flag and search panels. The item panel is
            // shown only for archive links. The add button is shown in every case.
            switch ((AvailableLinkType)Enum.Parse(typeof(AvailableLinkType), rbLinkArchiveID.SelectedValue))
            {
                case AvailableLinkType.LinkArchive:
                    divSearchArchive.Style.Add("display", "");
                    divUrl.Style.Add("display", "none");
                    divFlashArchive.Style.Add("display", "none");
                    divArchiveItem.Style.Add("display", "");
                    cmdAdd.Style.Add("display", "");
                    break;
                case AvailableLinkType.LinkFlag:
                    divSearchArchive.Style.Add("display", "none");
                    divUrl.Style.Add("display", "none");
                    divFlashArchive.Style.Add("display", "");
                    divArchiveItem.Style.Add("display", "none");
                    cmdAdd.Style.Add("display", "");
                    break;
                case AvailableLinkType.LinkUrl:
                    divSearchArchive.Style.Add("display", "none");
                    divUrl.Style.Add("display", "");
                    divFlashArchive.Style.Add("display", "none");
                    divArchiveItem.Style.Add("display", "none");
                    cmdAdd.Style.Add("display", "");
                    break;
            }
        }
        #endregion
    }
}
