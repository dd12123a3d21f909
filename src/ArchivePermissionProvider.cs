/*
 * Answers archive permission questions for the content manager and saves permission changes.
 * Per-archive permission rows are read through the DataProvider and grouped by archive ID into a
 * dictionary held in the DotNetNuke cache. GetArchivePermissionCol reads from that dictionary and
 * falls back to a direct database read when the archive is missing. SaveArchivePermissions
 * rewrites the stored rows, removes the archive from the cached dictionary so later reads go to
 * the database, and writes an audit event. The Can* checks pass a permission key to the archive's
 * collection and test the resulting role string with PortalSecurity.IsInRoles.
 */
using System;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Instrumentation;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.UI.Skins;
using DotNetNuke.Security;
using DotNetNuke.Services.Log.EventLog;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security.Roles;
using DotNetNuke.Modules.Html;
using DotNetNuke.Security.Membership;
using DotNetNuke.Services.Localization;
using GalvaRio.ContentManager;
using DotNetNuke.Web.Client.ClientResourceManagement;
using Cms.Auditing;


namespace GalvaRio.ContentManager
{
	public class ArchivePermissionProvider
	{
	
		#region "Permission Constants"
		
		private const string PERMISSION_View_ARCHIVE = "VIEW";
		private const string PERMISSION_Edit_ARCHIVE = "EDIT";
		private const string PERMISSION_Delete_ARCHIVE = "DELETE";		
		private const string PERMISSION_Admin_ARCHIVE = "EDIT";
		private const string PERMISSION_Manage_ARCHIVE = "EDIT";
		
		#endregion
		
		
		#region "Private Variables"
		
		/// <summary>
		/// Every database read and write in this class goes through this single DataProvider
		/// instance.
		/// </summary>
		private readonly DataProvider _dataProvider = DataProvider.Instance();
		
		
#endregion
		
		#region "Public Properties"
		
		public virtual string LocalResourceFile {
			get { return Localization.GlobalResourceFile; }
		}
		
		#endregion
		
		
		#region "Public Functions"
		
		
		/// <summary>
		/// Builds the provider by reflection from its type name and stores it in DataCache under
		/// the type's full name before returning it.
		/// </summary>
		public static ArchivePermissionProvider Instance()
		{
			Type objType = Type.GetType("GalvaRio.ContentManager.ArchivePermissionProvider", true, true);
			var objProvider = (ArchivePermissionProvider)Activator.CreateInstance(objType);
			DataCache.SetCache(objType.FullName, objProvider);
			return objProvider;
		}
		
		#region "Archive Permission Methods"


		/// <summary>
		/// Gets the cached archive permissions from the database.
		/// </summary>
		internal Dictionary<int, ArchivePermissionCollection> GetCachedArchivePermissions(int intArcId, int intPortalId)
		{

		    // The key joins the archive ID and the portal ID directly, for example archive 7 in
		    // portal 0 gives "ArchivePermissions70".
		    var cacheKey = string.Format("ArchivePermissions{0}{1}", intArcId, intPortalId);

		    // The archive ID is the only item in the parameter list, and the loader reads it back
		    // as ParamList[0]. The loader runs only when the key is not already cached.
		    return CBO.GetCachedObject<Dictionary<int,ArchivePermissionCollection>>(new CacheItemArgs(cacheKey, 1, System.Web.Caching.CacheItemPriority.Normal, intArcId ), GetArchivePermissionsFromDb);
		    
		}

		object GetArchivePermissionsFromDb(CacheItemArgs itemArgs)
		{

			int intArcId = (int)itemArgs.ParamList[0];

			////Fill list with archive specific permissions
			IDataReader dr = _dataProvider.GetArchivePermissionsByArchiveID(intArcId, -1);

			
			// Maps each archive ID to its collection, although all rows come from a query for one
			// archive.
			Dictionary<int, ArchivePermissionCollection> sDict = new Dictionary<int, ArchivePermissionCollection>();
		
			try
			{

			     while (dr.Read())
			     {
					ArchivePermissionInfo objArchivePermission = CBO.FillObject<ArchivePermissionInfo>(dr, false);
					// A new collection is built for every row but is kept only when that row's
					// ArcID has not been seen before.
					ArchivePermissionCollection sColl = new ArchivePermissionCollection();
					sColl.Add(objArchivePermission);
										
					if (!sDict.ContainsKey(objArchivePermission.ArcID))
					{
						sDict.Add(objArchivePermission.ArcID, sColl);
					}
					else
					{
						sDict[objArchivePermission.ArcID].Add(objArchivePermission);
					}
			     }

			}
			catch (Exception exc)
			{
			     // On a read error the exception is logged and the rows read so far are still
			     // returned and cached.
			     Exceptions.LogException(exc);
			}
			finally
			{
			    // Runs on success and on error so the reader is always closed.
			    CBO.CloseDataReader(dr, true);
			}

			return sDict;
		}

		/// <summary>
		/// ToString(key) turns the collection's entries for that key into the role string that
		/// IsInRoles checks against the current user.
		/// </summary>
		public virtual bool CanEditArchive(ArchiveInfo objArchive)
		{
			return PortalSecurity.IsInRoles(objArchive.ArchivePermissions.ToString(PERMISSION_Edit_ARCHIVE));
		}
		
		public virtual bool CanDeleteArchive (ArchiveInfo objArchive)
		{
			return PortalSecurity.IsInRoles(objArchive.ArchivePermissions.ToString(PERMISSION_Delete_ARCHIVE));
		}
		
		public virtual bool CanViewArchive (ArchiveInfo objArchive)
		{
			return PortalSecurity.IsInRoles(objArchive.ArchivePermissions.ToString(PERMISSION_View_ARCHIVE));
		}
		
		public virtual bool CanManageArchive (ArchiveInfo objArchive)
		{
			return PortalSecurity.IsInRoles(objArchive.ArchivePermissions.ToString(PERMISSION_Manage_ARCHIVE));
		}
		
		public virtual bool CanAdminArchive (ArchiveInfo objArchive){
			return PortalSecurity.IsInRoles(objArchive.ArchivePermissions.ToString(PERMISSION_Admin_ARCHIVE));
		}
		
		
		/// <summary>
		/// Removes this user's archive permission rows, scoped to the user's portal.
		/// </summary>
		public virtual void DeleteArchivePermissionsByUser(UserInfo objUser)
		{
			_dataProvider.DeleteArchivePermissionsByUserID(objUser.PortalID, objUser.UserID);
		}


		/// <summary>
		/// Gets the archive permissions, note, uses a cached version per ArchiveID that is updated in SaveArchivePermissions
		/// </summary>
		public virtual ArchivePermissionCollection GetArchivePermissionCol(int ArcID, int portalID)
		{
			bool hasPermissions = false;

			var cachedArchivePermissions = GetCachedArchivePermissions(ArcID, portalID);
			
			ArchivePermissionCollection archivePermissionCollection = null;
			
			// TryGetValue sets hasPermissions to false when the cached dictionary has no entry for
			// this archive.
			hasPermissions = cachedArchivePermissions.TryGetValue(ArcID, out archivePermissionCollection);

			if (!hasPermissions)
			{
				// On a cache miss the rows are read straight from the database, and the result is
				// not stored back in the cache.
				archivePermissionCollection = new ArchivePermissionCollection(CBO.FillCollection(_dataProvider.GetArchivePermissionsByArchiveID(ArcID, -1), typeof(ArchivePermissionInfo)), ArcID);
			}
			
			return archivePermissionCollection;
		}
		
		
		/// <summary>
		/// GetPermissionsByArchive
		/// </summary>
		public System.Data.IDataReader GetPermissionsByArchive()
		{
			return _dataProvider.GetPermissionsByArchive();
		}
		
		
		/// <summary>
		/// Works like the Can* methods but takes any collection and any permission key.
		/// </summary>
		public virtual bool HasArchivePermission(ArchivePermissionCollection objArchivePermissions, string permissionKey)
		{
			return PortalSecurity.IsInRoles( objArchivePermissions.ToString (permissionKey));
		}
		
		
		public virtual void SaveArchivePermissions(ArchiveInfo objArchive)
		{	
		    // When the new permissions equal the current ones, the method returns early with no
		    // delete, no cache change and no audit entry.
		    var currentArchivePermissions = GetArchivePermissionCol(objArchive.ArcId, objArchive.PortalID);
			//No Changes to Archive Permissions

            if (currentArchivePermissions.CompareTo(objArchive.ArchivePermissions))
			{
                return;
			}

            // All existing rows for the archive are deleted before the new set is inserted. If
            // ArchivePermissions is null, the archive is left with no permission rows.
            _dataProvider.DeleteArchivePermissionsByArchiveID(objArchive.ArcId);

            if (objArchive.ArchivePermissions != null)
            {
                foreach (ArchivePermissionInfo objArchivePermission in objArchive.ArchivePermissions)
                {
                    // Each row records the current user's ID as the user who made the change.
                    _dataProvider.AddArchivePermission(objArchive.ArcId, objArchivePermission.PermissionID, objArchivePermission.RoleID, objArchivePermission.AllowAccess, objArchivePermission.UserID, UserController.GetCurrentUserInfo().UserID);
                }
            }


			//update the cache for this archive		
			var cachedArchivePermissions = GetCachedArchivePermissions(objArchive.ArcId, objArchive.PortalID);

            //remove the record for the archive, it will be re-installed when calling function
			cachedArchivePermissions.Remove(objArchive.ArcId);

			// Logged only after the rows and the cache have both been updated.
			AuditLogger.LogArchiveEvent("ARCHIVE_PERMISSIONS_UPDATED", objArchive, PortalController.GetCurrentPortalSettings(), UserController.GetCurrentUserInfo().UserID);

		}




		#endregion


		#endregion
		
	}

}
