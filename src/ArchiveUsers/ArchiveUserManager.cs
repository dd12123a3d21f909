/*
 * Passes archive-user data straight to DataProvider.Instance(). Rows for a uid are mapped by
 * CBO.FillCollection into an ArrayList of ArchiveUserInfo, inserts send four getter values, and
 * deletion takes no filter.
 */
using System.Collections;
using DotNetNuke.Common.Utilities;
using GalvaRio.ContentManager;
using ArchiveUserModels;

namespace ArchiveUsers
{
    class ArchiveUserManager
    {
        public ArrayList GetArchiveUsers(int uid)
        {
            return CBO.FillCollection(DataProvider.Instance().GetArchiveUser(uid), typeof(ArchiveUserInfo));
        }
        public void AddArchiveUser(ArchiveUserInfo archiveinfo)
        {
            DataProvider.Instance().AddArchiveUser(archiveinfo.GetUserId(), archiveinfo.GetArchiveId(), archiveinfo.GetAccessLevel(), archiveinfo.GetPermission());
        }
        public void DeleteArchiveUser()
        {
            DataProvider.Instance().DeleteArchiveUsers();
        }
    }
}
