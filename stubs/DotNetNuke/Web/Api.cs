// Stand-in for DotNetNuke.Web.Api (DotNetNuke.Web.dll): the routing of the service routes modules register
// through IServiceRouteMapper. ServicesRoutingManager finds every IServiceRouteMapper in the site's bin at
// application start (DotNetNukeHttpApplication, site/Global.asax) and maps each route as DNN does, under
// DesktopModules/<module folder>/API/<url>, to a handler that serves the named controller's action from
// the route's namespaces (a public method of a class named <controller>Controller), else 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Routing;

namespace DotNetNuke.Web.Api
{
    public sealed class ServicesRoutingManager : IMapRoute
    {
        readonly RouteCollection _routes;

        public ServicesRoutingManager(RouteCollection routes)
        {
            _routes = routes;
        }

        public static void RegisterRoutes()
        {
            var manager = new ServicesRoutingManager(RouteTable.Routes);
            foreach (var file in Directory.GetFiles(HttpRuntime.BinDirectory, "*.dll"))
            {
                Type[] types;
                try { types = Assembly.LoadFrom(file).GetTypes(); }
                catch (Exception) { continue; }
                foreach (var type in types.Where(t => typeof(IServiceRouteMapper).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract))
                    ((IServiceRouteMapper)Activator.CreateInstance(type)).RegisterRoutes(manager);
            }
        }

        public void MapHttpRoute(string moduleFolderName, string routeName, string url, string[] namespaces)
        {
            var route = new Route("DesktopModules/" + moduleFolderName + "/API/" + url, new ServiceRouteHandler(namespaces));
            lock (_routes) _routes.Add(moduleFolderName + "-" + routeName + "-" + _routes.Count, route);
        }
    }

    class ServiceRouteHandler : IRouteHandler, IHttpHandler
    {
        readonly string[] _namespaces;
        RequestContext _request;

        public ServiceRouteHandler(string[] namespaces) { _namespaces = namespaces; }

        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            return new ServiceRouteHandler(_namespaces) { _request = requestContext };
        }

        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            string controller = _request.RouteData.Values["controller"] as string, action = _request.RouteData.Values["action"] as string;
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (Exception) { return new Type[0]; } })
                .FirstOrDefault(t => _namespaces.Contains(t.Namespace) && string.Equals(t.Name, controller + "Controller", StringComparison.OrdinalIgnoreCase));
            // Only a public instance method with no parameters is matched, by name alone; ASP.NET
            // Web API, which DNN's services run on, also picks actions by HTTP verb and binds
            // their parameters.
            var method = type == null ? null : type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => string.Equals(m.Name, action, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == 0);
            if (method == null)
            {
                context.Response.StatusCode = 404;
                context.Response.Write("No service " + controller + "/" + action + " in " + string.Join(", ", _namespaces) + ".");
                return;
            }
            // The result is written as plain text through Convert.ToString, where Web API would
            // serialize it, for example as JSON.
            context.Response.Write(Convert.ToString(method.Invoke(Activator.CreateInstance(type), null)));
        }
    }
}

namespace DotNetNuke.Web.Common.Internal
{
    /// <summary>DNN's application (site/Global.asax): registers the modules' service routes at start.</summary>
    public class DotNetNukeHttpApplication : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            Api.ServicesRoutingManager.RegisterRoutes();
        }
    }
}
