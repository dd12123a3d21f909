// Stand-in for DotNetNuke.Services.Search, .Sitemap and .Log.EventLog (DotNetNuke.dll): the search items a
// module's ISearchable gives, the sitemap providers' urls, and the event log (kept by the stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;

namespace DotNetNuke.Services.Search
{
    public class SearchItemInfo
    {
        public SearchItemInfo(string title, string description, int author, DateTime pubDate, int moduleId, string searchKey, string content, string guid)
        {
            Title = title; Description = description; Author = author; PubDate = pubDate; ModuleId = moduleId; SearchKey = searchKey; Content = content; GUID = guid;
        }

        public string Title { get; set; }
        public string Description { get; set; }
        public int Author { get; set; }
        public DateTime PubDate { get; set; }
        public int ModuleId { get; set; }
        public string SearchKey { get; set; }
        public string Content { get; set; }
        public string GUID { get; set; }
    }

    public class SearchItemInfoCollection : CollectionBase
    {
        public SearchItemInfo this[int index] { get { return (SearchItemInfo)List[index]; } }
        public int Add(SearchItemInfo item) { return List.Add(item); }
    }

    public interface ISearchable
    {
        SearchItemInfoCollection GetSearchItems(ModuleInfo modInfo);
    }
}

namespace DotNetNuke.Services.Sitemap
{
    public enum SitemapChangeFrequency { Always, Hourly, Daily, Weekly, Monthly, Yearly, Never }

    public class SitemapUrl
    {
        public string Url { get; set; }
        public DateTime LastModified { get; set; }
        public SitemapChangeFrequency ChangeFrequency { get; set; }
        public float Priority { get; set; }
    }

    public abstract class SitemapProvider
    {
        public abstract List<SitemapUrl> GetUrls(int portalId, PortalSettings ps, string version);
    }
}

namespace DotNetNuke.Services.Log.EventLog
{
    public class LogInfo
    {
        public DateTime LogCreateDate { get; set; }
        public string LogTypeKey { get; set; }
        public int LogPortalID { get; set; }
        public int LogUserID { get; set; }
        public string PropertyName { get; set; }
        public string PropertyValue { get; set; }
    }

    public class EventLogController
    {
        public enum EventLogType { ADMIN_ALERT, HOST_ALERT, APPLICATION_START, APPLICATION_END, APPLICATION_SHUTTING_DOWN, MODULE_CREATED, MODULE_UPDATED, MODULE_DELETED, TAB_CREATED, TAB_UPDATED, TAB_DELETED }

        // the log the stand-in keeps: newest last
        public static readonly List<LogInfo> Log = new List<LogInfo>();

        public void AddLog(string propertyName, string propertyValue, PortalSettings portalSettings, int userID, EventLogType logType)
        {
            lock (Log) Log.Add(new LogInfo { LogCreateDate = DateTime.Now, LogTypeKey = logType.ToString(), LogPortalID = portalSettings == null ? -1 : portalSettings.PortalId, LogUserID = userID, PropertyName = propertyName, PropertyValue = propertyValue });
        }
    }
}
