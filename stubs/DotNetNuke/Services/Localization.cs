// Stand-in for DotNetNuke.Services.Localization (DotNetNuke.dll): reads the .resx file named by the
// resource file path when there is one, else returns the key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Xml.Linq;
using DotNetNuke.StandIn;

namespace DotNetNuke.Services.Localization
{
    public class Localization
    {
        public const string LocalResourceDirectory = "App_LocalResources";
        public const string LocalSharedResourceFile = "SharedResources.resx";
        public const string GlobalResourceFile = "~/App_GlobalResources/GlobalResources.resx";
        public const string SharedResourceFile = "~/App_GlobalResources/SharedResources.resx";

        static readonly Dictionary<string, Dictionary<string, string>> Files = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public static string GetString(string key)
        {
            return GetString(key, GlobalResourceFile);
        }

        public static string GetString(string key, string resourceFileRoot)
        {
            if (string.IsNullOrEmpty(key)) return key;
            var entries = Load(resourceFileRoot);
            string value;
            if (entries.TryGetValue(key, out value)) return value;
            if (key.IndexOf('.') < 0 && entries.TryGetValue(key + ".Text", out value)) return value;
            return key;
        }

        public static string GetString(string key, string resourceFileRoot, string language)
        {
            return GetString(key, resourceFileRoot);
        }

        static Dictionary<string, string> Load(string resourceFileRoot)
        {
            string path = MapPath(resourceFileRoot);
            lock (Files)
            {
                Dictionary<string, string> entries;
                if (path == null) return new Dictionary<string, string>();
                if (Files.TryGetValue(path, out entries)) return entries;
                entries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (File.Exists(path))
                    foreach (var data in XDocument.Load(path).Root.Elements("data"))
                        entries[(string)data.Attribute("name")] = (string)data.Element("value") ?? "";
                Files[path] = entries;
                return entries;
            }
        }

        static string MapPath(string resourceFileRoot)
        {
            if (string.IsNullOrEmpty(resourceFileRoot)) return null;
            string file = resourceFileRoot.EndsWith(".resx", StringComparison.OrdinalIgnoreCase) ? resourceFileRoot : resourceFileRoot + ".resx";
            if (file.StartsWith("~/")) file = file.Substring(2);
            string appPath = (HttpRuntime.AppDomainAppVirtualPath ?? "/").TrimEnd('/') + "/";
            if (file.StartsWith(appPath)) file = file.Substring(appPath.Length);
            return Path.Combine(Store.SiteRoot, file.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
