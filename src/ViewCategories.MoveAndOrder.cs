/*
 * Reorders and reparents categories when a node is dragged within the category tree, and creates
 * new categories. A drop is routed by position: Over makes the source a child of the destination,
 * while Above and Below make it a sibling placed next to the destination. In each case the tree
 * node moves only after the category update returns true. Sibling orders are kept in steps of two,
 * so a moved category can take the free value next to a neighbour. Gaps are closed by shifting
 * later siblings down by two and opened by renumbering and then shifting up by two. Each order,
 * level and parent write goes through PersistCategoryOrder, which also records an audit event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using DotNetNuke.ComponentModel;
using DotNetNuke.Security;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Security.Roles;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.UI.Utilities;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Tokens;
using DotNetNuke.Services.Log.EventLog;

namespace GalvaRio.ContentManager
{
    public partial class ViewCategories : ContentManagerModuleBase, IActionable
    {
        /// <summary>
        /// Node values are parsed with Int32.Parse as category IDs, so a node whose value is not
        /// numeric makes this throw before anything changes.
        /// </summary>
        private void MoveCategoryNode(RadTreeViewDropPosition dropPosition, RadTreeNode sourceNode, RadTreeNode destNode)
        {
            CategoryData.CategoryController catController = new CategoryData.CategoryController();

            //find source and destination categories
            CategoryInfo sourceCat = catController.GetCategory(Int32.Parse(sourceNode.Value), this.PortalId, false, "");
            CategoryInfo destCat = catController.GetCategory(Int32.Parse(destNode.Value), this.PortalId, false, "");

            switch (dropPosition)
            {
                    //source goes to the bottom of the destination's child nodes.
                case RadTreeViewDropPosition.Over:
                    // Dropping a node onto one of its own descendants would make the category its
                    // own ancestor, so that drop changes nothing.
                    if (sourceNode.IsAncestorOf(destNode))
                    {
                        //destination node is really child of source node, refuse drag
                    }
                    else if (TryAttachCategory(sourceCat, destCat))
                    {
                        //simply push it to make last child of dest
                        sourceNode.Owner.Nodes.Remove(sourceNode);
                        // The node moves only after the category was reparented, so a refused
                        // attach leaves the tree as it was.
                        destNode.Nodes.Add(sourceNode);

                        // A missing destination category is passed on as -1, meaning the category
                        // is attached at root level.
                        int destCategoryId = destCat == null ? -1 : destCat.CategoryID;

                        // Recomputes the name path and ID path of each locale version of the moved
                        // category under its new parent.
                        UpdateLocalizedPaths(destCategoryId, sourceCat.CategoryID);
                    }
                    break;

                    //source goes after destination node
                case RadTreeViewDropPosition.Below:
                    if (TryMoveCategory(sourceCat, destCat, MoveOptions.DropPlacement.After))
                    {
                        sourceNode.Owner.Nodes.Remove(sourceNode);
                        destNode.InsertAfter(sourceNode);
                    }
                    break;

                    //source goes before destination node
                case RadTreeViewDropPosition.Above:
                    if (TryMoveCategory(sourceCat, destCat, MoveOptions.DropPlacement.Before))
                    {
                        sourceNode.Owner.Nodes.Remove(sourceNode);
                        destNode.InsertBefore(sourceNode);
                    }
                    break;
            }

            // The portal's language cache is cleared after every drop, including drops that were
            // refused.
            Cms.Caching.CacheManager.ClearCacheForPortalLanguage(this.PortalId);
        }


        /// <summary>
        /// Loads the category once per portal locale and saves each locale version with its path
        /// rebuilt under parentId.
        /// </summary>
        private void UpdateLocalizedPaths(int parentId, int currenCategory)
        {
            CategoryData.CategoryController catController = new CategoryData.CategoryController();
            string localeCode;
            foreach (Locale ll in ComponentBase<ILocaleController, LocaleController>.Instance.GetLocales(PortalId).Values)
            {
                localeCode = ll.Code;

                CategoryInfo current = catController.GetCategory(currenCategory, this.PortalId, true, localeCode);
                current.CategoryPath = CategoryData.CategoryController.GetCategoryPath(parentId, PortalId, localeCode, current.CategoryName);
                current.CateIDPath = CategoryData.CategoryController.GetCategoryIDPath(current);
                catController.UpdateCategory(current, true, true);
            }

        }


        /// <summary>
        /// Returns false with nothing changed when the name is taken at the destination; otherwise
        /// saves the new parent and level and returns true.
        /// </summary>
        private bool TryAttachCategory(CategoryInfo sourceCat, CategoryInfo destCat)
        {
            CategoryData.CategoryController catController = new CategoryData.CategoryController();

            int destCategoryId = destCat == null ? Null.NullInteger : destCat.CategoryID;

            // The candidate path is built from the destination ID, the source's culture and its
            // name, so a sibling with the same name under the destination blocks the attach.
            if (!IsCategoryNameAvailable(sourceCat, CategoryData.CategoryController.GetCategoryPath(destCategoryId, PortalId, sourceCat.CultureCode, sourceCat.CategoryName)))
            {
                return false;
            }

            List<CategoryInfo> siblings = GetSiblingCategories(sourceCat);
            int count = siblings.Count;
            int index = IndexOfCategory(sourceCat, siblings);
            // Closes the gap left in the old parent's list, for example orders 1,3,5,7 with the
            // source at index 1 leave the later siblings at 3 and 5.
            ShiftCategoryOrders(siblings, index + 1, count - 1, -2);

            sourceCat.CategoryOrder = -1;
            sourceCat.ParentId = destCategoryId;
            // A root attach gives level 0; otherwise the category sits one level below the
            // destination.
            sourceCat.Level = destCat == null ? 0 : destCat.Level + 1;

            catController.UpdateCategory(sourceCat, true, true);
            // Passing true recomputes the path fields from the new ParentId before the order,
            // level and parent are written.
            PersistCategoryOrder(sourceCat, true);

            ShowSuccessMessage(string.Format(Localization.GetString("", LocalResourceFile), sourceCat.CategoryName));
            return true;
        }


        /// <summary>
        /// Makes the source a sibling of destCat, placed after or before it, and returns true once
        /// written; returns false only when the name is already taken at the destination path.
        /// </summary>
        private bool TryMoveCategory(CategoryInfo sourceCat, CategoryInfo destCat, MoveOptions.DropPlacement placement)
        {
            CategoryData.CategoryController catController = new CategoryData.CategoryController();

            int destCategoryId = destCat == null ? Null.NullInteger : destCat.CategoryID;

            if (!IsCategoryNameAvailable(sourceCat, CategoryData.CategoryController.GetCategoryPath(destCategoryId, PortalId, sourceCat.CultureCode, sourceCat.CategoryName)))
            {
                return false;
            }

            //take the source out of its current sibling list
            List<CategoryInfo> siblings = GetSiblingCategories(sourceCat);
            int count = siblings.Count;
            int sourceIndex = IndexOfCategory(sourceCat, siblings);
            // Same gap closing as in an attach: siblings after the source move down by two.
            ShiftCategoryOrders(siblings, sourceIndex + 1, count - 1, -2);

            //make room among the destination's siblings
            siblings = GetSiblingCategories(destCat);
            count = siblings.Count;
            // Renumbers the destination's siblings to 1,3,5,… so the step-two layout holds before
            // room is made.
            RenumberWithLocalization(siblings, sourceCat.CultureCode, 2);

            int destIndex = IndexOfCategory(destCat, siblings);
            if (placement == MoveOptions.DropPlacement.Before)
            {
                // For Before, the shift starts at the destination itself, so it moves up too.
                destIndex--;
            }
            // Siblings after the insertion point move up by two, for example 1,3,5 with After on
            // index 1 leaves 1,3,7.
            ShiftCategoryOrders(siblings, destIndex + 1, count - 1, 2);

            // Descendants are collected here so their levels can be shifted once the source's
            // level has changed.
            List<CategoryInfo> descendants = CategoryData.CategoryController.GetCategories(sourceCat.PortalID, "").GetDescendants(sourceCat.CategoryID);
            sourceCat.ParentId = destCat.ParentId;
            catController.UpdateCategory(sourceCat, true, true);

            // The old level is kept so the depth change can be applied to descendants; moving a
            // level 3 category beside a level 1 destination gives an offset of -2.
            int oldLevel = sourceCat.Level;
            sourceCat.Level = destCat.Level;

            switch (placement)
            {
                case MoveOptions.DropPlacement.After:
                    // After takes one more than the destination's order, the value freed by the
                    // step-two numbering.
                    sourceCat.CategoryOrder = destCat.CategoryOrder + 1;
                    break;
                case MoveOptions.DropPlacement.Before:
                    sourceCat.CategoryOrder = destCat.CategoryOrder - 2;
                    break;
            }

            PersistCategoryOrder(sourceCat, true);
            // Each descendant is persisted with its level adjusted and its path recomputed.
            ShiftLevels(descendants, sourceCat.Level - oldLevel);

            ShowSuccessMessage(string.Format(Localization.GetString("", LocalResourceFile), sourceCat.CategoryName));
            return true;
        }


        /// <summary>
        /// Adds levelOffset to every category's level and persists each one with its path
        /// recomputed, so a whole subtree keeps its depth relative to a moved parent.
        /// </summary>
        private void ShiftLevels(IEnumerable<CategoryInfo> categoryArray, int levelOffset)
        {
            foreach (CategoryInfo cat in categoryArray)
            {
                cat.Level = cat.Level + levelOffset;
                PersistCategoryOrder(cat, true);
            }
        }


        /// <summary>
        /// Renumbers all given categories, except when content localization is on and the locale
        /// code is empty; then only categories without a culture code are renumbered.
        /// </summary>
        private void RenumberWithLocalization(IEnumerable<CategoryInfo> categoryArray, string localeCode, int orderDir)
        {

            PortalSettings portalSettings = PortalController.GetCurrentPortalSettings();
            
            // Missing portal settings are treated like localization being off.
            if(portalSettings == null || !portalSettings.ContentLocalizationEnabled){
                RenumberCategories(categoryArray, orderDir);
                return;
            }
            
            if(string.IsNullOrEmpty(localeCode)){
                RenumberCategories(categoryArray.Where(c=>string.IsNullOrEmpty(c.CultureCode)), orderDir);
            }else{
                RenumberCategories(categoryArray, orderDir);
            }
        }

        #region Private Methods

        private bool AllPermissionsMatch(CategoryInfo category)
        {
            // Returns true when every permission entry passes IsNotAdministratorAccess, and also
            // when there are no entries.
            return category.CategoryPermissions.Cast<CategoryPermissionInfo>().All(IsNotAdministratorAccess);
        }

        private bool HasAnyPermission(CategoryInfo category)
        {
            // Returns true when at least one entry passes IsRegisteredUserAllowed; an empty
            // collection gives false.
            return category.CategoryPermissions.Cast<CategoryPermissionInfo>().Any(IsRegisteredUserAllowed);
        }

        /// <summary>
        /// Adds orderDirt to the order of each category from nextIndex to last inclusive and
        /// persists it without touching paths; when nextIndex is greater than last nothing changes.
        /// </summary>
        private void ShiftCategoryOrders(List<CategoryInfo> categoryArray, int nextIndex, int last, int orderDirt)
        {
            int x;

            for (x = nextIndex; x <= last; x++)
            {
                CategoryInfo currCategory = categoryArray[x];
                currCategory.CategoryOrder = currCategory.CategoryOrder + orderDirt;
                PersistCategoryOrder(currCategory, false);
            }

        }
        /// <summary>
        /// Walks categories by ascending order and gives live ones 1, 1+orderDir, 1+2·orderDir and
        /// so on, while deleted ones get -1 and use no number. With orders 2 (deleted), 4 and 5 and
        /// a step of 2, the result is -1, 1 and 3.
        /// </summary>
        private void RenumberCategories(IEnumerable<CategoryInfo> categoryArray, int orderDir)
        {
            int order = 1;

            foreach (CategoryInfo cat in categoryArray.OrderBy(o => o.CategoryOrder))
            {
                //deleted elements are taken out of the numbering
                if (cat.IsDeleted)
                {
                    // The deleted category's localized versions get -1 as well.
                    cat.CategoryOrder = -1;
                    PersistCategoryOrder(cat, false);

                    //collection of localized categories
                    foreach (CategoryInfo locCategory in cat.LocalizedTypes.Values)
                    {
                        locCategory.CategoryOrder = -1;
                        PersistCategoryOrder(locCategory, false);
                    }
                    continue;
                }

                // Only categories whose order changes are written, and their localized versions
                // are checked only in that case.
                if (cat.CategoryOrder != order)
                {
                    CategoryInfo currCategory = cat;
                    currCategory.CategoryOrder = order;
                    PersistCategoryOrder(currCategory, false);

                    //collection of localized categories
                    foreach (CategoryInfo locCategory in currCategory.LocalizedTypes.Values)
                    {
                        if (locCategory.CategoryOrder != order)
                        {
                            locCategory.CategoryOrder = order;
                            PersistCategoryOrder(locCategory, false);
                        }
                    }


                }

                // The step grows only for categories that are not deleted, because deleted ones
                // skip this line through continue.
                order = order + orderDir;
            }

        }

        /// <summary>
        /// Writes a category's order, level and parent with the current user's ID and logs an audit
        /// event; with doChangePath set it first rebuilds CategoryPath and CateIDPath from
        /// ParentId, culture and name.
        /// </summary>
        private void PersistCategoryOrder(CategoryInfo catInfo, bool doChangePath)
        {
            if (doChangePath)
            {
                catInfo.CategoryPath = CategoryData.CategoryController.GetCategoryPath(catInfo.ParentId, PortalId, catInfo.CultureCode, catInfo.CategoryName);
                catInfo.CateIDPath = CategoryData.CategoryController.GetCategoryIDPath(catInfo);
            } 
            
            // The data call receives only the ID, order, level, parent and user ID.
            DataProvider.Instance().UpdateCategoryOrder(catInfo.CategoryID, catInfo.CategoryOrder, catInfo.Level, catInfo.ParentId, UserController.GetCurrentUserInfo().UserID);

            Cms.Auditing.AuditLogger.LogCategoryEvent("CMAccess", catInfo, PortalSettings, UserController.GetCurrentUserInfo().UserID);
        }

        /// <summary>
        /// Returns the categories of the same portal and culture that share the given category's
        /// parent, which is the list that sibling orders are counted in.
        /// </summary>
        private static List<CategoryInfo> GetSiblingCategories(CategoryInfo category)
        {
            CategoryData.CategoryController catController = new CategoryData.CategoryController();
            return CategoryData.CategoryController.GetCategories(category.PortalID, "").GetCategoriesInSameCulture(category.CultureCode, true).GetCategoriesInSameParent(category.ParentId);
        }

        /// <summary>
        /// Linear search by CategoryID that returns the first match's index, or Null.NullInteger
        /// when the category is not in the list.
        /// </summary>
        private static int IndexOfCategory(CategoryInfo category, List<CategoryInfo> categoryArray)
        {
            int index = Null.NullInteger;

            for (int i = 0; i < categoryArray.Count; i++)
            {
                if (categoryArray[i].CategoryID == category.CategoryID)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Returns the ID of the last category at the given level before position. It falls back to
        /// the first item when none matches, and returns Null.NullInteger when position is not
        /// below the count. The first read needs a non-empty list.
        /// </summary>
        private static int GetPreviousCategoryIdAtLevel(List<CategoryInfo> categoryArray, int position, int level)
        {
            CategoryInfo candidate = categoryArray[0];

            for (int i = 0; i < categoryArray.Count; i++)
            {
                if (i == position)
                {
                    return candidate.CategoryID;
                }

                if (categoryArray[i].Level == level)
                {
                    candidate = categoryArray[i];
                }
            }

            return Null.NullInteger;
        }

        /// <summary>
        /// SaveCategory method adds a new category
        /// </summary>

        private int SaveCategory(CategoryInfo copyFrom, string categoryName, int parentId)
        {
            // Starts from fixed defaults, then applies copyFrom and parent values, checks the name
            // and path, and creates the category. It returns the new ID, or Null.NullInteger when
            // validation fails.
            CategoryInfo resultCategory = new CategoryInfo() 
            {
                CategoryID = DotNetNuke.Common.Utilities.Null.NullInteger,
                CategoryOrder = 0,
                CategoryPath = "",
                PortalID = this.PortalId,
                CultureCode = PortalController.GetCurrentPortalSettings().DefaultLanguage,
                CategoryName = categoryName,
                Title = "",
                Description = "",
                IconFile = "", 
                IconFileLarge = "",
                KeyWords = "",
                IsDeleted = false,
                UniqueId = Guid.NewGuid(),
                IsVisible = true,
                DefaultLanguageGuid = Null.NullGuid,
                AllowComments = true,
                AllowAnonymous = false,
                MustApproveComments = false,
                MustApproveAnonymous = true,
                MustApproveTrackbacks = true,
                AllowTrackbacks = true,
                AutoTrackback = true,
                Syndicated = true,
                SyndicateIndependant = true,
                SyndicationEmail="",
                SyndicationURL="",
                ParentId = parentId,
                Level = DotNetNuke.Common.Utilities.Null.NullInteger,
                PermanentRedirect = false,
                PermaLink = ""
            };

            // From copyFrom, visibility is taken here, and permissions and redirect are taken
            // further down.
            if (copyFrom != null){
                resultCategory.IsVisible = copyFrom.IsVisible;
            }

            // default values to be set
            PortalSettings portalSettings = PortalController.GetCurrentPortalSettings();
            // With content localization on, the portal's default locale replaces the default
            // language setting as the culture.
            if (portalSettings.ContentLocalizationEnabled){
                resultCategory.CultureCode = LocaleController.Instance.GetDefaultLocale(resultCategory.PortalID).Code;
            }

            CategoryData.CategoryController catDb = new CategoryData.CategoryController();

            //get parent category
            CategoryInfo parentCat = null;
            if (parentId >= 0)
            {
                // The parent is looked up in copyFrom's portal when one is given, otherwise in
                // this module's portal; negative parent IDs skip the lookup.
                parentCat = catDb.GetCategory(parentId, copyFrom != null ? copyFrom.PortalID : resultCategory.PortalID, false, "");
            }

            // A found parent supplies portal, level and the comment, trackback, syndication and
            // notification settings; otherwise the category is made at level 0 under no parent.
            if (parentCat != null){
                resultCategory.PortalID = parentCat.PortalID;
                resultCategory.ParentId = parentCat.CategoryID;
                resultCategory.Level = parentCat .Level + 1;

                resultCategory.AllowComments = parentCat.AllowComments;
                resultCategory.AllowAnonymous = parentCat.AllowAnonymous;
                resultCategory.MustApproveComments = parentCat.MustApproveComments;
                resultCategory.MustApproveAnonymous = parentCat.MustApproveAnonymous;
                resultCategory.MustApproveTrackbacks = parentCat.MustApproveTrackbacks;
                resultCategory.AllowTrackbacks = parentCat.AllowTrackbacks;
                resultCategory.AutoTrackback = parentCat.AutoTrackback;

                resultCategory.Syndicated = parentCat.Syndicated;
                resultCategory.SyndicateIndependant = parentCat.SyndicateIndependant;
                resultCategory.SyndicationEmail = parentCat.SyndicationEmail;
                resultCategory.SyndicationURL = parentCat.SyndicationURL;
                resultCategory.EmailNotification = parentCat.EmailNotification;
            }else{
                resultCategory.PortalID = this.PortalId;
                resultCategory.ParentId = Null.NullInteger;
                resultCategory.Level = 0;
            }

            // Paths are computed before validation because path uniqueness is the second check.
            resultCategory.CategoryPath = CategoryData.CategoryController.GetCategoryPath(resultCategory.ParentId, resultCategory.PortalID, resultCategory.CultureCode, resultCategory.CategoryName);
            resultCategory.CateIDPath = CategoryData.CategoryController.GetCategoryIDPath(resultCategory);

            if (!ValidateCategoryName(resultCategory.CategoryName)){
                return Null.NullInteger;
            }

            // category path must be unique
            if (!IsCategoryNameAvailable(resultCategory, resultCategory.CategoryPath)){
                // Both a bad name and a taken path return without creating anything.
                return Null.NullInteger;
            }

            resultCategory.CategoryPermissions.Clear();

            if (resultCategory.PortalID != DotNetNuke.Common.Utilities.Null.NullInteger){
                if (copyFrom != null){
                    // Copied categories reuse the source's permission entries.
                    resultCategory.CategoryPermissions.AddRange(copyFrom.CategoryPermissions);
                }else{
                    // Without a source, every known category permission is granted to the portal's
                    // administrator role.
                    ArrayList permissions = CategoryPermissionController.GetCategoryPermissions();
                    foreach (PermissionInfo permission in permissions)
                    {
                        CategoryPermissionInfo newPermission = new CategoryPermissionInfo();
                        newPermission.PermissionID = permission.PermissionID;
                        newPermission.PermissionKey = permission.PermissionKey;
                        newPermission.PermissionName = permission.PermissionName;
                        newPermission.AllowAccess = true;
                        newPermission.RoleID = PortalSettings.Current.AdministratorRoleId;
                        resultCategory.CategoryPermissions.Add(newPermission);
                    }
                }
            }

            if (copyFrom != null){
                resultCategory.PermanentRedirect = copyFrom.PermanentRedirect;
            }

            // The created ID replaces the Null.NullInteger placeholder and is what the method
            // returns.
            resultCategory.CategoryID = catDb.CreateCategory(resultCategory);

            ShowSuccessMessage(string.Format(Localization.GetString("", LocalResourceFile), resultCategory.CategoryName));
            return resultCategory.CategoryID;

        }

        #endregion

    }

}
