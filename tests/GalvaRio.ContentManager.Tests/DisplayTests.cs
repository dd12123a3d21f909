using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using CategoryData;
using ContentRendering;
using ContentServices;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Security.Permissions;
using DotNetNuke.StandIn;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.TypeImages;
using Xunit;

namespace GalvaRio.ContentManager.Tests
{
    /// <summary>
    /// Article display through the host, on articles entered through the module's controllers: a public category
    /// of plain articles, a registered-users category, an image, a document and a video category, tags and comments.
    /// </summary>
    public class DisplayTests
    {
        /// <summary>Ids of the data (made once per site): tabs of the display definitions, then categories and articles.</summary>
        public class Data
        {
            public int ArticleTab, ListTab, TagsTab, SpecialTab, RssTab, SpecialModule;
            public int News, Members, Gallery, Docs, Videos;
            public int First, Second, Paged, Future, Secret, Image, Document, Video, TagId;
            public string Stamp;
            public int Open, OpenStory;

            public static Data Load()
            {
                var values = (object[])Site.Run(typeof(DisplayTests), nameof(Seed));
                var data = new Data();
                var fields = typeof(Data).GetFields();
                for (int i = 0; i < fields.Length; i++)
                    fields[i].SetValue(data, values[i]);
                return data;
            }
        }

        static readonly Lazy<Data> Seeded = new Lazy<Data>(Data.Load);
        static Data D { get { return Seeded.Value; } }
        static object[] _seed;
        static int[] _settings;

        /// <summary>Each test begins with the module settings its data was made for (other tests change the portal's settings).</summary>
        public DisplayTests()
        {
            Site.Run(typeof(DisplayTests), nameof(Seed));
        }

        static int TabOf(string definition)
        {
            int defId = Store.Definitions.First(d => d.FriendlyName == definition).ModuleDefID;
            return Store.Modules.First(m => m.ModuleDefID == defId).TabID;
        }

        static PermissionInfo Permission(System.Collections.IEnumerable permissions, string key)
        {
            return permissions.Cast<PermissionInfo>().Single(p => p.PermissionKey == key);
        }

        static int NewType(string name, string detail, int everybody = -3, Action<ContentTypeInfo> shape = null)
        {
            var type = new ContentTypeInfo
            {
                PortalID = 0, CultureCode = "en-US", DefaultCultureCode = "en-US", TypeName = name, TypeDescription = "", IconFile = "",
                TemplateDirectory = "Default", HeaderTemplate = "", ListTemplate = "List/ArchiveList.ascx", UnauthorizedListTemplate = "Unauthorized/UnauthorizedList.ascx",
                DetailTemplate = "Detail/" + detail, UnauthorizedDetailTemplate = "Unauthorized/UnauthorizedDetail.ascx", SpecialListTemplate = "Controls/SpecialList.List.ascx",
                IsVisible = true, HomepageTabId = -1, ListTabId = -1, DetailTabId = -1, ParentId = -1, Level = 0
            };
            type.TypePath = ContentTypeController.BuildTypePath(type, "en-US");
            var view = Permission(ContentTypePermissionController.GetContentTypePermissions(), "VIEWTYPE");
            type.ContentTypePermissions.Add(new ContentTypePermissionInfo(view) { RoleID = everybody, RoleName = Store.RoleName(everybody), AllowAccess = true });
            type.ContentTypePermissions.Add(new ContentTypePermissionInfo(view) { RoleID = 1, RoleName = "Registered Users", AllowAccess = true });
            if (shape != null) shape(type);
            return ContentTypeController.AddContentType(type);
        }

        static int NewCategory(string name, int typeId, bool everybody, int listTab, int detailTab, int everybodyRole = -3)
        {
            var category = new CategoryInfo
            {
                PortalID = 0, CultureCode = "en-US", CategoryName = name, Title = name, IsVisible = true, ParentId = -1, ContentTypeId = typeId,
                ListTabId = listTab, DetailTabId = detailTab, AllowComments = true, AllowAnonymous = true, Description = name + " articles", KeyWords = name
            };
            category.CategoryPath = CategoryController.GetCategoryPath(-1, 0, "en-US", name);
            var view = Permission(CategoryPermissionController.GetCategoryPermissions(), "VIEWCATEGORY");
            category.CategoryPermissions.Add(new CategoryPermissionInfo(view) { RoleID = 1, RoleName = "Registered Users", AllowAccess = true });
            if (everybody)
                category.CategoryPermissions.Add(new CategoryPermissionInfo(view) { RoleID = everybodyRole, RoleName = Store.RoleName(everybodyRole), AllowAccess = true });
            return new CategoryController().CreateCategory(category);
        }

        static int NewArticle(int categoryId, int typeId, string title, string content, DateTime start, DateTime end, int detailTab)
        {
            var controller = new ArchiveController();
            var archive = new ArchiveInfo
            {
                PortalID = 0, CategoryId = categoryId, ContentTypeId = typeId, CultureCode = "en-US", DefaultCultureCode = "en-US", Title = title,
                ShortTitle = title, SEOTitle = title + " | [PortalName] [Page]", Keywords = title, Description = "About " + title, Summary = "", Author = "Ann",
                ArcContent = content, IsPublished = true, Version = 1, PubDate = start, StartDate = start, EndDate = end, AllowComments = true,
                Litpic = "", PermaLink = "", Copyright = "", Flag = "", Property = "", DetailTemplate = "", UnauthorizedDetailTemplate = "", SpecialListTemplate = ""
            };
            controller.UpdateArchive(archive, 5, false);
            archive.PermaLink = "/Default.aspx?tabid=" + detailTab + "&ArcId=" + archive.ArcId;
            controller.UpdateArchive(archive, 5, false);
            return archive.ArcId;
        }

        static object[] Seed()
        {
            InSite.Context();
            if (_seed != null)
            {
                Settings(_settings);
                return _seed;
            }
            var d = new Data
            {
                ArticleTab = TabOf("Content Manager Article"), ListTab = TabOf("Content Manager List"), TagsTab = TabOf("Content Manager Tags"),
                SpecialTab = TabOf("Content Manager Special List"), RssTab = TabOf("Content Manager RSS"), Stamp = Guid.NewGuid().ToString("N").Substring(0, 8)
            };
            d.SpecialModule = Store.Modules.First(m => m.TabID == d.SpecialTab).TabModuleID;
            int general = NewType("General" + d.Stamp, "ArchiveDetail.ascx"), image = NewType("Image" + d.Stamp, "ImageDetail.ascx"),
                document = NewType("Document" + d.Stamp, "DocumentDetail.ascx"), video = NewType("Video" + d.Stamp, "VideoDetail.ascx");
            _settings = new[] { image, document, video, d.ListTab, d.RssTab, d.ArticleTab };
            Settings(_settings);

            d.News = NewCategory("News" + d.Stamp, general, true, d.ListTab, d.ArticleTab);
            d.Members = NewCategory("Members" + d.Stamp, general, false, d.ListTab, d.ArticleTab);
            d.Gallery = NewCategory("Gallery" + d.Stamp, image, true, d.ListTab, d.ArticleTab);
            d.Docs = NewCategory("Docs" + d.Stamp, document, true, d.ListTab, d.ArticleTab);
            d.Videos = NewCategory("Videos" + d.Stamp, video, true, d.ListTab, d.ArticleTab);

            DateTime now = DateTime.Now;
            d.First = NewArticle(d.News, general, "First story " + d.Stamp, "<p>Hello readers</p>", now.AddDays(-3), now.AddDays(30), d.ArticleTab);
            d.Second = NewArticle(d.News, general, "Second story " + d.Stamp, "<p>More news</p>", now.AddDays(-2), now.AddDays(30), d.ArticleTab);
            d.Paged = NewArticle(d.News, general, "Long story " + d.Stamp, "<p>Part one</p>" + ArchiveInfo.PageBreaker + "<p>Part two</p>", now.AddDays(-1), now.AddDays(30), d.ArticleTab);
            d.Future = NewArticle(d.News, general, "Future story " + d.Stamp, "<p>Not yet</p>", now.AddDays(5), now.AddDays(30), d.ArticleTab);
            d.Secret = NewArticle(d.Members, general, "Members story " + d.Stamp, "<p>For members only</p>", now.AddDays(-1), now.AddDays(30), d.ArticleTab);
            d.Image = NewArticle(d.Gallery, image, "Gallery story " + d.Stamp, "<p>Pictures</p>", now.AddDays(-1), now.AddDays(30), d.ArticleTab);
            d.Document = NewArticle(d.Docs, document, "Report " + d.Stamp, "<p>The yearly report</p>", now.AddDays(-1), now.AddDays(30), d.ArticleTab);
            d.Video = NewArticle(d.Videos, video, "Film " + d.Stamp, "<p>A film</p>", now.AddDays(-1), now.AddDays(30), d.ArticleTab);
            NewArticle(d.Gallery, image, "Second gallery " + d.Stamp, "<p>More pictures</p>", now.AddDays(-1), now.AddDays(30), d.ArticleTab);
            // a category and a content type every visitor may view: "All Users" (role -1)
            int open = NewType("Open" + d.Stamp, "ArchiveDetail.ascx", -1);
            d.Open = NewCategory("Open" + d.Stamp, open, true, d.ListTab, d.ArticleTab, -1);
            d.OpenStory = NewArticle(d.Open, open, "Open story " + d.Stamp, "<p>For everybody</p>", now.AddDays(-1), now.AddDays(30), d.ArticleTab);

            TypeImageService.AddTypeImage(new TypeImageInfo { PortalID = 0, ArchiveID = d.Image, FileName = "Images/sea.jpg", Thumnail = "/Portals/0/Images/sea_t.jpg", OrderIndex = 1, Title = "Sea", Caption = "The sea at dawn", CultureCode = "en-US", DefaultCultureCode = "en-US", IsDefaultImage = true });
            TypeImageService.AddTypeImage(new TypeImageInfo { PortalID = 0, ArchiveID = d.Image, FileName = "Images/hill.jpg", Thumnail = "/Portals/0/Images/hill_t.jpg", OrderIndex = 2, Title = "Hill", Caption = "A green hill", CultureCode = "en-US", DefaultCultureCode = "en-US" });
            TypeDocumentController.AddTypeDocument(d.Document, 0, "Documents/report.pdf", "12 KB", "pdf", 0, now, DateTime.MinValue);
            TypeDocumentController.AddDownloadLink(new DownloadLinkInfo { ArcID = d.Document, PortalID = 0, LinkText = "Mirror one", LinkUrl = "http://mirror.example.com/report.pdf", OrderIndex = 1, CultureCode = "en-US", DefaultCultureCode = "en-US" });
            TypeVideoController.AddTypeVideo(new TypeVideoInfo { PortalID = 0, ArchiveID = d.Video, Path = "", FileName = "", VideoCover = "", ExternalUrl = "http://video.example.com/film", EmbedCode = "", VideoWidth = 640, VideoHeight = 360, HostedOtherServer = true });

            ContentTagHelpers.TagQueries.UpdateArchiveTags(d.First, "alpha" + d.Stamp + ", beta" + d.Stamp, "en-US");
            ContentTagHelpers.TagQueries.UpdateArchiveTags(d.Second, "alpha" + d.Stamp, "en-US");
            d.TagId = ContentTagHelpers.TagQueries.ListArchiveTags(d.Second, "en-US").Cast<TagInfo>().Single().TagId;
            DataProvider.Instance().AddComment(d.First, -1, "First", "Nice story", "Bob", true, "", "", now.AddHours(-1));
            DataProvider.Instance().AddComment(d.First, -1, "First", "Hidden spam", "Eve", false, "", "", now.AddHours(-1));

            _seed = typeof(Data).GetFields().Select(f => f.GetValue(d)).ToArray();
            return _seed;
        }

        /// <summary>The module's settings: the media content types (image, document, video), the pages of lists (and tags, and
        /// search), RSS and articles, plain (not friendly) links, a page size of 2.</summary>
        static void Settings(int[] ids)
        {
            foreach (var setting in new[] { Tuple.Create("ImageContentTypeId", ids[0]), Tuple.Create("DocumentContentTypeId", ids[1]), Tuple.Create("VideoContentTypeId", ids[2]) })
                CategoryAccess.SaveBlogModuleSetting(0, -1, setting.Item1, setting.Item2.ToString());
            DataCache.RemoveCache("IndivCMSModuleSettings_0");
            var settings = ModuleSettings.SettingsCache.GetOrCreate(0, -1);
            settings.SetContainerId(ids[3]);
            settings.SetPaneIndex(ids[3]);
            settings.SetModuleOrder(ids[4]);
            settings.SetParentId(ids[5]);
            settings.SetIsReadOnly(false);
            settings.SetItemsPerRow(2);
            settings.SetShowSocial(false);
            settings.UpdateSettings();
            DataCache.RemoveCache("IndivCMSModuleSettings_0");
            // the list page keeps the page size it first read with its own settings: another test's visit may have cached it
            DataCache.RemoveCache("CM_ListSettings_" + Store.Modules.First(m => m.TabID == ids[3]).TabModuleID);
        }

        static string Page(int tab, string query = "", Browser browser = null)
        {
            return (browser ?? new Browser()).Get("/Default.aspx?tabid=" + tab + query).Text;
        }

        // An anonymous visitor reads a public article: its template, its comments (approved only), its SEO title; the clicks count
        [Fact]
        public void AVisitorReadsAnArticleWithItsCommentsAndTheClickIsCounted()
        {
            int before = (int)Site.Run(typeof(DisplayTests), nameof(Clicks), D.First);
            string html = Page(D.ArticleTab, "&ArcId=" + D.First);
            Assert.Contains("<h1 class=\"cmTitle\">First story " + D.Stamp + "</h1>", html);
            Assert.Contains("<p>Hello readers</p>", html);
            Assert.Contains("Nice story", html);
            Assert.DoesNotContain("Hidden spam", html);
            Assert.Matches("<title>\\s*First story " + D.Stamp + " \\| GalvaRio 1\\s*</title>", html);
            // the page says it is UTF-8, so a browser reads it, and posts its forms, as UTF-8
            Assert.Contains("charset=UTF-8", html);
            Assert.Equal(before + 1, (int)Site.Run(typeof(DisplayTests), nameof(Clicks), D.First));
        }

        static int Clicks(int arcId)
        {
            InSite.Context();
            return new ArchiveController().GetArchive(0, arcId, true, "en-US", true).Click;
        }

        [Fact]
        public void AnArticleIsShownByTheTemplateOfItsContentType()
        {
            string gallery = Page(D.ArticleTab, "&ArcId=" + D.Image);
            Assert.Contains("cmGallery", gallery);
            Assert.Contains("/Portals/0/Images/sea_t.jpg", gallery);
            Assert.Contains("The sea at dawn", gallery);
            string document = Page(D.ArticleTab, "&ArcId=" + D.Document);
            Assert.Contains("href=\"/Portals/0/Documents/report.pdf\"", document);
            Assert.Contains("<a href=\"http://mirror.example.com/report.pdf\">Mirror one</a>", document);
            string video = Page(D.ArticleTab, "&ArcId=" + D.Video);
            Assert.Contains("SRC=\"http://video.example.com/film\"", video);
            Assert.DoesNotContain("[PLAYER]", video);
            // a video kept on the site plays in the player of its file's kind
            Site.Run(typeof(DisplayTests), nameof(VideoHostedHere), D.Video, true);
            try
            {
                Assert.Contains("/Portals/0/App_FlowPlayermp4/flowplayer-mp4.swf", Page(D.ArticleTab, "&ArcId=" + D.Video));
            }
            finally
            {
                Site.Run(typeof(DisplayTests), nameof(VideoHostedHere), D.Video, false);
            }
        }

        static void VideoHostedHere(int arcId, bool here)
        {
            InSite.Context();
            var video = TypeVideoController.GetTypeVideo(0, arcId);
            video.HostedLocally = here;
            video.HostedOtherServer = !here;
            video.FileName = here ? "Videos/film.mp4" : "";
            TypeVideoController.UpdateTypeVideo(video);
        }

        [Fact]
        public void ALongArticleIsReadPageByPage()
        {
            string first = Page(D.ArticleTab, "&ArcId=" + D.Paged);
            Assert.Contains("Part one", first);
            Assert.DoesNotContain("Part two", first);
            var next = Regex.Match(first, "href=\"([^\"]*page=2[^\"]*)\"");
            Assert.True(next.Success, first);
            string second = new Browser().Get(System.Net.WebUtility.HtmlDecode(next.Groups[1].Value)).Text;
            Assert.Contains("Part two", second);
            Assert.DoesNotContain("Part one", second);
        }

        [Fact]
        public void OutsideItsPublishWindowOrWithoutRightsAnArticleIsNotShown()
        {
            Assert.DoesNotContain("Not yet", Page(D.ArticleTab, "&ArcId=" + D.Future));
            Assert.DoesNotContain("Not yet", Page(D.ArticleTab, "&ArcId=" + D.Future, new Browser().SignIn("user", "dnnuser")));
            // an anonymous visitor gets the preview of an article of the members' category, a member reads it
            string preview = Page(D.ArticleTab, "&ArcId=" + D.Secret);
            Assert.Contains("cmPreview", preview);
            Assert.Contains("About Members story", preview);
            Assert.DoesNotContain("For members only", preview);
            Assert.Contains("For members only", Page(D.ArticleTab, "&ArcId=" + D.Secret, new Browser().SignIn("user", "dnnuser")));
        }

        [Fact]
        public void ACommentPostedByAVisitorIsShownUnderTheArticle()
        {
            var browser = new Browser();
            browser.Get("/Default.aspx?tabid=" + D.ArticleTab + "&ArcId=" + D.Second);
            browser.Submit("btnAddComment", new System.Collections.Generic.Dictionary<string, string> { { "txtAuthor", "Carl" }, { "txtComment", "Well said " + D.Stamp } });
            Assert.Contains("Well said " + D.Stamp, browser.Html);
            Assert.Contains("Carl", browser.Html);
        }

        // The document page's counting link adds a download
        [Fact]
        public void ADocumentDownloadIsCounted()
        {
            string page = Page(D.ArticleTab, "&ArcId=" + D.Document);
            string count = System.Net.WebUtility.HtmlDecode(Regex.Match(page, "id=\"cmCountDownload\" href=\"([^\"]*)\"").Groups[1].Value);
            Assert.Contains("ResourceId=Document", count);
            int before = (int)Site.Run(typeof(DisplayTests), nameof(Downloads), D.Document);
            string answer = new Browser().Get(count).Text;
            Assert.DoesNotContain("The yearly report", answer);
            Assert.Equal(before + 1, (int)Site.Run(typeof(DisplayTests), nameof(Downloads), D.Document));
        }

        static int Downloads(int arcId)
        {
            InSite.Context();
            return TypeDocumentController.GetTypeDocumentByArchiveId(arcId, 0).Clicks;
        }

        // The RSS page writes the category's articles as valid RSS
        [Fact]
        public void TheFeedListsACategorysPublishedArticlesAsRss()
        {
            var response = new Browser().Get("/Default.aspx?tabid=" + D.RssTab + "&rssMode=POST&POST=" + D.News);
            Assert.StartsWith("application/xml", response.Header("Content-Type"));
            var xml = new XmlDocument();
            xml.LoadXml(response.Text.Trim());
            var titles = xml.SelectNodes("/rss/channel/item/title").Cast<XmlNode>().Select(n => n.InnerText).ToList();
            Assert.Contains("First story " + D.Stamp, titles);
            Assert.Contains("Long story " + D.Stamp, titles);
            Assert.DoesNotContain("Future story " + D.Stamp, titles);
            Assert.DoesNotContain("Report " + D.Stamp, titles);
            Assert.Equal("News" + D.Stamp, xml.SelectSingleNode("/rss/channel/title").InnerText);
            Assert.Contains("ArcId=" + D.First, xml.SelectSingleNode("/rss/channel/item[title='First story " + D.Stamp + "']/link").InnerText);
        }

        // The tag cloud links each tag to the tag's list
        [Fact]
        public void TheTagCloudLinksEachTagToItsList()
        {
            string html = Page(D.TagsTab);
            var link = Regex.Match(html, "<a href=\"([^\"]*)\"[^>]*>alpha" + D.Stamp + "</a>");
            Assert.True(link.Success, html);
            Assert.Contains("TagId=" + D.TagId, link.Groups[1].Value);
            Assert.Contains("tabid=" + D.ListTab, link.Groups[1].Value, StringComparison.OrdinalIgnoreCase);
        }

        // The tokens of a content type's list fields show their values, formatted by the field's type, in the list and on the article page
        [Fact]
        public void ListFieldTokensShowTheirValuesInTheListAndOnTheArticlePage()
        {
            var ids = (int[])Site.Run(typeof(DisplayTests), nameof(FieldStory), D.ListTab, D.ArticleTab, D.Stamp);
            // a token of a text field the type does not have shows nothing; a picture at a secure address is shown from there
            const string shown = "<span class=\"cmFields\">First edition | 120 | 12.5 | 2025-03-01 | Yes |  | https://img.example.com/field.png</span>";
            string list = Page(D.ListTab, "&CategoryId=" + ids[0]);
            Assert.Contains(shown, list);
            // an article whose link is a secure address is linked to as it is
            Assert.Contains("href=\"https://news.example.com/field-story\"", list);
            Assert.Contains(shown, Page(D.ArticleTab, "&ArcId=" + ids[1]));
        }

        /// <summary>A category of a type with list fields whose list and detail templates (the default ones, kept with the site's
        /// files) show the fields' tokens, and an article with the fields filled in.</summary>
        static int[] FieldStory(int listTab, int articleTab, string stamp)
        {
            InSite.Context();
            const string tokens = "<span class=\"cmFields\">[archive:st2h1] | [archive:si1] | [archive:sfl1] | [archive:sdt1|yyyy-MM-dd] | [archive:sb1] | [archive:stx] | [archive:litpic]</span>";
            string folder = System.Web.Hosting.HostingEnvironment.MapPath("~/Portals/0/FieldTemplates/");
            System.IO.Directory.CreateDirectory(folder);
            foreach (var template in new[] { "List/ArchiveList.ascx", "Detail/ArchiveDetail.ascx" })
                System.IO.File.WriteAllText(folder + System.IO.Path.GetFileName(template), System.IO.File.ReadAllText(System.Web.Hosting.HostingEnvironment.MapPath("~/DesktopModules/ContentManager/Templates/Default/" + template))
                    .Replace("[archive:title]</a></h3>", "[archive:title]</a></h3>" + tokens).Replace("[archive:title]</h1>", "[archive:title]</h1>" + tokens));
            var type = ContentTypeController.GetContentType(NewType("Fields" + stamp, "ArchiveDetail.ascx", -1), 0, "en-US", true);
            type.ListTemplate = "~/Portals/0/FieldTemplates/ArchiveList.ascx";
            type.DetailTemplate = "~/Portals/0/FieldTemplates/ArchiveDetail.ascx";
            ContentTypeController.UpdateContentType(type, false);
            var defs = new[] { new[] { "Edition", ArchiveInfo.TextSingleLineType, "ST2H1" }, new[] { "Pages", ArchiveInfo.IntegerType, "SI1" }, new[] { "Price", ArchiveInfo.FloatType, "SFl1" }, new[] { "Issued", ArchiveInfo.DateType, "SDT1" }, new[] { "Boxed", ArchiveInfo.TrueFalseType, "SB1" } };
            var values = new object[] { "First edition", 120, 12.5, new DateTime(2025, 3, 1, 12, 0, 0), true };
            int category = NewCategory("Fields" + stamp, type.TypeId, true, listTab, articleTab, -1);
            var archive = new ArchiveController().GetArchive(0, NewArticle(category, type.TypeId, "Field story " + stamp, "<p>Fields</p>", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(30), articleTab), true, "en-US", true);
            for (int i = 0; i < defs.Length; i++)
            {
                new ContentTypeFieldDefController().AddTypeField(type.TypeId, 0, defs[i][0], "", defs[i][0], "en-US", "en-US", defs[i][2], false, false, true, true, false, "", "", defs[i][0], defs[i][1], "", 0);
                archive.SetPropertyValue(defs[i][2], values[i]);
            }
            archive.PermaLink = "https://news.example.com/field-story";
            archive.Litpic = "https://img.example.com/field.png";
            new ArchiveController().UpdateArchive(archive, 5, false);
            return new[] { category, archive.ArcId };
        }

        // A category's list, paged by the module's page size, by tag and by search text; without rights the preview
        [Fact]
        public void ACategorysArticlesAreListedPageByPage()
        {
            string first = Page(D.ListTab, "&CategoryId=" + D.News);
            Assert.Contains("Long story " + D.Stamp, first);
            Assert.Contains("Second story " + D.Stamp, first);
            Assert.DoesNotContain("First story " + D.Stamp, first);
            Assert.DoesNotContain("Future story " + D.Stamp, first);
            var next = Regex.Match(first, "href=\"([^\"]*page=2[^\"]*)\"");
            Assert.True(next.Success, first);
            string second = new Browser().Get(System.Net.WebUtility.HtmlDecode(next.Groups[1].Value)).Text;
            Assert.Contains("First story " + D.Stamp, second);
            Assert.DoesNotContain("Long story " + D.Stamp, second);
            // a category that is not there lists nothing, and is no error
            Assert.Equal(200, new Browser().Get("/Default.aspx?tabid=" + D.ListTab + "&CategoryId=987654321").Status);
        }

        [Fact]
        public void ArticlesAreListedByTagAndBySearchText()
        {
            string tagged = Page(D.ListTab, "&TagId=" + D.TagId);
            Assert.Contains("First story " + D.Stamp, tagged);
            Assert.Contains("Second story " + D.Stamp, tagged);
            Assert.DoesNotContain("Long story " + D.Stamp, tagged);
            string found = Page(D.ListTab, "&searchText=Gallery");
            Assert.Contains("Gallery story " + D.Stamp, found);
            Assert.DoesNotContain("Report " + D.Stamp, found);
        }

        // Three articles of a tag are listed two a page, the next link keeps the tag; the list's feed link gives the tag's feed
        [Fact]
        public void ATagsArticlesArePagedAndItsFeedLinkGivesTheirFeed()
        {
            var three = new[] { "Gallery story " + D.Stamp, "Report " + D.Stamp, "Film " + D.Stamp };
            int tag = (int)Site.Run(typeof(DisplayTests), nameof(TagThree), "sailing" + D.Stamp, new[] { D.Image, D.Document, D.Video });
            string first = Page(D.ListTab, "&TagId=" + tag);
            Assert.Contains("Page 1 of 2", first);
            string second = new Browser().Get(Link(first, "page=2")).Text;
            Assert.Equal(2, three.Count(t => first.Contains(t)));
            Assert.Equal(three.Single(t => !first.Contains(t)), three.Single(t => second.Contains(t)));
            var feed = new Browser().Get(Link(first, "rssMode=POST"));
            Assert.StartsWith("application/xml", feed.Header("Content-Type"));
            var xml = new XmlDocument();
            xml.LoadXml(feed.Text.Trim());
            Assert.Equal(three.OrderBy(t => t), xml.SelectNodes("/rss/channel/item/title").Cast<XmlNode>().Select(n => n.InnerText).OrderBy(t => t));
        }

        /// <summary>The page's first link whose url holds the text, as a path and query.</summary>
        static string Link(string html, string part)
        {
            var link = Regex.Match(html, "href=\"([^\"]*" + Regex.Escape(part) + "[^\"]*)\"");
            Assert.True(link.Success, html);
            return new Uri(new Uri("http://localhost"), System.Net.WebUtility.HtmlDecode(link.Groups[1].Value)).PathAndQuery;
        }

        static int TagThree(string tag, int[] arcIds)
        {
            InSite.Context();
            foreach (int arcId in arcIds)
                ContentTagHelpers.TagQueries.UpdateArchiveTags(arcId, tag, "en-US");
            return ContentTagHelpers.TagQueries.ListArchiveTags(arcIds[0], "en-US").Cast<TagInfo>().Single().TagId;
        }

        // A search's next page keeps the search
        [Fact]
        public void ASearchsNextPageKeepsTheSearch()
        {
            string first = Page(D.ListTab, "&searchText=" + D.Stamp);
            string next = Link(first, "page=2");
            Assert.Contains("searchText=" + D.Stamp, next);
            string second = new Browser().Get(next).Text;
            Assert.Contains("Page 2 of", second);
            Assert.Contains(D.Stamp + "</a></h3>", second);
        }

        // The list and article pages the first run makes (each also holding the RSS module) show the category's list and
        // the article, and the list's feed link gives the category's feed from the RSS page the first run makes
        [Fact]
        public void TheFirstRunsListAndArticlePagesShowTheListAndTheArticle()
        {
            Site.Run(typeof(InfraTests), "KeepPortal", true);
            try
            {
                int news = D.News; // the data, and the settings it makes, before the first run sets the pages
                var pages = (int[])Site.Run(typeof(DisplayTests), nameof(FirstRun));
                string list = Page(pages[0], "&CategoryId=" + news);
                Assert.Contains("Long story " + D.Stamp, list);
                Assert.Contains("<p>Hello readers</p>", Page(pages[1], "&ArcId=" + D.First));
                string feed = Link(list, "rssMode=POST");
                Assert.Contains("tabid=" + pages[2] + "&", feed);
                var rss = new Browser().Get(feed);
                Assert.StartsWith("application/xml", rss.Header("Content-Type"));
                Assert.Contains("<title>News" + D.Stamp + "</title>", rss.Text);
            }
            finally
            {
                Site.Run(typeof(InfraTests), "KeepPortal", false);
            }
        }

        // The types the first run makes name their templates in folders under Templates/DefaultTypes (News), or none (General
        // Content: the module's Default ones); a category of each shows its list and its article
        [Fact]
        public void TheFirstRunsTypesShowTheirListsAndArticles()
        {
            var ids = (int[])Site.Run(typeof(DisplayTests), nameof(FirstRunTypes), D.Stamp, D.ListTab, D.ArticleTab);
            for (int i = 0; i < ids.Length; i += 2)
            {
                Assert.Contains("Typed story " + D.Stamp, Page(D.ListTab, "&CategoryId=" + ids[i]));
                Assert.Contains("<p>Typed</p>", Page(D.ArticleTab, "&ArcId=" + ids[i + 1]));
            }
        }

        /// <summary>A News and a General Content type with their templates as the first run names them, each with a category and an
        /// article: category and article ids.</summary>
        static int[] FirstRunTypes(string stamp, int listTab, int articleTab)
        {
            InSite.Context();
            var ids = new List<int>();
            foreach (var t in new[] { new[] { "News", "SimpleListingRoundCornerBoxes.ascx", "NewsSimpleDetail.ascx" }, new[] { "GeneralContent", "", "" } })
            {
                int type = NewType(t[0] + stamp, "", -3, s => { s.TemplateDirectory = "DefaultTypes/" + t[0]; s.ListTemplate = t[1]; s.DetailTemplate = t[2]; s.UnauthorizedListTemplate = "SimpleListing.ascx"; s.UnauthorizedDetailTemplate = "SimpleDetail.ascx"; });
                ids.Add(NewCategory("Typed" + t[0] + stamp, type, true, listTab, articleTab));
                ids.Add(NewArticle(ids.Last(), type, "Typed story " + stamp, "<p>Typed</p>", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(30), articleTab));
            }
            return ids.ToArray();
        }

        /// <summary>The module's upgrade on a portal whose module options name none of its pages yet (a fresh install): returns the
        /// list, article and RSS pages it makes.</summary>
        static int[] FirstRun()
        {
            InSite.Context();
            var settings = ModuleSettings.SettingsCache.GetOrCreate(0, -1);
            foreach (Action<int> unset in new Action<int>[] { settings.SetDisplayOrder, settings.SetParentId, settings.SetContainerId, settings.SetModuleOrder, settings.SetPaneIndex })
                unset(-1);
            settings.UpdateSettings();
            DataCache.RemoveCache("IndivCMSModuleSettings_0");
            DnnHost.Installer.Upgrade();
            InSite.Context();
            DataCache.RemoveCache("IndivCMSModuleSettings_0");
            settings = ModuleSettings.SettingsCache.GetOrCreate(0, -1);
            return new[] { settings.GetDisplayOrder(), settings.GetParentId(), settings.GetModuleOrder() };
        }

        // A manager reads the article page's edit link by its text
        [Fact]
        public void AManagerSeesTheArticlesEditLink()
        {
            string html = Page(D.ArticleTab, "&ArcId=" + D.First, new Browser().SignIn("admin", "dnnadmin"));
            Assert.Matches("<a id=\"[^\"]*lnkEditArchive\" href=\"[^\"]*ctl=EditArchive[^\"]*\">Edit</a>", html);
        }

        // On the picture, document and video templates and on a list row, a manager's edit link reads 'Edit' and opens
        // the editor of that module (behind its gate)
        [Fact]
        public void AManagersEditLinkOnEachTemplateAndListRowReadsEditAndOpensTheEditor()
        {
            var admin = new Browser().SignIn("admin", "dnnadmin");
            foreach (string html in new[] { Page(D.ArticleTab, "&ArcId=" + D.Image, admin), Page(D.ArticleTab, "&ArcId=" + D.Document, admin), Page(D.ArticleTab, "&ArcId=" + D.Video, admin), Page(D.ListTab, "&CategoryId=" + D.News, admin) })
            {
                Assert.Matches("<a id=\"[^\"]*EditArchive\" href=\"[^\"]*ctl=EditArchive[^\"]*\">Edit</a>", html);
                string editor = admin.Get(Link(html, "ctl=EditArchive")).Text;
                Assert.Contains("No licence is installed", editor);
                Assert.Contains("arcTitle", editor);
            }
        }

        // From page 2 of a tag's list and of a search's list, the pager's link to page 1 answers with page 1
        [Fact]
        public void FromPageTwoOfATagsAndASearchsListThePagerLeadsBack()
        {
            int tag = (int)Site.Run(typeof(DisplayTests), nameof(TagThree), "sailing" + D.Stamp, new[] { D.Image, D.Document, D.Video });
            foreach (string list in new[] { "&TagId=" + tag, "&searchText=" + D.Stamp })
            {
                string second = new Browser().Get(Link(Page(D.ListTab, list), "page=2")).Text;
                Assert.Contains("Page 1 of", new Browser().Get(Link(second, "page=1")).Text);
            }
        }

        [Fact]
        public void WithoutRightsAVisitorSeesTheCategorysPreviewAndAMemberItsArticles()
        {
            string anonymous = Page(D.ListTab, "&CategoryId=" + D.Members);
            Assert.Contains("Sign in to see the articles of this category.", anonymous);
            Assert.DoesNotContain("Members story " + D.Stamp, anonymous);
            Assert.Contains("Members story " + D.Stamp, Page(D.ListTab, "&CategoryId=" + D.Members, new Browser().SignIn("user", "dnnuser")));
        }

        // The special list shows one tab per stored tab setting, each with its category's articles in its template
        [Fact]
        public void TheSpecialListShowsEachTabWithItsCategorysArticles()
        {
            Site.Run(typeof(DisplayTests), nameof(SpecialTabs), D.SpecialModule, D.News, D.Gallery);
            string html = Page(D.SpecialTab, "&cid=" + D.News);
            Assert.Contains("<a href='#'>Latest</a><a href='#'>Pictures</a><a href='#'>Asked</a>", html);
            Assert.Contains("Long story " + D.Stamp, html);
            Assert.Contains("Gallery story " + D.Stamp, html);
            Assert.Contains("hiddentabContent", html);
            Assert.DoesNotContain("Report " + D.Stamp, html);
            // the asked tab's article may be gone: the list still shows
            Assert.Contains("Long story " + D.Stamp, Page(D.SpecialTab, "&aid=" + int.MaxValue));
        }

        static void SpecialTabs(int tabModuleId, int news, int gallery)
        {
            InSite.Context();
            var cache = ModuleSettingsCache.TabModuleSettingsCache.GetCachedSettings(0, -1, tabModuleId);
            cache.SerializedTabs = string.Join("|", new[]
            {
                new Components.Settings.TabSettingsInfo { TabName = "Latest", OrderIndex = 1, CategoryId = news.ToString(), ListCount = 5, TemplateDirectory = "Default", TemplateFileName = "SpecialList.ascx" }.ToJsonString(),
                new Components.Settings.TabSettingsInfo { TabName = "Pictures", OrderIndex = 2, CategoryId = gallery.ToString(), ListCount = 5, TemplateDirectory = "Default", TemplateFileName = "SpecialList.ascx" }.ToJsonString(),
                // the category the request asks for
                new Components.Settings.TabSettingsInfo { TabName = "Asked", OrderIndex = 3, CategoryId = "-2", ListCount = 5, TemplateDirectory = "Default", TemplateFileName = "SpecialList.ascx" }.ToJsonString()
            });
            cache.UpdateSettings();
        }

        // A list request naming one article (SingleArchive) answers with that article's feed
        [Fact]
        public void AListRequestForOneArticleAnswersWithItsFeed()
        {
            var response = new Browser().Get("/Default.aspx?tabid=" + D.ListTab + "&SingleArchive=" + D.First);
            Assert.StartsWith("application/xml", response.Header("Content-Type"));
            var xml = new XmlDocument();
            xml.LoadXml(response.Text.Trim());
            Assert.Equal(new[] { "First story " + D.Stamp }, xml.SelectNodes("/rss/channel/item/title").Cast<XmlNode>().Select(n => n.InnerText).ToArray());
        }

        // A SharePoint library's documents are listed with their file type's picture, and a document's link downloads it
        [Fact]
        public void ALibrarysDocumentsAreListedAndEachDownloadsFromTheList()
        {
            var library = SharePointTests.Make("dl");
            System.IO.File.WriteAllText(library.Path("F1/d.zip"), "delta");
            SharePointTests.WhileTyped(library, listTab =>
            {
                string list = Page(D.ListTab, "&CategoryId=" + library.LibCat);
                Assert.Contains("b.docx", list);
                Assert.Contains("a.txt", list);
                Assert.Contains("/DesktopModules/ContentManager/Images/SharePoint/docx.png", list);
                var link = Regex.Match(list, "href=\"([^\"]*mode=download[^\"]*b.docx)\"");
                Assert.True(link.Success, list);
                var file = new Browser().Get(System.Net.WebUtility.HtmlDecode(link.Groups[1].Value));
                Assert.StartsWith("application/octet-stream", file.Header("Content-Type"));
                Assert.Contains("filename=b.docx", file.Header("Content-Disposition"));
                Assert.Equal("bravo", file.Text);
                // a file of a type with no picture of its own is listed too
                Assert.Contains("d.zip", Page(D.ListTab, "&CategoryId=" + library.LibCat + "&page=2"));
            });
        }

        // "All Users" (role -1) may view the category and its content type: an anonymous visitor reads and lists its articles
        [Fact]
        public void AnAllUsersViewRightLetsAnAnonymousVisitorRead()
        {
            string article = Page(D.ArticleTab, "&ArcId=" + D.OpenStory);
            Assert.Contains("<p>For everybody</p>", article);
            Assert.DoesNotContain("cmPreview", article);
            Assert.Contains("Open story " + D.Stamp, Page(D.ListTab, "&CategoryId=" + D.Open));
        }

        [Fact]
        public void AllUsersPermissionsOfCategoriesContentTypesAndArticlesReadBackAsAllUsers()
        {
            Assert.Equal(new[] { "-1 All Users", "-1 All Users", "-1 All Users" }, (string[])Site.Run(typeof(DisplayTests), nameof(AllUsers), D.Open, D.OpenStory));
        }

        static string[] AllUsers(int categoryId, int arcId)
        {
            InSite.Context();
            var archive = new ArchiveController().GetArchive(0, arcId, true, "en-US", true);
            var view = Permission(CBO.FillCollection(ArchivePermissionProvider.Instance().GetPermissionsByArchive(), typeof(PermissionInfo)), "VIEW");
            archive.ArchivePermissions.Add(new ArchivePermissionInfo(view) { RoleID = -1, RoleName = "All Users", AllowAccess = true });
            ArchivePermissionProvider.Instance().SaveArchivePermissions(archive);
            Func<PermissionInfoBase, string> role = p => p.RoleID + " " + p.RoleName;
            return new[]
            {
                role(CategoryPermissionController.GetCategoryPermissions(categoryId, 0).Cast<CategoryPermissionInfo>().Single(p => p.RoleID != 1)),
                role(ContentTypePermissionController.GetContentTypePermissions(archive.ContentTypeId, 0).Cast<ContentTypePermissionInfo>().Single(p => p.RoleID != 1)),
                role(ArchivePermissionController.GetArchivePermissions(arcId, 0).Cast<ArchivePermissionInfo>().Single())
            };
        }

        // Behind the licence gate, the special list's settings add a tab, saved on Update, whose articles the special list shows
        [Fact]
        public void SpecialListSettingsAddATabTheSpecialListShows()
        {
            string styles = System.IO.Path.Combine(Site.Root, "DesktopModules", "ContentManager", "TemplateEditor", "additional.css"), kept = System.IO.File.ReadAllText(styles);
            try
            {
                // the user's part of the styles starts empty: Update fills it
                System.IO.File.WriteAllText(styles, "/*Start User's CSS*//* End of Users's CSS */");
                AddSpecialTab();
                Assert.Contains("/*Start User's CSS*/.cmSpecialList li { color: red; }/* End of Users's CSS */", System.IO.File.ReadAllText(styles));
            }
            finally { System.IO.File.WriteAllText(styles, kept); }
        }

        void AddSpecialTab()
        {
            Site.Run(typeof(DisplayTests), nameof(NoTabs), D.SpecialModule);
            var browser = new Browser().SignIn("admin", "dnnadmin");
            browser.Get("/Default.aspx?tabid=" + D.SpecialTab + "&mid=" + D.SpecialModule + "&ctl=Settings");
            Assert.StartsWith(LicenceTests.NoLicence, browser.Html);
            string folder = System.IO.Path.DirectorySeparatorChar + "Default";
            browser.Submit("ddlTemplateDirectory", Fields("ddlTemplateDirectory", folder));
            Assert.Contains("<option value=\"SpecialList.ascx\">", browser.Html);
            browser.Submit("cboTimeZone", Fields("cboTimeZone", "60"));
            string dateFormat = FirstDateFormat(browser.Html);
            browser.Submit("btnAddTab", Fields("txtTabName", "Top", "txtListCount", "3", "ddlFrontOrderField", "publishdate", "ddlFrontOrderMethod", "DESC",
                "ddlType", D.News.ToString(), "ddlTemplate", "SpecialList.ascx", "cboDateFormat", dateFormat));
            Assert.Contains(">Top</td>", browser.Html);
            browser.Submit("cmdUpdate", Fields("txtStyleSheet", ".cmSpecialList li { color: red; }"));

            Assert.Equal("Top 3 publishdate DESC " + D.News + " " + folder + " SpecialList.ascx 60 " + dateFormat, (string)Site.Run(typeof(DisplayTests), nameof(Tabs), D.SpecialModule));
            string list = Page(D.SpecialTab);
            Assert.Contains("Long story " + D.Stamp, list);
            Assert.Contains("First story " + D.Stamp, list);
            Assert.DoesNotContain("Gallery story " + D.Stamp, list);
        }

        static Dictionary<string, string> Fields(params string[] pairs)
        {
            var fields = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                fields[pairs[i]] = pairs[i + 1];
            return fields;
        }

        static string FirstDateFormat(string html)
        {
            var format = Regex.Match(html, "id=\"[^\"]*ModuleContent_cboDateFormat\">\\s*<option[^>]*value=\"([^\"]+)\"");
            Assert.True(format.Success, html);
            return System.Net.WebUtility.HtmlDecode(format.Groups[1].Value);
        }

        static void NoTabs(int tabModuleId)
        {
            InSite.Context();
            var cache = ModuleSettingsCache.TabModuleSettingsCache.GetCachedSettings(0, -1, tabModuleId);
            cache.SerializedTabs = "";
            cache.UpdateSettings();
        }

        static string Tabs(int tabModuleId)
        {
            InSite.Context();
            return string.Join(" | ", ModuleSettingsCache.TabModuleSettingsCache.GetCachedSettings(0, -1, tabModuleId).Tabs.Select(t => string.Join(" ",
                t.TabName, t.ListCount, t.Order, t.CategoryId, t.TemplateDirectory, t.TemplateFileName, t.TimeZone, t.DateFormat)));
        }

        // Behind the licence gate, the list's settings save the list's count, order, window, template, date format and style
        [Fact]
        public void RelatedListSettingsSaveTheListsFormatAndStyle()
        {
            string schema = System.IO.Path.Combine(Site.Root, "DesktopModules", "ContentManager", "TemplateEditor", "schema.css"), kept = System.IO.File.ReadAllText(schema);
            try
            {
                Site.Run(typeof(DisplayTests), nameof(NoTabs), D.ListTab);
                var browser = new Browser().SignIn("admin", "dnnadmin");
                string settings = "/Default.aspx?tabid=" + D.ListTab + "&mid=" + D.ListTab + "&ctl=Settings";
                browser.Get(settings);
                Assert.StartsWith(LicenceTests.NoLicence, browser.Html);
                Assert.Contains(".cmRelated li { margin: 0 0 4px; }", browser.Html);
                string folder = System.IO.Path.DirectorySeparatorChar + "Default";
                browser.Submit("ddlTemplateDirectory", Fields("ddlTemplateDirectory", folder));
                Assert.Contains("<option value=\"RelatedList.ascx\">", browser.Html);
                browser.Submit("cboTimeZone", Fields("cboTimeZone", "60"));
                string dateFormat = FirstDateFormat(browser.Html);
                browser.Submit("cmdUpdate", Fields("txtListCount", "4", "ddlFrontOrderField", "title", "ddlFrontOrderMethod", "ASC", "chkNewWindow", "on",
                    "ddlTemplate", "RelatedList.ascx", "cboDateFormat", dateFormat, "txtStyleSheet", ".cmRelated li { color: green; }"));

                Assert.Equal(" 4 title ASC -1 " + folder + " RelatedList.ascx 60 " + dateFormat, (string)Site.Run(typeof(DisplayTests), nameof(Tabs), D.ListTab));
                Assert.Contains("/* BEGIN TEMPLATE STYLE */.cmRelated li { color: green; }/* END TEMPLATE STYLE */", System.IO.File.ReadAllText(schema));
                Assert.Contains(".cmRelated li { color: green; }", browser.Get(settings).Text);
            }
            finally
            {
                System.IO.File.WriteAllText(schema, kept);
            }
        }

        // Behind the licence gate, the article page's settings save the time zone, culture, date format and template the article page uses
        [Fact]
        public void ArticleSettingsSaveTheDateFormatTheArticlePageShows()
        {
            var browser = new Browser().SignIn("admin", "dnnadmin");
            Assert.StartsWith(LicenceTests.NoLicence, browser.Get("/Default.aspx?tabid=" + D.ArticleTab + "&mid=" + D.ArticleTab + "&ctl=Settings").Text);
            var kept = (System.Collections.Hashtable)Site.Run(typeof(DisplayTests), nameof(ArticleSettings), D.ArticleTab, null);
            try
            {
                var saved = (System.Collections.Hashtable)Site.Run(typeof(DisplayTests), nameof(ArticleSettings), D.ArticleTab, new[] { "60", "en-US", "s", "Default", "ArchiveDetail.ascx" });
                string folder = System.IO.Path.DirectorySeparatorChar + "Default";
                Assert.Equal(new[] { "60", "en-US", "s", folder, "ArchiveDetail.ascx" }, new[] { "tabId", "displayTab", "filterTags", "archiveTitle", "archiveLink" }.Select(k => (string)saved[k]).ToArray());
                var published = (DateTime)Site.Run(typeof(DisplayTests), nameof(Published), D.First);
                Assert.Contains(published.ToUniversalTime().AddMinutes(60).ToString("s"), Page(D.ArticleTab, "&ArcId=" + D.First));
            }
            finally
            {
                Site.Run(typeof(DisplayTests), nameof(RestoreSettings), D.ArticleTab, kept);
            }
        }

        static DateTime Published(int arcId)
        {
            InSite.Context();
            return new ArchiveController().GetArchive(0, arcId, true, "en-US", true).PubDate;
        }

        /// <summary>Without values: the tab-module settings as they are. With values (time zone, culture, date format, template folder and
        /// file): the article settings' code once the gate has passed (its time zones and cultures, then the date formats of the chosen ones)
        /// fills its form with them and saves it; returns the tab-module settings after.</summary>
        static System.Collections.Hashtable ArticleSettings(int tab, string[] values)
        {
            InSite.Context(tab);
            if (values != null)
                new SettingsPage { Work = page => SaveArticleSettings(page, tab, values) }.ProcessRequest(InSite.Context(tab));
            return new System.Collections.Hashtable(DotNetNuke.Entities.Modules.ModuleController.Instance.GetTabModuleSettings(tab));
        }

        static void SaveArticleSettings(System.Web.UI.Page page, int tab, string[] values)
        {
            var settings = (ArchiveSettings)page.LoadControl("~/DesktopModules/ContentManager/ArchiveSettings.ascx");
            settings.ModuleConfiguration = DotNetNuke.Entities.Modules.ModuleController.Instance.GetModule(tab, tab);
            settings.Page = page;
            settings.LoadSettings();
            Func<string, System.Web.UI.WebControls.DropDownList> list = id => (System.Web.UI.WebControls.DropDownList)settings.FindControl(id);
            DotNetNuke.Services.Localization.Localization.LoadTimeZoneDropDownList(list("cboTimeZone"), "en-US", values[0]);
            DotNetNuke.Services.Localization.Localization.LoadCultureDropDownList(list("cboCulture"), DotNetNuke.Services.Localization.CultureDropDownTypes.NativeName, values[1]);
            Call(settings, "BindDateFormats");
            list("cboDateFormat").SelectedValue = values[2];
            list("ddlTemplateDirectory").SelectedValue = System.IO.Path.DirectorySeparatorChar + values[3];
            Call(settings, "ddlTemplateDirectory_SelectedIndexChanged", null, EventArgs.Empty);
            list("ddlTemplate").SelectedValue = values[4];
            settings.UpdateSettings();
        }

        static void RestoreSettings(int tab, System.Collections.Hashtable kept)
        {
            InSite.Context(tab);
            var current = DotNetNuke.Entities.Modules.ModuleController.Instance.GetTabModuleSettings(tab);
            current.Clear();
            foreach (System.Collections.DictionaryEntry entry in kept)
                current[entry.Key] = entry.Value;
            DataCache.RemoveCache("CM_Settings_" + tab);
        }

        static void Call(object control, string method, params object[] arguments)
        {
            for (Type type = control.GetType(); type != null; type = type.BaseType)
            {
                var found = type.GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
                if (found != null) { found.Invoke(control, arguments); return; }
            }
            throw new MissingMethodException(control.GetType().Name, method);
        }

        /// <summary>A page that runs Work when it loads.</summary>
        public class SettingsPage : System.Web.UI.Page
        {
            public Action<System.Web.UI.Page> Work;

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                Work(this);
            }
        }
    }
}
