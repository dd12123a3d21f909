/*
 * Represents one content category as a serializable entity that is filled from a data reader and
 * exposed as tokens for text replacement. Fill copies database columns into properties and turns
 * DBNull into the library's null sentinels, and KeyID aliases CategoryID for the hydration
 * framework. Some values are worked out only when first read: icon paths are stored raw and turned
 * into URLs on demand, permissions and localized sibling categories are loaded once, and FullUrl
 * is cached per culture and portal alias in a dictionary guarded by read/write locks. Clone shares
 * that URL cache and the localized-name dictionary with the copy, gives the copy a fresh UniqueId
 * and deep-copies the breadcrumb chain. GetProperty maps lower-cased token names to formatted
 * values and hides the non-public ones outside Debug scope.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Data;
using System.Xml.Serialization;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Collections.Internal;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using DotNetNuke.Services.Tokens;
using DotNetNuke.Services.FileSystem;
using System.Web;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// XmlSerializer writes this type as a "category" element; members marked XmlIgnore
    /// (BreadCrumbs, FullUrl, LocalizedTypes, TabType and the raw icon accessors) are left out of
    /// that output.
    /// </summary>
    [Serializable]
    [XmlRoot("category", IsNullable = false)]
    public class CategoryInfo : IHydratable, IPropertyAccess
    {
        internal const string PositionBefore = "before";
        internal const string PositionAfter = "after";
        internal const string PositionEnd = "end";

        /// <summary>
        /// Resolved icon URL, filled in by EnsureNormalIcon; null means "not resolved yet", and the
        /// IconFile setter resets it to null so the next read resolves the new raw value.
        /// </summary>
        private string _iconFile;
        /// <summary>
        /// Icon value as stored or assigned (a "~" path, a "FileID=n" reference or a
        /// portal-relative file path), before any lookup.
        /// </summary>
        private string _iconFileRaw;
        /// <summary>
        /// Built on the first read of LocalizedTypes and kept for the life of the instance; it is
        /// not refreshed when categories change.
        /// </summary>
        private Dictionary<string, CategoryInfo> _localizedCategoryInfoDictionary;
        /// <summary>
        /// Loaded on the first read of CategoryPermissions; Clone does not copy it, so a clone
        /// loads its own list on first access.
        /// </summary>
        private CategoryPermissionCollection _categoryPermissions;
        private string _largeIconFile;
        private string _largeIconFileRaw;
        /// <summary>
        /// The reference is readonly but may be shared: the private constructor adopts the source
        /// instance's dictionary, so clones and their source see the same entries.
        /// </summary>
        private readonly SharedDictionary<string, string> _localizedCategoryNameDictionary;
        /// <summary>
        /// FullUrl cache keyed by "culture|alias"; it is shared by reference with clones, so a URL
        /// computed through one instance is returned by the others without recomputation.
        /// </summary>
        private readonly SharedDictionary<string, string> _fullUrlDictionary;
        /// <summary>
        /// Supplies GetDisplayOrder to FullUrl; it is tied to a portal, which is why Fill replaces
        /// it once the real PortalID has been read.
        /// </summary>
        private ModuleSettings.SettingsCache _settingsCache;

        private bool _Syndicated;
        private bool _SyndicateIndependant;
        private string _SyndicationEmail;
        private string _SyndicationURL;
        private bool _AllowComments;
        private bool _AllowAnonymous;
        private bool _MustApproveComments;
        private bool _MustApproveAnonymous;
        private bool _MustApproveTrackbacks;
        private bool _AllowTrackbacks;
        private bool _AutoTrackback;
        private bool _EmailNotification;
        private string _rssURL;

        #region "Constructors"

        /// <summary>
        /// Gives the instance its own empty caches; the properties keep their CLR defaults (0,
        /// null, false, empty Guid) rather than the null sentinels the private constructor assigns,
        /// so callers normally follow this with Fill or explicit assignments.
        /// </summary>
        public CategoryInfo()
        {
            _localizedCategoryNameDictionary = new SharedDictionary<string, string>();
            _fullUrlDictionary = new SharedDictionary<string, string>();
            // PortalID still holds its default of 0 here, because no property has been set yet;
            // Fill fetches the cache again for the portal it reads.
            _settingsCache = ModuleSettings.SettingsCache.GetOrCreate(PortalID, Null.NullInteger);
        }

        /// <summary>
        /// Used only by Clone: the object initializer in Clone runs after this body, so every value
        /// reset here is immediately overwritten by the copy, while the two dictionary arguments
        /// become the shared caches.
        /// </summary>
        private CategoryInfo(SharedDictionary<string, string> localizedCategoryNameDictionary, SharedDictionary<string, string> fullUrlDictionary)
        {
            _localizedCategoryNameDictionary = new SharedDictionary<string, string>();
            _fullUrlDictionary = new SharedDictionary<string, string>();
            _settingsCache = ModuleSettings.SettingsCache.GetOrCreate(PortalID, Null.NullInteger);

            // The fresh dictionaries created above are replaced here, so the clone reads and
            // writes the same localized-name and full-URL caches as its source.
            _localizedCategoryNameDictionary = localizedCategoryNameDictionary;
            _fullUrlDictionary = fullUrlDictionary;

            CategoryID = Null.NullInteger;
            CategoryOrder = Null.NullInteger;
            PortalID = Null.NullInteger;
            ContentTypeId = Null.NullInteger;
            ListTabId = Null.NullInteger;
            ListTemplate = Null.NullString;
            UnauthorizedListTemplate = Null.NullString;
            DetailTabId = Null.NullInteger;
            DetailTemplate = Null.NullString;
            UnauthorizedListTemplate = Null.NullString;
            CultureCode = Null.NullString;
            CategoryName = Null.NullString;
            CategoryPath = Null.NullString;
            Position = Null.NullString;
            PermanentRedirect = PermanentRedirect;
            PermaLink = Null.NullString;
            // Visibility starts as true, while the other flags start at the boolean null sentinel.
            IsVisible = true;
            ParentTabId = Null.NullInteger;
            PositionTabId = Null.NullInteger;
            InsertPosition = Null.NullString;
            ParentId = Null.NullInteger;
            CateIDPath = Null.NullString;
            Level = Null.NullInteger;
            IconFile = Null.NullString;
            IconFileLarge = Null.NullString;
            SiteMapPriority = Null.NullDouble;
            SharePointSite = Null.NullString;//SharePoint Site
            SharePointSubSite = Null.NullString;//SharePoint Sub Site
            SharePointLibraryPath = Null.NullString;//SharePoint Library Path
            ServerRelativeUrl = Null.NullString;//SharePoint Server Relative Url
            SPId = Null.NullString;//SharePoint object identifier

            CategorySEOLink = Null.NullString;
            ArchiveSEOLink = Null.NullString;
            ArchiveTitle = Null.NullString;
            Title = Null.NullString;
            Description = Null.NullString;
            KeyWords = Null.NullString;
            IsDeleted = Null.NullBoolean;
            CreatedByUserID = Null.NullInteger;
            CreatedOnDate = Null.NullDate;
            LastModifiedByUserID = Null.NullInteger;
            LastModifiedOnDate = Null.NullDate;
            AllowComments = Null.NullBoolean;
            AllowAnonymous = Null.NullBoolean;
            MustApproveComments = Null.NullBoolean;
            MustApproveAnonymous = Null.NullBoolean;
            MustApproveTrackbacks = Null.NullBoolean;
            AllowTrackbacks = Null.NullBoolean;
            AutoTrackback = Null.NullBoolean;
            Syndicated = Null.NullBoolean;
            SyndicateIndependant = Null.NullBoolean;
            SyndicationEmail = Null.NullString;
            SyndicationURL = Null.NullString;
            EmailNotification = Null.NullBoolean;
            ChildCategoryCount = Null.NullInteger;
            RssURL = Null.NullString;
            // Each constructed instance gets a new identity; a null DefaultLanguageGuid means it
            // is not yet linked as a translation of another category.
            UniqueId = Guid.NewGuid();
            DefaultLanguageGuid = Null.NullGuid;
        }
        #endregion

        /// <summary>
        /// Resolves a raw icon value into a URL and stores it through the ref argument. A raw value
        /// beginning with "~", or any value when the portal is unknown, is copied unchanged, even
        /// null. Otherwise lookup happens only when nothing is resolved yet and the raw value is
        /// non-empty: "FileID=42" loads file 42 by id, any other text is looked up as a path in the
        /// portal, and a missing file falls back to the raw text. With an empty raw value and a
        /// known portal the target stays null, so every later read repeats the checks.
        /// </summary>
        private void EnsureNormalIcon(ref string iconFile, string iconRaw)
        {
            // "~" marks an application-relative path that needs no file-system lookup, and without
            // a portal id neither lookup by path nor a per-portal URL can be done.
            if ((!string.IsNullOrEmpty(iconRaw) && iconRaw.StartsWith("~")) || PortalID == Null.NullInteger)
            {
                iconFile = iconRaw;
            }
            else if (iconFile == null && !string.IsNullOrEmpty(iconRaw))
            {
                IFileInfo fileInfo;
                if (iconRaw.StartsWith("FileID=", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Skips the seven characters of the "FileID=" prefix; a non-numeric remainder
                    // such as "FileID=abc" makes Convert.ToInt32 throw a FormatException out of
                    // the IconFile getter.
                    int fileId = Convert.ToInt32(iconRaw.Substring(7));
                    fileInfo = FileManager.Instance.GetFile(fileId);
                }
                else
                {
                    fileInfo = FileManager.Instance.GetFile(PortalID, iconRaw);
                }
                // The file manager's URL is used when the file exists; otherwise the raw text is
                // kept as the best available value.
                iconFile = fileInfo != null ? FileManager.Instance.GetUrl(fileInfo) : iconRaw;
            }
        }

        /// <summary>
        /// Ancestor chain for navigation; it is not serialized, Fill clears it, and Clone
        /// deep-copies it, so every element must be a CategoryInfo.
        /// </summary>
        [XmlIgnore]
        public ArrayList BreadCrumbs{ get;set;}

        #region "unique columns"
        /// <summary>
        /// Identity that stays the same across databases; LocalizedTypes finds translations by
        /// comparing their DefaultLanguageGuid with this value, and Clone always assigns a new one.
        /// </summary>
        [XmlElement("UniqueId")]
        public Guid UniqueId { get; set; }


        /// <summary>
        /// UniqueId of the default-language category that this category translates, or the null
        /// Guid when it is not a translation.
        /// </summary>
        [XmlElement("DefaultLanguageGuid")]
        public Guid DefaultLanguageGuid { get; set; }
        #endregion


        #region "Auto Columns"
        /// <summary>
        /// Also exposed through KeyID for IHydratable.
        /// </summary>
        [XmlElement("CategoryId")]
        public int CategoryID { get; set; }


        [XmlElement("CategoryOrder")]
        public int CategoryOrder { get; set; }


        /// <summary>
        /// Scopes the icon lookup, permission load, locale check and category query; while it
        /// equals the null sentinel EnsureNormalIcon skips all file lookups.
        /// </summary>
        [XmlElement("PortalId")]
        public int PortalID { get; set; }


        [XmlElement("ContentTypeId")]
        public int ContentTypeId { get; set; }


        [XmlElement("ListTabId")]
        public int ListTabId { get; set; }


        [XmlElement("ListTemplate")]
        public string ListTemplate { get; set; }


        [XmlElement("UnauthorizedListTemplate")]
        public string UnauthorizedListTemplate { get; set; }


        [XmlElement("DetailTabId")]
        public int DetailTabId { get; set; }

        [XmlElement("DetailTemplate")]
        public string DetailTemplate { get; set; }

        [XmlElement("UnauthorizedDetailTemplate")]
        public string UnauthorizedDetailTemplate { get; set; }

        [XmlElement("SpecialListTemplate")]
        public string SpecialListTemplate { get; set; }


        [XmlElement("CultureCode")]
        public string CultureCode { get; set; }
        #endregion

        #region "Auto Read Only columns"

        [XmlElement("CategoryName")]
        public string CategoryName { get; set; }


        [XmlElement("CategoryPath")]
        public string CategoryPath { get; set; }


        [XmlElement("CategorySEOPath")]
        public string CategorySEOPath { get; set; }


        [XmlElement("IsVisible")]
        public bool IsVisible { get; set; }



        /// <summary>
        /// Serialized as "ModuleId" and exposed as the "module_id" token; Fill leaves it unchanged,
        /// and Clone copies it.
        /// </summary>
        [XmlElement("ModuleId")]
        public int BelongModuleId { get; set; }


        [XmlElement("ChildCategoryCount")]
        public int ChildCategoryCount { get; set; }


        //Two columns added from tab join in 20090216
        [XmlElement("PermanentRedirect")]
        public bool PermanentRedirect { get; set; }


        /// <summary>
        /// Drives TabType and therefore FullUrl; the "fullurl" token reads it directly instead of
        /// going through FullUrl.
        /// </summary>
        [XmlElement("PermaLink")]
        public string PermaLink { get; set; }
        #endregion

        #region "Placement columns"
        [XmlElement("ParentTabId")]
        public int ParentTabId { get; set; }


        [XmlElement("PositionTabId")]
        public int PositionTabId { get; set; }


        [XmlElement("InsertPosition")]
        public string InsertPosition { get; set; }

        #endregion

        #region "Portal ID , Parent ID & Level"
        [XmlElement("ParentId")]
        public int ParentId { get; set; }


        [XmlElement("CateIdPath")]
        public string CateIDPath { get; set; }


        [XmlElement("Position")]
        public string Position { get; set; }


        [XmlElement("Level")]
        public int Level { get; set; }
        #endregion

        #region "Icon Related Properties"

        /// <summary>
        /// The getter resolves lazily, and the setter stores the raw value and clears the resolved
        /// one. Because XmlSerializer reads through the getter, serialized output carries the
        /// resolved URL, and deserialization stores that text back as the new raw value.
        /// </summary>
        [XmlElement("IconFile")]
        public string IconFile
        {
            get
            {
                EnsureNormalIcon(ref _iconFile,_iconFileRaw);
                return _iconFile;
            }
            set
            {
                _iconFileRaw = value;
                _iconFile = null;
            }
        }

        /// <summary>
        /// Same lazy raw-to-URL resolution as IconFile, using the separate large-icon fields.
        /// </summary>
        [XmlElement("IconFileLarge")]
        public string IconFileLarge
        {
            get
            {
                EnsureNormalIcon(ref _largeIconFile, _largeIconFileRaw);
                return _largeIconFile;
            }
            set
            {
                _largeIconFileRaw = value;
                _largeIconFile = null;
            }
        }
        #endregion



        #region "SEO related properties"
        [XmlElement("CategorySEOLink")]
        public string CategorySEOLink { get; set; }


        [XmlElement("ArchiveSEOLink")]
        public string ArchiveSEOLink { get; set; }


        [XmlElement("ArchiveTitle")]
        public string ArchiveTitle { get; set; }


        [XmlElement("Title")]
        public string Title { get; set; }


        /// <summary>
        /// Fill reads this column as a single-precision value and widens it to double.
        /// </summary>
        [XmlElement("SiteMapPriority")]
        public double SiteMapPriority { get; set; }



        [XmlElement("SharePointSite")]
        public string SharePointSite { get; set; }

        [XmlElement("SharePointSubSite")]
        public string SharePointSubSite { get; set; }

        [XmlElement("SharePointLibraryPath")]
        public string SharePointLibraryPath { get; set; }

        [XmlElement("ServerRelativeUrl")]
        public string ServerRelativeUrl { get; set; }

        [XmlElement("SPId")]
        public string SPId { get; set; }


        [XmlElement("KeyWords")]
        public string KeyWords { get; set; }

        [XmlElement("Description")]
        public string Description { get; set; }

        #endregion

        [XmlElement("IsDeleted")]
        public bool IsDeleted { get; set; }

        [XmlElement("CreatedByUserID")]
        public int CreatedByUserID { get; set; }

        [XmlElement("CreatedOnDate")]
        public DateTime CreatedOnDate { get; set; }

        [XmlElement("LastModifiedByUserID")]
        public int LastModifiedByUserID { get; set; }

        [XmlElement("LastModifiedOnDate")]
        public DateTime LastModifiedOnDate { get; set; }




        /// <summary>
        /// Unresolved large-icon value; Clone copies it straight into the clone's raw field, so the
        /// clone resolves the icon again on its own first read.
        /// </summary>
        [XmlIgnore]
        public string IconFileLargeRaw
        {
            get
            {
                return _largeIconFileRaw;
            }
        }

        /// <summary>
        /// Unresolved icon value, copied by Clone into the clone's raw field without triggering
        /// resolution.
        /// </summary>
        [XmlIgnore]
        public string IconFileRaw
        {
            get
            {
                return _iconFileRaw;
            }
        }

        /// <summary>
        /// Loaded for this CategoryID and PortalID on first access and cached; if either id changes
        /// after that, the cached list still belongs to the old ids.
        /// </summary>
        [XmlArray("categorypermissions")]
        [XmlArrayItem("categorypermissioninfo")]
        public CategoryPermissionCollection CategoryPermissions
        {
            get
            {
                return _categoryPermissions ?? (_categoryPermissions = new CategoryPermissionCollection(CategoryPermissionController.GetCategoryPermissions(CategoryID, PortalID)));
            }
        }

        /// <summary>
        /// Computed from PermaLink on every read; FullUrl switches on it to decide how the link is
        /// built.
        /// </summary>
        [XmlIgnore]
        public DotNetNuke.Entities.Tabs.TabType TabType
        {
            get
            {
                return Globals.GetURLType(PermaLink);
            }
        }

        /// <summary>
        /// Syndication and comment flags are plain backing-field properties; GetProperty exposes
        /// each of them only in Debug scope.
        /// </summary>
        [XmlElement("syndicated")]
        public bool Syndicated
        {
            get
            {
                return _Syndicated;
            }
            set
            {
                _Syndicated = value;
            }
        }

        [XmlElement("syndicateindependant")]
        public bool SyndicateIndependant
        {
            get
            {
                return _SyndicateIndependant;
            }
            set
            {
                _SyndicateIndependant = value;
            }
        }

        [XmlElement("syndicationemail")]
        public string SyndicationEmail
        {
            get
            {
                return _SyndicationEmail;
            }
            set
            {
                _SyndicationEmail = value;
            }
        }

        [XmlElement("syndicationurl")]
        public string SyndicationURL
        {
            get
            {
                return _SyndicationURL;
            }
            set
            {
                _SyndicationURL = value;
            }
        }

        [XmlElement("allowcomments")]
        public bool AllowComments
        {
            get
            {
                return _AllowComments;
            }
            set
            {
                _AllowComments = value;
            }
        }

        [XmlElement("allowanonymous")]
        public bool AllowAnonymous
        {
            get
            {
                return _AllowAnonymous;
            }
            set
            {
                _AllowAnonymous = value;
            }
        }

        [XmlElement("mustapprovecomments")]
        public bool MustApproveComments
        {
            get
            {
                return _MustApproveComments;
            }
            set
            {
                _MustApproveComments = value;
            }
        }

        [XmlElement("mustapproveanonymous")]
        public bool MustApproveAnonymous
        {
            get
            {
                return _MustApproveAnonymous;
            }
            set
            {
                _MustApproveAnonymous = value;
            }
        }

        [XmlElement("mustapprovetrackbacks")]
        public bool MustApproveTrackbacks
        {
            get
            {
                return _MustApproveTrackbacks;
            }
            set
            {
                _MustApproveTrackbacks = value;
            }
        }

        [XmlElement("allowtrackbacks")]
        public bool AllowTrackbacks
        {
            get
            {
                return _AllowTrackbacks;
            }
            set
            {
                _AllowTrackbacks = value;
            }
        }

        [XmlElement("autotrackback")]
        public bool AutoTrackback
        {
            get
            {
                return _AutoTrackback;
            }
            set
            {
                _AutoTrackback = value;
            }
        }

        [XmlElement("emailnotification")]
        public bool EmailNotification
        {
            get
            {
                return _EmailNotification;
            }
            set
            {
                _EmailNotification = value;
            }
        }

        /// <summary>
        /// Fill sets this to the null string rather than reading a column, so it holds a value only
        /// when assigned directly.
        /// </summary>
        [XmlElement("rssurl")]
        public string RssURL
        {
            get{return _rssURL;}
            set{_rssURL = value;}
        }

        /// <summary>
        /// Builds a navigable URL from PermaLink and caches it per request culture and portal
        /// alias, so a category reached through several aliases or languages keeps one entry for
        /// each.
        /// </summary>
        [XmlIgnore]
        public string FullUrl
        {
            get
            {
                // Arguments are swapped by the indexes, so the key is the thread's culture name, a
                // pipe, then the portal alias with a scheme added; it needs
                // PortalSettings.Current, and so an active portal context.
                string cacheKey = string.Format("{1}|{0}", Globals.AddHTTP(PortalSettings.Current.PortalAlias.HTTPAlias), Thread.CurrentThread.CurrentCulture);
                string fullUrl;

                // A read lock is enough for the lookup; only a miss takes the write lock and
                // computes the value.
                using (_fullUrlDictionary.GetReadLock())
                {
                    _fullUrlDictionary.TryGetValue(cacheKey, out fullUrl);
                }

                if (string.IsNullOrEmpty(fullUrl))
                {
                    using (_fullUrlDictionary.GetWriteLock())
                    {
                        // A Tab link holds a numeric tab id and must convert with Convert.ToInt32;
                        // a File link goes through LinkClick; a Url link is used verbatim; a
                        // Normal category navigates with a categoryId query parameter, for example
                        // categoryId=12.
                        switch (TabType)
                        {
                            case TabType.Tab:
                                fullUrl = Globals.NavigateURL(Convert.ToInt32(PermaLink));
                                break;
                            case TabType.File:
                                fullUrl = Globals.LinkClick(PermaLink, _settingsCache.GetDisplayOrder(), Null.NullInteger);
                                break;
                            case TabType.Url:
                                fullUrl = PermaLink;
                                break;
                            case TabType.Normal:
                                fullUrl = Globals.NavigateURL(_settingsCache.GetDisplayOrder(), "", string.Format("categoryId={0}",CategoryID));
                                break;
                            default:
                                break;
                        }

                        // Two threads that miss at once both compute the URL one after the other
                        // under the write lock; this check keeps the second from adding a key that
                        // already exists, which would throw.
                        if (!_fullUrlDictionary.ContainsKey(cacheKey))
                        {
                            _fullUrlDictionary.Add(cacheKey, fullUrl.Trim());
                        }
                    }
                }

                return fullUrl;
            }
        }

        /// <summary>
        /// Translations of this category, keyed by culture code.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, CategoryInfo> LocalizedTypes
        {
            get
            {
                if (_localizedCategoryInfoDictionary == null)
                {
                    // Takes every category in the portal (empty culture filter), keeps those whose
                    // DefaultLanguageGuid equals this UniqueId and whose culture is a locale known
                    // to the portal, and keys them by CultureCode; two matches with the same
                    // culture code make ToDictionary throw an ArgumentException.
                    _localizedCategoryInfoDictionary = CategoryData.CategoryController.GetCategories(PortalID, "").Where(c => c.DefaultLanguageGuid == this.UniqueId).Where(c => LocaleController.Instance.GetLocale(this.PortalID, c.CultureCode) != null).ToDictionary(l => l.CultureCode);
                }
                return _localizedCategoryInfoDictionary;
            }
        }

        /// <summary>
        /// Tells the token-replacement engine that the values from GetProperty may be cached in
        /// full.
        /// </summary>
        public CacheLevel Cacheability
        {
            get { return CacheLevel.fullyCacheable; }
        }

        #region "IPropertyAccess"

        /// <summary>
        /// Token names are matched case-insensitively by lower-casing them. NoSettings scope locks
        /// everything, and unknown names return an empty string with propertyNotFound left true.
        /// Numeric tokens use format "D" when none is given: "Category_ID" with CategoryID 15 and
        /// an empty format gives "15", and with format "D4" gives "0015". Cases that set isPublic
        /// to false are replaced by the locked marker unless the scope is Debug.
        /// </summary>
        public string GetProperty(string propertyName, string format, CultureInfo formatProvider, UserInfo accessingUser, Scope currentScope, ref bool propertyNotFound)
        {
            string OutputFormat = string.Empty;
            propertyName = propertyName.ToLower();
            if (format != string.Empty)
            {
                OutputFormat = format;
            }

            if (currentScope == Scope.NoSettings)
            {
                propertyNotFound = true;
                return PropertyAccess.ContentLocked;
            }

            // Starts as not found so that any name without a matching case reports the miss; each
            // case clears it.
            propertyNotFound = true;
            string result = string.Empty;
            bool isPublic = true;

            switch (propertyName)
            {
                case "icon":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(IconFile, format);
                    break;
                case "iconlarge":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(IconFileLarge, format);
                    break;
                case "secategorylink":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(CategorySEOLink, format);
                    break;
                case "fullurl":
                    propertyNotFound = false;
                    
                    // An absolute PermaLink is returned unchanged; anything else is treated as a
                    // host-relative path and prefixed with the current request's scheme and host,
                    // so this token needs HttpContext.Current and ignores the format argument.
                    if (PermaLink.StartsWith("http://") || PermaLink.StartsWith("https://"))
                    {
                        result = PermaLink;
                    }
                    else
                    {
                        result = (HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host + PermaLink);
                    }
                    break;
                case "description":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(Description, format);
                    break;
                case "title":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(Title, format);
                    break;
                case "keywords":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(KeyWords, format);
                    break;
                case "arcseolink":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(ArchiveSEOLink, format);
                    break;
                case "arctitle":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(ArchiveTitle, format);
                    break;
                case "isdeleted":
                    isPublic = false;
                    propertyNotFound = false;
                    // Booleans become a localized yes/no word chosen by formatProvider; the format
                    // argument plays no part.
                    result = PropertyAccess.Boolean2LocalizedYesNo(IsDeleted, formatProvider);
                    break;
                case "allowcomments":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.Boolean2LocalizedYesNo(AllowComments, formatProvider);
                    break;
                // This spelling and "syndicateindependant" below both return the
                // SyndicateIndependant flag, so templates may use either one.
                case "syndicateindependent":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.Boolean2LocalizedYesNo(SyndicateIndependant, formatProvider);
                    break;
                case "allowanonymous":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.Boolean2LocalizedYesNo(AllowAnonymous, formatProvider);
                    break;
                case "mustapprovecomments":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.Boolean2LocalizedYesNo(MustApproveComments, formatProvider);
                    break;
                case "mustapproveanonymous":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.Boolean2LocalizedYesNo(MustApproveAnonymous, formatProvider);
                    break;
                case "mustapprovetrackbacks":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.Boolean2LocalizedYesNo(MustApproveTrackbacks, formatProvider);
                    break;
                case "allowtrackbacks":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.Boolean2LocalizedYesNo(AllowTrackbacks, formatProvider);
                    break;
                case "autotrackback":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.Boolean2LocalizedYesNo(AutoTrackback, formatProvider);
                    break;
                case "syndicated":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.Boolean2LocalizedYesNo(Syndicated, formatProvider);
                    break;
                case "syndicateindependant":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.Boolean2LocalizedYesNo(SyndicateIndependant, formatProvider);
                    break;
                case "syndicationemail":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(SyndicationEmail, format);
                    break;
                case "syndicationurl":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(SyndicationURL, format);
                    break;
                case "emailnotification":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.Boolean2LocalizedYesNo(EmailNotification, formatProvider);
                    break;
                case "rssurl":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(RssURL, format);
                    break;
                // Numeric tokens fall back to "D" so that an empty format still yields plain
                // digits; for example CategoryOrder 3 gives "3".
                case "category_order":
                    isPublic = false;
                    if (OutputFormat == string.Empty)
                    {
                        OutputFormat = "D";
                    }
                    propertyNotFound = false;
                    result = CategoryOrder.ToString(OutputFormat, formatProvider);
                    break;
                case "category_id":
                    if (OutputFormat == string.Empty)
                    {
                        OutputFormat = "D";
                    }
                    propertyNotFound = false;
                    result = CategoryID.ToString(OutputFormat, formatProvider);
                    break;
                case "category_name":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(CategoryName, format);
                    break;
                case "category_path":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(CategoryPath, format);
                    break;
                case "category_seopath":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(CategorySEOPath, format);
                    break;
                case "portal_id":
                    if (OutputFormat == string.Empty)
                    {
                        OutputFormat = "D";
                    }
                    propertyNotFound = false;
                    result = PortalID.ToString(OutputFormat, formatProvider);
                    break;
                case "culturecode":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(CultureCode, format);
                    break;
                case "position":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(Position, format);
                    break;
                case "isvisible":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.Boolean2LocalizedYesNo(IsVisible, formatProvider);
                    break;
                case "module_id":
                    isPublic = false;
                    if (OutputFormat == string.Empty)
                    {
                        OutputFormat = "D";
                    }
                    propertyNotFound = false;
                    result = BelongModuleId.ToString(OutputFormat, formatProvider);
                    break;
                case "lastmodifiedondate":
                    isPublic = false;
                    propertyNotFound = false;
                    // ToShortDateString uses the thread's current culture rather than
                    // formatProvider, and the format is then applied to that text by FormatString.
                    result = PropertyAccess.FormatString(LastModifiedOnDate.ToShortDateString() , format);
                    break;
                case "createdondate":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(CreatedOnDate.ToShortDateString() , format);
                    break;
                case "lastmodifiedbyuserid":
                    isPublic = false;
                    propertyNotFound = false;

                    if (OutputFormat == string.Empty)
                    {
                        OutputFormat =  "D";
                    }
                    result = LastModifiedByUserID.ToString(OutputFormat, formatProvider);
                    break;
                case "createdbyuserid":
                    isPublic = false;
                    propertyNotFound = false;
                    if (OutputFormat == string.Empty)
                    {
                        OutputFormat =  "D";
                    }
                    result = CreatedByUserID.ToString(OutputFormat, formatProvider);
                    break;
                case "correlate_id":
                    isPublic = false;
                    propertyNotFound = false;
                    // The correlation token exposes UniqueId, the value that translations hold in
                    // their DefaultLanguageGuid.
                    result = PropertyAccess.FormatString(UniqueId.ToString() , format);
                    break;
                case "default_language_id":
                    isPublic = false;
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(DefaultLanguageGuid.ToString() , format);
                    break;
                case "parentid":
                    isPublic = false;
                    if (OutputFormat == string.Empty)
                    {
                        OutputFormat = "D";
                    }
                    propertyNotFound = false;
                    result = ParentId.ToString(OutputFormat, formatProvider);
                    break;
                case "cateidpath":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(CateIDPath , format);
                    break;
                case "level":
                    isPublic = false;
                    if (OutputFormat == string.Empty)
                    {
                        OutputFormat = "D";
                    }

                    propertyNotFound = false;
                    result = Level.ToString(OutputFormat, formatProvider);
                    break;
            }

            // Final gate: a non-public value computed above is discarded and reported as not
            // found, so outside Debug scope such tokens yield only the locked marker.
            if (!isPublic && currentScope != Scope.Debug)
            {
                propertyNotFound = true;
                result = PropertyAccess.ContentLocked;
            }
            return result;
        }
 #endregion

        /*
        Clone implement to support property copy,
        In this case , we need to copy the localized category names to the new instance.
        */
        public CategoryInfo Clone()
        {
            // The private constructor adopts this instance's two dictionaries, so the clone shares
            // the URL and localized-name caches. Raw icon fields are copied directly so the clone
            // resolves icons itself. A new UniqueId and a null DefaultLanguageGuid keep the clone
            // from counting as this category or as a translation of anything. Permissions and
            // LocalizedTypes are not copied and load on the clone's first access.
            CategoryInfo newCategoryInfo = new CategoryInfo(_localizedCategoryNameDictionary, _fullUrlDictionary)
                                               {
                                                   CategoryID = this.CategoryID,
                                                   CategoryOrder = this.CategoryOrder,
                                                   PortalID = this.PortalID,
                                                   ContentTypeId = this.ContentTypeId,
                                                   ListTabId = this.ListTabId,
                                                   ListTemplate = this.ListTemplate,
                                                   UnauthorizedListTemplate = this.UnauthorizedListTemplate,
                                                   DetailTabId = this.DetailTabId,
                                                   DetailTemplate = this.DetailTemplate,
                                                   UnauthorizedDetailTemplate = this.UnauthorizedDetailTemplate,
                                                   SpecialListTemplate = this.SpecialListTemplate,
                                                   BelongModuleId = this.BelongModuleId,
                                                   CultureCode = this.CultureCode,
                                                   CategoryName = this.CategoryName,
                                                   CategoryPath = this.CategoryPath,
                                                   CategorySEOPath = this.CategorySEOPath,
                                                   Position = this.Position,
                                                   PermanentRedirect = this.PermanentRedirect,
                                                   PermaLink = this.PermaLink,
                                                   IsVisible = this.IsVisible,
                                                   ParentTabId = this.ParentTabId,
                                                   PositionTabId = this.PositionTabId,
                                                   InsertPosition = this.InsertPosition,
                                                   ParentId = this.ParentId,
                                                   CateIDPath = this.CateIDPath,
                                                   Level = this.Level,
                                                   _iconFileRaw = this.IconFileRaw,
                                                   _largeIconFileRaw = this.IconFileLargeRaw,
                                                   SiteMapPriority = this.SiteMapPriority,
                                                   SharePointSite = this.SharePointSite,
                                                   SharePointSubSite = this.SharePointSubSite,
                                                   SharePointLibraryPath = this.SharePointLibraryPath,
                                                   ServerRelativeUrl = this.ServerRelativeUrl,
                                                   SPId = this.SPId,
                                                   CategorySEOLink = this.CategorySEOLink,
                                                   ArchiveSEOLink = this.ArchiveSEOLink,
                                                   ArchiveTitle = this.ArchiveTitle,
                                                   Title = this.Title,
                                                   Description = this.Description,
                                                   KeyWords = this.KeyWords,
                                                   IsDeleted = this.IsDeleted,
                                                   CreatedByUserID = this.CreatedByUserID,
                                                   CreatedOnDate = this.CreatedOnDate,
                                                   LastModifiedByUserID = this.LastModifiedByUserID,
                                                   LastModifiedOnDate = this.LastModifiedOnDate,
                                                   UniqueId = Guid.NewGuid(),
                                                   DefaultLanguageGuid = Null.NullGuid,
                                                   AllowComments = this.AllowComments,
                                                   AllowAnonymous = this.AllowAnonymous,
                                                   MustApproveComments = this.MustApproveComments,
                                                   MustApproveAnonymous = this.MustApproveAnonymous,
                                                   MustApproveTrackbacks = this.MustApproveTrackbacks,
                                                   AllowTrackbacks = this.AllowTrackbacks,
                                                   AutoTrackback = this.AutoTrackback,
                                                   Syndicated = this.Syndicated,
                                                   SyndicateIndependant = this.SyndicateIndependant,
                                                   SyndicationEmail = this.SyndicationEmail,
                                                   SyndicationURL = this.SyndicationURL,
                                                   EmailNotification = this.EmailNotification,
                                                   ChildCategoryCount = this.ChildCategoryCount,
                                                   RssURL = this.RssURL
                                               };
           



            // Each breadcrumb is cloned recursively, so the clone's chain can be changed without
            // touching this instance; an element that is not a CategoryInfo throws an
            // InvalidCastException on the cast.
            if (this.BreadCrumbs != null)
            {
                newCategoryInfo.BreadCrumbs = new ArrayList();
          
                foreach (Object breadCrumb in this.BreadCrumbs)
                {
                    newCategoryInfo.BreadCrumbs.Add(((CategoryInfo)breadCrumb).Clone());
                }
            }

            newCategoryInfo.CultureCode = this.CultureCode;
            return newCategoryInfo;
        }

        /// <summary>
        /// Hydrates the instance from the current reader row by column name, and the reader's
        /// indexer throws when a named column is missing. Each Null.SetNull call turns DBNull into
        /// the matching null sentinel. Position and RssURL are set to the null string, BreadCrumbs
        /// is cleared, and BelongModuleId, CreatedByUserID, CreatedOnDate and LastModifiedByUserID
        /// are not touched.
        /// </summary>
        public void Fill(IDataReader dr)
        {
            CategoryID = Null.SetNullInteger(dr["CategoryID"]);
            CategoryOrder = Null.SetNullInteger(dr["CategoryOrder"]);
            PortalID = Null.SetNullInteger(dr["PortalID"]);
            // Must follow the PortalID read, because the settings cache is chosen per portal and
            // FullUrl depends on it.
            _settingsCache = ModuleSettings.SettingsCache.GetOrCreate(PortalID, Null.NullInteger);
            ContentTypeId = Null.SetNullInteger(dr["ContentTypeId"]);
            ListTabId = Null.SetNullInteger(dr["ListTabId"]);
            ListTemplate = Null.SetNullString(dr["ListTemplate"]);
            UnauthorizedListTemplate = Null.SetNullString(dr["UnauthorizedListTemplate"]);
            DetailTabId = Null.SetNullInteger(dr["DetailTabId"]);
            DetailTemplate = Null.SetNullString(dr["DetailTemplate"]);
            UnauthorizedDetailTemplate = Null.SetNullString(dr["UnauthorizedDetailTemplate"]);
            SpecialListTemplate = Null.SetNullString(dr["SpecialListTemplate"]);
            CultureCode = Null.SetNullString(dr["CultureCode"]);
            CategoryName = Null.SetNullString(dr["CategoryName"]);
            CategoryPath = Null.SetNullString(dr["CategoryPath"]);
            CategorySEOPath = Null.SetNullString(dr["CategorySEOPath"]);
            Position = Null.NullString;
            PermanentRedirect = Null.SetNullBoolean(dr["PermanentRedirect"]);
            PermaLink = Null.SetNullString(dr["PermaLink"]);
            IsVisible = Null.SetNullBoolean(dr["IsVisible"]);
            ParentTabId = Null.SetNullInteger(dr["ParentTabId"]);
            PositionTabId = Null.SetNullInteger(dr["PositionTabId"]);
            InsertPosition = Null.SetNullString(dr["InsertPosition"]);
            ParentId = Null.SetNullInteger(dr["ParentId"]);
            CateIDPath = Null.SetNullString(dr["CateIDPath"]);
            Level = Null.SetNullInteger(dr["Level"]);
            // Writes the raw icon fields directly instead of using the setters, so the lookup
            // waits until IconFile or IconFileLarge is read.
            _iconFileRaw = Null.SetNullString(dr["IconFile"]);
            _largeIconFileRaw = Null.SetNullString(dr["IconFileLarge"]);
            SiteMapPriority = Null.SetNullSingle(dr["SiteMapPriority"]);
            SharePointSite = Null.SetNullString(dr["SharePointSite"]);
            SharePointSubSite = Null.SetNullString(dr["SharePointSubSite"]);
            SharePointLibraryPath = Null.SetNullString(dr["SharePointLibraryPath"]);
            ServerRelativeUrl = Null.SetNullString(dr["ServerRelativeUrl"]);
            SPId = Null.SetNullString(dr["SPId"]);
            CategorySEOLink = Null.SetNullString(dr["CategorySEOLink"]);
            ArchiveSEOLink = Null.SetNullString(dr["ArchiveSEOLink"]);
            ArchiveTitle = Null.SetNullString(dr["ArchiveTitle"]);
            Title = Null.SetNullString(dr["Title"]);
            Description = Null.SetNullString(dr["Description"]);
            KeyWords = Null.SetNullString(dr["KeyWords"]);
            IsDeleted = Null.SetNullBoolean(dr["IsDeleted"]);
            // Identity comes from the row here, unlike in the constructors and Clone, which create
            // a new one, so a refilled instance matches its stored translations.
            UniqueId = Null.SetNullGuid(dr["UniqueId"]);
            DefaultLanguageGuid = Null.SetNullGuid(dr["DefaultLanguageGuid"]);
            BreadCrumbs = null;
            AllowComments = Null.SetNullBoolean(dr["AllowComments"]);
            AllowAnonymous = Null.SetNullBoolean(dr["AllowAnonymous"]);
            MustApproveComments = Null.SetNullBoolean(dr["MustApproveComments"]);
            MustApproveAnonymous = Null.SetNullBoolean(dr["MustApproveAnonymous"]);
            MustApproveTrackbacks = Null.SetNullBoolean(dr["MustApproveTrackbacks"]);
            AllowTrackbacks = Null.SetNullBoolean(dr["AllowTrackbacks"]);
            AutoTrackback = Null.SetNullBoolean(dr["AutoTrackback"]);
            Syndicated = Null.SetNullBoolean(dr["Syndicated"]);
            SyndicateIndependant = Null.SetNullBoolean(dr["SyndicateIndependant"]);
            SyndicationEmail = Null.SetNullString(dr["SyndicationEmail"]);
            SyndicationURL = Null.SetNullString(dr["SyndicationURL"]);
            EmailNotification = Null.SetNullBoolean(dr["EmailNotification"]);
            ChildCategoryCount = Null.SetNullInteger(dr["ChildCategoryCount"]);
            LastModifiedOnDate = Null.SetNullDateTime(dr["LastModifiedOnDate"]);
            RssURL = Null.NullString;
        }

        #region IHydratable Implementation
        //IHydratable.KeyID
        public int KeyID
        {
            // KeyID is the key the hydration framework uses for this object; reading or writing it
            // reads or writes CategoryID.
            get
            {
                return CategoryID;
            }
            set
            {
                CategoryID = value;
            }
        }       
        #endregion
    }
}
