// Stand-in for the platform: a grid column (markup child <wx:GridColumn> of a Grid, or built in code).
using System;
using System.Web.UI;

namespace Welririx.UI.Web.Controls
{
    // Renders nothing itself: the Grid draws its columns. ID = result column (alias) of a data table,
    // Bind = common-ID path ("Inspection.InspectionKey") or, in a grid bound to a collection, the item's property path.
    public class GridColumn : Control
    {
        public GridColumn() { DataType = DataType.String; Width = 0; }

        public GridColumn(string id, string header, string bind) : this()
        {
            ID = id; Header = header; Bind = bind;
        }

        public string Header { get; set; }
        public string Bind { get; set; }
        public DataType DataType { get; set; }
        public string Zoom { get; set; }            // applet class opened from the cell
        public string ZoomColumn { get; set; }      // result column (or column ID) whose value the zoom passes
        public short DecimalPlaces { get; set; }
        public int Width { get; set; }
        public string Moniker { get; set; }
        public string SourceMoniker { get; set; }   // component giving the cell text (GetColumnText(row, columnId, mode))
        public string SourceMode { get; set; }
        public bool HideAlways { get; set; }

        // The name rows keep this column's value under.
        public string Key { get { return string.IsNullOrEmpty(ID) ? Bind : ID; } }

        public bool IsShown { get { return !HideAlways && Visible; } }

        // The cell text for a value of this column.
        public string Format(object value)
        {
            if (value == null || value is DBNull) return "";
            switch (DataType)
            {
                case DataType.Date:
                case DataType.DateTime:
                case DataType.Time:
                    DateTime d;
                    if (value is DateTime) d = (DateTime)value;
                    else if (!DateTime.TryParse(value.ToString(), out d)) return value.ToString();
                    if (d == DateTime.MinValue) return "";
                    return d.ToString(DataType == DataType.Date ? "yyyy-MM-dd" : DataType == DataType.Time ? "HH:mm" : "yyyy-MM-dd HH:mm");
                case DataType.Decimal:
                case DataType.Currency:
                    decimal m;
                    if (decimal.TryParse(value.ToString(), out m)) return m.ToString("F" + DecimalPlaces);
                    return value.ToString();
            }
            if (value is DateTime)
            {
                var dt = (DateTime)value;
                if (dt == DateTime.MinValue) return "";
                return dt.TimeOfDay == TimeSpan.Zero ? dt.ToString("yyyy-MM-dd") : dt.ToString("yyyy-MM-dd HH:mm");
            }
            if (value is bool) return (bool)value ? "Yes" : "No";
            return value.ToString();
        }
    }
}
