/*
 * Holds permission grants on content types and sends permission questions to a provider.
 * ContentTypePermissionInfo carries one grant: the base permission fields plus its own row ID and
 * the type it applies to. It is filled from a data reader. ContentTypePermissionCollection gathers
 * such grants and can filter them to one type or skip duplicates by permission, role and user. The
 * static controller looks up the provider on each call and passes content types to its checks,
 * except for adding a top-level type, which it decides itself by administrator role.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using ContentTypePermissionSorting;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Security.Permissions;
using Microsoft.ApplicationBlocks.Data;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// An untyped CollectionBase list whose typed members cast items to ContentTypePermissionInfo,
    /// so every item must be one for indexing, enumeration and Where to work.
    /// </summary>
    [Serializable]
    public class ContentTypePermissionCollection : CollectionBase
    {
        #region Constructors

        public ContentTypePermissionCollection()
        {
        }

        public ContentTypePermissionCollection(ArrayList typePermissions)
        {
            AddRange(typePermissions);
        }

        public ContentTypePermissionCollection(ContentTypePermissionCollection typePermissions)
        {
            AddRange(typePermissions);
        }

        /// <summary>
        /// Keeps only entries whose TypeID equals TypeId. For example, entries with TypeIDs 3, 5
        /// and 3 filtered by 3 yield two items. Every element of the ArrayList must be a
        /// ContentTypePermissionInfo, or the loop's cast throws.
        /// </summary>
        public ContentTypePermissionCollection(ArrayList typePermissions, int TypeId)
        {
            foreach (ContentTypePermissionInfo typePermission in typePermissions)
            {
                if (typePermission.TypeID == TypeId)
                {
                    Add(typePermission);
                }
            }
        }

        #endregion

        #region Public Properties

        public ContentTypePermissionInfo this[int index]
        {
            get { return (ContentTypePermissionInfo) List[index]; }
            set { List[index] = value; }
        }

        #endregion

        #region Public Methods

        public int Add(ContentTypePermissionInfo value)
        {
            return List.Add(value);
        }

        /// <summary>
        /// When checkForDuplicates is set, an entry that matches an existing one on PermissionID,
        /// UserID and RoleID is skipped and Null.NullInteger is returned instead of an index.
        /// AllowAccess is not compared, so a deny cannot be added beside an allow for the same
        /// triple.
        /// </summary>
        public int Add(ContentTypePermissionInfo value, bool checkForDuplicates)
        {
            int id = Null.NullInteger;

            if (!checkForDuplicates)
            {
                id = Add(value);
            }
            else
            {
                bool isMatch = false;

                foreach (PermissionInfoBase permission in List)
                {
                    if (permission.PermissionID == value.PermissionID && permission.UserID == value.UserID &&
                        permission.RoleID == value.RoleID)
                    {
                        isMatch = true;
                        break;
                    }
                }

                if (!isMatch)
                {
                    id = Add(value);
                }
            }

            return id;
        }

        public void AddRange(ArrayList typePermissions)
        {
            foreach (ContentTypePermissionInfo typePermission in typePermissions)
            {
                Add(typePermission);
            }
        }

        public void AddRange(ContentTypePermissionCollection typePermissions)
        {
            foreach (ContentTypePermissionInfo typePermission in typePermissions)
            {
                Add(typePermission);
            }
        }

        public void AddRange(IEnumerable<ContentTypePermissionInfo> typePermissions)
        {
            foreach (ContentTypePermissionInfo typePermission in typePermissions)
            {
                Add(typePermission);
            }
        }

        /// <summary>
        /// Sorts both this collection and the argument in place by ContentTypePermissionID before
        /// comparing them pair by pair, so both come back reordered. They are equal only if the
        /// counts match and each position has the same ID and AllowAccess.
        /// </summary>
        public bool CompareTo(ContentTypePermissionCollection objTypePermissionCollection)
        {
            if (objTypePermissionCollection.Count != Count)
            {
                return false;
            }

            InnerList.Sort(new ContentTypePermissionIdComparer());
            objTypePermissionCollection.InnerList.Sort(new ContentTypePermissionIdComparer());
            for (int i = 0; i <= Count - 1; i++)
            {
                if (objTypePermissionCollection[i].ContentTypePermissionID != this[i].ContentTypePermissionID ||
                    objTypePermissionCollection[i].AllowAccess != this[i].AllowAccess)
                {
                    return false;
                }
            }

            return true;
        }

        public bool Contains(ContentTypePermissionInfo value)
        {
            return List.Contains(value);
        }

        public int IndexOf(ContentTypePermissionInfo value)
        {
            return List.IndexOf(value);
        }

        public void Insert(int index, ContentTypePermissionInfo value)
        {
            List.Insert(index, value);
        }

        public void Remove(ContentTypePermissionInfo value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// Removes only the first entry matching the permission, role and user triple. The break
        /// ends enumeration right after the removal. If nothing matches, the list is left
        /// unchanged.
        /// </summary>
        public void Remove(int permissionID, int roleID, int userID)
        {
            foreach (PermissionInfoBase permission in List)
            {
                if (permission.PermissionID == permissionID && permission.UserID == userID && permission.RoleID == roleID)
                {
                    List.Remove(permission);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns a new list holding the same item references, so adding to or removing from it
        /// does not change this collection.
        /// </summary>
        public List<PermissionInfoBase> ToList()
        {
            var objList = new List<PermissionInfoBase>();
            foreach (PermissionInfoBase objPermission in List)
            {
                objList.Add(objPermission);
            }

            return objList;
        }

        public string ToString(string key)
        {
            return PermissionController.BuildPermissions(List, key);
        }

        /// <summary>
        /// The result is lazy and reflects the list when it is enumerated. Cast throws if it
        /// reaches an item that is not a ContentTypePermissionInfo.
        /// </summary>
        public IEnumerable<ContentTypePermissionInfo> Where(Func<ContentTypePermissionInfo, bool> predicate)
        {
            return this.Cast<ContentTypePermissionInfo>().Where(predicate);
        }

        #endregion
    }

    /// <summary>
    /// One permission grant on a content type. The base class holds the permission, role, user and
    /// access fields, and this class adds its own row ID and the ID of the type the grant applies
    /// to.
    /// </summary>
    public class ContentTypePermissionInfo : PermissionInfoBase, IHydratable
    {
        #region Private Properties

        private int m_ContentTypePermissionID;
        private int m_TypeID;

        #endregion

        #region Constructors

        /// <summary>
        /// Both IDs start as Null.NullInteger, so a grant not yet saved or attached to a type can
        /// be told apart from one with real IDs.
        /// </summary>
        public ContentTypePermissionInfo()
        {
            m_ContentTypePermissionID = Null.NullInteger;
            m_TypeID = Null.NullInteger;
        }

        /// <summary>
        /// Copies only the permission definition fields. Role, user, access and both IDs stay at
        /// their defaults and must be set by the caller.
        /// </summary>
        public ContentTypePermissionInfo(PermissionInfo permission) : this()
        {
            ModuleDefID = permission.ModuleDefID;
            PermissionCode = permission.PermissionCode;
            PermissionID = permission.PermissionID;
            PermissionKey = permission.PermissionKey;
            PermissionName = permission.PermissionName;
        }

        #endregion

        #region Public Properties

        [XmlElement("contenttypepermissionid")]
        public int ContentTypePermissionID
        {
            get { return m_ContentTypePermissionID; }
            set { m_ContentTypePermissionID = value; }
        }

        [XmlElement("typeid")]
        public int TypeID
        {
            get { return m_TypeID; }
            set { m_TypeID = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// FillInternal reads the base fields first, then the two own columns are read.
        /// Null.SetNullInteger turns a database null into Null.NullInteger. The reader must expose
        /// columns named contenttypepermissionid and typeid.
        /// </summary>
        public void Fill(IDataReader dr)
        {
            FillInternal(dr);

            ContentTypePermissionID = Null.SetNullInteger(dr["contenttypepermissionid"]);
            TypeID = Null.SetNullInteger(dr["typeid"]);
        }

        #endregion

        #region IHydratable Implementation

        /// <summary>
        /// Makes ContentTypePermissionID the hydration key. XmlIgnore keeps it out of XML, since
        /// the same value is already written as contenttypepermissionid.
        /// </summary>
        [XmlIgnore]
        public int KeyID
        {
            get { return ContentTypePermissionID; }
            set { ContentTypePermissionID = value; }
        }

        #endregion
    }

    /// <summary>The permission checks and lists callers use for a content type: a front for ContentTypePermissionProvider.</summary>
    public static class ContentTypePermissionController
    {
        /// <summary>
        /// Calls Instance() on every access instead of keeping the provider in a field.
        /// </summary>
        static Components.Security.ContentTypePermissionProvider Provider
        {
            get { return Components.Security.ContentTypePermissionProvider.Instance(); }
        }

        public static ContentTypePermissionCollection GetContentTypePermissions(int typeId, int portalId)
        {
            return Provider.GetContentTypePermissions(typeId, portalId);
        }

        /// <summary>The permission definitions a content type can grant.</summary>
        public static ArrayList GetContentTypePermissions()
        {
            // Turns each row of the provider's result into a PermissionInfo using CBO.
            return CBO.FillCollection(Provider.GetContentTypePermissions(), typeof(PermissionInfo));
        }

        public static bool CanViewContentType(Components.Business.ContentTypeInfo contentType)
        {
            return Provider.CanViewContentType(contentType);
        }

        public static bool CanEditContentType(Components.Business.ContentTypeInfo contentType)
        {
            return Provider.CanEditContentType(contentType);
        }

        public static bool CanDeleteContentType(Components.Business.ContentTypeInfo contentType)
        {
            return Provider.CanDeleteContentType(contentType);
        }

        public static bool CanManageContentType(Components.Business.ContentTypeInfo contentType)
        {
            return Provider.CanManageContentType(contentType);
        }

        /// <summary>
        /// Whether a child may be added is decided by the provider's CanAddContentType check on the
        /// parent type passed in.
        /// </summary>
        public static bool CanAddChildContentType(Components.Business.ContentTypeInfo contentType)
        {
            return Provider.CanAddContentType(contentType);
        }

        /// <summary>A top-level content type belongs to no type whose permissions could allow it: administrators only.</summary>
        public static bool CanAddContentType()
        {
            var settings = DotNetNuke.Entities.Portals.PortalSettings.Current;
            return DotNetNuke.Security.PortalSecurity.IsInRole(settings.AdministratorRoleName);
        }

        /// <summary>
        /// Managing a type's archives is decided by the provider's item-edit check on that type.
        /// </summary>
        public static bool HasManageArchivesPermission(Components.Business.ContentTypeInfo contentType)
        {
            return Provider.CanEditContentTypeItem(contentType);
        }

        public static bool HasAddArchivePermission(Components.Business.ContentTypeInfo contentType)
        {
            // Adding an archive is decided by the provider's item-add check on the type.
            return Provider.CanAddContentTypeItem(contentType);
        }
    }
}
