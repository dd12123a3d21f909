using DotNetNuke.Entities.Portals;

namespace GalvaRio.ContentManager
{
    /// <summary>Picks the categories of the portal's default language or of no language (EditCategories reorders those).</summary>
    internal sealed class LocalizationFilter
    {
        public PortalSettings portalSettings;

        public bool Matches(CategoryInfo item)
        {
            return item.CultureCode == portalSettings.DefaultLanguage || string.IsNullOrEmpty(item.CultureCode);
        }
    }
}
