using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Security.Permissions.Controls;

namespace GalvaRio.ContentManager.Controls
{
    /// <summary>The permissions grid of a category (EditCategories): the category permissions by role, kept across postbacks.</summary>
    public class CategoryPermissionsGrid : PermissionsGrid
    {
        private List<PermissionInfoBase> _permissions;

        public int CategoryID
        {
            get { return ViewState["CategoryID"] == null ? -1 : (int)ViewState["CategoryID"]; }
            set
            {
                ViewState["CategoryID"] = value;
                ViewState["Permissions"] = null;
                _permissions = null;
            }
        }

        /// <summary>The permissions as the grid shows them (with the user's ticks after a postback).</summary>
        public CategoryPermissionCollection Permissions
        {
            get { return new CategoryPermissionCollection(new ArrayList(PermissionsList)); }
        }

        protected override ArrayList GetPermissions()
        {
            return CategoryPermissionController.GetCategoryPermissions();
        }

        protected override List<PermissionInfoBase> PermissionsList
        {
            get
            {
                if (_permissions == null)
                {
                    var saved = ViewState["Permissions"] as string;
                    if (saved == null)
                        _permissions = CategoryID < 0 ? new List<PermissionInfoBase>()
                            : CategoryPermissionController.GetCategoryPermissions(CategoryID, PortalSettings.Current.PortalId).ToList();
                    else
                    {
                        _permissions = new List<PermissionInfoBase>();
                        foreach (string entry in saved.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] parts = entry.Split(',');
                            PermissionInfo permission = GetPermissions().Cast<PermissionInfo>().FirstOrDefault(p => p.PermissionID == int.Parse(parts[0]));
                            if (permission != null)
                                AddPermission(permission, int.Parse(parts[1]), parts[3], int.Parse(parts[2]), "", bool.Parse(parts[4]));
                        }
                    }
                }
                return _permissions;
            }
        }

        protected override void AddPermission(PermissionInfo permission, int roleId, string roleName, int userId, string displayName, bool allowAccess)
        {
            PermissionsList.Add(new CategoryPermissionInfo(permission)
            {
                CategoryID = CategoryID, RoleID = roleId, RoleName = roleName, UserID = userId, DisplayName = displayName, AllowAccess = allowAccess
            });
        }

        protected override object SaveViewState()
        {
            ViewState["Permissions"] = string.Join(";", PermissionsList.Select(p => p.PermissionID + "," + p.RoleID + "," + p.UserID + "," + (p.RoleName ?? "").Replace(",", " ").Replace(";", " ") + "," + p.AllowAccess));
            return base.SaveViewState();
        }
    }
}
