/*
 * Decides whether the current user may view, add, edit or delete a category and its items, and
 * loads and saves the role-based permission rows behind those checks. All permission rows of a
 * portal are read once into a dictionary keyed by category ID and held in the DataCache;
 * GetCategoryPermissions looks a category up there and falls back to a direct query when it is
 * absent. Each Can... check lets members of "Administrators" through and otherwise asks
 * PortalSecurity.IsInRoles about the role string the category's permission collection renders for
 * one or more permission keys. SaveCategoryPermissions compares stored and new permissions and,
 * only on a difference, deletes and rewrites the rows, drops the category from the portal
 * dictionary and writes an audit entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.Caching;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Security;
using DotNetNuke.Entities.Portals;
using GalvaRio.ContentManager;
using System.Runtime.CompilerServices;
using Cms.Caching;
using Cms.Auditing;

namespace GalvaRio.ContentManager
{

    public class CategoryPermissionProvider
    {
        private const string VIEW_CATEGORY_PERMISSION = "VIEWCATEGORY";
        private const string EDIT_CATEGORY_PERMISSION = "EDITCATEGORY";
        private const string ADD_CATEGORY_PERMISSION = "ADDCATEGORY";
        private const string DELETE_CATEGORY_PERMISSION = "DELETECATEGORY";
        /// <summary>
        /// EDIT_CATEGORY_ROLES and EDIT_OPTIONAL_ROLES hold the same key as
        /// EDIT_CATEGORY_PERMISSION, so a check using any of the three tests the same roles.
        /// </summary>
        private const string EDIT_CATEGORY_ROLES = "EDITCATEGORY";
        private const string EDIT_OPTIONAL_ROLES = "EDITCATEGORY";
        private const string VIEW_CATEGORYLIST_PERMISSION = "VIEWCATEGORYLIST";
        private const string VIEW_CATEGORYITEM_PERMISSION = "VIEWCATEGORYITEM";
        private const string EDIT_CATEGORYITEM_PERMISSION = "EDITCATEGORYITEM";
        private const string ADD_CATEGORYITEM_PERMISSION = "ADDCATEGORYITEM";
        private const string DELETE_CATEGORYITEM_PERMISSION = "DELETECATEGORYITEM";
        /// <summary>
        /// EDIT_CATEGORYITEM_ROLES and EDIT_OPTIONAL_ITEM_ROLES likewise equal
        /// EDIT_CATEGORYITEM_PERMISSION.
        /// </summary>
        private const string EDIT_CATEGORYITEM_ROLES = "EDITCATEGORYITEM";
        private const string EDIT_OPTIONAL_ITEM_ROLES = "EDITCATEGORYITEM";
        private readonly DataProvider _dataProvider = DataProvider.Instance();

        public virtual string LocalResourceFile => DotNetNuke.Services.Localization.Localization.GlobalResourceFile;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CategoryPermissionProvider Instance()
        {
            // The type is resolved by name, ignoring case and throwing if it cannot be found; a
            // new instance is created and stored in the DataCache under the type's full name on
            // every call, and that stored copy is not read here, so each call returns a fresh
            // provider.
            Type type = Type.GetType(("GalvaRio.ContentManager.CategoryPermissionProvider"), true, true);
            CategoryPermissionProvider provider = (CategoryPermissionProvider)Activator.CreateInstance(type);
            DataCache.SetCache(type.FullName, provider);
            return provider;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Dictionary<int, CategoryPermissionCollection> GetCategoryPermissionsByPortal(int portalID)
        {
            // The key is formatted with the portal ID, so every portal gets its own cache entry;
            // the callback runs only when that entry is missing, with portalID passed as its first
            // parameter and 20 as the cache time.
            string cacheKey = string.Format(CacheManager.CategoryPermissionsCacheKey, portalID);
            CacheItemArgs args = new(cacheKey, 20, CacheItemPriority.High, portalID);
            return CBO.GetCachedObject<Dictionary<int, CategoryPermissionCollection>>(args, GetCategoryPermissionsByPortalCallBack);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object GetCategoryPermissionsByPortalCallBack(CacheItemArgs cacheItemArgs)
        {
            CategoryPermissionCollection objobjCategoryPermissions = default(CategoryPermissionCollection);
            // This is the portalID placed in the CacheItemArgs by GetCategoryPermissionsByPortal.
            int portalId = (int)cacheItemArgs.ParamList[0];
            IDataReader dr = _dataProvider.GetCategoryPermissionsByPortal(portalId);
            Dictionary<int, CategoryPermissionCollection> dic = new();
            try
            {
                // Rows are grouped by CategoryID: the first row of a category creates its
                // collection and later rows append to it, so rows for categories 5, 5, 9 give two
                // entries, 5 holding two permissions and 9 holding one.
                while (dr.Read())
                {
                    CategoryPermissionInfo permission = CBO.FillObject<CategoryPermissionInfo>(dr, false); // prevents automatically closing of datareader
                    if (dic.ContainsKey(permission.CategoryID))
                    {
                        dic[permission.CategoryID].Add(permission);
                    }
                    else
                    {
                        objobjCategoryPermissions = new CategoryPermissionCollection();
                        objobjCategoryPermissions.Add(permission);
                        dic.Add(permission.CategoryID, objobjCategoryPermissions);
                    }
                }
            }
            catch (Exception exc)
            {
                // A read error is logged and not rethrown, so whatever was grouped before it,
                // possibly nothing, is returned and cached as the portal's permissions.
                Exceptions.LogException(exc);
            }
            finally
            {
                // Closing in finally releases the reader whether the loop ends normally or by an
                // exception.
                CBO.CloseDataReader(dr, true);
            }
            return dic;
        }

        #region CheckwhethercurrentuserhaspermissionovertheCategory

        /// <summary>
        /// Pattern shared by the single-key checks below: an Administrators member passes without
        /// the category being looked at; otherwise the category's permission collection renders the
        /// roles granted the key as a string, and IsInRoles tests the current user against it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanViewCategory(CategoryInfo category)
        {
            return (PortalSecurity.IsInRole("Administrators") || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(VIEW_CATEGORY_PERMISSION)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanViewCategoryList(CategoryInfo category)
        {
            return (PortalSecurity.IsInRole("Administrators") || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(VIEW_CATEGORYLIST_PERMISSION)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanEditCategory(CategoryInfo category)
        {
            return (PortalSecurity.IsInRole("Administrators") || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(EDIT_CATEGORY_PERMISSION)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanEditCategoryItem(CategoryInfo category)
        {
            return (PortalSecurity.IsInRole("Administrators") || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(EDIT_CATEGORYITEM_PERMISSION)));
        }

        /// <summary>
        /// Passes with ADDCATEGORY or EDITCATEGORY; the literal "EDITCATEGORY" and
        /// EDIT_CATEGORY_PERMISSION are the same key, so both later tests ask the same question and
        /// anyone who can edit the category can also add.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanAddCategory(CategoryInfo category)
        {
            return (PortalSecurity.IsInRole("Administrators")
                || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(ADD_CATEGORY_PERMISSION))
                || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString("EDITCATEGORY"))
                || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(EDIT_CATEGORY_PERMISSION)));
        }

        /// <summary>
        /// Same rule for items: ADDCATEGORYITEM or EDITCATEGORYITEM is enough, the literal and the
        /// constant again being one key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanAddCategoryItem(CategoryInfo category)
        {
            if (PortalSecurity.IsInRole("Administrators"))
            {
                return true;
            }
            if (PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(ADD_CATEGORYITEM_PERMISSION)) || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString("EDITCATEGORYITEM")) || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(EDIT_CATEGORYITEM_PERMISSION)))
            {
                return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanDeleteCategory(CategoryInfo category)
        {
            return (PortalSecurity.IsInRole("Administrators") || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(DELETE_CATEGORY_PERMISSION)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanDeleteCategoryItem(CategoryInfo category)
        {
            return (PortalSecurity.IsInRole("Administrators") || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(DELETE_CATEGORYITEM_PERMISSION)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanViewCategoryItem(CategoryInfo category)
        {
            return (PortalSecurity.IsInRole("Administrators") || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(VIEW_CATEGORYITEM_PERMISSION)));
        }

        /// <summary>
        /// Tests EDITCATEGORY through EDIT_CATEGORY_ROLES, as CanEditCategory and CanManageCategory
        /// do, so all three give the same answer for a category.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanEditCategoryList(CategoryInfo category)
        {
            return (PortalSecurity.IsInRole("Administrators") || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(EDIT_CATEGORY_ROLES)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanManageCategory(CategoryInfo category)
        {
            return (PortalSecurity.IsInRole("Administrators") || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString("EDITCATEGORY")));
        }

        /// <summary>
        /// Any one of VIEWCATEGORY, VIEWCATEGORYITEM or EDITCATEGORYITEM grants access;
        /// VIEWCATEGORYLIST and the add and delete keys are not consulted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanAccessCategory(CategoryInfo category)
        {
            return (PortalSecurity.IsInRole("Administrators")
                || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(VIEW_CATEGORY_PERMISSION))
                || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(VIEW_CATEGORYITEM_PERMISSION))
                || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(EDIT_CATEGORYITEM_PERMISSION)));
        }

        /// <summary>
        /// True for edit rights on either the category or its items, that is EDITCATEGORY or
        /// EDITCATEGORYITEM; the first two tests use the same key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanEditCategoryAny(CategoryInfo category)
        {
            if (PortalSecurity.IsInRole("Administrators"))
            {
                return true;
            }
            if (PortalSecurity.IsInRoles(category.CategoryPermissions.ToString(EDIT_CATEGORY_PERMISSION)) || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString("EDITCATEGORY")) || PortalSecurity.IsInRoles(category.CategoryPermissions.ToString("EDITCATEGORYITEM")))
            {
                return true;
            }
            return false;
        }

        #endregion CheckwhethercurrentuserhaspermissionovertheCategory

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DeleteCategoryPermissionsByUser(UserInfo objUser)
        {
            // Rows are removed only within the user's own portal, and the cache clear afterwards
            // keeps the cached portal dictionary from still holding them.
            _dataProvider.DeleteCategoryPermissionsByUserID(objUser.PortalID, objUser.UserID);
            //Remove Portal CategoryPermission object from Cache
            CacheManager.ClearSubSiteCollectionCache(objUser.PortalID);
        }

        /// <summary>
        /// A category found in the cached portal dictionary is returned from there; otherwise its
        /// rows are queried directly and wrapped in a new collection for categoryID, and that
        /// result is not cached, so a category with no cached entry is queried again on every call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual CategoryPermissionCollection GetCategoryPermissions(int categoryID, int portalID)
        {
            bool bEditInfo = false;
            Dictionary<int, CategoryPermissionCollection> dicPermissions = GetCategoryPermissionsByPortal(portalID);
            CategoryPermissionCollection objobjCategoryPermissions = null;
            bEditInfo = dicPermissions.TryGetValue(categoryID, out objobjCategoryPermissions);
            if (!bEditInfo)
            {
                objobjCategoryPermissions = new CategoryPermissionCollection(CBO.FillCollection(_dataProvider.GetCategoryPermissionsByCategoryID(categoryID, -1), typeof(CategoryPermissionInfo)), categoryID);
            }
            return objobjCategoryPermissions;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDataReader GetPermissionsByCategory()
        {
            return _dataProvider.GetPermissionsByCategory();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool HasobjCategoryPermission(CategoryPermissionCollection objobjCategoryPermissions, string permissionKey)
        {
            return PortalSecurity.IsInRoles(objobjCategoryPermissions.ToString(permissionKey));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SaveCategoryPermissions(CategoryInfo cf)
        {
            CategoryPermissionCollection originalCollection = GetCategoryPermissions(cf.CategoryID, cf.PortalID);
            if (!originalCollection.CompareTo(cf.CategoryPermissions))
            {
                //Delete the old category permissions
                _dataProvider.DeleteCategoryPermissionsByCategoryID(cf.CategoryID);
                //save the new category permisions
                if (cf.CategoryPermissions != null)
                {
                    IEnumerator enumerator = cf.CategoryPermissions.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            CategoryPermissionInfo cp = (CategoryPermissionInfo)enumerator.Current;
                            // Every row is written with the current user's ID as the last
                            // argument, alongside the row's own role, user and allow flag.
                            this._dataProvider.AddCategoryPermission(cf.CategoryID, cp.PermissionID, cp.RoleID, cp.AllowAccess, cp.UserID,
                                DotNetNuke.Entities.Users.UserController.GetCurrentUserInfo().UserID);
                        }
                    }
                    finally
                    {
                        // The enumerator is disposed only when it implements IDisposable; the
                        // break makes the loop run at most once.
                        IDisposable disposable = (enumerator as IDisposable);
                        while (disposable != null)
                        {
                            disposable.Dispose();
                            break;
                        }
                    }
                }

                // Removing the entry makes a later GetCategoryPermissions lookup in this
                // dictionary miss and fall through to the per-category query.
                Dictionary<int, CategoryPermissionCollection> dicPermissions = GetCategoryPermissionsByPortal(cf.PortalID);
                dicPermissions.Remove(cf.CategoryID);

                // The audit entry is recorded under the event name "EDITMODULE" with the category,
                // current portal settings and current user ID.
                AuditLogger.LogCategoryEvent("EDITMODULE", cf, PortalController.GetCurrentPortalSettings(), UserController.GetCurrentUserInfo().UserID);
            }
        }
    }
}
