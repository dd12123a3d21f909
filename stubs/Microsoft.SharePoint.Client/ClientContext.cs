// Stand-in for Microsoft.SharePoint.Client.dll (SharePoint's client object model): ClientContext and the
// client objects the module calls. As in SharePoint, operations are queued and ClientContext.ExecuteQuery
// performs them in order against the server, here the local store (Store.cs); Load fetches an object's
// current state, at ExecuteQuery. Credentials are accepted as passed; their user name is the one written
// as Author/Editor of what is made or changed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using Microsoft.SharePoint.Client.Utilities;

namespace Microsoft.SharePoint.Client
{
    public class ServerException : Exception
    {
        /// <summary>
        /// Carries only a message here; SharePoint's ServerException also reports the server's
        /// error code and error type name.
        /// </summary>
        public ServerException(string message) : base(message) { }
    }

    public class ClientContext : IDisposable
    {
        readonly List<Action> _queue = new List<Action>();
        Web _web;

        public ClientContext(string webFullUrl) { Url = webFullUrl.TrimEnd('/'); }

        public string Url { get; private set; }
        public ICredentials Credentials { get; set; }
        public Web Web { get { return _web ?? (_web = new Web(this, () => Store.OpenWeb(Url))); } }

        internal string UserName
        {
            get
            {
                var credential = Credentials as NetworkCredential;
                // Only a NetworkCredential yields a name; any other ICredentials, or none, records
                // System Account, where SharePoint would authenticate the caller.
                if (credential == null || string.IsNullOrEmpty(credential.UserName)) return "System Account";
                return string.IsNullOrEmpty(credential.Domain) ? credential.UserName : credential.Domain + "\\" + credential.UserName;
            }
        }

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            // The retrieval expressions are ignored: Refresh fetches the whole object, so
            // properties not asked for can be read as well, where the client object model would
            // throw PropertyOrFieldNotInitializedException for them.
            _queue.Add(clientObject.Refresh);
        }

        internal void Enqueue(Action operation) { _queue.Add(operation); }

        public void ExecuteQuery()
        {
            var operations = _queue.ToList();
            _queue.Clear();
            lock (Store.Gate)
                foreach (var operation in operations) operation();
        }

        public void Dispose() { _queue.Clear(); }
    }

    /// <summary>A client object: stands for one thing of the server, found again on each Load.</summary>
    public abstract class ClientObject
    {
        internal readonly ClientContext Ctx;
        readonly Func<object> _locate;
        object _found;

        internal ClientObject(ClientContext context, Func<object> locate) { Ctx = context; _locate = locate; }
        /// <summary>
        /// The first read of a property locates the object at once, even with no Load and
        /// ExecuteQuery, where SharePoint's client objects throw until they are loaded; that state
        /// is then kept until the next Refresh.
        /// </summary>
        internal object Found { get { if (_found == null) lock (Store.Gate) _found = _locate(); return _found; } }
        internal object LocateNow() { return _locate(); }
        internal virtual void Refresh() { _found = _locate(); }
    }

    /// <summary>A collection filled by Load and ExecuteQuery.</summary>
    public abstract class ClientObjectCollection<T> : ClientObject, IEnumerable<T>
    {
        List<T> _items;
        internal ClientObjectCollection(ClientContext context) : base(context, null) { }
        internal abstract IEnumerable<T> Fetch();
        internal override void Refresh() { _items = Fetch().ToList(); }
        /// <summary>
        /// The message matches SharePoint's, but the exception is an InvalidOperationException, not
        /// a CollectionNotInitializedException.
        /// </summary>
        List<T> Items { get { if (_items == null) throw new InvalidOperationException("The collection has not been initialized. It has not been requested or the request has not been executed."); return _items; } }
        public int Count { get { return Items.Count; } }
        public T this[int index] { get { return Items[index]; } }
        public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ClientResult<T>
    {
        public T Value { get; internal set; }
    }

    public class Web : ClientObject
    {
        internal Web(ClientContext context, Func<WebData> locate) : base(context, locate) { }
        internal WebData Data { get { return (WebData)Found; } }
        internal WebData Locate() { return (WebData)LocateNow(); }

        public Guid Id { get { return Data.Id; } }
        public string Url { get { return Data.Url; } }
        public string ServerRelativeUrl { get { return Data.ServerRelativeUrl; } }
        public ListCollection Lists { get { return new ListCollection(this); } }
        public WebCollection Webs { get { return new WebCollection(this); } }
        public RecycleBinItemCollection RecycleBin { get { return new RecycleBinItemCollection(this); } }

        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl)
        {
            return new Folder(Ctx, () =>
            {
                string path = Locate().Local(serverRelativeUrl);
                if (!Directory.Exists(path)) throw new ServerException("File Not Found.");
                return new FolderData(Locate(), path);
            });
        }
    }

    public class WebCollection : ClientObjectCollection<Web>
    {
        readonly Web _web;
        internal WebCollection(Web web) : base(web.Ctx) { _web = web; }
        internal override IEnumerable<Web> Fetch()
        {
            return _web.Locate().Webs.Select(w => new Web(Ctx, () => Store.OpenWeb(w.Url)));
        }
    }

    public enum ListTemplateType { DocumentLibrary = 101 }

    public class ListCreationInformation
    {
        public string Title { get; set; }
        public int TemplateType { get; set; }
    }

    public class ListCollection : ClientObjectCollection<List>
    {
        readonly Web _web;
        internal ListCollection(Web web) : base(web.Ctx) { _web = web; }

        internal override IEnumerable<List> Fetch()
        {
            return _web.Locate().Lists.Select(l => { Guid id = l.Id; return new List(Ctx, () => Find(x => x.Id == id, id.ToString())); });
        }

        ListData Find(Func<ListData, bool> match, string name)
        {
            var web = _web.Locate();
            var list = web.Lists.FirstOrDefault(match);
            if (list == null) throw new ServerException("List '" + name + "' does not exist at site with URL '" + web.Url + "'.");
            return list;
        }

        public List GetByTitle(string title)
        {
            return new List(Ctx, () => Find(l => string.Equals(l.Title, title, StringComparison.OrdinalIgnoreCase), title));
        }

        public List GetById(Guid id)
        {
            return new List(Ctx, () => Find(l => l.Id == id, id.ToString()));
        }

        public List Add(ListCreationInformation parameters)
        {
            Ctx.Enqueue(() =>
            {
                var web = _web.Locate();
                // Only template 101, the document library, is accepted; SharePoint makes lists of
                // its other templates as well.
                if (parameters.TemplateType != (int)ListTemplateType.DocumentLibrary) throw new ServerException("Only document libraries can be made here.");
                if (web.Lists.Any(l => string.Equals(l.Title, parameters.Title, StringComparison.OrdinalIgnoreCase)))
                    throw new ServerException("A list, survey, discussion board, or document library with the specified title already exists in this Web site.  Please choose another title.");
                string dir = web.Local(parameters.Title);
                if (Directory.Exists(dir)) throw new ServerException("A file or folder with the name " + Store.Url(web.HostDir, dir) + " already exists.");
                Directory.CreateDirectory(Path.Combine(dir, "Forms"));
                var list = new ListData(web, dir);
                list.Title = parameters.Title;
                list.Save();
            });
            return GetByTitle(parameters.Title);
        }
    }

    public class List : ClientObject
    {
        string _title;
        ContentTypeCollection _contentTypes;
        internal List(ClientContext context, Func<ListData> locate) : base(context, locate) { }
        internal ListData Data { get { return (ListData)Found; } }
        internal ListData Locate() { return (ListData)LocateNow(); }

        public Guid Id { get { return Data.Id; } }
        public string Title { get { return _title ?? Data.Title; } set { _title = value; } }
        public Folder RootFolder { get { return new Folder(Ctx, () => { var l = Locate(); return new FolderData(l.Web, l.Dir); }); } }
        public ContentTypeCollection ContentTypes { get { return _contentTypes ?? (_contentTypes = new ContentTypeCollection(this)); } }

        public ListItemCollection GetItems(CamlQuery query)
        {
            return new ListItemCollection(this, query);
        }

        public ListItem GetItemById(int id)
        {
            return new ListItem(Ctx, () =>
            {
                var item = Locate().Items().FirstOrDefault(i => i.Id == id);
                if (item == null) throw new ServerException("Item does not exist. It may have been deleted by another user.");
                return item;
            });
        }

        public void Update()
        {
            string title = _title;
            Ctx.Enqueue(() =>
            {
                var list = Locate();
                if (title != null) list.Title = title;
                list.Save();
            });
        }

        public ClientResult<Guid> Recycle()
        {
            var result = new ClientResult<Guid>();
            string user = Ctx.UserName;
            Ctx.Enqueue(() => { var list = Locate(); result.Value = list.Web.Recycle(list.Dir, user); });
            return result;
        }
    }

    public class ContentType
    {
        public string Name { get; internal set; }
        public string DocumentTemplateUrl { get; internal set; }
        public string DisplayFormTemplateName { get; internal set; }
    }

    public class ContentTypeCollection : ClientObjectCollection<ContentType>
    {
        readonly List _list;
        internal ContentTypeCollection(List list) : base(list.Ctx) { _list = list; }
        internal override IEnumerable<ContentType> Fetch()
        {
            return _list.Locate().Meta.Elements("ContentType").Select(e => new ContentType
            {
                Name = (string)e.Attribute("Name"),
                DocumentTemplateUrl = (string)e.Attribute("DocumentTemplateUrl"),
                DisplayFormTemplateName = (string)e.Attribute("DisplayFormTemplateName"),
            });
        }
    }

    internal class FolderData
    {
        internal readonly WebData Web;
        internal readonly string Path;
        internal FolderData(WebData web, string path) { Web = web; Path = path; }
    }

    public class Folder : ClientObject
    {
        internal Folder(ClientContext context, Func<FolderData> locate) : base(context, locate) { }
        internal FolderData Data { get { return (FolderData)Found; } }
        internal FolderData Locate() { return (FolderData)LocateNow(); }

        public string Name { get { return System.IO.Path.GetFileName(Data.Path); } }
        public string ServerRelativeUrl { get { return Store.Url(Data.Web.HostDir, Data.Path); } }
        /// <summary>
        /// A folder with no item behind it, such as a library's root, reports its list's Id here;
        /// in SharePoint a root folder has a UniqueId of its own.
        /// </summary>
        public Guid UniqueId { get { var item = Data.Web.ItemAt(Data.Path); return item == null ? Data.Web.ListOf(Data.Path).Id : (Guid)item.Meta.Attribute("UniqueId"); } }
        public FileCollection Files { get { return new FileCollection(this); } }
        public FolderCollection Folders { get { return new FolderCollection(this); } }

        public ListItem ListItemAllFields
        {
            get { return new ListItem(Ctx, () => { var f = Locate(); var item = f.Web.ItemAt(f.Path); if (item == null) throw new ServerException("File Not Found."); return item; }); }
        }

        public ClientResult<Guid> Recycle()
        {
            var result = new ClientResult<Guid>();
            string user = Ctx.UserName;
            Ctx.Enqueue(() => { var f = Locate(); result.Value = f.Web.Recycle(f.Path, user); });
            return result;
        }

        internal string Target(string url)
        {
            if (url.Contains("://")) url = new Uri(url).AbsolutePath;
            var folder = Locate();
            return url.StartsWith("/") ? Store.Local(folder.Web.HostDir, url) : System.IO.Path.Combine(folder.Path, url.Replace('/', System.IO.Path.DirectorySeparatorChar));
        }
    }

    public class FolderCollection : ClientObjectCollection<Folder>
    {
        readonly Folder _parent;
        internal FolderCollection(Folder parent) : base(parent.Ctx) { _parent = parent; }

        internal override IEnumerable<Folder> Fetch()
        {
            var parent = _parent.Locate();
            return Directory.GetDirectories(parent.Path).Where(d => !Store.Hidden(d)).OrderBy(d => d, StringComparer.Ordinal)
                .Select(d => new Folder(Ctx, () => new FolderData(parent.Web, d)));
        }

        public Folder Add(string url)
        {
            string user = Ctx.UserName;
            string path = null;
            Ctx.Enqueue(() =>
            {
                path = _parent.Target(url);
                var web = _parent.Locate().Web;
                var list = web.ListOf(path);
                if (list == null || list.Dir == path) throw new ServerException("File Not Found.");
                if (System.IO.File.Exists(path)) throw new ServerException("A file with the name " + Store.Url(web.HostDir, path) + " already exists.");
                bool made = !Directory.Exists(path);
                Directory.CreateDirectory(path);
                list.Touch(path, user, made);
            });
            return new Folder(Ctx, () => new FolderData(_parent.Locate().Web, path ?? _parent.Target(url)));
        }
    }

    public class FileCreationInformation
    {
        public byte[] Content { get; set; }
        public bool Overwrite { get; set; }
        public string Url { get; set; }
    }

    public class FileInformation
    {
        internal FileInformation(Stream stream) { Stream = stream; }
        public Stream Stream { get; private set; }
    }

    /// <summary>
    /// Only ListItemAllFields is exposed; SharePoint's File also has its name, URL, length and
    /// other properties.
    /// </summary>
    public class File : ClientObject
    {
        internal File(ClientContext context, Func<FolderData> locate) : base(context, locate) { }
        internal FolderData Locate() { return (FolderData)LocateNow(); }

        public ListItem ListItemAllFields
        {
            get { return new ListItem(Ctx, () => { var f = Locate(); var item = f.Web.ItemAt(f.Path); if (item == null) throw new ServerException("File Not Found."); return item; }); }
        }

        /// <summary>Reads the file at once (a plain HTTP GET in SharePoint).</summary>
        public static FileInformation OpenBinaryDirect(ClientContext context, string serverRelativeUrl)
        {
            lock (Store.Gate)
            {
                string path = Store.OpenWeb(context.Url).Local(serverRelativeUrl);
                if (!System.IO.File.Exists(path)) throw new WebException("The remote server returned an error: (404) Not Found.");
                return new FileInformation(new MemoryStream(System.IO.File.ReadAllBytes(path)));
            }
        }
    }

    /// <summary>
    /// Not a collection here: it cannot be loaded or enumerated, unlike SharePoint's
    /// FileCollection, and it only adds files.
    /// </summary>
    public class FileCollection : ClientObject
    {
        readonly Folder _folder;
        internal FileCollection(Folder folder) : base(folder.Ctx, () => folder.Locate()) { _folder = folder; }

        public File Add(FileCreationInformation parameters)
        {
            string user = Ctx.UserName;
            byte[] content = parameters.Content ?? new byte[0];
            bool overwrite = parameters.Overwrite;
            string url = parameters.Url;
            Ctx.Enqueue(() =>
            {
                string path = _folder.Target(url);
                var web = _folder.Locate().Web;
                var list = web.ListOf(path);
                if (list == null || !Directory.Exists(System.IO.Path.GetDirectoryName(path))) throw new ServerException("File Not Found.");
                bool exists = System.IO.File.Exists(path);
                if ((exists && !overwrite) || Directory.Exists(path)) throw new ServerException("A file with the name " + Store.Url(web.HostDir, path) + " already exists.");
                System.IO.File.WriteAllBytes(path, content);
                list.Touch(path, user, !exists);
            });
            return new File(Ctx, () => new FolderData(_folder.Locate().Web, _folder.Target(url)));
        }
    }

    public class FieldUserValue
    {
        public string LookupValue { get; set; }
    }

    public class ListItem : ClientObject
    {
        Dictionary<string, object> _values;
        readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
        internal ListItem(ClientContext context, Func<ItemData> locate) : base(context, locate) { }
        internal ItemData Data { get { return (ItemData)Found; } }
        internal ItemData Locate() { return (ItemData)LocateNow(); }

        internal override void Refresh() { base.Refresh(); _values = Data.Fields(); }

        /// <summary>
        /// As with other properties here, the values are read from the store on first use even if
        /// the item was never loaded.
        /// </summary>
        public Dictionary<string, object> FieldValues { get { if (_values == null) lock (Store.Gate) _values = Data.Fields(); return _values; } }

        public object this[string fieldName]
        {
            get { object value; return FieldValues.TryGetValue(fieldName, out value) ? value : null; }
            set { FieldValues[fieldName] = value; _changes[fieldName] = value; }
        }

        /// <summary>Saves the fields set on the item: Title, and FileLeafRef (the name, which renames it).</summary>
        public void Update()
        {
            var changes = new Dictionary<string, object>(_changes);
            _changes.Clear();
            string user = Ctx.UserName;
            Ctx.Enqueue(() =>
            {
                var item = Locate();
                object value;
                // Fields other than Title and FileLeafRef are dropped without an error, where
                // SharePoint would store them.
                if (changes.TryGetValue("Title", out value)) item.Meta.SetAttributeValue("Title", value == null ? null : value.ToString());
                item.List.Save();
                if (changes.TryGetValue("FileLeafRef", out value)) item.List.Rename(item, value.ToString(), user);
                else item.List.Touch(item.Path, user, false);
            });
        }

        public ClientResult<Guid> Recycle()
        {
            var result = new ClientResult<Guid>();
            string user = Ctx.UserName;
            Ctx.Enqueue(() => { var item = Locate(); result.Value = item.List.Web.Recycle(item.Path, user); });
            return result;
        }
    }

    public class ListItemCollectionPosition
    {
        public string PagingInfo { get; set; }
    }

    public class CamlQuery
    {
        public string ViewXml { get; set; }
        public string FolderServerRelativeUrl { get; set; }
        public ListItemCollectionPosition ListItemCollectionPosition { get; set; }
    }

    public class ListItemCollection : ClientObjectCollection<ListItem>
    {
        readonly List _list;
        readonly CamlQuery _query;
        internal ListItemCollection(List list, CamlQuery query) : base(list.Ctx) { _list = list; _query = query; }

        public ListItemCollectionPosition ListItemCollectionPosition { get; private set; }

        internal override IEnumerable<ListItem> Fetch()
        {
            string next;
            var items = Caml.Run(_list.Locate(), _query, out next);
            ListItemCollectionPosition = next == null ? null : new ListItemCollectionPosition { PagingInfo = next };
            return items.Select(i =>
            {
                var item = new ListItem(Ctx, () => { var again = i.List.Items().FirstOrDefault(x => x.Id == i.Id); if (again == null) throw new ServerException("Item does not exist. It may have been deleted by another user."); return again; });
                item.Refresh();
                return item;
            });
        }
    }

    public enum RecycleBinItemType { None, File, FileVersion, ListItem, List, Folder, FolderWithLists, Attachment, ListItemVersion, CascadeParent, Web }

    public class RecycleBinItem : ClientObject
    {
        readonly Web _web;
        internal RecycleBinItem(Web web, Func<System.Xml.Linq.XElement> locate) : base(web.Ctx, locate) { _web = web; }
        System.Xml.Linq.XElement Data { get { return (System.Xml.Linq.XElement)Found; } }
        System.Xml.Linq.XElement Locate() { return (System.Xml.Linq.XElement)LocateNow(); }

        public Guid Id { get { return (Guid)Data.Attribute("Id"); } }
        public string Title { get { return (string)Data.Attribute("Title"); } }
        public string LeafName { get { return (string)Data.Attribute("LeafName"); } }
        public string DirName { get { return (string)Data.Attribute("DirName"); } }
        public RecycleBinItemType ItemType { get { return (RecycleBinItemType)Enum.Parse(typeof(RecycleBinItemType), (string)Data.Attribute("ItemType")); } }
        public DateTime DeletedDate { get { return (DateTime)Data.Attribute("DeletedDate"); } }

        public void Restore() { Ctx.Enqueue(() => _web.Locate().Restore((Guid)Locate().Attribute("Id"))); }

        public void DeleteObject() { Ctx.Enqueue(() => _web.Locate().Purge((Guid)Locate().Attribute("Id"))); }
    }

    public class RecycleBinItemCollection : ClientObjectCollection<RecycleBinItem>
    {
        readonly Web _web;
        internal RecycleBinItemCollection(Web web) : base(web.Ctx) { _web = web; }

        internal override IEnumerable<RecycleBinItem> Fetch()
        {
            return _web.Locate().RecycleBin.Select(e => { var item = new RecycleBinItem(_web, () => e); item.Refresh(); return item; });
        }

        public RecycleBinItem GetById(Guid id)
        {
            return new RecycleBinItem(_web, () => _web.Locate().RecycleRecord(id));
        }
    }
}
