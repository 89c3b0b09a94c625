// Stand-in for the platform: the applet context types (Context, VisualContext), view entries and small UI records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using Welririx.Core.AccessControl;

namespace Welririx.UI.Web
{
    public enum PageValidationMode { ON, OFF, SuppressPageValidationAdd }

    // The ASP.NET session as the applets see it (indexer and Remove); a private table when there is no web request.
    public class SessionValues
    {
        readonly Hashtable fallback = new Hashtable();

        static System.Web.SessionState.HttpSessionState Web
        {
            get { return HttpContext.Current == null ? null : HttpContext.Current.Session; }
        }

        public object this[string key]
        {
            get { var s = Web; return s != null ? s[key] : fallback[key]; }
            set { var s = Web; if (s != null) s[key] = value; else fallback[key] = value; }
        }

        public void Remove(string key)
        {
            var s = Web;
            if (s != null) s.Remove(key); else fallback.Remove(key);
        }
    }

    public class VisualContext : Welririx.Core.Context
    {
        System.Web.UI.Page page;

        public VisualContext() { }

        public VisualContext(string instanceId, System.Web.UI.Page page, object unused, string appletId, string moniker)
        {
            InstanceId = instanceId; this.page = page; AppletID = appletId; Moniker = moniker;
        }

        public VisualContext(string instanceId, System.Web.UI.Page page, object unused, string appletId, string moniker,
                             object unused2, object unused3)
            : this(instanceId, page, unused, appletId, moniker) { }

        public string AppletID { get; set; }
        public string Moniker { get; set; }

        // The page of the current request when it shows this applet's view, else null.
        public System.Web.UI.Page Page { get { return page; } set { page = value; } }

        // Decorated name (UniqueID with '_' for '$') of the control that raised the current event.
        public string SourceID { get; set; }

        // Values of the current view's controls by decorated name; kept with the view between requests.
        public OrderedDictionary ControlValues
        {
            get
            {
                var e = Owner == null ? null : Owner.CurrentEntry;
                if (e != null) return e.ControlValues;
                return detachedValues;
            }
        }
        readonly OrderedDictionary detachedValues = new OrderedDictionary();
    }

    // One view of an applet (a page or a user control); modal views stack on the view below.
    public class ViewEntry
    {
        public int Serial { get; set; }
        public string Url { get; set; }
        public bool Modal { get; set; }
        public string Title { get; set; }
        public bool Loaded { get; set; }
        public OrderedDictionary ControlValues { get; } = new OrderedDictionary();
        // Values set by the applet (SetControlValue) that the next rendering shows.
        public Dictionary<string, object> Overrides { get; } = new Dictionary<string, object>();
        // Control properties (Enabled, Visible, tab contents, ...) by decorated name, kept between requests.
        public Dictionary<string, Dictionary<string, object>> Memory { get; } = new Dictionary<string, Dictionary<string, object>>();
        // FillTab / SwapView calls made while the view was not on screen: applied when it is next shown.
        public List<string[]> PendingContents { get; } = new List<string[]>();

        public bool IsUserControl { get { return Url != null && Url.EndsWith(".ascx", StringComparison.OrdinalIgnoreCase); } }
    }

    public class VisualDelegate
    {
        public VisualDelegate(string moniker, string appletId) { Moniker = moniker; AppletID = appletId; }
        public string Moniker { get; private set; }
        public string AppletID { get; private set; }
    }

    public class BusObjPageItem
    {
        public BusObjPageItem(string page, string moniker, string componentId)
        {
            Page = page; Moniker = moniker;
        }
        public string Page { get; private set; }
        public string Moniker { get; private set; }
    }

    public class BusObjPageCollection : List<BusObjPageItem> { }
}

namespace Welririx.Core
{
    // The applet context as "((Context)VContext)" sees it (RR:37 and RCA:45 import Welririx.Core, not Welririx.UI.Web).
    public class Context
    {
        public string InstanceId { get; set; }
        public IAccessUser CurrentUser { get { return Owner == null ? null : Owner.CurrentUser; } }
        public Welririx.UI.Web.SessionValues Session { get; } = new Welririx.UI.Web.SessionValues();
        internal Welririx.UI.Web.VisualApplet Owner { get; set; }
    }
}
