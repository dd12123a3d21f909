using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using DnnHost;
using Xunit;

namespace GalvaRio.ContentManager.Tests
{
    /// <summary>site/ served in-process (as the host does) over a fresh test database made from install.sql.</summary>
    public class Site
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../site"));
        static readonly Lazy<AppHost> LazyHost = new Lazy<AppHost>(Start);
        public static AppHost Host { get { return LazyHost.Value; } }

        static AppHost Start()
        {
            Environment.SetEnvironmentVariable("DNN_DATABASE", Environment.GetEnvironmentVariable("DNN_TEST_DATABASE") ?? "galvario_test");
            Installer.Install(Root, true);
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                var target = Path.Combine(Root, "bin", Path.GetFileName(file));
                if (!File.Exists(target)) File.Copy(file, target);
            }
            File.Copy(typeof(Site).Assembly.Location, Path.Combine(Root, "bin", Path.GetFileName(typeof(Site).Assembly.Location)), true);
            return AppHost.Create(Root);
        }

        /// <summary>Runs a static method of this assembly inside the site's application domain.</summary>
        public static object Run(Type type, string method, params object[] arguments)
        {
            return Host.Invoke(type.AssemblyQualifiedName, method, arguments);
        }
    }

    /// <summary>A browser session: keeps cookies, follows redirects, posts forms back with their state.</summary>
    public class Browser
    {
        readonly Dictionary<string, string> _cookies = new Dictionary<string, string>();
        readonly AppHost _host;
        public Browser(AppHost host = null) { _host = host; }
        /// <summary>The User-Agent sent; a browser's makes ASP.NET render the validators' client script.</summary>
        public string UserAgent;
        public bool SignedIn { get { return _cookies.ContainsKey(".DOTNETNUKE"); } }
        public HostResponse Last { get; private set; }
        public string Html { get { return Last.Text; } }

        public HostResponse Get(string url)
        {
            return Send("GET", url, null, null);
        }

        /// <summary>Posts a body of its own (a script's request) to a url, with the session's cookies.</summary>
        public HostResponse Post(string url, byte[] body, string contentType)
        {
            return Send("POST", url, body, contentType);
        }

        public Browser SignIn(string user, string password)
        {
            Get("/Default.aspx?ctl=Login");
            Submit("cmdLogin", new Dictionary<string, string> { { "txtUsername", user }, { "txtPassword", password } });
            return this;
        }

        /// <summary>Posts the last page's form back: its hidden and filled fields, the given values
        /// (matched by the end of the field name), and the button or event target. With an update panel (its ID),
        /// posted as a browser does from inside it: the script manager's async postback, answered by the panels' contents.</summary>
        public HostResponse Submit(string trigger, Dictionary<string, string> values = null, string argument = "", string updatePanel = null)
        {
            string action;
            var fields = Form(trigger, values, argument, out action);
            if (updatePanel != null)
                fields["ScriptManager"] = Regex.Match(Html, "'t([^']*\\$" + updatePanel + ")'").Groups[1].Value + "|" + (fields.ContainsKey("__EVENTTARGET") ? fields["__EVENTTARGET"] : trigger);
            var body = string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value ?? "")));
            return Send("POST", action, Encoding.UTF8.GetBytes(body), "application/x-www-form-urlencoded", updatePanel != null);
        }

        /// <summary>As Submit, sent as multipart/form-data with files for the file inputs (matched by the end
        /// of their name; each a file name and its content).</summary>
        public HostResponse Upload(string trigger, Dictionary<string, string> values, Dictionary<string, KeyValuePair<string, byte[]>> files, string contentType = "application/octet-stream")
        {
            string action, boundary = "----form" + Guid.NewGuid().ToString("N");
            var fields = Form(trigger, values, "", out action);
            var body = new MemoryStream();
            Action<string> write = text => { var bytes = Encoding.UTF8.GetBytes(text); body.Write(bytes, 0, bytes.Length); };
            foreach (var field in fields)
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
            foreach (var file in files)
            {
                var name = Names(Html).FirstOrDefault(n => n == file.Key || n.EndsWith("$" + file.Key)) ?? file.Key;
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"; filename=\"" + file.Value.Key + "\"\r\nContent-Type: " + contentType + "\r\n\r\n");
                body.Write(file.Value.Value, 0, file.Value.Value.Length);
                write("\r\n");
            }
            write("--" + boundary + "--\r\n");
            return Send("POST", action, body.ToArray(), "multipart/form-data; boundary=" + boundary);
        }

        Dictionary<string, string> Form(string trigger, Dictionary<string, string> values, string argument, out string action)
        {
            var fields = Fields(Html);
            foreach (var pair in values ?? new Dictionary<string, string>())
            {
                var name = Names(Html).FirstOrDefault(n => n == pair.Key || n.EndsWith("$" + pair.Key)) ?? pair.Key;
                fields[name] = pair.Value;
            }
            var button = Names(Html).Concat(PostBackTargets(Html)).FirstOrDefault(n => n == trigger || n.EndsWith("$" + trigger));
            if (button != null && Regex.IsMatch(Html, "type=\"submit\"[^>]*name=\"" + Regex.Escape(button) + "\"|name=\"" + Regex.Escape(button) + "\"[^>]*type=\"submit\""))
                fields[button] = "x";
            else
            {
                fields["__EVENTTARGET"] = button ?? trigger;
                fields["__EVENTARGUMENT"] = argument;
            }
            action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            action = action.StartsWith("/") ? action : "/" + action.TrimStart('.', '/');
            return fields;
        }

        static IEnumerable<string> Names(string html)
        {
            return Regex.Matches(html, "name=\"([^\"]+)\"").Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value));
        }

        /// <summary>The controls that post back through __doPostBack (link buttons, auto-postback lists).</summary>
        static IEnumerable<string> PostBackTargets(string html)
        {
            return Regex.Matches(WebUtility.HtmlDecode(html), "__doPostBack\\('([^']+)'").Cast<Match>().Select(m => m.Groups[1].Value);
        }

        static Dictionary<string, string> Fields(string html)
        {
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
            {
                string tag = input.Value, name = Attr(tag, "name"), type = (Attr(tag, "type") ?? "text").ToLowerInvariant();
                if (name == null || type == "submit" || type == "button" || type == "image" || type == "file") continue;
                if ((type == "checkbox" || type == "radio") && !tag.Contains("checked")) continue;
                fields[name] = Attr(tag, "value") ?? (type == "checkbox" ? "on" : "");
            }
            foreach (Match area in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                fields[WebUtility.HtmlDecode(area.Groups[1].Value)] = WebUtility.HtmlDecode(area.Groups[2].Value);
            foreach (Match select in Regex.Matches(html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                var selected = Regex.Match(select.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected");
                var first = Regex.Match(select.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                var value = selected.Success ? selected.Groups[1].Value + selected.Groups[2].Value : first.Success ? first.Groups[1].Value : null;
                if (value != null) fields[WebUtility.HtmlDecode(select.Groups[1].Value)] = WebUtility.HtmlDecode(value);
            }
            return fields;
        }

        static string Attr(string tag, string name)
        {
            var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        HostResponse Send(string verb, string url, byte[] body, string contentType, bool async = false)
        {
            for (int hop = 0; hop < 5; hop++)
            {
                var parts = url.Split(new[] { '?' }, 2);
                var request = new HostRequest { Verb = verb, Path = parts[0], Query = parts.Length > 1 ? parts[1] : "", Body = body ?? new byte[0] };
                request.Headers["Host"] = "localhost";
                if (contentType != null) request.Headers["Content-Type"] = contentType;
                if (UserAgent != null) request.Headers["User-Agent"] = UserAgent;
                if (async) request.Headers["X-MicrosoftAjax"] = "Delta=true";
                if (_cookies.Count > 0) request.Headers["Cookie"] = string.Join("; ", _cookies.Select(c => c.Key + "=" + c.Value));
                var worker = new System.Threading.Thread(() => Last = (_host ?? Site.Host).Process(request));
                worker.Start();
                worker.Join();
                foreach (var cookie in Last.Headers.Where(h => h.Key.Equals("Set-Cookie", StringComparison.OrdinalIgnoreCase)))
                {
                    var pair = cookie.Value.Split(';')[0].Split(new[] { '=' }, 2);
                    if (pair.Length == 2) _cookies[pair[0].Trim()] = pair[1];
                }
                if (Last.Status < 300 || Last.Status >= 400 || Last.Header("Location") == null) return Last;
                url = Last.Header("Location");
                if (url.StartsWith("http")) url = new Uri(url).PathAndQuery;
                verb = "GET";
                body = null;
                contentType = null;
            }
            return Last;
        }
    }
}
