// Stand-in for the platform: the server-side state of a grid (rows, selection, deleted keys), kept between requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.UI.Web.Controls
{
    public class GridColumnCollection : List<GridColumn> { }

    public class GridState
    {
        public GridState() { CanDelete = true; CanAdd = true; Family = "CDR.Project"; }

        public string ID { get; set; }              // the grid's ID
        public string UniqueID { get; set; }        // its decorated name (ControlValues key)
        public string KeyColumn { get; set; }
        public bool MultiSelect { get; set; }
        public bool UseBindForId { get; set; }
        public string SortColumn { get; set; }
        public string Bind { get; set; }            // "<CompList ID>[.path]" of a business collection shown by the grid
        public string Family { get; set; }
        public bool CanDelete { get; set; }
        public bool CanAdd { get; set; }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public GridRowCollection Rows { get; } = new GridRowCollection();
        public ArrayList DeletedKeys { get; } = new ArrayList();

        // The applet whose CompList a bound grid reads (set by the Grid each request).
        internal VisualApplet Applet { get; set; }

        public GridRowCollection SelectedRows
        {
            get
            {
                var list = new GridRowCollection();
                foreach (GridRow r in Rows) if (r.Selected) list.Add(r);
                return list;
            }
        }

        // Key of the (first) selected row; null when nothing is selected.
        public object SelectedKey
        {
            get { foreach (GridRow r in Rows) if (r.Selected) return r.Key; return null; }
        }

        public object[] SelectedKeys
        {
            get { return SelectedRows.Select(r => r.Key).ToArray(); }
        }

        public Result ClearSelections()
        {
            foreach (GridRow r in Rows) r.Selected = false;
            return Result.Success;
        }

        // Selects exactly the rows whose keys (as text) are given.
        public void SelectKeys(IEnumerable<string> keys)
        {
            var set = new HashSet<string>(keys ?? new string[0]);
            bool one = false;
            foreach (GridRow r in Rows)
            {
                r.Selected = set.Contains(r.KeyText) && (MultiSelect || !one);
                if (r.Selected) one = true;
            }
        }

        public GridRow FindRow(object key)
        {
            string k = Converter.CastToString(key);
            foreach (GridRow r in Rows) if (r.KeyText == k) return r;
            return null;
        }

        // Replaces the rows with the table's rows; selections of keys still present stay.
        public Result AddData(DataTablePager table)
        {
            return AddData(table, false);
        }

        // append: keep the present rows and add the table's rows after them.
        public Result AddData(DataTablePager table, bool append)
        {
            if (table == null)
                return new Result((long)BaseErrors.INVALID_TABLE_OR_GRID, ResultSeverity.Error, "No data table for grid " + ID + ".");
            var selected = new HashSet<string>(SelectedRows.Select(r => r.KeyText));
            if (!append) Rows.Clear();
            var added = new List<GridRow>();
            foreach (DataRow dr in table.Rows)
            {
                if (dr.RowState == DataRowState.Deleted || dr.RowState == DataRowState.Detached) continue;
                var row = new GridRow(this) { Row = dr };
                foreach (DataColumn c in table.Columns) row.Data[c.ColumnName] = dr[c];
                foreach (GridColumn col in Columns) row.Values[col.Key] = ValueFromTable(table, dr, col);
                row.Key = KeyOf(row);
                added.Add(row);
            }
            Rows.AddRange(Sort(added));
            foreach (GridRow r in Rows) if (selected.Contains(r.KeyText)) r.Selected = true;
            return added.Count == 0 ? Result.NoDataFound : Result.Success;
        }

        object ValueFromTable(DataTable table, DataRow dr, GridColumn col)
        {
            if (!string.IsNullOrEmpty(col.ID) && table.Columns.Contains(col.ID)) return dr[col.ID];
            if (!string.IsNullOrEmpty(col.Bind))
            {
                if (table.Columns.Contains(col.Bind)) return dr[col.Bind];
                ResolvedCommonId r;
                if (CommonId.TryResolve(Family, col.Bind, out r) && r.Column != null && table.Columns.Contains(r.Column))
                    return dr[r.Column];
            }
            return null;
        }

        object KeyOf(GridRow row)
        {
            object v;
            if (!string.IsNullOrEmpty(KeyColumn))
            {
                if (row.Data.TryGetValue(KeyColumn, out v)) return v;
                if (row.Values.TryGetValue(KeyColumn, out v)) return v;
                foreach (GridColumn c in Columns)
                    if (c.Bind == KeyColumn && row.Values.TryGetValue(c.Key, out v)) return v;
                if (row.Item != null)
                {
                    try { return CommonId.GetValue(row.Item, KeyColumn); } catch (ArgumentException) { }
                }
            }
            var bo = row.Item as IBusinessObject;
            if (bo != null) return bo.KeyValue;
            if (Columns.Count > 0 && row.Values.TryGetValue(Columns[0].Key, out v)) return v;
            foreach (var p in row.Data) return p.Value;
            return null;
        }

        IEnumerable<GridRow> Sort(List<GridRow> rows)
        {
            if (string.IsNullOrEmpty(SortColumn)) return rows;
            return rows.OrderBy(r => r.Lookup(SortColumn), new LooseComparer());
        }

        class LooseComparer : IComparer<object>
        {
            public int Compare(object a, object b)
            {
                bool na = a == null || a is DBNull, nb = b == null || b is DBNull;
                if (na || nb) return na == nb ? 0 : na ? -1 : 1;
                if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
                return string.Compare(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
            }
        }

        // The business collection a bound grid shows (CompList ID, then a property path), or null.
        public IEnumerable BoundCollection
        {
            get
            {
                if (string.IsNullOrEmpty(Bind) || Applet == null || Applet.CompList == null) return null;
                string[] parts = Bind.Split(new[] { '.' }, 2);
                object root = Applet.CompList.GetByID(parts[0]);
                if (root == null) return null;
                try { return (parts.Length > 1 ? CommonId.GetValue(root, parts[1]) : root) as IEnumerable; }
                catch (ArgumentException) { return null; }
            }
        }

        // Reads the rows again from the bound collection (a grid filled from a table keeps its rows).
        // keepSelection: selections of keys still present stay.
        public Result Refresh(bool keepSelection)
        {
            var selected = new HashSet<string>(SelectedRows.Select(r => r.KeyText));
            IEnumerable items = BoundCollection;
            if (items != null)
            {
                Rows.Clear();
                var added = new List<GridRow>();
                foreach (object item in items)
                {
                    var row = new GridRow(this) { Item = item };
                    foreach (GridColumn col in Columns)
                    {
                        object v = null;
                        try { v = string.IsNullOrEmpty(col.Bind) ? null : CommonId.GetValue(item, col.Bind); }
                        catch (ArgumentException) { }
                        row.Values[col.Key] = v;
                    }
                    row.Key = KeyOf(row);
                    added.Add(row);
                }
                Rows.AddRange(Sort(added));
            }
            foreach (GridRow r in Rows) r.Selected = keepSelection && selected.Contains(r.KeyText);
            return Result.Success;
        }

        // Deletes the business objects behind DeletedKeys: items of the bound collection, or, for a grid filled
        // from a table, the object of the key column's class loaded by key. The rows go from the grid. DeletedKeys
        // is left as it is (the grid clears it after its delete action), so a caller may loop over it meanwhile.
        public Result PerformDataRowDelete()
        {
            Result result = Result.Success;
            IEnumerable items = BoundCollection;
            foreach (object key in DeletedKeys.ToArray())
            {
                GridRow row = FindRow(key);
                BusinessObject bo = null;
                if (items != null)
                {
                    foreach (object item in items)
                    {
                        var b = item as BusinessObject;
                        if (b != null && Converter.CastToString(KeyOfItem(item)) == Converter.CastToString(key)) { bo = b; break; }
                    }
                }
                else
                {
                    bo = NewKeyObject(key);
                    if (bo != null)
                    {
                        Result lr = bo.LoadByKey();
                        if (lr.HasFailed || lr.IsNoDataFound || !bo.IsLoaded) bo = null;
                    }
                }
                if (bo == null) continue;
                Result r = bo.Delete();
                result += r;
                if (r.HasFailed) continue;
                if (items != null)
                {
                    MethodInfo remove = items.GetType().GetMethod("Remove", new[] { bo.GetType() })
                                        ?? items.GetType().GetMethods().FirstOrDefault(m => m.Name == "Remove" && m.GetParameters().Length == 1
                                                                       && m.GetParameters()[0].ParameterType.IsInstanceOfType(bo));
                    if (remove != null) remove.Invoke(items, new object[] { bo });
                }
                if (row != null) Rows.Remove(row);
            }
            return result;
        }

        object KeyOfItem(object item)
        {
            if (!string.IsNullOrEmpty(KeyColumn))
            {
                try { return CommonId.GetValue(item, KeyColumn); } catch (ArgumentException) { }
            }
            var bo = item as IBusinessObject;
            return bo == null ? null : bo.KeyValue;
        }

        // An empty object of the class the key column belongs to ("Inspection.InspectionKey" -> Inspection).
        BusinessObject NewKeyObject(object key)
        {
            string bind = null;
            foreach (GridColumn c in Columns)
                if (c.ID == KeyColumn || c.Bind == KeyColumn) { bind = c.Bind; break; }
            if (string.IsNullOrEmpty(bind) && Columns.Count > 0) bind = Columns[0].Bind;
            if (string.IsNullOrEmpty(bind)) return null;
            Type t = CommonId.FindClass(Family, bind.Split('.')[0]);
            if (t == null) return null;
            var bo = ServerApplication.NewComponent(t.FullName, null, Applet == null ? null : Applet.CurrentUser) as BusinessObject;
            if (bo != null) bo.KeyValue = key;
            return bo;
        }

        public class GridRowCollection : List<GridRow> { }

        public class GridRow
        {
            readonly GridState owner;
            public GridRow(GridState owner) { this.owner = owner; }

            public object Key { get; set; }
            public string KeyText { get { return Converter.CastToString(Key); } }
            public bool Selected { get; set; }
            public DataRow Row { get; set; }        // the table row (grids filled from a table)
            public object Item { get; set; }        // the business object (grids bound to a collection)
            // Result columns of the table row, and values by column key (ID, else Bind).
            public Dictionary<string, object> Data { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, object> Values { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            public GridCellCollection Cells
            {
                get
                {
                    var cells = new GridCellCollection();
                    foreach (GridColumn c in owner.Columns) cells.Add(new GridCell(c, ValueOf(c)));
                    return cells;
                }
            }

            public object ValueOf(GridColumn c)
            {
                object v;
                // A NULL column stays DBNull, as in a DataRow, so callers' Value.ToString() gives "".
                if (Values.TryGetValue(c.Key, out v)) return v;
                if (!string.IsNullOrEmpty(c.ID) && Data.TryGetValue(c.ID, out v)) return v;
                return null;
            }

            // A result column, or a column's value by its ID or Bind.
            public object Lookup(string name)
            {
                object v;
                if (string.IsNullOrEmpty(name)) return null;
                if (Data.TryGetValue(name, out v)) return v is DBNull ? null : v;
                if (Values.TryGetValue(name, out v)) return v is DBNull ? null : v;
                foreach (GridColumn c in owner.Columns)
                    if (c.Bind == name || (c.Bind != null && c.Bind.IndexOf('.') > 0 && c.Bind.Substring(c.Bind.IndexOf('.') + 1) == name))
                        return ValueOf(c);
                if (Item != null)
                {
                    try { return CommonId.GetValue(Item, name); } catch (ArgumentException) { }
                }
                return null;
            }
        }

        public class GridCellCollection : List<GridCell>
        {
            // The cell of the column with this Bind (or, failing that, this ID).
            public GridCell this[string bind]
            {
                get
                {
                    foreach (GridCell c in this) if (c.Column.Bind == bind) return c;
                    foreach (GridCell c in this) if (c.Column.ID == bind) return c;
                    return null;
                }
            }

            // The cell of the column with this ID (or, failing that, this Bind).
            public GridCell GetByInternalColumnID(string id)
            {
                foreach (GridCell c in this) if (c.Column.ID == id) return c;
                foreach (GridCell c in this) if (c.Column.Bind == id) return c;
                return null;
            }
        }

        public class GridCell
        {
            public GridCell(GridColumn column, object value) { Column = column; Value = value; }
            public GridColumn Column { get; private set; }
            public object Value { get; set; }
        }
    }
}
