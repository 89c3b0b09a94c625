// Stand-in for the platform: the applet manager (applets kept in the ASP.NET session, opening, closing, navigation).
using System;
using System.Collections.Generic;
using System.Web;
using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.UI.Web
{
    // A message box or error box waiting to be shown on the next rendered page.
    public class PendingMessage
    {
        public PendingMessage(string text, bool error) { Text = text; IsError = error; }
        public PendingMessage(string text, bool error, string detail) : this(text, error) { Detail = detail; }
        public string Text { get; private set; }
        // Stack trace of an error box (rendered as an HTML comment).
        public string Detail { get; private set; }
        public bool IsError { get; private set; }
    }

    public static class AppletManager
    {
        const string SessionKey = "Welririx.UI.Web.AppletManager";

        class SessionData
        {
            public readonly Dictionary<string, VisualApplet> Applets = new Dictionary<string, VisualApplet>();
            public string ActiveId;     // applet whose top view the browser shows next; null = home page
            public int Counter;
            public readonly List<PendingMessage> Messages = new List<PendingMessage>();
        }

        [ThreadStatic] static List<Action> deferred;

        static SessionData Data
        {
            get
            {
                var ctx = HttpContext.Current;
                var d = ctx.Session[SessionKey] as SessionData;
                if (d == null) { d = new SessionData(); ctx.Session[SessionKey] = d; }
                return d;
            }
        }

        public const string HomeUrl = "~/Default.aspx";

        public static VisualApplet Get(string instanceId)
        {
            if (string.IsNullOrEmpty(instanceId)) return null;
            VisualApplet a;
            return Data.Applets.TryGetValue(instanceId, out a) ? a : null;
        }

        // Creates the applet by full class name, runs SetDefaultValues and the InitView overload that fits args.
        public static VisualApplet Open(string className, VisualApplet parent, EventDelegate callback, object[] args, out Result result)
        {
            var applet = Create(className, parent, callback, out result);
            if (applet == null) return null;
            try
            {
                result = applet.RunSetDefaultValues();
                result += applet.CallInitView(args ?? new object[0]);
            }
            catch (Exception ex)
            {
                result = Result.FromException(ex);
                applet.OpenErrorBox(ex);
            }
            return applet;
        }

        // Creates and registers an applet without calling SetDefaultValues / InitView.
        public static VisualApplet Create(string className, VisualApplet parent, EventDelegate callback, out Result result)
        {
            result = Result.Success;
            Type type = ServerApplication.FindType(className);
            if (type == null || !typeof(VisualApplet).IsAssignableFrom(type) || type.IsAbstract)
            {
                result = new Result((long)BaseErrors.COMPONENT_NOT_FOUND, ResultSeverity.Error, "Applet not found: " + className);
                return null;
            }
            var applet = (VisualApplet)Activator.CreateInstance(type);
            var d = Data;
            d.Counter++;
            applet.InstanceId = "a" + d.Counter;
            applet.Moniker = type.FullName;
            applet.Parent = parent;
            applet.ParentDelegate = callback;
            applet.CurrentUser = parent != null && parent.CurrentUser != null ? parent.CurrentUser : AccessUser.Current;
            applet.CompList.User = applet.CurrentUser;
            if (parent != null)
            {
                applet.OpenerSourceID = parent.VContext.SourceID;
                parent.Children.Add(applet);
            }
            d.Applets[applet.InstanceId] = applet;
            return applet;
        }

        // The applet whose view the browser shows next (null = home page).
        public static VisualApplet Active
        {
            get { return Get(Data.ActiveId); }
            set { Data.ActiveId = value == null ? null : value.InstanceId; }
        }

        // Makes the nearest applet (this one or an ancestor) that still has a view the active one.
        internal static void ActivateNearest(VisualApplet a)
        {
            while (a != null && (a.IsClosed || a.Views.Count == 0 || a.HostKey != null)) a = a.Parent;
            Active = a;
        }

        internal static void Remove(VisualApplet a)
        {
            a.IsClosed = true;
            Data.Applets.Remove(a.InstanceId);
            if (a.Parent != null) a.Parent.Children.Remove(a);
            foreach (var c in a.Children.ToArray()) { c.Parent = null; Remove(c); }
        }

        // Drops an applet from the session but leaves its parent / children links (ReturnToHomePage).
        internal static void RemoveOnly(VisualApplet a)
        {
            Data.Applets.Remove(a.InstanceId);
        }

        // Start of a request: forget deferred work a failed request left behind.
        public static void BeginRequest() { deferred = null; }

        public static string ViewUrl(VisualApplet a)
        {
            if (a == null || a.IsClosed || a.Views.Count == 0) return HomeUrl;
            return ViewUrl(a, a.CurrentEntry);
        }

        public static string ViewUrl(VisualApplet a, ViewEntry e)
        {
            string page = e.IsUserControl ? "~/AppletHost.aspx" : e.Url;
            int q = page.IndexOf('?');
            string sep = q < 0 ? "?" : "&";
            return page + sep + "aid=" + HttpUtility.UrlEncode(a.InstanceId) + "&v=" + e.Serial;
        }

        // Where the browser goes after the current request.
        public static string ActiveUrl { get { return ViewUrl(Active); } }

        internal static int NextSerial() { return ++Data.Counter; }

        // Message and error boxes for the next rendered page.
        public static void AddMessage(string text, bool error) { Data.Messages.Add(new PendingMessage(text, error)); }
        public static void AddMessage(string text, bool error, string detail) { Data.Messages.Add(new PendingMessage(text, error, detail)); }

        public static string Html(PendingMessage m)
        {
            return "<div class=\"" + (m.IsError ? "errorbox" : "msgbox") + "\">" + System.Web.HttpUtility.HtmlEncode(m.Text)
                + (string.IsNullOrEmpty(m.Detail) ? "" : "<!-- " + m.Detail.Replace("--", "- -") + " -->") + "</div>";
        }

        public static bool HasMessages { get { return Data.Messages.Count > 0; } }

        public static List<PendingMessage> TakeMessages()
        {
            var d = Data;
            var list = new List<PendingMessage>(d.Messages);
            d.Messages.Clear();
            return list;
        }

        // Work that must run after the current handler returns (callbacks of closed views).
        internal static void Defer(Action a)
        {
            if (deferred == null) deferred = new List<Action>();
            deferred.Add(a);
        }

        public static void RunDeferred()
        {
            int guard = 0;
            while (deferred != null && deferred.Count > 0 && guard++ < 100)
            {
                var a = deferred[0];
                deferred.RemoveAt(0);
                a();
            }
        }
    }
}
