using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Host;
using Welririx.Core.Data;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
    [CollectionDefinition("web")]
    public class WebCollection : ICollectionFixture<WebApp> { }

    // The web app run in-process (ApplicationHost on src/ with a fresh database) and a browser talking to it:
    // session cookie, form fields of the current page, the clicked button, redirects followed.
    public class WebApp : IDisposable
    {
        static readonly Uri Base = new Uri("http://127.0.0.1/");
        readonly AppHost host;
        CookieContainer cookies = new CookieContainer();

        public string WebRoot { get; }
        public string DbPath { get; }
        public Uri Url { get; private set; } = Base;   // address of the current page
        public int Status { get; private set; }
        public string Html { get; private set; } = "";

        public WebApp() : this(FindWebRoot()) { }

        protected WebApp(string webRoot)
        {
            WebRoot = Path.GetFullPath(webRoot);
            DbPath = Path.Combine(Path.GetTempPath(), "cdr-test-" + Guid.NewGuid().ToString("N") + ".db");
            // Read by the platform's Db in the web app's AppDomain (and in this one): a fresh copy from the SQL files.
            Environment.SetEnvironmentVariable("CDR_DB", DbPath);
            Environment.SetEnvironmentVariable("CDR_APPDATA", Path.Combine(WebRoot, "App_Data"));
            Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", "disabled");   // no restarts, no inotify
            host = AppHost.Create(WebRoot);
        }

        // <repo>/src, found upwards from the test assembly's folder.
        public static string FindWebRoot()
        {
            for (string d = AppDomain.CurrentDomain.BaseDirectory; d != null; d = Path.GetDirectoryName(d.TrimEnd('/', '\\')))
                if (File.Exists(Path.Combine(d, "src", "Web.config"))) return Path.Combine(d, "src");
            throw new DirectoryNotFoundException("src/Web.config not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        public void Dispose()
        {
            try { File.Delete(DbPath); } catch (Exception) { }
        }

        // Form fields from name/value pairs: F("a", "1", "b", null).
        public static Dictionary<string, string> F(params string[] kv)
        {
            var d = new Dictionary<string, string>();
            for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return d;
        }

        // The first cell of a query as text ("" for none).
        public static string Q(string sql, params object[] p) { return Convert.ToString(Db.Scalar(sql, p)); }

        // Runs body, then puts these tables (space-separated) back as they were, for the other tests.
        public static void Restoring(string tables, Action body)
        {
            using (new TableSnapshot(tables)) body();
        }

        // A copy of these tables (space-separated) taken when made; Dispose puts them back as they were.
        public sealed class TableSnapshot : IDisposable
        {
            static int count;
            readonly string[] names;
            readonly string prefix = "SNAP" + ++count + "_";

            public TableSnapshot(string tables)
            {
                names = tables.Split(' ');
                foreach (string t in names) { Db.Execute("DROP TABLE IF EXISTS " + prefix + t); Db.Execute("CREATE TABLE " + prefix + t + " AS SELECT * FROM " + t); }
            }

            public void Dispose()
            {
                foreach (string t in names)
                {
                    Db.Execute("DELETE FROM " + t);
                    Db.Execute("INSERT INTO " + t + " SELECT * FROM " + prefix + t);
                    Db.Execute("DROP TABLE " + prefix + t);
                }
            }
        }

        // Forgets the session cookie (a new browser).
        public void NewSession() { cookies = new CookieContainer(); Url = Base; Html = ""; }

        // New session signed in as this employee through the home page.
        public string SignIn(string employeeId)
        {
            NewSession();
            return Get("Default.aspx?emp=" + Uri.EscapeDataString(employeeId));
        }

        // Signs in and follows the home page's link with this id (lnkRecord: record results, lnkSchedule: schedule).
        public string SignInAndFollow(string employeeId, string link)
        {
            SignIn(employeeId);
            return Get(Attr(Regex.Match(Html, "<a id=\"" + link + "\"[^>]*>").Value, "href"));
        }

        public string Get(string url) { return Send("GET", Resolve(url), null); }

        // Posts the current page's form values (hidden fields, inputs, selects, checked boxes), changed by fields
        // (key: name or id; value null: left out; "a\nb": posted twice), plus the clicked button, to url
        // (null: the form's action).
        public string Post(string url, IDictionary<string, string> fields = null, string button = null)
        {
            var values = FormValues();
            if (fields != null)
                foreach (var f in fields)
                {
                    string name = NameOf(f.Key) ?? f.Key;
                    values.RemoveAll(v => v.Key == name);
                    if (f.Value != null) foreach (string v in f.Value.Split('\n')) values.Add(Pair(name, v));
                }
            if (button != null) values.Add(Pair(NameOf(button) ?? button, Attr(FindInput(button), "value") ?? ""));
            var body = new StringBuilder();
            foreach (var v in values)
                body.Append(body.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(v.Key)).Append('=').Append(HttpUtility.UrlEncode(v.Value ?? ""));
            return Send("POST", url == null ? FormAction() : Resolve(url), Encoding.UTF8.GetBytes(body.ToString()));
        }

        static KeyValuePair<string, string> Pair(string k, string v) { return new KeyValuePair<string, string>(k, v); }

        // Clicks a submit button of the current page's form.
        public string Click(string button, IDictionary<string, string> fields = null) { return Post(null, fields, button); }

        // Ticks a row of a grid whose selection posts the page.
        public string Tick(string grid, string key) { return Post(null, F(grid + "$sel", key, grid + "$evt", "sel")); }

        string Send(string method, Uri url, byte[] body)
        {
            for (int hop = 0; hop < 10; hop++)
            {
                var req = new WebRequestData { Method = method, Path = url.AbsolutePath, Query = url.Query.TrimStart('?') };
                req.Headers.Add(Pair("Host", url.Authority));
                req.Headers.Add(Pair("User-Agent", "Mozilla/5.0 (X11; Linux x86_64; rv:115.0) Gecko/20100101 Firefox/115.0"));
                req.Headers.Add(Pair("Accept", "text/html,*/*"));
                if (Url != Base) req.Headers.Add(Pair("Referer", Url.ToString()));
                string cookie = cookies.GetCookieHeader(url);
                if (cookie.Length > 0) req.Headers.Add(Pair("Cookie", cookie));
                if (body != null)
                {
                    req.Body = body;
                    req.Headers.Add(Pair("Content-Type", "application/x-www-form-urlencoded"));
                    req.Headers.Add(Pair("Content-Length", body.Length.ToString()));
                }
                WebResponseData res = host.Process(req);
                foreach (var h in res.Headers)
                    if (string.Equals(h.Key, "Set-Cookie", StringComparison.OrdinalIgnoreCase)) cookies.SetCookies(url, h.Value);
                Status = res.Status;
                Url = url;
                Html = Encoding.UTF8.GetString(res.Body);
                string location = res.Header("Location");
                if (res.Status < 300 || res.Status >= 400 || location == null) return Html;
                url = new Uri(url, location);
                method = "GET";
                body = null;
            }
            throw new InvalidOperationException("Too many redirects: " + url);
        }

        Uri Resolve(string url)
        {
            if (url.StartsWith("~/")) url = url.Substring(1);
            return new Uri(Url, url);
        }

        Uri FormAction()
        {
            Match form = Regex.Match(Html, @"<form\b[^>]*>", RegexOptions.IgnoreCase);
            string action = form.Success ? Attr(form.Value, "action") : null;
            return string.IsNullOrEmpty(action) ? Url : new Uri(Url, action);
        }

        // ---- reading the page ----

        static readonly Regex TagRx = new Regex(@"<(input|select|textarea|button)\b[^>]*>", RegexOptions.IgnoreCase);
        static readonly Regex AttrRx = new Regex(@"([\w:\-\$]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?");

        // An attribute of a tag (html-decoded), "" for a bare attribute, null when absent.
        public static string Attr(string tag, string name)
        {
            if (tag == null) return null;
            int start = tag.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
            if (start < 0) return null;
            foreach (Match m in AttrRx.Matches(tag, start))
                if (string.Equals(m.Groups[1].Value, name, StringComparison.OrdinalIgnoreCase))
                    return HttpUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value);
            return null;
        }

        // The input/select/textarea/button tag whose id or name is idOrName, or ends with _idOrName / $idOrName.
        public string FindInput(string idOrName)
        {
            string near = null;
            foreach (Match m in TagRx.Matches(Html))
            {
                string id = Attr(m.Value, "id") ?? "", name = Attr(m.Value, "name") ?? "";
                if (id == idOrName || name == idOrName) return m.Value;
                if (near == null && (id.EndsWith("_" + idOrName) || name.EndsWith("$" + idOrName))) near = m.Value;
            }
            return near;
        }

        public bool HasInput(string idOrName) { return FindInput(idOrName) != null; }
        public string NameOf(string idOrName) { return Attr(FindInput(idOrName), "name"); }
        public bool IsDisabled(string idOrName) { return Attr(FindInput(idOrName), "disabled") != null; }
        public bool IsReadOnly(string idOrName) { return Attr(FindInput(idOrName), "readonly") != null; }

        // The value a browser would post for this field (text, hidden, textarea, selected option, checked box:
        // several joined with ","), the value attribute when it would post nothing.
        public string Value(string idOrName)
        {
            string tag = FindInput(idOrName);
            if (tag == null) return null;
            string name = Attr(tag, "name");
            var vals = FormValues(true).FindAll(v => v.Key == name).ConvertAll(v => v.Value);
            return vals.Count > 0 ? string.Join(",", vals) : Attr(tag, "value");
        }

        public List<KeyValuePair<string, string>> FormValues() { return FormValues(false); }

        // Name/value pairs the form would post in page order (submit buttons left out, disabled fields too
        // unless withDisabled).
        List<KeyValuePair<string, string>> FormValues(bool withDisabled)
        {
            var values = new List<KeyValuePair<string, string>>();
            foreach (Match m in TagRx.Matches(Html))
            {
                string tag = m.Value, kind = m.Groups[1].Value.ToLowerInvariant();
                string name = Attr(tag, "name");
                if (name == null || (!withDisabled && Attr(tag, "disabled") != null)) continue;
                string type = (Attr(tag, "type") ?? "text").ToLowerInvariant();
                if (kind == "button" || type == "submit" || type == "button" || type == "image" || type == "reset" || type == "file") continue;
                if (kind == "select") values.Add(Pair(name, SelectedOption(m.Index)));
                else if (kind == "textarea")
                {
                    int end = Html.IndexOf("</textarea>", m.Index + tag.Length, StringComparison.OrdinalIgnoreCase);
                    values.Add(Pair(name, HttpUtility.HtmlDecode(Html.Substring(m.Index + tag.Length, end - m.Index - tag.Length)).TrimStart('\n')));
                }
                else if (type == "checkbox" || type == "radio")
                {
                    if (Attr(tag, "checked") != null) values.Add(Pair(name, Attr(tag, "value") ?? "on"));
                }
                else values.Add(Pair(name, Attr(tag, "value") ?? ""));
            }
            return values;
        }

        string SelectedOption(int at)
        {
            int end = Html.IndexOf("</select>", at, StringComparison.OrdinalIgnoreCase);
            string first = null;
            foreach (Match o in Regex.Matches(Html.Substring(at, end < 0 ? Html.Length - at : end - at), @"<option\b[^>]*>([^<]*)", RegexOptions.IgnoreCase))
            {
                string tag = o.Value.Substring(0, o.Value.IndexOf('>') + 1);
                string v = Attr(tag, "value") ?? HttpUtility.HtmlDecode(o.Groups[1].Value.Trim());
                if (first == null) first = v;
                if (Attr(tag, "selected") != null) return v;
            }
            return first ?? "";
        }

        // Texts of the elements with this class (e.g. "msgbox", "errorbox", "validation"), tags stripped.
        public List<string> TextsOfClass(string cssClass)
        {
            var list = new List<string>();
            foreach (Match m in Regex.Matches(Html, @"<(\w+)\b[^>]*class=""[^""]*\b" + Regex.Escape(cssClass) + @"\b[^""]*""[^>]*>(.*?)</\1>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                list.Add(HttpUtility.HtmlDecode(Regex.Replace(m.Groups[2].Value, "<[^>]*>", "")).Trim());
            return list;
        }

        // Values of the check boxes with this name (or ending with $name: map picks, grid$sel), in page order;
        // checkedOnly: only the ticked ones.
        public List<string> CheckboxValues(string name, bool checkedOnly = false)
        {
            var values = new List<string>();
            foreach (Match m in Regex.Matches(Html, "<input type=\"checkbox\" name=\"(?:[^\"]*\\$)?" + Regex.Escape(name) + "\" value=\"([^\"]*)\"[^>]*>"))
                if (!checkedOnly || m.Value.Contains("checked")) values.Add(m.Groups[1].Value);
            return values;
        }

        // Row keys of a grid (the values of its select boxes), in page order.
        public List<string> Keys(string grid) { return CheckboxValues(grid + "$sel"); }

        // The validation message shown at a control ("" when none).
        public string Msg(string control)
        {
            Match m = Regex.Match(Html, "class=\"validation\" data-for=\"[^\"]*" + control + "\">([^<]*)<");
            return m.Success ? m.Groups[1].Value : "";
        }
    }
}
