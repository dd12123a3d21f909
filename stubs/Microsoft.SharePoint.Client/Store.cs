// Stand-in for Microsoft.SharePoint.Client.dll: the SharePoint server's content, kept in a local folder,
// named by the app setting "SharePoint.Store" (a path relative to the site root, or absolute):
//   <store>/<host>/<web path>/        a web (site or sub-site); its sub-directories are sub-sites or libraries
//   <web>/_web.xml                    the web's id and title (made when the web is first opened)
//   <web>/<library>/Forms/            marks a document library; Forms/_list.xml keeps its id, title, content
//                                     types and its list items' fields (ID, Title, Created, Modified, Author,
//                                     Editor) by path; made when the library is first opened
//   <web>/<library>/<folders, files>  the library's folders and files as they are
//   <web>/_recycle/<guid>, <guid>.xml the web's recycle bin: the deleted file, folder or library and its record
// Files and folders put there by hand become list items (with new IDs) when the library is next read.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client.Utilities
{
    internal static class Store
    {
        internal static readonly object Gate = new object();

        internal static string Root
        {
            get
            {
                string value = ConfigurationManager.AppSettings["SharePoint.Store"];
                if (string.IsNullOrEmpty(value)) throw new InvalidOperationException("The app setting SharePoint.Store (the folder holding the SharePoint sites) is not set.");
                return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, value));
            }
        }

        internal static bool Hidden(string path) { return Path.GetFileName(path).StartsWith("_"); }

        internal static bool IsLibrary(string dir) { return Directory.Exists(Path.Combine(dir, "Forms")); }

        internal static WebData OpenWeb(string url)
        {
            var uri = new Uri(url);
            string hostDir = Path.Combine(Root, uri.IsDefaultPort ? uri.Host : uri.Host + "_" + uri.Port);
            string dir = Local(hostDir, uri.AbsolutePath);
            for (string d = dir; d.Length > hostDir.Length; d = Path.GetDirectoryName(d))
                if (IsLibrary(d) || Hidden(d)) dir = null;
            if (dir == null || !Directory.Exists(dir)) throw new WebException("The remote server returned an error: (404) Not Found.");
            return new WebData(hostDir, uri.GetLeftPart(UriPartial.Authority), dir);
        }

        internal static string Local(string hostDir, string serverRelativeUrl)
        {
            if (serverRelativeUrl != null && serverRelativeUrl.Contains("://")) serverRelativeUrl = new Uri(serverRelativeUrl).AbsolutePath;
            string rel = Uri.UnescapeDataString(serverRelativeUrl ?? "").Trim('/');
            return rel.Length == 0 ? hostDir : Path.Combine(hostDir, rel.Replace('/', Path.DirectorySeparatorChar));
        }

        internal static string Url(string hostDir, string path)
        {
            return "/" + (path.Length > hostDir.Length ? path.Substring(hostDir.Length + 1).Replace(Path.DirectorySeparatorChar, '/') : "");
        }

        internal static void Move(string from, string to)
        {
            if (Directory.Exists(from)) Directory.Move(from, to); else System.IO.File.Move(from, to);
        }

        internal static void Delete(string path)
        {
            if (Directory.Exists(path)) Directory.Delete(path, true); else System.IO.File.Delete(path);
        }
    }

    internal class WebData
    {
        internal readonly string HostDir, Authority, Dir;
        readonly XElement _meta;

        internal WebData(string hostDir, string authority, string dir)
        {
            HostDir = hostDir; Authority = authority; Dir = dir;
            string file = Path.Combine(dir, "_web.xml");
            if (System.IO.File.Exists(file)) _meta = XElement.Load(file);
            else
            {
                _meta = new XElement("Web", new XAttribute("Id", Guid.NewGuid()), new XAttribute("Title", dir == hostDir ? "Home" : Path.GetFileName(dir)));
                _meta.Save(file);
            }
        }

        internal Guid Id { get { return (Guid)_meta.Attribute("Id"); } }
        internal string ServerRelativeUrl { get { return Store.Url(HostDir, Dir); } }
        internal string Url { get { return Authority + ServerRelativeUrl.TrimEnd('/'); } }
        internal string RecycleDir { get { return Path.Combine(Dir, "_recycle"); } }

        internal IEnumerable<WebData> Webs
        {
            get { return Directory.GetDirectories(Dir).Where(d => !Store.Hidden(d) && !Store.IsLibrary(d)).OrderBy(d => d, StringComparer.Ordinal).Select(d => new WebData(HostDir, Authority, d)); }
        }

        internal IEnumerable<ListData> Lists
        {
            get { return Directory.GetDirectories(Dir).Where(d => !Store.Hidden(d) && Store.IsLibrary(d)).OrderBy(d => d, StringComparer.Ordinal).Select(d => new ListData(this, d)); }
        }

        internal string Local(string serverRelativeUrl)
        {
            if (serverRelativeUrl != null && !serverRelativeUrl.StartsWith("/") && !serverRelativeUrl.Contains("://"))
                serverRelativeUrl = ServerRelativeUrl.TrimEnd('/') + "/" + serverRelativeUrl;
            return Store.Local(HostDir, serverRelativeUrl);
        }

        /// <summary>The library that holds a file or folder of this host, or null.</summary>
        internal ListData ListOf(string path)
        {
            for (string d = path; d.Length > HostDir.Length; d = Path.GetDirectoryName(d))
                if (Store.IsLibrary(d)) return new ListData(new WebData(HostDir, Authority, Path.GetDirectoryName(d)), d);
            return null;
        }

        internal ItemData ItemAt(string path)
        {
            var list = ListOf(path);
            if (list == null || path == list.Dir) return null;
            return list.Items().FirstOrDefault(i => i.Path == path);
        }

        internal IEnumerable<XElement> RecycleBin
        {
            get
            {
                if (!Directory.Exists(RecycleDir)) return new XElement[0];
                return Directory.GetFiles(RecycleDir, "*.xml").Select(XElement.Load).OrderByDescending(e => (DateTime)e.Attribute("DeletedDate"));
            }
        }

        /// <summary>Moves a file, folder (with their list items) or library into the recycle bin.</summary>
        internal Guid Recycle(string path, string user)
        {
            var id = Guid.NewGuid();
            var list = ListOf(path);
            bool isList = list != null && list.Dir == path;
            XElement record;
            if (isList)
                record = new XElement("RecycleItem", new XAttribute("ItemType", RecycleBinItemType.List), new XAttribute("Title", list.Title));
            else
            {
                var item = ItemAt(path);
                if (item == null) throw new ServerException("File Not Found.");
                record = new XElement("RecycleItem", new XAttribute("ItemType", item.IsFolder ? RecycleBinItemType.Folder : RecycleBinItemType.File),
                    new XAttribute("Title", (string)item.Meta.Attribute("Title") ?? item.Name));
                foreach (var entry in item.List.Meta.Elements("Item").Where(e => item.List.Covers(path, e)).ToList())
                {
                    entry.Remove();
                    record.Add(entry);
                }
                item.List.Save();
            }
            string url = Store.Url(HostDir, path);
            record.Add(new XAttribute("Id", id), new XAttribute("LeafName", Path.GetFileName(path)),
                new XAttribute("DirName", url.Substring(0, url.LastIndexOf('/')).TrimStart('/')), new XAttribute("DeletedDate", DateTime.Now),
                new XAttribute("DeletedBy", user), new XAttribute("Origin", url));
            Directory.CreateDirectory(Path.Combine(RecycleDir, id.ToString()));
            Store.Move(path, Path.Combine(RecycleDir, id.ToString(), Path.GetFileName(path)));
            record.Save(Path.Combine(RecycleDir, id + ".xml"));
            return id;
        }

        internal XElement RecycleRecord(Guid id)
        {
            string file = Path.Combine(RecycleDir, id + ".xml");
            if (!System.IO.File.Exists(file)) throw new ServerException("The item with the specified ID does not exist in the recycle bin.");
            return XElement.Load(file);
        }

        internal void Restore(Guid id)
        {
            var record = RecycleRecord(id);
            string origin = Store.Local(HostDir, (string)record.Attribute("Origin"));
            if (System.IO.File.Exists(origin) || Directory.Exists(origin))
                throw new ServerException("A file or folder with the name " + (string)record.Attribute("Origin") + " already exists.");
            if (!Directory.Exists(Path.GetDirectoryName(origin)))
                throw new ServerException("The folder " + (string)record.Attribute("DirName") + " does not exist.");
            Store.Move(Path.Combine(RecycleDir, id.ToString(), (string)record.Attribute("LeafName")), origin);
            var list = ListOf(origin);
            if (list != null && list.Dir != origin)
            {
                list.Meta.Add(record.Elements("Item"));
                list.Save();
            }
            Purge(id);
        }

        internal void Purge(Guid id)
        {
            RecycleRecord(id);
            Store.Delete(Path.Combine(RecycleDir, id.ToString()));
            System.IO.File.Delete(Path.Combine(RecycleDir, id + ".xml"));
        }
    }

    internal class ListData
    {
        internal readonly WebData Web;
        internal readonly string Dir;
        internal readonly XElement Meta;
        readonly string _metaFile;

        internal ListData(WebData web, string dir)
        {
            Web = web; Dir = dir;
            _metaFile = Path.Combine(dir, "Forms", "_list.xml");
            if (System.IO.File.Exists(_metaFile)) Meta = XElement.Load(_metaFile);
            else
            {
                Meta = new XElement("List", new XAttribute("Id", Guid.NewGuid()), new XAttribute("Title", Path.GetFileName(dir)), new XAttribute("NextId", 1),
                    new XElement("ContentType", new XAttribute("Name", "Document"), new XAttribute("DocumentTemplateUrl", RootUrl + "/Forms/template.dotx"),
                        new XAttribute("DisplayFormTemplateName", "DocumentLibraryForm")),
                    new XElement("ContentType", new XAttribute("Name", "Folder"), new XAttribute("DisplayFormTemplateName", "ListForm")));
                Save();
            }
        }

        internal Guid Id { get { return (Guid)Meta.Attribute("Id"); } }
        internal string Title { get { return (string)Meta.Attribute("Title"); } set { Meta.SetAttributeValue("Title", value); } }
        internal string RootUrl { get { return Store.Url(Web.HostDir, Dir); } }

        internal void Save() { Meta.Save(_metaFile); }

        internal string Relative(string path) { return path.Substring(Dir.Length + 1).Replace(Path.DirectorySeparatorChar, '/'); }

        internal bool Covers(string path, XElement entry)
        {
            string rel = Relative(path), entryPath = (string)entry.Attribute("Path");
            return entryPath == rel || entryPath.StartsWith(rel + "/", StringComparison.Ordinal);
        }

        IEnumerable<string> Walk(string dir)
        {
            foreach (var sub in Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal))
            {
                if (Store.Hidden(sub) || (dir == Dir && Path.GetFileName(sub) == "Forms")) continue;
                yield return sub;
                foreach (var path in Walk(sub)) yield return path;
            }
            foreach (var file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                if (!Store.Hidden(file)) yield return file;
        }

        /// <summary>The list items of the library: one per folder and file, their fields kept in _list.xml.</summary>
        internal List<ItemData> Items()
        {
            var entries = new Dictionary<string, XElement>(StringComparer.Ordinal);
            foreach (var entry in Meta.Elements("Item").ToList())
            {
                if (entries.ContainsKey((string)entry.Attribute("Path"))) entry.Remove();
                else entries[(string)entry.Attribute("Path")] = entry;
            }
            bool changed = false;
            var items = new List<ItemData>();
            foreach (var path in Walk(Dir))
            {
                string rel = Relative(path);
                XElement entry;
                if (entries.TryGetValue(rel, out entry)) entries.Remove(rel);
                else
                {
                    int id = (int)Meta.Attribute("NextId");
                    Meta.SetAttributeValue("NextId", id + 1);
                    DateTime time = Directory.Exists(path) ? Directory.GetLastWriteTime(path) : System.IO.File.GetLastWriteTime(path);
                    entry = new XElement("Item", new XAttribute("ID", id), new XAttribute("Path", rel), new XAttribute("UniqueId", Guid.NewGuid()),
                        new XAttribute("Created", time), new XAttribute("Modified", time), new XAttribute("Author", "System Account"), new XAttribute("Editor", "System Account"));
                    Meta.Add(entry);
                    changed = true;
                }
                items.Add(new ItemData(this, path, entry));
            }
            foreach (var stale in entries.Values) { stale.Remove(); changed = true; }
            if (changed) Save();
            return items.OrderBy(i => i.Id).ToList();
        }

        /// <summary>Writes down who made or changed an item and when.</summary>
        internal void Touch(string path, string user, bool created)
        {
            var item = Items().First(i => i.Path == path);
            item.Meta.SetAttributeValue("Modified", DateTime.Now);
            item.Meta.SetAttributeValue("Editor", user);
            if (created)
            {
                item.Meta.SetAttributeValue("Created", DateTime.Now);
                item.Meta.SetAttributeValue("Author", user);
            }
            Save();
        }

        internal void Rename(ItemData item, string newName, string user)
        {
            string target = Path.Combine(Path.GetDirectoryName(item.Path), newName);
            // Only '/' and '\' and blank names are refused here, while SharePoint also refuses
            // names with other characters, such as " * : < > ? and |.
            if (newName.IndexOfAny(new[] { '/', '\\' }) >= 0 || newName.Trim().Length == 0) throw new ServerException("The file or folder name contains characters that are not permitted.");
            if (target == item.Path) return;
            if (System.IO.File.Exists(target) || Directory.Exists(target)) throw new ServerException("A file or folder with the name " + Store.Url(Web.HostDir, target) + " already exists.");
            string oldRel = Relative(item.Path), newRel = Relative(target);
            foreach (var entry in Meta.Elements("Item").Where(e => Covers(item.Path, e)))
                entry.SetAttributeValue("Path", newRel + ((string)entry.Attribute("Path")).Substring(oldRel.Length));
            Store.Move(item.Path, target);
            Save();
            Touch(target, user, false);
        }
    }

    internal class ItemData
    {
        internal readonly ListData List;
        internal readonly string Path;
        internal readonly XElement Meta;

        internal ItemData(ListData list, string path, XElement meta) { List = list; Path = path; Meta = meta; }

        internal int Id { get { return (int)Meta.Attribute("ID"); } }
        internal bool IsFolder { get { return Directory.Exists(Path); } }
        internal string Name { get { return System.IO.Path.GetFileName(Path); } }
        internal string Url { get { return Store.Url(List.Web.HostDir, Path); } }

        /// <summary>
        /// Created and Modified come back as local times, from DateTime.Now or a file's local last
        /// write time, while CSOM gives list item dates in UTC. Author and Editor carry only a
        /// LookupValue with a display name and no LookupId, unlike the user values that SharePoint
        /// returns.
        /// </summary>
        internal Dictionary<string, object> Fields()
        {
            string url = Url;
            return new Dictionary<string, object>
            {
                { "ID", Id },
                { "Title", (string)Meta.Attribute("Title") },
                { "FileLeafRef", Name },
                { "LinkFilename", Name },
                { "FileRef", url },
                { "FileDirRef", url.Substring(0, url.LastIndexOf('/')) },
                { "FSObjType", IsFolder ? 1 : 0 },
                { "UniqueId", (Guid)Meta.Attribute("UniqueId") },
                { "Created", (DateTime)Meta.Attribute("Created") },
                { "Modified", (DateTime)Meta.Attribute("Modified") },
                { "Author", new FieldUserValue { LookupValue = (string)Meta.Attribute("Author") } },
                { "Editor", new FieldUserValue { LookupValue = (string)Meta.Attribute("Editor") } },
            };
        }
    }
}
