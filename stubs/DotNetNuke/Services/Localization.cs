// Stand-in for DotNetNuke.Services.Localization (DotNetNuke.dll): reads the .resx file named by the
// resource file path when there is one, else returns the key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Xml.Linq;
using DotNetNuke.StandIn;

namespace DotNetNuke.Services.Localization
{
    public enum CultureDropDownTypes { DisplayName, EnglishName, Lcid, Name, NativeName, TwoLetterIsoCode, ThreeLetterIsoCode }

    public class Locale
    {
        public string Code { get; set; }
        public string Fallback { get; set; }
        public int LanguageId { get; set; }
        public string Text { get { return Culture.DisplayName; } }
        public string NativeName { get { return Culture.NativeName; } }
        public string EnglishName { get { return Culture.EnglishName; } }
        CultureInfo Culture { get { return CultureInfo.GetCultureInfo(Code); } }
    }

    public interface ILocalizable
    {
        string LocalResourceFile { get; set; }
        bool Localize { get; set; }
        void LocalizeStrings();
    }

    public interface ILocaleController
    {
        Dictionary<string, Locale> GetLocales(int portalID);
    }

    // the portal's languages: en-US (the default) only
    public class LocaleController : ILocaleController
    {
        static readonly List<Locale> Locales = new List<Locale> { new Locale { Code = "en-US", Fallback = "en-US", LanguageId = 1 } };
        public static LocaleController Instance { get { return new LocaleController(); } }

        public Dictionary<string, Locale> GetLocales(int portalID)
        {
            return Locales.ToDictionary(l => l.Code, StringComparer.OrdinalIgnoreCase);
        }

        public Locale GetLocale(int portalID, string code)
        {
            return Locales.FirstOrDefault(l => string.Equals(l.Code, code, StringComparison.OrdinalIgnoreCase));
        }

        public Locale GetDefaultLocale(int portalID)
        {
            return GetLocale(portalID, Entities.Portals.PortalController.GetPortalDefaultLanguage(portalID));
        }
    }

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

        public static void LoadTimeZoneDropDownList(DropDownList list, string language, string selectedValue)
        {
            list.Items.Clear();
            foreach (var zone in TimeZoneInfo.GetSystemTimeZones().GroupBy(z => (int)z.BaseUtcOffset.TotalMinutes).OrderBy(g => g.Key))
                list.Items.Add(new ListItem(zone.First().DisplayName, zone.Key.ToString()));
            var item = list.Items.FindByValue(selectedValue);
            if (item != null) item.Selected = true;
        }

        public static void LoadCultureDropDownList(DropDownList list, CultureDropDownTypes displayType, string selectedValue)
        {
            list.Items.Clear();
            foreach (var locale in LocaleController.Instance.GetLocales(0).Values)
            {
                var culture = CultureInfo.GetCultureInfo(locale.Code);
                list.Items.Add(new ListItem(displayType == CultureDropDownTypes.EnglishName ? culture.EnglishName : displayType == CultureDropDownTypes.DisplayName ? culture.DisplayName : culture.NativeName, culture.Name));
            }
            var item = list.Items.FindByValue(selectedValue);
            if (item != null) item.Selected = true;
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
