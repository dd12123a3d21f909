/*
 * Answers whether the current user may act on a content category. Each check follows the same
 * path: members of the Administrators role are approved at once, a null category is refused, and
 * otherwise the category's content type is loaded for the portal's active language. Both a
 * category-level permission and a matching content-type permission must then hold. The role test
 * reads the current user rather than any argument. Two nested helper classes each keep a value in
 * a public field and expose predicate methods: one filters categories by ID path, the other
 * filters tabs by their relation to the active page.
 */
#pragma warning disable
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Security;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Security;

using GalvaRio.ContentManager;
    internal partial class CategoryAccess
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CanManageCategory2(int userId, CategoryInfo category, int portalId)
        {
            // The admin test runs before the null check, so an administrator gets true even when
            // category is null; string.Intern returns the same instance as the literal, so the
            // role compared is simply "Administrators".
            if (PortalSecurity.IsInRole(string.Intern("Administrators")))
            {
                return true;
            }

            if (category == null)
            {
                return false;
            }

            // The content type is looked up before the permission test, so it is fetched even when
            // the category check then fails; the lookup uses the category's ContentTypeId, the
            // given portal and that portal's active language.
            ContentTypeInfo contentType = global::ContentServices.ContentTypeController.GetContentType(category.ContentTypeId, portalId, PortalController.GetActivePortalLanguage(portalId), false);
            // Access needs both layers: a category with manage permission still yields false if
            // the content-type check refuses, and the content-type check is never reached when the
            // category check fails.
            if (CategoryPermissionController.HasManagePermission(category))
            {
                return ContentTypePermissionController.CanManageContentType(contentType);
            }

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CanViewCategory2(int userId, CategoryInfo category, int portalId)
        {
            // Same order as the manage check: administrators pass before null is considered.
            if (PortalSecurity.IsInRole(string.Intern("Administrators")))
                return true;
            ContentTypeInfo contentType;
            // The null test and the content type lookup share one branch here; a null category
            // returns false without any lookup.
            if (category != null)
            {
                contentType = global::ContentServices.ContentTypeController.GetContentType(category.ContentTypeId, portalId, PortalController.GetActivePortalLanguage(portalId), false);
            }
            else
            {
                return false;
            }

            // Viewing needs the category view permission first and then the content-type view
            // check.
            if (CategoryPermissionController.HasViewPermission(category))
            {
                return ContentTypePermissionController.CanViewContentType(contentType);
            }

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CanAddCategoryContent(int userId, CategoryInfo category, int portalId)
        {
            if (PortalSecurity.IsInRole(string.Intern("Administrators")))
            {
                return true;
            }

            if (category == null)
            {
                return false;
            }

            ContentTypeInfo contentType = global::ContentServices.ContentTypeController.GetContentType(category.ContentTypeId, portalId, PortalController.GetActivePortalLanguage(portalId), false);
            // Adding content relies on the add-archive permission on both the category and its
            // content type.
            if (CategoryPermissionController.HasAddArchivePermission(category))
            {
                return ContentTypePermissionController.HasAddArchivePermission(contentType);
            }

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CanDeleteCategory(int userId, CategoryInfo category, int portalId)
        {
            if (PortalSecurity.IsInRole(string.Intern("Administrators")))
            {
                return true;
            }

            if (category == null)
            {
                return false;
            }

            ContentTypeInfo contentType = global::ContentServices.ContentTypeController.GetContentType(category.ContentTypeId, portalId, PortalController.GetActivePortalLanguage(portalId), false);
            // Delete access here rests on the category's add permission together with the content
            // type's add-child check.
            if (CategoryPermissionController.HasAddPermission(category))
            {
                return ContentTypePermissionController.CanAddChildContentType(contentType);
            }

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CanEditCategory2(int userId, CategoryInfo category, int portalId)
        {
            if (PortalSecurity.IsInRole(string.Intern("Administrators")))
            {
                return true;
            }

            if (category == null)
            {
                return false;
            }

            ContentTypeInfo contentType = global::ContentServices.ContentTypeController.GetContentType(category.ContentTypeId, portalId, PortalController.GetActivePortalLanguage(portalId), false);
            if (CategoryPermissionController.HasEditPermission(category))
            {
                return ContentTypePermissionController.CanEditContentType(contentType);
            }

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CanPublishCategory(int userId, CategoryInfo category, int portalId)
        {
            if (PortalSecurity.IsInRole(string.Intern("Administrators")))
            {
                return true;
            }

            if (category == null)
            {
                return false;
            }

            ContentTypeInfo contentType = global::ContentServices.ContentTypeController.GetContentType(category.ContentTypeId, portalId, PortalController.GetActivePortalLanguage(portalId), false);
            // Publish access is decided by the delete permissions: a missing category delete
            // permission returns false at once, otherwise the content-type delete check gives the
            // result.
            if (!CategoryPermissionController.HasDeletePermission(category))
            {
                return false;
            }

            return ContentTypePermissionController.CanDeleteContentType(contentType);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CanApproveCategory(int userId, CategoryInfo category, int portalId)
        {
            if (PortalSecurity.IsInRole(string.Intern("Administrators")))
            {
                return true;
            }

            if (category == null)
            {
                return false;
            }

            ContentTypeInfo contentType = global::ContentServices.ContentTypeController.GetContentType(category.ContentTypeId, portalId, PortalController.GetActivePortalLanguage(portalId), false);
            // Approval uses exactly the manage checks of CanManageCategory2, so the two methods
            // give the same answer for the same inputs.
            if (CategoryPermissionController.HasManagePermission(category))
            {
                return ContentTypePermissionController.CanManageContentType(contentType);
            }

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CanSubmitCategory(int userId, CategoryInfo category, int portalId)
        {
            if (PortalSecurity.IsInRole(string.Intern("Administrators")))
            {
                return true;
            }

            if (category == null)
            {
                return false;
            }

            ContentTypeInfo contentType = global::ContentServices.ContentTypeController.GetContentType(category.ContentTypeId, portalId, PortalController.GetActivePortalLanguage(portalId), false);
            // Submission repeats the add-archive checks of CanAddCategoryContent.
            if (CategoryPermissionController.HasAddArchivePermission(category))
            {
                return ContentTypePermissionController.HasAddArchivePermission(contentType);
            }

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetCategoryIdPath(CategoryInfo category)
        {
            // There is no null check, so a null category throws NullReferenceException when the
            // property is read.
            return category.CateIDPath;
        }

        /// <summary>
        /// Holds a parent ID path so that IsUnderParentPath can serve as a predicate over category
        /// lists; ParentIdPath must be set before use.
        /// </summary>
        private sealed class CategoryFilter
        {
            public string ParentIdPath;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool IsUnderParentPath(CategoryInfo item)
            {
                // Prefix test with the default culture-sensitive StartsWith, so a category whose
                // path equals ParentIdPath also matches. A null CateIDPath throws
                // NullReferenceException, and a null ParentIdPath throws ArgumentNullException.
                return item.CateIDPath.StartsWith(ParentIdPath);
            }
        }

        /// <summary>
        /// Carries the portal settings whose ActiveTab both predicates compare against; the field
        /// must be assigned before either method runs.
        /// </summary>
        private sealed class TabFilter
        {
            public PortalSettings PortalSettings;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool IsActiveParentTab(TabInfo tab)
            {
                // The cast to ContentItem reads TabID from the base type. The test picks out the
                // active tab's parent: if the active tab has ParentId 42, only the tab with TabID
                // 42 matches.
                return ((DotNetNuke.Entities.Content.ContentItem)tab).TabID == PortalSettings.ActiveTab.ParentId;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool IsOutsideActiveTabPath(TabInfo tab)
            {
                // Returns false for the active tab and for any tab whose path begins with the
                // active tab's path, so only tabs outside that subtree pass. For an active path P,
                // a tab whose path is P followed by more characters is excluded.
                return !tab.TabPath.StartsWith(PortalSettings.ActiveTab.TabPath) && !tab.TabPath.Equals(PortalSettings.ActiveTab.TabPath);
            }
        }
    }
