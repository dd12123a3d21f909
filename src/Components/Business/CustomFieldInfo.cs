using System.Linq;
using System.Data;

using DotNetNuke.Entities.Modules;
using Microsoft.ApplicationBlocks.Data;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Content;

namespace GalvaRio.ContentManager.Components.Business
{
    /// <summary>
    /// IHydratable is an Interface from DotNetNuke that assists in autoHydrating the data.  
    /// </summary>
    public class CustomFieldInfo : ContentItem, IHydratable
    { 
        #region PrivateMembers

        //These are the private attributes that correspond with fields from the data base
        private int _ID;
        private int _ArchiveID;
        private int _fieldDefinitionID;
        private int _PortalId;
        private string _fieldValue;

        private string _cultureCode;
        private bool _isLocalized;

        #endregion
        #region public Properties

        //These are the public properties that allow the internal private attributes to be set externally
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public int ArchiveID
        {
            get { return _ArchiveID; }
            set { _ArchiveID = value; }
        }
        public int FieldDefinitionID
        {
            get { return _fieldDefinitionID; }
            set { _fieldDefinitionID = value; }
        }
        public int PortalId
        {
            get { return _PortalId; }
            set { _PortalId = value; }
        }
        public string FieldValue
        {
            get { return _fieldValue; }
            set { _fieldValue = value; }
        }

        public string CultureCode
        {
            get { return _cultureCode; }
            set { _cultureCode = value; }
        }
        public bool IsLocalized
        {
            get { return _isLocalized; }
            set { _isLocalized = value; }
        }

        #endregion

        /// <summary>
        /// Autopopulates fields through a database call
        /// </summary>
        /// <param name="dr"></param>
        void IHydratable.Fill(System.Data.IDataReader dr)
        {
            this.ID = Null.SetNullInteger(dr["ID"]);
            this.ArchiveID = Null.SetNullInteger(dr["ArchiveID"]);
            this.FieldDefinitionID = Null.SetNullInteger(dr["FieldDefinitionID"]);
            this.PortalId = Null.SetNullInteger(dr["PortalID"]);
            this.FieldValue = Null.SetNullString(dr["FieldValue"]);

            if (dr.GetName(dr.FieldCount - 1) == "CultureCode")
            {
                this.CultureCode = Null.SetNullString(dr["CultureCode"]);
            }
        }

        /// <summary>
        /// Gets / Sets the primary key of the object
        /// so that it may be autohydrated
        /// </summary>
        int IHydratable.KeyID
        {
            get { return this.ID; }
            set { this.ID = value; }
        }
    }
}
