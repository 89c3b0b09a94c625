// Stand-in for the platform: the base of the Welririx web controls (WxControl, IWxControl) and value formatting.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    // What the runtime needs from every Welririx control (WxControl, and EditBox which must be a TextBox).
    public interface IWxControl
    {
        string ID { get; }
        string UniqueID { get; }
        string Bind { get; set; }
        bool ReadOnly { get; set; }
        bool Required { get; set; }
        string Method { get; set; }
        object Value { get; set; }
        // True after LoadPostData found this control's value in the posted form.
        bool Posted { get; }
        // Value controls take part in the Bind / ControlValues pass of the runtime; grids and containers do not.
        bool IsValueControl { get; }
        string ValidationMessage { get; set; }
        void LoadPostData(NameValueCollection form);
        bool IsEventSource(NameValueCollection form);
        void RaiseEvent(NameValueCollection form);
        // A validation message for ValidatePageControls, or null when the value is fine.
        string Validate();
        void SaveMemory(IDictionary<string, object> memory);
        void LoadMemory(IDictionary<string, object> memory);
    }

    [ParseChildren(false)]
    [PersistChildren(true)]
    public class WxControl : WebControl, IWxControl
    {
        bool ownVisible = true;

        public WxControl() : base(HtmlTextWriterTag.Span) { }

        public string Caption { get; set; }
        public string Bind { get; set; }
        public bool ReadOnly { get; set; }
        public bool Required { get; set; }
        public string Method { get; set; }
        public virtual object Value { get; set; }
        public bool Posted { get; protected set; }
        public virtual bool IsValueControl { get { return false; } }
        public string ValidationMessage { get; set; }

        // The applet of the page this control is on.
        protected VisualApplet Applet { get { return WxRender.AppletOf(this); } }

        public override bool Visible
        {
            get { return base.Visible; }
            set { ownVisible = value; base.Visible = value; }
        }

        // Visible as set on this control (Visible also answers false when a parent is hidden).
        public bool OwnVisible { get { return ownVisible; } }

        public virtual void LoadPostData(NameValueCollection form) { }
        public virtual bool IsEventSource(NameValueCollection form) { return false; }
        public virtual void RaiseEvent(NameValueCollection form) { }
        public virtual string Validate() { return WxRender.ValidateRequired(this); }

        public virtual void SaveMemory(IDictionary<string, object> memory) { WxRender.SaveCommon(this, ownVisible, memory); }
        public virtual void LoadMemory(IDictionary<string, object> memory) { WxRender.LoadCommon(this, memory); }

        protected bool IsEnabledHere { get { return WxRender.EnabledHere(this); } }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<span id=\"" + ClientID + "\">");
            RenderChildren(writer);
            writer.Write("</span>");
            WxRender.Validation(writer, this);
        }
    }

    // Shared helpers for the controls (rendering, formatting, memory).
    public static class WxRender
    {
        public static string H(object s) { return HttpUtility.HtmlEncode(s == null ? "" : s.ToString()); }

        // The applet a control belongs to: the applet of the AppletContainer around it, else the page's applet.
        public static VisualApplet AppletOf(Control c)
        {
            for (Control x = c.Parent; x != null; x = x.Parent)
            {
                var box = x as AppletContainer;
                if (box != null && box.Child != null) return box.Child;
            }
            var p = c.Page as Page;
            return p == null ? null : p.Applet;
        }

        public static bool EnabledHere(Control c)
        {
            for (Control x = c; x != null; x = x.Parent)
            {
                var w = x as WebControl;
                if (w != null && !w.Enabled) return false;
            }
            return true;
        }

        public static void CaptionLabel(HtmlTextWriter w, Control c, string caption)
        {
            if (!string.IsNullOrEmpty(caption))
                w.Write("<label for=\"" + c.ClientID + "\">" + H(caption) + "</label> ");
        }

        public static void Validation(HtmlTextWriter w, IWxControl c)
        {
            if (!string.IsNullOrEmpty(c.ValidationMessage))
                w.Write("<span class=\"validation\" data-for=\"" + H(c.ID) + "\">" + H(c.ValidationMessage) + "</span>");
        }

        public static string ValidateRequired(IWxControl c)
        {
            var ctl = (Control)c;
            if (!c.Required || !c.IsValueControl || !ctl.Visible || !EnabledHere(ctl)) return null;
            string v = c.Value == null ? "" : c.Value.ToString().Trim();
            return v.Length == 0 ? "A value is required." : null;
        }

        public static void SaveCommon(WebControl c, bool ownVisible, IDictionary<string, object> m)
        {
            var x = (IWxControl)c;
            m["Enabled"] = c.Enabled;
            m["Visible"] = ownVisible;
            m["ReadOnly"] = x.ReadOnly;
            m["Required"] = x.Required;
        }

        public static void LoadCommon(WebControl c, IDictionary<string, object> m)
        {
            var x = (IWxControl)c;
            object v;
            if (m.TryGetValue("Enabled", out v)) c.Enabled = (bool)v;
            if (m.TryGetValue("Visible", out v)) c.Visible = (bool)v;
            if (m.TryGetValue("ReadOnly", out v)) x.ReadOnly = (bool)v;
            if (m.TryGetValue("Required", out v)) x.Required = (bool)v;
        }

        // Text shown for a value: dates as yyyy-MM-dd[ HH:mm] (DateTime.MinValue = empty), numbers invariant,
        // strings trimmed (a single space means "not set").
        public static string Format(object value, string dataType)
        {
            if (value == null) return "";
            if (value is DateTime)
            {
                var d = (DateTime)value;
                if (d == DateTime.MinValue) return "";
                bool dateOnly = string.Equals(dataType, "Date", StringComparison.OrdinalIgnoreCase)
                    || (d.TimeOfDay == TimeSpan.Zero && !string.Equals(dataType, "DateTime", StringComparison.OrdinalIgnoreCase));
                return d.ToString(dateOnly ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            }
            if (value is double) return ((double)value).ToString(CultureInfo.InvariantCulture);
            if (value is decimal) return ((decimal)value).ToString(CultureInfo.InvariantCulture);
            if (value is float) return ((float)value).ToString(CultureInfo.InvariantCulture);
            return value.ToString().Trim();
        }

        // Checks a typed edit box value; null when it is fine.
        public static string CheckType(string text, string dataType)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(dataType)) return null;
            text = text.Trim();
            if (text.Length == 0) return null;
            switch (dataType.ToLowerInvariant())
            {
                case "integer":
                    long l;
                    return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? null : "Enter a whole number.";
                case "decimal":
                    decimal m;
                    return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out m) ? null : "Enter a number.";
                case "date":
                case "datetime":
                    DateTime d;
                    return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? null : "Enter a date (yyyy-MM-dd HH:mm).";
            }
            return null;
        }
    }
}
