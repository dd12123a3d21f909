using System;
using System.Linq;
using CustomFields;
using GalvaRio.ContentManager.Components.Business;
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
            int typeId = DataProvider.Instance().AddContentType("Product", "", false, 0, 0, -1, "/Product/", "en-US", "", -1, "", -1, "", "", -1, "", "", "", 0, true, 1);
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
            Assert.True(TypeVideoController.AddTypeVideo2(video) > 0);
            video = TypeVideoController.GetTypeVideo(arcId, 0);
            Assert.Equal("clip.mp4", video.FileName);
            Assert.True(video.HostedLocally);
            video.HostedLocally = false;
            video.HostedElsewhere = true;
            video.ExternalUrl = "http://video.example.com/clip";
            TypeVideoController.UpdateTypeVideo(video);
            video = TypeVideoController.GetTypeVideo(arcId, 0);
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

        [Fact]
        public void ArchiveLogOfAnItemListsItsEntries()
        {
            Site.Run(typeof(DataTests), nameof(ArchiveLogs));
        }

        static void ArchiveLogs()
        {
            InSite.Context();
            var logs = new ArchiveLogs.ArchiveLogController();
            int itemId = new Random().Next(100000, 900000);
            var entry = new ArchiveLogModels.ArchiveLogInfo();
            entry.SetItemId(itemId);
            entry.SetVersionNumber(2);
            entry.SetDescription("sent for approval");
            logs.AddArchiveLog2(entry);
            logs.AddArchiveLog2(entry);
            Assert.Equal(2, logs.GetArchiveLogs(itemId).Count);
            Assert.Empty(logs.GetArchiveLogs(itemId + 1));
        }
    }
}
