using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Security.Permissions;

namespace GalvaRio.ContentManager
{
    /// <summary>The permission checks and lists callers use for an article: a front for ArchivePermissionProvider.</summary>
    public static class ArchivePermissionController
    {
        static ArchivePermissionProvider Provider
        {
            get { return ArchivePermissionProvider.Instance(); }
        }

        public static ArchivePermissionCollection GetArchivePermissions(int arcId, int portalId)
        {
            return Provider.GetArchivePermissionCol(arcId, portalId);
        }

        public static bool HasViewPermission(ArchiveInfo archive)
        {
            return Provider.CanViewArchive(archive);
        }

        public static bool HasManagePermission(ArchiveInfo archive)
        {
            return Provider.CanManageArchive(archive);
        }

        public static bool HasAddPermission(ArchiveInfo archive)
        {
            return Provider.CanEditArchive(archive);
        }
    }

    [Serializable]
    public class ArchivePermissionCollection : CollectionBase
    {
        public ArchivePermissionCollection()
        {
        }

        public ArchivePermissionCollection(ArrayList archivePermissions)
        {
            AddRange(archivePermissions);
        }

        public ArchivePermissionCollection(ArchivePermissionCollection archivePermissions)
        {
            AddRange(archivePermissions);
        }

        public ArchivePermissionCollection(ArrayList archivePermissions, int arcId)
        {
            foreach (ArchivePermissionInfo permission in archivePermissions)
            {
                if (permission.ArcID == arcId)
                    Add(permission);
            }
        }

        public int Add(ArchivePermissionInfo value)
        {
            return List.Add(value);
        }

        public void AddRange(ArrayList archivePermissions)
        {
            foreach (ArchivePermissionInfo permission in archivePermissions)
                Add(permission);
        }

        public void AddRange(ArchivePermissionCollection archivePermissions)
        {
            if (archivePermissions == null)
                return;
            foreach (ArchivePermissionInfo permission in archivePermissions)
                Add(permission);
        }

        public bool CompareTo(ArchivePermissionCollection other)
        {
            if (other == null || other.Count != Count)
                return false;
            var mine = this.Cast<ArchivePermissionInfo>().OrderBy(p => p.ArchivePermissionID).ToList();
            var theirs = other.Cast<ArchivePermissionInfo>().OrderBy(p => p.ArchivePermissionID).ToList();
            for (int i = 0; i < mine.Count; i++)
            {
                if (mine[i].ArchivePermissionID != theirs[i].ArchivePermissionID || mine[i].AllowAccess != theirs[i].AllowAccess)
                    return false;
            }
            return true;
        }

        public string ToString(string key)
        {
            return PermissionController.BuildPermissions(List, key);
        }
    }

    public class ArchivePermissionInfo : PermissionInfoBase, IHydratable
    {
        public ArchivePermissionInfo()
        {
            ArchivePermissionID = Null.NullInteger;
            ArcID = Null.NullInteger;
        }

        public ArchivePermissionInfo(PermissionInfo permission) : this()
        {
            ModuleDefID = permission.ModuleDefID;
            PermissionCode = permission.PermissionCode;
            PermissionID = permission.PermissionID;
            PermissionKey = permission.PermissionKey;
            PermissionName = permission.PermissionName;
        }

        [XmlElement("archivepermissionid")]
        public int ArchivePermissionID { get; set; }

        [XmlElement("arcid")]
        public int ArcID { get; set; }

        public void Fill(IDataReader dr)
        {
            FillInternal(dr);
            ArchivePermissionID = Null.SetNullInteger(dr["ArchivePermissionID"]);
            ArcID = Null.SetNullInteger(dr["ArchiveID"]);
        }

        [XmlIgnore]
        public int KeyID
        {
            get { return ArchivePermissionID; }
            set { ArchivePermissionID = value; }
        }
    }
}
