/*
 * Holds one row of an item's workflow log for the editor's history grid. DotNetNuke's CBO loads
 * rows through the IHydratable members: Fill copies each column into the private fields, and KeyID
 * maps to the item id. The read-only grid properties derive their values from those fields. The
 * Get/Set pairs let callers build an entry by hand before the controller writes it.
 */
namespace ArchiveLogModels
{
    using System;

    internal class ArchiveLogInfo : DotNetNuke.Entities.Modules.IHydratable
    {
        /// <summary>A row of the workflow log (FY_CMS_GetArchiveLog).</summary>
        public void Fill(System.Data.IDataReader dr)
        {
            // Each Null.SetNull* call turns a DBNull column into DotNetNuke's Null value for that
            // type, so a missing value becomes a value such as Null.NullInteger instead of causing
            // a cast failure. Fill reads no column into description, so it stays unset unless
            // SetDescription is called.
            itemId = DotNetNuke.Common.Utilities.Null.SetNullInteger(dr["ItemId"]);
            versionNumber = DotNetNuke.Common.Utilities.Null.SetNullInteger(dr["Version"]);
            title = DotNetNuke.Common.Utilities.Null.SetNullString(dr["Title"]);
            statusCode = DotNetNuke.Common.Utilities.Null.SetNullInteger(dr["StateID"]);
            comment = DotNetNuke.Common.Utilities.Null.SetNullString(dr["Comment"]);
            isArchived = DotNetNuke.Common.Utilities.Null.SetNullBoolean(dr["Approved"]);
            archivedDate = DotNetNuke.Common.Utilities.Null.SetNullDateTime(dr["CreatedOnDate"]);
        }

        /// <summary>
        /// IHydratable requires this property; it shares the itemId field with GetItemId and
        /// SetItemId.
        /// </summary>
        public int KeyID { get { return itemId; } set { itemId = value; } }

        // what the editor's history grid shows
        public DateTime CreatedOnDate { get { return archivedDate; } }
        /// <summary>
        /// The name is looked up again on every read, so each grid row repeats the whole workflow
        /// search.
        /// </summary>
        public string StateName { get { return StateNameOf(statusCode); } }
        public bool Approved { get { return isArchived; } }
        public string Comment { get { return comment; } }

        static string StateNameOf(int stateId)
        {
            // Walks every workflow of the current portal and each of its states, and returns the
            // name of the first state whose StateID matches. For example, stateId 3 yields the
            // first state found with id 3. The portal comes from PortalSettings.Current. If no
            // state matches, the method returns an empty string.
            var workflows = new DotNetNuke.Modules.Html.WorkflowStateController();
            foreach (DotNetNuke.Modules.Html.WorkflowStateInfo workflow in workflows.GetWorkflows(DotNetNuke.Entities.Portals.PortalSettings.Current.PortalId))
                foreach (DotNetNuke.Modules.Html.WorkflowStateInfo state in workflows.GetWorkflowStates(workflow.WorkflowID))
                    if (state.StateID == stateId) return state.StateName;
            return "";
        }

        public int GetItemId()
        {
            return this.itemId;
        }

        public void SetItemId(int value)
        {
            this.itemId = value;
        }

        public int GetVersionNumber()
        {
            return this.versionNumber;
        }

        public void SetVersionNumber(int value)
        {
            this.versionNumber = value;
        }

        public string GetTitle()
        {
            return this.title;
        }

        public void SetTitle(string value)
        {
            this.title = value;
        }

        public string GetDescription()
        {
            return this.description;
        }

        public void SetDescription(string value)
        {
            this.description = value;
        }

        public bool GetIsArchived()
        {
            return this.isArchived;
        }

        public void SetIsArchived(bool value)
        {
            this.isArchived = value;
        }

        public int GetStatusCode()
        {
            return this.statusCode;
        }

        public void SetStatusCode(int value)
        {
            this.statusCode = value;
        }

        public string GetComment()
        {
            return this.comment;
        }

        public void SetComment(string value)
        {
            this.comment = value;
        }

        public DateTime GetArchivedDate()
        {
            return this.archivedDate;
        }

        public void SetArchivedDate(DateTime value)
        {
            this.archivedDate = value;
        }

        private int itemId;
        private int versionNumber;
        private string title;
        private string description;
        private bool isArchived;
        private int statusCode;
        private string comment;
        private DateTime archivedDate;
    }
}
