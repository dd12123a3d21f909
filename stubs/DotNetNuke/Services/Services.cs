// Stand-in for DotNetNuke.Services.Search, .Sitemap and .Log.EventLog (DotNetNuke.dll): the search items a
// module's ISearchable gives, the sitemap providers' urls, and the event log (kept by the stand-in).
// DNN's own callers: SearchResults.aspx?Search=<words> asks every module whose business controller is
// ISearchable for its items and lists those holding the words; SiteMap.aspx writes the urls of every
// SitemapProvider in the site's assemblies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Compilation;
using System.Xml.Linq;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.StandIn;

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

    public class SearchHandler : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            string words = (context.Request.QueryString["Search"] ?? "").Trim();
            var html = new System.Text.StringBuilder("<html><body><ul class=\"SearchResults\">");
            List<ModuleInfo> modules;
            lock (Store.Gate) modules = Store.Modules.ToList();
            foreach (var module in modules)
            {
                var desktop = module.DesktopModule;
                var type = desktop == null || string.IsNullOrEmpty(desktop.BusinessControllerClass) ? null : (Type.GetType(desktop.BusinessControllerClass, false) ?? BuildManager.GetType(desktop.BusinessControllerClass, false));
                var searchable = type != null && typeof(ISearchable).IsAssignableFrom(type) ? (ISearchable)Activator.CreateInstance(type) : null;
                if (searchable == null || words == "") continue;
                foreach (SearchItemInfo item in searchable.GetSearchItems(module))
                    if (new[] { item.Title, item.Description, item.Content }.Any(t => t != null && t.IndexOf(words, StringComparison.CurrentCultureIgnoreCase) >= 0))
                        html.Append("<li><a href=\"" + HttpUtility.HtmlAttributeEncode(Globals.NavigateURL(module.TabID) + (item.GUID ?? "")) + "\">" + HttpUtility.HtmlEncode(item.Title) + "</a> " + HttpUtility.HtmlEncode(item.Description) + "</li>");
            }
            context.Response.ContentType = "text/html";
            context.Response.Write(html.Append("</ul></body></html>").ToString());
        }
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

    public class SitemapHandler : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            XNamespace ns = "http://www.sitemaps.org/schemas/sitemap/0.9";
            var settings = new PortalSettings(Store.Portals[0].HomeTabId, Store.Portals[0]);
            context.Items["PortalSettings"] = settings;
            var urls = new XElement(ns + "urlset");
            foreach (var type in BuildManager.GetReferencedAssemblies().Cast<System.Reflection.Assembly>().Where(a => !a.GlobalAssemblyCache).SelectMany(a => a.GetTypes()).Where(t => typeof(SitemapProvider).IsAssignableFrom(t) && !t.IsAbstract))
                foreach (var url in ((SitemapProvider)Activator.CreateInstance(type)).GetUrls(settings.PortalId, settings, "1.0"))
                    urls.Add(new XElement(ns + "url", new XElement(ns + "loc", url.Url.Contains("://") ? url.Url : Globals.AddHTTP(PortalSettings.CurrentAlias() + url.Url)), new XElement(ns + "lastmod", url.LastModified.ToString("yyyy-MM-dd")),
                        new XElement(ns + "changefreq", url.ChangeFrequency.ToString().ToLowerInvariant()), new XElement(ns + "priority", url.Priority.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture))));
            context.Response.ContentType = "text/xml";
            context.Response.Write(new XDocument(urls).ToString());
        }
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
