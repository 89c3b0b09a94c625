// Stand-in for the platform: the search applet (criteria controls -> where operatives, grid columns -> select list).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
    // A search view (.ascx) holds criteria controls whose Bind is a common-ID path ("Inspection.ProjectApplication.
    // ApplicationNumber") and one Grid whose columns give the select list (column ID = result alias, Bind = common ID).
    // PerformSearch runs the query and fills the grid through LoadGridData; OnSearchSelect closes and hands the
    // grid's GridState to the opener's callback.
    public class SearchApplet : ChildVisualApplet
    {
        const string GridKey = "Search.Grid";
        const string CriteriaKey = "Search.Criteria";
        const string WheresKey = "Search.InitialWheres";
        const string AutoKey = "Search.AutoSearch";
        const string ViewKey = "Search.View";

        [Serializable]
        class Criterion
        {
            public string Name;      // decorated name
            public string Bind;
            public string DataType;
        }

        public SearchApplet() { Width = 760; Height = 560; }

        // Window title; also the title of the search view.
        public string DefaultTitle { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        // ControlValues key whose value is the decorated name of the result grid.
        protected string EditBoxGridName { get { return "SearchApplet.GridName"; } }

        #region Opening
        protected Result InitView(bool flag, string viewPath) { return InitView(false, flag, viewPath, null); }

        protected Result InitView(bool flag, string viewPath, DBOperativeCollection wheres) { return InitView(false, flag, viewPath, wheres); }

        protected Result InitView(bool modal, bool flag, string viewPath) { return InitView(modal, flag, viewPath, null); }

        // Opens the search view (in a modal window when modal). flag: search as soon as the view first shows.
        // wheres: conditions added to every search of this applet. The search itself runs later (InitialLoad).
        protected Result InitView(bool modal, bool flag, string viewPath, DBOperativeCollection wheres)
        {
            SaveStateValue(ViewKey, viewPath);
            SaveStateValue(AutoKey, flag);
            if (wheres != null && wheres.Count > 0) SaveStateValue(WheresKey, wheres);
            else ClearStateValue(WheresKey);
            return modal ? OpenModalWindow(viewPath, Width, Height, DefaultTitle ?? "") : SetViewPage(viewPath);
        }

        // A search window over any search view, without an applet of its own: onClose gets the GridState.
        public Result OpenCustomSearchWindow(EventDelegate onClose, bool modal, bool flag, string viewPath)
        {
            Result result;
            var child = AppletManager.Create(typeof(SearchApplet).FullName, this, onClose, out result) as SearchApplet;
            if (child == null) return result;
            result = child.RunSetDefaultValues();
            if (result.IsSuccess) result += child.InitView(modal, flag, viewPath, null);
            return result;
        }

        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            if (result.IsSuccess && GetStateValue(AutoKey) is bool && (bool)GetStateValue(AutoKey))
                result += PerformSearch();
            return result;
        }
        #endregion

        #region Searching
        // Searches with the criteria the user entered.
        public virtual Result PerformSearch()
        {
            return PerformSearchAddingWhereOps(null);
        }

        // Searches with the user's criteria and the extra operatives on top.
        public Result PerformSearchAddingWhereOps(DBOperativeCollection extra)
        {
            DBOperativeCollection wheres = CriteriaOperatives();
            if (extra != null) wheres.AddRange(extra);
            return PerformSearch(wheres, false);
        }

        // Runs the search: wheres (criteria first) plus, unless substitute, the operatives InitView was given.
        protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            GridState gs = SearchGridState();
            if (gs == null)
                return new Result((long)BaseErrors.INVALID_TABLE_OR_GRID, ResultSeverity.Error, "The search view has no result grid.");
            var all = new DBOperativeCollection();
            if (wheres != null) all.AddRange(wheres);
            var initial = GetStateValue(WheresKey) as DBOperativeCollection;
            if (!substitute && initial != null) all.AddRange(initial);

            string family = string.IsNullOrEmpty(gs.Family) ? "CDR.Project" : gs.Family;
            var select = new DBOperativeCollection();
            foreach (GridColumn c in gs.Columns)
            {
                ResolvedCommonId r;
                if (string.IsNullOrEmpty(c.Bind) || !CommonId.TryResolve(family, c.Bind, out r)) continue;
                var op = new IDOperativeByCommonID(family, c.Bind);
                if (!string.IsNullOrEmpty(c.ID)) op.Alias = c.ID;
                select.Add(op);
            }
            if (select.Count == 0)
                return new Result((long)BaseErrors.INVALID_TABLE_OR_GRID, ResultSeverity.Error, "The result grid has no columns to search.");
            DBOperativeCollection order = null;
            if (!string.IsNullOrEmpty(gs.SortColumn))
            {
                string bind = gs.SortColumn;
                foreach (GridColumn c in gs.Columns) if (c.ID == gs.SortColumn && !string.IsNullOrEmpty(c.Bind)) bind = c.Bind;
                ResolvedCommonId r;
                if (CommonId.TryResolve(family, bind, out r))
                    order = new DBOperativeCollection { new IDOperativeByCommonID(family, bind) };
            }

            var source = new DataSource();
            source.Init(null, CurrentUser == null ? null : CurrentUser.GetProvider());
            DataSetPager data = null;
            Result result = source.Select_AsSingleTable(select, all, order, ref data);
            if (result.HasFailed) return result;
            DataTablePager table = data != null && data.Tables.Count > 0 ? data.Tables[0] : new DataTablePager();
            return result + LoadGridData(table, gs);
        }

        // Fills the grid with the table's rows (overrides remove rows first).
        protected virtual Result LoadGridData(DataTablePager table, GridState gridState)
        {
            if (gridState == null)
                return new Result((long)BaseErrors.INVALID_TABLE_OR_GRID, ResultSeverity.Error, "No grid to load the search results into.");
            Result r = gridState.AddData(table);
            return r.HasFailed ? r : Result.Success;
        }

        // The result grid of the search view.
        protected GridState SearchGridState()
        {
            string name = GetStateValue(GridKey) as string;
            return name == null ? null : GetControlValue(name) as GridState;
        }

        // Called by the result grid when it joins the view.
        internal void RegisterGrid(Grid grid)
        {
            string name = GetStateValue(GridKey) as string;
            if (name == null || GetControlValue(name) == null)
            {
                name = grid.DecoratedName;
                SaveStateValue(GridKey, name);
            }
            if (name == grid.DecoratedName) VContext.ControlValues[EditBoxGridName] = name;
        }

        // Where operatives of the criteria controls that hold a value, in page order.
        protected DBOperativeCollection CriteriaOperatives()
        {
            var ops = new DBOperativeCollection();
            List<Criterion> list = Criteria();
            GridState gs = SearchGridState();
            string family = gs == null || string.IsNullOrEmpty(gs.Family) ? "CDR.Project" : gs.Family;
            Control page = CurrentPage;
            foreach (Criterion c in list)
            {
                object value = null;
                var ctl = page == null ? null : Find(page, c.Name) as IWxControl;
                if (ctl != null) value = ctl.Value;
                else if (VContext.ControlValues.Contains(c.Name)) value = VContext.ControlValues[c.Name];
                AddCriterion(ops, family, c, value);
            }
            return ops;
        }

        // The criteria controls of the view on screen (remembered for searches run from callbacks).
        List<Criterion> Criteria()
        {
            var list = GetStateValue(CriteriaKey) as List<Criterion>;
            Control page = CurrentPage;
            if (page == null && list != null) return list;
            list = new List<Criterion>();
            if (page != null) Collect(page, list);
            SaveStateValue(CriteriaKey, list);
            return list;
        }

        static void Collect(Control root, List<Criterion> list)
        {
            foreach (Control c in root.Controls)
            {
                var w = c as IWxControl;
                if (w != null && w.IsValueControl && !string.IsNullOrEmpty(w.Bind) && c.Visible)
                {
                    var p = c.GetType().GetProperty("DataType");
                    object dt = p == null ? null : p.GetValue(c, null);
                    list.Add(new Criterion { Name = c.UniqueID.Replace('$', '_'), Bind = w.Bind.Trim(), DataType = dt == null ? null : dt.ToString() });
                }
                Collect(c, list);
            }
        }

        void AddCriterion(DBOperativeCollection ops, string family, Criterion c, object value)
        {
            ResolvedCommonId r;
            if (value == null || !CommonId.TryResolve(family, c.Bind, out r)) return;
            Type t = r.ValueType;
            bool isColumn = r.Leaf != null && r.Leaf.Member.Kind == MemberKind.Column;
            if (value is bool)
            {
                if ((bool)value) ops.Add(new IDOperativeByCommonID(family, c.Bind, ComparisonOperator.eEquals, true));
                return;
            }
            var range = value as string[];
            if (range != null)
            {
                object from = Parse(range.Length > 0 ? range[0] : null, t, c);
                object to = Parse(range.Length > 1 ? range[1] : null, t, c);
                if (to is DateTime && ((DateTime)to).TimeOfDay == TimeSpan.Zero) to = ((DateTime)to).AddDays(1).AddSeconds(-1);
                if (from != null) ops.Add(new IDOperativeByCommonID(family, c.Bind, ComparisonOperator.eGreaterThanEquals, from));
                if (to != null) ops.Add(new IDOperativeByCommonID(family, c.Bind, ComparisonOperator.eLessThanEquals, to));
                return;
            }
            string text = Converter.CastToString(value).Trim();
            if (text.Length == 0) return;
            if (t == typeof(string) && isColumn)
            {
                ops.Add(new IDOperativeByCommonID(family, c.Bind, ComparisonOperator.eStartsWith, text));
                return;
            }
            object v = Parse(text, t, c);
            if (v == null) return;
            if (v is DateTime && ((DateTime)v).TimeOfDay == TimeSpan.Zero && isColumn)
            {
                ops.Add(new IDOperativeByCommonID(family, c.Bind, ComparisonOperator.eGreaterThanEquals, v));
                ops.Add(new IDOperativeByCommonID(family, c.Bind, ComparisonOperator.eLessThanEquals, ((DateTime)v).AddDays(1).AddSeconds(-1)));
                return;
            }
            ops.Add(new IDOperativeByCommonID(family, c.Bind, ComparisonOperator.eEquals, v));
        }

        // The criterion text as the column's type; null (and a validation message) when it does not parse.
        object Parse(string text, Type t, Criterion c)
        {
            if (text == null || text.Trim().Length == 0) return null;
            text = text.Trim();
            if (t == typeof(string) || t == typeof(object)) return text;
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            try
            {
                if (u.IsEnum) return Enum.ToObject(u, Converter.CastToInt(text));
                if (u == typeof(DateTime))
                {
                    DateTime d;
                    if (DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d)) return d;
                    throw new FormatException();
                }
                return System.Convert.ChangeType(text, u, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                SetValidationMessage(c.Name, "The value does not fit this field.");
                return null;
            }
        }
        #endregion

        #region Select and close
        // Closes the search and gives the opener's callback the result grid's GridState (a row must be ticked).
        public Result OnSearchSelect()
        {
            GridState gs = SearchGridState();
            if (gs == null || gs.SelectedRows.Count == 0)
                return OpenMessageBox("Select a row in the grid first.");
            return CloseModalView(gs);
        }

        // Closes the search without a selection.
        public Result OnSearchClose()
        {
            return CloseModalView();
        }
        #endregion
    }
}
