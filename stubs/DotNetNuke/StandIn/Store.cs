// Stand-in for the DNN host's own database: portals, tabs, modules, desktop modules (read from the
// module manifests under ~/DesktopModules), users, roles, host/portal/module settings. Kept in memory,
// seeded with portal 0 on localhost, a host, an administrator, a registered user and anonymous. What DNN
// keeps in its database and the module writes (tabs with their permissions, modules, module and tab-module
// settings, host and portal settings, profile properties) is also saved, on each change, in DNN_* tables of the site's MariaDB
// database, and read back at the next start on that database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Hosting;
using System.Xml.Linq;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Definitions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Security.Roles;
using MySqlConnector;

namespace DotNetNuke.StandIn
{
    public static class Store
    {
        public static readonly object Gate = new object();
        public static readonly List<PortalInfo> Portals = new List<PortalInfo>();
        public static readonly List<PortalAliasInfo> Aliases = new List<PortalAliasInfo>();
        public static readonly List<TabInfo> Tabs = new List<TabInfo>();
        public static readonly List<ModuleInfo> Modules = new List<ModuleInfo>();
        public static readonly List<DesktopModuleInfo> DesktopModules = new List<DesktopModuleInfo>();
        public static readonly List<ModuleDefinitionInfo> Definitions = new List<ModuleDefinitionInfo>();
        public static readonly List<ModuleControlInfo> Controls = new List<ModuleControlInfo>();
        public static readonly List<UserInfo> Users = new List<UserInfo>();
        public static readonly List<RoleInfo> Roles = new List<RoleInfo>();
        public static readonly Hashtable HostSettings = new Hashtable(StringComparer.OrdinalIgnoreCase);
        public static readonly Hashtable SiteSettings = new Hashtable(StringComparer.OrdinalIgnoreCase);
        public static readonly Dictionary<int, Hashtable> ModuleSettings = new Dictionary<int, Hashtable>();
        public static readonly Dictionary<int, Hashtable> TabModuleSettings = new Dictionary<int, Hashtable>();
        public static readonly Dictionary<string, string> Passwords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public static readonly Dictionary<string, string> Profiles = new Dictionary<string, string>(); // "<userId>/<property>"
        public static string SiteRoot;
        /// <summary>True when the store was read back from the database (an earlier start on it saved it).</summary>
        public static bool Kept { get; private set; }

        static Store()
        {
            SiteRoot = HostingEnvironment.ApplicationPhysicalPath ?? Environment.GetEnvironmentVariable("DNN_SITE_ROOT") ?? AppDomain.CurrentDomain.BaseDirectory;
            Seed();
            Load();
        }

        /// <summary>A setting row: host (Id ""), portal (its id), module, tab module or profile (user id) setting.</summary>
        public class Setting { public string Kind { get; set; } public string Id { get; set; } public string Name { get; set; } public string Value { get; set; } }

        static readonly Type[] Kinds = { typeof(TabInfo), typeof(TabPermissionInfo), typeof(ModuleInfo), typeof(Setting) };

        static string Table(Type kind) { return "DNN_" + kind.Name; }

        // the plain properties of a kind, one column each
        static PropertyInfo[] Columns(Type kind)
        {
            return kind.GetProperties().Where(p => p.GetSetMethod() != null && p.GetIndexParameters().Length == 0 && (p.PropertyType.IsPrimitive
                || p.PropertyType.IsEnum || p.PropertyType == typeof(string) || p.PropertyType == typeof(Guid) || p.PropertyType == typeof(DateTime))).ToArray();
        }

        static MySqlConnection Open()
        {
            var connection = new MySqlConnection(Common.Utilities.Config.GetConnectionString());
            connection.Open();
            return connection;
        }

        static void Execute(MySqlConnection connection, string sql, List<object> values = null)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; values != null && i < values.Count; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
            command.ExecuteNonQuery();
        }

        /// <summary>Reads the saved tabs, modules and settings back, when an earlier start saved them.</summary>
        static void Load()
        {
            var rows = new Dictionary<Type, List<object>>();
            using (var connection = Open())
            {
                foreach (var kind in Kinds)
                {
                    var columns = Columns(kind);
                    Execute(connection, "CREATE TABLE IF NOT EXISTS " + Table(kind) + " (" + string.Join(", ", columns.Select(c => "`" + c.Name + "` LONGTEXT NULL")) + ")");
                    rows[kind] = new List<object>();
                    var command = connection.CreateCommand();
                    command.CommandText = "SELECT * FROM " + Table(kind);
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                        {
                            var item = Activator.CreateInstance(kind);
                            foreach (var column in columns)
                                if (!reader.IsDBNull(reader.GetOrdinal(column.Name)))
                                    column.SetValue(item, TypeDescriptor.GetConverter(column.PropertyType).ConvertFromInvariantString(reader.GetString(reader.GetOrdinal(column.Name))));
                            rows[kind].Add(item);
                        }
                }
            }
            if (rows[typeof(TabInfo)].Count == 0) return;
            Kept = true;
            Tabs.Clear();
            Tabs.AddRange(rows[typeof(TabInfo)].Cast<TabInfo>());
            Modules.Clear();
            Modules.AddRange(rows[typeof(ModuleInfo)].Cast<ModuleInfo>());
            foreach (TabPermissionInfo permission in rows[typeof(TabPermissionInfo)]) Tabs.First(t => t.TabID == permission.TabID).TabPermissions.Add(permission);
            foreach (Setting setting in rows[typeof(Setting)])
            {
                if (setting.Kind == "Host") HostSettings[setting.Name] = setting.Value;
                if (setting.Kind == "Portal") SiteSettings[setting.Name] = setting.Value;
                if (setting.Kind == "Module") ModuleController.Instance.GetModuleSettings(int.Parse(setting.Id))[setting.Name] = setting.Value;
                if (setting.Kind == "TabModule") ModuleController.Instance.GetTabModuleSettings(int.Parse(setting.Id))[setting.Name] = setting.Value;
                if (setting.Kind == "Profile") Profiles[setting.Id + "/" + setting.Name] = setting.Value;
            }
        }

        /// <summary>Saves the tabs with their permissions, the modules, the settings and profile properties (DNN writes each change
        /// to its database).</summary>
        public static void Save()
        {
            lock (Gate)
            {
                var settings = new List<Setting>();
                Action<string, object, IDictionary> add = (kind, id, values) => { foreach (DictionaryEntry entry in values) settings.Add(new Setting { Kind = kind, Id = id.ToString(), Name = entry.Key.ToString(), Value = Convert.ToString(entry.Value) }); };
                add("Host", "", HostSettings);
                add("Portal", 0, SiteSettings);
                foreach (var pair in ModuleSettings) add("Module", pair.Key, pair.Value);
                foreach (var pair in TabModuleSettings) add("TabModule", pair.Key, pair.Value);
                settings.AddRange(Profiles.Select(p => new Setting { Kind = "Profile", Id = p.Key.Split('/')[0], Name = p.Key.Substring(p.Key.IndexOf('/') + 1), Value = p.Value }));
                var rows = new Dictionary<Type, IEnumerable<object>>
                {
                    { typeof(TabInfo), Tabs }, { typeof(TabPermissionInfo), Tabs.SelectMany(t => t.TabPermissions.ToList()) }, { typeof(ModuleInfo), Modules },
                    { typeof(Setting), settings }
                };
                using (var connection = Open())
                    foreach (var kind in Kinds)
                    {
                        Execute(connection, "DELETE FROM " + Table(kind));
                        var columns = Columns(kind);
                        var values = new List<object>();
                        var tuples = rows[kind].Select(item => "(" + string.Join(", ", columns.Select(c => { var value = c.GetValue(item); values.Add(value == null ? null : TypeDescriptor.GetConverter(c.PropertyType).ConvertToInvariantString(value)); return "@p" + (values.Count - 1); })) + ")").ToList();
                        if (tuples.Count > 0) Execute(connection, "INSERT INTO " + Table(kind) + " (" + string.Join(", ", columns.Select(c => "`" + c.Name + "`")) + ") VALUES " + string.Join(", ", tuples), values);
                    }
            }
        }

        public static int NextId<T>(IEnumerable<T> items, Func<T, int> id)
        {
            return items.Select(id).DefaultIfEmpty(0).Max() + 1;
        }

        public static string RoleName(int roleId)
        {
            if (roleId == -1) return "All Users";
            if (roleId == -3) return "Unauthenticated Users";
            lock (Gate) return Roles.Where(r => r.RoleID == roleId).Select(r => r.RoleName).FirstOrDefault();
        }

        static void Seed()
        {
            HostSettings["PackageInstallationID"] = "";
            // the install's own host settings, as DNN's installer writes them: its GUID and the host portal
            HostSettings["GUID"] = HostSettings["HostGUID"] = "0e4c7b62-3f5a-4d8e-9b1c-2a6f8d3e5c71";
            HostSettings["HostPortalId"] = "0";
            var portal = new PortalInfo { PortalID = 0, PortalName = "GalvaRio", HomeDirectory = "Portals/0/", AdministratorRoleId = 0, AdministratorRoleName = "Administrators", RegisteredRoleId = 1, RegisteredRoleName = "Registered Users", DefaultLanguage = "en-US", AdministratorId = 2, GUID = new Guid("5bd2d5a4-1b0f-4e0c-a5c7-6a1f4e4bd6f1") };
            Portals.Add(portal);
            Aliases.Add(new PortalAliasInfo { PortalAliasID = 1, PortalID = 0, HTTPAlias = "localhost", IsPrimary = true });
            Aliases.Add(new PortalAliasInfo { PortalAliasID = 2, PortalID = 0, HTTPAlias = "127.0.0.1:8080" });
            Roles.Add(new RoleInfo { RoleID = 0, PortalID = 0, RoleName = "Administrators" });
            Roles.Add(new RoleInfo { RoleID = 1, PortalID = 0, RoleName = "Registered Users" });
            Roles.Add(new RoleInfo { RoleID = 2, PortalID = 0, RoleName = "Subscribers" });
            AddUser(1, "host", "Host Account", "dnnhost", true);
            AddUser(2, "admin", "Administrator Account", "dnnadmin", false, "Administrators", "Registered Users", "Subscribers");
            AddUser(3, "user", "Registered User", "dnnuser", false, "Registered Users", "Subscribers");
            LoadManifests();
            int tabId = 1;
            foreach (var definition in Definitions)
            {
                var desktop = DesktopModules.First(d => d.DesktopModuleID == definition.DesktopModuleID);
                var tab = new TabInfo { TabID = tabId, PortalID = 0, TabName = tabId == 1 ? "Home" : definition.FriendlyName, Title = definition.FriendlyName, ParentId = -1, TabOrder = tabId * 2, IsVisible = true, Level = 0 };
                tab.TabPath = "//" + tab.TabName.Replace(" ", "");
                Tabs.Add(tab);
                Modules.Add(new ModuleInfo { ModuleID = tabId, TabModuleID = tabId, TabID = tabId, PortalID = 0, ModuleTitle = definition.FriendlyName, ModuleDefID = definition.ModuleDefID, DesktopModuleID = desktop.DesktopModuleID, PaneName = "ContentPane", ModuleOrder = 1 });
                tabId++;
            }
            if (Tabs.Count == 0)
                Tabs.Add(new TabInfo { TabID = 1, PortalID = 0, TabName = "Home", Title = "Home", TabPath = "//Home", ParentId = -1, IsVisible = true });
            portal.HomeTabId = 1;
        }

        static void AddUser(int id, string name, string display, string password, bool superUser, params string[] roles)
        {
            Users.Add(new UserInfo { UserID = id, PortalID = 0, Username = name, DisplayName = display, FirstName = display.Split(' ')[0], LastName = display.Split(' ').Last(), Email = name + "@localhost", IsSuperUser = superUser, Roles = roles });
            Passwords[name] = password;
        }

        static void LoadManifests()
        {
            string folder = Path.Combine(SiteRoot, "DesktopModules");
            if (!Directory.Exists(folder)) return;
            foreach (var file in Directory.GetFiles(folder, "*.dnn", SearchOption.AllDirectories).OrderBy(f => f))
            {
                foreach (var desktopElement in XDocument.Load(file).Descendants("desktopModule"))
                {
                    var package = desktopElement.Ancestors("package").FirstOrDefault();
                    var desktop = new DesktopModuleInfo
                    {
                        DesktopModuleID = DesktopModules.Count + 1,
                        ModuleName = (string)desktopElement.Element("moduleName"),
                        FolderName = (string)desktopElement.Element("foldername"),
                        FriendlyName = package != null ? (string)package.Element("friendlyName") ?? (string)package.Attribute("name") : (string)desktopElement.Element("moduleName"),
                        BusinessControllerClass = (string)desktopElement.Element("businessControllerClass") ?? "",
                        Version = package != null ? (string)package.Attribute("version") ?? "" : ""
                    };
                    desktop.PackageID = desktop.DesktopModuleID;
                    DesktopModules.Add(desktop);
                    foreach (var definitionElement in desktopElement.Descendants("moduleDefinition"))
                    {
                        var definition = new ModuleDefinitionInfo { ModuleDefID = Definitions.Count + 1, DesktopModuleID = desktop.DesktopModuleID, FriendlyName = (string)definitionElement.Element("friendlyName"), DefinitionName = (string)definitionElement.Element("definitionName") ?? (string)definitionElement.Element("friendlyName") };
                        Definitions.Add(definition);
                        foreach (var control in definitionElement.Descendants("moduleControl"))
                        {
                            Controls.Add(new ModuleControlInfo
                            {
                                ModuleControlID = Controls.Count + 1,
                                ModuleDefID = definition.ModuleDefID,
                                ControlKey = (string)control.Element("controlKey") ?? "",
                                ControlSrc = (string)control.Element("controlSrc") ?? "",
                                ControlTitle = (string)control.Element("controlTitle") ?? "",
                                ControlType = (string)control.Element("controlType") ?? "View",
                                SupportsPopUps = (string)control.Element("supportsPopUps") == "true"
                            });
                        }
                    }
                }
            }
        }
    }
}
