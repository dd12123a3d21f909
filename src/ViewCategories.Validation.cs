/*
 * Validation helpers for category editing. One checks a category name's characters and another
 * checks a category against the parent-category lookup, and both show a localized warning and
 * return false on failure. Single-entry predicates over permission and category items and an
 * ordering key let callers filter or sort lists. The two nested holder classes carry one captured
 * value each, which their instance predicate compares each item against, so that value must be
 * assigned first.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Services.Localization;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Entities;
using DotNetNuke.Common;
using DotNetNuke.Entities.Users;
using Telerik.Web.UI;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Common.Utilities;
using Microsoft.SharePoint.Client;
using DotNetNuke.Security;
using System.Text.RegularExpressions;
using System.Net.Http;
using CategoryData;



namespace GalvaRio.ContentManager
{
    public partial class ViewCategories : ContentManagerModuleBase, IActionable
    {

        /// <summary>
        /// Returns true only for a non-blank name made of ASCII letters, digits and hyphens. For
        /// example, "my-cat1" passes and "my cat" fails. The input must not be null, because Trim
        /// is called on it.
        /// </summary>
        private bool ValidateCategoryName(string input)
        {
            bool IsCheck = true;
            // Whitespace-only input counts as empty here. The pattern below still tests the
            // untrimmed string, so " abc" fails on its leading space.
            if (!String.IsNullOrEmpty(input.Trim()))
            {
                if (!Regex.IsMatch(input, @"^[a-zA-Z0-9-]*$", RegexOptions.IgnoreCase))
                {
                    ShowWarningMessage(String.Format(Localization.GetString("InvalidInput", this.LocalResourceFile), input));
                    IsCheck = false;
                }
            }
            else {
                ShowWarningMessage(Localization.GetString("NotEmptyInput", this.LocalResourceFile));
                IsCheck = false;
            }
           return IsCheck;
        }


        #region Private Methods
        /// <summary>
        /// Check duplicate category name 
        /// </summary>
        private bool IsCategoryNameAvailable(CategoryInfo category, string parentID)
        {
            bool isNameExisted = true;
            // GetCategoryParent returns a category ID, or Null.NullInteger when nothing is found.
            int parentCategory;

            string cultureCode = category.CultureCode;

            // A category with no culture is looked up under the portal's default language.
            if (string.IsNullOrEmpty(cultureCode)) {
                cultureCode = this.PortalSettings.DefaultLanguage;
            }

            parentCategory = CategoryController.GetCategoryParent(category.PortalID,parentID, cultureCode);
            // A match that is the category itself is not a conflict, which allows an existing
            // category to be saved again.
            if (parentCategory != Null.NullInteger && parentCategory != category.CategoryID)
            {
                CategoryController cc = new CategoryController();
                CategoryInfo pCategory = cc.GetCategory(parentCategory, category.PortalID, false, "");
                // The warning tells a soft-deleted matching category apart from an active one, but
                // both cases return false.
                if (pCategory != null && pCategory.IsDeleted) {
                    ShowWarningMessage(Localization.GetString("CategoryIsDeleted", this.LocalResourceFile));
                }
                else {
                    ShowWarningMessage(Localization.GetString("SameParentError", this.LocalResourceFile));
                }
                isNameExisted = false;
            }
            return isNameExisted;
        }

        private static bool IsNotDefaultPermission(CategoryPermissionInfo permission)
        {
            // False only for an allowed "DefaultRole" entry. Any denied entry returns true.
            return permission.RoleName != "DefaultRole" || !permission.AllowAccess;
        }

        private bool IsRegisteredUserAllowed(CategoryPermissionInfo permission)
        {
            return permission.RoleName == this.PortalSettings.RegisteredRoleName && permission.AllowAccess;
        }

        private bool IsNotAdministratorAccess(CategoryPermissionInfo permission)
        {
            // True for any Administrator-role entry, whether allowed or denied, and for any denied
            // entry of another role.
            return permission.RoleName == this.PortalSettings.AdministratorRoleName || !permission.AllowAccess;
        }

        private static int GetCategoryOrder(CategoryInfo category)
        {
            return category.CategoryOrder;
        }

        #endregion

        private sealed class CategoryContext
        {
            public CategoryInfo category;

            /// <summary>
            /// The category field must be set before this is called.
            /// </summary>
            public bool MatchesLibraryPath(CategoryInfo item)
            {
                return item.ServerRelativeUrl == category.SharePointLibraryPath;
            }
        }

        private sealed class CultureFilter
        {
            public DotNetNuke.Entities.Portals.PortalSettings portalSettings;

            public bool IsDefaultOrUnsetCulture(CategoryInfo item)
            {
                // Items with a null or empty culture count as default-culture items. The
                // portalSettings field must be set before use.
                return item.CultureCode == portalSettings.DefaultLanguage || string.IsNullOrEmpty(item.CultureCode);
            }
        }
    }
}
