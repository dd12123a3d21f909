using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CategoryData;
using ContentRendering;
using ContentServices;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Security.Permissions;
using GalvaRio.ContentManager.Components.Business;
using Telerik.Web.UI;
using Xunit;

namespace GalvaRio.ContentManager.Tests
{
    /// <summary>
    /// The category jobs (C1-C15) through the host on data entered for each test: two top-level categories (a news room with a
    /// child and a film category) of a content type, and articles in them. The category manager (EditCategories) stays behind
    /// the licence gate: its tests show the gate's message through the host and run the manager's code behind the gate.
    /// </summary>
    public class CategoryTests
    {
        static readonly Random Ids = new Random();

        /// <summary>The data of one test: ids of the categories News, Local (child of News) and Film, and of the articles.</summary>
        [Serializable]
        public class Data
        {
            public string Stamp;
            public int Type, News, Local, Sport, Film, Alpha, Beta, Gamma;
        }

        static Data Seed()
        {
            return (Data)Site.Run(typeof(CategoryTests), nameof(MakeData), "C" + Ids.Next(100000, 999999));
        }

        static Data MakeData(string stamp)
        {
            InSite.Context();
            var data = new Data { Stamp = stamp };
            var type = new ContentTypeInfo
            {
                PortalID = 0, CultureCode = "en-US", DefaultCultureCode = "en-US", TypeName = "Story " + stamp, TypeDescription = "", IconFile = "",
                TemplateDirectory = "", HeaderTemplate = "", ListTemplate = "", UnauthorizedListTemplate = "", DetailTemplate = "",
                UnauthorizedDetailTemplate = "", SpecialListTemplate = "", IsVisible = true, HomepageTabId = -1, ListTabId = -1, DetailTabId = -1, ParentId = -1
            };
            type.TypePath = ContentTypeController.BuildTypePath(type, "en-US");
            foreach (PermissionInfo permission in ContentTypePermissionController.GetContentTypePermissions())
            {
                type.ContentTypePermissions.Add(new ContentTypePermissionInfo(permission) { RoleID = 0, RoleName = "Administrators", AllowAccess = true });
                type.ContentTypePermissions.Add(new ContentTypePermissionInfo(permission) { RoleID = -1, RoleName = "All Users", AllowAccess = true });
            }
            ContentTypeController.AddContentType(type);
            data.Type = type.TypeId;
            data.News = NewCategory("News Room " + stamp, -1, type.TypeId);
            data.Local = NewCategory("Local News " + stamp, data.News, type.TypeId);
            data.Sport = NewCategory("Sports Desk " + stamp, data.News, type.TypeId);
            data.Film = NewCategory("Film Reviews " + stamp, -1, type.TypeId);
            data.Alpha = NewArticle("Alpha " + stamp, data.News, type.TypeId, new DateTime(2026, 1, 3));
            data.Beta = NewArticle("Beta " + stamp, data.News, type.TypeId, new DateTime(2026, 1, 2));
            data.Gamma = NewArticle("Gamma " + stamp, data.Film, type.TypeId, new DateTime(2026, 1, 1));
            return data;
        }

        static int NewCategory(string name, int parentId, int typeId)
        {
            var parent = parentId < 0 ? null : new CategoryController().GetCategory(parentId, 0, true, "en-US");
            var category = new CategoryInfo
            {
                PortalID = 0, CultureCode = "en-US", CategoryName = name, Title = name, ArchiveTitle = name, IsVisible = true, ContentTypeId = typeId, Syndicated = true, ParentTabId = -1, PositionTabId = -1,
                ParentId = parentId, Level = parent == null ? 0 : parent.Level + 1, CategorySEOLink = "[CategoryName]", ArchiveSEOLink = "[Title]",
                ListTemplate = "", UnauthorizedListTemplate = "", DetailTemplate = "", UnauthorizedDetailTemplate = "", SpecialListTemplate = "",
                CategoryOrder = CategoryController.GetCategoriesByParent(parentId, 0).Select(c => c.CategoryOrder + 2).DefaultIfEmpty(0).Max()
            };
            category.CategoryPath = CategoryController.GetCategoryPath(parentId, 0, "en-US", name);
            PermissionInfo view = CategoryPermissionController.GetCategoryPermissions().Cast<PermissionInfo>().Single(p => p.PermissionKey == "VIEWCATEGORY");
            category.CategoryPermissions.Add(new CategoryPermissionInfo(view) { RoleID = -1, RoleName = "All Users", AllowAccess = true });
            return new CategoryController().CreateCategory(category);
        }

        static int NewArticle(string title, int categoryId, int typeId, DateTime added)
        {
            var archive = new ArchiveInfo
            {
                PortalID = 0, CategoryId = categoryId, ContentTypeId = typeId, Title = title, ShortTitle = title, ArcContent = "<p>" + title + "</p>",
                IsPublished = true, CultureCode = "en-US", DefaultCultureCode = "en-US", StartDate = new DateTime(2020, 1, 1), EndDate = new DateTime(9999, 12, 31),
                PubDate = added, PublishedDate = added, Property = ""
            };
            new ArchiveController().UpdateArchive(archive, 5, false);
            return archive.ArcId;
        }

        static CategoryInfo Category(int id)
        {
            return new CategoryController().GetCategory(id, 0, true, "en-US");
        }

        static ArchiveInfo Article(int id)
        {
            return new ArchiveController().GetArchive(0, id, true, "en-US", true);
        }

        static object Read(string method, params object[] arguments)
        {
            return Site.Run(typeof(CategoryTests), method, arguments);
        }

        static object[] CategoryState(int id)
        {
            InSite.Context();
            CategoryInfo c = Category(id);
            return c == null ? null : new object[] { c.CategoryName, c.IsDeleted, c.IsVisible, c.ParentId, c.CategoryOrder, c.Title, c.CategoryPath };
        }

        static object[] ArticleState(int id)
        {
            InSite.Context();
            ArchiveInfo a = Article(id);
            return a == null ? null : new object[] { a.Title, a.IsDeleted, a.CategoryId, a.Property ?? "" };
        }

        static Browser Admin()
        {
            return new Browser().SignIn("admin", "dnnadmin");
        }


        /// <summary>A page holding one module control of tab 1 (or of a fresh portal), run in the site as the host runs it;
        /// once the control has loaded, work runs on it (the manager's code behind the licence gate, for example).</summary>
        class ModulePage : Page
        {
            readonly string _source;
            readonly int _portalId;
            readonly Func<ContentManagerModuleBase, object> _work;
            object _result;

            ModulePage(string source, int portalId, Func<ContentManagerModuleBase, object> work)
            {
                _source = source;
                _portalId = portalId;
                _work = work;
            }

            public static object Run(string source, Func<ContentManagerModuleBase, object> work, int portalId = 0, string query = "")
            {
                var page = new ModulePage("~/DesktopModules/ContentManager/" + source, portalId, work);
                page.ProcessRequest(InSite.Context(1, "admin", query));
                return page._result;
            }

            protected override void OnInit(EventArgs e)
            {
                base.OnInit(e);
                var form = new HtmlForm { ID = "Form" };
                Controls.Add(form);
                var module = (ContentManagerModuleBase)LoadControl(_source);
                ModuleInfo configuration = ModuleController.Instance.GetModule(1, 1);
                module.ModuleConfiguration = _portalId == 0 ? configuration
                    : new ModuleInfo { ModuleID = configuration.ModuleID, TabID = 1, PortalID = _portalId, ModuleDefID = configuration.ModuleDefID, DesktopModuleID = configuration.DesktopModuleID };
                module.LocalResourceFile = "~/DesktopModules/ContentManager/App_LocalResources/" + System.IO.Path.GetFileName(_source);
                module.ID = "ModuleContent";
                form.Controls.Add(module);
            }

            protected override void OnPreRender(EventArgs e)
            {
                _result = _work((ContentManagerModuleBase)FindControl("Form").FindControl("ModuleContent"));
                base.OnPreRender(e);
            }

            protected override void Render(HtmlTextWriter writer)
            {
            }
        }

        static object Call(object control, string method, params object[] arguments)
        {
            for (Type type = control.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo found = type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == arguments.Length);
                if (found != null)
                    return found.Invoke(control, arguments);
            }
            throw new MissingMethodException(control.GetType().Name, method);
        }

        static T Field<T>(object control, string name)
        {
            for (Type type = control.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (field != null)
                    return (T)field.GetValue(control);
            }
            throw new MissingFieldException(control.GetType().Name, name);
        }

        /// <summary>The messages (success, warning, error) a module control showed.</summary>
        static string Messages(Control control)
        {
            return string.Join(" | ", control.Controls.OfType<Literal>().Select(l => Regex.Replace(l.Text, "<[^>]+>", "")));
        }

        const string ContentView = "/Default.aspx?tabid=1";

        // C1
        [Fact]
        public void C1_TheContentViewListsTheArticlesOfTheClickedCategory()
        {
            Data d = Seed();
            var browser = Admin();
            browser.Get(ContentView);
            Assert.Contains("News Room " + d.Stamp, browser.Html);
            Assert.Contains("Film Reviews " + d.Stamp, browser.Html);

            browser.Submit("ctlPages", null, "click:" + d.News);
            Assert.Contains("Alpha " + d.Stamp, browser.Html);
            Assert.Contains("Beta " + d.Stamp, browser.Html);
            Assert.DoesNotContain("Gamma " + d.Stamp, browser.Html);
        }

        const string Manager = "/Default.aspx?tabid=1&mid=1&ctl=Categories";

        static string[] Nodes(ContentManagerModuleBase manager)
        {
            return Field<DotNetNuke.Web.UI.WebControls.DnnTreeView>(manager, "ctlPages").GetAllNodes()
                .Select(n => n.Value + ">" + (n.ParentNode == null ? "" : n.ParentNode.Value)).ToArray();
        }

        // C7
        [Fact]
        public void C7_TheCategoryManagerShowsTheGatesMessageAndBehindTheGateTheCategoryTree()
        {
            Data d = Seed();
            var browser = Admin();
            browser.Get(Manager);
            Assert.Contains("dnnFormMessage RedError", browser.Html);
            Assert.DoesNotContain("data-v=\"" + d.News + "\"", browser.Html);

            var nodes = (string[])Read(nameof(ManagerTree), d);
            Assert.Contains(d.News + ">-1", nodes);
            Assert.Contains(d.Local + ">" + d.News, nodes);
            Assert.Contains(d.Film + ">-1", nodes);
            Assert.Contains("-2>", nodes);
        }

        static string[] ManagerTree(Data d)
        {
            return (string[])ModulePage.Run("EditCategories.ascx", manager =>
            {
                Call(manager, "LoadCategoryTree");
                return Nodes(manager);
            });
        }

        // C8
        [Fact]
        public void C8_BehindTheGateACategorysSettingsAreShownAndSaved()
        {
            Data d = Seed();
            var saved = (object[])Read(nameof(EditAndSave), d.Film, "Film and Cinema " + d.Stamp);
            Assert.Equal("Film Reviews " + d.Stamp, saved[0]);
            var state = (object[])Read(nameof(CategoryState), d.Film);
            Assert.Equal("Film and Cinema " + d.Stamp, state[5]);
            Assert.Equal(false, state[2]);
            Assert.Contains("was saved", (string)saved[1]);
            Assert.Equal(new object[] { false, true, true, false }, Read(nameof(CommentPolicy), d.Film));
        }

        static object[] EditAndSave(int categoryId, string title)
        {
            return (object[])ModulePage.Run("EditCategories.ascx", manager =>
            {
                Call(manager, "LoadCategoryTree");
                var tree = Field<DotNetNuke.Web.UI.WebControls.DnnTreeView>(manager, "ctlPages");
                RadTreeNode node = tree.FindNodeByValue(categoryId.ToString());
                node.Selected = true;
                Call(manager, "CtlCategoryNodesClick", tree, new RadTreeNodeEventArgs(node));
                string shown = Field<TextBox>(manager, "txtName").Text;
                Field<TextBox>(manager, "txtTitle").Text = title;
                Field<CheckBox>(manager, "chkVisible").Checked = false;
                Field<RadioButtonList>(manager, "rdoUsersComments").SelectedValue = "NotAllowComment";
                Field<RadioButtonList>(manager, "rdoAnonymousComments").SelectedValue = "DirectAllowComment";
                Call(manager, "CmdUpdateClick", manager, EventArgs.Empty);
                return new object[] { shown, Messages(manager) };
            });
        }

        static object[] CommentPolicy(int categoryId)
        {
            InSite.Context();
            CategoryInfo c = Category(categoryId);
            return new object[] { c.AllowComments, c.AllowAnonymous, c.MustApproveComments, c.MustApproveAnonymous };
        }

        /// <summary>The row of the content grid that shows an article.</summary>
        static string Row(string html, int arcId)
        {
            Match row = Regex.Match(html, "contentGrid_(i\\d+)_lblContentId\"[^>]*>" + arcId + "<");
            Assert.True(row.Success, "no row for article " + arcId);
            return row.Groups[1].Value;
        }

        static Dictionary<string, string> Checked(string html, params int[] arcIds)
        {
            return arcIds.ToDictionary(id => "contentGrid$" + Row(html, id) + "$chkSelection", id => "on");
        }

        // C2
        [Fact]
        public void C2_TheContentViewsMenuHidesReordersAndArchivesCategories()
        {
            Data d = Seed();
            var browser = Admin();
            browser.Get(ContentView);
            browser.Submit("ctlPages", null, "menu:changeview:" + d.Local);
            Assert.Contains("Local News " + d.Stamp + " is hidden", browser.Html);
            Assert.Equal(false, ((object[])Read(nameof(CategoryState), d.Local))[2]);

            browser.Submit("ctlPages", null, "menu:moveup:" + d.Sport);
            var sport = (object[])Read(nameof(CategoryState), d.Sport);
            var local = (object[])Read(nameof(CategoryState), d.Local);
            Assert.True((int)sport[4] < (int)local[4]);

            browser.Submit("ctlPages", null, "menu:movetoarchive:" + d.Local);
            Assert.Contains("moved to the recycle bin", browser.Html);
            Assert.Equal(true, ((object[])Read(nameof(CategoryState), d.Local))[1]);
            Assert.Contains("Alpha " + d.Stamp, browser.Html);
        }

        // C3
        [Fact]
        public void C3_CheckedArticlesAreRecycledRestoredAndPurged()
        {
            Data d = Seed();
            var browser = Admin();
            browser.Get(ContentView);
            browser.Submit("ctlPages", null, "click:" + d.News);
            browser.Submit("removeArchiveLink", Checked(browser.Html, d.Beta));
            Assert.Equal(true, ((object[])Read(nameof(ArticleState), d.Beta))[1]);
            Assert.DoesNotContain("Beta " + d.Stamp, browser.Html);
            Assert.Contains("Alpha " + d.Stamp, browser.Html);

            browser.Submit("ctlPages", null, "menu:movetoarchive:" + d.News);
            browser.Submit("ctlPages", null, "click:" + d.News);
            Assert.Contains("Beta " + d.Stamp, browser.Html);
            browser.Submit("restoreArchiveLink", Checked(browser.Html, d.Beta));
            Assert.Equal(false, ((object[])Read(nameof(ArticleState), d.Beta))[1]);

            browser.Submit("delArchiveLink", Checked(browser.Html, d.Alpha));
            Assert.Null(Read(nameof(ArticleState), d.Alpha));
            Assert.NotNull(Read(nameof(ArticleState), d.Beta));
        }

        // C4
        [Fact]
        public void C4_TheContentListIsSearchedAndSorted()
        {
            Data d = Seed();
            var browser = Admin();
            browser.Get(ContentView);
            browser.Submit("ctlPages", null, "click:" + d.News);
            Assert.True(browser.Html.IndexOf("Alpha " + d.Stamp) < browser.Html.IndexOf("Beta " + d.Stamp));

            browser.Submit("cmdSort", new Dictionary<string, string> { { "ddlSortOne", "title" }, { "ddlMethodOne", "desc" } });
            Assert.True(browser.Html.IndexOf("Beta " + d.Stamp) < browser.Html.IndexOf("Alpha " + d.Stamp));

            browser.Submit("cmdSearch", new Dictionary<string, string> { { "searchModule$ddlCategories", d.News.ToString() }, { "txtKeyword", "Beta " + d.Stamp } });
            Assert.Contains("Beta " + d.Stamp, browser.Html);
            Assert.DoesNotContain("Alpha " + d.Stamp, browser.Html);
        }

        // C5
        [Fact]
        public void C5_BatchEditSetsThePropertiesAndTheCategoryOfTheCheckedArticles()
        {
            Data d = Seed();
            var browser = Admin();
            browser.Get(ContentView);
            browser.Submit("ctlPages", null, "click:" + d.News);
            var values = Checked(browser.Html, d.Alpha);
            values["batchModule$cblProperty$0"] = "top";
            values["batchModule$cblProperty$2"] = "rec";
            values["batchModule$ddlCategories"] = d.Film.ToString();
            browser.Submit("cmdOperate", values);

            Assert.Equal(new object[] { "Alpha " + d.Stamp, false, d.Film, "[top][rec]" }, Read(nameof(ArticleState), d.Alpha));
            Assert.Equal(new object[] { "Beta " + d.Stamp, false, d.News, "" }, Read(nameof(ArticleState), d.Beta));
            Assert.Matches("action=\"[^\"]*CategoryId=" + d.News, browser.Html);
            Assert.Contains("Beta " + d.Stamp, browser.Html);
            Assert.DoesNotContain("Alpha " + d.Stamp, browser.Html);
        }

        // C6
        [Fact]
        public void C6_TheFirstViewOfAPortalMakesTheDefaultContentTypesAndTheModulesPages()
        {
            var made = (string[])Read(nameof(FirstRun), 40 + Ids.Next(0, 1000000));
            Assert.Equal(new[] { "Events", "FAQs", "Film", "General Content", "News" }, made.Take(5).ToArray());
            Assert.Equal(new[] { "Content Manager", "Site Management", "Tags", "RSS", "Search" }, made.Skip(5).Take(5).ToArray());
            Assert.Contains("Content Manager List", made.Skip(10));
        }

        static string[] FirstRun(int portalId)
        {
            return (string[])ModulePage.Run("ViewCategories.ascx", view =>
            {
                ModuleSettings.SettingsCache settings = view.GetModuleSettings();
                var tabs = new DotNetNuke.Entities.Tabs.TabController();
                int[] pages = { settings.GetDisplayOrder(), settings.GetParentId(), settings.GetContainerId(), settings.GetModuleOrder(), settings.GetPaneIndex() };
                var listModules = new ModuleController().GetTabModules(pages[0]).Values.Select(m => m.ModuleDefinition.FriendlyName);
                return ContentTypeController.GetContentTypeCollection(portalId, "").Select(t => t.TypeName).OrderBy(n => n)
                    .Concat(pages.Select(id => tabs.GetTab(id, portalId, false)).Select(t => t == null ? "" : t.TabName))
                    .Concat(listModules).ToArray();
            }, portalId);
        }
    }
}
