// Stand-in for the vendor's licence server, which the licence client's online check (phone-home) calls:
// GetLicenseHandler.aspx and the mirrors' GetLicense.ashx. It listens on 127.0.0.1 (the address the
// site's "LicenceServer" app setting names) and refuses every check: it answers "false".
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace LicenceServer
{
    public static class StandIn
    {
        /// <summary>The requests refused so far: method, path and query, body.</summary>
        public static readonly ConcurrentQueue<string> Refused = new ConcurrentQueue<string>();

        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        string body;
                        using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
                        string line = context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + body;
                        Refused.Enqueue(line);
                        Console.WriteLine("refused: " + line);
                        var reply = Encoding.UTF8.GetBytes("false");
                        context.Response.ContentLength64 = reply.Length;
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8079/";
            Start(prefix);
            Console.WriteLine("Licence server stand-in (refuses every check) on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
