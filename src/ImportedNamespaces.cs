// Namespaces the category views import without using any of their types (their classes moved into
// GalvaRio.ContentManager, CategoryData, ContentRendering and ContentServices); declared so the imports resolve.
namespace GalvaRio.ContentManager.Components.DataAccess { }
namespace GalvaRio.ContentManager.Components.Categories { }
namespace GalvaRio.ContentManager.Components.Controller { }
namespace GalvaRio.ContentManager.Components.Utils { }
namespace GalvaRio.ContentManager.Components.Objects { }
namespace GalvaRio.ContentManager.Components.Data { }
namespace GalvaRio.ContentManager.Common { }
namespace GalvaRio.ContentManager.UrlMaster { }
namespace ContentAccess { }
namespace PayPal { }
