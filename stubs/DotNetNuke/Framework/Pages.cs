// Stand-in for DotNetNuke.Framework.PageBase / CDefault and DNN's Default.aspx: loads the control named
// by ctl for module mid on tab tabid from the module manifests (the tab's modules' default views
// without ctl), wraps each in a container, and serves the stand-in's sign-in page (ctl=Login, ctl=Logoff).
// A ModuleSettingsBase control is shown as on DNN's module settings page: LoadSettings, and an Update button
// that calls UpdateSettings.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.StandIn;
using DotNetNuke.UI.Skins;

namespace DotNetNuke.Framework
{
    public class PageBase : Page
    {
        protected override void OnPreInit(EventArgs e)
        {
            var culture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            if (PortalSettings.Current == null)
            {
                int tabId;
                var portal = Store.Portals[0];
                if (!int.TryParse(Request.QueryString["tabid"], out tabId)) tabId = portal.HomeTabId;
                Context.Items["PortalSettings"] = new PortalSettings(tabId, portal);
            }
            base.OnPreInit(e);
        }

        public PortalSettings PortalSettings { get { return PortalSettings.Current; } }
        public CultureInfo PageCulture { get { return Thread.CurrentThread.CurrentCulture; } }
    }

    public class CDefault : PageBase
    {
        public string Description { get; set; }
        public string KeyWords { get; set; }
        public string Author { get; set; }
        public string Copyright { get; set; }

        public void AddStyleSheet(string id, string href)
        {
            if (Header == null || Header.FindControl(id) != null) return;
            var link = new HtmlLink { ID = id, Href = href };
            link.Attributes["rel"] = "stylesheet";
            link.Attributes["type"] = "text/css";
            Header.Controls.Add(link);
        }

        public void AddStyleSheet(string id, string href, bool isFirst)
        {
            if (Header == null || Header.FindControl(id) != null) return;
            AddStyleSheet(id, href);
            if (isFirst) { var link = Header.FindControl(id); Header.Controls.Remove(link); Header.Controls.AddAt(0, link); }
        }
    }

    public class DefaultPage : CDefault
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            var pane = FindControl("ContentPane") ?? Form;
            string controlKey = Request.QueryString["ctl"] ?? "";
            if (controlKey.Equals("Login", StringComparison.OrdinalIgnoreCase))
            {
                pane.Controls.Add(new SignIn());
                return;
            }
            if (controlKey.Equals("Access Denied", StringComparison.OrdinalIgnoreCase))
            {
                // DNN's access-denied page, where modules send users without rights
                pane.Controls.Add(new Literal { Text = "<div class=\"dnnFormMessage dnnFormWarning\">Access Denied. You do not have access to this content.</div>" });
                return;
            }
            if (controlKey.Equals("Logoff", StringComparison.OrdinalIgnoreCase))
            {
                FormsAuthentication.SignOut();
                Response.Redirect(Globals.NavigateURL(PortalSettings.HomeTabId), true);
                return;
            }
            int moduleId;
            var modules = int.TryParse(Request.QueryString["mid"], out moduleId)
                ? Store.Modules.Where(m => m.ModuleID == moduleId).ToList()
                : Store.Modules.Where(m => m.TabID == PortalSettings.ActiveTab.TabID).OrderBy(m => m.ModuleOrder).ToList();
            if (PortalSettings.ActiveTab.TabName != null && string.IsNullOrEmpty(Title)) Title = PortalSettings.ActiveTab.Title ?? PortalSettings.ActiveTab.TabName;
            foreach (var module in modules)
            {
                var container = new ModuleContainer { ID = "ctr" + module.ModuleID };
                pane.Controls.Add(container);
                var definition = Store.Controls.FirstOrDefault(c => c.ModuleDefID == module.ModuleDefID && string.Equals(c.ControlKey, controlKey, StringComparison.OrdinalIgnoreCase));
                if (definition == null)
                {
                    container.Controls.Add(new Literal { Text = "<div class=\"dnnFormMessage RedError\">The module has no control '" + HttpUtility.HtmlEncode(controlKey) + "'.</div>" });
                    continue;
                }
                if (!CanOpen(definition.ControlType))
                {
                    // DNN's AccessDeniedURL: a signed-in user to Access Denied, a visitor to sign in
                    Response.Redirect(Request.IsAuthenticated ? Globals.NavigateURL(PortalSettings.ActiveTab.TabID, "Access Denied") : Globals.NavigateURL(PortalSettings.HomeTabId, "Login", "returnurl=" + HttpUtility.UrlEncode(Request.RawUrl)), true);
                    return;
                }
                Control control;
                try
                {
                    control = LoadControl("~/" + definition.ControlSrc);
                }
                catch (Exception exc)
                {
                    Services.Exceptions.Exceptions.ProcessModuleLoadException(container, exc);
                    continue;
                }
                control.ID = "ModuleContent";
                var moduleControl = control as PortalModuleBase;
                if (moduleControl != null)
                {
                    moduleControl.ModuleConfiguration = module;
                    moduleControl.LocalResourceFile = moduleControl.TemplateSourceDirectory + "/App_LocalResources/" + System.IO.Path.GetFileName(definition.ControlSrc);
                }
                container.Controls.Add(control);
                var settingsControl = control as ModuleSettingsBase;
                if (settingsControl != null)
                {
                    // DNN's module settings page: loads the module's settings on the first request, saves them on Update and goes back to the tab
                    Load += (s, e) => { if (!IsPostBack) settingsControl.LoadSettings(); };
                    var update = new LinkButton { ID = "cmdUpdate", Text = "Update", CssClass = "dnnPrimaryAction" };
                    update.Click += (s, e) => { settingsControl.UpdateSettings(); Response.Redirect(Globals.NavigateURL(), true); };
                    container.Controls.Add(update);
                }
                var actionable = control as IActionable;
                if (actionable != null) container.PreRender += (s, e) => container.Messages.Controls.AddAt(0, new Literal { Text = ActionLinks(actionable, module) });
            }
        }

        // the module's menu: its actions the user may use, as links
        string ActionLinks(IActionable actionable, ModuleInfo module)
        {
            var links = actionable.ModuleActions == null ? "" : string.Concat(actionable.ModuleActions.Cast<Entities.Modules.Actions.ModuleAction>()
                .Where(a => a.Visible && !string.IsNullOrEmpty(a.Url) && Security.PortalSecurity.HasNecessaryPermission(a.Secure, PortalSettings, module))
                .Select(a => "<a href=\"" + HttpUtility.HtmlAttributeEncode(a.Url) + "\"" + (a.NewWindow ? " target=\"_blank\"" : "") + ">" + HttpUtility.HtmlEncode(a.Title) + "</a> "));
            return links == "" ? "" : "<div class=\"dnnActions\">" + links + "</div>";
        }

        bool CanOpen(string controlType)
        {
            var user = UserController.GetCurrentUserInfo();
            switch ((controlType ?? "View").ToLowerInvariant())
            {
                case "host": return user.IsSuperUser;
                case "admin":
                case "edit": return user.IsSuperUser || user.IsInRole(PortalSettings.AdministratorRoleName);
                default: return true;
            }
        }
    }

    /// <summary>The stand-in's plain sign-in form (Default.aspx?ctl=Login).</summary>
    public class SignIn : Panel
    {
        readonly TextBox _user = new TextBox { ID = "txtUsername" };
        readonly TextBox _password = new TextBox { ID = "txtPassword", TextMode = TextBoxMode.Password };
        readonly Label _message = new Label { ID = "lblMessage" };

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            ID = "Login";
            var button = new Button { ID = "cmdLogin", Text = "Login" };
            button.Click += (s, a) =>
            {
                if (UserController.ValidateUser(_user.Text, _password.Text))
                {
                    FormsAuthentication.SetAuthCookie(_user.Text, false);
                    string url = Page.Request.QueryString["returnurl"];
                    Page.Response.Redirect(string.IsNullOrEmpty(url) || !url.StartsWith("/") ? Globals.NavigateURL(PortalSettings.Current.HomeTabId) : url, true);
                }
                else _message.Text = "Login failed.";
            };
            Controls.Add(new Literal { Text = "<label>User name</label> " });
            Controls.Add(_user);
            Controls.Add(new Literal { Text = " <label>Password</label> " });
            Controls.Add(_password);
            Controls.Add(button);
            Controls.Add(_message);
        }
    }
}
