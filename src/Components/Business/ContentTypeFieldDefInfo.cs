/*
 * Holds one field definition of a content type. It is an entity that DotNetNuke hydration fills
 * from a data reader row, that XmlSerializer writes out, and that callers can copy. The
 * constructors either leave defaults, set every scalar to DotNetNuke's Null sentinels, or copy
 * another instance property by property. Fill reads the row by column name. KeyID exposes
 * FieldDefinitionID as the entity key. FieldOptions is not stored. Each read works it out again
 * from SystemName and the identifying properties, querying FieldOptionController only for the
 * drop-down, check-box and radio-button system names.
 */
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Xml.Serialization;

using DotNetNuke.Collections.Internal;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Content;
using DotNetNuke.Entities.Modules;

using System.Linq;
using System.Runtime.CompilerServices;

#region Export Class - ContentTypeFieldDefInfo

namespace GalvaRio.ContentManager.Components.Business
{
	/// <summary>
	/// Fill and the copy constructor touch only the properties declared here. Members inherited
	/// from ContentItem are neither read from the data reader nor copied.
	/// </summary>
	public class ContentTypeFieldDefInfo : ContentItem, IHydratable
	{
		#region Constructors
		/// <summary>
		/// ContentTypeFieldDefInfo : Default Constructor
		/// </summary>	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ContentTypeFieldDefInfo()
		{
		}

		/// <summary>
		/// ContentTypeFieldDefInfo : Constructor for Null entity
		/// </summary>	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ContentTypeFieldDefInfo( SharedDictionary<string, string> ArchiveDictionary, SharedDictionary<string, string> fullUrlDictionary )
		{
			
			// Each scalar gets the DotNetNuke Null sentinel for its type rather than a language
			// default. Code using Null.IsNull or the data layer can then treat the field as having
			// no value instead of a real zero or blank.
			this.FieldDefinitionID = Null.NullInteger;
			this.PortalId = Null.NullInteger;
			this.TypeId = Null.NullInteger;
			this.TypeName = Null.NullString;
			this.TypePath = Null.NullString;
			this.FieldType = Null.NullInteger;
			this.FieldName = Null.NullString;
			
			this.DefaultValue = Null.NullString;
			this.HelpInfo = Null.NullString;
			this.CultureCode = Null.NullString;
			this.DefaultCultureCode = Null.NullString;
			this.ColumnName = Null.NullString;
			this.IsRequired = Null.NullBoolean;
			this.IsLocalizable = Null.NullBoolean;
			this.IsSearchable = Null.NullBoolean;
			this.IsSortable = Null.NullBoolean;
			this.IsNumber = Null.NullBoolean;
			this.VerifyExpression = Null.NullString;
			this.TemplateToken = Null.NullString;
			this.DisplayName = Null.NullString;
			this.SystemName = Null.NullString;
			this.REStringResource = Null.NullString;
		}

		/// <summary>
		/// ContentTypeFieldDefInfo : Constructor for Copy from existing entity
		/// </summary>	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ContentTypeFieldDefInfo( ContentTypeFieldDefInfo ContentTypeField )
		{
		    // This is a member-by-member copy of the scalar properties, so the new instance shares
		    // the same immutable strings. A null argument fails at this first property access.
		    // FieldOptions is not copied, because it is always recomputed from the copied
		    // SystemName and ids.
		    this.FieldDefinitionID = ContentTypeField.FieldDefinitionID;
			this.PortalId = ContentTypeField.PortalId;
			this.TypeId = ContentTypeField.TypeId;
			this.TypeName = ContentTypeField.TypeName;
			this.TypePath = ContentTypeField.TypePath;
			this.FieldType = ContentTypeField.FieldType;
			this.FieldName = ContentTypeField.FieldName;
			this.HelpInfo = ContentTypeField.HelpInfo;
			this.DefaultValue = ContentTypeField.DefaultValue;
			this.CultureCode = ContentTypeField.CultureCode;
			this.DefaultCultureCode = ContentTypeField.DefaultCultureCode;
			this.ColumnName = ContentTypeField.ColumnName;
			this.IsRequired = ContentTypeField.IsRequired;
			this.IsLocalizable = ContentTypeField.IsLocalizable;
			this.IsSearchable = ContentTypeField.IsSearchable;
			this.IsSortable = ContentTypeField.IsSortable;
			this.IsNumber = ContentTypeField.IsNumber;
			this.VerifyExpression = ContentTypeField.VerifyExpression;
			this.TemplateToken = ContentTypeField.TemplateToken;
			this.DisplayName = ContentTypeField.DisplayName;
			this.SystemName = ContentTypeField.SystemName;
			this.REStringResource = ContentTypeField.REStringResource;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Each property is written as a child element named after the property, so renaming an
		/// element changes the XML shape that existing exports rely on.
		/// </summary>
		[XmlElement("FieldDefinitionID")]
		public int FieldDefinitionID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("PortalId")]
		public int PortalId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;		
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("TypeId")]
		public int TypeId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("TypeName")]
		public string TypeName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("TypePath")]
		public string TypePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("FieldType")]
		public int FieldType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("FieldName")]
		public string FieldName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("DefaultValue")]
		public string DefaultValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("HelpInfo")]
		public string HelpInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("CultureCode")]
		public string CultureCode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[XmlElement("DefaultCultureCode")]
		public string DefaultCultureCode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("ColumnName")]
		public string ColumnName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("IsRequired")]
		public bool IsRequired
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("IsLocalizable")]
		public bool IsLocalizable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("IsSearchable")]
		public bool IsSearchable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("IsSortable")]
		public bool IsSortable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("IsNumber")]
		public bool IsNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("VerifyExpression")]
		public string VerifyExpression
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("TemplateToken")]
		public string TemplateToken
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("DisplayName")]
		public string DisplayName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("SystemName")]
		public string SystemName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
		
		[XmlElement("REStringResource")]
		public string REStringResource
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;			
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		/// <summary>
		/// FieldOptions has only a getter and no backing field, so every read, including one made
		/// while serializing, runs a fresh query. Callers that need the list more than once should
		/// keep the returned value.
		/// </summary>
		[XmlElement("FieldOptions")]
		public List<FieldOptionsInfo> FieldOptions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// This is an ordinal, case-sensitive comparison against the three ArchiveInfo
				// constants. For example, if SystemName equals ArchiveInfo.RadioButtonsType, the
				// options are fetched. For any other value, including a sentinel left by the null
				// constructor, the getter returns null, so callers must check for null before
				// iterating.
				if (this.SystemName == ArchiveInfo.DropDownType || this.SystemName == ArchiveInfo.CheckBoxesType || this.SystemName == ArchiveInfo.RadioButtonsType)
				{
					// The lookup uses FieldDefinitionID, TypeId, PortalId and CultureCode as they
					// stand. These must be filled first, by Fill or a constructor, or the query
					// runs with sentinel or default values.
					return FieldOptionController.GetFieldOptions(this.FieldDefinitionID, this.TypeId, this.PortalId, this.CultureCode);
				}
				else
				{
					return null;
				}
			}
		}
		#endregion

		#region IHydratable

		/// <summary>
		/// DotNetNuke hydration calls this once per result row. Each column is looked up by name,
		/// so the stored procedure must return every column listed here, and a missing column makes
		/// the reader's indexer fail. The SetNull helpers turn DBNull into the matching Null
		/// sentinel, so a database NULL reads back the same as an entity built by the null
		/// constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IHydratable.Fill(IDataReader dr)
		{
			this.FieldDefinitionID = Null.SetNullInteger( dr[ "FieldDefinitionID" ] );
			this.PortalId = Null.SetNullInteger( dr[ "PortalId" ] );
			this.TypeId = Null.SetNullInteger( dr[ "TypeId" ] );
			this.TypeName = Null.SetNullString( dr[ "TypeName" ] );
			this.TypePath = Null.SetNullString( dr[ "TypePath" ] );
			this.FieldType = Null.SetNullInteger( dr[ "FieldType" ] );
			this.FieldName = Null.SetNullString( dr[ "FieldName" ] );
			this.DefaultValue = Null.SetNullString( dr[ "DefaultValue" ] );
			this.HelpInfo = Null.SetNullString( dr[ "HelpInfo" ] );
			this.CultureCode = Null.SetNullString( dr[ "CultureCode" ] );
			this.DefaultCultureCode = Null.SetNullString( dr[ "DefaultCultureCode" ] );
			this.ColumnName = Null.SetNullString( dr[ "ColumnName" ] );
			// A NULL flag column becomes Null.NullBoolean, not an exception. A missing flag
			// therefore cannot be told apart from the sentinel value once it is loaded.
			this.IsRequired = Null.SetNullBoolean( dr[ "IsRequired" ] );
			this.IsLocalizable = Null.SetNullBoolean( dr[ "IsLocalizable" ] );
			this.IsSearchable = Null.SetNullBoolean( dr[ "IsSearchable" ] );
			this.IsSortable = Null.SetNullBoolean( dr[ "IsSortable" ] );
			this.IsNumber = Null.SetNullBoolean( dr[ "IsNumber" ] );
			this.VerifyExpression = Null.SetNullString( dr[ "VerifyExpression" ] );
			this.TemplateToken = Null.SetNullString( dr[ "TemplateToken" ] );
			this.DisplayName = Null.SetNullString( dr[ "DisplayName" ] );
			// The SystemName loaded here decides whether FieldOptions queries option rows or
			// returns null.
			this.SystemName = Null.SetNullString( dr[ "SystemName" ] );
			this.REStringResource = Null.SetNullString( dr[ "REStringResource" ] );
		}
		
		/// <summary>
		/// KeyID is the key that DotNetNuke hydration uses when it builds keyed collections of
		/// these entities. It reads and writes FieldDefinitionID directly, so both always hold the
		/// same value.
		/// </summary>
		int IHydratable.KeyID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.FieldDefinitionID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.FieldDefinitionID = value;
			}
		}		
		#endregion
	}
}
#endregion
