-- GalvaRio.ContentManager: tables and stored procedures for MariaDB.
-- Run by the DnnHost installer (stubs/host/Installer.cs) into an empty database, as DNN's installer runs
-- a module's SqlDataProvider script: statements end with ';', procedure bodies sit between DELIMITER lines.
-- Procedure names are those SqlDataProvider calls: {databaseOwner}{objectQualifier}FY_CMS_<Name> and the
-- licence provider's LMS_<Name> (databaseOwner and objectQualifier are empty in site/web.config).
-- Parameters are positional (SqlHelper calls "CALL name(@p0, ...)"); they are named p_<argument> here.
-- Localized text sits in *Localized tables keyed by (id, CultureCode); readers take the row of the asked
-- culture, else of the item's default culture. FY_CMS_PortalLanguage lists the enabled cultures of each
-- portal: the Syncronize* procedures copy an item's row to those cultures that lack one.

-- Enabled cultures per portal (DNN's portal languages; the DNN stand-in's portal 0 has en-US).
CREATE TABLE FY_CMS_PortalLanguage (
  PortalID INT NOT NULL,
  CultureCode VARCHAR(10) NOT NULL,
  PRIMARY KEY (PortalID, CultureCode)
);
INSERT INTO FY_CMS_PortalLanguage (PortalID, CultureCode) VALUES (0, 'en-US');

-- Module settings (ModuleSettings.SettingsCache): one value per portal, tab and name; TabID -1 = whole portal.
CREATE TABLE FY_CMS_ModuleSetting (
  PortalID INT NOT NULL,
  TabID INT NOT NULL,
  SettingName VARCHAR(100) NOT NULL,
  SettingValue LONGTEXT NULL,
  PRIMARY KEY (PortalID, TabID, SettingName)
);

-- The module's permissions (as DNN's Permission table holds a module's permission definitions).
CREATE TABLE FY_CMS_Permission (
  PermissionID INT NOT NULL PRIMARY KEY,
  PermissionCode VARCHAR(50) NOT NULL,
  ModuleDefID INT NOT NULL DEFAULT -1,
  PermissionKey VARCHAR(50) NOT NULL,
  PermissionName VARCHAR(50) NOT NULL,
  ViewOrder INT NOT NULL DEFAULT 0
);
INSERT INTO FY_CMS_Permission (PermissionID, PermissionCode, PermissionKey, PermissionName, ViewOrder) VALUES
  (101, 'FY_CMS_CATEGORY', 'VIEWCATEGORY', 'View Category', 1),
  (102, 'FY_CMS_CATEGORY', 'VIEWCATEGORYLIST', 'View Category List', 2),
  (103, 'FY_CMS_CATEGORY', 'ADDCATEGORY', 'Add Category', 3),
  (104, 'FY_CMS_CATEGORY', 'EDITCATEGORY', 'Edit Category', 4),
  (105, 'FY_CMS_CATEGORY', 'DELETECATEGORY', 'Delete Category', 5),
  (106, 'FY_CMS_CATEGORY', 'VIEWCATEGORYITEM', 'View Category Item', 6),
  (107, 'FY_CMS_CATEGORY', 'ADDCATEGORYITEM', 'Add Category Item', 7),
  (108, 'FY_CMS_CATEGORY', 'EDITCATEGORYITEM', 'Edit Category Item', 8),
  (109, 'FY_CMS_CATEGORY', 'DELETECATEGORYITEM', 'Delete Category Item', 9),
  (201, 'FY_CMS_ARCHIVE', 'VIEW', 'View Archive', 1),
  (202, 'FY_CMS_ARCHIVE', 'EDIT', 'Edit Archive', 2),
  (203, 'FY_CMS_ARCHIVE', 'DELETE', 'Delete Archive', 3),
  (301, 'FY_CMS_CONTENTTYPE', 'VIEWTYPE', 'View Type', 1),
  (302, 'FY_CMS_CONTENTTYPE', 'VIEWTYPELIST', 'View Type List', 2),
  (303, 'FY_CMS_CONTENTTYPE', 'ADDTYPE', 'Add Type', 3),
  (304, 'FY_CMS_CONTENTTYPE', 'EDITTYPE', 'Edit Type', 4),
  (305, 'FY_CMS_CONTENTTYPE', 'DELETETYPE', 'Delete Type', 5),
  (306, 'FY_CMS_CONTENTTYPE', 'VIEWTYPEITEM', 'View Type Item', 6),
  (307, 'FY_CMS_CONTENTTYPE', 'ADDTYPEITEM', 'Add Type Item', 7),
  (308, 'FY_CMS_CONTENTTYPE', 'EDITTYPEITEM', 'Edit Type Item', 8),
  (309, 'FY_CMS_CONTENTTYPE', 'DELETETYPEITEM', 'Delete Type Item', 9);

-- Content types (ContentTypeInfo)
CREATE TABLE FY_CMS_ContentType (
  TypeId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PortalID INT NOT NULL,
  IconFile VARCHAR(500) NULL,
  IsSystem TINYINT(1) NOT NULL DEFAULT 0,
  `Level` INT NOT NULL DEFAULT 0,
  ParentId INT NOT NULL DEFAULT -1,
  TypePath VARCHAR(1000) NULL,
  TemplateDirectory VARCHAR(500) NULL,
  HomepageTabId INT NULL,
  HeaderTemplate LONGTEXT NULL,
  ListTabId INT NULL,
  ListTemplate LONGTEXT NULL,
  UnauthorizedListTemplate LONGTEXT NULL,
  DetailTabId INT NULL,
  DetailTemplate LONGTEXT NULL,
  UnauthorizedDetailTemplate LONGTEXT NULL,
  SpecialListTemplate LONGTEXT NULL,
  SortOrder INT NOT NULL DEFAULT 0,
  IsVisible TINYINT(1) NOT NULL DEFAULT 1,
  IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
  DefaultCultureCode VARCHAR(10) NULL,
  CreatedByUser INT NULL,
  CreatedOnDate DATETIME NULL,
  ModifiedByUser INT NULL,
  ModifiedOnDate DATETIME NULL,
  KEY (PortalID)
);
CREATE TABLE FY_CMS_ContentTypeLocalized (
  TypeId INT NOT NULL,
  CultureCode VARCHAR(10) NOT NULL,
  TypeName VARCHAR(255) NULL,
  TypeDescription LONGTEXT NULL,
  PRIMARY KEY (TypeId, CultureCode)
);

-- Field definitions of content types (ContentTypeFieldDefInfo / FieldDefinitionInfo)
CREATE TABLE FY_CMS_FieldDefinition (
  FieldDefinitionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PortalId INT NOT NULL,
  TypeId INT NOT NULL,
  FieldType INT NOT NULL DEFAULT 0,
  FieldName VARCHAR(255) NULL,
  ColumnName VARCHAR(100) NULL,
  IsRequired TINYINT(1) NOT NULL DEFAULT 0,
  IsLocalizable TINYINT(1) NOT NULL DEFAULT 0,
  IsSearchable TINYINT(1) NOT NULL DEFAULT 0,
  IsSortable TINYINT(1) NOT NULL DEFAULT 0,
  IsNumber TINYINT(1) NOT NULL DEFAULT 0,
  VerifyExpression LONGTEXT NULL,
  TemplateToken VARCHAR(255) NULL,
  SystemName VARCHAR(255) NULL,
  REStringResource LONGTEXT NULL,
  DefaultCultureCode VARCHAR(10) NULL,
  KEY (TypeId)
);
CREATE TABLE FY_CMS_FieldDefinitionLocalized (
  FieldDefinitionID INT NOT NULL,
  CultureCode VARCHAR(10) NOT NULL,
  DisplayName VARCHAR(255) NULL,
  DefaultValue LONGTEXT NULL,
  HelpInfo LONGTEXT NULL,
  PRIMARY KEY (FieldDefinitionID, CultureCode)
);

-- Options of list fields (FieldOptionsInfo)
CREATE TABLE FY_CMS_FieldOption (
  FieldOptionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FieldDefinitionID INT NOT NULL,
  PortalId INT NOT NULL,
  OptionValue VARCHAR(500) NULL,
  IsSelected TINYINT(1) NOT NULL DEFAULT 0,
  SortOrder INT NOT NULL DEFAULT 0,
  DefaultCultureCode VARCHAR(10) NULL,
  KEY (FieldDefinitionID)
);
CREATE TABLE FY_CMS_FieldOptionLocalized (
  FieldOptionID INT NOT NULL,
  CultureCode VARCHAR(10) NOT NULL,
  OptionText VARCHAR(500) NULL,
  PRIMARY KEY (FieldOptionID, CultureCode)
);

-- Content-type permissions (ContentTypePermissionInfo)
CREATE TABLE FY_CMS_ContentTypePermission (
  ContentTypePermissionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  TypeID INT NOT NULL,
  PermissionID INT NOT NULL,
  RoleID INT NULL,
  AllowAccess TINYINT(1) NOT NULL DEFAULT 1,
  UserID INT NULL,
  CreatedByUserID INT NULL,
  CreatedOnDate DATETIME NULL,
  LastModifiedByUserID INT NULL,
  LastModifiedOnDate DATETIME NULL,
  KEY (TypeID)
);

-- Categories (CategoryInfo)
CREATE TABLE FY_CMS_Category (
  CategoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PortalID INT NOT NULL,
  CategoryOrder INT NOT NULL DEFAULT 0,
  ContentTypeId INT NULL,
  ListTabId INT NULL,
  ListTemplate LONGTEXT NULL,
  UnauthorizedListTemplate LONGTEXT NULL,
  DetailTabId INT NULL,
  DetailTemplate LONGTEXT NULL,
  UnauthorizedDetailTemplate LONGTEXT NULL,
  SpecialListTemplate LONGTEXT NULL,
  ModuleId INT NULL,
  PermanentRedirect TINYINT(1) NOT NULL DEFAULT 0,
  IsVisible TINYINT(1) NOT NULL DEFAULT 1,
  ParentTabId INT NULL,
  PositionTabId INT NULL,
  InsertPosition VARCHAR(50) NULL,
  ParentId INT NULL,
  CateIDPath VARCHAR(1000) NULL,
  `Level` INT NOT NULL DEFAULT 0,
  IconFile VARCHAR(500) NULL,
  IconFileLarge VARCHAR(500) NULL,
  SiteMapPriority FLOAT NULL,
  SharePointSite VARCHAR(1000) NULL,
  SharePointSubSite VARCHAR(1000) NULL,
  SharePointLibraryPath VARCHAR(1000) NULL,
  ServerRelativeUrl VARCHAR(1000) NULL,
  SPId VARCHAR(100) NULL,
  IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
  UniqueId CHAR(36) NULL,
  DefaultLanguageGuid CHAR(36) NULL,
  AllowComments TINYINT(1) NOT NULL DEFAULT 0,
  AllowAnonymous TINYINT(1) NOT NULL DEFAULT 0,
  MustApproveComments TINYINT(1) NOT NULL DEFAULT 0,
  MustApproveAnonymous TINYINT(1) NOT NULL DEFAULT 0,
  MustApproveTrackbacks TINYINT(1) NOT NULL DEFAULT 0,
  AllowTrackbacks TINYINT(1) NOT NULL DEFAULT 0,
  AutoTrackback TINYINT(1) NOT NULL DEFAULT 0,
  Syndicated TINYINT(1) NOT NULL DEFAULT 0,
  SyndicateIndependant TINYINT(1) NOT NULL DEFAULT 0,
  SyndicationEmail VARCHAR(255) NULL,
  SyndicationURL VARCHAR(1000) NULL,
  EmailNotification TINYINT(1) NOT NULL DEFAULT 0,
  DefaultCultureCode VARCHAR(10) NULL,
  CreatedByUserID INT NULL,
  CreatedOnDate DATETIME NULL,
  LastModifiedByUserID INT NULL,
  LastModifiedOnDate DATETIME NULL,
  KEY (PortalID),
  KEY (ParentId)
);
CREATE TABLE FY_CMS_CategoryLocalized (
  CategoryID INT NOT NULL,
  CultureCode VARCHAR(10) NOT NULL,
  CategoryName VARCHAR(255) NULL,
  CategoryPath VARCHAR(2000) NULL,
  CategorySEOPath VARCHAR(2000) NULL,
  PermaLink VARCHAR(2000) NULL,
  CategorySEOLink VARCHAR(2000) NULL,
  ArchiveSEOLink VARCHAR(2000) NULL,
  ArchiveTitle VARCHAR(1000) NULL,
  Title VARCHAR(1000) NULL,
  Description LONGTEXT NULL,
  KeyWords LONGTEXT NULL,
  PRIMARY KEY (CategoryID, CultureCode)
);

-- Category permissions (CategoryPermissionInfo)
CREATE TABLE FY_CMS_CategoryPermission (
  CategoryPermissionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  CategoryID INT NOT NULL,
  PermissionID INT NOT NULL,
  RoleID INT NULL,
  AllowAccess TINYINT(1) NOT NULL DEFAULT 1,
  UserID INT NULL,
  CreatedByUserID INT NULL,
  CreatedOnDate DATETIME NULL,
  LastModifiedByUserID INT NULL,
  LastModifiedOnDate DATETIME NULL,
  KEY (CategoryID)
);

-- Archives (ArchiveInfo): the shared part of an article; column names are those ArchiveInfo.Fill reads.
CREATE TABLE FY_CMS_Archive (
  ArcId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PortalID INT NOT NULL,
  CategoryId INT NULL,
  ContentTypeId INT NULL,
  DetailTabId INT NULL,
  DetailTemplate LONGTEXT NULL,
  UnauthorizedDetailTemplate LONGTEXT NULL,
  SpecialListTemplate LONGTEXT NULL,
  PermissionControl TINYINT(1) NOT NULL DEFAULT 0,
  Property VARCHAR(255) NULL,
  money INT NULL,
  ArcOrder INT NOT NULL DEFAULT 0,
  pubdate DATETIME NULL,
  starttime DATETIME NULL,
  stoptime DATETIME NULL,
  flag VARCHAR(255) NULL,
  click INT NOT NULL DEFAULT 0,
  isdeleted TINYINT(1) NOT NULL DEFAULT 0,
  ispost TINYINT(1) NOT NULL DEFAULT 0,
  publishdate DATETIME NULL,
  litpic VARCHAR(1000) NULL,
  allowcomment TINYINT(1) NOT NULL DEFAULT 0,
  permalink VARCHAR(2000) NULL,
  downloadimage TINYINT(1) NOT NULL DEFAULT 0,
  copyright VARCHAR(1000) NULL,
  displaycopyright TINYINT(1) NOT NULL DEFAULT 0,
  commentcount INT NOT NULL DEFAULT 0,
  lastpost DATETIME NULL,
  DefaultCultureCode VARCHAR(10) NULL,
  adduserid INT NULL,
  addtime DATETIME NULL,
  customText1 LONGTEXT NULL,
  customText2 LONGTEXT NULL,
  customText3 LONGTEXT NULL,
  customText4 LONGTEXT NULL,
  customText5 LONGTEXT NULL,
  customText6 LONGTEXT NULL,
  customText7 LONGTEXT NULL,
  customText8 LONGTEXT NULL,
  customText9 LONGTEXT NULL,
  customText10 LONGTEXT NULL,
  customText11 LONGTEXT NULL,
  customText12 LONGTEXT NULL,
  customText13 LONGTEXT NULL,
  customText14 LONGTEXT NULL,
  customText15 LONGTEXT NULL,
  customText16 LONGTEXT NULL,
  customText17 LONGTEXT NULL,
  customText18 LONGTEXT NULL,
  customText19 LONGTEXT NULL,
  customText20 LONGTEXT NULL,
  customText21 LONGTEXT NULL,
  customText22 LONGTEXT NULL,
  customText23 LONGTEXT NULL,
  customText24 LONGTEXT NULL,
  customText25 LONGTEXT NULL,
  customText26 LONGTEXT NULL,
  customText27 LONGTEXT NULL,
  customInt1 INT NULL,
  customInt2 INT NULL,
  customInt3 INT NULL,
  customInt4 INT NULL,
  customInt5 INT NULL,
  customInt6 INT NULL,
  customInt7 INT NULL,
  customInt8 INT NULL,
  customBool1 TINYINT(1) NULL,
  customBool2 TINYINT(1) NULL,
  customBool3 TINYINT(1) NULL,
  customBool4 TINYINT(1) NULL,
  customBool5 TINYINT(1) NULL,
  customBool6 TINYINT(1) NULL,
  customBool7 TINYINT(1) NULL,
  customBool8 TINYINT(1) NULL,
  customDate1 DATETIME NULL,
  customDate2 DATETIME NULL,
  customDate3 DATETIME NULL,
  customDate4 DATETIME NULL,
  customDate5 DATETIME NULL,
  customDate6 DATETIME NULL,
  customDate7 DATETIME NULL,
  customDate8 DATETIME NULL,
  customFloat1 DOUBLE NULL,
  customFloat2 DOUBLE NULL,
  customFloat3 DOUBLE NULL,
  customFloat4 DOUBLE NULL,
  customFloat5 DOUBLE NULL,
  customFloat6 DOUBLE NULL,
  customFloat7 DOUBLE NULL,
  customFloat8 DOUBLE NULL,
  KEY (PortalID),
  KEY (CategoryId)
);

-- Versions of an article per culture (workflow items, as DNN's HtmlText versions): the localized part.
CREATE TABLE FY_CMS_ArchiveItem (
  ItemId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ArcId INT NOT NULL,
  CultureCode VARCHAR(10) NOT NULL,
  Version INT NOT NULL DEFAULT 1,
  StateID INT NULL,
  IsPublished TINYINT(1) NOT NULL DEFAULT 0,
  title VARCHAR(1000) NULL,
  shorttitle VARCHAR(1000) NULL,
  SEOTitle VARCHAR(1000) NULL,
  author VARCHAR(255) NULL,
  source VARCHAR(1000) NULL,
  keywords LONGTEXT NULL,
  description LONGTEXT NULL,
  summary LONGTEXT NULL,
  content LONGTEXT NULL,
  customText28 LONGTEXT NULL,
  customText29 LONGTEXT NULL,
  customText30 LONGTEXT NULL,
  customText31 LONGTEXT NULL,
  customText32 LONGTEXT NULL,
  customText33 LONGTEXT NULL,
  customText34 LONGTEXT NULL,
  customText35 LONGTEXT NULL,
  customText36 LONGTEXT NULL,
  customText37 LONGTEXT NULL,
  customText38 LONGTEXT NULL,
  customText39 LONGTEXT NULL,
  customText40 LONGTEXT NULL,
  customText41 LONGTEXT NULL,
  customText42 LONGTEXT NULL,
  customText43 LONGTEXT NULL,
  customText44 LONGTEXT NULL,
  customText45 LONGTEXT NULL,
  customText46 LONGTEXT NULL,
  customText47 LONGTEXT NULL,
  customText48 LONGTEXT NULL,
  customText49 LONGTEXT NULL,
  customText50 LONGTEXT NULL,
  customText51 LONGTEXT NULL,
  customText52 LONGTEXT NULL,
  customText53 LONGTEXT NULL,
  customText54 LONGTEXT NULL,
  customInt9 INT NULL,
  customInt10 INT NULL,
  customInt11 INT NULL,
  customInt12 INT NULL,
  customInt13 INT NULL,
  customInt14 INT NULL,
  customInt15 INT NULL,
  customInt16 INT NULL,
  customBool9 TINYINT(1) NULL,
  customBool10 TINYINT(1) NULL,
  customBool11 TINYINT(1) NULL,
  customBool12 TINYINT(1) NULL,
  customBool13 TINYINT(1) NULL,
  customBool14 TINYINT(1) NULL,
  customBool15 TINYINT(1) NULL,
  customBool16 TINYINT(1) NULL,
  customDate9 DATETIME NULL,
  customDate10 DATETIME NULL,
  customDate11 DATETIME NULL,
  customDate12 DATETIME NULL,
  customDate13 DATETIME NULL,
  customDate14 DATETIME NULL,
  customDate15 DATETIME NULL,
  customDate16 DATETIME NULL,
  amount1 DOUBLE NULL,
  amount2 DOUBLE NULL,
  amount3 DOUBLE NULL,
  amount4 DOUBLE NULL,
  amount5 DOUBLE NULL,
  amount6 DOUBLE NULL,
  amount7 DOUBLE NULL,
  amount8 DOUBLE NULL,
  CreatedByUserID INT NULL,
  CreatedOnDate DATETIME NULL,
  upuserid INT NULL,
  uptime DATETIME NULL,
  KEY (ArcId, CultureCode)
);

-- Approval history of an archive item (workflow log)
CREATE TABLE FY_CMS_ArchiveLog (
  ArchiveLogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ItemId INT NOT NULL,
  StateID INT NULL,
  Comment LONGTEXT NULL,
  Approved TINYINT(1) NOT NULL DEFAULT 0,
  CreatedByUserID INT NULL,
  CreatedOnDate DATETIME NULL,
  KEY (ItemId)
);

-- Users to notify about an item waiting in a workflow state
CREATE TABLE FY_CMS_ArchiveUser (
  ArchiveUserID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ItemId INT NOT NULL,
  StateID INT NULL,
  ArcId INT NOT NULL,
  UserID INT NOT NULL,
  CreatedOnDate DATETIME NULL,
  KEY (UserID)
);

-- Archive permissions (ArchivePermissionInfo)
CREATE TABLE FY_CMS_ArchivePermission (
  ArchivePermissionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ArchiveID INT NOT NULL,
  PermissionID INT NOT NULL,
  RoleID INT NULL,
  AllowAccess TINYINT(1) NOT NULL DEFAULT 1,
  UserID INT NULL,
  CreatedByUserID INT NULL,
  CreatedOnDate DATETIME NULL,
  LastModifiedByUserID INT NULL,
  LastModifiedOnDate DATETIME NULL,
  KEY (ArchiveID)
);

-- Images found in an article's content (ImageInfo)
CREATE TABLE FY_CMS_ArchiveImage (
  ImageId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PortalId INT NOT NULL,
  ArcId INT NOT NULL,
  ImageName VARCHAR(1000) NULL,
  ImageUrl VARCHAR(2000) NULL,
  KEY (ArcId)
);

-- Custom field values (CustomFieldInfo), shared and per culture
CREATE TABLE FY_CMS_CustomField (
  ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ArchiveID INT NOT NULL,
  FieldDefinitionID INT NOT NULL,
  PortalID INT NOT NULL,
  FieldValue LONGTEXT NULL,
  UNIQUE KEY (ArchiveID, FieldDefinitionID)
);
CREATE TABLE FY_CMS_CustomLocalizedField (
  ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ArchiveID INT NOT NULL,
  FieldDefinitionID INT NOT NULL,
  PortalID INT NOT NULL,
  CultureCode VARCHAR(10) NOT NULL,
  FieldValue LONGTEXT NULL,
  UNIQUE KEY (ArchiveID, FieldDefinitionID, CultureCode)
);

-- Gallery images of an image article (TypeImageInfo)
CREATE TABLE FY_CMS_TypeImage (
  ImageID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PortalID INT NOT NULL,
  ArchiveID INT NOT NULL,
  Thumnail VARCHAR(1000) NULL,
  FileName VARCHAR(1000) NULL,
  IsDefaultImage TINYINT(1) NOT NULL DEFAULT 0,
  OrderIndex INT NOT NULL DEFAULT 0,
  DefaultCultureCode VARCHAR(10) NULL,
  IST2H1 LONGTEXT NULL,
  IST2H2 LONGTEXT NULL,
  IST2H3 LONGTEXT NULL,
  IST2H4 LONGTEXT NULL,
  IST2H5 LONGTEXT NULL,
  IST2H6 LONGTEXT NULL,
  IST5H1 LONGTEXT NULL,
  IST5H2 LONGTEXT NULL,
  IST5H3 LONGTEXT NULL,
  IST5H4 LONGTEXT NULL,
  IST5H5 LONGTEXT NULL,
  IST5H6 LONGTEXT NULL,
  IST2K1 LONGTEXT NULL,
  IST2K2 LONGTEXT NULL,
  IST2K3 LONGTEXT NULL,
  IST2K4 LONGTEXT NULL,
  IST2K5 LONGTEXT NULL,
  IST2K6 LONGTEXT NULL,
  ISI1 INT NULL,
  ISI2 INT NULL,
  ISI3 INT NULL,
  ISI4 INT NULL,
  ISB1 TINYINT(1) NULL,
  ISB2 TINYINT(1) NULL,
  ISB3 TINYINT(1) NULL,
  ISB4 TINYINT(1) NULL,
  ISDT1 DATETIME NULL,
  ISDT2 DATETIME NULL,
  ISDT3 DATETIME NULL,
  ISDT4 DATETIME NULL,
  ISFl1 DOUBLE NULL,
  ISFl2 DOUBLE NULL,
  ISFl3 DOUBLE NULL,
  ISFl4 DOUBLE NULL,
  KEY (ArchiveID)
);
CREATE TABLE FY_CMS_TypeImageLocalized (
  ImageID INT NOT NULL,
  CultureCode VARCHAR(10) NOT NULL,
  Title VARCHAR(1000) NULL,
  Caption LONGTEXT NULL,
  ILT2H1 LONGTEXT NULL,
  ILT2H2 LONGTEXT NULL,
  ILT2H3 LONGTEXT NULL,
  ILT2H4 LONGTEXT NULL,
  ILT2H5 LONGTEXT NULL,
  ILT2H6 LONGTEXT NULL,
  ILT5H1 LONGTEXT NULL,
  ILT5H2 LONGTEXT NULL,
  ILT5H3 LONGTEXT NULL,
  ILT5H4 LONGTEXT NULL,
  ILT5H5 LONGTEXT NULL,
  ILT5H6 LONGTEXT NULL,
  ILT2K1 LONGTEXT NULL,
  ILT2K2 LONGTEXT NULL,
  ILT2K3 LONGTEXT NULL,
  ILT2K4 LONGTEXT NULL,
  ILT2K5 LONGTEXT NULL,
  ILT2K6 LONGTEXT NULL,
  ILI1 INT NULL,
  ILI2 INT NULL,
  ILI3 INT NULL,
  ILI4 INT NULL,
  ILB1 TINYINT(1) NULL,
  ILB2 TINYINT(1) NULL,
  ILB3 TINYINT(1) NULL,
  ILB4 TINYINT(1) NULL,
  ILDT1 DATETIME NULL,
  ILDT2 DATETIME NULL,
  ILDT3 DATETIME NULL,
  ILDT4 DATETIME NULL,
  ILFl1 DOUBLE NULL,
  ILFl2 DOUBLE NULL,
  ILFl3 DOUBLE NULL,
  ILFl4 DOUBLE NULL,
  PRIMARY KEY (ImageID, CultureCode)
);

-- Video of a video article (TypeVideoInfo)
CREATE TABLE FY_CMS_TypeVideo (
  VideoID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PortalID INT NOT NULL,
  ArchiveID INT NOT NULL,
  Path VARCHAR(1000) NULL,
  FileName VARCHAR(1000) NULL,
  VideoCover VARCHAR(1000) NULL,
  VideoWidth INT NULL,
  VideoHeight INT NULL,
  HostedLocally TINYINT(1) NOT NULL DEFAULT 0,
  HostedElsewhere TINYINT(1) NOT NULL DEFAULT 0,
  ExternalUrl VARCHAR(2000) NULL,
  HostedOtherServer TINYINT(1) NOT NULL DEFAULT 0,
  EmbedCode LONGTEXT NULL,
  KEY (ArchiveID)
);

-- Document of a document article (TypeDocumentInfo)
CREATE TABLE FY_CMS_TypeDocument (
  DocumentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ArchiveID INT NOT NULL,
  PortalId INT NOT NULL,
  Filename VARCHAR(1000) NULL,
  Size VARCHAR(50) NULL,
  FileType VARCHAR(50) NULL,
  Clicks INT NOT NULL DEFAULT 0,
  UploadTime DATETIME NULL,
  LastDownloadTime DATETIME NULL,
  KEY (ArchiveID)
);

-- Download links of an article (DownloadLinkInfo)
CREATE TABLE FY_CMS_DownloadLink (
  LinkID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ArcID INT NOT NULL,
  PortalID INT NOT NULL,
  LinkUrl VARCHAR(2000) NULL,
  OrderIndex INT NOT NULL DEFAULT 0,
  DefaultCultureCode VARCHAR(10) NULL,
  KEY (ArcID)
);
CREATE TABLE FY_CMS_DownloadLinkLocalized (
  LinkID INT NOT NULL,
  CultureCode VARCHAR(10) NOT NULL,
  LinkText VARCHAR(1000) NULL,
  PRIMARY KEY (LinkID, CultureCode)
);

-- Banner slider images of a module (FlashImageInfo)
CREATE TABLE FY_CMS_FlashBannerImage (
  ImageID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  TabModuleID INT NOT NULL,
  PortalID INT NOT NULL,
  LinkToArchive TINYINT(1) NOT NULL DEFAULT 0,
  LinkArchiveID INT NULL,
  LinkUrl VARCHAR(2000) NULL,
  OrderIndex INT NOT NULL DEFAULT 0,
  Clicks INT NOT NULL DEFAULT 0,
  StartDate DATETIME NULL,
  EndDate DATETIME NULL,
  ImageFileName VARCHAR(1000) NULL,
  DefaultCultureCode VARCHAR(10) NULL,
  KEY (TabModuleID)
);
CREATE TABLE FY_CMS_FlashBannerImageLocalized (
  ImageID INT NOT NULL,
  CultureCode VARCHAR(10) NOT NULL,
  Title VARCHAR(1000) NULL,
  Caption LONGTEXT NULL,
  PRIMARY KEY (ImageID, CultureCode)
);

-- Stored templates (TemplateInfo)
CREATE TABLE FY_CMS_Template (
  TepId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PId INT NOT NULL,
  TepModuleName VARCHAR(255) NULL,
  TepName VARCHAR(255) NULL,
  TepContent LONGTEXT NULL,
  TepImage VARCHAR(1000) NULL
);

-- Secondary categories of an article (ViceCategory)
CREATE TABLE FY_CMS_ViceCategory (
  VCID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ArchiveId INT NOT NULL,
  CategoryId INT NOT NULL,
  UNIQUE KEY (ArchiveId, CategoryId)
);

-- Related articles (RelatedArchive): RelationshipType 1 one-way, 2 two-way
CREATE TABLE FY_CMS_RelatedArchive (
  RID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ArchiveId INT NOT NULL,
  RelatedArcId INT NOT NULL,
  RelationshipType INT NOT NULL DEFAULT 1,
  KEY (ArchiveId),
  KEY (RelatedArcId)
);

-- Tags (TagInfo) and their articles
CREATE TABLE FY_CMS_Tag (
  TagID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PortalID INT NOT NULL,
  CultureCode VARCHAR(10) NOT NULL,
  Tag VARCHAR(255) NOT NULL,
  Slug VARCHAR(255) NULL,
  UNIQUE KEY (PortalID, CultureCode, Tag)
);
CREATE TABLE FY_CMS_ArchiveTag (
  ArcID INT NOT NULL,
  TagID INT NOT NULL,
  PRIMARY KEY (ArcID, TagID)
);

-- Comments on articles
CREATE TABLE FY_CMS_Comment (
  CommentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ArcID INT NOT NULL,
  UserID INT NULL,
  Title VARCHAR(1000) NULL,
  Comment LONGTEXT NULL,
  Author VARCHAR(255) NULL,
  Approved TINYINT(1) NOT NULL DEFAULT 0,
  Website VARCHAR(1000) NULL,
  Email VARCHAR(255) NULL,
  AddedDate DATETIME NULL,
  KEY (ArcID)
);

-- Licence records of the vendor's LicenceManager (LicenceInfo; LMS_* procedures)
CREATE TABLE LMS_Licence (
  LicenceId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  LicenceStatus INT NULL,
  UniqueId VARCHAR(255) NULL,
  PId INT NULL,
  LicenceType VARCHAR(255) NULL,
  LicenceVersion VARCHAR(255) NULL,
  FunctionLevel VARCHAR(255) NULL,
  PVersion VARCHAR(255) NULL,
  CustomerName VARCHAR(255) NULL,
  CustomerEmail VARCHAR(255) NULL,
  ExpiryDate DATETIME NULL,
  HostGuid VARCHAR(255) NULL,
  Key1 LONGTEXT NULL,
  Key2 LONGTEXT NULL,
  Key3 LONGTEXT NULL,
  VerifyDate DATETIME NULL,
  VerifiedDate DATETIME NULL,
  LicensingDate DATETIME NULL,
  Domains LONGTEXT NULL,
  SubDomains LONGTEXT NULL,
  IsTrial TINYINT(1) NOT NULL DEFAULT 0,
  UserId INT NULL,
  LicenceXMLFile LONGTEXT NULL,
  Paid TINYINT(1) NOT NULL DEFAULT 0,
  PaymentDate DATETIME NULL,
  PaymentMethod VARCHAR(255) NULL,
  PayerId VARCHAR(255) NULL,
  PaypalToken VARCHAR(255) NULL,
  KEY (UniqueId),
  KEY (PaypalToken)
);

DELIMITER //

-- The culture row a reader shows: the asked culture, else the given default, else the item's default culture.
-- content type
CREATE FUNCTION FY_CMS_TypeCulture(pId INT, pCulture VARCHAR(50), pDefault VARCHAR(50)) RETURNS VARCHAR(10)
READS SQL DATA
RETURN (SELECT l.CultureCode FROM FY_CMS_ContentTypeLocalized l JOIN FY_CMS_ContentType m ON m.TypeId = l.TypeId WHERE l.TypeId = pId
        ORDER BY l.CultureCode = pCulture DESC, l.CultureCode = pDefault DESC, l.CultureCode = m.DefaultCultureCode DESC, l.CultureCode
        LIMIT 1) //

-- field definition
CREATE FUNCTION FY_CMS_FieldCulture(pId INT, pCulture VARCHAR(50), pDefault VARCHAR(50)) RETURNS VARCHAR(10)
READS SQL DATA
RETURN (SELECT l.CultureCode FROM FY_CMS_FieldDefinitionLocalized l JOIN FY_CMS_FieldDefinition m ON m.FieldDefinitionID = l.FieldDefinitionID WHERE l.FieldDefinitionID = pId
        ORDER BY l.CultureCode = pCulture DESC, l.CultureCode = pDefault DESC, l.CultureCode = m.DefaultCultureCode DESC, l.CultureCode
        LIMIT 1) //

-- field option
CREATE FUNCTION FY_CMS_OptionCulture(pId INT, pCulture VARCHAR(50), pDefault VARCHAR(50)) RETURNS VARCHAR(10)
READS SQL DATA
RETURN (SELECT l.CultureCode FROM FY_CMS_FieldOptionLocalized l JOIN FY_CMS_FieldOption m ON m.FieldOptionID = l.FieldOptionID WHERE l.FieldOptionID = pId
        ORDER BY l.CultureCode = pCulture DESC, l.CultureCode = pDefault DESC, l.CultureCode = m.DefaultCultureCode DESC, l.CultureCode
        LIMIT 1) //

-- category
CREATE FUNCTION FY_CMS_CategoryCulture(pId INT, pCulture VARCHAR(50), pDefault VARCHAR(50)) RETURNS VARCHAR(10)
READS SQL DATA
RETURN (SELECT l.CultureCode FROM FY_CMS_CategoryLocalized l JOIN FY_CMS_Category m ON m.CategoryID = l.CategoryID WHERE l.CategoryID = pId
        ORDER BY l.CultureCode = pCulture DESC, l.CultureCode = pDefault DESC, l.CultureCode = m.DefaultCultureCode DESC, l.CultureCode
        LIMIT 1) //

-- type image
CREATE FUNCTION FY_CMS_ImageCulture(pId INT, pCulture VARCHAR(50), pDefault VARCHAR(50)) RETURNS VARCHAR(10)
READS SQL DATA
RETURN (SELECT l.CultureCode FROM FY_CMS_TypeImageLocalized l JOIN FY_CMS_TypeImage m ON m.ImageID = l.ImageID WHERE l.ImageID = pId
        ORDER BY l.CultureCode = pCulture DESC, l.CultureCode = pDefault DESC, l.CultureCode = m.DefaultCultureCode DESC, l.CultureCode
        LIMIT 1) //

-- download link
CREATE FUNCTION FY_CMS_LinkCulture(pId INT, pCulture VARCHAR(50), pDefault VARCHAR(50)) RETURNS VARCHAR(10)
READS SQL DATA
RETURN (SELECT l.CultureCode FROM FY_CMS_DownloadLinkLocalized l JOIN FY_CMS_DownloadLink m ON m.LinkID = l.LinkID WHERE l.LinkID = pId
        ORDER BY l.CultureCode = pCulture DESC, l.CultureCode = pDefault DESC, l.CultureCode = m.DefaultCultureCode DESC, l.CultureCode
        LIMIT 1) //

-- banner image
CREATE FUNCTION FY_CMS_BannerCulture(pId INT, pCulture VARCHAR(50), pDefault VARCHAR(50)) RETURNS VARCHAR(10)
READS SQL DATA
RETURN (SELECT l.CultureCode FROM FY_CMS_FlashBannerImageLocalized l JOIN FY_CMS_FlashBannerImage m ON m.ImageID = l.ImageID WHERE l.ImageID = pId
        ORDER BY l.CultureCode = pCulture DESC, l.CultureCode = pDefault DESC, l.CultureCode = m.DefaultCultureCode DESC, l.CultureCode
        LIMIT 1) //

-- The version of an article a reader shows: the newest item of the asked culture (else of the article's
-- default culture, else any), only published items unless pShowNonPublished.
CREATE FUNCTION FY_CMS_ArchiveItemOf(pArcId INT, pCulture VARCHAR(50), pShowNonPublished TINYINT(1)) RETURNS INT
READS SQL DATA
RETURN (SELECT i.ItemId FROM FY_CMS_ArchiveItem i JOIN FY_CMS_Archive a ON a.ArcId = i.ArcId
        WHERE i.ArcId = pArcId AND (pShowNonPublished OR i.IsPublished = 1)
        ORDER BY i.CultureCode = pCulture DESC, i.CultureCode = a.DefaultCultureCode DESC, i.Version DESC, i.ItemId DESC
        LIMIT 1) //

-- One row per article version with the columns ArchiveInfo.Fill reads, plus the names the sort panel
-- and the search filters use (published_date, created_by, last_modified_by, views_count, page_hits, ArcDate).
CREATE VIEW FY_CMS_vArchive AS
SELECT a.ArcId, i.Version, NULL AS WorkflowID, NULL AS WorkflowName, i.StateID, NULL AS StateName,
       a.ContentTypeId, a.DetailTabId, a.DetailTemplate, a.UnauthorizedDetailTemplate, a.SpecialListTemplate,
       a.PermissionControl, NULL AS Notify, i.IsPublished AS IsActive, NULL AS DisplayName,
       a.PortalID, i.CultureCode, a.DefaultCultureCode, a.CategoryId, cl.CategoryName, cl.Title AS CategoryTitle,
       a.Property, a.ArcOrder, i.ItemId, i.title, i.shorttitle, i.SEOTitle, i.author, i.source, a.money,
       a.pubdate, a.starttime, a.stoptime, i.keywords, i.description, a.flag, a.click, i.IsPublished AS ispost, a.publishdate,
       a.litpic, a.lastpost, a.addtime, a.adduserid, NULL AS addusername, i.uptime, i.upuserid,
       i.summary, i.content, a.allowcomment, a.permalink, a.copyright, a.displaycopyright, a.commentcount,
       c.SyndicationEmail, a.downloadimage, a.isdeleted, c.IsDeleted AS CateIsDeleted,
       a.customText1,
       a.customText2,
       a.customText3,
       a.customText4,
       a.customText5,
       a.customText6,
       a.customText7,
       a.customText8,
       a.customText9,
       a.customText10,
       a.customText11,
       a.customText12,
       a.customText13,
       a.customText14,
       a.customText15,
       a.customText16,
       a.customText17,
       a.customText18,
       a.customText19,
       a.customText20,
       a.customText21,
       a.customText22,
       a.customText23,
       a.customText24,
       a.customText25,
       a.customText26,
       a.customText27,
       a.customInt1,
       a.customInt2,
       a.customInt3,
       a.customInt4,
       a.customInt5,
       a.customInt6,
       a.customInt7,
       a.customInt8,
       a.customBool1,
       a.customBool2,
       a.customBool3,
       a.customBool4,
       a.customBool5,
       a.customBool6,
       a.customBool7,
       a.customBool8,
       a.customDate1,
       a.customDate2,
       a.customDate3,
       a.customDate4,
       a.customDate5,
       a.customDate6,
       a.customDate7,
       a.customDate8,
       a.customFloat1,
       a.customFloat2,
       a.customFloat3,
       a.customFloat4,
       a.customFloat5,
       a.customFloat6,
       a.customFloat7,
       a.customFloat8,
       i.customText28,
       i.customText29,
       i.customText30,
       i.customText31,
       i.customText32,
       i.customText33,
       i.customText34,
       i.customText35,
       i.customText36,
       i.customText37,
       i.customText38,
       i.customText39,
       i.customText40,
       i.customText41,
       i.customText42,
       i.customText43,
       i.customText44,
       i.customText45,
       i.customText46,
       i.customText47,
       i.customText48,
       i.customText49,
       i.customText50,
       i.customText51,
       i.customText52,
       i.customText53,
       i.customText54,
       i.customInt9,
       i.customInt10,
       i.customInt11,
       i.customInt12,
       i.customInt13,
       i.customInt14,
       i.customInt15,
       i.customInt16,
       i.customBool9,
       i.customBool10,
       i.customBool11,
       i.customBool12,
       i.customBool13,
       i.customBool14,
       i.customBool15,
       i.customBool16,
       i.customDate9,
       i.customDate10,
       i.customDate11,
       i.customDate12,
       i.customDate13,
       i.customDate14,
       i.customDate15,
       i.customDate16,
       i.amount1,
       i.amount2,
       i.amount3,
       i.amount4,
       i.amount5,
       i.amount6,
       i.amount7,
       i.amount8,
       -- the content types' list fields under their column names (ContentTypeFieldDefInfo.ColumnName), as the search and sort name them
       a.customText1 AS ST2H1, a.customText2 AS ST2H2, a.customText3 AS ST2H3, a.customText4 AS ST2H4, a.customText5 AS ST2H5, a.customText6 AS ST2H6, a.customText7 AS ST2H7, a.customText8 AS ST2H8, a.customText9 AS ST2H9, a.customText10 AS ST2H10,
       a.customText11 AS ST5H1, a.customText12 AS ST5H2, a.customText13 AS ST5H3, a.customText14 AS ST5H4, a.customText15 AS ST5H5, a.customText16 AS ST5H6,
       a.customText17 AS ST2K1, a.customText18 AS ST2K2, a.customText19 AS ST2K3, a.customText20 AS ST2K4, a.customText21 AS ST2K5, a.customText22 AS ST2K6,
       a.customText23 AS STM1, a.customText24 AS STM2, a.customText25 AS STM3, a.customText26 AS STM4, a.customText27 AS STM5,
       a.customInt1 AS SI1, a.customInt2 AS SI2, a.customInt3 AS SI3, a.customInt4 AS SI4, a.customInt5 AS SI5, a.customInt6 AS SI6, a.customInt7 AS SI7, a.customInt8 AS SI8,
       a.customBool1 AS SB1, a.customBool2 AS SB2, a.customBool3 AS SB3, a.customBool4 AS SB4, a.customBool5 AS SB5, a.customBool6 AS SB6, a.customBool7 AS SB7, a.customBool8 AS SB8,
       a.customDate1 AS SDT1, a.customDate2 AS SDT2, a.customDate3 AS SDT3, a.customDate4 AS SDT4, a.customDate5 AS SDT5, a.customDate6 AS SDT6, a.customDate7 AS SDT7, a.customDate8 AS SDT8,
       a.customFloat1 AS SFl1, a.customFloat2 AS SFl2, a.customFloat3 AS SFl3, a.customFloat4 AS SFl4, a.customFloat5 AS SFl5, a.customFloat6 AS SFl6, a.customFloat7 AS SFl7, a.customFloat8 AS SFl8,
       i.customText28 AS LS2H1, i.customText29 AS LS2H2, i.customText30 AS LS2H3, i.customText31 AS LS2H4, i.customText32 AS LS2H5, i.customText33 AS LS2H6, i.customText34 AS LS2H7, i.customText35 AS LS2H8, i.customText36 AS LS2H9, i.customText37 AS LS2H10,
       i.customText38 AS LS5H1, i.customText39 AS LS5H2, i.customText40 AS LS5H3, i.customText41 AS LS5H4, i.customText42 AS LS5H5, i.customText43 AS LS5H6,
       i.customText44 AS LS2K1, i.customText45 AS LS2K2, i.customText46 AS LS2K3, i.customText47 AS LS2K4, i.customText48 AS LS2K5, i.customText49 AS LS2K6,
       i.customText50 AS LSM1, i.customText51 AS LSM2, i.customText52 AS LSM3, i.customText53 AS LSM4, i.customText54 AS LSM5,
       i.customInt9 AS LI1, i.customInt10 AS LI2, i.customInt11 AS LI3, i.customInt12 AS LI4, i.customInt13 AS LI5, i.customInt14 AS LI6, i.customInt15 AS LI7, i.customInt16 AS LI8,
       i.customBool9 AS LB1, i.customBool10 AS LB2, i.customBool11 AS LB3, i.customBool12 AS LB4, i.customBool13 AS LB5, i.customBool14 AS LB6, i.customBool15 AS LB7, i.customBool16 AS LB8,
       i.customDate9 AS LDT1, i.customDate10 AS LDT2, i.customDate11 AS LDT3, i.customDate12 AS LDT4, i.customDate13 AS LDT5, i.customDate14 AS LDT6, i.customDate15 AS LDT7, i.customDate16 AS LDT8,
       i.amount1 AS LFl1, i.amount2 AS LFl2, i.amount3 AS LFl3, i.amount4 AS LFl4, i.amount5 AS LFl5, i.amount6 AS LFl6, i.amount7 AS LFl7, i.amount8 AS LFl8,
       a.publishdate AS published_date, a.adduserid AS created_by, i.upuserid AS last_modified_by,
       a.click AS views_count, a.click AS page_hits, IFNULL(a.pubdate, a.addtime) AS ArcDate
FROM FY_CMS_Archive a
JOIN FY_CMS_ArchiveItem i ON i.ArcId = a.ArcId
LEFT JOIN FY_CMS_Category c ON c.CategoryID = a.CategoryId
LEFT JOIN FY_CMS_CategoryLocalized cl ON cl.CategoryID = a.CategoryId AND cl.CultureCode = FY_CMS_CategoryCulture(a.CategoryId, i.CultureCode, NULL) //

-- Fills the temporary table FY_CMS_tmpArchives with the articles (one version each) a list shows:
-- CategoryId <= 0 = all categories (else the category and articles that have it as secondary category),
-- UserId > 0 = only that user's articles, deleted articles / articles of deleted categories / unpublished
-- ones (not posted or outside their start/stop window) only when asked.
CREATE PROCEDURE FY_CMS_ListArchives(IN p_PortalId INT, IN p_CategoryId INT, IN p_UserId INT, IN p_CultureCode VARCHAR(50), IN p_ShowIsDeleted TINYINT(1), IN p_ShowTypeDeleted TINYINT(1), IN p_ShowNonPublished TINYINT(1))
BEGIN
  DROP TEMPORARY TABLE IF EXISTS FY_CMS_tmpArchives;
  CREATE TEMPORARY TABLE FY_CMS_tmpArchives AS
  SELECT v.* FROM FY_CMS_vArchive v
  WHERE v.PortalID = p_PortalId
    AND v.ItemId = FY_CMS_ArchiveItemOf(v.ArcId, p_CultureCode, p_ShowNonPublished)
    AND (IFNULL(p_CategoryId, -1) <= 0 OR v.CategoryId = p_CategoryId
         OR EXISTS (SELECT 1 FROM FY_CMS_ViceCategory vc WHERE vc.ArchiveId = v.ArcId AND vc.CategoryId = p_CategoryId))
    AND (IFNULL(p_UserId, -1) <= 0 OR v.adduserid = p_UserId)
    AND (p_ShowIsDeleted OR v.isdeleted = 0)
    AND (p_ShowTypeDeleted OR IFNULL(v.CateIsDeleted, 0) = 0)
    AND (p_ShowNonPublished OR (v.ispost = 1 AND (v.starttime IS NULL OR v.starttime <= NOW()) AND (v.stoptime IS NULL OR v.stoptime >= NOW())));
END //

-- Reads one page of FY_CMS_tmpArchives: p_SearchStr is a condition on the columns of FY_CMS_vArchive
-- (as CategoryAccess.BuildFilterClause builds it), p_OrderStr an ORDER BY list ("title asc,published_date desc").
CREATE PROCEDURE FY_CMS_PageArchives(IN p_OrderStr LONGTEXT, IN p_SearchStr LONGTEXT, IN p_CurrentPage INT, IN p_PageSize INT)
BEGIN
  SET @fy_sql = CONCAT('SELECT * FROM FY_CMS_tmpArchives',
    IF(IFNULL(TRIM(p_SearchStr), '') = '', '', CONCAT(' WHERE ', p_SearchStr)),
    ' ORDER BY ', IF(IFNULL(TRIM(p_OrderStr), '') = '', 'ArcOrder DESC, pubdate DESC, ArcId DESC', p_OrderStr),
    IF(IFNULL(p_PageSize, 0) > 0, CONCAT(' LIMIT ', GREATEST(IFNULL(p_CurrentPage, 1) - 1, 0) * p_PageSize, ', ', p_PageSize), ''));
  PREPARE fy_statement FROM @fy_sql;
  EXECUTE fy_statement;
  DEALLOCATE PREPARE fy_statement;
END //

-- Counts the rows of FY_CMS_tmpArchives that match p_SearchStr.
CREATE PROCEDURE FY_CMS_CountArchives(IN p_SearchStr LONGTEXT, OUT p_Count INT)
BEGIN
  SET @fy_sql = CONCAT('SELECT COUNT(*) INTO @fy_count FROM FY_CMS_tmpArchives',
    IF(IFNULL(TRIM(p_SearchStr), '') = '', '', CONCAT(' WHERE ', p_SearchStr)));
  PREPARE fy_statement FROM @fy_sql;
  EXECUTE fy_statement;
  DEALLOCATE PREPARE fy_statement;
  SET p_Count = @fy_count;
END //

-- 1 when pText holds pSearch: the whole text (pPhrase) or any of its words separated by spaces.
CREATE FUNCTION FY_CMS_Matches(pText LONGTEXT, pSearch LONGTEXT, pPhrase TINYINT(1)) RETURNS TINYINT(1)
DETERMINISTIC
BEGIN
  DECLARE v_Rest LONGTEXT;
  DECLARE v_Word LONGTEXT;
  SET v_Rest = TRIM(IFNULL(pSearch, ''));
  IF v_Rest = '' THEN RETURN 0; END IF;
  IF pPhrase THEN RETURN LOCATE(v_Rest, IFNULL(pText, '')) > 0; END IF;
  WHILE v_Rest <> '' DO
    SET v_Word = SUBSTRING_INDEX(v_Rest, ' ', 1);
    SET v_Rest = TRIM(SUBSTRING(v_Rest, CHAR_LENGTH(v_Word) + 1));
    IF v_Word <> '' AND LOCATE(v_Word, IFNULL(pText, '')) > 0 THEN RETURN 1; END IF;
  END WHILE;
  RETURN 0;
END //

-- FY_CMS_GetDocumentByArchiveId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetDocumentByArchiveId(IN p_ArchiveId INT, IN p_PortalId INT)
BEGIN
  SELECT DocumentID, ArchiveID, PortalId, Filename, Size, FileType, Clicks, UploadTime, LastDownloadTime
  FROM FY_CMS_TypeDocument WHERE ArchiveID = p_ArchiveId AND PortalId = p_PortalId ORDER BY DocumentID DESC;
END //

-- FY_CMS_AddTypeDocument (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddTypeDocument(IN p_ArcID INT, IN p_PortalID INT, IN p_FileName LONGTEXT, IN p_Size LONGTEXT, IN p_FileType LONGTEXT, IN p_Clicks INT, IN p_UploadTime DATETIME,
    IN p_LastDownloadTime DATETIME)
BEGIN
  INSERT INTO FY_CMS_TypeDocument (ArchiveID, PortalId, Filename, Size, FileType, Clicks, UploadTime, LastDownloadTime)
  VALUES (p_ArcID, p_PortalID, p_FileName, p_Size, p_FileType, IFNULL(p_Clicks, 0), p_UploadTime, p_LastDownloadTime);
  SELECT LAST_INSERT_ID();
END //

-- FY_CMS_UpdateTypeDocument (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateTypeDocument(IN p_DocumentID INT, IN p_ArcID INT, IN p_PortalID INT, IN p_FileName LONGTEXT, IN p_Size LONGTEXT, IN p_FileType LONGTEXT, IN p_Clicks INT,
    IN p_UploadTime DATETIME, IN p_LastDownloadTime DATETIME)
BEGIN
  UPDATE FY_CMS_TypeDocument SET ArchiveID = p_ArcID, PortalId = p_PortalID, Filename = p_FileName, Size = p_Size,
    FileType = p_FileType, Clicks = IFNULL(p_Clicks, 0), UploadTime = p_UploadTime, LastDownloadTime = p_LastDownloadTime
  WHERE DocumentID = p_DocumentID;
END //

-- FY_CMS_GetDownloadLinksByArchiveId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetDownloadLinksByArchiveId(IN p_ArcID INT, IN p_CultureCode LONGTEXT, IN p_PortalID INT)
BEGIN
  SELECT d.LinkID, d.ArcID, d.PortalID, l.LinkText, d.LinkUrl, d.OrderIndex, d.DefaultCultureCode, l.CultureCode
  FROM FY_CMS_DownloadLink d
  LEFT JOIN FY_CMS_DownloadLinkLocalized l ON l.LinkID = d.LinkID AND l.CultureCode = FY_CMS_LinkCulture(d.LinkID, p_CultureCode, NULL)
  WHERE d.ArcID = p_ArcID AND d.PortalID = p_PortalID ORDER BY d.OrderIndex, d.LinkID;
END //

-- FY_CMS_GetDownloadLinkByLinkId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetDownloadLinkByLinkId(IN p_LinkID INT, IN p_CultureCode LONGTEXT, IN p_PortalID INT)
BEGIN
  SELECT d.LinkID, d.ArcID, d.PortalID, l.LinkText, d.LinkUrl, d.OrderIndex, d.DefaultCultureCode, l.CultureCode
  FROM FY_CMS_DownloadLink d
  LEFT JOIN FY_CMS_DownloadLinkLocalized l ON l.LinkID = d.LinkID AND l.CultureCode = FY_CMS_LinkCulture(d.LinkID, p_CultureCode, NULL)
  WHERE d.LinkID = p_LinkID AND d.PortalID = p_PortalID;
END //

-- FY_CMS_AddDownloadLink (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddDownloadLink(IN p_ArcID INT, IN p_PortalID INT, IN p_LinkText LONGTEXT, IN p_LinkUrl LONGTEXT, IN p_OrderIndex INT, IN p_DefaultCultureCode LONGTEXT,
    IN p_CultureCode LONGTEXT)
BEGIN
  DECLARE v_Id INT;
  INSERT INTO FY_CMS_DownloadLink (ArcID, PortalID, LinkUrl, OrderIndex, DefaultCultureCode)
  VALUES (p_ArcID, p_PortalID, p_LinkUrl, IFNULL(p_OrderIndex, 0), IFNULL(NULLIF(p_DefaultCultureCode, ''), p_CultureCode));
  SET v_Id = LAST_INSERT_ID();
  INSERT INTO FY_CMS_DownloadLinkLocalized (LinkID, CultureCode, LinkText) VALUES (v_Id, p_CultureCode, p_LinkText);
  SELECT v_Id;
END //

-- FY_CMS_UpdateDownloadLink (ExecuteScalar)
CREATE PROCEDURE FY_CMS_UpdateDownloadLink(IN p_LinkID INT, IN p_ArcID INT, IN p_PortalID INT, IN p_LinkText LONGTEXT, IN p_LinkUrl LONGTEXT, IN p_OrderIndex INT,
    IN p_DefaultCultureCode LONGTEXT, IN p_CultureCode LONGTEXT)
BEGIN
  UPDATE FY_CMS_DownloadLink SET ArcID = p_ArcID, PortalID = p_PortalID, LinkUrl = p_LinkUrl, OrderIndex = IFNULL(p_OrderIndex, 0)
  WHERE LinkID = p_LinkID;
  INSERT INTO FY_CMS_DownloadLinkLocalized (LinkID, CultureCode, LinkText) VALUES (p_LinkID, p_CultureCode, p_LinkText)
  ON DUPLICATE KEY UPDATE LinkText = p_LinkText;
END //

-- FY_CMS_SyncronizeDownloadLink (ExecuteScalar)
CREATE PROCEDURE FY_CMS_SyncronizeDownloadLink(IN p_LinkID INT, IN p_ArcID INT, IN p_PortalID INT, IN p_LinkText LONGTEXT, IN p_LinkUrl LONGTEXT, IN p_OrderIndex INT,
    IN p_DefaultCultureCode LONGTEXT, IN p_CultureCode LONGTEXT, IN p_DeleteDisabledLanguage TINYINT(1))
BEGIN
  UPDATE FY_CMS_DownloadLink SET ArcID = p_ArcID, PortalID = p_PortalID, LinkUrl = p_LinkUrl, OrderIndex = IFNULL(p_OrderIndex, 0)
  WHERE LinkID = p_LinkID;
  INSERT INTO FY_CMS_DownloadLinkLocalized (LinkID, CultureCode, LinkText) VALUES (p_LinkID, p_CultureCode, p_LinkText)
  ON DUPLICATE KEY UPDATE LinkText = p_LinkText;
  INSERT INTO FY_CMS_DownloadLinkLocalized (LinkID, CultureCode, LinkText)
  SELECT p_LinkID, pl.CultureCode, p_LinkText FROM FY_CMS_PortalLanguage pl
  WHERE pl.PortalID = p_PortalID AND pl.CultureCode <> p_CultureCode
    AND NOT EXISTS (SELECT 1 FROM FY_CMS_DownloadLinkLocalized x WHERE x.LinkID = p_LinkID AND x.CultureCode = pl.CultureCode);
  IF p_DeleteDisabledLanguage THEN
    DELETE FROM FY_CMS_DownloadLinkLocalized WHERE LinkID = p_LinkID
      AND CultureCode NOT IN (SELECT CultureCode FROM FY_CMS_PortalLanguage WHERE PortalID = p_PortalID)
      AND CultureCode NOT IN (SELECT IFNULL(DefaultCultureCode, '') FROM FY_CMS_DownloadLink WHERE LinkID = p_LinkID);
  END IF;
END //

-- FY_CMS_DeleteDownloadLink (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteDownloadLink(IN p_LinkID INT)
BEGIN
  DELETE FROM FY_CMS_DownloadLinkLocalized WHERE LinkID = p_LinkID;
  DELETE FROM FY_CMS_DownloadLink WHERE LinkID = p_LinkID;
END //

-- FY_CMS_GetFlashBannerImagesByTabModuleId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetFlashBannerImagesByTabModuleId(IN p_PortalID INT, IN p_TabModuleId INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT b.ImageID, b.TabModuleID, b.PortalID, b.LinkToArchive, b.LinkArchiveID, b.LinkUrl, a.permalink AS PermaLink,
    b.OrderIndex, b.Clicks, b.DefaultCultureCode, b.StartDate, b.EndDate, l.CultureCode, b.ImageFileName, l.Title, l.Caption
  FROM FY_CMS_FlashBannerImage b
  LEFT JOIN FY_CMS_FlashBannerImageLocalized l ON l.ImageID = b.ImageID AND l.CultureCode = FY_CMS_BannerCulture(b.ImageID, p_CultureCode, NULL)
  LEFT JOIN FY_CMS_Archive a ON a.ArcId = b.LinkArchiveID
  WHERE b.PortalID = p_PortalID AND b.TabModuleID = p_TabModuleId ORDER BY b.OrderIndex, b.ImageID;
END //

-- FY_CMS_GetFlashBannerImagesByImageId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetFlashBannerImagesByImageId(IN p_PortalID INT, IN p_ImageId INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT b.ImageID, b.TabModuleID, b.PortalID, b.LinkToArchive, b.LinkArchiveID, b.LinkUrl, a.permalink AS PermaLink,
    b.OrderIndex, b.Clicks, b.DefaultCultureCode, b.StartDate, b.EndDate, l.CultureCode, b.ImageFileName, l.Title, l.Caption
  FROM FY_CMS_FlashBannerImage b
  LEFT JOIN FY_CMS_FlashBannerImageLocalized l ON l.ImageID = b.ImageID AND l.CultureCode = FY_CMS_BannerCulture(b.ImageID, p_CultureCode, NULL)
  LEFT JOIN FY_CMS_Archive a ON a.ArcId = b.LinkArchiveID
  WHERE b.PortalID = p_PortalID AND b.ImageID = p_ImageId;
END //

-- FY_CMS_AddFlashBannerImage (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddFlashBannerImage(IN p_TabModuleId INT, IN p_PortalID INT, IN p_LinkToArchive TINYINT(1), IN p_LinkArchiveID INT, IN p_LinkUrl LONGTEXT, IN p_Clicks INT,
    IN p_OrderIndex INT, IN p_DefaultCultureCode LONGTEXT, IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_CultureCode LONGTEXT,
    IN p_ImageFileName LONGTEXT, IN p_Title LONGTEXT, IN p_Caption LONGTEXT)
BEGIN
  DECLARE v_Id INT;
  INSERT INTO FY_CMS_FlashBannerImage (TabModuleID, PortalID, LinkToArchive, LinkArchiveID, LinkUrl, Clicks, OrderIndex, DefaultCultureCode, StartDate, EndDate, ImageFileName)
  VALUES (p_TabModuleId, p_PortalID, IFNULL(p_LinkToArchive, 0), p_LinkArchiveID, p_LinkUrl, IFNULL(p_Clicks, 0), IFNULL(p_OrderIndex, 0),
          IFNULL(NULLIF(p_DefaultCultureCode, ''), p_CultureCode), p_StartDate, p_EndDate, p_ImageFileName);
  SET v_Id = LAST_INSERT_ID();
  INSERT INTO FY_CMS_FlashBannerImageLocalized (ImageID, CultureCode, Title, Caption) VALUES (v_Id, p_CultureCode, p_Title, p_Caption);
  SELECT v_Id;
END //

-- FY_CMS_UpdateFlashBannerImage (ExecuteScalar)
CREATE PROCEDURE FY_CMS_UpdateFlashBannerImage(IN p_ImageID INT, IN p_PortalID INT, IN p_LinkToArchive TINYINT(1), IN p_LinkArchiveID INT, IN p_LinkUrl LONGTEXT, IN p_Clicks INT,
    IN p_OrderIndex INT, IN p_DefaultCultureCode LONGTEXT, IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_CultureCode LONGTEXT,
    IN p_ImageFileName LONGTEXT, IN p_Title LONGTEXT, IN p_Caption LONGTEXT)
BEGIN
  UPDATE FY_CMS_FlashBannerImage SET PortalID = p_PortalID, LinkToArchive = IFNULL(p_LinkToArchive, 0), LinkArchiveID = p_LinkArchiveID,
    LinkUrl = p_LinkUrl, Clicks = IFNULL(p_Clicks, 0), OrderIndex = IFNULL(p_OrderIndex, 0), StartDate = p_StartDate, EndDate = p_EndDate,
    ImageFileName = p_ImageFileName
  WHERE ImageID = p_ImageID;
  INSERT INTO FY_CMS_FlashBannerImageLocalized (ImageID, CultureCode, Title, Caption) VALUES (p_ImageID, p_CultureCode, p_Title, p_Caption)
  ON DUPLICATE KEY UPDATE Title = p_Title, Caption = p_Caption;
  SELECT p_ImageID;
END //

-- FY_CMS_DeleteFlashBannerImage (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteFlashBannerImage(IN p_ImageID INT)
BEGIN
  DELETE FROM FY_CMS_FlashBannerImageLocalized WHERE ImageID = p_ImageID;
  DELETE FROM FY_CMS_FlashBannerImage WHERE ImageID = p_ImageID;
END //

-- FY_CMS_AddContentType (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddContentType(IN p_TypeName LONGTEXT, IN p_IconFile LONGTEXT, IN p_IsSystemGenerated TINYINT(1), IN p_PortalID INT, IN p_Level INT, IN p_ParentId INT,
    IN p_TypePath LONGTEXT, IN p_CultureCode LONGTEXT, IN p_TemplateDirectory LONGTEXT, IN p_Description LONGTEXT, IN p_HomepageTabID INT, IN p_HeaderTemplate LONGTEXT, IN p_ListTabId INT,
    IN p_ListTemplate LONGTEXT, IN p_UnthorizedListTemplate LONGTEXT, IN p_DetailTabId INT, IN p_DetailTemplate LONGTEXT,
    IN p_UnauthorizedDetailTemplate LONGTEXT, IN p_SpecialListTemplate LONGTEXT, IN p_SortOrder INT, IN p_IsVisible TINYINT(1), IN p_CreatedByUser INT)
BEGIN
  DECLARE v_Id INT;
  INSERT INTO FY_CMS_ContentType (PortalID, IconFile, IsSystem, `Level`, ParentId, TypePath, TemplateDirectory, HomepageTabId, HeaderTemplate, ListTabId, ListTemplate,
    UnauthorizedListTemplate, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SpecialListTemplate, SortOrder, IsVisible,
    DefaultCultureCode, CreatedByUser, CreatedOnDate, ModifiedByUser, ModifiedOnDate)
  VALUES (p_PortalID, p_IconFile, IFNULL(p_IsSystemGenerated, 0), IFNULL(p_Level, 0), IFNULL(p_ParentId, -1), p_TypePath, p_TemplateDirectory, p_HomepageTabID, p_HeaderTemplate,
    p_ListTabId, p_ListTemplate, p_UnthorizedListTemplate, p_DetailTabId, p_DetailTemplate, p_UnauthorizedDetailTemplate, p_SpecialListTemplate,
    IFNULL(p_SortOrder, 0), IFNULL(p_IsVisible, 1), p_CultureCode, p_CreatedByUser, NOW(), p_CreatedByUser, NOW());
  SET v_Id = LAST_INSERT_ID();
  INSERT INTO FY_CMS_ContentTypeLocalized (TypeId, CultureCode, TypeName, TypeDescription) VALUES (v_Id, p_CultureCode, p_TypeName, p_Description);
  SELECT v_Id;
END //

-- FY_CMS_AddContentTypeAllCulture (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddContentTypeAllCulture(IN p_TypeName LONGTEXT, IN p_IconFile LONGTEXT, IN p_IsSystem TINYINT(1), IN p_PortalID INT, IN p_Level INT, IN p_ParentId INT, IN p_TypePath LONGTEXT,
    IN p_CultureCode LONGTEXT, IN p_Description LONGTEXT, IN p_HomepageTabID INT, IN p_HeaderTemplate LONGTEXT, IN p_ListTabId INT,
    IN p_ListTemplate LONGTEXT, IN p_UnauthorizedListTemplate LONGTEXT, IN p_DetailTabId INT, IN p_DetailTemplate LONGTEXT,
    IN p_UnauthorizedDetailTemplate LONGTEXT, IN p_SortOrder INT, IN p_IsVisible TINYINT(1), IN p_AllCultureCode LONGTEXT,
    IN p_DefaultCultureCode LONGTEXT, IN p_CurrentCultureCode LONGTEXT, IN p_CreatedByUser INT)
BEGIN
  DECLARE v_Id INT;
  INSERT INTO FY_CMS_ContentType (PortalID, IconFile, IsSystem, `Level`, ParentId, TypePath, HomepageTabId, HeaderTemplate, ListTabId, ListTemplate,
    UnauthorizedListTemplate, DetailTabId, DetailTemplate, UnauthorizedDetailTemplate, SortOrder, IsVisible,
    DefaultCultureCode, CreatedByUser, CreatedOnDate, ModifiedByUser, ModifiedOnDate)
  VALUES (p_PortalID, p_IconFile, IFNULL(p_IsSystem, 0), IFNULL(p_Level, 0), IFNULL(p_ParentId, -1), p_TypePath, p_HomepageTabID, p_HeaderTemplate,
    p_ListTabId, p_ListTemplate, p_UnauthorizedListTemplate, p_DetailTabId, p_DetailTemplate, p_UnauthorizedDetailTemplate,
    IFNULL(p_SortOrder, 0), IFNULL(p_IsVisible, 1), IFNULL(NULLIF(p_DefaultCultureCode, ''), p_CultureCode), p_CreatedByUser, NOW(), p_CreatedByUser, NOW());
  SET v_Id = LAST_INSERT_ID();
  -- one row for each culture of the comma list AllCultureCode (and the given culture)
  INSERT INTO FY_CMS_ContentTypeLocalized (TypeId, CultureCode, TypeName, TypeDescription) VALUES (v_Id, p_CultureCode, p_TypeName, p_Description);
  INSERT IGNORE INTO FY_CMS_ContentTypeLocalized (TypeId, CultureCode, TypeName, TypeDescription)
  SELECT v_Id, pl.CultureCode, p_TypeName, p_Description FROM FY_CMS_PortalLanguage pl
  WHERE pl.PortalID = p_PortalID AND FIND_IN_SET(pl.CultureCode, REPLACE(IFNULL(p_AllCultureCode, ''), ' ', '')) > 0;
  SELECT v_Id;
END //

-- FY_CMS_DeleteContentType (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteContentType(IN p_TypeID INT)
BEGIN
  DELETE FROM FY_CMS_FieldOptionLocalized WHERE FieldOptionID IN (SELECT o.FieldOptionID FROM FY_CMS_FieldOption o JOIN FY_CMS_FieldDefinition f ON f.FieldDefinitionID = o.FieldDefinitionID WHERE f.TypeId = p_TypeID);
  DELETE FROM FY_CMS_FieldOption WHERE FieldDefinitionID IN (SELECT FieldDefinitionID FROM FY_CMS_FieldDefinition WHERE TypeId = p_TypeID);
  DELETE FROM FY_CMS_FieldDefinitionLocalized WHERE FieldDefinitionID IN (SELECT FieldDefinitionID FROM FY_CMS_FieldDefinition WHERE TypeId = p_TypeID);
  DELETE FROM FY_CMS_FieldDefinition WHERE TypeId = p_TypeID;
  DELETE FROM FY_CMS_ContentTypePermission WHERE TypeID = p_TypeID;
  DELETE FROM FY_CMS_ContentTypeLocalized WHERE TypeId = p_TypeID;
  DELETE FROM FY_CMS_ContentType WHERE TypeId = p_TypeID;
END //

-- FY_CMS_GetContentTypes (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetContentTypes(IN p_PortalID INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT t.TypeId, l.TypeName, l.TypeDescription, l.CultureCode, t.DefaultCultureCode, t.IconFile, t.IsSystem, t.PortalID,
    t.`Level`, t.ParentId, t.TypePath, t.TemplateDirectory,
    (SELECT COUNT(*) FROM FY_CMS_ContentType ch WHERE ch.ParentId = t.TypeId) AS ChildTypeCount,
    t.HomepageTabId, t.HeaderTemplate, t.ListTemplate, t.UnauthorizedListTemplate, t.ListTabId, t.DetailTemplate,
    t.UnauthorizedDetailTemplate, t.SpecialListTemplate, t.DetailTabId, t.SortOrder, t.IsVisible, t.IsDeleted,
    t.CreatedByUser, NULL AS CreatedByUserName, t.CreatedOnDate, t.ModifiedByUser, NULL AS ModifiedByUserName, t.ModifiedOnDate
  FROM FY_CMS_ContentType t
  LEFT JOIN FY_CMS_ContentTypeLocalized l ON l.TypeId = t.TypeId AND l.CultureCode = FY_CMS_TypeCulture(t.TypeId, p_CultureCode, NULL)
  WHERE t.PortalID = p_PortalID ORDER BY t.`Level`, t.SortOrder, t.TypeId;
END //

-- FY_CMS_GetContentType_ByName (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetContentType_ByName(IN p_TypeName LONGTEXT, IN p_PortalID INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT t.TypeId, l.TypeName, l.TypeDescription, l.CultureCode, t.DefaultCultureCode, t.IconFile, t.IsSystem, t.PortalID,
    t.`Level`, t.ParentId, t.TypePath, t.TemplateDirectory,
    (SELECT COUNT(*) FROM FY_CMS_ContentType ch WHERE ch.ParentId = t.TypeId) AS ChildTypeCount,
    t.HomepageTabId, t.HeaderTemplate, t.ListTemplate, t.UnauthorizedListTemplate, t.ListTabId, t.DetailTemplate,
    t.UnauthorizedDetailTemplate, t.SpecialListTemplate, t.DetailTabId, t.SortOrder, t.IsVisible, t.IsDeleted,
    t.CreatedByUser, NULL AS CreatedByUserName, t.CreatedOnDate, t.ModifiedByUser, NULL AS ModifiedByUserName, t.ModifiedOnDate
  FROM FY_CMS_ContentType t
  LEFT JOIN FY_CMS_ContentTypeLocalized l ON l.TypeId = t.TypeId AND l.CultureCode = FY_CMS_TypeCulture(t.TypeId, p_CultureCode, NULL)
  WHERE t.PortalID = p_PortalID AND EXISTS (SELECT 1 FROM FY_CMS_ContentTypeLocalized n WHERE n.TypeId = t.TypeId AND n.TypeName = p_TypeName)
  ORDER BY (l.TypeName = p_TypeName) DESC, t.TypeId;
END //

-- FY_CMS_GetContentTypeByTypeId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetContentTypeByTypeId(IN p_PortalID INT, IN p_TypeID INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT t.TypeId, l.TypeName, l.TypeDescription, l.CultureCode, t.DefaultCultureCode, t.IconFile, t.IsSystem, t.PortalID,
    t.`Level`, t.ParentId, t.TypePath, t.TemplateDirectory,
    (SELECT COUNT(*) FROM FY_CMS_ContentType ch WHERE ch.ParentId = t.TypeId) AS ChildTypeCount,
    t.HomepageTabId, t.HeaderTemplate, t.ListTemplate, t.UnauthorizedListTemplate, t.ListTabId, t.DetailTemplate,
    t.UnauthorizedDetailTemplate, t.SpecialListTemplate, t.DetailTabId, t.SortOrder, t.IsVisible, t.IsDeleted,
    t.CreatedByUser, NULL AS CreatedByUserName, t.CreatedOnDate, t.ModifiedByUser, NULL AS ModifiedByUserName, t.ModifiedOnDate
  FROM FY_CMS_ContentType t
  LEFT JOIN FY_CMS_ContentTypeLocalized l ON l.TypeId = t.TypeId AND l.CultureCode = FY_CMS_TypeCulture(t.TypeId, p_CultureCode, NULL)
  WHERE t.PortalID = p_PortalID AND t.TypeId = p_TypeID;
END //

-- FY_CMS_UpdateContentType (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateContentType(IN p_TypeID INT, IN p_TypeName LONGTEXT, IN p_IconFile LONGTEXT, IN p_IsSystem TINYINT(1), IN p_PortalID INT, IN p_Level INT, IN p_ParentId INT,
    IN p_TypePath LONGTEXT, IN p_CultureCode LONGTEXT, IN p_TemplateDirectory LONGTEXT, IN p_Description LONGTEXT, IN p_HomepageTabID INT,
    IN p_HeaderTemplate LONGTEXT, IN p_ListTabId INT, IN p_ListTemplate LONGTEXT, IN p_UnauthorizedListTemplate LONGTEXT, IN p_DetailTabId INT,
    IN p_DetailTemplate LONGTEXT, IN p_UnauthorizedDetailTemplate LONGTEXT, IN p_SpecialListTemplate LONGTEXT, IN p_IsVisible TINYINT(1),
    IN p_IsDeleted TINYINT(1), IN p_ModifiedByUser INT)
BEGIN
  UPDATE FY_CMS_ContentType SET IconFile = p_IconFile, IsSystem = IFNULL(p_IsSystem, 0), PortalID = p_PortalID, `Level` = IFNULL(p_Level, 0),
    ParentId = IFNULL(p_ParentId, -1), TypePath = p_TypePath, TemplateDirectory = p_TemplateDirectory, HomepageTabId = p_HomepageTabID,
    HeaderTemplate = p_HeaderTemplate, ListTabId = p_ListTabId, ListTemplate = p_ListTemplate, UnauthorizedListTemplate = p_UnauthorizedListTemplate,
    DetailTabId = p_DetailTabId, DetailTemplate = p_DetailTemplate, UnauthorizedDetailTemplate = p_UnauthorizedDetailTemplate,
    SpecialListTemplate = p_SpecialListTemplate, IsVisible = IFNULL(p_IsVisible, 1), IsDeleted = IFNULL(p_IsDeleted, 0),
    ModifiedByUser = p_ModifiedByUser, ModifiedOnDate = NOW()
  WHERE TypeId = p_TypeID;
  INSERT INTO FY_CMS_ContentTypeLocalized (TypeId, CultureCode, TypeName, TypeDescription) VALUES (p_TypeID, p_CultureCode, p_TypeName, p_Description)
  ON DUPLICATE KEY UPDATE TypeName = p_TypeName, TypeDescription = p_Description;
END //

-- FY_CMS_SyncronizeContentType (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_SyncronizeContentType(IN p_TypeID INT, IN p_TypeName LONGTEXT, IN p_IconFile LONGTEXT, IN p_IsSystem TINYINT(1), IN p_PortalID INT, IN p_Level INT, IN p_ParentId INT,
    IN p_TypePath LONGTEXT, IN p_CultureCode LONGTEXT, IN p_TemplateDirectory LONGTEXT, IN p_Description LONGTEXT, IN p_HomepageTabID INT,
    IN p_HeaderTemplate LONGTEXT, IN p_ListTabId INT, IN p_ListTemplate LONGTEXT, IN p_UnauthorizedListTemplate LONGTEXT, IN p_DetailTabId INT,
    IN p_DetailTemplate LONGTEXT, IN p_UnauthorizedDetailTemplate LONGTEXT, IN p_SpecialListTemplate LONGTEXT, IN p_IsVisible TINYINT(1),
    IN p_IsDeleted TINYINT(1), IN p_ModifiedByUser INT, IN p_DeleteDisabledLanguage TINYINT(1))
BEGIN
  UPDATE FY_CMS_ContentType SET IconFile = p_IconFile, IsSystem = IFNULL(p_IsSystem, 0), PortalID = p_PortalID, `Level` = IFNULL(p_Level, 0),
    ParentId = IFNULL(p_ParentId, -1), TypePath = p_TypePath, TemplateDirectory = p_TemplateDirectory, HomepageTabId = p_HomepageTabID,
    HeaderTemplate = p_HeaderTemplate, ListTabId = p_ListTabId, ListTemplate = p_ListTemplate, UnauthorizedListTemplate = p_UnauthorizedListTemplate,
    DetailTabId = p_DetailTabId, DetailTemplate = p_DetailTemplate, UnauthorizedDetailTemplate = p_UnauthorizedDetailTemplate,
    SpecialListTemplate = p_SpecialListTemplate, IsVisible = IFNULL(p_IsVisible, 1), IsDeleted = IFNULL(p_IsDeleted, 0),
    ModifiedByUser = p_ModifiedByUser, ModifiedOnDate = NOW()
  WHERE TypeId = p_TypeID;
  INSERT INTO FY_CMS_ContentTypeLocalized (TypeId, CultureCode, TypeName, TypeDescription) VALUES (p_TypeID, p_CultureCode, p_TypeName, p_Description)
  ON DUPLICATE KEY UPDATE TypeName = p_TypeName, TypeDescription = p_Description;
  INSERT INTO FY_CMS_ContentTypeLocalized (TypeId, CultureCode, TypeName, TypeDescription)
  SELECT p_TypeID, pl.CultureCode, p_TypeName, p_Description FROM FY_CMS_PortalLanguage pl
  WHERE pl.PortalID = p_PortalID AND pl.CultureCode <> p_CultureCode
    AND NOT EXISTS (SELECT 1 FROM FY_CMS_ContentTypeLocalized x WHERE x.TypeId = p_TypeID AND x.CultureCode = pl.CultureCode);
  IF p_DeleteDisabledLanguage THEN
    DELETE FROM FY_CMS_ContentTypeLocalized WHERE TypeId = p_TypeID
      AND CultureCode NOT IN (SELECT CultureCode FROM FY_CMS_PortalLanguage WHERE PortalID = p_PortalID)
      AND CultureCode NOT IN (SELECT IFNULL(DefaultCultureCode, '') FROM FY_CMS_ContentType WHERE TypeId = p_TypeID);
  END IF;
END //

-- FY_CMS_UpdateContentTypeOrder (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateContentTypeOrder(IN p_ContentTypeId INT, IN p_TypeOrder INT, IN p_Level INT, IN p_ParentId INT, IN p_ModifiedByUser INT)
BEGIN
  UPDATE FY_CMS_ContentType SET SortOrder = p_TypeOrder, `Level` = p_Level, ParentId = p_ParentId, ModifiedByUser = p_ModifiedByUser, ModifiedOnDate = NOW()
  WHERE TypeId = p_ContentTypeId;
END //

-- FY_CMS_GetContentTypePermissions (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetContentTypePermissions()
BEGIN
  -- the permissions a content type can grant (ContentTypePermissionController.GetContentTypePermissions(), as GetPermissionsByCategory)
  SELECT PermissionID, PermissionCode, ModuleDefID, PermissionKey, PermissionName FROM FY_CMS_Permission WHERE PermissionCode = 'FY_CMS_CONTENTTYPE' ORDER BY ViewOrder;
END //

-- FY_CMS_GetContentTypePermissionsByPortal (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetContentTypePermissionsByPortal(IN p_PortalID INT)
BEGIN
  SELECT x.ContentTypePermissionID AS ContentTypePermissionID, x.TypeID AS TypeID, x.PermissionID, p.PermissionCode, p.PermissionKey, p.PermissionName, p.ModuleDefID,
    x.RoleID, NULL AS RoleName, x.AllowAccess, x.UserID, NULL AS Username, NULL AS DisplayName,
    x.CreatedByUserID, x.CreatedOnDate, x.LastModifiedByUserID, x.LastModifiedOnDate
  FROM FY_CMS_ContentTypePermission x JOIN FY_CMS_Permission p ON p.PermissionID = x.PermissionID
  JOIN FY_CMS_ContentType t ON t.TypeId = x.TypeID
  WHERE t.PortalID = p_PortalID ORDER BY x.TypeID, p.ViewOrder, x.ContentTypePermissionID;
END //

-- FY_CMS_GetContentTypePermissionsByContentTypeID (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetContentTypePermissionsByContentTypeID(IN p_TypeId INT, IN p_PortalId INT)
BEGIN
  SELECT x.ContentTypePermissionID AS ContentTypePermissionID, x.TypeID AS TypeID, x.PermissionID, p.PermissionCode, p.PermissionKey, p.PermissionName, p.ModuleDefID,
    x.RoleID, NULL AS RoleName, x.AllowAccess, x.UserID, NULL AS Username, NULL AS DisplayName,
    x.CreatedByUserID, x.CreatedOnDate, x.LastModifiedByUserID, x.LastModifiedOnDate
  FROM FY_CMS_ContentTypePermission x JOIN FY_CMS_Permission p ON p.PermissionID = x.PermissionID
  JOIN FY_CMS_ContentType t ON t.TypeId = x.TypeID
  WHERE x.TypeID = p_TypeId AND t.PortalID = p_PortalId ORDER BY p.ViewOrder, x.ContentTypePermissionID;
END //

-- FY_CMS_AddContentTypePermission (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_AddContentTypePermission(IN p_TypeId INT, IN p_PermissionID INT, IN p_RoleID INT, IN p_AllowAccess TINYINT(1), IN p_UserID INT, IN p_CurrentUserID INT)
BEGIN
  INSERT INTO FY_CMS_ContentTypePermission (TypeID, PermissionID, RoleID, AllowAccess, UserID, CreatedByUserID, CreatedOnDate, LastModifiedByUserID, LastModifiedOnDate)
  VALUES (p_TypeId, p_PermissionID, p_RoleID, IFNULL(p_AllowAccess, 1), p_UserID, p_CurrentUserID, NOW(), p_CurrentUserID, NOW());
END //

-- FY_CMS_DeleteContentTypePermissionsByContentTypeID (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteContentTypePermissionsByContentTypeID(IN p_TypeId INT)
BEGIN
  DELETE FROM FY_CMS_ContentTypePermission WHERE TypeID = p_TypeId;
END //

-- FY_CMS_DeleteContentTypePermissionsByUserID (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteContentTypePermissionsByUserID(IN p_PortalId INT, IN p_UserId INT)
BEGIN
  DELETE x FROM FY_CMS_ContentTypePermission x JOIN FY_CMS_ContentType t ON t.TypeId = x.TypeID
  WHERE t.PortalID = p_PortalId AND x.UserID = p_UserId;
END //

-- FY_CMS_UpdateContentTypePermission (ExecuteReader)
CREATE PROCEDURE FY_CMS_UpdateContentTypePermission(IN p_ContentTypePermissionID INT, IN p_TypeID INT, IN p_PermissionID INT, IN p_roleID INT, IN p_AllowAccess TINYINT(1), IN p_UserID INT,
    IN p_ModifiedByUser INT)
BEGIN
  UPDATE FY_CMS_ContentTypePermission SET TypeID = p_TypeID, PermissionID = p_PermissionID, RoleID = p_roleID, AllowAccess = IFNULL(p_AllowAccess, 1),
    UserID = p_UserID, LastModifiedByUserID = p_ModifiedByUser, LastModifiedOnDate = NOW()
  WHERE ContentTypePermissionID = p_ContentTypePermissionID;
END //

-- FY_CMS_AddTypeField (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddTypeField(IN p_TypeId INT, IN p_FieldType INT, IN p_FieldName LONGTEXT, IN p_DefaultValue LONGTEXT, IN p_HelpInfo LONGTEXT, IN p_DefaultCultureCode LONGTEXT,
    IN p_CultureCode LONGTEXT, IN p_ColumnName LONGTEXT, IN p_IsRequired TINYINT(1), IN p_IsLocalizable TINYINT(1), IN p_IsSearchable TINYINT(1),
    IN p_IsSortable TINYINT(1), IN p_IsNumber TINYINT(1), IN p_VerifyExpression LONGTEXT, IN p_TemplateToken LONGTEXT, IN p_DisplayName LONGTEXT,
    IN p_SystemName LONGTEXT, IN p_REStringResource LONGTEXT, IN p_PortalId INT)
BEGIN
  DECLARE v_Id INT;
  INSERT INTO FY_CMS_FieldDefinition SET TypeId = p_TypeId, FieldName = p_FieldName, ColumnName = p_ColumnName, IsRequired = IFNULL(p_IsRequired, 0),
    IsLocalizable = IFNULL(p_IsLocalizable, 0), IsSearchable = IFNULL(p_IsSearchable, 0), IsSortable = IFNULL(p_IsSortable, 0),
    IsNumber = IFNULL(p_IsNumber, 0), VerifyExpression = p_VerifyExpression, TemplateToken = p_TemplateToken, SystemName = p_SystemName,
    REStringResource = p_REStringResource, PortalId = p_PortalId, FieldType = IFNULL(p_FieldType, 0), DefaultCultureCode = IFNULL(NULLIF(p_DefaultCultureCode, ''), p_CultureCode);
  SET v_Id = LAST_INSERT_ID();
  INSERT INTO FY_CMS_FieldDefinitionLocalized (FieldDefinitionID, CultureCode, DisplayName, DefaultValue, HelpInfo)
  VALUES (v_Id, p_CultureCode, p_DisplayName, p_DefaultValue, p_HelpInfo);
  SELECT v_Id;
END //

-- FY_CMS_UpdateTypeField (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateTypeField(IN p_FieldDefinitionID INT, IN p_TypeId INT, IN p_FieldName LONGTEXT, IN p_DefaultValue LONGTEXT, IN p_HelpInfo LONGTEXT,
    IN p_DefaultCultureCode LONGTEXT, IN p_CultureCode LONGTEXT, IN p_ColumnName LONGTEXT, IN p_IsRequired TINYINT(1), IN p_IsLocalizable TINYINT(1),
    IN p_IsSearchable TINYINT(1), IN p_IsSortable TINYINT(1), IN p_IsNumber TINYINT(1), IN p_VerifyExpression LONGTEXT, IN p_TemplateToken LONGTEXT,
    IN p_DisplayName LONGTEXT, IN p_SystemName LONGTEXT, IN p_REStringResource LONGTEXT, IN p_PortalId INT)
BEGIN
  UPDATE FY_CMS_FieldDefinition SET TypeId = p_TypeId, FieldName = p_FieldName, ColumnName = p_ColumnName, IsRequired = IFNULL(p_IsRequired, 0),
    IsLocalizable = IFNULL(p_IsLocalizable, 0), IsSearchable = IFNULL(p_IsSearchable, 0), IsSortable = IFNULL(p_IsSortable, 0),
    IsNumber = IFNULL(p_IsNumber, 0), VerifyExpression = p_VerifyExpression, TemplateToken = p_TemplateToken, SystemName = p_SystemName,
    REStringResource = p_REStringResource, PortalId = p_PortalId WHERE FieldDefinitionID = p_FieldDefinitionID;
  INSERT INTO FY_CMS_FieldDefinitionLocalized (FieldDefinitionID, CultureCode, DisplayName, DefaultValue, HelpInfo)
  VALUES (p_FieldDefinitionID, p_CultureCode, p_DisplayName, p_DefaultValue, p_HelpInfo)
  ON DUPLICATE KEY UPDATE DisplayName = p_DisplayName, DefaultValue = p_DefaultValue, HelpInfo = p_HelpInfo;
END //

-- FY_CMS_SyncronizeTypeField (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_SyncronizeTypeField(IN p_FieldDefinitionID INT, IN p_TypeId INT, IN p_FieldName LONGTEXT, IN p_DefaultValue LONGTEXT, IN p_HelpInfo LONGTEXT,
    IN p_DefaultCultureCode LONGTEXT, IN p_CultureCode LONGTEXT, IN p_ColumnName LONGTEXT, IN p_IsRequired TINYINT(1), IN p_IsLocalizable TINYINT(1),
    IN p_IsSearchable TINYINT(1), IN p_IsSortable TINYINT(1), IN p_IsNumber TINYINT(1), IN p_VerifyExpression LONGTEXT, IN p_TemplateToken LONGTEXT,
    IN p_DisplayName LONGTEXT, IN p_SystemName LONGTEXT, IN p_REStringResource LONGTEXT, IN p_PortalId INT, IN p_DeleteDisabledLanguage TINYINT(1))
BEGIN
  UPDATE FY_CMS_FieldDefinition SET TypeId = p_TypeId, FieldName = p_FieldName, ColumnName = p_ColumnName, IsRequired = IFNULL(p_IsRequired, 0),
    IsLocalizable = IFNULL(p_IsLocalizable, 0), IsSearchable = IFNULL(p_IsSearchable, 0), IsSortable = IFNULL(p_IsSortable, 0),
    IsNumber = IFNULL(p_IsNumber, 0), VerifyExpression = p_VerifyExpression, TemplateToken = p_TemplateToken, SystemName = p_SystemName,
    REStringResource = p_REStringResource, PortalId = p_PortalId WHERE FieldDefinitionID = p_FieldDefinitionID;
  INSERT INTO FY_CMS_FieldDefinitionLocalized (FieldDefinitionID, CultureCode, DisplayName, DefaultValue, HelpInfo)
  VALUES (p_FieldDefinitionID, p_CultureCode, p_DisplayName, p_DefaultValue, p_HelpInfo)
  ON DUPLICATE KEY UPDATE DisplayName = p_DisplayName, DefaultValue = p_DefaultValue, HelpInfo = p_HelpInfo;
  INSERT INTO FY_CMS_FieldDefinitionLocalized (FieldDefinitionID, CultureCode, DisplayName, DefaultValue, HelpInfo)
  SELECT p_FieldDefinitionID, pl.CultureCode, p_DisplayName, p_DefaultValue, p_HelpInfo FROM FY_CMS_PortalLanguage pl
  WHERE pl.PortalID = p_PortalId AND pl.CultureCode <> p_CultureCode
    AND NOT EXISTS (SELECT 1 FROM FY_CMS_FieldDefinitionLocalized x WHERE x.FieldDefinitionID = p_FieldDefinitionID AND x.CultureCode = pl.CultureCode);
  IF p_DeleteDisabledLanguage THEN
    DELETE FROM FY_CMS_FieldDefinitionLocalized WHERE FieldDefinitionID = p_FieldDefinitionID
      AND CultureCode NOT IN (SELECT CultureCode FROM FY_CMS_PortalLanguage WHERE PortalID = p_PortalId)
      AND CultureCode NOT IN (SELECT IFNULL(DefaultCultureCode, '') FROM FY_CMS_FieldDefinition WHERE FieldDefinitionID = p_FieldDefinitionID);
  END IF;
END //

-- FY_CMS_GetCustomFieldsByArcID (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetCustomFieldsByArcID(IN p_ArcID INT, IN p_PortalId INT)
BEGIN
  SELECT ID, ArchiveID, FieldDefinitionID, PortalID, FieldValue, NULL AS CultureCode
  FROM FY_CMS_CustomField WHERE ArchiveID = p_ArcID AND PortalID = p_PortalId ORDER BY FieldDefinitionID;
END //

-- FY_CMS_UpdateCustomField (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateCustomField(IN p_ArcID INT, IN p_FieldDefinitionID INT, IN p_PortalId INT, IN p_FieldValue LONGTEXT)
BEGIN
  INSERT INTO FY_CMS_CustomField (ArchiveID, FieldDefinitionID, PortalID, FieldValue) VALUES (p_ArcID, p_FieldDefinitionID, p_PortalId, p_FieldValue)
  ON DUPLICATE KEY UPDATE FieldValue = p_FieldValue, PortalID = p_PortalId;
END //

-- FY_CMS_GetCustomLocalizedFieldsByArcID (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetCustomLocalizedFieldsByArcID(IN p_ArcID INT, IN p_PortalId INT, IN p_CultureCode LONGTEXT, IN p_DefaultCultureCode LONGTEXT)
BEGIN
  SELECT c.ID, c.ArchiveID, c.FieldDefinitionID, c.PortalID, c.FieldValue, c.CultureCode
  FROM FY_CMS_CustomLocalizedField c
  WHERE c.ArchiveID = p_ArcID AND c.PortalID = p_PortalId
    AND c.CultureCode = (SELECT x.CultureCode FROM FY_CMS_CustomLocalizedField x
                         WHERE x.ArchiveID = c.ArchiveID AND x.FieldDefinitionID = c.FieldDefinitionID
                         ORDER BY x.CultureCode = p_CultureCode DESC, x.CultureCode = p_DefaultCultureCode DESC, x.CultureCode LIMIT 1)
  ORDER BY c.FieldDefinitionID;
END //

-- FY_CMS_UpdateCustomLocalizedField (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateCustomLocalizedField(IN p_ArcID INT, IN p_FieldDefinitionID INT, IN p_PortalId INT, IN p_FieldValue LONGTEXT, IN p_CultureCode LONGTEXT, IN p_DefaultCultureCode LONGTEXT)
BEGIN
  INSERT INTO FY_CMS_CustomLocalizedField (ArchiveID, FieldDefinitionID, PortalID, CultureCode, FieldValue)
  VALUES (p_ArcID, p_FieldDefinitionID, p_PortalId, p_CultureCode, p_FieldValue)
  ON DUPLICATE KEY UPDATE FieldValue = p_FieldValue;
END //

-- FY_CMS_SyncronizeCustomLocalizedField (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_SyncronizeCustomLocalizedField(IN p_ArcID INT, IN p_FieldDefinitionID INT, IN p_PortalId INT, IN p_FieldValue LONGTEXT, IN p_CultureCode LONGTEXT,
    IN p_DeleteDisabledLanguage TINYINT(1))
BEGIN
  INSERT INTO FY_CMS_CustomLocalizedField (ArchiveID, FieldDefinitionID, PortalID, CultureCode, FieldValue)
  VALUES (p_ArcID, p_FieldDefinitionID, p_PortalId, p_CultureCode, p_FieldValue)
  ON DUPLICATE KEY UPDATE FieldValue = p_FieldValue;
  INSERT INTO FY_CMS_CustomLocalizedField (ArchiveID, FieldDefinitionID, PortalID, CultureCode, FieldValue)
  SELECT p_ArcID, p_FieldDefinitionID, p_PortalId, pl.CultureCode, p_FieldValue FROM FY_CMS_PortalLanguage pl
  WHERE pl.PortalID = p_PortalId AND pl.CultureCode <> p_CultureCode
    AND NOT EXISTS (SELECT 1 FROM FY_CMS_CustomLocalizedField x WHERE x.ArchiveID = p_ArcID AND x.FieldDefinitionID = p_FieldDefinitionID AND x.CultureCode = pl.CultureCode);
  IF p_DeleteDisabledLanguage THEN
    DELETE FROM FY_CMS_CustomLocalizedField WHERE ArchiveID = p_ArcID AND FieldDefinitionID = p_FieldDefinitionID
      AND CultureCode NOT IN (SELECT CultureCode FROM FY_CMS_PortalLanguage WHERE PortalID = p_PortalId)
      AND CultureCode NOT IN (SELECT IFNULL(DefaultCultureCode, '') FROM FY_CMS_Archive WHERE ArcId = p_ArcID);
  END IF;
END //

-- FY_CMS_DeleteTypeField (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteTypeField(IN p_FieldDefinitionID INT)
BEGIN
  DELETE FROM FY_CMS_FieldOptionLocalized WHERE FieldOptionID IN (SELECT FieldOptionID FROM FY_CMS_FieldOption WHERE FieldDefinitionID = p_FieldDefinitionID);
  DELETE FROM FY_CMS_FieldOption WHERE FieldDefinitionID = p_FieldDefinitionID;
  DELETE FROM FY_CMS_CustomField WHERE FieldDefinitionID = p_FieldDefinitionID;
  DELETE FROM FY_CMS_CustomLocalizedField WHERE FieldDefinitionID = p_FieldDefinitionID;
  DELETE FROM FY_CMS_FieldDefinitionLocalized WHERE FieldDefinitionID = p_FieldDefinitionID;
  DELETE FROM FY_CMS_FieldDefinition WHERE FieldDefinitionID = p_FieldDefinitionID;
END //

-- FY_CMS_GetAllTypeFields (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetAllTypeFields(IN p_PortalId INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT f.FieldDefinitionID, f.PortalId, f.TypeId, tl.TypeName, t.TypePath, f.FieldType, f.FieldName, l.DefaultValue, l.HelpInfo,
    l.CultureCode, f.DefaultCultureCode, f.ColumnName, f.IsRequired, f.IsLocalizable, f.IsSearchable, f.IsSortable, f.IsNumber,
    f.VerifyExpression, f.TemplateToken, l.DisplayName, f.SystemName, f.REStringResource
  FROM FY_CMS_FieldDefinition f
  JOIN FY_CMS_ContentType t ON t.TypeId = f.TypeId
  LEFT JOIN FY_CMS_ContentTypeLocalized tl ON tl.TypeId = t.TypeId AND tl.CultureCode = FY_CMS_TypeCulture(t.TypeId, p_CultureCode, NULL)
  LEFT JOIN FY_CMS_FieldDefinitionLocalized l ON l.FieldDefinitionID = f.FieldDefinitionID AND l.CultureCode = FY_CMS_FieldCulture(f.FieldDefinitionID, p_CultureCode, NULL)
  WHERE f.PortalId = p_PortalId ORDER BY f.TypeId, f.FieldDefinitionID;
END //

-- FY_CMS_GetTypeFieldsByType (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetTypeFieldsByType(IN p_ContentTypeId INT, IN p_PortalId INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT f.FieldDefinitionID, f.PortalId, f.TypeId, tl.TypeName, t.TypePath, f.FieldType, f.FieldName, l.DefaultValue, l.HelpInfo,
    l.CultureCode, f.DefaultCultureCode, f.ColumnName, f.IsRequired, f.IsLocalizable, f.IsSearchable, f.IsSortable, f.IsNumber,
    f.VerifyExpression, f.TemplateToken, l.DisplayName, f.SystemName, f.REStringResource
  FROM FY_CMS_FieldDefinition f
  JOIN FY_CMS_ContentType t ON t.TypeId = f.TypeId
  LEFT JOIN FY_CMS_ContentTypeLocalized tl ON tl.TypeId = t.TypeId AND tl.CultureCode = FY_CMS_TypeCulture(t.TypeId, p_CultureCode, NULL)
  LEFT JOIN FY_CMS_FieldDefinitionLocalized l ON l.FieldDefinitionID = f.FieldDefinitionID AND l.CultureCode = FY_CMS_FieldCulture(f.FieldDefinitionID, p_CultureCode, NULL)
  WHERE f.TypeId = p_ContentTypeId AND f.PortalId = p_PortalId ORDER BY f.FieldDefinitionID;
END //

-- FY_CMS_GetFieldOptionByFieldDefinitionID (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetFieldOptionByFieldDefinitionID(IN p_FieldDefinitionID INT, IN p_PortalId INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT o.FieldOptionID, o.FieldDefinitionID, o.PortalId, o.DefaultCultureCode, l.CultureCode, l.OptionText, o.OptionValue, o.IsSelected, o.SortOrder
  FROM FY_CMS_FieldOption o
  LEFT JOIN FY_CMS_FieldOptionLocalized l ON l.FieldOptionID = o.FieldOptionID AND l.CultureCode = FY_CMS_OptionCulture(o.FieldOptionID, p_CultureCode, NULL)
  WHERE o.FieldDefinitionID = p_FieldDefinitionID AND o.PortalId = p_PortalId ORDER BY o.SortOrder, o.FieldOptionID;
END //

-- FY_CMS_GetFieldOptionByContentTypeID (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetFieldOptionByContentTypeID(IN p_ContentTypeID INT, IN p_PortalId INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT o.FieldOptionID, o.FieldDefinitionID, o.PortalId, o.DefaultCultureCode, l.CultureCode, l.OptionText, o.OptionValue, o.IsSelected, o.SortOrder
  FROM FY_CMS_FieldOption o
  LEFT JOIN FY_CMS_FieldOptionLocalized l ON l.FieldOptionID = o.FieldOptionID AND l.CultureCode = FY_CMS_OptionCulture(o.FieldOptionID, p_CultureCode, NULL)
  JOIN FY_CMS_FieldDefinition f ON f.FieldDefinitionID = o.FieldDefinitionID
  WHERE f.TypeId = p_ContentTypeID AND o.PortalId = p_PortalId ORDER BY o.FieldDefinitionID, o.SortOrder, o.FieldOptionID;
END //

-- FY_CMS_AddFieldOption (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddFieldOption(IN p_FieldDefinitionID INT, IN p_PortalId INT, IN p_CultureCode LONGTEXT, IN p_DefaultCultureCode LONGTEXT, IN p_OptionText LONGTEXT,
    IN p_OptionValue LONGTEXT, IN p_IsSelected TINYINT(1), IN p_SortOrder INT)
BEGIN
  DECLARE v_Id INT;
  INSERT INTO FY_CMS_FieldOption (FieldDefinitionID, PortalId, OptionValue, IsSelected, SortOrder, DefaultCultureCode)
  VALUES (p_FieldDefinitionID, p_PortalId, p_OptionValue, IFNULL(p_IsSelected, 0), IFNULL(p_SortOrder, 0), IFNULL(NULLIF(p_DefaultCultureCode, ''), p_CultureCode));
  SET v_Id = LAST_INSERT_ID();
  INSERT INTO FY_CMS_FieldOptionLocalized (FieldOptionID, CultureCode, OptionText) VALUES (v_Id, p_CultureCode, p_OptionText);
  SELECT v_Id;
END //

-- FY_CMS_UpdateFieldOption (ExecuteScalar)
CREATE PROCEDURE FY_CMS_UpdateFieldOption(IN p_FieldOptionID INT, IN p_FieldDefinitionID INT, IN p_PortalId INT, IN p_CultureCode LONGTEXT, IN p_DefaultCultureCode LONGTEXT,
    IN p_OptionText LONGTEXT, IN p_OptionValue LONGTEXT, IN p_IsSelected TINYINT(1), IN p_SortOrder INT)
BEGIN
  UPDATE FY_CMS_FieldOption SET FieldDefinitionID = p_FieldDefinitionID, PortalId = p_PortalId, OptionValue = p_OptionValue,
    IsSelected = IFNULL(p_IsSelected, 0), SortOrder = IFNULL(p_SortOrder, 0)
  WHERE FieldOptionID = p_FieldOptionID;
  INSERT INTO FY_CMS_FieldOptionLocalized (FieldOptionID, CultureCode, OptionText) VALUES (p_FieldOptionID, p_CultureCode, p_OptionText)
  ON DUPLICATE KEY UPDATE OptionText = p_OptionText;
END //

-- FY_CMS_SyncronizeFieldOption (ExecuteScalar)
CREATE PROCEDURE FY_CMS_SyncronizeFieldOption(IN p_FieldOptionID INT, IN p_FieldDefinitionID INT, IN p_PortalId INT, IN p_CultureCode LONGTEXT, IN p_DefaultCultureCode LONGTEXT,
    IN p_OptionText LONGTEXT, IN p_OptionValue LONGTEXT, IN p_IsSelected TINYINT(1), IN p_SortOrder INT, IN p_DeleteDisabledLanguage TINYINT(1))
BEGIN
  UPDATE FY_CMS_FieldOption SET FieldDefinitionID = p_FieldDefinitionID, PortalId = p_PortalId, OptionValue = p_OptionValue,
    IsSelected = IFNULL(p_IsSelected, 0), SortOrder = IFNULL(p_SortOrder, 0)
  WHERE FieldOptionID = p_FieldOptionID;
  INSERT INTO FY_CMS_FieldOptionLocalized (FieldOptionID, CultureCode, OptionText) VALUES (p_FieldOptionID, p_CultureCode, p_OptionText)
  ON DUPLICATE KEY UPDATE OptionText = p_OptionText;
  INSERT INTO FY_CMS_FieldOptionLocalized (FieldOptionID, CultureCode, OptionText)
  SELECT p_FieldOptionID, pl.CultureCode, p_OptionText FROM FY_CMS_PortalLanguage pl
  WHERE pl.PortalID = p_PortalId AND pl.CultureCode <> p_CultureCode
    AND NOT EXISTS (SELECT 1 FROM FY_CMS_FieldOptionLocalized x WHERE x.FieldOptionID = p_FieldOptionID AND x.CultureCode = pl.CultureCode);
  IF p_DeleteDisabledLanguage THEN
    DELETE FROM FY_CMS_FieldOptionLocalized WHERE FieldOptionID = p_FieldOptionID
      AND CultureCode NOT IN (SELECT CultureCode FROM FY_CMS_PortalLanguage WHERE PortalID = p_PortalId)
      AND CultureCode NOT IN (SELECT IFNULL(DefaultCultureCode, '') FROM FY_CMS_FieldOption WHERE FieldOptionID = p_FieldOptionID);
  END IF;
END //

-- FY_CMS_DeleteFieldOptionByFieldDefinitionID (ExecuteScalar)
CREATE PROCEDURE FY_CMS_DeleteFieldOptionByFieldDefinitionID(IN p_FieldDefinitionID INT, IN p_PortalId INT)
BEGIN
  DELETE FROM FY_CMS_FieldOptionLocalized WHERE FieldOptionID IN (SELECT FieldOptionID FROM FY_CMS_FieldOption WHERE FieldDefinitionID = p_FieldDefinitionID AND PortalId = p_PortalId);
  DELETE FROM FY_CMS_FieldOption WHERE FieldDefinitionID = p_FieldDefinitionID AND PortalId = p_PortalId;
END //

-- FY_CMS_DeleteFieldOptionByFieldOptionID (ExecuteScalar)
CREATE PROCEDURE FY_CMS_DeleteFieldOptionByFieldOptionID(IN p_FieldDefinitionID INT, IN p_OptionId INT, IN p_PortalId INT)
BEGIN
  DELETE FROM FY_CMS_FieldOptionLocalized WHERE FieldOptionID IN (SELECT FieldOptionID FROM FY_CMS_FieldOption WHERE FieldOptionID = p_OptionId AND FieldDefinitionID = p_FieldDefinitionID AND PortalId = p_PortalId);
  DELETE FROM FY_CMS_FieldOption WHERE FieldOptionID = p_OptionId AND FieldDefinitionID = p_FieldDefinitionID AND PortalId = p_PortalId;
END //

-- FY_CMS_AddCategory (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddCategory(IN p_TypeOrder INT, IN p_PortalId INT, IN p_ContentTypeId INT, IN p_ListTabId INT, IN p_ListTemplate LONGTEXT, IN p_UnauthorizedListTemplate LONGTEXT,
    IN p_DetailTabId INT, IN p_DetailTemplate LONGTEXT, IN p_UnauthorizedDetailTemplate LONGTEXT, IN p_SepcialListTemplate LONGTEXT, IN p_ModuleId INT,
    IN p_CultureCode LONGTEXT, IN p_CategoryName LONGTEXT, IN p_CategoryPath LONGTEXT, IN p_CategorySEOPath LONGTEXT, IN p_PermanentRedirect TINYINT(1),
    IN p_Url LONGTEXT, IN p_IsVisible TINYINT(1), IN p_ParentTabId INT, IN p_PositionTabId INT, IN p_InsertPosition LONGTEXT, IN p_ParentId INT,
    IN p_CateIDPath LONGTEXT, IN p_UniqueId CHAR(36), IN p_DefaultLanguageGuid CHAR(36), IN p_Level INT, IN p_IconFile LONGTEXT,
    IN p_IconFileLarge LONGTEXT, IN p_CategorySEOLink LONGTEXT, IN p_ArchiveSEOLink LONGTEXT, IN p_ArchiveTitle LONGTEXT, IN p_Title LONGTEXT,
    IN p_Description LONGTEXT, IN p_KeyWords LONGTEXT, IN p_IsDeleted TINYINT(1), IN p_AllowComments TINYINT(1), IN p_AllowAnonymous TINYINT(1),
    IN p_MustApproveComments TINYINT(1), IN p_MustApproveAnonymous TINYINT(1), IN p_MustApproveTrackbacks TINYINT(1), IN p_AllowTrackbacks TINYINT(1),
    IN p_AutoTrackback TINYINT(1), IN p_Syndicated TINYINT(1), IN p_SyndicateIndependant TINYINT(1), IN p_SyndicationEmail LONGTEXT,
    IN p_SyndicationURL LONGTEXT, IN p_EmailNotification TINYINT(1), IN p_SiteMapPriority DOUBLE, IN p_SharePointSite LONGTEXT,
    IN p_SharePointSubSite LONGTEXT, IN p_SharePointLibraryPath LONGTEXT, IN p_ServerRelativeUrl LONGTEXT, IN p_SPId LONGTEXT, IN p_CreatedByUserID INT)
BEGIN
  DECLARE v_Id INT;
  INSERT INTO FY_CMS_Category (PortalID, CategoryOrder, ContentTypeId, ListTabId, ListTemplate, UnauthorizedListTemplate, DetailTabId, DetailTemplate,
    UnauthorizedDetailTemplate, SpecialListTemplate, ModuleId, PermanentRedirect, IsVisible, ParentTabId, PositionTabId, InsertPosition, ParentId,
    CateIDPath, `Level`, IconFile, IconFileLarge, SiteMapPriority, SharePointSite, SharePointSubSite, SharePointLibraryPath, ServerRelativeUrl, SPId,
    IsDeleted, UniqueId, DefaultLanguageGuid, AllowComments, AllowAnonymous, MustApproveComments, MustApproveAnonymous, MustApproveTrackbacks,
    AllowTrackbacks, AutoTrackback, Syndicated, SyndicateIndependant, SyndicationEmail, SyndicationURL, EmailNotification, DefaultCultureCode,
    CreatedByUserID, CreatedOnDate, LastModifiedByUserID, LastModifiedOnDate)
  VALUES (p_PortalId, IFNULL(p_TypeOrder, 0), p_ContentTypeId, p_ListTabId, p_ListTemplate, p_UnauthorizedListTemplate, p_DetailTabId, p_DetailTemplate,
    p_UnauthorizedDetailTemplate, p_SepcialListTemplate, p_ModuleId, IFNULL(p_PermanentRedirect, 0), IFNULL(p_IsVisible, 1), p_ParentTabId, p_PositionTabId,
    p_InsertPosition, p_ParentId, p_CateIDPath, IFNULL(p_Level, 0), p_IconFile, p_IconFileLarge, p_SiteMapPriority, p_SharePointSite, p_SharePointSubSite,
    p_SharePointLibraryPath, p_ServerRelativeUrl, p_SPId, IFNULL(p_IsDeleted, 0), p_UniqueId, p_DefaultLanguageGuid, IFNULL(p_AllowComments, 0),
    IFNULL(p_AllowAnonymous, 0), IFNULL(p_MustApproveComments, 0), IFNULL(p_MustApproveAnonymous, 0), IFNULL(p_MustApproveTrackbacks, 0),
    IFNULL(p_AllowTrackbacks, 0), IFNULL(p_AutoTrackback, 0), IFNULL(p_Syndicated, 0), IFNULL(p_SyndicateIndependant, 0), p_SyndicationEmail,
    p_SyndicationURL, IFNULL(p_EmailNotification, 0), p_CultureCode, p_CreatedByUserID, NOW(), p_CreatedByUserID, NOW());
  SET v_Id = LAST_INSERT_ID();
  INSERT INTO FY_CMS_CategoryLocalized (CategoryID, CultureCode, CategoryName, CategoryPath, CategorySEOPath, PermaLink, CategorySEOLink, ArchiveSEOLink, ArchiveTitle, Title, Description, KeyWords)
  VALUES (v_Id, p_CultureCode, p_CategoryName, p_CategoryPath, p_CategorySEOPath, p_Url, p_CategorySEOLink, p_ArchiveSEOLink, p_ArchiveTitle, p_Title, p_Description, p_KeyWords);
  SELECT v_Id;
END //

-- FY_CMS_UpdateCategory (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateCategory(IN p_CategoryId INT, IN p_CultureCode LONGTEXT, IN p_TypeOrder INT, IN p_PortalId INT, IN p_ContentTypeId INT, IN p_ListTabId INT,
    IN p_ListTemplate LONGTEXT, IN p_UnauthorizedListTemplate LONGTEXT, IN p_DetailTabId INT, IN p_DetailTemplate LONGTEXT,
    IN p_UnauthorizedDetailTemplate LONGTEXT, IN p_SepcialListTemplate LONGTEXT, IN p_ModuleId INT, IN p_CategoryName LONGTEXT, IN p_CategoryPath LONGTEXT,
    IN p_CategorySEOPath LONGTEXT, IN p_PermanentRedirect TINYINT(1), IN p_Url LONGTEXT, IN p_IsVisible TINYINT(1), IN p_ParentTabId INT,
    IN p_PositionTabId INT, IN p_InsertPosition LONGTEXT, IN p_ParentId INT, IN p_CateIDPath LONGTEXT, IN p_Level INT, IN p_IconFile LONGTEXT,
    IN p_IconFileLarge LONGTEXT, IN p_CategorySEOLink LONGTEXT, IN p_ArchiveSEOLink LONGTEXT, IN p_ArchiveTitle LONGTEXT, IN p_Title LONGTEXT,
    IN p_Description LONGTEXT, IN p_KeyWords LONGTEXT, IN p_IsDeleted TINYINT(1), IN p_AllowComments TINYINT(1), IN p_AllowAnonymous TINYINT(1),
    IN p_MustApproveComments TINYINT(1), IN p_MustApproveAnonymous TINYINT(1), IN p_MustApproveTrackbacks TINYINT(1), IN p_AllowTrackbacks TINYINT(1),
    IN p_AutoTrackback TINYINT(1), IN p_Syndicated TINYINT(1), IN p_SyndicateIndependant TINYINT(1), IN p_EmailNotification TINYINT(1),
    IN p_SiteMapPriority DOUBLE, IN p_SharePointSite LONGTEXT, IN p_SharePointSubSite LONGTEXT, IN p_SharePointLibraryPath LONGTEXT,
    IN p_ServerRelativeUrl LONGTEXT, IN p_SPId LONGTEXT, IN p_SyndicationEmail LONGTEXT, IN p_SyndicationURL LONGTEXT, IN p_LastModifiedByUserID INT)
BEGIN
  UPDATE FY_CMS_Category SET CategoryOrder = IFNULL(p_TypeOrder, 0), PortalID = p_PortalId, ContentTypeId = p_ContentTypeId, ListTabId = p_ListTabId,
    ListTemplate = p_ListTemplate, UnauthorizedListTemplate = p_UnauthorizedListTemplate, DetailTabId = p_DetailTabId, DetailTemplate = p_DetailTemplate,
    UnauthorizedDetailTemplate = p_UnauthorizedDetailTemplate, SpecialListTemplate = p_SepcialListTemplate, ModuleId = p_ModuleId,
    PermanentRedirect = IFNULL(p_PermanentRedirect, 0), IsVisible = IFNULL(p_IsVisible, 1), ParentTabId = p_ParentTabId, PositionTabId = p_PositionTabId, InsertPosition = p_InsertPosition, ParentId = p_ParentId, CateIDPath = p_CateIDPath,
    `Level` = IFNULL(p_Level, 0), IconFile = p_IconFile, IconFileLarge = p_IconFileLarge, SiteMapPriority = p_SiteMapPriority, SharePointSite = p_SharePointSite, SharePointSubSite = p_SharePointSubSite, SharePointLibraryPath = p_SharePointLibraryPath, ServerRelativeUrl = p_ServerRelativeUrl, SPId = p_SPId,
    IsDeleted = IFNULL(p_IsDeleted, 0), AllowComments = IFNULL(p_AllowComments, 0), AllowAnonymous = IFNULL(p_AllowAnonymous, 0),
    MustApproveComments = IFNULL(p_MustApproveComments, 0), MustApproveAnonymous = IFNULL(p_MustApproveAnonymous, 0),
    MustApproveTrackbacks = IFNULL(p_MustApproveTrackbacks, 0), AllowTrackbacks = IFNULL(p_AllowTrackbacks, 0), AutoTrackback = IFNULL(p_AutoTrackback, 0),
    Syndicated = IFNULL(p_Syndicated, 0), SyndicateIndependant = IFNULL(p_SyndicateIndependant, 0), SyndicationEmail = p_SyndicationEmail,
    SyndicationURL = p_SyndicationURL, EmailNotification = IFNULL(p_EmailNotification, 0), LastModifiedByUserID = p_LastModifiedByUserID,
    LastModifiedOnDate = NOW()
  WHERE CategoryID = p_CategoryId;
  INSERT INTO FY_CMS_CategoryLocalized (CategoryID, CultureCode, CategoryName, CategoryPath, CategorySEOPath, PermaLink, CategorySEOLink, ArchiveSEOLink, ArchiveTitle, Title, Description, KeyWords)
  VALUES (p_CategoryId, p_CultureCode, p_CategoryName, p_CategoryPath, p_CategorySEOPath, p_Url, p_CategorySEOLink, p_ArchiveSEOLink, p_ArchiveTitle, p_Title, p_Description, p_KeyWords)
  ON DUPLICATE KEY UPDATE CategoryName = p_CategoryName, CategoryPath = p_CategoryPath, CategorySEOPath = p_CategorySEOPath, PermaLink = VALUES(PermaLink),
    CategorySEOLink = p_CategorySEOLink, ArchiveSEOLink = p_ArchiveSEOLink, ArchiveTitle = p_ArchiveTitle, Title = p_Title,
    Description = p_Description, KeyWords = p_KeyWords;
END //

-- FY_CMS_SyncronizeCategory (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_SyncronizeCategory(IN p_CategoryId INT, IN p_CultureCode LONGTEXT, IN p_TypeOrder INT, IN p_PortalId INT, IN p_ContentTypeId INT, IN p_ListTabId INT,
    IN p_ListTemplate LONGTEXT, IN p_UnauthorizedListTemplate LONGTEXT, IN p_DetailTabId INT, IN p_DetailTemplate LONGTEXT,
    IN p_UnauthorizedDetailTemplate LONGTEXT, IN p_SepcialListTemplate LONGTEXT, IN p_ModuleId INT, IN p_CategoryName LONGTEXT, IN p_CategoryPath LONGTEXT,
    IN p_CategorySEOPath LONGTEXT, IN p_PermanentRedirect TINYINT(1), IN p_PermaLink LONGTEXT, IN p_IsVisible TINYINT(1), IN p_ParentId INT,
    IN p_CateIDPath LONGTEXT, IN p_Level INT, IN p_IconFile LONGTEXT, IN p_IconFileLarge LONGTEXT, IN p_CategorySEOLink LONGTEXT,
    IN p_ArchiveSEOLink LONGTEXT, IN p_ArchiveTitle LONGTEXT, IN p_Title LONGTEXT, IN p_Description LONGTEXT, IN p_KeyWords LONGTEXT,
    IN p_IsDeleted TINYINT(1), IN p_AllowComments TINYINT(1), IN p_AllowAnonymous TINYINT(1), IN p_MustApproveComments TINYINT(1),
    IN p_MustApproveAnonymous TINYINT(1), IN p_MustApproveTrackbacks TINYINT(1), IN p_AllowTrackbacks TINYINT(1), IN p_AutoTrackback TINYINT(1),
    IN p_Syndicated TINYINT(1), IN p_SyndicateIndependant TINYINT(1), IN p_EmailNotification TINYINT(1), IN p_SiteMapPriority DOUBLE,
    IN p_SyndicationEmail LONGTEXT, IN p_SyndicationURL LONGTEXT, IN p_LastModifiedByUserID INT, IN p_DeleteDisabledLanguage TINYINT(1))
BEGIN
  UPDATE FY_CMS_Category SET CategoryOrder = IFNULL(p_TypeOrder, 0), PortalID = p_PortalId, ContentTypeId = p_ContentTypeId, ListTabId = p_ListTabId,
    ListTemplate = p_ListTemplate, UnauthorizedListTemplate = p_UnauthorizedListTemplate, DetailTabId = p_DetailTabId, DetailTemplate = p_DetailTemplate,
    UnauthorizedDetailTemplate = p_UnauthorizedDetailTemplate, SpecialListTemplate = p_SepcialListTemplate, ModuleId = p_ModuleId,
    PermanentRedirect = IFNULL(p_PermanentRedirect, 0), IsVisible = IFNULL(p_IsVisible, 1),  ParentId = p_ParentId, CateIDPath = p_CateIDPath,
    `Level` = IFNULL(p_Level, 0), IconFile = p_IconFile, IconFileLarge = p_IconFileLarge, SiteMapPriority = p_SiteMapPriority, 
    IsDeleted = IFNULL(p_IsDeleted, 0), AllowComments = IFNULL(p_AllowComments, 0), AllowAnonymous = IFNULL(p_AllowAnonymous, 0),
    MustApproveComments = IFNULL(p_MustApproveComments, 0), MustApproveAnonymous = IFNULL(p_MustApproveAnonymous, 0),
    MustApproveTrackbacks = IFNULL(p_MustApproveTrackbacks, 0), AllowTrackbacks = IFNULL(p_AllowTrackbacks, 0), AutoTrackback = IFNULL(p_AutoTrackback, 0),
    Syndicated = IFNULL(p_Syndicated, 0), SyndicateIndependant = IFNULL(p_SyndicateIndependant, 0), SyndicationEmail = p_SyndicationEmail,
    SyndicationURL = p_SyndicationURL, EmailNotification = IFNULL(p_EmailNotification, 0), LastModifiedByUserID = p_LastModifiedByUserID,
    LastModifiedOnDate = NOW()
  WHERE CategoryID = p_CategoryId;
  INSERT INTO FY_CMS_CategoryLocalized (CategoryID, CultureCode, CategoryName, CategoryPath, CategorySEOPath, PermaLink, CategorySEOLink, ArchiveSEOLink, ArchiveTitle, Title, Description, KeyWords)
  VALUES (p_CategoryId, p_CultureCode, p_CategoryName, p_CategoryPath, p_CategorySEOPath, p_PermaLink, p_CategorySEOLink, p_ArchiveSEOLink, p_ArchiveTitle, p_Title, p_Description, p_KeyWords)
  ON DUPLICATE KEY UPDATE CategoryName = p_CategoryName, CategoryPath = p_CategoryPath, CategorySEOPath = p_CategorySEOPath, PermaLink = VALUES(PermaLink),
    CategorySEOLink = p_CategorySEOLink, ArchiveSEOLink = p_ArchiveSEOLink, ArchiveTitle = p_ArchiveTitle, Title = p_Title,
    Description = p_Description, KeyWords = p_KeyWords;
  INSERT INTO FY_CMS_CategoryLocalized (CategoryID, CultureCode, CategoryName, CategoryPath, CategorySEOPath, PermaLink, CategorySEOLink, ArchiveSEOLink, ArchiveTitle, Title, Description, KeyWords)
  SELECT p_CategoryId, pl.CultureCode, p_CategoryName, p_CategoryPath, p_CategorySEOPath, p_PermaLink, p_CategorySEOLink, p_ArchiveSEOLink, p_ArchiveTitle, p_Title, p_Description, p_KeyWords FROM FY_CMS_PortalLanguage pl
  WHERE pl.PortalID = p_PortalId AND pl.CultureCode <> p_CultureCode
    AND NOT EXISTS (SELECT 1 FROM FY_CMS_CategoryLocalized x WHERE x.CategoryID = p_CategoryId AND x.CultureCode = pl.CultureCode);
  IF p_DeleteDisabledLanguage THEN
    DELETE FROM FY_CMS_CategoryLocalized WHERE CategoryID = p_CategoryId
      AND CultureCode NOT IN (SELECT CultureCode FROM FY_CMS_PortalLanguage WHERE PortalID = p_PortalId)
      AND CultureCode NOT IN (SELECT IFNULL(DefaultCultureCode, '') FROM FY_CMS_Category WHERE CategoryID = p_CategoryId);
  END IF;
END //

-- FY_CMS_UpdateCategoryOrder (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateCategoryOrder(IN p_CategoryId INT, IN p_TypeOrder INT, IN p_Level INT, IN p_ParentId INT, IN p_LastModifiedByUserID INT)
BEGIN
  UPDATE FY_CMS_Category SET CategoryOrder = p_TypeOrder, `Level` = p_Level, ParentId = p_ParentId, LastModifiedByUserID = p_LastModifiedByUserID, LastModifiedOnDate = NOW()
  WHERE CategoryID = p_CategoryId;
END //

-- FY_CMS_DeleteCategory (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteCategory(IN p_CategoryId INT)
BEGIN
  DELETE FROM FY_CMS_CategoryPermission WHERE CategoryID = p_CategoryId;
  DELETE FROM FY_CMS_ViceCategory WHERE CategoryId = p_CategoryId;
  DELETE FROM FY_CMS_CategoryLocalized WHERE CategoryID = p_CategoryId;
  DELETE FROM FY_CMS_Category WHERE CategoryID = p_CategoryId;
END //

-- FY_CMS_GetArcCategory (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetArcCategory(IN p_PortalId INT, IN p_CategoryId INT, IN p_CultureCode LONGTEXT, IN p_DefaultCultureCode LONGTEXT)
BEGIN
  SELECT c.CategoryID, c.CategoryOrder, c.PortalID, c.ContentTypeId, c.ListTabId, c.ListTemplate, c.UnauthorizedListTemplate, c.DetailTabId,
    c.DetailTemplate, c.UnauthorizedDetailTemplate, c.SpecialListTemplate, l.CultureCode, l.CategoryName, l.CategoryPath, l.CategorySEOPath,
    c.PermanentRedirect, l.PermaLink, c.IsVisible, c.ParentTabId, c.PositionTabId, c.InsertPosition, c.ParentId, c.CateIDPath, c.`Level`,
    c.IconFile, c.IconFileLarge, c.SiteMapPriority, c.SharePointSite, c.SharePointSubSite, c.SharePointLibraryPath, c.ServerRelativeUrl, c.SPId,
    l.CategorySEOLink, l.ArchiveSEOLink, l.ArchiveTitle, l.Title, l.Description, l.KeyWords, c.IsDeleted, c.UniqueId, c.DefaultLanguageGuid,
    c.AllowComments, c.AllowAnonymous, c.MustApproveComments, c.MustApproveAnonymous, c.MustApproveTrackbacks, c.AllowTrackbacks, c.AutoTrackback,
    c.Syndicated, c.SyndicateIndependant, c.SyndicationEmail, c.SyndicationURL, c.EmailNotification, c.DefaultCultureCode, c.LastModifiedOnDate,
    (SELECT COUNT(*) FROM FY_CMS_Category ch WHERE ch.ParentId = c.CategoryID) AS ChildCategoryCount
  FROM FY_CMS_Category c
  LEFT JOIN FY_CMS_CategoryLocalized l ON l.CategoryID = c.CategoryID AND l.CultureCode = FY_CMS_CategoryCulture(c.CategoryID, p_CultureCode, p_DefaultCultureCode)
  WHERE c.CategoryID = p_CategoryId AND c.PortalID = p_PortalId;
END //

-- FY_CMS_GetCategorysByPortalID (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetCategorysByPortalID(IN p_PortalId INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT c.CategoryID, c.CategoryOrder, c.PortalID, c.ContentTypeId, c.ListTabId, c.ListTemplate, c.UnauthorizedListTemplate, c.DetailTabId,
    c.DetailTemplate, c.UnauthorizedDetailTemplate, c.SpecialListTemplate, l.CultureCode, l.CategoryName, l.CategoryPath, l.CategorySEOPath,
    c.PermanentRedirect, l.PermaLink, c.IsVisible, c.ParentTabId, c.PositionTabId, c.InsertPosition, c.ParentId, c.CateIDPath, c.`Level`,
    c.IconFile, c.IconFileLarge, c.SiteMapPriority, c.SharePointSite, c.SharePointSubSite, c.SharePointLibraryPath, c.ServerRelativeUrl, c.SPId,
    l.CategorySEOLink, l.ArchiveSEOLink, l.ArchiveTitle, l.Title, l.Description, l.KeyWords, c.IsDeleted, c.UniqueId, c.DefaultLanguageGuid,
    c.AllowComments, c.AllowAnonymous, c.MustApproveComments, c.MustApproveAnonymous, c.MustApproveTrackbacks, c.AllowTrackbacks, c.AutoTrackback,
    c.Syndicated, c.SyndicateIndependant, c.SyndicationEmail, c.SyndicationURL, c.EmailNotification, c.DefaultCultureCode, c.LastModifiedOnDate,
    (SELECT COUNT(*) FROM FY_CMS_Category ch WHERE ch.ParentId = c.CategoryID) AS ChildCategoryCount
  FROM FY_CMS_Category c
  LEFT JOIN FY_CMS_CategoryLocalized l ON l.CategoryID = c.CategoryID AND l.CultureCode = FY_CMS_CategoryCulture(c.CategoryID, p_CultureCode, NULL)
  WHERE c.PortalID = p_PortalId ORDER BY c.`Level`, c.CategoryOrder, c.CategoryID;
END //

-- FY_CMS_GetCategoryPermissionsByPortal (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetCategoryPermissionsByPortal(IN p_PortalID INT)
BEGIN
  SELECT x.CategoryPermissionID AS CategoryPermissionID, x.CategoryID AS CategoryID, x.PermissionID, p.PermissionCode, p.PermissionKey, p.PermissionName, p.ModuleDefID,
    x.RoleID, NULL AS RoleName, x.AllowAccess, x.UserID, NULL AS Username, NULL AS DisplayName,
    x.CreatedByUserID, x.CreatedOnDate, x.LastModifiedByUserID, x.LastModifiedOnDate
  FROM FY_CMS_CategoryPermission x JOIN FY_CMS_Permission p ON p.PermissionID = x.PermissionID
  JOIN FY_CMS_Category c ON c.CategoryID = x.CategoryID
  WHERE p_PortalID IS NULL OR c.PortalID = p_PortalID ORDER BY x.CategoryID, p.ViewOrder, x.CategoryPermissionID;
END //

-- FY_CMS_GetCategoryPermissionsByCategoryID (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetCategoryPermissionsByCategoryID(IN p_CategoryID INT, IN p_PermissionID INT)
BEGIN
  SELECT x.CategoryPermissionID AS CategoryPermissionID, x.CategoryID AS CategoryID, x.PermissionID, p.PermissionCode, p.PermissionKey, p.PermissionName, p.ModuleDefID,
    x.RoleID, NULL AS RoleName, x.AllowAccess, x.UserID, NULL AS Username, NULL AS DisplayName,
    x.CreatedByUserID, x.CreatedOnDate, x.LastModifiedByUserID, x.LastModifiedOnDate
  FROM FY_CMS_CategoryPermission x JOIN FY_CMS_Permission p ON p.PermissionID = x.PermissionID
  WHERE x.CategoryID = p_CategoryID AND (IFNULL(p_PermissionID, -1) = -1 OR x.PermissionID = p_PermissionID) ORDER BY p.ViewOrder, x.CategoryPermissionID;
END //

-- FY_CMS_GetPermissionsByCategory (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetPermissionsByCategory()
BEGIN
  SELECT PermissionID, PermissionCode, ModuleDefID, PermissionKey, PermissionName FROM FY_CMS_Permission WHERE PermissionCode = 'FY_CMS_CATEGORY' ORDER BY ViewOrder;
END //

-- FY_CMS_GetCategoryPaths (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetCategoryPaths(IN p_PortalId INT, IN p_cultureCode LONGTEXT)
BEGIN
  SELECT c.CategoryID, c.ParentId, c.CateIDPath, l.CultureCode, l.CategoryName, l.CategoryPath, l.CategorySEOPath, l.PermaLink, l.CategorySEOLink, l.ArchiveSEOLink
  FROM FY_CMS_Category c
  LEFT JOIN FY_CMS_CategoryLocalized l ON l.CategoryID = c.CategoryID AND l.CultureCode = FY_CMS_CategoryCulture(c.CategoryID, p_cultureCode, NULL)
  WHERE p_PortalId IS NULL OR c.PortalID = p_PortalId ORDER BY c.CategoryID;
END //

-- FY_CMS_DeleteCategoryPermissionsByCategoryID (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteCategoryPermissionsByCategoryID(IN p_CategoryID INT)
BEGIN
  DELETE FROM FY_CMS_CategoryPermission WHERE CategoryID = p_CategoryID;
END //

-- FY_CMS_DeleteCategoryPermissionsByUserID (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteCategoryPermissionsByUserID(IN p_PortalID INT, IN p_UserID INT)
BEGIN
  DELETE x FROM FY_CMS_CategoryPermission x JOIN FY_CMS_Category c ON c.CategoryID = x.CategoryID WHERE c.PortalID = p_PortalID AND x.UserID = p_UserID;
END //

-- FY_CMS_DeleteCategoryPermission (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteCategoryPermission(IN p_CategoryPermissionID INT)
BEGIN
  DELETE FROM FY_CMS_CategoryPermission WHERE CategoryPermissionID = p_CategoryPermissionID;
END //

-- FY_CMS_AddCategoryPermission (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddCategoryPermission(IN p_CategoryID INT, IN p_PermissionID INT, IN p_roleID INT, IN p_AllowAccess TINYINT(1), IN p_UserID INT, IN p_createdByUserID INT)
BEGIN
  INSERT INTO FY_CMS_CategoryPermission (CategoryID, PermissionID, RoleID, AllowAccess, UserID, CreatedByUserID, CreatedOnDate, LastModifiedByUserID, LastModifiedOnDate)
  VALUES (p_CategoryID, p_PermissionID, p_roleID, IFNULL(p_AllowAccess, 1), p_UserID, p_createdByUserID, NOW(), p_createdByUserID, NOW());
  SELECT LAST_INSERT_ID();
END //

-- FY_CMS_UpdateCategoryPermission (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateCategoryPermission(IN p_CategoryPermissionID INT, IN p_CategoryID INT, IN p_PermissionID INT, IN p_roleID INT, IN p_AllowAccess TINYINT(1), IN p_UserID INT,
    IN p_lastModifiedByUserID INT)
BEGIN
  UPDATE FY_CMS_CategoryPermission SET CategoryID = p_CategoryID, PermissionID = p_PermissionID, RoleID = p_roleID, AllowAccess = IFNULL(p_AllowAccess, 1),
    UserID = p_UserID, LastModifiedByUserID = p_lastModifiedByUserID, LastModifiedOnDate = NOW()
  WHERE CategoryPermissionID = p_CategoryPermissionID;
END //

-- FY_CMS_GetArchivePermissionsByPortal (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetArchivePermissionsByPortal(IN p_PortalID INT)
BEGIN
  SELECT x.ArchivePermissionID AS ArchivePermissionID, x.ArchiveID AS ArchiveID, x.PermissionID, p.PermissionCode, p.PermissionKey, p.PermissionName, p.ModuleDefID,
    x.RoleID, NULL AS RoleName, x.AllowAccess, x.UserID, NULL AS Username, NULL AS DisplayName,
    x.CreatedByUserID, x.CreatedOnDate, x.LastModifiedByUserID, x.LastModifiedOnDate
  FROM FY_CMS_ArchivePermission x JOIN FY_CMS_Permission p ON p.PermissionID = x.PermissionID
  JOIN FY_CMS_Archive a ON a.ArcId = x.ArchiveID
  WHERE p_PortalID IS NULL OR a.PortalID = p_PortalID ORDER BY x.ArchiveID, p.ViewOrder, x.ArchivePermissionID;
END //

-- FY_CMS_GetArchivePermissionsByArchiveID (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetArchivePermissionsByArchiveID(IN p_ArchiveID INT, IN p_PermissionID INT)
BEGIN
  SELECT x.ArchivePermissionID AS ArchivePermissionID, x.ArchiveID AS ArchiveID, x.PermissionID, p.PermissionCode, p.PermissionKey, p.PermissionName, p.ModuleDefID,
    x.RoleID, NULL AS RoleName, x.AllowAccess, x.UserID, NULL AS Username, NULL AS DisplayName,
    x.CreatedByUserID, x.CreatedOnDate, x.LastModifiedByUserID, x.LastModifiedOnDate
  FROM FY_CMS_ArchivePermission x JOIN FY_CMS_Permission p ON p.PermissionID = x.PermissionID
  WHERE x.ArchiveID = p_ArchiveID AND (IFNULL(p_PermissionID, -1) = -1 OR x.PermissionID = p_PermissionID) ORDER BY p.ViewOrder, x.ArchivePermissionID;
END //

-- FY_CMS_GetPermissionsByArchive (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetPermissionsByArchive()
BEGIN
  SELECT PermissionID, PermissionCode, ModuleDefID, PermissionKey, PermissionName FROM FY_CMS_Permission WHERE PermissionCode = 'FY_CMS_ARCHIVE' ORDER BY ViewOrder;
END //

-- FY_CMS_GetArchivePaths (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetArchivePaths(IN p_PortalId INT, IN p_cultureCode LONGTEXT)
BEGIN
  SELECT v.ArcId, v.ItemId, v.CategoryId, v.CultureCode, v.title, v.permalink
  FROM FY_CMS_vArchive v
  WHERE (p_PortalId IS NULL OR v.PortalID = p_PortalId) AND v.ItemId = FY_CMS_ArchiveItemOf(v.ArcId, p_cultureCode, 1) ORDER BY v.ArcId;
END //

-- FY_CMS_DeleteArchivePermissionsByArchiveID (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteArchivePermissionsByArchiveID(IN p_ArchiveID INT)
BEGIN
  DELETE FROM FY_CMS_ArchivePermission WHERE ArchiveID = p_ArchiveID;
END //

-- FY_CMS_DeleteArchivePermissionsByUserID (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteArchivePermissionsByUserID(IN p_PortalID INT, IN p_UserID INT)
BEGIN
  DELETE x FROM FY_CMS_ArchivePermission x JOIN FY_CMS_Archive a ON a.ArcId = x.ArchiveID WHERE a.PortalID = p_PortalID AND x.UserID = p_UserID;
END //

-- FY_CMS_DeleteArchivePermission (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteArchivePermission(IN p_ArchivePermissionID INT)
BEGIN
  DELETE FROM FY_CMS_ArchivePermission WHERE ArchivePermissionID = p_ArchivePermissionID;
END //

-- FY_CMS_AddArchivePermission (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddArchivePermission(IN p_ArchiveID INT, IN p_PermissionID INT, IN p_roleID INT, IN p_AllowAccess TINYINT(1), IN p_UserID INT, IN p_createdByUserID INT)
BEGIN
  INSERT INTO FY_CMS_ArchivePermission (ArchiveID, PermissionID, RoleID, AllowAccess, UserID, CreatedByUserID, CreatedOnDate, LastModifiedByUserID, LastModifiedOnDate)
  VALUES (p_ArchiveID, p_PermissionID, p_roleID, IFNULL(p_AllowAccess, 1), p_UserID, p_createdByUserID, NOW(), p_createdByUserID, NOW());
  SELECT LAST_INSERT_ID();
END //

-- FY_CMS_UpdateArchivePermission (ExecuteReader)
CREATE PROCEDURE FY_CMS_UpdateArchivePermission(IN p_ArchivePermissionID INT, IN p_ArchiveID INT, IN p_PermissionID INT, IN p_roleID INT, IN p_AllowAccess TINYINT(1), IN p_UserID INT,
    IN p_lastModifiedByUserID INT)
BEGIN
  UPDATE FY_CMS_ArchivePermission SET ArchiveID = p_ArchiveID, PermissionID = p_PermissionID, RoleID = p_roleID, AllowAccess = IFNULL(p_AllowAccess, 1),
    UserID = p_UserID, LastModifiedByUserID = p_lastModifiedByUserID, LastModifiedOnDate = NOW()
  WHERE ArchivePermissionID = p_ArchivePermissionID;
END //

-- FY_CMS_GetTopArchive (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetTopArchive(IN p_PortalId INT, IN p_ArcId INT, IN p_IsPublished TINYINT(1), IN p_CultureCode LONGTEXT)
BEGIN
  SELECT v.* FROM FY_CMS_vArchive v
  WHERE v.PortalID = p_PortalId AND v.ArcId = p_ArcId AND v.ItemId = FY_CMS_ArchiveItemOf(v.ArcId, p_CultureCode, NOT IFNULL(p_IsPublished, 0));
END //

-- FY_CMS_GetSMArchivesByCateId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetSMArchivesByCateId(IN p_PortalId INT, IN p_CategoryId INT, IN p_PageSize INT, IN p_CultureCode LONGTEXT)
BEGIN
  -- the sitemap's articles of a category: published ones, at most PageSize
  CALL FY_CMS_ListArchives(p_PortalId, p_CategoryId, -1, p_CultureCode, 0, 0, 0);
  CALL FY_CMS_PageArchives(NULL, NULL, 1, p_PageSize);
END //

-- FY_CMS_GetArchivesByCateId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetArchivesByCateId(IN p_PortalId INT, IN p_CategoryId INT, IN p_UserId INT, IN p_CurrentPage INT, IN p_PageSize INT, IN p_CultureCode LONGTEXT,
    IN p_ShowIsDeleted TINYINT(1), IN p_ShowTypeDeleted TINYINT(1), IN p_ShowNonPublished TINYINT(1))
BEGIN
  CALL FY_CMS_ListArchives(p_PortalId, p_CategoryId, p_UserId, p_CultureCode, p_ShowIsDeleted, p_ShowTypeDeleted, p_ShowNonPublished);
  CALL FY_CMS_PageArchives(NULL, NULL, p_CurrentPage, p_PageSize);
END //

-- FY_CMS_GetArchivesByCateIdAndSearch (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetArchivesByCateIdAndSearch(IN p_PortalId INT, IN p_CategoryId INT, IN p_UserId INT, IN p_CurrentPage INT, IN p_PageSize INT, IN p_OrderStr LONGTEXT, IN p_SearchStr LONGTEXT,
    IN p_CultureCode LONGTEXT, IN p_ShowIsDeleted TINYINT(1), IN p_ShowTypeDeleted TINYINT(1), IN p_ShowNonPublished TINYINT(1))
BEGIN
  CALL FY_CMS_ListArchives(p_PortalId, p_CategoryId, p_UserId, p_CultureCode, p_ShowIsDeleted, p_ShowTypeDeleted, p_ShowNonPublished);
  CALL FY_CMS_PageArchives(p_OrderStr, p_SearchStr, p_CurrentPage, p_PageSize);
END //

-- FY_CMS_GetArchiveListByArcId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetArchiveListByArcId(IN p_PortalId INT, IN p_ArcId INT, IN p_CurrentPage INT, IN p_PageSize INT, IN p_OrderStr LONGTEXT, IN p_SearchStr LONGTEXT, IN p_CultureCode LONGTEXT,
    IN p_TypeDeleted TINYINT(1), IN p_ShowNonPublished TINYINT(1))
BEGIN
  -- the articles of the category of article ArcId
  CALL FY_CMS_ListArchives(p_PortalId, IFNULL((SELECT CategoryId FROM FY_CMS_Archive WHERE ArcId = p_ArcId), 0), -1, p_CultureCode, 0, p_TypeDeleted, p_ShowNonPublished);
  CALL FY_CMS_PageArchives(p_OrderStr, p_SearchStr, p_CurrentPage, p_PageSize);
END //

-- FY_CMS_GetDeletedArchives (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetDeletedArchives(IN p_PortalId INT, IN p_UserId INT, IN p_CurrentPage INT, IN p_PageSize INT, IN p_OrderStr LONGTEXT, IN p_SearchStr LONGTEXT,
    IN p_CultureCode LONGTEXT)
BEGIN
  CALL FY_CMS_ListArchives(p_PortalId, -1, p_UserId, p_CultureCode, 1, 1, 1);
  DELETE FROM FY_CMS_tmpArchives WHERE isdeleted = 0;
  CALL FY_CMS_PageArchives(p_OrderStr, p_SearchStr, p_CurrentPage, p_PageSize);
END //

-- FY_CMS_GetDeletedArchivesCount (ExecuteScalar)
CREATE PROCEDURE FY_CMS_GetDeletedArchivesCount(IN p_PortalId INT, IN p_UserId INT, IN p_SearchStr LONGTEXT, IN p_CultureCode LONGTEXT)
BEGIN
  DECLARE v_Count INT;
  CALL FY_CMS_ListArchives(p_PortalId, -1, p_UserId, p_CultureCode, 1, 1, 1);
  DELETE FROM FY_CMS_tmpArchives WHERE isdeleted = 0;
  CALL FY_CMS_CountArchives(p_SearchStr, v_Count);
  SELECT v_Count;
END //

-- FY_CMS_GetAllArchivesByCategoryId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetAllArchivesByCategoryId(IN p_PortalId INT, IN p_CategoryId INT, IN p_CultureCode LONGTEXT, IN p_ShowNonPublished TINYINT(1))
BEGIN
  CALL FY_CMS_ListArchives(p_PortalId, p_CategoryId, -1, p_CultureCode, 0, 0, p_ShowNonPublished);
  CALL FY_CMS_PageArchives(NULL, NULL, 1, 0);
END //

-- FY_CMS_GetArchiveCountByCategoryId (ExecuteScalar)
CREATE PROCEDURE FY_CMS_GetArchiveCountByCategoryId(IN p_PortalId INT, IN p_CategoryId INT, IN p_UserId INT, IN p_SearchStr LONGTEXT, IN p_CultureCode LONGTEXT, IN p_ShowIsDeleted TINYINT(1),
    IN p_ShowTypeDeleted TINYINT(1), IN p_ShowNonPublished TINYINT(1))
BEGIN
  DECLARE v_Count INT;
  CALL FY_CMS_ListArchives(p_PortalId, p_CategoryId, p_UserId, p_CultureCode, p_ShowIsDeleted, p_ShowTypeDeleted, p_ShowNonPublished);
  CALL FY_CMS_CountArchives(p_SearchStr, v_Count);
  SELECT v_Count;
END //

-- FY_CMS_GetAllArchivesByTag (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetAllArchivesByTag(IN p_PortalId INT, IN p_TagId INT, IN p_CurrentPage INT, IN p_PageSize INT, IN p_ShowNonPublished TINYINT(1), IN p_CultureCode LONGTEXT)
BEGIN
  CALL FY_CMS_ListArchives(p_PortalId, -1, -1, p_CultureCode, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE ArcId NOT IN (SELECT ArcID FROM FY_CMS_ArchiveTag WHERE TagID = p_TagId);
  CALL FY_CMS_PageArchives(NULL, NULL, p_CurrentPage, p_PageSize);
END //

-- FY_CMS_GetArchivesCountByTag (ExecuteScalar)
CREATE PROCEDURE FY_CMS_GetArchivesCountByTag(IN p_PortalId INT, IN p_TagId INT, IN p_ShowNonPublished TINYINT(1), IN p_CultureCode LONGTEXT)
BEGIN
  DECLARE v_Count INT;
  CALL FY_CMS_ListArchives(p_PortalId, -1, -1, p_CultureCode, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE ArcId NOT IN (SELECT ArcID FROM FY_CMS_ArchiveTag WHERE TagID = p_TagId);
  CALL FY_CMS_CountArchives(NULL, v_Count);
  SELECT v_Count;
END //

-- FY_CMS_GetArchivesByArcId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetArchivesByArcId(IN p_PortalId INT, IN p_ArcId INT, IN p_CultureCode LONGTEXT)
BEGIN
  -- every version of the article in the asked culture (else in its default culture), newest first
  SELECT v.* FROM FY_CMS_vArchive v
  WHERE v.PortalID = p_PortalId AND v.ArcId = p_ArcId
    AND v.CultureCode = (SELECT CultureCode FROM FY_CMS_ArchiveItem WHERE ItemId = FY_CMS_ArchiveItemOf(p_ArcId, p_CultureCode, 1))
  ORDER BY v.Version DESC, v.ItemId DESC;
END //

-- FY_CMS_GetArchiveByItemId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetArchiveByItemId(IN p_ItemId INT)
BEGIN
  SELECT v.* FROM FY_CMS_vArchive v WHERE v.ItemId = p_ItemId;
END //

-- FY_CMS_DeleteArchiveByArcId (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteArchiveByArcId(IN p_ArcId INT)
BEGIN
  DELETE FROM FY_CMS_ArchiveLog WHERE ItemId IN (SELECT ItemId FROM FY_CMS_ArchiveItem WHERE ArcId = p_ArcId);
  DELETE FROM FY_CMS_ArchiveUser WHERE ArcId = p_ArcId;
  DELETE FROM FY_CMS_ArchiveItem WHERE ArcId = p_ArcId;
  DELETE FROM FY_CMS_ArchivePermission WHERE ArchiveID = p_ArcId;
  DELETE FROM FY_CMS_ArchiveImage WHERE ArcId = p_ArcId;
  DELETE FROM FY_CMS_ArchiveTag WHERE ArcID = p_ArcId;
  DELETE FROM FY_CMS_Comment WHERE ArcID = p_ArcId;
  DELETE FROM FY_CMS_CustomField WHERE ArchiveID = p_ArcId;
  DELETE FROM FY_CMS_CustomLocalizedField WHERE ArchiveID = p_ArcId;
  DELETE FROM FY_CMS_TypeImageLocalized WHERE ImageID IN (SELECT ImageID FROM FY_CMS_TypeImage WHERE ArchiveID = p_ArcId);
  DELETE FROM FY_CMS_TypeImage WHERE ArchiveID = p_ArcId;
  DELETE FROM FY_CMS_TypeVideo WHERE ArchiveID = p_ArcId;
  DELETE FROM FY_CMS_TypeDocument WHERE ArchiveID = p_ArcId;
  DELETE FROM FY_CMS_DownloadLinkLocalized WHERE LinkID IN (SELECT LinkID FROM FY_CMS_DownloadLink WHERE ArcID = p_ArcId);
  DELETE FROM FY_CMS_DownloadLink WHERE ArcID = p_ArcId;
  DELETE FROM FY_CMS_ViceCategory WHERE ArchiveId = p_ArcId;
  DELETE FROM FY_CMS_RelatedArchive WHERE ArchiveId = p_ArcId OR RelatedArcId = p_ArcId;
  DELETE FROM FY_CMS_Archive WHERE ArcId = p_ArcId;
END //

-- FY_CMS_GetArchiveImages (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetArchiveImages(IN p_PortalId INT, IN p_ArcId INT)
BEGIN
  SELECT ArcId, ImageId, ImageName, ImageUrl FROM FY_CMS_ArchiveImage WHERE PortalId = p_PortalId AND ArcId = p_ArcId ORDER BY ImageId;
END //

-- FY_CMS_DeleteArchiveImage (ExecuteReader)
CREATE PROCEDURE FY_CMS_DeleteArchiveImage(IN p_PortalId INT, IN p_ImageId INT)
BEGIN
  DELETE FROM FY_CMS_ArchiveImage WHERE PortalId = p_PortalId AND ImageId = p_ImageId;
END //

-- FY_CMS_AddArchiveImage (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_AddArchiveImage(IN p_PortalId INT, IN p_ArcId INT, IN p_ImageName LONGTEXT, IN p_ImageUrl LONGTEXT)
BEGIN
  INSERT INTO FY_CMS_ArchiveImage (PortalId, ArcId, ImageName, ImageUrl) VALUES (p_PortalId, p_ArcId, p_ImageName, p_ImageUrl);
END //

-- FY_CMS_DeleteArchiveByItemId (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteArchiveByItemId(IN p_ArcId INT, IN p_ItemId INT)
BEGIN
  DELETE FROM FY_CMS_ArchiveLog WHERE ItemId = p_ItemId;
  DELETE FROM FY_CMS_ArchiveUser WHERE ItemId = p_ItemId;
  DELETE FROM FY_CMS_ArchiveItem WHERE ArcId = p_ArcId AND ItemId = p_ItemId;
END //

-- FY_CMS_IsLastDefaultItem (ExecuteScalar)
CREATE PROCEDURE FY_CMS_IsLastDefaultItem(IN p_ArcId INT, IN p_ItemId INT, IN p_CultureCode LONGTEXT)
BEGIN
  DECLARE v_Count INT;
  SELECT COUNT(*) INTO v_Count FROM FY_CMS_ArchiveItem i JOIN FY_CMS_Archive a ON a.ArcId = i.ArcId
  WHERE i.ArcId = p_ArcId AND i.CultureCode = IFNULL(NULLIF(p_CultureCode, ''), a.DefaultCultureCode)
    AND (i.IsPublished = 1 OR i.ItemId = p_ItemId);
  SELECT v_Count;
END //

-- FY_CMS_AddArchive (ExecuteDataset)
CREATE PROCEDURE FY_CMS_AddArchive(IN p_ArcId INT, IN p_PortalId INT, IN p_CategoryId INT, IN p_ContentTypeId INT, IN p_DetailTabId INT, IN p_DetailTemplate LONGTEXT,
    IN p_UnauthorizedDetailTemplate LONGTEXT, IN p_SpecialListTemplate LONGTEXT, IN p_PermissionControl TINYINT(1), IN p_Property LONGTEXT, IN p_Money INT,
    IN p_ArcOrder INT, IN p_PubDate DATETIME, IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_Flag LONGTEXT, IN p_Click INT,
    IN p_IsDeleted TINYINT(1), IN p_IsPublished TINYINT(1), IN p_PublishedDate DATETIME, IN p_Litpic LONGTEXT, IN p_AllowComments TINYINT(1),
    IN p_PermaLink LONGTEXT, IN p_DownloadImage TINYINT(1), IN p_Copyright LONGTEXT, IN p_DisplayCopyright TINYINT(1), IN p_CommentCount INT,
    IN p_CreateByUser INT, IN p_CultureCode LONGTEXT, IN p_DefaultCultureCode LONGTEXT, IN p_Author LONGTEXT, IN p_Source LONGTEXT, IN p_Keyword LONGTEXT,
    IN p_Description LONGTEXT, IN p_Summary LONGTEXT, IN p_ArcContent LONGTEXT, IN p_Version INT, IN p_StateId INT, IN p_Title LONGTEXT,
    IN p_ShortTitle LONGTEXT, IN p_SEOTitle LONGTEXT, IN p_MaximumVersionHistory INT, IN p_ItemId INT, IN p_ST2H1 LONGTEXT, IN p_ST2H2 LONGTEXT,
    IN p_ST2H3 LONGTEXT, IN p_ST2H4 LONGTEXT, IN p_ST2H5 LONGTEXT, IN p_ST2H6 LONGTEXT, IN p_ST2H7 LONGTEXT, IN p_ST2H8 LONGTEXT, IN p_ST2H9 LONGTEXT,
    IN p_ST2H10 LONGTEXT, IN p_ST5H1 LONGTEXT, IN p_ST5H2 LONGTEXT, IN p_ST5H3 LONGTEXT, IN p_ST5H4 LONGTEXT, IN p_ST5H5 LONGTEXT, IN p_ST5H6 LONGTEXT,
    IN p_ST2K1 LONGTEXT, IN p_ST2K2 LONGTEXT, IN p_ST2K3 LONGTEXT, IN p_ST2K4 LONGTEXT, IN p_ST2K5 LONGTEXT, IN p_ST2K6 LONGTEXT, IN p_STM1 LONGTEXT,
    IN p_STM2 LONGTEXT, IN p_STM3 LONGTEXT, IN p_STM4 LONGTEXT, IN p_STM5 LONGTEXT, IN p_SI1 INT, IN p_SI2 INT, IN p_SI3 INT, IN p_SI4 INT, IN p_SI5 INT,
    IN p_SI6 INT, IN p_SI7 INT, IN p_SI8 INT, IN p_SB1 TINYINT(1), IN p_SB2 TINYINT(1), IN p_SB3 TINYINT(1), IN p_SB4 TINYINT(1), IN p_SB5 TINYINT(1),
    IN p_SB6 TINYINT(1), IN p_SB7 TINYINT(1), IN p_SB8 TINYINT(1), IN p_SDT1 DATETIME, IN p_SDT2 DATETIME, IN p_SDT3 DATETIME, IN p_SDT4 DATETIME,
    IN p_SDT5 DATETIME, IN p_SDT6 DATETIME, IN p_SDT7 DATETIME, IN p_SDT8 DATETIME, IN p_SFl1 DOUBLE, IN p_SFl2 DOUBLE, IN p_SFl3 DOUBLE, IN p_SFl4 DOUBLE,
    IN p_SFl5 DOUBLE, IN p_SFl6 DOUBLE, IN p_SFl7 DOUBLE, IN p_SFl8 DOUBLE, IN p_LS2H1 LONGTEXT, IN p_LS2H2 LONGTEXT, IN p_LS2H3 LONGTEXT,
    IN p_LS2H4 LONGTEXT, IN p_LS2H5 LONGTEXT, IN p_LS2H6 LONGTEXT, IN p_LS2H7 LONGTEXT, IN p_LS2H8 LONGTEXT, IN p_LS2H9 LONGTEXT, IN p_LS2H10 LONGTEXT,
    IN p_LS5H1 LONGTEXT, IN p_LS5H2 LONGTEXT, IN p_LS5H3 LONGTEXT, IN p_LS5H4 LONGTEXT, IN p_LS5H5 LONGTEXT, IN p_LS5H6 LONGTEXT, IN p_LS2K1 LONGTEXT,
    IN p_LS2K2 LONGTEXT, IN p_LS2K3 LONGTEXT, IN p_LS2K4 LONGTEXT, IN p_LS2K5 LONGTEXT, IN p_LS2K6 LONGTEXT, IN p_LSM1 LONGTEXT, IN p_LSM2 LONGTEXT,
    IN p_LSM3 LONGTEXT, IN p_LSM4 LONGTEXT, IN p_LSM5 LONGTEXT, IN p_LI1 INT, IN p_LI2 INT, IN p_LI3 INT, IN p_LI4 INT, IN p_LI5 INT, IN p_LI6 INT,
    IN p_LI7 INT, IN p_LI8 INT, IN p_LB1 TINYINT(1), IN p_LB2 TINYINT(1), IN p_LB3 TINYINT(1), IN p_LB4 TINYINT(1), IN p_LB5 TINYINT(1),
    IN p_LB6 TINYINT(1), IN p_LB7 TINYINT(1), IN p_LB8 TINYINT(1), IN p_LDT1 DATETIME, IN p_LDT2 DATETIME, IN p_LDT3 DATETIME, IN p_LDT4 DATETIME,
    IN p_LDT5 DATETIME, IN p_LDT6 DATETIME, IN p_LDT7 DATETIME, IN p_LDT8 DATETIME, IN p_LFl1 DOUBLE, IN p_LFl2 DOUBLE, IN p_LFl3 DOUBLE, IN p_LFl4 DOUBLE,
    IN p_LFl5 DOUBLE, IN p_LFl6 DOUBLE, IN p_LFl7 DOUBLE, IN p_LFl8 DOUBLE)
BEGIN
  DECLARE v_ArcId INT;
  DECLARE v_ItemId INT;
  DECLARE v_Version INT;
  SET v_ArcId = p_ArcId;
  IF IFNULL(v_ArcId, 0) <= 0 OR NOT EXISTS (SELECT 1 FROM FY_CMS_Archive WHERE ArcId = v_ArcId) THEN
    INSERT INTO FY_CMS_Archive SET PortalID = p_PortalId, DefaultCultureCode = IFNULL(NULLIF(p_DefaultCultureCode, ''), p_CultureCode),
      adduserid = p_CreateByUser, addtime = NOW(), lastpost = NOW();
    SET v_ArcId = LAST_INSERT_ID();
  END IF;
  UPDATE FY_CMS_Archive SET
    CategoryId = p_CategoryId,
    ContentTypeId = p_ContentTypeId,
    DetailTabId = p_DetailTabId,
    DetailTemplate = p_DetailTemplate,
    UnauthorizedDetailTemplate = p_UnauthorizedDetailTemplate,
    SpecialListTemplate = p_SpecialListTemplate,
    PermissionControl = IFNULL(p_PermissionControl, 0),
    Property = p_Property,
    money = p_Money,
    ArcOrder = IFNULL(p_ArcOrder, 0),
    pubdate = p_PubDate,
    starttime = p_StartDate,
    stoptime = p_EndDate,
    flag = p_Flag,
    click = IFNULL(p_Click, 0),
    isdeleted = IFNULL(p_IsDeleted, 0),
    ispost = IFNULL(p_IsPublished, 0),
    publishdate = p_PublishedDate,
    litpic = p_Litpic,
    allowcomment = IFNULL(p_AllowComments, 0),
    permalink = p_PermaLink,
    downloadimage = IFNULL(p_DownloadImage, 0),
    copyright = p_Copyright,
    displaycopyright = IFNULL(p_DisplayCopyright, 0),
    commentcount = IFNULL(p_CommentCount, 0),
    customText1 = p_ST2H1,
    customText2 = p_ST2H2,
    customText3 = p_ST2H3,
    customText4 = p_ST2H4,
    customText5 = p_ST2H5,
    customText6 = p_ST2H6,
    customText7 = p_ST2H7,
    customText8 = p_ST2H8,
    customText9 = p_ST2H9,
    customText10 = p_ST2H10,
    customText11 = p_ST5H1,
    customText12 = p_ST5H2,
    customText13 = p_ST5H3,
    customText14 = p_ST5H4,
    customText15 = p_ST5H5,
    customText16 = p_ST5H6,
    customText17 = p_ST2K1,
    customText18 = p_ST2K2,
    customText19 = p_ST2K3,
    customText20 = p_ST2K4,
    customText21 = p_ST2K5,
    customText22 = p_ST2K6,
    customText23 = p_STM1,
    customText24 = p_STM2,
    customText25 = p_STM3,
    customText26 = p_STM4,
    customText27 = p_STM5,
    customInt1 = p_SI1,
    customInt2 = p_SI2,
    customInt3 = p_SI3,
    customInt4 = p_SI4,
    customInt5 = p_SI5,
    customInt6 = p_SI6,
    customInt7 = p_SI7,
    customInt8 = p_SI8,
    customBool1 = p_SB1,
    customBool2 = p_SB2,
    customBool3 = p_SB3,
    customBool4 = p_SB4,
    customBool5 = p_SB5,
    customBool6 = p_SB6,
    customBool7 = p_SB7,
    customBool8 = p_SB8,
    customDate1 = p_SDT1,
    customDate2 = p_SDT2,
    customDate3 = p_SDT3,
    customDate4 = p_SDT4,
    customDate5 = p_SDT5,
    customDate6 = p_SDT6,
    customDate7 = p_SDT7,
    customDate8 = p_SDT8,
    customFloat1 = p_SFl1,
    customFloat2 = p_SFl2,
    customFloat3 = p_SFl3,
    customFloat4 = p_SFl4,
    customFloat5 = p_SFl5,
    customFloat6 = p_SFl6,
    customFloat7 = p_SFl7,
    customFloat8 = p_SFl8,
    lastpost = NOW()
  WHERE ArcId = v_ArcId;
  SELECT IFNULL(MAX(Version), 0) + 1 INTO v_Version FROM FY_CMS_ArchiveItem WHERE ArcId = v_ArcId AND CultureCode = p_CultureCode;
  INSERT INTO FY_CMS_ArchiveItem SET ArcId = v_ArcId, CultureCode = p_CultureCode, Version = v_Version,
    StateID = p_StateId,
    IsPublished = IFNULL(p_IsPublished, 0),
    title = p_Title,
    shorttitle = p_ShortTitle,
    SEOTitle = p_SEOTitle,
    author = p_Author,
    source = p_Source,
    keywords = p_Keyword,
    description = p_Description,
    summary = p_Summary,
    content = p_ArcContent,
    customText28 = p_LS2H1,
    customText29 = p_LS2H2,
    customText30 = p_LS2H3,
    customText31 = p_LS2H4,
    customText32 = p_LS2H5,
    customText33 = p_LS2H6,
    customText34 = p_LS2H7,
    customText35 = p_LS2H8,
    customText36 = p_LS2H9,
    customText37 = p_LS2H10,
    customText38 = p_LS5H1,
    customText39 = p_LS5H2,
    customText40 = p_LS5H3,
    customText41 = p_LS5H4,
    customText42 = p_LS5H5,
    customText43 = p_LS5H6,
    customText44 = p_LS2K1,
    customText45 = p_LS2K2,
    customText46 = p_LS2K3,
    customText47 = p_LS2K4,
    customText48 = p_LS2K5,
    customText49 = p_LS2K6,
    customText50 = p_LSM1,
    customText51 = p_LSM2,
    customText52 = p_LSM3,
    customText53 = p_LSM4,
    customText54 = p_LSM5,
    customInt9 = p_LI1,
    customInt10 = p_LI2,
    customInt11 = p_LI3,
    customInt12 = p_LI4,
    customInt13 = p_LI5,
    customInt14 = p_LI6,
    customInt15 = p_LI7,
    customInt16 = p_LI8,
    customBool9 = p_LB1,
    customBool10 = p_LB2,
    customBool11 = p_LB3,
    customBool12 = p_LB4,
    customBool13 = p_LB5,
    customBool14 = p_LB6,
    customBool15 = p_LB7,
    customBool16 = p_LB8,
    customDate9 = p_LDT1,
    customDate10 = p_LDT2,
    customDate11 = p_LDT3,
    customDate12 = p_LDT4,
    customDate13 = p_LDT5,
    customDate14 = p_LDT6,
    customDate15 = p_LDT7,
    customDate16 = p_LDT8,
    amount1 = p_LFl1,
    amount2 = p_LFl2,
    amount3 = p_LFl3,
    amount4 = p_LFl4,
    amount5 = p_LFl5,
    amount6 = p_LFl6,
    amount7 = p_LFl7,
    amount8 = p_LFl8,
    CreatedByUserID = p_CreateByUser, CreatedOnDate = NOW(), upuserid = p_CreateByUser, uptime = NOW();
  SET v_ItemId = LAST_INSERT_ID();
  -- keep at most MaximumVersionHistory versions of this culture
  IF IFNULL(p_MaximumVersionHistory, 0) > 0 THEN
    DELETE FROM FY_CMS_ArchiveItem WHERE ArcId = v_ArcId AND CultureCode = p_CultureCode AND Version <= v_Version - p_MaximumVersionHistory;
  END IF;
  SELECT v_ItemId AS ItemId, v_ArcId AS ReturnValue;
END //

-- FY_CMS_UpdateArchive (ExecuteScalar)
CREATE PROCEDURE FY_CMS_UpdateArchive(IN p_ArcId INT, IN p_PortalId INT, IN p_CategoryId INT, IN p_ContentTypeId INT, IN p_DetailTabId INT, IN p_DetailTemplate LONGTEXT,
    IN p_UnauthorizedDetailTemplate LONGTEXT, IN p_SpecialListTemplate LONGTEXT, IN p_PermissionControl TINYINT(1), IN p_Property LONGTEXT, IN p_Money INT,
    IN p_ArcOrder INT, IN p_PubDate DATETIME, IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_Flag LONGTEXT, IN p_Click INT,
    IN p_IsDeleted TINYINT(1), IN p_IsPublished TINYINT(1), IN p_PublishedDate DATETIME, IN p_Litpic LONGTEXT, IN p_AllowComments TINYINT(1),
    IN p_PermaLink LONGTEXT, IN p_DownloadImage TINYINT(1), IN p_Copyright LONGTEXT, IN p_DisplayCopyright TINYINT(1), IN p_CommentCount INT,
    IN p_ModifyByUser INT, IN p_CultureCode LONGTEXT, IN p_Author LONGTEXT, IN p_Source LONGTEXT, IN p_Keyword LONGTEXT, IN p_Description LONGTEXT,
    IN p_Summary LONGTEXT, IN p_ArcContent LONGTEXT, IN p_Version INT, IN p_StateId INT, IN p_Title LONGTEXT, IN p_ShortTitle LONGTEXT,
    IN p_SEOTitle LONGTEXT, IN p_MaximumVersionHistory INT, IN p_ItemId INT, IN p_ST2H1 LONGTEXT, IN p_ST2H2 LONGTEXT, IN p_ST2H3 LONGTEXT,
    IN p_ST2H4 LONGTEXT, IN p_ST2H5 LONGTEXT, IN p_ST2H6 LONGTEXT, IN p_ST2H7 LONGTEXT, IN p_ST2H8 LONGTEXT, IN p_ST2H9 LONGTEXT, IN p_ST2H10 LONGTEXT,
    IN p_ST5H1 LONGTEXT, IN p_ST5H2 LONGTEXT, IN p_ST5H3 LONGTEXT, IN p_ST5H4 LONGTEXT, IN p_ST5H5 LONGTEXT, IN p_ST5H6 LONGTEXT, IN p_ST2K1 LONGTEXT,
    IN p_ST2K2 LONGTEXT, IN p_ST2K3 LONGTEXT, IN p_ST2K4 LONGTEXT, IN p_ST2K5 LONGTEXT, IN p_ST2K6 LONGTEXT, IN p_STM1 LONGTEXT, IN p_STM2 LONGTEXT,
    IN p_STM3 LONGTEXT, IN p_STM4 LONGTEXT, IN p_STM5 LONGTEXT, IN p_SI1 INT, IN p_SI2 INT, IN p_SI3 INT, IN p_SI4 INT, IN p_SI5 INT, IN p_SI6 INT,
    IN p_SI7 INT, IN p_SI8 INT, IN p_SB1 TINYINT(1), IN p_SB2 TINYINT(1), IN p_SB3 TINYINT(1), IN p_SB4 TINYINT(1), IN p_SB5 TINYINT(1),
    IN p_SB6 TINYINT(1), IN p_SB7 TINYINT(1), IN p_SB8 TINYINT(1), IN p_SDT1 DATETIME, IN p_SDT2 DATETIME, IN p_SDT3 DATETIME, IN p_SDT4 DATETIME,
    IN p_SDT5 DATETIME, IN p_SDT6 DATETIME, IN p_SDT7 DATETIME, IN p_SDT8 DATETIME, IN p_SFl1 DOUBLE, IN p_SFl2 DOUBLE, IN p_SFl3 DOUBLE, IN p_SFl4 DOUBLE,
    IN p_SFl5 DOUBLE, IN p_SFl6 DOUBLE, IN p_SFl7 DOUBLE, IN p_SFl8 DOUBLE, IN p_LS2H1 LONGTEXT, IN p_LS2H2 LONGTEXT, IN p_LS2H3 LONGTEXT,
    IN p_LS2H4 LONGTEXT, IN p_LS2H5 LONGTEXT, IN p_LS2H6 LONGTEXT, IN p_LS2H7 LONGTEXT, IN p_LS2H8 LONGTEXT, IN p_LS2H9 LONGTEXT, IN p_LS2H10 LONGTEXT,
    IN p_LS5H1 LONGTEXT, IN p_LS5H2 LONGTEXT, IN p_LS5H3 LONGTEXT, IN p_LS5H4 LONGTEXT, IN p_LS5H5 LONGTEXT, IN p_LS5H6 LONGTEXT, IN p_LS2K1 LONGTEXT,
    IN p_LS2K2 LONGTEXT, IN p_LS2K3 LONGTEXT, IN p_LS2K4 LONGTEXT, IN p_LS2K5 LONGTEXT, IN p_LS2K6 LONGTEXT, IN p_LSM1 LONGTEXT, IN p_LSM2 LONGTEXT,
    IN p_LSM3 LONGTEXT, IN p_LSM4 LONGTEXT, IN p_LSM5 LONGTEXT, IN p_LI1 INT, IN p_LI2 INT, IN p_LI3 INT, IN p_LI4 INT, IN p_LI5 INT, IN p_LI6 INT,
    IN p_LI7 INT, IN p_LI8 INT, IN p_LB1 TINYINT(1), IN p_LB2 TINYINT(1), IN p_LB3 TINYINT(1), IN p_LB4 TINYINT(1), IN p_LB5 TINYINT(1),
    IN p_LB6 TINYINT(1), IN p_LB7 TINYINT(1), IN p_LB8 TINYINT(1), IN p_LDT1 DATETIME, IN p_LDT2 DATETIME, IN p_LDT3 DATETIME, IN p_LDT4 DATETIME,
    IN p_LDT5 DATETIME, IN p_LDT6 DATETIME, IN p_LDT7 DATETIME, IN p_LDT8 DATETIME, IN p_LFl1 DOUBLE, IN p_LFl2 DOUBLE, IN p_LFl3 DOUBLE, IN p_LFl4 DOUBLE,
    IN p_LFl5 DOUBLE, IN p_LFl6 DOUBLE, IN p_LFl7 DOUBLE, IN p_LFl8 DOUBLE)
BEGIN
  UPDATE FY_CMS_Archive SET
    CategoryId = p_CategoryId,
    ContentTypeId = p_ContentTypeId,
    DetailTabId = p_DetailTabId,
    DetailTemplate = p_DetailTemplate,
    UnauthorizedDetailTemplate = p_UnauthorizedDetailTemplate,
    SpecialListTemplate = p_SpecialListTemplate,
    PermissionControl = IFNULL(p_PermissionControl, 0),
    Property = p_Property,
    money = p_Money,
    ArcOrder = IFNULL(p_ArcOrder, 0),
    pubdate = p_PubDate,
    starttime = p_StartDate,
    stoptime = p_EndDate,
    flag = p_Flag,
    click = IFNULL(p_Click, 0),
    isdeleted = IFNULL(p_IsDeleted, 0),
    ispost = IFNULL(p_IsPublished, 0),
    publishdate = p_PublishedDate,
    litpic = p_Litpic,
    allowcomment = IFNULL(p_AllowComments, 0),
    permalink = p_PermaLink,
    downloadimage = IFNULL(p_DownloadImage, 0),
    copyright = p_Copyright,
    displaycopyright = IFNULL(p_DisplayCopyright, 0),
    commentcount = IFNULL(p_CommentCount, 0),
    customText1 = p_ST2H1,
    customText2 = p_ST2H2,
    customText3 = p_ST2H3,
    customText4 = p_ST2H4,
    customText5 = p_ST2H5,
    customText6 = p_ST2H6,
    customText7 = p_ST2H7,
    customText8 = p_ST2H8,
    customText9 = p_ST2H9,
    customText10 = p_ST2H10,
    customText11 = p_ST5H1,
    customText12 = p_ST5H2,
    customText13 = p_ST5H3,
    customText14 = p_ST5H4,
    customText15 = p_ST5H5,
    customText16 = p_ST5H6,
    customText17 = p_ST2K1,
    customText18 = p_ST2K2,
    customText19 = p_ST2K3,
    customText20 = p_ST2K4,
    customText21 = p_ST2K5,
    customText22 = p_ST2K6,
    customText23 = p_STM1,
    customText24 = p_STM2,
    customText25 = p_STM3,
    customText26 = p_STM4,
    customText27 = p_STM5,
    customInt1 = p_SI1,
    customInt2 = p_SI2,
    customInt3 = p_SI3,
    customInt4 = p_SI4,
    customInt5 = p_SI5,
    customInt6 = p_SI6,
    customInt7 = p_SI7,
    customInt8 = p_SI8,
    customBool1 = p_SB1,
    customBool2 = p_SB2,
    customBool3 = p_SB3,
    customBool4 = p_SB4,
    customBool5 = p_SB5,
    customBool6 = p_SB6,
    customBool7 = p_SB7,
    customBool8 = p_SB8,
    customDate1 = p_SDT1,
    customDate2 = p_SDT2,
    customDate3 = p_SDT3,
    customDate4 = p_SDT4,
    customDate5 = p_SDT5,
    customDate6 = p_SDT6,
    customDate7 = p_SDT7,
    customDate8 = p_SDT8,
    customFloat1 = p_SFl1,
    customFloat2 = p_SFl2,
    customFloat3 = p_SFl3,
    customFloat4 = p_SFl4,
    customFloat5 = p_SFl5,
    customFloat6 = p_SFl6,
    customFloat7 = p_SFl7,
    customFloat8 = p_SFl8
  WHERE ArcId = p_ArcId;
  UPDATE FY_CMS_ArchiveItem SET
    StateID = p_StateId,
    IsPublished = IFNULL(p_IsPublished, 0),
    title = p_Title,
    shorttitle = p_ShortTitle,
    SEOTitle = p_SEOTitle,
    author = p_Author,
    source = p_Source,
    keywords = p_Keyword,
    description = p_Description,
    summary = p_Summary,
    content = p_ArcContent,
    customText28 = p_LS2H1,
    customText29 = p_LS2H2,
    customText30 = p_LS2H3,
    customText31 = p_LS2H4,
    customText32 = p_LS2H5,
    customText33 = p_LS2H6,
    customText34 = p_LS2H7,
    customText35 = p_LS2H8,
    customText36 = p_LS2H9,
    customText37 = p_LS2H10,
    customText38 = p_LS5H1,
    customText39 = p_LS5H2,
    customText40 = p_LS5H3,
    customText41 = p_LS5H4,
    customText42 = p_LS5H5,
    customText43 = p_LS5H6,
    customText44 = p_LS2K1,
    customText45 = p_LS2K2,
    customText46 = p_LS2K3,
    customText47 = p_LS2K4,
    customText48 = p_LS2K5,
    customText49 = p_LS2K6,
    customText50 = p_LSM1,
    customText51 = p_LSM2,
    customText52 = p_LSM3,
    customText53 = p_LSM4,
    customText54 = p_LSM5,
    customInt9 = p_LI1,
    customInt10 = p_LI2,
    customInt11 = p_LI3,
    customInt12 = p_LI4,
    customInt13 = p_LI5,
    customInt14 = p_LI6,
    customInt15 = p_LI7,
    customInt16 = p_LI8,
    customBool9 = p_LB1,
    customBool10 = p_LB2,
    customBool11 = p_LB3,
    customBool12 = p_LB4,
    customBool13 = p_LB5,
    customBool14 = p_LB6,
    customBool15 = p_LB7,
    customBool16 = p_LB8,
    customDate9 = p_LDT1,
    customDate10 = p_LDT2,
    customDate11 = p_LDT3,
    customDate12 = p_LDT4,
    customDate13 = p_LDT5,
    customDate14 = p_LDT6,
    customDate15 = p_LDT7,
    customDate16 = p_LDT8,
    amount1 = p_LFl1,
    amount2 = p_LFl2,
    amount3 = p_LFl3,
    amount4 = p_LFl4,
    amount5 = p_LFl5,
    amount6 = p_LFl6,
    amount7 = p_LFl7,
    amount8 = p_LFl8,
    upuserid = p_ModifyByUser, uptime = NOW()
  WHERE ItemId = p_ItemId;
  IF IFNULL(p_MaximumVersionHistory, 0) > 0 THEN
    DELETE FROM FY_CMS_ArchiveItem WHERE ArcId = p_ArcId AND CultureCode = p_CultureCode
      AND Version <= (SELECT MAX(x.Version) FROM (SELECT Version FROM FY_CMS_ArchiveItem WHERE ArcId = p_ArcId AND CultureCode = p_CultureCode) x) - p_MaximumVersionHistory;
  END IF;
  SELECT p_ArcId;
END //

-- FY_CMS_SyncronizeArchive (ExecuteScalar)
CREATE PROCEDURE FY_CMS_SyncronizeArchive(IN p_ArcId INT, IN p_PortalId INT, IN p_CategoryId INT, IN p_ContentTypeId INT, IN p_DetailTabId INT, IN p_DetailTemplate LONGTEXT,
    IN p_UnauthorizedDetailTemplate LONGTEXT, IN p_SpecialListTemplate LONGTEXT, IN p_PermissionControl TINYINT(1), IN p_Property LONGTEXT, IN p_Money INT,
    IN p_ArcOrder INT, IN p_PubDate DATETIME, IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_Flag LONGTEXT, IN p_Click INT,
    IN p_IsDeleted TINYINT(1), IN p_IsPublished TINYINT(1), IN p_PublishedDate DATETIME, IN p_Litpic LONGTEXT, IN p_AllowComments TINYINT(1),
    IN p_PermaLink LONGTEXT, IN p_DownloadImage TINYINT(1), IN p_Copyright LONGTEXT, IN p_DisplayCopyright TINYINT(1), IN p_CommentCount INT,
    IN p_ModifyByUser INT, IN p_CultureCode LONGTEXT, IN p_Author LONGTEXT, IN p_Source LONGTEXT, IN p_Keyword LONGTEXT, IN p_Description LONGTEXT,
    IN p_Summary LONGTEXT, IN p_ArcContent LONGTEXT, IN p_Version INT, IN p_StateId INT, IN p_Title LONGTEXT, IN p_ShortTitle LONGTEXT, IN p_ItemId INT,
    IN p_LS2H1 LONGTEXT, IN p_LS2H2 LONGTEXT, IN p_LS2H3 LONGTEXT, IN p_LS2H4 LONGTEXT, IN p_LS2H5 LONGTEXT, IN p_LS2H6 LONGTEXT, IN p_LS2H7 LONGTEXT,
    IN p_LS2H8 LONGTEXT, IN p_LS2H9 LONGTEXT, IN p_LS2H10 LONGTEXT, IN p_LS5H1 LONGTEXT, IN p_LS5H2 LONGTEXT, IN p_LS5H3 LONGTEXT, IN p_LS5H4 LONGTEXT,
    IN p_LS5H5 LONGTEXT, IN p_LS5H6 LONGTEXT, IN p_LS2K1 LONGTEXT, IN p_LS2K2 LONGTEXT, IN p_LS2K3 LONGTEXT, IN p_LS2K4 LONGTEXT, IN p_LS2K5 LONGTEXT,
    IN p_LS2K6 LONGTEXT, IN p_LSM1 LONGTEXT, IN p_LSM2 LONGTEXT, IN p_LSM3 LONGTEXT, IN p_LSM4 LONGTEXT, IN p_LSM5 LONGTEXT, IN p_LI1 INT, IN p_LI2 INT,
    IN p_LI3 INT, IN p_LI4 INT, IN p_LI5 INT, IN p_LI6 INT, IN p_LI7 INT, IN p_LI8 INT, IN p_LB1 TINYINT(1), IN p_LB2 TINYINT(1), IN p_LB3 TINYINT(1),
    IN p_LB4 TINYINT(1), IN p_LB5 TINYINT(1), IN p_LB6 TINYINT(1), IN p_LB7 TINYINT(1), IN p_LB8 TINYINT(1), IN p_LDT1 DATETIME, IN p_LDT2 DATETIME,
    IN p_LDT3 DATETIME, IN p_LDT4 DATETIME, IN p_LDT5 DATETIME, IN p_LDT6 DATETIME, IN p_LDT7 DATETIME, IN p_LDT8 DATETIME, IN p_LFl1 DOUBLE,
    IN p_LFl2 DOUBLE, IN p_LFl3 DOUBLE, IN p_LFl4 DOUBLE, IN p_LFl5 DOUBLE, IN p_LFl6 DOUBLE, IN p_LFl7 DOUBLE, IN p_LFl8 DOUBLE,
    IN p_DeleteDisabledLanguage TINYINT(1))
BEGIN
  UPDATE FY_CMS_Archive SET
    CategoryId = p_CategoryId,
    ContentTypeId = p_ContentTypeId,
    DetailTabId = p_DetailTabId,
    DetailTemplate = p_DetailTemplate,
    UnauthorizedDetailTemplate = p_UnauthorizedDetailTemplate,
    SpecialListTemplate = p_SpecialListTemplate,
    PermissionControl = IFNULL(p_PermissionControl, 0),
    Property = p_Property,
    money = p_Money,
    ArcOrder = IFNULL(p_ArcOrder, 0),
    pubdate = p_PubDate,
    starttime = p_StartDate,
    stoptime = p_EndDate,
    flag = p_Flag,
    click = IFNULL(p_Click, 0),
    isdeleted = IFNULL(p_IsDeleted, 0),
    ispost = IFNULL(p_IsPublished, 0),
    publishdate = p_PublishedDate,
    litpic = p_Litpic,
    allowcomment = IFNULL(p_AllowComments, 0),
    permalink = p_PermaLink,
    downloadimage = IFNULL(p_DownloadImage, 0),
    copyright = p_Copyright,
    displaycopyright = IFNULL(p_DisplayCopyright, 0),
    commentcount = IFNULL(p_CommentCount, 0)
  WHERE ArcId = p_ArcId;
  INSERT INTO FY_CMS_ArchiveItem (ArcId, CultureCode, Version, StateID, IsPublished, title, shorttitle, author, source, keywords, description, summary, content, customText28, customText29, customText30, customText31, customText32, customText33, customText34, customText35, customText36, customText37, customText38, customText39, customText40, customText41, customText42, customText43, customText44, customText45, customText46, customText47, customText48, customText49, customText50, customText51, customText52, customText53, customText54, customInt9, customInt10, customInt11, customInt12, customInt13, customInt14, customInt15, customInt16, customBool9, customBool10, customBool11, customBool12, customBool13, customBool14, customBool15, customBool16, customDate9, customDate10, customDate11, customDate12, customDate13, customDate14, customDate15, customDate16, amount1, amount2, amount3, amount4, amount5, amount6, amount7, amount8, SEOTitle, CreatedByUserID, CreatedOnDate, upuserid, uptime)
  SELECT p_ArcId, pl.CultureCode, 1, p_StateId, IFNULL(p_IsPublished, 0), p_Title, p_ShortTitle, p_Author, p_Source, p_Keyword, p_Description, p_Summary, p_ArcContent, p_LS2H1, p_LS2H2, p_LS2H3, p_LS2H4, p_LS2H5, p_LS2H6, p_LS2H7, p_LS2H8, p_LS2H9, p_LS2H10, p_LS5H1, p_LS5H2, p_LS5H3, p_LS5H4, p_LS5H5, p_LS5H6, p_LS2K1, p_LS2K2, p_LS2K3, p_LS2K4, p_LS2K5, p_LS2K6, p_LSM1, p_LSM2, p_LSM3, p_LSM4, p_LSM5, p_LI1, p_LI2, p_LI3, p_LI4, p_LI5, p_LI6, p_LI7, p_LI8, p_LB1, p_LB2, p_LB3, p_LB4, p_LB5, p_LB6, p_LB7, p_LB8, p_LDT1, p_LDT2, p_LDT3, p_LDT4, p_LDT5, p_LDT6, p_LDT7, p_LDT8, p_LFl1, p_LFl2, p_LFl3, p_LFl4, p_LFl5, p_LFl6, p_LFl7, p_LFl8, (SELECT SEOTitle FROM FY_CMS_ArchiveItem WHERE ItemId = p_ItemId), p_ModifyByUser, NOW(), p_ModifyByUser, NOW()
  FROM FY_CMS_PortalLanguage pl
  WHERE pl.PortalID = p_PortalId AND pl.CultureCode <> p_CultureCode
    AND NOT EXISTS (SELECT 1 FROM FY_CMS_ArchiveItem x WHERE x.ArcId = p_ArcId AND x.CultureCode = pl.CultureCode);
  IF p_DeleteDisabledLanguage THEN
    DELETE FROM FY_CMS_ArchiveItem WHERE ArcId = p_ArcId
      AND CultureCode NOT IN (SELECT CultureCode FROM FY_CMS_PortalLanguage WHERE PortalID = p_PortalId)
      AND CultureCode NOT IN (SELECT IFNULL(DefaultCultureCode, '') FROM FY_CMS_Archive WHERE ArcId = p_ArcId);
  END IF;
  SELECT p_ArcId;
END //

-- FY_CMS_UpdateArchiveInfo (ExecuteScalar)
CREATE PROCEDURE FY_CMS_UpdateArchiveInfo(IN p_ArcId INT, IN p_PortalId INT, IN p_CategoryId INT, IN p_ContentTypeId INT, IN p_DetailTabId INT, IN p_DetailTemplate LONGTEXT,
    IN p_UnauthorizedDetailTemplate LONGTEXT, IN p_SpecialListTemplate LONGTEXT, IN p_PermissionControl TINYINT(1), IN p_Property LONGTEXT, IN p_Money INT,
    IN p_ArcOrder INT, IN p_PublishedDate DATETIME, IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_Flag LONGTEXT, IN p_Click INT,
    IN p_IsDeleted TINYINT(1), IN p_IsPublished TINYINT(1), IN p_Litpic LONGTEXT, IN p_AllowComments TINYINT(1), IN p_PermaLink LONGTEXT,
    IN p_DownloadImage TINYINT(1), IN p_Copyright LONGTEXT, IN p_DisplayCopyright TINYINT(1), IN p_CommentCount INT, IN p_CultureCode LONGTEXT)
BEGIN
  UPDATE FY_CMS_Archive SET CategoryId = p_CategoryId, ContentTypeId = p_ContentTypeId, DetailTabId = p_DetailTabId, DetailTemplate = p_DetailTemplate,
    UnauthorizedDetailTemplate = p_UnauthorizedDetailTemplate, SpecialListTemplate = p_SpecialListTemplate, PermissionControl = IFNULL(p_PermissionControl, 0),
    Property = p_Property, money = p_Money, ArcOrder = IFNULL(p_ArcOrder, 0), pubdate = p_PublishedDate, starttime = p_StartDate, stoptime = p_EndDate,
    flag = p_Flag, click = IFNULL(p_Click, 0), isdeleted = IFNULL(p_IsDeleted, 0), ispost = IFNULL(p_IsPublished, 0), litpic = p_Litpic,
    allowcomment = IFNULL(p_AllowComments, 0), permalink = p_PermaLink, downloadimage = IFNULL(p_DownloadImage, 0), copyright = p_Copyright,
    displaycopyright = IFNULL(p_DisplayCopyright, 0), commentcount = IFNULL(p_CommentCount, 0)
  WHERE ArcId = p_ArcId AND PortalID = p_PortalId;
  UPDATE FY_CMS_ArchiveItem SET IsPublished = IFNULL(p_IsPublished, 0) WHERE ItemId = FY_CMS_ArchiveItemOf(p_ArcId, p_CultureCode, 1);
  SELECT p_ArcId;
END //

-- FY_CMS_UpdateArchiveClick (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateArchiveClick(IN p_ArcId INT)
BEGIN
  UPDATE FY_CMS_Archive SET click = click + 1 WHERE ArcId = p_ArcId;
END //

-- FY_CMS_AddArchiveUser (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_AddArchiveUser(IN p_ItemId INT, IN p_StateId INT, IN p_ArcId INT, IN p_UserId INT)
BEGIN
  INSERT INTO FY_CMS_ArchiveUser (ItemId, StateID, ArcId, UserID, CreatedOnDate) VALUES (p_ItemId, p_StateId, p_ArcId, p_UserId, NOW());
END //

-- FY_CMS_DeleteArchiveUsers (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteArchiveUsers()
BEGIN
  -- users waiting for an item that has left the state they were told about
  DELETE u FROM FY_CMS_ArchiveUser u LEFT JOIN FY_CMS_ArchiveItem i ON i.ItemId = u.ItemId
  WHERE i.ItemId IS NULL OR NOT (i.StateID <=> u.StateID);
END //

-- FY_CMS_GetArchiveLog (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetArchiveLog(IN p_ItemID INT)
BEGIN
  SELECT l.ArchiveLogID, l.ItemId, i.ArcId, i.Version, i.title AS Title, l.StateID, NULL AS StateName, l.Comment, l.Approved,
    l.CreatedByUserID, NULL AS DisplayName, l.CreatedOnDate
  FROM FY_CMS_ArchiveLog l LEFT JOIN FY_CMS_ArchiveItem i ON i.ItemId = l.ItemId
  WHERE l.ItemId = p_ItemID ORDER BY l.CreatedOnDate DESC, l.ArchiveLogID DESC;
END //

-- FY_CMS_AddArchiveLog (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_AddArchiveLog(IN p_ItemId INT, IN p_StateId INT, IN p_Comment LONGTEXT, IN p_Approved TINYINT(1), IN p_CreatedByUserID INT)
BEGIN
  INSERT INTO FY_CMS_ArchiveLog (ItemId, StateID, Comment, Approved, CreatedByUserID, CreatedOnDate)
  VALUES (p_ItemId, p_StateId, p_Comment, IFNULL(p_Approved, 0), p_CreatedByUserID, NOW());
END //

-- FY_CMS_GetArchiveUser (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetArchiveUser(IN p_UserId INT)
BEGIN
  SELECT u.ArchiveUserID, u.ItemId, u.StateID, u.ArcId, u.UserID, u.CreatedOnDate, i.title AS ArchiveTitle, i.Version
  FROM FY_CMS_ArchiveUser u LEFT JOIN FY_CMS_ArchiveItem i ON i.ItemId = u.ItemId
  WHERE u.UserID = p_UserId ORDER BY u.CreatedOnDate DESC, u.ArchiveUserID DESC;
END //

-- FY_CMS_PreDeleteArchiveByArcId (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_PreDeleteArchiveByArcId(IN p_ArcId INT)
BEGIN
  UPDATE FY_CMS_Archive SET isdeleted = 1 WHERE ArcId = p_ArcId;
END //

-- FY_CMS_GetRelatedArchivesByArchiveId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetRelatedArchivesByArchiveId(IN p_ArchiveId INT, IN p_ShowPublished TINYINT(1), IN p_CultureCode LONGTEXT)
BEGIN
  SELECT r.RID, r.ArchiveId, r.RelatedArcId, r.RelationshipType, v.title AS Title
  FROM FY_CMS_RelatedArchive r
  JOIN FY_CMS_vArchive v ON v.ArcId = IF(r.ArchiveId = p_ArchiveId, r.RelatedArcId, r.ArchiveId)
    AND v.ItemId = FY_CMS_ArchiveItemOf(v.ArcId, p_CultureCode, NOT IFNULL(p_ShowPublished, 0))
  WHERE r.ArchiveId = p_ArchiveId OR (r.RelatedArcId = p_ArchiveId AND r.RelationshipType = 2)
  ORDER BY r.RID;
END //

-- FY_CMS_GetRelatedArchivesViewByArchiveId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetRelatedArchivesViewByArchiveId(IN p_ArchiveId INT, IN p_ShowPublished TINYINT(1), IN p_CultureCode LONGTEXT)
BEGIN
  SELECT v.* FROM FY_CMS_vArchive v
  JOIN (SELECT DISTINCT IF(r.ArchiveId = p_ArchiveId, r.RelatedArcId, r.ArchiveId) AS ArcId FROM FY_CMS_RelatedArchive r
        WHERE r.ArchiveId = p_ArchiveId OR (r.RelatedArcId = p_ArchiveId AND r.RelationshipType = 2)) rel ON rel.ArcId = v.ArcId
  WHERE v.ItemId = FY_CMS_ArchiveItemOf(v.ArcId, p_CultureCode, NOT IFNULL(p_ShowPublished, 0)) AND v.isdeleted = 0
    AND (NOT IFNULL(p_ShowPublished, 0) OR v.ispost = 1)
  ORDER BY v.ArcOrder DESC, v.pubdate DESC, v.ArcId DESC;
END //

-- FY_CMS_AddRelatedArchive (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_AddRelatedArchive(IN p_ArchiveId INT, IN p_NewArcList LONGTEXT, IN p_RelationshipType INT)
BEGIN
  -- NewArcList: comma separated article ids
  INSERT INTO FY_CMS_RelatedArchive (ArchiveId, RelatedArcId, RelationshipType)
  SELECT p_ArchiveId, a.ArcId, p_RelationshipType FROM FY_CMS_Archive a
  WHERE FIND_IN_SET(a.ArcId, REPLACE(IFNULL(p_NewArcList, ''), ' ', '')) > 0 AND a.ArcId <> p_ArchiveId
    AND NOT EXISTS (SELECT 1 FROM FY_CMS_RelatedArchive r WHERE r.ArchiveId = p_ArchiveId AND r.RelatedArcId = a.ArcId);
END //

-- FY_CMS_DeleteRelatedArchive (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteRelatedArchive(IN p_RID INT)
BEGIN
  DELETE FROM FY_CMS_RelatedArchive WHERE RID = p_RID;
END //

-- FY_CMS_GetTypeVideoByArchiveId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetTypeVideoByArchiveId(IN p_ArchiveId INT, IN p_PortalId INT)
BEGIN
  SELECT VideoID, PortalID, ArchiveID, Path, FileName, VideoCover, VideoWidth, VideoHeight, HostedLocally, HostedElsewhere, ExternalUrl, HostedOtherServer, EmbedCode
  FROM FY_CMS_TypeVideo WHERE ArchiveID = p_ArchiveId AND PortalID = p_PortalId ORDER BY VideoID DESC;
END //

-- FY_CMS_AddTypeVideo (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddTypeVideo(IN p_PortalID INT, IN p_ArchiveID INT, IN p_Path LONGTEXT, IN p_FileName LONGTEXT, IN p_VideoCover LONGTEXT, IN p_VideoWidth INT, IN p_VideoHeight INT,
    IN p_HostedLocally TINYINT(1), IN p_HostedElsewhere TINYINT(1), IN p_ExternalUrl LONGTEXT, IN p_HostedOtherServer TINYINT(1), IN p_EmbedCode LONGTEXT)
BEGIN
  INSERT INTO FY_CMS_TypeVideo SET PortalID = p_PortalID, ArchiveID = p_ArchiveID, Path = p_Path, FileName = p_FileName, VideoCover = p_VideoCover, VideoWidth = p_VideoWidth, VideoHeight = p_VideoHeight, HostedLocally = IFNULL(p_HostedLocally, 0), HostedElsewhere = IFNULL(p_HostedElsewhere, 0), ExternalUrl = p_ExternalUrl, HostedOtherServer = IFNULL(p_HostedOtherServer, 0), EmbedCode = p_EmbedCode;
  SELECT LAST_INSERT_ID();
END //

-- FY_CMS_UpdateTypeVideoByArchiveId (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateTypeVideoByArchiveId(IN p_PortalID INT, IN p_ArchiveID INT, IN p_Path LONGTEXT, IN p_FileName LONGTEXT, IN p_VideoCover LONGTEXT, IN p_VideoWidth INT, IN p_VideoHeight INT,
    IN p_HostedLocally TINYINT(1), IN p_HostedElsewhere TINYINT(1), IN p_ExternalUrl LONGTEXT, IN p_HostedOtherServer TINYINT(1), IN p_EmbedCode LONGTEXT)
BEGIN
  UPDATE FY_CMS_TypeVideo SET PortalID = p_PortalID, ArchiveID = p_ArchiveID, Path = p_Path, FileName = p_FileName, VideoCover = p_VideoCover, VideoWidth = p_VideoWidth, VideoHeight = p_VideoHeight, HostedLocally = IFNULL(p_HostedLocally, 0), HostedElsewhere = IFNULL(p_HostedElsewhere, 0), ExternalUrl = p_ExternalUrl, HostedOtherServer = IFNULL(p_HostedOtherServer, 0), EmbedCode = p_EmbedCode WHERE ArchiveID = p_ArchiveID AND PortalID = p_PortalID;
END //

-- FY_CMS_GetTypeImagesByArchiveId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetTypeImagesByArchiveId(IN p_ArchiveId INT, IN p_PortalId INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT t.ArchiveID, t.PortalID, t.ImageID, t.Thumnail, t.FileName, t.IsDefaultImage, t.OrderIndex, l.Title, l.Caption, l.CultureCode, t.DefaultCultureCode,
    t.IST2H1, t.IST2H2, t.IST2H3, t.IST2H4, t.IST2H5, t.IST2H6, t.IST5H1, t.IST5H2, t.IST5H3, t.IST5H4, t.IST5H5, t.IST5H6, t.IST2K1, t.IST2K2, t.IST2K3, t.IST2K4, t.IST2K5, t.IST2K6, t.ISI1, t.ISI2, t.ISI3, t.ISI4, t.ISB1, t.ISB2, t.ISB3, t.ISB4, t.ISDT1, t.ISDT2, t.ISDT3, t.ISDT4, t.ISFl1, t.ISFl2, t.ISFl3, t.ISFl4,
    l.ILT2H1, l.ILT2H2, l.ILT2H3, l.ILT2H4, l.ILT2H5, l.ILT2H6, l.ILT5H1, l.ILT5H2, l.ILT5H3, l.ILT5H4, l.ILT5H5, l.ILT5H6, l.ILT2K1, l.ILT2K2, l.ILT2K3, l.ILT2K4, l.ILT2K5, l.ILT2K6, l.ILI1, l.ILI2, l.ILI3, l.ILI4, l.ILB1, l.ILB2, l.ILB3, l.ILB4, l.ILDT1, l.ILDT2, l.ILDT3, l.ILDT4, l.ILFl1, l.ILFl2, l.ILFl3, l.ILFl4
  FROM FY_CMS_TypeImage t
  LEFT JOIN FY_CMS_TypeImageLocalized l ON l.ImageID = t.ImageID AND l.CultureCode = FY_CMS_ImageCulture(t.ImageID, p_CultureCode, NULL)
  WHERE t.ArchiveID = p_ArchiveId AND t.PortalID = p_PortalId ORDER BY t.OrderIndex, t.ImageID;
END //

-- FY_CMS_GetTypeImageByImageId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetTypeImageByImageId(IN p_ImageId INT, IN p_ArchiveId INT, IN p_PortalId INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT t.ArchiveID, t.PortalID, t.ImageID, t.Thumnail, t.FileName, t.IsDefaultImage, t.OrderIndex, l.Title, l.Caption, l.CultureCode, t.DefaultCultureCode,
    t.IST2H1, t.IST2H2, t.IST2H3, t.IST2H4, t.IST2H5, t.IST2H6, t.IST5H1, t.IST5H2, t.IST5H3, t.IST5H4, t.IST5H5, t.IST5H6, t.IST2K1, t.IST2K2, t.IST2K3, t.IST2K4, t.IST2K5, t.IST2K6, t.ISI1, t.ISI2, t.ISI3, t.ISI4, t.ISB1, t.ISB2, t.ISB3, t.ISB4, t.ISDT1, t.ISDT2, t.ISDT3, t.ISDT4, t.ISFl1, t.ISFl2, t.ISFl3, t.ISFl4,
    l.ILT2H1, l.ILT2H2, l.ILT2H3, l.ILT2H4, l.ILT2H5, l.ILT2H6, l.ILT5H1, l.ILT5H2, l.ILT5H3, l.ILT5H4, l.ILT5H5, l.ILT5H6, l.ILT2K1, l.ILT2K2, l.ILT2K3, l.ILT2K4, l.ILT2K5, l.ILT2K6, l.ILI1, l.ILI2, l.ILI3, l.ILI4, l.ILB1, l.ILB2, l.ILB3, l.ILB4, l.ILDT1, l.ILDT2, l.ILDT3, l.ILDT4, l.ILFl1, l.ILFl2, l.ILFl3, l.ILFl4
  FROM FY_CMS_TypeImage t
  LEFT JOIN FY_CMS_TypeImageLocalized l ON l.ImageID = t.ImageID AND l.CultureCode = FY_CMS_ImageCulture(t.ImageID, p_CultureCode, NULL)
  WHERE t.ImageID = p_ImageId AND t.ArchiveID = p_ArchiveId AND t.PortalID = p_PortalId;
END //

-- FY_CMS_AddTypeImage (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddTypeImage(IN p_PortalID INT, IN p_ArchiveID INT, IN p_Thumnail LONGTEXT, IN p_Filename LONGTEXT, IN p_IsDefaultImage TINYINT(1), IN p_OrderIndex INT,
    IN p_DefaultCultureCode LONGTEXT, IN p_IST2H1 LONGTEXT, IN p_IST2H2 LONGTEXT, IN p_IST2H3 LONGTEXT, IN p_IST2H4 LONGTEXT, IN p_IST2H5 LONGTEXT,
    IN p_IST2H6 LONGTEXT, IN p_IST5H1 LONGTEXT, IN p_IST5H2 LONGTEXT, IN p_IST5H3 LONGTEXT, IN p_IST5H4 LONGTEXT, IN p_IST5H5 LONGTEXT,
    IN p_IST5H6 LONGTEXT, IN p_IST2K1 LONGTEXT, IN p_IST2K2 LONGTEXT, IN p_IST2K3 LONGTEXT, IN p_IST2K4 LONGTEXT, IN p_IST2K5 LONGTEXT,
    IN p_IST2K6 LONGTEXT, IN p_ISI1 INT, IN p_ISI2 INT, IN p_ISI3 INT, IN p_ISI4 INT, IN p_ISB1 TINYINT(1), IN p_ISB2 TINYINT(1), IN p_ISB3 TINYINT(1),
    IN p_ISB4 TINYINT(1), IN p_ISDT1 DATETIME, IN p_ISDT2 DATETIME, IN p_ISDT3 DATETIME, IN p_ISDT4 DATETIME, IN p_ISFl1 DOUBLE, IN p_ISFl2 DOUBLE,
    IN p_ISFl3 DOUBLE, IN p_ISFl4 DOUBLE, IN p_Title LONGTEXT, IN p_Caption LONGTEXT, IN p_CultureCode LONGTEXT, IN p_ILT2H1 LONGTEXT,
    IN p_ILT2H2 LONGTEXT, IN p_ILT2H3 LONGTEXT, IN p_ILT2H4 LONGTEXT, IN p_ILT2H5 LONGTEXT, IN p_ILT2H6 LONGTEXT, IN p_ILT5H1 LONGTEXT,
    IN p_ILT5H2 LONGTEXT, IN p_ILT5H3 LONGTEXT, IN p_ILT5H4 LONGTEXT, IN p_ILT5H5 LONGTEXT, IN p_ILT5H6 LONGTEXT, IN p_ILT2K1 LONGTEXT,
    IN p_ILT2K2 LONGTEXT, IN p_ILT2K3 LONGTEXT, IN p_ILT2K4 LONGTEXT, IN p_ILT2K5 LONGTEXT, IN p_ILT2K6 LONGTEXT, IN p_ILI1 INT, IN p_ILI2 INT,
    IN p_ILI3 INT, IN p_ILI4 INT, IN p_ILB1 TINYINT(1), IN p_ILB2 TINYINT(1), IN p_ILB3 TINYINT(1), IN p_ILB4 TINYINT(1), IN p_ILDT1 DATETIME,
    IN p_ILDT2 DATETIME, IN p_ILDT3 DATETIME, IN p_ILDT4 DATETIME, IN p_ILFl1 DOUBLE, IN p_ILFl2 DOUBLE, IN p_ILFl3 DOUBLE, IN p_ILFl4 DOUBLE)
BEGIN
  DECLARE v_Id INT;
  INSERT INTO FY_CMS_TypeImage SET PortalID = p_PortalID, ArchiveID = p_ArchiveID, Thumnail = p_Thumnail, FileName = p_Filename,
    IsDefaultImage = IFNULL(p_IsDefaultImage, 0), OrderIndex = IFNULL(p_OrderIndex, 0), DefaultCultureCode = IFNULL(NULLIF(p_DefaultCultureCode, ''), p_CultureCode),
    IST2H1 = p_IST2H1, IST2H2 = p_IST2H2, IST2H3 = p_IST2H3, IST2H4 = p_IST2H4, IST2H5 = p_IST2H5, IST2H6 = p_IST2H6, IST5H1 = p_IST5H1, IST5H2 = p_IST5H2, IST5H3 = p_IST5H3, IST5H4 = p_IST5H4, IST5H5 = p_IST5H5, IST5H6 = p_IST5H6, IST2K1 = p_IST2K1, IST2K2 = p_IST2K2, IST2K3 = p_IST2K3, IST2K4 = p_IST2K4, IST2K5 = p_IST2K5, IST2K6 = p_IST2K6, ISI1 = p_ISI1, ISI2 = p_ISI2, ISI3 = p_ISI3, ISI4 = p_ISI4, ISB1 = p_ISB1, ISB2 = p_ISB2, ISB3 = p_ISB3, ISB4 = p_ISB4, ISDT1 = p_ISDT1, ISDT2 = p_ISDT2, ISDT3 = p_ISDT3, ISDT4 = p_ISDT4, ISFl1 = p_ISFl1, ISFl2 = p_ISFl2, ISFl3 = p_ISFl3, ISFl4 = p_ISFl4;
  SET v_Id = LAST_INSERT_ID();
  INSERT INTO FY_CMS_TypeImageLocalized (ImageID, CultureCode, Title, Caption, ILT2H1, ILT2H2, ILT2H3, ILT2H4, ILT2H5, ILT2H6, ILT5H1, ILT5H2, ILT5H3, ILT5H4, ILT5H5, ILT5H6, ILT2K1, ILT2K2, ILT2K3, ILT2K4, ILT2K5, ILT2K6, ILI1, ILI2, ILI3, ILI4, ILB1, ILB2, ILB3, ILB4, ILDT1, ILDT2, ILDT3, ILDT4, ILFl1, ILFl2, ILFl3, ILFl4) VALUES (v_Id, p_CultureCode, p_Title, p_Caption, p_ILT2H1, p_ILT2H2, p_ILT2H3, p_ILT2H4, p_ILT2H5, p_ILT2H6, p_ILT5H1, p_ILT5H2, p_ILT5H3, p_ILT5H4, p_ILT5H5, p_ILT5H6, p_ILT2K1, p_ILT2K2, p_ILT2K3, p_ILT2K4, p_ILT2K5, p_ILT2K6, p_ILI1, p_ILI2, p_ILI3, p_ILI4, p_ILB1, p_ILB2, p_ILB3, p_ILB4, p_ILDT1, p_ILDT2, p_ILDT3, p_ILDT4, p_ILFl1, p_ILFl2, p_ILFl3, p_ILFl4);
  SELECT v_Id;
END //

-- FY_CMS_UpdateTypeImage (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateTypeImage(IN p_ImageID INT, IN p_PortalID INT, IN p_ArchiveID INT, IN p_Thumnail LONGTEXT, IN p_Filename LONGTEXT, IN p_IsDefaultImage TINYINT(1),
    IN p_OrderIndex INT, IN p_DefaultCultureCode LONGTEXT, IN p_IST2H1 LONGTEXT, IN p_IST2H2 LONGTEXT, IN p_IST2H3 LONGTEXT, IN p_IST2H4 LONGTEXT,
    IN p_IST2H5 LONGTEXT, IN p_IST2H6 LONGTEXT, IN p_IST5H1 LONGTEXT, IN p_IST5H2 LONGTEXT, IN p_IST5H3 LONGTEXT, IN p_IST5H4 LONGTEXT,
    IN p_IST5H5 LONGTEXT, IN p_IST5H6 LONGTEXT, IN p_IST2K1 LONGTEXT, IN p_IST2K2 LONGTEXT, IN p_IST2K3 LONGTEXT, IN p_IST2K4 LONGTEXT,
    IN p_IST2K5 LONGTEXT, IN p_IST2K6 LONGTEXT, IN p_ISI1 INT, IN p_ISI2 INT, IN p_ISI3 INT, IN p_ISI4 INT, IN p_ISB1 TINYINT(1), IN p_ISB2 TINYINT(1),
    IN p_ISB3 TINYINT(1), IN p_ISB4 TINYINT(1), IN p_ISDT1 DATETIME, IN p_ISDT2 DATETIME, IN p_ISDT3 DATETIME, IN p_ISDT4 DATETIME, IN p_ISFl1 DOUBLE,
    IN p_ISFl2 DOUBLE, IN p_ISFl3 DOUBLE, IN p_ISFl4 DOUBLE, IN p_Title LONGTEXT, IN p_Caption LONGTEXT, IN p_CultureCode LONGTEXT, IN p_ILT2H1 LONGTEXT,
    IN p_ILT2H2 LONGTEXT, IN p_ILT2H3 LONGTEXT, IN p_ILT2H4 LONGTEXT, IN p_ILT2H5 LONGTEXT, IN p_ILT2H6 LONGTEXT, IN p_ILT5H1 LONGTEXT,
    IN p_ILT5H2 LONGTEXT, IN p_ILT5H3 LONGTEXT, IN p_ILT5H4 LONGTEXT, IN p_ILT5H5 LONGTEXT, IN p_ILT5H6 LONGTEXT, IN p_ILT2K1 LONGTEXT,
    IN p_ILT2K2 LONGTEXT, IN p_ILT2K3 LONGTEXT, IN p_ILT2K4 LONGTEXT, IN p_ILT2K5 LONGTEXT, IN p_ILT2K6 LONGTEXT, IN p_ILI1 INT, IN p_ILI2 INT,
    IN p_ILI3 INT, IN p_ILI4 INT, IN p_ILB1 TINYINT(1), IN p_ILB2 TINYINT(1), IN p_ILB3 TINYINT(1), IN p_ILB4 TINYINT(1), IN p_ILDT1 DATETIME,
    IN p_ILDT2 DATETIME, IN p_ILDT3 DATETIME, IN p_ILDT4 DATETIME, IN p_ILFl1 DOUBLE, IN p_ILFl2 DOUBLE, IN p_ILFl3 DOUBLE, IN p_ILFl4 DOUBLE)
BEGIN
  UPDATE FY_CMS_TypeImage SET PortalID = p_PortalID, ArchiveID = p_ArchiveID, Thumnail = p_Thumnail, FileName = p_Filename,
    IsDefaultImage = IFNULL(p_IsDefaultImage, 0), OrderIndex = IFNULL(p_OrderIndex, 0),
    IST2H1 = p_IST2H1, IST2H2 = p_IST2H2, IST2H3 = p_IST2H3, IST2H4 = p_IST2H4, IST2H5 = p_IST2H5, IST2H6 = p_IST2H6, IST5H1 = p_IST5H1, IST5H2 = p_IST5H2, IST5H3 = p_IST5H3, IST5H4 = p_IST5H4, IST5H5 = p_IST5H5, IST5H6 = p_IST5H6, IST2K1 = p_IST2K1, IST2K2 = p_IST2K2, IST2K3 = p_IST2K3, IST2K4 = p_IST2K4, IST2K5 = p_IST2K5, IST2K6 = p_IST2K6, ISI1 = p_ISI1, ISI2 = p_ISI2, ISI3 = p_ISI3, ISI4 = p_ISI4, ISB1 = p_ISB1, ISB2 = p_ISB2, ISB3 = p_ISB3, ISB4 = p_ISB4, ISDT1 = p_ISDT1, ISDT2 = p_ISDT2, ISDT3 = p_ISDT3, ISDT4 = p_ISDT4, ISFl1 = p_ISFl1, ISFl2 = p_ISFl2, ISFl3 = p_ISFl3, ISFl4 = p_ISFl4
  WHERE ImageID = p_ImageID;
  INSERT INTO FY_CMS_TypeImageLocalized (ImageID, CultureCode, Title, Caption, ILT2H1, ILT2H2, ILT2H3, ILT2H4, ILT2H5, ILT2H6, ILT5H1, ILT5H2, ILT5H3, ILT5H4, ILT5H5, ILT5H6, ILT2K1, ILT2K2, ILT2K3, ILT2K4, ILT2K5, ILT2K6, ILI1, ILI2, ILI3, ILI4, ILB1, ILB2, ILB3, ILB4, ILDT1, ILDT2, ILDT3, ILDT4, ILFl1, ILFl2, ILFl3, ILFl4) VALUES (p_ImageID, p_CultureCode, p_Title, p_Caption, p_ILT2H1, p_ILT2H2, p_ILT2H3, p_ILT2H4, p_ILT2H5, p_ILT2H6, p_ILT5H1, p_ILT5H2, p_ILT5H3, p_ILT5H4, p_ILT5H5, p_ILT5H6, p_ILT2K1, p_ILT2K2, p_ILT2K3, p_ILT2K4, p_ILT2K5, p_ILT2K6, p_ILI1, p_ILI2, p_ILI3, p_ILI4, p_ILB1, p_ILB2, p_ILB3, p_ILB4, p_ILDT1, p_ILDT2, p_ILDT3, p_ILDT4, p_ILFl1, p_ILFl2, p_ILFl3, p_ILFl4)
  ON DUPLICATE KEY UPDATE Title = p_Title, Caption = p_Caption, ILT2H1 = p_ILT2H1, ILT2H2 = p_ILT2H2, ILT2H3 = p_ILT2H3, ILT2H4 = p_ILT2H4, ILT2H5 = p_ILT2H5, ILT2H6 = p_ILT2H6, ILT5H1 = p_ILT5H1, ILT5H2 = p_ILT5H2, ILT5H3 = p_ILT5H3, ILT5H4 = p_ILT5H4, ILT5H5 = p_ILT5H5, ILT5H6 = p_ILT5H6, ILT2K1 = p_ILT2K1, ILT2K2 = p_ILT2K2, ILT2K3 = p_ILT2K3, ILT2K4 = p_ILT2K4, ILT2K5 = p_ILT2K5, ILT2K6 = p_ILT2K6, ILI1 = p_ILI1, ILI2 = p_ILI2, ILI3 = p_ILI3, ILI4 = p_ILI4, ILB1 = p_ILB1, ILB2 = p_ILB2, ILB3 = p_ILB3, ILB4 = p_ILB4, ILDT1 = p_ILDT1, ILDT2 = p_ILDT2, ILDT3 = p_ILDT3, ILDT4 = p_ILDT4, ILFl1 = p_ILFl1, ILFl2 = p_ILFl2, ILFl3 = p_ILFl3, ILFl4 = p_ILFl4;
END //

-- FY_CMS_SyncronizeTypeImage (ExecuteScalar)
CREATE PROCEDURE FY_CMS_SyncronizeTypeImage(IN p_ImageID INT, IN p_PortalID INT, IN p_ArchiveID INT, IN p_Thumnail LONGTEXT, IN p_Filename LONGTEXT, IN p_IsDefaultImage TINYINT(1),
    IN p_OrderIndex INT, IN p_DefaultCultureCode LONGTEXT, IN p_IST2H1 LONGTEXT, IN p_IST2H2 LONGTEXT, IN p_IST2H3 LONGTEXT, IN p_IST2H4 LONGTEXT,
    IN p_IST2H5 LONGTEXT, IN p_IST2H6 LONGTEXT, IN p_IST5H1 LONGTEXT, IN p_IST5H2 LONGTEXT, IN p_IST5H3 LONGTEXT, IN p_IST5H4 LONGTEXT,
    IN p_IST5H5 LONGTEXT, IN p_IST5H6 LONGTEXT, IN p_IST2K1 LONGTEXT, IN p_IST2K2 LONGTEXT, IN p_IST2K3 LONGTEXT, IN p_IST2K4 LONGTEXT,
    IN p_IST2K5 LONGTEXT, IN p_IST2K6 LONGTEXT, IN p_ISI1 INT, IN p_ISI2 INT, IN p_ISI3 INT, IN p_ISI4 INT, IN p_ISB1 TINYINT(1), IN p_ISB2 TINYINT(1),
    IN p_ISB3 TINYINT(1), IN p_ISB4 TINYINT(1), IN p_ISDT1 DATETIME, IN p_ISDT2 DATETIME, IN p_ISDT3 DATETIME, IN p_ISDT4 DATETIME, IN p_ISFl1 DOUBLE,
    IN p_ISFl2 DOUBLE, IN p_ISFl3 DOUBLE, IN p_ISFl4 DOUBLE, IN p_Title LONGTEXT, IN p_Caption LONGTEXT, IN p_CultureCode LONGTEXT, IN p_ILT2H1 LONGTEXT,
    IN p_ILT2H2 LONGTEXT, IN p_ILT2H3 LONGTEXT, IN p_ILT2H4 LONGTEXT, IN p_ILT2H5 LONGTEXT, IN p_ILT2H6 LONGTEXT, IN p_ILT5H1 LONGTEXT,
    IN p_ILT5H2 LONGTEXT, IN p_ILT5H3 LONGTEXT, IN p_ILT5H4 LONGTEXT, IN p_ILT5H5 LONGTEXT, IN p_ILT5H6 LONGTEXT, IN p_ILT2K1 LONGTEXT,
    IN p_ILT2K2 LONGTEXT, IN p_ILT2K3 LONGTEXT, IN p_ILT2K4 LONGTEXT, IN p_ILT2K5 LONGTEXT, IN p_ILT2K6 LONGTEXT, IN p_ILI1 INT, IN p_ILI2 INT,
    IN p_ILI3 INT, IN p_ILI4 INT, IN p_ILB1 TINYINT(1), IN p_ILB2 TINYINT(1), IN p_ILB3 TINYINT(1), IN p_ILB4 TINYINT(1), IN p_ILDT1 DATETIME,
    IN p_ILDT2 DATETIME, IN p_ILDT3 DATETIME, IN p_ILDT4 DATETIME, IN p_ILFl1 DOUBLE, IN p_ILFl2 DOUBLE, IN p_ILFl3 DOUBLE, IN p_ILFl4 DOUBLE,
    IN p_DeleteDisabledLanguage TINYINT(1))
BEGIN
  UPDATE FY_CMS_TypeImage SET PortalID = p_PortalID, ArchiveID = p_ArchiveID, Thumnail = p_Thumnail, FileName = p_Filename,
    IsDefaultImage = IFNULL(p_IsDefaultImage, 0), OrderIndex = IFNULL(p_OrderIndex, 0),
    IST2H1 = p_IST2H1, IST2H2 = p_IST2H2, IST2H3 = p_IST2H3, IST2H4 = p_IST2H4, IST2H5 = p_IST2H5, IST2H6 = p_IST2H6, IST5H1 = p_IST5H1, IST5H2 = p_IST5H2, IST5H3 = p_IST5H3, IST5H4 = p_IST5H4, IST5H5 = p_IST5H5, IST5H6 = p_IST5H6, IST2K1 = p_IST2K1, IST2K2 = p_IST2K2, IST2K3 = p_IST2K3, IST2K4 = p_IST2K4, IST2K5 = p_IST2K5, IST2K6 = p_IST2K6, ISI1 = p_ISI1, ISI2 = p_ISI2, ISI3 = p_ISI3, ISI4 = p_ISI4, ISB1 = p_ISB1, ISB2 = p_ISB2, ISB3 = p_ISB3, ISB4 = p_ISB4, ISDT1 = p_ISDT1, ISDT2 = p_ISDT2, ISDT3 = p_ISDT3, ISDT4 = p_ISDT4, ISFl1 = p_ISFl1, ISFl2 = p_ISFl2, ISFl3 = p_ISFl3, ISFl4 = p_ISFl4
  WHERE ImageID = p_ImageID;
  INSERT INTO FY_CMS_TypeImageLocalized (ImageID, CultureCode, Title, Caption, ILT2H1, ILT2H2, ILT2H3, ILT2H4, ILT2H5, ILT2H6, ILT5H1, ILT5H2, ILT5H3, ILT5H4, ILT5H5, ILT5H6, ILT2K1, ILT2K2, ILT2K3, ILT2K4, ILT2K5, ILT2K6, ILI1, ILI2, ILI3, ILI4, ILB1, ILB2, ILB3, ILB4, ILDT1, ILDT2, ILDT3, ILDT4, ILFl1, ILFl2, ILFl3, ILFl4) VALUES (p_ImageID, p_CultureCode, p_Title, p_Caption, p_ILT2H1, p_ILT2H2, p_ILT2H3, p_ILT2H4, p_ILT2H5, p_ILT2H6, p_ILT5H1, p_ILT5H2, p_ILT5H3, p_ILT5H4, p_ILT5H5, p_ILT5H6, p_ILT2K1, p_ILT2K2, p_ILT2K3, p_ILT2K4, p_ILT2K5, p_ILT2K6, p_ILI1, p_ILI2, p_ILI3, p_ILI4, p_ILB1, p_ILB2, p_ILB3, p_ILB4, p_ILDT1, p_ILDT2, p_ILDT3, p_ILDT4, p_ILFl1, p_ILFl2, p_ILFl3, p_ILFl4)
  ON DUPLICATE KEY UPDATE Title = p_Title, Caption = p_Caption, ILT2H1 = p_ILT2H1, ILT2H2 = p_ILT2H2, ILT2H3 = p_ILT2H3, ILT2H4 = p_ILT2H4, ILT2H5 = p_ILT2H5, ILT2H6 = p_ILT2H6, ILT5H1 = p_ILT5H1, ILT5H2 = p_ILT5H2, ILT5H3 = p_ILT5H3, ILT5H4 = p_ILT5H4, ILT5H5 = p_ILT5H5, ILT5H6 = p_ILT5H6, ILT2K1 = p_ILT2K1, ILT2K2 = p_ILT2K2, ILT2K3 = p_ILT2K3, ILT2K4 = p_ILT2K4, ILT2K5 = p_ILT2K5, ILT2K6 = p_ILT2K6, ILI1 = p_ILI1, ILI2 = p_ILI2, ILI3 = p_ILI3, ILI4 = p_ILI4, ILB1 = p_ILB1, ILB2 = p_ILB2, ILB3 = p_ILB3, ILB4 = p_ILB4, ILDT1 = p_ILDT1, ILDT2 = p_ILDT2, ILDT3 = p_ILDT3, ILDT4 = p_ILDT4, ILFl1 = p_ILFl1, ILFl2 = p_ILFl2, ILFl3 = p_ILFl3, ILFl4 = p_ILFl4;
  INSERT INTO FY_CMS_TypeImageLocalized (ImageID, CultureCode, Title, Caption, ILT2H1, ILT2H2, ILT2H3, ILT2H4, ILT2H5, ILT2H6, ILT5H1, ILT5H2, ILT5H3, ILT5H4, ILT5H5, ILT5H6, ILT2K1, ILT2K2, ILT2K3, ILT2K4, ILT2K5, ILT2K6, ILI1, ILI2, ILI3, ILI4, ILB1, ILB2, ILB3, ILB4, ILDT1, ILDT2, ILDT3, ILDT4, ILFl1, ILFl2, ILFl3, ILFl4)
  SELECT p_ImageID, pl.CultureCode, p_Title, p_Caption, p_ILT2H1, p_ILT2H2, p_ILT2H3, p_ILT2H4, p_ILT2H5, p_ILT2H6, p_ILT5H1, p_ILT5H2, p_ILT5H3, p_ILT5H4, p_ILT5H5, p_ILT5H6, p_ILT2K1, p_ILT2K2, p_ILT2K3, p_ILT2K4, p_ILT2K5, p_ILT2K6, p_ILI1, p_ILI2, p_ILI3, p_ILI4, p_ILB1, p_ILB2, p_ILB3, p_ILB4, p_ILDT1, p_ILDT2, p_ILDT3, p_ILDT4, p_ILFl1, p_ILFl2, p_ILFl3, p_ILFl4 FROM FY_CMS_PortalLanguage pl
  WHERE pl.PortalID = p_PortalID AND pl.CultureCode <> p_CultureCode
    AND NOT EXISTS (SELECT 1 FROM FY_CMS_TypeImageLocalized x WHERE x.ImageID = p_ImageID AND x.CultureCode = pl.CultureCode);
  IF p_DeleteDisabledLanguage THEN
    DELETE FROM FY_CMS_TypeImageLocalized WHERE ImageID = p_ImageID
      AND CultureCode NOT IN (SELECT CultureCode FROM FY_CMS_PortalLanguage WHERE PortalID = p_PortalID)
      AND CultureCode NOT IN (SELECT IFNULL(DefaultCultureCode, '') FROM FY_CMS_TypeImage WHERE ImageID = p_ImageID);
  END IF;
END //

-- FY_CMS_DeleteTypeImagesByArchiveId (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteTypeImagesByArchiveId(IN p_PortalId INT, IN p_ArchiveId INT)
BEGIN
  DELETE FROM FY_CMS_TypeImageLocalized WHERE ImageID IN (SELECT ImageID FROM FY_CMS_TypeImage WHERE PortalID = p_PortalId AND ArchiveID = p_ArchiveId);
  DELETE FROM FY_CMS_TypeImage WHERE PortalID = p_PortalId AND ArchiveID = p_ArchiveId;
END //

-- FY_CMS_DeleteTypeImageByImageId (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteTypeImageByImageId(IN p_PortalId INT, IN p_ImageID INT)
BEGIN
  DELETE FROM FY_CMS_TypeImageLocalized WHERE ImageID IN (SELECT ImageID FROM FY_CMS_TypeImage WHERE PortalID = p_PortalId AND ImageID = p_ImageID);
  DELETE FROM FY_CMS_TypeImage WHERE PortalID = p_PortalId AND ImageID = p_ImageID;
END //

-- FY_CMS_GetViceCategoriesByArchiveId (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetViceCategoriesByArchiveId(IN p_ArchiveId INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT vc.VCID, vc.ArchiveId, vc.CategoryId, l.CategoryName
  FROM FY_CMS_ViceCategory vc
  LEFT JOIN FY_CMS_CategoryLocalized l ON l.CategoryID = vc.CategoryId AND l.CultureCode = FY_CMS_CategoryCulture(vc.CategoryId, p_CultureCode, NULL)
  WHERE vc.ArchiveId = p_ArchiveId ORDER BY vc.VCID;
END //

-- FY_CMS_AddViceCategory (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_AddViceCategory(IN p_ArchiveId INT, IN p_newCateList LONGTEXT)
BEGIN
  -- newCateList: comma separated category ids
  INSERT INTO FY_CMS_ViceCategory (ArchiveId, CategoryId)
  SELECT p_ArchiveId, c.CategoryID FROM FY_CMS_Category c
  WHERE FIND_IN_SET(c.CategoryID, REPLACE(IFNULL(p_newCateList, ''), ' ', '')) > 0
    AND NOT EXISTS (SELECT 1 FROM FY_CMS_ViceCategory vc WHERE vc.ArchiveId = p_ArchiveId AND vc.CategoryId = c.CategoryID);
END //

-- FY_CMS_DeleteViceCategory (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteViceCategory(IN p_VCID INT)
BEGIN
  DELETE FROM FY_CMS_ViceCategory WHERE VCID = p_VCID;
END //

-- FY_CMS_GetComment (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetComment(IN p_commentID INT)
BEGIN
  SELECT m.CommentID, m.ArcID, m.UserID, m.Title, m.Comment, m.Author, m.Approved, m.Website, m.Email, m.AddedDate, NULL AS DisplayName
  FROM FY_CMS_Comment m WHERE m.CommentID = p_commentID;
END //

-- FY_CMS_ListComments (ExecuteReader)
CREATE PROCEDURE FY_CMS_ListComments(IN p_ArcID INT, IN p_ShowNonApproved TINYINT(1))
BEGIN
  SELECT m.CommentID, m.ArcID, m.UserID, m.Title, m.Comment, m.Author, m.Approved, m.Website, m.Email, m.AddedDate, NULL AS DisplayName
  FROM FY_CMS_Comment m
  WHERE m.ArcID = p_ArcID AND (p_ShowNonApproved OR m.Approved = 1) ORDER BY m.AddedDate, m.CommentID;
END //

-- FY_CMS_ListCommentsByCategory (ExecuteReader)
CREATE PROCEDURE FY_CMS_ListCommentsByCategory(IN p_CategoryID INT, IN p_ShowNonApproved TINYINT(1), IN p_MaximumComments INT)
BEGIN
  SELECT m.CommentID, m.ArcID, m.UserID, m.Title, m.Comment, m.Author, m.Approved, m.Website, m.Email, m.AddedDate, NULL AS DisplayName
  FROM FY_CMS_Comment m
  JOIN FY_CMS_Archive a ON a.ArcId = m.ArcID
  WHERE a.CategoryId = p_CategoryID AND (p_ShowNonApproved OR m.Approved = 1) ORDER BY m.AddedDate DESC, m.CommentID DESC LIMIT p_MaximumComments;
END //

-- FY_CMS_ListCommentsByPortal (ExecuteReader)
CREATE PROCEDURE FY_CMS_ListCommentsByPortal(IN p_PortalID INT, IN p_ShowNonApproved TINYINT(1), IN p_MaximumComments INT)
BEGIN
  SELECT m.CommentID, m.ArcID, m.UserID, m.Title, m.Comment, m.Author, m.Approved, m.Website, m.Email, m.AddedDate, NULL AS DisplayName
  FROM FY_CMS_Comment m
  JOIN FY_CMS_Archive a ON a.ArcId = m.ArcID
  WHERE a.PortalID = p_PortalID AND (p_ShowNonApproved OR m.Approved = 1) ORDER BY m.AddedDate DESC, m.CommentID DESC LIMIT p_MaximumComments;
END //

-- FY_CMS_AddComment (ExecuteScalar)
CREATE PROCEDURE FY_CMS_AddComment(IN p_ArcID INT, IN p_userID INT, IN p_Title LONGTEXT, IN p_comment LONGTEXT, IN p_Author LONGTEXT, IN p_Approved TINYINT(1), IN p_Website LONGTEXT,
    IN p_Email LONGTEXT, IN p_AddedDate DATETIME)
BEGIN
  INSERT INTO FY_CMS_Comment (ArcID, UserID, Title, Comment, Author, Approved, Website, Email, AddedDate)
  VALUES (p_ArcID, p_userID, p_Title, p_comment, p_Author, IFNULL(p_Approved, 0), p_Website, p_Email, IFNULL(p_AddedDate, NOW()));
  UPDATE FY_CMS_Archive SET commentcount = (SELECT COUNT(*) FROM FY_CMS_Comment WHERE ArcID = p_ArcID AND Approved = 1), lastpost = NOW() WHERE ArcId = p_ArcID;
  SELECT MAX(CommentID) FROM FY_CMS_Comment WHERE ArcID = p_ArcID;
END //

-- FY_CMS_UpdateComment (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateComment(IN p_commentID INT, IN p_ArcID INT, IN p_userID INT, IN p_Title LONGTEXT, IN p_comment LONGTEXT, IN p_Author LONGTEXT, IN p_Approved TINYINT(1),
    IN p_Website LONGTEXT, IN p_Email LONGTEXT, IN p_AddedDate DATETIME)
BEGIN
  UPDATE FY_CMS_Comment SET ArcID = p_ArcID, UserID = p_userID, Title = p_Title, Comment = p_comment, Author = p_Author, Approved = IFNULL(p_Approved, 0),
    Website = p_Website, Email = p_Email, AddedDate = IFNULL(p_AddedDate, AddedDate)
  WHERE CommentID = p_commentID;
  UPDATE FY_CMS_Archive SET commentcount = (SELECT COUNT(*) FROM FY_CMS_Comment WHERE ArcID = p_ArcID AND Approved = 1) WHERE ArcId = p_ArcID;
END //

-- FY_CMS_DeleteComment (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteComment(IN p_commentID INT)
BEGIN
  DECLARE v_ArcId INT;
  SELECT ArcID INTO v_ArcId FROM FY_CMS_Comment WHERE CommentID = p_commentID;
  DELETE FROM FY_CMS_Comment WHERE CommentID = p_commentID;
  UPDATE FY_CMS_Archive SET commentcount = (SELECT COUNT(*) FROM FY_CMS_Comment WHERE ArcID = v_ArcId AND Approved = 1) WHERE ArcId = v_ArcId;
END //

-- FY_CMS_DeleteAllUnapproved (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteAllUnapproved(IN p_ArcID INT)
BEGIN
  DELETE FROM FY_CMS_Comment WHERE ArcID = p_ArcID AND Approved = 0;
END //

-- FY_CMS_GetCMSModuleSettings (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetCMSModuleSettings(IN p_PortalID INT, IN p_TabID INT)
BEGIN
  -- name, value; the portal-wide values (TabID -1) first, so that the tab's own values win
  SELECT SettingName, SettingValue FROM FY_CMS_ModuleSetting
  WHERE PortalID = p_PortalID AND (TabID = p_TabID OR TabID = -1)
  ORDER BY TabID = p_TabID, SettingName;
END //

-- FY_CMS_UpdateBlogModuleSetting (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_UpdateBlogModuleSetting(IN p_PortalID INT, IN p_TabID INT, IN p_Key LONGTEXT, IN p_Value LONGTEXT)
BEGIN
  INSERT INTO FY_CMS_ModuleSetting (PortalID, TabID, SettingName, SettingValue) VALUES (p_PortalID, p_TabID, p_Key, p_Value)
  ON DUPLICATE KEY UPDATE SettingValue = p_Value;
END //

-- FY_CMS_GetTypeViewArchiveModuleID (ExecuteScalar)
CREATE PROCEDURE FY_CMS_GetTypeViewArchiveModuleID(IN p_TabID INT)
BEGIN
  -- DNN's tabs and modules are kept by the DNN stand-in, not in this database: none is known here
  SELECT -1;
END //

-- FY_CMS_SearchByKeyWordByPortal (ExecuteReader)
CREATE PROCEDURE FY_CMS_SearchByKeyWordByPortal(IN p_PortalID INT, IN p_SearchString LONGTEXT, IN p_PageSize INT, IN p_CurrentPage INT, IN p_CultureCode LONGTEXT, IN p_ShowNonPublished TINYINT(1))
BEGIN
  CALL FY_CMS_ListArchives(p_PortalID, -1, -1, p_CultureCode, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE NOT FY_CMS_Matches(CONCAT_WS(' ', title, shorttitle, summary, content, keywords, description), p_SearchString, 0);
  CALL FY_CMS_PageArchives(NULL, NULL, p_CurrentPage, p_PageSize);
END //

-- FY_CMS_SearchByKeyWordByType (ExecuteReader)
CREATE PROCEDURE FY_CMS_SearchByKeyWordByType(IN p_PortalID INT, IN p_CategoryID INT, IN p_SearchString LONGTEXT, IN p_PageSize INT, IN p_CurrentPage INT, IN p_CultureCode LONGTEXT,
    IN p_ShowNonPublished TINYINT(1))
BEGIN
  CALL FY_CMS_ListArchives(p_PortalID, p_CategoryID, -1, p_CultureCode, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE NOT FY_CMS_Matches(CONCAT_WS(' ', title, shorttitle, summary, content, keywords, description), p_SearchString, 0);
  CALL FY_CMS_PageArchives(NULL, NULL, p_CurrentPage, p_PageSize);
END //

-- FY_CMS_SearchByPhraseByPortal (ExecuteReader)
CREATE PROCEDURE FY_CMS_SearchByPhraseByPortal(IN p_PortalID INT, IN p_SearchString LONGTEXT, IN p_PageSize INT, IN p_CurrentPage INT, IN p_CultureCode LONGTEXT, IN p_ShowNonPublished TINYINT(1))
BEGIN
  CALL FY_CMS_ListArchives(p_PortalID, -1, -1, p_CultureCode, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE NOT FY_CMS_Matches(CONCAT_WS(' ', title, shorttitle, summary, content, keywords, description), p_SearchString, 1);
  CALL FY_CMS_PageArchives(NULL, NULL, p_CurrentPage, p_PageSize);
END //

-- FY_CMS_SearchByPhraseByType (ExecuteReader)
CREATE PROCEDURE FY_CMS_SearchByPhraseByType(IN p_PortalID INT, IN p_BlogID INT, IN p_SearchString LONGTEXT, IN p_PageSize INT, IN p_CurrentPage INT, IN p_CultureCode LONGTEXT,
    IN p_ShowNonPublished TINYINT(1))
BEGIN
  CALL FY_CMS_ListArchives(p_PortalID, p_BlogID, -1, p_CultureCode, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE NOT FY_CMS_Matches(CONCAT_WS(' ', title, shorttitle, summary, content, keywords, description), p_SearchString, 1);
  CALL FY_CMS_PageArchives(NULL, NULL, p_CurrentPage, p_PageSize);
END //

-- FY_CMS_SearchCountByKeyWordByPortal (ExecuteScalar)
CREATE PROCEDURE FY_CMS_SearchCountByKeyWordByPortal(IN p_PortalID INT, IN p_SearchString LONGTEXT, IN p_CultureCode LONGTEXT, IN p_ShowNonPublished TINYINT(1))
BEGIN
  DECLARE v_Count INT;
  CALL FY_CMS_ListArchives(p_PortalID, -1, -1, p_CultureCode, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE NOT FY_CMS_Matches(CONCAT_WS(' ', title, shorttitle, summary, content, keywords, description), p_SearchString, 0);
  SELECT COUNT(*) INTO v_Count FROM FY_CMS_tmpArchives;
  SELECT v_Count;
END //

-- FY_CMS_SearchCountByKeyWordByType (ExecuteScalar)
CREATE PROCEDURE FY_CMS_SearchCountByKeyWordByType(IN p_PortalID INT, IN p_CategoryID INT, IN p_SearchString LONGTEXT, IN p_CultureCode LONGTEXT, IN p_ShowNonPublished TINYINT(1))
BEGIN
  DECLARE v_Count INT;
  CALL FY_CMS_ListArchives(p_PortalID, p_CategoryID, -1, p_CultureCode, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE NOT FY_CMS_Matches(CONCAT_WS(' ', title, shorttitle, summary, content, keywords, description), p_SearchString, 0);
  SELECT COUNT(*) INTO v_Count FROM FY_CMS_tmpArchives;
  SELECT v_Count;
END //

-- FY_CMS_SearchCountByPhraseByPortal (ExecuteScalar)
CREATE PROCEDURE FY_CMS_SearchCountByPhraseByPortal(IN p_PortalID INT, IN p_SearchString LONGTEXT, IN p_CultureCode LONGTEXT, IN p_ShowNonPublished TINYINT(1))
BEGIN
  DECLARE v_Count INT;
  CALL FY_CMS_ListArchives(p_PortalID, -1, -1, p_CultureCode, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE NOT FY_CMS_Matches(CONCAT_WS(' ', title, shorttitle, summary, content, keywords, description), p_SearchString, 1);
  SELECT COUNT(*) INTO v_Count FROM FY_CMS_tmpArchives;
  SELECT v_Count;
END //

-- FY_CMS_SearchCountByPhraseByType (ExecuteScalar)
CREATE PROCEDURE FY_CMS_SearchCountByPhraseByType(IN p_PortalID INT, IN p_BlogID INT, IN p_SearchString LONGTEXT, IN p_CultureCode LONGTEXT, IN p_ShowNonPublished TINYINT(1))
BEGIN
  DECLARE v_Count INT;
  CALL FY_CMS_ListArchives(p_PortalID, p_BlogID, -1, p_CultureCode, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE NOT FY_CMS_Matches(CONCAT_WS(' ', title, shorttitle, summary, content, keywords, description), p_SearchString, 1);
  SELECT COUNT(*) INTO v_Count FROM FY_CMS_tmpArchives;
  SELECT v_Count;
END //

-- FY_CMS_GetTag (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetTag(IN p_TagID INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT t.TagID, t.PortalID, t.CultureCode, t.Tag, t.Slug, (SELECT COUNT(*) FROM FY_CMS_ArchiveTag x WHERE x.TagID = t.TagID) AS Cnt
  FROM FY_CMS_Tag t WHERE t.TagID = p_TagID AND (IFNULL(p_CultureCode, '') = '' OR t.CultureCode = p_CultureCode);
END //

-- FY_CMS_ListTagsByArchive (ExecuteReader)
CREATE PROCEDURE FY_CMS_ListTagsByArchive(IN p_ArcID INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT t.TagID, t.PortalID, t.CultureCode, t.Tag, t.Slug, (SELECT COUNT(*) FROM FY_CMS_ArchiveTag x WHERE x.TagID = t.TagID) AS Cnt
  FROM FY_CMS_Tag t
  JOIN FY_CMS_ArchiveTag at ON at.TagID = t.TagID
  WHERE at.ArcID = p_ArcID AND (IFNULL(p_CultureCode, '') = '' OR t.CultureCode = p_CultureCode) ORDER BY t.Tag;
END //

-- FY_CMS_AddArcTag (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_AddArcTag(IN p_ArcID INT, IN p_Tag LONGTEXT, IN p_Slug LONGTEXT, IN p_CultureCode LONGTEXT)
BEGIN
  -- the tag of the article's portal in this culture, made when new, and its link to the article
  INSERT IGNORE INTO FY_CMS_Tag (PortalID, CultureCode, Tag, Slug)
  SELECT a.PortalID, p_CultureCode, p_Tag, p_Slug FROM FY_CMS_Archive a WHERE a.ArcId = p_ArcID;
  INSERT IGNORE INTO FY_CMS_ArchiveTag (ArcID, TagID)
  SELECT p_ArcID, t.TagID FROM FY_CMS_Tag t JOIN FY_CMS_Archive a ON a.PortalID = t.PortalID
  WHERE a.ArcId = p_ArcID AND t.CultureCode = p_CultureCode AND t.Tag = p_Tag;
END //

-- FY_CMS_DeleteArcTag (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteArcTag(IN p_ArcID INT, IN p_Tag LONGTEXT)
BEGIN
  DELETE at FROM FY_CMS_ArchiveTag at JOIN FY_CMS_Tag t ON t.TagID = at.TagID WHERE at.ArcID = p_ArcID AND t.Tag = p_Tag;
  DELETE t FROM FY_CMS_Tag t WHERE t.Tag = p_Tag AND NOT EXISTS (SELECT 1 FROM FY_CMS_ArchiveTag x WHERE x.TagID = t.TagID);
END //

-- FY_CMS_ListTagsAlpha (ExecuteReader)
CREATE PROCEDURE FY_CMS_ListTagsAlpha(IN p_PortalID INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT t.TagID, t.PortalID, t.CultureCode, t.Tag, t.Slug, (SELECT COUNT(*) FROM FY_CMS_ArchiveTag x WHERE x.TagID = t.TagID) AS Cnt
  FROM FY_CMS_Tag t
  WHERE t.PortalID = p_PortalID AND (IFNULL(p_CultureCode, '') = '' OR t.CultureCode = p_CultureCode)
    AND EXISTS (SELECT 1 FROM FY_CMS_ArchiveTag x WHERE x.TagID = t.TagID) ORDER BY t.Tag;
END //

-- FY_CMS_ListTagsCnt (ExecuteReader)
CREATE PROCEDURE FY_CMS_ListTagsCnt(IN p_PortalID INT, IN p_CultureCode LONGTEXT)
BEGIN
  SELECT t.TagID, t.PortalID, t.CultureCode, t.Tag, t.Slug, (SELECT COUNT(*) FROM FY_CMS_ArchiveTag x WHERE x.TagID = t.TagID) AS Cnt
  FROM FY_CMS_Tag t
  WHERE t.PortalID = p_PortalID AND (IFNULL(p_CultureCode, '') = '' OR t.CultureCode = p_CultureCode)
    AND EXISTS (SELECT 1 FROM FY_CMS_ArchiveTag x WHERE x.TagID = t.TagID) ORDER BY Cnt DESC, t.Tag;
END //

-- FY_CMS_GetTemplates (ExecuteReader)
CREATE PROCEDURE FY_CMS_GetTemplates(IN p_PortalId INT)
BEGIN
  SELECT TepId, PId, TepModuleName, TepName, TepContent, TepImage FROM FY_CMS_Template WHERE PId = p_PortalId ORDER BY TepModuleName, TepName, TepId;
END //

-- FY_CMS_AddTemplate (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_AddTemplate(IN p_PortalId INT, IN p_TemplateModuleName LONGTEXT, IN p_TemplateName LONGTEXT, IN p_TemplateContent LONGTEXT, IN p_TemplateImage LONGTEXT)
BEGIN
  INSERT INTO FY_CMS_Template (PId, TepModuleName, TepName, TepContent, TepImage) VALUES (p_PortalId, p_TemplateModuleName, p_TemplateName, p_TemplateContent, p_TemplateImage);
END //

-- FY_CMS_DeleteTemplate (ExecuteNonQuery)
CREATE PROCEDURE FY_CMS_DeleteTemplate(IN p_TemplateId INT)
BEGIN
  DELETE FROM FY_CMS_Template WHERE TepId = p_TemplateId;
END //

-- FY_CMS_ListArchivesByType (ExecuteReader)
CREATE PROCEDURE FY_CMS_ListArchivesByType(IN p_PortalID INT, IN p_CategoryID INT, IN p_CultureCode LONGTEXT, IN p_CategoryDate DATETIME, IN p_ShowNonPublished TINYINT(1),
    IN p_RecentArchivesMax INT)
BEGIN
  CALL FY_CMS_ListArchives(p_PortalID, p_CategoryID, -1, p_CultureCode, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE p_CategoryDate IS NOT NULL AND addtime > p_CategoryDate;
  CALL FY_CMS_PageArchives('addtime DESC, ArcId DESC', NULL, 1, p_RecentArchivesMax);
END //

-- FY_CMS_ListArchivesByAddedDateByPortal (ExecuteReader)
CREATE PROCEDURE FY_CMS_ListArchivesByAddedDateByPortal(IN p_PortalID INT, IN p_CategoryDate DATETIME, IN p_ShowNonPublic TINYINT(1), IN p_ShowNonPublished TINYINT(1), IN p_RecenArchivesMax INT)
BEGIN
  CALL FY_CMS_ListArchives(p_PortalID, -1, -1, NULL, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE (NOT p_ShowNonPublic AND PermissionControl = 1) OR (p_CategoryDate IS NOT NULL AND addtime > p_CategoryDate);
  CALL FY_CMS_PageArchives('addtime DESC, ArcId DESC', NULL, 1, p_RecenArchivesMax);
END //

-- FY_CMS_ListArchivesByModifiedDateByPortal (ExecuteReader)
CREATE PROCEDURE FY_CMS_ListArchivesByModifiedDateByPortal(IN p_PortalID INT, IN p_CategoryDate DATETIME, IN p_ShowNonPublic TINYINT(1), IN p_ShowNonPublished TINYINT(1), IN p_RecenArchivesMax INT)
BEGIN
  CALL FY_CMS_ListArchives(p_PortalID, -1, -1, NULL, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE (NOT p_ShowNonPublic AND PermissionControl = 1) OR (p_CategoryDate IS NOT NULL AND uptime > p_CategoryDate);
  CALL FY_CMS_PageArchives('uptime DESC, ArcId DESC', NULL, 1, p_RecenArchivesMax);
END //

-- FY_CMS_ListArchivesByPublishedDateByPortal (ExecuteReader)
CREATE PROCEDURE FY_CMS_ListArchivesByPublishedDateByPortal(IN p_PortalID INT, IN p_CategoryDate DATETIME, IN p_ShowNonPublic TINYINT(1), IN p_ShowNonPublished TINYINT(1), IN p_RecenArchivesMax INT)
BEGIN
  CALL FY_CMS_ListArchives(p_PortalID, -1, -1, NULL, 0, 0, p_ShowNonPublished);
  DELETE FROM FY_CMS_tmpArchives WHERE (NOT p_ShowNonPublic AND PermissionControl = 1) OR (p_CategoryDate IS NOT NULL AND publishdate > p_CategoryDate);
  CALL FY_CMS_PageArchives('publishdate DESC, ArcId DESC', NULL, 1, p_RecenArchivesMax);
END //

-- LMS_GetLicenceByUniqueId (ExecuteReader)
CREATE PROCEDURE LMS_GetLicenceByUniqueId(IN p_UniqueId LONGTEXT)
BEGIN
  SELECT LicenceId AS KeyID, LicenceStatus AS PortalID, UniqueId AS ProductName, LicenceXMLFile AS LicenceKey, PId AS ProductId,
    LicenceType AS CustomerName, LicenceVersion AS CustomerEmail, FunctionLevel AS MachineCode, PVersion AS Domain, CustomerName AS ActivationCode,
    CustomerEmail AS Edition, ExpiryDate AS PurchaseDate, HostGuid AS Company, Key1 AS Contact, Key2 AS Phone, Key3 AS Country,
    VerifyDate AS StartDate, VerifiedDate AS EndDate, LicensingDate AS LastValidated, Domains AS Status, SubDomains AS Comment, IsTrial,
    UserId AS UserCount, Paid AS IsActive, PaymentDate AS RenewalDate, PaymentMethod AS Reference, PayerId AS SupportLevel, PaypalToken AS Remarks
  FROM LMS_Licence WHERE UniqueId = p_UniqueId ORDER BY LicenceId DESC;
END //

-- LMS_GetLicenceByPaypalToken (ExecuteReader)
CREATE PROCEDURE LMS_GetLicenceByPaypalToken(IN p_PaypalToken LONGTEXT)
BEGIN
  SELECT LicenceId AS KeyID, LicenceStatus AS PortalID, UniqueId AS ProductName, LicenceXMLFile AS LicenceKey, PId AS ProductId,
    LicenceType AS CustomerName, LicenceVersion AS CustomerEmail, FunctionLevel AS MachineCode, PVersion AS Domain, CustomerName AS ActivationCode,
    CustomerEmail AS Edition, ExpiryDate AS PurchaseDate, HostGuid AS Company, Key1 AS Contact, Key2 AS Phone, Key3 AS Country,
    VerifyDate AS StartDate, VerifiedDate AS EndDate, LicensingDate AS LastValidated, Domains AS Status, SubDomains AS Comment, IsTrial,
    UserId AS UserCount, Paid AS IsActive, PaymentDate AS RenewalDate, PaymentMethod AS Reference, PayerId AS SupportLevel, PaypalToken AS Remarks
  FROM LMS_Licence WHERE PaypalToken = p_PaypalToken ORDER BY LicenceId DESC;
END //

-- LMS_GetLicencesByUserId (ExecuteReader)
CREATE PROCEDURE LMS_GetLicencesByUserId(IN p_UserId LONGTEXT)
BEGIN
  SELECT LicenceId AS KeyID, LicenceStatus AS PortalID, UniqueId AS ProductName, LicenceXMLFile AS LicenceKey, PId AS ProductId,
    LicenceType AS CustomerName, LicenceVersion AS CustomerEmail, FunctionLevel AS MachineCode, PVersion AS Domain, CustomerName AS ActivationCode,
    CustomerEmail AS Edition, ExpiryDate AS PurchaseDate, HostGuid AS Company, Key1 AS Contact, Key2 AS Phone, Key3 AS Country,
    VerifyDate AS StartDate, VerifiedDate AS EndDate, LicensingDate AS LastValidated, Domains AS Status, SubDomains AS Comment, IsTrial,
    UserId AS UserCount, Paid AS IsActive, PaymentDate AS RenewalDate, PaymentMethod AS Reference, PayerId AS SupportLevel, PaypalToken AS Remarks
  FROM LMS_Licence WHERE CAST(UserId AS CHAR) = p_UserId ORDER BY LicenceId;
END //

-- LMS_InsertLicence (ExecuteNonQuery)
CREATE PROCEDURE LMS_InsertLicence(IN p_LicenceStatus INT, IN p_UniqueId LONGTEXT, IN p_PId INT, IN p_LicenceType LONGTEXT, IN p_LicenceVersion LONGTEXT, IN p_FunctionLevel LONGTEXT,
    IN p_PVersion LONGTEXT, IN p_CustomerName LONGTEXT, IN p_CustomerEmail LONGTEXT, IN p_ExpiryDate DATETIME, IN p_HostGuid LONGTEXT, IN p_Key1 LONGTEXT,
    IN p_Key2 LONGTEXT, IN p_Key3 LONGTEXT, IN p_VerifyDate DATETIME, IN p_VerifiedDate DATETIME, IN p_LicensingDate DATETIME, IN p_Domains LONGTEXT,
    IN p_SubDomains LONGTEXT, IN p_IsTrial TINYINT(1), IN p_UserId INT, IN p_LicenceXMLFile LONGTEXT)
BEGIN
  INSERT INTO LMS_Licence (LicenceStatus, UniqueId, PId, LicenceType, LicenceVersion, FunctionLevel, PVersion, CustomerName, CustomerEmail, ExpiryDate,
    HostGuid, Key1, Key2, Key3, VerifyDate, VerifiedDate, LicensingDate, Domains, SubDomains, IsTrial, UserId, LicenceXMLFile)
  VALUES (p_LicenceStatus, p_UniqueId, p_PId, p_LicenceType, p_LicenceVersion, p_FunctionLevel, p_PVersion, p_CustomerName, p_CustomerEmail, p_ExpiryDate,
    p_HostGuid, p_Key1, p_Key2, p_Key3, p_VerifyDate, p_VerifiedDate, p_LicensingDate, p_Domains, p_SubDomains, IFNULL(p_IsTrial, 0), p_UserId, p_LicenceXMLFile);
END //

-- LMS_UpdateLicence (ExecuteNonQuery)
CREATE PROCEDURE LMS_UpdateLicence(IN p_LicenceId INT, IN p_LicenceStatus INT, IN p_UniqueId LONGTEXT, IN p_PId INT, IN p_LicenceType LONGTEXT, IN p_LicenceVersion LONGTEXT,
    IN p_FunctionLevel LONGTEXT, IN p_PVersion LONGTEXT, IN p_CustomerName LONGTEXT, IN p_CustomerEmail LONGTEXT, IN p_ExpiryDate DATETIME,
    IN p_HostGuid LONGTEXT, IN p_Key1 LONGTEXT, IN p_Key2 LONGTEXT, IN p_Key3 LONGTEXT, IN p_VerifyDate DATETIME, IN p_VerifiedDate DATETIME,
    IN p_LicensingDate DATETIME, IN p_Domains LONGTEXT, IN p_SubDomains LONGTEXT, IN p_IsTrial TINYINT(1), IN p_Paid TINYINT(1), IN p_PaymentDate DATETIME,
    IN p_PaymentMethod LONGTEXT, IN p_PayerId LONGTEXT, IN p_PaypalToken LONGTEXT)
BEGIN
  UPDATE LMS_Licence SET LicenceStatus = p_LicenceStatus, UniqueId = p_UniqueId, PId = p_PId, LicenceType = p_LicenceType, LicenceVersion = p_LicenceVersion,
    FunctionLevel = p_FunctionLevel, PVersion = p_PVersion, CustomerName = p_CustomerName, CustomerEmail = p_CustomerEmail, ExpiryDate = p_ExpiryDate,
    HostGuid = p_HostGuid, Key1 = p_Key1, Key2 = p_Key2, Key3 = p_Key3, VerifyDate = p_VerifyDate, VerifiedDate = p_VerifiedDate,
    LicensingDate = p_LicensingDate, Domains = p_Domains, SubDomains = p_SubDomains, IsTrial = IFNULL(p_IsTrial, 0), Paid = IFNULL(p_Paid, 0),
    PaymentDate = p_PaymentDate, PaymentMethod = p_PaymentMethod, PayerId = p_PayerId, PaypalToken = p_PaypalToken
  WHERE LicenceId = p_LicenceId;
END //

DELIMITER ;
