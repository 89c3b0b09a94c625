/*
 * Runs ASP.NET pages in process for the listener in Program. Program fills a WebRequestData, and
 * AppHost.Process, which runs inside the web application's own AppDomain, wraps it in a
 * WorkerRequest and hands that to HttpRuntime. The runtime then calls the WorkerRequest overrides
 * to read the method, headers, query and body, and to write back the status, headers and body.
 * Both data classes are serializable, so they are copied by value across the AppDomain boundary.
 * Process blocks until EndOfRequest signals Done and then returns the collected WebResponseData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace Host
{
    // One request as the browser sent it (crosses into the web app's AppDomain).
    [Serializable]
    public class WebRequestData
    {
        public string Method = "GET";
        public string Path = "/";          // path only, e.g. /Default.aspx
        public string Query = "";          // without '?'
        /// <summary>
        /// An ordered list rather than a dictionary, so repeated header names stay as separate
        /// entries.
        /// </summary>
        public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
        public byte[] Body = new byte[0];
        public string RemoteAddress = "127.0.0.1";
        public int Port = 80;
    }

    // The answer of the web app.
    [Serializable]
    public class WebResponseData
    {
        public int Status = 200;
        public string StatusText = "OK";
        public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
        public byte[] Body = new byte[0];

        public string Header(string name)
        {
            // Case-insensitive lookup that returns the first matching value, or null when the name
            // is absent.
            foreach (var h in Headers) if (string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)) return h.Value;
            return null;
        }
    }

    // Lives in the web application's AppDomain; runs requests through HttpRuntime.
    public class AppHost : MarshalByRefObject
    {
        // Creates the ASP.NET application on webRoot. Host.exe is copied into <webRoot>/bin first so that
        // the new AppDomain (base = webRoot, private bin path = bin) can load this class.
        public static AppHost Create(string webRoot)
        {
            // Made absolute because the new AppDomain uses this path as its base directory.
            webRoot = System.IO.Path.GetFullPath(webRoot);
            string self = typeof(AppHost).Assembly.Location;
            string bin = System.IO.Path.Combine(webRoot, "bin");
            Directory.CreateDirectory(bin);
            string target = System.IO.Path.Combine(bin, System.IO.Path.GetFileName(self));
            // The copy is skipped only when the files match byte for byte, so an unchanged copy in
            // bin/ is not rewritten.
            if (!File.Exists(target) || !SameFile(self, target)) File.Copy(self, target, true);
            // The returned object is a remoting proxy, so calls on it run inside the web
            // application's AppDomain.
            return (AppHost)ApplicationHost.CreateApplicationHost(typeof(AppHost), "/", webRoot);
        }

        static bool SameFile(string a, string b)
        {
            byte[] x = File.ReadAllBytes(a), y = File.ReadAllBytes(b);
            if (x.Length != y.Length) return false;
            for (int i = 0; i < x.Length; i++) if (x[i] != y[i]) return false;
            return true;
        }

        /// <summary>
        /// A null lease keeps the proxy alive for as long as the process runs, however long it sits
        /// idle between requests.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        public WebResponseData Process(WebRequestData request)
        {
            var wr = new WorkerRequest(request);
            HttpRuntime.ProcessRequest(wr);
            // ProcessRequest can return before the answer is complete. The wait is capped at five
            // minutes, and after a timeout the Response is returned as filled so far, whose Body
            // stays empty until EndOfRequest has run.
            wr.Done.WaitOne(TimeSpan.FromMinutes(5));
            return wr.Response;
        }
    }

    // SimpleWorkerRequest that carries method, headers, query and body, and collects the answer.
    public class WorkerRequest : SimpleWorkerRequest
    {
        readonly WebRequestData req;
        readonly MemoryStream body = new MemoryStream();
        public readonly WebResponseData Response = new WebResponseData();
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        /// <summary>
        /// The base class gets the page path without its leading slash. Its writer is
        /// TextWriter.Null because output is collected through SendResponseFromMemory instead.
        /// </summary>
        public WorkerRequest(WebRequestData r) : base(r.Path.TrimStart('/'), r.Query ?? "", TextWriter.Null) { req = r; }

        string Header(string name)
        {
            string v = null;
            foreach (var h in req.Headers)
                if (string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)) v = v == null ? h.Value : v + ", " + h.Value;
            return v;
        }

        public override string GetHttpVerbName() { return req.Method; }
        public override string GetUriPath() { return req.Path; }
        public override string GetRawUrl() { return string.IsNullOrEmpty(req.Query) ? req.Path : req.Path + "?" + req.Query; }
        public override string GetQueryString() { return req.Query ?? ""; }
        public override byte[] GetQueryStringRawBytes() { return Encoding.UTF8.GetBytes(req.Query ?? ""); }
        public override string GetRemoteAddress() { return req.RemoteAddress; }
        public override int GetLocalPort() { return req.Port; }
        public override string GetServerName() { return "127.0.0.1"; }
        /// <summary>
        /// Known headers are looked up through their standard name, so both the known and the
        /// unknown paths read the same list.
        /// </summary>
        public override string GetKnownRequestHeader(int index) { return Header(GetKnownRequestHeaderName(index)); }
        public override string GetUnknownRequestHeader(string name) { return Header(name); }

        public override string[][] GetUnknownRequestHeaders()
        {
            var list = new List<string[]>();
            foreach (var h in req.Headers)
                if (GetKnownRequestHeaderIndex(h.Key) < 0) list.Add(new[] { h.Key, h.Value });
            return list.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return req.Body; }
        public override int GetPreloadedEntityBodyLength() { return req.Body.Length; }
        public override int GetTotalEntityBodyLength() { return req.Body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        /// <summary>
        /// The whole body is preloaded, so there is never more to read.
        /// </summary>
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            Response.Status = statusCode;
            Response.StatusText = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            Response.Headers.Add(new KeyValuePair<string, string>(GetKnownResponseHeaderName(index), value));
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            Response.Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public override void SendResponseFromMemory(byte[] data, int length) { body.Write(data, 0, length); }

        // Mono ends an answer with EndOfRequest, or (error page of a failed start) FlushResponse(true) + CloseConnection.
        public override void FlushResponse(bool finalFlush) { if (finalFlush) EndOfRequest(); }
        public override void CloseConnection() { EndOfRequest(); }

        public override void EndOfRequest()
        {
            // EndOfRequest can run more than once, through FlushResponse(true) and then
            // CloseConnection. Each call takes a fresh snapshot of the buffered output, and
            // setting Done again has no further effect.
            lock (body) Response.Body = body.ToArray();
            Done.Set();
        }
    }
}
