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
    /// The category jobs through the host on data entered for each test: two top-level categories (a news room with a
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
            public int[] Fields;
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

        /// <summary>The data with list fields on the type (edition text, pages, issue date, boxed yes/no), filled in on Alpha and Beta.</summary>
        static Data MakeFieldData(string stamp)
        {
            Data data = MakeData(stamp);
            var fields = new ContentTypeFieldDefController();
            var defs = new[] { new[] { "Edition", ArchiveInfo.TextSingleLineType, "ST2H1" }, new[] { "Pages", ArchiveInfo.IntegerType, "SI1" }, new[] { "Issued", ArchiveInfo.DateType, "SDT1" }, new[] { "Boxed", ArchiveInfo.TrueFalseType, "SB1" } };
            data.Fields = defs.Select(f => fields.AddTypeField(data.Type, 0, f[0], "", f[0], "en-US", "en-US", f[2], false, false, true, true, false, "", "", f[0], f[1], "", 0)).ToArray();
            var values = new Dictionary<int, object[]> { { data.Alpha, new object[] { "First edition", 120, new DateTime(2025, 3, 1), true } }, { data.Beta, new object[] { "Second printing", 40, new DateTime(2025, 9, 1), false } } };
            foreach (var article in values)
            {
                ArchiveInfo archive = Article(article.Key);
                for (int i = 0; i < defs.Length; i++)
                    archive.SetPropertyValue(defs[i][2], article.Value[i]);
                new ArchiveController().UpdateArchive(archive, 5, false);
            }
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

        [Fact]
        public void TheContentViewListsTheArticlesOfTheClickedCategory()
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
            string html = System.Net.WebUtility.HtmlDecode(browser.Html);
            Assert.Matches("href=\"[^\"]*ctl=EditArchive[^\"]*ArcId=" + d.Alpha + "[&\"]", html);
            Assert.Matches("href=\"[^\"]*ctl=EditArchive[^\"]*CategoryId=" + d.News + "[&\"]", html);
        }

        const string Manager = "/Default.aspx?tabid=1&mid=1&ctl=Categories";

        static string[] Nodes(ContentManagerModuleBase manager)
        {
            return Field<DotNetNuke.Web.UI.WebControls.DnnTreeView>(manager, "ctlPages").GetAllNodes()
                .Select(n => n.Value + ">" + (n.ParentNode == null ? "" : n.ParentNode.Value)).ToArray();
        }

        [Fact]
        public void TheCategoryManagerShowsTheGatesMessageAndBehindTheGateTheCategoryTree()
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

        [Fact]
        public void BehindTheGateACategorysSettingsAreShownAndSaved()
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

        [Fact]
        public void TheContentViewsMenuHidesReordersAndArchivesCategories()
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

        [Fact]
        public void CheckedArticlesAreRecycledRestoredAndPurged()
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

        [Fact]
        public void DeletedFilesListsTheRecycledArticlesAndRestoresAndPurgesTheCheckedOnes()
        {
            Data d = Seed();
            var browser = Admin();
            browser.Get(ContentView);
            browser.Submit("ctlPages", null, "click:" + d.News);
            browser.Submit("removeArchiveLink", Checked(browser.Html, d.Alpha, d.Beta));

            // "Recycle bin › Deleted files" (value -1, as the portal root before it)
            browser.Submit("ctlPages", null, "click:-1#1");
            Assert.Contains("Alpha " + d.Stamp, browser.Html);
            Assert.Contains("Beta " + d.Stamp, browser.Html);
            Assert.DoesNotContain("Gamma " + d.Stamp, browser.Html);

            browser.Submit("restoreArchiveLink", Checked(browser.Html, d.Alpha));
            Assert.Equal(false, ((object[])Read(nameof(ArticleState), d.Alpha))[1]);
            Assert.DoesNotContain("Alpha " + d.Stamp, browser.Html);

            browser.Submit("delArchiveLink", Checked(browser.Html, d.Beta));
            Assert.Null(Read(nameof(ArticleState), d.Beta));
            Assert.NotNull(Read(nameof(ArticleState), d.Alpha));
        }

        [Fact]
        public void TheContentListIsSearchedAndSorted()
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

            // a ticked property box stays ticked and filters: neither article is featured
            browser.Submit("cmdSearch", new Dictionary<string, string> { { "searchModule$ddlCategories", d.News.ToString() }, { "txtKeyword", d.Stamp }, { "searchModule$cblProperty$4", "F" } });
            Assert.Matches("<input[^>]*cblProperty_4\"[^>]*checked", browser.Html);
            Assert.DoesNotContain("Alpha " + d.Stamp, browser.Html);
        }

        [Fact]
        public void TheContentListIsSearchedAndSortedByTheTypesListFields()
        {
            var d = (Data)Site.Run(typeof(CategoryTests), nameof(MakeFieldData), "F" + Ids.Next(100000, 999999));
            var browser = Admin();
            browser.Get(ContentView + "&CategoryId=" + d.News);
            browser.Submit("cmdSort", new Dictionary<string, string> { { "ddlSortOne", "SI1" }, { "ddlMethodOne", "asc" } });
            Assert.True(browser.Html.IndexOf("Beta " + d.Stamp) < browser.Html.IndexOf("Alpha " + d.Stamp));
            // after the postback each of the three sort lists offers the field once
            Assert.Equal(3, Regex.Matches(browser.Html, "<option[^>]*value=\"SI1\"").Count);

            Func<int, string, string, string, string> found = (field, value, end, endValue) =>
            {
                var form = new Dictionary<string, string> { { "searchModule$ddlCategories", d.News.ToString() }, { "searchModule$" + d.Fields[field] + value, end } };
                if (endValue != null) form["searchModule$" + d.Fields[field] + endValue.Split('=')[0]] = endValue.Split('=')[1];
                browser.Submit("cmdSearch", form);
                Assert.DoesNotContain("Error:", browser.Html);
                return (browser.Html.Contains("Alpha " + d.Stamp) ? "A" : "") + (browser.Html.Contains("Beta " + d.Stamp) ? "B" : "");
            };
            Assert.Equal("A", found(0, "", "edition", null));
            Assert.Equal("A", found(1, "_start", "100", null));
            Assert.Equal("B", found(1, "_start", "10", "_end=100"));
            Assert.Equal("B", found(1, "_end", "100", null));
            Assert.Equal("B", found(2, "_start", "2025-08-01", "_end=2025-12-31"));
            Assert.Equal("B", found(3, "", "on", "_DDL=0"));
            Assert.Equal("A", found(3, "", "on", "_DDL=1"));

            // the content type picked in the search panel is the one it then holds
            browser.Submit("ddlContentType", new Dictionary<string, string> { { "searchModule$ddlContentType", "-1" } });
            Assert.Matches(new Regex("ddlContentType\"[^>]*>((?!</select>).)*<option selected=\"selected\" value=\"-1\"", RegexOptions.Singleline), browser.Html);
        }

        [Fact]
        public void BatchEditSetsThePropertiesAndTheCategoryOfTheCheckedArticles()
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

        [Fact]
        public void TheFirstViewOfAPortalMakesTheDefaultContentTypesAndTheModulesPages()
        {
            int portalId = 40 + Ids.Next(0, 1000000);
            var made = (string[])Read(nameof(FirstRun), portalId);
            Assert.Equal(new[] { "Events", "FAQs", "Film", "General Content", "News" }, made.Take(5).ToArray());
            Assert.Equal(new[] { "Content Manager", "Site Management", "Tags", "RSS", "Search" }, made.Skip(5).Take(5).Select(t => t.Split('#')[0]).ToArray());
            Assert.Contains("Content Manager List", made.Skip(10));
            // anybody may view the default types, only administrators change them; the modules' pages let nobody but the host add pages
            Assert.Contains("All Users", made[made.Length - 3]);
            Assert.DoesNotContain("All Users", made[made.Length - 2]);
            Assert.DoesNotContain("All Users", made[made.Length - 1]);
            Assert.Equal(made, (string[])Read(nameof(FirstRun), portalId));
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
                    .Concat(pages.Select(id => tabs.GetTab(id, portalId, false)).Select(t => t == null ? "" : t.TabName + "#" + t.TabID))
                    .Concat(listModules).Concat(new[] { "VIEWTYPE", "EDITTYPE" }.Select(key => string.Join("", ContentTypeController.GetContentTypeCollection(portalId, "").Select(t => t.ContentTypePermissions.ToString(key)))))
                    .Concat(new[] { string.Join("", pages.Select(id => tabs.GetTab(id, portalId, false).TabPermissions.ToString("ADD"))) }).ToArray();
            }, portalId);
        }

        static DotNetNuke.Web.UI.WebControls.DnnTreeView Tree(ContentManagerModuleBase manager)
        {
            return Field<DotNetNuke.Web.UI.WebControls.DnnTreeView>(manager, "ctlPages");
        }

        [Fact]
        public void TheManagersMenuShowsTheGatesMessageAndBehindTheGateItsActionsChangeTheTree()
        {
            Data d = Seed();
            var result = (object[])Read(nameof(ManagerMenu), d);
            Assert.Contains("licence", ((string)result[0]).ToLowerInvariant());
            Assert.Equal(false, result[1]);
            Assert.Equal(new[] { true, false, true, true, false }, (bool[])result[2]);
            Assert.Null(Read(nameof(CategoryState), d.Film));
        }

        static object[] ManagerMenu(Data d)
        {
            return (object[])ModulePage.Run("EditCategories.ascx", manager =>
            {
                Call(manager, "LoadCategoryTree");
                RadTreeNode local = Tree(manager).FindNodeByValue(d.Local.ToString());
                Call(manager, "CtlCategoryContextMenuItemClick", Tree(manager), new RadTreeViewContextMenuEventArgs(local, new RadMenuItem { Value = "delete" }));
                string gate = Messages(manager);
                bool deletedThroughTheGate = Category(d.Local).IsDeleted;

                // behind the gate, as the menu's branches do: delete to the bin, restore, up, hide, purge
                var controller = new CategoryController();
                CategoryInfo category = controller.GetCategory(d.Local, 0, false, "");
                category.IsDeleted = true;
                controller.UpdateCategory(category, false, true);
                Call(manager, "LoadCategoryTree");
                bool inBin = Nodes(manager).Contains(d.Local + ">-2");
                CategoryController.ChangeParentCategory(d.Local, DotNetNuke.Entities.Portals.PortalSettings.Current, 2);
                Call(manager, "SelectCategoryNode", d.Local);
                bool restored = Nodes(manager).Contains(d.Local + ">" + d.News);
                controller.MoveCategory(controller.GetCategory(d.Sport, 0, false, ""), CategoryMoveOperation.Up);
                Call(manager, "SelectCategoryNode", d.Sport);
                bool sportFirst = Nodes(manager).ToList().IndexOf(d.Sport + ">" + d.News) < Nodes(manager).ToList().IndexOf(d.Local + ">" + d.News);
                category = controller.GetCategory(d.Sport, 0, false, "");
                category.IsVisible = false;
                controller.UpdateCategory(category, true, true);
                Call(manager, "SelectCategoryNode", d.Sport);
                bool shownVisible = Field<CheckBox>(manager, "chkVisible").Checked;
                controller.DeleteCategory(d.Film, 0);
                return new object[] { gate, deletedThroughTheGate, new[] { inBin, false, restored, sportFirst, shownVisible } };
            });
        }

        [Fact]
        public void NamesAreAddedAsCategoriesUnderTheParentAndAnEmptyListAddsNone()
        {
            Data d = Seed();
            var made = (object[])Read(nameof(BulkCreate), d, "Weather Desk " + d.Stamp + "/>Storm Watch " + d.Stamp);
            Assert.Equal(d.News, made[0]);
            Assert.Equal(made[2], made[1]);
            Assert.Equal(d.Type, made[3]);
            Assert.Equal("FileID=7", made[5]);
            Assert.Equal("[title]-" + d.Stamp, made[6]); // and the parent's link pattern for articles

            var none = (object[])Read(nameof(BulkCreate), d, "  ");
            Assert.Contains("Enter a name", (string)none[4]);
        }

        static object[] BulkCreate(Data d, string names)
        {
            return (object[])ModulePage.Run("EditCategories.ascx", manager =>
            {
                CategoryInfo news = Category(d.News);
                news.IconFile = "FileID=7";
                news.ArchiveSEOLink = "[title]-" + d.Stamp;
                new CategoryController().UpdateCategory(news, false, false);
                Call(manager, "LoadCategoryTree");
                Call(manager, "LoadBaseTypes");
                var create = Field<LinkButton>(manager, "btnBulkCreate");
                create.CommandArgument = d.News.ToString();
                Field<DropDownList>(manager, "ddlBaseType").SelectedValue = d.Type.ToString();
                Field<TextBox>(manager, "txtBulk").Text = names;
                Call(manager, "OnCreateCategoryClick", create, EventArgs.Empty);
                CategoryInfo weather = CategoryController.GetCategories(0, "en-US").FirstOrDefault(c => c.CategoryName == "Weather Desk " + d.Stamp);
                CategoryInfo storm = CategoryController.GetCategories(0, "en-US").FirstOrDefault(c => c.CategoryName == "Storm Watch " + d.Stamp);
                return new object[] { weather == null ? 0 : weather.ParentId, storm == null ? 0 : storm.ParentId, weather == null ? -1 : weather.CategoryID,
                    weather == null ? 0 : weather.ContentTypeId, Messages(manager), weather == null ? "" : weather.IconFileRaw, weather == null ? "" : weather.ArchiveSEOLink };
            });
        }

        [Fact]
        public void CategoriesAreRenamedInPlaceAndMovedByDragging()
        {
            Data d = Seed();
            var renamed = (string[])Read(nameof(Rename), d.Local, "Metro & News " + d.Stamp, "Sports Desk " + d.Stamp);
            Assert.Equal("Metro & News " + d.Stamp, renamed[0]);
            Assert.Equal("/News Room " + d.Stamp + "/Metro & News " + d.Stamp, renamed[1]);
            Assert.Equal("Metro & News " + d.Stamp, renamed[2]);
            Assert.Contains("already exists", renamed[3]);
            Assert.StartsWith("Metro &amp; News " + d.Stamp + " (", renamed[4]);

            var browser = Admin();
            browser.Get(ContentView);
            browser.Submit("ctlPages", null, "drop:Over:" + d.Sport + ":" + d.Film);
            Assert.Equal(d.Film, ((object[])Read(nameof(CategoryState), d.Sport))[3]);
            Assert.Equal("/Film Reviews " + d.Stamp + "/Sports Desk " + d.Stamp, ((object[])Read(nameof(CategoryState), d.Sport))[6]);

            Assert.Equal(d.News, Read(nameof(DropInManager), d.Sport, d.News, "Over"));
            // nothing stands beside the portal's root: a drop above it leaves the category where it was
            Assert.Equal(d.News, Read(nameof(DropInManager), d.Sport, -1, "Above"));
        }

        static string[] Rename(int categoryId, string name, string takenName)
        {
            return (string[])ModulePage.Run("EditCategories.ascx", manager =>
            {
                Call(manager, "LoadCategoryTree");
                Call(manager, "CtlCategoriesNodeEdit", Tree(manager), new RadTreeNodeEditEventArgs(Tree(manager).FindNodeByValue(categoryId.ToString()), name));
                CategoryInfo renamed = Category(categoryId);
                Call(manager, "CtlCategoriesNodeEdit", Tree(manager), new RadTreeNodeEditEventArgs(Tree(manager).FindNodeByValue(categoryId.ToString()), takenName));
                Call(manager, "LoadCategoryTree");
                return new[] { renamed.CategoryName, renamed.CategoryPath, Category(categoryId).CategoryName, Messages(manager), Tree(manager).FindNodeByValue(categoryId.ToString()).Text };
            });
        }

        static int DropInManager(int categoryId, int targetId, string position)
        {
            return (int)ModulePage.Run("EditCategories.ascx", manager =>
            {
                Call(manager, "LoadCategoryTree");
                var tree = Tree(manager);
                Call(manager, "CtlCategoriesNodeDrop", tree, new RadTreeNodeDragDropEventArgs
                {
                    SourceDragNode = tree.FindNodeByValue(categoryId.ToString()), DestDragNode = tree.FindNodeByValue(targetId.ToString()), DropPosition = (RadTreeViewDropPosition)Enum.Parse(typeof(RadTreeViewDropPosition), position)
                });
                return Category(categoryId).ParentId;
            });
        }

        [Fact]
        public void MaintenanceRegeneratesTheLinksAndAsksForTheSharePointSite()
        {
            Data d = Seed();
            var result = (string[])Read(nameof(Maintenance), d);
            Assert.Contains("CategoryId=" + d.News, result[0]);
            Assert.Contains("ArcId=" + d.Alpha, result[1]);
            Assert.Contains("The category links were regenerated", result[2]);
            Assert.Contains("Choose the SharePoint site first", result[3]);
        }

        static string[] Maintenance(Data d)
        {
            return (string[])ModulePage.Run("EditCategories.ascx", manager =>
            {
                Call(manager, "LoadCategoryTree");
                Call(manager, "SelectCategoryNode", d.News);
                Call(manager, "RegenerateTreeClick", manager, EventArgs.Empty);
                Call(manager, "CreateEntryLinksClick", manager, EventArgs.Empty);
                string done = Messages(manager);
                Call(manager, "RegenerateCategoriesClick", manager, EventArgs.Empty);
                return new[] { Category(d.News).PermaLink, Article(d.Alpha).PermaLink, done, Messages(manager) };
            });
        }

        [Fact]
        public void TheCategoryListShowsTheVisibleCategoriesAndOpensTheCurrentOne()
        {
            Data d = Seed();
            Read(nameof(Hide), d.Film);
            int tab = (int)Read(nameof(TabOf), "Category List");
            var visitor = new Browser();
            visitor.Get("/Default.aspx?tabid=" + tab);
            string list = visitor.Html.Substring(visitor.Html.IndexOf("cmCategoryList"));
            Assert.Contains("News Room " + d.Stamp + " (2)", list);
            Assert.DoesNotContain("Film Reviews " + d.Stamp, list);
            Assert.DoesNotContain("Local News " + d.Stamp, list);

            visitor.Get("/Default.aspx?tabid=" + tab + "&CategoryId=" + d.News);
            list = visitor.Html.Substring(visitor.Html.IndexOf("cmCategoryList"));
            Assert.Contains("Local News " + d.Stamp, list);
            Assert.Contains("Sports Desk " + d.Stamp, list);
        }

        static void Hide(int categoryId)
        {
            InSite.Context();
            CategoryInfo category = Category(categoryId);
            category.IsVisible = false;
            new CategoryController().UpdateCategory(category, false, false);
        }

        static int TabOf(string name)
        {
            InSite.Context();
            return new DotNetNuke.Entities.Tabs.TabController().GetTabByName(name, 0).TabID;
        }

        [Fact]
        public void TheSiteMenuCarriesTheVisibleCategoriesWithTheirChildrenWhereTheyArePlaced()
        {
            Data d = Seed();
            Admin().Get(ContentView);
            Read(nameof(Place), d.Film, 1, "Before");
            Read(nameof(Hide), d.Sport);
            string menu = new Browser().Get("/Default.aspx?tabid=1").Text;
            menu = menu.Substring(menu.IndexOf("dnnMenu"), menu.IndexOf("<form") - menu.IndexOf("dnnMenu"));
            Assert.Matches("News Room " + d.Stamp + "</a><ul><li><a[^>]*>Local News " + d.Stamp, menu);
            Assert.DoesNotContain("Sports Desk " + d.Stamp, menu);
            Assert.True(menu.IndexOf("Film Reviews " + d.Stamp) < menu.IndexOf(">Home<"));
        }

        static void Place(int categoryId, int positionTabId, string position)
        {
            InSite.Context();
            CategoryInfo category = Category(categoryId);
            category.PositionTabId = positionTabId;
            category.InsertPosition = position;
            new CategoryController().UpdateCategory(category, false, false);
        }

        [Fact]
        public void PermissionsTickedInTheManagerAreSavedAndChecked()
        {
            Data d = Seed();
            Read(nameof(GrantRegisteredUsersOnly), d.Film);
            Assert.Equal(new[] { false, true, true, false }, (bool[])Read(nameof(FilmRights), d.Film));
        }

        static void GrantRegisteredUsersOnly(int categoryId)
        {
            ModulePage.Run("EditCategories.ascx", manager =>
            {
                Call(manager, "LoadCategoryTree");
                RadTreeNode node = Tree(manager).FindNodeByValue(categoryId.ToString());
                node.Selected = true;
                Call(manager, "CtlCategoryNodesClick", Tree(manager), new RadTreeNodeEventArgs(node));
                var grid = Field<Controls.CategoryPermissionsGrid>(manager, "dgPermissions");
                PermissionInfo view = CategoryPermissionController.GetCategoryPermissions().Cast<PermissionInfo>().Single(p => p.PermissionKey == "VIEWCATEGORY");
                Call(grid, "UpdatePermission", view, -1, "All Users", false);
                Call(grid, "UpdatePermission", view, 1, "Registered Users", true);
                Call(manager, "CmdUpdateClick", manager, EventArgs.Empty);
                return null;
            });
        }

        static bool[] FilmRights(int categoryId)
        {
            InSite.Context(1, null);
            bool anonymous = CategoryPermissionController.HasViewPermission(Category(categoryId));
            InSite.Context(1, "user");
            bool user = CategoryPermissionController.HasViewPermission(Category(categoryId));
            InSite.Context(1, "admin");
            bool admin = CategoryPermissionController.HasEditPermission(Category(categoryId));
            InSite.Context(1, "user");
            bool userEdits = CategoryPermissionController.HasEditPermission(Category(categoryId));
            return new[] { anonymous, user, admin, userEdits };
        }

        // The rules the jobs rest on

        [Fact]
        public void ManagerRefusesAnEmptyTitleAndKeepsACategoryWithoutRedirectUnredirected()
        {
            Data d = Seed();
            string message = (string)Read(nameof(SaveWithTitle), d.Film, "");
            Assert.Contains("Title is required", message);
            Assert.Equal("Film Reviews " + d.Stamp, ((object[])Read(nameof(CategoryState), d.Film))[5]);

            Read(nameof(SaveWithTitle), d.Film, "Films " + d.Stamp);
            Assert.Equal(new object[] { "Films " + d.Stamp, false }, Read(nameof(TitleAndRedirect), d.Film));
        }

        static string SaveWithTitle(int categoryId, string title)
        {
            return (string)ModulePage.Run("EditCategories.ascx", manager =>
            {
                Call(manager, "SelectCategoryNode", categoryId);
                Field<TextBox>(manager, "txtTitle").Text = title;
                Call(manager, "CmdUpdateClick", manager, EventArgs.Empty);
                return Messages(manager);
            });
        }

        static object[] TitleAndRedirect(int categoryId)
        {
            InSite.Context();
            CategoryInfo category = Category(categoryId);
            return new object[] { category.Title, category.PermanentRedirect };
        }

        [Fact]
        public void TheContentViewPagesByItsPageSizeAndItsPagerLinksOpenTheOtherPage()
        {
            Data d = Seed();
            Read(nameof(MoreArticles), d, 22);
            var browser = Admin();
            browser.Get(ContentView + "&CategoryId=" + d.News);
            Assert.Contains("Page 1 of 2", browser.Html);
            Assert.Contains("Alpha " + d.Stamp, browser.Html);
            Assert.DoesNotContain("Extra 01 " + d.Stamp, browser.Html);
            Assert.Matches("href=\"[^\"]*CategoryId=" + d.News + "&amp;page=2\"", browser.Html);

            browser.Get(ContentView + "&CategoryId=" + d.News + "&page=2");
            Assert.Contains("Page 2 of 2", browser.Html);
            Assert.Contains("Extra 01 " + d.Stamp, browser.Html);
            Assert.DoesNotContain("Alpha " + d.Stamp, browser.Html);
        }

        static void MoreArticles(Data d, int count)
        {
            InSite.Context();
            for (int i = 1; i <= count; i++)
                NewArticle("Extra " + i.ToString("00") + " " + d.Stamp, d.News, d.Type, new DateTime(2025, 1, 1).AddDays(i));
        }

        [Fact]
        public void BatchEditAfterATreeClickMovesOnlyWhenAnotherCategoryIsChosen()
        {
            Data d = Seed();
            var browser = Admin();
            browser.Get(ContentView + "&CategoryId=" + d.News);
            browser.Submit("ctlPages", null, "click:" + d.Film);
            var values = Checked(browser.Html, d.Gamma);
            values["batchModule$cblProperty$1"] = "hot";
            browser.Submit("cmdOperate", values);
            Assert.Equal(new object[] { "Gamma " + d.Stamp, false, d.Film, "[hot]" }, Read(nameof(ArticleState), d.Gamma));

            browser.Submit("ctlPages", null, "click:" + d.Film);
            values = Checked(browser.Html, d.Gamma);
            values["batchModule$ddlCategories"] = d.News.ToString();
            browser.Submit("cmdOperate", values);
            // no property checked: the move keeps the article's flags
            Assert.Equal(new object[] { "Gamma " + d.Stamp, false, d.News, "[hot]" }, Read(nameof(ArticleState), d.Gamma));
        }

        [Fact]
        public void BatchEditWithNothingCheckedChangesNoArticle()
        {
            Data d = Seed();
            var browser = Admin();
            browser.Get(ContentView);
            browser.Submit("ctlPages", null, "click:" + d.News);
            browser.Submit("cmdOperate", new Dictionary<string, string> { { "batchModule$cblProperty$0", "top" }, { "batchModule$ddlCategories", d.Film.ToString() } });
            Assert.Equal(200, browser.Last.Status);
            Assert.Equal(new object[] { "Alpha " + d.Stamp, false, d.News, "" }, Read(nameof(ArticleState), d.Alpha));
        }

        [Fact]
        public void ACategoryDeletedFromTheContentViewIsGoneAndOneInTheBinLeavesTheCategoryList()
        {
            Data d = Seed();
            var browser = Admin();
            browser.Get(ContentView);
            browser.Submit("ctlPages", null, "menu:remove:" + d.Local);
            Assert.Null(Read(nameof(CategoryState), d.Local));
            Assert.Contains("Local News " + d.Stamp + " was deleted", browser.Html);

            browser.Submit("ctlPages", null, "menu:movetoarchive:" + d.Film);
            string list = new Browser().Get("/Default.aspx?tabid=" + Read(nameof(TabOf), "Category List")).Text;
            Assert.Contains("News Room " + d.Stamp, list);
            Assert.DoesNotContain("Film Reviews " + d.Stamp, list);
        }

        [Fact]
        public void ACategoryDroppedOnTheManagersBinGoesToTheBin()
        {
            Data d = Seed();
            Assert.Equal(true, Read(nameof(DropOnBin), d.Sport));
        }

        static bool DropOnBin(int categoryId)
        {
            return (bool)ModulePage.Run("EditCategories.ascx", manager =>
            {
                Call(manager, "LoadCategoryTree");
                var tree = Tree(manager);
                Call(manager, "CtlCategoriesNodeDrop", tree, new RadTreeNodeDragDropEventArgs
                {
                    SourceDragNode = tree.FindNodeByValue(categoryId.ToString()), DestDragNode = tree.FindNodeByValue("-2"), DropPosition = RadTreeViewDropPosition.Over
                });
                return Category(categoryId).IsDeleted;
            });
        }

        [Fact]
        public void TheSiteMenuShowsACategoryOnlyToThoseWhoMayViewIt()
        {
            Data d = Seed();
            Admin().Get(ContentView);
            Read(nameof(GrantRegisteredUsersOnly), d.Local);
            Read(nameof(GrantRegisteredUsersOnly), d.Film);
            string anonymous = new Browser().Get("/Default.aspx?tabid=1").Text, user = new Browser().SignIn("user", "dnnuser").Get("/Default.aspx?tabid=1").Text;
            Assert.DoesNotContain("Local News " + d.Stamp, anonymous);
            Assert.DoesNotContain("Film Reviews " + d.Stamp, anonymous);
            Assert.Contains("Local News " + d.Stamp, user);
            Assert.Contains("Film Reviews " + d.Stamp, user);
        }
    }
}
