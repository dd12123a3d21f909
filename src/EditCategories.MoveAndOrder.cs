/*
 * Builds the category tree shown in a Telerik tree view and applies drag-and-drop moves and
 * reordering back to the stored categories. PopulateCategoryNodes fills nodes recursively, using
 * GetCategoryIconUrl and BuildCategoryLabel for each node's icon and label. HandleNodeDrop sends a
 * drop either to TryMoveCategory, which re-parents a category under the target, or to
 * TryPlaceCategory, which makes it a sibling of the target. Both close the gap among the old
 * siblings, and TryPlaceCategory also opens one among the new siblings. Every change is written
 * through SaveCategory, and the portal's cache is cleared after each drop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Cms.Auditing;
using Cms.Caching;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.Services.Localization;
using GalvaRio.ContentManager.Components.Business;
using Telerik.Web.UI;
using CategoryController = CategoryData.CategoryController;

namespace GalvaRio.ContentManager
{
    public partial class EditCategories : ContentManagerModuleBase
    {
        /// <summary>
        /// Rebuilds oRoot's children from scratch and recurses into each new child, so the depth of
        /// recursion follows the depth of the category tree. Only categories whose parent is this
        /// node and whose deleted flag equals the requested one are added, which keeps the live
        /// tree and the deleted tree apart. oRoot.Value must hold a numeric category id, or the
        /// parse throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopulateCategoryNodes(RadTreeNode oRoot, bool deleted)
        {
            RadTreeNode oChild;

            oRoot.Nodes.Clear();
            int rootId = int.Parse(oRoot.Value);
            var categories = CategoryController.GetCategoriesByParent(Convert.ToInt32(oRoot.Value), PortalId);
            foreach (var category in categories)
            {
                if (category.ParentId != rootId)
                    continue;
                if (category.IsDeleted != deleted)
                    continue;

                oChild = new RadTreeNode();
                // Only the name is HTML-encoded; the part in brackets is icon markup from
                // BuildCategoryLabel and is meant to render as HTML.
                oChild.Text = string.Format("{0} ({1})", System.Web.HttpUtility.HtmlEncode(category.CategoryName), BuildCategoryLabel(category));
                oChild.Value = category.CategoryID.ToString();
                oChild.AllowEdit = true;
                oChild.ImageUrl = GetCategoryIconUrl(category);

                // Nodes in the deleted tree carry the attribute datatype=1, so client-side code
                // can tell them from live nodes.
                if (deleted)
                    oChild.Attributes.Add("datatype", "1");

                ConfigureNode(ref oChild, category);
                PopulateCategoryNodes(oChild, deleted);
                oRoot.Nodes.Add(oChild);
            }
        }

        /// <summary>
        /// Picks the first icon found, in this order: the category's own icon file, its content
        /// type's icon file, a built-in icon chosen by matching the content type id against the
        /// module settings, and finally the archive icon.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetCategoryIconUrl(CategoryInfo category)
        {
            if (category.IconFile != null && category.IconFile != "")
            {
                // A value such as FileID=42 names a stored file: the seven-character prefix is cut
                // off, 42 is parsed and resolved to a URL by the file manager. Any other value is
                // used as a path with its leading app-root marker removed.
                if (category.IconFile.StartsWith("FileID="))
                    return FileManager.Instance.GetUrl(FileManager.Instance.GetFile(Convert.ToInt32(category.IconFile.Substring(7))));

                return category.IconFile.Replace("~/", "");
            }

            // Used only when the category has no icon of its own.
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(category.ContentTypeId, category.PortalID, category.CultureCode, false);
            if (contentType != null && contentType.IconFile != null && contentType.IconFile != "")
            {
                if (contentType.IconFile.StartsWith("FileID="))
                    return FileManager.Instance.GetUrl(FileManager.Instance.GetFile(Convert.ToInt32(contentType.IconFile.Substring(7))));

                return contentType.IconFile.Replace("~/", "");
            }

            if (category.ContentTypeId == GetModuleSettings().GetImageContentTypeId())
                return IconImage;
            if (category.ContentTypeId == GetModuleSettings().GetVideoContentTypeId())
                return IconVideo;
            if (category.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
                return IconSharepoint;
            if (category.ContentTypeId == GetModuleSettings().GetDocumentContentTypeId())
                return IconDocument;

            return IconArchive;
        }

        /// <summary>
        /// Returns image markup, not plain text. Category 0 gets the home icon. A secured category
        /// gets the admin, registered-users or general secured icon, checked in that order.
        /// Anything else falls back to the all-users icon, and a hidden category gets the
        /// hidden-page icon added on a second line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BuildCategoryLabel(CategoryInfo category)
        {
            var categoryStatus = "";

            // Check for top-level category.
            if (category.CategoryID == 0)
                categoryStatus = "<img src=\"" + IconHome + "\" />";
            else if (IsSecuredCategory(category))
            {
                if (IsAdminCategory(category))
                    categoryStatus = "<img src=\"" + AdminOnlyIcon + "\" />";
                else if (IsRegisteredUserCategory(category))
                    categoryStatus = "<img src=\"" + RegisteredUsersIcon + "\" />";
                else
                    categoryStatus = "<img src=\"" + SecuredIcon + "\" />";
            }

            if (categoryStatus.Length == 0)
                categoryStatus = "<img src=\"" + AllUsersIcon + "\" />";

            // Check for hidden category.
            if (!category.IsVisible)
                categoryStatus += "<br /><img src=\"" + IconPageHidden + "\" />";

            return categoryStatus;
        }

        /// <summary>
        /// Both categories are loaded with an empty culture code, so the ids in the node values
        /// decide which records move. The tree nodes are moved only when the matching data change
        /// returns true, which keeps the tree and the stored order in step. The cache is cleared
        /// whatever the outcome.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleNodeDrop(RadTreeViewDropPosition dropPosition, RadTreeNode sourceNode, RadTreeNode destNode)
        {
            CategoryController controller = new CategoryController();
            var sourceCategory = controller.GetCategory(int.Parse(sourceNode.Value), PortalId, false, "");
            var destCategory = controller.GetCategory(int.Parse(destNode.Value), PortalId, false, "");

            switch (dropPosition)
            {
                case RadTreeViewDropPosition.Over:
                    // Dropping a node onto one of its own descendants is ignored, because
                    // re-parenting would make the category its own ancestor.
                    if (sourceNode.IsAncestorOf(destNode))
                        break;
                    else if (TryMoveCategory(sourceCategory, destCategory))
                    {
                        sourceNode.Owner.Nodes.Remove(sourceNode);
                        destNode.Nodes.Add(sourceNode);
                        // The move changes the parent, so the stored path of each localized copy
                        // must be rebuilt under the new parent.
                        UpdateLocalizedPaths(destCategory == null ? -1 : destCategory.CategoryID, sourceCategory.CategoryID);
                    }

                    break;

                case RadTreeViewDropPosition.Below:
                    if (TryPlaceCategory(sourceCategory, destCategory, MoveOptions.DropPlacement.Down))
                    {
                        sourceNode.Owner.Nodes.Remove(sourceNode);
                        destNode.InsertAfter(sourceNode);
                    }

                    break;

                case RadTreeViewDropPosition.Above:
                    if (TryPlaceCategory(sourceCategory, destCategory, MoveOptions.DropPlacement.Up))
                    {
                        sourceNode.Owner.Nodes.Remove(sourceNode);
                        destNode.InsertBefore(sourceNode);
                    }

                    break;
            }

            CacheManager.ClearCacheForPortalLanguage(PortalId);
        }

        /// <summary>
        /// For each locale of the portal, loads that locale's copy of the category and rebuilds its
        /// name path and id path under parentId before saving it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLocalizedPaths(int parentId, int categoryId)
        {
            CategoryController controller = new CategoryController();
            foreach (var locale in LocaleController.Instance.GetLocales(PortalId).Values)
            {
                var category = controller.GetCategory(categoryId, PortalId, true, locale.Code);
                category.CategoryPath = CategoryController.GetCategoryPath(parentId, PortalId, locale.Code, category.CategoryName);
                category.CateIDPath = CategoryController.GetCategoryIDPath(category);
                controller.UpdateCategory(category, true, true);
            }
        }

        /// <summary>
        /// Re-parents sourceCategory under destCategory, or under the root when destCategory is
        /// null, at level 0 in that case. It returns false without changing anything when
        /// IsValidCategoryPath rejects the new path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryMoveCategory(CategoryInfo sourceCategory, CategoryInfo destCategory)
        {
            CategoryController controller = new CategoryController();

            // Make sure this is a valid request.
            if (!IsValidCategoryPath(sourceCategory, CategoryController.GetCategoryPath(destCategory == null ? Null.NullInteger : destCategory.CategoryID, PortalId, sourceCategory.CultureCode, sourceCategory.CategoryName)))
                return false;

            var categories = GetSiblingCategories(sourceCategory);

            // Set category order details.
            var rowCount = categories.Count;
            var oldPos = IndexOfCategory(sourceCategory, categories);
            // Siblings after the source move down by two, closing its slot. With siblings numbered
            // 1, 3, 5, 7 and the source at index 1, indices 2 and 3 become 3 and 5.
            ShiftCategoryOrders(categories, oldPos + 1, rowCount - 1, -2);
            // The category gets order -1 instead of a slot among its new siblings.
            sourceCategory.CategoryOrder = -1;
            sourceCategory.ParentId = destCategory == null ? Null.NullInteger : destCategory.CategoryID;
            sourceCategory.Level = destCategory == null ? 0 : destCategory.Level + 1;
            controller.UpdateCategory(sourceCategory, true, true);
            SaveCategory(sourceCategory, true);
            ShowSuccessMessage(string.Format(Localization.GetString("", LocalResourceFile), sourceCategory.CategoryName));

            return true;
        }

        /// <summary>
        /// Makes sourceCategory a sibling of destCategory, just above or below it. A null
        /// destination, or a path that IsValidCategoryPath rejects, returns false before any order
        /// is changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryPlaceCategory(CategoryInfo sourceCategory, CategoryInfo destCategory, MoveOptions.DropPlacement placement)
        {
            CategoryController controller = new CategoryController();

            // Make sure this is a valid request: no category stands beside the portal's root or the recycle bin.
            if (destCategory == null || !IsValidCategoryPath(sourceCategory, CategoryController.GetCategoryPath(destCategory.CategoryID, PortalId, sourceCategory.CultureCode, sourceCategory.CategoryName)))
                return false;

            // Close the gap in the current sibling list.
            var categories = GetSiblingCategories(sourceCategory);
            var rowCount = categories.Count;
            var oldPos = IndexOfCategory(sourceCategory, categories);
            ShiftCategoryOrders(categories, oldPos + 1, rowCount - 1, -2);

            // Open a gap in the target sibling list.
            categories = GetSiblingCategories(destCategory);
            rowCount = categories.Count;
            // Renumbers the target siblings in steps of two, for example to 1, 3, 5, leaving room
            // between neighbours before the gap is opened.
            ReorderForLocale(categories, sourceCategory.CultureCode, 2);
            var index = IndexOfCategory(destCategory, categories);
            // For Up, the shift below starts at the destination itself, so the destination moves
            // as well; for Down it starts at the sibling after it.
            if (placement == MoveOptions.DropPlacement.Up)
                index--;
            ShiftCategoryOrders(categories, index + 1, rowCount - 1, 2);

            // Descendants are collected before the parent id changes, so their levels can be moved
            // by the same amount as their ancestor afterwards.
            var descendants = CategoryController.GetCategories(sourceCategory.PortalID, "").GetDescendants(sourceCategory.CategoryID);
            sourceCategory.ParentId = destCategory.ParentId;
            controller.UpdateCategory(sourceCategory, true, true);
            var oldLevel = sourceCategory.Level;
            sourceCategory.Level = destCategory.Level;
            switch (placement)
            {
                case MoveOptions.DropPlacement.Down:
                    // Down takes the order one above the destination's, and Up takes the order two
                    // below it, so the category lands in the space made by the step-of-two
                    // numbering.
                    sourceCategory.CategoryOrder = destCategory.CategoryOrder + 1;
                    break;

                case MoveOptions.DropPlacement.Up:
                    sourceCategory.CategoryOrder = destCategory.CategoryOrder - 2;
                    break;
            }

            SaveCategory(sourceCategory, true);
            // The offset is the change in level; moving from level 3 to level 1 subtracts 2 from
            // each descendant's level.
            ShiftLevels(descendants, sourceCategory.Level - oldLevel);
            ShowSuccessMessage(string.Format(Localization.GetString("", LocalResourceFile), sourceCategory.CategoryName));

            return true;
        }

        /// <summary>
        /// Returns the localized text for the confirmation before a permanent delete.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetConfirmString()
        {
            return Localization.GetString("ConfirmDeletePermanently", LocalResourceFile);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetConfirmString(string resourceKey)
        {
            return Localization.GetString(resourceKey, LocalResourceFile);
        }

        /// <summary>
        /// Adds levelOffset to each category's level and saves it with its paths rebuilt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShiftLevels(IEnumerable<CategoryInfo> oCategories, int levelOffset)
        {
            foreach (CategoryInfo category in oCategories)
            {
                category.Level = category.Level + levelOffset;
                SaveCategory(category, true);
            }
        }

        /// <summary>
        /// Numbers the categories 1, 1+increment, 1+2×increment and so on, in their current order,
        /// and writes only the values that changed. Deleted categories and their localized copies
        /// get -1 and use no number. Sorting happens before the loop changes any order, so new
        /// values do not disturb the sequence. Paths are left as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReorderCategories(IEnumerable<CategoryInfo> oCategories, int increment)
        {
            int i = 1;

            foreach (CategoryInfo category in from category in oCategories
                                              orderby category.CategoryOrder
                                              select category)
            {
                if (category.IsDeleted)
                {
                    category.CategoryOrder = -1;
                    SaveCategory(category, false);

                    foreach (CategoryInfo locale in category.LocalizedTypes.Values)
                    {
                        locale.CategoryOrder = -1;
                        SaveCategory(locale, false);
                    }
                }
                else
                {
                    if (category.CategoryOrder != i)
                    {
                        category.CategoryOrder = i;
                        SaveCategory(category, false);

                        foreach (CategoryInfo locale in category.LocalizedTypes.Values)
                            if (locale.CategoryOrder != i)
                            {
                                locale.CategoryOrder = i;
                                SaveCategory(locale, false);
                            }
                    }

                    i += increment;
                }
            }
        }

        /// <summary>
        /// With content localization on and no culture code, only categories that the localization
        /// filter's Matches accepts are renumbered. In every other case the whole list is
        /// renumbered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReorderForLocale(IEnumerable<CategoryInfo> categories, string cultureCode, int increment)
        {
            var filter = new LocalizationFilter();
            filter.portalSettings = PortalController.GetCurrentPortalSettings();
            if (filter.portalSettings != null && filter.portalSettings.ContentLocalizationEnabled)
            {
                var categoriesToUpdate = categories;
                if (string.IsNullOrEmpty(cultureCode))
                    categoriesToUpdate = categories.Where(filter.Matches);

                ReorderCategories(categoriesToUpdate, increment);
            }
            else
                ReorderCategories(categories, increment);
        }

        /// <summary>
        /// Adds amount to the order of each category from index startPoint through endPoint
        /// inclusive and saves it. When startPoint is greater than endPoint nothing happens, for
        /// example when the moved category was the last sibling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShiftCategoryOrders(List<CategoryInfo> categories, int startPoint, int endPoint, int amount)
        {
            int i = startPoint;

            while (true)
            {
                if (i > endPoint)
                    return;

                var oLoopCategory = categories[i];
                oLoopCategory.CategoryOrder = oLoopCategory.CategoryOrder + amount;
                SaveCategory(oLoopCategory, false);

                i++;
            }
        }

        /// <summary>
        /// With updatePath true, ParentId must already hold the new parent, because the name path
        /// and id path are built from it. Only the order, level and parent id go to
        /// UpdateCategoryOrder, with the current user's id; every call also writes an audit event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveCategory(CategoryInfo category, bool updatePath)
        {
            if (updatePath)
            {
                category.CategoryPath = CategoryController.GetCategoryPath(category.ParentId, PortalId, category.CultureCode, category.CategoryName);
                category.CateIDPath = CategoryController.GetCategoryIDPath(category);
            }

            DataProvider.Instance().UpdateCategoryOrder(category.CategoryID, category.CategoryOrder, category.Level, category.ParentId, UserController.GetCurrentUserInfo().UserID);
            AuditLogger.LogCategoryEvent("", category, PortalController.GetCurrentPortalSettings(), UserController.GetCurrentUserInfo().UserID);
        }

        /// <summary>
        /// Returns the categories of the portal that share this category's culture and parent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<CategoryInfo> GetSiblingCategories(CategoryInfo category)
        {
            CategoryController controller = new CategoryController();

            return CategoryController.GetCategories(category.PortalID, "").GetCategoriesInSameCulture(category.CultureCode, true).GetCategoriesInSameParent(category.ParentId);
        }

        /// <summary>
        /// Finds the list position by CategoryID and returns the first match, or Null.NullInteger
        /// if the category is not in the list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int IndexOfCategory(CategoryInfo category, List<CategoryInfo> categories)
        {
            int oldPos = Null.NullInteger;

            for (int i = 0; i < categories.Count; i++)
            {
                if (categories[i].CategoryID == category.CategoryID)
                {
                    oldPos = i;
                    break;
                }
            }

            return oldPos;
        }

        /// <summary>
        /// Walks the list up to index and returns the id of the last category at the given level
        /// seen before it. Example: with levels 0, 1, 1, 2 and index 3, items 1 and 2 match level
        /// 1, so item 2's id is returned. If no earlier item matches, the first item's id is
        /// returned. An index at or past the end gives Null.NullInteger, and an empty list throws
        /// on the first line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int FindCategoryIdAtLevel(List<CategoryInfo> categories, int index, int level)
        {
            var foundCategory = categories[0];

            for (int i = 0; i < categories.Count; i++)
            {
                if (i == index)
                    return foundCategory.CategoryID;

                if (categories[i].Level == level)
                    foundCategory = categories[i];
            }

            return Null.NullInteger;
        }
    }
}
