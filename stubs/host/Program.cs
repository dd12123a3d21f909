// Stand-in for IIS and DNN's installer: a console program that installs the module's database script
// when its tables are missing, calls the module's IUpgradeable.UpgradeModule, then listens on
// 127.0.0.1:<port> and hands every request to ASP.NET for site/.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace DnnHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string site = args.Length > 1 ? args[1] : Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            Console.WriteLine(Installer.Install(site));
            var host = AppHost.Create(site);
            Console.WriteLine(host.Invoke(typeof(Installer).AssemblyQualifiedName, "Upgrade", new object[0]));
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving " + site + " on http://127.0.0.1:" + port + "/");
            while (true)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(host, context));
            }
        }

        static void Serve(AppHost host, HttpListenerContext context)
        {
            try
            {
                var request = new HostRequest { Verb = context.Request.HttpMethod, Path = context.Request.Url.AbsolutePath, Query = context.Request.Url.Query.TrimStart('?') };
                if (request.Path == "/") request.Path = "/Default.aspx";
                foreach (string name in context.Request.Headers) request.Headers[name] = context.Request.Headers[name];
                using (var body = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(body);
                    request.Body = body.ToArray();
                }
                var response = host.Process(request);
                context.Response.StatusCode = response.Status;
                foreach (var header in response.Headers)
                {
                    if (header.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase) || header.Key.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)) continue;
                    if (header.Key.Equals("Location", StringComparison.OrdinalIgnoreCase)) context.Response.RedirectLocation = header.Value;
                    else context.Response.AddHeader(header.Key, header.Value);
                }
                context.Response.ContentLength64 = response.Body.Length;
                context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try { context.Response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { context.Response.Close(); } catch (Exception) { }
            }
        }
    }
}
