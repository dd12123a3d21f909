/*
 * Serves licence data from SQL Server by running stored procedures through SqlHelper. The
 * constructor reads the default provider of the "data" provider configuration once and keeps the
 * connection string, upgrade connection string, database owner and object qualifier. Each data
 * method builds its procedure name with GetFullyQualifiedName and passes its arguments as a
 * positional array. The array order must therefore match the procedure's parameter order. Methods
 * returning an IDataReader hand it to the caller, who must close it to release the connection.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;
using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Framework.Providers;
using GalvaRio.LicenceManager.Components.LicEntities;

namespace GalvaRio.LicenceManager.Data
{
    public class SqlDataProvider : LicenceDataProvider
	{
		#region "Private Members"

		private const string ProviderType = "data";
		private const string ProviderName = "LMS_";
		
		/// <summary>
		/// Loaded when the instance is created, before the constructor body runs, which looks up
		/// the default provider in it.
		/// </summary>
		private readonly ProviderConfiguration _providerConfiguration = ProviderConfiguration.GetProviderConfiguration (ProviderType);
		private readonly string _connectionString;
		private readonly string _upgradeConnectionString;
		private readonly string _databaseOwner;
		private readonly string _objectQualifier;

		#endregion

	
        public SqlDataProvider()
		{
			//Read the configuration specific information for this provider
			Provider objProvider = ((Provider) (_providerConfiguration.Providers [_providerConfiguration.DefaultProvider]));
            		
			//Get Connection string from web.config
			_connectionString = Config.GetConnectionString();
			
			// The connection string from web.config takes priority; the provider's own
			// connectionString attribute is used only when that one is null or empty.
			if (string.IsNullOrEmpty(_connectionString))
			{
				_connectionString = objProvider.Attributes ["connectionString"];
			}

			_upgradeConnectionString = objProvider.Attributes["upgradeConnectionString"];
            
			_databaseOwner = objProvider.Attributes["databaseOwner"];

			// Adds a trailing dot so the owner can be prefixed directly, e.g. "dbo" becomes "dbo."
			// while "dbo." stays unchanged; an empty or missing owner is left as is.
			if ((!string.IsNullOrEmpty(_databaseOwner)) && (_databaseOwner.EndsWith(".", StringComparison.Ordinal) == false))
			{
				_databaseOwner = (_databaseOwner + ".");
			}
			
            _objectQualifier = objProvider.Attributes ["objectQualifier"];
						
			// Same rule for the qualifier with an underscore, e.g. "dnn" becomes "dnn_"; an empty
			// or missing qualifier adds nothing to names.
			if ((!string.IsNullOrEmpty(_objectQualifier)) && (_objectQualifier.EndsWith("_", StringComparison.Ordinal) == false))
			{
				_objectQualifier = (_objectQualifier + "_");
			}
		}

		#region "Properties"
		
		public string ConnectionString
		{
			get
			{
				return _connectionString;
			}
		}

		public string UpgradeConnectionString
		{
			get
			{
				return _upgradeConnectionString;
			}
		}
		
		public string DatabaseOwner
		{
			get
			{
				return _databaseOwner;
			}
		}
		
		public string ObjectQualifier
		{
			get
			{
				return _objectQualifier;
			}
		}

        /// <summary>
        /// Concatenates qualifier, owner, the fixed "LMS_" prefix and the name in that order. With
        /// qualifier "dnn_" and owner "dbo.", "GetLicenceByUniqueId" becomes
        /// "dnn_dbo.LMS_GetLicenceByUniqueId"; with both empty it is "LMS_GetLicenceByUniqueId".
        /// </summary>
        private string GetFullyQualifiedName(string name)
        {
            return ObjectQualifier + DatabaseOwner + ProviderName + name;
        }
        /// <summary>
        /// Returns DBNull.Value when Field holds DotNetNuke's null value for its type, otherwise
        /// Field itself, so null sentinels can be sent to SQL as real nulls.
        /// </summary>
        private static object GetNull(object Field)
        {
            return Null.GetNull(Field, (DBNull)(System.DBNull.Value));

        }

        // --> DataBase Access Function -------------------------

        public override IDataReader GetLicenceByUniqueId(string UniqueId)
        {
            // Given an object array, SqlHelper discovers the procedure's parameters and assigns
            // the values by position.
            return (IDataReader)SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName("GetLicenceByUniqueId"), new object[] { UniqueId });
        }

        public override IDataReader GetLicenceByPaypalToken(string PaypalToken)
        {
            return (IDataReader)SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName("GetLicenceByPaypalToken"), new object[] { PaypalToken });
        }

        public override IDataReader GetLicencesByUserId(string UserId)
        {
            return (IDataReader)SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName("GetLicencesByUserId"), new object[] { UserId });
        }

        public override void InsertLicence(int LicenceStatus, string UniqueId, int PId, string LicenceType, string LicenceVersion, string FunctionLevel, string PVersion, string CustomerName, string CustomerEmail, System.DateTime ExpiryDate, string HostGuid, string Key1, string Key2, string Key3, System.DateTime VerifyDate, System.DateTime VerifiedDate, System.DateTime LicensingDate, string Domains, string SubDomains, bool IsTrial, int UserId, string LicenceXMLFile)
        {
            // Sends 22 values; adding, removing or reordering a parameter here or in the procedure
            // shifts every later value into the wrong parameter.
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName("InsertLicence"), new object[] { LicenceStatus,  UniqueId,  PId,  LicenceType,  LicenceVersion,  FunctionLevel,  PVersion,  CustomerName,  CustomerEmail,  ExpiryDate,  HostGuid,  Key1,  Key2,  Key3,  VerifyDate,  VerifiedDate,  LicensingDate,  Domains,  SubDomains,  IsTrial,  UserId,  LicenceXMLFile });
        }

        /// <summary>
        /// Sends 26 values with LicenceId first to select the row. Unlike insert, the list carries
        /// the payment fields and no UserId or XML file, so it must follow the update procedure's
        /// own parameter order.
        /// </summary>
        public override void UpdateLicence(int LicenceId, int LicenceStatus, string UniqueId, int PId, string LicenceType, string LicenceVersion, string FunctionLevel, string PVersion, string CustomerName, string CustomerEmail, System.DateTime ExpiryDate, string HostGuid, string Key1, string Key2, string Key3, System.DateTime VerifyDate, System.DateTime VerifiedDate, System.DateTime LicensingDate, string Domains, string SubDomains, bool IsTrial, bool Paid, System.DateTime PaymentDate, string PaymentMethod, string PayerId, string PaypalToken)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName("UpdateLicence"), new object[] { LicenceId,  LicenceStatus,  UniqueId,  PId,  LicenceType,  LicenceVersion,  FunctionLevel,  PVersion,  CustomerName,  CustomerEmail,  ExpiryDate,  HostGuid,  Key1,  Key2,  Key3,  VerifyDate,  VerifiedDate,  LicensingDate,  Domains,  SubDomains,  IsTrial,  Paid,  PaymentDate,  PaymentMethod,  PayerId,  PaypalToken });
        }
		#endregion
    }
}
