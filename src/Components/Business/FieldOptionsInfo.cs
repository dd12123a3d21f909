/*
 * Holds one option of a field definition: its culture codes, text, value, selected flag and sort
 * order. The data layer builds instances through the IHydratable members, with Fill reading one
 * reader row and KeyID exposing FieldOptionID. The copy constructor lets the controller hand out
 * separate copies of cached entries.
 */
using DotNetNuke.Collections.Internal;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Content;
using DotNetNuke.Entities.Modules;
using System;
using System.Data;

namespace GalvaRio.ContentManager.Components.Business
{
    public class FieldOptionsInfo :  ContentItem, IHydratable
    {
        #region Constructors

        public FieldOptionsInfo()
        {
        }
        /// <summary>
        /// Copies only the nine option properties. Inherited ContentItem state keeps its default
        /// values.
        /// </summary>
        public FieldOptionsInfo(FieldOptionsInfo FOI)
        {
            FieldOptionID = FOI.FieldOptionID;
            FieldDefinitionID = FOI.FieldDefinitionID;
            PortalId = FOI.PortalId;
            DefaultCultureCode = FOI.DefaultCultureCode;
            CultureCode = FOI.CultureCode;
            OptionText = FOI.OptionText;
            OptionValue = FOI.OptionValue;
            IsSelected = FOI.IsSelected;
            SortOrder = FOI.SortOrder;
        }
        /// <summary>
        /// Neither dictionary argument is read. The other option properties are set to the
        /// DotNetNuke Null value for their type, such as Null.NullInteger or Null.NullString.
        /// </summary>
        public FieldOptionsInfo(
            SharedDictionary<string, string> ArchiveDictionary,
            SharedDictionary<string, string> fullUrlDictionary)
        {
            FieldOptionID = Null.NullInteger;
            FieldDefinitionID = Null.NullInteger;
            PortalId = PortalId;
            DefaultCultureCode = Null.NullString;
            CultureCode = Null.NullString;
            OptionText = Null.NullString;
            OptionValue = Null.NullString;
            IsSelected = Null.NullBoolean;
            SortOrder = Null.NullInteger;
        }

        #endregion
        #region IHydratable

        /// <summary>
        /// CBO.FillCollection calls this for each row. The Null.SetNull helpers turn DBNull columns
        /// into the matching Null values, so a null SortOrder becomes Null.NullInteger instead of
        /// causing a cast error. Each listed column must be present in the reader.
        /// </summary>
        void IHydratable.Fill(IDataReader dr)
        {
            FieldOptionID = Null.SetNullInteger(dr["FieldOptionID"]);
            FieldDefinitionID = Null.SetNullInteger(dr["FieldDefinitionID"]);
            PortalId = Null.SetNullInteger(dr["PortalId"]);
            DefaultCultureCode = Null.SetNullString(dr["DefaultCultureCode"]);
            CultureCode = Null.SetNullString(dr["CultureCode"]);
            OptionText = Null.SetNullString(dr["OptionText"]);
            OptionValue = Null.SetNullString(dr["OptionValue"]);
            IsSelected = Null.SetNullBoolean(dr["IsSelected"]);
            SortOrder = Null.SetNullInteger(dr["SortOrder"]);
        }        
        #endregion

        #region Public Properties

        /// <summary>
        /// The XmlElement attributes fix the element names XmlSerializer uses for these properties.
        /// </summary>
        [System.Xml.Serialization.XmlElement("FieldOptionID")]
        public int FieldOptionID { get; set; }

        [System.Xml.Serialization.XmlElement("FieldDefinitionID")]
        public int FieldDefinitionID { get; set; }

        [System.Xml.Serialization.XmlElement("PortalId")]
        public int PortalId { get; set; }
        [System.Xml.Serialization.XmlElement("DefaultCultureCode")]
        public string DefaultCultureCode { get; set; }
        [System.Xml.Serialization.XmlElement("CultureCode")]
        public string CultureCode { get; set; }
        [System.Xml.Serialization.XmlElement("OptionText")]
        public string OptionText { get; set; }
        [System.Xml.Serialization.XmlElement("OptionValue")]
        public string OptionValue { get; set; }
        [System.Xml.Serialization.XmlElement("IsSelected")]
        public Boolean IsSelected { get; set; }

        [System.Xml.Serialization.XmlElement("SortOrder")]
        public int SortOrder { get; set; }
        #endregion

        #region IHydratable Implementation

        /// <summary>
        /// Maps the IHydratable key onto FieldOptionID, so generic DotNetNuke helpers can read or
        /// set the record's identity.
        /// </summary>
        int IHydratable.KeyID
        {
            get
            {
                return this.FieldOptionID;
            }
            set
            {
                this.FieldOptionID = value;
            }
        }
        #endregion
    }
}
