namespace ArchiveLogModels
{
    using System;

    internal class ArchiveLogInfo
    {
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
