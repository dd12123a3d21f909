using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using CategoryData;
using ContentRendering;
using ContentServices;
using DnnHost;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.StandIn;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Settings;
using Xunit;

namespace GalvaRio.ContentManager.Tests
{
    /// <summary>The banner, the module options, culture syncronizing, the AJAX field check and DNN's own
    /// calls into the module: sitemap, search and the upgrade at start, through the host.</summary>
    public class InfraTests
    {
        static readonly Random Ids = new Random();
        const string FirefoxAgent = "Mozilla/5.0 (Windows NT 10.0; Win64; x64; rv:120.0) Gecko/20100101 Firefox/120.0";

        #region helpers

        /// <summary>A page holding a banner module, added as an administrator adds a module to a new page.</summary>
        [Serializable]
        public class Banner
        {
            public int Tab, Module, TabModule;
            public string Page(string control = null) { return "/Default.aspx?tabid=" + Tab + "&mid=" + Module + (control == null ? "" : "&ctl=" + control); }
        }

        static Banner NewBanner()
        {
            foreach (string name in new[] { "spring", "summer", "autumn" })
            {
                string file = Path.Combine(Site.Root, "Portals", "0", "Banners", name + ".png");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                if (!File.Exists(file)) File.WriteAllBytes(file, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            }
            return (Banner)Site.Run(typeof(InfraTests), nameof(AddBannerModule));
        }

        static Banner AddBannerModule()
        {
            InSite.Context();
            var definition = Store.Definitions.First(d => d.FriendlyName == "Content Manager Banner");
            var tab = new TabInfo { PortalID = 0, TabName = "Banner" + Ids.Next(1000, 900000), Title = "Banner", ParentId = -1 };
            new TabController().AddTab(tab);
            var module = new ModuleInfo { ModuleID = -1, PortalID = 0, TabID = tab.TabID, ModuleDefID = definition.ModuleDefID, DesktopModuleID = definition.DesktopModuleID, PaneName = "ContentPane", ModuleTitle = "Banner", ModuleOrder = -1 };
            new ModuleController().AddModule(module);
            return new Banner { Tab = tab.TabID, Module = module.ModuleID, TabModule = module.TabModuleID };
        }

        /// <summary>The module's images in their order: "title|link|order|clicks|start|end".</summary>
        static string[] Images(Banner banner)
        {
            return (string[])Site.Run(typeof(InfraTests), nameof(ReadImages), banner.TabModule);
        }

        static string[] ReadImages(int tabModuleId)
        {
            InSite.Context();
            return FlashBannerController.GetFlashBannerImagesByTabModuleId(0, tabModuleId, "en-US").OrderBy(i => i.OrderIndex)
                .Select(i => string.Join("|", i.Title, i.LinkUrl, i.OrderIndex, i.Clicks, i.StartDate.ToString("yyyy-MM-dd"), i.EndDate.ToString("yyyy-MM-dd"))).ToArray();
        }

        static int AddImage(int tabModuleId, string title, string link, int order)
        {
            InSite.Context();
            return FlashBannerController.AddFlashBannerImage(new FlashImageInfo
            {
                TabModuleID = tabModuleId, PortalID = 0, LinkUrl = link, OrderIndex = order, CultureCode = "en-US", DefaultCultureCode = "en-US",
                Title = title, ImageFileName = "Banners/" + title.ToLowerInvariant() + ".png", StartDate = new DateTime(2026, 1, 1), EndDate = new DateTime(2026, 12, 31)
            });
        }

        static void SaveSliderSettings(int tabId, int tabModuleId, string linkType)
        {
            InSite.Context(tabId);
            var settings = new FlashViewSettings(0, tabId, tabModuleId, "en-US") { LinkType = (AvailableLinkType)Enum.Parse(typeof(AvailableLinkType), linkType), Width = 500, Height = 200 };
            settings.UpdateSettings();
        }

        static Dictionary<string, string> Fields(params string[] pairs)
        {
            var fields = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2) fields[pairs[i]] = pairs[i + 1];
            return fields;
        }

        /// <summary>The value a field of the page holds (text box, hidden field, selected option or checked radio button).</summary>
        static string Value(string html, string name)
        {
            string n = "name=\"[^\"]*\\$" + Regex.Escape(name) + "\"";
            var select = Regex.Match(html, "<select " + n + "[^>]*>(.*?)</select>", RegexOptions.Singleline);
            if (select.Success) return WebUtility.HtmlDecode(Regex.Match(select.Groups[1].Value, "<option selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value);
            foreach (Match input in Regex.Matches(html, "<input[^>]*" + n + "[^>]*>"))
            {
                if (input.Value.Contains("type=\"checkbox\"")) return input.Value.Contains("checked") ? "on" : null;
                if (!input.Value.Contains("type=\"radio\"") || input.Value.Contains("checked"))
                    return WebUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
            }
            return null;
        }

        static void Sql(string sql)
        {
            DotNetNuke.Data.DataProvider.Instance().ExecuteSQL(sql).Close();
        }

        static int NewType(string name, int listTabId = -1, int portalId = 0)
        {
            return ContentTypeController.AddContentType(new ContentTypeInfo { TypeName = name, PortalID = portalId, CultureCode = "en-US", ParentId = -1, TypePath = "/" + name + "/", IsVisible = true, ListTabId = listTabId });
        }

        static CategoryInfo NewCategory(string name, int typeId, int listTabId = -1, int portalId = 0)
        {
            var category = new CategoryInfo { CategoryName = name, PortalID = portalId, ContentTypeId = typeId, ParentId = -1, IsVisible = true, CultureCode = "en-US", CategoryPath = "/" + name, ListTabId = listTabId, SiteMapPriority = 0.7 };
            new CategoryController().CreateCategory(category);
            return category;
        }

        static ArchiveInfo NewArticle(int categoryId, int typeId, string title, bool published = true, string flag = "", string permaLink = "", int portalId = 0)
        {
            var archive = new ArchiveInfo
            {
                PortalID = portalId, CategoryId = categoryId, ContentTypeId = typeId, Title = title, ShortTitle = title, ArcContent = "<p>" + title + " text</p>",
                Description = title + " in short", Keywords = title, IsPublished = published, CultureCode = "en-US", DefaultCultureCode = "en-US",
                StartDate = new DateTime(2020, 1, 1), EndDate = new DateTime(9999, 12, 31), PubDate = new DateTime(2026, 1, 1), PublishedDate = new DateTime(2026, 1, 1),
                Flag = flag, Litpic = "Banners/spring.png", PermaLink = permaLink
            };
            new ArchiveController().UpdateArchive(archive, 5, false);
            return archive;
        }

        #endregion

        #region M1-M4 banner

        [Fact]
        public void TheSliderIsConfiguredOnItsSettingsPageAndReadBack()
        {
            var banner = NewBanner();
            var admin = new Browser().SignIn("admin", "dnnadmin");
            admin.Get(banner.Page("Settings"));
            Assert.Equal("600", Value(admin.Html, "txtWidth"));
            admin.Submit("cmdUpdate", Fields("txtWidth", "640", "txtHeight", "240", "ddlSwitchStyle", "fadeIn", "rbLinkArchiveID", "LinkUrl"));
            Assert.Contains("640px", admin.Html);
            admin.Get(banner.Page("Settings"));
            Assert.Equal("640", Value(admin.Html, "txtWidth"));
            Assert.Equal("240", Value(admin.Html, "txtHeight"));
            Assert.Equal("fadeIn", Value(admin.Html, "ddlSwitchStyle"));
            Assert.Equal("LinkUrl", Value(admin.Html, "rbLinkArchiveID"));
            // flagged articles with no count given: the count it had
            admin.Submit("cmdUpdate", Fields("rbLinkArchiveID", "LinkFlag", "txtFlashCount", ""));
            admin.Get(banner.Page("Settings"));
            Assert.Equal("LinkFlag", Value(admin.Html, "rbLinkArchiveID"));
            Assert.Equal("4", Value(admin.Html, "txtFlashCount"));
        }

        [Fact]
        public void ASliderSizeThatIsNoNumberIsNotSaved()
        {
            var banner = NewBanner();
            var admin = new Browser().SignIn("admin", "dnnadmin");
            admin.Get(banner.Page("Settings"));
            admin.Submit("cmdUpdate", Fields("txtWidth", "wide", "txtHeight", "240", "rbLinkArchiveID", "LinkUrl"));
            admin.Get(banner.Page("Settings"));
            Assert.Equal("600", Value(admin.Html, "txtWidth"));
            Assert.Equal("400", Value(admin.Html, "txtHeight"));
        }

        [Fact]
        public void BannerImagesAreAddedReorderedEditedAndDeleted()
        {
            var banner = NewBanner();
            var admin = new Browser().SignIn("admin", "dnnadmin");
            admin.Get(banner.Page("Settings"));
            foreach (var season in new[] { new[] { "Spring", "2026-03-01", "2026-05-31" }, new[] { "Summer", "2026-06-01", "2026-08-31" }, new[] { "Autumn", "2026-09-01", "2026-11-30" } })
                admin.Submit("cmdAdd", Fields("rbLinkArchiveID", "LinkUrl", "txtLinkUrl", "http://www.example.com/" + season[0], "txtTitle", season[0] + " sale",
                    "Picture$File", "Banners/" + season[0].ToLowerInvariant() + ".png", "startDate", season[1], "endDate", season[2]));
            Assert.Equal(new[] { "Spring sale|http://www.example.com/Spring|1|0|2026-03-01|2026-05-31", "Summer sale|http://www.example.com/Summer|2|0|2026-06-01|2026-08-31",
                "Autumn sale|http://www.example.com/Autumn|3|0|2026-09-01|2026-11-30" }, Images(banner));
            Assert.Contains("Autumn sale", admin.Html);
            // a row's Delete asks to confirm first
            Assert.Matches("onclick=\"return confirm\\([^\"]*Spring sale\\?", admin.Html);

            admin.Submit("i0$btnMoveDown");
            Assert.Equal(new[] { "Summer sale", "Spring sale", "Autumn sale" }, Images(banner).Select(i => i.Split('|')[0]));
            admin.Submit("i2$btnMoveUp");
            Assert.Equal(new[] { "Summer sale", "Autumn sale", "Spring sale" }, Images(banner).Select(i => i.Split('|')[0]));

            admin.Submit("i1$btnEdit");
            Assert.Equal("Autumn sale", Value(admin.Html, "txtTitle"));
            Assert.Equal("http://www.example.com/Autumn", Value(admin.Html, "txtLinkUrl"));
            admin.Submit("cmdAdd", Fields("rbLinkArchiveID", "LinkUrl", "txtTitle", "Autumn deals"));
            Assert.Equal("Autumn deals|http://www.example.com/Autumn|2|0|2026-09-01|2026-11-30", Images(banner)[1]);
            Assert.Equal(3, Images(banner).Length);

            admin.Submit("i0$btnDelete");
            Assert.Equal(new[] { "Autumn deals", "Spring sale" }, Images(banner).Select(i => i.Split('|')[0]));
            // the grid shows the list as it is after the last image is deleted
            admin.Submit("i0$btnDelete");
            admin.Submit("i0$btnDelete");
            Assert.Empty(Images(banner));
            Assert.DoesNotContain("Spring sale", admin.Html);
        }

        [Fact]
        public void AnImageWithoutTitlePictureOrStartDateIsRefusedWithItsMessage()
        {
            var banner = NewBanner();
            var admin = new Browser().SignIn("admin", "dnnadmin");
            admin.Get(banner.Page("Settings"));
            admin.Submit("cmdAdd", Fields("rbLinkArchiveID", "LinkUrl", "txtLinkUrl", "http://www.example.com/", "txtTitle", "", "Picture$File", "Banners/spring.png", "startDate", "2026-01-01"));
            Assert.Contains("Title: the image needs a title.", admin.Html);
            admin.Submit("cmdAdd", Fields("rbLinkArchiveID", "LinkUrl", "txtLinkUrl", "http://www.example.com/", "txtTitle", "No picture", "Picture$File", "", "startDate", "2026-01-01"));
            Assert.Contains("Picture: choose the picture of the image.", admin.Html);
            // An empty start date gets the editor's own message, not an error page
            admin.Submit("cmdAdd", Fields("rbLinkArchiveID", "LinkUrl", "txtLinkUrl", "http://www.example.com/", "txtTitle", "Undated", "Picture$File", "Banners/spring.png", "startDate", ""));
            Assert.Contains("Start date: enter a date.", admin.Html);
            Assert.Empty(Images(banner));
        }

        [Fact]
        public void ImagesLinkedToAnArticleAreFoundByCategoryAndKeptWithTheLinkTypeAndCategory()
        {
            int typeId = (int)Site.Run(typeof(InfraTests), nameof(NewTypeInSite), "BannerType" + Ids.Next(1000, 900000));
            int categoryId = (int)Site.Run(typeof(InfraTests), nameof(NewCategoryInSite), "BannerCategory" + Ids.Next(1000, 900000), typeId);
            int arcId = (int)Site.Run(typeof(InfraTests), nameof(NewArticleInSite), categoryId, typeId, "Harvest report", "", "/Default.aspx?tabid=1&ArcId=0");
            var banner = NewBanner();
            var admin = new Browser().SignIn("admin", "dnnadmin");
            admin.Get(banner.Page("Settings"));
            admin.Submit("cmdSearch", Fields("rbLinkArchiveID", "LinkArchive", "ddlCategory", categoryId.ToString()));
            Assert.Contains("<option value=\"" + arcId + "\">Harvest report</option>", admin.Html);
            admin.Submit("cmdAdd", Fields("rbLinkArchiveID", "LinkArchive", "hidArcId", arcId.ToString(), "txtTitle", "Harvest", "Picture$File", "Banners/autumn.png", "startDate", "2026-09-01"));
            admin.Submit("cmdUpdate", Fields("rbLinkArchiveID", "LinkArchive", "ddlCategory", categoryId.ToString(), "txtListCount", "5"));
            admin.Get(banner.Page("Settings"));
            Assert.Equal("LinkArchive", Value(admin.Html, "rbLinkArchiveID"));
            Assert.Equal(categoryId.ToString(), Value(admin.Html, "ddlCategory"));
            Assert.Equal("5", Value(admin.Html, "txtListCount"));
            var view = new Browser().Get(banner.Page()).Text;
            Assert.Contains("alt=\"Harvest\"", view);
            Assert.Contains("href=\"/Default.aspx?tabid=1&amp;ArcId=0\"", view);
            // an article link added with no article chosen is kept as linking to none
            admin.Get(banner.Page("Settings"));
            admin.Submit("cmdAdd", Fields("rbLinkArchiveID", "LinkArchive", "hidArcId", "", "txtTitle", "Unlinked", "Picture$File", "Banners/spring.png", "startDate", "2026-09-01"));
            Assert.Contains("Unlinked|", string.Join(",", Images(banner)));
        }

        [Fact]
        public void ArticlesToLinkAreSearchedByTheFlagsTicked()
        {
            int typeId = (int)Site.Run(typeof(InfraTests), nameof(NewTypeInSite), "Flagged" + Ids.Next(1000, 900000));
            int categoryId = (int)Site.Run(typeof(InfraTests), nameof(NewCategoryInSite), "Flagged" + Ids.Next(1000, 900000), typeId);
            Site.Run(typeof(InfraTests), nameof(NewArticleInSite), categoryId, typeId, "On top report", "8", "/top");
            Site.Run(typeof(InfraTests), nameof(NewArticleInSite), categoryId, typeId, "Headline report", "1", "/headline");
            Site.Run(typeof(InfraTests), nameof(NewArticleInSite), categoryId, typeId, "Plain report", "", "/plain");
            var admin = new Browser().SignIn("admin", "dnnadmin");
            admin.Get(NewBanner().Page("Settings"));
            admin.Submit("cmdSearch", Fields("rbLinkArchiveID", "LinkArchive", "ddlCategory", categoryId.ToString(), "cblProperty$0", "8"));
            Assert.Contains(">On top report</option>", admin.Html);
            Assert.DoesNotContain("Headline report", admin.Html);
            Assert.DoesNotContain("Plain report", admin.Html);
            admin.Submit("cmdSearch", Fields("rbLinkArchiveID", "LinkArchive", "ddlCategory", categoryId.ToString(), "cblProperty$0", "8", "cblProperty$1", "1"));
            Assert.Contains(">On top report</option>", admin.Html);
            Assert.Contains(">Headline report</option>", admin.Html);
            Assert.DoesNotContain("Plain report", admin.Html);
        }

        static int NewTypeInSite(string name) { InSite.Context(); return NewType(name); }
        static int NewCategoryInSite(string name, int typeId) { InSite.Context(); return NewCategory(name, typeId).CategoryID; }
        static int NewArticleInSite(int categoryId, int typeId, string title, string flag, string permaLink) { InSite.Context(); return NewArticle(categoryId, typeId, title, true, flag, permaLink).ArcId; }

        [Fact]
        public void TheSliderShowsTheImagesInOrderAndCountsClicksOnOutsideLinks()
        {
            var banner = NewBanner();
            int outside = (int)Site.Run(typeof(InfraTests), nameof(AddImage), banner.TabModule, "Summer", "http://www.example.com/summer", 2);
            Site.Run(typeof(InfraTests), nameof(AddImage), banner.TabModule, "Spring", "/Default.aspx?tabid=1", 1);
            Site.Run(typeof(InfraTests), nameof(SaveSliderSettings), banner.Tab, banner.TabModule, "LinkUrl");
            string view = new Browser().Get(banner.Page()).Text;
            var slides = Regex.Matches(view, "<DIV class=\"slide\" data-href=\"([^\"]*)\"><A href=\"([^\"]*)\"><IMG width=\"500\" height=\"200\" alt=\"[^\"]*\" src=\"([^\"]*)\"").Cast<Match>().ToList();
            Assert.Equal(new[] { "Spring", "Summer" }, slides.Select(s => s.Groups[1].Value));
            Assert.Equal("/Default.aspx?tabid=1", WebUtility.HtmlDecode(slides[0].Groups[2].Value));
            Assert.Equal("/DesktopModules/ContentManager/BannerClickStatics.aspx?p=0&m=" + banner.TabModule + "&k=" + outside, WebUtility.HtmlDecode(slides[1].Groups[2].Value));
            Assert.Equal("/Portals/0/Banners/summer.png", slides[1].Groups[3].Value);
            // a postback of the page keeps the slides
            var visitor = new Browser();
            visitor.Get(banner.Page());
            visitor.Submit("");
            Assert.Contains("alt=\"Summer\" src=\"/Portals/0/Banners/summer.png\"", visitor.Html);
        }

        [Fact]
        public void WithoutImagesTheSliderShowsTheRecommendedArticlesOfTheCategoryAsked()
        {
            int typeId = (int)Site.Run(typeof(InfraTests), nameof(NewTypeInSite), "Recommended" + Ids.Next(1000, 900000));
            int categoryId = (int)Site.Run(typeof(InfraTests), nameof(NewCategoryInSite), "Recommended" + Ids.Next(1000, 900000), typeId);
            Site.Run(typeof(InfraTests), nameof(NewArticleInSite), categoryId, typeId, "Picked one", ArchiveInfo.Recommend_Flag + "," + ArchiveInfo.Image_Flag, "/picked");
            Site.Run(typeof(InfraTests), nameof(NewArticleInSite), categoryId, typeId, "Plain one", "", "/plain");
            var banner = NewBanner();
            string view = new Browser().Get(banner.Page() + "&id=" + categoryId).Text;
            Assert.Contains("<A href=\"/picked\"><IMG width=\"600\" height=\"400\" alt=\"Picked one\" src=\"/Portals/0/Banners/spring.png\" /></A>", view);
            Assert.DoesNotContain("Plain one", view);
        }

        [Fact]
        public void WithoutAnIdTheSliderShowsTheRecommendedArticlesOfItsSavedCategory()
        {
            int typeId = (int)Site.Run(typeof(InfraTests), nameof(NewTypeInSite), "Chosen" + Ids.Next(1000, 900000));
            int chosen = (int)Site.Run(typeof(InfraTests), nameof(NewCategoryInSite), "Chosen" + Ids.Next(1000, 900000), typeId);
            int other = (int)Site.Run(typeof(InfraTests), nameof(NewCategoryInSite), "Other" + Ids.Next(1000, 900000), typeId);
            Site.Run(typeof(InfraTests), nameof(NewArticleInSite), chosen, typeId, "Chosen pick", ArchiveInfo.Recommend_Flag, "/chosen");
            Site.Run(typeof(InfraTests), nameof(NewArticleInSite), other, typeId, "Other pick", ArchiveInfo.Recommend_Flag, "/other");
            var banner = NewBanner();
            var admin = new Browser().SignIn("admin", "dnnadmin");
            admin.Get(banner.Page("Settings"));
            admin.Submit("cmdUpdate", Fields("rbLinkArchiveID", "LinkFlag", "ddlFlashCategory", chosen.ToString(), "txtFlashCount", "4"));
            string view = new Browser().Get(banner.Page()).Text;
            Assert.Contains("alt=\"Chosen pick\"", view);
            Assert.DoesNotContain("Other pick", view);
        }

        [Fact]
        public void AClickIsCountedAndSentOnToTheImagesLink()
        {
            var banner = NewBanner();
            int imageId = (int)Site.Run(typeof(InfraTests), nameof(AddImage), banner.TabModule, "Summer", "http://www.example.com/summer", 1);
            var response = Click(banner, imageId, FirefoxAgent);
            Assert.Equal(302, response.Status);
            Assert.Equal("http://www.example.com/summer", response.Header("Location"));
            Click(banner, imageId, FirefoxAgent);
            Assert.Equal("2", Images(banner)[0].Split('|')[3]);
        }

        [Fact]
        public void ACrawlersClickIsNotCounted()
        {
            var banner = NewBanner();
            int imageId = (int)Site.Run(typeof(InfraTests), nameof(AddImage), banner.TabModule, "Summer", "http://www.example.com/summer", 1);
            Assert.NotEqual(302, Click(banner, imageId, "Googlebot/2.1 (+http://www.google.com/bot.html)").Status);
            Assert.Equal("0", Images(banner)[0].Split('|')[3]);
        }

        static HostResponse Click(Banner banner, int imageId, string userAgent)
        {
            var request = new HostRequest { Path = "/DesktopModules/ContentManager/BannerClickStatics.aspx", Query = "p=0&m=" + banner.TabModule + "&k=" + imageId };
            request.Headers["Host"] = "localhost";
            request.Headers["User-Agent"] = userAgent;
            return Site.Host.Process(request);
        }

        #endregion

        #region M5 options

        static readonly string[] OptionFields = { "txtFrontPageSize", "txtBackPageSize", "txtMaxVersion", "cboDateFormat", "ddlWorkflow", "ddlDefaultListPage", "txtFeedCacheTime" };

        [Fact]
        public void ModuleOptionsAreChangedAndReadBack()
        {
            var admin = new Browser().SignIn("admin", "dnnadmin");
            admin.Get("/Default.aspx?tabid=1&mid=1&ctl=Options");
            var before = OptionFields.ToDictionary(f => f, f => Value(admin.Html, f));
            bool wlw = Value(admin.Html, "chkAllowWLW") != null;
            try
            {
                admin.Submit("LinkButton1", Fields("txtFrontPageSize", "15", "txtBackPageSize", "30", "txtMaxVersion", "7", "cboDateFormat", "D", "ddlWorkflow", "2",
                    "ddlDefaultListPage", "2", "txtFeedCacheTime", "25", "chkAllowWLW", wlw ? "" : "on"));
                admin.Get("/Default.aspx?tabid=1&mid=1&ctl=Options");
                Assert.Equal(new[] { "15", "30", "7", "D", "2", "2", "25" }, OptionFields.Select(f => Value(admin.Html, f)));
                Assert.Equal(!wlw, Value(admin.Html, "chkAllowWLW") != null);
                Assert.Equal(15, (int)Site.Run(typeof(InfraTests), nameof(FrontPageSize)));
            }
            finally
            {
                admin.Get("/Default.aspx?tabid=1&mid=1&ctl=Options");
                var restore = new Dictionary<string, string>(before);
                restore["chkAllowWLW"] = wlw ? "on" : "";
                admin.Submit("LinkButton1", restore);
            }
        }

        static int FrontPageSize()
        {
            InSite.Context();
            return ModuleSettings.SettingsCache.GetOrCreate(0, -1).GetItemsPerRow();
        }

        [Fact]
        public void AnOptionThatIsNoNumberShowsTheErrorAndIsNotSaved()
        {
            var admin = new Browser().SignIn("admin", "dnnadmin");
            admin.Get("/Default.aspx?tabid=1&mid=1&ctl=Options");
            string pageSize = Value(admin.Html, "txtFrontPageSize");
            admin.Submit("LinkButton1", Fields("txtFrontPageSize", "many"));
            Assert.Contains("Error: ", admin.Html);
            admin.Get("/Default.aspx?tabid=1&mid=1&ctl=Options");
            Assert.Equal(pageSize, Value(admin.Html, "txtFrontPageSize"));
        }

        [Fact]
        public void ATemplateEditorLanguageIsDeletedFromTheEditorsConfigAndTheOthersLinkToTheTemplateList()
        {
            string config = Path.Combine(Site.Root, "DesktopModules", "ContentManager", "App_Data", "config.xml.resources");
            string kept = File.ReadAllText(config);
            try
            {
                var admin = new Browser().SignIn("admin", "dnnadmin");
                admin.Get("/Default.aspx?tabid=1&mid=1&ctl=Options");
                Assert.Contains("<option value=\"css\">css</option>", admin.Html);
                Assert.Contains("ctl=TemplateList&amp;mid=1&amp;l=new", admin.Html);
                admin.Submit("lbDeleteExtension", Fields("ddlFileExtension", "css"));
                Assert.DoesNotContain("<option value=\"css\">", admin.Html);
                Assert.DoesNotContain("Name=\"css\"", File.ReadAllText(config));
                Assert.Contains("Name=\"js\"", File.ReadAllText(config));
            }
            finally
            {
                File.WriteAllText(config, kept);
            }
        }

        [Fact]
        public void RegeneratingTheLinksOfACategoryGivesEachArticleItsLink()
        {
            int typeId = (int)Site.Run(typeof(InfraTests), nameof(NewTypeInSite), "Linked" + Ids.Next(1000, 900000));
            int categoryId = (int)Site.Run(typeof(InfraTests), nameof(NewCategoryInSite), "Linked" + Ids.Next(1000, 900000), typeId);
            int first = (int)Site.Run(typeof(InfraTests), nameof(NewArticleInSite), categoryId, typeId, "First linked", "", "");
            int second = (int)Site.Run(typeof(InfraTests), nameof(NewArticleInSite), categoryId, typeId, "Second linked", "", "");
            var admin = new Browser().SignIn("admin", "dnnadmin");
            admin.Get("/Default.aspx?tabid=1&mid=1&ctl=Options");
            admin.Submit("cmdGenerateLinks", Fields("ddlType", categoryId.ToString()));
            Assert.EndsWith("ArcId=" + first, (string)Site.Run(typeof(InfraTests), nameof(PermaLink), first));
            Assert.EndsWith("ArcId=" + second, (string)Site.Run(typeof(InfraTests), nameof(PermaLink), second));
        }

        static string PermaLink(int arcId)
        {
            InSite.Context();
            return new ArchiveController().GetArchive(0, arcId, true, "en-US", true).PermaLink;
        }

        #endregion

        #region M6 culture sync

        [Fact]
        public void TypesCategoriesAndArticlesAreSyncronizedToTheOtherEnabledCulture()
        {
            // the screen syncs every type, category and article of its module's portal (pausing after each): a module of a portal
            // of its own, holding only this content, with a second language enabled
            int portalId = 1000 + Ids.Next(0, 1000000);
            var made = (int[])Site.Run(typeof(InfraTests), nameof(ContentToSync), portalId);
            var admin = new Browser().SignIn("admin", "dnnadmin");
            admin.Get("/Default.aspx?tabid=" + made[3] + "&mid=" + made[4] + "&ctl=Culture");
            admin.Submit("btnSyncTypes");
            Assert.Contains("Synchronizing the content types", admin.Html);
            admin.Submit("btnSyncCategories");
            admin.Submit("btnSyncArchives");
            Assert.Contains("Synchronizing the articles", admin.Html);
            Assert.Equal(new[] { "nl-NL", "nl-NL", "nl-NL", "Synced article" }, (string[])Site.Run(typeof(InfraTests), nameof(SyncedCopies), portalId, made));
        }

        static int[] ContentToSync(int portalId)
        {
            InSite.Context();
            int typeId = NewType("Synced" + Ids.Next(1000, 900000), -1, portalId);
            var category = NewCategory("Synced" + Ids.Next(1000, 900000), typeId, -1, portalId);
            var article = NewArticle(category.CategoryID, typeId, "Synced article", portalId: portalId);
            Sql("INSERT INTO FY_CMS_PortalLanguage (PortalID, CultureCode) VALUES (" + portalId + ", 'en-US'), (" + portalId + ", 'nl-NL')");
            ModuleInfo main = ModuleController.Instance.GetModule(1, 1);
            var tab = new TabInfo { PortalID = portalId, TabName = "Languages" + portalId, Title = "Languages", ParentId = -1 };
            new TabController().AddTab(tab);
            var module = new ModuleInfo { ModuleID = -1, PortalID = portalId, TabID = tab.TabID, ModuleDefID = main.ModuleDefID, DesktopModuleID = main.DesktopModuleID, PaneName = "ContentPane", ModuleTitle = "Content Manager", ModuleOrder = -1 };
            new ModuleController().AddModule(module);
            return new[] { typeId, category.CategoryID, article.ArcId, tab.TabID, module.ModuleID };
        }

        static string[] SyncedCopies(int portalId, int[] made)
        {
            InSite.Context();
            var article = new ArchiveController().GetArchive(portalId, made[2], false, "nl-NL", true);
            return new[] { ContentTypeController.GetContentType(made[0], portalId, "nl-NL", true).CultureCode, new CategoryController().GetCategory(made[1], portalId, true, "nl-NL").CultureCode,
                article.CultureCode, article.Title };
        }

        #endregion

        #region M7 AJAX field check

        [Fact]
        public void AnEmailFieldIsCheckedByTheAjaxService()
        {
            var user = new Browser().SignIn("user", "dnnuser");
            Assert.Contains("\"VerifyResult\":\"Right\"", Verify(user, "someone@example.com").Text);
            Assert.Contains("\"VerifyResult\":\"Error\"", Verify(user, "someone at example").Text);
        }

        [Fact]
        public void TheAjaxServiceAnswersOnlySignedInUsers()
        {
            string answer = Verify(new Browser(), "someone@example.com").Text;
            Assert.DoesNotContain("VerifyResult", answer);
        }

        static HostResponse Verify(Browser browser, string value)
        {
            string json = "{\"FunctionName\":\"OperateVerify\",\"FieldType\":\"lo_l\",\"FieldValue\":\"" + value + "\"}";
            return browser.Get("/DesktopModules/ContentManager/dispatch/AjaxService.ashx?content=" + Uri.EscapeDataString(json));
        }

        #endregion

        #region M8-M10 DNN's calls

        [Fact]
        public void TheSitemapListsTheFeedOfEachCategoryAndItsArticles()
        {
            var made = (int[])Site.Run(typeof(InfraTests), nameof(ContentForSitemap));
            string sitemap = new Browser().Get("/SiteMap.aspx").Text;
            Assert.Contains("tabid=1&amp;mid=0&amp;CategoryId=" + made[0] + "&amp;rssType=3</loc>", sitemap);
            string changed = Regex.Match(sitemap, "CategoryId=" + made[0] + "&amp;rssType=3</loc>\\s*<lastmod>([^<]*)</lastmod>").Groups[1].Value;
            Assert.InRange(DateTime.ParseExact(changed, "yyyy-MM-dd", null), DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1));
            Assert.Contains("<loc>http://localhost/Default.aspx?tabid=1&amp;ArcId=" + made[1] + "</loc>", sitemap);
            Assert.DoesNotContain("ArcId=" + made[2] + "<", sitemap);
        }

        static int[] ContentForSitemap()
        {
            InSite.Context();
            int typeId = NewType("Mapped" + Ids.Next(1000, 900000), 1);
            var category = NewCategory("Mapped" + Ids.Next(1000, 900000), typeId);
            var published = NewArticle(category.CategoryID, typeId, "Mapped article");
            published.PermaLink = "/Default.aspx?tabid=1&ArcId=" + published.ArcId;
            new ArchiveController().UpdateArchive(published, 5, false);
            var draft = NewArticle(category.CategoryID, typeId, "Draft article", false);
            draft.PermaLink = "/Default.aspx?tabid=1&ArcId=" + draft.ArcId;
            new ArchiveController().UpdateArchive(draft, 5, false);
            return new[] { category.CategoryID, published.ArcId, draft.ArcId };
        }

        [Fact]
        public void SearchFindsThePublishedArticles()
        {
            string word = "Quokka" + Ids.Next(1000, 900000);
            var made = (int[])Site.Run(typeof(InfraTests), nameof(ContentForSearch), word);
            string results = new Browser().Get("/SearchResults.aspx?Search=" + word).Text;
            Assert.Contains("&amp;ArcId=" + made[0] + "\">" + word + " facts</a>", results);
            Assert.DoesNotContain(word + " draft", results);
        }

        static int[] ContentForSearch(string word)
        {
            InSite.Context();
            int typeId = NewType("Searched" + Ids.Next(1000, 900000));
            var category = NewCategory("Searched" + Ids.Next(1000, 900000), typeId);
            return new[] { NewArticle(category.CategoryID, typeId, word + " facts").ArcId, NewArticle(category.CategoryID, typeId, word + " draft", false).ArcId };
        }

        [Fact]
        public void TheUpgradeAtStartProvisionsTheModulesPages()
        {
            Site.Run(typeof(InfraTests), nameof(KeepPortal), true);
            try
            {
                string log = (string)Site.Host.Invoke(typeof(Installer).AssemblyQualifiedName, "Upgrade", new object[0]);
                Assert.Contains("GalvaRio.ContentManager 02.06.00: 02.06.00", log);
                Assert.True((bool)Site.Run(typeof(InfraTests), nameof(ContentManagerPageProvisioned)));
            }
            finally
            {
                Site.Run(typeof(InfraTests), nameof(KeepPortal), false);
            }
        }

        // A second start on the same database (the host makes the site's application domain anew) does not run the upgrade
        // again and finds the pages, modules and settings the first left: the first run's list page lists a category, the banner keeps its width
        [Fact]
        public void ASecondStartFindsThePagesAndSettingsOfTheFirst()
        {
            var banner = NewBanner();
            var admin = new Browser().SignIn("admin", "dnnadmin");
            admin.Get(banner.Page("Settings"));
            admin.Submit("cmdUpdate", Fields("txtWidth", "641"));
            // the site by a second path, so that its compiled pages (kept by ASP.NET per path) are not those of the running one
            string site = Path.Combine(Path.GetTempPath(), "site" + Ids.Next());
            System.Diagnostics.Process.Start("ln", "-s " + Site.Root + " " + site).WaitForExit();
            Site.Run(typeof(InfraTests), nameof(KeepPortal), true);
            try
            {
                int listTab = ((int[])Site.Run(typeof(DisplayTests), "FirstRun"))[0], category = (int)Site.Run(typeof(InfraTests), nameof(KeptCategory));
                var second = AppHost.Create(site);
                Assert.Equal("", second.Invoke(typeof(Installer).AssemblyQualifiedName, "Upgrade", new object[0]));
                admin = new Browser(second).SignIn("admin", "dnnadmin");
                Assert.Contains("Kept story", admin.Get("/Default.aspx?tabid=" + listTab + "&CategoryId=" + category).Text);
                Assert.Contains("641px", admin.Get(banner.Page()).Text);
            }
            finally
            {
                Site.Run(typeof(InfraTests), nameof(KeepPortal), false);
                File.Delete(site);
            }
        }

        static int KeptCategory()
        {
            InSite.Context();
            int typeId = NewType("Kept" + Ids.Next(1000, 900000));
            var category = NewCategory("Kept" + Ids.Next(1000, 900000), typeId);
            NewArticle(category.CategoryID, typeId, "Kept story");
            return category.CategoryID;
        }

        static bool ContentManagerPageProvisioned()
        {
            InSite.Context();
            var tab = new TabController().GetTabByName("Content Manager", 0);
            return tab != null && Store.Modules.Any(m => m.TabID == tab.TabID) && ModuleSettings.SettingsCache.GetOrCreate(0, -1).GetDisplayOrder() == tab.TabID;
        }

        static List<TabInfo> _tabs;
        static List<ModuleInfo> _modules;

        /// <summary>Keeps the portal's pages, modules and module options before the upgrade and puts them back after it.</summary>
        static void KeepPortal(bool keep)
        {
            InSite.Context();
            lock (Store.Gate)
            {
                if (keep)
                {
                    _tabs = Store.Tabs.ToList();
                    _modules = Store.Modules.ToList();
                    Sql("DROP TABLE IF EXISTS FY_CMS_ModuleSettingKept; CREATE TABLE FY_CMS_ModuleSettingKept AS SELECT * FROM FY_CMS_ModuleSetting");
                    return;
                }
                Store.Tabs.Clear();
                Store.Tabs.AddRange(_tabs);
                Store.Modules.Clear();
                Store.Modules.AddRange(_modules);
            }
            Sql("DELETE FROM FY_CMS_ModuleSetting; INSERT INTO FY_CMS_ModuleSetting SELECT * FROM FY_CMS_ModuleSettingKept; DROP TABLE FY_CMS_ModuleSettingKept");
            DotNetNuke.Common.Utilities.DataCache.RemoveCache("IndivCMSModuleSettings_0");
        }

        #endregion
    }
}
