/*
 * Renders a module page's list of archive entries as one of three kinds of listing, chosen from
 * the request: search results, a category listing or a tag listing. OnInit runs first: it picks an
 * RSS view mode through SetRssView, loads an ArchiveFeed control for single-archive requests,
 * resolves the current category and reads the search text. OnLoad can stream a file download and
 * end the response. On a first request it then fetches one page of entries and the total count,
 * and hands them to a template user control loaded from the template folder and added to a panel.
 * lstBlogView_ItemDataBound fills each bound row from its ArchiveInfo: the edit link, author and
 * date, the summary, the comment link and the category links. The fields category, isSearch and
 * searchText are set in OnInit and read in OnLoad and in row binding, so that order of events is
 * required.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.Xml.XPath;
using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Security;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using System.Collections.Generic;
using GalvaRio.ContentManager.Components.Business;
using System.IO;
using GalvaRio.ContentManager.Components.Templates;
using GalvaRio.ContentManager.Search;
using System.Text;
using CategoryData;
using ContentManager.Caching;
using ContentManager.Tokens;
using ContentTagHelpers;

namespace GalvaRio.ContentManager
{


	/// <summary>
	/// Module control that also exposes its action menu through IActionable; all listing work
	/// happens in the page events below.
	/// </summary>
	public class ArchiveListView : ContentManagerModuleBase, IActionable
	{
        #region ->	Private members <-
        /// <summary>
        /// ASP.NET binds these protected fields to the controls with the same IDs in the control's
        /// markup.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label InfoEntry;
        protected global::System.Web.UI.WebControls.Panel archiveListPanel;
        protected global::System.Web.UI.WebControls.Panel pnlBlogRss;
        protected global::System.Web.UI.WebControls.HyperLink lnkRecentRss;
        protected global::System.Web.UI.WebControls.Image lnkRecentRssIcon;
        protected global::System.Web.UI.WebControls.Panel searchListPanel;
        // Verify field
        public string VerifyFieldInfoPath = "";
        // searchText
        private string searchText = "";
        // Search mode
        private string searchCategory = "";
        // category object
        CategoryController categoryController = new CategoryController();
        // current category
        private CategoryInfo category;

        /// <summary>
        /// Defaults to the current UTC time and is replaced in OnLoad when a "released" parameter
        /// is present.
        /// </summary>
        private DateTime archiveDate = DateTime.UtcNow;

        // Author name
        private string author;

        // Is search request
        private bool isSearch = false;

        // Category id from the module settings
        private int settingsCategoryId;

        private string statusCode = "";

        // page
        private int pageNumber = 1;

        // portall security
        PortalSecurity Security = new PortalSecurity();

        // Archive List Setting info
        TabModuleSettingsCache Setting = null;

        /// <summary>
        /// Read from module settings in OnLoad before the postback check, so it is refreshed on
        /// every request.
        /// </summary>
        private bool showRss;

        /// <summary>
        /// Holds the template control loaded in OnLoad; it receives the entry list and paging
        /// values through its setters before it is added to a panel.
        /// </summary>
        private ArchiveListTemplate archiveListTemplate;

        /// <summary>
        /// Loaded only when an anonymous visitor is denied access to the requested category.
        /// </summary>
        private ArchiveListUnauthorizedTemplate archiveListUnauthrizedTemplate;
        /// <summary>
        /// Virtual path of the template control being loaded; folder and file name are joined with
        /// "/" and any "//" is collapsed, so "Templates/" plus "List.ascx" gives
        /// "Templates/List.ascx".
        /// </summary>
        private string templateFilePath = "";
        #endregion

        #region ->	Public members <-

        ///** <summary>
        /// Option instance for current modules, it contains current modules setting
        /// infomation.
        /// </summary>*/
        public ModuleActionCollection ModuleActions
        {
            // Modules action ,base on user authority to show current modules action menu.
            get
            {
                return this.MyActions;	// MyActions refer to the base
            }
        }
        #endregion

        /// <summary>
        /// Page size kept in ViewState under "__VPS__": the first read takes the items-per-row
        /// setting and stores it, and later reads, including on postbacks, parse the stored value
        /// instead of reading settings again.
        /// </summary>
        private Int32 VirtualPageSize
        {
            get
            {
                Int32 pageSize;
                if (ViewState["__VPS__"] == null)
                {
                    pageSize = GetModuleSettings().GetItemsPerRow();
                    ViewState.Add("__VPS__", pageSize);
                }
                else
                    pageSize = Int32.Parse(ViewState["__VPS__"].ToString());
                return pageSize;
            }
        }


        /// <summary>
        /// Category id taken from Request.Params (query string, form, cookies or server variables),
        /// or 1 when the key is absent; Convert.ToInt32 throws on non-numeric text. It is used for
        /// the VerifyField URL and as ReturnCategoryId in edit links.
        /// </summary>
        private Int32 CategoryId
        {
            get
            {
                //Returns the categoryId = 1 if no category id key passed
                Int32 catId = 1;

                if (Request.Params["CategoryId"] != null)
                {
                    catId = Convert.ToInt32(Request.Params["CategoryId"]);
                }

                return catId;
            }
        }
        /// <summary>
        /// If it is rss
        /// </summary>
        /// <param name="nvc"></param>
        private string SetRssView(NameValueCollection nvc)
        {
            string viewMode = "NormalView";
            RssView = RssViews.None;
            // The non-short-circuit & evaluates both null checks, which has no side effects here.
            // "user" wins only when "UserColumnName" is absent.
            if (Request.Params["user"] != null & Request.Params["UserColumnName"] == null)
            {
                viewMode = "UserView";
            }
            else if (Request.Params["POST"] != null & Request.Params["ColumnName"] == null)
            {
                // int.Parse throws when POST is not numeric. Zero selects recent entries and any
                // other number selects blog entries.
                if (int.Parse(Request.Params["POST"]) == 0)
                {
                    RssView = RssViews.RecentEntries;
                }
                else
                {
                    RssView = RssViews.BlogEntries;
                }
                viewMode = "PostView";
            }
            else if (Request.Params["SingleArchive"] != null)
            {
                viewMode = "SingleArchive";
                RssView = RssViews.SingleEntry;
            }
            else if (Request.Params["RssMode"] != null)
            {
                viewMode = "RecentEntries";
                RssView = RssViews.ArchivEntries;
            }
            return viewMode;

        }
        #region ->	On Init <-
        /// <summary>
        /// Runs before OnLoad and sets the category, searchText and isSearch values that OnLoad and
        /// row binding depend on.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            string viewMode = SetRssView(Request.Params);
            if (viewMode == "SingleArchive")
            {
                // The feed control is created in code, so its ID is set from the file name
                // "ArchiveFeed" to keep it stable across requests. The module configuration is
                // copied back from it after it is added.
                ArchiveFeed archiveFeed = (ArchiveFeed)LoadControl(ModulePath + "ArchiveFeed.ascx");
                archiveFeed.SetModuleConfiguration(this.ModuleConfiguration);
                archiveFeed.ID = System.IO.Path.GetFileNameWithoutExtension(ModulePath + "ArchiveFeed.ascx");
                Controls.Add(archiveFeed);
                ModuleConfiguration = archiveFeed.ModuleConfiguration;
            }

            // Returns null when the request has no CategoryId or names a category of another
            // portal.
            category = GetCurrentCategory();
            settingsCategoryId = GetModuleSettings().DefaultCategoryId;

            //No current category: take the category from the module settings
            if (settingsCategoryId != -1 & category == null)
            {
                CategoryController localizedLinkManager = new CategoryController();
                category = localizedLinkManager.GetCategory(settingsCategoryId, PortalId, true, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalId));
            }

            if (Request.Params["searchText"] != null)
            {
                // The search text passes through PortalSecurity.InputFilter with the NoSQL flag
                // before it reaches the searcher methods. Its mere presence switches OnLoad into
                // search mode.
                searchText = Security.InputFilter(Request.Params["searchText"], DotNetNuke.Security.PortalSecurity.FilterFlag.NoSQL);
                isSearch = true;
                if (category != null)
                {
                    // The title joins the localized module title and the category name, e.g. "Blog
                    // by News" for a resource text "Blog" and a category named "News".
                    ModuleConfiguration.ModuleTitle = Localization.GetString("BlogModuleTitle", LocalResourceFile) + " by " + category.CategoryName;
                }
                else
                {
                    ModuleConfiguration.ModuleTitle = Localization.GetString("BlogModuleTitle", LocalResourceFile);
                }
            }
            // Clears the module's supported-feature flags on every initialization.
            ModuleConfiguration.SupportedFeatures = 0;
        }
        #endregion

        /// <summary>
        /// Fills the archive from the cached tab-module settings, then runs archive token
        /// replacement over Setting.ExtraOptions and HTML-decodes the result. Setting must already
        /// be loaded; OnLoad assigns it only on non-postback requests.
        /// </summary>
        private string BuilContentAttachDir(string originalPath, ArchiveInfo archive)
        {
            InitializeArchiveInfo(archive, Setting.ItemCount, Setting.CategoryId, 1);
            ArchiveTokenReplace processor = new ArchiveTokenReplace(archive);

            string madifiedPath = Setting.ExtraOptions;
            madifiedPath = Server.HtmlDecode(processor.ReplaceTokens(madifiedPath));
            return madifiedPath;
        }

        #region ->	Get current category <-
        /// <summary>
        /// Returns current category by the category id key of the request
        /// </summary>
        /// <returns></returns>
        private CategoryInfo GetCurrentCategory()
        {
            CategoryInfo category = null;
            HttpRequest request = HttpContext.Current.Request;
            PortalSettings ps = (PortalSettings)HttpContext.Current.Items["PortalSettings"];
            // int.Parse throws on a non-numeric CategoryId, so a malformed key fails here during
            // OnInit.
            if ((request.Params["CategoryId"] != null))
            {
                //valid category id key
                CategoryController localizedLinkManager = new CategoryController();

                category = localizedLinkManager.GetCategory(int.Parse(request.Params["CategoryId"]), this.PortalId, true, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalId));
            }
            //Category of another portal
            if (category != null && category.PortalID != ps.PortalId)
            {
                category = null;
            }
            return category;
        }
        #endregion

        #region ->	On Load <-
        /// <summary>
        /// Order of work: an optional download that ends the response, request filters read on
        /// every request, an early exit on postback, then exactly one of the search, category or
        /// tag branches builds the list.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (Request.Params["mode"] != null)
            {
                string mode = Request.Params["mode"];
                // Download mode fetches the file bytes for FilePath from the category's sub-site
                // and root library with the stored credentials, then writes them as an attachment.
                // Response.End stops the rest of page processing.
                if (mode.ToLower() == "download")
                {
                    int downloadCategoryId = Convert.ToInt32(Request.Params["CategoryId"]);
                    SharePointController spController = new SharePointController();
                    string SPName = "";
                    string SPPassword = "";
                    string spDocLibFilePath = this.Request.Params["FilePath"];
                    GetSPNameAndPassword(ref SPName, ref SPPassword);
                    string fileName = "";
                    CategoryInfo loccategory = new CategoryController().GetCategory(downloadCategoryId, this.PortalId, false, "");
                    byte[] fileContent = spController.DownloadDocument(loccategory.SharePointSubSite, SharePointController.GetRootCategory(loccategory).CategoryName, spDocLibFilePath, out fileName, SPName, SPPassword);

                    Response.ContentType = "application/octet-stream";
                    // The file name is URL-encoded as UTF-8 so that non-ASCII names fit in the
                    // header; a space, for example, becomes "+".
                    Response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(fileName, System.Text.Encoding.UTF8));
                    Response.BinaryWrite(fileContent);
                    Response.Flush();
                    Response.End();
                }
            }

            if (Request.Params["VerifyField"] != null)
            {
                // Builds a pop-up URL on the current tab carrying VerifyField, CategoryId and
                // popUp=true. The public field lets the markup read it.
                VerifyFieldInfoPath = Globals.NavigateURL(PortalSettings.ActiveTab.TabID, "", new string[] { "VerifyField=" + Request.Params["VerifyField"], "CategoryId=" + CategoryId.ToString(), "popUp=true" });
            }

            showRss = GetModuleSettings().ShowRss;
            ArrayList archiveList = null;

            if ((Request.Params["released"] != null))
            {
                // DateTime.Parse throws when "released" is not a recognizable date.
                this.archiveDate = Convert.ToDateTime(System.DateTime.Parse(Request.Params["released"]));
            }
            if (Request.Params["author"] != null)
            {
                this.author = Request.Params["author"];
            }
            if ((Request.Params["searchCategory"] != null))
            {
                this.searchCategory = Security.InputFilter(Request.Params["searchCategory"], DotNetNuke.Security.PortalSecurity.FilterFlag.NoSQL);
            }

            // On postback nothing is fetched and no template control is added again. Only the
            // values read above are refreshed.
            if (this.Page.IsPostBack)
            {
                return;
            }

            Setting = TabModuleSettingsCache.GetSettings(base.PortalId, base.TabId, base.TabModuleId);
            // With cached settings present, the page size comes from Setting.CacheDuration;
            // without them it falls back to the items-per-row setting.
            int pageSize = ((this.Setting != null) ? this.Setting.CacheDuration : GetModuleSettings().GetItemsPerRow());
            int categoryId = -1;
            int tagId = 0;

            if (Request.Params["page"] != null)
            {
                // TryParse writes 0 to pageNumber when it fails, so a non-numeric "page" leaves
                // pageNumber at 0 rather than the default 1.
                if (int.TryParse(Request.Params["page"], out pageNumber))
                {
                    pageNumber = Convert.ToInt32(Request.Params["page"]);
                }
            }

            string language = DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(this.PortalId);
            // Whether the user holds the portal administrator role; it is passed to every list and
            // count query below.
            bool isUserAdmin = PortalSecurity.IsInRole(this.PortalSettings.AdministratorRoleId.ToString());

            // Search runs in one of four ways: "phrase" mode (any other searchCategory value means
            // keyword mode), each either limited to the current category or across the whole
            // portal. The total is counted separately so the template can page.
            if (isSearch)
            {
                int searchCount = 0;
                ArchiveSearcher searcher = new ArchiveSearcher();
                if (searchCategory == "phrase")
                {
                    if (category != null)
                    {
                        archiveList = searcher.SearchByPhraseByType(base.PortalId, category.CategoryID, searchText, pageSize, pageNumber, language, isUserAdmin);
                        searchCount = searcher.CountByPhraseByType(base.PortalId, category.CategoryID, searchText, language, isUserAdmin);
                    }
                    else
                    {
                        archiveList = searcher.SearchByPhraseInPortal(base.PortalId, searchText, pageSize, pageNumber, language, isUserAdmin);
                        searchCount = searcher.CountByPhraseInPortal(base.PortalId, searchText, language, isUserAdmin);
                    }
                }
                else
                {
                    if (category != null)
                    {
                        archiveList = searcher.SearchByKeywordByType(base.PortalId, category.CategoryID, searchText, pageSize, pageNumber, language, isUserAdmin);
                        searchCount = searcher.CountByKeywordByType(base.PortalId, category.CategoryID, searchText, language, isUserAdmin);
                    }
                    else
                    {
                        archiveList = searcher.SearchByKeywordInPortal(base.PortalId, searchText, pageSize, pageNumber, language, isUserAdmin);
                        searchCount = searcher.CountByKeywordInPortal(base.PortalId, searchText, language, isUserAdmin);
                    }
                }

                // Search results always use the module's default list template.
                templateFilePath = (TemplateFolder + "/" + GetModuleSettings().ListTemplateName).Replace("//", "/");
                this.archiveListTemplate = (ArchiveListTemplate)(LoadControl(templateFilePath));
                this.archiveListTemplate.SetModuleConfiguration(this.ModuleConfiguration);
                this.archiveListTemplate.ID = System.IO.Path.GetFileNameWithoutExtension(templateFilePath);
                this.ModuleConfiguration = this.archiveListTemplate.ModuleConfiguration;
                // These setters give the template its formatting options and its pager inputs
                // (total records, page size and current page) before it is added to the panel.
                this.archiveListTemplate.SetFormatOptions(Setting);
                this.archiveListTemplate.SetTotalRecords(searchCount);
                this.archiveListTemplate.SetPageSize(pageSize);
                this.archiveListTemplate.SetCurrentPage(pageNumber);
                // The template's TabId comes from GetPaneIndex in the search branch, from
                // base.TabId in the category branch and from GetContainerId in the tag branch.
                this.archiveListTemplate.TabId = GetModuleSettings().GetPaneIndex();
                // categoryId is still -1 here, because only the category branch parses it from the
                // request.
                this.archiveListTemplate.SetCategoryId(categoryId);
                this.archiveListTemplate.ArchiveListSource = archiveList;

                this.searchListPanel.Controls.Add(this.archiveListTemplate);
                // The info label is shown only when the search found nothing.
                InfoEntry.Visible = archiveList.Count == 0;

                // SEO values prefix the search text; for the text "cars" and a category titled
                // "Vehicles" the title becomes "cars -- Vehicles" after keyword replacement.
                if (GetModuleSettings().GetShowHeader() && category != null)
                {
                    FillCategorySEOKeywords(category, pageNumber);
                    BasePage.Title = ReplaceKeywords(searchText + " -- " + ReplaceKeywords(category.Title));
                    BasePage.KeyWords = ReplaceKeywords(searchText + " -- " + ReplaceKeywords(category.KeyWords));
                    BasePage.Description = ReplaceKeywords(searchText + " -- " + ReplaceKeywords(category.Description));
                }
                return;
            }

            if ((Request.Params["CategoryId"] != null))
            {
                // A non-numeric or unknown CategoryId ends processing silently, with no template
                // added.
                if (!int.TryParse(Request.Params["CategoryId"], out categoryId))
                {
                    return;
                }
                CategoryInfo currentCategory = new CategoryController().GetCategory(Convert.ToInt32(categoryId), this.PortalId, true, language);
                if (currentCategory == null)
                {
                    return;
                }
                bool hasAccess = false;
                string spName = "";
                string spPassword = "";
                string spMessage = "";
                SharePointController spController = null;
                int recordCount = 0;

                // Categories whose content type equals the configured SharePoint content type id
                // are checked by logging in to their sub-site with the stored credentials. All
                // others use CategoryAccess.CanViewCategory.
                if (currentCategory.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
                {
                    spController = new SharePointController();
                    GetSPNameAndPassword(ref spName, ref spPassword);
                    hasAccess = spController.LoginToSPSite(currentCategory.SharePointSubSite, spName, spPassword, ref spMessage);
                }
                else
                {
                    hasAccess = CategoryAccess.CanViewCategory(UserId, currentCategory, PortalId);
                }

                if (!hasAccess)
                {
                    // Signed-in users (UserId other than -1) only see a localized message.
                    // Anonymous visitors get the unauthorized template built for this category
                    // instead.
                    if (UserId != -1)
                    {
                        InfoEntry.Text = Localization.GetString("InfoCatTooAccessable", this.LocalResourceFile);
                        InfoEntry.Visible = true;
                        return;
                    }
                    string templateFileName = BuildUnauthorizedListTemplate(categoryId);
                    archiveListUnauthrizedTemplate = (ArchiveListUnauthorizedTemplate)LoadControl(templateFileName);
                    archiveListUnauthrizedTemplate.SetArchiveSettings(Setting);
                    archiveListUnauthrizedTemplate.SetCategory(currentCategory);
                    archiveListPanel.Controls.Add(archiveListUnauthrizedTemplate);
                    return;
                }

                if (currentCategory.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
                {
                    // The file list is fetched for the requested page, with the items-per-row
                    // setting as its page size. Any exception leaves an empty list, so the page
                    // still renders and shows the info label.
                    try
                    {
                        CategoryInfo library = SharePointController.GetRootCategory(currentCategory);
                        List<ArchiveInfo> listMyArchive = spController.GetFileCollection(currentCategory.SharePointSubSite, library.CategoryName, library.ServerRelativeUrl, currentCategory.ServerRelativeUrl, currentCategory, spName, spPassword, pageNumber, GetModuleSettings().GetItemsPerRow(), ref recordCount);
                        archiveList = new ArrayList(listMyArchive);
                    }
                    catch (Exception)
                    {
                        archiveList = new ArrayList();
                    }

                    // Add Litpic path to ArchiveInfo object. 
                    XmlDocument xDoc = new XmlDocument();
                    // DTDs in the image list file are ignored while it is read.
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    readerSettings.DtdProcessing = DtdProcessing.Ignore;
                    using (XmlReader reader = XmlReader.Create(SPBigImage + "/BigImageList.xml", readerSettings))
                    {
                        xDoc.Load(reader);
                    }
                    // BigImageList.xml must exist under SPBigImage and have a ListNode root, or
                    // loading or the lookup below throws.
                    XmlNode xnListNode = xDoc.SelectSingleNode("ListNode");
                    if (archiveList != null)
                    {
                        foreach (ArchiveInfo ai in archiveList)
                        {
                            // The text after the last '.' in PermaLink is matched against an
                            // ImageNode's AID attribute. For PermaLink "docs/item.42", AID '42' is
                            // looked up. A PermaLink with no '.' is matched whole, because
                            // LastIndexOf returns -1.
                            XmlNode xnTmp = xnListNode.SelectSingleNode("ImageNode[@AID='" + ai.PermaLink.Substring(ai.PermaLink.LastIndexOf('.') + 1) + "']");
                            if (xnTmp != null)
                                ai.Litpic = "http://" + Request.Url.Host + "/" + xnTmp.Attributes["ImagePath"].Value;
                        }
                    }
                }
                else
                {
                    // Other categories are paged with the module's sort field, and the total comes
                    // from GetArchiveCount with the same filters.
                    List<ArchiveInfo> listArchives = (List<ArchiveInfo>)FindArchives(PortalId, Convert.ToInt32(categoryId), pageNumber, pageSize, GetModuleSettings().GetSortField(), "", false, false, isUserAdmin, -1, "");
                    recordCount = CategoryController.GetArchiveCount(PortalId, categoryId, "", false, false, isUserAdmin, -1);
                    archiveList = new ArrayList(listArchives);
                }

                if (lnkRecentRss != null)
                {
                    // The RSS link carries rssMode=POST and POST=categoryId. On the next request
                    // SetRssView turns a nonzero id into BlogEntries and 0 into RecentEntries.
                    lnkRecentRss.NavigateUrl = CategoryAccess.NavigateUrl(GetModuleSettings().GetModuleOrder(), "", new string[] { "rssMode=POST", "POST=" + categoryId });
                }

                if (currentCategory != null)
                {
                    //Code for SEO data
                    FillCategorySEOKeywords(currentCategory, pageNumber);
                    BasePage.Title = ReplaceKeywords(currentCategory.Title);
                    BasePage.KeyWords = ReplaceKeywords(currentCategory.KeyWords);
                    BasePage.Description = ReplaceKeywords(currentCategory.Description);
                }

                // A category-specific template is used when BuildCategoryListTemplate returns a
                // non-empty path; otherwise the module's default list template is used.
                templateFilePath = BuildCategoryListTemplate(categoryId);
                if (templateFilePath.Length == 0)
                    templateFilePath = (TemplateFolder + "/" + GetModuleSettings().ListTemplateName).Replace("//", "/");
                this.archiveListTemplate = (ArchiveListTemplate)(LoadControl(templateFilePath));
                this.archiveListTemplate.SetModuleConfiguration(this.ModuleConfiguration);
                this.archiveListTemplate.ID = System.IO.Path.GetFileNameWithoutExtension(templateFilePath);
                this.ModuleConfiguration = this.archiveListTemplate.ModuleConfiguration;
                this.archiveListTemplate.SetFormatOptions(Setting);
                this.archiveListTemplate.SetTotalRecords(recordCount);
                this.archiveListTemplate.SetPageSize(pageSize);
                this.archiveListTemplate.SetCurrentPage(pageNumber);
                this.archiveListTemplate.TabId = base.TabId;
                this.archiveListTemplate.SetCategoryId(categoryId);
                this.archiveListTemplate.ArchiveListSource = archiveList;

                archiveListPanel.Controls.Add(this.archiveListTemplate);
                // Unlike the search branch, this branch also treats a null list as empty.
                InfoEntry.Visible = (archiveList == null || archiveList.Count == 0);
                return;
            }

            // A request with no search text, no CategoryId and no TagId only shows the "no
            // category" message.
            if (Request.Params["TagId"] == null)
            {
                InfoEntry.Visible = true;
                InfoEntry.Text = Localization.GetString("InfoNoCategory", this.LocalResourceFile);
                return;
            }

            // A non-numeric TagId skips the fetch, but the template below is still loaded, with a
            // null list and tagId 0.
            if (int.TryParse(Request.Params["TagId"], out tagId))
            {
                List<ArchiveInfo> listTagArchives = CategoryController.GetArchivesByTag(PortalId, tagId, isUserAdmin, pageNumber, pageSize);
                archiveList = new ArrayList(listTagArchives);

                if (lnkRecentRss != null)
                {
                    lnkRecentRss.NavigateUrl = CategoryAccess.NavigateUrl(GetModuleSettings().GetModuleOrder(), "", new string[] { "rssMode=POST", "TagId=" + tagId });
                }

                TagInfo tag = TagQueries.GetTag(Convert.ToInt32(tagId), language);
                if (tag != null && GetModuleSettings().GetShowHeader())
                {
                    // Title, keywords and description all read like "Travel in Portal Name" when
                    // the header setting is on.
                    BasePage.Title = (tag.Tag + " in " + base.PortalSettings.PortalName);
                    BasePage.KeyWords = (tag.Tag + " in " + base.PortalSettings.PortalName);
                    BasePage.Description = (tag.Tag + " in " + base.PortalSettings.PortalName);
                }
            }

            templateFilePath = (TemplateFolder + "/" + GetModuleSettings().ListTemplateName).Replace("//", "/");
            this.archiveListTemplate = (ArchiveListTemplate)(LoadControl(templateFilePath));
            this.archiveListTemplate.SetModuleConfiguration(this.ModuleConfiguration);
            this.archiveListTemplate.ID = System.IO.Path.GetFileNameWithoutExtension(templateFilePath);
            this.ModuleConfiguration = this.archiveListTemplate.ModuleConfiguration;
            this.archiveListTemplate.SetFormatOptions(Setting);
            // The tag total comes straight from the data provider and includes the active
            // language.
            this.archiveListTemplate.SetTotalRecords(DataProvider.Instance().GetArchivesCountByTag(PortalId, tagId, isUserAdmin, language));
            this.archiveListTemplate.SetPageSize(pageSize);
            this.archiveListTemplate.SetCurrentPage(pageNumber);
            this.archiveListTemplate.TabId = GetModuleSettings().GetContainerId();
            this.archiveListTemplate.SetCategoryId(categoryId);
            this.archiveListTemplate.ArchiveListSource = archiveList;
            // Tag listings go into the search panel, not the archive list panel.
            this.searchListPanel.Controls.Add(this.archiveListTemplate);
        }
        #endregion

        #region ->   Event handlers <-

        /// <summary>
        /// Binds one data-list row. It looks up the row's controls by ID and uses them without null
        /// checks, except lnkEditArchive, which may be missing.
        /// </summary>
        protected void lstBlogView_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            Label btArchiveInfo = ((System.Web.UI.WebControls.Label)(e.Item.FindControl("lbArchiveInfo")));
            Literal litTempContent = ((System.Web.UI.WebControls.Literal)(e.Item.FindControl("litTempateArea")));
            HyperLink sidearchiveListHyperLink = (HyperLink)(e.Item.FindControl("sidearchiveListHyperLink"));
            Label lblUnpublished = (Label)(e.Item.FindControl("lblUnpublished"));
            Label lblPubDate = (Label)(e.Item.FindControl("lblPubDate"));
            HyperLink lnkParentCategory = (HyperLink)(e.Item.FindControl("lnkParentCategory"));
            System.Web.UI.WebControls.Image imgCategorySeparator = (System.Web.UI.WebControls.Image)(e.Item.FindControl("imgCategorySeparator"));
            HyperLink lnkCategory = (HyperLink)(e.Item.FindControl("lnkCategory"));
            HyperLink lnkTitle = (HyperLink)(e.Item.FindControl("lnkTitle"));
            HtmlGenericControl templateArea = (HtmlGenericControl)(e.Item.FindControl("templateArea"));

            ArchiveInfo currentArchive = (ArchiveInfo)e.Item.DataItem;
            string language = DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(base.PortalId);

            CategoryInfo parentCategory;
            // The already resolved current category is reused when the entry belongs to it, which
            // saves a lookup. Other entries load their own category.
            if (this.category != null && this.category.CategoryID == Convert.ToInt32(currentArchive.CategoryId))
            {
                parentCategory = this.category;
            }
            else
            {
                parentCategory = categoryController.GetCategory(Convert.ToInt32(currentArchive.CategoryId), base.PortalId, false, language);
            }

            HyperLink currentHyperLink = (HyperLink)(e.Item.FindControl("lnkEditArchive"));
            if (currentArchive != null)
            {
                if (CategoryAccess.CanManageArchive(base.UserId, currentArchive, base.PortalId) && currentHyperLink != null)
                {
                    currentHyperLink.Visible = true;
                    // The edit URL carries ArcId, the entry's CategoryId and ReturnCategoryId,
                    // which is the request's category id or 1 when absent.
                    currentHyperLink.NavigateUrl = base.EditUrl("ArcId", currentArchive.ArcId.ToString(), "EditArchive", string.Format("CategoryId={0}", currentArchive.CategoryId.ToString()), string.Format("ReturnCategoryId={0}", this.CategoryId.ToString()));
                }
                else if (currentHyperLink != null)
                {
                    currentHyperLink.Visible = false;
                }
            }

            lnkTitle.NavigateUrl = currentArchive.PermaLink;
            // The comment link points to the "#comments" anchor of the entry's permalink.
            sidearchiveListHyperLink.NavigateUrl = currentArchive.PermaLink + "#comments";
            lnkTitle.Attributes.Add("rel", "bookmark");

            // The author line wraps the user name between the localized PostedBy and PostedOn
            // texts. Without a user name the label keeps its markup state.
            if (currentArchive.CreateByUserName.Length > 0)
            {
                btArchiveInfo.Text = Localization.GetString("PostedBy", LocalResourceFile) + " ";
                btArchiveInfo.Text += currentArchive.CreateByUserName;
                btArchiveInfo.Text = btArchiveInfo.Text + " " + Localization.GetString("PostedOn", LocalResourceFile);
                btArchiveInfo.Visible = true;
            }

            lblUnpublished.Visible = !currentArchive.IsPublished;
            // The publish date is formatted with the module's time format, date format and
            // time-zone offset.
            lblPubDate.Text = CategoryAccess.FormatLocalDate(currentArchive.PubDate, GetModuleSettings().GetTimeFormat(), GetModuleSettings().GetDateFormat(), GetModuleSettings().GetTimeZoneOffset(), false);

            int summaryLength = 0;
            if (isSearch)
            {
                summaryLength = GetModuleSettings().SearchSummaryLength;
            }
            else
            {
                summaryLength = GetModuleSettings().SummaryLength;
            }

            string articleDescription = Server.HtmlDecode(currentArchive.Description);
            string articleContent = Server.HtmlDecode(currentArchive.ArcContent);

            // The description serves as the summary. When it is empty, the full content is used
            // instead and truncation is forced on.
            string articleTempContent = articleDescription ?? string.Empty;
            bool truncateSummary = GetModuleSettings().TruncateSummary;
            if (articleTempContent == string.Empty)
            {
                articleTempContent = articleContent;
                truncateSummary = true;
            }

            // With a summary length of 200 and a 500-character text, the text is cut by
            // TruncateText when truncation applies, otherwise shown whole, and the area is always
            // shown. A length of 0 means no limit. In that case the area shows only if both the
            // description and the content are non-empty.
            if (summaryLength != 0 && articleTempContent.Length > summaryLength)
            {
                if (truncateSummary)
                {
                    litTempContent.Text = CategoryAccess.TruncateText(articleTempContent, summaryLength);
                }
                else
                {
                    litTempContent.Text = articleTempContent;
                }
                templateArea.Visible = true;
            }
            else
            {
                templateArea.Visible = (!string.IsNullOrEmpty(articleDescription) & articleContent.Length > 0);
                litTempContent.Text = articleTempContent;
            }

            bool allowComment = false;
            // Comments need both the category and the entry to allow them. Anonymous visitors
            // further need the category's AllowAnonymous flag.
            if (parentCategory.AllowComments && currentArchive.AllowComments)
            {
                if (base.UserId == -1)
                {
                    allowComment = parentCategory.AllowAnonymous;
                }
                else
                {
                    allowComment = true;
                }
            }
            if (allowComment)
            {
                sidearchiveListHyperLink.Visible = true;
                // The localized ArticleComment text receives the comment count as its {0}
                // argument.
                sidearchiveListHyperLink.Text = String.Format(Localization.GetString("ArticleComment", LocalResourceFile), currentArchive.CommentCount);
            }
            else
            {
                sidearchiveListHyperLink.Visible = false;
            }

            // For a subcategory entry, the category links are trimmed relative to the listed
            // category. If the listed category is the entry's own, all links are hidden. If it is
            // the parent, only the entry's category link stays. For example, listing category 5
            // with an entry in category 7 whose parent is 5 shows just the link to 7.
            if (parentCategory.ParentId != -1)
            {
                if (this.category != null)
                {
                    if (this.category.CategoryID == parentCategory.CategoryID)
                    {
                        lnkParentCategory.Visible = false;
                        imgCategorySeparator.Visible = false;
                        lnkCategory.Visible = false;
                    }
                    else if (this.category.CategoryID == parentCategory.ParentId)
                    {
                        lnkParentCategory.Visible = false;
                        imgCategorySeparator.Visible = false;
                    }
                }
                if (lnkParentCategory.Visible)
                {
                    // The parent category is loaded only when its link is still visible. Its title
                    // and a CategoryId URL on this tab fill the link.
                    CategoryInfo upperCategory = categoryController.GetCategory(parentCategory.ParentId, base.PortalId, true, language);
                    lnkParentCategory.Text = upperCategory.Title;
                    lnkParentCategory.NavigateUrl = CategoryAccess.NavigateUrl(base.TabId, "", new string[] { "CategoryId=" + upperCategory.CategoryID.ToString() });
                    imgCategorySeparator.Visible = true;
                }
                if (lnkCategory.Visible)
                {
                    lnkCategory.Text = parentCategory.Title;
                    lnkCategory.NavigateUrl = CategoryAccess.NavigateUrl(base.TabId, "", new string[] { "CategoryId=" + parentCategory.CategoryID.ToString() });
                    lnkCategory.Visible = true;
                }
            }
            else
            {
                // For a top-level category there is no parent, so the parent-link slot shows the
                // entry's own category, unless that is the category being listed.
                imgCategorySeparator.Visible = false;
                lnkCategory.Visible = false;
                if (this.category != null && this.category.CategoryID == parentCategory.CategoryID)
                {
                    lnkParentCategory.Visible = false;
                    imgCategorySeparator.Visible = false;
                    lnkCategory.Visible = false;
                }
                if (lnkParentCategory.Visible)
                {
                    lnkParentCategory.Text = parentCategory.Title;
                    lnkParentCategory.NavigateUrl = CategoryAccess.NavigateUrl(base.TabId, "", new string[] { "CategoryId=" + parentCategory.CategoryID.ToString() });
                }
            }
        }

        #endregion

    }
}
