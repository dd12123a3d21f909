using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using CategoryData;
using ContentRendering;
using ContentServices;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Framework;
using DotNetNuke.Security;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.Skins;
using DotNetNuke.UI.Skins.Controls;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Settings;
using SP = Microsoft.SharePoint.Client;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// The base of the content manager's module controls (its counterpart for settings controls is ContentManagerSettingsBase):
    /// settings, messages and resources, the licence gate, SharePoint credentials, article lists, template paths, SEO links,
    /// token replacement, icons and the module's actions.
    /// </summary>
    public class ContentManagerModuleBase : PortalModuleBase
    {
        #region "Members"

        internal const string C_LOCAL_RESOURCE_FILE = "~/DesktopModules/ContentManager/App_LocalResources/SharedResources.resx";
        internal const string PARAM_CATEID = "CategoryId";
        internal const string PARAM_ARTICLEID = "ArcId";
        internal const string PARAM_UCCATEID = "cat";
        const string SharePointUserProperty = "GTGSPName";
        const string SharePointPasswordProperty = "GTGSPPwd";

        private string _culture = "";
        private readonly Dictionary<string, string> _seoKeywords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The licence's function level, filled by ValidateArchiveUrl.</summary>
        internal string FunctionLevel = "";
        internal PortalSecurity portalSecurity = new PortalSecurity();
        /// <summary>Set by views that want the module's additional files (its stylesheet) on the page.</summary>
        internal bool OutputAdditionalFiles;

        /// <summary>The kind of RSS the module's views render, chosen from the request.</summary>
        internal static RssViews RssView
        {
            get { object view = System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Items["ContentManager.RssView"]; return view == null ? RssViews.None : (RssViews)view; }
            set { if (System.Web.HttpContext.Current != null) System.Web.HttpContext.Current.Items["ContentManager.RssView"] = value; }
        }

        #endregion

        #region "Settings, resources, messages"

        internal ModuleSettings.SettingsCache GetModuleSettings()
        {
            return ModuleSettings.SettingsCache.GetOrCreate(PortalId, Null.NullInteger);
        }

        internal string SharedResourceFilePath()
        {
            return ControlPath + Localization.LocalResourceDirectory + "/" + Localization.LocalSharedResourceFile;
        }

        internal string LocalResourceFolder()
        {
            return ControlPath + Localization.LocalResourceDirectory + "/";
        }

        internal string CultureCode
        {
            get
            {
                if (_culture.Length == 0)
                    _culture = PortalSettings.CultureCode;
                return _culture;
            }
        }

        internal CDefault BasePage
        {
            get { return Page as CDefault; }
        }

        /// <summary>The site's root, where DNN's user controls (controls/LabelControl.ascx, controls/TextEditor.ascx) are.</summary>
        internal string PathSystemScript
        {
            get { return "~/"; }
        }

        /// <summary>The module's own folder: ~/DesktopModules/&lt;folder&gt;/.</summary>
        private string ModuleRootPath
        {
            get
            {
                DesktopModuleInfo desktopModule = ModuleConfiguration.DesktopModule;
                return "~/DesktopModules/" + (desktopModule == null ? "ContentManager" : desktopModule.FolderName) + "/";
            }
        }

        /// <summary>Hands a module's configuration to a control the module loads (a template).</summary>
        internal void SetModuleConfiguration(ModuleInfo configuration)
        {
            ModuleConfiguration = configuration;
        }

        internal void GetDesktopModuleNames(out string packageName, out string friendlyName)
        {
            DesktopModuleController dtmodule_controller = new DesktopModuleController();
            ModuleController module_controller = new ModuleController();
            ModuleInfo mod = module_controller.GetModule(ModuleId, TabId);
            DesktopModuleInfo dmodule = dtmodule_controller.GetDesktopModule(mod.DesktopModuleID);
            packageName = dmodule.FolderName;
            friendlyName = dmodule.FriendlyName;
        }

        internal void ShowWarningMessage(string msginfo)
        {
            Skin.AddModuleMessage(this, msginfo, ModuleMessage.ModuleMessageType.YellowWarning);
        }

        internal void ShowErrorMessage(string msginfo)
        {
            Skin.AddModuleMessage(this, msginfo, ModuleMessage.ModuleMessageType.RedError);
        }

        internal void ShowSuccessMessage(string msginfo)
        {
            Skin.AddModuleMessage(this, msginfo, ModuleMessage.ModuleMessageType.GreenSuccess);
        }

        /// <summary>The body of the current request (a JSON post, for example).</summary>
        internal string ReadRequestBody()
        {
            Request.InputStream.Position = 0;
            using (var reader = new StreamReader(Request.InputStream, Request.ContentEncoding ?? Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>Puts jQuery on the page when the module's "add jQuery" option (ShowSearch) is on.</summary>
        internal void AddJQuery()
        {
            if (GetModuleSettings().GetShowSearch())
                DotNetNuke.Web.Client.ClientResourceManagement.ClientResourceManager.RegisterScript(Page, "~/Resources/Shared/Scripts/jquery/jquery.min.js");
        }

        private ModuleActionCollection myActions;

        /// <summary>The module's menu actions: the ones the control adds (ViewCategories adds its admin links on init).</summary>
        internal ModuleActionCollection MyActions
        {
            get { return myActions ?? (myActions = new ModuleActionCollection()); }
        }

        #endregion

        #region "Licence"

        /// <summary>
        /// The licence and edition gate: the content manager's licence check (CategoryAccess.ValidateArchiveUrl)
        /// gives the answer and its message; when it lets the request pass, functionLevel is the licence's function level.
        /// </summary>
        internal bool ValidateArchiveUrl(Uri url, ref string functionLevel, ref string message)
        {
            bool allowed = CategoryAccess.ValidateArchiveUrl(url, ref message, this, SharedResourceFilePath());
            functionLevel = "";
            if (allowed)
            {
                string moduleName;
                string friendlyName;
                GetDesktopModuleNames(out moduleName, out friendlyName);
                var client = new Licensing.LicenseClient((string)Globals.HostSettings["PackageInstallationID"], moduleName, friendlyName,
                    url, Server.MapPath(ControlPath), "");
                App.Sessions.SessionSnapshot session = ContentManagerUtilities.RequestGate.LoadHostSession(client);
                if (session != null)
                    functionLevel = session.GetOwnerName() ?? "";
            }
            return allowed;
        }

        #endregion

        #region "Users and SharePoint credentials"

        /// <summary>The user whose articles lists show: -1 (everybody's) for administrators, else the current user.</summary>
        internal int GetEffectiveUserId()
        {
            if (UserInfo.IsSuperUser || PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName))
                return Null.NullInteger;
            return UserId;
        }

        /// <summary>The SharePoint account the user stored (profile properties GTGSPName/GTGSPPwd, encrypted).</summary>
        internal void GetSPNameAndPassword(ref string userName, ref string password)
        {
            userName = DecryptInformation(UserInfo.Profile.GetPropertyValue(SharePointUserProperty));
            password = DecryptInformation(UserInfo.Profile.GetPropertyValue(SharePointPasswordProperty));
        }

        /// <summary>Encrypts a value with a key made from the portal's GUID (AES, base 64).</summary>
        internal string EncryptInformation(string text)
        {
            using (Aes aes = CreateAes())
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        private string DecryptInformation(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            using (Aes aes = CreateAes())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private Aes CreateAes()
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(PortalSettings.GUID.ToString()));
                aes.Key = hash;
                aes.IV = hash.Take(16).ToArray();
            }
            return aes;
        }

        /// <summary>Physical folder of the SharePoint file-type icons and SPExtensions.xml.</summary>
        internal string SPBigImage
        {
            get { return Server.MapPath(ModuleRootPath + "Images/SharePoint/"); }
        }

        internal string SPFolderIcon
        {
            get { return ResolveUrl(ModuleRootPath + "Images/SharePoint/folder.png"); }
        }

        internal string SPLibraryIcon
        {
            get { return ResolveUrl(ModuleRootPath + "Images/SharePoint/library.png"); }
        }

        /// <summary>The icon of a file type, as SPExtensions.xml maps it; file.png for the others.</summary>
        internal string GetSPFileIcon(string extension)
        {
            string icon = "file.png";
            string map = Path.Combine(SPBigImage, "SPExtensions.xml");
            if (System.IO.File.Exists(map))
            {
                var doc = new XmlDocument();
                doc.Load(map);
                foreach (XmlNode node in doc.SelectNodes("//SPExtension"))
                {
                    if (string.Equals(node.Attributes["fileName"].Value, (extension ?? "").TrimStart('.'), StringComparison.OrdinalIgnoreCase))
                        icon = node.Attributes["icon"].Value;
                }
            }
            return ResolveUrl(ModuleRootPath + "Images/SharePoint/" + icon);
        }

        /// <summary>
        /// Brings the libraries (under the SharePoint root category) and folders (under a library or folder category) of a
        /// SharePoint category's web into its child categories: each one that has no category yet gets one.
        /// </summary>
        internal void RegenerateAllCategoriesForWeb(int categoryId)
        {
            var controller = new CategoryController();
            CategoryInfo category = controller.GetCategory(categoryId, PortalId, true, "");
            if (category == null || string.IsNullOrEmpty(category.SharePointSite))
                return;
            string userName = "";
            string password = "";
            GetSPNameAndPassword(ref userName, ref password);
            string webUrl = string.IsNullOrEmpty(category.SharePointSubSite) ? category.SharePointSite : category.SharePointSubSite;
            CategoryCollection children = CategoryController.GetCategoriesByParent(categoryId, PortalId);
            using (var context = new SP.ClientContext(webUrl))
            {
                if (userName.Length > 0)
                    context.Credentials = new NetworkCredential(userName, password);
                var found = new List<CategoryInfo>();
                if (string.IsNullOrEmpty(category.ServerRelativeUrl))
                {
                    SP.ListCollection lists = context.Web.Lists;
                    context.Load(lists);
                    context.ExecuteQuery();
                    foreach (SP.List list in lists)
                    {
                        SP.Folder root = list.RootFolder;
                        context.Load(root);
                        context.ExecuteQuery();
                        found.Add(new CategoryInfo { CategoryName = list.Title, ServerRelativeUrl = root.ServerRelativeUrl,
                            SharePointLibraryPath = root.ServerRelativeUrl, SPId = list.Id.ToString() });
                    }
                }
                else
                {
                    SP.Folder folder = context.Web.GetFolderByServerRelativeUrl(category.ServerRelativeUrl);
                    SP.FolderCollection folders = folder.Folders;
                    context.Load(folders);
                    context.ExecuteQuery();
                    foreach (SP.Folder child in folders)
                    {
                        if (child.Name == "Forms")
                            continue;
                        found.Add(new CategoryInfo { CategoryName = child.Name, ServerRelativeUrl = child.ServerRelativeUrl,
                            SharePointLibraryPath = category.SharePointLibraryPath, SPId = child.UniqueId.ToString() });
                    }
                }
                foreach (CategoryInfo item in found)
                {
                    if (children.Any(c => string.Equals(c.ServerRelativeUrl, item.ServerRelativeUrl, StringComparison.OrdinalIgnoreCase)))
                        continue;
                    CategoryInfo created = controller.GetCategory(CreateCateFromParent(category, item.CategoryName, categoryId, category.ContentTypeId), PortalId, true, "");
                    created.SharePointSite = category.SharePointSite;
                    created.SharePointSubSite = webUrl;
                    created.SharePointLibraryPath = item.SharePointLibraryPath;
                    created.ServerRelativeUrl = item.ServerRelativeUrl;
                    created.SPId = item.SPId;
                    controller.UpdateCategory(created, false, false);
                }
            }
        }

        #endregion

        #region "Articles"

        /// <summary>A page of the articles of a category (-1: all) matching a filter, sorted; as List&lt;ArchiveInfo&gt;.</summary>
        internal IList FindArchives(int portalId, int categoryId, int pageIndex, int pageSize, string order, string filter, bool showDeleted,
            bool showTypeDeleted, bool showNonPublished, int userId, string cultureCode)
        {
            if (string.IsNullOrEmpty(cultureCode))
                cultureCode = PortalController.GetActivePortalLanguage(portalId);
            return CBO.FillCollection<ArchiveInfo>(DataProvider.Instance().GetArchivesByCateIdAndSearch(portalId, categoryId, userId, pageIndex, pageSize,
                order ?? "", filter ?? "", showDeleted, showTypeDeleted, showNonPublished, cultureCode));
        }

        /// <summary>Sets the time zone, date format and page an article is shown with.</summary>
        internal void InitializeArchiveInfo(ArchiveInfo archive, int timeZone, string dateFormat, int currentPage)
        {
            archive.TimeZone = timeZone;
            archive.DateFormat = dateFormat;
            archive.CurrentPage = currentPage;
        }

        /// <summary>The page an article is read on: its own detail tab, its category's, else the module's default detail page.</summary>
        private int GetDetailTabId(ArchiveInfo archive)
        {
            if (archive.DetailTabId > 0)
                return archive.DetailTabId;
            CategoryInfo category = new CategoryController().GetCategory(archive.CategoryId, PortalId, false, archive.CultureCode);
            return category != null && category.DetailTabId > 0 ? category.DetailTabId : GetModuleSettings().GetParentId();
        }

        /// <summary>The page a category's articles are listed on: its own list tab, else the module's default list page.</summary>
        internal int GetCategoryListTabId(int categoryId)
        {
            CategoryInfo category = new CategoryController().GetCategory(categoryId, PortalId, false, CultureCode);
            return category != null && category.ListTabId > 0 ? category.ListTabId : GetModuleSettings().GetDisplayOrder();
        }

        #endregion

        #region "Templates"

        /// <summary>The module's template folder.</summary>
        internal string TemplateBasePath
        {
            get { return ModuleRootPath + "Templates/"; }
        }

        /// <summary>The folder of the list template (ListTemplateName) that search and tag lists use.</summary>
        internal string TemplateFolder
        {
            get { return TemplateBasePath + "Default/List"; }
        }

        /// <summary>The folder below Templates/ holding the template classes TemplateManage edits (List, Grid, ...).</summary>
        internal const string TEMPLATE_CLASS_DIRECTORRY = "Content";

        /// <summary>The folder below Templates/ holding the content types' template directories: Templates/ itself (a type's
        /// TemplateDirectory is a folder there, e.g. /Default, with its List, Detail and Unauthorized templates).</summary>
        internal string TemplatesFolder
        {
            get { return ""; }
        }

        /// <summary>The folder under Templates/ holding the article list templates (the options' search template is one of them).</summary>
        internal string TemplateList
        {
            get { return "Default/List"; }
        }

        private string TemplatePath(string templateDirectory, string templateFile)
        {
            if (string.IsNullOrEmpty(templateFile) || templateFile.StartsWith("~") || templateFile.StartsWith("/"))
                return templateFile;
            return TemplateBasePath + (string.IsNullOrEmpty(templateDirectory) ? "" : templateDirectory.Trim('/') + "/") + templateFile;
        }

        /// <summary>The template a category's articles use: the category's own, else its content type's.</summary>
        private string CategoryTemplate(int categoryId, Func<CategoryInfo, string> ofCategory, Func<ContentTypeInfo, string> ofType)
        {
            CategoryInfo category = new CategoryController().GetCategory(categoryId, PortalId, false, CultureCode);
            if (category == null)
                return "";
            ContentTypeInfo contentType = ContentTypeController.GetContentType(category.ContentTypeId, PortalId, CultureCode, false);
            string file = ofCategory(category);
            if (string.IsNullOrEmpty(file) && contentType != null)
                file = ofType(contentType);
            return TemplatePath(contentType == null ? "" : contentType.TemplateDirectory, file);
        }

        private string ArchiveTemplate(int arcId, Func<CategoryInfo, string> ofCategory, Func<ContentTypeInfo, string> ofType)
        {
            ArchiveInfo archive = new ArchiveController().GetArchive(PortalId, arcId, true, CultureCode, false);
            return archive == null ? "" : CategoryTemplate(archive.CategoryId, ofCategory, ofType);
        }

        internal string BuildDetailTemplate(int arcId)
        {
            return ArchiveTemplate(arcId, c => c.DetailTemplate, t => t.DetailTemplate);
        }

        internal string BuildUnauthorizedDetailTemplate(int arcId)
        {
            return ArchiveTemplate(arcId, c => c.UnauthorizedDetailTemplate, t => t.UnauthorizedDetailTemplate);
        }

        internal string BuildCategoryListTemplate(int categoryId)
        {
            return CategoryTemplate(categoryId, c => c.ListTemplate, t => t.ListTemplate);
        }

        internal string BuildUnauthorizedListTemplate(int categoryId)
        {
            return CategoryTemplate(categoryId, c => c.UnauthorizedListTemplate, t => t.UnauthorizedListTemplate);
        }

        /// <summary>The special-list template of a category.</summary>
        internal string BuildListTemplate(int categoryId)
        {
            return CategoryTemplate(categoryId, c => c.SpecialListTemplate, t => t.SpecialListTemplate);
        }

        /// <summary>Fills the screen's template lists (those of ddlListTemplate, ddlUnauthorizedListTemplate, ddlDetailTemplate,
        /// ddlUnauthorizedDetailTemplate, ddlSpecialListTemplate it has) with the templates of a template directory.</summary>
        internal void BindTemplates(string templateDirectory)
        {
            string folder = Server.MapPath(TemplateBasePath + (templateDirectory ?? "").Trim('/'));
            string[] templates = Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.ascx").Select(Path.GetFileName).OrderBy(f => f).ToArray() : new string[0];
            foreach (string id in new[] { "ddlListTemplate", "ddlUnauthorizedListTemplate", "ddlDetailTemplate", "ddlUnauthorizedDetailTemplate", "ddlSpecialListTemplate" })
            {
                var list = FindControl(id) as System.Web.UI.WebControls.ListControl;
                if (list == null)
                    continue;
                list.Items.Clear();
                list.Items.Add(new System.Web.UI.WebControls.ListItem(Localization.GetString("NoneSpecified", Localization.SharedResourceFile), ""));
                foreach (string template in templates)
                    list.Items.Add(new System.Web.UI.WebControls.ListItem(Path.GetFileNameWithoutExtension(template), template));
            }
        }

        /// <summary>The picture shown where an article has none: the module's default picture option, else the module's own.</summary>
        internal string UnavailableImagePath()
        {
            string picture = GetModuleSettings().GetHeaderText();
            return string.IsNullOrEmpty(picture) ? ResolveUrl(ModuleRootPath + "Images/unavailable.png") : PortalSettings.HomeDirectory + picture;
        }

        #endregion

        #region "SEO keywords and links"

        internal void FillCategorySEOKeywords(CategoryInfo category, int page)
        {
            _seoKeywords["PortalName"] = PortalSettings.PortalName;
            _seoKeywords["CategoryId"] = category.CategoryID.ToString();
            _seoKeywords["CategoryName"] = category.CategoryName;
            _seoKeywords["CategoryTitle"] = category.Title;
            _seoKeywords["CategoryPath"] = category.CategorySEOPath;
            _seoKeywords["Page"] = page.ToString();
        }

        internal void FillArchiveSEOKeywords(CategoryInfo category, ArchiveInfo archive, int page)
        {
            if (category != null)
                FillCategorySEOKeywords(category, page);
            _seoKeywords["Page"] = page.ToString();
            _seoKeywords["ArcId"] = archive.ArcId.ToString();
            _seoKeywords["Title"] = archive.Title;
            _seoKeywords["ShortTitle"] = archive.ShortTitle;
            _seoKeywords["Author"] = archive.Author;
            _seoKeywords["Year"] = archive.PubDate.ToString("yyyy");
            _seoKeywords["Month"] = archive.PubDate.ToString("MM");
            _seoKeywords["Day"] = archive.PubDate.ToString("dd");
        }

        /// <summary>Replaces the [Keyword] tokens the Fill*SEOKeywords methods set.</summary>
        internal string ReplaceKeywords(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return Regex.Replace(text, @"\[(\w+)\]", m => _seoKeywords.ContainsKey(m.Groups[1].Value) ? _seoKeywords[m.Groups[1].Value] ?? "" : m.Value);
        }

        /// <summary>A link to a tab with parameters; with SEO friendly urls on and an SEO pattern, a friendly url named by the pattern.</summary>
        private string TabLink(int tabId, string seoPattern, params string[] parameters)
        {
            if (GetModuleSettings().GetIsReadOnly() && !string.IsNullOrEmpty(seoPattern))
            {
                TabInfo tab = new TabController().GetTab(tabId, PortalId, false);
                if (tab != null)
                    return Globals.FriendlyUrl(tab, "?TabId=" + tabId + "&" + string.Join("&", parameters), ReplaceKeywords(seoPattern));
            }
            return Globals.NavigateURL(tabId, "", parameters);
        }

        internal string GenerateCategoryLink(CategoryInfo category, int page)
        {
            int tabId = category.ListTabId > 0 ? category.ListTabId : GetModuleSettings().GetDisplayOrder();
            return page > 1
                ? TabLink(tabId, category.CategorySEOLink, PARAM_CATEID + "=" + category.CategoryID, "page=" + page)
                : TabLink(tabId, category.CategorySEOLink, PARAM_CATEID + "=" + category.CategoryID);
        }

        internal string GenerateArchiveLink(ArchiveInfo archive, string seoPattern)
        {
            return TabLink(GetDetailTabId(archive), seoPattern, PARAM_ARTICLEID + "=" + archive.ArcId);
        }

        /// <summary>Regenerates the links of a category and the categories below it in every language of the portal.</summary>
        internal void UpdateCategoryLinksForLocales(int portalId, int categoryId)
        {
            var controller = new CategoryController();
            foreach (Locale locale in LocaleController.Instance.GetLocales(portalId).Values)
            {
                CategoryInfo category = controller.GetCategory(categoryId, portalId, true, locale.Code);
                if (category == null)
                    continue;
                var categories = new List<CategoryInfo> { category };
                categories.AddRange(CategoryController.GetCategories(portalId, locale.Code).GetDescendants(categoryId));
                foreach (CategoryInfo item in categories)
                {
                    FillCategorySEOKeywords(item, 1);
                    item.PermaLink = GenerateCategoryLink(item, 1);
                    controller.UpdateCategory(item, false, false);
                }
            }
        }

        /// <summary>Regenerates the links of every article of a category.</summary>
        internal void CreateAllEntryLinks(int portalId, int categoryId)
        {
            CategoryInfo category = new CategoryController().GetCategory(categoryId, portalId, true, "");
            if (category == null)
                return;
            var archives = new ArchiveController();
            int maxVersions = archives.GetMaxVersions(portalId);
            int count = CategoryController.GetArchiveCount(portalId, categoryId, "", true, true, true, Null.NullInteger);
            foreach (ArchiveInfo listed in FindArchives(portalId, categoryId, 1, Math.Max(count, 1), "", "", true, true, true, Null.NullInteger, ""))
            {
                ArchiveInfo archive = archives.GetArchive(portalId, listed.ArcId, true, listed.CultureCode, true) ?? listed;
                FillArchiveSEOKeywords(category, archive, 1);
                archive.PermaLink = GenerateArchiveLink(archive, category.ArchiveSEOLink);
                archives.UpdateArchive(archive, maxVersions, false);
            }
        }

        #endregion

        #region "Categories"

        /// <summary>Adds a category named name under parentId with content type typeId, taking the other settings and the permissions of template.</summary>
        internal int CreateCateFromParent(CategoryInfo template, string name, int parentId, int typeId)
        {
            var controller = new CategoryController();
            CategoryInfo parent = parentId == Null.NullInteger ? null : controller.GetCategory(parentId, PortalId, false, template.CultureCode);
            CategoryInfo category = template.Clone();
            category.CategoryID = Null.NullInteger;
            category.CategoryName = name;
            category.Title = name;
            category.ContentTypeId = typeId;
            category.ParentId = parentId;
            category.Level = parent == null ? 0 : parent.Level + 1;
            category.CategoryPath = CategoryController.GetCategoryPath(parentId, PortalId, template.CultureCode, name);
            category.PermaLink = "";
            category.IsDeleted = false;
            category.CreatedByUserID = UserId;
            category.CategoryOrder = CategoryController.GetCategoriesByParent(parentId, PortalId).Select(c => c.CategoryOrder + 2).DefaultIfEmpty(0).Max();
            foreach (CategoryPermissionInfo permission in template.CategoryPermissions)
            {
                category.CategoryPermissions.Add(new CategoryPermissionInfo
                {
                    PermissionID = permission.PermissionID, PermissionKey = permission.PermissionKey, PermissionName = permission.PermissionName,
                    RoleID = permission.RoleID, RoleName = permission.RoleName, UserID = permission.UserID, AllowAccess = permission.AllowAccess
                });
            }
            return controller.CreateCategory(category);
        }

        #endregion

        #region "Name checks"

        /// <summary>A category or type name can be a page name: not empty, not a name the web server or DNN keeps.</summary>
        internal bool IsValidSeoName(string name)
        {
            string message = null;
            if (string.IsNullOrEmpty(name) || name.Trim().Length == 0)
                message = "EmptyName";
            else if (Regex.IsMatch(name.Trim(), "^(LPT[1-9]|COM[1-9]|AUX|CON|NUL|PRN|SITEMAP|LINKCLICK|KEEPALIVE|DEFAULT|ERRORPAGE)$", RegexOptions.IgnoreCase))
                message = "InvalidName";
            if (message != null)
                ShowErrorMessage(Localization.GetString(message, LocalResourceFile));
            return message == null;
        }

        /// <summary>No other category has the path categoryPath (a category moved to the recycle bin still keeps its path).</summary>
        internal bool IsValidCategoryPath(CategoryInfo category, string categoryPath)
        {
            string cultureCode = string.IsNullOrEmpty(category.CultureCode) ? PortalSettings.DefaultLanguage : category.CultureCode;
            int existingId = CategoryController.GetCategoryParent(category.PortalID, categoryPath, cultureCode);
            if (existingId == Null.NullInteger || existingId == category.CategoryID)
                return true;
            CategoryInfo existing = new CategoryController().GetCategory(existingId, category.PortalID, false, cultureCode);
            ShowWarningMessage(Localization.GetString(existing != null && existing.IsDeleted ? "CategoryIsDeleted" : "SameParentError", LocalResourceFile));
            return false;
        }

        /// <summary>One of the types the module treats apart: image, video, document, SharePoint.</summary>
        internal bool IsSpecialContentType(int typeId)
        {
            ModuleSettings.SettingsCache settings = GetModuleSettings();
            return typeId == settings.GetImageContentTypeId() || typeId == settings.GetVideoContentTypeId()
                || typeId == settings.GetDocumentContentTypeId() || typeId == settings.GetSharePointContentTypeId();
        }

        #endregion

        #region "Token replacement"

        internal string ProcessCustomFields(string text, ArchiveInfo archive, global::ContentManager.TabModules.TabModuleSettings settings, int page)
        {
            InitializeArchiveInfo(archive, settings.ItemCount(), settings.Footer(), page);
            return new global::ContentManager.Tokens.ArchiveTokenReplace(archive).ReplaceTokens(text);
        }

        internal string ProcessArchiveTokens(string text, ArchiveInfo archive, global::ContentManager.Caching.TabModuleSettingsCache settings)
        {
            InitializeArchiveInfo(archive, settings.ItemCount, settings.CategoryId, 1);
            return new global::ContentManager.Tokens.ArchiveTokenReplace(archive).ReplaceTokens(text);
        }

        internal string ProcessTabSettingsTokens(string text, ArchiveInfo archive, TabSettingsInfo settings)
        {
            InitializeArchiveInfo(archive, settings.TimeZone, settings.DateFormat, 1);
            return new global::ContentManager.Tokens.ArchiveTokenReplace(archive).ReplaceTokens(text);
        }

        #endregion

        #region "Permission looks and icons"

        private const string AllUsersRole = "All Users";

        internal static bool IsSecuredContentType(ContentTypeInfo contentType)
        {
            return contentType.ContentTypePermissions.Cast<ContentTypePermissionInfo>().All(p => p.RoleName != AllUsersRole || !p.AllowAccess);
        }

        internal bool IsAdminContentType(ContentTypeInfo contentType)
        {
            return contentType.ContentTypePermissions.Cast<ContentTypePermissionInfo>().All(p => p.RoleName == PortalSettings.AdministratorRoleName || !p.AllowAccess);
        }

        internal bool IsRegisteredUserContentType(ContentTypeInfo contentType)
        {
            return contentType.ContentTypePermissions.Cast<ContentTypePermissionInfo>().Any(p => p.RoleName == PortalSettings.RegisteredRoleName && p.AllowAccess);
        }

        internal bool IsSecuredCategory(CategoryInfo category)
        {
            return category.CategoryPermissions.Cast<CategoryPermissionInfo>().All(p => p.RoleName != AllUsersRole || !p.AllowAccess);
        }

        internal bool IsAdminCategory(CategoryInfo category)
        {
            return category.CategoryPermissions.Cast<CategoryPermissionInfo>().All(p => p.RoleName == PortalSettings.AdministratorRoleName || !p.AllowAccess);
        }

        internal bool IsRegisteredUserCategory(CategoryInfo category)
        {
            return category.CategoryPermissions.Cast<CategoryPermissionInfo>().Any(p => p.RoleName == PortalSettings.RegisteredRoleName && p.AllowAccess);
        }

        private string Icon(string name)
        {
            return ResolveUrl(ModuleRootPath + "Images/" + name + ".png");
        }

        internal string IconHome { get { return Icon("home"); } }
        internal string IconPortal { get { return Icon("portal"); } }
        internal string IconBin { get { return Icon("bin"); } }
        internal string IconDeletedFiles { get { return Icon("deletedfiles"); } }
        internal string IconView { get { return Icon("view"); } }
        internal string IconEdit { get { return Icon("edit"); } }
        internal string IconDelete { get { return Icon("delete"); } }
        internal string IconUp { get { return Icon("up"); } }
        internal string IconDown { get { return Icon("down"); } }
        internal string IconAdd { get { return Icon("add"); } }
        internal string IconRestore { get { return Icon("restore"); } }
        internal string IconPageHidden { get { return Icon("hidden"); } }
        internal string IconImage { get { return Icon("image"); } }
        internal string IconVideo { get { return Icon("video"); } }
        internal string IconSharepoint { get { return Icon("sharepoint"); } }
        internal string IconDocument { get { return Icon("document"); } }
        internal string IconArchive { get { return Icon("archive"); } }
        internal string AdminOnlyIcon { get { return Icon("adminonly"); } }
        internal string RegisteredUsersIcon { get { return Icon("registeredusers"); } }
        internal string SecuredIcon { get { return Icon("secured"); } }
        internal string AllUsersIcon { get { return Icon("allusers"); } }

        #endregion
    }
}
