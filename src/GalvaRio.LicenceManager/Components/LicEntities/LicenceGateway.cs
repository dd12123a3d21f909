/*
 * Reads and writes licence rows through the provider returned by
 * LicenceDataProvider.GetProvider(), turning reader results into LicenceInfo objects with
 * DotNetNuke's CBO helpers. Lookups by unique id or PayPal token yield a single record, the user
 * lookup yields a list, and the add and update methods pass their arguments straight to the
 * provider. UpdateLicence2 unpacks a LicenceInfo and calls UpdateLicence3, so both update paths
 * end in the same provider call.
 */
using System;
using System.Runtime.CompilerServices;
using DotNetNuke.Common.Utilities;
using GalvaRio.LicenceManager.Data;

namespace GalvaRio.LicenceManager.Components.LicEntities
{
    public class LicenceGateway
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LicenceInfo FindLicenceByUniqueId(string licenceUniqueId)
        {
            // CBO.FillObject hydrates from the first row of the reader and gives null when no row
            // comes back, so callers must check the result before using it.
            LicenceInfo retVal = CBO.FillObject<LicenceInfo>(LicenceDataProvider.GetProvider().GetLicenceByUniqueId(licenceUniqueId));
            return retVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LicenceInfo FindLicenceByPaypalToken(string paypalToken)
        {
            LicenceInfo retVal = CBO.FillObject<LicenceInfo>(LicenceDataProvider.GetProvider().GetLicenceByPaypalToken(paypalToken));
            return retVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Collections.Generic.List<LicenceInfo> FindLicencesByUserId(string userId)
        {
            // FillCollection turns every row into a LicenceInfo; when no rows match, the list is
            // empty rather than null.
            var retVal = CBO.FillCollection<LicenceInfo>(LicenceDataProvider.GetProvider().GetLicencesByUserId(userId));
            return retVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddLicence(int storeId, string licenceUniqueId, int versionNumber, string licenceValues, string userName, string ipAddress, string firstName, string lastName, string email, DateTime purchaseDate, string activatedDevices, string serialNumber, string fkeyorderNumber, string status, DateTime startDate, DateTime endDate, DateTime lastUsed, string blob, string createdByFirstName, bool sendEmail, int createdBy, string paypalToken)
        {
            // No checks happen here, so a null or repeated licenceUniqueId reaches the provider
            // unchanged.
            LicenceDataProvider.GetProvider().InsertLicence(storeId, licenceUniqueId, versionNumber, licenceValues, userName, ipAddress, firstName, lastName, email, purchaseDate, activatedDevices, serialNumber, fkeyorderNumber, status, startDate, endDate, lastUsed, blob, createdByFirstName, sendEmail, createdBy, paypalToken);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateLicence2(LicenceInfo licInfo)
        {
            // The properties are passed by position, so this list must stay aligned with the
            // parameter order of UpdateLicence3 whenever either side changes.
            UpdateLicence3(licInfo.LicenceId, licInfo.PortalId, licInfo.ProductName, licInfo.ProductId, licInfo.CustomerName, licInfo.CustomerEmail, licInfo.MachineCode, licInfo.Domain, licInfo.ActivationCode, licInfo.Edition, licInfo.PurchaseDate, licInfo.Company, licInfo.Contact, licInfo.Phone, licInfo.Country, licInfo.StartDate, licInfo.EndDate, licInfo.LastValidated, licInfo.Status, licInfo.Comment, licInfo.IsTrial, licInfo.IsActive, licInfo.RenewalDate, licInfo.Reference, licInfo.SupportLevel, licInfo.Remarks);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateLicence3(int licenceId, int storeId, string licenceUniqueId, int versionNumber, string licenceValues, string userName, string ipAddress, string firstName, string lastName, string email, DateTime purchaseDate, string activatedDevices, string serialNumber, string fkeyorderNumber, string status, DateTime startDate, DateTime endDate, DateTime lastUsed, string blob, string comment, bool isAdminLic, bool isPayPal, DateTime paypalExpiryDate, string modifyByFirstName, string modifyByLastName, string paypalToken)
        {
            // All 26 values go to the provider in parameter order with no checks, and this is the
            // single provider call that both update paths share.
            LicenceDataProvider.GetProvider().UpdateLicence(licenceId, storeId, licenceUniqueId, versionNumber, licenceValues, userName, ipAddress, firstName, lastName, email, purchaseDate, activatedDevices, serialNumber, fkeyorderNumber, status, startDate, endDate, lastUsed, blob, comment, isAdminLic, isPayPal, paypalExpiryDate, modifyByFirstName, modifyByLastName, paypalToken);
        }
    }
}
