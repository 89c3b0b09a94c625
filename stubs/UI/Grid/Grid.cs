// Stand-in for the platform: the grid control (rows with select boxes, zoom links, delete), state kept in the applet.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data.Paging;

namespace Welririx.UI.Web.Controls
{
    // Markup: <wx:Grid ID KeyColumn MultiSelect UseBindForId SortColumn Bind AllowDelete SelectMethod EditMethod AddMethod Family>
    //   <wx:GridColumn ID Header Bind Zoom ZoomColumn HideAlways DataType Width DecimalPlaces SourceMoniker SourceMode />
    // </wx:Grid>
    // Its GridState lives in the applet state and in VContext.ControlValues under the grid's decorated name.
    public class Grid : WxControl
    {
        readonly GridColumnCollection columns = new GridColumnCollection();
        bool columnsTaken;
        GridState state;

        public Grid()
        {
            ViewAccessID = 0; DeleteAccessID = 0; AddAccessID = 0; Family = "CDR.Project";
        }

        public string KeyColumn { get; set; }
        public bool MultiSelect { get; set; }
        public bool UseBindForId { get; set; }
        public string SortColumn { get; set; }
        public string Family { get; set; }
        public bool AllowDelete { get; set; }
        public string SelectMethod { get; set; }
        // Applet method called with the row's key by the row's Edit button.
        public string EditMethod { get; set; }
        // Applet method of the grid's Add button (shown while adding is granted).
        public string AddMethod { get; set; }
        public string EmptyText { get; set; }
        // Access: 0 grants, -1 denies (viewing the rows / the delete button / adding).
        public int ViewAccessID { get; set; }
        public int DeleteAccessID { get; set; }
        public int AddAccessID { get; set; }

        // The applet the grid belongs to when it is not the page's (to-do lists on the home page).
        public VisualApplet OwnerApplet { get; set; }

        public VisualApplet GridApplet { get { return OwnerApplet ?? Applet; } }

        // The columns: the <wx:GridColumn> children of the markup, or those added in code.
        public GridColumnCollection Columns
        {
            get
            {
                if (!columnsTaken)
                {
                    columnsTaken = true;
                    foreach (Control c in Controls)
                        if (c is GridColumn && !columns.Contains((GridColumn)c)) columns.Add((GridColumn)c);
                }
                return columns;
            }
        }

        public string DecoratedName { get { return UniqueID == null ? ID : UniqueID.Replace('$', '_'); } }

        public override object Value
        {
            get { return State; }
            set { var gs = value as GridState; if (gs != null) { state = gs; Attach(); } }
        }

        // The grid's state (rows and selection), taken from the applet or created; null without an applet.
        public GridState State
        {
            get
            {
                if (state == null) Attach();
                return state;
            }
        }

        void Attach()
        {
            VisualApplet applet = GridApplet;
            if (applet == null || UniqueID == null) return;
            string key = DecoratedName;
            if (state == null) state = applet.VContext.ControlValues[key] as GridState ?? applet.GetStateValue(key) as GridState;
            if (state == null) state = new GridState();
            state.Applet = applet;
            // A grid set up in code (to-do lists) gets its columns and settings back from the state on later requests.
            if (Columns.Count == 0 && state.Columns.Count > 0)
            {
                columns.AddRange(state.Columns);
                if (KeyColumn == null) KeyColumn = state.KeyColumn;
                if (SortColumn == null) SortColumn = state.SortColumn;
                if (Bind == null) Bind = state.Bind;
                MultiSelect = state.MultiSelect;
                UseBindForId = state.UseBindForId;
            }
            Sync();
            if (!string.IsNullOrEmpty(state.Bind) && state.Rows.Count == 0) state.Refresh(true);
            applet.SaveStateValue(key, state);
            applet.VContext.ControlValues[key] = state;
            var search = applet as Welririx.Search.SearchApplet;
            if (search != null) search.RegisterGrid(this);
        }

        // Copies the grid's settings and columns into its state.
        void Sync()
        {
            if (state == null) return;
            state.ID = ID;
            state.UniqueID = DecoratedName;
            state.KeyColumn = KeyColumn;
            state.MultiSelect = MultiSelect;
            state.UseBindForId = UseBindForId;
            state.SortColumn = SortColumn;
            state.Bind = Bind;
            state.Family = Family;
            if (Columns.Count > 0 && !SameColumns())
            {
                state.Columns.Clear();
                state.Columns.AddRange(Columns);
            }
        }

        bool SameColumns()
        {
            if (state.Columns.Count != columns.Count) return false;
            for (int i = 0; i < columns.Count; i++) if (!ReferenceEquals(state.Columns[i], columns[i])) return false;
            return true;
        }

        // Replaces the rows with the table's rows.
        public Result AddData(DataTablePager table)
        {
            GridState gs = State;
            if (gs == null)
                return new Result((long)BaseErrors.INVALID_TABLE_OR_GRID, ResultSeverity.Error, "Grid " + ID + " has no applet.");
            Sync();
            return gs.AddData(table);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Attach();
        }

        public override void LoadMemory(IDictionary<string, object> memory)
        {
            base.LoadMemory(memory);
            foreach (GridColumn c in Columns)
            {
                object v;
                if (c.ID != null && memory.TryGetValue("HideAlways:" + c.ID, out v)) c.HideAlways = (bool)v;
            }
            object acc;
            if (memory.TryGetValue("ViewAccessID", out acc)) ViewAccessID = (int)acc;
            if (memory.TryGetValue("DeleteAccessID", out acc)) DeleteAccessID = (int)acc;
            if (memory.TryGetValue("AddAccessID", out acc)) AddAccessID = (int)acc;
            Attach();
        }

        public override void SaveMemory(IDictionary<string, object> memory)
        {
            base.SaveMemory(memory);
            foreach (GridColumn c in Columns)
                if (c.ID != null) memory["HideAlways:" + c.ID] = c.HideAlways;
            memory["ViewAccessID"] = ViewAccessID;
            memory["DeleteAccessID"] = DeleteAccessID;
            memory["AddAccessID"] = AddAccessID;
        }

        // Reads the ticked rows (only when this grid was on the posted page).
        public override void LoadPostData(NameValueCollection form)
        {
            GridState gs = State;
            if (gs == null || form == null || form[UniqueID + "$present"] == null) return;
            gs.SelectKeys(form.GetValues(UniqueID + "$sel"));
            Posted = true;
        }

        public override bool IsEventSource(NameValueCollection form)
        {
            if (form == null) return false;
            return form[UniqueID + "$del"] != null || form[UniqueID + "$evt"] == "sel" || form[UniqueID + "$edit"] != null
                   || form[UniqueID + "$add"] != null;
        }

        // The delete button calls the applet's
        // DeleteGridRows(gs) with the ticked keys in DeletedKeys; a changed selection calls SelectMethod; Add calls
        // AddMethod.
        public override void RaiseEvent(NameValueCollection form)
        {
            VisualApplet applet = GridApplet;
            GridState gs = State;
            if (applet == null || gs == null) return;
            LoadPostData(form);
            if (form[UniqueID + "$add"] != null)
            {
                if (ShowAdd) applet.ShowResult(applet.InvokeEventMethod(AddMethod, DecoratedName));
            }
            else if (form[UniqueID + "$del"] != null)
            {
                gs.DeletedKeys.Clear();
                foreach (var row in gs.SelectedRows) gs.DeletedKeys.Add(row.Key);
                if (gs.DeletedKeys.Count == 0) { applet.OpenMessageBox("Select the rows to delete first."); return; }
                Result r = applet.CallDeleteGridRows(gs);
                applet.ShowResult(r);
                gs.DeletedKeys.Clear();
            }
            else if (form[UniqueID + "$edit"] != null)
            {
                GridState.GridRow row = gs.FindRow(form[UniqueID + "$edit"]);
                if (row != null && !string.IsNullOrEmpty(EditMethod)) applet.ShowResult(applet.InvokeMethod(EditMethod, row.Key));
            }
            else if (!string.IsNullOrEmpty(SelectMethod))
            {
                applet.ShowResult(applet.InvokeEventMethod(SelectMethod, DecoratedName));
            }
        }

        bool ShowDelete
        {
            get
            {
                GridState gs = State;
                return AllowDelete && DeleteAccessID >= 0 && gs != null && gs.CanDelete
                       && !ReadOnly && IsEnabledHere;
            }
        }

        bool ShowAdd
        {
            get
            {
                GridState gs = State;
                return !string.IsNullOrEmpty(AddMethod) && AddAccessID >= 0 && gs != null && gs.CanAdd && IsEnabledHere;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            GridState gs = State;
            if (gs == null) return;
            Sync();
            if (!string.IsNullOrEmpty(gs.Bind)) gs.Refresh(true);
        }

        protected override void Render(HtmlTextWriter w)
        {
            GridState gs = State;
            w.Write("<div class=\"grid\" id=\"" + ClientID + "_Outer\">");
            WxRender.CaptionLabel(w, this, Caption);
            if (gs == null || ViewAccessID < 0)
            {
                w.Write("</div>");
                return;
            }
            Sync();
            var shown = new List<GridColumn>();
            foreach (GridColumn c in gs.Columns) if (c.IsShown) shown.Add(c);
            w.Write("<table id=\"" + WxRender.H(ID) + "\" class=\"grid\"><tr><th></th>");
            foreach (GridColumn c in shown)
                w.Write("<th" + (c.Width > 0 ? " style=\"width:" + c.Width + "px\"" : "") + ">" + WxRender.H(c.Header) + "</th>");
            w.Write((string.IsNullOrEmpty(EditMethod) ? "" : "<th></th>") + "</tr>");
            string onclick = string.IsNullOrEmpty(SelectMethod) ? ""
                : " onclick=\"this.form['" + UniqueID + "$evt'].value='sel';this.form.submit();\"";
            var sources = new Dictionary<string, object>();
            foreach (GridState.GridRow row in gs.Rows)
            {
                w.Write("<tr" + (row.Selected ? " class=\"selected\"" : "") + "><td><input type=\"checkbox\" name=\"" + UniqueID
                        + "$sel\" value=\"" + WxRender.H(row.KeyText) + "\"" + (row.Selected ? " checked=\"checked\"" : "") + onclick + " /></td>");
                foreach (GridColumn c in shown) w.Write("<td>" + CellHtml(row, c, sources) + "</td>");
                if (!string.IsNullOrEmpty(EditMethod))
                    w.Write("<td><button type=\"submit\" name=\"" + UniqueID + "$edit\" value=\"" + WxRender.H(row.KeyText) + "\">Edit</button></td>");
                w.Write("</tr>");
            }
            if (gs.Rows.Count == 0)
                w.Write("<tr><td colspan=\"" + (shown.Count + 1) + "\" class=\"empty\">" + WxRender.H(EmptyText ?? "No records.") + "</td></tr>");
            w.Write("</table>");
            w.Write("<input type=\"hidden\" name=\"" + UniqueID + "$present\" value=\"1\" />");
            if (!string.IsNullOrEmpty(SelectMethod)) w.Write("<input type=\"hidden\" name=\"" + UniqueID + "$evt\" value=\"\" />");
            if (ShowDelete) w.Write(" <input type=\"submit\" name=\"" + UniqueID + "$del\" value=\"Delete\" />");
            if (ShowAdd) w.Write(" <input type=\"submit\" name=\"" + UniqueID + "$add\" value=\"Add\" />");
            w.Write("</div>");
            WxRender.Validation(w, this);
        }

        string CellHtml(GridState.GridRow row, GridColumn c, Dictionary<string, object> sources)
        {
            string text = null;
            if (!string.IsNullOrEmpty(c.SourceMoniker)) text = SourceText(row, c, sources);
            if (text == null) text = c.Format(row.ValueOf(c));
            string html = WxRender.H(text);
            if (string.IsNullOrEmpty(c.Zoom)) return html;
            object arg = string.IsNullOrEmpty(c.ZoomColumn) ? row.ValueOf(c) : row.Lookup(c.ZoomColumn);
            string s = Converter.CastToString(arg).Trim();
            if (s.Length == 0) return html;
            if (html.Length == 0) html = WxRender.H(s);
            // The grid's applet opens the zoomed one as its child (an info viewer steps through this grid's rows).
            string opener = GridApplet == null ? ""
                : "opener=" + HttpUtility.UrlEncode(GridApplet.InstanceId) + "&source=" + HttpUtility.UrlEncode(DecoratedName) + "&";
            string url = ResolveUrl("~/Open.aspx") + "?" + opener + "applet=" + HttpUtility.UrlEncode(c.Zoom) + "&arg=" + HttpUtility.UrlEncode(s);
            return "<a class=\"zoom\" href=\"" + WxRender.H(url) + "\">" + html + "</a>";
        }

        // Cell text from the column's source component: GetColumnText(DataRow row, string columnId, string mode).
        string SourceText(GridState.GridRow row, GridColumn c, Dictionary<string, object> sources)
        {
            if (row.Row == null) return null;
            object src;
            if (!sources.TryGetValue(c.SourceMoniker, out src))
            {
                VisualApplet applet = GridApplet;
                try { src = ServerApplication.NewComponent(c.SourceMoniker, null, applet == null ? null : applet.CurrentUser); }
                catch (Exception) { src = null; }
                sources[c.SourceMoniker] = src;
            }
            if (src == null) return null;
            MethodInfo m = src.GetType().GetMethod("GetColumnText", new[] { typeof(DataRow), typeof(string), typeof(string) });
            if (m == null) return null;
            try { return m.Invoke(src, new object[] { row.Row, c.ID, c.SourceMode }) as string; }
            catch (Exception) { return null; }
        }
    }
}
