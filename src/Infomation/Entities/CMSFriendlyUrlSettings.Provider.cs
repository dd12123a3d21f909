using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using PortalAliasing;

namespace GalvaRio.ContentManager.Infomation.Entities
{
    public partial class CMSFriendlyUrlSettings
    {
        internal enum SettingDescriptor
        {
            CustomSetting,
            LocalSetting,
            PortalSetting
        }

        // the provider attribute holding the chosen portal aliases (SERIALIZED_CHOSENPORTALALIASCOLLECTION;portalId,alias[,culture,browser,skin];...)
        internal const string ChosenPortalAliasesSetting = "chosenPortalAliases";

        /// <summary>Reads the settings from the friendly-url provider's attributes (web.config): each
        /// setting property from the attribute of its name, then the chosen portal aliases.</summary>
        private void LoadProviderSettings(string name, string type, bool isCurrentProvider, NameValueCollection attributes)
        {
            DefaultKeys = new List<string>();
            ConfiguredKeys = new List<string>();
            excludedPaths = new List<string>();
            PageUrls = new List<string>();
            urlMasterIsProvider = isCurrentProvider && name == UrlMasterFriendlyUrl;
            isLoading = true;
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                string key = char.ToLower(property.Name[0]) + property.Name.Substring(1);
                if (property.CanWrite && GetQueryValue(key, attributes, null) != null)
                {
                    LoadPropertyFromQuery(this, key, attributes);
                }
            }
            CultureListText = GetQueryValue(ChosenPortalAliasesSetting, attributes, null);
            LoadPortalAliases();
            isLoading = false;
        }

        public bool UrlMasterIsProvider
        {
            get { return urlMasterIsProvider; }
        }

        // the settings left at their defaults, and those configured
        internal List<string> GetStandardKeys()
        {
            return DefaultKeys;
        }

        internal List<string> GetAdvancedKeys()
        {
            return ConfiguredKeys;
        }

        internal ChosenPortalAliasList GetChosenPortalAliases()
        {
            if (PortalAliases == null)
            {
                LoadPortalAliases();
            }
            return PortalAliases;
        }

        public string SettingsOwner
        {
            get { return PortalId > -1 ? PortalId.ToString() : "none"; }
        }
    }
}
