using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using CategoryData;
using ContentRendering;
using ContentServices;
using ContentTagHelpers;
using CustomFields;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Security;
using GalvaRio.ContentManager.Search;
using GalvaRio.ContentManager.TypeImages;
using GalvaRio.LicenceManager.Components.LicEntities;
using Xunit;

namespace GalvaRio.ContentManager.Tests
{
    /// <summary>The data layer on MariaDB (install.sql): each entity family written and read back through the
    /// module's own controllers, inside the site's domain (DataProvider.Instance() reads site/web.config).</summary>
    public class DataTests
    {
        [Fact]
        public void LicenceRecordIsAddedFoundByItsIdThenPaidThroughItsPaypalToken()
        {
            Site.Run(typeof(DataTests), nameof(LicenceRecords));
        }

        static void LicenceRecords()
        {
            var gateway = new LicenceGateway();
            string uniqueId = "LIC-" + Guid.NewGuid().ToString("N");
            var purchased = new DateTime(2026, 3, 1, 10, 30, 0);
            gateway.AddLicence(0, uniqueId, 7, "Licence5", "1.2", "MACHINE", "example.com", "Ann Smith", "ann@example.com", purchased,
                "GalvaRio", "Ann", "555", "FR", purchased, purchased.AddYears(1), purchased, "CM,LM", "12,13", true, 3, "<licence/>");

            var licence = gateway.FindLicenceByUniqueId(uniqueId);
            Assert.Equal(uniqueId, licence.ProductName);
            Assert.Equal(7, licence.ProductId);
            Assert.Equal("Licence5", licence.CustomerName);
            Assert.Equal("ann@example.com", licence.Edition);
            Assert.Equal(purchased.AddYears(1), licence.EndDate);
            Assert.Equal("CM,LM", licence.Status);
            Assert.True(licence.IsTrial);
            Assert.Equal(3, licence.UserCount);
            Assert.Equal("<licence/>", licence.LicenceKey);
            Assert.False(licence.IsActive);
            Assert.Null(gateway.FindLicenceByPaypalToken("EC-" + uniqueId));

            // as WhmcsPayment does: the PayPal token is kept on the record, then the record is found by it and paid
            licence.Remarks = "EC-" + uniqueId;
            gateway.UpdateLicence2(licence);
            var paying = gateway.FindLicenceByPaypalToken("EC-" + uniqueId);
            Assert.Equal(licence.LicenceId, paying.LicenceId);
            paying.IsActive = true;
            paying.Reference = "PayPal";
            gateway.UpdateLicence2(paying);
            var paid = gateway.FindLicenceByUniqueId(uniqueId);
            Assert.True(paid.IsActive);
            Assert.Equal("PayPal", paid.Reference);
            Assert.Equal("Licence5", paid.CustomerName);
        }

        static readonly Random Ids = new Random();

        static void Sql(string sql)
        {
            DotNetNuke.Data.DataProvider.Instance().ExecuteSQL(sql).Close();
        }

        [Fact]
        public void BannerImagesOfAModuleAreAddedInOrderFoundUpdatedAndDeleted()
        {
            Site.Run(typeof(DataTests), nameof(BannerImages));
        }

        static void BannerImages()
        {
            InSite.Context();
            int tabModuleId = Ids.Next(1000, 900000);
            Func<string, int, FlashImageInfo> image = (title, order) => new FlashImageInfo
            {
                TabModuleID = tabModuleId, PortalID = 0, LinkUrl = "http://example.com/" + title, OrderIndex = order, CultureCode = "en-US",
                DefaultCultureCode = "en-US", Title = title, Caption = title + " caption", ImageFileName = title + ".jpg",
                StartDate = new DateTime(2026, 1, 1), EndDate = new DateTime(2026, 12, 31)
            };
            int second = FlashBannerController.AddFlashBannerImage(image("Second", 2));
            int first = FlashBannerController.AddFlashBannerImage(image("First", 1));
            Assert.NotEqual(first, second);

            var images = FlashBannerController.GetFlashBannerImagesByTabModuleId(0, tabModuleId, "en-US");
            Assert.Equal(new[] { "First", "Second" }, images.Select(i => i.Title));
            Assert.Equal(new DateTime(2026, 12, 31), images[1].EndDate);

            // the uncached read finds the image by its id
            var found = FlashBannerController.GetFlashImageByImageId(0, tabModuleId, "en-US", second, true);
            Assert.Equal("Second", found.Title);
            found.Clicks += 1;
            Assert.True(FlashBannerController.UpdateFlashBannerImage(found));
            Assert.Equal(1, FlashBannerController.GetFlashImageByImageId(0, tabModuleId, "en-US", second, false).Clicks);

            FlashBannerController.DeleteFlashBannerImage(first);
            Assert.Equal(new[] { second }, FlashBannerController.GetFlashBannerImagesByTabModuleId(0, tabModuleId, "en-US").Select(i => i.ImageID));
        }

        [Fact]
        public void ArticleDocumentAndDownloadLinksAreStoredAndChanged()
        {
            Site.Run(typeof(DataTests), nameof(DocumentsAndLinks));
        }

        static void DocumentsAndLinks()
        {
            InSite.Context();
            int arcId = Ids.Next(1000, 900000);
            var uploaded = new DateTime(2026, 2, 3, 4, 5, 6);
            int documentId = TypeDocumentController.AddTypeDocument(arcId, 0, "report.pdf", "12 KB", "pdf", 0, uploaded, DateTime.MinValue);
            var document = TypeDocumentController.GetTypeDocumentByArchiveId(arcId, 0);
            Assert.Equal(documentId, document.DocumentID);
            Assert.Equal("report.pdf", document.FileName);
            Assert.Equal(uploaded, document.UploadTime);
            document.Clicks += 1;
            document.LastDownloadTime = uploaded.AddDays(1);
            TypeDocumentController.UpdateTypeDocument(document);
            document = TypeDocumentController.GetTypeDocumentByArchiveId(arcId, 0);
            Assert.Equal(1, document.Clicks);
            Assert.Equal(uploaded.AddDays(1), document.LastDownloadTime);

            int later = TypeDocumentController.AddDownloadLink(new DownloadLinkInfo { ArcID = arcId, PortalID = 0, LinkText = "Later", LinkUrl = "/b.zip", OrderIndex = 2, CultureCode = "en-US", DefaultCultureCode = "en-US" });
            int sooner = TypeDocumentController.AddDownloadLink(new DownloadLinkInfo { ArcID = arcId, PortalID = 0, LinkText = "Sooner", LinkUrl = "/a.zip", OrderIndex = 1, CultureCode = "en-US", DefaultCultureCode = "en-US" });
            Assert.Equal(new[] { sooner, later }, TypeDocumentController.GetDownloadLinksByArchiveId(arcId, "en-US", 0).Select(l => l.LinkID));
            var link = TypeDocumentController.GetDownloadLinkByLinkId(later, "en-US", 0);
            link.LinkText = "Latest";
            link.LinkUrl = "/c.zip";
            TypeDocumentController.UpdateDownloadLink(link);
            link = TypeDocumentController.GetDownloadLinkByLinkId(later, "en-US", 0);
            Assert.Equal("Latest", link.LinkText);
            Assert.Equal("/c.zip", link.LinkUrl);
            TypeDocumentController.DeleteDownloadLink(sooner);
            Assert.Single(TypeDocumentController.GetDownloadLinksByArchiveId(arcId, "en-US", 0));
        }

        [Fact]
        public void SyncronizingCopiesAnItemToTheEnabledCulturesThatLackItAndReadersFallBackToTheDefaultCulture()
        {
            Site.Run(typeof(DataTests), nameof(SyncronizeToCultures));
        }

        static void SyncronizeToCultures()
        {
            InSite.Context();
            int arcId = Ids.Next(1000, 900000);
            int linkId = TypeDocumentController.AddDownloadLink(new DownloadLinkInfo { ArcID = arcId, PortalID = 0, LinkText = "Download", LinkUrl = "/a.zip", CultureCode = "en-US", DefaultCultureCode = "en-US" });
            // a culture without its own text reads the default culture's
            var fallback = TypeDocumentController.GetDownloadLinkByLinkId(linkId, "fr-FR", 0);
            Assert.Equal("Download", fallback.LinkText);
            Assert.Equal("en-US", fallback.CultureCode);
            Sql("INSERT INTO FY_CMS_PortalLanguage (PortalID, CultureCode) VALUES (0, 'fr-FR')");
            try
            {
                TypeDocumentController.SyncronizeDownloadLink(TypeDocumentController.GetDownloadLinkByLinkId(linkId, "en-US", 0), false);
                var copy = TypeDocumentController.GetDownloadLinkByLinkId(linkId, "fr-FR", 0);
                Assert.Equal("fr-FR", copy.CultureCode);
                Assert.Equal("Download", copy.LinkText);
                // the copy is the French text from now on; syncronizing again keeps it
                copy.LinkText = "Télécharger";
                TypeDocumentController.UpdateDownloadLink(copy);
                TypeDocumentController.SyncronizeDownloadLink(TypeDocumentController.GetDownloadLinkByLinkId(linkId, "en-US", 0), false);
                Assert.Equal("Télécharger", TypeDocumentController.GetDownloadLinkByLinkId(linkId, "fr-FR", 0).LinkText);
                Assert.Equal("Download", TypeDocumentController.GetDownloadLinkByLinkId(linkId, "en-US", 0).LinkText);
            }
            finally
            {
                Sql("DELETE FROM FY_CMS_PortalLanguage WHERE CultureCode = 'fr-FR'");
            }
            // a culture no longer enabled loses its rows when asked to
            TypeDocumentController.SyncronizeDownloadLink(TypeDocumentController.GetDownloadLinkByLinkId(linkId, "en-US", 0), true);
            Assert.Equal("en-US", TypeDocumentController.GetDownloadLinkByLinkId(linkId, "fr-FR", 0).CultureCode);
        }

        [Fact]
        public void FieldOptionsOfAContentTypeAreAddedChangedAndDeleted()
        {
            Site.Run(typeof(DataTests), nameof(FieldOptions));
        }

        static void FieldOptions()
        {
            InSite.Context();
            int typeId = DataProvider.Instance().AddContentType("Product", "", false, 0, 0, -1, "/Product/", "en-US", "", "", -1, "", -1, "", "", -1, "", "", "", 0, true, 1);
            int fieldId = DataProvider.Instance().AddTypeField(typeId, 3, "Size", "", "", "en-US", "en-US", "T2H1", false, false, true, true, false, "", "", "Size", "", "", 0);
            int large = FieldOptionController.AddFieldOptionParts(fieldId, typeId, 0, "en-US", "en-US", "Large", "L", false, 2);
            int small = FieldOptionController.AddFieldOptionParts(fieldId, typeId, 0, "en-US", "en-US", "Small", "S", true, 1);
            var options = FieldOptionController.GetFieldOptions(fieldId, typeId, 0, "en-US");
            Assert.Equal(new[] { "Small", "Large" }, options.Select(o => o.OptionText));
            Assert.True(options[0].IsSelected);

            var option = FieldOptionController.GetFieldOption(fieldId, typeId, large, 0, "en-US");
            option.OptionText = "Extra large";
            option.OptionValue = "XL";
            FieldOptionController.UpdateFieldOptionInfo(option, typeId);
            option = FieldOptionController.GetFieldOption(fieldId, typeId, large, 0, "en-US");
            Assert.Equal("Extra large", option.OptionText);
            Assert.Equal("XL", option.OptionValue);

            FieldOptionController.DeleteFieldOptionById(fieldId, typeId, small, 0);
            Assert.Equal(new[] { large }, FieldOptionController.GetFieldOptions(fieldId, typeId, 0, "en-US").Select(o => o.FieldOptionID));
            FieldOptionController.DeleteFieldOptionsByDefinition(fieldId, typeId, 0);
            Assert.Empty(FieldOptionController.GetFieldOptions(fieldId, typeId, 0, "en-US"));
        }

        [Fact]
        public void ArticleVideoIsStoredAndChanged()
        {
            Site.Run(typeof(DataTests), nameof(Videos));
        }

        static void Videos()
        {
            InSite.Context();
            int arcId = Ids.Next(1000, 900000);
            var video = new TypeVideoInfo { PortalID = 0, ArchiveID = arcId, Path = "Videos/", FileName = "clip.mp4", VideoWidth = 640, VideoHeight = 360, HostedLocally = true };
            Assert.True(TypeVideoController.AddTypeVideo(video) > 0);
            video = TypeVideoController.GetTypeVideo(0, arcId);
            Assert.Equal("clip.mp4", video.FileName);
            Assert.True(video.HostedLocally);
            video.HostedLocally = false;
            video.HostedElsewhere = true;
            video.ExternalUrl = "http://video.example.com/clip";
            TypeVideoController.UpdateTypeVideo(video);
            video = TypeVideoController.GetTypeVideo(0, arcId);
            Assert.False(video.HostedLocally);
            Assert.Equal("http://video.example.com/clip", video.ExternalUrl);
            Assert.Equal(640, video.VideoWidth);
        }

        [Fact]
        public void CustomFieldValuesOfAnArticleAreKeptSharedAndPerCulture()
        {
            Site.Run(typeof(DataTests), nameof(CustomFields));
        }

        static void CustomFields()
        {
            InSite.Context();
            int arcId = Ids.Next(1000, 900000);
            Assert.True(CustomFieldController.UpdateCustomField3(arcId, 11, 0, "42"));
            Assert.True(CustomFieldController.UpdateCustomField3(arcId, 11, 0, "43"));
            Assert.True(CustomFieldController.UpdateCustomField3(arcId, 12, 0, "blue"));
            var shared = CustomFieldController.GetCustomFieldsByArchiveId(arcId, 0);
            Assert.Equal(2, shared.Count);
            Assert.Equal("43", shared[11].FieldValue);

            Assert.True(CustomFieldController.UpdateCustomLocalizedField2(arcId, 13, 0, "Hello", "en-US", "en-US"));
            Assert.True(CustomFieldController.UpdateCustomLocalizedField2(arcId, 14, 0, "Colour", "en-US", "en-US"));
            Assert.True(CustomFieldController.UpdateCustomLocalizedField2(arcId, 13, 0, "Bonjour", "fr-FR", "en-US"));
            var french = CustomFieldController.GetCustomLocalizedFieldsByArchiveId(arcId, 0, "fr-FR", "en-US");
            Assert.Equal("Bonjour", french[13].FieldValue);
            Assert.Equal("Colour", french[14].FieldValue);
            Assert.Equal("Hello", CustomFieldController.GetCustomLocalizedFieldsByArchiveId(arcId, 0, "en-US", "en-US")[13].FieldValue);
        }

        static int NewType(string name)
        {
            return ContentTypeController.AddContentType(new ContentTypeInfo { TypeName = name, PortalID = 0, CultureCode = "en-US", ParentId = -1, TypePath = "/" + name + "/", IsVisible = true });
        }

        static CategoryInfo NewCategory(string name, int typeId, int parentId)
        {
            var category = new CategoryInfo { CategoryName = name, PortalID = 0, ContentTypeId = typeId, ParentId = parentId, IsVisible = true, CultureCode = "en-US", CategoryPath = "/" + name };
            new CategoryController().CreateCategory(category);
            return category;
        }

        static ArchiveInfo NewArticle(int categoryId, int typeId, string title, bool published, string property = "", int clicks = 0)
        {
            var archive = new ArchiveInfo
            {
                PortalID = 0, CategoryId = categoryId, ContentTypeId = typeId, Title = title, ShortTitle = title, ArcContent = "<p>" + title + " text</p>",
                IsPublished = published, CultureCode = "en-US", DefaultCultureCode = "en-US", StartDate = new DateTime(2020, 1, 1), EndDate = new DateTime(9999, 12, 31),
                PubDate = new DateTime(2026, 1, 1), PublishedDate = new DateTime(2026, 1, 1), Property = property, Click = clicks
            };
            new ArchiveController().UpdateArchive(archive, 5, false);
            return archive;
        }

        [Fact]
        public void ContentTypesAreAddedFoundByIdAndNameChangedAndDeleted()
        {
            Site.Run(typeof(DataTests), nameof(ContentTypes));
        }

        static void ContentTypes()
        {
            InSite.Context();
            string name = "Type" + Ids.Next(1000, 900000);
            int typeId = NewType(name);
            var type = ContentTypeController.GetContentType(typeId, 0, "en-US", true);
            Assert.Equal(name, type.TypeName);
            Assert.Equal("/" + name + "/", type.TypePath);
            Assert.Equal(typeId, ContentTypeController.GetContentTypeByName(name, 0, "en-US").TypeId);
            type.TypeDescription = "Stories and news";
            type.DetailTemplate = "Detail.html";
            ContentTypeController.UpdateContentType(type, false);
            type = ContentTypeController.GetContentType(typeId, 0, "en-US", true);
            Assert.Equal("Stories and news", type.TypeDescription);
            Assert.Equal("Detail.html", type.DetailTemplate);
            Assert.Contains(ContentTypeController.GetContentTypeCollection(0, "en-US"), t => t.TypeId == typeId);
            ContentTypeController.DeleteContentType(type, DotNetNuke.Entities.Portals.PortalSettings.Current, 1);
            Assert.Null(ContentTypeController.GetContentType(typeId, 0, "en-US", true));
        }

        [Fact]
        public void FieldDefinitionsOfAContentTypeAreAddedChangedAndDeleted()
        {
            Site.Run(typeof(DataTests), nameof(FieldDefinitions));
        }

        static void FieldDefinitions()
        {
            InSite.Context();
            int typeId = NewType("Fields" + Ids.Next(1000, 900000));
            var fields = new ContentTypeFieldDefController();
            int fieldId = fields.AddTypeField(typeId, 0, "Price", "0", "The price", "en-US", "en-US", "T2H1", true, false, true, true, true, "^[0-9]+$", "[Price]", "Price", "TextBox", "", 0);
            fields.RemoveTypeFieldCache(0);
            var field = fields.GetTypeFieldsByType(typeId, 0, "en-US").Single();
            Assert.Equal(fieldId, field.FieldDefinitionID);
            Assert.Equal("Price", field.DisplayName);
            Assert.Equal("T2H1", field.ColumnName);
            Assert.True(field.IsSortable);
            field.DisplayName = "Unit price";
            fields.UpdateTypeField(field);
            fields.RemoveTypeFieldCache(0);
            Assert.Equal("Unit price", fields.GetTypeFieldsByFieldDefinitionId(fieldId, 0, "en-US").DisplayName);
            fields.DeleteTypeField(fieldId, 0);
            Assert.Empty(fields.GetTypeFieldsByType(typeId, 0, "en-US"));
        }

        [Fact]
        public void CategoriesAreCreatedWithTheirPathsOrderedAndDeleted()
        {
            Site.Run(typeof(DataTests), nameof(Categories));
        }

        static void Categories()
        {
            InSite.Context();
            var controller = new CategoryController();
            int typeId = NewType("Cats" + Ids.Next(1000, 900000));
            var parent = NewCategory("Parent" + Ids.Next(1000, 900000), typeId, -1);
            var first = NewCategory("First", typeId, parent.CategoryID);
            var second = NewCategory("Second", typeId, parent.CategoryID);
            var read = controller.GetCategory(first.CategoryID, 0, true, "en-US");
            Assert.Equal("First", read.CategoryName);
            Assert.Equal(parent.CategoryID, read.ParentId);
            Assert.Equal("/" + parent.CategoryID + "/" + first.CategoryID + "/", read.CateIDPath);
            Assert.Equal(2, controller.GetCategory(parent.CategoryID, 0, true, "en-US").ChildCategoryCount);

            first.CategoryOrder = 1;
            second.CategoryOrder = 2;
            controller.UpdateCategory(first, false, false);
            controller.UpdateCategory(second, false, false);
            Assert.Equal(new[] { first.CategoryID, second.CategoryID }, CategoryController.GetCategoriesByParent(parent.CategoryID, 0).Select(c => c.CategoryID));
            controller.MoveCategory(controller.GetCategory(second.CategoryID, 0, true, "en-US"), CategoryMoveOperation.Up);
            Assert.Equal(new[] { second.CategoryID, first.CategoryID }, CategoryController.GetCategoriesByParent(parent.CategoryID, 0).Select(c => c.CategoryID));

            second.CategoryName = "Renamed";
            second.SyndicationEmail = "news@example.com";
            controller.UpdateCategory(second, false, false);
            read = controller.GetCategory(second.CategoryID, 0, true, "en-US");
            Assert.Equal("Renamed", read.CategoryName);
            Assert.Equal("news@example.com", read.SyndicationEmail);
            controller.DeleteCategory(second.CategoryID, 0);
            Assert.Null(controller.GetCategory(second.CategoryID, 0, true, "en-US"));
        }

        [Fact]
        public void CategoryPermissionsAreSavedWithTheCategoryAndReadBack()
        {
            Site.Run(typeof(DataTests), nameof(CategoryPermissions));
        }

        static void CategoryPermissions()
        {
            InSite.Context();
            var category = new CategoryInfo { CategoryName = "Secret" + Ids.Next(1000, 900000), PortalID = 0, ContentTypeId = -1, ParentId = -1, IsVisible = true, CultureCode = "en-US" };
            category.CategoryPermissions.Add(new CategoryPermissionInfo { PermissionID = 101, PermissionKey = "VIEWCATEGORY", RoleID = 1, AllowAccess = true, UserID = -1 });
            category.CategoryPermissions.Add(new CategoryPermissionInfo { PermissionID = 104, PermissionKey = "EDITCATEGORY", RoleID = -1, AllowAccess = true, UserID = 3 });
            int categoryId = new CategoryController().CreateCategory(category);
            var permissions = CategoryPermissionProvider.Instance().GetCategoryPermissions(categoryId, 0);
            Assert.Equal(2, permissions.Count);
            var view = permissions.Cast<CategoryPermissionInfo>().Single(p => p.PermissionKey == "VIEWCATEGORY");
            Assert.Equal(1, view.RoleID);
            Assert.Equal(categoryId, view.CategoryID);
            Assert.Equal(3, permissions.Cast<CategoryPermissionInfo>().Single(p => p.PermissionKey == "EDITCATEGORY").UserID);
            Assert.Equal(9, DotNetNuke.Common.Utilities.CBO.FillCollection(CategoryPermissionProvider.Instance().GetPermissionsByCategory(), typeof(DotNetNuke.Security.Permissions.PermissionInfo)).Count);
        }

        [Fact]
        public void ArticlesKeepTheirVersionsAndReadersSeeTheNewestPublishedOne()
        {
            Site.Run(typeof(DataTests), nameof(ArticleVersions));
        }

        static void ArticleVersions()
        {
            InSite.Context();
            var controller = new ArchiveController();
            int typeId = NewType("Arts" + Ids.Next(1000, 900000));
            var category = NewCategory("Articles" + Ids.Next(1000, 900000), typeId, -1);
            var article = NewArticle(category.CategoryID, typeId, "First words", true);
            Assert.True(article.ArcId > 0);
            Assert.True(article.ItemId > 0);

            // a new draft version: readers still get the published one, editors the draft
            var draft = controller.GetArchive(0, article.ArcId, true, "en-US", true);
            Assert.Equal(category.CategoryName, draft.CategoryName);
            draft.Title = "Second words";
            draft.IsPublished = false;
            draft.HeadingTextGroup2Item1 = "shared field";
            draft.LabelTextGroup2Item1 = "language field";
            controller.UpdateArchive(draft, 2, true);
            Assert.Equal(article.ArcId, draft.ArcId);
            Assert.Equal("First words", controller.GetArchive(0, article.ArcId, false, "en-US", true).Title);
            var newest = controller.GetArchive(0, article.ArcId, true, "en-US", true);
            Assert.Equal("Second words", newest.Title);
            Assert.Equal("shared field", newest.HeadingTextGroup2Item1);
            Assert.Equal("language field", newest.LabelTextGroup2Item1);
            Assert.Equal(2, controller.GetArchives(0, article.ArcId, "en-US").Count);

            // a third version with two kept drops the oldest
            newest.Title = "Third words";
            newest.IsPublished = true;
            controller.UpdateArchive(newest, 2, true);
            var versions = controller.GetArchives(0, article.ArcId, "en-US");
            Assert.Equal(new[] { "Third words", "Second words" }, versions.Select(v => v.Title));
            Assert.Equal("Third words", controller.GetArchive(0, article.ArcId, false, "en-US", true).Title);

            // the version in place, the click counter, then the recycle bin and the end
            var current = controller.GetArchiveCategoryInfo(versions[0].ItemId);
            current.Summary = "in short";
            controller.UpdateArchive(current, 2, false);
            Assert.Equal("in short", controller.GetArchive(0, article.ArcId, false, "en-US", true).Summary);
            controller.UpdateClicks(article.ArcId);
            Assert.Equal(1, controller.GetArchive(0, article.ArcId, false, "en-US", true).Click);
            Assert.Single(CategoryController.GetList(0, category.CategoryID, -1, 1, 10, false, false, false, "en-US"));
            controller.RecycleArchive(controller.GetArchive(0, article.ArcId, true, "en-US", true));
            Assert.Empty(CategoryController.GetList(0, category.CategoryID, -1, 1, 10, false, false, true, "en-US"));
            Assert.Single(CategoryController.GetList(0, category.CategoryID, -1, 1, 10, true, false, true, "en-US"));
            controller.RemoveArchive(controller.GetArchive(0, article.ArcId, true, "en-US", true));
            Assert.Null(controller.GetArchive(0, article.ArcId, true, "en-US", true));
        }

        [Fact]
        public void ArticlesCarrySecondaryCategoriesRelationsAndImages()
        {
            Site.Run(typeof(DataTests), nameof(ArticleRelations));
        }

        static void ArticleRelations()
        {
            InSite.Context();
            var controller = new ArchiveController();
            int typeId = NewType("Rels" + Ids.Next(1000, 900000));
            var home = NewCategory("Home" + Ids.Next(1000, 900000), typeId, -1);
            var other = NewCategory("Other" + Ids.Next(1000, 900000), typeId, -1);
            var one = NewArticle(home.CategoryID, typeId, "One", true);
            var two = NewArticle(home.CategoryID, typeId, "Two", true);
            var three = NewArticle(home.CategoryID, typeId, "Three", true);

            controller.UpdateArchiveCategories(one.ArcId, other.CategoryID + ",");
            Assert.Equal(other.CategoryName, controller.GetViceCategories(one.ArcId, "en-US")[other.CategoryID].CategoryName);
            // an article shows in the lists of its secondary categories too
            Assert.Equal(new[] { "One" }, CategoryController.GetList(0, other.CategoryID, -1, 1, 10, false, false, false, "en-US").Select(a => a.Title));

            controller.UpdateArchiveRelations(one.ArcId, two.ArcId + ",", 1);
            controller.UpdateArchiveRelations(one.ArcId, three.ArcId + ",", 2);
            Assert.Equal(new[] { "Two", "Three" }, controller.GetRelatedArchives(one.ArcId, false, "en-US").Select(r => r.Title));
            // a two-way relation shows from the other side, a one-way one does not
            var fromThree = controller.GetRelatedArchives(three.ArcId, false, "en-US").Single();
            Assert.Equal(one.ArcId, fromThree.ArchiveId);
            Assert.Equal("One", fromThree.Title);
            Assert.Empty(controller.GetRelatedArchives(two.ArcId, false, "en-US"));

            controller.AddArchiveImage(0, one.ArcId, "photo.jpg", "/Portals/0/photo.jpg");
            var images = controller.GetArchiveImages(0, one.ArcId);
            Assert.Single(images);
        }

        [Fact]
        public void ArticleListsFilterAndSortAsTheSearchAndSortPanelsAskAndCountAlike()
        {
            Site.Run(typeof(DataTests), nameof(FilteredLists));
        }

        static void FilteredLists()
        {
            InSite.Context();
            int typeId = NewType("Search" + Ids.Next(1000, 900000));
            var category = NewCategory("Zoo" + Ids.Next(1000, 900000), typeId, -1);
            NewArticle(category.CategoryID, typeId, "Alpha zebra", true, "F,P", 7);
            NewArticle(category.CategoryID, typeId, "Beta zebra", true, "P", 2);
            NewArticle(category.CategoryID, typeId, "Gamma lion", true, "F", 9);
            var parameters = new Hashtable();
            // the advanced search form's condition and the sort panel's order
            string filter = CategoryAccess.BuildFilterClause(ref parameters, 0, typeId, " @[TypeID]=" + typeId + " @[Keyword]=zebra");
            string order = CategoryAccess.NormalizeCategoryPaths("title=desc");
            var module = new ContentManagerModuleBase();
            var page = module.FindArchives(0, category.CategoryID, 1, 10, order, filter, false, false, true, -1, "en-US").Cast<ArchiveInfo>();
            Assert.Equal(new[] { "Beta zebra", "Alpha zebra" }, page.Select(a => a.Title));
            Assert.Equal(2, CategoryController.GetArchiveCount(0, category.CategoryID, filter, false, false, true, -1));
            Assert.Equal(new[] { "Alpha zebra" }, module.FindArchives(0, category.CategoryID, 2, 1, order, filter, false, false, true, -1, "en-US").Cast<ArchiveInfo>().Select(a => a.Title));
            Assert.Equal("zebra", parameters["Keyword"]);

            filter = CategoryAccess.BuildFilterClause(ref parameters, 0, typeId, " @[Property]=F| @[Click]=8");
            Assert.Equal(new[] { "Gamma lion" }, module.FindArchives(0, category.CategoryID, 1, 10, CategoryAccess.NormalizeCategoryPaths("views_count=asc&title=asc"), filter, false, false, true, -1, "en-US").Cast<ArchiveInfo>().Select(a => a.Title));
            Assert.Equal(3, CategoryController.GetArchiveCount(0, category.CategoryID, "", false, false, true, -1));
            // a property that is no flag is left out of the filter
            Assert.Equal(2, CategoryController.GetArchiveCount(0, category.CategoryID, CategoryAccess.BuildFilterClause(ref parameters, 0, typeId, " @[Property]=F,X"), false, false, true, -1));
            // a field asked twice (a link's query string) is no error
            Assert.Equal(3, CategoryController.GetArchiveCount(0, category.CategoryID, CategoryAccess.BuildFilterClause(ref parameters, 0, typeId, " @[9]=a @[9]=b"), false, false, true, -1));
        }

        [Fact]
        public void KeywordAndPhraseSearchesFindPublishedArticlesAndCountAlike()
        {
            Site.Run(typeof(DataTests), nameof(Searches));
        }

        static void Searches()
        {
            InSite.Context();
            int typeId = NewType("Find" + Ids.Next(1000, 900000));
            var category = NewCategory("Finds" + Ids.Next(1000, 900000), typeId, -1);
            string word = "w" + Ids.Next(100000, 900000);
            NewArticle(category.CategoryID, typeId, "Red " + word + " apple", true);
            NewArticle(category.CategoryID, typeId, "Green " + word + " pear", true);
            NewArticle(category.CategoryID, typeId, "Red " + word + " draft", false);
            var searcher = new ArchiveSearcher();
            Assert.Equal(2, searcher.SearchByKeywordInPortal(0, word + " nothing", 10, 1, "en-US", false).Count);
            Assert.Equal(2, searcher.CountByKeywordInPortal(0, word + " nothing", "en-US", false));
            Assert.Equal(0, searcher.CountByPhraseInPortal(0, word + " nothing", "en-US", false));
            Assert.Equal(new[] { "Red " + word + " apple" }, searcher.SearchByPhraseByType(0, category.CategoryID, "red " + word, 10, 1, "en-US", false).Cast<ArchiveInfo>().Select(a => a.Title));
            Assert.Equal(2, searcher.CountByPhraseByType(0, category.CategoryID, "Red " + word, "en-US", true));
        }

        [Fact]
        public void TagsOfAnArticleAreKeptInStepWithItsTagListAndCounted()
        {
            Site.Run(typeof(DataTests), nameof(Tags));
        }

        static void Tags()
        {
            InSite.Context();
            int typeId = NewType("Tags" + Ids.Next(1000, 900000));
            var category = NewCategory("Tagged" + Ids.Next(1000, 900000), typeId, -1);
            var one = NewArticle(category.CategoryID, typeId, "Tagged one", true);
            var two = NewArticle(category.CategoryID, typeId, "Tagged two", true);
            string tag = "T" + Ids.Next(100000, 900000);
            TagQueries.UpdateArchiveTags(one.ArcId, tag + ", Common Tag", "en-US");
            TagQueries.UpdateArchiveTags(two.ArcId, tag, "en-US");
            Assert.Equal(new[] { "Common Tag", tag }, TagQueries.ListArchiveTags(one.ArcId, "en-US").Cast<TagInfo>().Select(t => t.Tag).OrderBy(t => t));
            Assert.Equal(tag + ", Common Tag", string.Join(", ", TagQueries.JoinArchiveTagNames(one.ArcId, "en-US").Split(new[] { ", " }, StringSplitOptions.None).OrderByDescending(t => t == tag)));
            var counted = TagQueries.ComputeTagWeights(0, "en-US").Cast<TagInfo>().Single(t => t.Tag == tag);
            Assert.Equal(2, counted.Cnt);
            Assert.Equal(tag, TagQueries.GetTag(counted.TagId, "en-US").Tag);
            // weights by the counts' spread: against a mean of 3 and a deviation of 2, a tag on five articles weighs 6 and one on one weighs 2
            string culture = "w" + Ids.Next(1000, 9999);
            for (int i = 0; i < 5; i++)
                TagQueries.UpdateArchiveTags(NewArticle(category.CategoryID, typeId, "Weighed " + i, true).ArcId, i == 0 ? "Rare, Frequent" : "Frequent", culture);
            Assert.Equal(new[] { 6, 2 }, TagQueries.ComputeTagWeights(0, culture).Cast<TagInfo>().OrderByDescending(t => t.Cnt).Select(t => t.Weight));
            Assert.Equal(new[] { "Tagged one", "Tagged two" }, CategoryController.GetArchivesByTag(0, counted.TagId, false, 1, 10).Select(a => a.Title).OrderBy(t => t));
            // a tag's slug loses its markup, whatever its case
            TagQueries.UpdateArchiveTags(two.ArcId, tag + ", <FONT color=red>Sale " + tag, "en-US");
            Assert.Equal("Sale " + tag, TagQueries.ListArchiveTags(two.ArcId, "en-US").Cast<TagInfo>().Single(t => t.Tag.EndsWith("Sale " + tag)).Slug);
            // a tag taken off the list leaves the article
            TagQueries.UpdateArchiveTags(one.ArcId, "Common Tag", "en-US");
            Assert.Equal(new[] { "Common Tag" }, TagQueries.ListArchiveTags(one.ArcId, "en-US").Cast<TagInfo>().Select(t => t.Tag));
        }

        [Fact]
        public void GalleryImagesOfAnArticleAreAddedChangedAndDeleted()
        {
            Site.Run(typeof(DataTests), nameof(GalleryImages));
        }

        static void GalleryImages()
        {
            InSite.Context();
            int arcId = Ids.Next(1000, 900000);
            var image = new TypeImageInfo { PortalID = 0, ArchiveID = arcId, FileName = "one.jpg", Thumnail = "one_t.jpg", OrderIndex = 2, Title = "One", Caption = "first", CultureCode = "en-US", DefaultCultureCode = "en-US", IntSetting1 = 5, LocalizedText2H1 = "local" };
            int one = TypeImageService.AddTypeImage(image);
            int two = TypeImageService.AddTypeImage(new TypeImageInfo { PortalID = 0, ArchiveID = arcId, FileName = "two.jpg", OrderIndex = 1, Title = "Two", CultureCode = "en-US", DefaultCultureCode = "en-US", IsDefaultImage = true });
            var images = TypeImageService.GetTypeImagesByArchiveId(arcId, 0, "en-US");
            Assert.Equal(new[] { two, one }, images.Select(i => i.ImageID));
            var first = images[1];
            Assert.Equal("first", first.Caption);
            Assert.Equal(5, first.IntSetting1);
            Assert.Equal("local", first.LocalizedText2H1);
            first.Title = "One again";
            first.FileName = "one-b.jpg";
            TypeImageService.UpdateTypeImage(first);
            var changed = TypeImageService.GetTypeImagesByArchiveId(arcId, 0, "en-US").Single(i => i.ImageID == one);
            Assert.Equal("One again", changed.Title);
            Assert.Equal("one-b.jpg", changed.FileName);
            TypeImageService.DeleteTypeImageByImageId(0, two);
            Assert.Single(TypeImageService.GetTypeImagesByArchiveId(arcId, 0, "en-US"));
            TypeImageService.DeleteTypeImagesByArchiveId(0, arcId);
            Assert.Empty(TypeImageService.GetTypeImagesByArchiveId(arcId, 0, "en-US"));
        }

        [Fact]
        public void ModuleSettingsAreSavedPerPortalAndTabAndReadBack()
        {
            Site.Run(typeof(DataTests), nameof(ModuleSettingsStore));
        }

        static void ModuleSettingsStore()
        {
            InSite.Context();
            int tabId = Ids.Next(1000, 900000);
            var settings = new ModuleSettings.SettingsCache(0, tabId);
            settings.SetPageSize(17);
            settings.SetMaxLength(480);
            settings.UpdateSettings();
            var read = new ModuleSettings.SettingsCache(0, tabId);
            Assert.Equal(17, read.GetPageSize());
            Assert.Equal(480, read.GetMaxLength());
            Assert.NotEqual(17, new ModuleSettings.SettingsCache(0, tabId + 1).GetPageSize());
        }

        [Fact]
        public void ArticleAndContentTypePermissionsAreSavedAndReadBack()
        {
            Site.Run(typeof(DataTests), nameof(ArticleAndTypePermissions));
        }

        static void ArticleAndTypePermissions()
        {
            InSite.Context();
            var type = new ContentTypeInfo { TypeName = "Guarded" + Ids.Next(1000, 900000), PortalID = 0, CultureCode = "en-US", ParentId = -1, IsVisible = true };
            type.ContentTypePermissions.Add(new ContentTypePermissionInfo { PermissionID = 301, PermissionKey = "VIEWTYPE", RoleID = 1, AllowAccess = true, UserID = -1 });
            int typeId = ContentTypeController.AddContentType(type);
            var typePermission = ContentTypePermissionProvider.Instance().GetContentTypePermissions(typeId, 0).Cast<ContentTypePermissionInfo>().Single();
            Assert.Equal(typeId, typePermission.TypeID);
            Assert.Equal("VIEWTYPE", typePermission.PermissionKey);
            Assert.Equal(1, typePermission.RoleID);

            var category = NewCategory("Guarded" + Ids.Next(1000, 900000), typeId, -1);
            var article = NewArticle(category.CategoryID, typeId, "Guarded article", true);
            article.ArchivePermissions.Add(new ArchivePermissionInfo { PermissionID = 202, PermissionKey = "EDIT", RoleID = 0, AllowAccess = true, UserID = -1 });
            article.ArchivePermissions.Add(new ArchivePermissionInfo { PermissionID = 201, PermissionKey = "VIEW", RoleID = -1, AllowAccess = false, UserID = 3 });
            ArchivePermissionProvider.Instance().SaveArchivePermissions(article);
            var saved = ArchivePermissionProvider.Instance().GetArchivePermissionCol(article.ArcId, 0).Cast<ArchivePermissionInfo>().ToList();
            Assert.Equal(2, saved.Count);
            Assert.Equal(0, saved.Single(p => p.PermissionKey == "EDIT").RoleID);
            var denied = saved.Single(p => p.PermissionKey == "VIEW");
            Assert.False(denied.AllowAccess);
            Assert.Equal(3, denied.UserID);
            Assert.All(saved, p => Assert.Equal(article.ArcId, p.ArcID));
        }

        [Fact]
        public void SyncronizingTypesCategoriesAndArticlesGivesEachEnabledCultureItsCopy()
        {
            Site.Run(typeof(DataTests), nameof(SyncronizeContent));
        }

        static void SyncronizeContent()
        {
            InSite.Context();
            int typeId = NewType("Synced" + Ids.Next(1000, 900000));
            var category = NewCategory("Synced" + Ids.Next(1000, 900000), typeId, -1);
            var article = NewArticle(category.CategoryID, typeId, "Synced article", true);
            var controller = new ArchiveController();
            Sql("INSERT INTO FY_CMS_PortalLanguage (PortalID, CultureCode) VALUES (0, 'de-DE')");
            try
            {
                ContentTypeController.SyncronizeType(ContentTypeController.GetContentType(typeId, 0, "en-US", true), false);
                CategoryController.SyncronizeCategory(new CategoryController().GetCategory(category.CategoryID, 0, true, "en-US"), false);
                ArchiveController.SyncronizeArchive(controller.GetArchive(0, article.ArcId, true, "en-US", true), false);
                Assert.Equal("de-DE", ContentTypeController.GetContentType(typeId, 0, "de-DE", true).CultureCode);
                var germanCategory = new CategoryController().GetCategory(category.CategoryID, 0, true, "de-DE");
                Assert.Equal("de-DE", germanCategory.CultureCode);
                Assert.Equal(category.CategoryName, germanCategory.CategoryName);
                var german = controller.GetArchive(0, article.ArcId, false, "de-DE", true);
                Assert.Equal("de-DE", german.CultureCode);
                Assert.Equal("Synced article", german.Title);
                Assert.Equal("en-US", controller.GetArchive(0, article.ArcId, false, "en-US", true).CultureCode);
            }
            finally
            {
                Sql("DELETE FROM FY_CMS_PortalLanguage WHERE CultureCode = 'de-DE'");
            }
        }

        [Fact]
        public void WorkflowLogAndWaitingUsersOfAnArticleVersionAreKept()
        {
            Site.Run(typeof(DataTests), nameof(WorkflowRecords));
        }

        static void WorkflowRecords()
        {
            InSite.Context();
            int typeId = NewType("Flow" + Ids.Next(1000, 900000));
            var article = NewArticle(NewCategory("Flow" + Ids.Next(1000, 900000), typeId, -1).CategoryID, typeId, "Waiting article", false);
            var logs = new ArchiveLogs.ArchiveLogController();
            var entry = new ArchiveLogModels.ArchiveLogInfo();
            entry.SetItemId(article.ItemId);
            entry.SetVersionNumber(article.StateID);
            entry.SetDescription("sent for approval");
            logs.AddArchiveLog(entry);
            logs.AddArchiveLog(entry);
            Assert.Equal(2, logs.GetArchiveLogs(article.ItemId).Count);
            Assert.Empty(logs.GetArchiveLogs(article.ItemId + 100000));

            // users told about an item in its state stay listed until the item leaves that state
            int userId = Ids.Next(1000, 900000);
            var users = new ArchiveUsers.ArchiveUserManager();
            Func<int, ArchiveUserModels.ArchiveUserInfo> waiting = itemId =>
            {
                var user = new ArchiveUserModels.ArchiveUserInfo();
                user.SetUserId(itemId);
                user.SetArchiveId(article.StateID);
                user.SetAccessLevel(article.ArcId);
                user.SetPermission(userId);
                return user;
            };
            users.AddArchiveUser(waiting(article.ItemId));
            users.AddArchiveUser(waiting(article.ItemId + 100000));
            Assert.Equal(2, users.GetArchiveUsers(userId).Count);
            users.DeleteArchiveUser();
            Assert.Single(users.GetArchiveUsers(userId));
        }
    }
}
