using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cms.Auditing;
using Cms.Caching;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using GalvaRio.ContentManager;

namespace CategoryData
{
    /// <summary>The categories of a portal and the article lists and counts taken by category, over the DataProvider.</summary>
    public class CategoryController
    {
        const string PathSeparator = "/";

        static string Culture(int portalId, string cultureCode)
        {
            return string.IsNullOrEmpty(cultureCode) ? PortalController.GetActivePortalLanguage(portalId) : cultureCode;
        }

        static string CacheKey(int portalId, string cultureCode)
        {
            return string.Format(CacheManager.CategoryCategoriesCacheKey, portalId, cultureCode, "All");
        }

        static void ClearCache(CategoryInfo category)
        {
            DataCache.RemoveCache(CacheKey(category.PortalID, Culture(category.PortalID, category.CultureCode)));
            DataCache.RemoveCache(CacheKey(category.PortalID, PortalController.GetActivePortalLanguage(category.PortalID)));
        }

        static int CurrentUserId
        {
            get { return UserController.GetCurrentUserInfo().UserID; }
        }

        #region Categories

        /// <summary>All categories of a portal in a culture ("" = the portal's active language).</summary>
        public static CategoryCollection GetCategories(int portalId, string cultureCode)
        {
            cultureCode = Culture(portalId, cultureCode);
            string key = CacheKey(portalId, cultureCode);
            var categories = DataCache.GetCache(key) as List<CategoryInfo>;
            if (categories == null)
            {
                categories = CBO.FillCollection<CategoryInfo>(DataProvider.Instance().GetCategorysByPortalID(portalId, cultureCode));
                DataCache.SetCache(key, categories, TimeSpan.FromMinutes(CacheManager.CategoryCategoriesCacheTimeout));
            }
            return new CategoryCollection(categories);
        }

        /// <summary>The categories whose id path lies under parentIdPath.</summary>
        public static CategoryCollection GetCategories(string parentIdPath, int portalId)
        {
            return new CategoryCollection(GetCategories(portalId, "").Where(c => (c.CateIDPath ?? "").StartsWith(parentIdPath ?? "")));
        }

        /// <summary>The children of a category (parentId -1: the top-level categories), in their order.</summary>
        public static CategoryCollection GetCategoriesByParent(int parentId, int portalId)
        {
            return GetCategories(portalId, "").GetCategoriesInSameParent(parentId);
        }

        /// <summary>One category in a culture; ignoreCache reads it from the database.</summary>
        public CategoryInfo GetCategory(int categoryId, int portalId, bool ignoreCache, string cultureCode)
        {
            cultureCode = Culture(portalId, cultureCode);
            CategoryInfo category = ignoreCache ? null : GetCategories(portalId, cultureCode).FirstOrDefault(c => c.CategoryID == categoryId);
            if (category == null)
            {
                PortalSettings settings = PortalSettings.Current;
                string defaultCulture = settings != null && settings.PortalId == portalId && !string.IsNullOrEmpty(settings.DefaultLanguage)
                    ? settings.DefaultLanguage : cultureCode;
                category = CBO.FillObject<CategoryInfo>(DataProvider.Instance().GetArcCategory(portalId, categoryId, cultureCode, defaultCulture));
            }
            return category;
        }

        /// <summary>The id of the category that has the given path, or -1.</summary>
        public static int GetCategoryParent(int portalId, string categoryPath, string cultureCode)
        {
            CategoryInfo category = GetCategories(portalId, cultureCode).FirstOrDefault(c => string.Equals(c.CategoryPath, categoryPath, StringComparison.OrdinalIgnoreCase));
            return category == null ? Null.NullInteger : category.CategoryID;
        }

        /// <summary>The path a category named categoryName gets under parentId: the parent's path, "/", the name.</summary>
        public static string GetCategoryPath(int parentId, int portalId, string cultureCode, string categoryName)
        {
            string parentPath = "";
            if (parentId != Null.NullInteger)
            {
                CategoryInfo parent = new CategoryController().GetCategory(parentId, portalId, false, cultureCode);
                if (parent != null)
                    parentPath = parent.CategoryPath ?? "";
            }
            return parentPath.TrimEnd('/') + PathSeparator + categoryName;
        }

        /// <summary>The ids from the top category down to this one: "/1/5/12/".</summary>
        public static string GetCategoryIDPath(CategoryInfo category)
        {
            string parentPath = PathSeparator;
            if (category.ParentId != Null.NullInteger)
            {
                CategoryInfo parent = new CategoryController().GetCategory(category.ParentId, category.PortalID, false, category.CultureCode);
                if (parent != null && !string.IsNullOrEmpty(parent.CateIDPath))
                    parentPath = parent.CateIDPath.EndsWith(PathSeparator) ? parent.CateIDPath : parent.CateIDPath + PathSeparator;
            }
            return parentPath + category.CategoryID + PathSeparator;
        }

        /// <summary>Adds a category with the permissions it carries; returns its id.</summary>
        public int CreateCategory(CategoryInfo category)
        {
            var c = category;
            c.CultureCode = Culture(c.PortalID, c.CultureCode);
            if (c.UniqueId == Guid.Empty)
                c.UniqueId = Guid.NewGuid();
            int userId = c.CreatedByUserID > 0 ? c.CreatedByUserID : CurrentUserId;
            c.CategoryID = DataProvider.Instance().AddCategory(c.CategoryOrder, c.PortalID, c.ContentTypeId, c.ListTabId, c.ListTemplate,
                c.UnauthorizedListTemplate, c.DetailTabId, c.DetailTemplate, c.UnauthorizedDetailTemplate, c.SpecialListTemplate, c.BelongModuleId,
                c.CultureCode, c.CategoryName, c.CategoryPath, c.CategorySEOPath, c.PermanentRedirect, c.PermaLink, c.IsVisible, c.ParentTabId,
                c.PositionTabId, c.InsertPosition, c.ParentId, c.CateIDPath, c.UniqueId, c.DefaultLanguageGuid, c.Level, c.IconFileRaw,
                c.IconFileLargeRaw, c.CategorySEOLink, c.ArchiveSEOLink, c.ArchiveTitle, c.Title, c.Description, c.KeyWords, c.IsDeleted, userId,
                c.AllowComments, c.AllowAnonymous, c.MustApproveComments, c.MustApproveAnonymous, c.MustApproveTrackbacks, c.AllowTrackbacks,
                c.AutoTrackback, c.Syndicated, c.SyndicateIndependant, c.SyndicationEmail, c.SyndicationURL, c.EmailNotification, c.SiteMapPriority,
                c.SharePointSite, c.SharePointSubSite, c.SharePointLibraryPath, c.ServerRelativeUrl, c.SPId);
            c.CateIDPath = GetCategoryIDPath(c);
            UpdateCategory(c, true, false);
            AuditLogger.LogCategoryEvent(AuditLogger.CreateCategoryAction, c, PortalController.GetCurrentPortalSettings(), userId);
            return c.CategoryID;
        }

        /// <summary>Writes a category; savePermissions also writes its permissions, updateDescendants recomputes the paths and levels below it.</summary>
        public void UpdateCategory(CategoryInfo category, bool savePermissions, bool updateDescendants)
        {
            var c = category;
            int userId = CurrentUserId;
            DataProvider.Instance().UpdateCategory(c.CategoryID, Culture(c.PortalID, c.CultureCode), c.CategoryOrder, c.PortalID, c.ContentTypeId,
                c.ListTabId, c.ListTemplate, c.UnauthorizedListTemplate, c.DetailTabId, c.DetailTemplate, c.UnauthorizedDetailTemplate,
                c.SpecialListTemplate, c.BelongModuleId, c.CategoryName, c.CategoryPath, c.CategorySEOPath, c.PermanentRedirect, c.PermaLink,
                c.IsVisible, c.ParentTabId, c.PositionTabId, c.InsertPosition, c.ParentId, c.CateIDPath, c.Level, c.IconFileRaw, c.IconFileLargeRaw,
                c.CategorySEOLink, c.ArchiveSEOLink, c.ArchiveTitle, c.Title, c.Description, c.KeyWords, c.IsDeleted, userId, c.AllowComments,
                c.AllowAnonymous, c.MustApproveComments, c.MustApproveAnonymous, c.MustApproveTrackbacks, c.AllowTrackbacks, c.AutoTrackback,
                c.Syndicated, c.SyndicateIndependant, c.SyndicationEmail, c.SyndicationURL, c.EmailNotification, c.SiteMapPriority, c.SharePointSite,
                c.SharePointSubSite, c.SharePointLibraryPath, c.ServerRelativeUrl, c.SPId);
            if (savePermissions)
            {
                CategoryPermissionProvider.Instance().SaveCategoryPermissions(c);
                DataCache.RemoveCache(string.Format(CacheManager.CategoryPermissionsCacheKey, c.PortalID));
            }
            ClearCache(c);
            if (updateDescendants)
            {
                foreach (CategoryInfo child in GetCategories(c.PortalID, c.CultureCode).GetCategoriesInSameParent(c.CategoryID))
                {
                    if (child.CategoryID == c.CategoryID)
                        continue;
                    child.Level = c.Level + 1;
                    child.CategoryPath = (c.CategoryPath ?? "").TrimEnd('/') + PathSeparator + child.CategoryName;
                    child.CateIDPath = (c.CateIDPath ?? PathSeparator).TrimEnd('/') + PathSeparator + child.CategoryID + PathSeparator;
                    UpdateCategory(child, false, true);
                }
            }
            AuditLogger.LogCategoryEvent(AuditLogger.UpdateCategoryAction, c, PortalController.GetCurrentPortalSettings(), userId);
        }

        /// <summary>Copies a category to the portal's other languages (the stored procedure does the copying).</summary>
        public static void SyncronizeCategory(CategoryInfo category, bool deleteDisabledLanguage)
        {
            var c = category;
            DataProvider.Instance().SyncronizeCategory(c.CategoryID, c.CultureCode, c.CategoryOrder, c.PortalID, c.ContentTypeId, c.ListTabId,
                c.ListTemplate, c.UnauthorizedListTemplate, c.DetailTabId, c.DetailTemplate, c.UnauthorizedDetailTemplate, c.SpecialListTemplate,
                c.BelongModuleId, c.CategoryName, c.CategoryPath, c.CategorySEOPath, c.PermanentRedirect, c.PermaLink, c.IsVisible, c.ParentId,
                c.CateIDPath, c.Level, c.IconFileRaw, c.IconFileLargeRaw, c.CategorySEOLink, c.ArchiveSEOLink, c.ArchiveTitle, c.Title,
                c.Description, c.KeyWords, c.IsDeleted, CurrentUserId, c.AllowComments, c.AllowAnonymous, c.MustApproveComments,
                c.MustApproveAnonymous, c.MustApproveTrackbacks, c.AllowTrackbacks, c.AutoTrackback, c.Syndicated, c.SyndicateIndependant,
                c.SyndicationEmail, c.SyndicationURL, c.EmailNotification, c.SiteMapPriority, deleteDisabledLanguage);
            ClearCache(c);
        }

        /// <summary>Moves a category to the recycle bin.</summary>
        public static void ToArchive(int categoryId, PortalSettings portalSettings, int userId)
        {
            CategoryInfo category = new CategoryController().GetCategory(categoryId, portalSettings.PortalId, true, "");
            if (category == null)
                return;
            category.IsDeleted = true;
            new CategoryController().UpdateCategory(category, false, false);
            AuditLogger.LogCategoryEvent(AuditLogger.RemoveCategoryToRecycleBinAction, category, portalSettings, userId);
        }

        /// <summary>Takes a category out of the recycle bin; one whose parent is gone or in the bin becomes a top-level category.</summary>
        public static void ChangeParentCategory(int categoryId, PortalSettings portalSettings, int userId)
        {
            var controller = new CategoryController();
            CategoryInfo category = controller.GetCategory(categoryId, portalSettings.PortalId, true, "");
            if (category == null)
                return;
            CategoryInfo parent = category.ParentId == Null.NullInteger ? null
                : controller.GetCategory(category.ParentId, portalSettings.PortalId, true, category.CultureCode);
            if (category.ParentId != Null.NullInteger && (parent == null || parent.IsDeleted))
            {
                category.ParentId = Null.NullInteger;
                category.Level = 0;
                category.CategoryPath = GetCategoryPath(Null.NullInteger, category.PortalID, category.CultureCode, category.CategoryName);
                category.CateIDPath = GetCategoryIDPath(category);
            }
            category.IsDeleted = false;
            controller.UpdateCategory(category, false, true);
            AuditLogger.LogCategoryEvent(AuditLogger.RestoreCategoryFromRecycleBinAction, category, portalSettings, userId);
        }

        /// <summary>Deletes a category for good, with its permissions.</summary>
        public void DeleteCategory(int categoryId, int portalId)
        {
            CategoryInfo category = GetCategory(categoryId, portalId, true, "");
            DataProvider.Instance().DeleteCategoryPermissionsByCategoryID(categoryId);
            DataProvider.Instance().DeleteCategory(categoryId);
            if (category != null)
            {
                ClearCache(category);
                AuditLogger.LogCategoryEvent(AuditLogger.DeleteCategoryAction, category, PortalController.GetCurrentPortalSettings(), CurrentUserId);
            }
        }

        /// <summary>Deletes a category for good (the data layer keeps no per-language delete: it goes in every language).</summary>
        public static void DeleteCategory(CategoryInfo category, PortalSettings portalSettings, int userId, bool allLanguages)
        {
            new CategoryController().DeleteCategory(category.CategoryID, portalSettings.PortalId);
        }

        /// <summary>The children (parentId -1: the top-level categories) that are not in the recycle bin, in their order.</summary>
        public ArrayList GetCategories(int portalId, int parentId)
        {
            return new ArrayList(GetCategoriesByParent(parentId, portalId).Where(c => !c.IsDeleted).ToList());
        }

        /// <summary>Swaps the category's place with the sibling before (Up) or after (Down) it.</summary>
        public void MoveCategory(CategoryInfo category, CategoryMoveOperation operation)
        {
            List<CategoryInfo> siblings = GetCategories(category.PortalID, category.CultureCode).GetCategoriesInSameParent(category.ParentId);
            int index = siblings.FindIndex(c => c.CategoryID == category.CategoryID);
            int other = operation == CategoryMoveOperation.Up ? index - 1 : operation == CategoryMoveOperation.Down ? index + 1 : -1;
            if (index < 0 || other < 0 || other >= siblings.Count)
                return;
            int userId = CurrentUserId;
            for (int i = 0; i < siblings.Count; i++)
                siblings[i].CategoryOrder = i * 2;
            int order = siblings[index].CategoryOrder;
            siblings[index].CategoryOrder = siblings[other].CategoryOrder;
            siblings[other].CategoryOrder = order;
            foreach (CategoryInfo sibling in siblings)
                DataProvider.Instance().UpdateCategoryOrder(sibling.CategoryID, sibling.CategoryOrder, sibling.Level, sibling.ParentId, userId);
            category.CategoryOrder = siblings[index].CategoryOrder;
            ClearCache(category);
            AuditLogger.LogCategoryEvent(AuditLogger.UpdateCategoryOrderAction, category, PortalController.GetCurrentPortalSettings(), userId);
        }

        /// <summary>How many categories the site menu shows: the visible top-level ones.</summary>
        public int CountMenus(int portalId)
        {
            return GetCategories(portalId, "").Count(c => c.Level == 0 && c.IsVisible && !c.IsDeleted);
        }

        #endregion

        #region Articles by category

        /// <summary>A page of the articles of a category (-1: all), as DataProvider.GetArchivesByCateId gives them.</summary>
        public static List<ArchiveInfo> GetList(int portalId, int categoryId, int userId, int pageIndex, int pageSize, bool showDeleted,
            bool showTypeDeleted, bool showNonPublished, string cultureCode)
        {
            return CBO.FillCollection<ArchiveInfo>(DataProvider.Instance().GetArchivesByCateId(portalId, categoryId, userId, pageIndex, pageSize,
                showDeleted, showTypeDeleted, showNonPublished, Culture(portalId, cultureCode)));
        }

        /// <summary>The number of articles of a category (-1: all) that match the filter.</summary>
        public static int GetArchiveCount(int portalId, int categoryId, string filter, bool showDeleted, bool showTypeDeleted,
            bool showNonPublished, int userId)
        {
            return DataProvider.Instance().GetArchiveCountByCategoryId(portalId, categoryId, userId, filter ?? "",
                PortalController.GetActivePortalLanguage(portalId), showDeleted, showTypeDeleted, showNonPublished);
        }

        /// <summary>The first articles of a category for the sitemap.</summary>
        public static List<ArchiveInfo> GetArchives(int portalId, int categoryId, int count, string cultureCode)
        {
            return CBO.FillCollection<ArchiveInfo>(DataProvider.Instance().GetSMArchivesByCateId(portalId, categoryId, count, Culture(portalId, cultureCode)));
        }

        /// <summary>A page of the articles carrying a tag.</summary>
        public static List<ArchiveInfo> GetArchivesByTag(int portalId, int tagId, bool showNonPublished, int pageIndex, int pageSize)
        {
            return CBO.FillCollection<ArchiveInfo>(DataProvider.Instance().GetAllArchivesByTag(portalId, tagId, pageIndex, pageSize, showNonPublished,
                PortalController.GetActivePortalLanguage(portalId)));
        }

        #endregion
    }

    /// <summary>A list of categories with the tree views the callers take of it.</summary>
    public class CategoryCollection : List<CategoryInfo>
    {
        public CategoryCollection(IEnumerable<CategoryInfo> categories) : base(categories)
        {
        }

        public CategoryCollection GetCategoriesInSameCulture(string cultureCode, bool includeNeutral)
        {
            return new CategoryCollection(this.Where(c => string.Equals(c.CultureCode, cultureCode, StringComparison.OrdinalIgnoreCase)
                || (includeNeutral && string.IsNullOrEmpty(c.CultureCode))));
        }

        public CategoryCollection GetCategoriesInSameParent(int parentId)
        {
            return new CategoryCollection(this.Where(c => c.ParentId == parentId).OrderBy(c => c.CategoryOrder));
        }

        /// <summary>Every category below categoryId, each parent before its children.</summary>
        public CategoryCollection GetDescendants(int categoryId)
        {
            var descendants = new CategoryCollection(new CategoryInfo[0]);
            foreach (CategoryInfo child in GetCategoriesInSameParent(categoryId))
            {
                if (child.CategoryID == categoryId)
                    continue;
                descendants.Add(child);
                descendants.AddRange(GetDescendants(child.CategoryID));
            }
            return descendants;
        }
    }
}
