/*
 * Holds one user's access record for an archive as private fields behind Get/Set method pairs, and
 * resolves the archive's category on demand. GetCategoryName goes through GetArchive. GetArchive
 * builds an ArchiveController and loads ArchiveInfo only on first use, keyed by the value from
 * GetUserId, then keeps it in _archive for later calls. The other fields are plain storage, with
 * no checks and no defaults beyond the type defaults.
 */
using System;
using DotNetNuke.Common.Utilities;
using GalvaRio.ContentManager;
using ArchiveController = ContentRendering.ArchiveController;

namespace ArchiveUserModels
{
    class ArchiveUserInfo
    {
        /// <summary>
        /// Cache for GetArchive, set only there. SetUserId does not clear it, so after the first
        /// successful load a changed user id still returns the archive loaded for the earlier one.
        /// </summary>
        private ArchiveInfo _archive;
        private int _userId;
        private int _archiveId;
        private string _archiveTitle;
        private int _archiveUserId;
        private int _accessLevel;
        private String _userName;
        private string _displayName;
        private int _permission;
        private DateTime _accessDate;

        public int GetUserId()
        {
            return this._userId;
        }

        public void SetUserId(int value)
        {
            this._userId = value;
        }

        public int GetArchiveId()
        {
            return this._archiveId;
        }

        public void SetArchiveId(int value)
        {
            this._archiveId = value;
        }

        public string GetArchiveTitle()
        {
            return this._archiveTitle;
        }

        public void SetArchiveTitle(string value)
        {
            this._archiveTitle = value;
        }

        public int GetArchiveUserId()
        {
            return this._archiveUserId;
        }

        public void SetArchiveUserId(int value)
        {
            this._archiveUserId = value;
        }

        public int GetAccessLevel()
        {
            return this._accessLevel;
        }

        public void SetAccessLevel(int value)
        {
            this._accessLevel = value;
        }

        public string GetUserName()
        {
            return this._userName;
        }

        public void SetUserName(string value)
        {
            this._userName = value;
        }

        public string GetDisplayName()
        {
            return this._displayName;
        }

        public void SetDisplayName(string value)
        {
            this._displayName = value;
        }

        public string GetCategoryName()
        {
            // Stays Null.NullString when no archive can be loaded, so callers get the sentinel
            // rather than a null reference.
            string categoryName = Null.NullString;
            if (this.GetArchive() != null)
            {
                categoryName = this.GetArchive().CategoryName;
            }
            return categoryName;
        }

        public ArchiveInfo GetArchive()
        {
            // A null result from the controller leaves the cache empty, so each later call queries
            // the controller again.
            if (this._archive == null)
            {
                ArchiveController controller = new ArchiveController();
                this._archive = controller.GetArchiveCategoryInfo(this.GetUserId());
            }
            return this._archive;
        }

        public int GetPermission()
        {
            return this._permission;
        }

        public void SetPermission(int value)
        {
            this._permission = value;
        }

        public DateTime GetAccessDate()
        {
            return this._accessDate;
        }

        public void SetAccessDate(DateTime value)
        {
            this._accessDate = value;
        }
    }
}
