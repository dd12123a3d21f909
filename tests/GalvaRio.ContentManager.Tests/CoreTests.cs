using System;
using System.Linq;
using System.Web;
using CategoryData;
using ContentRendering;
using ContentServices;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Security.Permissions;
using GalvaRio.ContentManager.Components.Business;
using Xunit;

namespace GalvaRio.ContentManager.Tests
{
    /// <summary>The rules the core classes carry: the licence gate behind ContentManagerModuleBase, category paths,
    /// the order and permissions of content types, which version of an article readers get, link normalizing.</summary>
    public class CoreTests
    {
        static readonly Random Ids = new Random();

        /// <summary>A page that runs the module base's licence gate for module 1 when it loads.</summary>
        public class GatePage : System.Web.UI.Page
        {
            readonly ContentManagerModuleBase _module = new ContentManagerModuleBase();
            public bool Allowed = true;
            public string Level = "unset", Message = "";

            protected override void OnInit(EventArgs e)
            {
                base.OnInit(e);
                _module.ModuleConfiguration = new ModuleController().GetModule(1, 1);
                Controls.Add(_module);
            }

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                Allowed = _module.ValidateArchiveUrl(Request.Url, ref Level, ref Message);
            }
        }

        [Fact]
        public void WithoutALicenceTheModuleGateRefusesWithItsMessageAndNoFunctionLevel()
        {
            var result = (object[])Site.Run(typeof(CoreTests), nameof(Gate));
            Assert.False((bool)result[0]);
            Assert.Equal("", (string)result[1]);
            Assert.False(string.IsNullOrEmpty((string)result[2]));
        }

        static object[] Gate()
        {
            var page = new GatePage();
            page.ProcessRequest(InSite.Context());
            return new object[] { page.Allowed, page.Level, page.Message };
        }

        [Fact]
        public void CategoryPathsFollowTheTreeAndARenameReachesTheChildren()
        {
            Site.Run(typeof(CoreTests), nameof(CategoryPaths));
        }

        static CategoryInfo NewCategory(string name, CategoryInfo parent)
        {
            var category = new CategoryInfo
            {
                PortalID = 0, CultureCode = "en-US", CategoryName = name, Title = name, IsVisible = true, ContentTypeId = -1,
                ParentId = parent == null ? -1 : parent.CategoryID, Level = parent == null ? 0 : parent.Level + 1
            };
            category.CategoryPath = CategoryController.GetCategoryPath(category.ParentId, 0, "en-US", name);
            new CategoryController().CreateCategory(category);
            return new CategoryController().GetCategory(category.CategoryID, 0, true, "en-US");
        }

        static void CategoryPaths()
        {
            InSite.Context();
            string name = "Core" + Ids.Next(100000, 999999);
            CategoryInfo parent = NewCategory(name, null);
            CategoryInfo child = NewCategory("Child", parent);
            CategoryInfo grandChild = NewCategory("Grandchild", child);

            Assert.Equal("/" + name, parent.CategoryPath);
            Assert.Equal("/" + name + "/Child/Grandchild", grandChild.CategoryPath);
            Assert.Equal("/" + parent.CategoryID + "/" + child.CategoryID + "/" + grandChild.CategoryID + "/", grandChild.CateIDPath);
            Assert.Equal(child.CategoryID, CategoryController.GetCategoryParent(0, "/" + name + "/Child", "en-US"));
            Assert.Equal(new[] { child.CategoryID, grandChild.CategoryID },
                CategoryController.GetCategories(0, "en-US").GetDescendants(parent.CategoryID).Select(c => c.CategoryID).ToArray());
            Assert.Equal(new[] { child.CategoryID }, CategoryController.GetCategoriesByParent(parent.CategoryID, 0).Select(c => c.CategoryID).ToArray());

            parent.CategoryName = name + "Renamed";
            parent.CategoryPath = CategoryController.GetCategoryPath(-1, 0, "en-US", parent.CategoryName);
            new CategoryController().UpdateCategory(parent, false, true);
            Assert.Equal("/" + name + "Renamed/Child/Grandchild", new CategoryController().GetCategory(grandChild.CategoryID, 0, true, "en-US").CategoryPath);
        }

        [Fact]
        public void ACategoryIsShownToTheRolesItsPermissionsAllow()
        {
            Site.Run(typeof(CoreTests), nameof(CategoryPermissions));
        }

        static void CategoryPermissions()
        {
            InSite.Context();
            var category = new CategoryInfo { PortalID = 0, CultureCode = "en-US", CategoryName = "Perm" + Ids.Next(100000, 999999), IsVisible = true, ParentId = -1 };
            category.CategoryPath = CategoryController.GetCategoryPath(-1, 0, "en-US", category.CategoryName);
            var view = CategoryPermissionController.GetCategoryPermissions().Cast<PermissionInfo>().Single(p => p.PermissionKey == "VIEWCATEGORY");
            category.CategoryPermissions.Add(new CategoryPermissionInfo(view) { RoleID = 1, RoleName = "Registered Users", AllowAccess = true });
            var addItem = CategoryPermissionController.GetCategoryPermissions().Cast<PermissionInfo>().Single(p => p.PermissionKey == "ADDCATEGORYITEM");
            category.CategoryPermissions.Add(new CategoryPermissionInfo(addItem) { RoleID = 1, RoleName = "Registered Users", AllowAccess = true });
            int id = new CategoryController().CreateCategory(category);

            InSite.Context(1, "user");
            CategoryInfo stored = new CategoryController().GetCategory(id, 0, true, "en-US");
            Assert.True(CategoryPermissionController.HasViewPermission(stored));
            Assert.False(CategoryPermissionController.HasEditPermission(stored));
            // the add-item right alone lets a user add articles
            Assert.True(CategoryPermissionController.HasAddArchivePermission(stored));
            InSite.Context(1, null);
            Assert.False(CategoryPermissionController.HasViewPermission(new CategoryController().GetCategory(id, 0, true, "en-US")));
        }

        [Fact]
        public void ContentTypesKeepTheirPermissionsPathAndOrder()
        {
            Site.Run(typeof(CoreTests), nameof(ContentTypes));
        }

        static ContentTypeInfo NewType(string name, ContentTypeInfo parent, bool registeredUsersView)
        {
            var type = new ContentTypeInfo
            {
                PortalID = 0, CultureCode = "en-US", DefaultCultureCode = "en-US", TypeName = name, TypeDescription = "", IconFile = "",
                TemplateDirectory = "", HeaderTemplate = "", ListTemplate = "", UnauthorizedListTemplate = "", DetailTemplate = "",
                UnauthorizedDetailTemplate = "", SpecialListTemplate = "", IsVisible = true, HomepageTabId = -1, ListTabId = -1, DetailTabId = -1,
                ParentId = parent == null ? -1 : parent.TypeId, Level = parent == null ? 0 : parent.Level + 1
            };
            type.TypePath = ContentTypeController.BuildTypePath(type, "en-US");
            if (registeredUsersView)
            {
                var view = ContentTypePermissionController.GetContentTypePermissions().Cast<PermissionInfo>().Single(p => p.PermissionKey == "VIEWTYPE");
                type.ContentTypePermissions.Add(new ContentTypePermissionInfo(view) { RoleID = 1, RoleName = "Registered Users", AllowAccess = true });
            }
            ContentTypeController.AddContentType(type);
            return ContentTypeController.GetContentType(type.TypeId, 0, "en-US", true);
        }

        static void ContentTypes()
        {
            InSite.Context();
            string name = "CoreType" + Ids.Next(100000, 999999);
            ContentTypeInfo root = NewType(name, null, false);
            ContentTypeInfo first = NewType("First", root, true);
            ContentTypeInfo second = NewType("Second", root, false);
            Assert.Equal("/" + name + "/First", first.TypePath);

            InSite.Context(1, "user");
            Assert.True(ContentTypePermissionController.CanViewContentType(ContentTypeController.GetContentType(first.TypeId, 0, "en-US", true)));
            Assert.False(ContentTypePermissionController.CanViewContentType(ContentTypeController.GetContentType(second.TypeId, 0, "en-US", true)));
            InSite.Context(1, null);
            Assert.False(ContentTypePermissionController.CanViewContentType(ContentTypeController.GetContentType(first.TypeId, 0, "en-US", true)));

            InSite.Context();
            ContentTypeController.MoveContentType(second, ContentTypeMoveOperation.Up);
            Assert.Equal(new[] { second.TypeId, first.TypeId },
                ContentTypeController.GetContentTypeCollection(0, "en-US").GetChildTypes(root.TypeId).Select(t => t.TypeId).ToArray());
            Assert.Equal(new[] { second.TypeId, first.TypeId },
                ContentTypeController.GetContentTypeCollection(0, "en-US").GetDescendantTypes(root.TypeId).Select(t => t.TypeId).ToArray());
        }

        [Fact]
        public void ReadersGetTheLastPublishedVersionOfAnArticleEditorsTheNewest()
        {
            Site.Run(typeof(CoreTests), nameof(ArticleVersions));
        }

        static void ArticleVersions()
        {
            InSite.Context();
            var controller = new ArchiveController();
            var archive = new ArchiveInfo
            {
                PortalID = 0, CategoryId = -1, ContentTypeId = -1, CultureCode = "en-US", DefaultCultureCode = "en-US", Title = "Published",
                ArcContent = "one", IsPublished = true, Version = 1, PubDate = DateTime.Now, StartDate = DateTime.Now.AddDays(-1), EndDate = DateTime.Now.AddDays(1)
            };
            controller.UpdateArchive(archive, 5, false);
            int arcId = archive.ArcId;
            Assert.True(arcId > 0);

            archive.Title = "Draft";
            archive.IsPublished = false;
            archive.Version = 2;
            controller.UpdateArchive(archive, 5, true);
            Assert.Equal(arcId, archive.ArcId);

            Assert.Equal(2, controller.GetArchives(0, arcId, "en-US").Count);
            Assert.Equal("Published", controller.GetArchive(0, arcId, false, "en-US", true).Title);
            Assert.Equal("Draft", controller.GetArchive(0, arcId, true, "en-US", true).Title);
        }

        [Fact]
        public void ModuleSettingsAreKeptPerPortalEachUnderItsOwnName()
        {
            Site.Run(typeof(CoreTests), nameof(ModuleSettingsKept));
        }

        static void ModuleSettingsKept()
        {
            InSite.Context();
            int portalId = Ids.Next(1000, 900000);
            var settings = ModuleSettings.SettingsCache.GetOrCreate(portalId, -1);
            settings.SetHeaderText("Images/nopicture.png");
            settings.SetThemeName("Blue");
            settings.SetTemplate("YES");
            // as the first run: the media type is handed over before it is added, and is then the module's video type
            var film = new ContentTypeInfo { TypeName = "Film", PortalID = portalId, CultureCode = "en-US", ParentId = -1, TypePath = "/Film", IsVisible = true, ListTabId = 57 };
            settings.AddMediaContentType(ContentTypeController.ContentTypeInfoToExpando(film));
            settings.UpdateSettings();
            ContentTypeController.AddContentType(film);

            var reloaded = ModuleSettings.SettingsCache.GetOrCreate(portalId, -1);
            Assert.NotSame(settings, reloaded);
            Assert.Equal("Images/nopicture.png", reloaded.GetHeaderText());
            Assert.Equal("Blue", reloaded.GetThemeName());
            Assert.Equal("YES", reloaded.GetTemplate());
            Assert.Equal(57, reloaded.MediaListTabId);
            Assert.Equal(film.TypeId, reloaded.GetVideoContentTypeId());
        }

        [Fact]
        public void LocalLinksArePointedIntoThePortalHomeDirectory()
        {
            string html = "<img src=\"images/a.png\"><img src=\"/Portals/0/b.png\"><a href=\"http://example.com/c\">c</a><img src=\"x/Portals/0/d.png\">";
            Assert.Equal("<img src=\"/Portals/0/images/a.png\"><img src=\"/Portals/0/b.png\"><a href=\"http://example.com/c\">c</a><img src=\"/Portals/0/d.png\">",
                ArchiveController.NormalizeLinks(ArchiveController.NormalizeLinks(html, "/Portals/0/", "src=\"", 0), "/Portals/0/", "href=\"", 0));
        }
    }
}
