/*
 * Registers the module's Web API route with DotNetNuke, which calls RegisterRoutes on
 * IServiceRouteMapper implementations at startup.
 */
using System.Runtime.CompilerServices;
using DotNetNuke.Web.Api;

namespace GalvaRio.LicenceManager.LicenceServices
{
    public class LicenceRouteMapper : IServiceRouteMapper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterRoutes(IMapRoute routeManager)
        {
            // The namespace array limits controller lookup to LicenceServices.
            routeManager.MapHttpRoute("LicenceManager", "default", "{controller}/{action}", new[] { "GalvaRio.LicenceManager.LicenceServices" });
        }
    }
}
