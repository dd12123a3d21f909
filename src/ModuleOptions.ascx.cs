/*
 * Loads the module's saved settings into a form on the first request and writes them back when the
 * update link posts. Page_Init wires the control events, and Page_Load, only when the request is
 * not a postback, reads each value from GetModuleSettings, fills the page, workflow, script-file,
 * culture, template and category lists, and then selects the stored values. The culture and
 * time-zone lists feed BindDateFormats, which rebuilds sample date strings. Editor extensions come
 * from an XML file under the module's App_Data folder: the delete link removes one entry, and
 * LoadTemplateList points the new and edit links at the TemplateList edit control.
 * cmdUpdateOptions_Click copies every control back into the settings cache, calls UpdateSettings
 * and redirects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
namespace GalvaRio.ContentManager
{
    /// <summary>
    /// Options form for the module. Every value is read from and written to the object that
    /// GetModuleSettings returns, so the load path in Page_Load and the save path in
    /// cmdUpdateOptions_Click must stay in step: each getter used to fill a control needs the
    /// matching setter on save.
    /// </summary>
    public class ModuleOptions : ContentManagerModuleBase
    {
        /// <summary>
        /// Controls declared in the markup, matched to these fields by id; Page_Init relies on them
        /// already being set when it attaches handlers.
        /// </summary>
        protected HtmlTable tblSummaryOptions;
        protected HtmlTable tblEntryOptions;
        protected System.Web.UI.WebControls.Panel pnlSummaryOptions;
        protected System.Web.UI.WebControls.DropDownList DropDownList1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dnnSEO;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dnnComment;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dnnRSS;
        protected System.Web.UI.UserControl lblUseCaptcha;
        protected System.Web.UI.WebControls.CheckBox chkUseCaptcha;
        protected System.Web.UI.UserControl lblFrontPageSize;
        protected System.Web.UI.WebControls.TextBox txtFrontPageSize;
        protected System.Web.UI.UserControl lblBackPageSize;
        protected System.Web.UI.WebControls.TextBox txtBackPageSize;
        protected System.Web.UI.UserControl lblLittleImageWidth;
        protected System.Web.UI.WebControls.TextBox txtLittleImageWidth;
        protected System.Web.UI.UserControl lblLittleImageHeight;
        protected System.Web.UI.WebControls.TextBox txtLittleImageHeight;
        protected System.Web.UI.UserControl lblDefaultLittlePicture;
        protected DotNetNuke.Web.UI.WebControls.DnnFilePicker arcDefaultLitPic;
        protected System.Web.UI.UserControl lblTimeZone;
        protected System.Web.UI.WebControls.DropDownList cboTimeZone;
        protected System.Web.UI.UserControl lblCulture;
        protected System.Web.UI.WebControls.DropDownList cboCulture;
        protected System.Web.UI.UserControl lblDateFormat;
        protected System.Web.UI.WebControls.DropDownList cboDateFormat;
        protected System.Web.UI.UserControl lblDefaultListPage;
        protected System.Web.UI.WebControls.DropDownList ddlDefaultListPage;
        protected System.Web.UI.UserControl lblDefaultDetailPage;
        protected System.Web.UI.WebControls.DropDownList ddlDefaultDetailPage;
        protected System.Web.UI.UserControl lblDefaultTagPage;
        protected System.Web.UI.WebControls.DropDownList ddlDefaultTagPage;
        protected System.Web.UI.UserControl lblDefaultRssPage;
        protected System.Web.UI.WebControls.DropDownList ddlDefaultRssPage;
        protected System.Web.UI.UserControl lblDefaultSearchPage;
        protected System.Web.UI.WebControls.DropDownList ddlDefaultSearchPage;
        protected System.Web.UI.UserControl lblGenerateVersion;
        protected System.Web.UI.WebControls.CheckBox cbGenerateVersion;
        protected System.Web.UI.UserControl lblAutoDownloadImage;
        protected System.Web.UI.WebControls.CheckBox cbAutoDownloadImage;
        protected System.Web.UI.UserControl lblMaxVersion;
        protected System.Web.UI.WebControls.TextBox txtMaxVersion;
        protected System.Web.UI.UserControl plWorkflow;
        protected System.Web.UI.WebControls.DropDownList ddlWorkflow;
        protected System.Web.UI.WebControls.Label lblDescription;
        protected System.Web.UI.UserControl lblShowUniqueTitle;
        protected System.Web.UI.WebControls.CheckBox chkShowUniqueTitle;
        protected System.Web.UI.UserControl lblShowSeoFriendlyUrl;
        protected System.Web.UI.WebControls.CheckBox chkShowSeoFriendlyUrl;
        protected System.Web.UI.UserControl lblRegenerateLinks;
        protected System.Web.UI.WebControls.LinkButton cmdGenerateLinks;
        /// <summary>
        /// Filled once by LoadSearchSkinList with category items; its selected value is the id
        /// passed on when links are regenerated.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlType;
        protected System.Web.UI.UserControl lblGravatarImageWidth;
        protected System.Web.UI.WebControls.TextBox txtGravatarImageWidth;
        protected System.Web.UI.UserControl lblGravatarDefaultImageCustomURL;
        protected DotNetNuke.Web.UI.WebControls.DnnFilePicker fpGravatarDefaultImage;
        protected System.Web.UI.UserControl lblShowWebsite;
        protected System.Web.UI.WebControls.CheckBox chkShowWebsite;
        protected System.Web.UI.UserControl lblShowTitle;
        protected System.Web.UI.WebControls.CheckBox chkShowCommentTitle;
        protected System.Web.UI.UserControl lblAllowCommentAnchors;
        protected System.Web.UI.WebControls.CheckBox chkAllowCommentAnchors;
        protected System.Web.UI.UserControl lblAllowCommentImages;
        protected System.Web.UI.WebControls.CheckBox chkAllowCommentImages;
        protected System.Web.UI.UserControl lblAllowCommentFormatting;
        protected System.Web.UI.WebControls.CheckBox chkAllowCommentFormatting;
        protected System.Web.UI.UserControl lblIncludeBody;
        protected System.Web.UI.WebControls.CheckBox chkIncludeBody;
        protected System.Web.UI.UserControl lblIncludeCategoriesInDescription;
        protected System.Web.UI.WebControls.CheckBox chkIncludeCategoriesInDescription;
        protected System.Web.UI.UserControl lblIncludeTagsInDescription;
        protected System.Web.UI.WebControls.CheckBox chkIncludeTagsInDescription;
        protected System.Web.UI.UserControl lblFeedCacheTime;
        protected System.Web.UI.WebControls.TextBox txtFeedCacheTime;
        protected System.Web.UI.UserControl lblAllowWLW;
        protected System.Web.UI.WebControls.CheckBox chkAllowWLW;
        protected System.Web.UI.UserControl lblUseWLWExcerpt;
        protected System.Web.UI.WebControls.CheckBox chkUseWLWExcerpt;
        protected System.Web.UI.UserControl lblAddJQuery;
        protected System.Web.UI.WebControls.CheckBox chkAddJQuery;
        protected System.Web.UI.UserControl lblHostFiles;
        /// <summary>
        /// Filled with every file found under jquery/uploadify, subfolders included. Ticked items
        /// are saved wrapped in [script]//layer/ ... [/script] markers.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBoxList cblHostFiles;
        protected System.Web.UI.UserControl lblPortalFiles;
        /// <summary>
        /// Filled from jquery/confirm in the same way as cblHostFiles, but ticked items are saved
        /// with the single-slash [script]/layer/ prefix, which keeps the two lists apart in the
        /// stored string.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBoxList cblPortalFiles;
        protected System.Web.UI.UserControl lblFileExtension;
        /// <summary>
        /// Holds the Name attribute of each language node in the extension config file; its
        /// selection drives the edit and delete links.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlFileExtension;
        protected System.Web.UI.WebControls.LinkButton lbNewExtension;
        protected System.Web.UI.WebControls.LinkButton lbEditExtension;
        protected System.Web.UI.WebControls.LinkButton lbDeleteExtension;
        protected System.Web.UI.UserControl lblSharepointIcon;
        protected System.Web.UI.UserControl lblSearchTemplate;
        protected System.Web.UI.WebControls.DropDownList ddlSearchTemplate;
        protected System.Web.UI.UserControl lblCategoryTemplate;
        protected System.Web.UI.WebControls.DropDownList ddlCategoryTemplate;
        protected System.Web.UI.WebControls.LinkButton LinkButton1;
        protected System.Web.UI.WebControls.LinkButton cmdCancelOptions;


		/// <summary>
		/// Hooks the page events in code, so Page_Init runs before Page_Load on every request.
		/// </summary>
		public ModuleOptions()
		{
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.Page_Init);
		}

        /// <summary>
        /// Attaches handlers on every request, postbacks included, because event wiring is not kept
        /// in view state.
        /// </summary>
        private void Page_Init(object e, EventArgs o)
        {
            this.cboTimeZone.SelectedIndexChanged += new EventHandler(this.cboTimeZone_SelectedIndexChanged);
			this.cboCulture.SelectedIndexChanged += new EventHandler(this.cboCulture_SelectedIndexChanged);
			this.ddlFileExtension.SelectedIndexChanged += new EventHandler(this.LoadTemplateList);
			this.cmdCancelOptions.Click += new EventHandler(this.cmdCancelOptions_Click);
			this.cmdGenerateLinks.Click += new EventHandler(this.cmdGenerateLinks_Click);
			this.ddlWorkflow.SelectedIndexChanged += new EventHandler(this.OnWorkflowSelectedIndexChanged);
			this.lbDeleteExtension.Click += new EventHandler(this.lbDeleteExtension_Click);
            // The delete link gets a client-side confirm with localized text; when the user
            // cancels, confirm returns false and the postback never fires.
            this.lbDeleteExtension.Attributes.Add("onClick", "javascript:return confirm('" + Localization.GetString("DeleteItem.Text", base.LocalResourceFile) + "');");
        }

        /// <summary>
        /// Removes the selected extension from the config file. It loads config.xml.resources,
        /// finds the language node whose Name equals the selected value and removes it from its
        /// parent. It then saves the file and refills the list; when no node matches, nothing
        /// changes and nothing is saved.
        /// </summary>
        private void lbDeleteExtension_Click(object e, EventArgs o)
        {
            string text = base.Server.MapPath("~/DesktopModules/ContentManager") + "/App_Data/config.xml";
            XmlDocument xmlDocument = new XmlDocument();
            // A null XmlResolver stops the loader from fetching external resources named in the
            // file.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(text + ".resources");
            XmlNode xmlNode = xmlDocument.SelectSingleNode("/root");
            XmlNode xmlNode2 = xmlNode.SelectSingleNode("languages/language[@Name='" + this.ddlFileExtension.SelectedValue + "']");
            if (xmlNode2 != null)
            {
                xmlNode2.ParentNode.RemoveChild(xmlNode2);
                xmlDocument.Save(text + ".resources");
                this.LoadEditorExtensions();
            }
        }

        /// <summary>
        /// Builds two TemplateList edit URLs, one keyed "new" for adding an extension and one keyed
        /// by the selected extension for editing. Each carries the current raw URL as backUrl, and
        /// the result goes either into a popup onClick script or into the links' PostBackUrl.
        /// </summary>
        private void LoadTemplateList(object e, System.EventArgs o)
        {
            string strBase = base.ModuleContext.EditUrl("l", "new", "TemplateList");
            // EditUrl may already carry a query string, so the separator is chosen: for example
            // "…/ctl/TemplateList" becomes "…/ctl/TemplateList?backUrl=…", while "…?mid=5" becomes
            // "…?mid=5&backUrl=…".
            if (strBase.IndexOf("?") == -1)
            {
                strBase += "?";
            }
            else
            {
                strBase += "&";
            }
            // The raw URL is encoded so its own ? and & stay inside the backUrl value and do not
            // split the outer query string.
            strBase += "backUrl=" + System.Web.HttpUtility.UrlEncode(base.Request.RawUrl);
            string text = base.ModuleContext.EditUrl("l", this.ddlFileExtension.SelectedValue, "TemplateList");
            if (text.IndexOf("?") == -1)
            {
                text += "?";
            }
            else
            {
                text += "&";
            }
            text += "backUrl=" + System.Web.HttpUtility.UrlEncode(base.Request.RawUrl);
            // With portal popups on, each link's click returns the popup script (400 by 550) and
            // the method stops early, so PostBackUrl is set only when popups are off.
            if (base.PortalSettings.EnablePopUps)
            {
                this.lbNewExtension.Attributes.Add("onClick", "return " + UrlUtils.PopUpUrl(strBase, this, base.PortalSettings, true, false, 400, 550));
                this.lbEditExtension.Attributes.Add("onClick", "return " + UrlUtils.PopUpUrl(text, this, base.PortalSettings, true, false, 400, 550));
                return;
            }
            this.lbNewExtension.PostBackUrl = strBase;
            this.lbEditExtension.PostBackUrl = text;
        }

        /// <summary>
        /// Rebuilds the description label whenever another workflow is picked.
        /// </summary>
        protected void OnWorkflowSelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.BindWorkflowDescription();
        }

        /// <summary>
        /// Fills the form only on the first request. On postbacks the controls keep their values
        /// through view state, so re-reading the settings here would overwrite what the user just
        /// typed. Any exception is passed to the module load exception handler instead of ending
        /// the page.
        /// </summary>
        private void Page_Load(object e, EventArgs o)
        {
            try
            {
                if (!base.Page.IsPostBack)
                {
                    this.chkShowWebsite.Checked = this.GetModuleSettings().GetUseTheme();
                    this.txtLittleImageWidth.Text = this.GetModuleSettings().GetCacheSeconds().ToString();
                    this.txtLittleImageHeight.Text = this.GetModuleSettings().GetExpirySeconds().ToString();
                    this.txtGravatarImageWidth.Text = this.GetModuleSettings().GetColumns().ToString();
                    this.GetModuleSettings().GetThemeName();
                    this.GetModuleSettings().GetContainerCss();
                    this.fpGravatarDefaultImage.FilePath = this.GetModuleSettings().GetContainerCss();
                    this.arcDefaultLitPic.FilePath = this.GetModuleSettings().GetHeaderText();
                    this.chkShowCommentTitle.Checked = this.GetModuleSettings().GetShowFooter();
                    this.chkShowUniqueTitle.Checked = this.GetModuleSettings().GetShowHeader();
                    this.chkShowSeoFriendlyUrl.Checked = this.GetModuleSettings().GetIsReadOnly();
                    this.chkAllowCommentAnchors.Checked = this.GetModuleSettings().GetEnableCaching();
                    this.chkAllowCommentImages.Checked = this.GetModuleSettings().GetIsPrintable();
                    this.chkAllowCommentFormatting.Checked = this.GetModuleSettings().GetAllowComments();
                    this.chkAllowWLW.Checked = this.GetModuleSettings().GetShowPager();
                    this.chkIncludeBody.Checked = this.GetModuleSettings().GetIsSearchable();
                    this.chkIncludeCategoriesInDescription.Checked = this.GetModuleSettings().GetShowIcons();
                    this.chkIncludeTagsInDescription.Checked = this.GetModuleSettings().GetShowDates();
                    this.txtFeedCacheTime.Text = this.GetModuleSettings().GetRefreshMinutes().ToString();
                    this.chkUseWLWExcerpt.Checked = this.GetModuleSettings().GetIsCollapsible();

                    // One list of page items, led by a localized "select page" entry, is bound to
                    // all five default-page lists.
                    List<ListItem> pages = CategoryAccess.GetPageTabItems(false, true, true, false, this, Localization.GetString("SelectPage", base.LocalResourceFile));
                    this.ddlDefaultListPage.DataSource = pages;
                    this.ddlDefaultListPage.DataBind();
                    // Each stored page id is matched against the bound item values; an id with no
                    // matching item makes SelectedValue throw, which the catch below reports.
                    this.ddlDefaultListPage.SelectedValue = this.GetModuleSettings().GetDisplayOrder().ToString();
                    this.ddlDefaultDetailPage.DataSource = pages;
                    this.ddlDefaultDetailPage.DataBind();
                    this.ddlDefaultDetailPage.SelectedValue = this.GetModuleSettings().GetParentId().ToString();
                    this.ddlDefaultTagPage.DataSource = pages;
                    this.ddlDefaultTagPage.DataBind();
                    this.ddlDefaultTagPage.SelectedValue = this.GetModuleSettings().GetContainerId().ToString();
                    this.ddlDefaultRssPage.DataSource = pages;
                    this.ddlDefaultRssPage.DataBind();
                    this.ddlDefaultRssPage.SelectedValue = this.GetModuleSettings().GetModuleOrder().ToString();
                    this.ddlDefaultSearchPage.DataSource = pages;
                    this.ddlDefaultSearchPage.DataBind();
                    this.ddlDefaultSearchPage.SelectedValue = this.GetModuleSettings().GetPaneIndex().ToString();

                    // The stored script string holds the selected files as marker pairs, for
                    // example "[script]//layer/a/x.js[/script][script]/layer/y.js[/script]". Each
                    // checkbox is ticked by a substring search for its own marker.
                    string text = "jquery/layer" + this.GetModuleSettings().GetCssClass();
                    this.PopulateDropdownList(ref this.cblHostFiles, base.Server.MapPath(base.ControlPath + "jquery/uploadify"), "");
                    this.PopulateDropdownList(ref this.cblPortalFiles, base.Server.MapPath(base.ControlPath + "jquery/confirm"), "");
                    foreach (ListItem listItem in this.cblHostFiles.Items)
                    {
                        // The double slash is what marks host files: "[script]/layer/" is not a
                        // substring of "[script]//layer/", so a host entry never ticks a portal
                        // box of the same name.
                        if (text.IndexOf("[script]//layer/" + listItem.Value + "[/script]") > -1)
                        {
                            listItem.Selected = true;
                        }
                    }
                    foreach (ListItem listItem2 in this.cblPortalFiles.Items)
                    {
                        if (text.IndexOf("[script]/layer/" + listItem2.Value + "[/script]") > -1)
                        {
                            listItem2.Selected = true;
                        }
                    }
                    this.chkAddJQuery.Checked = this.GetModuleSettings().GetShowSearch();

                    // The time-zone and culture lists are loaded with the page's culture and the
                    // portal offset as defaults; SetCurrentCulture then moves them to the module's
                    // stored values when those exist in the lists.
                    Localization.LoadTimeZoneDropDownList(this.cboTimeZone, ((DotNetNuke.Framework.PageBase)base.Page).PageCulture.Name, base.PortalSettings.TimeZoneOffset.ToString());
                    Localization.LoadCultureDropDownList(this.cboCulture, CultureDropDownTypes.NativeName, ((DotNetNuke.Framework.PageBase)base.Page).PageCulture.Name);
                    this.SetCurrentCulture(this.GetModuleSettings().GetTimeZoneOffset(), this.GetModuleSettings().GetTimeFormat(), this.GetModuleSettings().GetDateFormat());
                    this.chkUseCaptcha.Checked = this.GetModuleSettings().GetShowSocial();
                    this.txtFrontPageSize.Text = this.GetModuleSettings().GetItemsPerRow().ToString();
                    this.txtBackPageSize.Text = this.GetModuleSettings().GetItemsPerPage().ToString();
                    this.LoadSearchSkinList();
                    this.cbAutoDownloadImage.Checked = this.GetModuleSettings().GetShowInMenu();

                    this.cbGenerateVersion.Checked = this.GetModuleSettings().GetIsDirty();
                    this.txtMaxVersion.Text = this.GetModuleSettings().GetMaxRetries().ToString();
                    new DotNetNuke.Modules.Html.HtmlTextController();
                    DotNetNuke.Modules.Html.WorkflowStateController workflowStateController = new DotNetNuke.Modules.Html.WorkflowStateController();
                    ArrayList arrayList = new ArrayList();
                    // Only workflows not flagged as deleted are offered.
                    foreach (DotNetNuke.Modules.Html.WorkflowStateInfo workflowStateInfo in workflowStateController.GetWorkflows(base.PortalId))
                    {
                        if (!workflowStateInfo.IsDeleted)
                        {
                            arrayList.Add(workflowStateInfo);
                        }
                    }
                    this.ddlWorkflow.DataSource = arrayList;
                    this.ddlWorkflow.DataBind();
                    int num = this.GetModuleSettings().GetDisplayMode();
                    // The stored workflow id is selected only if it is still in the list;
                    // otherwise the first bound workflow stays selected.
                    if (this.ddlWorkflow.Items.FindByValue(num.ToString()) != null)
                    {
                        this.ddlWorkflow.Items.FindByValue(num.ToString()).Selected = true;
                    }
                    this.txtMaxVersion.Text = this.GetModuleSettings().GetMaxRetries().ToString();
                    this.cbAutoDownloadImage.Checked = this.GetModuleSettings().GetShowInMenu();
                    this.cbGenerateVersion.Checked = this.GetModuleSettings().GetIsDirty();
                    // The description is bound after the selection so it matches the chosen
                    // workflow.
                    this.BindWorkflowDescription();
                    // The template file names must be bound before the stored layout is selected
                    // from them.
                    this.LoadFilesForTemplateList();

                    this.ddlSearchTemplate.SelectedValue = this.GetModuleSettings().GetLayout();
                    GalvaRio.ContentManager.Upgrade.Utils.isForumBlogInstalled(base.PortalId, base.TabId, true);
                    // Loads the extension list last; this also sets the new and edit link targets
                    // through LoadTemplateList.
                    this.LoadEditorExtensions();
                }
            }
            catch (Exception ex)
            {
                Exceptions.ProcessModuleLoadException(this, ex);
            }
        }

        /// <summary>
        /// Writes each state name of the selected workflow in bold, separated by " : ", then a rule
        /// and the first state's description. For states Draft and Published it gives
        /// "&lt;b&gt;Draft&lt;/b&gt; : &lt;b&gt;Published&lt;/b&gt; : &lt;hr&gt;" followed by
        /// Draft's description. The selected value is parsed with int.Parse, so it must be a
        /// whole-number workflow id.
        /// </summary>
        private void BindWorkflowDescription()
        {
            if (this.ddlWorkflow.SelectedValue != null)
            {
                string text = "";
                System.Collections.ArrayList arrayList = new DotNetNuke.Modules.Html.WorkflowStateController().GetWorkflowStates(int.Parse(this.ddlWorkflow.SelectedValue));
                // With no states the label is cleared to an empty string.
                if (arrayList.Count > 0)
                {
                    using (IDisposable enumerator = (arrayList.GetEnumerator() as IDisposable as IEnumerator ?? arrayList.GetEnumerator()) as IDisposable)
                    {
                    }
                    foreach (DotNetNuke.Modules.Html.WorkflowStateInfo workflowStateInfo in arrayList)
                    {
                        text = text + "<b>" + workflowStateInfo.StateName + "</b> : ";
                    }
                    text = text + "<hr>" + ((DotNetNuke.Modules.Html.WorkflowStateInfo)arrayList[0]).Description;
                }
                this.lblDescription.Text = text;
            }
        }

        /// <summary>
        /// A time-zone change shifts the sample times, so the date-format list is rebuilt.
        /// </summary>
        private void cboTimeZone_SelectedIndexChanged(object e, System.EventArgs o)
        {
            this.BindDateFormats();
        }

        /// <summary>
        /// A culture change alters how each pattern renders, so the list is rebuilt.
        /// </summary>
        private void cboCulture_SelectedIndexChanged(object e, System.EventArgs o)
        {
            this.BindDateFormats();
        }

        /// <summary>
        /// Clears the extension list, then adds the Name attribute of every language node in the
        /// config file in document order. Clearing first keeps repeated calls, such as the one
        /// after a delete, from adding duplicates. Each language node needs a Name attribute,
        /// because the attribute is read without a null check.
        /// </summary>
        private void LoadEditorExtensions()
        {
            this.ddlFileExtension.Items.Clear();
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(base.Server.MapPath("~/DesktopModules/ContentManager") + "/App_Data/config.xml.resources");
            XmlNodeList xmlNodeList = xmlDocument.SelectNodes("/root/languages/language");
            for (int i = 0; i < xmlNodeList.Count; i++)
            {
                XmlNode xmlNode = xmlNodeList[i];
                string innerText = xmlNode.Attributes["Name"].InnerText;
                this.ddlFileExtension.Items.Add(innerText);
            }
            // With the list refilled, the link URLs are rebuilt for whichever item is now
            // selected.
            this.LoadTemplateList(this, new System.EventArgs());
        }

        /// <summary>
        /// Binds the plain file names, without paths, from the Templates subfolder named by
        /// TemplateList. Subfolders are not searched, and when the folder does not exist the list
        /// is left as it was.
        /// </summary>
        private void LoadFilesForTemplateList()
        {
            string text = base.Server.MapPath("~" + base.ControlPath + "Templates/" + this.TemplateList + "/");
            if (Directory.Exists(text))
            {
                string[] files = Directory.GetFiles(text);
                for (int i = 0; i < files.Length; i++)
                {
                    files[i] = Path.GetFileName(files[i]);
                }
                this.ddlSearchTemplate.DataSource = files;
                this.ddlSearchTemplate.DataBind();
            }
        }

        /// <summary>
        /// Selects the stored culture and time zone first, because BindDateFormats reads both to
        /// build its samples. Only after the rebuild can the stored date format be selected. Values
        /// not present in a list are skipped and the existing selection stays.
        /// </summary>
        private void SetCurrentCulture(int timezone, string culture, string dateformat)
        {
            if (this.cboCulture.Items.FindByValue(culture) != null)
            {
                this.cboCulture.SelectedValue = culture;
            }
            if (this.cboTimeZone.Items.FindByValue(timezone.ToString()) != null)
            {
                this.cboTimeZone.SelectedValue = timezone.ToString();
            }
            this.BindDateFormats();
            if (this.cboDateFormat.Items.FindByValue(dateformat) != null)
            {
                this.cboDateFormat.SelectedValue = dateformat;
            }
        }

        /// <summary>
        /// Rebuilds the ten date-format choices as samples of the current UTC time shifted by the
        /// selected offset in minutes, each rendered with the selected culture. The item value is
        /// the .NET standard format letter, and the item text is what that letter produces. For
        /// example, an offset of -300 shows the time five hours behind UTC, and "d" shows the short
        /// date in the chosen culture.
        /// </summary>
        protected void BindDateFormats()
        {
            // Without a selected culture no CultureInfo can be made, so the list is left
            // unchanged.
            if (this.cboCulture.SelectedItem == null)
            {
                return;
            }
            DateTime dateTime = DateTime.UtcNow.AddMinutes(int.Parse(this.cboTimeZone.SelectedValue));
            // Passing false ignores any user overrides of the culture on the server, so the
            // samples match the culture's defaults.
            System.Globalization.DateTimeFormatInfo dateTimeFormat = new System.Globalization.CultureInfo(this.cboCulture.SelectedItem.Value, false).DateTimeFormat;
            // The old index is kept so the same format letter stays selected; this holds because
            // the ten letters are always added in the same order.
            int selectedIndex = this.cboDateFormat.SelectedIndex;
            System.Web.UI.WebControls.DropDownList dateFormatList = this.cboDateFormat;
            dateFormatList.Items.Clear();
            dateFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(dateTime.ToString("d", dateTimeFormat), "d"));
            dateFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(dateTime.ToString("D", dateTimeFormat), "D"));
            dateFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(dateTime.ToString("f", dateTimeFormat), "f"));
            dateFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(dateTime.ToString("F", dateTimeFormat), "F"));
            dateFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(dateTime.ToString("g", dateTimeFormat), "g"));
            dateFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(dateTime.ToString("G", dateTimeFormat), "G"));
            dateFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(dateTime.ToString("m", dateTimeFormat), "m"));
            dateFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(dateTime.ToString("r", dateTimeFormat), "r"));
            dateFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(dateTime.ToString("s", dateTimeFormat), "s"));
            dateFormatList.Items.Add(new System.Web.UI.WebControls.ListItem(dateTime.ToString("u", dateTimeFormat), "u"));
            dateFormatList.SelectedIndex = selectedIndex;
        }

        protected void cmbPageBlogs_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }

        protected void chkShowGravatars_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Copies every control back into the settings object, then calls UpdateSettings and
        /// returns to the module's page. Number boxes and list values go through Convert.ToInt32 or
        /// int.Parse, so an empty or non-numeric entry throws before UpdateSettings is reached, and
        /// the catch reports the error.
        /// </summary>
        protected void cmdUpdateOptions_Click(object sender, System.EventArgs e)
        {
            try
            {
                ModuleSettings.SettingsCache contentManagerSettings = this.GetModuleSettings();
                contentManagerSettings.SetShowFooter(this.chkShowCommentTitle.Checked);
                contentManagerSettings.SetEnableCaching(this.chkAllowCommentAnchors.Checked);
                contentManagerSettings.SetIsPrintable(this.chkAllowCommentImages.Checked);
                contentManagerSettings.SetAllowComments(this.chkAllowCommentFormatting.Checked);
                contentManagerSettings.SetShowHeader(this.chkShowUniqueTitle.Checked);
                contentManagerSettings.SetIsReadOnly(this.chkShowSeoFriendlyUrl.Checked);
                contentManagerSettings.SetCacheSeconds(System.Convert.ToInt32(this.txtLittleImageWidth.Text.Trim()));
                contentManagerSettings.SetExpirySeconds(System.Convert.ToInt32(this.txtLittleImageHeight.Text.Trim()));
                contentManagerSettings.SetColumns(System.Convert.ToInt32(this.txtGravatarImageWidth.Text));
                // A FileID above zero means a file was picked. Its path is stored with forward
                // slashes, so "images\\pic.png" becomes "images/pic.png"; with no file picked an
                // empty string is stored.
                if (this.fpGravatarDefaultImage.FileID > 0)
                {
                    contentManagerSettings.SetContainerCss(this.fpGravatarDefaultImage.FilePath.Replace("\\", "/"));
                }
                else
                {
                    contentManagerSettings.SetContainerCss("");
                }
                if (this.arcDefaultLitPic.FileID > 0)
                {
                    contentManagerSettings.SetHeaderText(this.arcDefaultLitPic.FilePath.Replace("\\", "/"));
                }
                else
                {
                    contentManagerSettings.SetHeaderText("");
                }
                contentManagerSettings.SetUseTheme(this.chkShowWebsite.Checked);
                contentManagerSettings.SetIsSearchable(this.chkIncludeBody.Checked);
                contentManagerSettings.SetShowIcons(this.chkIncludeCategoriesInDescription.Checked);
                contentManagerSettings.SetShowDates(this.chkIncludeTagsInDescription.Checked);
                contentManagerSettings.SetRefreshMinutes(System.Convert.ToInt32(this.txtFeedCacheTime.Text.Trim()));
                contentManagerSettings.SetShowPager(this.chkAllowWLW.Checked);
                contentManagerSettings.SetIsCollapsible(this.chkUseWLWExcerpt.Checked);
                // The time-zone value is the offset in minutes that BindDateFormats also uses, and
                // the culture code is stored through SetTimeFormat, the same value Page_Load reads
                // back with GetTimeFormat.
                contentManagerSettings.SetTimeZoneOffset(System.Convert.ToInt32(this.cboTimeZone.SelectedValue));
                contentManagerSettings.SetDateFormat(this.cboDateFormat.SelectedValue);
                contentManagerSettings.SetTimeFormat(this.cboCulture.SelectedValue);
                contentManagerSettings.SetItemsPerRow(int.Parse(this.txtFrontPageSize.Text));
                contentManagerSettings.SetItemsPerPage(int.Parse(this.txtBackPageSize.Text));
                contentManagerSettings.SetShowInMenu(this.cbAutoDownloadImage.Checked);
                contentManagerSettings.SetIsDirty(this.cbGenerateVersion.Checked);
                contentManagerSettings.SetMaxRetries(System.Convert.ToInt32(this.txtMaxVersion.Text));
                contentManagerSettings.SetDisplayMode(System.Convert.ToInt32(this.ddlWorkflow.SelectedValue));
                contentManagerSettings.SetDisplayOrder(System.Convert.ToInt32(this.ddlDefaultListPage.SelectedValue));
                contentManagerSettings.SetParentId(System.Convert.ToInt32(this.ddlDefaultDetailPage.SelectedValue));
                contentManagerSettings.SetContainerId(System.Convert.ToInt32(this.ddlDefaultTagPage.SelectedValue));
                contentManagerSettings.SetModuleOrder(System.Convert.ToInt32(this.ddlDefaultRssPage.SelectedValue));
                contentManagerSettings.SetPaneIndex(System.Convert.ToInt32(this.ddlDefaultSearchPage.SelectedValue));
                // Rebuilds the script string in the format Page_Load searches: host files first
                // with "//layer/", then portal files with "/layer/". For example, a ticked host
                // "a/x.js" and portal "y.js" give
                // "[script]//layer/a/x.js[/script][script]/layer/y.js[/script]".
                string scripts = "";
                foreach (ListItem listItem in this.cblHostFiles.Items)
                {
                    if (listItem.Selected)
                    {
                        scripts = scripts + "[script]//layer/" + listItem.Value + "[/script]";
                    }
                }
                foreach (ListItem listItem2 in this.cblPortalFiles.Items)
                {
                    if (listItem2.Selected)
                    {
                        scripts = scripts + "[script]/layer/" + listItem2.Value + "[/script]";
                    }
                }
                contentManagerSettings.SetCssClass(scripts);
                contentManagerSettings.SetShowSearch(this.chkAddJQuery.Checked);
                contentManagerSettings.SetShowSocial(this.chkUseCaptcha.Checked);
                contentManagerSettings.SetLayout(this.ddlSearchTemplate.SelectedValue);
                // All setters above only change the cached object; this call is what persists
                // them.
                contentManagerSettings.UpdateSettings();
                base.Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(), true);
            }
            catch (Exception ex)
            {
                Exceptions.ProcessModuleLoadException(this, ex);
            }
        }

        /// <summary>
        /// Leaves without saving anything by redirecting to the module's page; the true argument
        /// ends the current response.
        /// </summary>
        protected void cmdCancelOptions_Click(object sender, System.EventArgs e)
        {
            try
            {
                base.Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(), true);
            }
            catch (Exception ex)
            {
                Exceptions.ProcessModuleLoadException(this, ex);
            }
        }

        protected void chkForceDescription_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Passes the portal and the category id selected in ddlType to CreateAllEntryLinks. The id
        /// must parse as an integer.
        /// </summary>
        protected void cmdGenerateLinks_Click(object sender, System.EventArgs e)
        {
            this.CreateAllEntryLinks(base.PortalId, System.Convert.ToInt32(this.ddlType.SelectedValue));
        }

        /// <summary>
        /// Adds every file under strFolder to the checkbox list, with text and value both set to
        /// the path relative to the first folder. Subfolders are walked first, recursively, so
        /// their files come before the folder's own files. For a folder holding a/x.js and y.js,
        /// the items are "a/x.js" then "y.js". A missing folder adds nothing.
        /// </summary>
        private void PopulateDropdownList(ref System.Web.UI.WebControls.CheckBoxList dd, string strFolder, string strSubfolder)
        {
            if (!Directory.Exists(strFolder))
            {
                return;
            }
            DirectoryInfo directoryInfo = new DirectoryInfo(strFolder);
            DirectoryInfo[] directories = directoryInfo.GetDirectories();
            for (int i = 0; i < directories.Length; i++)
            {
                DirectoryInfo directoryInfo2 = directories[i];
                // strSubfolder grows by one folder name and a slash per level, which builds the
                // relative path used as the item value.
                this.PopulateDropdownList(ref dd, directoryInfo2.FullName, strSubfolder + directoryInfo2.Name + "/");
            }
            FileInfo[] files = directoryInfo.GetFiles();
            for (int j = 0; j < files.Length; j++)
            {
                FileInfo fileInfo = files[j];
                dd.Items.Add(new System.Web.UI.WebControls.ListItem(strSubfolder + fileInfo.Name, strSubfolder + fileInfo.Name));
            }
        }

        /// <summary>
        /// Binds the category items for the current portal and user to ddlType; it runs only on the
        /// first request, and view state keeps the items on postbacks.
        /// </summary>
        private void LoadSearchSkinList()
        {
            System.Collections.ArrayList arrayList = CategoryAccess.GetCategoryListItems(base.PortalId, base.UserId, "", true);
            this.ddlType.DataSource = arrayList;
            this.ddlType.DataBind();
        }
    }
}
