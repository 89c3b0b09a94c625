using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// Filling the table-backed grid of a popup applet.
    /// </summary>
    internal static class PopupGrids
    {
        /// <summary>
        /// Drops the rows that fail keep, then shows the rest in the grid (its kept state, else the control).
        /// </summary>
        public static Result Fill(VisualApplet applet, string gridId, DataTable table, Predicate<DataRow> keep)
        {
            List<DataRow> dropped = new List<DataRow>();
            foreach (DataRow row in table.Rows)
            {
                if (!keep(row))
                {
                    dropped.Add(row);
                }
            }
            foreach (DataRow row in dropped)
            {
                table.Rows.Remove(row);
            }
            DataTablePager rows = table as DataTablePager ?? DataTablePager.From(table);
            GridState state = applet.GetControlValueContaining(gridId) as GridState;
            if (state != null)
            {
                return state.AddData(rows);
            }
            Grid grid = applet.FindControl(gridId) as Grid;
            return grid == null ? Result.Success : grid.AddData(rows);
        }
    }
}
