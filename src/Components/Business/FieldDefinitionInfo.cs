#region Using Directives

using System;
using System.Xml.Serialization;

using DotNetNuke.Collections.Internal;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;

#endregion



namespace GalvaRio.ContentManager.Components.Business
{
    /// <summary>
    /// Field Definition object
    /// </summary>
    public class FieldDefinitionInfo : DotNetNuke.Entities.Content.ContentItem, IHydratable
    {
		#region Internal Variables
        int _FieldDefinitionID;
        int _TypeID;
        string _FieldName;
        string _ColumnName;
        string _DefaultValue;
        string _CultureCode;
        string _DefaultCultureCode;
        bool _IsRequired;
        bool _IsNumber;
        string _VerifyExpression;
        string _TemplateToken;
        string _DisplayName;
        string _SystemName;
        string _REStringResource;
        int _PortalID;
		#endregion
		
		#region Public Properties

        /// <summary>Primary Key</summary>
        [XmlElement("FieldDefinitionId")]
		public int FieldDefinitionId
		{
			get { return _FieldDefinitionID;}
			set { _FieldDefinitionID = value;}
		}
					
        /// <summary>Type Id</summary>
        [XmlElement("TypeID")]
        public int TypeID
		{
			get { return _TypeID;}
			set { _TypeID = value;}
		}
					
        /// <summary>FieldName</summary>
        [XmlElement("FieldName")]
        public string FieldName
		{
			get { return _FieldName;}
			set { _FieldName = value;}
		}
					
        /// <summary>ColumnName</summary>
        [XmlElement("ColumnName")]
        public string ColumnName
		{
			get { return _ColumnName;}
			set { _ColumnName = value;}
		}
					
        /// <summary>DefaultValue</summary>
        [XmlElement("DefaultValue")]
        public string DefaultValue
		{
			get { return _DefaultValue;}
			set { _DefaultValue = value;}
		}
					
        /// <summary>CultureCode</summary>
        [XmlElement("CultureCode")]
        public string CultureCode
		{
			get { return _CultureCode;}
			set { _CultureCode = value;}
		}
					
        /// <summary>DefaultCultureCode</summary>
        [XmlElement("DefaultCultureCode")]
        public string DefaultCultureCode
		{
			get { return _DefaultCultureCode;}
			set { _DefaultCultureCode = value;}
		}
					
        /// <summary>IsRequired</summary>
        [XmlElement("IsRequired")]
        public bool IsRequired
		{
			get { return _IsRequired;}
			set { _IsRequired = value;}
		}
					
        /// <summary>IsNumber</summary>
        [XmlElement("IsNumber")]
        public bool IsNumber
		{
			get { return _IsNumber;}
			set { _IsNumber = value;}
		}
					
        /// <summary>VerifyExpression</summary>
        [XmlElement("VerifyExpression")]
        public string VerifyExpression
		{
			get { return _VerifyExpression;}
			set { _VerifyExpression = value;}
		}
					
        /// <summary>TemplateToken</summary>
        [XmlElement("TemplateToken")]
        public string TemplateToken
		{
			get { return _TemplateToken;}
			set { _TemplateToken = value;}
		}
					
        /// <summary>DisplayName</summary>
        [XmlElement("DisplayName")]
        public string DisplayName
		{
			get { return _DisplayName;}
			set { _DisplayName = value;}
		}
					
        /// <summary>SystemName</summary>
        [XmlElement("SystemName")]
        public string SystemName
		{
			get { return _SystemName;}
			set { _SystemName = value;}
		}
					
        /// <summary>REStringResource</summary>
        [XmlElement("REStringResource")]
        public string REStringResource
		{
			get { return _REStringResource;}
			set { _REStringResource = value;}
		}
					
        /// <summary>PortalID</summary>
        [XmlElement("PortalId")]
        public int PortalId
		{
			get { return _PortalID;}
			set { _PortalID = value;}
		}
					
		#endregion		
		
		#region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldDefinitionInfo"/> class.
        /// Constructor
        /// </summary>
        public FieldDefinitionInfo()
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldDefinitionInfo"/> class.
        /// Constructor to init the object with the default datas.
        /// </summary>
        /// <param name="ArchiveDictionary">The archive dictionary.</param>
        /// <param name="fullUrlDictionary">The full URL dictionary.</param>
        public FieldDefinitionInfo(SharedDictionary<string, string> ArchiveDictionary, SharedDictionary<string, string> fullUrlDictionary)
        {
            this.FieldDefinitionId = Null.NullInteger;
            this.TypeID = Null.NullInteger;
            this.FieldName = Null.NullString;
            this.ColumnName = Null.NullString;
            this.DefaultValue = Null.NullString;
            this.CultureCode = Null.NullString;
            this.DefaultCultureCode = Null.NullString;
            this.IsRequired = Null.NullBoolean;
            this.IsNumber = Null.NullBoolean;
            this.VerifyExpression = Null.NullString;
            this.TemplateToken = Null.NullString;
            this.DisplayName = Null.NullString;
            this.SystemName = Null.NullString;
            this.REStringResource = Null.NullString;
            this.PortalId = Null.NullInteger;
        }
		#endregion		
		
		#region Public Methods
        /// <summary>
        /// Fills a FieldDefinitionInfo from a Data Reader
        /// </summary>
        /// <param name="dr">The datareader to use.</param>
        void IHydratable.Fill(System.Data.IDataReader dr)
        {
            this.FieldDefinitionId = Null.SetNullInteger(dr["FieldDefinitionID"]);
            this.TypeID = Null.SetNullInteger(dr["TypeID"]);
            this.FieldName = Null.SetNullString(dr["FieldName"]);
            this.ColumnName = Null.SetNullString(dr["ColumnName"]);
            this.DefaultValue = Null.SetNullString(dr["DefaultValue"]);
            this.CultureCode = Null.SetNullString(dr["CultureCode"]);
            this.DefaultCultureCode = Null.SetNullString(dr["DefaultCultureCode"]);
            this.IsRequired = Null.SetNullBoolean(dr["IsRequired"]);
            this.IsNumber = Null.SetNullBoolean(dr["IsNumber"]);
            this.VerifyExpression = Null.SetNullString(dr["VerifyExpression"]);
            this.TemplateToken = Null.SetNullString(dr["TemplateToken"]);
            this.DisplayName = Null.SetNullString(dr["DisplayName"]);
            this.SystemName = Null.SetNullString(dr["SystemName"]);
            this.REStringResource = Null.SetNullString(dr["REStringResource"]);
            this.PortalId = Null.SetNullInteger(dr["PortalId"]);
        }

        /// <summary>
        /// Gets and sets the Key ID
        /// </summary>
        /// <returns>The Key ID as an integer</returns>
        int IHydratable.KeyID
		{
			get { return FieldDefinitionId; }
			set { FieldDefinitionId = value; }
		}
		#endregion		

    }

}
