using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Security.Permissions.Controls;

namespace GalvaRio.ContentManager.Controls
{
    /// <summary>
    /// A permissions grid over one item's permission entries: they are read when the item is set on a first request, kept in
    /// the view state across postbacks, and changed by the grid's ticks.
    /// </summary>
    public abstract class ItemPermissionsGrid : PermissionsGrid
    {
        private List<PermissionInfoBase> _permissions;
        private int _itemId = -1;

        protected int ItemId
        {
            get { return _itemId; }
            set
            {
                bool otherItem = value != _itemId;
                _itemId = value;
                if (otherItem || _permissions == null || Page == null || !Page.IsPostBack)
                    _permissions = LoadPermissions(value).ToList();
            }
        }

        protected abstract IEnumerable<PermissionInfoBase> LoadPermissions(int itemId);

        protected abstract PermissionInfoBase NewPermission(PermissionInfo permission);

        protected override List<PermissionInfoBase> PermissionsList
        {
            get { return _permissions ?? (_permissions = new List<PermissionInfoBase>()); }
        }

        protected override void AddPermission(PermissionInfo permission, int roleId, string roleName, int userId, string displayName, bool allowAccess)
        {
            PermissionInfoBase entry = NewPermission(permission);
            entry.RoleID = roleId;
            entry.RoleName = roleName;
            entry.UserID = userId;
            entry.DisplayName = displayName;
            entry.AllowAccess = allowAccess;
            PermissionsList.Add(entry);
        }

        protected override object SaveViewState()
        {
            var entries = PermissionsList.Select(p => new object[] { p.PermissionID, p.PermissionCode, p.PermissionKey, p.PermissionName, p.RoleID, p.RoleName, p.UserID, p.DisplayName, p.AllowAccess }).ToArray();
            return new object[] { base.SaveViewState(), _itemId, entries };
        }

        protected override void LoadViewState(object savedState)
        {
            var state = (object[])savedState;
            base.LoadViewState(state[0]);
            _itemId = (int)state[1];
            _permissions = new List<PermissionInfoBase>();
            foreach (object[] e in (object[])state[2])
            {
                PermissionInfoBase entry = NewPermission(new PermissionInfo { PermissionID = (int)e[0], PermissionCode = (string)e[1], PermissionKey = (string)e[2], PermissionName = (string)e[3] });
                entry.RoleID = (int)e[4];
                entry.RoleName = (string)e[5];
                entry.UserID = (int)e[6];
                entry.DisplayName = (string)e[7];
                entry.AllowAccess = (bool)e[8];
                _permissions.Add(entry);
            }
        }
    }

    /// <summary>The permissions grid of a category.</summary>
    public class CategoryPermissionsGrid : ItemPermissionsGrid
    {
        public int CategoryID
        {
            get { return ItemId; }
            set { ItemId = value; }
        }

        public CategoryPermissionCollection Permissions
        {
            get { return new CategoryPermissionCollection(new ArrayList(PermissionsList)); }
        }

        protected override ArrayList GetPermissions()
        {
            return CategoryPermissionController.GetCategoryPermissions();
        }

        protected override IEnumerable<PermissionInfoBase> LoadPermissions(int itemId)
        {
            return CategoryPermissionController.GetCategoryPermissions(itemId, PortalSettings.Current.PortalId).Cast<PermissionInfoBase>();
        }

        protected override PermissionInfoBase NewPermission(PermissionInfo permission)
        {
            return new CategoryPermissionInfo(permission) { CategoryID = CategoryID };
        }
    }

    /// <summary>The permissions grid of an article.</summary>
    public class ArchivePermissionsGrid : ItemPermissionsGrid
    {
        public int ArcID
        {
            get { return ItemId; }
            set { ItemId = value; }
        }

        public ArchivePermissionCollection Permissions
        {
            get { return new ArchivePermissionCollection(new ArrayList(PermissionsList)); }
        }

        protected override ArrayList GetPermissions()
        {
            return CBO.FillCollection(ArchivePermissionProvider.Instance().GetPermissionsByArchive(), typeof(PermissionInfo));
        }

        protected override IEnumerable<PermissionInfoBase> LoadPermissions(int itemId)
        {
            return ArchivePermissionController.GetArchivePermissions(itemId, PortalSettings.Current.PortalId).Cast<PermissionInfoBase>();
        }

        protected override PermissionInfoBase NewPermission(PermissionInfo permission)
        {
            return new ArchivePermissionInfo(permission) { ArcID = ArcID };
        }
    }

    /// <summary>The permissions grid of a content type.</summary>
    public class TypePermissionsGrid : ItemPermissionsGrid
    {
        public int ContentTypeID
        {
            get { return ItemId; }
            set { ItemId = value; }
        }

        public ContentTypePermissionCollection Permissions
        {
            get { return new ContentTypePermissionCollection(new ArrayList(PermissionsList)); }
        }

        protected override ArrayList GetPermissions()
        {
            return ContentTypePermissionController.GetContentTypePermissions();
        }

        protected override IEnumerable<PermissionInfoBase> LoadPermissions(int itemId)
        {
            return ContentTypePermissionController.GetContentTypePermissions(itemId, PortalSettings.Current.PortalId).Cast<PermissionInfoBase>();
        }

        protected override PermissionInfoBase NewPermission(PermissionInfo permission)
        {
            return new ContentTypePermissionInfo(permission) { TypeID = ContentTypeID };
        }
    }
}
