/*
 * Declares an empty ContentManagerController class in the Components namespace, with no fields or
 * methods.
 */
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Search;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Data;
using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager.Components
{
    public class ContentManagerController
    {
    }
}
