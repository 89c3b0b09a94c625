// Stand-in for the platform: the result containers of data-layer selects (a DataSet / DataTable pair).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Welririx.Core.Data.Paging
{
    // A DataTable: rows enumerate as DataRow and dr["COLUMN"] works.
    public class DataTablePager : DataTable
    {
        public DataTablePager() { }
        public DataTablePager(string tableName) : base(tableName) { }

        // A DataTablePager holding the columns and rows of the given table.
        public static DataTablePager From(DataTable source)
        {
            var t = new DataTablePager(source.TableName);
            foreach (DataColumn c in source.Columns) t.Columns.Add(c.ColumnName, c.DataType);
            t.BeginLoadData();
            foreach (DataRow r in source.Rows) t.Rows.Add(r.ItemArray);
            t.EndLoadData();
            t.AcceptChanges();
            return t;
        }

        protected override DataTable CreateInstance() { return new DataTablePager(); }
    }

    public class DataTablePagerCollection : IEnumerable<DataTablePager>
    {
        readonly DataSetPager owner;
        readonly List<DataTablePager> list = new List<DataTablePager>();
        internal DataTablePagerCollection(DataSetPager owner) { this.owner = owner; }

        public int Count { get { return list.Count; } }
        public DataTablePager this[int index] { get { return list[index]; } }

        public void Add(DataTablePager table)
        {
            if (string.IsNullOrEmpty(table.TableName)) table.TableName = "Table" + (list.Count == 0 ? "" : list.Count.ToString());
            list.Add(table);
            ((DataSet)owner).Tables.Add(table);
        }

        public IEnumerator<DataTablePager> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    // A DataSet whose Tables are DataTablePagers (ds.Tables[0] is a DataTablePager without a cast).
    public class DataSetPager : DataSet
    {
        readonly DataTablePagerCollection tables;
        public DataSetPager() { tables = new DataTablePagerCollection(this); }
        public DataSetPager(DataTablePager table) : this() { tables.Add(table); }
        public new DataTablePagerCollection Tables { get { return tables; } }
    }
}
