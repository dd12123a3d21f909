// Stand-in for DotNetNuke.Entities.Tabs (DotNetNuke.dll): pages kept by the stand-in's store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DotNetNuke.StandIn;

namespace DotNetNuke.Entities.Tabs
{
    public class TabInfo
    {
        public int TabID { get; set; }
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
        public bool DisableLink { get; set; }
        public string CultureCode { get; set; }
        public string Url { get; set; }
        public string IconFile { get; set; }
        public Hashtable TabSettings { get; } = new Hashtable();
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
    }
}
