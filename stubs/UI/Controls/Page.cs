// Stand-in for the platform: the view page base (Page, InfoViewerPage) that runs an applet's request: state, posted
// values, binds, the clicked control's method, navigation, then values, commands and messages on the rendered page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    public class Page : System.Web.UI.Page
    {
        VisualApplet applet;
        bool redirected;
        readonly HashSet<string> failedBinds = new HashSet<string>();

        public Page() { EnableEventValidation = false; EnableViewState = false; }

        // A page object that only collects commands for an applet whose view is not being shown.
        internal Page(VisualApplet detached) : this() { applet = detached; }

        public VisualApplet Applet { get { return applet; } }

        // The view (of the applet's view stack) this request shows.
        public ViewEntry Entry { get; private set; }

        public string HeaderTitle { get; set; }

        public Result AddCommand(CommandBase cmd)
        {
            if (cmd == null) return Result.Failure("No command.");
            if (applet == null) return Result.Failure("The page has no applet.");
            applet.PendingCommands.Add(cmd);
            return Result.Success;
        }

        internal static IEnumerable<IWxControl> WxControls(Control root)
        {
            var list = new List<IWxControl>();
            Collect(root, list);
            return list;
        }

        static void Collect(Control c, List<IWxControl> list)
        {
            var x = c as IWxControl;
            if (x != null) list.Add(x);
            if (!c.HasControls()) return;
            foreach (Control child in c.Controls.Cast<Control>().ToList()) Collect(child, list);
        }

        internal static IEnumerable<T> All<T>(Control root) where T : class
        {
            var list = new List<Control>();
            All(root, list);
            return list.OfType<T>().ToList();
        }

        static void All(Control c, List<Control> list)
        {
            list.Add(c);
            if (c.HasControls()) foreach (Control child in c.Controls.Cast<Control>().ToList()) All(child, list);
        }

        static string Key(IWxControl c) { return VisualApplet.Decorate((Control)c); }

        void Redirect(string url)
        {
            redirected = true;
            Response.Redirect(url, false);
            Context.ApplicationInstance.CompleteRequest();
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            AppletManager.BeginRequest();
            applet = AppletManager.Get(Request.QueryString["aid"]);
            if (applet == null || applet.IsClosed || applet.CurrentEntry == null)
            {
                Redirect(applet == null || applet.IsClosed ? AppletManager.ActiveUrl : AppletManager.HomeUrl);
                return;
            }
            int v;
            var entry = int.TryParse(Request.QueryString["v"], out v) ? applet.Views.FirstOrDefault(x => x.Serial == v) : applet.CurrentEntry;
            if (entry != applet.CurrentEntry)
            {
                Redirect(AppletManager.ViewUrl(applet));
                return;
            }
            Entry = entry;
            AppletManager.Active = applet;
            applet.VContext.Page = this;
            LoadView();
        }

        // Whether the title given to OpenModalWindow is shown when the page sets no HeaderTitle.
        protected virtual bool ShowsViewTitle { get { return true; } }

        // Hook for a host page to add the view's user control before the request is run.
        protected virtual void LoadView() { }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (redirected || applet == null) return;
            try { Process(); }
            catch (Exception ex) { applet.OpenErrorBox(ex); }
            if (applet.IsClosed || AppletManager.Active != applet || applet.CurrentEntry != Entry)
            {
                if (!applet.IsClosed && applet.Views.Contains(Entry)) SaveMemory();
                Finish();
                Redirect(AppletManager.ActiveUrl);
            }
        }

        // Applets on this page: the page's applet and the children shown in its AppletContainers.
        readonly List<VisualApplet> attached = new List<VisualApplet>();
        bool setupDone;

        IEnumerable<VisualApplet> Applets { get { return new[] { applet }.Concat(attached).ToList(); } }

        VisualApplet OwnerOf(Control c) { return WxRender.AppletOf(c) ?? applet; }

        ViewEntry EntryOf(VisualApplet a) { return a == applet ? Entry : a.CurrentEntry; }

        void Process()
        {
            SetUp(this);
            foreach (var a in Applets)
            {
                var entry = EntryOf(a);
                if (entry == null) continue;
                foreach (var p in entry.PendingContents.ToList())
                {
                    if (p[0] == "tab") a.ShowResult(a.FillTab(p[1], p[2], p[3]));
                    else { CmdSwapView cmd; a.ShowResult(a.SwapView(p[1], p[3], out cmd)); }
                }
                entry.PendingContents.Clear();
            }
            setupDone = true;
            applet.ShowResult(applet.RunRetrieveStateSettings());
            bool post = string.Equals(Request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase);
            if (!Entry.Loaded)
            {
                Entry.Loaded = true;
                if (post) CollectPosted();
                applet.ShowResult(applet.RunInitialLoad());
                // PageValidationMode.OFF holds while the page loads; its buttons validate again.
                if (applet.PageValidationMode == PageValidationMode.OFF) applet.PageValidationMode = PageValidationMode.ON;
            }
            else if (post)
            {
                CollectPosted();
                foreach (var c in WxControls(this))
                {
                    if (!c.IsEventSource(Request.Form)) continue;
                    OwnerOf((Control)c).VContext.SourceID = Key(c);
                    c.RaiseEvent(Request.Form);
                    break;
                }
            }
            AppletManager.RunDeferred();
        }

        // Called by a tab page / container that loaded new content while the request runs.
        internal void ContentLoaded(Control content)
        {
            if (setupDone && applet != null) SetUp(content);
        }

        // Restores contents and embedded applets under root, then the kept control properties and values;
        // embedded applets shown for the first time get their InitialLoad.
        void SetUp(Control root)
        {
            int first = attached.Count;
            Restore(root);
            foreach (var c in WxControls(root))
            {
                var owner = OwnerOf((Control)c);
                var entry = EntryOf(owner);
                if (entry == null) continue;
                string key = Key(c);
                Dictionary<string, object> m;
                if (entry.Memory.TryGetValue(key, out m)) c.LoadMemory(m);
                if (!c.IsValueControl)
                {
                    if (c.Value != null) entry.ControlValues[key] = c.Value;
                    continue;
                }
                if (entry.ControlValues.Contains(key))
                {
                    c.Value = entry.ControlValues[key];
                    continue;
                }
                object v;
                if (TryBound(owner, c, out v))
                    v = c is CheckBox ? (object)Converter.CastToBool(v) : WxRender.Format(v, DataTypeOf(c));
                else v = c.Value;
                entry.ControlValues[key] = v;
            }
            foreach (var child in attached.Skip(first).ToList())
            {
                applet.ShowResult(child.RunRetrieveStateSettings());
                if (child.CurrentEntry != null && !child.CurrentEntry.Loaded)
                {
                    child.CurrentEntry.Loaded = true;
                    child.ShowResult(child.RunInitialLoad());
                }
            }
        }

        // Reloads the contents (tab pages, containers) the view had and attaches the embedded applets, so their
        // controls exist before the posted values are read.
        void Restore(Control root)
        {
            foreach (Control c in root.Controls.Cast<Control>().ToList())
            {
                var box = c as AppletContainer;
                var host = c as ContentHost;
                if (box != null)
                {
                    box.Attach(OwnerOf(box));
                    if (box.Child != null && !attached.Contains(box.Child)) attached.Add(box.Child);
                }
                else if (host != null)
                {
                    var entry = EntryOf(OwnerOf(host));
                    Dictionary<string, object> m;
                    object path;
                    if (entry != null && entry.Memory.TryGetValue(VisualApplet.Decorate(host), out m)
                        && m.TryGetValue("ContentPath", out path) && (string)path != host.LoadedPath)
                        host.Load((string)path, false);
                }
                if (c.HasControls()) Restore(c);
            }
        }

        // Posted values into ControlValues and into the bound components.
        void CollectPosted()
        {
            foreach (var a in Applets) a.ConversionFailed = false;
            failedBinds.Clear();
            var form = Request.Form;
            foreach (var c in WxControls(this))
            {
                var owner = OwnerOf((Control)c);
                var entry = EntryOf(owner);
                if (entry == null) continue;
                c.LoadPostData(form);
                string key = Key(c);
                if (!c.IsValueControl)
                {
                    if (c.Value != null) entry.ControlValues[key] = c.Value;
                    continue;
                }
                if (!c.Posted) continue;
                entry.ControlValues[key] = c.Value;
                PushBound(owner, c, key);
            }
        }

        static string DataTypeOf(IWxControl c)
        {
            var eb = c as EditBox;
            return eb == null ? null : eb.DataType;
        }

        // The component and property path a Bind ("<CompList ID>.<path>") names, or null.
        static object BoundComponent(VisualApplet owner, IWxControl c, out string path)
        {
            path = null;
            if (string.IsNullOrEmpty(c.Bind)) return null;
            int dot = c.Bind.IndexOf('.');
            if (dot <= 0 || dot == c.Bind.Length - 1) return null;
            path = c.Bind.Substring(dot + 1);
            return owner.CompList.GetByID(c.Bind.Substring(0, dot));
        }

        void PushBound(VisualApplet owner, IWxControl c, string key)
        {
            string path;
            object comp = BoundComponent(owner, c, out path);
            if (comp == null) return;
            object current = null;
            try { current = CommonId.GetValue(comp, path); } catch { }
            object value = c.Value;
            if (value is bool)
            {
                if (current is bool && (bool)current == (bool)value) return;
            }
            else
            {
                string text = WxRender.Format(value, DataTypeOf(c));
                if (text == WxRender.Format(current, DataTypeOf(c))) return;
                string bad = WxRender.CheckType(text, DataTypeOf(c));
                if (bad != null) { Fail(owner, key, bad); return; }
                if (text.Length == 0)
                {
                    if (current is DateTime) value = NullDefault.DateTimeDefault;
                    else if (current is int || current is long || current is short) value = 0;
                    else if (current is double || current is decimal || current is float) value = 0;
                }
            }
            Result r;
            try { r = CommonId.SetValue(comp, path, value); }
            catch (Exception ex)
            {
                while (ex.InnerException != null) ex = ex.InnerException;
                r = Result.Failure(ex.Message);
            }
            if (r != null && r.HasFailed) Fail(owner, key, "Invalid value: " + r.Message);
        }

        void Fail(VisualApplet owner, string key, string message)
        {
            owner.ConversionFailed = true;
            failedBinds.Add(key);
            owner.SetValidationMessage(key, message);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (redirected || applet == null) return;
            try { PrepareRender(); }
            catch (Exception ex) { applet.OpenErrorBox(ex); }
            AddMessages();
        }

        void PrepareRender()
        {
            // An embedded applet whose view changed while the request ran shows its new view.
            foreach (var box in All<AppletContainer>(this))
                if (box.Child != null && box.Child.CurrentEntry != null && box.LoadedPath != box.Child.CurrentEntry.Url)
                    box.Load(box.Child.CurrentEntry.Url, false);
            foreach (var a in Applets)
            {
                foreach (var cmd in a.PendingCommands.ToList()) cmd.Apply(this);
                a.PendingCommands.Clear();
            }
            // Values: set by the applet, else the bound component's, else the kept (posted) value.
            foreach (var c in WxControls(this))
            {
                if (!c.IsValueControl) continue;
                var owner = OwnerOf((Control)c);
                var entry = EntryOf(owner);
                if (entry == null) continue;
                string key = Key(c);
                object v;
                if (entry.Overrides.TryGetValue(key, out v) || (c.ID != null && entry.Overrides.TryGetValue(c.ID, out v)))
                    c.Value = v;
                else if (!failedBinds.Contains(key) && TryBound(owner, c, out v))
                    c.Value = c is CheckBox ? (object)Converter.CastToBool(v) : WxRender.Format(v, DataTypeOf(c));
                else if (entry.ControlValues.Contains(key))
                    c.Value = entry.ControlValues[key];
                entry.ControlValues[key] = c.Value;
            }
            foreach (var a in Applets) if (EntryOf(a) != null) EntryOf(a).Overrides.Clear();
            // Validation messages next to their controls.
            var controls = WxControls(this).ToList();
            var unplaced = new List<KeyValuePair<string, string>>();
            foreach (var a in Applets)
            {
                foreach (var m in a.ValidationMessages)
                {
                    var c = controls.FirstOrDefault(x => x.ID == m.Key || x.UniqueID == m.Key || Key(x) == m.Key);
                    if (c != null) c.ValidationMessage = m.Value; else unplaced.Add(m);
                }
                a.ValidationMessages.Clear();
            }
            validationLeft = unplaced;
        }

        List<KeyValuePair<string, string>> validationLeft = new List<KeyValuePair<string, string>>();

        static bool TryBound(VisualApplet owner, IWxControl c, out object value)
        {
            value = null;
            string path;
            object comp = BoundComponent(owner, c, out path);
            if (comp == null) return false;
            try { value = CommonId.GetValue(comp, path); return true; }
            catch { return false; }
        }

        // Title, message boxes, error boxes and validation messages without a control, at the top of the form.
        void AddMessages()
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(HeaderTitle)) sb.Append("<h2 class=\"header-title\">" + WxRender.H(HeaderTitle) + "</h2>");
            else if (ShowsViewTitle && !string.IsNullOrEmpty(Entry.Title)) sb.Append("<h2 class=\"header-title\">" + WxRender.H(Entry.Title) + "</h2>");
            foreach (var m in AppletManager.TakeMessages())
                sb.Append(AppletManager.Html(m));
            foreach (var m in validationLeft)
                sb.Append("<span class=\"validation\" data-for=\"" + WxRender.H(m.Key) + "\">" + WxRender.H(m.Value) + "</span>");
            Control target = (Control)Form ?? this;
            target.Controls.AddAt(0, new LiteralControl(sb.ToString()));
        }

        void SaveMemory()
        {
            foreach (var c in WxControls(this))
            {
                var entry = EntryOf(OwnerOf((Control)c));
                if (entry == null) continue;
                var m = new Dictionary<string, object>();
                c.SaveMemory(m);
                entry.Memory[Key(c)] = m;
            }
        }

        void Finish()
        {
            foreach (var a in Applets)
            {
                if (a.IsClosed) continue;
                try { a.RunSaveStateSettings(); }
                catch (Exception ex) { a.OpenErrorBox(ex); }
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (redirected) return;
            if (applet != null && Entry != null)
            {
                SaveMemory();
                Finish();
            }
            base.Render(writer);
        }

        protected override void OnUnload(EventArgs e)
        {
            if (applet != null && applet.VContext.Page == this) applet.VContext.Page = null;
            foreach (var a in attached)
            {
                if (a.VContext.Page == this) a.VContext.Page = null;
                a.Host = null;
            }
            base.OnUnload(e);
        }
    }

    // The page of an info viewer (a view with tabs and previous / next buttons).
    public class InfoViewerPage : Page
    {
    }
}
