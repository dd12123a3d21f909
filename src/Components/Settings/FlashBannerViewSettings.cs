/*
 * Builds and caches, per tab module, a settings object holding the flash banner images for that
 * module. GetFlashBannerViewSettings looks the object up in the DotNetNuke data cache. Only when
 * that lookup misses does it construct a new one, which loads its image list from
 * FlashBannerController. GetFlashImages then returns that list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.UI.Utilities;
using DotNetNuke.Framework.JavaScriptLibraries;
using DotNetNuke.Web.Client.ClientResourceManagement;
using DotNetNuke.Framework.Providers;
using GalvaRio.ContentManager.Components.Business;
using DotNetNuke.Entities.Content;
using DotNetNuke.Entities.Tabs;
using GalvaRio.ContentManager.Components;
using GalvaRio.ContentManager.Models.Settings;

namespace GalvaRio.ContentManager.Components.Settings
{
    public class FlashBannerViewSettings
    {

        private int _moduleId = -1;


        private List<FlashImageInfo> _flashImages;
        internal List<FlashImageInfo> GetFlashImages()
        {
            // Returns the same list reference that was loaded at construction.
            return _flashImages;
        }

        public FlashBannerViewSettings(int PortalId, int TabId, int TabModuleId, string CultureCode)
        {
            _moduleId = TabModuleId;

            new ModuleSettings.SettingsCache(PortalId, TabId);

            this._flashImages = FlashBannerController.GetFlashBannerImagesByTabModuleId(PortalId, TabModuleId, CultureCode);

        }

        public static FlashBannerViewSettings GetFlashBannerViewSettings(int PortalId, int TabId, int TabModuleId, string CultureCode)
        {
            FlashBannerViewSettings settings;
            // The key is formatted from TabModuleId alone, so later calls get the cached instance
            // whatever PortalId, TabId or CultureCode they pass.
            string cacheKey = string.Format(Lookup.StringDecoder.rGmboZA89FE("", 300722898), TabModuleId.ToString());
            settings = (FlashBannerViewSettings)DataCache.GetCache(cacheKey);
            if (settings == null)
            {
                settings = new FlashBannerViewSettings(PortalId, TabId, TabModuleId, CultureCode);
                DataCache.SetCache(cacheKey, settings);
            }

            return settings;
        }
        /// <summary>
        /// 更新设置
        /// </summary>
        public virtual void UpdateSettings()
        {

        }
    }
}
