using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Security.Permissions;

namespace GalvaRio.ContentManager
{
    /// <summary>The permission checks and lists callers use for a category: a front for CategoryPermissionProvider.</summary>
    public static class CategoryPermissionController
    {
        static CategoryPermissionProvider Provider
        {
            get { return CategoryPermissionProvider.Instance(); }
        }

        public static CategoryPermissionCollection GetCategoryPermissions(int categoryId, int portalId)
        {
            return Provider.GetCategoryPermissions(categoryId, portalId);
        }

        /// <summary>The permission definitions a category can grant.</summary>
        public static ArrayList GetCategoryPermissions()
        {
            return CBO.FillCollection(Provider.GetPermissionsByCategory(), typeof(PermissionInfo));
        }

        public static bool HasViewPermission(CategoryInfo category)
        {
            return Provider.CanViewCategory(category);
        }

        public static bool HasEditPermission(CategoryInfo category)
        {
            return Provider.CanEditCategory(category);
        }

        public static bool HasAddPermission(CategoryInfo category)
        {
            return Provider.CanAddCategory(category);
        }

        public static bool HasDeletePermission(CategoryInfo category)
        {
            return Provider.CanDeleteCategory(category);
        }

        public static bool HasManagePermission(CategoryInfo category)
        {
            return Provider.CanManageCategory(category);
        }

        public static bool HasManageArchivesPermission(CategoryInfo category)
        {
            return Provider.CanEditCategoryItem(category);
        }

        public static bool HasAddArchivePermission(CategoryInfo category)
        {
            return Provider.CanAddCategoryItem(category);
        }
    }

    [Serializable]
    public class CategoryPermissionCollection : CollectionBase
    {
        public CategoryPermissionCollection()
        {
        }

        public CategoryPermissionCollection(ArrayList categoryPermissions)
        {
            AddRange(categoryPermissions);
        }

        public CategoryPermissionCollection(CategoryPermissionCollection categoryPermissions)
        {
            AddRange(categoryPermissions);
        }

        public CategoryPermissionCollection(ArrayList categoryPermissions, int categoryId)
        {
            foreach (CategoryPermissionInfo permission in categoryPermissions)
            {
                if (permission.CategoryID == categoryId)
                    Add(permission);
            }
        }

        public int Add(CategoryPermissionInfo value)
        {
            return List.Add(value);
        }

        public void AddRange(ArrayList categoryPermissions)
        {
            foreach (CategoryPermissionInfo permission in categoryPermissions)
                Add(permission);
        }

        public void AddRange(CategoryPermissionCollection categoryPermissions)
        {
            if (categoryPermissions == null)
                return;
            foreach (CategoryPermissionInfo permission in categoryPermissions)
                Add(permission);
        }

        public bool CompareTo(CategoryPermissionCollection other)
        {
            if (other == null || other.Count != Count)
                return false;
            var mine = this.Cast<CategoryPermissionInfo>().OrderBy(p => p.CategoryPermissionID).ToList();
            var theirs = other.Cast<CategoryPermissionInfo>().OrderBy(p => p.CategoryPermissionID).ToList();
            for (int i = 0; i < mine.Count; i++)
            {
                if (mine[i].CategoryPermissionID != theirs[i].CategoryPermissionID || mine[i].AllowAccess != theirs[i].AllowAccess)
                    return false;
            }
            return true;
        }

        public string ToString(string key)
        {
            return PermissionController.BuildPermissions(List, key);
        }
    }

    public class CategoryPermissionInfo : PermissionInfoBase, IHydratable
    {
        public CategoryPermissionInfo()
        {
            CategoryPermissionID = Null.NullInteger;
            CategoryID = Null.NullInteger;
        }

        public CategoryPermissionInfo(PermissionInfo permission) : this()
        {
            ModuleDefID = permission.ModuleDefID;
            PermissionCode = permission.PermissionCode;
            PermissionID = permission.PermissionID;
            PermissionKey = permission.PermissionKey;
            PermissionName = permission.PermissionName;
        }

        [XmlElement("categorypermissionid")]
        public int CategoryPermissionID { get; set; }

        [XmlElement("categoryid")]
        public int CategoryID { get; set; }

        public void Fill(IDataReader dr)
        {
            FillInternal(dr);
            CategoryPermissionID = Null.SetNullInteger(dr["CategoryPermissionID"]);
            CategoryID = Null.SetNullInteger(dr["CategoryID"]);
        }

        [XmlIgnore]
        public int KeyID
        {
            get { return CategoryPermissionID; }
            set { CategoryPermissionID = value; }
        }
    }
}
