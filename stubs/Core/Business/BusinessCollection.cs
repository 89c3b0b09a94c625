// Stand-in for the platform: the business-collection base (loads items by operatives, saves them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    public interface IBusinessCollection<T> : IBusinessObject, IEnumerable<T> where T : class
    {
        Result Load(DBOperativeCollection tables, DBOperativeCollection where);
        Result Load(DBOperativeCollection tables, DBOperativeCollection where, DBOperativeCollection orderBy);
        int Count { get; }
        Result Add(T item);
        Result Remove(T item);
        Result FindByKey(object key, ref T found);
    }

    // T is the item interface (e.g. IInspection); items are made with ServerApplication.NewComponent<T>.
    // [Column("COL")] properties declared on the collection class are filters: a set value (non-blank
    // string, number above 0, date set, enum non-zero) adds COL = value to every Load.
    public abstract class BusinessCollection<T> : BusinessObject, IBusinessCollection<T>, ICollectionLoader where T : class
    {
        readonly List<T> items = new List<T>();
        DBOperativeCollection lastTables, lastWhere, lastOrder;
        string parentColumn;            // child collection: its column holding the parent's key
        Func<object> parentKey;

        public ClassMap ItemMap { get { return ClassMap.For(typeof(T)); } }

        public int Count { get { return items.Count; } }

        public override object KeyValue { get { return null; } set { } }

        // Reloads with the criteria of the previous Load (and the filter properties; a child collection:
        // the rows of its parent).
        public override Result Load() { return LoadRows(lastTables, lastWhere, lastOrder); }
        public override Result Load(DBOperativeCollection where) { return LoadRows(null, where, null); }
        public Result Load(DBOperativeCollection tables, DBOperativeCollection where) { return LoadRows(tables, where, null); }
        public Result Load(DBOperativeCollection tables, DBOperativeCollection where, DBOperativeCollection orderBy) { return LoadRows(tables, where, orderBy); }

        public override Result LoadByKey() { return Load(); }
        public override Result LoadByID() { return Load(); }

        void ICollectionLoader.SetParent(string column, Func<object> key) { parentColumn = column; parentKey = key; }

        Result ICollectionLoader.SaveWithColumn(string column, object value)
        {
            foreach (T item in items)
            {
                var bo = item as BusinessObject;
                if (bo != null) bo.SetColumnValue(column, value);
            }
            return Save();
        }

        // Rows of the item table matching the operatives (one item per key), NoDataFound when none.
        protected Result LoadRows(DBOperativeCollection tables, DBOperativeCollection where, DBOperativeCollection orderBy)
        {
            lastTables = tables; lastWhere = where; lastOrder = orderBy;
            IDOpColumn parent = null;
            if (parentColumn != null)
            {
                object key = parentKey();
                if (!IsKeySet(key)) { items.Clear(); return Result.NoDataFound; }
                parent = new IDOpColumn(parentColumn, ComparisonOperator.Equal, key);
            }
            try
            {
                ClassMap im = ItemMap;
                var q = new SqlQuery(typeof(T).Namespace, im);
                q.SelectRootColumns();
                q.AddTables(tables);
                q.AddWhere(where);
                if (parent != null) q.AddWhere(parent);
                foreach (MemberMap m in Map.Members)
                {
                    if (m.Kind != MemberKind.Column) continue;
                    object v = m.Property.GetValue(this, null);
                    if (v is DateTime ? (DateTime)v != DateTime.MinValue : IsKeySet(v))
                        q.AddWhere(new IDOpColumn(m.Column, ComparisonOperator.Equal, v));
                }
                if (orderBy != null && orderBy.Count > 0) foreach (DBOperative op in orderBy) q.AddOrderBy(op);
                else if (im.Key != null) q.AddOrderByColumn(im.Key.Column);
                DataTable dt = q.Run();
                items.Clear();
                var seen = new HashSet<string>();
                foreach (DataRow row in dt.Rows)
                {
                    if (im.Key != null && dt.Columns.Contains(im.Key.Column) && !seen.Add(Converter.CastToString(row[im.Key.Column]))) continue;
                    T item = ServerApplication.NewComponent<T>(CurrentUser);
                    var bo = item as BusinessObject;
                    if (bo != null) bo.Fill(row);
                    items.Add(item);
                }
                IsLoaded = true;
                return items.Count == 0 ? Result.NoDataFound : Result.Success;
            }
            catch (Exception ex)
            {
                return new Result(this, (long)BaseErrors.FAILED_OPERATION, ResultSeverity.Error, "Load of " + GetType().Name + " failed: " + ex.Message);
            }
        }

        public Result Add(T item)
        {
            if (item == null) return Result.Failure("Cannot add null to " + GetType().Name + ".");
            var owned = item as IHasUser;
            if (owned != null && owned.CurrentUser == null) owned.CurrentUser = CurrentUser;
            items.Add(item);
            return Result.Success;
        }

        public Result Remove(T item)
        {
            items.Remove(item);
            return Result.Success;
        }

        // The item whose key equals key (compared as text), else found = null and NoDataFound.
        public Result FindByKey(object key, ref T found)
        {
            found = null;
            string k = Converter.CastToString(key).Trim();
            foreach (T item in items)
            {
                var bo = item as IBusinessObject;
                if (bo != null && Converter.CastToString(bo.KeyValue).Trim() == k) { found = item; return Result.Success; }
            }
            return Result.NoDataFound;
        }

        // Empties the list (the rows stay in the database).
        public override Result Clear()
        {
            items.Clear();
            return Result.Success;
        }

        public override Result Save()
        {
            Result r = Result.Success;
            foreach (T item in items.ToArray())
            {
                var bo = item as IBusinessObject;
                if (bo != null) r += bo.Save();
            }
            return r;
        }

        // Deletes every item's row.
        public override Result Delete()
        {
            Result r = Result.Success;
            foreach (T item in items.ToArray())
            {
                var bo = item as IBusinessObject;
                if (bo != null) r += bo.Delete();
            }
            return r;
        }

        public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)items.ToArray()).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
