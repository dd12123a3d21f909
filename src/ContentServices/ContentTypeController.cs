using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using System.Linq;
using Cms.Auditing;
using Cms.Caching;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using GalvaRio.ContentManager;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Security;

namespace ContentServices
{
    /// <summary>The content types of a portal: read, cached, written and ordered through the DataProvider.</summary>
    public class ContentTypeController
    {
        const string PathSeparator = "/";

        static string CacheKey(int portalId, string cultureCode)
        {
            return string.Format(CacheManager.ContentTypeCacheKey, portalId, cultureCode);
        }

        static string Culture(int portalId, string cultureCode)
        {
            return string.IsNullOrEmpty(cultureCode) ? PortalController.GetActivePortalLanguage(portalId) : cultureCode;
        }

        static void ClearCache(ContentTypeInfo contentType)
        {
            DataCache.RemoveCache(CacheKey(contentType.PortalID, Culture(contentType.PortalID, contentType.CultureCode)));
            DataCache.RemoveCache(CacheKey(contentType.PortalID, PortalController.GetActivePortalLanguage(contentType.PortalID)));
        }

        static void SavePermissions(ContentTypeInfo contentType)
        {
            ContentTypePermissionProvider.Instance().SaveContentTypePermissions(contentType);
            DataCache.RemoveCache(string.Format("ContentType_Permissions{0}", contentType.PortalID));
        }

        /// <summary>All content types of a portal in a culture, ordered as the tree shows them.</summary>
        public static ContentTypeCollection GetContentTypeCollection(int portalId, string cultureCode)
        {
            cultureCode = Culture(portalId, cultureCode);
            string key = CacheKey(portalId, cultureCode);
            var types = DataCache.GetCache(key) as List<ContentTypeInfo>;
            if (types == null)
            {
                types = CBO.FillCollection<ContentTypeInfo>(DataProvider.Instance().GetContentTypes(portalId, cultureCode));
                DataCache.SetCache(key, types, TimeSpan.FromMinutes(CacheManager.ContentTypeCacheTimeout));
            }
            return new ContentTypeCollection(types);
        }

        /// <summary>One content type with its field definitions; ignoreCache reads it from the database.</summary>
        public static ContentTypeInfo GetContentType(int typeId, int portalId, string cultureCode, bool ignoreCache)
        {
            cultureCode = Culture(portalId, cultureCode);
            ContentTypeInfo contentType = ignoreCache
                ? null
                : GetContentTypeCollection(portalId, cultureCode).FirstOrDefault(t => t.TypeId == typeId);
            if (contentType == null)
                contentType = CBO.FillObject<ContentTypeInfo>(DataProvider.Instance().GetContentTypeByTypeId(portalId, typeId, cultureCode));
            if (contentType != null && contentType.TypeFieldDefList == null)
                contentType.TypeFieldDefList = new ContentTypeFieldDefController().GetTypeFieldsByType(typeId, portalId, cultureCode);
            return contentType;
        }

        public static ContentTypeInfo GetContentTypeByName(string typeName, int portalId, string cultureCode)
        {
            return CBO.FillObject<ContentTypeInfo>(DataProvider.Instance().GetContentType_ByName(typeName, portalId, Culture(portalId, cultureCode)));
        }

        /// <summary>The path a type named typeName gets under parent parentId: the parent's path, "/", the name.</summary>
        public static string BuildTypePath(int parentId, int portalId, string cultureCode, string typeName)
        {
            string parentPath = "";
            if (parentId != Null.NullInteger)
            {
                ContentTypeInfo parent = GetContentType(parentId, portalId, cultureCode, false);
                if (parent != null)
                    parentPath = parent.TypePath ?? "";
            }
            return parentPath.TrimEnd('/') + PathSeparator + typeName;
        }

        public static string BuildTypePath(ContentTypeInfo contentType, string cultureCode)
        {
            return BuildTypePath(contentType.ParentId, contentType.PortalID, cultureCode, contentType.TypeName);
        }

        /// <summary>Adds a type with the permissions it carries; returns its id.</summary>
        public static int AddContentType(ContentTypeInfo contentType)
        {
            string cultureCode = Culture(contentType.PortalID, contentType.CultureCode);
            int userId = UserController.GetCurrentUserInfo().UserID;
            contentType.TypeId = DataProvider.Instance().AddContentType(contentType.TypeName, contentType.IconFile, contentType.IsSystem,
                contentType.PortalID, contentType.Level, contentType.ParentId, contentType.TypePath, cultureCode, contentType.TemplateDirectory, contentType.TypeDescription,
                contentType.HomepageTabId, contentType.HeaderTemplate, contentType.ListTabId, contentType.ListTemplate,
                contentType.UnauthorizedListTemplate, contentType.DetailTabId, contentType.DetailTemplate, contentType.UnauthorizedDetailTemplate,
                contentType.SpecialListTemplate, contentType.SortOrder, contentType.IsVisible, contentType.CreatedByUser > 0 ? contentType.CreatedByUser : userId);
            SavePermissions(contentType);
            ClearCache(contentType);
            AuditLogger.LogContentTypeEvent(AuditLogger.CreateContentTypeAction, contentType, PortalController.GetCurrentPortalSettings(), userId);
            return contentType.TypeId;
        }

        public static void UpdateContentType(ContentTypeInfo contentType, bool savePermissions)
        {
            int userId = UserController.GetCurrentUserInfo().UserID;
            DataProvider.Instance().UpdateContentType(contentType.TypeId, contentType.TypeName, contentType.IconFile, contentType.IsSystem,
                contentType.PortalID, contentType.Level, contentType.ParentId, contentType.TypePath, Culture(contentType.PortalID, contentType.CultureCode),
                contentType.TemplateDirectory, contentType.TypeDescription, contentType.HomepageTabId, contentType.HeaderTemplate, contentType.ListTabId,
                contentType.ListTemplate, contentType.UnauthorizedListTemplate, contentType.DetailTabId, contentType.DetailTemplate,
                contentType.UnauthorizedDetailTemplate, contentType.SpecialListTemplate, contentType.IsVisible, contentType.IsDeleted, userId);
            if (savePermissions)
                SavePermissions(contentType);
            ClearCache(contentType);
            AuditLogger.LogContentTypeEvent(AuditLogger.UpdateContentTypeAction, contentType, PortalController.GetCurrentPortalSettings(), userId);
        }

        /// <summary>Copies a type to the portal's other languages (the stored procedure does the copying).</summary>
        public static void SyncronizeType(ContentTypeInfo contentType, bool deleteDisabledLanguage)
        {
            DataProvider.Instance().SyncronizeContentType(contentType.TypeId, contentType.TypeName, contentType.IconFile, contentType.IsSystem,
                contentType.PortalID, contentType.Level, contentType.ParentId, contentType.TypePath, contentType.CultureCode,
                contentType.TemplateDirectory, contentType.TypeDescription, contentType.HomepageTabId, contentType.HeaderTemplate, contentType.ListTabId,
                contentType.ListTemplate, contentType.UnauthorizedListTemplate, contentType.DetailTabId, contentType.DetailTemplate,
                contentType.UnauthorizedDetailTemplate, contentType.SpecialListTemplate, contentType.IsVisible, contentType.IsDeleted,
                UserController.GetCurrentUserInfo().UserID, deleteDisabledLanguage);
            ClearCache(contentType);
        }

        /// <summary>The type's properties as a dynamic object (what the module settings keep of a default type).</summary>
        public static dynamic ContentTypeInfoToExpando(ContentTypeInfo contentType)
        {
            IDictionary<string, object> expando = new ExpandoObject();
            foreach (PropertyInfo property in typeof(ContentTypeInfo).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 0 && (property.PropertyType.IsValueType || property.PropertyType == typeof(string)))
                    expando[property.Name] = property.GetValue(contentType, null);
            }
            return expando;
        }

        /// <summary>Moves a type to the recycle bin (deleted) or back out of it.</summary>
        public static void SetContentTypeDeleted(ContentTypeInfo contentType, PortalSettings portalSettings, int userId, bool deleted)
        {
            contentType.IsDeleted = deleted;
            UpdateContentType(contentType, false);
            AuditLogger.LogContentTypeEvent(deleted ? AuditLogger.RemoveContentTypeToRecycleBinAction : AuditLogger.RestoreContentTypeFromRecycleBinAction,
                contentType, portalSettings, userId);
        }

        /// <summary>Deletes a type for good, its descendants first, with their permissions.</summary>
        public static void DeleteContentType(ContentTypeInfo contentType, PortalSettings portalSettings, int userId)
        {
            List<ContentTypeInfo> descendants = GetContentTypeCollection(contentType.PortalID, contentType.CultureCode).GetDescendantTypes(contentType.TypeId);
            descendants.Reverse();
            foreach (ContentTypeInfo type in descendants.Concat(new[] { contentType }))
            {
                DataProvider.Instance().DeleteContentTypePermissionsByContentTypeID(type.TypeId);
                DataProvider.Instance().DeleteContentType(type.TypeId);
                AuditLogger.LogContentTypeEvent(AuditLogger.DeleteContentTypeAction, type, portalSettings, userId);
            }
            ClearCache(contentType);
        }

        /// <summary>Swaps the type's place with the sibling before (Up) or after (Down) it.</summary>
        public static void MoveContentType(ContentTypeInfo contentType, ContentTypeMoveOperation operation)
        {
            List<ContentTypeInfo> siblings = GetContentTypeCollection(contentType.PortalID, contentType.CultureCode)
                .ForCulture(contentType.CultureCode, true).GetChildTypes(contentType.ParentId);
            int index = siblings.FindIndex(t => t.TypeId == contentType.TypeId);
            int other = operation == ContentTypeMoveOperation.Up ? index - 1 : operation == ContentTypeMoveOperation.Down ? index + 1 : -1;
            if (index < 0 || other < 0 || other >= siblings.Count)
                return;
            int userId = UserController.GetCurrentUserInfo().UserID;
            for (int i = 0; i < siblings.Count; i++)
                siblings[i].SortOrder = i * 2;
            int sortOrder = siblings[index].SortOrder;
            siblings[index].SortOrder = siblings[other].SortOrder;
            siblings[other].SortOrder = sortOrder;
            foreach (ContentTypeInfo type in siblings)
                DataProvider.Instance().UpdateContentTypeOrder(type.TypeId, type.SortOrder, type.Level, type.ParentId, userId);
            contentType.SortOrder = siblings[index].SortOrder;
            ClearCache(contentType);
            AuditLogger.LogContentTypeEvent(AuditLogger.UpdateContentTypeOrderAction, contentType, PortalController.GetCurrentPortalSettings(), userId);
        }
    }

    /// <summary>A list of content types with the tree views the callers take of it.</summary>
    public class ContentTypeCollection : List<ContentTypeInfo>
    {
        public ContentTypeCollection(IEnumerable<ContentTypeInfo> types) : base(types)
        {
        }

        public List<ContentTypeInfo> ToTypeList()
        {
            return new List<ContentTypeInfo>(this);
        }

        public List<ContentTypeInfo> GetChildTypes(int parentId)
        {
            return this.Where(t => t.ParentId == parentId).OrderBy(t => t.SortOrder).ToList();
        }

        /// <summary>Every type below typeId, each parent before its children.</summary>
        public List<ContentTypeInfo> GetDescendantTypes(int typeId)
        {
            var descendants = new List<ContentTypeInfo>();
            foreach (ContentTypeInfo child in GetChildTypes(typeId))
            {
                if (child.TypeId == typeId)
                    continue;
                descendants.Add(child);
                descendants.AddRange(GetDescendantTypes(child.TypeId));
            }
            return descendants;
        }

        public ContentTypeCollection ForCulture(string cultureCode, bool includeNeutral)
        {
            return new ContentTypeCollection(this.Where(t => string.Equals(t.CultureCode, cultureCode, StringComparison.OrdinalIgnoreCase)
                || (includeNeutral && string.IsNullOrEmpty(t.CultureCode))));
        }
    }
}
