using System;
using System.Linq;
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
