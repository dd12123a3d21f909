/*
 * Holds one content type record: its names, culture, position in a type hierarchy, tab ids,
 * display templates, visibility and audit columns. A record is filled from a data reader through
 * IHydratable.Fill or built by one of the constructors, and the properties marked with Xml
 * attributes carry it through XmlSerializer. Two members load or build data lazily: the permission
 * collection is fetched on its first read, and the field definition index is built from
 * TypeFieldDefList on the first call to BuildFieldDefIndex and then cached for the life of the
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Xml.Serialization;

using Microsoft.ApplicationBlocks.Data;

using DotNetNuke.Collections.Internal;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Tokens;

using GalvaRio.ContentManager.Components.Security;

namespace GalvaRio.ContentManager.Components.Business
{

    /// <summary>
    /// Each scalar property is a plain wrapper over its backing field, so a setter never validates,
    /// converts or triggers loading; only ContentTypePermissions and BuildFieldDefIndex do work
    /// beyond storing a value.
    /// </summary>
    public class ContentTypeInfo : IHydratable
    {
        #region Backing fields
        private int _typeId;
        private string _typeName;
        private string _typeDescription;
        private string _cultureCode;
        private string _defaultCultureCode;
        private string _iconFile;
        private bool _isSystem;
        private int _portalID;
        private int _level;
        private int _parentId;
        private string _typePath;
        private string _templateDirectory;
        private int _childTypeCount;
        private int _homepageTabId;
        private string _headerTemplate;
        private int _listTabId;
        private string _listTemplate;
        private string _unauthorizedListTemplate;
        private int _detailTabId;
        private string _detailTemplate;
        private string _unauthorizedDetailTemplate;
        private string _specialListTemplate;
        private int _sortOrder;
        private bool _isVisible;
        private bool _isDeleted;
        private int _createdByUser;
        private string _createdByUserName;
        private DateTime _createdOnDate;
        private int _modifiedByUser;
        private string _modifiedByUserName;
        private DateTime _modifiedOnDate;
        /// <summary>
        /// Stays null until ContentTypePermissions is first read, and nothing in this class resets
        /// it afterwards.
        /// </summary>
        private ContentTypePermissionCollection _contentTypePermissions;
        /// <summary>
        /// Set only through the TypeFieldDefList property or by XmlSerializer; Fill and both
        /// copying constructors leave it unset, so it is null unless a caller assigns it.
        /// </summary>
        private List<ContentTypeFieldDefInfo> _typeFieldDefList;
        /// <summary>
        /// Cache of BuildFieldDefIndex, built once and never rebuilt, so changes to
        /// TypeFieldDefList after the first call are not reflected in it.
        /// </summary>
        private Hashtable _typeFieldDefHash;
        #endregion

        #region Serialization Properties

        [XmlElement("TypeId")]
        public int TypeId
        {
            get { return _typeId; }
            set { _typeId = value; }
        }

        [XmlElement("TypeName")]
        public string TypeName
        {
            get { return _typeName; }
            set { _typeName = value; }
        }

        [XmlElement("TypeDescription")]
        public string TypeDescription
        {
            get { return _typeDescription; }
            set { _typeDescription = value; }
        }

        [XmlElement("CultureCode")]
        public string CultureCode
        {
            get { return _cultureCode; }
            set { _cultureCode = value; }
        }

        [XmlElement("DefaultCultureCode")]
        public string DefaultCultureCode
        {
            get { return _defaultCultureCode; }
            set { _defaultCultureCode = value; }
        }

        [XmlElement("IconFile")]
        public string IconFile
        {
            get { return _iconFile; }
            set { _iconFile = value; }
        }

        [XmlElement("IsSystem")]
        public bool IsSystem
        {
            get { return _isSystem; }
            set { _isSystem = value; }
        }

        [XmlElement("PortalID")]
        public int PortalID
        {
            get { return _portalID; }
            set { _portalID = value; }
        }

        [XmlElement("Level")]
        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }

        [XmlElement("ParentId")]
        public int ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }

        [XmlElement("TypePath")]
        public string TypePath
        {
            get { return _typePath; }
            set { _typePath = value; }
        }

        [XmlElement("TemplateDirectory")]
        public string TemplateDirectory
        {
            get { return _templateDirectory; }
            set { _templateDirectory = value; }
        }

        [XmlElement("ChildTypeCount")]
        public int ChildTypeCount
        {
            get { return _childTypeCount; }
            set { _childTypeCount = value; }
        }

        [XmlElement("HomepageTabId")]
        public int HomepageTabId
        {
            get { return _homepageTabId; }
            set { _homepageTabId = value; }
        }

        [XmlElement("HeaderTemplate")]
        public string HeaderTemplate
        {
            get { return _headerTemplate; }
            set { _headerTemplate = value; }
        }

        [XmlElement("ListTabId")]
        public int ListTabId
        {
            get { return _listTabId; }
            set { _listTabId = value; }
        }

        [XmlElement("ListTemplate")]
        public string ListTemplate
        {
            get { return _listTemplate; }
            set { _listTemplate = value; }
        }

        [XmlElement("UnauthorizedListTemplate")]
        public string UnauthorizedListTemplate
        {
            get { return _unauthorizedListTemplate; }
            set { _unauthorizedListTemplate = value; }
        }

        [XmlElement("DetailTabId")]
        public int DetailTabId
        {
            get { return _detailTabId; }
            set { _detailTabId = value; }
        }

        [XmlElement("DetailTemplate")]
        public string DetailTemplate
        {
            get { return _detailTemplate; }
            set { _detailTemplate = value; }
        }

        [XmlElement("UnauthorizedDetailTemplate")]
        public string UnauthorizedDetailTemplate
        {
            get { return _unauthorizedDetailTemplate; }
            set { _unauthorizedDetailTemplate = value; }
        }

        [XmlElement("SpecialListTemplate")]
        public string SpecialListTemplate
        {
            get { return _specialListTemplate; }
            set { _specialListTemplate = value; }
        }

        [XmlElement("SortOrder")]
        public int SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; }
        }

        [XmlElement("IsVisible")]
        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        [XmlElement("IsDeleted")]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            set { _isDeleted = value; }
        }

        [XmlElement("CreatedByUser")]
        public int CreatedByUser
        {
            get { return _createdByUser; }
            set { _createdByUser = value; }
        }

        /// <summary>
        /// The user names are left out of XML output and input; only the numeric CreatedByUser and
        /// ModifiedByUser ids travel through serialization.
        /// </summary>
        [XmlIgnore]
        public string CreatedByUserName
        {
            get { return _createdByUserName; }
            set { _createdByUserName = value; }
        }

        [XmlElement("CreatedOnDate")]
        public DateTime CreatedOnDate
        {
            get { return _createdOnDate; }
            set { _createdOnDate = value; }
        }

        [XmlElement("ModifiedByUser")]
        public int ModifiedByUser
        {
            get { return _modifiedByUser; }
            set { _modifiedByUser = value; }
        }

        [XmlIgnore]
        public string ModifiedByUserName
        {
            get { return _modifiedByUserName; }
            set { _modifiedByUserName = value; }
        }

        [XmlElement("ModifiedOnDate")]
        public DateTime ModifiedOnDate
        {
            get { return _modifiedOnDate; }
            set { _modifiedOnDate = value; }
        }

        /// <summary>
        /// Get-only, so the serialized list comes from the controller lookup at first read, keyed
        /// by the TypeId and PortalID values at that moment.
        /// </summary>
        [XmlArray("categorypermissions")]
        [XmlArrayItem("categorypermissioninfo")]
        public ContentTypePermissionCollection ContentTypePermissions
        {
            // The ??= pattern loads at most once per instance. If TypeId or PortalID change after
            // the first read, the old collection is still returned. If they are still at their
            // initial values when first read, the lookup runs with those values and that result is
            // cached.
            get
            { return _contentTypePermissions ??
                (_contentTypePermissions = new ContentTypePermissionCollection(ContentTypePermissionController.GetContentTypePermissions(TypeId, PortalID))); }
        }


        /// <summary>
        /// The XML element names here must match what any stored or exported XML uses, because
        /// XmlSerializer binds by these names when reading it back.
        /// </summary>
        [XmlArray("ContentTypeFieldDefs")]
        [XmlArrayItem("ContentTypeFieldDefInfo")]
        public List<ContentTypeFieldDefInfo> TypeFieldDefList
        {
            get { return _typeFieldDefList; }
            set { _typeFieldDefList = value; }
        }

        #endregion

        #region Additional Properties
        
        /// <summary>
        /// Returns a Hashtable keyed by each field definition's TemplateToken in upper case, giving
        /// case-insensitive lookup as long as callers upper-case their key the same way.
        /// </summary>
        internal Hashtable BuildFieldDefIndex()
        {
            // The null check makes the first call do the work and every later call return the same
            // table.
            if (_typeFieldDefHash==null) 
            {
                _typeFieldDefHash = new Hashtable();

                // TypeFieldDefList must be assigned before the first call; if it is null the
                // foreach throws a NullReferenceException and no cache is stored. Hashtable.Add
                // throws ArgumentException on a duplicate key, and tokens that differ only in case
                // collide: "Title" and "TITLE" both become "TITLE", so the second Add fails and
                // the partly filled table stays cached. ToUpper uses the current culture.
                foreach (ContentTypeFieldDefInfo fd in TypeFieldDefList)
                {
                    // Add the hash using the Template Token - but Hash must be case insensitive since we 
                    // are using TRUE TemplateToken
                    _typeFieldDefHash.Add(fd.TemplateToken.ToUpper(), fd);
                }
            }
            return _typeFieldDefHash;
        }

        #endregion


     
        #region Constructors

        /// <summary>
        /// Leaves every field at its CLR default: ints at 0, strings and lists null, bools false,
        /// dates at DateTime.MinValue. This is the state Fill starts from, and Fill then assigns
        /// every scalar column.
        /// </summary>
        public ContentTypeInfo()
        {
        }

        /// <summary>
        /// Sets every scalar property to the DotNetNuke Null sentinel for its type
        /// (Null.NullInteger, Null.NullString, Null.NullBoolean, Null.NullDate) instead of the CLR
        /// defaults. For example, TypeId becomes Null.NullInteger rather than 0, so code comparing
        /// against Null.NullInteger treats the record as having no id. The two dictionary
        /// parameters are not read here.
        /// </summary>
        public ContentTypeInfo(SharedDictionary<string, string> ArchiveDictionary, SharedDictionary<string, string> fullUrlDictionary)
        {
            TypeId = Null.NullInteger;
            TypeName = Null.NullString;
            TypeDescription = Null.NullString;
            CultureCode = Null.NullString;
            DefaultCultureCode = Null.NullString;
            IconFile = Null.NullString;
            IsSystem = Null.NullBoolean;
            PortalID = Null.NullInteger;
            Level = Null.NullInteger;
            ParentId = Null.NullInteger;
            TypePath = Null.NullString;
            TemplateDirectory = Null.NullString;
            ChildTypeCount = Null.NullInteger;
            HomepageTabId = Null.NullInteger;
            HeaderTemplate = Null.NullString;
            ListTabId = Null.NullInteger;
            ListTemplate = Null.NullString;
            UnauthorizedListTemplate = Null.NullString;
            DetailTabId = Null.NullInteger;
            DetailTemplate = Null.NullString;
            UnauthorizedDetailTemplate = Null.NullString;
            SpecialListTemplate = Null.NullString;
            SortOrder = Null.NullInteger;
            IsVisible = Null.NullBoolean;
            IsDeleted = Null.NullBoolean;
            CreatedByUser = Null.NullInteger;
            CreatedByUserName = Null.NullString;
            CreatedOnDate = Null.NullDate;
            ModifiedByUser = Null.NullInteger;
            ModifiedByUserName = Null.NullString;
            ModifiedOnDate = Null.NullDate;
        }

        /// <summary>
        /// Copies each scalar property of the source, including the two user names. The field
        /// definition list and the permission collection are not copied, so the new instance has no
        /// field definitions until one is assigned, and it loads its own permissions on first read.
        /// Passing null throws a NullReferenceException on the first property read.
        /// </summary>
        public ContentTypeInfo(ContentTypeInfo ContentType)
        {
            #region Copy Constructor

            this.TypeId = ContentType.TypeId;
            this.TypeName = ContentType.TypeName;
            this.TypeDescription = ContentType.TypeDescription;
            this.CultureCode = ContentType.CultureCode;
            this.DefaultCultureCode = ContentType.DefaultCultureCode;
            this.IconFile = ContentType.IconFile;
            this.IsSystem = ContentType.IsSystem;
            this.PortalID = ContentType.PortalID;
            this.Level = ContentType.Level;
            this.ParentId = ContentType.ParentId;
            this.TypePath = ContentType.TypePath;
            this.TemplateDirectory = ContentType.TemplateDirectory;
            this.ChildTypeCount = ContentType.ChildTypeCount;
            this.HomepageTabId = ContentType.HomepageTabId;
            this.HeaderTemplate = ContentType.HeaderTemplate;
            this.ListTabId = ContentType.ListTabId;
            this.ListTemplate = ContentType.ListTemplate;
            this.UnauthorizedListTemplate = ContentType.UnauthorizedListTemplate;
            this.DetailTabId = ContentType.DetailTabId;
            this.DetailTemplate = ContentType.DetailTemplate;
            this.UnauthorizedDetailTemplate = ContentType.UnauthorizedDetailTemplate;
            this.SpecialListTemplate = ContentType.SpecialListTemplate;
            this.SortOrder = ContentType.SortOrder;
            this.IsVisible = ContentType.IsVisible;
            this.IsDeleted = ContentType.IsDeleted;
            this.CreatedByUser = ContentType.CreatedByUser;
            this.CreatedByUserName = ContentType.CreatedByUserName;
            this.CreatedOnDate = ContentType.CreatedOnDate;
            this.ModifiedByUser = ContentType.ModifiedByUser;
            this.ModifiedByUserName = ContentType.ModifiedByUserName;
            this.ModifiedOnDate = ContentType.ModifiedOnDate;

            #endregion
        }

        #endregion

        #region IHydratable Implementation

        /// <summary>
        /// Reads each column by name and converts DBNull to the matching Null sentinel through the
        /// Null.SetNull helpers. Every named column must be present in the result set, because the
        /// reader's indexer fails for a missing one. TypeFieldDefList and the permissions are not
        /// filled here. The lazy caches are not cleared, so refilling an object that has already
        /// used them keeps the old permissions and index.
        /// </summary>
        void IHydratable.Fill(IDataReader dr) 
        {
            TypeId = Null.SetNullInteger(dr["TypeId"]);
            TypeName = Null.SetNullString(dr["TypeName"]);
            TypeDescription = Null.SetNullString(dr["TypeDescription"]);
            CultureCode = Null.SetNullString(dr["CultureCode"]);
            DefaultCultureCode = Null.SetNullString(dr["DefaultCultureCode"]);
            IconFile = Null.SetNullString(dr["IconFile"]);
            IsSystem = Null.SetNullBoolean(dr["IsSystem"]);
            PortalID = Null.SetNullInteger(dr["PortalID"]);
            Level = Null.SetNullInteger(dr["Level"]);
            ParentId = Null.SetNullInteger(dr["ParentId"]);
            TypePath = Null.SetNullString(dr["TypePath"]);
            TemplateDirectory = Null.SetNullString(dr["TemplateDirectory"]);
            ChildTypeCount = Null.SetNullInteger(dr["ChildTypeCount"]);
            HomepageTabId = Null.SetNullInteger(dr["HomepageTabId"]);
            HeaderTemplate = Null.SetNullString(dr["HeaderTemplate"]);
            ListTemplate = Null.SetNullString(dr["ListTemplate"]);
            UnauthorizedListTemplate = Null.SetNullString(dr["UnauthorizedListTemplate"]);
            ListTabId = Null.SetNullInteger(dr["ListTabId"]);
            DetailTemplate = Null.SetNullString(dr["DetailTemplate"]);
            UnauthorizedDetailTemplate = Null.SetNullString(dr["UnauthorizedDetailTemplate"]);
            SpecialListTemplate = Null.SetNullString(dr["SpecialListTemplate"]);
            DetailTabId = Null.SetNullInteger(dr["DetailTabId"]);
            SortOrder = Null.SetNullInteger(dr["SortOrder"]);
            IsVisible = Null.SetNullBoolean(dr["IsVisible"]);
            IsDeleted = Null.SetNullBoolean(dr["IsDeleted"]);
            CreatedByUser = Null.SetNullInteger(dr["CreatedByUser"]);
            CreatedByUserName = Null.SetNullString(dr["CreatedByUserName"]);
            CreatedOnDate = Null.SetNullDateTime(dr["CreatedOnDate"]);
            ModifiedByUser = Null.SetNullInteger(dr["ModifiedByUser"]);
            ModifiedByUserName = Null.SetNullString(dr["ModifiedByUserName"]);
            ModifiedOnDate = Null.SetNullDateTime(dr["ModifiedOnDate"]);
        }

        /// <summary>
        /// Exposes TypeId as the hydration key, so setting KeyID writes straight through to TypeId.
        /// </summary>
        int IHydratable.KeyID
        {
            get { return TypeId; }
            set { TypeId = value; }
        }

        #endregion
    }
}
