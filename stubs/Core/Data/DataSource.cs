// Stand-in for the platform: schema loader, data source and SQL builder over common IDs.
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data
{
    // The tables a select covers: a root business class and the common-ID paths whose tables are joined.
    public class CDBSchema
    {
        public string Family { get; set; }
        public ClassMap Root { get; set; }
        public List<KeyValuePair<string, string>> Paths { get; private set; }   // (family, common ID)
        public CDBSchema() { Paths = new List<KeyValuePair<string, string>>(); }
    }

    public class SchemaLoader
    {
        public SchemaLoader(Provider provider) { Provider = provider; }
        public Provider Provider { get; private set; }

        // A new schema rooted at the common ID's first class, joining the tables along the path.
        public Result GenerateSchemaByCommonID(string family, string commonId, ref CDBSchema schema)
        {
            schema = null;
            return AddToSchemaByCommonID(family, commonId, ref schema);
        }

        // Adds the path's tables to the schema (a null schema is created).
        public Result AddToSchemaByCommonID(string family, string commonId, ref CDBSchema schema)
        {
            ResolvedCommonId r;
            try { r = CommonId.Resolve(family, commonId); }
            catch (ArgumentException ex) { return new Result(this, (long)BaseErrors.FAILED_OPERATION, ResultSeverity.Error, ex.Message); }
            if (schema == null) schema = new CDBSchema { Family = family, Root = r.Root };
            else if (schema.Root == null) { schema.Root = r.Root; schema.Family = family; }
            else if (schema.Root.Type != r.Root.Type)
                return new Result(this, (long)BaseErrors.FAILED_OPERATION, ResultSeverity.Error, "Common ID " + commonId + " does not start at " + schema.Root.Type.Name + ".");
            schema.Paths.Add(new KeyValuePair<string, string>(family, commonId));
            return Result.Success;
        }
    }

    public class DataSource
    {
        public CDBSchema Schema { get; private set; }
        public Provider Provider { get; private set; }

        public Result Init(CDBSchema schema, Provider provider)
        {
            Schema = schema; Provider = provider;
            return Result.Success;
        }

        // One flat table: the select columns (named by Alias or leaf column), rows matching where, sorted by orderBy.
        public Result Select_AsSingleTable(DBOperativeCollection select, DBOperativeCollection where, DBOperativeCollection orderBy, ref DataSetPager ds)
        {
            try
            {
                ClassMap root = Schema != null && Schema.Root != null ? Schema.Root : SqlQuery.FindRoot(select, where, orderBy);
                if (root == null) return Result.Failure("The select names no business class.");
                string family = Schema != null && Schema.Family != null ? Schema.Family : SqlQuery.FamilyOf(select, where, orderBy);
                var q = new SqlQuery(family, root);
                if (Schema != null) foreach (var p in Schema.Paths) q.AddPath(p.Key, p.Value);
                if (select != null) foreach (DBOperative op in select) q.AddSelect(op);
                q.AddWhere(where);
                if (orderBy != null) foreach (DBOperative op in orderBy) q.AddOrderBy(op);
                ds = new DataSetPager(DataTablePager.From(q.Run()));
                return Result.Success;
            }
            catch (Exception ex)
            {
                return new Result(this, (long)BaseErrors.FAILED_OPERATION, ResultSeverity.Error, "Select failed: " + ex.Message);
            }
        }

        public Result Select(DBOperativeCollection select, DBOperativeCollection where, DBOperativeCollection orderBy, ref DataSetPager ds)
        {
            return Select_AsSingleTable(select, where, orderBy, ref ds);
        }
    }

    // Builds one select step by step: tables, select columns, order, where operatives; ExecuteSql runs it.
    public class SqlBuilder
    {
        readonly List<KeyValuePair<string, string>> tables = new List<KeyValuePair<string, string>>();
        readonly DBOperativeCollection selects = new DBOperativeCollection();
        readonly DBOperativeCollection orders = new DBOperativeCollection();
        DBOperativeCollection wheres = new DBOperativeCollection();

        public SqlBuilder(Provider provider) { Provider = provider; }
        public Provider Provider { get; private set; }

        public void InitializeQuery()
        {
            tables.Clear(); selects.Clear(); orders.Clear(); wheres = new DBOperativeCollection();
        }

        public void SetAllWhereOperatives(DBOperativeCollection operatives)
        {
            wheres = new DBOperativeCollection(operatives ?? new DBOperativeCollection());
        }

        public void AddTableToQuery(string family, string commonId) { tables.Add(new KeyValuePair<string, string>(family, commonId)); }
        public void AddSelectColumn(string family, string commonId) { selects.Add(new IDOperativeByCommonID(family, commonId)); }
        public void AddOrderBy(string family, string commonId) { orders.Add(new IDOperativeByCommonID(family, commonId)); }

        public Result ExecuteSql(out DataSetPager ds)
        {
            ds = new DataSetPager(new DataTablePager());
            try
            {
                var paths = new DBOperativeCollection();
                foreach (var t in tables) paths.Add(new IDOperativeByCommonID(t.Key, t.Value));
                ClassMap root = SqlQuery.FindRoot(paths, selects, wheres, orders);
                if (root == null) return Result.Failure("The query names no business class.");
                var q = new SqlQuery(SqlQuery.FamilyOf(paths, selects, wheres, orders), root);
                q.AddTables(paths);
                foreach (DBOperative op in selects) q.AddSelect(op);
                q.AddWhere(wheres);
                foreach (DBOperative op in orders) q.AddOrderBy(op);
                ds = new DataSetPager(DataTablePager.From(q.Run()));
                return Result.Success;
            }
            catch (Exception ex)
            {
                return new Result(this, (long)BaseErrors.FAILED_OPERATION, ResultSeverity.Error, "Query failed: " + ex.Message);
            }
        }
    }
}
