/*
 * Reads and writes workflow log entries through the module's DataProvider. GetArchiveLogs passes
 * the data reader to CBO, which builds one ArchiveLogInfo per row through its Fill method.
 * AddArchiveLog stores an entry's item id, version, description and archived flag together with
 * the current user's id.
 */
namespace ArchiveLogs
{
    using System.Collections;
    using DotNetNuke.Common.Utilities;
    using GalvaRio.ContentManager;
    using ArchiveLogModels;

    internal class ArchiveLogController
    {
        public ArrayList GetArchiveLogs(int id)
        {
            return CBO.FillCollection(DataProvider.Instance().GetArchiveLog(id), typeof(ArchiveLogInfo));
        }

        public void AddArchiveLog(ArchiveLogInfo archiveLog)
        {
            DataProvider.Instance().AddArchiveLog(archiveLog.GetItemId(), archiveLog.GetVersionNumber(), archiveLog.GetDescription(), archiveLog.GetIsArchived(), DotNetNuke.Entities.Users.UserController.GetCurrentUserInfo().UserID);
        }
    }
}
