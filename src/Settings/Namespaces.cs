// Namespace FlashBannerViewSettings imports; no type of the first commit is left in it.
namespace GalvaRio.ContentManager.Models.Settings { }
