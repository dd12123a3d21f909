// Stand-in for DotNetNuke.Framework.Providers (DotNetNuke.dll): reads the <dotnetnuke><data> provider
// section of web.config. The environment variable DNN_DATABASE, when set, names the MariaDB database
// used instead of the configured one (the tests use their own database).
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Web.Configuration;
using System.Xml;

namespace DotNetNuke.Framework.Providers
{
    public class Provider
    {
        public Provider(XmlAttributeCollection attributes)
        {
            Attributes = new NameValueCollection();
            foreach (XmlAttribute attribute in attributes) Attributes[attribute.Name] = attribute.Value;
            Name = Attributes["name"];
            Type = Attributes["type"];
            string database = Environment.GetEnvironmentVariable("DNN_DATABASE");
            if (!string.IsNullOrEmpty(database) && Attributes["connectionString"] != null)
            {
                var builder = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = Attributes["connectionString"] };
                builder["Database"] = database;
                Attributes["connectionString"] = builder.ConnectionString;
            }
        }

        public string Name { get; private set; }
        public string Type { get; private set; }
        public NameValueCollection Attributes { get; private set; }
    }

    public class ProviderConfiguration
    {
        public string DefaultProvider { get; private set; }
        public Hashtable Providers { get; } = new Hashtable();

        public static ProviderConfiguration GetProviderConfiguration(string strProvider)
        {
            var node = ConfigurationManager.GetSection("dotnetnuke/" + strProvider) as XmlNode;
            if (node == null) return null;
            var configuration = new ProviderConfiguration { DefaultProvider = node.Attributes["defaultProvider"] != null ? node.Attributes["defaultProvider"].Value : "" };
            foreach (XmlNode add in node.SelectNodes("providers/add"))
            {
                var provider = new Provider(add.Attributes);
                configuration.Providers[provider.Name] = provider;
            }
            return configuration;
        }
    }

    public class ProviderConfigurationHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            // This stub hands back the raw XML node, and GetProviderConfiguration parses it again
            // on every call. DNN's handler returns a ProviderConfiguration already built from the
            // node.
            return section;
        }
    }
}
