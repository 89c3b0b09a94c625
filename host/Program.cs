using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Host
{
    // Host.exe <port> [webroot]: serves the web root (default: src/ of the repo, found from this exe's folder)
    // on http://127.0.0.1:<port>/ through System.Web.
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: Host.exe <port> [webroot]");
                // Exit code 2 marks a bad command line, and also a root without a Web.config.
                return 2;
            }
            string root = args.Length > 1 ? args[1] : DefaultWebRoot();
            if (!File.Exists(Path.Combine(root, "Web.config")))
            {
                Console.Error.WriteLine("no Web.config in " + Path.GetFullPath(root));
                return 2;
            }
            // Mono's polling file watcher: no inotify instances needed; a rebuild of bin/ restarts the app.
            if (Environment.GetEnvironmentVariable("MONO_MANAGED_WATCHER") == null)
                Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", "poll");
            AppHost app = AppHost.Create(root);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving " + Path.GetFullPath(root) + " on http://127.0.0.1:" + port + "/");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                // An exception while serving one request is logged and the loop carries on, and
                // the response is closed in every case.
                try { Serve(ref app, root, ctx); }
                catch (Exception e) { Console.Error.WriteLine(e); }
                finally { try { ctx.Response.Close(); } catch (Exception) { } }
            }
        }

        // <repo>/host/bin/Host.exe -> <repo>/src
        public static string DefaultWebRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Checks the base directory and up to three of its parents. For example, with a base
            // of /repo/host/bin/ it tests /repo/host/bin, /repo/host and then /repo, where it
            // finds /repo/src/Web.config.
            for (int i = 0; i < 4 && dir != null; i++, dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\')))
                if (File.Exists(Path.Combine(dir, "src", "Web.config"))) return Path.Combine(dir, "src");
            // When no src/Web.config is found, the result is two levels above the base directory,
            // and Main then reports it if Web.config is missing there.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "src");
        }

        static void Serve(ref AppHost app, string root, HttpListenerContext ctx)
        {
            HttpListenerRequest r = ctx.Request;
            var req = new WebRequestData
            {
                Method = r.HttpMethod,
                Path = r.Url.AbsolutePath,
                Query = r.Url.Query.TrimStart('?'),
                RemoteAddress = r.RemoteEndPoint.Address.ToString(),
                Port = r.LocalEndPoint.Port,
            };
            foreach (string name in r.Headers.AllKeys)
                req.Headers.Add(new KeyValuePair<string, string>(name, r.Headers[name]));
            // Bodyless requests keep the empty default array.
            if (r.HasEntityBody)
                using (var ms = new MemoryStream()) { r.InputStream.CopyTo(ms); req.Body = ms.ToArray(); }

            WebResponseData res;
            try { res = app.Process(req); }
            catch (AppDomainUnloadedException)
            {
                // The web app unloaded itself (bin/ or Web.config changed): host it again.
                Console.WriteLine("Application restarted.");
                // Only one retry is made. A second unload exception propagates to Main's catch and
                // is logged there.
                app = AppHost.Create(root);
                res = app.Process(req);
            }
            HttpListenerResponse o = ctx.Response;
            o.StatusCode = res.Status;
            o.StatusDescription = res.StatusText ?? "";
            foreach (var h in res.Headers)
            {
                string n = h.Key.ToLowerInvariant();
                // These headers are dropped because the listener manages framing itself from
                // ContentLength64 and its own connection handling.
                if (n == "content-length" || n == "transfer-encoding" || n == "connection" || n == "keep-alive") continue;
                // Content-Type and Location go through their dedicated properties, and all other
                // headers are copied unchanged.
                if (n == "content-type") o.ContentType = h.Value;
                else if (n == "location") o.RedirectLocation = h.Value;
                else o.Headers.Add(h.Key, h.Value);
            }
            o.ContentLength64 = res.Body.Length;
            o.OutputStream.Write(res.Body, 0, res.Body.Length);
            Console.WriteLine(res.Status + " " + r.HttpMethod + " " + r.Url.PathAndQuery);
        }
    }
}
