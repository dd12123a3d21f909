/*
 * Decides whether the current user may view, add, edit, delete, list, manage, administer or
 * publish a content type or its items, and loads and saves the per-type permission rows those
 * decisions use. Each check first lets members of the Administrators role through. Otherwise it
 * asks PortalSecurity whether the user is in the roles that the type's permission collection
 * yields for one or more permission keys. Reads go through a per-portal cached dictionary of
 * collections keyed by type ID, which the data provider fills on a cache miss; types missing from
 * it are loaded directly. Saving compares the stored collection with the new one, and only when
 * they differ does it replace every row for the type and write an audit entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Web.Caching;

using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security;
using DotNetNuke.Services.Localization;
using DotNetNuke.Services.Exceptions;

using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components;

using Cms.Auditing;
using Cms.Caching;

namespace GalvaRio.ContentManager.Components.Security
{
    public class ContentTypePermissionProvider
    {

        #region Constants

        /// <summary>
        /// Permission keys passed to ContentTypePermissionCollection.ToString to pick out the roles
        /// for one permission; keys ending in TYPE govern the type itself.
        /// </summary>
        private const string DEFAULT_DOCKETTYPE_VIEW_PERMISSIONS = "VIEWTYPE";
        private const string DEFAULT_DOCKETTYPE_EDIT_PERMISSIONS = "EDITTYPE";
        private const string DEFAULT_DOCKETTYPE_ADD_PERMISSIONS = "ADDTYPE";
        private const string DEFAULT_DOCKETTYPE_DELETE_PERMISSIONS = "DELETETYPE";
        /// <summary>
        /// The moderated and manage-settings keys reuse EDITTYPE, so any check built on them passes
        /// for exactly the roles that hold edit permission on the type.
        /// </summary>
        private const string DEFAULT_DOCKETTYPE_MODERATED_PERMISSIONS = "EDITTYPE";
        private const string DEFAULT_DOCKETTYPE_MANAGESETTINGS_PERMISSIONS = "EDITTYPE";

        /// <summary>
        /// Keys ending in TYPEITEM govern items of a type; moderated and manage-settings here reuse
        /// EDITTYPEITEM in the same way.
        /// </summary>
        private const string DEFAULT_DOCKETTYPE_LISTVIEW_PERMISSIONS = "VIEWTYPELIST";
        private const string DEFAULT_DOCKETTYPE_CONTENTTYPE_VIEW_PERMISSIONS = "VIEWTYPEITEM";
        private const string DEFAULT_DOCKETTYPE_CONTENTTYPE_EDIT_PERMISSIONS = "EDITTYPEITEM";
        private const string DEFAULT_DOCKETTYPE_CONTENTTYPE_ADD_PERMISSIONS = "ADDTYPEITEM";
        private const string DEFAULT_DOCKETTYPE_CONTENTTYPE_DELETE_PERMISSIONS = "DELETETYPEITEM";
        private const string DEFAULT_DOCKETTYPE_CONTENTTYPE_MODERATED_PERMISSIONS = "EDITTYPEITEM";
        private const string DEFAULT_DOCKETTYPE_CONTENTTYPE_MANAGESETTINGS_PERMISSIONS = "EDITTYPEITEM";


        #endregion

        #region Private Member Variables

        /// <summary>
        /// Obtained once when the instance is constructed and used for every database read and
        /// write below.
        /// </summary>
        private readonly DataProvider _dataProvider = DataProvider.Instance();

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the global resource file whatever the instance, so derived classes must override
        /// it to use their own.
        /// </summary>
        public virtual string LocalResourceFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Localization.GlobalResourceFile; }
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Each call creates a new instance by reflection and stores it in DataCache under the
        /// type's full name, replacing any earlier entry. Type.GetType is called with throwOnError
        /// and ignoreCase both true, so a name that cannot be resolved throws instead of returning
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ContentTypePermissionProvider Instance()
        {
            Type objType = Type.GetType("GalvaRio.ContentManager.Components.Security.ContentTypePermissionProvider", true, true);
            ContentTypePermissionProvider objContentTypePermissionProvider = (ContentTypePermissionProvider)Activator.CreateInstance(objType);
            DataCache.SetCache(objType.FullName, objContentTypePermissionProvider);
            return objContentTypePermissionProvider;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Dictionary<int, ContentTypePermissionCollection> GetPermissionsByPortalCachedItem(int PortalID)
        {
            // One cache entry per portal, for example portal 3 gives the key
            // "ContentType_Permissions3".
            string strKey = string.Format("ContentType_Permissions{0}", PortalID);
            // On a cache miss CBO.GetCachedObject runs GetPermissionsByPortalCallBack with
            // PortalID as its only parameter, then caches the result with a timeout value of 20
            // and high priority.
            return CBO.GetCachedObject<Dictionary<int, ContentTypePermissionCollection>>(
                new CacheItemArgs(
                    strKey,
                    20,
                    CacheItemPriority.High,
                    PortalID),
                new CacheItemExpiredCallback(GetPermissionsByPortalCallBack));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private object GetPermissionsByPortalCallBack(CacheItemArgs cacheItemArgs)
        {
            // ParamList[0] is the PortalID passed in by GetPermissionsByPortalCachedItem, so the
            // two must stay in step.
            int PortalID = (int)cacheItemArgs.ParamList[0];
            var dr = _dataProvider.GetContentTypePermissionsByPortal(PortalID);
            var objContentTypePermissions = new Dictionary<int, ContentTypePermissionCollection>();
            ContentTypePermissionInfo objContentTypePermissionInfo = null;

            try
            {
                // Groups rows by TypeID; for example, rows with TypeIDs 5, 5 and 7 give {5: two
                // entries, 7: one entry}.
                while (dr.Read())
                {
                    objContentTypePermissionInfo = CBO.FillObject<ContentTypePermissionInfo>(dr, false);
                    // The first row for a type creates its collection; later rows append to it, so
                    // duplicate rows are kept as separate entries.
                    if (objContentTypePermissions.ContainsKey(objContentTypePermissionInfo.TypeID))
                    {
                        objContentTypePermissions[objContentTypePermissionInfo.TypeID].Add(objContentTypePermissionInfo);
                    }
                    else
                    {
                        ContentTypePermissionCollection objContentTypePermissionCollection = new ContentTypePermissionCollection();
                        objContentTypePermissionCollection.Add(objContentTypePermissionInfo);
                        objContentTypePermissions.Add(objContentTypePermissionInfo.TypeID, objContentTypePermissionCollection);
                    }
                }
            }
            catch (Exception exc)
            {
                // A failure while reading is logged rather than rethrown, so the returned
                // dictionary holds only the rows read before the failure.
                Exceptions.LogException(exc);
            }
            finally
            {
                // The reader is closed whether or not reading succeeded.
                CBO.CloseDataReader(dr, true);
            }
            return objContentTypePermissions;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanViewContentType(ContentTypeInfo objContentType)
        {
            // Administrators short-circuit the role test. ContentTypePermissions is dereferenced
            // for everyone else, so it must not be null here.
            return PortalSecurity.IsInRole("Administrators") ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_VIEW_PERMISSIONS));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanAddContentType(ContentTypeInfo objContentType)
        {
            return PortalSecurity.IsInRole("Administrators") ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_ADD_PERMISSIONS));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanEditContentType(ContentTypeInfo objContentType)
        {
            return PortalSecurity.IsInRole("Administrators") ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_EDIT_PERMISSIONS));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanDeleteContentType(ContentTypeInfo objContentType)
        {
            return PortalSecurity.IsInRole("Administrators") ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_DELETE_PERMISSIONS));
        }


        /// <summary>
        /// Passes for holders of the list-view, view or edit key on the type; any one of them is
        /// enough.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanViewContentTypeList(ContentTypeInfo objContentType)
        {

            if (PortalSecurity.IsInRole("Administrators") ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_LISTVIEW_PERMISSIONS)) ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_VIEW_PERMISSIONS)) ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_EDIT_PERMISSIONS)))
            {

                return true;
            }


            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanManageContentType(ContentTypeInfo objContentType)
        {

            if (PortalSecurity.IsInRole("Administrators"))
            {
                return true;
            }

            // All three tests must pass: edit on the type (the manage-settings key), edit on its
            // items, and view on the type. For example, a role with EDITTYPE and VIEWTYPE but not
            // EDITTYPEITEM is refused.
            if (PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_MANAGESETTINGS_PERMISSIONS)))
            {
                if (PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_CONTENTTYPE_EDIT_PERMISSIONS)))
                {
                    if (PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_VIEW_PERMISSIONS)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanAddContentTypeItem(ContentTypeInfo objContentType)
        {
            return PortalSecurity.IsInRole("Administrators") ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_CONTENTTYPE_ADD_PERMISSIONS));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanEditContentTypeItem(ContentTypeInfo objContentType)
        {
            return PortalSecurity.IsInRole("Administrators") ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_CONTENTTYPE_EDIT_PERMISSIONS));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanDeleteContentTypeItem(ContentTypeInfo objContentType)
        {
            return PortalSecurity.IsInRole("Administrators") ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_CONTENTTYPE_DELETE_PERMISSIONS));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanViewContentTypeItem(ContentTypeInfo objContentType)
        {
            return PortalSecurity.IsInRole("Administrators") ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_CONTENTTYPE_VIEW_PERMISSIONS));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanEditContentTypeList(ContentTypeInfo objContentType)
        {
            // Uses the same key as CanEditContentType, so the two always agree.
            return PortalSecurity.IsInRole("Administrators") ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_EDIT_PERMISSIONS));
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanAdministerContentType(ContentTypeInfo objContentType)
        {

            // Any one of edit on the type, edit on its items (the item manage-settings key) or
            // delete on the type is enough.
            if (PortalSecurity.IsInRole("Administrators") ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_MANAGESETTINGS_PERMISSIONS)) ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_CONTENTTYPE_MANAGESETTINGS_PERMISSIONS)) ||
                PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_DELETE_PERMISSIONS)))
            {

                return true;
            }

            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual bool CanPublishContentType(ContentTypeInfo objContentType)
        {

            if (PortalSecurity.IsInRole("Administrators"))
            {
                return true;
            }

            // Because of the shared keys this requires EDITTYPE, EDITTYPEITEM and VIEWTYPE, the
            // same three tests as CanManageContentType.
            if (PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_MODERATED_PERMISSIONS)))
            {
                if (PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_CONTENTTYPE_MODERATED_PERMISSIONS)))
                {
                    if (PortalSecurity.IsInRoles(objContentType.ContentTypePermissions.ToString(DEFAULT_DOCKETTYPE_VIEW_PERMISSIONS)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region Public ContentTypePermissions Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DeleteContentTypePermissionsByUser(UserInfo objUser)
        {
            // Rows are deleted before the portal's content-type cache is cleared, so the next read
            // reloads without the removed user.
            _dataProvider.DeleteContentTypePermissionsByUserID(objUser.PortalID, objUser.UserID);
            CacheManager.ClearContentTypeCache(objUser.PortalID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual ContentTypePermissionCollection GetContentTypePermissions(int TypeID, int PortalID)
        {
            bool bFound = false;
            // Served from the per-portal cache, which is loaded from the database on a miss.
            Dictionary<int, ContentTypePermissionCollection> permissions = GetPermissionsByPortalCachedItem(PortalID);
            ContentTypePermissionCollection ctpc = null;
            // A type with no entry in the cached dictionary falls through to a direct database
            // load. That result is not added to the cache, so such types hit the database on every
            // call.
            bFound = permissions.TryGetValue(TypeID, out ctpc);
            if (!bFound)
            {
                // The collection is built from the rows for this type and tagged with TypeID.
                ctpc = new ContentTypePermissionCollection(CBO.FillCollection(_dataProvider.GetContentTypePermissionsByContentTypeID(TypeID, -1), typeof(ContentTypePermissionInfo)), TypeID);
            }

            return ctpc;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDataReader GetContentTypePermissions()
        {
            return _dataProvider.GetContentTypePermissions();
        }


        /// <summary>
        /// Unlike the Can* checks, this has no Administrators bypass and tests only the roles for
        /// the given key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool HasobjContentTypePermission(ContentTypePermissionCollection objobjContentTypePermissions, string permissionKey)
        {

            return PortalSecurity.IsInRoles(objobjContentTypePermissions.ToString(permissionKey));

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SaveContentTypePermissions(ContentTypeInfo objContentType)
        {

            // The current state comes from the cache when present, otherwise from the database, as
            // in GetContentTypePermissions.
            ContentTypePermissionCollection objOldContentTypePermissions = GetContentTypePermissions(objContentType.TypeId, objContentType.PortalID);

            // When the stored and new collections compare equal, nothing is written and no audit
            // entry is made.
            if (!objOldContentTypePermissions.CompareTo(objContentType.ContentTypePermissions))
            {
                // A full replace: every existing row for the type is deleted before the new ones
                // are added, so the new collection becomes the complete set.
                _dataProvider.DeleteContentTypePermissionsByContentTypeID(objContentType.TypeId);

                // A null collection leaves the type with no permission rows after the delete
                // above.
                if (objContentType.ContentTypePermissions != null)
                {
                    foreach (ContentTypePermissionInfo objContentTypePermission in objContentType.ContentTypePermissions)
                    {
                        // Each row records the current user's ID as the user making the change.
                        _dataProvider.AddContentTypePermission(objContentType.TypeId, objContentTypePermission.PermissionID, objContentTypePermission.RoleID, objContentTypePermission.AllowAccess, objContentTypePermission.UserID, UserController.GetCurrentUserInfo().UserID);
                    }
                }

                // One audit entry per save that changed anything, tied to the current portal
                // settings and user.
                AuditLogger.LogContentTypeEvent("CategoryPermissions", objContentType, PortalController.GetCurrentPortalSettings(), UserController.GetCurrentUserInfo().UserID);
            }
        }



        #endregion

    }
}
