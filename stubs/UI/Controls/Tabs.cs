// Stand-in for the platform: TabPane, TabPage, UserControlContainer and AppletContainer (containers whose content is a user control loaded at run time).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    // Children of a tab pane are only its tab pages (no whitespace literals), as the applets loop over them.
    public class TabPaneBuilder : ControlBuilder
    {
        public override bool AllowWhitespaceLiterals() { return false; }
    }

    // A control whose content is an .ascx loaded with LoadControl; the path is kept in the view memory.
    public abstract class ContentHost : WxControl
    {
        // The .ascx shown inside (markup attribute: loaded when the control is created).
        public string ContentPath { get; set; }
        string loaded;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!string.IsNullOrEmpty(ContentPath) && loaded == null) Load(ContentPath, false);
        }

        // Loads the user control at url as this control's content.
        public Result LoadContent(string url) { return Load(url, true); }

        internal Result Load(string url, bool initialLoad)
        {
            if (Page == null) { ContentPath = url; return Result.Success; }
            Control content;
            try { content = Page.LoadControl(url); }
            catch (Exception ex) { return Result.FromException(ex); }
            Controls.Clear();
            content.ID = ID + "_c";
            Controls.Add(content);
            ContentPath = url;
            loaded = url;
            var page = Page as Page;
            if (page != null) page.ContentLoaded(content);
            var a = Applet;
            if (initialLoad && a != null) return a.RunInitialLoad(ID);
            return Result.Success;
        }

        internal string LoadedPath { get { return loaded; } }

        public override void SaveMemory(IDictionary<string, object> memory)
        {
            base.SaveMemory(memory);
            if (loaded != null) memory["ContentPath"] = loaded;
        }
    }

    [ControlBuilder(typeof(TabPaneBuilder))]
    public class TabPane : WxControl
    {
        public string SelectedTab { get; set; }

        public IEnumerable<TabPage> Tabs { get { return Controls.OfType<TabPage>(); } }

        public TabPage FindTab(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            return Tabs.FirstOrDefault(t => t.ID == id || t.UniqueID == id || VisualApplet.Decorate(t) == id)
                ?? Tabs.FirstOrDefault(t => string.Equals(t.Text, id, StringComparison.OrdinalIgnoreCase));
        }

        TabPage Current
        {
            get
            {
                var t = FindTab(SelectedTab);
                if (t != null && t.OwnVisible) return t;
                return Tabs.FirstOrDefault(x => x.OwnVisible);
            }
        }

        public override void SaveMemory(IDictionary<string, object> memory)
        {
            base.SaveMemory(memory);
            if (SelectedTab != null) memory["SelectedTab"] = SelectedTab;
        }

        public override void LoadMemory(IDictionary<string, object> memory)
        {
            base.LoadMemory(memory);
            object v;
            if (memory.TryGetValue("SelectedTab", out v)) SelectedTab = (string)v;
        }

        protected override void Render(HtmlTextWriter w)
        {
            var current = Current;
            bool enabled = IsEnabledHere;
            w.Write("<div class=\"wx-tabpane\" id=\"" + ClientID + "\"><div class=\"wx-tabs\">");
            foreach (var t in Tabs.Where(x => x.OwnVisible))
                w.Write("<input type=\"submit\" class=\"wx-tab" + (t == current ? " selected" : "") + "\" name=\"" + WxRender.H(t.UniqueID)
                    + "\" value=\"" + WxRender.H(string.IsNullOrEmpty(t.Text) ? t.ID : t.Text) + "\""
                    + (enabled && t.Enabled ? "" : " disabled=\"disabled\"") + " />");
            w.Write("</div>");
            if (current != null) current.RenderControl(w);
            w.Write("</div>");
        }
    }

    // One tab: a click makes it current and calls Method (with the tab id) on the applet named by AppletId
    // (the page's applet when empty); when the applet has no such method, a click loads ContentPath if not loaded.
    [ParseChildren(false)]
    public class TabPage : ContentHost
    {
        public string Text { get; set; }
        public string AppletId { get; set; }
        // Class name of the applet the tab belongs to.
        public string Moniker { get; set; }

        public override bool IsEventSource(NameValueCollection form) { return form[UniqueID] != null; }

        public override void RaiseEvent(NameValueCollection form)
        {
            var pane = Parent as TabPane;
            if (pane != null) pane.SelectedTab = ID;
            var a = AppletManager.Get(AppletId) ?? Applet;
            if (a == null) return;
            if (pane != null) a.VContext.SourceID = VisualApplet.Decorate(pane);
            if (!string.IsNullOrEmpty(Method) && a.HasMethod(Method))
            {
                System.Reflection.MethodInfo m; object[] call;
                a.ShowResult(a.FindMethod(Method, new object[] { ID }, out m, out call) ? a.InvokeMethod(Method, ID) : a.InvokeMethod(Method));
            }
            else if (!string.IsNullOrEmpty(ContentPath) && LoadedPath == null)
                a.ShowResult(LoadContent(ContentPath));
        }

        public override void SaveMemory(IDictionary<string, object> memory)
        {
            base.SaveMemory(memory);
            if (AppletId != null) memory["AppletId"] = AppletId;
        }

        public override void LoadMemory(IDictionary<string, object> memory)
        {
            base.LoadMemory(memory);
            object v;
            if (memory.TryGetValue("AppletId", out v)) AppletId = (string)v;
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<div class=\"wx-tabpage\" id=\"" + ClientID + "\">");
            RenderChildren(w);
            w.Write("</div>");
        }
    }

    // A place whose content (an .ascx) the applet swaps (SwapView / LoadContent).
    public class UserControlContainer : ContentHost
    {
        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<div class=\"wx-container\" id=\"" + ClientID + "\">");
            RenderChildren(w);
            w.Write("</div>");
        }
    }

    // Shows a child applet (Moniker = its class) inside the parent's view: created with the page's applet as parent
    // the first time (SetDefaultValues, InitView()), then kept; its view (.ascx set by SetViewPage) is the content,
    // and the controls inside belong to the child (values, binds, button methods).
    public class AppletContainer : ContentHost
    {
        public string Moniker { get; set; }

        internal VisualApplet Child { get; private set; }

        internal void Attach(VisualApplet owner)
        {
            if (Child != null || owner == null || string.IsNullOrEmpty(Moniker)) return;
            string key = owner.InstanceId + ":" + VisualApplet.Decorate(this);
            var child = owner.Children.FirstOrDefault(c => !c.IsClosed && c.HostKey == key);
            if (child == null)
            {
                Result r;
                child = AppletManager.Create(Moniker, owner, null, out r);
                if (child == null) { owner.ShowResult(r); return; }
                child.HostKey = key;
                child.VContext.Page = Page;
                child.Host = this;
                var active = AppletManager.Active;
                try
                {
                    owner.ShowResult(child.RunSetDefaultValues());
                    owner.ShowResult(child.CallInitView(new object[0]));
                }
                catch (Exception ex) { owner.OpenErrorBox(ex); }
                AppletManager.Active = active;
            }
            child.VContext.Page = Page;
            child.Host = this;
            Child = child;
            if (child.CurrentEntry != null && LoadedPath != child.CurrentEntry.Url) Load(child.CurrentEntry.Url, false);
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<div class=\"wx-appletcontainer\" id=\"" + ClientID + "\">");
            RenderChildren(w);
            w.Write("</div>");
        }
    }
}
