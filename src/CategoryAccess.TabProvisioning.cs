/*
 * Makes sure five hidden top-level pages exist in portal pid (Content Manager, Site Management,
 * Tags, RSS and Search) and that each page's id is stored in its own slot of the settings cache.
 * The blocks run in that order and all follow one pattern. First the saved id is looked up through
 * the shared TabController. If it no longer resolves, any page left under the same name is deleted
 * and a new page is built with three permission entries, added, and filled with module instances
 * through GetModuleDefinitionId and AddModuleToTab. The new TabID is then written back to its
 * settings slot and saved at once, so the next call finds the page by id and skips the block.
 */
using System;
using DotNetNuke;
using DotNetNuke.Security;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Definitions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security.Permissions;

using GalvaRio.ContentManager;
    internal partial class CategoryAccess
    {
        /// <summary>
        /// Executes the system tab checks and creation.
        /// </summary>
        /// <remarks>
        /// A tab is only rebuilt when the tab id held in the settings no longer resolves; a tab left behind under the same Tab.TabName is deleted before the new one is created.
        /// </remarks>
        public static void ProvisionTabs(ModuleSettings.SettingsCache settings, int pid)
        {
            // Every step runs inside one try. An exception from any call ends provisioning at that
            // point, and nothing is reported. Pages already created and saved stay in place, and
            // the remaining blocks wait for the next call, which checks each saved id again.
            try
            {
                // One TabController handles all five lookups, deletions and additions against
                // portal pid.
                var tc = new TabController();
                // t, t0, t1, t2 and t3 hold the Content Manager, Site Management, Tags, RSS and
                // Search pages. Each variable is used three times in turn: for the lookup by saved
                // id, then for the same-named page, then for the newly built page.
                TabInfo t = null, t0 = null, t1 = null, t2 = null, t3 = null;
                // All three permission variables get new objects in every block, so no permission
                // object is shared between two pages.
                TabPermissionInfo hostPermission, adminPermission, viewPermission;
                int moduleDefId = 0;
                // deployID feeds the ADD entries and manageID feeds the VIEW entry on every page
                // built below, so changing either value changes all five pages alike.
                int deployID = 3;
                int manageID = 4;

                #region Content Manager

                // The Content Manager page id is kept in the slot read by GetDisplayOrder. It is
                // converted to int and looked up in portal pid with ignoreCache set to false, so a
                // cached page may be returned. A stored value that Convert.ToInt32 cannot convert
                // throws and ends the run here.
                t = tc.GetTab(Convert.ToInt32(settings.GetDisplayOrder()), pid, false);
                // Only a missing page triggers a rebuild. A page that still resolves is left as it
                // is, even if its modules or permissions were changed by hand.
                if (t == null)
                {
                    // The lookup by name catches a page from an earlier run whose id was lost from
                    // the settings. Deleting it before adding the new page keeps the portal from
                    // holding two pages with this name.
                    t = tc.GetTabByName("Content Manager", pid);
                    if (t != null)
                    {
                        tc.DeleteTab(t.TabID, pid);
                    }

                    // The new page is top level (ParentId is Null.NullInteger) and hidden from
                    // menus (IsVisible is false), but its link is not disabled, so it can still be
                    // reached by its id.
                    t = new TabInfo();
                    t.PortalID = pid;
                    t.ParentId = Null.NullInteger;
                    t.IconFile = "";
                    t.Url = "";
                    t.IsDeleted = false;
                    t.IsSuperTab = false;
                    t.IsVisible = false;
                    t.DisableLink = false;
                    t.TabName = "Content Manager";
                    t.Title = "Content Manager";
                    t.Description = "Configure FY Science site settings for Products & Services, Events, News, and more";
                    t.KeyWords = "GalvaRio, Science, Pelreren, Content Manager, Products & Services, Events, News";

                    // Add host (superuser) permissions
                    hostPermission = new TabPermissionInfo();
                    hostPermission.PermissionID = deployID;
                    hostPermission.PermissionKey = "ADD";
                    hostPermission.PermissionName = "Add";
                    hostPermission.AllowAccess = true;
                    // The fixed string parses to the role id -2. All five pages get this same role
                    // on their ADD entry.
                    hostPermission.RoleID = Int32.Parse("-2");
                    t.TabPermissions.Add(hostPermission);

                    // Add Admin permissions
                    adminPermission = new TabPermissionInfo();
                    adminPermission.PermissionID = deployID;
                    adminPermission.PermissionKey = "ADD";
                    adminPermission.PermissionName = "Add";
                    adminPermission.AllowAccess = true;
                    // The administrator role comes from PortalSettings.Current, so this needs a
                    // current portal settings object. If it is null, the exception is raised
                    // before AddTab, and neither this page nor the later ones are created on this
                    // call. Parsing the role id's own ToString gives back the same int.
                    adminPermission.RoleID = Int32.Parse(PortalSettings.Current.AdministratorRoleId.ToString());
                    t.TabPermissions.Add(adminPermission);

                    // Add View only permissions
                    viewPermission = new TabPermissionInfo();
                    // The administrator role gets both an ADD entry and this VIEW entry, while
                    // role -2 gets only ADD.
                    viewPermission.PermissionID = manageID;
                    viewPermission.PermissionKey = "VIEW";
                    viewPermission.PermissionName = "View";
                    viewPermission.AllowAccess = true;
                    viewPermission.RoleID = Int32.Parse(PortalSettings.Current.AdministratorRoleId.ToString());
                    t.TabPermissions.Add(viewPermission);

                    // AddTab must run before any module is placed and before the id is saved,
                    // because both of those steps read t.TabID after this call.
                    tc.AddTab(t);

                    // Each module definition is found by the desktop module name plus the
                    // definition name, then placed on the page with the same trailing arguments
                    // each time. The call order sets the order in which instances are added: List,
                    // Category List, Tags, Special List, RSS, List again, then Article. So this
                    // page receives two List instances.
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager List");
                    AddModuleToTab(t, moduleDefId, "", "", true);
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Category List");
                    AddModuleToTab(t, moduleDefId, "", "", true);
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager Tags");
                    AddModuleToTab(t, moduleDefId, "", "", true);
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager Special List");
                    AddModuleToTab(t, moduleDefId, "", "", true);
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager RSS");
                    AddModuleToTab(t, moduleDefId, "", "", true);
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager List");
                    AddModuleToTab(t, moduleDefId, "", "", true);
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager Article");
                    AddModuleToTab(t, moduleDefId, "", "", true);

                    // Storing the new TabID in the DisplayOrder slot is what lets the first lookup
                    // of the next call find this page and skip the rebuild.
                    settings.SetDisplayOrder(t.TabID);
                    // Each block saves right after its own page is made. A failure in a later
                    // block therefore does not lose ids that were already written.
                    settings.UpdateSettings();
                }
                #endregion

                #region Site Management
                // The Site Management page id lives in the ParentId slot and is handled the same
                // way as the page above.
                t0 = tc.GetTab(Convert.ToInt32(settings.GetParentId()), pid, false);
                if (t0 == null)
                {
                    // Only a page named exactly "Site Management" is removed here. Pages with
                    // other names are not touched.
                    t0 = tc.GetTabByName("Site Management", pid);
                    if (t0 != null)
                        tc.DeleteTab(t0.TabID, pid);

                    // The layout, visibility and three permission entries match the Content
                    // Manager page; only the name, title and description differ.
                    t0 = new TabInfo();
                    t0.PortalID = pid;
                    t0.ParentId = Null.NullInteger;
                    t0.IconFile = "";
                    t0.Url = "";
                    t0.IsDeleted = false;
                    t0.IsSuperTab = false;
                    t0.IsVisible = false;
                    t0.DisableLink = false;
                    t0.TabName = "Site Management";
                    t0.Title = "Site Management";
                    t0.Description = "Manage Pages & Modules";
                    t0.KeyWords = "GalvaRio, Science, Pelreren, Content Manager, Products & Services, Events, News";

                    // Add host (superuser) permissions
                    hostPermission = new TabPermissionInfo();
                    hostPermission.PermissionID = deployID;
                    hostPermission.PermissionKey = "ADD";
                    hostPermission.PermissionName = "Add";
                    hostPermission.AllowAccess = true;
                    hostPermission.RoleID = Int32.Parse("-2");
                    t0.TabPermissions.Add(hostPermission);

                    // Add Admin permissions
                    adminPermission = new TabPermissionInfo();
                    adminPermission.PermissionID = deployID;
                    adminPermission.PermissionKey = "ADD";
                    adminPermission.PermissionName = "Add";
                    adminPermission.AllowAccess = true;
                    adminPermission.RoleID = Int32.Parse(PortalSettings.Current.AdministratorRoleId.ToString());
                    t0.TabPermissions.Add(adminPermission);

                    // Add View only permissions
                    viewPermission = new TabPermissionInfo();
                    viewPermission.PermissionID = manageID;
                    viewPermission.PermissionKey = "VIEW";
                    viewPermission.PermissionName = "View";
                    viewPermission.AllowAccess = true;
                    viewPermission.RoleID = Int32.Parse(PortalSettings.Current.AdministratorRoleId.ToString());
                    t0.TabPermissions.Add(viewPermission);

                    tc.AddTab(t0);

                    // This page gets Article first, then Category List, Tags, Special List and
                    // RSS, and no List instance.
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager Article");
                    AddModuleToTab(t0, moduleDefId, "", "", true);
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Category List");
                    AddModuleToTab(t0, moduleDefId, "", "", true);
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager Tags");
                    AddModuleToTab(t0, moduleDefId, "", "", true);
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager Special List");
                    AddModuleToTab(t0, moduleDefId, "", "", true);
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager RSS");
                    AddModuleToTab(t0, moduleDefId, "", "", true);

                    // Saving the id in the ParentId slot makes the Site Management lookup succeed
                    // on the next call.
                    settings.SetParentId(t0.TabID);
                    settings.UpdateSettings();
                }
                #endregion

                // The Tags page id lives in the ContainerId slot. For example, if the slot holds
                // 57 and page 57 was deleted, GetTab returns null. Any old "Tags" page is then
                // deleted, a new page gets an id such as 83, and SetContainerId(83) is saved. On
                // the next call GetTab(83) finds the page and this block is skipped.
                t1 = tc.GetTab(Convert.ToInt32(settings.GetContainerId()), pid, false);
                if (t1 == null)
                {
                    t1 = tc.GetTabByName("Tags", pid);
                    if (t1 != null)
                        tc.DeleteTab(t1.TabID, pid);

                    // Unlike the first two pages, this one has an empty description and keywords.
                    // Its permissions are the same three entries.
                    t1 = new TabInfo();
                    t1.PortalID = pid;
                    t1.ParentId = Null.NullInteger;
                    t1.IconFile = "";
                    t1.Url = "";
                    t1.IsDeleted = false;
                    t1.IsSuperTab = false;
                    t1.IsVisible = false;
                    t1.DisableLink = false;
                    t1.TabName = "Tags";
                    t1.Title = "Tags";
                    t1.Description = "";
                    t1.KeyWords = "";

                    // Add host (superuser) permissions
                    hostPermission = new TabPermissionInfo();
                    hostPermission.PermissionID = deployID;
                    hostPermission.PermissionKey = "ADD";
                    hostPermission.PermissionName = "Add";
                    hostPermission.AllowAccess = true;
                    hostPermission.RoleID = Int32.Parse("-2");
                    t1.TabPermissions.Add(hostPermission);

                    // Add Admin permissions
                    adminPermission = new TabPermissionInfo();
                    adminPermission.PermissionID = deployID;
                    adminPermission.PermissionKey = "ADD";
                    adminPermission.PermissionName = "Add";
                    adminPermission.AllowAccess = true;
                    adminPermission.RoleID = Int32.Parse(PortalSettings.Current.AdministratorRoleId.ToString());
                    t1.TabPermissions.Add(adminPermission);

                    // Add View only permissions
                    viewPermission = new TabPermissionInfo();
                    viewPermission.PermissionID = manageID;
                    viewPermission.PermissionKey = "VIEW";
                    viewPermission.PermissionName = "View";
                    viewPermission.AllowAccess = true;
                    viewPermission.RoleID = Int32.Parse(PortalSettings.Current.AdministratorRoleId.ToString());
                    t1.TabPermissions.Add(viewPermission);

                    tc.AddTab(t1);

                    // The Tags page holds a single List instance.
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager List");
                    AddModuleToTab(t1, moduleDefId, "", "", true);

                    // Without this write, the next call would find the old id unresolved again,
                    // delete this "Tags" page by name and build yet another one.
                    settings.SetContainerId(t1.TabID);
                    settings.UpdateSettings();
                }

                // The RSS page id lives in the ModuleOrder slot and follows the same check,
                // delete, build and save steps.
                t2 = tc.GetTab(Convert.ToInt32(settings.GetModuleOrder()), pid, false);
                if (t2 == null)
                {
                    // Deleting by name here removes a page called "RSS" whether or not this code
                    // created it.
                    t2 = tc.GetTabByName("RSS", pid);
                    if (t2 != null)
                        tc.DeleteTab(t2.TabID, pid);

                    t2 = new TabInfo();
                    t2.PortalID = pid;
                    t2.ParentId = Null.NullInteger;
                    t2.IconFile = "";
                    t2.Url = "";
                    t2.IsDeleted = false;
                    t2.IsSuperTab = false;
                    t2.IsVisible = false;
                    t2.DisableLink = false;
                    t2.TabName = "RSS";
                    t2.Title = "RSS";
                    t2.Description = "";
                    t2.KeyWords = "";

                    // Add host (superuser) permissions
                    hostPermission = new TabPermissionInfo();
                    hostPermission.PermissionID = deployID;
                    hostPermission.PermissionKey = "ADD";
                    hostPermission.PermissionName = "Add";
                    hostPermission.AllowAccess = true;
                    hostPermission.RoleID = Int32.Parse("-2");
                    t2.TabPermissions.Add(hostPermission);

                    // Add Admin permissions
                    adminPermission = new TabPermissionInfo();
                    adminPermission.PermissionID = deployID;
                    adminPermission.PermissionKey = "ADD";
                    adminPermission.PermissionName = "Add";
                    adminPermission.AllowAccess = true;
                    adminPermission.RoleID = Int32.Parse(PortalSettings.Current.AdministratorRoleId.ToString());
                    t2.TabPermissions.Add(adminPermission);

                    // Add View only permissions
                    viewPermission = new TabPermissionInfo();
                    viewPermission.PermissionID = manageID;
                    viewPermission.PermissionKey = "VIEW";
                    viewPermission.PermissionName = "View";
                    viewPermission.AllowAccess = true;
                    viewPermission.RoleID = Int32.Parse(PortalSettings.Current.AdministratorRoleId.ToString());
                    t2.TabPermissions.Add(viewPermission);

                    tc.AddTab(t2);

                    // The RSS page holds a single RSS instance.
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager RSS");
                    AddModuleToTab(t2, moduleDefId, "", "", true);

                    // ModuleOrder now holds the RSS page id, which the next call reads back
                    // through GetModuleOrder.
                    settings.SetModuleOrder(t2.TabID);
                    settings.UpdateSettings();
                }

                // The Search page id lives in the PaneIndex slot. This is the last page checked,
                // so it is also the first one skipped when an earlier block throws.
                t3 = tc.GetTab(Convert.ToInt32(settings.GetPaneIndex()), pid, false);
                if (t3 == null)
                {
                    // Any page named "Search" in portal pid is deleted before the new one is
                    // added.
                    t3 = tc.GetTabByName("Search", pid);
                    if (t3 != null)
                        tc.DeleteTab(t3.TabID, pid);

                    t3 = new TabInfo();
                    t3.PortalID = pid;
                    t3.ParentId = Null.NullInteger;
                    t3.IconFile = "";
                    t3.Url = "";
                    t3.IsDeleted = false;
                    t3.IsSuperTab = false;
                    t3.IsVisible = false;
                    t3.DisableLink = false;
                    t3.TabName = "Search";
                    t3.Title = "Search";
                    t3.Description = "";
                    t3.KeyWords = "";

                    // Add host (superuser) permissions
                    hostPermission = new TabPermissionInfo();
                    hostPermission.PermissionID = deployID;
                    hostPermission.PermissionKey = "ADD";
                    hostPermission.PermissionName = "Add";
                    hostPermission.AllowAccess = true;
                    hostPermission.RoleID = Int32.Parse("-2");
                    t3.TabPermissions.Add(hostPermission);

                    // Add Admin permissions
                    adminPermission = new TabPermissionInfo();
                    adminPermission.PermissionID = deployID;
                    adminPermission.PermissionKey = "ADD";
                    adminPermission.PermissionName = "Add";
                    adminPermission.AllowAccess = true;
                    adminPermission.RoleID = Int32.Parse(PortalSettings.Current.AdministratorRoleId.ToString());
                    t3.TabPermissions.Add(adminPermission);

                    // Add View only permissions
                    viewPermission = new TabPermissionInfo();
                    viewPermission.PermissionID = manageID;
                    viewPermission.PermissionKey = "VIEW";
                    viewPermission.PermissionName = "View";
                    viewPermission.AllowAccess = true;
                    viewPermission.RoleID = Int32.Parse(PortalSettings.Current.AdministratorRoleId.ToString());
                    t3.TabPermissions.Add(viewPermission);

                    tc.AddTab(t3);

                    // The Search page holds a single List instance, the same definition used on
                    // the Tags page.
                    moduleDefId = GetModuleDefinitionId("GalvaRio.ContentManager", "Content Manager List");
                    AddModuleToTab(t3, moduleDefId, "", "", true);

                    // After this save, all five slots hold ids of existing pages, unless an
                    // exception ended the run in an earlier block.
                    settings.SetPaneIndex(t3.TabID);
                    settings.UpdateSettings();
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
