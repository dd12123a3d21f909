using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Xml;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// The RSS 2.0 document ArchiveFeed writes, for the view the request asks: the portal's recent articles (POST=0), a
    /// category's articles (POST=category id), a tag's articles or all of the portal's (RssMode, with or without TagId),
    /// or one article (SingleArchive=article id).
    /// </summary>
    internal class TypeRssFeed
    {
        private const int MaxItems = 20;
        private readonly ModuleInfo _module;
        private readonly HttpRequest _request;
        private readonly RssViews _view;
        private readonly string _culture;

        public TypeRssFeed(ModuleInfo module, HttpRequest request, RssViews view, string culture)
        {
            _module = module;
            _request = request;
            _view = view == RssViews.None ? ViewOf(request) : view;
            _culture = culture;
        }

        /// <summary>The view a feed request names by itself (as ArchiveListView reads it) when no list handed one on.</summary>
        private static RssViews ViewOf(HttpRequest request)
        {
            if (request.Params["POST"] != null)
                return request.Params["POST"] == "0" ? RssViews.RecentEntries : RssViews.BlogEntries;
            if (request.Params["SingleArchive"] != null)
                return RssViews.SingleEntry;
            if (request.Params["RssMode"] != null)
                return RssViews.ArchivEntries;
            return RssViews.None;
        }

        private int Parameter(string name)
        {
            int value;
            return int.TryParse(_request.Params[name], out value) ? value : -1;
        }

        public string CacheKey()
        {
            return "ContentManagerRss_" + _module.ModuleID + "_" + _view + "_" + Parameter("POST") + "_" + Parameter("TagId") + "_" + Parameter("SingleArchive") + "_" + _culture;
        }

        private List<ArchiveInfo> Archives(out string title)
        {
            int portalId = _module.PortalID;
            title = PortalSettings.Current == null ? "" : PortalSettings.Current.PortalName;
            switch (_view)
            {
                case RssViews.BlogEntries:
                    CategoryInfo category = new CategoryData.CategoryController().GetCategory(Parameter("POST"), portalId, false, _culture);
                    if (category != null)
                        title = category.Title;
                    return CBO.FillCollection<ArchiveInfo>(DataProvider.Instance().ListArchivesByType(portalId, Parameter("POST"), _culture, DateTime.Now, false, MaxItems));
                case RssViews.ArchivEntries:
                    if (Parameter("TagId") > 0)
                        return CategoryData.CategoryController.GetArchivesByTag(portalId, Parameter("TagId"), false, 1, MaxItems);
                    return CBO.FillCollection<ArchiveInfo>(DataProvider.Instance().ListArchivesByPortal(portalId, DateTime.Now, "AddedDate", false, false, MaxItems));
                case RssViews.SingleEntry:
                    var single = new List<ArchiveInfo>();
                    ArchiveInfo archive = new ContentRendering.ArchiveController().GetArchive(portalId, Parameter("SingleArchive"), false, _culture, false);
                    if (archive != null)
                        single.Add(archive);
                    return single;
                default:
                    return CBO.FillCollection<ArchiveInfo>(DataProvider.Instance().ListArchivesByPortal(portalId, DateTime.Now, "PublishedDate", false, false, MaxItems));
            }
        }

        private string AbsoluteUrl(string url)
        {
            if (string.IsNullOrEmpty(url) || url.StartsWith("http://") || url.StartsWith("https://"))
                return url ?? "";
            return _request.Url.Scheme + "://" + _request.Url.Authority + url;
        }

        public string WriteRssToString()
        {
            string title;
            List<ArchiveInfo> archives = Archives(out title);
            var text = new StringWriterWithEncoding(Encoding.UTF8);
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 }))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("rss");
                writer.WriteAttributeString("version", "2.0");
                writer.WriteStartElement("channel");
                writer.WriteElementString("title", title);
                writer.WriteElementString("link", AbsoluteUrl(_request.RawUrl));
                writer.WriteElementString("description", title);
                writer.WriteElementString("language", _culture);
                foreach (ArchiveInfo archive in archives)
                {
                    writer.WriteStartElement("item");
                    writer.WriteElementString("title", archive.Title ?? "");
                    writer.WriteElementString("link", AbsoluteUrl(archive.PermaLink));
                    writer.WriteElementString("description", string.IsNullOrEmpty(archive.Description) ? archive.Summary ?? "" : archive.Description);
                    if (!string.IsNullOrEmpty(archive.Author))
                        writer.WriteElementString("author", archive.Author);
                    if (!string.IsNullOrEmpty(archive.CategoryName))
                        writer.WriteElementString("category", archive.CategoryName);
                    writer.WriteElementString("pubDate", archive.PubDate.ToUniversalTime().ToString("r"));
                    writer.WriteStartElement("guid");
                    writer.WriteAttributeString("isPermaLink", "false");
                    writer.WriteString(archive.ArcId.ToString());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return text.ToString();
        }

        private class StringWriterWithEncoding : StringWriter
        {
            private readonly Encoding _encoding;
            public StringWriterWithEncoding(Encoding encoding) { _encoding = encoding; }
            public override Encoding Encoding { get { return _encoding; } }
        }
    }
}
