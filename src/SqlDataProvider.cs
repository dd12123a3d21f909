/*
 * Maps a content-management module's data operations onto SQL Server stored procedures through the
 * Microsoft Data Application Block's SqlHelper. The constructor reads the DotNetNuke "data"
 * provider configuration once and fixes the connection string, database owner and object
 * qualifier. Each data method then builds a procedure name from GetFullyQualifiedName plus a
 * literal suffix and passes its arguments positionally. Readers come back open, scalar results are
 * turned into int or discarded, and a few methods turn exceptions into false or null. Sentinel
 * values such as DateTime.MinValue or DotNetNuke null markers are replaced with null or DBNull
 * before some calls, so the procedures receive no value instead of the sentinel.
 */
namespace GalvaRio.ContentManager
{
    using System;
    using System.Data;
    using System.Data.SqlTypes;
    using Microsoft.ApplicationBlocks.Data;
    using DotNetNuke;
    using DotNetNuke.Common.Utilities;
    using DotNetNuke.Framework.Providers;

    /// <summary>
    /// Each override here is a thin pass-through to one stored procedure. SqlHelper binds the
    /// values after the procedure name to the procedure's parameters by position, not by name, and
    /// the number of values must equal the procedure's parameter count or SqlHelper throws.
    /// Renaming a C# parameter therefore changes nothing, but moving an argument within a call
    /// silently binds it to a different procedure parameter.
    /// </summary>
    public class SqlDataProvider : DataProvider
    {

        #region Private Members

        /// <summary>
        /// Key passed to ProviderConfiguration.GetProviderConfiguration; the constructor reads the
        /// default provider entry of this section and nothing else from it.
        /// </summary>
        const string _providerType = "data";
        /// <summary>
        /// Fixed prefix placed after the configured owner and qualifier. Every procedure this class
        /// calls carries it, so a call for "GetTag" targets a procedure whose name ends in
        /// FY_CMS_GetTag, and changing this constant renames the target of every call at once.
        /// </summary>
        private const string _objectQualifier = "FY_CMS_";
        /// <summary>
        /// Parsed provider section whose DefaultProvider entry supplies the providerPath,
        /// objectQualifier and databaseOwner attributes and the fallback connectionString.
        /// </summary>
        private readonly ProviderConfiguration _providerConfiguration;
        /// <summary>
        /// Connection string handed to SqlHelper on every call; it comes from DotNetNuke's
        /// configured connection string, or from the provider's connectionString attribute when
        /// that is null or empty.
        /// </summary>
        private readonly string _connectionString;
        /// <summary>
        /// Raw providerPath attribute of the default provider, stored as read without any
        /// normalisation.
        /// </summary>
        private readonly string _providerPath;
        /// <summary>
        /// Configured object qualifier, normalised to end with an underscore when non-empty; in
        /// every procedure name it sits between the owner and the fixed FY_CMS_ prefix.
        /// </summary>
        private readonly string _objectQualifier1;
        /// <summary>
        /// Configured database owner, normalised to end with a dot when non-empty, so it can be
        /// concatenated directly in front of the qualifier.
        /// </summary>
        private readonly string _databaseOwner;

        #endregion

        #region Constructors

        /// <summary>
        /// Reads the configuration once per instance; the attributes are read only here, so
        /// configuration changes reach only instances created afterwards. The section must name a
        /// default provider that has an entry in its Providers collection, because objProvider is
        /// dereferenced for every attribute read below.
        /// </summary>
        public SqlDataProvider()
        {
            // Parses the provider section; the provider entry is then looked up by the section's
            // DefaultProvider name.
            _providerConfiguration = ProviderConfiguration.GetProviderConfiguration(_providerType);
            _objectQualifier1 = "";


            // The Providers collection is untyped, hence the cast to Provider; the lookup must
            // yield an entry for the attribute reads that follow to succeed.
            Provider objProvider = ((Provider)(_providerConfiguration.Providers[_providerConfiguration.DefaultProvider]));

            // The platform-wide connection string takes precedence; the provider attribute is
            // consulted only when this comes back null or empty.
            _connectionString = DotNetNuke.Common.Utilities.Config.GetConnectionString();
            // IsNullOrEmpty treats an absent setting and an empty one the same, so both fall
            // through to the provider attribute.
            if (string.IsNullOrEmpty(_connectionString))
            {
                // If this attribute is missing as well, the field stays null and every later call
                // fails when SqlHelper tries to open a connection with it.
                _connectionString = objProvider.Attributes["connectionString"];
            }

            // Stored only to be exposed through ProviderPath.
            _providerPath = objProvider.Attributes["providerPath"];
            // Replaces the empty string set earlier with the configured qualifier, which is null
            // when the attribute is absent.
            _objectQualifier1 = objProvider.Attributes["objectQualifier"];
            // Appends the separator only when it is missing, so "dnn" and "dnn_" both end up as
            // "dnn_". A null or empty qualifier is left as it is and adds nothing to procedure
            // names. The ordinal comparison keeps the check independent of the current culture.
            if (!string.IsNullOrEmpty(_objectQualifier1) && !_objectQualifier1.EndsWith("_", StringComparison.Ordinal))
            {
                _objectQualifier1 += "_";
            }
            // Owner such as "dbo"; when null or empty, procedure names carry no schema and SQL
            // Server resolves them against the caller's default schema.
            _databaseOwner = objProvider.Attributes["databaseOwner"];
            // Only a non-empty owner gets a trailing dot; adding one to an empty owner would make
            // every procedure name start with ".".
            if (!string.IsNullOrEmpty(_databaseOwner))
            {
                // "dbo" becomes "dbo." while "dbo." is kept as it is, so the dot is never doubled.
                if (!_databaseOwner.EndsWith(".", StringComparison.Ordinal))
                {
                    _databaseOwner += ".";
                }

            }



        }

        #endregion

        #region Properties

        /// <summary>
        /// Value every data method passes to SqlHelper; it is fixed at construction and never
        /// reassigned.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
        }

        /// <summary>
        /// Raw providerPath attribute, not normalised and possibly null.
        /// </summary>
        public string ProviderPath
        {
            get
            {
                return _providerPath;
            }
        }

        /// <summary>
        /// Normalised qualifier: null, empty, or ending in "_".
        /// </summary>
        public string ObjectQualifier
        {
            get
            {
                return _objectQualifier1;
            }
        }

        /// <summary>
        /// Normalised owner: null, empty, or ending in ".".
        /// </summary>
        public string DatabaseOwner
        {
            get
            {
                return _databaseOwner;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the prefix shared by all procedure names as owner + qualifier + FY_CMS_. With
        /// owner "dbo" and qualifier "dnn" in configuration this gives "dbo.dnn_FY_CMS_", so GetTag
        /// calls "dbo.dnn_FY_CMS_GetTag"; with neither configured it gives "FY_CMS_". Concatenating
        /// a null string in C# contributes nothing, so unset values need no special case.
        /// </summary>
        private string GetFullyQualifiedName()
        {
            return DatabaseOwner + ObjectQualifier + _objectQualifier;
        }

        /// <summary>
        /// Int overload, picked by overload resolution whenever an int is passed without a cast,
        /// which in this class happens only for role IDs. It returns DBNull.Value for -4 and the
        /// boxed number otherwise: 7 is sent as 7 and -1 is sent as -1. Callers that want
        /// DotNetNuke's null rule cast to object to reach the other overload instead.
        /// </summary>
        private object GetNull(int Field)
        {
            // Comparing the text of an int with "-4" gives the same result as comparing the number
            // with -4.
            if (Field.ToString() == "-4") return DBNull.Value;
            return Field;
        }

        /// <summary>
        /// Object overload, reached by casting an int to object at the call site. It defers to
        /// DotNetNuke's Null.GetNull, which returns DBNull.Value when the value equals the
        /// platform's null marker for its type and returns the value unchanged otherwise.
        /// </summary>
        private static object GetNull(object Field)
        {
            return Null.GetNull(Field, DBNull.Value);
        }

        #endregion

        #region FC_Archive Methods

        #region GetTypeDocument



        /// <summary>
        /// Returns an open reader. With the connection-string overload SqlHelper ties the
        /// connection's lifetime to the reader, so the caller must close or dispose the reader to
        /// release the connection; this holds for every IDataReader method in the class.
        /// </summary>
        public override IDataReader GetTypeDocumentByArchiveId(int ArchiveId, int PortalId)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetDocumentByArchiveId", ArchiveId, PortalId);
        }

        /// <summary>
        /// Inserts a document row and returns the procedure's scalar through Convert.ToInt32. That
        /// conversion accepts any numeric type, so an identity value returned as decimal still
        /// converts. A null scalar (no row) gives 0, while a DBNull scalar throws
        /// InvalidCastException.
        /// </summary>
        public override int AddTypeDocument(int ArcID, int PortalID, string FileName, string Size, string FileType, int Clicks, DateTime UploadTime, DateTime LastDownloadTime)
        {
            // DateTime.MinValue is treated as "no value" and sent as null, since it lies outside
            // SQL Server's datetime range. UploadTime gets no such mapping and must hold a date
            // the column accepts.
            object objLastDownloadTime = LastDownloadTime == DateTime.MinValue ? null : (object)LastDownloadTime;
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddTypeDocument", ArcID, PortalID, FileName, Size, FileType, Clicks, UploadTime, objLastDownloadTime));
        }

        /// <summary>
        /// Uses the same date mapping as AddTypeDocument. The document ID leads the argument list,
        /// so it binds to the procedure's first parameter, and no result is read back.
        /// </summary>
        public override void UpdateTypeDocument(int DocumentID, int ArcID, int PortalID, string FileName, string Size, string FileType, int Clicks, DateTime UploadTime, DateTime LastDownloadTime)
        {
            object objLastDownloadTime = LastDownloadTime == DateTime.MinValue ? null : (object)LastDownloadTime;
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateTypeDocument", DocumentID, ArcID, PortalID, FileName, Size, FileType, Clicks, UploadTime, objLastDownloadTime);
        }

        #endregion

        #region GetDownloadLinks
        /// <summary>
        /// Reader over one archive's download links for a culture within a portal; the argument
        /// order is archive, culture, portal.
        /// </summary>
        public override IDataReader GetDownloadLinksByArchiveId(int ArcID, string CultureCode, int PortalID)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetDownloadLinksByArchiveId", ArcID, CultureCode, PortalID);
        }
        /// <summary>
        /// Same argument shape as GetDownloadLinksByArchiveId, with the link ID in the first
        /// position.
        /// </summary>
        public override IDataReader GetDownloadLinkByLinkId(int LinkID, string CultureCode, int PortalID)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetDownloadLinkByLinkId", LinkID, CultureCode, PortalID);
        }

        /// <summary>
        /// Returns the new link ID through Convert.ToInt32. Both culture codes are sent in order,
        /// default first and then the target culture, and must keep that order to match the
        /// procedure.
        /// </summary>
        public override int AddDownloadLink(int ArcID, int PortalID, string LinkText, string LinkUrl, int OrderIndex, string DefaultCultureCode, string CultureCode)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddDownloadLink", ArcID, PortalID, LinkText, LinkUrl, OrderIndex, DefaultCultureCode, CultureCode));
        }

        /// <summary>
        /// Runs through ExecuteScalar and discards the scalar, so only the procedure's side effects
        /// matter and any SQL error reaches the caller as an exception.
        /// </summary>
        public override void UpdateDownloadLink(int LinkID, int ArcID, int PortalID, string LinkText, string LinkUrl, int OrderIndex, string DefaultCultureCode, string CultureCode)
        {
            SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "UpdateDownloadLink", LinkID, ArcID, PortalID, LinkText, LinkUrl, OrderIndex, DefaultCultureCode, CultureCode);
        }

        /// <summary>
        /// Same argument list as UpdateDownloadLink with DeleteDisabledLanguage appended last; the
        /// scalar is discarded here too.
        /// </summary>
        public override void SyncronizeDownloadLink(int LinkID, int ArcID, int PortalID, string LinkText, string LinkUrl, int OrderIndex, string DefaultCultureCode, string CultureCode, bool DeleteDisabledLanguage)
        {
            SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "SyncronizeDownloadLink", LinkID, ArcID, PortalID, LinkText, LinkUrl, OrderIndex, DefaultCultureCode, CultureCode, DeleteDisabledLanguage);
        }

        /// <summary>
        /// Single-key delete through ExecuteNonQuery. The affected-row count it returns is ignored,
        /// so deleting an ID that does not exist goes unreported.
        /// </summary>
        public override void DeleteDownloadLink(int LinkID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteDownloadLink", LinkID);
        }
        #endregion

        #region GetImages
        /// <summary>
        /// Reader over banner images for one tab module and culture. Here the portal ID comes
        /// first, unlike the document and link readers, which put the owning ID first.
        /// </summary>
        public override IDataReader GetFlashBannerImagesByTabModuleId(int PortalID, int TabModuleId, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetFlashBannerImagesByTabModuleId", PortalID, TabModuleId, CultureCode);
        }
        /// <summary>
        /// Same shape as the tab-module reader, keyed by a single image ID in the second position.
        /// </summary>
        public override IDataReader GetFlashBannerImagesByImageId(int PortalID, int ImageId, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetFlashBannerImagesByImageId", PortalID, ImageId, CultureCode);
        }

        /// <summary>
        /// Returns the new image ID through Convert.ToInt32. StartDate and EndDate are passed
        /// unchanged, with no MinValue-to-null mapping, so callers must supply dates the database
        /// accepts.
        /// </summary>
        public override int AddFlashBannerImage(int TabModuleId, int PortalID, bool LinkToArchive, int LinkArchiveID, string LinkUrl, int Clicks, int OrderIndex, string DefaultCultureCode, DateTime StartDate, DateTime EndDate, string CultureCode, string ImageFileName, string Title, string Caption)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddFlashBannerImage", TabModuleId, PortalID, LinkToArchive, LinkArchiveID, LinkUrl, Clicks, OrderIndex, DefaultCultureCode, StartDate, EndDate, CultureCode, ImageFileName, Title, Caption));
        }



        /// <summary>
        /// Reports the outcome as a bool instead of throwing. It returns true once the procedure
        /// runs without error and false for any exception, whether from the connection, SQL or a
        /// parameter-count mismatch. The exception is discarded, so callers cannot tell these cases
        /// apart.
        /// </summary>
        public override bool UpdateFlashBannerImage(int ImageID, int PortalID, bool LinkToArchive, int LinkArchiveID, string LinkUrl, int Clicks, int OrderIndex, string DefaultCultureCode, DateTime StartDate, DateTime EndDate, string CultureCode, string ImageFileName, string Title, string Caption)
        {
            try
            {
                // The scalar is ignored; reaching the next line is what counts as success.
                SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "UpdateFlashBannerImage", ImageID, PortalID, LinkToArchive, LinkArchiveID, LinkUrl, Clicks, OrderIndex, DefaultCultureCode, StartDate, EndDate, CultureCode, ImageFileName, Title, Caption);
                return true;
            }
            catch
            {
                // Any exception type lands here, including ones unrelated to the database call.
                return false;
            }


        }



        /// <summary>
        /// Deletes by image ID alone; the portal takes no part in this call.
        /// </summary>
        public override void DeleteFlashBannerImage(int ImageID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteFlashBannerImage", ImageID);
        }
        #endregion

        #endregion

        #region FC_Category

        #region AddArchiveCategory
        /// <summary>
        /// Returns the new content type ID through Convert.ToInt32. The call sends 22 positional
        /// values, and TemplateDirectory and SpecialListTemplate are among them. Neither appears in
        /// AddContentTypeAllCulture, so the two methods target procedures with different parameter
        /// lists.
        /// </summary>
        public override int AddContentType(string TypeName, string IconFile, bool IsSystemGenerated, int PortalID, int Level, int ParentId, string TypePath, string CultureCode, string TemplateDirectory, string Description, int HomepageTabID, string HeaderTemplate, int ListTabId, string ListTemplate, string UnthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialListTemplate, int SortOrder, bool IsVisible, int CreatedByUser)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddContentType", TypeName, IconFile, IsSystemGenerated, PortalID, Level, ParentId, TypePath, CultureCode, TemplateDirectory, Description, HomepageTabID, HeaderTemplate, ListTabId, ListTemplate, UnthorizedListTemplate, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SpecialListTemplate, SortOrder, IsVisible, CreatedByUser));
        }

        /// <summary>
        /// Variant that also sends AllCultureCode, DefaultCultureCode and CurrentCultureCode just
        /// before the creating user, and returns the new ID through Convert.ToInt32.
        /// </summary>
        public override int AddContentTypeAllCulture(string TypeName, string IconFile, bool IsSystem, int PortalID, int Level, int ParentId, string TypePath, string CultureCode, string Description, int HomepageTabID, string HeaderTemplate, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, int SortOrder, bool IsVisible, string AllCultureCode, string DefaultCultureCode, string CurrentCultureCode, int CreatedByUser)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddContentTypeAllCulture", TypeName, IconFile, IsSystem, PortalID, Level, ParentId, TypePath, CultureCode, Description, HomepageTabID, HeaderTemplate, ListTabId, ListTemplate, UnauthorizedListTemplate, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SortOrder, IsVisible, AllCultureCode, DefaultCultureCode, CurrentCultureCode, CreatedByUser));
        }
        #endregion



        /// <summary>
        /// Single-key delete through ExecuteNonQuery; the row count is not checked.
        /// </summary>
        public override void DeleteContentType(int TypeID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteContentType", TypeID);
        }

        #region GetArchiveCategor(ies)



        /// <summary>
        /// Reader over a portal's content types in one culture.
        /// </summary>
        public override IDataReader GetContentTypes(int PortalID, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetContentTypes", PortalID, CultureCode);
        }

        /// <summary>
        /// Looks a type up by name instead of ID; the name is the first argument, followed by
        /// portal and culture.
        /// </summary>
        public override IDataReader GetContentType_ByName(string TypeName, int PortalID, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetContentType_ByName", TypeName, PortalID, CultureCode);
        }

        /// <summary>
        /// Gets the type by type id (current language version should be returned)
        /// </summary>
        /// <param name="PortalID">The portal ID.</param>
        /// <param name="TypeID">The type id.</param>
        public override IDataReader GetContentTypeByTypeId(int PortalID, int TypeID, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetContentTypeByTypeId", PortalID, TypeID, CultureCode);
        }
        #endregion

        #region UpdateArchiveCategory
        /// <summary>
        /// Full update in which IsDeleted travels as an ordinary value next to IsVisible, with
        /// ModifiedByUser last. The list has no SortOrder; ordering goes through
        /// UpdateContentTypeOrder.
        /// </summary>
        public override void UpdateContentType(int TypeID, string TypeName, string IconFile, bool IsSystem, int PortalID, int Level, int ParentId, string TypePath, string CultureCode, string TemplateDirectory, string Description, int HomepageTabID, string HeaderTemplate, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialListTemplate, bool IsVisible, bool IsDeleted, int ModifiedByUser)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateContentType", TypeID, TypeName, IconFile, IsSystem, PortalID, Level, ParentId, TypePath, CultureCode, TemplateDirectory, Description, HomepageTabID, HeaderTemplate, ListTabId, ListTemplate, UnauthorizedListTemplate, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SpecialListTemplate, IsVisible, IsDeleted, ModifiedByUser);
        }

        /// <summary>
        /// Same argument list as UpdateContentType with DeleteDisabledLanguage appended, so a
        /// column added to one list has to be added to both in the same position.
        /// </summary>
        public override void SyncronizeContentType(int TypeID, string TypeName, string IconFile, bool IsSystem, int PortalID, int Level, int ParentId, string TypePath, string CultureCode, string TemplateDirectory, string Description, int HomepageTabID, string HeaderTemplate, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialListTemplate, bool IsVisible, bool IsDeleted, int ModifiedByUser, bool DeleteDisabledLanguage)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "SyncronizeContentType", TypeID, TypeName, IconFile, IsSystem, PortalID, Level, ParentId, TypePath, CultureCode, TemplateDirectory, Description, HomepageTabID, HeaderTemplate, ListTabId, ListTemplate, UnauthorizedListTemplate, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SpecialListTemplate, IsVisible, IsDeleted, ModifiedByUser, DeleteDisabledLanguage);
        }

        /// <summary>
        /// Sends order, level and parent together in one call. ParentId goes as given with no null
        /// mapping, unlike UpdateCategoryOrder, which routes the parent through GetNull.
        /// </summary>
        public override void UpdateContentTypeOrder(int ContentTypeId, int TypeOrder, int Level, int ParentId, int ModifiedByUser)
        {

            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateContentTypeOrder", ContentTypeId, TypeOrder, Level, ParentId, ModifiedByUser);

        }
        #endregion

        #region GetArchiveCategoryPermission
        /// <summary>
        /// Parameterless reader; no portal or type filter is sent.
        /// </summary>
        public override IDataReader GetContentTypePermissions()
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetContentTypePermissions");
        }

        /// <summary>
        /// Portal ID is sent unchanged here, without the GetNull mapping the category and archive
        /// permission readers apply.
        /// </summary>
        public override IDataReader GetContentTypePermissionsByPortal(int PortalID)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetContentTypePermissionsByPortal", PortalID);
        }

        /// <summary>
        /// Argument order is type, then portal.
        /// </summary>
        public override IDataReader GetContentTypePermissionsByContentTypeID(int TypeId, int PortalId)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetContentTypePermissionsByContentTypeID", TypeId, PortalId);
        }
        #endregion

        #region AddArchiveCategoryPermission
        /// <summary>
        /// Casts UserID to object so DotNetNuke's null rule applies and the platform's null user
        /// value is stored as DBNull. RoleID is sent unchanged here, unlike
        /// UpdateContentTypePermission, which routes the role through GetNull.
        /// </summary>
        public override void AddContentTypePermission(int TypeId, int PermissionID, int RoleID, bool AllowAccess, int UserID, int CurrentUserID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "AddContentTypePermission", TypeId, PermissionID, RoleID, AllowAccess, GetNull((object)UserID), CurrentUserID);
        }
        #endregion

        #region DeleteArchiveCategoryPermission
        /// <summary>
        /// Keyed by type ID only; the row count is not checked.
        /// </summary>
        public override void DeleteContentTypePermissionsByContentTypeID(int TypeId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteContentTypePermissionsByContentTypeID", TypeId);
        }

        /// <summary>
        /// Argument order is portal, then user.
        /// </summary>
        public override void DeleteContentTypePermissionsByUserID(int PortalId, int UserId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteContentTypePermissionsByUserID", PortalId, UserId);
        }
        #endregion

        #region UpdateArchiveCategoryPermission
        /// <summary>
        /// The role goes through the int overload of GetNull, so only -4 becomes DBNull, and the
        /// user goes through the object overload. The permission row ID leads the list and
        /// ModifiedByUser closes it.
        /// </summary>
        public override void UpdateContentTypePermission(int ContentTypePermissionID, int TypeID, int PermissionID, int roleID, bool AllowAccess, int UserID, int ModifiedByUser)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateContentTypePermission", ContentTypePermissionID, TypeID, PermissionID, GetNull(roleID), AllowAccess, GetNull((object)UserID), ModifiedByUser);
        }
        #endregion

        #endregion

        #region FC_CategoryFieldDefinition 

        #region UpdateCategoryFieldDefinition

        /// <summary>
        /// Returns the new field definition ID through a direct (int) cast rather than
        /// Convert.ToInt32. The unboxing succeeds only when the scalar is exactly an Int32, so a
        /// decimal result such as SCOPE_IDENTITY() throws InvalidCastException. A null scalar
        /// throws NullReferenceException.
        /// </summary>
        public override int AddTypeField(int TypeId, int FieldType, string FieldName, string DefaultValue, string HelpInfo, string DefaultCultureCode, string CultureCode, string ColumnName, bool IsRequired, bool IsLocalizable, bool IsSearchable, bool IsSortable, bool IsNumber, string VerifyExpression, string TemplateToken, string DisplayName, string SystemName, string REStringResource, int PortalId)
        {
            return (int)SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddTypeField", TypeId, FieldType, FieldName, DefaultValue, HelpInfo, DefaultCultureCode, CultureCode, ColumnName, IsRequired, IsLocalizable, IsSearchable, IsSortable, IsNumber, VerifyExpression, TemplateToken, DisplayName, SystemName, REStringResource, PortalId);
        }
        /// <summary>
        /// Same list as AddTypeField except that it starts with FieldDefinitionID and has no
        /// FieldType, so this call never sends a field type.
        /// </summary>
        public override void UpdateTypeField(int FieldDefinitionID, int TypeId, string FieldName, string DefaultValue, string HelpInfo, string DefaultCultureCode, string CultureCode, string ColumnName, bool IsRequired, bool IsLocalizable, bool IsSearchable, bool IsSortable, bool IsNumber, string VerifyExpression, string TemplateToken, string DisplayName, string SystemName, string REStringResource, int PortalId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateTypeField", FieldDefinitionID, TypeId, FieldName, DefaultValue, HelpInfo, DefaultCultureCode, CultureCode, ColumnName, IsRequired, IsLocalizable, IsSearchable, IsSortable, IsNumber, VerifyExpression, TemplateToken, DisplayName, SystemName, REStringResource, PortalId);
        }

        /// <summary>
        /// Update list with DeleteDisabledLanguage appended last.
        /// </summary>
        public override void SyncronizeTypeField(int FieldDefinitionID, int TypeId, string FieldName, string DefaultValue, string HelpInfo, string DefaultCultureCode, string CultureCode, string ColumnName, bool IsRequired, bool IsLocalizable, bool IsSearchable, bool IsSortable, bool IsNumber, string VerifyExpression, string TemplateToken, string DisplayName, string SystemName, string REStringResource, int PortalId, bool DeleteDisabledLanguage)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "SyncronizeTypeField", FieldDefinitionID, TypeId, FieldName, DefaultValue, HelpInfo, DefaultCultureCode, CultureCode, ColumnName, IsRequired, IsLocalizable, IsSearchable, IsSortable, IsNumber, VerifyExpression, TemplateToken, DisplayName, SystemName, REStringResource, PortalId, DeleteDisabledLanguage);
        }
        #endregion

        #region GetCustomFieldsByArcID
        /// <summary>
        /// Reader over one archive's custom field values; archive ID first, portal second.
        /// </summary>
        public override IDataReader GetCustomFieldsByArcID(int ArcID, int PortalId)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetCustomFieldsByArcID", ArcID, PortalId);
        }
        #endregion

        #region UpdateCustomField
        /// <summary>
        /// Returns true after the procedure runs and false on any exception, whose details are
        /// dropped. The bool is the only way an error reaches the caller.
        /// </summary>
        public override bool UpdateCustomField(int ArcID, int FieldDefinitionID, int PortalId, string FieldValue)
        {
            try
            {
                SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateCustomField", ArcID, FieldDefinitionID, PortalId, FieldValue);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion


        #region GetLocalizedFieldValues
        /// <summary>
        /// Culture-aware reader that sends both the requested culture and the default culture, in
        /// that order.
        /// </summary>
        public override IDataReader GetCustomLocalizedFieldsByArcID(int ArcID, int PortalId, string CultureCode, string DefaultCultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetCustomLocalizedFieldsByArcID", ArcID, PortalId, CultureCode, DefaultCultureCode);
        }
        #endregion
        #region UpdateCustomLocalizedField
        /// <summary>
        /// Same bool contract as UpdateCustomField: any exception becomes false, with nothing
        /// logged here.
        /// </summary>
        public override bool UpdateCustomLocalizedField(int ArcID, int FieldDefinitionID, int PortalId, string FieldValue, string CultureCode, string DefaultCultureCode)
        {
            try
            {
                SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateCustomLocalizedField", ArcID, FieldDefinitionID, PortalId, FieldValue, CultureCode, DefaultCultureCode);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike UpdateCustomLocalizedField, this sends no default culture and lets exceptions
        /// propagate.
        /// </summary>
        public override void SyncronizeCustomLocalizedField(int ArcID, int FieldDefinitionID, int PortalId, string FieldValue, string CultureCode, bool DeleteDisabledLanguage)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "SyncronizeCustomLocalizedField", ArcID, FieldDefinitionID, PortalId, FieldValue, CultureCode, DeleteDisabledLanguage);
        }
        #endregion


        #region DeleteTypeField
        public override void DeleteTypeField(int FieldDefinitionID, int PortalId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteTypeField", FieldDefinitionID);
        }
        #endregion

        #region GetTypeFields(s)
        /// <summary>
        /// Reader over field definitions of every type in a portal for one culture.
        /// </summary>
        public override IDataReader GetAllTypeFields(int PortalId, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetAllTypeFields", PortalId, CultureCode);
        }

        /// <summary>
        /// Reader over the fields of one content type; the type ID comes first.
        /// </summary>
        public override IDataReader GetTypeFieldsByType(int ContentTypeId, int PortalId, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetTypeFieldsByType", ContentTypeId, PortalId, CultureCode);
        }
        #endregion
        #endregion

        #region FC_CategoryFieldOption 

        #region GetCategoryFieldOption
        /// <summary>
        /// Options of a single field definition, keyed by field, then portal and culture.
        /// </summary>
        public override IDataReader GetFieldOptionByFieldDefinitionID(int FieldDefinitionID, int PortalId, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetFieldOptionByFieldDefinitionID", FieldDefinitionID, PortalId, CultureCode);
        }

        /// <summary>
        /// Options across all fields of a content type, with the same argument shape as the
        /// field-level reader.
        /// </summary>
        public override IDataReader GetFieldOptionByContentTypeID(int ContentTypeID, int PortalId, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetFieldOptionByContentTypeID", ContentTypeID, PortalId, CultureCode);
        }
        #endregion

        #region AddCategoryFieldOption
        /// <summary>
        /// Returns the new option ID through Convert.ToInt32. The two culture codes go target
        /// first, then default, which is the reverse of the download-link calls.
        /// </summary>
        public override int AddFieldOption(int FieldDefinitionID, int PortalId, string CultureCode, string DefaultCultureCode, string OptionText, string OptionValue, bool IsSelected, int SortOrder)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddFieldOption", FieldDefinitionID, PortalId, CultureCode, DefaultCultureCode, OptionText, OptionValue, IsSelected, SortOrder));
        }
        #endregion

        #region UpdateCategoryFieldOption
        /// <summary>
        /// Runs through ExecuteScalar and discards the result; exceptions propagate.
        /// </summary>
        public override void UpdateFieldOption(int FieldOptionID, int FieldDefinitionID, int PortalId, string CultureCode, string DefaultCultureCode, string OptionText, string OptionValue, bool IsSelected, int SortOrder)
        {
            SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "UpdateFieldOption", FieldOptionID, FieldDefinitionID, PortalId, CultureCode, DefaultCultureCode, OptionText, OptionValue, IsSelected, SortOrder);
        }

        /// <summary>
        /// Update list plus DeleteDisabledLanguage, with the result discarded.
        /// </summary>
        public override void SyncronizeFieldOption(int FieldOptionID, int FieldDefinitionID, int PortalId, string CultureCode, string DefaultCultureCode, string OptionText, string OptionValue, bool IsSelected, int SortOrder, bool DeleteDisabledLanguage)
        {
            SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "SyncronizeFieldOption", FieldOptionID, FieldDefinitionID, PortalId, CultureCode, DefaultCultureCode, OptionText, OptionValue, IsSelected, SortOrder, DeleteDisabledLanguage);
        }
        #endregion

        #region DeleteCategoryFieldOption
        /// <summary>
        /// Removes options by field definition and portal, using ExecuteScalar with the result
        /// discarded.
        /// </summary>
        public override void DeleteFieldOptionByFieldDefinitionID(int FieldDefinitionID, int PortalId)
        {
            SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "DeleteFieldOptionByFieldDefinitionID", FieldDefinitionID, PortalId);
        }

        /// <summary>
        /// Both the field definition ID and the option ID are sent, field first.
        /// </summary>
        public override void DeleteFieldOptionByFieldOptionID(int FieldDefinitionID, int OptionId, int PortalId)
        {
            SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "DeleteFieldOptionByFieldOptionID", FieldDefinitionID, OptionId, PortalId);
        }
        #endregion

        #endregion

        #region FC_ArchiveCategory
        #region AddArchiveCategory

        /// <summary>
        /// Returns the new category ID through Convert.ToInt32. The call below does not follow the
        /// signature's order: CreatedByUserID, declared right after IsDeleted, is passed as the
        /// very last argument and binds to the procedure's final parameter. Any change must follow
        /// the call's order, since that is what the procedure sees.
        /// </summary>
        public override int AddCategory(int TypeOrder, int PortalId, int ContentTypeId, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate,
            string SepcialListTemplate, int ModuleId, string CultureCode,
            string CategoryName, string CategoryPath, string CategorySEOPath, bool PermanentRedirect, string Url, bool IsVisible,
            int ParentTabId, int PositionTabId, string InsertPosition,
                                        int ParentId, string CateIDPath, Guid UniqueId, Guid DefaultLanguageGuid, int Level, string IconFile, string IconFileLarge, string CategorySEOLink, string ArchiveSEOLink, string ArchiveTitle, string Title, string Description, string KeyWords, bool IsDeleted, int CreatedByUserID, bool AllowComments, bool AllowAnonymous, bool MustApproveComments, bool MustApproveAnonymous, bool MustApproveTrackbacks, bool AllowTrackbacks, bool AutoTrackback, bool Syndicated, bool SyndicateIndependant, string SyndicationEmail, string SyndicationURL, bool EmailNotification, double SiteMapPriority, string SharePointSite, string SharePointSubSite, string SharePointLibraryPath, string ServerRelativeUrl, string SPId)
        {
            // The two Guid values go as they are and SiteMapPriority is sent as a double;
            // everything else follows the signature up to the moved user ID.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddCategory",
                                        TypeOrder, PortalId, ContentTypeId, ListTabId, ListTemplate, UnauthorizedListTemplate, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SepcialListTemplate, ModuleId, CultureCode,
                                        CategoryName, CategoryPath, CategorySEOPath, PermanentRedirect, Url, IsVisible, ParentTabId,
                                        PositionTabId, InsertPosition, ParentId, CateIDPath, UniqueId, DefaultLanguageGuid, Level, IconFile, IconFileLarge, CategorySEOLink, ArchiveSEOLink, ArchiveTitle, Title, Description, KeyWords, IsDeleted, AllowComments, AllowAnonymous, MustApproveComments, MustApproveAnonymous, MustApproveTrackbacks, AllowTrackbacks, AutoTrackback, Syndicated, SyndicateIndependant, SyndicationEmail, SyndicationURL, EmailNotification, SiteMapPriority, SharePointSite, SharePointSubSite, SharePointLibraryPath, ServerRelativeUrl, SPId, CreatedByUserID));
        }




        #endregion


        #region UpdateArchiveCategory




        /// <summary>
        /// Again the positional order differs from the signature. EmailNotification,
        /// SiteMapPriority and the SharePoint values come before SyndicationEmail and
        /// SyndicationURL, and LastModifiedByUserID is last. This update list carries no Guid
        /// values, unlike AddCategory.
        /// </summary>
        public override void UpdateCategory(int CategoryId, string CultureCode, int TypeOrder, int PortalId, int ContentTypeId, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SepcialListTemplate, int ModuleId, string CategoryName, string CategoryPath, string CategorySEOPath, bool PermanentRedirect, string Url, bool IsVisible, int ParentTabId, int PositionTabId, string InsertPosition, int ParentId, string CateIDPath, int Level, string IconFile, string IconFileLarge, string CategorySEOLink, string ArchiveSEOLink, string ArchiveTitle, string Title, string Description, string KeyWords, bool IsDeleted, int LastModifiedByUserID, bool AllowComments, bool AllowAnonymous, bool MustApproveComments, bool MustApproveAnonymous, bool MustApproveTrackbacks, bool AllowTrackbacks, bool AutoTrackback, bool Syndicated, bool SyndicateIndependant, string SyndicationEmail, string SyndicationURL, bool EmailNotification, double SiteMapPriority, string SharePointSite, string SharePointSubSite, string SharePointLibraryPath, string ServerRelativeUrl, string SPId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateCategory", CategoryId, CultureCode, TypeOrder, PortalId, ContentTypeId, ListTabId, ListTemplate, UnauthorizedListTemplate, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SepcialListTemplate, ModuleId, CategoryName, CategoryPath, CategorySEOPath, PermanentRedirect, Url, IsVisible, ParentTabId, PositionTabId, InsertPosition, ParentId, CateIDPath, Level, IconFile, IconFileLarge, CategorySEOLink, ArchiveSEOLink, ArchiveTitle, Title, Description, KeyWords, IsDeleted, AllowComments, AllowAnonymous, MustApproveComments, MustApproveAnonymous, MustApproveTrackbacks, AllowTrackbacks, AutoTrackback, Syndicated, SyndicateIndependant, EmailNotification, SiteMapPriority, SharePointSite, SharePointSubSite, SharePointLibraryPath, ServerRelativeUrl, SPId, SyndicationEmail, SyndicationURL, LastModifiedByUserID);
        }

        /// <summary>
        /// Takes PermaLink where UpdateCategory takes Url, and has neither the tab placement values
        /// (ParentTabId, PositionTabId, InsertPosition) nor the SharePoint values. In the call,
        /// SyndicationEmail and SyndicationURL follow SiteMapPriority, then come the modifying user
        /// and DeleteDisabledLanguage.
        /// </summary>
        public override void SyncronizeCategory(int CategoryId, string CultureCode, int TypeOrder, int PortalId, int ContentTypeId, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SepcialListTemplate, int ModuleId, string CategoryName, string CategoryPath, string CategorySEOPath, bool PermanentRedirect, string PermaLink, bool IsVisible, int ParentId, string CateIDPath, int Level, string IconFile, string IconFileLarge, string CategorySEOLink, string ArchiveSEOLink, string ArchiveTitle, string Title, string Description, string KeyWords, bool IsDeleted, int LastModifiedByUserID, bool AllowComments, bool AllowAnonymous, bool MustApproveComments, bool MustApproveAnonymous, bool MustApproveTrackbacks, bool AllowTrackbacks, bool AutoTrackback, bool Syndicated, bool SyndicateIndependant, string SyndicationEmail, string SyndicationURL, bool EmailNotification, double SiteMapPriority, bool DeleteDisabledLanguage)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "SyncronizeCategory", CategoryId, CultureCode, TypeOrder, PortalId, ContentTypeId, ListTabId, ListTemplate, UnauthorizedListTemplate, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SepcialListTemplate, ModuleId, CategoryName, CategoryPath, CategorySEOPath, PermanentRedirect, PermaLink, IsVisible, ParentId, CateIDPath, Level, IconFile, IconFileLarge, CategorySEOLink, ArchiveSEOLink, ArchiveTitle, Title, Description, KeyWords, IsDeleted, AllowComments, AllowAnonymous, MustApproveComments, MustApproveAnonymous, MustApproveTrackbacks, AllowTrackbacks, AutoTrackback, Syndicated, SyndicateIndependant, EmailNotification, SiteMapPriority, SyndicationEmail, SyndicationURL, LastModifiedByUserID, DeleteDisabledLanguage);
        }



        #endregion


        #region DeleteArchiveCategory



        /// <summary>
        /// ParentId goes through the object GetNull overload, so a parent equal to the platform's
        /// null integer is stored as DBNull rather than as that number.
        /// </summary>
        public override void UpdateCategoryOrder(int CategoryId, int TypeOrder, int Level, int ParentId, int LastModifiedByUserID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateCategoryOrder", CategoryId, TypeOrder, Level, GetNull((object)ParentId), LastModifiedByUserID);
        }
        /// <summary>
        /// Single-key delete; the row count is ignored.
        /// </summary>
        public override void DeleteCategory(int CategoryId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteCategory", CategoryId);
        }

        #endregion


        #region GetArchiveCategor(ies)



        /// <summary>
        /// Returns null instead of throwing when anything fails, from a bad connection to a SQL
        /// error, and drops the exception. Every caller must therefore check for null before
        /// reading.
        /// </summary>
        public override IDataReader GetArcCategory(int PortalId, int CategoryId, string CultureCode, string DefaultCultureCode)
        {
            try
            {
                return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetArcCategory", PortalId, CategoryId, CultureCode, DefaultCultureCode);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reader over a portal's categories in one culture.
        /// </summary>
        public override IDataReader GetCategorysByPortalID(int PortalId, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetCategorysByPortalID", PortalId, CultureCode);
        }
        #endregion


        #region GetArchiveCategoryPermission

        /// <summary>
        /// The portal passes through the object GetNull overload, so the platform's null integer is
        /// sent as DBNull instead of as a number.
        /// </summary>
        public override IDataReader GetCategoryPermissionsByPortal(int PortalID)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetCategoryPermissionsByPortal", GetNull((object)PortalID));
        }

        /// <summary>
        /// Argument order is category, then permission.
        /// </summary>
        public override IDataReader GetCategoryPermissionsByCategoryID(int CategoryID, int PermissionID)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetCategoryPermissionsByCategoryID", CategoryID, PermissionID);
        }

        /// <summary>
        /// Parameterless reader with no filter arguments.
        /// </summary>
        public override IDataReader GetPermissionsByCategory()
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetPermissionsByCategory");
        }

        /// <summary>
        /// Portal mapped through GetNull like the permission readers; the culture is sent
        /// unchanged.
        /// </summary>
        public override IDataReader GetCategoryPaths(int PortalId, string cultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetCategoryPaths", GetNull((object)PortalId), cultureCode);
        }
        #endregion

        #region DeleteArchiveCategoryPermission
        /// <summary>
        /// Keyed by category only; the row count is not checked.
        /// </summary>
        public override void DeleteCategoryPermissionsByCategoryID(int CategoryID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteCategoryPermissionsByCategoryID", CategoryID);
        }

        /// <summary>
        /// Argument order is portal, then user.
        /// </summary>
        public override void DeleteCategoryPermissionsByUserID(int PortalID, int UserID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteCategoryPermissionsByUserID", PortalID, UserID);
        }

        /// <summary>
        /// Deletes one permission row by its own ID.
        /// </summary>
        public override void DeleteCategoryPermission(int CategoryPermissionID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteCategoryPermission", CategoryPermissionID);
        }
        #endregion

        #region AddArchiveCategoryPermission
        /// <summary>
        /// Returns the new permission ID through Convert.ToInt32. The role passes through the int
        /// GetNull, so only -4 becomes DBNull, the user passes through the object overload, and the
        /// creating user is sent unchanged in last place.
        /// </summary>
        public override int AddCategoryPermission(int CategoryID, int PermissionID, int roleID, bool AllowAccess, int UserID, int createdByUserID)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddCategoryPermission", CategoryID, PermissionID, GetNull(roleID), AllowAccess, GetNull((object)UserID), createdByUserID));
        }
        #endregion

        #region UpdateArchiveCategoryPermission
        /// <summary>
        /// Same mapping as AddCategoryPermission, with the permission row ID first and the
        /// modifying user last.
        /// </summary>
        public override void UpdateCategoryPermission(int CategoryPermissionID, int CategoryID, int PermissionID, int roleID, bool AllowAccess, int UserID, int lastModifiedByUserID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateCategoryPermission", CategoryPermissionID, CategoryID, PermissionID, GetNull(roleID), AllowAccess, GetNull((object)UserID), lastModifiedByUserID);
        }
        #endregion


        #region GetArchivePermission

        /// <summary>
        /// Archive counterpart of GetCategoryPermissionsByPortal, with the same GetNull mapping of
        /// the portal.
        /// </summary>
        public override IDataReader GetArchivePermissionsByPortal(int PortalID)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetArchivePermissionsByPortal", GetNull((object)PortalID));
        }

        /// <summary>
        /// Argument order is archive, then permission.
        /// </summary>
        public override IDataReader GetArchivePermissionsByArchiveID(int ArchiveID, int PermissionID)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetArchivePermissionsByArchiveID", ArchiveID, PermissionID);
        }

        /// <summary>
        /// Parameterless reader with no filter arguments.
        /// </summary>
        public override IDataReader GetPermissionsByArchive()
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetPermissionsByArchive");
        }

        /// <summary>
        /// Portal mapped through GetNull, culture sent unchanged.
        /// </summary>
        public override IDataReader GetArchivePaths(int PortalId, string cultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetArchivePaths", GetNull((object)PortalId), cultureCode);
        }
        #endregion

        #region DeleteArchiveCategoryPermission
        /// <summary>
        /// Keyed by archive only; the row count is not checked.
        /// </summary>
        public override void DeleteArchivePermissionsByArchiveID(int ArchiveID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteArchivePermissionsByArchiveID", ArchiveID);
        }

        /// <summary>
        /// Argument order is portal, then user.
        /// </summary>
        public override void DeleteArchivePermissionsByUserID(int PortalID, int UserID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteArchivePermissionsByUserID", PortalID, UserID);
        }

        /// <summary>
        /// Deletes one archive permission row by its own ID.
        /// </summary>
        public override void DeleteArchivePermission(int ArchivePermissionID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteArchivePermission", ArchivePermissionID);
        }
        #endregion

        #region AddArchiveCategoryPermission
        /// <summary>
        /// Same role and user mapping as AddCategoryPermission; returns the new ID through
        /// Convert.ToInt32.
        /// </summary>
        public override int AddArchivePermission(int ArchiveID, int PermissionID, int roleID, bool AllowAccess, int UserID, int createdByUserID)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddArchivePermission", ArchiveID, PermissionID, GetNull(roleID), AllowAccess, GetNull((object)UserID), createdByUserID));
        }
        #endregion

        #region UpdateArchiveCategoryPermission
        /// <summary>
        /// Same mapping with the permission row ID first and the modifying user last.
        /// </summary>
        public override void UpdateArchivePermission(int ArchivePermissionID, int ArchiveID, int PermissionID, int roleID, bool AllowAccess, int UserID, int lastModifiedByUserID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateArchivePermission", ArchivePermissionID, ArchiveID, PermissionID, GetNull(roleID), AllowAccess, GetNull((object)UserID), lastModifiedByUserID);
        }
        #endregion


        #endregion

        #region FC_Archive

        #region GetArchive
        /// <summary>
        /// IsPublished is sent between the archive ID and the culture, following the signature's
        /// order.
        /// </summary>
        public override IDataReader GetTopArchive(int PortalId, int ArcId, bool IsPublished, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetTopArchive", PortalId, ArcId, IsPublished, CultureCode);
        }
        /// <summary>
        /// PageSize is passed through unchanged; no paging arithmetic happens in this class.
        /// </summary>
        public override IDataReader GetSMArchivesByCateId(int PortalId, int CategoryId, int PageSize, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetSMArchivesByCateId", PortalId, CategoryId, PageSize, CultureCode);
        }
        /// <summary>
        /// The call reorders the arguments: CultureCode, declared last, is sent right after
        /// PageSize, and the three Show flags follow it, matching the procedure rather than the
        /// signature. The paging values go as given, so whether CurrentPage starts at 0 or 1 is
        /// settled by the procedure.
        /// </summary>
        public override IDataReader GetArchivesByCateId(int PortalId, int CategoryId, int UserId, int CurrentPage, int PageSize, bool ShowIsDeleted, bool ShowTypeDeleted, bool ShowNonPublished, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetArchivesByCateId", PortalId, CategoryId, UserId, CurrentPage, PageSize, CultureCode, ShowIsDeleted, ShowTypeDeleted, ShowNonPublished);
        }
        /// <summary>
        /// Same reordering as GetArchivesByCateId: OrderStr and SearchStr follow PageSize, then
        /// CultureCode, then the three flags. Both strings travel as parameter values and are not
        /// spliced into SQL text here.
        /// </summary>
        public override IDataReader GetArchivesByCateIdAndSearch(int PortalId, int CategoryId, int UserId, int CurrentPage, int PageSize, string OrderStr, string SearchStr, bool ShowIsDeleted, bool ShowTypeDeleted, bool ShowNonPublished, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetArchivesByCateIdAndSearch", PortalId, CategoryId, UserId, CurrentPage, PageSize, OrderStr, SearchStr, CultureCode, ShowIsDeleted, ShowTypeDeleted, ShowNonPublished);
        }


        /// <summary>
        /// CultureCode again moves ahead of TypeDeleted and ShowNonPublished in the call.
        /// </summary>
        public override IDataReader GetArchiveListByArcId(int PortalId, int ArcId, int CurrentPage, int PageSize, string OrderStr, string SearchStr, bool TypeDeleted, bool ShowNonPublished, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetArchiveListByArcId", PortalId, ArcId, CurrentPage, PageSize, OrderStr, SearchStr, CultureCode, TypeDeleted, ShowNonPublished);
        }

        /// <summary>
        /// Paged reader over deleted archives. Pair it with GetDeletedArchivesCount using the same
        /// user, search string and culture so that the total matches the pages.
        /// </summary>
        public override IDataReader GetDeletedArchives(int PortalId, int UserId, int CurrentPage, int PageSize, string OrderStr, string SearchStr, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetDeletedArchives", PortalId, UserId, CurrentPage, PageSize, OrderStr, SearchStr, CultureCode);
        }

        /// <summary>
        /// Direct (int) cast: the scalar must be a boxed Int32, such as a COUNT(*) result. A
        /// bigint, a decimal or an empty result makes the cast throw.
        /// </summary>
        public override int GetDeletedArchivesCount(int PortalId, int UserId, string SearchStr, string CultureCode)
        {
            return (int)SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "GetDeletedArchivesCount", PortalId, UserId, SearchStr, CultureCode);
        }

        /// <summary>
        /// CultureCode is sent before ShowNonPublished, the opposite of the signature.
        /// </summary>
        public override IDataReader GetAllArchivesByCategoryId(int PortalId, int CategoryId, bool ShowNonPublished, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetAllArchivesByCategoryId", PortalId, CategoryId, CultureCode, ShowNonPublished);
        }

        /// <summary>
        /// Count companion of the category list readers. Here CultureCode comes before the flags in
        /// both signature and call, and the (int) cast needs an Int32 scalar.
        /// </summary>
        public override int GetArchiveCountByCategoryId(int PortalId, int CategoryId, int UserId, string SearchStr, string CultureCode, bool ShowIsDeleted, bool ShowTypeDeleted, bool ShowNonPublished)
        {
            return (int)SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "GetArchiveCountByCategoryId", PortalId, CategoryId, UserId, SearchStr, CultureCode, ShowIsDeleted, ShowTypeDeleted, ShowNonPublished);
        }


        /// <summary>
        /// Paged by tag. The arguments keep the signature's order, with ShowNonPublished before the
        /// culture, unlike the category readers.
        /// </summary>
        public override IDataReader GetAllArchivesByTag(int PortalId, int TagId, int CurrentPage, int PageSize, bool ShowNonPublished, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetAllArchivesByTag", PortalId, TagId, CurrentPage, PageSize, ShowNonPublished, CultureCode);

        }
        /// <summary>
        /// The (int) cast needs an Int32 scalar; pass the same tag, flag and culture as
        /// GetAllArchivesByTag to keep counts and pages consistent.
        /// </summary>
        public override int GetArchivesCountByTag(int PortalId, int TagId, bool ShowNonPublished, string CultureCode)
        {
            return (int)SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "GetArchivesCountByTag", PortalId, TagId, ShowNonPublished, CultureCode);
        }

        /// <summary>
        /// Argument order is portal, archive, culture.
        /// </summary>
        public override IDataReader GetArchivesByArcId(int PortalId, int ArcId, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetArchivesByArcId", PortalId, ArcId, CultureCode);
        }
        /// <summary>
        /// The only archive reader keyed by item ID alone, with no portal or culture.
        /// </summary>
        public override IDataReader GetArchiveByItemId(int ItemId)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetArchiveByItemId", ItemId);
        }


        #endregion



        #region DeleteArchive
        /// <summary>
        /// Single-key delete by archive ID; the row count is ignored.
        /// </summary>
        public override void DeleteArchiveByArcId(int ArcId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteArchiveByArcId", ArcId);
        }
        #endregion

        #region ArchiveImages
        /// <summary>
        /// Argument order is portal, then archive.
        /// </summary>
        public override IDataReader GetArchiveImages(int PortalId, int ArcId)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetArchiveImages", PortalId, ArcId);
        }

        /// <summary>
        /// Deletes by portal and image ID together.
        /// </summary>
        public override void DeleteArchiveImage(int PortalId, int ImageId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteArchiveImage", PortalId, ImageId);
        }

        /// <summary>
        /// Sends name and URL as given and returns nothing, so the caller gets no new ID back.
        /// </summary>
        public override void AddArchiveImage(int PortalId, int ArcId, string ImageName, string ImageUrl)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "AddArchiveImage", PortalId, ArcId, ImageName, ImageUrl);
        }
        #endregion

        /// <summary>
        /// Takes both the archive ID and the item ID, in that order.
        /// </summary>
        public override void DeleteArchiveByItemId(int ArcId, int ItemId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteArchiveByItemId", ArcId, ItemId);
        }


        #region Publish/UnPublish Archive
        /// <summary>
        /// check if this item is the last default item need publish
        /// </summary>
        public override bool IsLastDefaultItem(int ArcId, int ItemId, string CultureCode)
        {
            // The scalar is unboxed with (int), so the procedure must return an Int32; the code
            // treats it as a count.
            int WorkflowCount = (int)SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "IsLastDefaultItem", ArcId, ItemId, CultureCode);

            // Zero or one counts as last: a count of 1 or 0 returns true, and 2 or more returns
            // false.
            if (WorkflowCount <= 1)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Add Archive

        /// <summary>
        /// Inserts an archive version and returns two values from the procedure's first result row:
        /// the new item ID through the ref parameter and the ReturnValue column as the method
        /// result. ItemId is also sent in, so its incoming value reaches the procedure before it is
        /// overwritten. Only PubDate and PublishedDate get the MinValue-to-null mapping; StartDate
        /// and EndDate go as given.
        /// </summary>
        public override int AddArchive(int ArcId, int PortalId, int CategoryId, int ContentTypeId, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialListTemplate, bool PermissionControl, string Property, int Money, int ArcOrder, DateTime PubDate, DateTime StartDate, DateTime EndDate, string Flag, int Click, bool IsDeleted, bool IsPublished, DateTime PublishedDate, string Litpic, bool AllowComments, string PermaLink, bool DownloadImage, string Copyright, bool DisplayCopyright, int CommentCount, int CreateByUser, string CultureCode, string DefaultCultureCode, string Author, string Source, string Keyword, string Description, string Summary, string ArcContent, int Version, int StateId, string Title, string ShortTitle, string SEOTitle, int MaximumVersionHistory, ref int ItemId, string ST2H1, string ST2H2, string ST2H3, string ST2H4, string ST2H5, string ST2H6, string ST2H7, string ST2H8, string ST2H9, string ST2H10, string ST5H1, string ST5H2, string ST5H3, string ST5H4, string ST5H5, string ST5H6, string ST2K1, string ST2K2, string ST2K3, string ST2K4, string ST2K5, string ST2K6, string STM1, string STM2, string STM3, string STM4, string STM5, int? SI1, int? SI2, int? SI3, int? SI4, int? SI5, int? SI6, int? SI7, int? SI8, bool? SB1, bool? SB2, bool? SB3, bool? SB4, bool? SB5, bool? SB6, bool? SB7, bool? SB8, DateTime? SDT1, DateTime? SDT2, DateTime? SDT3, DateTime? SDT4, DateTime? SDT5, DateTime? SDT6, DateTime? SDT7, DateTime? SDT8, double? SFl1, double? SFl2, double? SFl3, double? SFl4, double? SFl5, double? SFl6, double? SFl7, double? SFl8, string LS2H1, string LS2H2, string LS2H3, string LS2H4, string LS2H5, string LS2H6, string LS2H7, string LS2H8, string LS2H9, string LS2H10, string LS5H1, string LS5H2, string LS5H3, string LS5H4, string LS5H5, string LS5H6, string LS2K1, string LS2K2, string LS2K3, string LS2K4, string LS2K5, string LS2K6, string LSM1, string LSM2, string LSM3, string LSM4, string LSM5, int? LI1, int? LI2, int? LI3, int? LI4, int? LI5, int? LI6, int? LI7, int? LI8, bool? LB1, bool? LB2, bool? LB3, bool? LB4, bool? LB5, bool? LB6, bool? LB7, bool? LB8, DateTime? LDT1, DateTime? LDT2, DateTime? LDT3, DateTime? LDT4, DateTime? LDT5, DateTime? LDT6, DateTime? LDT7, DateTime? LDT8, double? LFl1, double? LFl2, double? LFl3, double? LFl4, double? LFl5, double? LFl6, double? LFl7, double? LFl8)
        {
            // A null DateTime? boxes to a null reference, which is what SqlHelper receives for an
            // unset date.
            DateTime? objPublishStartDate = (PubDate == DateTime.MinValue ? null : (DateTime?)PubDate);
            DateTime? objPublishedDate = (PublishedDate == DateTime.MinValue ? null : (DateTime?)PublishedDate);

            // ExecuteDataset is used here instead of ExecuteScalar because two columns are needed.
            // The whole result is buffered in memory before either value is read.
            DataSet dsItem = SqlHelper.ExecuteDataset(ConnectionString, GetFullyQualifiedName() + "AddArchive", ArcId, PortalId, CategoryId, ContentTypeId, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SpecialListTemplate, PermissionControl, Property, Money, ArcOrder, objPublishStartDate, StartDate, EndDate, Flag, Click, IsDeleted, IsPublished, objPublishedDate, Litpic, AllowComments, PermaLink, DownloadImage, Copyright, DisplayCopyright, CommentCount, CreateByUser, CultureCode, DefaultCultureCode, Author, Source, Keyword, Description, Summary, ArcContent, Version, StateId, Title, ShortTitle, SEOTitle, MaximumVersionHistory, ItemId, ST2H1, ST2H2, ST2H3, ST2H4, ST2H5, ST2H6, ST2H7, ST2H8, ST2H9, ST2H10, ST5H1, ST5H2, ST5H3, ST5H4, ST5H5, ST5H6, ST2K1, ST2K2, ST2K3, ST2K4, ST2K5, ST2K6, STM1, STM2, STM3, STM4, STM5, SI1, SI2, SI3, SI4, SI5, SI6, SI7, SI8, SB1, SB2, SB3, SB4, SB5, SB6, SB7, SB8, SDT1, SDT2, SDT3, SDT4, SDT5, SDT6, SDT7, SDT8, SFl1, SFl2, SFl3, SFl4, SFl5, SFl6, SFl7, SFl8, LS2H1, LS2H2, LS2H3, LS2H4, LS2H5, LS2H6, LS2H7, LS2H8, LS2H9, LS2H10, LS5H1, LS5H2, LS5H3, LS5H4, LS5H5, LS5H6, LS2K1, LS2K2, LS2K3, LS2K4, LS2K5, LS2K6, LSM1, LSM2, LSM3, LSM4, LSM5, LI1, LI2, LI3, LI4, LI5, LI6, LI7, LI8, LB1, LB2, LB3, LB4, LB5, LB6, LB7, LB8, LDT1, LDT2, LDT3, LDT4, LDT5, LDT6, LDT7, LDT8, LFl1, LFl2, LFl3, LFl4, LFl5, LFl6, LFl7, LFl8);

            // Throws IndexOutOfRangeException if the procedure returns no table or no row, and
            // InvalidCastException if ItemId is DBNull.
            ItemId = Convert.ToInt32(dsItem.Tables[0].Rows[0]["ItemId"]);
            // Read from the same row after the ref assignment, so if this conversion throws,
            // ItemId has already been updated.
            return Convert.ToInt32(dsItem.Tables[0].Rows[0]["ReturnValue"]);
        }
        #endregion

        #region UpdateArchive
        /// <summary>
        /// Same list as AddArchive except that the user is ModifyByUser, DefaultCultureCode is
        /// absent and ItemId is passed by value. The procedure's scalar comes back through
        /// Convert.ToInt32.
        /// </summary>
        public override int UpdateArchive(int ArcId, int PortalId, int CategoryId, int ContentTypeId, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialListTemplate, bool PermissionControl, string Property, int Money, int ArcOrder, DateTime PubDate, DateTime StartDate, DateTime EndDate, string Flag, int Click, bool IsDeleted, bool IsPublished, DateTime PublishedDate, string Litpic, bool AllowComments, string PermaLink, bool DownloadImage, string Copyright, bool DisplayCopyright, int CommentCount, int ModifyByUser, string CultureCode, string Author, string Source, string Keyword, string Description, string Summary, string ArcContent, int Version, int StateId, string Title, string ShortTitle, string SEOTitle, int MaximumVersionHistory, int ItemId, string ST2H1, string ST2H2, string ST2H3, string ST2H4, string ST2H5, string ST2H6, string ST2H7, string ST2H8, string ST2H9, string ST2H10, string ST5H1, string ST5H2, string ST5H3, string ST5H4, string ST5H5, string ST5H6, string ST2K1, string ST2K2, string ST2K3, string ST2K4, string ST2K5, string ST2K6, string STM1, string STM2, string STM3, string STM4, string STM5, int? SI1, int? SI2, int? SI3, int? SI4, int? SI5, int? SI6, int? SI7, int? SI8, bool? SB1, bool? SB2, bool? SB3, bool? SB4, bool? SB5, bool? SB6, bool? SB7, bool? SB8, DateTime? SDT1, DateTime? SDT2, DateTime? SDT3, DateTime? SDT4, DateTime? SDT5, DateTime? SDT6, DateTime? SDT7, DateTime? SDT8, double? SFl1, double? SFl2, double? SFl3, double? SFl4, double? SFl5, double? SFl6, double? SFl7, double? SFl8, string LS2H1, string LS2H2, string LS2H3, string LS2H4, string LS2H5, string LS2H6, string LS2H7, string LS2H8, string LS2H9, string LS2H10, string LS5H1, string LS5H2, string LS5H3, string LS5H4, string LS5H5, string LS5H6, string LS2K1, string LS2K2, string LS2K3, string LS2K4, string LS2K5, string LS2K6, string LSM1, string LSM2, string LSM3, string LSM4, string LSM5, int? LI1, int? LI2, int? LI3, int? LI4, int? LI5, int? LI6, int? LI7, int? LI8, bool? LB1, bool? LB2, bool? LB3, bool? LB4, bool? LB5, bool? LB6, bool? LB7, bool? LB8, DateTime? LDT1, DateTime? LDT2, DateTime? LDT3, DateTime? LDT4, DateTime? LDT5, DateTime? LDT6, DateTime? LDT7, DateTime? LDT8, double? LFl1, double? LFl2, double? LFl3, double? LFl4, double? LFl5, double? LFl6, double? LFl7, double? LFl8)
        {
            DateTime? objPublishStartDate = (PubDate == DateTime.MinValue ? null : (DateTime?)PubDate);
            DateTime? objPublishedDate = (PublishedDate == DateTime.MinValue ? null : (DateTime?)PublishedDate);

            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "UpdateArchive", ArcId, PortalId, CategoryId, ContentTypeId, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SpecialListTemplate, PermissionControl, Property, Money, ArcOrder, objPublishStartDate, StartDate, EndDate, Flag, Click, IsDeleted, IsPublished, objPublishedDate, Litpic, AllowComments, PermaLink, DownloadImage, Copyright, DisplayCopyright, CommentCount, ModifyByUser, CultureCode, Author, Source, Keyword, Description, Summary, ArcContent, Version, StateId, Title, ShortTitle, SEOTitle, MaximumVersionHistory, ItemId, ST2H1, ST2H2, ST2H3, ST2H4, ST2H5, ST2H6, ST2H7, ST2H8, ST2H9, ST2H10, ST5H1, ST5H2, ST5H3, ST5H4, ST5H5, ST5H6, ST2K1, ST2K2, ST2K3, ST2K4, ST2K5, ST2K6, STM1, STM2, STM3, STM4, STM5, SI1, SI2, SI3, SI4, SI5, SI6, SI7, SI8, SB1, SB2, SB3, SB4, SB5, SB6, SB7, SB8, SDT1, SDT2, SDT3, SDT4, SDT5, SDT6, SDT7, SDT8, SFl1, SFl2, SFl3, SFl4, SFl5, SFl6, SFl7, SFl8, LS2H1, LS2H2, LS2H3, LS2H4, LS2H5, LS2H6, LS2H7, LS2H8, LS2H9, LS2H10, LS5H1, LS5H2, LS5H3, LS5H4, LS5H5, LS5H6, LS2K1, LS2K2, LS2K3, LS2K4, LS2K5, LS2K6, LSM1, LSM2, LSM3, LSM4, LSM5, LI1, LI2, LI3, LI4, LI5, LI6, LI7, LI8, LB1, LB2, LB3, LB4, LB5, LB6, LB7, LB8, LDT1, LDT2, LDT3, LDT4, LDT5, LDT6, LDT7, LDT8, LFl1, LFl2, LFl3, LFl4, LFl5, LFl6, LFl7, LFl8));
        }
        #endregion


        #region SyncronizeArchive
        /// <summary>
        /// Sends the shared archive values and the LS2H1 to LFl8 parameters, but none of ST2H1 to
        /// SFl8, nor SEOTitle or MaximumVersionHistory. DeleteDisabledLanguage comes last and the
        /// scalar is returned through Convert.ToInt32.
        /// </summary>
        public override int SyncronizeArchive(int ArcId, int PortalId, int CategoryId, int ContentTypeId, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialListTemplate, bool PermissionControl, string Property, int Money, int ArcOrder, DateTime PubDate, DateTime StartDate, DateTime EndDate, string Flag, int Click, bool IsDeleted, bool IsPublished, DateTime PublishedDate, string Litpic, bool AllowComments, string PermaLink, bool DownloadImage, string Copyright, bool DisplayCopyright, int CommentCount, int ModifyByUser, string CultureCode, string Author, string Source, string Keyword, string Description, string Summary, string ArcContent, int Version, int StateId, string Title, string ShortTitle, int ItemId, string LS2H1, string LS2H2, string LS2H3, string LS2H4, string LS2H5, string LS2H6, string LS2H7, string LS2H8, string LS2H9, string LS2H10, string LS5H1, string LS5H2, string LS5H3, string LS5H4, string LS5H5, string LS5H6, string LS2K1, string LS2K2, string LS2K3, string LS2K4, string LS2K5, string LS2K6, string LSM1, string LSM2, string LSM3, string LSM4, string LSM5, int? LI1, int? LI2, int? LI3, int? LI4, int? LI5, int? LI6, int? LI7, int? LI8, bool? LB1, bool? LB2, bool? LB3, bool? LB4, bool? LB5, bool? LB6, bool? LB7, bool? LB8, DateTime? LDT1, DateTime? LDT2, DateTime? LDT3, DateTime? LDT4, DateTime? LDT5, DateTime? LDT6, DateTime? LDT7, DateTime? LDT8, double? LFl1, double? LFl2, double? LFl3, double? LFl4, double? LFl5, double? LFl6, double? LFl7, double? LFl8, bool DeleteDisabledLanguage)
        {
            DateTime? objPublishStartDate = (PubDate == DateTime.MinValue ? null : (DateTime?)PubDate);
            DateTime? objPublishedDate = (PublishedDate == DateTime.MinValue ? null : (DateTime?)PublishedDate);
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "SyncronizeArchive", ArcId, PortalId, CategoryId, ContentTypeId, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SpecialListTemplate, PermissionControl, Property, Money, ArcOrder, objPublishStartDate, StartDate, EndDate, Flag, Click, IsDeleted, IsPublished, objPublishedDate, Litpic, AllowComments, PermaLink, DownloadImage, Copyright, DisplayCopyright, CommentCount, ModifyByUser, CultureCode, Author, Source, Keyword, Description, Summary, ArcContent, Version, StateId, Title, ShortTitle, ItemId, LS2H1, LS2H2, LS2H3, LS2H4, LS2H5, LS2H6, LS2H7, LS2H8, LS2H9, LS2H10, LS5H1, LS5H2, LS5H3, LS5H4, LS5H5, LS5H6, LS2K1, LS2K2, LS2K3, LS2K4, LS2K5, LS2K6, LSM1, LSM2, LSM3, LSM4, LSM5, LI1, LI2, LI3, LI4, LI5, LI6, LI7, LI8, LB1, LB2, LB3, LB4, LB5, LB6, LB7, LB8, LDT1, LDT2, LDT3, LDT4, LDT5, LDT6, LDT7, LDT8, LFl1, LFl2, LFl3, LFl4, LFl5, LFl6, LFl7, LFl8, DeleteDisabledLanguage));
        }
        #endregion

        #region UpdateArchiveInfo


        /// <summary>
        /// Sends archive-level values only, with CultureCode last and no version or text fields.
        /// PubDate is mapped MinValue-to-null and sent where the other archive calls send the
        /// publish start date, and no PublishedDate value is passed.
        /// </summary>
        public override int UpdateArchiveInfo(int ArcId, int PortalId, int CategoryId, int ContentTypeId, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialListTemplate, bool PermissionControl, string Property, int Money, int ArcOrder, DateTime PubDate, DateTime StartDate, DateTime EndDate, string Flag, int Click, bool IsDeleted, bool IsPublished, string Litpic, bool AllowComments, string PermaLink, bool DownloadImage, string Copyright, bool DisplayCopyright, int CommentCount, string CultureCode)
        {
            DateTime? objPublishedDate = (PubDate == DateTime.MinValue ? null : (DateTime?)PubDate);
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "UpdateArchiveInfo", ArcId, PortalId, CategoryId, ContentTypeId, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SpecialListTemplate, PermissionControl, Property, Money, ArcOrder, objPublishedDate, StartDate, EndDate, Flag, Click, IsDeleted, IsPublished, Litpic, AllowComments, PermaLink, DownloadImage, Copyright, DisplayCopyright, CommentCount, CultureCode));
        }



        #endregion

        #region UpdateArchiveClick
        public override void UpdateArchiveClick(int ArcId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateArchiveClick", ArcId);
        }
        #endregion

        #endregion

        #region FC_ArchiveVersion
        /// <summary>
        /// Argument order is item, state, archive, user; nothing is returned.
        /// </summary>
        public override void AddArchiveUser(int ItemId, int StateId, int ArcId, int UserId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "AddArchiveUser", ItemId, StateId, ArcId, UserId);
        }

        /// <summary>
        /// Parameterless; the procedure alone decides which rows it affects.
        /// </summary>
        public override void DeleteArchiveUsers()
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteArchiveUsers");
        }

        /// <summary>
        /// Reader keyed by item ID only.
        /// </summary>
        public override IDataReader GetArchiveLog(int ItemID)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetArchiveLog", ItemID);
        }

        /// <summary>
        /// Approved is sent as a boolean next to the comment text, with CreatedByUserID last.
        /// </summary>
        public override void AddArchiveLog(int ItemId, int StateId, string Comment, bool Approved, int CreatedByUserID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "AddArchiveLog", ItemId, StateId, Comment, Approved, CreatedByUserID);
        }

        /// <summary>
        /// Reader keyed by user ID only.
        /// </summary>
        public override IDataReader GetArchiveUser(int UserId)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetArchiveUser", UserId);
        }

        /// <summary>
        /// Single-argument call keyed by archive ID, separate from DeleteArchiveByArcId.
        /// </summary>
        public override void PreDeleteArchiveByArcId(int ArcId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "PreDeleteArchiveByArcId", ArcId);
        }
        #endregion

        #region FC_RelatedArchive
        /// <summary>
        /// ShowPublished is sent between the archive and the culture.
        /// </summary>
        public override IDataReader GetRelatedArchivesByArchiveId(int ArchiveId, bool ShowPublished, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetRelatedArchivesByArchiveId", ArchiveId, ShowPublished, CultureCode);
        }
        /// <summary>
        /// Same arguments as GetRelatedArchivesByArchiveId, aimed at a different procedure.
        /// </summary>
        public override IDataReader GetRelatedArchivesViewByArchiveId(int ArchiveId, bool ShowPublished, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetRelatedArchivesViewByArchiveId", ArchiveId, ShowPublished, CultureCode);
        }
        /// <summary>
        /// NewArcList is one string handed over as a single parameter; the procedure itself splits
        /// the list inside it.
        /// </summary>
        public override void AddRelatedArchive(int ArchiveId, string NewArcList, int RelationshipType)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "AddRelatedArchive", ArchiveId, NewArcList, RelationshipType);
        }

        /// <summary>
        /// Deletes one relation row by its own ID.
        /// </summary>
        public override void DeleteRelatedArchive(int RID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteRelatedArchive", RID);
        }
        #endregion

        #region FC_Videos

        /// <summary>
        /// Argument order is archive, then portal, the reverse of most portal-scoped readers.
        /// </summary>
        public override IDataReader GetTypeVideoByArchiveId(int ArchiveId, int PortalId)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetTypeVideoByArchiveId", ArchiveId, PortalId);
        }

        /// <summary>
        /// Returns the new video ID through Convert.ToInt32. All three hosting flags, ExternalUrl
        /// and EmbedCode are always sent, whatever combination the caller sets.
        /// </summary>
        public override int AddTypeVideo(int PortalID, int ArchiveID, string Path, string FileName, string VideoCover, int VideoWidth, int VideoHeight, bool HostedLocally, bool HostedElsewhere, string ExternalUrl, bool HostedOtherServer, string EmbedCode)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddTypeVideo", PortalID, ArchiveID, Path, FileName, VideoCover, VideoWidth, VideoHeight, HostedLocally, HostedElsewhere, ExternalUrl, HostedOtherServer, EmbedCode));
        }

        /// <summary>
        /// Keyed by portal and archive, with no video ID in the list; nothing is returned.
        /// </summary>
        public override void UpdateTypeVideoByArchiveId(int PortalID, int ArchiveID, string Path, string FileName, string VideoCover, int VideoWidth, int VideoHeight, bool HostedLocally, bool HostedElsewhere, string ExternalUrl, bool HostedOtherServer, string EmbedCode)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateTypeVideoByArchiveId", PortalID, ArchiveID, Path, FileName, VideoCover, VideoWidth, VideoHeight, HostedLocally, HostedElsewhere, ExternalUrl, HostedOtherServer, EmbedCode);
        }
        #endregion

        #region FC_Images

        /// <summary>
        /// Argument order is archive, portal, culture.
        /// </summary>
        public override IDataReader GetTypeImagesByArchiveId(int ArchiveId, int PortalId, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetTypeImagesByArchiveId", ArchiveId, PortalId, CultureCode);
        }

        /// <summary>
        /// Takes the image ID first, then archive, portal and culture.
        /// </summary>
        public override IDataReader GetTypeImageByImageId(int ImageId, int ArchiveId, int PortalId, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetTypeImageByImageId", ImageId, ArchiveId, PortalId, CultureCode);
        }

        /// <summary>
        /// Returns the new image ID through Convert.ToInt32. The values fall into two groups around
        /// Title, Caption and CultureCode: DefaultCultureCode and the IS-prefixed parameters come
        /// before, the IL-prefixed parameters after. Add, Update and Syncronize must keep both
        /// groups in this exact order.
        /// </summary>
        public override int AddTypeImage(int PortalID, int ArchiveID, string Thumnail, string Filename, bool IsDefaultImage, int OrderIndex, string DefaultCultureCode, string IST2H1, string IST2H2, string IST2H3, string IST2H4, string IST2H5, string IST2H6, string IST5H1, string IST5H2, string IST5H3, string IST5H4, string IST5H5, string IST5H6, string IST2K1, string IST2K2, string IST2K3, string IST2K4, string IST2K5, string IST2K6, int? ISI1, int? ISI2, int? ISI3, int? ISI4, bool? ISB1, bool? ISB2, bool? ISB3, bool? ISB4, DateTime? ISDT1, DateTime? ISDT2, DateTime? ISDT3, DateTime? ISDT4, double? ISFl1, double? ISFl2, double? ISFl3, double? ISFl4, string Title, string Caption, string CultureCode, string ILT2H1, string ILT2H2, string ILT2H3, string ILT2H4, string ILT2H5, string ILT2H6, string ILT5H1, string ILT5H2, string ILT5H3, string ILT5H4, string ILT5H5, string ILT5H6, string ILT2K1, string ILT2K2, string ILT2K3, string ILT2K4, string ILT2K5, string ILT2K6, int? ILI1, int? ILI2, int? ILI3, int? ILI4, bool? ILB1, bool? ILB2, bool? ILB3, bool? ILB4, DateTime? ILDT1, DateTime? ILDT2, DateTime? ILDT3, DateTime? ILDT4, double? ILFl1, double? ILFl2, double? ILFl3, double? ILFl4)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddTypeImage", PortalID, ArchiveID, Thumnail, Filename, IsDefaultImage, OrderIndex, DefaultCultureCode, IST2H1, IST2H2, IST2H3, IST2H4, IST2H5, IST2H6, IST5H1, IST5H2, IST5H3, IST5H4, IST5H5, IST5H6, IST2K1, IST2K2, IST2K3, IST2K4, IST2K5, IST2K6, ISI1, ISI2, ISI3, ISI4, ISB1, ISB2, ISB3, ISB4, ISDT1, ISDT2, ISDT3, ISDT4, ISFl1, ISFl2, ISFl3, ISFl4, Title, Caption, CultureCode, ILT2H1, ILT2H2, ILT2H3, ILT2H4, ILT2H5, ILT2H6, ILT5H1, ILT5H2, ILT5H3, ILT5H4, ILT5H5, ILT5H6, ILT2K1, ILT2K2, ILT2K3, ILT2K4, ILT2K5, ILT2K6, ILI1, ILI2, ILI3, ILI4, ILB1, ILB2, ILB3, ILB4, ILDT1, ILDT2, ILDT3, ILDT4, ILFl1, ILFl2, ILFl3, ILFl4));
        }

        /// <summary>
        /// Same list as AddTypeImage with ImageID first, run through ExecuteNonQuery.
        /// </summary>
        public override void UpdateTypeImage(int ImageID, int PortalID, int ArchiveID, string Thumnail, string Filename, bool IsDefaultImage, int OrderIndex, string DefaultCultureCode, string IST2H1, string IST2H2, string IST2H3, string IST2H4, string IST2H5, string IST2H6, string IST5H1, string IST5H2, string IST5H3, string IST5H4, string IST5H5, string IST5H6, string IST2K1, string IST2K2, string IST2K3, string IST2K4, string IST2K5, string IST2K6, int? ISI1, int? ISI2, int? ISI3, int? ISI4, bool? ISB1, bool? ISB2, bool? ISB3, bool? ISB4, DateTime? ISDT1, DateTime? ISDT2, DateTime? ISDT3, DateTime? ISDT4, double? ISFl1, double? ISFl2, double? ISFl3, double? ISFl4, string Title, string Caption, string CultureCode, string ILT2H1, string ILT2H2, string ILT2H3, string ILT2H4, string ILT2H5, string ILT2H6, string ILT5H1, string ILT5H2, string ILT5H3, string ILT5H4, string ILT5H5, string ILT5H6, string ILT2K1, string ILT2K2, string ILT2K3, string ILT2K4, string ILT2K5, string ILT2K6, int? ILI1, int? ILI2, int? ILI3, int? ILI4, bool? ILB1, bool? ILB2, bool? ILB3, bool? ILB4, DateTime? ILDT1, DateTime? ILDT2, DateTime? ILDT3, DateTime? ILDT4, double? ILFl1, double? ILFl2, double? ILFl3, double? ILFl4)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateTypeImage", ImageID, PortalID, ArchiveID, Thumnail, Filename, IsDefaultImage, OrderIndex, DefaultCultureCode, IST2H1, IST2H2, IST2H3, IST2H4, IST2H5, IST2H6, IST5H1, IST5H2, IST5H3, IST5H4, IST5H5, IST5H6, IST2K1, IST2K2, IST2K3, IST2K4, IST2K5, IST2K6, ISI1, ISI2, ISI3, ISI4, ISB1, ISB2, ISB3, ISB4, ISDT1, ISDT2, ISDT3, ISDT4, ISFl1, ISFl2, ISFl3, ISFl4, Title, Caption, CultureCode, ILT2H1, ILT2H2, ILT2H3, ILT2H4, ILT2H5, ILT2H6, ILT5H1, ILT5H2, ILT5H3, ILT5H4, ILT5H5, ILT5H6, ILT2K1, ILT2K2, ILT2K3, ILT2K4, ILT2K5, ILT2K6, ILI1, ILI2, ILI3, ILI4, ILB1, ILB2, ILB3, ILB4, ILDT1, ILDT2, ILDT3, ILDT4, ILFl1, ILFl2, ILFl3, ILFl4);
        }

        /// <summary>
        /// Same list again plus DeleteDisabledLanguage, run through ExecuteScalar with the result
        /// discarded.
        /// </summary>
        public override void SyncronizeTypeImage(int ImageID, int PortalID, int ArchiveID, string Thumnail, string Filename, bool IsDefaultImage, int OrderIndex, string DefaultCultureCode, string IST2H1, string IST2H2, string IST2H3, string IST2H4, string IST2H5, string IST2H6, string IST5H1, string IST5H2, string IST5H3, string IST5H4, string IST5H5, string IST5H6, string IST2K1, string IST2K2, string IST2K3, string IST2K4, string IST2K5, string IST2K6, int? ISI1, int? ISI2, int? ISI3, int? ISI4, bool? ISB1, bool? ISB2, bool? ISB3, bool? ISB4, DateTime? ISDT1, DateTime? ISDT2, DateTime? ISDT3, DateTime? ISDT4, double? ISFl1, double? ISFl2, double? ISFl3, double? ISFl4, string Title, string Caption, string CultureCode, string ILT2H1, string ILT2H2, string ILT2H3, string ILT2H4, string ILT2H5, string ILT2H6, string ILT5H1, string ILT5H2, string ILT5H3, string ILT5H4, string ILT5H5, string ILT5H6, string ILT2K1, string ILT2K2, string ILT2K3, string ILT2K4, string ILT2K5, string ILT2K6, int? ILI1, int? ILI2, int? ILI3, int? ILI4, bool? ILB1, bool? ILB2, bool? ILB3, bool? ILB4, DateTime? ILDT1, DateTime? ILDT2, DateTime? ILDT3, DateTime? ILDT4, double? ILFl1, double? ILFl2, double? ILFl3, double? ILFl4, bool DeleteDisabledLanguage)
        {
            SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "SyncronizeTypeImage", ImageID, PortalID, ArchiveID, Thumnail, Filename, IsDefaultImage, OrderIndex, DefaultCultureCode, IST2H1, IST2H2, IST2H3, IST2H4, IST2H5, IST2H6, IST5H1, IST5H2, IST5H3, IST5H4, IST5H5, IST5H6, IST2K1, IST2K2, IST2K3, IST2K4, IST2K5, IST2K6, ISI1, ISI2, ISI3, ISI4, ISB1, ISB2, ISB3, ISB4, ISDT1, ISDT2, ISDT3, ISDT4, ISFl1, ISFl2, ISFl3, ISFl4, Title, Caption, CultureCode, ILT2H1, ILT2H2, ILT2H3, ILT2H4, ILT2H5, ILT2H6, ILT5H1, ILT5H2, ILT5H3, ILT5H4, ILT5H5, ILT5H6, ILT2K1, ILT2K2, ILT2K3, ILT2K4, ILT2K5, ILT2K6, ILI1, ILI2, ILI3, ILI4, ILB1, ILB2, ILB3, ILB4, ILDT1, ILDT2, ILDT3, ILDT4, ILFl1, ILFl2, ILFl3, ILFl4, DeleteDisabledLanguage);
        }

        /// <summary>
        /// Removes by archive, with the portal first.
        /// </summary>
        public override void DeleteTypeImagesByArchiveId(int PortalId, int ArchiveId)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteTypeImagesByArchiveId", PortalId, ArchiveId);
        }

        /// <summary>
        /// Removes one image by portal and image ID.
        /// </summary>
        public override void DeleteTypeImageByImageId(int PortalId, int ImageID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteTypeImageByImageId", PortalId, ImageID);
        }
        #endregion

        #region FC_ViceCategory
        /// <summary>
        /// Argument order is archive, then culture.
        /// </summary>
        public override IDataReader GetViceCategoriesByArchiveId(int ArchiveId, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetViceCategoriesByArchiveId", ArchiveId, CultureCode);
        }
        /// <summary>
        /// Same single-string list pattern as AddRelatedArchive; the procedure splits newCateList.
        /// </summary>
        public override void AddViceCategory(int ArchiveId, string newCateList)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "AddViceCategory", ArchiveId, newCateList);
        }

        /// <summary>
        /// Deletes one row by its own ID.
        /// </summary>
        public override void DeleteViceCategory(int VCID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteViceCategory", VCID);
        }

        #endregion

        #region FC_Comment
        /// <summary>
        /// Reader keyed by comment ID only.
        /// </summary>
        public override IDataReader GetComment(int commentID)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetComment", commentID);
        }

        /// <summary>
        /// ShowNonApproved is sent after the archive ID.
        /// </summary>
        public override IDataReader ListComments(int ArcID, bool ShowNonApproved)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "ListComments", ArcID, ShowNonApproved);
        }

        /// <summary>
        /// MaximumComments is passed through unchanged; any limit on rows is applied by the
        /// procedure.
        /// </summary>
        public override IDataReader ListCommentsByCategory(int CategoryID, bool ShowNonApproved, int MaximumComments)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "ListCommentsByCategory", CategoryID, ShowNonApproved, MaximumComments);
        }

        /// <summary>
        /// Same shape as the category variant, keyed by portal.
        /// </summary>
        public override IDataReader ListCommentsByPortal(int PortalID, bool ShowNonApproved, int MaximumComments)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "ListCommentsByPortal", PortalID, ShowNonApproved, MaximumComments);
        }

        /// <summary>
        /// userID, Author, Website, Email and AddedDate each go through DotNetNuke's Null.GetNull,
        /// so a value equal to the platform's null marker for its type reaches the procedure as
        /// DBNull. Title and comment are sent unchanged. The new comment ID comes back through
        /// Convert.ToInt32.
        /// </summary>
        public override int AddComment(int ArcID, int userID, string Title, string comment, string Author, bool Approved, string Website, string Email, DateTime AddedDate)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "AddComment", ArcID, Null.GetNull(userID, DBNull.Value), Title, comment, Null.GetNull(Author, DBNull.Value), Approved, Null.GetNull(Website, DBNull.Value), Null.GetNull(Email, DBNull.Value), Null.GetNull(AddedDate, DBNull.Value)));
        }

        /// <summary>
        /// Same null mapping as AddComment, with commentID first.
        /// </summary>
        public override void UpdateComment(int commentID, int ArcID, int userID, string Title, string comment, string Author, bool Approved, string Website, string Email, DateTime AddedDate)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateComment", commentID, ArcID, Null.GetNull(userID, DBNull.Value), Title, comment, Null.GetNull(Author, DBNull.Value), Approved, Null.GetNull(Website, DBNull.Value), Null.GetNull(Email, DBNull.Value), Null.GetNull(AddedDate, DBNull.Value));
        }

        /// <summary>
        /// Single-key delete; the row count is ignored.
        /// </summary>
        public override void DeleteComment(int commentID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteComment", commentID);
        }
        /// <summary>
        /// Keyed by archive ID; the procedure alone decides which rows count as unapproved.
        /// </summary>
        public override void DeleteAllUnapproved(int ArcID)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteAllUnapproved", ArcID);
        }
        #endregion

        #region FC_ArchiveSetting

        /// <summary>
        /// Argument order is portal, then tab.
        /// </summary>
        public override IDataReader GetCMSModuleSettings(int PortalID, int TabID)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetCMSModuleSettings", PortalID, TabID);
        }

        /// <summary>
        /// Writes one key/value pair per call for a portal and tab.
        /// </summary>
        public override void UpdateBlogModuleSetting(int PortalID, int TabID, string Key, string Value)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "UpdateBlogModuleSetting", PortalID, TabID, Key, Value);
        }

        /// <summary>
        /// Convert.ToInt32 turns a null scalar (no row) into 0 but throws on DBNull.
        /// </summary>
        public override int GetTypeViewArchiveModuleID(int TabID)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "GetTypeViewArchiveModuleID", TabID));
        }
        #endregion

        #region FC_ArchiveSearch

        /// <summary>
        /// The search readers send PageSize before CurrentPage, the reverse of the archive list
        /// readers, and pass SearchString as a parameter value.
        /// </summary>
        public override IDataReader SearchByKeyWordByPortal(int PortalID, string SearchString, int PageSize, int CurrentPage, string CultureCode, bool ShowNonPublished)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "SearchByKeyWordByPortal", PortalID, SearchString, PageSize, CurrentPage, CultureCode, ShowNonPublished);
        }

        /// <summary>
        /// Same as the portal search with CategoryID right after the portal.
        /// </summary>
        public override IDataReader SearchByKeyWordByType(int PortalID, int CategoryID, string SearchString, int PageSize, int CurrentPage, string CultureCode, bool ShowNonPublished)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "SearchByKeyWordByType", PortalID, CategoryID, SearchString, PageSize, CurrentPage, CultureCode, ShowNonPublished);
        }

        /// <summary>
        /// Same argument shape as SearchByKeyWordByPortal, aimed at the phrase procedure.
        /// </summary>
        public override IDataReader SearchByPhraseByPortal(int PortalID, string SearchString, int PageSize, int CurrentPage, string CultureCode, bool ShowNonPublished)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "SearchByPhraseByPortal", PortalID, SearchString, PageSize, CurrentPage, CultureCode, ShowNonPublished);
        }

        /// <summary>
        /// Same shape as SearchByKeyWordByType, with BlogID in the second position.
        /// </summary>
        public override IDataReader SearchByPhraseByType(int PortalID, int BlogID, string SearchString, int PageSize, int CurrentPage, string CultureCode, bool ShowNonPublished)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "SearchByPhraseByType", PortalID, BlogID, SearchString, PageSize, CurrentPage, CultureCode, ShowNonPublished);
        }

        /// <summary>
        /// The (int) cast needs an Int32 scalar. Pass the same search string, culture and flag as
        /// the paged reader so the total matches its pages.
        /// </summary>
        public override int SearchCountByKeyWordByPortal(int PortalID, string SearchString, string CultureCode, bool ShowNonPublished)
        {
            return (int)SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "SearchCountByKeyWordByPortal", PortalID, SearchString, CultureCode, ShowNonPublished);
        }

        /// <summary>
        /// Count companion of SearchByKeyWordByType with the same cast requirement.
        /// </summary>
        public override int SearchCountByKeyWordByType(int PortalID, int CategoryID, string SearchString, string CultureCode, bool ShowNonPublished)
        {
            return (int)SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "SearchCountByKeyWordByType", PortalID, CategoryID, SearchString, CultureCode, ShowNonPublished);
        }

        /// <summary>
        /// Count companion of SearchByPhraseByPortal with the same cast requirement.
        /// </summary>
        public override int SearchCountByPhraseByPortal(int PortalID, string SearchString, string CultureCode, bool ShowNonPublished)
        {
            return (int)SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "SearchCountByPhraseByPortal", PortalID, SearchString, CultureCode, ShowNonPublished);
        }

        /// <summary>
        /// Count companion of SearchByPhraseByType with the same cast requirement.
        /// </summary>
        public override int SearchCountByPhraseByType(int PortalID, int BlogID, string SearchString, string CultureCode, bool ShowNonPublished)
        {
            return (int)SqlHelper.ExecuteScalar(ConnectionString, GetFullyQualifiedName() + "SearchCountByPhraseByType", PortalID, BlogID, SearchString, CultureCode, ShowNonPublished);
        }
        #endregion

        #region FC_Tags
        /// <summary>
        /// Argument order is tag, then culture.
        /// </summary>
        public override IDataReader GetTag(int TagID, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetTag", TagID, CultureCode);
        }

        /// <summary>
        /// Argument order is archive, then culture.
        /// </summary>
        public override IDataReader ListTagsByArchive(int ArcID, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "ListTagsByArchive", ArcID, CultureCode);
        }

        /// <summary>
        /// Sends the tag text and its slug as given, with the culture last.
        /// </summary>
        public override void AddArcTag(int ArcID, string Tag, string Slug, string CultureCode)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "AddArcTag", ArcID, Tag, Slug, CultureCode);
        }

        /// <summary>
        /// Identifies the tag by archive and tag text rather than by a tag ID, and sends no
        /// culture.
        /// </summary>
        public override void DeleteArcTag(int ArcID, string Tag)
        {
            SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteArcTag", ArcID, Tag);
        }

        /// <summary>
        /// Argument order is portal, then culture.
        /// </summary>
        public override IDataReader ListTagsAlpha(int PortalID, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "ListTagsAlpha", PortalID, CultureCode);
        }

        /// <summary>
        /// Same arguments as ListTagsAlpha, aimed at a different procedure.
        /// </summary>
        public override IDataReader ListTagsCnt(int PortalID, string CultureCode)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "ListTagsCnt", PortalID, CultureCode);
        }
        #endregion

        #region FC_ArchiveTemplates
        /// <summary>
        /// Reader keyed by portal only.
        /// </summary>
        public override IDataReader GetTemplates(int PortalId)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "GetTemplates", PortalId);
        }

        /// <summary>
        /// Returns false on any exception and drops its details.
        /// </summary>
        public override bool AddTemplate(int PortalId, string TemplateModuleName, string TemplateName, string TemplateContent, string TemplateImage)
        {
            try
            {
                SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "AddTemplate", PortalId, TemplateModuleName, TemplateName, TemplateContent, TemplateImage);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same bool contract as AddTemplate, keyed by template ID.
        /// </summary>
        public override bool DeleteTemplate(int TemplateId)
        {
            try
            {
                SqlHelper.ExecuteNonQuery(ConnectionString, GetFullyQualifiedName() + "DeleteTemplate", TemplateId);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region "Miscellaneous"

        /// <summary>
        /// The optional defaults are compiled into each call site, and calls made through a
        /// DataProvider reference use the defaults declared there rather than these. CategoryDate
        /// goes unchanged here, unlike ListArchivesByPortal, which maps it through Null.GetNull.
        /// </summary>
        public override IDataReader ListArchivesByType(int PortalID, int CategoryID, string CultureCode, DateTime CategoryDate, bool ShowNonPublished = false, int RecentArchivesMax = 10)
        {
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + "ListArchivesByType", PortalID, CategoryID, CultureCode, CategoryDate, ShowNonPublished, RecentArchivesMax);
        }

        /// <summary>
        /// Picks one of three procedures by the CategoryDateCate text and sends CategoryDate
        /// through Null.GetNull, so the platform's null date arrives as DBNull. The flags and the
        /// row limit follow in signature order.
        /// </summary>
        public override IDataReader ListArchivesByPortal(int PortalID, DateTime CategoryDate, string CategoryDateCate, bool ShowNonPublic = false, bool ShowNonPublished = false, int RecenArchivesMax = 10)
        {
            // This initial value is always replaced, since every switch branch, including default,
            // assigns a name.
            string spName = "";
            // Exact, case-sensitive match: "ModifiedDate" selects
            // ListArchivesByModifiedDateByPortal, while "modifieddate", any unknown text or null
            // takes the default branch.
            switch (CategoryDateCate)
            {
                case "AddedDate":
                    spName = "ListArchivesByAddedDateByPortal";
                    break;
                case "ModifiedDate":
                    spName = "ListArchivesByModifiedDateByPortal";
                    break;
                case "PublishedDate":
                    spName = "ListArchivesByPublishedDateByPortal";
                    break;
                // Falls back to the added-date procedure, the same one the "AddedDate" case picks.
                default:
                    spName = "ListArchivesByAddedDateByPortal";
                    break;
            }

            // spName gets the same prefix as every other call, so the chosen procedure also
            // carries the owner, the qualifier and FY_CMS_.
            return SqlHelper.ExecuteReader(ConnectionString, GetFullyQualifiedName() + spName, PortalID, Null.GetNull(CategoryDate, DBNull.Value), ShowNonPublic, ShowNonPublished, RecenArchivesMax);
        }
        #endregion
    }
}
