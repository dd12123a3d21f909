/*
 * Reads configuration into objects. ProfileSnapshot copies values from an IConfigSource once, at
 * construction, and derives legacy, stale and read-only flags from them. PortalConfigLoader and
 * FriendlyUrlSettingsCol build URL settings from the web application's provider section and from a
 * per-portal XML file. Control runs from LoadProviderSettings to SelectPortalNodes, then to the
 * FriendlyUrlSettingsCol constructor and LoadPortalSettings, which turns each portal node into a
 * settings object derived from the provider's base settings. Lookups by portal id fall back to the
 * base settings, and the file reads use HttpContext.Current, so they need a live web request.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Runtime.CompilerServices;

namespace App.Configuration.Profiles
{
    /// <summary>
    /// Holds a copy of profile values taken once; nothing here re-reads the source, so later
    /// changes to it show only if a setter is called.
    /// </summary>
    class ProfileSnapshot
    {
        private String source;
        private String edition;
        private System.Collections.Generic.List<String> tags;
        private DateTime expiresAt;
        private String owner;
        private Boolean isStale;
        private Boolean isLegacy;
        private Boolean isReadOnly;
        private Boolean isEnabled;
        private String description;
        /// <summary>
        /// Set once from the count of a second GetTags call and not updated when Tags is replaced.
        /// </summary>
        private int tagCount;
        private String category;
        private String label;
        /// <summary>
        /// Item count at construction, exposed read-only through Size.
        /// </summary>
        private int size;
        private String signature;
        /// <summary>
        /// Reads every value from config in one pass; isLegacy must be settled before Description
        /// is built, because it decides whether the suffix is added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ProfileSnapshot(IConfigSource config)
        {
            tags = config.GetTags();
            edition = config.GetEdition();
            source = config.GetSource();
            // When the expiry text does not parse, expiry becomes DateTime.MaxValue, which is
            // never before the cutoff below, so such a profile is never marked legacy.
            if(!DateTime.TryParse(config.GetExpiry(), out expiresAt))
            {
                expiresAt = DateTime.MaxValue;
                isLegacy = false;
            }
            // An expiry earlier than a fixed cutoff date marks the profile legacy, and a legacy
            // profile whose expiry has also passed is marked stale here.
            if(expiresAt < DateTime.Parse(String.Intern(Lookup.StringDecoder.Decode("", 18361547))))
            {
                isLegacy = true;
                if(expiresAt < DateTime.Now)
                    isStale = true;
            }
            // Read-only only when the edition matches one fixed value exactly; string == compares
            // ordinally and is case-sensitive.
            if(config.GetEdition() == String.Intern(Lookup.StringDecoder.Decode("", 971494490)))
            {
                isReadOnly = true;
            }
            owner = config.GetOwner();
            isStale = config.IsExpired();
            isEnabled = config.SupportsVersion(1.4);
            category = config.GetCategory();
            // Label joins prefix, a fixed separator and suffix in that order; string concatenation
            // treats a null prefix or suffix as empty.
            label = (config.GetLabelPrefix() + String.Intern(Lookup.StringDecoder.Decode("", 1852027305))) + config.GetLabelSuffix();
            signature = config.GetSignature();
            // Legacy profiles get a fixed text appended to their description; others keep the
            // description unchanged.
            if(isLegacy)
            {
                description = config.GetDescription() + String.Intern(Lookup.StringDecoder.Decode("", 1560660939));
            }
            else
            {
                description = config.GetDescription();
            }
            // Both counts are taken at this moment; a null list from the source would throw
            // NullReferenceException here.
            size = config.GetItems().Count;
            tagCount = config.GetTags().Count;
            return ;
        }
        public String Source
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return source;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                source = value;
            }
        }
        public String Edition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return edition;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                edition = value;
            }
        }
        public System.Collections.Generic.List<String> Tags
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return tags;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                tags = value;
            }
        }
        public DateTime ExpiresAt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return expiresAt;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                expiresAt = value;
            }
        }
        public String Owner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return owner;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                owner = value;
            }
        }
        public Boolean IsStale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isStale;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isStale = value;
            }
        }
        public Boolean IsLegacy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isLegacy;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isLegacy = value;
            }
        }
        public Boolean IsReadOnly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isReadOnly;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isReadOnly = value;
            }
        }
        public Boolean IsEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isEnabled = value;
            }
        }
        /// <summary>
        /// Has no setter, so only the constructor sets it, including any legacy suffix.
        /// </summary>
        public String Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return description;
            }
        }
        public int TagCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return tagCount;
            }
        }
        public String Category
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return category;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                category = value;
            }
        }
        public String Label
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return label;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                label = value;
            }
        }
        public String Signature
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return signature;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                signature = value;
            }
        }
        public int Size
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return size;
            }
        }
    }

}

namespace App.ProviderLoading
{
    /// <summary>
    /// Locates the provider configuration and the per-portal XML nodes that feed
    /// FriendlyUrlSettingsCol.
    /// </summary>
    class PortalConfigLoader
    {
        /// <summary>
        /// Uses the provider section named by a fixed prefix plus providerType. With
        /// useNamedProvider true a fixed provider name is used, otherwise the section's default
        /// provider. settings stays null when no portal nodes are found, so callers must check it
        /// before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadProviderSettings(String providerType, Boolean useNamedProvider, out GalvaRio.LicenceManager.Licensing.Entities.FriendlyUrlSettingsCol settings)
        {
            DotNetNuke.Framework.Providers.Provider provider;
            System.Xml.XmlNodeList portalNodes;
            String sectionName = String.Intern(Lookup.StringDecoder.Decode("", 1797462934)) + providerType;
            settings = null;
            // The cast requires the section to be a ProviderConfiguration, and the member accesses
            // below require it to exist.
            DotNetNuke.Framework.Providers.ProviderConfiguration config = (DotNetNuke.Framework.Providers.ProviderConfiguration) System.Web.Configuration.WebConfigurationManager.GetWebApplicationSection(sectionName);
            String providerName = String.Intern(Lookup.StringDecoder.Decode("", 748460247));
            // Computed from the default provider even when a named provider is chosen, and passed
            // on to the base settings.
            Boolean isCurrentProvider = config.DefaultProvider == String.Intern(Lookup.StringDecoder.Decode("", 1792840859));
            if(!useNamedProvider)
            {
                providerName = config.DefaultProvider;
            }
            // The same provider name also selects the matching provider node in the XML file, so
            // the configuration and the file must use the same name.
            provider = (DotNetNuke.Framework.Providers.Provider) config.Providers[providerName];
            portalNodes = SelectPortalNodes(sectionName, providerName);
            if(portalNodes != null)
            {
                settings = new GalvaRio.LicenceManager.Licensing.Entities.FriendlyUrlSettingsCol(provider, portalNodes, isCurrentProvider);
            }
        }
        /// <summary>
        /// Uses a fixed section name and provider name; the constructor that loads saved portal
        /// settings relies on this.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Xml.XmlNodeList LoadPortalNodes()
        {
            String sectionName = String.Intern(Lookup.StringDecoder.Decode("", 269791573));
            String providerName = String.Intern(Lookup.StringDecoder.Decode("", 447309263));
            return SelectPortalNodes(sectionName, providerName);
        }
        /// <summary>
        /// Returns the child nodes of the named provider inside the named section of an XML file
        /// under the application's physical root. It returns null when the file, the section or the
        /// provider node is absent, while a provider node with no matching children yields an empty
        /// list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Xml.XmlNodeList SelectPortalNodes(String sectionName, String providerName)
        {
            System.Xml.XmlNodeList result = null;
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // A null resolver keeps Load from fetching external DTDs or entities.
            doc.XmlResolver = null;
            String path = (System.Web.HttpContext.Current.Request.PhysicalApplicationPath + String.Intern(Lookup.StringDecoder.Decode("", 370827357)));
            if(System.IO.File.Exists(path))
            {
                // Opened read-only with shared read access, so other readers of the file are not
                // blocked.
                System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                doc.Load(stream);
                stream.Close();
                stream.Dispose();
                // The XPath wraps the section name in fixed text, and the provider lookup below
                // builds its path the same way.
                System.Xml.XmlNode sectionNode = doc.SelectSingleNode((String.Intern(Lookup.StringDecoder.Decode("", 320171795)) + sectionName) + String.Intern(Lookup.StringDecoder.Decode("", 164262009)));
                if(sectionNode != null)
                {
                    System.Xml.XmlNode providerNode = sectionNode.SelectSingleNode((String.Intern(Lookup.StringDecoder.Decode("", 1386717061)) + providerName) + String.Intern(Lookup.StringDecoder.Decode("", 1940309921)));
                    if(providerNode != null)
                    {
                        result = providerNode.SelectNodes(String.Intern(Lookup.StringDecoder.Decode("", 357198764)));
                    }
                }
            }
            return result;
        }
    }

}

namespace GalvaRio.LicenceManager.Licensing.Entities
{
    /// <summary>
    /// Holds one base settings object plus per-portal variants keyed by portal id; the
    /// parameterless constructor leaves both unset, so lookups need one of the other constructors.
    /// </summary>
    [Serializable]
    public class FriendlyUrlSettingsCol
    {
        private LICFriendlyUrlSettings baseSettings;
        private System.Collections.Generic.Dictionary<int, LICFriendlyUrlSettings> portalSettings;
        /// <summary>
        /// Creation time, exposed only through Timestamp.
        /// </summary>
        private DateTime createdAt;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FriendlyUrlSettingsCol()
        {
            createdAt = DateTime.Now;
        }
        /// <summary>
        /// Wraps existing base settings; when loadSavedPortalSettings is true it reads portal nodes
        /// from the fixed section and provider, and a missing file leaves the dictionary empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FriendlyUrlSettingsCol(LICFriendlyUrlSettings settings, Boolean loadSavedPortalSettings)
        {
            createdAt = DateTime.Now;
            baseSettings = settings;
            portalSettings = new System.Collections.Generic.Dictionary<int, LICFriendlyUrlSettings>();
            if(loadSavedPortalSettings)
            {
                System.Xml.XmlNodeList e = App.ProviderLoading.PortalConfigLoader.LoadPortalNodes();
                LoadPortalSettings(e);
            }
        }
        /// <summary>
        /// Builds the base settings from the provider first, because LoadPortalSettings derives
        /// each portal entry from baseSettings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FriendlyUrlSettingsCol(DotNetNuke.Framework.Providers.Provider provider, System.Xml.XmlNodeList providerPortals, Boolean isCurrentProvider)
        {
            createdAt = DateTime.Now;
            baseSettings = new LICFriendlyUrlSettings(provider, isCurrentProvider);
            portalSettings = new System.Collections.Generic.Dictionary<int, LICFriendlyUrlSettings>();
            LoadPortalSettings(providerPortals);
        }
        /// <summary>
        /// For each node with an integer id attribute, copies the other attributes, minus two fixed
        /// names, into a NameValueCollection and stores new settings built from baseSettings and
        /// those values. For example, a node whose id parses as 3 and that has two other attributes
        /// outside the excluded names adds key 3 with those two pairs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadPortalSettings(System.Xml.XmlNodeList e)
        {
            if(e != null)
            {
                foreach(System.Xml.XmlNode node in e)
                {
                    System.Xml.XmlAttribute idAttribute = node.Attributes[String.Intern(Lookup.StringDecoder.Decode("", 812898855))];
                    // Nodes without the id attribute, or whose id is not an Int32 such as "abc" or
                    // "3.5", are skipped without error.
                    if(idAttribute == null)
                        continue;
                    Int32 portalId = -1;
                    if(!Int32.TryParse(idAttribute.Value, out portalId))
                        continue;
                    System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
                    foreach(System.Xml.XmlAttribute attribute in node.Attributes)
                    {
                        if(attribute.Name == String.Intern(Lookup.StringDecoder.Decode("", 991688649)) || attribute.Name == String.Intern(Lookup.StringDecoder.Decode("", 1876441606)))
                            continue;
                        values.Add(attribute.Name, attribute.Value);
                    }
                    LICFriendlyUrlSettings settings = new LICFriendlyUrlSettings(baseSettings, values);
                    // Dictionary.Add throws ArgumentException when two nodes share a portal id,
                    // which stops loading partway through.
                    portalSettings.Add(portalId, settings);
                }
            }
        }
        /// <summary>
        /// Lists the base settings first, then the portal settings in dictionary enumeration order,
        /// which is not sorted by id; two portals give three entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal System.Collections.Generic.List<LICFriendlyUrlSettings> GetAllSettings()
        {
            System.Collections.Generic.List<LICFriendlyUrlSettings> e = new System.Collections.Generic.List<LICFriendlyUrlSettings>();
            e.Add(baseSettings);
            foreach(LICFriendlyUrlSettings o in portalSettings.Values)
            {
                e.Add(o);
            }
            return e;
        }
        /// <summary>
        /// Returns the portal's own settings, or the shared base settings instance when the id is
        /// absent or maps to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LICFriendlyUrlSettings GetFriendlyUrlSettings(int portalId)
        {
            LICFriendlyUrlSettings e = null;
            if(portalSettings.ContainsKey(portalId))
            {
                e = portalSettings[portalId];
            }
            if(e == null)
            {
                return baseSettings;
            }
            return e;
        }
        /// <summary>
        /// Unlike the overload above, an absent id yields a new settings object derived from
        /// baseSettings with one fixed key set to the id text, for example "7" for portal 7. The
        /// result is not stored, so each call for that id returns a different instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LICFriendlyUrlSettings GetFriendlyUrlSettings(int portalId, Boolean createIfNoPortal)
        {
            if(portalSettings.ContainsKey(portalId))
            {
                return portalSettings[portalId];
            }
            System.Collections.Specialized.NameValueCollection e = new System.Collections.Specialized.NameValueCollection();
            e.Add(String.Intern(Lookup.StringDecoder.Decode("", 585553972)), portalId.ToString());
            return new LICFriendlyUrlSettings(baseSettings, e);
        }
        public LICFriendlyUrlSettings BaseSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return baseSettings;
            }
        }
        /// <summary>
        /// Creation time formatted with a fixed pattern under the current culture.
        /// </summary>
        public String Timestamp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return createdAt.ToString(String.Intern(Lookup.StringDecoder.Decode("", 1048436179)));
            }
        }
    }
}
