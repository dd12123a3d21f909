/*
 * Holds one licence row read from the database. Fill copies the current row of an IDataReader into
 * the properties, using the DotNetNuke Null helpers so that database nulls become DotNetNuke's
 * null values instead of throwing on conversion. KeyID is the key IHydratable asks for and shares
 * LicenceId's backing field.
 */
using System;
using System.Xml.Serialization;
using System.Data;

using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;


namespace GalvaRio.LicenceManager.Components.LicEntities
{
    public class LicenceRecord : IHydratable
    {
        private int _LicenceId;
        private int _ProductId;

        private string _UniqueId;
        private string _LicenceType;
        private DateTime _ExpiryDate;

        public int LicenceId
        {
            get { return this._LicenceId; }
            set { this._LicenceId = value; }
        }

        public int ProductId
        {
            get { return this._ProductId; }
            set { this._ProductId = value; }
        }

        public string UniqueId
        {
            get { return this._UniqueId; }
            set { this._UniqueId = value; }
        }

        public string LicenceType
        {
            get { return this._LicenceType; }
            set { this._LicenceType = value; }
        }

        public DateTime ExpiryDate
        {
            get { return this._ExpiryDate; }
            set { this._ExpiryDate = value; }
        }
        
        /// <summary>
        /// Reads the reader's current row only, so the caller must already have advanced it with
        /// Read; a column name absent from the result set makes the indexer throw.
        /// </summary>
        public void Fill (IDataReader dr) 
        {
            this.LicenceId = Null.SetNullInteger (dr ["KeyID"]);
            this.ProductId = Null.SetNullInteger (dr ["LicenceID"]);
            this.UniqueId = Null.SetNullString (dr ["LicenceInfo"]);
            this.LicenceType = Null.SetNullString (dr ["ErrorInfo"]);
            this.ExpiryDate = Null.SetNullDateTime (dr ["DateInfo"]);
        }

        /// <summary>
        /// Alias for LicenceId: setting either one changes the value both return.
        /// </summary>
        public int KeyID
        {
            get { return this.LicenceId; }
            set { this.LicenceId = value; }
        }
    }
}
