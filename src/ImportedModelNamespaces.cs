// Namespaces first-commit files import (FlashBannerViewSettings, Business/MMToken.cs) with no type of the first commit left in them.
namespace GalvaRio.ContentManager.Models.Settings { }
namespace GalvaRio.ContentManager.Models.AdvertisementSettings { }
namespace GalvaRio.ContentManager.Models.BannerSettings { }
namespace GalvaRio.ContentManager.Models.ConstantString { }
namespace GalvaRio.ContentManager.Models.HtmlTemplateSettings { }
namespace GalvaRio.ContentManager.Components.Controls { }
