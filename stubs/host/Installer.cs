// Stand-in for DNN's module installer: creates the configured MariaDB database, runs the module's
// install.sql into it when its tables are missing, and calls each business controller's
// IUpgradeable.UpgradeModule with the manifest's version, once: not again on a database whose DNN state
// (the stand-in's store) an earlier start kept, where the module is installed already.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DotNetNuke.Entities.Modules;
using MySqlConnector;

namespace DnnHost
{
    public static class Installer
    {
        public const string ScriptPath = "DesktopModules/ContentManager/Providers/DataProviders/SqlDataProvider/install.sql";

        /// <summary>The data provider's connection string in site/web.config, with DNN_DATABASE applied.</summary>
        public static string ConnectionString(string site)
        {
            var add = XDocument.Load(Path.Combine(site, "web.config")).Descendants("data").Descendants("add").First();
            var builder = new MySqlConnectionStringBuilder((string)add.Attribute("connectionString"));
            string database = Environment.GetEnvironmentVariable("DNN_DATABASE");
            if (!string.IsNullOrEmpty(database)) builder.Database = database;
            return builder.ConnectionString;
        }

        public static string Install(string site, bool fresh = false)
        {
            var builder = new MySqlConnectionStringBuilder(ConnectionString(site));
            string database = builder.Database;
            builder.Database = "";
            using (var connection = new MySqlConnection(builder.ConnectionString))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = (fresh ? "DROP DATABASE IF EXISTS `" + database + "`; " : "") + "CREATE DATABASE IF NOT EXISTS `" + database + "` CHARACTER SET utf8mb4";
                command.ExecuteNonQuery();
                command.CommandText = "SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = '" + database + "'";
                if (Convert.ToInt32(command.ExecuteScalar()) > 0) return "Database " + database + " is installed.";
            }
            string script = Path.Combine(site, ScriptPath);
            if (!File.Exists(script)) return "No install script at " + script + ".";
            RunScript(ConnectionString(site), File.ReadAllText(script));
            return "Installed " + script + " into " + database + ".";
        }

        /// <summary>Runs a MariaDB script whose statements end with ';', or with the delimiter a
        /// "DELIMITER" line sets (for procedure bodies).</summary>
        public static void RunScript(string connectionString, string script)
        {
            using (var connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                foreach (var statement in Split(script))
                {
                    var command = connection.CreateCommand();
                    command.CommandText = statement;
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (MySqlException e)
                    {
                        throw new Exception(e.Message + " in:\n" + statement, e);
                    }
                }
            }
        }

        static IEnumerable<string> Split(string script)
        {
            string delimiter = ";";
            var current = new StringBuilder();
            foreach (var line in script.Replace("\r", "").Split('\n'))
            {
                var trimmed = line.Trim();
                if (trimmed.StartsWith("DELIMITER ", StringComparison.OrdinalIgnoreCase))
                {
                    delimiter = trimmed.Substring(10).Trim();
                    continue;
                }
                current.AppendLine(line);
                if (trimmed.EndsWith(delimiter))
                {
                    var statement = current.ToString().Trim();
                    statement = statement.Substring(0, statement.Length - delimiter.Length).Trim();
                    if (statement.Length > 0 && !statement.Split('\n').All(l => l.Trim().Length == 0 || l.Trim().StartsWith("--"))) yield return statement;
                    current.Clear();
                }
            }
            if (current.ToString().Trim().Length > 0 && !current.ToString().Split('\n').All(l => l.Trim().Length == 0 || l.Trim().StartsWith("--")))
                yield return current.ToString().Trim();
        }

        /// <summary>Called inside the application domain: DNN's installer calling IUpgradeable. DNN runs the
        /// modules' upgrades in the site's first request, whose portal (here portal 0's home page) is in the context.</summary>
        public static string Upgrade()
        {
            var log = new StringBuilder();
            if (DotNetNuke.StandIn.Store.Kept) return log.ToString();
            var portal = DotNetNuke.StandIn.Store.Portals[0];
            System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.Hosting.SimpleWorkerRequest("Default.aspx", "", new StringWriter()));
            System.Web.HttpContext.Current.Items["PortalSettings"] = new DotNetNuke.Entities.Portals.PortalSettings(portal.HomeTabId, portal);
            foreach (var desktop in DotNetNuke.StandIn.Store.DesktopModules.Where(d => !string.IsNullOrEmpty(d.BusinessControllerClass)))
            {
                var type = Type.GetType(desktop.BusinessControllerClass, false);
                var upgradeable = type == null ? null : Activator.CreateInstance(type) as IUpgradeable;
                if (upgradeable != null) log.AppendLine(desktop.ModuleName + " " + desktop.Version + ": " + upgradeable.UpgradeModule(desktop.Version));
            }
            System.Web.HttpContext.Current = null;
            return log.ToString();
        }
    }
}
