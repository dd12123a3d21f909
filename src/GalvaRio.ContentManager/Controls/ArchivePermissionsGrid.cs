using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Security.Permissions.Controls;

namespace GalvaRio.ContentManager.Controls
{
    /// <summary>The permissions grid of an article (EditArchive): the article permissions by role, kept across postbacks.</summary>
    public class ArchivePermissionsGrid : PermissionsGrid
    {
        private List<PermissionInfoBase> _permissions;

        public int ArcID
        {
            get { return ViewState["ArcID"] == null ? -1 : (int)ViewState["ArcID"]; }
            set
            {
                ViewState["ArcID"] = value;
                ViewState["Permissions"] = null;
                _permissions = null;
            }
        }

        /// <summary>The permissions as the grid shows them (with the user's ticks after a postback).</summary>
        public ArchivePermissionCollection Permissions
        {
            get { return new ArchivePermissionCollection(new ArrayList(PermissionsList)); }
        }

        /// <summary>The article permission definitions (FY_CMS_ARCHIVE).</summary>
        protected override ArrayList GetPermissions()
        {
            return CBO.FillCollection(ArchivePermissionProvider.Instance().GetPermissionsByArchive(), typeof(PermissionInfo));
        }

        protected override List<PermissionInfoBase> PermissionsList
        {
            get
            {
                if (_permissions == null)
                {
                    var saved = ViewState["Permissions"] as string;
                    if (saved == null)
                        _permissions = ArcID < 0 ? new List<PermissionInfoBase>()
                            : ArchivePermissionController.GetArchivePermissions(ArcID, PortalSettings.Current.PortalId).ToList();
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
            PermissionsList.Add(new ArchivePermissionInfo(permission)
            {
                ArcID = ArcID, RoleID = roleId, RoleName = roleName, UserID = userId, DisplayName = displayName, AllowAccess = allowAccess
            });
        }

        protected override object SaveViewState()
        {
            ViewState["Permissions"] = string.Join(";", PermissionsList.Select(p => p.PermissionID + "," + p.RoleID + "," + p.UserID + "," + (p.RoleName ?? "").Replace(",", " ").Replace(";", " ") + "," + p.AllowAccess));
            return base.SaveViewState();
        }
    }
}
