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

        void Process()
        {
            RestoreContents(this);
            foreach (var p in Entry.PendingContents.ToList())
            {
                if (p[0] == "tab") applet.FillTab(p[1], p[2], p[3]);
                else { CmdSwapView cmd; applet.SwapView(p[1], p[3], out cmd); }
            }
            Entry.PendingContents.Clear();
            foreach (var c in WxControls(this))
            {
                Dictionary<string, object> m;
                if (Entry.Memory.TryGetValue(Key(c), out m)) c.LoadMemory(m);
                if (!c.IsValueControl && c.Value != null) Entry.ControlValues[Key(c)] = c.Value;
            }
            SeedValues();
            applet.ShowResult(applet.RunRetrieveStateSettings());
            bool post = string.Equals(Request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase);
            if (!Entry.Loaded)
            {
                Entry.Loaded = true;
                if (post) CollectPosted();
                applet.ShowResult(applet.RunInitialLoad());
            }
            else if (post)
            {
                CollectPosted();
                foreach (var c in WxControls(this))
                {
                    if (!c.IsEventSource(Request.Form)) continue;
                    applet.VContext.SourceID = Key(c);
                    c.RaiseEvent(Request.Form);
                    break;
                }
            }
            AppletManager.RunDeferred();
        }

        // Controls start with their kept value; those without one with the bound component's value, else their
        // markup value.
        void SeedValues()
        {
            foreach (var c in WxControls(this))
            {
                string key = Key(c);
                if (!c.IsValueControl) continue;
                if (Entry.ControlValues.Contains(key))
                {
                    c.Value = Entry.ControlValues[key];
                    continue;
                }
                object v;
                if (TryBound(c, out v))
                    v = c is CheckBox ? (object)Converter.CastToBool(v) : WxRender.Format(v, DataTypeOf(c));
                else v = c.Value;
                Entry.ControlValues[key] = v;
            }
        }

        // Reloads the contents (tab pages, containers) the view had, so their controls get the posted values.
        void RestoreContents(Control root)
        {
            foreach (Control c in root.Controls.Cast<Control>().ToList())
            {
                var host = c as ContentHost;
                Dictionary<string, object> m;
                object path;
                if (host != null && Entry.Memory.TryGetValue(VisualApplet.Decorate(host), out m)
                    && m.TryGetValue("ContentPath", out path) && (string)path != host.LoadedPath)
                    host.Load((string)path, false);
                if (c.HasControls()) RestoreContents(c);
            }
        }

        // Posted values into ControlValues and into the bound components.
        void CollectPosted()
        {
            applet.ConversionFailed = false;
            failedBinds.Clear();
            var form = Request.Form;
            foreach (var c in WxControls(this))
            {
                c.LoadPostData(form);
                string key = Key(c);
                if (!c.IsValueControl)
                {
                    if (c.Value != null) Entry.ControlValues[key] = c.Value;
                    continue;
                }
                if (!c.Posted) continue;
                Entry.ControlValues[key] = c.Value;
                PushBound(c, key);
            }
        }

        static string DataTypeOf(IWxControl c)
        {
            var eb = c as EditBox;
            return eb == null ? null : eb.DataType;
        }

        // The component and property path a Bind ("<CompList ID>.<path>") names, or null.
        object BoundComponent(IWxControl c, out string path)
        {
            path = null;
            if (string.IsNullOrEmpty(c.Bind)) return null;
            int dot = c.Bind.IndexOf('.');
            if (dot <= 0 || dot == c.Bind.Length - 1) return null;
            path = c.Bind.Substring(dot + 1);
            return applet.CompList.GetByID(c.Bind.Substring(0, dot));
        }

        void PushBound(IWxControl c, string key)
        {
            string path;
            object comp = BoundComponent(c, out path);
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
                if (WxRender.CheckType(text, DataTypeOf(c)) != null) { Fail(c, key, WxRender.CheckType(text, DataTypeOf(c))); return; }
                if (text.Length == 0)
                {
                    if (current is DateTime) value = NullDefault.DateTimeDefault;
                    else if (current is int || current is long || current is short) value = 0;
                    else if (current is double || current is decimal || current is float) value = 0;
                }
            }
            try { CommonId.SetValue(comp, path, value); }
            catch (Exception ex)
            {
                while (ex.InnerException != null) ex = ex.InnerException;
                Fail(c, key, "Invalid value: " + ex.Message);
            }
        }

        void Fail(IWxControl c, string key, string message)
        {
            applet.ConversionFailed = true;
            failedBinds.Add(key);
            applet.SetValidationMessage(key, message);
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
            foreach (var cmd in applet.PendingCommands.ToList()) cmd.Apply(this);
            applet.PendingCommands.Clear();
            // Values: set by the applet, else the bound component's, else the kept (posted) value.
            foreach (var c in WxControls(this))
            {
                if (!c.IsValueControl) continue;
                string key = Key(c);
                object v;
                if (Entry.Overrides.TryGetValue(key, out v) || (c.ID != null && Entry.Overrides.TryGetValue(c.ID, out v)))
                    c.Value = v;
                else if (!failedBinds.Contains(key) && TryBound(c, out v))
                    c.Value = c is CheckBox ? (object)Converter.CastToBool(v) : WxRender.Format(v, DataTypeOf(c));
                else if (Entry.ControlValues.Contains(key))
                    c.Value = Entry.ControlValues[key];
                Entry.ControlValues[key] = c.Value;
            }
            Entry.Overrides.Clear();
            // Validation messages next to their controls.
            var controls = WxControls(this).ToList();
            var unplaced = new List<KeyValuePair<string, string>>();
            foreach (var m in applet.ValidationMessages)
            {
                var c = controls.FirstOrDefault(x => x.ID == m.Key || x.UniqueID == m.Key || Key(x) == m.Key);
                if (c != null) c.ValidationMessage = m.Value; else unplaced.Add(m);
            }
            applet.ValidationMessages.Clear();
            validationLeft = unplaced;
        }

        List<KeyValuePair<string, string>> validationLeft = new List<KeyValuePair<string, string>>();

        bool TryBound(IWxControl c, out object value)
        {
            value = null;
            string path;
            object comp = BoundComponent(c, out path);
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
                var m = new Dictionary<string, object>();
                c.SaveMemory(m);
                Entry.Memory[Key(c)] = m;
            }
        }

        void Finish()
        {
            try { applet.RunSaveStateSettings(); }
            catch (Exception ex) { applet.OpenErrorBox(ex); }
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
            base.OnUnload(e);
        }
    }

    // The page of an info viewer (a view with tabs and previous / next buttons).
    public class InfoViewerPage : Page
    {
    }
}
