// Stand-in for DotNetNuke.Framework.jQuery and DotNetNuke.Framework.BaseHttpHandler (DotNetNuke.dll), and
// DotNetNuke.Web.Client.ClientResourceManagement: script and style sheet registration on the page, and
// the base of the module's HTTP handlers (checks the sign-in, permission and parameters, then HandleRequest).
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace DotNetNuke.Framework
{
    public class jQuery
    {
        public static void RequestHoverIntentRegistration()
        {
            var page = HttpContext.Current.Handler as Page;
            if (page == null) return;
            Web.Client.ClientResourceManagement.ClientResourceManager.RegisterScript(page, "~/Resources/Shared/Scripts/jquery/jquery.min.js");
            Web.Client.ClientResourceManagement.ClientResourceManager.RegisterScript(page, "~/Resources/Shared/Scripts/jquery/jquery.hoverIntent.min.js");
        }
    }

    public abstract class BaseHttpHandler : IHttpHandler
    {
        public HttpContext Context { get; private set; }
        public HttpRequest Request { get { return Context.Request; } }
        public HttpResponse Response { get { return Context.Response; } }
        public string Content { get { return Request.Params["content"]; } }
        public virtual bool RequiresAuthentication { get { return true; } }
        public virtual bool HasPermission { get { return Context.User.Identity.IsAuthenticated; } }
        public virtual string ContentMimeType { get { return "text/plain"; } }
        public virtual Encoding ContentEncoding { get { return Encoding.UTF8; } }
        public virtual bool IsReusable { get { return true; } }
        public abstract void HandleRequest();
        public abstract bool ValidateParameters();

        public void ProcessRequest(HttpContext context)
        {
            Context = context;
            Response.ContentType = ContentMimeType;
            Response.ContentEncoding = ContentEncoding;
            if (RequiresAuthentication && !context.User.Identity.IsAuthenticated) { Response.StatusCode = 401; return; }
            if (!HasPermission) { Response.StatusCode = 403; return; }
            if (!ValidateParameters()) { Response.StatusCode = 400; return; }
            HandleRequest();
        }
    }
}

namespace DotNetNuke.Web.Client.ClientResourceManagement
{
    public class ClientResourceManager
    {
        public static void RegisterScript(Page page, string filePath)
        {
            // This stub adds a plain ClientScript include, keyed by the path and placed in call
            // order. DNN's ClientResourceManager registers the file through the Client Dependency
            // Framework instead.
            page.ClientScript.RegisterClientScriptInclude(typeof(ClientResourceManager), filePath, page.ResolveUrl(filePath));
        }

        public static void RegisterStyleSheet(Page page, string filePath)
        {
            if (page.Header == null || page.Items["css:" + filePath] != null) return;
            page.Items["css:" + filePath] = true;
            var link = new HtmlLink { Href = page.ResolveUrl(filePath) };
            link.Attributes["rel"] = "stylesheet";
            link.Attributes["type"] = "text/css";
            page.Header.Controls.Add(link);
        }
    }
}
