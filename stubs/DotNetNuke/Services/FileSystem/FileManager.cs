// Stand-in for DotNetNuke.Services.FileSystem (DotNetNuke.dll): files and folders kept for real under the
// portal's home directory (site/Portals/0/). DNN's Files table is the index file "files.idx" there (one
// "id<TAB>path" line per file), so FileID=n links stay valid across restarts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security.Permissions;
using DotNetNuke.StandIn;

namespace DotNetNuke.Services.FileSystem
{
    public interface IFileInfo
    {
        int FileId { get; set; }
        int PortalId { get; set; }
        string FileName { get; set; }
        string Folder { get; set; }
        string Extension { get; }
        string RelativePath { get; }
        string PhysicalPath { get; }
        long Size { get; set; }
        int Width { get; }
        int Height { get; }
    }

    public interface IFolderInfo
    {
        int FolderID { get; set; }
        int PortalID { get; set; }
        string FolderPath { get; set; }
        string PhysicalPath { get; }
        FolderPermissionCollection FolderPermissions { get; }
    }

    public class FileInfo : IFileInfo
    {
        public int FileId { get; set; }
        public int PortalId { get; set; }
        public string FileName { get; set; }
        public string Folder { get; set; }
        public long Size { get; set; }
        public string Extension { get { return Path.GetExtension(FileName).TrimStart('.').ToLowerInvariant(); } }
        public string RelativePath { get { return Folder + FileName; } }
        public string PhysicalPath { get { return PathUtils.Instance.MapPortalPath(PortalId, RelativePath); } }
        public int Width { get { return Dimension(true); } }
        public int Height { get { return Dimension(false); } }

        int Dimension(bool width)
        {
            if (!File.Exists(PhysicalPath) || !new[] { "jpg", "jpeg", "jpe", "gif", "bmp", "png" }.Contains(Extension)) return -1;
            using (var image = System.Drawing.Image.FromFile(PhysicalPath)) return width ? image.Width : image.Height;
        }
    }

    public class FolderInfo : IFolderInfo
    {
        public int FolderID { get; set; }
        public int PortalID { get; set; }
        public string FolderPath { get; set; }
        public string PhysicalPath { get { return PathUtils.Instance.MapPortalPath(PortalID, FolderPath); } }
        public FolderPermissionCollection FolderPermissions { get; } = new FolderPermissionCollection();
    }

    public class FolderMappingInfo
    {
        public int FolderMappingID { get; set; }
        public int PortalID { get; set; }
        public string MappingName { get; set; }
    }

    public class FolderMappingController
    {
        public static FolderMappingController Instance { get { return new FolderMappingController(); } }

        public FolderMappingInfo GetDefaultFolderMapping(int portalId)
        {
            return new FolderMappingInfo { FolderMappingID = 1, PortalID = portalId, MappingName = "Standard" };
        }
    }

    public class FileExtensionWhitelist
    {
        readonly string[] _extensions;
        public FileExtensionWhitelist(string extensions) { _extensions = extensions.ToLowerInvariant().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim().TrimStart('.')).ToArray(); }
        public bool IsAllowedExtension(string extension) { return _extensions.Contains(extension.TrimStart('.').ToLowerInvariant()); }
        public string ToDisplayString() { return string.Join(", ", _extensions.Select(e => "*." + e)); }
    }

    public class PermissionsNotMetException : Exception { public PermissionsNotMetException(string message) : base(message) { } }
    public class NoSpaceAvailableException : Exception { public NoSpaceAvailableException(string message) : base(message) { } }
    public class InvalidFileExtensionException : Exception { public InvalidFileExtensionException(string message) : base(message) { } }

    public class FileManager
    {
        public static FileManager Instance { get { return new FileManager(); } }
        static readonly Dictionary<int, string> Index = new Dictionary<int, string>();
        static bool _loaded;

        static string IndexPath { get { return Path.Combine(PathUtils.Instance.GetRootFolderMapPath(0), "files.idx"); } }

        static void Load()
        {
            if (_loaded) return;
            _loaded = true;
            if (File.Exists(IndexPath))
                foreach (var line in File.ReadAllLines(IndexPath).Select(l => l.Split('\t')).Where(p => p.Length == 2))
                    Index[int.Parse(line[0])] = line[1];
        }

        static int Register(string relativePath)
        {
            lock (Index)
            {
                Load();
                var found = Index.FirstOrDefault(e => string.Equals(e.Value, relativePath, StringComparison.OrdinalIgnoreCase));
                if (found.Value != null) return found.Key;
                int id = Index.Keys.DefaultIfEmpty(0).Max() + 1;
                Index[id] = relativePath;
                Directory.CreateDirectory(Path.GetDirectoryName(IndexPath));
                File.AppendAllText(IndexPath, id + "\t" + relativePath + "\n");
                return id;
            }
        }

        static IFileInfo Describe(int id, string relativePath)
        {
            string folder = relativePath.Contains("/") ? relativePath.Substring(0, relativePath.LastIndexOf('/') + 1) : "";
            var file = new FileInfo { FileId = id, PortalId = 0, Folder = folder, FileName = relativePath.Substring(folder.Length) };
            file.Size = new System.IO.FileInfo(file.PhysicalPath).Length;
            return file;
        }

        public IFileInfo GetFile(int fileId)
        {
            string path;
            lock (Index)
            {
                Load();
                if (!Index.TryGetValue(fileId, out path)) return null;
            }
            return File.Exists(PathUtils.Instance.MapPortalPath(0, path)) ? Describe(fileId, path) : null;
        }

        public IFileInfo GetFile(int portalId, string relativePath)
        {
            relativePath = (relativePath ?? "").Replace('\\', '/').TrimStart('/');
            if (!File.Exists(PathUtils.Instance.MapPortalPath(portalId, relativePath))) return null;
            return Describe(Register(relativePath), relativePath);
        }

        public IFileInfo GetFile(IFolderInfo folder, string fileName)
        {
            return GetFile(folder.PortalID, folder.FolderPath + fileName);
        }

        public bool FileExists(IFolderInfo folder, string fileName)
        {
            return File.Exists(Path.Combine(folder.PhysicalPath, fileName));
        }

        public IFileInfo AddFile(IFolderInfo folder, string fileName, Stream fileContent, bool overwrite)
        {
            string extension = Path.GetExtension(fileName).TrimStart('.');
            if (!Entities.Host.Host.AllowedExtensionWhitelist.IsAllowedExtension(extension)) throw new InvalidFileExtensionException(fileName);
            string path = Path.Combine(folder.PhysicalPath, fileName);
            if (overwrite || !File.Exists(path))
            {
                Directory.CreateDirectory(folder.PhysicalPath);
                if (fileContent.CanSeek) fileContent.Position = 0; // as DNN's AddFile (it hashes the content first)
                using (var output = File.Create(path)) fileContent.CopyTo(output);
            }
            return GetFile(folder, fileName);
        }

        public void DeleteFile(IFileInfo file)
        {
            File.Delete(file.PhysicalPath);
        }

        public string GetUrl(IFileInfo file)
        {
            return file == null ? "" : Globals.ApplicationPath + "/Portals/" + file.PortalId + "/" + file.RelativePath;
        }
    }

    public interface IFolderManager
    {
        bool FolderExists(int portalId, string folderPath);
        IFolderInfo AddFolder(FolderMappingInfo folderMapping, string folderPath);
        IFolderInfo GetFolder(int portalId, string folderPath);
        void AddAllUserReadPermission(IFolderInfo folder, PermissionInfo permission);
        int Synchronize(int portalId, string relativePath, bool isRecursive, bool syncFiles);
    }

    public class FolderManager : IFolderManager
    {
        public static IFolderManager Instance { get { return new FolderManager(); } }
        // folders, with the permissions given to them, kept by the stand-in (the folders themselves are real)
        static readonly Dictionary<string, FolderInfo> Folders = new Dictionary<string, FolderInfo>(StringComparer.OrdinalIgnoreCase);

        public bool FolderExists(int portalId, string folderPath)
        {
            return Directory.Exists(PathUtils.Instance.MapPortalPath(portalId, PathUtils.Instance.FormatFolderPath(folderPath)));
        }

        public IFolderInfo AddFolder(FolderMappingInfo folderMapping, string folderPath)
        {
            Directory.CreateDirectory(PathUtils.Instance.MapPortalPath(folderMapping.PortalID, PathUtils.Instance.FormatFolderPath(folderPath)));
            return GetFolder(folderMapping.PortalID, folderPath);
        }

        public IFolderInfo GetFolder(int portalId, string folderPath)
        {
            folderPath = PathUtils.Instance.FormatFolderPath(folderPath);
            if (!FolderExists(portalId, folderPath)) return null;
            lock (Folders)
            {
                FolderInfo folder;
                if (!Folders.TryGetValue(portalId + "/" + folderPath, out folder))
                    Folders[portalId + "/" + folderPath] = folder = new FolderInfo { FolderID = Folders.Count + 1, PortalID = portalId, FolderPath = folderPath };
                return folder;
            }
        }

        public void AddAllUserReadPermission(IFolderInfo folder, PermissionInfo permission)
        {
            folder.FolderPermissions.Add(new FolderPermissionInfo(permission) { FolderID = folder.FolderID, RoleID = -1, RoleName = "All Users", AllowAccess = true });
        }

        // files are read from the disk as they are asked for: the count of files found under the path
        public int Synchronize(int portalId, string relativePath, bool isRecursive, bool syncFiles)
        {
            string root = Path.IsPathRooted(relativePath) ? relativePath : PathUtils.Instance.MapPortalPath(portalId, relativePath);
            return Directory.Exists(root) ? Directory.GetFiles(root, "*", isRecursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Length : 0;
        }
    }

    public class PathUtils
    {
        public enum UserFolderElement { Root = 0, SubFolder = 1 }
        public static PathUtils Instance { get { return new PathUtils(); } }

        public string FormatFolderPath(string folderPath)
        {
            folderPath = (folderPath ?? "").Replace('\\', '/').TrimStart('/');
            return folderPath == "" || folderPath.EndsWith("/") ? folderPath : folderPath + "/";
        }

        public string GetUserFolderPathElement(int userId, UserFolderElement mode)
        {
            return mode == UserFolderElement.Root ? "Users/" + (userId & 0xFF).ToString("000") : ((userId >> 8) & 0xFF).ToString("000");
        }

        public string GetRootFolderMapPath(int portalId)
        {
            var portal = PortalController.Instance.GetPortal(portalId);
            return Path.Combine(Store.SiteRoot, (portal == null ? "Portals/" + portalId + "/" : portal.HomeDirectory).Replace('/', Path.DirectorySeparatorChar));
        }

        internal string MapPortalPath(int portalId, string relativePath)
        {
            return Path.Combine(GetRootFolderMapPath(portalId), (relativePath ?? "").Replace('/', Path.DirectorySeparatorChar));
        }

        // "~/x", "/x" and "x" are read from the site's root
        public string MapPath(string path)
        {
            path = (path ?? "").Replace('\\', '/');
            if (path.StartsWith(Store.SiteRoot.Replace('\\', '/'))) return Path.GetFullPath(path); // already a physical path of the site, as DNN leaves it
            if (Globals.ApplicationPath.Length > 1 && path.StartsWith(Globals.ApplicationPath)) path = path.Substring(Globals.ApplicationPath.Length);
            return Path.GetFullPath(Path.Combine(Store.SiteRoot, path.TrimStart('~').TrimStart('/').Replace('/', Path.DirectorySeparatorChar)));
        }
    }
}
