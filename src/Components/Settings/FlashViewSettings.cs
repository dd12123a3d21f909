/*
 * Holds the display settings of one flash view tab module: size, transition style, link type,
 * category, archive count and, for some link types, its image list. The constructor starts from
 * fixed defaults, overlays any stored tab module settings and may load images through
 * FlashBannerController. GetFlashViewSettings keeps one instance in DataCache per portal, tab
 * module and culture. UpdateSettings writes the values back under the same keys the constructor
 * reads, then evicts that cache entry so the next lookup rebuilds it.
 */
#region Provider Using Statements

using System;

using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using System.Collections;

using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

#endregion

using GalvaRio.ContentManager.Components.Business;
using ContentManager.Utilities;

namespace GalvaRio.ContentManager.Components.Settings
{
    public class FlashViewSettings
    {
        private int _PortalId;
        private int _TabModuleId;
        private string _CultureCode;

        /// <summary>
        /// Raw tab module settings, passed by reference to the SettingsHelper readers.
        /// </summary>
        private Hashtable _ModuleSettings;

        /// <summary>
        /// Stays null unless the link type is LinkArchive or LinkUrl at construction, and is
        /// cleared again by UpdateSettings.
        /// </summary>
        private List<FlashImageInfo> _ImageList;

        private AvailableLinkType _LinkType;
        private int _SelectedCategory;
        private int _ArchiveCount;

        private int _Width;
        private int _Height;

        private string _SwitchStyle;
        public int PortalId
        {
            get { return this._PortalId; }
            set { this._PortalId = value; }
        }
    public int TabModuleId
        {
            get { return this._TabModuleId; }
            set { this._TabModuleId = value; }
        }
    public string CultureCode
        {
            get { return this._CultureCode; }
            set { this._CultureCode = value; }
        }
    public List<FlashImageInfo> ImageList {
            get
            {
                return this._ImageList; 
            }
            set { this._ImageList= value; }}

        [XmlElement("LinkType")]
    public AvailableLinkType LinkType {
            get { return this._LinkType; }
            set { this._LinkType = value; }
        }

        [XmlElement("SelectedCategory")]
    public int SelectedCategory {
            get { return this._SelectedCategory; }
            set { this._SelectedCategory = value; }
        }

        [XmlElement("ArchiveCount")]
    public int ArchiveCount {
            get { return this._ArchiveCount; }
            set { this._ArchiveCount = value; }
        }
    [XmlElement("Width")]
    public int Width {
            get { return this._Width; }
            set { this._Width = value; }
        }

        [XmlElement("Height")]
    public int Height { 
            get
            {
                return this._Height;
            }
            set { this._Height = value; }
    }

        [XmlElement("SwitchStyle")]
    public string SwitchStyle {
            get { return this._SwitchStyle; }
            set { this._SwitchStyle = value; }
        }
    
    #region "Constructors"

    /// <summary>
    /// When the module has no stored settings, every value keeps its default here, for example
    /// Width 600, Height 400, SwitchStyle "blind", LinkType LinkFlag and SelectedCategory -2.
    /// </summary>
    public FlashViewSettings(int PortalId, int TabId, int TabModuleId, string CultureCode)
	{
            _TabModuleId = -1;
            _CultureCode = "";
            _LinkType = AvailableLinkType.LinkFlag;
            _SelectedCategory = -2;
            _ArchiveCount = 4;
            _Width = 600;
            _Height = 400;
            _SwitchStyle = "blind";
            this._PortalId = PortalId;
            _CultureCode = CultureCode;
            _TabModuleId = TabModuleId;
            new ModuleSettings.SettingsCache(PortalId, TabId);
            _ModuleSettings = new DotNetNuke.Entities.Modules.ModuleController().GetTabModuleSettings(TabModuleId);
            if (_ModuleSettings.Count > 0)
            {
                SettingsHelper.ReadInt(ref _ModuleSettings, "FlashViewWidth", ref _Width);
                SettingsHelper.ReadString(ref _ModuleSettings, "FlashViewSwitchStyle", ref _SwitchStyle);
                SettingsHelper.ReadInt(ref _ModuleSettings, "FlashViewHeight", ref _Height);
                if (_ModuleSettings["FlashViewLinkType"] != null)
                {
                    // Enum.Parse throws if the stored text names no AvailableLinkType member.
                    _LinkType = (AvailableLinkType)Enum.Parse(typeof(AvailableLinkType), _ModuleSettings["FlashViewLinkType"].ToString());
                }

                // With LinkUrl these two reads are skipped, so SelectedCategory and ArchiveCount
                // keep their defaults of -2 and 4.
                if (_LinkType == AvailableLinkType.LinkFlag || _LinkType == AvailableLinkType.LinkArchive)
                {
                    SettingsHelper.ReadInt(ref _ModuleSettings, "FlashViewSelectedCategory", ref _SelectedCategory);
                    SettingsHelper.ReadInt(ref _ModuleSettings, "FlashViewArchiveCount", ref _ArchiveCount);
                }
                // Image records are loaded only for link types that use them; LinkFlag leaves
                // ImageList null.
                if (_LinkType == AvailableLinkType.LinkArchive || _LinkType == AvailableLinkType.LinkUrl)
                {
                    _ImageList = FlashBannerController.GetFlashBannerImagesByTabModuleId(PortalId, TabModuleId, CultureCode);
                }
            }
        }

    #endregion

    #region "Public Methods"

    /// <summary>
    /// The key leaves out TabId; for example portal 0, tab module 57 and culture "en-US" give
    /// "FlashImageCacheKey0-57-en-US". On a miss the instance is built and stored under that key.
    /// </summary>
    public static FlashViewSettings GetFlashViewSettings(int PortalId, int TabId, int TabModuleId, string CultureCode)
    {
            string CacheKey = string.Format("FlashImageCacheKey{0}-{1}-{2}", PortalId, TabModuleId.ToString(), CultureCode);
            FlashViewSettings Settings = (FlashViewSettings)DataCache.GetCache(CacheKey);
            if (Settings == null)
            {
                Settings = new FlashViewSettings(PortalId, TabId, TabModuleId, CultureCode);
                DataCache.SetCache(CacheKey, Settings);
            }
            return Settings;
        }

        public virtual void UpdateSettings()
        {
            DotNetNuke.Entities.Modules.ModuleController moduleSettings = new DotNetNuke.Entities.Modules.ModuleController();
            moduleSettings.UpdateTabModuleSetting(_TabModuleId, "FlashViewWidth", _Width.ToString());
            moduleSettings.UpdateTabModuleSetting(_TabModuleId, "FlashViewHeight", _Height.ToString());
            // Throws if SwitchStyle has been set to null.
            moduleSettings.UpdateTabModuleSetting(_TabModuleId, "FlashViewSwitchStyle", _SwitchStyle.ToString());
            moduleSettings.UpdateTabModuleSetting(_TabModuleId, "FlashViewLinkType", LinkType.ToString());
            moduleSettings.UpdateTabModuleSetting(_TabModuleId, "FlashViewSelectedCategory", _SelectedCategory.ToString());
            moduleSettings.UpdateTabModuleSetting(_TabModuleId, "FlashViewArchiveCount", _ArchiveCount.ToString());
            // This must match the key format in GetFlashViewSettings or the stale entry would
            // remain; it evicts only the current culture, so cached entries for other cultures of
            // the same module keep their old values.
            string CacheKey = string.Format("FlashImageCacheKey{0}-{1}-{2}", _PortalId, _TabModuleId.ToString(), _CultureCode);
            DataCache.RemoveCache(CacheKey);
            this._ImageList = null;
        }
        #endregion
    }
}
