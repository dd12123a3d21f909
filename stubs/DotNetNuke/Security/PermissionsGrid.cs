// Stand-in for DotNetNuke.Security.Permissions.Controls.PermissionsGrid (DotNetNuke.dll): the base of the
// module's permission grids. A table of roles (All Users, Unauthenticated Users and the portal's roles) by
// the permissions GetPermissions gives, a check box where PermissionsList allows the permission to the
// role; on postback each changed box calls UpdatePermission, which by default removes the role's entries
// for that permission from PermissionsList and, when ticked, calls AddPermission.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.UI;
using DotNetNuke.Security.Roles;
using DotNetNuke.StandIn;

namespace DotNetNuke.Security.Permissions.Controls
{
    public abstract class PermissionsGrid : Control, INamingContainer, IPostBackDataHandler
    {
        protected abstract ArrayList GetPermissions();
        protected abstract List<PermissionInfoBase> PermissionsList { get; }
        protected abstract void AddPermission(PermissionInfo permission, int roleId, string roleName, int userId, string displayName, bool allowAccess);

        protected virtual void UpdatePermission(PermissionInfo permission, int roleId, string roleName, bool allowAccess)
        {
            PermissionsList.RemoveAll(p => p.PermissionID == permission.PermissionID && p.RoleID == roleId && p.UserID < 0);
            if (allowAccess) AddPermission(permission, roleId, roleName, -1, "", true);
        }

        protected IList<RoleInfo> Roles
        {
            get
            {
                lock (Store.Gate)
                    return new[] { new RoleInfo { RoleID = -1, RoleName = "All Users" }, new RoleInfo { RoleID = -3, RoleName = "Unauthenticated Users" } }.Concat(Store.Roles).ToList();
            }
        }

        bool Allowed(PermissionInfo permission, RoleInfo role)
        {
            return PermissionsList.Any(p => p.PermissionID == permission.PermissionID && p.RoleID == role.RoleID && p.UserID < 0 && p.AllowAccess);
        }

        string Box(PermissionInfo permission, RoleInfo role) { return UniqueID + "$p" + permission.PermissionID + "r" + role.RoleID; }

        // the grid takes part in every postback of its page, in an update panel too
        public void RegisterScriptsForAjaxPanel()
        {
            Page.RegisterRequiresPostBack(this);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            if (postCollection[UniqueID] == null) return false;
            foreach (PermissionInfo permission in GetPermissions())
                foreach (var role in Roles)
                {
                    bool ticked = postCollection[Box(permission, role)] != null;
                    if (ticked != Allowed(permission, role)) UpdatePermission(permission, role.RoleID, role.RoleName, ticked);
                }
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void Render(HtmlTextWriter writer)
        {
            var permissions = GetPermissions().Cast<PermissionInfo>().ToList();
            writer.Write("<table id=\"" + ClientID + "\" class=\"dnnPermissionsGrid\"><tr><th></th>");
            foreach (var permission in permissions) writer.Write("<th>" + HttpUtility.HtmlEncode(permission.PermissionName) + "</th>");
            writer.Write("</tr>");
            foreach (var role in Roles)
            {
                writer.Write("<tr><td>" + HttpUtility.HtmlEncode(role.RoleName) + "</td>");
                foreach (var permission in permissions)
                    writer.Write("<td><input type=\"checkbox\" name=\"" + Box(permission, role) + "\"" + (Allowed(permission, role) ? " checked=\"checked\"" : "") + " /></td>");
                writer.Write("</tr>");
            }
            writer.Write("</table><input type=\"hidden\" name=\"" + UniqueID + "\" value=\"1\" />");
        }
    }
}
