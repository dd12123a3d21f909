using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using CategoryData;
using ContentServices;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Web.UI.WebControls;
using GalvaRio.ContentManager.Components.Business;
using Telerik.Web.UI;
using Xunit;

namespace GalvaRio.ContentManager.Tests
{
    /// <summary>The SharePoint library jobs (and the library parts of the content view and of the article display) through the host, on a
    /// SharePoint web kept by the stand-in in site/App_Data/SharePoint (a library "Documents" with folders F1
    /// and F2 and three files), with the categories the module keeps for the web, the library and its folders.</summary>
    public class SharePointTests
    {
        const string Host = "sp.local";
        static readonly string Store = Path.Combine(Site.Root, "App_Data", "SharePoint", Host);

        /// <summary>The web and its categories: Ids = web, library, F1, F2 categories; ListId = the library's id.</summary>
        [Serializable]
        public class Library
        {
            public string Web, Url, ListId;
            public int WebCat, LibCat, F1, F2;
            public string Path(string relative) { return System.IO.Path.Combine(Store, Web, "Documents", relative.Replace('/', System.IO.Path.DirectorySeparatorChar)); }
            public string Page(string control, string query) { return "/Default.aspx?tabid=1&mid=1&ctl=" + control + "&" + query; }
        }

        internal static Library Make(string web)
        {
            string dir = Path.Combine(Store, web);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(Path.Combine(dir, "Documents", "Forms"));
            Directory.CreateDirectory(Path.Combine(dir, "Documents", "F1"));
            Directory.CreateDirectory(Path.Combine(dir, "Documents", "F2"));
            File.WriteAllText(Path.Combine(dir, "Documents", "F1", "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(dir, "Documents", "F1", "b.docx"), "bravo");
            File.WriteAllText(Path.Combine(dir, "Documents", "c.pdf"), "charlie");
            File.WriteAllText(Path.Combine(dir, "Documents", "Forms", "Report.dotx"), "report template");
            var library = new Library { Web = web, Url = "http://" + Host + "/" + web, ListId = Guid.NewGuid().ToString() };
            new XElement("List", new XAttribute("Id", library.ListId), new XAttribute("Title", "Documents"), new XAttribute("NextId", 1),
                new XElement("ContentType", new XAttribute("Name", "Report"), new XAttribute("DocumentTemplateUrl", "/" + web + "/Documents/Forms/Report.dotx"),
                    new XAttribute("DisplayFormTemplateName", "FileForm")),
                new XElement("ContentType", new XAttribute("Name", "Folder"), new XAttribute("DisplayFormTemplateName", "ListForm")))
                .Save(Path.Combine(dir, "Documents", "Forms", "_list.xml"));
            return (Library)Site.Run(typeof(SharePointTests), nameof(MakeCategories), library);
        }

        static Library MakeCategories(Library library)
        {
            InSite.Context();
            var controller = new CategoryController();
            Func<string, int, string, string, string, int> add = (name, parent, url, libraryPath, spId) => controller.CreateCategory(new CategoryInfo
            {
                PortalID = 0, CategoryName = name, ParentId = parent, SharePointSite = "http://" + Host, SharePointSubSite = library.Url,
                ServerRelativeUrl = url, SharePointLibraryPath = libraryPath, SPId = spId, CultureCode = "en-US",
            });
            string libraryUrl = "/" + library.Web + "/Documents";
            library.WebCat = add(library.Web, -1, "", "", Guid.NewGuid().ToString());
            library.LibCat = add("Documents", library.WebCat, libraryUrl, libraryUrl, library.ListId);
            library.F1 = add("F1", library.LibCat, libraryUrl + "/F1", libraryUrl, Guid.NewGuid().ToString());
            library.F2 = add("F2", library.LibCat, libraryUrl + "/F2", libraryUrl, Guid.NewGuid().ToString());
            return library;
        }

        static int ItemId(Library library, string fileName)
        {
            return (int)Site.Run(typeof(SharePointTests), nameof(FindItem), library, fileName);
        }

        static int FindItem(Library library, string path)
        {
            string folder = "/" + library.Web + "/Documents" + (path.Contains("/") ? "/" + path.Substring(0, path.LastIndexOf('/')) : "");
            var archive = new SharePointController().GetArchiveByFileName(library.Url, library.ListId, path.Substring(path.LastIndexOf('/') + 1), folder, "", "");
            return archive == null ? -1 : archive.ArcId;
        }

        static Browser Admin() { return new Browser().SignIn("admin", "dnnadmin"); }

        [Fact]
        public void PanelConnectsACategoryToASubSiteAndKeepsTheCredentials()
        {
            var library = Make("s1");
            int category = (int)Site.Run(typeof(SharePointTests), nameof(NewCategory), "connect me");
            var browser = Admin();
            browser.Get(library.Page("SharepointSites", "SiteID=" + category));
            Assert.Matches("href=\"[^\"]*ctl=Categories[^\"]*catid=" + category + "\"", browser.Html);
            browser.Submit("cmdGetSubSite", new Dictionary<string, string> { { "txtSPSite", "http://" + Host }, { "txtSPUserName", "corp\\alice" }, { "txtSPPassword", "secret" } });
            Assert.Contains(">" + library.Url + "</option>", browser.Html);
            string webId = XElement.Load(Path.Combine(Store, library.Web, "_web.xml")).Attribute("Id").Value;
            browser.Submit("cmdUpdate", new Dictionary<string, string> { { "ddlSPSubSite", webId + "|" } });
            Assert.Contains(LicenceTests.NoLicence, browser.Html);

            var saved = (string[])Site.Run(typeof(SharePointTests), nameof(CategoryAndCredentials), category);
            Assert.Equal(new[] { "http://" + Host, library.Url, webId, "", "corp\\alice", "secret" }, saved.Take(6).ToArray());
            Assert.DoesNotContain("secret", saved[6]);
        }

        [Fact]
        public void PanelRepointsAConnectedCategoryToAnotherSite()
        {
            var library = Make("rp");
            Directory.CreateDirectory(Path.Combine(Store, "..", "other.local", "ow"));
            int category = (int)Site.Run(typeof(SharePointTests), nameof(NewCategory), "re-point me");
            var browser = Admin();
            browser.Get(library.Page("SharepointSites", "SiteID=" + category));
            browser.Submit("cmdGetSubSite", new Dictionary<string, string> { { "txtSPSite", "http://" + Host }, { "txtSPUserName", "alice" }, { "txtSPPassword", "secret" } });
            browser.Submit("cmdUpdate", new Dictionary<string, string> { { "ddlSPSubSite", "" } });

            browser.Get(library.Page("SharepointSites", "SiteID=" + category));
            // a site with pop-ups off posts the panel back to the page itself, and the entered site is the one asked
            Site.Run(typeof(SharePointTests), nameof(PopUps), "N");
            try
            {
                browser.Submit("cmdGetSubSite", new Dictionary<string, string> { { "txtSPSite", "http://other.local" } });
            }
            finally
            {
                Site.Run(typeof(SharePointTests), nameof(PopUps), "Y");
            }
            Assert.Contains(">http://other.local/ow</option>", browser.Html);
            Assert.DoesNotContain(">" + library.Url + "</option>", browser.Html);
            browser.Submit("cmdUpdate", new Dictionary<string, string> { { "ddlSPSubSite", "" } });
            Assert.Equal("http://other.local", ((string[])Site.Run(typeof(SharePointTests), nameof(CategoryAndCredentials), category))[0]);
        }

        static void PopUps(string setting)
        {
            lock (DotNetNuke.StandIn.Store.Gate) DotNetNuke.StandIn.Store.SiteSettings["EnablePopUps"] = setting;
        }

        static int NewCategory(string name)
        {
            InSite.Context();
            return new CategoryController().CreateCategory(new CategoryInfo { PortalID = 0, CategoryName = name, ParentId = -1, CultureCode = "en-US" });
        }

        static string[] CategoryAndCredentials(int categoryId)
        {
            InSite.Context();
            var category = new CategoryController().GetCategory(categoryId, 0, true, "");
            var panel = new SharePointPanel();
            string user = "", password = "";
            panel.GetSPNameAndPassword(ref user, ref password);
            var admin = DotNetNuke.Entities.Users.UserController.GetCurrentUserInfo();
            return new[] { category.SharePointSite, category.SharePointSubSite, category.SPId, category.ServerRelativeUrl, user, password,
                admin.Profile.GetPropertyValue("GTGSPPwd") };
        }

        [Fact]
        public void UploadPutsTheFileIntoTheChosenFolderAndRefusesAnExistingName()
        {
            var library = Make("s2");
            var browser = Admin();
            browser.Get(library.Page("ManageDocument", "ArticleId=" + library.F1 + "&pageNum=1"));
            Assert.Contains("value=\"" + library.F2 + "\"", browser.Html);
            browser.Upload("cmdUpload", new Dictionary<string, string> { { "ddlLibrary", library.F2.ToString() } },
                new Dictionary<string, KeyValuePair<string, byte[]>> { { "fuSelectFile", new KeyValuePair<string, byte[]>("C:\\docs\\new.txt", Encoding.UTF8.GetBytes("new file")) } });
            Assert.Equal("new file", File.ReadAllText(library.Path("F2/new.txt")));

            browser.Get(library.Page("ManageDocument", "ArticleId=" + library.F1));
            browser.Upload("cmdUpload", new Dictionary<string, string> { { "ddlLibrary", library.F1.ToString() } },
                new Dictionary<string, KeyValuePair<string, byte[]>> { { "fuSelectFile", new KeyValuePair<string, byte[]>("a.txt", Encoding.UTF8.GetBytes("other")) } });
            Assert.Contains("A document with this name is already in the folder.", browser.Html);
            Assert.Equal("alpha", File.ReadAllText(library.Path("F1/a.txt")));
        }

        [Fact]
        public void CreateMakesADocumentFromTheLibrarysTemplateInTheChosenFolder()
        {
            var library = Make("s3");
            var browser = Admin();
            browser.Get(library.Page("Pages", "CateId=" + library.F1));
            Assert.Contains(">Report</option>", browser.Html);
            browser.Submit("ddlLibrary", new Dictionary<string, string> { { "ddlLibrary", library.F2.ToString() } });
            browser.Submit("cmdCreate");
            Assert.Equal("report template", File.ReadAllText(library.Path("F2/Report.dotx")));
            Assert.False(File.Exists(library.Path("F1/Report.dotx")));

            // with the web's category pointed at another site, the folder's page still opens, offering every category
            Site.Run(typeof(SharePointTests), nameof(Repoint), library.WebCat);
            browser.Get(library.Page("Pages", "CateId=" + library.F1));
            Assert.Contains(">Report</option>", browser.Html);
        }

        static void Repoint(int categoryId)
        {
            InSite.Context();
            var category = new CategoryController().GetCategory(categoryId, 0, true, "");
            category.SharePointSubSite = "http://other.local/ow";
            new CategoryController().UpdateCategory(category, false, false);
        }

        [Fact]
        public void TheContentViewsCopyPutsACopyOfTheCheckedDocumentsInTheChosenFolder()
        {
            var library = Make("s4");
            var browser = Admin();
            browser.Get(ContentViewAction(library, 0));
            browser.Submit("cmdCopy", new Dictionary<string, string> { { "ddlLibrary", library.F2.ToString() } });
            Assert.Equal(new[] { "alpha", "bravo" }, new[] { "F2/a.txt", "F2/b.docx" }.Select(f => File.ReadAllText(library.Path(f))));
            Assert.True(File.Exists(library.Path("F1/a.txt")) && File.Exists(library.Path("F1/b.docx")));
        }

        [Fact]
        public void TheContentViewsMoveTakesTheCheckedDocumentsToTheChosenFolder()
        {
            var library = Make("s5");
            var browser = Admin();
            browser.Get(ContentViewAction(library, 1));
            browser.Submit("cmdMove", new Dictionary<string, string> { { "ddlLibrary", library.F2.ToString() } });
            // and the content view opens on the folder the documents came from
            Assert.Matches("rtLI rtSelected\"><img[^>]*> <a class=\"rtIn\" data-v=\"" + library.F1 + "\"", browser.Html);
            Assert.Equal(new[] { "alpha", "bravo" }, new[] { "F2/a.txt", "F2/b.docx" }.Select(f => File.ReadAllText(library.Path(f))));
            Assert.False(File.Exists(library.Path("F1/a.txt")) || File.Exists(library.Path("F1/b.docx")));
        }

        /// <summary>The address the content view's Copy (0) or Move (1) link opens on the folder F1 with the rows of a.txt and
        /// b.docx checked, as scripts/ViewCategoriesScript.js makes it from the page's script block and arcIdDictionary.</summary>
        static string ContentViewAction(Library library, int action)
        {
            string[] links = null;
            WhileTyped(library, listTab => links = (string[])Site.Run(typeof(SharePointTests), nameof(ActionLinks), library));
            Assert.Contains(action == 0 ? "ctl=Copy" : "ctl=Move", links[action]);
            Assert.Contains("isPopup=true", links[action]);
            var ids = links[2].Split(',').Select(row => row.Split(';')).Where(row => row[2].EndsWith("/F1/a.txt") || row[2].EndsWith("/F1/b.docx")).Select(row => row[1]);
            Assert.Equal(2, ids.Count());
            return action == 0 ? links[0] + "&ids=" + Uri.EscapeDataString(string.Join(",", ids)) : links[1] + "&Dst=" + Uri.EscapeDataString(string.Join(";", ids)) + "&Src=";
        }

        [Fact]
        public void RenameChangesTheFileNameUnlessAnotherDocumentHasIt()
        {
            var library = Make("s6");
            var browser = Admin();
            string page = library.Page("SharePointRename", "Category=" + library.F1 + "&ArchId=" + ItemId(library, "F1/a.txt"));
            browser.Get(page);
            Assert.Contains("value=\"a.txt\"", browser.Html);
            browser.Submit("cmdRename", new Dictionary<string, string> { { "txtFileName", "b.docx" } });
            Assert.Contains("Another document in this folder already has this name.", browser.Html);
            Assert.True(File.Exists(library.Path("F1/a.txt")));

            browser.Get(page);
            browser.Submit("cmdRename", new Dictionary<string, string> { { "txtFileName", "notes.txt" } });
            Assert.Equal("alpha", File.ReadAllText(library.Path("F1/notes.txt")));
            Assert.False(File.Exists(library.Path("F1/a.txt")));
        }

        [Fact]
        public void RecycleBinRestoresAndDeletesRecycledDocuments()
        {
            var library = Make("s7");
            Site.Run(typeof(SharePointTests), nameof(Recycle), library, ItemId(library, "c.pdf"));
            Assert.False(File.Exists(library.Path("c.pdf")));
            var browser = Admin();
            string page = library.Page("RemoteArchives", "tab=" + library.LibCat + "&page=1");
            browser.Get(page);
            Assert.Contains("c.pdf", browser.Html);
            browser.Submit("cmdRestore", new Dictionary<string, string> { { "cbSelectAllItems", "on" } });
            Assert.Equal("charlie", File.ReadAllText(library.Path("c.pdf")));

            Site.Run(typeof(SharePointTests), nameof(Recycle), library, ItemId(library, "c.pdf"));
            browser.Get(page);
            browser.Submit("cmdDelete", new Dictionary<string, string> { { "cbSelectAllItems", "on" } });
            Assert.False(File.Exists(library.Path("c.pdf")));
            Assert.Empty(Directory.GetFiles(Path.Combine(Store, library.Web, "_recycle")));
        }

        static void Recycle(Library library, int itemId)
        {
            new SharePointController().RecycleFileFromDocumentLibrary(library.Url, library.ListId, itemId.ToString(), "", "");
        }

        [Fact]
        public void ExtensionAddsAFileTypeWithItsIconAndNeedsAnIconForANewOne()
        {
            string folder = Path.Combine(Site.Root, "DesktopModules", "ContentManager", "Images", "SharePoint");
            string map = Path.Combine(folder, "SPExtensions.xml"), kept = File.ReadAllText(map);
            try
            {
                var browser = Admin();
                string page = "/Default.aspx?tabid=1&mid=1&ctl=SharePointExtension&ExtID=-1&ReturnURL=" + HttpUtility.UrlEncode("/Default.aspx?tabid=1");
                browser.Get(page);
                browser.Upload("cmdSave", new Dictionary<string, string> { { "txtSPExtension", "csv" }, { "txtSPExtDesc", "Comma separated" } },
                    new Dictionary<string, KeyValuePair<string, byte[]>> { { "fuSelectFile", new KeyValuePair<string, byte[]>("", new byte[0]) } });
                Assert.Contains("Choose the icon picture of the new extension.", browser.Html);
                Assert.DoesNotContain("\"csv\"", File.ReadAllText(map));

                browser.Get(page);
                browser.Upload("cmdSave", new Dictionary<string, string> { { "txtSPExtension", "csv" }, { "txtSPExtDesc", "Comma separated" } },
                    new Dictionary<string, KeyValuePair<string, byte[]>> { { "fuSelectFile", new KeyValuePair<string, byte[]>("csv-icon.png", File.ReadAllBytes(Path.Combine(folder, "txt.png"))) } });
                var added = XElement.Load(map).Elements("SPExtension").Single(e => (string)e.Attribute("fileName") == "csv");
                Assert.Equal("Comma separated", (string)added.Attribute("description"));
                Assert.Equal("csv-icon.png", (string)added.Attribute("icon"));
                Assert.True(File.Exists(Path.Combine(folder, "csv-icon.png")));

                browser.Get("/Default.aspx?tabid=1&mid=1&ctl=SharePointExtension&ExtID=1&FileType=csv&ReturnURL=%2FDefault.aspx");
                Assert.Contains("value=\"Comma separated\"", browser.Html);
                Assert.Contains("src=\"/DesktopModules/ContentManager/Images/SharePoint/csv-icon.png\"", browser.Html);
            }
            finally
            {
                File.WriteAllText(map, kept);
                File.Delete(Path.Combine(folder, "csv-icon.png"));
            }
        }

        /// <summary>Gives the web's, library's and folders' categories a content type of their own, the module's SharePoint type, listed
        /// by the library template (as a site keeps its libraries); returns the SharePoint type setting before and the list page.</summary>
        static int[] Typed(Library library)
        {
            InSite.Context();
            int kept = ModuleSettings.SettingsCache.GetOrCreate(0, -1).GetSharePointContentTypeId();
            var type = new ContentTypeInfo
            {
                PortalID = 0, CultureCode = "en-US", DefaultCultureCode = "en-US", TypeName = "Library " + library.Web + Guid.NewGuid().ToString("N").Substring(0, 6),
                TypeDescription = "", IconFile = "", TemplateDirectory = "Default", HeaderTemplate = "", ListTemplate = "List/LibraryList.ascx",
                UnauthorizedListTemplate = "Unauthorized/UnauthorizedList.ascx", DetailTemplate = "Detail/ArchiveDetail.ascx",
                UnauthorizedDetailTemplate = "Unauthorized/UnauthorizedDetail.ascx", SpecialListTemplate = "Controls/SpecialList.List.ascx",
                IsVisible = true, HomepageTabId = -1, ListTabId = -1, DetailTabId = -1, ParentId = -1, Level = 0
            };
            type.TypePath = ContentTypeController.BuildTypePath(type, "en-US");
            ContentTypeController.AddContentType(type);
            ContentTypeController.UpdateContentType(type, false);
            var controller = new CategoryController();
            foreach (int id in new[] { library.WebCat, library.LibCat, library.F1, library.F2 })
            {
                var category = controller.GetCategory(id, 0, true, "en-US");
                category.ContentTypeId = type.TypeId;
                category.ListTemplate = "List/LibraryList.ascx";
                controller.UpdateCategory(category, false, false);
            }
            SharePointType(type.TypeId);
            int definition = DotNetNuke.StandIn.Store.Definitions.First(d => d.FriendlyName == "Content Manager List").ModuleDefID;
            return new[] { kept, DotNetNuke.StandIn.Store.Modules.First(m => m.ModuleDefID == definition).TabID };
        }

        /// <summary>Runs act with the library's categories on a SharePoint type of their own (Typed), handing it the list page;
        /// the module's SharePoint type is set back after.</summary>
        public static void WhileTyped(Library library, Action<int> act)
        {
            int[] typed = (int[])Site.Run(typeof(SharePointTests), nameof(Typed), library);
            try
            {
                act(typed[1]);
            }
            finally
            {
                Site.Run(typeof(SharePointTests), nameof(SharePointType), typed[0]);
            }
        }

        static void SharePointType(int typeId)
        {
            CategoryAccess.SaveBlogModuleSetting(0, -1, "SharePointContentTypeId", typeId.ToString());
            DataCache.RemoveCache("IndivCMSModuleSettings_0");
        }

        [Fact]
        public void TheListPageShowsEveryFileTypeOfALibraryAndAFoldersFilesEachDownloading()
        {
            var library = Make("d4");
            foreach (string made in new[] { "F1/a.txt", "F1/b.docx", "c.pdf" })
                File.Delete(library.Path(made));
            File.WriteAllText(library.Path("F2/figures.csv"), "1,2");
            File.WriteAllText(library.Path("F2/Memo.dotx"), "memo");
            WhileTyped(library, listTab =>
            {
                var visitor = new Browser();
                string list = visitor.Get("/Default.aspx?tabid=" + listTab + "&CategoryId=" + library.LibCat).Text;
                Assert.Contains("/Images/SharePoint/xlsx.png\" alt=\"\" /> figures.csv", list);
                Assert.Contains("/Images/SharePoint/docx.png\" alt=\"\" /> Memo.dotx", list);

                string folder = visitor.Get("/Default.aspx?tabid=" + listTab + "&CategoryId=" + library.F2).Text;
                var files = Regex.Matches(folder, "href=\"([^\"]*mode=download[^\"]*)\"").Cast<Match>().Select(link =>
                {
                    var file = visitor.Get(System.Net.WebUtility.HtmlDecode(link.Groups[1].Value));
                    return file.Header("Content-Disposition") + " " + file.Text;
                });
                Assert.Equal(new[] { "attachment;filename=figures.csv 1,2", "attachment;filename=Memo.dotx memo" }, files.OrderBy(f => f).ToArray());
            });
        }

        [Fact]
        public void BehindTheGateTheContentGridDownloadsALibraryFile()
        {
            var library = Make("c3");
            WhileTyped(library, listTab =>
                Assert.Equal(new[] { "True", "application/octet-stream", "bravo" }, (string[])Site.Run(typeof(SharePointTests), nameof(GridDownload), library)));
        }

        /// <summary>A page holding the content view of module 1 (as DNN's page does); Act runs on it once it has loaded.</summary>
        class ContentViewPage : Page
        {
            public ContentManagerModuleBase View;
            public Action<ContentViewPage> Act;

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                var form = new HtmlForm { ID = "Form" };
                Controls.Add(form);
                View = (ContentManagerModuleBase)LoadControl("~/DesktopModules/ContentManager/ViewCategories.ascx");
                View.ModuleConfiguration = ModuleController.Instance.GetModule(1, 1);
                View.LocalResourceFile = "~/DesktopModules/ContentManager/App_LocalResources/ViewCategories.ascx";
                View.ID = "ModuleContent";
                form.Controls.Add(View);
            }

            protected override void OnLoadComplete(EventArgs e)
            {
                base.OnLoadComplete(e);
                Act(this);
            }

            protected override void Render(HtmlTextWriter writer)
            {
            }

            public T Find<T>(string id)
            {
                return (T)typeof(ViewCategories).GetField(id, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(View);
            }

            /// <summary>Loads the content view with a folder category put in its tree (as once the licence lets SharePoint categories in)
            /// and clicked, then runs act on it.</summary>
            public static ContentViewPage OnFolder(string name, int categoryId, Action<ContentViewPage> act, string user = "admin")
            {
                var page = new ContentViewPage();
                page.Act = p =>
                {
                    var tree = p.Find<DnnTreeView>("ctlPages");
                    var node = new RadTreeNode(name, categoryId.ToString());
                    tree.Nodes.Add(node);
                    typeof(ViewCategories).GetMethod("CtlTypesNodeClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p.View, new object[] { tree, new RadTreeNodeEventArgs(node) });
                    act(p);
                };
                page.ProcessRequest(InSite.Context(user: user));
                return page;
            }
        }

        /// <summary>The content view behind the gate: its tree holds the folder F1 (as once the licence lets SharePoint categories in),
        /// the folder is clicked, and the download of b.docx's row is pressed; whether the row offers it, and what was sent.</summary>
        static string[] GridDownload(Library library)
        {
            var sent = new MemoryStream();
            string offered = "";
            var page = ContentViewPage.OnFolder("F1", library.F1, p =>
            {
                GridDataItem row = p.Find<DnnGrid>("contentGrid").Items.Single(i => ((Label)i.FindControl("lblTitle")).ToolTip == "b.docx");
                var download = (ImageButton)row.FindControl("lnkEdit");
                offered = download.Visible.ToString();
                p.Response.Filter = sent;
                typeof(ImageButton).GetMethod("OnCommand", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(download, new object[] { new CommandEventArgs(download.CommandName, download.CommandArgument) });
            });
            return new[] { offered, page.Response.ContentType, Encoding.UTF8.GetString(sent.ToArray()) };
        }

        [Fact]
        public void BehindTheGateTheContentGridRecyclesAndRestoresNothingForAUserWithoutTheRights()
        {
            var library = Make("g5");
            WhileTyped(library, listTab => Assert.True((bool)Site.Run(typeof(SharePointTests), nameof(GridAsUser), library)));
            Assert.True(File.Exists(library.Path("F1/b.docx")));
        }

        /// <summary>The content view behind the gate for "user" (no rights on the library), F1 clicked: the rows' Delete of b.docx and
        /// Restore of a recycled article of F1; whether the article is still recycled.</summary>
        static bool GridAsUser(Library library)
        {
            InSite.Context();
            var articles = new ContentRendering.ArchiveController();
            var archive = new ArchiveInfo
            {
                PortalID = 0, CategoryId = library.F1, ContentTypeId = new CategoryController().GetCategory(library.F1, 0, true, "en-US").ContentTypeId, Title = "Recycled",
                ShortTitle = "Recycled", ArcContent = "", IsPublished = true, CultureCode = "en-US", DefaultCultureCode = "en-US", StartDate = new DateTime(2020, 1, 1),
                EndDate = new DateTime(9999, 12, 31), PubDate = DateTime.Now, PublishedDate = DateTime.Now, Property = ""
            };
            articles.UpdateArchive(archive, 5, false);
            articles.RecycleArchive(articles.GetArchive(0, archive.ArcId, true, "en-US", true));
            int item = FindItem(library, "F1/b.docx");
            ContentViewPage.OnFolder("F1", library.F1, p =>
            {
                p.Find<DnnTreeView>("ctlPages").FindNodeByValue(library.F1.ToString()).Selected = true;
                foreach (var command in new[] { new CommandEventArgs("DeleteByList", item), new CommandEventArgs("RestoreByList", archive.ArcId) })
                    typeof(ViewCategories).GetMethod("HandleGridCommand", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p.View, new object[] { p, new GridCommandEventArgs(null, null, command) });
            }, "user");
            return articles.GetArchive(0, archive.ArcId, true, "en-US", true).IsDeleted;
        }

        /// <summary>The content view behind the gate, F1 clicked in its tree: the Copy and Move addresses of its script block, and arcIdDictionary.</summary>
        static string[] ActionLinks(Library library)
        {
            var script = new StringWriter();
            string rows = "";
            ContentViewPage.OnFolder("F1", library.F1, p =>
            {
                p.Find<DnnScriptBlock>("RadScriptBlock1").RenderControl(new HtmlTextWriter(script));
                rows = p.Find<HiddenField>("arcIdDictionary").Value;
            });
            var links = Regex.Matches(script.ToString(), "cm(Copy|Move)ArchiveUrl = '([^']*)'").Cast<Match>().Select(m => Regex.Unescape(m.Groups[2].Value));
            return links.Concat(new[] { rows }).ToArray();
        }

        // The rules the jobs rest on.

        [Fact]
        public void PanelReportsASiteItCannotReach()
        {
            int category = (int)Site.Run(typeof(SharePointTests), nameof(NewCategory), "unreachable");
            var browser = Admin();
            browser.Get("/Default.aspx?tabid=1&mid=1&ctl=SharepointSites&SiteID=" + category);
            browser.Submit("cmdGetSubSite", new Dictionary<string, string> { { "txtSPSite", "http://nowhere.local" }, { "txtSPUserName", "alice" }, { "txtSPPassword", "x" } });
            Assert.Contains("The SharePoint site could not be reached with this user name and password.", browser.Html);
        }

        [Fact]
        public void ConnectedWebsLibrariesThenFoldersBecomeCategoriesUnderIt()
        {
            var library = Make("rg");
            Assert.Equal(new[] { "Documents /rg/Documents /rg/Documents " + library.ListId, "F1 /rg/Documents/F1 /rg/Documents", "F2 /rg/Documents/F2 /rg/Documents", "Documents" },
                (string[])Site.Run(typeof(SharePointTests), nameof(Regenerate), library));
        }

        static string[] Regenerate(Library library)
        {
            InSite.Context();
            var controller = new CategoryController();
            var web = controller.GetCategory(library.WebCat, 0, true, "");
            int connected = controller.CreateCategory(new CategoryInfo { PortalID = 0, CategoryName = "connected", ParentId = -1, CultureCode = "en-US",
                SharePointSite = web.SharePointSite, SharePointSubSite = web.SharePointSubSite, SPId = web.SPId, ServerRelativeUrl = "", SharePointLibraryPath = "" });
            var screen = new Controls.SharePointRecycleBin();
            screen.RegenerateAllCategoriesForWeb(connected);
            var libraryCategory = CategoryController.GetCategoriesByParent(connected, 0).Single();
            screen.RegenerateAllCategoriesForWeb(libraryCategory.CategoryID);
            var folders = CategoryController.GetCategoriesByParent(libraryCategory.CategoryID, 0).OrderBy(c => c.CategoryName).ToList();
            return new[] { libraryCategory.CategoryName + " " + libraryCategory.ServerRelativeUrl + " " + libraryCategory.SharePointLibraryPath + " " + libraryCategory.SPId }
                .Concat(folders.Select(f => f.CategoryName + " " + f.ServerRelativeUrl + " " + f.SharePointLibraryPath))
                .Concat(new[] { SharePointController.GetRootCategory(folders[0]).CategoryName }).ToArray();
        }

        [Fact]
        public void LibraryListingCountsTheFilesOfAFolderAndBelowAndPagesThem()
        {
            var library = Make("c1");
            Assert.Equal(new[] { "3: a.txt@F1, b.docx@F1, c.pdf@Documents", "2: b.docx@F1", "0: " },
                (string[])Site.Run(typeof(SharePointTests), nameof(Listing), library));
            // a file in a folder that has no category is listed under the category asked
            Directory.CreateDirectory(library.Path("F3"));
            File.WriteAllText(library.Path("F3/d.txt"), "delta");
            Assert.Equal("4: a.txt@F1, b.docx@F1, c.pdf@Documents, d.txt@Documents", ((string[])Site.Run(typeof(SharePointTests), nameof(Listing), library))[0]);
        }

        static string[] Listing(Library library)
        {
            InSite.Context();
            var controller = new CategoryController();
            var documents = controller.GetCategory(library.LibCat, 0, true, "");
            Func<int, int, int, string> page = (categoryId, number, size) =>
            {
                var category = controller.GetCategory(categoryId, 0, true, "");
                int total = 0;
                var files = new SharePointController().GetFileCollection(library.Url, documents.CategoryName, documents.ServerRelativeUrl, category.ServerRelativeUrl,
                    category, "", "", number, size, ref total);
                return total + ": " + string.Join(", ", files.Select(f => f.Title + "@" + f.CategoryName));
            };
            return new[] { page(library.LibCat, 1, 10), page(library.F1, 2, 1), page(library.F2, 1, 10) };
        }

        [Fact]
        public void DownloadGivesTheFileAndItsNameAndNothingForAFileNotThere()
        {
            var library = Make("d4");
            Assert.Equal(new[] { "b.docx", "bravo", "" }, (string[])Site.Run(typeof(SharePointTests), nameof(Download), library));
        }

        static string[] Download(Library library)
        {
            string name, missing;
            var controller = new SharePointController();
            byte[] content = controller.DownloadDocument(library.Url, "Documents", "/" + library.Web + "/Documents/F1/b.docx", out name, "", "");
            Assert.Null(controller.DownloadDocument(library.Url, "Documents", "/" + library.Web + "/Documents/F1/gone.docx", out missing, "", ""));
            return new[] { name, Encoding.UTF8.GetString(content), missing };
        }

        [Fact]
        public void CopyWantsADestination()
        {
            var library = Make("cp");
            var browser = Admin();
            browser.Get(library.Page("Copy", "i=" + library.F1 + "&ids=" + ItemId(library, "F1/a.txt")));
            browser.Submit("cmdCopy", new Dictionary<string, string> { { "ddlLibrary", "" } });
            Assert.Contains("Choose the destination folder.", browser.Html);
            Assert.False(File.Exists(library.Path("F2/a.txt")));
        }

        [Fact]
        public void CategoriesOwnLibrariesAndFoldersAreMadeAndRenamed()
        {
            var library = Make("lf");
            Assert.Equal(new[] { "Reports /lf/Reports", "2026 /lf/Reports/2026", "Q1 /lf/Reports/2026/Q1", "Year /lf/Reports/Year", "Annual /lf/Reports", "no library" },
                (string[])Site.Run(typeof(SharePointTests), nameof(LibrariesAndFolders), library));
            Assert.True(Directory.Exists(Path.Combine(Store, "lf", "Reports", "Year", "Q1")));
        }

        static string[] LibrariesAndFolders(Library library)
        {
            var controller = new SharePointController();
            var reports = controller.CreateDocumentLibrary(library.Url, "Reports", "", "");
            var year = controller.AddNewFolder(library.Url, new Guid(reports.SPId), "2026", "", "");
            var quarter = controller.AddNewFolder(library.Url, new Guid(reports.SPId), "2026/Q1", "", "");
            var renamed = controller.CloneSPWeb(library.Url, reports.SPId, year.ServerRelativeUrl, "Year", "", "");
            var retitled = controller.CloneSPWeb(library.Url, reports.SPId, reports.ServerRelativeUrl, "Annual", "", "");
            var failed = controller.CloneSPWeb(library.Url, Guid.NewGuid().ToString(), "/lf/Nothing", "Any", "", "");
            return new[] { reports.CategoryName + " " + reports.ServerRelativeUrl, year.CategoryName + " " + year.ServerRelativeUrl,
                quarter.CategoryName + " " + quarter.ServerRelativeUrl, renamed.CategoryName + " " + renamed.ServerRelativeUrl,
                retitled.CategoryName + " " + retitled.ServerRelativeUrl, failed == null ? "no library" : failed.CategoryName };
        }
    }
}
