// Stand-in for the platform: the applet base classes (VisualApplet, ChildVisualApplet): views, child applets, state, controls, messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
    public class VisualApplet
    {
        string instanceId;
        readonly Hashtable state = new Hashtable();
        Controls.Page detachedPage;

        public VisualApplet()
        {
            VContext = new VisualContext { Owner = this };
            CompList = new ComponentList();
            PageValidationMode = PageValidationMode.ON;
        }

        #region Identity, user, components
        public string InstanceId
        {
            get { return instanceId; }
            set { instanceId = value; VContext.InstanceId = value; VContext.AppletID = value; }
        }
        public string Moniker { get { return VContext.Moniker; } internal set { VContext.Moniker = value; } }
        public VisualContext VContext { get; private set; }
        public Context Context { get { return VContext; } }
        public IAccessUser CurrentUser { get; set; }
        public ComponentList CompList { get; private set; }
        public VisualApplet Parent { get; internal set; }
        public EventDelegate ParentDelegate { get; set; }
        public bool IsClean { get; set; }
        public bool PerformToWindow { get; set; }
        public PageValidationMode PageValidationMode { get; set; }

        internal string OpenerSourceID { get; set; }
        internal List<VisualApplet> Children { get; } = new List<VisualApplet>();
        internal bool IsClosed { get; set; }
        internal List<ViewEntry> Views { get; } = new List<ViewEntry>();
        internal ViewEntry CurrentEntry { get { return Views.Count == 0 ? null : Views[Views.Count - 1]; } }
        internal List<CommandBase> PendingCommands { get; } = new List<CommandBase>();
        internal List<KeyValuePair<string, string>> ValidationMessages { get; } = new List<KeyValuePair<string, string>>();
        internal bool ConversionFailed { get; set; }
        // Set for an applet shown inside an AppletContainer of its parent's view (decorated name of the container).
        internal string HostKey { get; set; }
        // The AppletContainer showing this applet in the current request.
        internal Control Host { get; set; }

        public IEnumerable<VisualDelegate> ChildDelegates
        {
            get { return Children.Where(c => !c.IsClosed).Select(c => new VisualDelegate(c.Moniker, c.InstanceId)).ToList(); }
        }

        public object NewComponent(string moniker) { return ServerApplication.NewComponent(moniker, null, CurrentUser); }
        public object NewComponent(string moniker, IAccessUser user) { return ServerApplication.NewComponent(moniker, null, user); }
        public object NewComponent(string moniker, UserInfo user)
        {
            return ServerApplication.NewComponent(moniker, null, user != null && user.User != null ? user.User : CurrentUser);
        }
        public T NewComponent<T>() { return ServerApplication.NewComponent<T>(CurrentUser); }
        #endregion

        #region Paths and pages
        // Web root of the views ("~"); views are PagePath + "/Name.aspx" or ".ascx".
        public string PagePath { get { return "~"; } }

        protected virtual string PageUrl { get { return null; } }

        // The page of this request when it shows one of this applet's views.
        internal Controls.Page CurrentPage
        {
            get
            {
                var p = VContext.Page as Controls.Page;
                return p != null && p.Entry == CurrentEntry ? p : null;
            }
        }

        // The controls of this applet's view in the current request: its page, or the container that embeds it.
        internal Control ViewRoot
        {
            get
            {
                if (HostKey != null) return Host != null && VContext.Page != null && Host.Page == VContext.Page ? Host : null;
                return CurrentPage;
            }
        }

        public bool InViewPage { get { return ViewRoot != null; } }

        // The framework page: commands added to it apply when this applet's view is next rendered.
        public Controls.Page Page
        {
            get
            {
                var p = VContext.Page as Controls.Page;
                if (p != null) return p;
                if (detachedPage == null) detachedPage = new Controls.Page(this);
                return detachedPage;
            }
        }
        #endregion

        #region Life cycle (overridable)
        protected virtual Result SetDefaultValues() { return Result.Success; }

        public virtual Result InitView()
        {
            string url = PageUrl;
            return url == null ? Result.Success : OpenWindow(url, 800, 600);
        }

        public virtual Result InitView(object key) { return InitView(); }

        protected virtual Result InitialLoad() { return Result.Success; }

        // Called after a tab page or container has loaded new content (id = the tab page / container ID).
        protected virtual Result InitialLoad(string id) { return Result.Success; }

        protected virtual void CleanUpStateSettings() { }

        protected virtual void SaveStateSettings() { SaveStateSettings(false); }

        protected virtual void SaveStateSettings(bool final) { }

        protected virtual Result RetrieveStateSettings() { return Result.Success; }

        public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            BusObjColl = new BusObjPageCollection();
            return Result.Success;
        }

        // Deletes the business objects of the rows the user marked for deletion in a grid and drops the rows.
        protected virtual Result DeleteGridRows(GridState gs) { return gs == null ? Result.Success : gs.PerformDataRowDelete(); }

        internal Result RunSetDefaultValues() { return SetDefaultValues(); }
        internal Result RunInitialLoad() { return InitialLoad(); }
        internal Result RunInitialLoad(string id) { return InitialLoad(id); }
        internal Result RunRetrieveStateSettings() { return RetrieveStateSettings(); }
        internal void RunSaveStateSettings() { SaveStateSettings(); }
        internal void RunCleanUpStateSettings() { CleanUpStateSettings(); }
        internal Result RunDeleteGridRows(GridState gs) { return DeleteGridRows(gs); }
        public Result CallDeleteGridRows(GridState gs) { return DeleteGridRows(gs); }

        // Calls the InitView overload that fits the arguments.
        internal Result CallInitView(object[] args)
        {
            MethodInfo m; object[] call;
            if (!FindMethod("InitView", args, out m, out call))
                return new Result((long)BaseErrors.FAILED_OPERATION, ResultSeverity.Error,
                    GetType().FullName + " has no InitView for " + args.Length + " argument(s).");
            return Invoke(m, call);
        }
        #endregion

        #region State
        public void SaveStateValue(string key, object value) { state[key] = value; }
        public object GetStateValue(string key) { return key == null ? null : state[key]; }
        public void ClearStateValue(string key) { if (key != null) state.Remove(key); }
        #endregion

        #region Views and navigation
        Result PushView(string url, bool modal, int width, int height, string title, bool replace)
        {
            if (string.IsNullOrEmpty(url)) return Result.Failure("No view page given.");
            if (replace) Views.Clear();
            Views.Add(new ViewEntry
            {
                Serial = AppletManager.NextSerial(), Url = url, Modal = modal, Title = title
            });
            if (HostKey == null) AppletManager.Active = this;
            return Result.Success;
        }

        public Result SetViewPage(string url) { return PushView(url, false, 0, 0, null, true); }

        public Result OpenWindow(string url, int width, int height) { return PushView(url, false, width, height, null, true); }

        public Result OpenModalWindow(string url, int width, int height, string title)
        {
            return PushView(url, true, width, height, title, false);
        }

        // Closes the top modal view of this applet (a string first value names a method of this applet to call
        // next), or, when it is the applet's only view, closes the applet and calls the parent back with the values.
        public Result CloseModalView(params object[] values) { return Close(values ?? new object[0], true); }

        // The flag is passed on to the parent's callback when no other value is given.
        public Result CloseModalView(bool updated, params object[] values)
        {
            return Close(values != null && values.Length > 0 ? values : new object[] { updated }, true);
        }

        public Result CloseView() { return Close(new object[0], false); }

        public Result CloseView(bool applyChanges, params object[] values)
        {
            return Close(values != null && values.Length > 0 ? values : new object[] { applyChanges }, false);
        }

        Result Close(object[] values, bool modalOnly)
        {
            if (modalOnly && Views.Count > 1)
            {
                Views.RemoveAt(Views.Count - 1);
                if (HostKey == null) AppletManager.Active = this;
                string method = values.Length > 0 ? values[0] as string : null;
                if (method != null && HasMethod(method))
                {
                    object[] rest = values.Skip(1).ToArray();
                    AppletManager.Defer(() => ShowResult(InvokeMethod(method, rest)));
                }
                return Result.Success;
            }
            CloseApplet(values);
            return Result.Success;
        }

        // Closes this applet and its children; the parent's callback (or the parent method named by a string
        // first value) runs after the current handler.
        internal void CloseApplet(object[] values)
        {
            if (IsClosed) return;
            try { CleanUpStateSettings(); } catch (Exception ex) { OpenErrorBox(ex); }
            var parent = Parent;
            var callback = ParentDelegate;
            string source = OpenerSourceID;
            AppletManager.Remove(this);
            AppletManager.ActivateNearest(parent);
            if (parent == null) return;
            string method = values.Length > 0 ? values[0] as string : null;
            if (method != null && parent.HasMethod(method))
            {
                object[] rest = values.Skip(1).ToArray();
                AppletManager.Defer(() => { parent.VContext.SourceID = source; parent.ShowResult(parent.InvokeMethod(method, rest)); });
            }
            else if (callback != null)
            {
                AppletManager.Defer(() =>
                {
                    parent.VContext.SourceID = source;
                    Result r;
                    try { r = callback(values); }
                    catch (Exception ex) { parent.OpenErrorBox(Unwrap(ex)); return; }
                    parent.ShowResult(r);
                });
            }
        }

        // Leaves this applet (and the applets that opened it) and shows the home page.
        public Result ReturnToHomePage()
        {
            for (var a = this; a != null; a = a.Parent)
            {
                if (a.IsClosed) continue;
                try { a.CleanUpStateSettings(); } catch (Exception ex) { OpenErrorBox(ex); }
                a.IsClosed = true;
                AppletManager.RemoveOnly(a);
            }
            AppletManager.Active = null;
            return Result.Success;
        }

        // Opens a child applet (full class name or ApplicationComponents constant) and calls InitView(args) on it.
        public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
        {
            Result result;
            AppletManager.Open(moniker, this, callback, args ?? new object[0], out result);
            return result;
        }

        // Generic popup callback: puts the selected key (or the first value) into the control that opened the popup.
        public Result SystemPopupClosed(params object[] info)
        {
            if (info == null || info.Length == 0 || info[0] == null || string.IsNullOrEmpty(VContext.SourceID)) return Result.Success;
            var gs = info[0] as GridState;
            object value = gs != null ? gs.SelectedKey : info[0];
            if (value == null || value is bool) return Result.Success;
            return SetControlValue(VContext.SourceID, Converter.CastToString(value));
        }

        // Gives components of this applet to open children that hold a component under the same ID.
        public Result ToChildApplets()
        {
            foreach (var c in Children.Where(x => !x.IsClosed))
                foreach (var p in CompList.Pairs)
                    if (c.CompList.Contains(p.Key)) c.CompList.Add(p.Value, p.Key);
            return Result.Success;
        }

        // Calls an event method on the applet named by ctx.AppletID.
        public static Result CallEventProc(VisualContext ctx, string procName, object args, bool unused)
        {
            var a = ctx == null ? null : AppletManager.Get(ctx.AppletID);
            if (a == null) return new Result((long)BaseErrors.COMPONENT_NOT_FOUND, ResultSeverity.Error, "Applet not found.");
            object[] list = args == null ? new object[0] : args as object[] ?? new[] { args };
            return a.InvokeMethod(procName, list);
        }
        #endregion

        #region Reflection
        // Whether the applet has a public method of that name.
        internal bool HasMethod(string name)
        {
            return GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Any(m => m.Name == name);
        }

        // Finds the overload of name that fits args (most derived class first); params arrays, string arguments
        // convertible to int/bool/double/DateTime, and last a single array parameter taking all args are accepted.
        internal bool FindMethod(string name, object[] args, out MethodInfo method, out object[] callArgs)
        {
            method = null; callArgs = null;
            var all = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                               .Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToList();
            for (int pass = 0; pass < 3; pass++)
            {
                MethodInfo best = null; object[] bestArgs = null; int bestDepth = -1; int bestScore = -1;
                foreach (var m in all)
                {
                    object[] a; int score;
                    if (!Fits(m.GetParameters(), args, pass, out a, out score)) continue;
                    int depth = Depth(m.DeclaringType);
                    if (depth > bestDepth || (depth == bestDepth && score > bestScore))
                    {
                        best = m; bestArgs = a; bestDepth = depth; bestScore = score;
                    }
                }
                if (best != null) { method = best; callArgs = bestArgs; return true; }
            }
            foreach (var m in all.OrderByDescending(x => Depth(x.DeclaringType)))
            {
                var ps = m.GetParameters();
                if (ps.Length != 1 || !ps[0].ParameterType.IsArray) continue;
                var elem = ps[0].ParameterType.GetElementType();
                var arr = Array.CreateInstance(elem, args.Length);
                bool ok = true;
                for (int i = 0; i < args.Length && ok; i++)
                {
                    object v; int s;
                    ok = Convert(args[i], elem, true, out v, out s);
                    if (ok) arr.SetValue(v, i);
                }
                if (ok) { method = m; callArgs = new object[] { arr }; return true; }
            }
            return false;
        }

        static int Depth(Type t) { int d = 0; while (t != null) { d++; t = t.BaseType; } return d; }

        // pass 0: exact types; pass 1: also a params array; pass 2: also strings converted to the parameter type.
        static bool Fits(ParameterInfo[] ps, object[] args, int pass, out object[] call, out int score)
        {
            call = null; score = 0;
            bool isParams = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
            if (ps.Length == args.Length)
            {
                var a = new object[args.Length];
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++)
                {
                    object v; int s;
                    ok = Convert(args[i], ps[i].ParameterType, pass == 2, out v, out s);
                    a[i] = v; score += s;
                }
                if (ok) { call = a; return true; }
            }
            if (pass >= 1 && isParams && args.Length >= ps.Length - 1)
            {
                var elem = ps[ps.Length - 1].ParameterType.GetElementType();
                var a = new object[ps.Length];
                bool ok = true;
                for (int i = 0; i < ps.Length - 1 && ok; i++)
                {
                    object v; int s;
                    ok = Convert(args[i], ps[i].ParameterType, pass == 2, out v, out s);
                    a[i] = v; score += s;
                }
                if (!ok) return false;
                var rest = Array.CreateInstance(elem, args.Length - ps.Length + 1);
                for (int i = ps.Length - 1; i < args.Length; i++)
                {
                    object v; int s;
                    if (!Convert(args[i], elem, pass == 2, out v, out s)) return false;
                    rest.SetValue(v, i - ps.Length + 1);
                }
                a[ps.Length - 1] = rest;
                call = a;
                return true;
            }
            return false;
        }

        static bool Convert(object v, Type t, bool convertStrings, out object result, out int score)
        {
            result = v; score = 0;
            if (v == null) return !t.IsValueType || Nullable.GetUnderlyingType(t) != null;
            if (t.IsInstanceOfType(v)) { score = t == typeof(object) ? 1 : 3; return true; }
            if (!convertStrings || !(v is string)) return false;
            string s = (string)v;
            try
            {
                if (t == typeof(int)) { int i; if (!int.TryParse(s, out i)) return false; result = i; }
                else if (t == typeof(long)) { long l; if (!long.TryParse(s, out l)) return false; result = l; }
                else if (t == typeof(bool)) { bool b; if (!bool.TryParse(s, out b)) return false; result = b; }
                else if (t == typeof(double)) { double d; if (!double.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d)) return false; result = d; }
                else if (t == typeof(DateTime)) { DateTime d; if (!DateTime.TryParse(s, out d)) return false; result = d; }
                else if (t.IsEnum) { result = Enum.Parse(t, s, true); }
                else return false;
            }
            catch { return false; }
            score = 2;
            return true;
        }

        Result Invoke(MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(this, args);
                return r as Result ?? Result.Success;
            }
            catch (TargetInvocationException ex) { throw Unwrap(ex); }
        }

        static Exception Unwrap(Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            return ex;
        }

        // Calls an applet method by name with the overload that fits args; exceptions become an error box.
        public Result InvokeMethod(string name, params object[] args)
        {
            args = args ?? new object[0];
            MethodInfo m; object[] call;
            if (!FindMethod(name, args, out m, out call))
                return new Result((long)BaseErrors.EVENT_HANDLER_NOT_FOUND, ResultSeverity.Error,
                    "Method " + name + " not found on " + GetType().Name + ".");
            try { return Invoke(m, call); }
            catch (Exception ex)
            {
                var e = Unwrap(ex);
                OpenErrorBox(e);
                return Result.FromException(e);
            }
        }

        // Calls the method a button (or other control) names: with no arguments, else with the control id.
        public Result InvokeEventMethod(string name, string controlId)
        {
            MethodInfo m; object[] call;
            if (FindMethod(name, new object[0], out m, out call)) return InvokeMethod(name);
            return InvokeMethod(name, controlId);
        }

        // A failed result with a message is shown as an error box, unless the applet already showed a message.
        internal void ShowResult(Result r)
        {
            if (r != null && r.HasFailed && !string.IsNullOrEmpty(r.Message) && r.Exception == null
                && !AppletManager.HasMessages && ValidationMessages.Count == 0)
                AppletManager.AddMessage(r.Message, true);
        }
        #endregion

        #region Messages
        public Result OpenMessageBox(string text) { return OpenMessageBox(text, CmdShowMessageBox.MessageBoxType.OkOnly); }

        public Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type)
        {
            AppletManager.AddMessage(text ?? "", false);
            return Result.Success;
        }

        public Result OpenErrorBox(Exception ex)
        {
            if (ex != null) AppletManager.AddMessage(ex.GetType().Name + ": " + ex.Message, true, ex.ToString());
            return Result.Success;
        }

        public Result SetValidationMessage(string controlId, string message)
        {
            if (controlId != null) ValidationMessages.Add(new KeyValuePair<string, string>(controlId, message ?? ""));
            return Result.Success;
        }

        public string LoadLocalString(string key) { return ServerApplication.Strings.Get(key); }

        public string LoadLocalString(string key, params object[] args) { return ServerApplication.Strings.Get(key, args); }
        #endregion

        #region Controls
        internal static string Decorate(Control c) { return c.UniqueID == null ? c.ID : c.UniqueID.Replace('$', '_'); }

        static bool Matches(Control c, string name)
        {
            if (c.ID == null) return false;
            return c.ID == name || c.UniqueID == name || Decorate(c) == name;
        }

        internal static Control Find(Control root, string name)
        {
            if (root == null || string.IsNullOrEmpty(name)) return null;
            if (Matches(root, name)) return root;
            foreach (Control c in root.Controls)
            {
                var f = Find(c, name);
                if (f != null) return f;
            }
            return null;
        }

        // A control of the view on screen by ID, UniqueID or decorated name; null when the view is not loaded.
        public Control FindControl(string id) { return Find(ViewRoot, id); }

        public T FindControl<T>(string id) where T : Control { return FindControl(id) as T; }

        // Decorated name of a control of the current view (from the page, else from the kept values); null if none.
        public string GetDecoratedName(string id)
        {
            var c = FindControl(id);
            if (c != null) return Decorate(c);
            string key = FindKey(id, false);
            return key;
        }

        // The ControlValues key for id: exact, else "_id" suffix, else (contains) any key holding id.
        string FindKey(string id, bool contains)
        {
            if (string.IsNullOrEmpty(id)) return null;
            var values = VContext.ControlValues;
            if (values.Contains(id)) return id;
            var c = FindControl(id);
            if (c != null && values.Contains(Decorate(c))) return Decorate(c);
            foreach (DictionaryEntry e in values)
            {
                string k = e.Key.ToString();
                if (k.EndsWith("_" + id)) return k;
            }
            if (contains)
                foreach (DictionaryEntry e in values)
                    if (e.Key.ToString().Contains(id)) return e.Key.ToString();
            return null;
        }

        public object GetControlValue(string id)
        {
            string key = FindKey(id, false);
            return key == null ? null : VContext.ControlValues[key];
        }

        public object GetControlValueContaining(string idPart)
        {
            string key = FindKey(idPart, true);
            return key == null ? null : VContext.ControlValues[key];
        }

        public T GetControlValueContaining<T>(string idPart) { return (T)GetControlValueContaining(idPart); }

        public object GetControlValContaining(string idPart) { return GetControlValueContaining(idPart); }

        public T GetControlValContaining<T>(string idPart) { return (T)GetControlValueContaining(idPart); }

        // Sets the value a control shows next (and its kept value).
        public Result SetControlValue(string id, object value)
        {
            if (string.IsNullOrEmpty(id)) return Result.Failure("No control given.");
            var e = CurrentEntry;
            // An applet without a view (a to-do list on the home page) keeps the value with its other control values.
            if (e == null) { VContext.ControlValues[FindKey(id, false) ?? id] = value; return Result.Success; }
            string key = FindKey(id, false);
            if (key == null)
            {
                var c = FindControl(id);
                key = c != null ? Decorate(c) : id;
            }
            e.ControlValues[key] = value;
            e.Overrides[key] = value;
            return Result.Success;
        }

        public Result SetControlValueContaining(string idPart, object value)
        {
            string key = FindKey(idPart, true);
            if (key == null)
            {
                var c = ViewRoot == null ? null : FindContaining(ViewRoot, idPart);
                if (c == null) return Result.Failure("No control containing " + idPart + ".");
                key = Decorate(c);
            }
            return SetControlValue(key, value);
        }

        static Control FindContaining(Control root, string part)
        {
            if (root.ID != null && root.ID.Contains(part)) return root;
            foreach (Control c in root.Controls)
            {
                var f = FindContaining(c, part);
                if (f != null) return f;
            }
            return null;
        }

        // Shows or hides a control of the current view (now, or when the view is next shown).
        public Result ShowControl(string id, bool visible)
        {
            return Page.AddCommand(new CmdSetControlAttribute(id, "Visible", visible));
        }

        public Result SetControlAttribute(string id, string attribute, object value)
        {
            return Page.AddCommand(new CmdSetControlAttribute(id, attribute, value));
        }

        // Checks required fields and typed edit boxes of the current view; sets validation messages.
        public bool ValidatePageControls()
        {
            if (PageValidationMode == PageValidationMode.OFF) return true;
            bool ok = !ConversionFailed;
            var page = ViewRoot;
            if (page == null) return ok;
            foreach (var c in Controls.Page.WxControls(page))
            {
                string msg = c.Validate();
                if (msg != null)
                {
                    ok = false;
                    SetValidationMessage(Decorate((Control)c), msg);
                }
            }
            return ok;
        }

        // Loads url into the tab page tabId of the tab pane paneId and makes it the current tab.
        public Result FillTab(string paneId, string tabId, string url)
        {
            var page = ViewRoot;
            if (page == null)
            {
                if (CurrentEntry != null) CurrentEntry.PendingContents.Add(new[] { "tab", paneId, tabId, url });
                return Result.Success;
            }
            var pane = Find(page, paneId) as TabPane;
            TabPage tab = pane != null ? pane.FindTab(tabId) : Find(page, tabId) as TabPage;
            if (tab == null) return Result.Failure("Tab page " + tabId + " not found.");
            var r = tab.LoadContent(url);
            var owner = tab.Parent as TabPane;
            if (owner != null) owner.SelectedTab = tab.ID;
            return r;
        }

        public Result SetCurrentTab(string paneId, string tabId)
        {
            return Page.AddCommand(new CmdShowTab(paneId, tabId, true) { Select = true });
        }

        // Loads url into a UserControlContainer of the current view.
        public Result SwapView(string containerId, string url, out CmdSwapView cmd)
        {
            cmd = new CmdSwapView(containerId, url);
            var page = ViewRoot;
            if (page == null)
            {
                if (CurrentEntry != null) CurrentEntry.PendingContents.Add(new[] { "swap", containerId, null, url });
                return Result.Success;
            }
            var box = Find(page, containerId) as UserControlContainer;
            if (box == null) return Result.Failure("Container " + containerId + " not found.");
            return box.LoadContent(url);
        }
        #endregion
    }

    public class ChildVisualApplet : VisualApplet
    {
    }
}
