/*
 * Declares the abstract data-access contract for the content manager module, together with the
 * static code that supplies a concrete implementation and a database connection. All data
 * operations are abstract members grouped into regions by entity. Read operations return an
 * IDataReader, and many Add methods return an int, while other writes return void or bool. Callers
 * reach an implementation only through Instance, which builds the type named by
 * ContentManager.ProviderTypeName by reflection on first use and then keeps it in a static field.
 * GetConnection works apart from that instance: it reads the provider configuration for
 * ContentManager.ProviderType and hands back an already opened SqlConnection.
 */
using System;
using System.Data;
using System.Configuration;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Framework.Providers;

namespace GalvaRio.ContentManager
{
	/// <summary>
	/// Summary description for DataProvider.
	/// </summary>
	public abstract class DataProvider
	{
		/// <summary>
		/// Holds the provider built by Instance. It stays null until the first successful call, and
		/// after that every call returns this same object.
		/// </summary>
		private static DataProvider _instance = null;

		#region TypeDocument
		/// <summary>
		/// Every derived provider must override each abstract member below with exactly these
		/// parameter types and order. Changing any signature here therefore forces a matching
		/// change in every implementation and at every positional call site.
		/// </summary>
		public abstract IDataReader GetTypeDocumentByArchiveId(int ArchiveId, int PortalId);
		/// <summary>
		/// AddTypeDocument returns an int, while UpdateTypeDocument is void and adds a leading
		/// DocumentID before the same values in the same order.
		/// </summary>
		public abstract int AddTypeDocument(int ArcID, int PortalID, string FileName, string Size, string FileType, int Clicks, DateTime UploadTime, DateTime LastDownloadTime);
		public abstract void UpdateTypeDocument(int DocumentID, int ArcID, int PortalID, string FileName, string Size, string FileType, int Clicks, DateTime UploadTime, DateTime LastDownloadTime);
		#endregion	//TypeDocument

		#region DownloadLink		
		/// <summary>
		/// Both link reads are filtered by culture as well as portal, so a caller gets only the
		/// rows the implementation returns for the culture it passes. Each returned IDataReader
		/// must be closed or disposed by the caller, as with any data reader.
		/// </summary>
		public abstract IDataReader GetDownloadLinksByArchiveId(int ArcID, string CultureCode, int PortalID);
		public abstract IDataReader GetDownloadLinkByLinkId(int LinkID, string CultureCode, int PortalID);
		/// <summary>
		/// The localized writes for links take both DefaultCultureCode and CultureCode: the default
		/// culture is passed alongside the culture being written.
		/// </summary>
		public abstract int AddDownloadLink(int ArcID, int PortalID, string LinkText, string LinkUrl, int OrderIndex, string DefaultCultureCode, string CultureCode);
		public abstract void UpdateDownloadLink(int LinkID, int ArcID, int PortalID, string LinkText, string LinkUrl, int OrderIndex, string DefaultCultureCode, string CultureCode);
		/// <summary>
		/// Each Syncronize method repeats the parameter list of the matching Update method and adds
		/// a trailing DeleteDisabledLanguage flag. What the flag does is decided by the
		/// implementation, not here.
		/// </summary>
		public abstract void SyncronizeDownloadLink(int LinkID, int ArcID, int PortalID, string LinkText, string LinkUrl, int OrderIndex, string DefaultCultureCode, string CultureCode, Boolean DeleteDisabledLanguage);
		/// <summary>
		/// DeleteDownloadLink is keyed by LinkID alone, with no portal or culture, unlike the reads
		/// above.
		/// </summary>
		public abstract void DeleteDownloadLink(int LinkID);
		#endregion	//DownloadLink

		#region FlashBannerImage
		/// <summary>
		/// Here PortalId comes first and the id second, the reverse of the link reads. Both are
		/// ints, so swapped arguments still compile.
		/// </summary>
		public abstract IDataReader GetFlashBannerImagesByTabModuleId(int PortalId, int TabModuleId, string CultureCode);
		public abstract IDataReader GetFlashBannerImagesByImageId(int PortalId, int ImageId, string CultureCode);
		/// <summary>
		/// The add path ties a banner image to a TabModuleId, but the update path below is keyed by
		/// ImageID and has no TabModuleId. This contract gives no way to move an image to another
		/// module after creation.
		/// </summary>
		public abstract int AddFlashBannerImage(int TabModuleId, int PortalID, bool LinkToArchive, int LinkArchiveID, string LinkUrl, int Clicks, int OrderIndex, string DefaultCultureCode, DateTime StartDate, DateTime EndDate, string CultureCode, string ImageFileName, string Title, string Caption);
		/// <summary>
		/// Returns a bool, where most updates in this contract return void, so callers can branch
		/// on the result.
		/// </summary>
		public abstract bool UpdateFlashBannerImage(int ImageID, int PortalID, bool LinkToArchive, int LinkArchiveID, string LinkUrl, int Clicks, int OrderIndex, string DefaultCultureCode, DateTime StartDate, DateTime EndDate, string CultureCode, string ImageFileName, string Title, string Caption);
		public abstract void DeleteFlashBannerImage(int ImageID);
		#endregion 		//FlashBannerImage

		#region ContentType
		/// <summary>
		/// AddContentType carries TemplateDirectory and SpecialListTemplate. The all-culture
		/// variant below drops those two and takes AllCultureCodeString, DefaultCultureCode and
		/// CurrentCultureCode instead.
		/// </summary>
		public abstract int AddContentType(string TypeName, string IconFile, bool IsSystem, int PortalID, int Level, int ParentId, string TypePath, string CultureCode, string TemplateDirectory, string Description, int HomepageTabID, string HeaderTemplate, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialListTemplate, int SortOrder, bool IsVisible, int CreatedByUser);
		/// <summary>
		/// AllCultureCodeString passes several culture codes as one string. Its layout is defined
		/// by the implementation.
		/// </summary>
		public abstract int AddContentTypeAllCulture(string TypeName, string IconFile, bool IsSystem, int PortalID, int Level, int ParentId, string TypePath, string CultureCode, string Description, int HomepageTabID, string HeaderTemplate, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, int SortOrder, bool IsVisible, string AllCultureCodeString, string DefaultCultureCode, string CurrentCultureCode, int CreatedByUser);
		public abstract void DeleteContentType(int TypeID);
		public abstract IDataReader GetContentTypes(int PortalID, string CultureCode);
		/// <summary>
		/// UpdateContentType has IsDeleted and ModifiedByUser but no SortOrder. Order changes go
		/// through UpdateContentTypeOrder instead.
		/// </summary>
		public abstract void UpdateContentType(int ContentID, string TypeName, string IconFile, bool IsSystem, int PortalID, int Level, int ParentId, string TypePath, string CultureCode, string TemplateDirectory, string Description, int HomepageTabID, string HeaderTemplate, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialListTemplate, bool IsVisible, bool IsDeleted, int ModifiedByUser);
		public abstract void SyncronizeContentType(int ContentID, string TypeName, string IconFile, bool IsSystem, int PortalID, int Level, int ParentId, string TypePath, string CultureCode, string TemplateDirectory, string Description, int HomepageTabID, string HeaderTemplate, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialListTemplate, bool IsVisible, bool IsDeleted, int ModifiedByUser, Boolean DeleteDisabledLanguage);
		/// <summary>
		/// Takes the order value, Level and ParentId together, so re-parenting a type and
		/// renumbering it happen in one call.
		/// </summary>
		public abstract void UpdateContentTypeOrder(int ContentTypeId, int TypeOrder, int Level, int ParentId, int ModifiedByUser);
		/// <summary>
		/// Looks a type up by TypeName rather than by id. Locale plays the role that CultureCode
		/// plays in the other reads.
		/// </summary>
		public abstract IDataReader GetContentType_ByName(string TypeName, int PortalID, string Locale);
		public abstract IDataReader GetContentTypeByTypeId(int PortalID, int TypeID, string CultureCode);
		#endregion	//ContentType

		#region TypeField
		/// <summary>
		/// Only AddTypeField takes a FieldType. The update and sync methods below have no such
		/// parameter, so through this contract a field's type can be set only when the field is
		/// created.
		/// </summary>
		public abstract int AddTypeField(int TypeId, int FieldType, string FieldName, string DefaultValue, string HelpInfo, string DefaultCultureCode, string CultureCode, string ColumnName, bool IsRequired, bool IsLocalizable, bool IsSearchable, bool IsSortable, bool IsNumber, string VerifyExpression, string TemplateToken, string DisplayName, string SystemName, string RegularExpressionString, int PortalId);
		public abstract void UpdateTypeField(int FieldDefinitionID, int TypeId, string FieldName, string DefaultValue, string HelpInfo, string DefaultCultureCode, string CultureCode, string ColumnName, bool IsRequired, bool IsLocalizable, bool IsSearchable, bool IsSortable, bool IsNumber, string VerifyExpression, string TemplateToken, string DisplayName, string SystemName, string RegularExpressionString, int PortalId);
		/// <summary>
		/// The trailing flag here is named SyncronizeDisabledLanguage, while the other Syncronize
		/// methods use DeleteDisabledLanguage. Callers that pass it as a named argument must use
		/// this name.
		/// </summary>
		public abstract void SyncronizeTypeField(int FieldDefinitionID, int TypeId, string FieldName, string DefaultValue, string HelpInfo, string DefaultCultureCode, string CultureCode, string ColumnName, bool IsRequired, bool IsLocalizable, bool IsSearchable, bool IsSortable, bool IsNumber, string VerifyExpression, string TemplateToken, string DisplayName, string SystemName, string RegularExpressionString, int PortalId, bool SyncronizeDisabledLanguage);
		/// <summary>
		/// DeleteTypeField is scoped by PortalId, while DeleteContentType above takes only the type
		/// id.
		/// </summary>
		public abstract void DeleteTypeField(int FieldDefinitionID, int PortalId);
		public abstract IDataReader GetAllTypeFields(int PortalId, string CultureCode);
		public abstract IDataReader GetTypeFieldsByType(int ContentTypeId, int PortalId, string CultureCode);
		/// <summary>
		/// Field options can be read for a single field definition or, through the next method, for
		/// all fields of a content type in one call.
		/// </summary>
		public abstract IDataReader GetFieldOptionByFieldDefinitionID(int FieldDefinitionID, int PortalId, string CultureCode);
		public abstract IDataReader GetFieldOptionByContentTypeID(int ContentTypeID, int PortalId, string CultureCode);
		/// <summary>
		/// Custom field values come in two families. This read and UpdateCustomField take no
		/// culture, while the localized pair below takes both CultureCode and DefaultCultureCode.
		/// </summary>
		public abstract IDataReader GetCustomFieldsByArcID(int ArcID, int PortalId);
		/// <summary>
		/// Returns a Boolean from the write instead of void.
		/// </summary>
		public abstract Boolean UpdateCustomField(int ArcID, int FieldDefinitionID, int PortalId, string FieldValue);
		public abstract IDataReader GetCustomLocalizedFieldsByArcID(int ArcID, int PortalId, string CultureCode, string DefaultCultureCode);
		public abstract Boolean UpdateCustomLocalizedField(int ArcID, int FieldDefinitionID, int PortalId, string FieldValue, string CultureCode, string DefaultCultureCode);
		/// <summary>
		/// Unlike UpdateCustomLocalizedField, the sync variant takes CultureCode but no
		/// DefaultCultureCode.
		/// </summary>
		public abstract void SyncronizeCustomLocalizedField(int ArcID, int FieldDefinitionID, int PortalId, string FieldValue, string CultureCode, Boolean DeleteDisabledLanguage);
		public abstract int AddFieldOption(int FieldDefinitionID, int PortalId, string OptionText, string CultureCode, string DefaultCultureCode, string OptionValue, bool IsSelected, int SortOrder);
		/// <summary>
		/// Argument order differs from AddFieldOption. Here CultureCode and DefaultCultureCode come
		/// before OptionText, whereas AddFieldOption puts OptionText first. All three are strings,
		/// so a copied call with the wrong order compiles and silently stores values in the wrong
		/// columns.
		/// </summary>
		public abstract void UpdateFieldOption(int FieldOptionID, int FieldDefinitionID, int PortalId, string CultureCode, string DefaultCultureCode, string OptionText, string OptionValue, bool IsSelected, int SortOrder);
		public abstract void SyncronizeFieldOption(int FieldOptionID, int FieldDefinitionID, int PortalId, string CultureCode, string DefaultCultureCode, string OptionText, string OptionValue, bool IsSelected, int SortOrder, Boolean DeleteDisabledLanguage);
		public abstract void DeleteFieldOptionByFieldDefinitionID(int FieldDefinitionID, int PortalId);
		/// <summary>
		/// Removes a single option identified by OptionId together with its FieldDefinitionID. The
		/// method above removes options by definition alone.
		/// </summary>
		public abstract void DeleteFieldOptionByFieldOptionID(int FieldDefinitionID, int OptionId, int PortalId);
		#endregion	//TypeField

		#region ContentTypePermission
		/// <summary>
		/// Permission reads are offered per portal, without any filter, or per content type within
		/// a portal.
		/// </summary>
		public abstract IDataReader GetContentTypePermissionsByPortal(int PortalID);
		/// <summary>
		/// Takes no arguments, so nothing in its signature limits the result to a portal.
		/// </summary>
		public abstract IDataReader GetContentTypePermissions();
		public abstract IDataReader GetContentTypePermissionsByContentTypeID(int TypeId, int PortalId);
		/// <summary>
		/// Takes both UserID and CurrentUserID and returns nothing, unlike AddCategoryPermission
		/// and AddArchivePermission, which return an int.
		/// </summary>
		public abstract void AddContentTypePermission(int TypeId, int PermissionID, int RoleID, bool AllowAccess, int UserID, int CurrentUserID);
		public abstract void DeleteContentTypePermissionsByContentTypeID(int TypeId);
		public abstract void DeleteContentTypePermissionsByUserID(int PortalId, int UserId);
		/// <summary>
		/// Keyed by ContentTypePermissionID. The other ids are passed again as the values to store.
		/// </summary>
		public abstract void UpdateContentTypePermission(int ContentTypePermissionID, int TypeID, int PermissionID, int roleID, bool AllowAccess, int UserID, int ModifiedByUser);
		#endregion //ContentTypePermission

		#region Category
		/// <summary>
		/// AddCategory is the only category write that takes UniqueId and DefaultLanguageGuid.
		/// Neither appears on UpdateCategory or SyncronizeCategory, so through this contract both
		/// are fixed at creation. It also takes CreatedByUserID, where the update methods take
		/// LastModifiedByUserID.
		/// </summary>
		public abstract int AddCategory(int TypeOrder, int PortalId, int ContentTypeId, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SepcialListTemplate, int ModuleId, string CultureCode, string CategoryName, string CategoryPath, string CategorySEOPath, bool PermanentRedirect, string Url, bool IsVisible, int ParentTabId, int PositionTabId, string InsertPosition, int ParentId, string CateIDPath, Guid UniqueId, Guid DefaultLanguageGuid, int Level, string IconFile, string IconFileLarge, string CategorySEOLink, string ArchiveSEOLink, string ArchiveTitle, string Title, string Description, string KeyWords, bool IsDeleted, int CreatedByUserID, bool AllowComments, bool AllowAnonymous, bool MustApproveComments, bool MustApproveAnonymous, bool MustApproveTrackbacks, bool AllowTrackbacks, bool AutoTrackback, bool Syndicated, bool SyndicateIndependant, string SyndicationEmail, string SyndicationURL, bool EmailNotification, double SiteMapPriority, string SharePointSite, string SharePointSubSite, string SharePointLibraryPath, string ServerRelativeUrl, string SPId);
		/// <summary>
		/// UpdateCategory places CultureCode second, right after CategoryId, while AddCategory puts
		/// it after ModuleId. With this many positional parameters and long runs of adjacent
		/// strings and bools, a misplaced argument compiles without warning, so calls must follow
		/// each signature exactly.
		/// </summary>
		public abstract void UpdateCategory(int CategoryId, string CultureCode, int TypeOrder, int PortalId, int ContentTypeId, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SepcialListTemplate, int ModuleId, string CategoryName, string CategoryPath, string CategorySEOPath, bool PermanentRedirect, string Url, bool IsVisible, int ParentTabId, int PositionTabId, string InsertPosition, int ParentId, string CateIDPath, int Level, string IconFile, string IconFileLarge, string CategorySEOLink, string ArchiveSEOLink, string ArchiveTitle, string Title, string Description, string KeyWords, bool IsDeleted, int LastModifiedByUserID, bool AllowComments, bool AllowAnonymous, bool MustApproveComments, bool MustApproveAnonymous, bool MustApproveTrackbacks, bool AllowTrackbacks, bool AutoTrackback, bool Syndicated, bool SyndicateIndependant, string SyndicationEmail, string SyndicationURL, bool EmailNotification, double SiteMapPriority, string SharePointSite, string SharePointSubSite, string SharePointLibraryPath, string ServerRelativeUrl, string SPId);
		/// <summary>
		/// SyncronizeCategory omits ParentTabId, PositionTabId, InsertPosition and the
		/// SharePointSite through SPId values that UpdateCategory carries. It ends with
		/// DeleteDisabledLanguage.
		/// </summary>
		public abstract void SyncronizeCategory(int CategoryId, string CultureCode, int TypeOrder, int PortalId, int ContentTypeId, int ListTabId, string ListTemplate, string UnauthorizedListTemplate, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SepcialListTemplate, int ModuleId, string CategoryName, string CategoryPath, string CategorySEOPath, bool PermanentRedirect, string Url, bool IsVisible, int ParentId, string CateIDPath, int Level, string IconFile, string IconFileLarge, string CategorySEOLink, string ArchiveSEOLink, string ArchiveTitle, string Title, string Description, string KeyWords, bool IsDeleted, int LastModifiedByUserID, bool AllowComments, bool AllowAnonymous, bool MustApproveComments, bool MustApproveAnonymous, bool MustApproveTrackbacks, bool AllowTrackbacks, bool AutoTrackback, bool Syndicated, bool SyndicateIndependant, string SyndicationEmail, string SyndicationURL, bool EmailNotification, double SiteMapPriority, bool DeleteDisabledLanguage);
		/// <summary>
		/// Like UpdateContentTypeOrder, this sets order, Level and ParentId in one call for a
		/// category.
		/// </summary>
		public abstract void UpdateCategoryOrder(int CategoryId, int TypeOrder, int Level, int ParentId, int LastModifiedByUserID);
		public abstract void DeleteCategory(int CategoryId);
		/// <summary>
		/// Reads one category for a portal, given both the requested culture and the default
		/// culture.
		/// </summary>
		public abstract IDataReader GetArcCategory(int PortalId, int CategoryId, string CultureCode, string DefaultCultureCode);
		public abstract IDataReader GetCategorysByPortalID(int PortalId, string CultureCode);
		public abstract IDataReader GetCategoryPermissionsByPortal(int PortalID);
		/// <summary>
		/// Filters permissions by both CategoryID and PermissionID, unlike the portal-wide read
		/// above.
		/// </summary>
		public abstract IDataReader GetCategoryPermissionsByCategoryID(int CategoryID, int PermissionID); 
		public abstract void DeleteCategoryPermissionsByCategoryID(int CategoryID);
		/// <summary>
		/// Takes no arguments, so it carries no portal or category filter in its signature.
		/// </summary>
		public abstract IDataReader GetPermissionsByCategory();
		public abstract void DeleteCategoryPermissionsByUserID(int PortalID, int UserID);
		public abstract void DeleteCategoryPermission(int CategoryPermissionID);
		/// <summary>
		/// Takes a portal and a lowercase cultureCode parameter. GetArchivePaths below has the same
		/// shape.
		/// </summary>
		public abstract IDataReader GetCategoryPaths(int PortalId,string cultureCode);
		/// <summary>
		/// Returns an int. The matching update is keyed by CategoryPermissionID and records
		/// lastModifiedByUserID instead of createdByUserID.
		/// </summary>
		public abstract int AddCategoryPermission(int CategoryID, int PermissionID, int roleID, bool AllowAccess, int UserID, int createdByUserID);
		public abstract void UpdateCategoryPermission(int CategoryPermissionID, int CategoryID, int PermissionID, int roleID, bool AllowAccess, int UserID, int lastModifiedByUserID);
		#endregion //Category

		#region ArchivePermission
		/// <summary>
		/// This region mirrors the permission and path members of the category region one for one,
		/// with ArchiveID in place of CategoryID and the same parameter order.
		/// </summary>
		public abstract IDataReader GetArchivePermissionsByPortal(int PortalID);
		public abstract IDataReader GetArchivePermissionsByArchiveID(int ArchiveID, int PermissionID); 
		public abstract void DeleteArchivePermissionsByArchiveID(int ArchiveID);
		public abstract IDataReader GetPermissionsByArchive();
		public abstract void DeleteArchivePermissionsByUserID(int PortalID, int UserID);
		public abstract void DeleteArchivePermission(int ArchivePermissionID);
		public abstract IDataReader GetArchivePaths(int PortalId,string cultureCode);
		/// <summary>
		/// Returns an int, like AddCategoryPermission, and the update below is keyed by
		/// ArchivePermissionID.
		/// </summary>
		public abstract int AddArchivePermission(int ArchiveID, int PermissionID, int roleID, bool AllowAccess, int UserID, int createdByUserID);
		public abstract void UpdateArchivePermission(int ArchivePermissionID, int ArchiveID, int PermissionID, int roleID, bool AllowAccess, int UserID, int lastModifiedByUserID);
		#endregion //ArchivePermission

		#region Archive
		/// <summary>
		/// Takes IsPublished as an input, whereas most archive reads below take a ShowNonPublished
		/// flag.
		/// </summary>
		public abstract IDataReader GetTopArchive(int PortalId, int CategoryId, bool IsPublished, string CultureCode);
		/// <summary>
		/// Takes a PageSize but no CurrentPage.
		/// </summary>
		public abstract IDataReader GetSMArchivesByCateId(int PortalId, int CategoryId, int PageSize, string CultureCode);		
		/// <summary>
		/// Paged archive reads take CurrentPage before PageSize. The search methods further down
		/// take them in the opposite order, and both are ints, so swapped values compile unnoticed.
		/// </summary>
		public abstract IDataReader GetArchivesByCateId(int PortalId, int CategoryId,int UserId, int CurrentPage, int PageSize,Boolean ShowIsDeleted,Boolean ShowTypeDeleted, Boolean ShowNonPublished, string CultureCode);
		/// <summary>
		/// GetArchiveCountByCategoryId takes the same filters without paging or ordering, but moves
		/// CultureCode ahead of the three show flags. Keep the arguments of the two calls
		/// consistent when pairing a page with a count. OrderStr and SearchStr are passed through
		/// as strings, and how they are applied is decided by the implementation.
		/// </summary>
		public abstract IDataReader GetArchivesByCateIdAndSearch(int PortalId, int CategoryId, int UserId, int CurrentPage, int PageSize, string OrderStr, string SearchStr, Boolean ShowIsDeleted, Boolean ShowTypeDeleted, Boolean ShowNonPublished, string CultureCode);
		/// <summary>
		/// Compared with the category reads, this one has TypeDeleted but no UserId or
		/// ShowIsDeleted flag.
		/// </summary>
		public abstract IDataReader GetArchiveListByArcId(int PortalId, int ArcId, int CurrentPage, int PageSize, string OrderStr, string SearchStr, Boolean TypeDeleted, Boolean ShowNonPublished, string CultureCode);
		/// <summary>
		/// Archive images are addressed by PortalId first. The delete works by ImageId and the add
		/// by ArcId.
		/// </summary>
		public abstract IDataReader GetArchiveImages(int PortalId, int ArcId);
		public abstract void DeleteArchiveImage(int PortalId, int ImageId);
		public abstract void AddArchiveImage(int PortalId, int ArcId, string ImageName, string ImageUrl);
		/// <summary>
		/// Paired with GetDeletedArchivesCount, which takes the same portal, user, search and
		/// culture values but no paging or order.
		/// </summary>
		public abstract IDataReader GetDeletedArchives(int PortalId, int UserId, int CurrentPage, int PageSize, string OrderStr, string SearchStr, string CultureCode);
		public abstract int GetDeletedArchivesCount(int PortalId, int UserId, string SearchStr, string CultureCode);
		/// <summary>
		/// Returns all matching archives of a category, with no paging parameters.
		/// </summary>
		public abstract IDataReader GetAllArchivesByCategoryId(int PortalId, int CategoryId, bool ShowNonPublished, string CultureCode);
		/// <summary>
		/// Paged by tag. GetArchivesCountByTag takes the same filters without CurrentPage and
		/// PageSize.
		/// </summary>
		public abstract IDataReader GetAllArchivesByTag(int PortalId, int TagId, int CurrentPage, int PageSize, bool ShowNonPublished, string CultureCode);
		public abstract int GetArchivesCountByTag(int PortalId, int TagId, bool ShowNonPublished, string CultureCode);
		public abstract int GetArchiveCountByCategoryId(int PortalId, int CategoryId, int UserId, string SearchStr, string CultureCode, bool ShowIsDeleted, bool ShowTypeDeleted, bool ShowNonPublished);
		public abstract IDataReader GetArchivesByArcId(int PortalId, int ArcId, string CultureCode);
		/// <summary>
		/// Takes only ItemId, with no portal or culture, unlike GetArchivesByArcId above.
		/// </summary>
		public abstract IDataReader GetArchiveByItemId(int ItemId);
		public abstract void DeleteArchiveByArcId(int ArcId);
		/// <summary>
		/// Deleting by item also takes the owning ArcId.
		/// </summary>
		public abstract void DeleteArchiveByItemId(int ArcId, int ItemId);
		/// <summary>
		/// Returns a bool for one item of an archive in a given culture.
		/// </summary>
		public abstract bool IsLastDefaultItem(int ArcId, int ItemId, string CultureCode);
		/// <summary>
		/// ItemId is the only ref parameter in this contract, so an implementation can hand a
		/// second identifier back to the caller in addition to the int result. The caller's
		/// variable may be overwritten. AddArchive also takes DefaultCultureCode and CreateByUser,
		/// which UpdateArchive replaces with no default culture and ModifyByUser.
		/// </summary>
		public abstract int AddArchive(int ArcId, int PortalId, int CategoryId, int ContentTypeId, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialTemplate, bool PermissionControl, string Property, int Money, int ArcOrder, DateTime PubDate, DateTime StartDate, DateTime EndDate, string Flag, int Click, bool IsDeleted, bool IsPublished, DateTime PublishedDate, string Litpic, bool AllowComments, string PermaLink, bool DownloadImage, string Copyright, bool DisplayCopyright, int CommentCount, int CreateByUser, string CultureCode, string DefaultCultureCode, string Author, string Source, string Keyword, string Description, string Summary, string ArcContent, int Version, int StateId, string Title, string ShortTitle, string SEOTitle, int MaximumVersionHistory, ref int ItemId,
			string ST2H1, string ST2H2, string ST2H3, string ST2H4, string ST2H5, string ST2H6, string ST2H7, string ST2H8, string ST2H9, string ST2H10,
			string ST5H1, string ST5H2, string ST5H3, string ST5H4, string ST5H5, string ST5H6,
			string ST2K1, string ST2K2, string ST2K3, string ST2K4, string ST2K5, string ST2K6,
			string STM1, string STM2, string STM3, string STM4, string STM5,
			int? SI1, int? SI2, int? SI3, int? SI4, int? SI5, int? SI6, int? SI7, int? SI8,
			Boolean? SB1, Boolean? SB2, Boolean? SB3, Boolean? SB4, Boolean? SB5, Boolean? SB6, Boolean? SB7, Boolean? SB8,
			DateTime? SDT1, DateTime? SDT2, DateTime? SDT3, DateTime? SDT4, DateTime? SDT5, DateTime? SDT6, DateTime? SDT7, DateTime? SDT8,
			Double? SFl1, Double? SFl2, Double? SFl3, Double? SFl4, Double? SFl5, Double? SFl6, Double? SFl7, Double? SFl8,
		// Local Fields
			string LS2H1, string LS2H2, string LS2H3, string LS2H4, string LS2H5, string LS2H6, string LS2H7, string LS2H8, string LS2H9, string LS2H10,
			string LS5H1, string LS5H2, string LS5H3, string LS5H4, string LS5H5, string LS5H6,
			string LS2K1, string LS2K2, string LS2K3, string LS2K4, string LS2K5, string LS2K6,
			string LSM1, string LSM2, string LSM3, string LSM4, string LSM5,
			int? LI1, int? LI2, int? LI3, int? LI4, int? LI5, int? LI6, int? LI7, int? LI8,
			Boolean? LB1, Boolean? LB2, Boolean? LB3, Boolean? LB4, Boolean? LB5, Boolean? LB6, Boolean? LB7, Boolean? LB8,
			DateTime? LDT1, DateTime? LDT2, DateTime? LDT3, DateTime? LDT4, DateTime? LDT5, DateTime? LDT6, DateTime? LDT7, DateTime? LDT8,
			Double? LFl1, Double? LFl2, Double? LFl3, Double? LFl4, Double? LFl5, Double? LFl6, Double? LFl7, Double? LFl8);

		/// <summary>
		/// The custom slots follow a fixed layout. The shared group has ten, six, six and five
		/// strings, followed by eight each of nullable int, Boolean, DateTime and Double. The local
		/// group repeats that shape with the L prefix. The nullable types let a caller pass null
		/// for any slot it does not fill. Here ItemId is passed by value.
		/// </summary>
		public abstract int UpdateArchive(int ArcId, int PortalId, int CategoryId, int ContentTypeId, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialTemplate, bool PermissionControl, string Property, int Money, int ArcOrder, DateTime PubDate, DateTime StartDate, DateTime EndDate, string Flag, int Click, bool IsDeleted, bool IsPublished, DateTime PublishedDate, string Litpic, bool AllowComments, string PermaLink, bool DownloadImage, string Copyright, bool DisplayCopyright, int CommentCount, int ModifyByUser, string CultureCode, string Author, string Source, string Keyword, string Description, string Summary, string ArcContent, int Version, int StateId, string Title, string ShortTitle, string SEOTitle, int MaximumVersionHistory, int ItemId,
		// Shared Fields
			string ST2H1, string ST2H2, string ST2H3, string ST2H4, string ST2H5, string ST2H6, string ST2H7, string ST2H8, string ST2H9, string ST2H10,
			string ST5H1, string ST5H2, string ST5H3, string ST5H4, string ST5H5, string ST5H6,
			string ST2K1, string ST2K2, string ST2K3, string ST2K4, string ST2K5, string ST2K6,
			string STM1, string STM2, string STM3, string STM4, string STM5,
			int? SI1, int? SI2, int? SI3, int? SI4, int? SI5, int? SI6, int? SI7, int? SI8,
			Boolean? SB1, Boolean? SB2, Boolean? SB3, Boolean? SB4, Boolean? SB5, Boolean? SB6, Boolean? SB7, Boolean? SB8,
			DateTime? SDT1, DateTime? SDT2, DateTime? SDT3, DateTime? SDT4, DateTime? SDT5, DateTime? SDT6, DateTime? SDT7, DateTime? SDT8,
			Double? SFl1, Double? SFl2, Double? SFl3, Double? SFl4, Double? SFl5, Double? SFl6, Double? SFl7, Double? SFl8,
		// Local Fields
			string LS2H1, string LS2H2, string LS2H3, string LS2H4, string LS2H5, string LS2H6, string LS2H7, string LS2H8, string LS2H9, string LS2H10,
			string LS5H1, string LS5H2, string LS5H3, string LS5H4, string LS5H5, string LS5H6,
			string LS2K1, string LS2K2, string LS2K3, string LS2K4, string LS2K5, string LS2K6,
			string LSM1, string LSM2, string LSM3, string LSM4, string LSM5,
			int? LI1, int? LI2, int? LI3, int? LI4, int? LI5, int? LI6, int? LI7, int? LI8,
			Boolean? LB1, Boolean? LB2, Boolean? LB3, Boolean? LB4, Boolean? LB5, Boolean? LB6, Boolean? LB7, Boolean? LB8,
			DateTime? LDT1, DateTime? LDT2, DateTime? LDT3, DateTime? LDT4, DateTime? LDT5, DateTime? LDT6, DateTime? LDT7, DateTime? LDT8,
			Double? LFl1, Double? LFl2, Double? LFl3, Double? LFl4, Double? LFl5, Double? LFl6, Double? LFl7, Double? LFl8);

		/// <summary>
		/// SyncronizeArchive takes only the local slots, not the shared ones, and has no SEOTitle
		/// or MaximumVersionHistory. It ends with DeleteDisabledLanguage.
		/// </summary>
		public abstract int SyncronizeArchive(int ArcId, int PortalId, int CategoryId, int ContentTypeId, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialTemplate, bool PermissionControl, string Property, int Money, int ArcOrder, DateTime PubDate, DateTime StartDate, DateTime EndDate, string Flag, int Click, bool IsDeleted, bool IsPublished, DateTime PublishedDate, string Litpic, bool AllowComments, string PermaLink, bool DownloadImage, string Copyright, bool DisplayCopyright, int CommentCount, int ModifyByUser, string CultureCode, string Author, string Source, string Keyword, string Description, string Summary, string ArcContent, int Version, int StateId, string Title, string ShortTitle, int ItemId,
		// Local Fields
			string LS2H1, string LS2H2, string LS2H3, string LS2H4, string LS2H5, string LS2H6, string LS2H7, string LS2H8, string LS2H9, string LS2H10,
			string LS5H1, string LS5H2, string LS5H3, string LS5H4, string LS5H5, string LS5H6,
			string LS2K1, string LS2K2, string LS2K3, string LS2K4, string LS2K5, string LS2K6,
			string LSM1, string LSM2, string LSM3, string LSM4, string LSM5,
			int? LI1, int? LI2, int? LI3, int? LI4, int? LI5, int? LI6, int? LI7, int? LI8,
			Boolean? LB1, Boolean? LB2, Boolean? LB3, Boolean? LB4, Boolean? LB5, Boolean? LB6, Boolean? LB7, Boolean? LB8,
			DateTime? LDT1, DateTime? LDT2, DateTime? LDT3, DateTime? LDT4, DateTime? LDT5, DateTime? LDT6, DateTime? LDT7, DateTime? LDT8,
			Double? LFl1, Double? LFl2, Double? LFl3, Double? LFl4, Double? LFl5, Double? LFl6, Double? LFl7, Double? LFl8,
			Boolean DeleteDisabledLanguage);

		/// <summary>
		/// UpdateArchiveInfo takes the archive-level settings but no title, summary, content,
		/// author, custom slots, ItemId, PublishedDate or user. Those values cannot be changed
		/// through this method.
		/// </summary>
		public abstract int UpdateArchiveInfo(int ArcId, int PortalId, int CategoryId, int ContentTypeId, int DetailTabId, string DetailTemplate, string UnauthorizedDetailTemplate, string SpecialTemplate, bool PermissionControl, string Property, int Money, int ArcOrder, DateTime PubDate, DateTime StartDate, DateTime EndDate, string Flag, int Click, bool IsDeleted, bool IsPublished, string Litpic, bool AllowComments, string PermaLink, bool DownloadImage, string Copyright, bool DisplayCopyright, int CommentCount, string CultureCode);
		/// <summary>
		/// Takes only ArcId and no click value, so the new value is decided inside the
		/// implementation.
		/// </summary>
		public abstract void UpdateArchiveClick(int ArcId);
		/// <summary>
		/// Links an item, state, archive and user in one row.
		/// </summary>
		public abstract void AddArchiveUser(int ItemId, int StateId, int ArcId, int UserId);
		/// <summary>
		/// Takes no arguments, so its signature carries no filter.
		/// </summary>
		public abstract void DeleteArchiveUsers();
		public abstract IDataReader GetArchiveLog(int ItemID);
		/// <summary>
		/// Log entries are written per ItemID and read back through GetArchiveLog with the same
		/// ItemID.
		/// </summary>
		public abstract void AddArchiveLog(int ItemID, int StateID, string Comment, Boolean Approved, int CreatedByUserID);
		public abstract IDataReader GetArchiveUser(int UserID);
		/// <summary>
		/// Keyed by ArcId, like DeleteArchiveByArcId. Which one a caller uses is decided outside
		/// this contract.
		/// </summary>
		public abstract void PreDeleteArchiveByArcId(int ArcId);
		#endregion //Archive

		#region RelatedArchive
		/// <summary>
		/// Both related-archive reads take identical parameters. Here the flag is ShowPublished
		/// rather than the ShowNonPublished used elsewhere.
		/// </summary>
		public abstract IDataReader GetRelatedArchivesViewByArchiveId(int ArchiveId, bool ShowPublished, string CultureCode);
		public abstract IDataReader GetRelatedArchivesByArchiveId(int ArchiveId, bool ShowPublished, string CultureCode);
		/// <summary>
		/// NewArcList passes several related archives as a single string whose format is fixed by
		/// the implementation. One RelationshipType applies to the whole call, and removal works
		/// one row at a time by RID.
		/// </summary>
		public abstract void AddRelatedArchive(int ArchiveId, string NewArcList, int RelationshipType);
		public abstract void DeleteRelatedArchive(int RID);
		#endregion //RelatedArchive

		#region TypeVideo
		public abstract IDataReader GetTypeVideoByArchiveId(int ArchiveId, int PortalId);
		/// <summary>
		/// AddTypeVideo returns an int, while the update below identifies its row by PortalID and
		/// ArchiveID rather than by a video id.
		/// </summary>
		public abstract int AddTypeVideo(int PortalID, int ArchiveID, string Path, string FileName, string VideoCover, int VideoWidth, int VideoHeight, Boolean HostedLocally, Boolean HostedElsewhere, string ExternalUrl, Boolean HostedOtherServer, string EmbedCode);
		public abstract void UpdateTypeVideoByArchiveId(int PortalID, int ArchiveID, string Path, string FileName, string VideoCover, int VideoWidth, int VideoHeight, Boolean HostedLocally, Boolean HostedElsewhere, string ExternalUrl, Boolean HostedOtherServer, string EmbedCode);
		#endregion	//TypeVideo

		#region TypeImage
		/// <summary>
		/// Image reads are filtered by culture and addressed by ArchiveId before PortalId, the
		/// reverse of the deletes below.
		/// </summary>
		public abstract IDataReader GetTypeImagesByArchiveId(int ArchiveId, int PortalId, string CultureCode);
		public abstract IDataReader GetTypeImageByImageId(int ImageId, int ArchiveId, int PortalId, string CultureCode);
		/// <summary>
		/// Image slots use a smaller layout than archives. The shared group has six, six and six
		/// strings, followed by four each of nullable int, Boolean, DateTime and Double. The local
		/// group starts with Title, Caption and CultureCode and then repeats the same shape.
		/// Returns an int.
		/// </summary>
		public abstract int AddTypeImage(int PortalID, int ArchiveID, string Thumnail, string Filename, bool IsDefaultImage, int OrderIndex, string DefaultCultureCode,
			string IST2H1, string IST2H2, string IST2H3, string IST2H4, string IST2H5, string IST2H6,
			string IST5H1, string IST5H2, string IST5H3, string IST5H4, string IST5H5, string IST5H6,
			string IST2K1, string IST2K2, string IST2K3, string IST2K4, string IST2K5, string IST2K6,
			int? ISI1, int? ISI2, int? ISI3, int? ISI4,
			Boolean? ISB1, Boolean? ISB2, Boolean? ISB3, Boolean? ISB4,
			DateTime? ISDT1, DateTime? ISDT2, DateTime? ISDT3, DateTime? ISDT4,
			Double? ISFl1, Double? ISFl2, Double? ISFl3, Double? ISFl4,
		// Local Fields
			string Title, string Caption, string CultureCode,
			string ILT2H1, string ILT2H2, string ILT2H3, string ILT2H4, string ILT2H5, string ILT2H6,
			string ILT5H1, string ILT5H2, string ILT5H3, string ILT5H4, string ILT5H5, string ILT5H6,
			string ILT2K1, string ILT2K2, string ILT2K3, string ILT2K4, string ILT2K5, string ILT2K6,
			int? ILI1, int? ILI2, int? ILI3, int? ILI4,
			Boolean? ILB1, Boolean? ILB2, Boolean? ILB3, Boolean? ILB4,
			DateTime? ILDT1, DateTime? ILDT2, DateTime? ILDT3, DateTime? ILDT4,
			Double? ILFl1, Double? ILFl2, Double? ILFl3, Double? ILFl4);

		/// <summary>
		/// Same parameters as AddTypeImage with a leading ImageID, and returns void.
		/// </summary>
		public abstract void UpdateTypeImage(int ImageID, int PortalID, int ArchiveID, string Thumnail, string Filename, bool IsDefaultImage, int OrderIndex, string DefaultCultureCode,
			string IST2H1, string IST2H2, string IST2H3, string IST2H4, string IST2H5, string IST2H6,
			string IST5H1, string IST5H2, string IST5H3, string IST5H4, string IST5H5, string IST5H6,
			string IST2K1, string IST2K2, string IST2K3, string IST2K4, string IST2K5, string IST2K6,
			int? ISI1, int? ISI2, int? ISI3, int? ISI4,
			Boolean? ISB1, Boolean? ISB2, Boolean? ISB3, Boolean? ISB4,
			DateTime? ISDT1, DateTime? ISDT2, DateTime? ISDT3, DateTime? ISDT4,
			Double? ISFl1, Double? ISFl2, Double? ISFl3, Double? ISFl4,
		// Local Fields
			string Title, string Caption, string CultureCode,
			string ILT2H1, string ILT2H2, string ILT2H3, string ILT2H4, string ILT2H5, string ILT2H6,
			string ILT5H1, string ILT5H2, string ILT5H3, string ILT5H4, string ILT5H5, string ILT5H6,
			string ILT2K1, string ILT2K2, string ILT2K3, string ILT2K4, string ILT2K5, string ILT2K6,
			int? ILI1, int? ILI2, int? ILI3, int? ILI4,
			Boolean? ILB1, Boolean? ILB2, Boolean? ILB3, Boolean? ILB4,
			DateTime? ILDT1, DateTime? ILDT2, DateTime? ILDT3, DateTime? ILDT4,
			Double? ILFl1, Double? ILFl2, Double? ILFl3, Double? ILFl4);

		/// <summary>
		/// Unlike SyncronizeArchive, this sync keeps both the shared and the local slots, then adds
		/// DeleteDisabledLanguage.
		/// </summary>
		public abstract void SyncronizeTypeImage(int ImageID, int PortalID, int ArchiveID, string Thumnail, string Filename, bool IsDefaultImage, int OrderIndex, string DefaultCultureCode,
			string IST2H1, string IST2H2, string IST2H3, string IST2H4, string IST2H5, string IST2H6,
			string IST5H1, string IST5H2, string IST5H3, string IST5H4, string IST5H5, string IST5H6,
			string IST2K1, string IST2K2, string IST2K3, string IST2K4, string IST2K5, string IST2K6,
			int? ISI1, int? ISI2, int? ISI3, int? ISI4,
			Boolean? ISB1, Boolean? ISB2, Boolean? ISB3, Boolean? ISB4,
			DateTime? ISDT1, DateTime? ISDT2, DateTime? ISDT3, DateTime? ISDT4,
			Double? ISFl1, Double? ISFl2, Double? ISFl3, Double? ISFl4,
		// Local Fields
			string Title, string Caption, string CultureCode,
			string ILT2H1, string ILT2H2, string ILT2H3, string ILT2H4, string ILT2H5, string ILT2H6,
			string ILT5H1, string ILT5H2, string ILT5H3, string ILT5H4, string ILT5H5, string ILT5H6,
			string ILT2K1, string ILT2K2, string ILT2K3, string ILT2K4, string ILT2K5, string ILT2K6,
			int? ILI1, int? ILI2, int? ILI3, int? ILI4,
			Boolean? ILB1, Boolean? ILB2, Boolean? ILB3, Boolean? ILB4,
			DateTime? ILDT1, DateTime? ILDT2, DateTime? ILDT3, DateTime? ILDT4,
			Double? ILFl1, Double? ILFl2, Double? ILFl3, Double? ILFl4,
			Boolean DeleteDisabledLanguage);

		/// <summary>
		/// Both image deletes take PortalId first. One removes every image of an archive, the other
		/// a single ImageID.
		/// </summary>
		public abstract void DeleteTypeImagesByArchiveId(int PortalId, int ArchiveID);
		public abstract void DeleteTypeImageByImageId(int PortalId, int ImageID);
		#endregion	//TypeImage

		#region ViceCategory
		/// <summary>
		/// Secondary categories for an archive are read per culture.
		/// </summary>
		public abstract IDataReader GetViceCategoriesByArchiveId(int ArchiveId, string CultureCode);
		/// <summary>
		/// newCateList passes the categories to add as one string whose format is set by the
		/// implementation. Removal is done row by row through VCID.
		/// </summary>
		public abstract void AddViceCategory(int ArchiveId, string newCateList);
		public abstract void DeleteViceCategory(int VCID);
		#endregion //ViceCategory

		#region Comment
		/// <summary>
		/// Comment reads are keyed by comment id, archive, category or portal.
		/// </summary>
		public abstract IDataReader GetComment(int commentID);
		public abstract IDataReader ListComments(int ArcID, Boolean ShowNonApproved);
		/// <summary>
		/// The category and portal listings take a MaximumComments cap, while ListComments for a
		/// single archive has none.
		/// </summary>
		public abstract IDataReader ListCommentsByCategory(int CategoryID, Boolean ShowNonApproved, int MaximumComments);
		public abstract IDataReader ListCommentsByPortal(int PortalID, Boolean ShowNonApproved, int MaximumComments);
		/// <summary>
		/// AddComment returns an int. UpdateComment is keyed by commentID and takes the same values
		/// in the same order.
		/// </summary>
		public abstract int AddComment(int ArcID, int UserID, string Title, string comment, string Author, bool Approved, string Website, string Email, DateTime AddedDate);
		public abstract void UpdateComment(int commentID, int ArcID, int userID, string Title, string comment, string Author, bool Approved, string Website, string Email, DateTime AddedDate);
		public abstract void DeleteComment(int commentID);
		/// <summary>
		/// Scoped to one archive by ArcID, and removes only unapproved comments by name.
		/// </summary>
		public abstract void DeleteAllUnapproved(int ArcID);
		#endregion //Comment

		#region KeyWordSearch
		/// <summary>
		/// Search comes in keyword and phrase forms, each by portal or by type. Every paged read
		/// has a Count partner taking the same values minus PageSize and CurrentPage. Note that
		/// PageSize precedes CurrentPage here.
		/// </summary>
		public abstract IDataReader SearchByKeyWordByPortal(int PortalID, string SearchString, int PageSize, int CurrentPage, string CultureCode, bool ShowNonPublished);
		public abstract IDataReader SearchByKeyWordByType(int PortalID, int CategoryID, string SearchString, int PageSize, int CurrentPage, string CultureCode, bool ShowNonPublished);
		
		public abstract IDataReader SearchByPhraseByPortal(int PortalID, string SearchString, int PageSize, int CurrentPage, string CultureCode, bool ShowNonPublished);
		/// <summary>
		/// The second id is named BlogID here, where the keyword-by-type pair says CategoryID. The
		/// position is the same.
		/// </summary>
		public abstract IDataReader SearchByPhraseByType(int PortalId, int BlogID, string SearchString, int PageSize, int CurrentPage, string CultureCode, bool ShowNonPublished);
		
		/// <summary>
		/// Count methods return a plain int for the same filters as the paged read they follow.
		/// </summary>
		public abstract int SearchCountByKeyWordByPortal(int PortalID, string SearchString, string CultureCode, bool ShowNonPublished);
		public abstract int SearchCountByKeyWordByType(int PortalID, int CategoryID, string SearchString, string CultureCode, bool ShowNonPublished);
		
		public abstract int SearchCountByPhraseByPortal(int PortalID, string SearchString, string CultureCode, bool ShowNonPublished);
		public abstract int SearchCountByPhraseByType(int PortalId, int BlogID, string SearchString, string CultureCode, bool ShowNonPublished);
		#endregion //KeyWordSearch

		#region ModuleSetting
		/// <summary>
		/// Settings are read per portal and tab, and UpdateBlogModuleSetting writes one key and
		/// value pair at a time.
		/// </summary>
		public abstract IDataReader GetCMSModuleSettings(int PortalID, int TabID);
		public abstract void UpdateBlogModuleSetting(int PortalID, int TabID, string Key, string Value);
		/// <summary>
		/// Returns an int module id looked up from a tab id alone.
		/// </summary>
		public abstract int GetTypeViewArchiveModuleID(int tabID);
		#endregion //ModuleSetting

		#region Tag
		public abstract IDataReader GetTag(int TagID, string CultureCode);
		public abstract IDataReader ListTagsByArchive(int ArcID, string CultureCode);
		/// <summary>
		/// AddArcTag takes the tag text, a Slug and a CultureCode. DeleteArcTag removes by tag text
		/// with no culture.
		/// </summary>
		public abstract void AddArcTag(int ArcID, string Tag, string Slug, string CultureCode);
		public abstract void DeleteArcTag(int ArcID, string Tag);
		/// <summary>
		/// Both portal tag listings take the same portal and culture and differ only in the method
		/// called.
		/// </summary>
		public abstract IDataReader ListTagsAlpha(int PortalID, string CultureCode);
		public abstract IDataReader ListTagsCnt(int PortalID, string CultureCode);
		#endregion //Tag

		#region Template
		public abstract IDataReader GetTemplates(int PortalId);
		/// <summary>
		/// Template writes return bool rather than an id. Delete is keyed by TemplateId, while add
		/// has no way to return one.
		/// </summary>
		public abstract bool AddTemplate(int PortalId, string TemplateModuleName, string TemplateName, string TemplateContent, string TemplateImage);
		public abstract bool DeleteTemplate(int TemplateId);
		#endregion //Template

		#region ContentRss
		/// <summary>
		/// The optional parameter defaults are bound at compile time from the static type used at
		/// the call site. Calls made through DataProvider.Instance() therefore always get these
		/// values, whatever defaults an override declares.
		/// </summary>
		public abstract IDataReader ListArchivesByPortal(int PortalID, DateTime CategoryDate, string CategoryDateType, Boolean ShowNonPublic = false, Boolean ShowNonPublished = false, int RecentArchivesMax= 10);
		/// <summary>
		/// The per-type feed read has a CultureCode but no ShowNonPublic flag, unlike the portal
		/// version.
		/// </summary>
		public abstract IDataReader ListArchivesByType(int PortalID, int BlogID, string CultureCode, DateTime CategoryDate, Boolean ShowNonPublished = false, int RecentArchivesMax = 10);
		#endregion //Content rss		

		/// <summary>
		/// Returns the single provider instance, creating it on the first call.
		/// </summary>
		public static DataProvider Instance() 
		{
			// The instance is built only while the static field is still null.
			if( _instance == null )
			{
				// With throwOnError and ignoreCase both true, a name that cannot be resolved
				// throws. In that case _instance stays null, and the next call tries again. The
				// name must be assembly-qualified unless the type lives in the calling assembly or
				// mscorlib.
				Type objProviderType = Type.GetType(ContentManager.ProviderTypeName, true, true);

				// Activator.CreateInstance(Type) needs a public parameterless constructor on the
				// derived type. The cast throws if that type does not derive from DataProvider.
				_instance = (DataProvider) Activator.CreateInstance(objProviderType);
				// Also stores the instance in the DotNetNuke cache under the type's full name.
				// Instance itself reads only _instance and never this cache entry.
				DataCache.SetCache(objProviderType.FullName, _instance);
			}
			return _instance;
		}
		/// <summary>
		/// Returns a connection that is already open. The caller owns it and must close or dispose
		/// it.
		/// </summary>
		public static IDbConnection GetConnection()
		{
			// Configuration is looked up by ContentManager.ProviderType, and only the entry named
			// as the default provider is used.
			var objProviderConfiguration = ProviderConfiguration.GetProviderConfiguration(ContentManager.ProviderType);
			var objProvider = (Provider)objProviderConfiguration.Providers[objProviderConfiguration.DefaultProvider];

			// Read the configuration specific information for this provider
			string connectionString;

			// connectionStringName names a key in appSettings, not in the connectionStrings
			// section. For example, if it names "Main" and appSettings has a non-empty "Main",
			// that value is used. If the attribute is empty or "Main" is missing or blank in
			// appSettings, the provider's own connectionString attribute is used instead.
			if (!string.IsNullOrEmpty(objProvider.Attributes["connectionStringName"]) && !string.IsNullOrEmpty(ConfigurationManager.AppSettings[objProvider.Attributes["connectionStringName"]]))
				connectionString = ConfigurationManager.AppSettings[objProvider.Attributes["connectionStringName"]];
			else
				connectionString = objProvider.Attributes["connectionString"];

			// A SqlConnection is created whatever provider type is configured, so the resolved
			// string must be in SQL Server format.
			var connection = new System.Data.SqlClient.SqlConnection();
			// One of the two settings must supply a value. With neither, connectionString is null
			// and this line throws.
			connection.ConnectionString = connectionString.ToString();
			// Open contacts the server now, so an unreachable server or a bad string raises its
			// exception to the caller before anything is returned.
			connection.Open();

			return connection;
		}
		#region Constructor
		/// <summary>
		/// Protected so that only derived providers construct instances. Instance still needs the
		/// derived type to expose a public parameterless constructor.
		/// </summary>
		protected DataProvider() { }
		#endregion	//Constructor

    }
}
