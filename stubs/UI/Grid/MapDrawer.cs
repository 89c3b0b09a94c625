// Stand-in for the platform: the map drawer (GIS pick). A plain list of components with tick boxes instead of a map.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.UI.Web.Controls
{
    // <wx:MapDrawer ID Method Moniker DisplayColumns GridId Text Caption />
    // Lists the components of class Moniker (default Welririx.CDR.Project.Inspection): the rows of the grid GridId
    // when given (what the search found), else every row of "<Moniker>Collection". DisplayColumns: property paths
    // shown per row (comma separated). The pick button loads the ticked components into a ComponentList (ID = key)
    // and calls the applet method Method(ComponentList).
    public class MapDrawer : WxControl
    {
        public MapDrawer() { Moniker = "Welririx.CDR.Project.Inspection"; Text = "Use picked on map"; }

        public string Moniker { get; set; }
        public string DisplayColumns { get; set; }
        public string GridId { get; set; }
        public string Text { get; set; }

        public override bool IsEventSource(NameValueCollection form)
        {
            return form != null && form[UniqueID + "$go"] != null;
        }

        public override void RaiseEvent(NameValueCollection form)
        {
            VisualApplet applet = Applet;
            if (applet == null || string.IsNullOrEmpty(Method)) return;
            string[] keys = form.GetValues(UniqueID + "$pick") ?? new string[0];
            if (keys.Length == 0) { applet.OpenMessageBox("Pick at least one item on the map."); return; }
            var list = new ComponentList(applet.CurrentUser);
            Result result = Result.Success;
            foreach (string key in keys)
            {
                var comp = ServerApplication.NewComponent(Moniker, null, applet.CurrentUser) as IBusinessObject;
                if (comp == null) { result += Result.Failure("Unknown component " + Moniker + "."); break; }
                int n;
                comp.KeyValue = int.TryParse(key, out n) ? (object)n : key;
                Result r = comp.LoadByKey();
                if (r.HasFailed || r.IsNoDataFound) continue;
                list.Add(comp, key);
            }
            if (result.IsSuccess) result = applet.InvokeMethod(Method, list);
            applet.ShowResult(result);
        }

        // (key, texts) of the rows to list.
        List<KeyValuePair<string, string[]>> Rows()
        {
            var rows = new List<KeyValuePair<string, string[]>>();
            string[] paths = (DisplayColumns ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            VisualApplet applet = Applet;
            if (applet == null) return rows;
            if (!string.IsNullOrEmpty(GridId))
            {
                var gs = applet.GetControlValue(GridId) as GridState;
                if (gs == null) return rows;
                foreach (GridState.GridRow row in gs.Rows)
                {
                    var texts = new string[paths.Length];
                    for (int i = 0; i < paths.Length; i++) texts[i] = Converter.CastToString(row.Lookup(paths[i].Trim()));
                    rows.Add(new KeyValuePair<string, string[]>(row.KeyText, texts));
                }
                return rows;
            }
            IBusinessObject coll = null;
            try { coll = ServerApplication.NewComponent(Moniker + "Collection", null, applet.CurrentUser) as IBusinessObject; }
            catch (Exception) { }
            if (coll == null || coll.Load().HasFailed) return rows;
            foreach (object item in (IEnumerable)coll)
            {
                var bo = item as IBusinessObject;
                if (bo == null) continue;
                var texts = new string[paths.Length];
                for (int i = 0; i < paths.Length; i++)
                {
                    try { texts[i] = Converter.CastToString(CommonId.GetValue(item, paths[i].Trim())); }
                    catch (ArgumentException) { texts[i] = ""; }
                }
                rows.Add(new KeyValuePair<string, string[]>(Converter.CastToString(bo.KeyValue), texts));
            }
            return rows;
        }

        protected override void Render(HtmlTextWriter w)
        {
            w.Write("<div class=\"mapdrawer\" id=\"" + ClientID + "\">");
            WxRender.CaptionLabel(w, this, Caption);
            w.Write("<table class=\"map\">");
            foreach (var row in Rows())
            {
                w.Write("<tr><td><input type=\"checkbox\" name=\"" + UniqueID + "$pick\" value=\"" + WxRender.H(row.Key) + "\" /></td><td>"
                        + WxRender.H(row.Key) + "</td>");
                foreach (string t in row.Value) w.Write("<td>" + WxRender.H(t) + "</td>");
                w.Write("</tr>");
            }
            w.Write("</table>");
            if (IsEnabledHere && !ReadOnly)
                w.Write("<input type=\"submit\" name=\"" + UniqueID + "$go\" value=\"" + WxRender.H(Text) + "\" />");
            w.Write("</div>");
        }
    }
}
