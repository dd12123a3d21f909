// Stand-in for DotNetNuke.Entities.Tabs (DotNetNuke.dll): pages kept by the stand-in's store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DotNetNuke.Common;
using DotNetNuke.Security.Permissions;
using DotNetNuke.StandIn;

namespace DotNetNuke.Entities.Tabs
{
    public enum TabType { File, Normal, Tab, Url, Member }

    public class TabInfo : Content.ContentItem
    {
        public TabInfo() { TabID = -1; ParentId = -1; IsVisible = true; TabPath = ""; TabPermissions = new TabPermissionCollection(); }
        public int PortalID { get; set; }
        public string TabName { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string KeyWords { get; set; }
        public int ParentId { get; set; }
        public int Level { get; set; }
        public int TabOrder { get; set; }
        public string TabPath { get; set; }
        public bool IsVisible { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsSuperTab { get; set; }
        public bool IsSecure { get; set; }
        public bool DisableLink { get; set; }
        public string CultureCode { get; set; }
        public string Url { get; set; }
        public string IconFile { get; set; }
        public string IconFileLarge { get; set; }
        public Hashtable TabSettings { get; } = new Hashtable();
        public TabPermissionCollection TabPermissions { get; private set; }
        public string IndentedTabName { get { return new string('.', Math.Max(0, Level) * 3) + TabName; } }
        public string FullUrl { get { return Globals.AddHTTP(Portals.PortalSettings.CurrentAlias() + Globals.NavigateURL(TabID)); } }
    }

    public class TabCollection : Dictionary<int, TabInfo>
    {
        public TabCollection() { }
        public TabCollection(IEnumerable<TabInfo> tabs) { foreach (var tab in tabs) this[tab.TabID] = tab; }

        public TabCollection WithCulture(string cultureCode, bool includeNeutral)
        {
            return new TabCollection(Values.Where(t => string.Equals(t.CultureCode, cultureCode, StringComparison.OrdinalIgnoreCase) || (includeNeutral && string.IsNullOrEmpty(t.CultureCode))));
        }

        public List<TabInfo> WithParentId(int parentId)
        {
            return Values.Where(t => t.ParentId == parentId).OrderBy(t => t.TabOrder).ToList();
        }
    }

    public class TabController
    {
        public static TabController Instance { get { return new TabController(); } }

        public TabInfo GetTab(int tabId, int portalId, bool ignoreCache)
        {
            lock (Store.Gate) return Store.Tabs.FirstOrDefault(t => t.TabID == tabId);
        }

        public TabInfo GetTab(int tabId)
        {
            return GetTab(tabId, -1, false);
        }

        public TabInfo GetTabByName(string tabName, int portalId)
        {
            lock (Store.Gate) return Store.Tabs.FirstOrDefault(t => (portalId < 0 || t.PortalID == portalId) && string.Equals(t.TabName, tabName, StringComparison.OrdinalIgnoreCase));
        }

        public static int GetTabByTabPath(int portalId, string tabPath, string cultureCode)
        {
            lock (Store.Gate)
            {
                var tab = Store.Tabs.FirstOrDefault(t => t.PortalID == portalId && string.Equals(t.TabPath, tabPath, StringComparison.OrdinalIgnoreCase));
                return tab == null ? -1 : tab.TabID;
            }
        }

        public TabCollection GetTabsByPortal(int portalId)
        {
            lock (Store.Gate) return new TabCollection(Store.Tabs.Where(t => portalId < 0 || t.PortalID == portalId));
        }

        public static List<TabInfo> GetPortalTabs(int portalId, int excludeTabId, bool includeNoneSpecified, string noneSpecifiedText, bool includeHidden, bool includeDeleted, bool includeURL, bool checkViewPermisison, bool checkEditPermission)
        {
            var tabs = new List<TabInfo>();
            if (includeNoneSpecified) tabs.Add(new TabInfo { TabID = -1, TabName = noneSpecifiedText, TabOrder = 0, ParentId = -2 });
            lock (Store.Gate)
                tabs.AddRange(Store.Tabs.Where(t => t.PortalID == portalId && t.TabID != excludeTabId && (includeHidden || t.IsVisible) && (includeDeleted || !t.IsDeleted)
                    && (includeURL || string.IsNullOrEmpty(t.Url)) && (!checkEditPermission || TabPermissionController.HasTabPermission(t.TabPermissions, "EDIT")))
                    .OrderBy(t => t.TabOrder));
            return tabs;
        }

        public int AddTab(TabInfo tab)
        {
            lock (Store.Gate)
            {
                tab.TabID = Store.NextId(Store.Tabs, t => t.TabID);
                var parent = Store.Tabs.FirstOrDefault(t => t.TabID == tab.ParentId);
                tab.Level = parent == null ? 0 : parent.Level + 1;
                tab.TabPath = (parent == null ? "" : parent.TabPath) + "//" + (tab.TabName ?? "").Replace(" ", "");
                tab.TabOrder = Store.Tabs.Select(t => t.TabOrder).DefaultIfEmpty(0).Max() + 2;
                foreach (TabPermissionInfo permission in tab.TabPermissions) permission.TabID = tab.TabID;
                Store.Tabs.Add(tab);
                Store.Save();
                return tab.TabID;
            }
        }

        public void DeleteTab(int tabId, int portalId)
        {
            lock (Store.Gate)
            {
                Store.Tabs.RemoveAll(t => t.TabID == tabId);
                Store.Modules.RemoveAll(m => m.TabID == tabId);
                Store.Save();
            }
        }
    }
}
