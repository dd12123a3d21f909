// Stand-in for DotNetNuke.Security.Permissions (DotNetNuke.dll): DNN's permission list, the tab/module/folder
// permission collections, and the checks, answered from the current user: host and administrators have every
// permission, VIEW is granted to all, other keys by the allowed roles/users of the collection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Security.Permissions
{
    public class PermissionInfo : Entities.BaseEntityInfo
    {
        public int ModuleDefID { get; set; }
        public string PermissionCode { get; set; }
        public int PermissionID { get; set; }
        public string PermissionKey { get; set; }
        public string PermissionName { get; set; }
    }

    public class PermissionInfoBase : PermissionInfo
    {
        public PermissionInfoBase() { RoleID = -4; UserID = Null.NullInteger; }
        public bool AllowAccess { get; set; }
        public int RoleID { get; set; }
        public string RoleName { get; set; }
        public int UserID { get; set; }
        public string Username { get; set; }
        public string DisplayName { get; set; }

        protected void FillInternal(IDataReader dr)
        {
            for (int i = 0; i < dr.FieldCount; i++)
            {
                object v = dr.GetValue(i);
                if (v == DBNull.Value) continue;
                switch (dr.GetName(i).ToLowerInvariant())
                {
                    case "permissionid": PermissionID = Convert.ToInt32(v); break;
                    case "permissioncode": PermissionCode = v.ToString(); break;
                    case "permissionkey": PermissionKey = v.ToString(); break;
                    case "permissionname": PermissionName = v.ToString(); break;
                    case "moduledefid": ModuleDefID = Convert.ToInt32(v); break;
                    case "allowaccess": AllowAccess = Convert.ToBoolean(v); break;
                    case "roleid": RoleID = Convert.ToInt32(v); break;
                    case "rolename": RoleName = v.ToString(); break;
                    case "userid": UserID = Convert.ToInt32(v); break;
                    case "username": Username = v.ToString(); break;
                    case "displayname": DisplayName = v.ToString(); break;
                }
            }
            if (RoleName == null) RoleName = StandIn.Store.RoleName(RoleID);
        }

        // does this entry grant (or deny) the key to the user?
        internal bool Covers(UserInfo user, string key)
        {
            if (!string.Equals(PermissionKey, key, StringComparison.OrdinalIgnoreCase)) return false;
            if (UserID >= 0) return UserID == user.UserID;
            return user.IsInRole(RoleName ?? StandIn.Store.RoleName(RoleID));
        }
    }

    public class TabPermissionInfo : PermissionInfoBase { public int TabID { get; set; } public int TabPermissionID { get; set; } }
    public class ModulePermissionInfo : PermissionInfoBase { public int ModuleID { get; set; } public int ModulePermissionID { get; set; } }

    public class FolderPermissionInfo : PermissionInfoBase
    {
        public FolderPermissionInfo() { }
        public FolderPermissionInfo(PermissionInfo permission)
        {
            ModuleDefID = permission.ModuleDefID; PermissionCode = permission.PermissionCode; PermissionID = permission.PermissionID;
            PermissionKey = permission.PermissionKey; PermissionName = permission.PermissionName;
        }
        public int FolderID { get; set; }
        public string FolderPath { get; set; }
    }

    public class PermissionCollection<T> : CollectionBase where T : PermissionInfoBase
    {
        public T this[int index] { get { return (T)List[index]; } set { List[index] = value; } }
        public int Add(T value) { return List.Add(value); }
        public List<PermissionInfoBase> ToList() { return List.Cast<PermissionInfoBase>().ToList(); }
        public string ToString(string key) { return PermissionController.BuildPermissions(List, key); }
        internal bool Grants(UserInfo user, string key)
        {
            var entries = List.Cast<T>().Where(p => p.Covers(user, key)).ToList();
            return entries.Any(p => p.AllowAccess) && !entries.Any(p => !p.AllowAccess);
        }
    }

    public class TabPermissionCollection : PermissionCollection<TabPermissionInfo> { }
    public class ModulePermissionCollection : PermissionCollection<ModulePermissionInfo> { }
    public class FolderPermissionCollection : PermissionCollection<FolderPermissionInfo> { }

    public class PermissionController
    {
        /// <summary>
        /// This stub has a fixed list of six definitions. DNN loads its permission definitions from
        /// the database, where there are more than these.
        /// </summary>
        static readonly List<PermissionInfo> All = new List<PermissionInfo>
        {
            new PermissionInfo { PermissionID = 1, PermissionCode = "SYSTEM_MODULE_DEFINITION", PermissionKey = "VIEW", PermissionName = "View", ModuleDefID = -1 },
            new PermissionInfo { PermissionID = 2, PermissionCode = "SYSTEM_MODULE_DEFINITION", PermissionKey = "EDIT", PermissionName = "Edit", ModuleDefID = -1 },
            new PermissionInfo { PermissionID = 3, PermissionCode = "SYSTEM_TAB", PermissionKey = "VIEW", PermissionName = "View Tab", ModuleDefID = -1 },
            new PermissionInfo { PermissionID = 4, PermissionCode = "SYSTEM_TAB", PermissionKey = "EDIT", PermissionName = "Edit Tab", ModuleDefID = -1 },
            new PermissionInfo { PermissionID = 5, PermissionCode = "SYSTEM_FOLDER", PermissionKey = "READ", PermissionName = "View Folder", ModuleDefID = -1 },
            new PermissionInfo { PermissionID = 6, PermissionCode = "SYSTEM_FOLDER", PermissionKey = "WRITE", PermissionName = "Write to Folder", ModuleDefID = -1 },
        };

        public ArrayList GetPermissionByCodeAndKey(string permissionCode, string permissionKey)
        {
            return new ArrayList(All.Where(p => (permissionCode == null || p.PermissionCode == permissionCode) && (permissionKey == null || p.PermissionKey == permissionKey)).ToList());
        }

        public static ArrayList GetPermissionsByFolder()
        {
            return new PermissionController().GetPermissionByCodeAndKey("SYSTEM_FOLDER", null);
        }

        // DNN's permission string: allowed role names and [userId]s, denied ones with a leading "!", each followed by ';'
        public static string BuildPermissions(IList permissions, string permissionKey)
        {
            var allowed = new StringBuilder(";");
            var denied = new StringBuilder();
            foreach (PermissionInfoBase p in permissions)
            {
                if (!string.Equals(p.PermissionKey, permissionKey, StringComparison.OrdinalIgnoreCase)) continue;
                string item = p.UserID >= 0 ? "[" + p.UserID + "]" : (p.RoleName ?? StandIn.Store.RoleName(p.RoleID));
                if (p.AllowAccess) allowed.Append(item + ";"); else denied.Append("!" + item + ";");
            }
            return denied.ToString() + allowed;
        }
    }

    public class TabPermissionController
    {
        public static TabPermissionCollection GetTabPermissions(int tabId, int portalId)
        {
            var tab = Entities.Tabs.TabController.Instance.GetTab(tabId);
            return tab == null ? new TabPermissionCollection() : tab.TabPermissions;
        }

        public static bool HasTabPermission(string permissionKey)
        {
            var settings = PortalSettings.Current;
            return HasTabPermission(settings == null || settings.ActiveTab == null ? new TabPermissionCollection() : settings.ActiveTab.TabPermissions, permissionKey);
        }

        public static bool HasTabPermission(TabPermissionCollection permissions, string permissionKey)
        {
            return Grants(permissions.Grants, permissionKey);
        }

        /// <summary>
        /// In this stub a VIEW key passes for every user, whatever the collection holds. DNN checks
        /// VIEW against the collection's allowed and denied roles like any other key.
        /// </summary>
        internal static bool Grants(Func<UserInfo, string, bool> collection, string key)
        {
            var user = UserController.GetCurrentUserInfo();
            var settings = PortalSettings.Current;
            if (user.IsSuperUser || (settings != null && user.IsInRole(settings.AdministratorRoleName))) return true;
            return string.Equals(key, "VIEW", StringComparison.OrdinalIgnoreCase) || collection(user, key);
        }
    }

    public class ModulePermissionController
    {
        public static bool HasModulePermission(ModulePermissionCollection permissions, string permissionKey)
        {
            return TabPermissionController.Grants(permissions.Grants, permissionKey);
        }
    }

    public class FolderPermissionController
    {
        /// <summary>
        /// This method does nothing in this stub, so folder permissions are never stored. DNN
        /// writes the folder's permissions to the database.
        /// </summary>
        public static void SaveFolderPermissions(Services.FileSystem.FolderInfo folder) { }

        public static bool HasFolderPermission(FolderPermissionCollection permissions, string permissionKey)
        {
            return TabPermissionController.Grants(permissions.Grants, permissionKey);
        }
    }
}
