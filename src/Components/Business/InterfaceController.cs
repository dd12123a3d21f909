/*
 * Hooks the Content Manager module into the site framework's upgrade and search indexing, and
 * defines a serializable record for list items with names, paths, dates, authors and a type.
 * UpgradeModule works on the host portal: when no page exists at the admin Content Manager path,
 * it deletes any page already named "Content Manager", creates a secure page under the admin page
 * with edit and view rights for the administrator role, and places the module on it.
 * GetSearchItems turns the portal's archive list into search entries. ArchivePermission replaces a
 * content type's permissions with one EDIT and one VIEW entry.
 */
using System;
using System.Collections.Generic;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Search;
using DotNetNuke.Common.Utilities;
using GalvaRio.ContentManager.Components.Security;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Entities.Host;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security;
using DotNetNuke.Entities.Modules.Definitions;

namespace GalvaRio.ContentManager.Components.Business
{
    #region sharepoint item

    /// <summary>
    /// A plain property bag with no logic of its own; the Serializable attribute lets instances be
    /// binary-serialized, for example into session or cache storage.
    /// </summary>
    [Serializable]
    public class SharePointListItem
    {
        private string _displayName;
        private string _filePath;
        private DateTime _createdDate;
        private DateTime _modifiedDate;
        private string _author;
        private string _editor;
        private string _type;

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set { _createdDate = value; }
        }

        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = value; }
        }

        public string Author
        {
            get { return _author; }
            set { _author = value; }
        }

        public string Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }
    }
    #endregion

    public class InterfaceController : IUpgradeable, ISearchable
    {
        /// <summary>
        /// The Version argument is returned unchanged; all the work is done through side effects on
        /// the host portal's pages and settings.
        /// </summary>
        public string UpgradeModule(string Version)
        {
            PortalController objPortals = new PortalController();
            PortalInfo _portal = null;
            var eBook_portal = Host.HostPortalID;
            var settingsCache = new ModuleSettings.SettingsCache(eBook_portal, Null.NullInteger);
            _portal = objPortals.GetPortal(eBook_portal);
            // A result of -1 is treated as no page at that path, so the creation block below runs
            // only when the admin Content Manager page is missing.
            int _permisionId = TabController.GetTabByTabPath(eBook_portal,
                string.Intern("//Admin//ContentManager"),
                string.Intern("Admin"));
            if (_permisionId == -1)
            {
                var tabController = new TabController();
                // An existing page with the same name on this portal is deleted first, so the page
                // created below replaces it rather than sitting beside it.
                TabInfo _tabAcrhiveInfo = tabController.GetTabByName(string.Intern("Content Manager"),
                    eBook_portal);
                if (_tabAcrhiveInfo != null)
                    tabController.DeleteTab(_tabAcrhiveInfo.TabID, eBook_portal);
                TabInfo _tabCate = new TabInfo();
                _tabCate.PortalID = eBook_portal;
                _tabCate.TabName = string.Intern("Content Manager");
                _tabCate.Title = string.Intern("Content Manager");
                _tabCate.Description = string.Intern("This tab allows administrator control Book Archived list ");
                _tabCate.KeyWords = string.Intern("Content Manager");
                _tabCate.IsDeleted = false;
                _tabCate.IsSecure = true;
                _tabCate.IconFile = string.Intern("Content Manager");
                _tabCate.IconFileLarge = string.Intern("Content Manager");

                _tabCate.Url = "";
                // Making the admin page the parent places the new page at the same admin path that
                // the lookup above checks.
                _tabCate.ParentId = _portal.AdminTabId;

                // Both permissions are granted only to the portal's administrator role, and their
                // permission IDs are fixed values set here rather than looked up.
                var _pEdit = new TabPermissionInfo();
                _pEdit.PermissionID = 3;
                _pEdit.PermissionKey = string.Intern("EDIT");
                _pEdit.PermissionName = string.Intern("Edit Tab");
                _pEdit.AllowAccess = true;
                _pEdit.RoleID = _portal.AdministratorRoleId;
                _tabCate.TabPermissions.Add(_pEdit);
                var _pInfo = new TabPermissionInfo();
                _pInfo.PermissionID = 4;
                _pInfo.PermissionKey = string.Intern("VIEW");
                _pInfo.PermissionName = string.Intern("View Tab");
                _pInfo.AllowAccess = true;
                _pInfo.RoleID = _portal.AdministratorRoleId;
                _tabCate.TabPermissions.Add(_pInfo);
                // The page is saved before the module is placed, so AddModuleToTab receives a page
                // that already exists.
                tabController.AddTab(_tabCate);
                int moduleDefId = CategoryAccess.GetModuleDefinitionId(string.Intern("GalvaRio.ContentManager"), string.Intern("Content Manager"));
                CategoryAccess.AddModuleToTab(_tabCate, moduleDefId, string.Intern("Content Manager"), "", true);
            }
            // This runs on every upgrade call, whether or not the page was just created.
            CategoryAccess.ProvisionTabs(settingsCache, eBook_portal);
            return Version;
        }

        private void ArchivePermission(ref ContentTypeInfo _contentType)
        {
            var perList = ContentTypePermissionController.GetContentTypePermissions();
            var _ChunLab = new ContentTypePermissionInfo();
            var _permisionId = 0;
            var currentPermision = 0;
            // If a key occurs more than once, the last match wins; if it is absent, its ID stays 0
            // and that 0 is written into the entry below.
            foreach (PermissionInfo objPermission in perList)
            {
                if (objPermission.PermissionKey == string.Intern("EDIT"))
                {
                    currentPermision = objPermission.PermissionID;
                }
                else if (objPermission.PermissionKey == string.Intern("VIEW"))
                {
                    _permisionId = objPermission.PermissionID;
                }
            }
            // Clearing first leaves the content type with exactly these two permissions, whatever
            // it held before.
            _contentType.ContentTypePermissions.Clear();
            var _ChunEdit = new ContentTypePermissionInfo();
            _ChunEdit.PermissionID = currentPermision;
            _ChunEdit.PermissionKey = string.Intern("EDIT");
            _ChunEdit.PermissionName = string.Intern("Allows Editing Content");
            _ChunEdit.AllowAccess = true;
            // Both entries use role ID -1 with access allowed, so they are not bound to any one
            // portal role.
            _ChunEdit.RoleID = -1;
            _contentType.ContentTypePermissions.Add(_ChunEdit);
            _ChunLab.PermissionID = _permisionId;
            _ChunLab.PermissionKey = string.Intern("VIEW");
            _ChunLab.PermissionName = string.Intern("Allows viewing Content");
            _ChunLab.AllowAccess = true;
            _ChunLab.RoleID = -1;
            _contentType.ContentTypePermissions.Add(_ChunLab);
        }

        public DotNetNuke.Services.Search.SearchItemInfoCollection GetSearchItems(DotNetNuke.Entities.Modules.ModuleInfo ModInfo)
        {
            var portalId = ModInfo.PortalID;
            var searchItemCollection = new SearchItemInfoCollection();

            // Each archive in the returned list yields exactly one search entry, whatever its
            // culture.
            List<ArchiveInfo> AccArchiveList = CategoryData.CategoryController.GetList(portalId, -1, -1, 1, 10000, false, false, false, PortalController.GetActivePortalLanguage(portalId));
            foreach (ArchiveInfo objArchive in AccArchiveList)
            {
                // Lowercasing makes the test case-insensitive, so "en-US" also matches. English
                // archives index their Keywords as the searchable text, while all other cultures
                // index ArcContent.
                if (objArchive.CultureCode.ToLower() == string.Intern("en-us"))
                {
                    // ArcId is used both as the entry's unique key and in the link query string,
                    // so an archive with ArcId 42 gets the key "42" and the link "&ArcId=42".
                    SearchItemInfo searchItem = new SearchItemInfo(objArchive.Title, objArchive.Description, objArchive.CreateByUser, objArchive.StartDate, ModInfo.ModuleID, objArchive.ArcId.ToString(), objArchive.Keywords, string.Intern("&ArcId=") + objArchive.ArcId);
                    searchItemCollection.Add(searchItem);
                }
                else
                {
                    SearchItemInfo searchItem = new SearchItemInfo(objArchive.Title, objArchive.Description, objArchive.CreateByUser, objArchive.StartDate,
                        ModInfo.ModuleID, objArchive.ArcId.ToString(), objArchive.ArcContent, string.Intern("&ArcId=") + objArchive.ArcId);
                    searchItemCollection.Add(searchItem);
                }
            }
            return searchItemCollection;
        }
    }
}
