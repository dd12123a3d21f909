/*
 * Adds the portal's category tree to a DDRMenu menu as extra nodes. ManipulateNodes stores the
 * portal id and settings, then runs ManipulateNode only if a tab can be found for the id taken
 * from the settings. ManipulateNode walks the top-level categories and drops those the user can't
 * view, deleted ones and hidden ones. It then builds a node for each Level 0 category, and
 * InsertChildNode recursively builds the subtree of any category that has children. Each node is
 * placed at the menu root, under a tab node chosen by ParentTabId, or next to a sibling chosen by
 * PositionTabId and InsertPosition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using GalvaRio.ContentManager.Components.Business;
using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Security;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Web.DDRMenu;

namespace GalvaRio.ContentManager
{
    public class CategoryMenu : ContentManagerModuleBase, DotNetNuke.Web.DDRMenu.INodeManipulator
    {
        /// <summary>
        /// Set by ManipulateNodes and read by both helpers, so they only work after ManipulateNodes
        /// has run.
        /// </summary>
        int _portalId;
        ModuleSettings.SettingsCache langAttrib;

        public List<MenuNode> ManipulateNodes(List<MenuNode> nodes,
            PortalSettings portalSettings)
        {
            _portalId = portalSettings.PortalId;
            langAttrib = ModuleSettings.SettingsCache.GetOrCreate(_portalId, Null.NullInteger);
            DotNetNuke.Entities.Tabs.TabController tc = new DotNetNuke.Entities.Tabs.TabController();
            // The tab id comes from the settings' GetDisplayOrder value; if no tab with that id
            // exists, the nodes are returned unchanged.
            DotNetNuke.Entities.Tabs.TabInfo selectedTab = tc.GetTab(Convert.ToInt32(langAttrib.GetDisplayOrder()), _portalId, false);

            // The break makes this loop run at most once, so it acts as a plain if.
            while (selectedTab != null)
            {
                ManipulateNode(nodes);
                break;
            }

            return nodes;
        }

        private void ManipulateNode(List<MenuNode> nodes)
        {
            string url = "";
            MenuNode parentNode = null;
            PortalController.GetActivePortalLanguage(_portalId);
            // A parent id of -1 fetches the top-level categories.
            List<CategoryInfo> categories = CategoryData.CategoryController.GetCategoriesByParent(-1, _portalId);
            foreach (CategoryInfo category in categories)
            {
                if (!CategoryPermissionController.HasViewPermission(category)) continue;
                if (category.IsDeleted) continue;
                if (!(category).IsVisible)
                {
                    continue;
                }
                parentNode = null;
                // The tab tree is reached through nodes[0].Parent; if the list is empty or its
                // first node has no parent, parentNode stays null and the category goes to the
                // root list. With ParentTabId 55, FindById searches that tree for tab 55 and
                // yields null when it is absent.
                if (nodes.Count > 0)
                {
                    if (nodes[0].Parent != null)
                    {
                        parentNode = nodes[0].Parent;
                        if (category.ParentTabId != -1)
                        {
                            parentNode = parentNode.FindById(category.ParentTabId);
                        }
                    }
                }

                // A category tied to a tab that can't be found is skipped, along with its subtree.
                if (category.ParentTabId != -1 && parentNode == null)
                {
                    continue;
                }

                FillCategorySEOKeywords(category, 1);
                url = GenerateCategoryLink(category, 1);
                // A permalink takes precedence, replacing the generated link with the category's
                // FullUrl.
                if (!string.IsNullOrEmpty(category.PermaLink))
                {
                    url = category.FullUrl;
                }

                // Only Level 0 categories become nodes here. The check comes after the link is
                // built, so FillCategorySEOKeywords still runs for the skipped ones.
                if (category.Level != 0) continue;

                MenuNode node = new MenuNode();
                node.Text = category.CategoryName;
                node.Url = url;
                // InsertChildNode parses this back with int.Parse to fetch the children, so it
                // must stay a numeric string.
                node.CommandArgument = category.CategoryID.ToString();
                node.Enabled = true;
                node.Icon = category.IconFile;
                node.Parent = parentNode;
                MenuNode child = node;

                // The subtree is attached before the node itself is placed, so the whole branch is
                // inserted in one step.
                if (category.ChildCategoryCount > 0)
                {
                    InsertChildNode(nodes, child, false);
                }

                if (parentNode == null)
                {
                    nodes.Add(child);
                }
                else if (category.PositionTabId == -1)
                {
                    parentNode.Children.Add(child);
                }
                else
                {
                    // The sibling whose TabId equals PositionTabId is the anchor. With sibling
                    // TabIds [10, 20, 30] and PositionTabId 20, "Before" inserts at index 1, while
                    // "" or "After" inserts at index 2. Any other InsertPosition value leaves the
                    // node out of the menu.
                    MenuNode InsertNode = (parentNode.Children.Where((nodeI) => nodeI.TabId == category.PositionTabId)).FirstOrDefault();
                    if (InsertNode != null)
                    {
                        if (category.InsertPosition == "")
                        {
                            parentNode.Children.Insert(parentNode.Children.FindIndex((nodex) => nodex.TabId == InsertNode.TabId) + 1, child);
                        }
                        else if (category.InsertPosition == "Before")
                        {
                            parentNode.Children.Insert(parentNode.Children.FindIndex((nodex) => nodex.TabId == InsertNode.TabId), child);
                        }
                        else if (category.InsertPosition == "After")
                        {
                            parentNode.Children.Insert(parentNode.Children.FindIndex((nodex) => nodex.TabId == InsertNode.TabId) + 1, child);
                        }
                    }
                    else
                    {
                        // If no sibling matches PositionTabId, the node is appended at the end.
                        parentNode.Children.Add(child);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike ManipulateNode, this method applies no Level filter, and a child defaults to
        /// sitting under its category's node. A ParentTabId only moves the child when that tab is
        /// found; otherwise the child stays under the category node.
        /// </summary>
        private void InsertChildNode(List<MenuNode> nodes, MenuNode node, bool disableShowTabId)
        {
            int categoryId = int.Parse(node.CommandArgument);
            List<CategoryInfo> categories = CategoryData.CategoryController.GetCategoriesByParent(categoryId, _portalId);
            foreach (CategoryInfo category in categories)
            {
                CategoryInfo categoryI = category;

                if (!CategoryPermissionController.HasViewPermission(categoryI)) continue;

                if (category.IsDeleted) continue;

                if (!category.IsVisible) continue;

                MenuNode parent = node;
                if (category.ParentTabId != -1)
                {
                    // A child tied to a tab is skipped entirely when the menu has no tab tree to
                    // search.
                    if (nodes.Count <= 0 || nodes[0].Parent == null) continue;

                    MenuNode found = nodes[0].Parent.FindById(category.ParentTabId);
                    if (found != null)
                    {
                        parent = found;
                    }
                }

                FillCategorySEOKeywords(category, 1);
                string url = GenerateCategoryLink(category, 1);
                if (!string.IsNullOrEmpty(category.PermaLink))
                {
                    url = category.FullUrl;
                }

                MenuNode newNode = new MenuNode();
                newNode.Text = category.CategoryName;
                newNode.Url = url;
                newNode.CommandArgument = category.CategoryID.ToString();
                newNode.Enabled = true;
                newNode.Icon = category.IconFile;
                newNode.Parent = parent;
                MenuNode child = newNode;
                if (category.ChildCategoryCount > 0)
                {
                    // Recursion depth follows the nesting of the categories, and
                    // ChildCategoryCount decides whether the next level is queried at all.
                    InsertChildNode(nodes, child, disableShowTabId);
                }

                if (parent == null)
                {
                    nodes.Add(child);
                }
                else if (category.PositionTabId == -1)
                {
                    parent.Children.Add(child);
                }
                else
                {
                    // Placement follows the same PositionTabId and InsertPosition rules as in
                    // ManipulateNode, but relative to this child's parent.
                    MenuNode InsertNode = (parent.Children.Where((nodeI) => nodeI.TabId == category.PositionTabId)).FirstOrDefault();
                    if (InsertNode != null)
                    {
                        if (category.InsertPosition == "")
                        {
                            parent.Children.Insert(parent.Children.FindIndex((nodex) => nodex.TabId == InsertNode.TabId) + 1, child);
                        }
                        else if (category.InsertPosition == "Before")
                        {
                            parent.Children.Insert(parent.Children.FindIndex((nodex) => nodex.TabId == InsertNode.TabId), child);
                        }
                        else if (category.InsertPosition == "After")
                        {
                            parent.Children.Insert(parent.Children.FindIndex((nodex) => nodex.TabId == InsertNode.TabId) + 1, child);
                        }
                    }
                    else
                    {
                        parent.Children.Add(child);
                    }
                }
            }
        }
    }
}
