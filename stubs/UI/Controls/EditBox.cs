// Stand-in for the platform: EditBox, the Welririx text field (a TextBox with caption, bind, type check and lookup button).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    public class EditBox : TextBox, IWxControl
    {
        bool ownVisible = true;

        public string Caption { get; set; }
        public string Bind { get; set; }
        public bool Required { get; set; }
        // Applet method called by the lookup button.
        public string Method { get; set; }
        // Applet opened by the lookup button when no Method is given; its selection comes back into this box.
        public string Zoom { get; set; }
        // String | Integer | Date | DateTime | Decimal
        public string DataType { get; set; }
        public string ValidationMessage { get; set; }
        public bool Posted { get; private set; }
        public bool IsValueControl { get { return true; } }

        public object Value
        {
            get { return Text; }
            set { Text = value as string ?? WxRender.Format(value, DataType); }
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set { ownVisible = value; base.Visible = value; }
        }

        protected VisualApplet Applet { get { return WxRender.AppletOf(this); } }

        bool HasLookup { get { return !string.IsNullOrEmpty(Method) || !string.IsNullOrEmpty(Zoom); } }

        public void LoadPostData(NameValueCollection form)
        {
            string v = form[UniqueID];
            Posted = v != null && !ReadOnly;
            if (Posted) Text = v;
        }

        public bool IsEventSource(NameValueCollection form) { return HasLookup && form[UniqueID + "$zoom"] != null; }

        public void RaiseEvent(NameValueCollection form)
        {
            var a = Applet;
            if (a == null) return;
            if (!string.IsNullOrEmpty(Method)) a.ShowResult(a.InvokeEventMethod(Method, ID));
            else a.ShowResult(a.CallChildApplet(Zoom, a.SystemPopupClosed));
        }

        public string Validate()
        {
            string m = WxRender.ValidateRequired(this);
            if (m != null || !Visible || !WxRender.EnabledHere(this)) return m;
            return WxRender.CheckType(Text, DataType);
        }

        public void SaveMemory(IDictionary<string, object> memory) { WxRender.SaveCommon(this, ownVisible, memory); }
        public void LoadMemory(IDictionary<string, object> memory) { WxRender.LoadCommon(this, memory); }

        protected override void Render(HtmlTextWriter w)
        {
            bool enabled = WxRender.EnabledHere(this);
            string dis = enabled ? "" : " disabled=\"disabled\"";
            w.Write("<span class=\"wx-editbox\">");
            WxRender.CaptionLabel(w, this, Caption);
            string common = " name=\"" + WxRender.H(UniqueID) + "\" id=\"" + ClientID + "\"" + dis
                + (ReadOnly ? " readonly=\"readonly\"" : "")
                + (string.IsNullOrEmpty(DataType) ? "" : " data-type=\"" + WxRender.H(DataType) + "\"")
                + (Required ? " data-required=\"true\"" : "");
            if (TextMode == TextBoxMode.MultiLine)
                w.Write("<textarea" + common + ">" + WxRender.H(Text) + "</textarea>");
            else
                w.Write("<input type=\"text\"" + common + " value=\"" + WxRender.H(Text) + "\" />");
            if (HasLookup)
                w.Write("<input type=\"submit\" class=\"lookup\" name=\"" + WxRender.H(UniqueID) + "$zoom\" value=\"...\"" + dis + " />");
            w.Write("</span>");
            WxRender.Validation(w, this);
        }
    }
}
