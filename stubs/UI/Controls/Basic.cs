// Stand-in for the platform: the simple Welririx controls (CheckBox, Button, TextButton, Label, GroupBox, NavigationBar, TextTemplate, HTMLComments, AttachmentsCtl).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    public class CheckBox : WxControl
    {
        public override bool IsValueControl { get { return true; } }

        public bool Checked { get; set; }

        public override object Value
        {
            get { return Checked; }
            set { Checked = value is bool ? (bool)value : Converter.CastToBool(value); }
        }

        // A hidden "<UniqueID>$present" field tells an unchecked (absent) box from one that was not on the form.
        public override void LoadPostData(NameValueCollection form)
        {
            Posted = form[UniqueID + "$present"] != null && !ReadOnly;
            if (Posted) Checked = form[UniqueID] != null;
        }

        public override string Validate() { return null; }

        protected override void Render(HtmlTextWriter w)
        {
            bool enabled = IsEnabledHere;
            w.Write("<span class=\"wx-checkbox\"><input type=\"checkbox\" name=\"" + WxRender.H(UniqueID) + "\" id=\"" + ClientID
                + "\" value=\"on\"" + (Checked ? " checked=\"checked\"" : "") + (enabled && !ReadOnly ? "" : " disabled=\"disabled\"") + " />");
            if (enabled && !ReadOnly) w.Write("<input type=\"hidden\" name=\"" + WxRender.H(UniqueID) + "$present\" value=\"1\" />");
            if (!string.IsNullOrEmpty(Caption)) w.Write(" <label for=\"" + ClientID + "\">" + WxRender.H(Caption) + "</label>");
            w.Write("</span>");
            WxRender.Validation(w, this);
        }
    }

    // A submit button that calls its Method on the applet.
    public class Button : WxControl
    {
        public string Text { get; set; }

        public override bool IsEventSource(NameValueCollection form) { return form[UniqueID] != null; }

        public override void RaiseEvent(NameValueCollection form)
        {
            var a = Applet;
            // A posted value that did not convert keeps the method from running (its message shows).
            if (a != null && !string.IsNullOrEmpty(Method) && !a.ConversionFailed) a.ShowResult(a.InvokeEventMethod(Method, ID));
        }

        protected override void Render(HtmlTextWriter w)
        {
            string text = !string.IsNullOrEmpty(Text) ? Text : !string.IsNullOrEmpty(Caption) ? Caption : ID;
            w.Write("<input type=\"submit\" class=\"wx-button\" name=\"" + WxRender.H(UniqueID) + "\" id=\"" + ClientID
                + "\" value=\"" + WxRender.H(text) + "\"" + (IsEnabledHere ? "" : " disabled=\"disabled\"") + " />");
        }
    }

    public class TextButton : Button
    {
    }

    // Read-only text: Text, or the bound value.
    public class Label : WxControl
    {
        public override bool IsValueControl { get { return true; } }
        public string Text { get; set; }
        public override object Value { get { return Text; } set { Text = value as string ?? WxRender.Format(value, null); } }
        public override string Validate() { return null; }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<span class=\"wx-label\">");
            if (!string.IsNullOrEmpty(Caption)) w.Write("<b>" + WxRender.H(Caption) + "</b> ");
            w.Write("<span id=\"" + ClientID + "\">" + WxRender.H(Text) + "</span>");
            RenderChildren(w);
            w.Write("</span>");
        }
    }

    public class GroupBox : WxControl
    {
        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<fieldset class=\"wx-groupbox\" id=\"" + ClientID + "\"" + (IsEnabledHere ? "" : " disabled=\"disabled\"") + ">");
            if (!string.IsNullOrEmpty(Caption)) w.Write("<legend>" + WxRender.H(Caption) + "</legend>");
            RenderChildren(w);
            w.Write("</fieldset>");
        }
    }

    // A bar of buttons: child <wx:Button>s, plus internal Select / Close buttons when SelectMethod / CloseMethod are set.
    public class NavigationBar : WxControl
    {
        readonly HashSet<string> disabledInternal = new HashSet<string>();

        public string SelectMethod { get; set; }
        public string CloseMethod { get; set; }
        public string CloseText { get; set; }

        // Disables a child button or an internal button ("Select", "Close", or the id given to CmdSetInternalButtonDisabled).
        public bool SetButtonDisabled(string buttonId, bool disabled)
        {
            var b = VisualApplet.Find(this, buttonId) as System.Web.UI.WebControls.WebControl;
            if (b != null && b != this) { b.Enabled = !disabled; return true; }
            string key = InternalKey(buttonId);
            if (key == null) return false;
            if (disabled) disabledInternal.Add(key); else disabledInternal.Remove(key);
            return true;
        }

        string InternalKey(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            if (id.IndexOf("Select", StringComparison.OrdinalIgnoreCase) >= 0 && !string.IsNullOrEmpty(SelectMethod)) return "Select";
            if (id.IndexOf("Close", StringComparison.OrdinalIgnoreCase) >= 0 && !string.IsNullOrEmpty(CloseMethod)) return "Close";
            return null;
        }

        public override bool IsEventSource(NameValueCollection form)
        {
            return (!string.IsNullOrEmpty(SelectMethod) && form[UniqueID + "$Select"] != null)
                || (!string.IsNullOrEmpty(CloseMethod) && form[UniqueID + "$Close"] != null);
        }

        public override void RaiseEvent(NameValueCollection form)
        {
            var a = Applet;
            if (a == null) return;
            bool select = !string.IsNullOrEmpty(SelectMethod) && form[UniqueID + "$Select"] != null;
            string key = select ? "Select" : "Close";
            if (disabledInternal.Contains(key)) return;
            a.ShowResult(a.InvokeEventMethod(select ? SelectMethod : CloseMethod, ID));
        }

        public override void SaveMemory(IDictionary<string, object> memory)
        {
            base.SaveMemory(memory);
            memory["DisabledButtons"] = new List<string>(disabledInternal);
        }

        public override void LoadMemory(IDictionary<string, object> memory)
        {
            base.LoadMemory(memory);
            object v;
            if (memory.TryGetValue("DisabledButtons", out v)) { disabledInternal.Clear(); disabledInternal.UnionWith((List<string>)v); }
        }

        void Internal(HtmlTextWriter w, string key, string text, bool enabled)
        {
            w.Write("<input type=\"submit\" class=\"wx-button\" name=\"" + WxRender.H(UniqueID) + "$" + key + "\" value=\"" + WxRender.H(text) + "\""
                + (enabled && !disabledInternal.Contains(key) ? "" : " disabled=\"disabled\"") + " />");
        }

        protected override void Render(HtmlTextWriter w)
        {
            bool enabled = IsEnabledHere;
            w.Write("<div class=\"wx-navbar\" id=\"" + ClientID + "\">");
            if (!string.IsNullOrEmpty(Caption)) w.Write("<b>" + WxRender.H(Caption) + "</b> ");
            RenderChildren(w);
            if (!string.IsNullOrEmpty(SelectMethod)) Internal(w, "Select", "Select", enabled);
            if (!string.IsNullOrEmpty(CloseMethod)) Internal(w, "Close", CloseText ?? "Close", enabled);
            w.Write("</div>");
        }
    }

    // A block of fixed text (or the bound value).
    public class TextTemplate : WxControl
    {
        public override bool IsValueControl { get { return !string.IsNullOrEmpty(Bind); } }
        public string Text { get; set; }
        public override object Value { get { return Text; } set { Text = value as string ?? WxRender.Format(value, null); } }
        public override string Validate() { return null; }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<div class=\"wx-texttemplate\" id=\"" + ClientID + "\">");
            if (!string.IsNullOrEmpty(Caption)) w.Write("<b>" + WxRender.H(Caption) + "</b> ");
            w.Write(WxRender.H(Text));
            RenderChildren(w);
            w.Write("</div>");
        }
    }

    // A comments field (multi-line text); Text is its initial value.
    public class HTMLComments : WxControl
    {
        public override bool IsValueControl { get { return true; } }
        public string Text { get; set; }
        public override object Value { get { return Text; } set { Text = value as string ?? WxRender.Format(value, null); } }

        public override void LoadPostData(NameValueCollection form)
        {
            string v = form[UniqueID];
            Posted = v != null && !ReadOnly;
            if (Posted) Text = v;
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<span class=\"wx-comments\">");
            WxRender.CaptionLabel(w, this, Caption);
            w.Write("<textarea name=\"" + WxRender.H(UniqueID) + "\" id=\"" + ClientID + "\" rows=\"4\" cols=\"60\""
                + (IsEnabledHere ? "" : " disabled=\"disabled\"") + (ReadOnly ? " readonly=\"readonly\"" : "") + ">"
                + WxRender.H(Text) + "</textarea></span>");
            WxRender.Validation(w, this);
        }
    }

    // The attachments area: its children (e.g. an attachments grid) when viewing is allowed (access id 0 = granted,
    // -1 = denied; CanView / CanAdd / CanDelete set by CmdSetControlAttribute).
    public class AttachmentsCtl : WxControl
    {
        public int ViewAccessId { get; set; }
        public int DeleteAccessId { get; set; }
        public int AddAccessId { get; set; }
        public bool CanView { get; set; } = true;
        public bool CanDelete { get; set; } = true;
        public bool CanAdd { get; set; } = true;

        public override void SaveMemory(IDictionary<string, object> memory)
        {
            base.SaveMemory(memory);
            memory["CanView"] = CanView; memory["CanDelete"] = CanDelete; memory["CanAdd"] = CanAdd;
        }

        public override void LoadMemory(IDictionary<string, object> memory)
        {
            base.LoadMemory(memory);
            object v;
            if (memory.TryGetValue("CanView", out v)) CanView = (bool)v;
            if (memory.TryGetValue("CanDelete", out v)) CanDelete = (bool)v;
            if (memory.TryGetValue("CanAdd", out v)) CanAdd = (bool)v;
        }

        protected override void Render(HtmlTextWriter w)
        {
            bool view = CanView && ViewAccessId >= 0;
            w.Write("<div class=\"wx-attachments\" id=\"" + ClientID + "\" data-canview=\"" + view.ToString().ToLowerInvariant()
                + "\" data-canadd=\"" + (CanAdd && AddAccessId >= 0).ToString().ToLowerInvariant()
                + "\" data-candelete=\"" + (CanDelete && DeleteAccessId >= 0).ToString().ToLowerInvariant() + "\">"
                + (view ? "" : "No access to attachments."));
            if (view) RenderChildren(w);
            w.Write("</div>");
        }
    }
}
