/*
 * Holds one licence record as a plain property bag and fills itself from a single data-reader row.
 * Fill reads each column by name through the DotNetNuke Null helpers, so database nulls become the
 * framework's null values instead of raising cast errors. KeyID exposes LicenceId as the key that
 * IHydratable asks for. Callers move the reader onto a row before calling Fill, and the object
 * keeps no state beyond its own fields.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DotNetNuke.Entities.Modules;
using System.Data;
using DotNetNuke.Common.Utilities;

namespace GalvaRio.LicenceManager.Components.LicEntities
{
	/// <summary>
	/// Implements IHydratable, so DotNetNuke's object hydration can call Fill for each row and read
	/// KeyID when it builds objects from query results.
	/// </summary>
	public class LicenceInfo : IHydratable
	{

		/// <summary>
		/// Keeps a public parameterless constructor, so an instance can be created with no
		/// arguments and then populated by Fill.
		/// </summary>
		public LicenceInfo()
		{
		}
        /// <summary>
        /// Fill sets this from the LicenceKey column through Null.SetNullString, so a database null
        /// never reaches it as DBNull.
        /// </summary>
        private string _LicenceKey;

        public string LicenceKey
        {
            get { return _LicenceKey; }
            set { _LicenceKey = value; }
        }
        private int _LicenceId;

        public int LicenceId
        {
            get { return _LicenceId; }
            set { _LicenceId = value; }
        }
        private int _PortalId;

        public int PortalId
        {
            get { return _PortalId; }
            set { _PortalId = value; }
        }
        private string _ProductName;

        public string ProductName
        {
            get { return _ProductName; }
            set { _ProductName = value; }
        }
        private string _ProductVersion;

        public string ProductVersion
        {
            get { return _ProductVersion; }
            set { _ProductVersion = value; }
        }
        private int _ProductId;

        public int ProductId
        {
            get { return _ProductId; }
            set { _ProductId = value; }
        }
        private string _CustomerName;

        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        private string _CustomerEmail;

        public string CustomerEmail
        {
            get { return _CustomerEmail; }
            set { _CustomerEmail = value; }
        }
        private string _Domain;

        public string Domain
        {
            get { return _Domain; }
            set { _Domain = value; }
        }
        private string _ActivationCode;

        public string ActivationCode
        {
            get { return _ActivationCode; }
            set { _ActivationCode = value; }
        }
        private string _Edition;

        public string Edition
        {
            get { return _Edition; }
            set { _Edition = value; }
        }
        /// <summary>
        /// PurchaseDate, like every DateTime property here, is set through Null.SetNullDateTime, so
        /// a database null arrives as the framework's null date. Check it with Null.IsNull before
        /// comparing it or showing it as a real date.
        /// </summary>
        private DateTime _PurchaseDate;

        public DateTime PurchaseDate
        {
            get { return _PurchaseDate; }
            set { _PurchaseDate = value; }
        }
        private string _Company;

        public string Company
        {
            get { return _Company; }
            set { _Company = value; }
        }
        private string _Contact;

        public string Contact
        {
            get { return _Contact; }
            set { _Contact = value; }
        }
        private string _Phone;

        public string Phone
        {
            get { return _Phone; }
            set { _Phone = value; }
        }
        private string _Country;

        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }
        /// <summary>
        /// Fill reads StartDate and EndDate from separate columns. Nothing here checks that EndDate
        /// falls after StartDate.
        /// </summary>
        private DateTime _StartDate;

        public DateTime StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; }
        }
        private DateTime _EndDate;

        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }
        private DateTime _LastValidated;

        public DateTime LastValidated
        {
            get { return _LastValidated; }
            set { _LastValidated = value; }
        }
        private string _Status;

        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        private string _Comment;

        public string Comment
        {
            get { return _Comment; }
            set { _Comment = value; }
        }
        /// <summary>
        /// IsTrial and IsActive are set through Null.SetNullBoolean, so after Fill a null column
        /// looks the same as a stored false.
        /// </summary>
        private bool _IsTrial;

        public bool IsTrial
        {
            get { return _IsTrial; }
            set { _IsTrial = value; }
        }
        /// <summary>
        /// UserCount, like the other int properties, takes the integer null value from
        /// Null.SetNullInteger when its column is null. Test it with Null.IsNull rather than
        /// reading it as a real count.
        /// </summary>
        private int _UserCount;

        public int UserCount
        {
            get { return _UserCount; }
            set { _UserCount = value; }
        }
        private string _MachineCode;

        public string MachineCode
        {
            get { return _MachineCode; }
            set { _MachineCode = value; }
        }
        private bool _IsActive;

        public bool IsActive
        {
            get { return _IsActive; }
            set { _IsActive = value; }
        }
        private DateTime _RenewalDate;

        public DateTime RenewalDate
        {
            get { return _RenewalDate; }
            set { _RenewalDate = value; }
        }
        private string _Reference;

        public string Reference
        {
            get { return _Reference; }
            set { _Reference = value; }
        }
        private string _SupportLevel;

        public string SupportLevel
        {
            get { return _SupportLevel; }
            set { _SupportLevel = value; }
        }
        private string _Remarks;

        public string Remarks
        {
            get { return _Remarks; }
            set { _Remarks = value; }
        }

        /// <summary>
        /// Copies the current row into the properties. It does not call Read, so the reader must
        /// already be on a row. Each column is looked up by name, so the query must return every
        /// column named below, or the lookup fails at that line.
        /// </summary>
        public void Fill(IDataReader dr)
        {
            // The identity comes from the KeyID column, not from a LicenceId column. The KeyID
            // property below reads and writes this same value.
            LicenceId = Null.SetNullInteger(dr["KeyID"]);
            PortalId = Null.SetNullInteger(dr["PortalID"]);
            ProductName = Null.SetNullString(dr["ProductName"]);
            LicenceKey = Null.SetNullString(dr["LicenceKey"]);
            ProductId = Null.SetNullInteger(dr["ProductId"]);
            CustomerName = Null.SetNullString(dr["CustomerName"]);
            CustomerEmail = Null.SetNullString(dr["CustomerEmail"]);
            MachineCode = Null.SetNullString(dr["MachineCode"]);
            Domain = Null.SetNullString(dr["Domain"]);
            ActivationCode = Null.SetNullString(dr["ActivationCode"]);
            Edition = Null.SetNullString(dr["Edition"]);
            PurchaseDate = Null.SetNullDateTime(dr["PurchaseDate"]);
            Company = Null.SetNullString(dr["Company"]);
            Contact = Null.SetNullString(dr["Contact"]);
            Phone = Null.SetNullString(dr["Phone"]);
            Country = Null.SetNullString(dr["Country"]);
            StartDate = Null.SetNullDateTime(dr["StartDate"]);
            EndDate = Null.SetNullDateTime(dr["EndDate"]);
            LastValidated = Null.SetNullDateTime(dr["LastValidated"]);
            Status = Null.SetNullString(dr["Status"]);
            Comment = Null.SetNullString(dr["Comment"]);
            // Both booleans use the same helper, so neither can hold a separate "unknown" state.
            IsTrial = Null.SetNullBoolean(dr["IsTrial"]);
            UserCount = Null.SetNullInteger(dr["UserCount"]);
            IsActive = Null.SetNullBoolean(dr["IsActive"]);
            RenewalDate = Null.SetNullDateTime(dr["RenewalDate"]);
            Reference = Null.SetNullString(dr["Reference"]);
            SupportLevel = Null.SetNullString(dr["SupportLevel"]);
            Remarks = Null.SetNullString(dr["Remarks"]);
        }

        /// <summary>
        /// Alias for LicenceId that satisfies IHydratable. KeyID has no field of its own, so
        /// setting either property changes both.
        /// </summary>
        public int KeyID
        {
            get { return LicenceId; }
            set { LicenceId = value; }
        }
 
    }
}
