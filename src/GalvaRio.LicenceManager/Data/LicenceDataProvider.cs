/*
 * Provides a single shared licence data provider and opens SQL Server connections from the
 * DotNetNuke provider configuration. GetProvider builds the concrete provider by reflection on
 * first use and reuses it afterwards. CreateConnection picks a connection string from appSettings
 * or the provider's attributes and returns it already open. The abstract members define the
 * licence reads, which return data readers, and the inserts and updates that a concrete subclass
 * must supply.
 */
#region Using Directives

using System;
using System.Data;
using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Framework.Providers;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Configuration;

#endregion

namespace GalvaRio.LicenceManager.Data
{
    /// <summary>
    /// Custom data access layer for accessing licence data.
    /// </summary>
    public abstract partial class LicenceDataProvider
    {
        #region Static Methods

        private static LicenceDataProvider objProvider = null;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <returns></returns>
        public static LicenceDataProvider GetProvider()
        {
            // The instance is created only once, kept in the static field, and also stored in
            // DataCache under the type's full name.
            if (objProvider == null)
            {
                // Passing true, true makes Type.GetType throw if ProviderTypeName cannot be
                // resolved and match the name without regard to case.
                Type providerType = Type.GetType(ProviderTypeName, true, true);
                objProvider = (LicenceDataProvider)Activator.CreateInstance(providerType);
                DataCache.SetCache(providerType.FullName, objProvider);
            }

            return objProvider;
        }

        #endregion

        public static IDbConnection CreateConnection()
        {
            ProviderConfiguration _providerConfiguration = ProviderConfiguration.GetProviderConfiguration(ProviderType);
            Provider objProvider = ((Provider)(_providerConfiguration.Providers[_providerConfiguration.DefaultProvider]));
            string connectionString;
            // A connectionStringName attribute wins only when appSettings holds a non-empty value
            // under that key; otherwise the provider's connectionString attribute is used, which
            // must then be set because ToString is called on it.
            if (!String.IsNullOrEmpty(objProvider.Attributes["connectionStringName"]) && !String.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings[objProvider.Attributes["connectionStringName"]]))
            {
                connectionString = System.Configuration.ConfigurationManager.AppSettings[objProvider.Attributes["connectionStringName"]];
            }
            else
            {
                connectionString = objProvider.Attributes["connectionString"];
            }

            System.Data.IDbConnection conn = new System.Data.SqlClient.SqlConnection();
            conn.ConnectionString = connectionString.ToString();
            // The connection is returned open, so the caller owns it and must close or dispose it.
            conn.Open();

            return conn;
        }

        #region Layout
        
        public abstract IDataReader GetLicenceByUniqueId(string UniqueId);

        public abstract IDataReader GetLicenceByPaypalToken(string PaypalToken);

        public abstract IDataReader GetLicencesByUserId(string UserId);

        public abstract void InsertLicence(Int32 LicenceStatus, string UniqueId, Int32 PId, string LicenceType, string LicenceVersion, string FunctionLevel, string PVersion, string CustomerName, string CustomerEmail, DateTime ExpiryDate, string HostGuid, string Key1, string Key2, string Key3, DateTime VerifyDate, DateTime VerifiedDate, DateTime LicensingDate, string Domains, string SubDomains, bool IsTrial, Int32 UserId, string LicenceXMLFile);

        /// <summary>
        /// VerifiedDate comes before VerifyDate here, the reverse of InsertLicence, so callers must
        /// match this order.
        /// </summary>
        public abstract void UpdateLicence(Int32 LicenceId, Int32 LicenceStatus, string UniqueId, Int32 PId, string LicenceType, string LicenceVersion, string FunctionLevel, string PVersion, string CustomerName, string CustomerEmail, DateTime ExpiryDate, string HostGuid, string Key1, string Key2, string Key3, DateTime VerifiedDate, DateTime VerifyDate, DateTime LicensingDate, string Domains, string SubDomains, bool IsTrial, bool Paid, DateTime PaymentDate, string PaymentMethod, string PayerId, string PaypalToken);

#endregion
    }
}
