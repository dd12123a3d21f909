/*
 * Turns a site type's categories into indented drop-down items and into a map of secondary
 * categories, and both builders skip deleted categories and those CanManageCategory rejects for
 * the given portal. The indent is one full-width space per category level, so the flat list reads
 * as a tree. Other helpers look up a module definition ID, whose result can be passed to
 * AddModuleToTab to place a module on a tab, write an event log entry while ignoring failures, and
 * rewrite an '&'-separated path string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web.UI.WebControls;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Definitions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Services.Log.EventLog;
using GalvaRio.ContentManager;
using GalvaRio.ContentManager.Components.Business;

internal partial class CategoryAccess
{
    #region 方法(带分类 SiteType 参数)
    internal static ArrayList BuildCategoryListItems(int SiteType, int dropPortalId, string parentPath = "")
    {
        ArrayList lista = new ArrayList();
        List<CategoryInfo> categories;

        // An empty parentPath loads the whole category list for the site type, and any other value
        // loads only the categories under that path.
        if (parentPath == "")
        {
            categories = CategoryData.CategoryController.GetCategories(SiteType, "");

        }
        else
        {
            categories = CategoryData.CategoryController.GetCategories(parentPath, SiteType);
        }

        for (int i = 0; i < categories.Count; i++)
        {
            CategoryInfo cat = categories[i];

            if (cat.IsDeleted) continue;

            if (!CanManageCategory(dropPortalId, cat, SiteType))
            {
                continue;
            }

            // Skips the category whose path equals parentPath, so the parent itself does not
            // appear among its own children.
            if (cat.CateIDPath == parentPath) continue;

            // The item value is the category's server-relative URL, not its ID.
            ListItem item = new ListItem(cat.CategoryName, cat.ServerRelativeUrl);

            int j = 0;

            while (j < cat.Level)
            {
                item.Text = "　" + item.Text;

                j = j + 1;
            }

            lista.Add(item);
        }

        return lista;
    }

    internal static Dictionary<int, ViceCategory> BuildViceCategoryMap(int SiteType, int dropPortalId,
        int ContentCateID)
    {
        Dictionary<int, ViceCategory> items = new Dictionary<int, ViceCategory>();

        var categories = CategoryData.CategoryController.GetCategories(SiteType, "");

        for (int i = 0; i < categories.Count; i++)
        {
            CategoryInfo category = categories[i];

            // The category given as ContentCateID is left out, so it cannot also be chosen as its
            // own secondary category.
            if (category.IsDeleted
                || !CanManageCategory(dropPortalId, category, SiteType)
                || category.CategoryID == ContentCateID)
            {
                continue;
            }

            var item = new ViceCategory();
            item.CategoryId = category.CategoryID;
            item.CategoryName = category.CategoryName;

            var j = 0;
            while (j < category.Level)
            {
                item.CategoryName = "　" + item.CategoryName;

                j = j + 1;
            }

            // Entries are keyed by category ID, so a repeated ID keeps only the last entry.
            items[category.CategoryID] = item;
        }

        return items;
    }
    #endregion

    private static void LogEvent(string boduleName, string logMessage, int userId)
    {
        // Any exception from creating or writing the log entry is swallowed, so a logging failure
        // never reaches the caller.
        try
        {
            //创建实例
            var objEventLog = new EventLogController();
            var portalSettings = PortalController.GetCurrentPortalSettings();

            //调用方法
            objEventLog.AddLog(boduleName, logMessage, portalSettings, userId, EventLogController.EventLogType.APPLICATION_SHUTTING_DOWN);
        }

        catch (Exception)
        {
        }
    }

    #region 方法


    public static int GetModuleDefinitionId(string desktopModuleName, string moduleDefFriendlyName)
    {

        // Returns -1 when either the desktop module or its definition with that friendly name is
        // not found.
        DesktopModuleInfo desktopModule = DesktopModuleController.GetDesktopModuleByModuleName(desktopModuleName, Null.NullInteger);
        if (desktopModule == null)
        {
            return -1;
        }

        ModuleDefinitionInfo currentModuleDefinition = ModuleDefinitionController.GetModuleDefinitionByFriendlyName(moduleDefFriendlyName, desktopModule.DesktopModuleID);
        if (currentModuleDefinition == null)
        {
            return -1;
        }

        return currentModuleDefinition.ModuleDefID;
    }



    public static int AddModuleToTab(TabInfo objTab, int moduleDefId, string title, string icon, bool inheritViewPermissions)
    {
        int num = Null.NullInteger;
        ModuleController moduleController = new ModuleController();
        if (objTab != null)
        {
            bool flag = false;
            // If the tab already holds modules with this definition, the ID of the last one
            // enumerated is kept and no new module is added.
            foreach (KeyValuePair<int, ModuleInfo> current in moduleController.GetTabModules(objTab.TabID))
            {
                if (current.Value.ModuleDefID != moduleDefId)
                {
                    continue;
                }
                flag = true;
                num = current.Value.ModuleID;
            }

            if (!flag)
            {
                ModuleInfo objModule = new ModuleInfo();
                objModule.ModuleID = Null.NullInteger;
                objModule.PortalID = objTab.PortalID;
                objModule.TabID = objTab.TabID;
                objModule.ModuleOrder = -1;
                objModule.ModuleTitle = title;
                objModule.PaneName = "ContentPane";
                objModule.ModuleDefID = moduleDefId;
                objModule.CacheTime = 0;
                objModule.IconFile = icon;
                objModule.AllTabs = false;
                objModule.Visibility = VisibilityState.None;
                objModule.InheritViewPermissions = inheritViewPermissions;
                try
                {
                    // A failed add is ignored, and the method then returns Null.NullInteger. That
                    // is also the result when objTab is null.
                    num = moduleController.AddModule(objModule);
                }
                catch (Exception)
                {
                }
            }
        }

        return num;
    }



    #endregion

    internal static string NormalizeCategoryPaths(string paths)
    {
        StringBuilder builder = new StringBuilder();
        // Each '&'-separated part must contain the decoded marker, otherwise IndexOf returns -1
        // and Substring throws.
        string[] parts = paths.Split(new char[] { '&' });

        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            int index = part.IndexOf(string.Intern(Lookup.StringDecoder.rGmboZA89FE("dlfo", 1493165430)));

            // Exactly one character at the marker's position is replaced by the second decoded
            // string, and the third decoded string is appended after each part.
            builder.Append(part.Substring(0, index)
                + string.Intern(Lookup.StringDecoder.rGmboZA89FE("boke", 1777093313))
                + part.Substring(index + 1)
                + string.Intern(Lookup.StringDecoder.rGmboZA89FE("jkji", 1853327741)));
        }

        // Surrounding whitespace is trimmed first, then any leading or trailing commas.
        return builder.ToString().Trim().Trim(new char[] { ',' });
    }
}
