// Stand-in for the platform: search view controls (SearchRange criterion, SearchGridLayout with its buttons).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using Welririx.Core;
using Welririx.Search;

namespace Welririx.UI.Web.Controls
{
    // A from/to criterion: <wx:SearchRange ID Caption Bind DataType />. Value = string[] { from, to }.
    public class SearchRange : WxControl
    {
        string from = "", to = "";

        public SearchRange() { DataType = DataType.String; }

        public DataType DataType { get; set; }
        public override bool IsValueControl { get { return true; } }

        public string From { get { return from; } set { from = value ?? ""; } }
        public string To { get { return to; } set { to = value ?? ""; } }

        public override object Value
        {
            get { return new[] { from, to }; }
            set
            {
                var pair = value as string[];
                if (pair != null) { From = pair.Length > 0 ? pair[0] : ""; To = pair.Length > 1 ? pair[1] : ""; }
                else { From = Converter.CastToString(value); To = ""; }
            }
        }

        public override void LoadPostData(NameValueCollection form)
        {
            if (form == null || (form[UniqueID + "$from"] == null && form[UniqueID + "$to"] == null)) return;
            From = (form[UniqueID + "$from"] ?? "").Trim();
            To = (form[UniqueID + "$to"] ?? "").Trim();
            Posted = true;
        }

        public override string Validate()
        {
            return WxRender.CheckType(from, DataType.ToString()) ?? WxRender.CheckType(to, DataType.ToString());
        }

        protected override void Render(HtmlTextWriter w)
        {
            string dis = ReadOnly || !IsEnabledHere ? " disabled=\"disabled\"" : "";
            w.Write("<span class=\"searchrange\" id=\"" + ClientID + "\">");
            WxRender.CaptionLabel(w, this, Caption);
            w.Write("<input type=\"text\" name=\"" + UniqueID + "$from\" value=\"" + WxRender.H(from) + "\"" + dis + " /> to ");
            w.Write("<input type=\"text\" name=\"" + UniqueID + "$to\" value=\"" + WxRender.H(to) + "\"" + dis + " />");
            w.Write("</span>");
            WxRender.Validation(w, this);
        }
    }

    // The frame of a search view: its children (criteria, grid) and the Search / Select / Close buttons, which call
    // the search applet's PerformSearch / OnSearchSelect / OnSearchClose. Select shows only for a popup (child) search.
    // <wx:SearchGridLayout ID ShowButtons SearchText SelectText CloseText> ... </wx:SearchGridLayout>
    public class SearchGridLayout : WxControl
    {
        public SearchGridLayout() { ShowButtons = true; SearchText = "Search"; SelectText = "Select"; CloseText = "Close"; }

        public bool ShowButtons { get; set; }
        public string SearchText { get; set; }
        public string SelectText { get; set; }
        public string CloseText { get; set; }

        SearchApplet Search { get { return Applet as SearchApplet; } }

        static readonly string[] Actions = { "search", "select", "close" };

        public override bool IsEventSource(NameValueCollection form)
        {
            if (form == null || Search == null || !ShowButtons) return false;
            foreach (string a in Actions) if (form[UniqueID + "$" + a] != null) return true;
            return false;
        }

        public override void RaiseEvent(NameValueCollection form)
        {
            SearchApplet s = Search;
            if (s == null) return;
            Result r;
            if (form[UniqueID + "$search"] != null) r = s.PerformSearch();
            else if (form[UniqueID + "$select"] != null) r = s.OnSearchSelect();
            else r = s.OnSearchClose();
            s.ShowResult(r);
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<div class=\"searchlayout\" id=\"" + ClientID + "\">");
            SearchApplet s = Search;
            bool titled = s != null && s.CurrentEntry != null && s.CurrentEntry.Modal && !string.IsNullOrEmpty(s.CurrentEntry.Title);
            if (s != null && !titled && !string.IsNullOrEmpty(s.DefaultTitle)) w.Write("<h2>" + WxRender.H(s.DefaultTitle) + "</h2>");
            RenderChildren(w);
            if (s != null && ShowButtons)
            {
                w.Write("<div class=\"searchbuttons\">");
                w.Write("<input type=\"submit\" name=\"" + UniqueID + "$search\" value=\"" + WxRender.H(SearchText) + "\" />");
                if (s.Parent != null) w.Write(" <input type=\"submit\" name=\"" + UniqueID + "$select\" value=\"" + WxRender.H(SelectText) + "\" />");
                w.Write(" <input type=\"submit\" name=\"" + UniqueID + "$close\" value=\"" + WxRender.H(CloseText) + "\" />");
                w.Write("</div>");
            }
            w.Write("</div>");
        }
    }
}
