// Stand-in for IIS: the object that lives in the ASP.NET application domain for site/ and hands each
// request (GET or POST, with its cookies and body) to HttpRuntime, returning status, headers and body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace DnnHost
{
    [Serializable]
    public class HostRequest
    {
        public string Verb = "GET";
        public string Path = "/Default.aspx";
        public string Query = "";
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    [Serializable]
    public class HostResponse
    {
        public int Status = 200;
        public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
        public byte[] Body = new byte[0];

        public string Text { get { return Encoding.UTF8.GetString(Body); } }

        public string Header(string name)
        {
            return Headers.Where(h => h.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Select(h => h.Value).FirstOrDefault();
        }
    }

    public class AppHost : MarshalByRefObject
    {
        public static AppHost Create(string sitePath)
        {
            return (AppHost)ApplicationHost.CreateApplicationHost(typeof(AppHost), "/", Path.GetFullPath(sitePath));
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public HostResponse Process(HostRequest request)
        {
            var response = new HostResponse();
            var worker = new Worker(request, response);
            HttpRuntime.ProcessRequest(worker);
            worker.Done.WaitOne(TimeSpan.FromMinutes(2));
            response.Body = worker.Output.ToArray();
            return response;
        }

        /// <summary>Runs a public static method of a type in site/bin inside the application domain, as DNN
        /// itself calls into a module (installer, scheduler, search), and returns what it returns.</summary>
        public object Invoke(string assemblyQualifiedType, string method, object[] arguments)
        {
            var type = Type.GetType(assemblyQualifiedType, true);
            try
            {
                return type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);
            }
            catch (TargetInvocationException e)
            {
                throw new Exception(e.InnerException.ToString());
            }
        }
    }

    class Worker : SimpleWorkerRequest
    {
        readonly HostRequest _request;
        readonly HostResponse _response;
        public readonly MemoryStream Output = new MemoryStream();
        public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);

        public Worker(HostRequest request, HostResponse response)
            : base(request.Path.TrimStart('/'), request.Query ?? "", new StringWriter())
        {
            _request = request;
            _response = response;
        }

        public override string GetHttpVerbName() { return _request.Verb; }
        // the whole path is the file path (Mono's SimpleWorkerRequest would take the first segment as the page and the rest as path info)
        public override string GetFilePath() { return "/" + _request.Path.TrimStart('/'); }
        public override string GetPathInfo() { return ""; }
        public override byte[] GetPreloadedEntityBody() { return _request.Body; }
        public override int GetPreloadedEntityBodyLength() { return _request.Body.Length; }
        public override int GetTotalEntityBodyLength() { return _request.Body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
        /// <summary>
        /// A fixed loopback address stands in for the caller here, where IIS reports the address of
        /// the client that sent the request.
        /// </summary>
        public override string GetRemoteAddress() { return "127.0.0.1"; }
        public override string GetLocalAddress() { return "127.0.0.1"; }
        public override string GetServerName() { return Header("Host") != null ? Header("Host").Split(':')[0] : "localhost"; }
        public override int GetLocalPort() { var host = Header("Host"); int port; return host != null && host.Contains(":") && int.TryParse(host.Split(':')[1], out port) ? port : 80; }

        string Header(string name)
        {
            string value;
            return _request.Headers.TryGetValue(name, out value) ? value : null;
        }

        public override string GetKnownRequestHeader(int index)
        {
            switch (index)
            {
                case HeaderContentType: return Header("Content-Type");
                case HeaderContentLength: return _request.Body.Length > 0 ? _request.Body.Length.ToString() : Header("Content-Length");
                default: return Header(GetKnownRequestHeaderName(index));
            }
        }

        public override string GetUnknownRequestHeader(string name) { return Header(name); }

        public override string[][] GetUnknownRequestHeaders()
        {
            return _request.Headers.Where(h => GetKnownRequestHeaderIndex(h.Key) < 0).Select(h => new[] { h.Key, h.Value }).ToArray();
        }

        /// <summary>
        /// Only the code is kept: the status description is dropped, so HostResponse never carries
        /// the reason phrase that IIS would send with the status line.
        /// </summary>
        public override void SendStatus(int statusCode, string statusDescription) { _response.Status = statusCode; }
        public override void SendKnownResponseHeader(int index, string value) { _response.Headers.Add(new KeyValuePair<string, string>(GetKnownResponseHeaderName(index), value)); }
        public override void SendUnknownResponseHeader(string name, string value) { _response.Headers.Add(new KeyValuePair<string, string>(name, value)); }
        public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }
        public override void SendResponseFromMemory(IntPtr data, int length)
        {
            var bytes = new byte[length];
            System.Runtime.InteropServices.Marshal.Copy(data, bytes, 0, length);
            Output.Write(bytes, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var bytes = new byte[length < 0 ? file.Length - offset : length];
                int read = file.Read(bytes, 0, bytes.Length);
                Output.Write(bytes, 0, read);
            }
        }

        /// <summary>
        /// An empty flush keeps all output in memory until EndOfRequest, while IIS sends flushed
        /// output to the client at once.
        /// </summary>
        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest() { Done.Set(); }
    }
}
