using System.Xml;
using DotNetNuke.Framework.Providers;

namespace ProviderConfigLookup
{
    /// <summary>
    /// The provider ProviderConfigReader.ResolveProviderSource found in web.config, with the portal nodes of its section
    /// and whether it is the section's default provider.
    /// </summary>
    internal class ProviderXmlSource
    {
        public ProviderXmlSource(Provider provider, XmlNodeList portals, bool isExpectedDefault)
        {
            Provider = provider;
            Portals = portals;
            IsExpectedDefault = isExpectedDefault;
        }

        public Provider Provider { get; private set; }
        public XmlNodeList Portals { get; private set; }
        public bool IsExpectedDefault { get; private set; }
    }
}
