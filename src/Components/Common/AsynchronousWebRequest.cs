using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace GalvaRio.ContentManager.Components.Common
{
    /// <summary>The licence client's online check, sent in the background: posts RequestData to the licence
    /// server and raises OnReadDataCompleted with its reply.</summary>
    internal class AsynchronousWebRequestThread
    {
        public event ReadDataComplectedEventHandler OnReadDataCompleted;

        public string RequestData { get; set; }

        public HostCaching.HostCacheEntry CacheEntry { get; set; }

        public Uri RequestUri { get; set; }

        public void Run()
        {
            string address = AsynchronousWebRequest.OnLicenceServer("/GetLicenseHandler.aspx");
            new Thread(() =>
            {
                try
                {
                    byte[] reply = AsynchronousWebRequest.Send(address, "POST", RequestData);
                    if (OnReadDataCompleted != null)
                    {
                        OnReadDataCompleted(reply);
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }
    }

    /// <summary>A request to the licence server (its mirrors included) that waits for the reply. The licence
    /// server is the one the "LicenceServer" app setting names, whatever host the url names.</summary>
    internal class AsynchronousWebRequest
    {
        public event ReadDataComplectedEventHandler OnReadDataCompleted;

        public void BeginRequest(string url, string method, string body, out string response)
        {
            byte[] reply = Send(OnLicenceServer(url), method, body);
            response = Encoding.UTF8.GetString(reply);
            if (OnReadDataCompleted != null)
            {
                OnReadDataCompleted(reply);
            }
        }

        // the url on the licence server: its path and query on the server the setting names
        internal static string OnLicenceServer(string url)
        {
            int host = url.IndexOf("://", StringComparison.Ordinal);
            int path = url.IndexOfAny(new[] { '/', '?' }, host < 0 ? 0 : host + 3);
            string server = ConfigurationManager.AppSettings["LicenceServer"];
            if (string.IsNullOrEmpty(server))
            {
                throw new InvalidOperationException("No licence server is set (app setting LicenceServer).");
            }
            return server.TrimEnd('/') + (path < 0 ? "/" : url.Substring(path));
        }

        internal static byte[] Send(string url, string method, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = 30000;
            if (method == "POST")
            {
                byte[] data = Encoding.UTF8.GetBytes(body ?? "");
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            using (WebResponse response = request.GetResponse())
            using (MemoryStream reply = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(reply);
                return reply.ToArray();
            }
        }
    }
}
