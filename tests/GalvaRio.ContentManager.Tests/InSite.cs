using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;
using DotNetNuke.Entities.Portals;
using DotNetNuke.StandIn;

namespace GalvaRio.ContentManager.Tests
{
    /// <summary>For code run inside the site's application domain (Site.Run): the request context DNN
    /// gives the module, for a page of the portal and a signed-in user (or anonymous).</summary>
    public static class InSite
    {
        public static HttpContext Context(int tabId = 1, string user = "admin", string query = "")
        {
            var context = new HttpContext(new SimpleWorkerRequest("Default.aspx", query, new StringWriter()));
            if (user != null) context.User = new GenericPrincipal(new GenericIdentity(user, "Forms"), new string[0]);
            context.Items["PortalSettings"] = new PortalSettings(tabId, Store.Portals[0]);
            HttpContext.Current = context;
            return context;
        }
    }
}
