// Stand-in for the platform: turns operatives into one SELECT with parameters over SQLite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
    // One query rooted at a business class's table. The root table's alias is its own name (free-form SQL
    // such as "PROJINSP.RESULT = 'X'" works); joined tables are J1, J2, ... (LEFT JOINs).
    public class SqlQuery
    {
        readonly string family;
        readonly Dictionary<string, string> aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> joins = new List<string>();
        readonly List<string> extraTables = new List<string>();
        readonly List<object> pars = new List<object>();
        readonly List<string> selects = new List<string>();
        readonly HashSet<string> selectNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> orders = new List<string>();
        string where = "";

        public ClassMap Root { get; private set; }
        public string RootAlias { get { return Root.Table; } }

        public SqlQuery(string family, ClassMap root)
        {
            if (root == null || string.IsNullOrEmpty(root.Table))
                throw new ArgumentException("Business class " + (root == null ? "(none)" : root.Type.FullName) + " has no [Table].");
            this.family = family;
            Root = root;
        }

        // The root class of the first common ID / table among the operative lists (null when none names one).
        public static ClassMap FindRoot(params DBOperativeCollection[] lists)
        {
            foreach (DBOperativeCollection list in lists)
            {
                if (list == null) continue;
                foreach (DBOperative op in list)
                {
                    var c = op as IDOperativeByCommonID;
                    if (c != null) return CommonId.Resolve(c.Family, c.CommonID).Root;
                    var n = op as IDOpNestCollection;
                    if (n != null) { ClassMap r = FindRoot(n.Operatives); if (r != null) return r; }
                }
            }
            return null;
        }

        public static string FamilyOf(params DBOperativeCollection[] lists)
        {
            foreach (DBOperativeCollection list in lists)
                if (list != null)
                    foreach (DBOperative op in list)
                    {
                        var c = op as IDOperativeByCommonID;
                        if (c != null) return c.Family;
                        var t = op as IDOperative;
                        if (t != null) return t.Family;
                    }
            return null;
        }

        ResolvedCommonId Resolve(string fam, string commonId)
        {
            ResolvedCommonId r = CommonId.Resolve(fam ?? family, commonId);
            if (r.Root.Type != Root.Type && r.Root.Table != Root.Table)
                throw new ArgumentException("Common ID " + commonId + " does not start at " + Root.Type.Name + ", the root of this query.");
            return r;
        }

        // Alias of the table reached after the first `count` steps (joins added as needed).
        string AliasAfter(ResolvedCommonId r, int count)
        {
            string alias = RootAlias;
            for (int i = 0; i < count; i++)
            {
                CommonIdStep s = r.Steps[i];
                if (s.Member.Kind == MemberKind.Column) throw new ArgumentException("'" + s.Prefix + "' is a value, not an object.");
                string known;
                if (aliases.TryGetValue(s.Prefix, out known)) { alias = known; continue; }
                ClassMap to = s.To;
                if (to == null || string.IsNullOrEmpty(to.Table) || to.Key == null)
                    throw new ArgumentException("'" + s.Prefix + "' leads to " + s.Member.TargetType + ", which has no [Table] or key column.");
                string next = "J" + (joins.Count + 1);
                if (s.Member.Kind == MemberKind.Reference)
                    joins.Add("LEFT JOIN " + to.Table + " " + next + " ON " + alias + "." + s.Member.Column + " = " + next + "." + to.Key.Column);
                else
                {
                    if (s.From.Key == null) throw new ArgumentException(s.From.Type.Name + " has no key column for its children.");
                    joins.Add("LEFT JOIN " + to.Table + " " + next + " ON " + next + "." + s.Member.Column + " = " + alias + "." + s.From.Key.Column);
                }
                aliases[s.Prefix] = next;
                alias = next;
            }
            return alias;
        }

        // alias.COLUMN of the common ID's physical leaf.
        public string ColumnOf(string fam, string commonId)
        {
            return ColumnOf(Resolve(fam, commonId));
        }

        string ColumnOf(ResolvedCommonId r)
        {
            if (r.Leaf == null) return RootAlias + "." + r.Column;
            bool into = r.Leaf.Member.Kind == MemberKind.Children;
            string alias = AliasAfter(r, into ? r.Steps.Count : r.Steps.Count - 1);
            return alias + "." + r.Column;
        }

        // Joins every table on the path (a path ending at an object joins that object's table too).
        public void AddPath(string fam, string commonId)
        {
            ResolvedCommonId r = Resolve(fam, commonId);
            int n = r.Steps.Count;
            if (n > 0 && r.Leaf.Member.Kind == MemberKind.Column) n--;
            AliasAfter(r, n);
        }

        public void AddTable(string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName)) return;
            tableName = tableName.Trim();
            if (string.Equals(tableName, Root.Table, StringComparison.OrdinalIgnoreCase)) return;
            foreach (string t in extraTables) if (string.Equals(t, tableName, StringComparison.OrdinalIgnoreCase)) return;
            extraTables.Add(tableName);
        }

        // Tables / paths from a "tables" operative list.
        public void AddTables(DBOperativeCollection ops)
        {
            if (ops == null) return;
            foreach (DBOperative op in ops)
            {
                if (op is IDOperative) AddTable(((IDOperative)op).TableName);
                else if (op is IDOperativeByCommonID) AddPath(((IDOperativeByCommonID)op).Family, ((IDOperativeByCommonID)op).CommonID);
            }
        }

        public void SelectRootColumns() { selects.Add(RootAlias + ".*"); }

        // A select column named by its Alias, else by the leaf's column name (a repeat gets "_2", "_3").
        public void AddSelect(DBOperative op)
        {
            var c = op as IDOperativeByCommonID;
            if (c != null)
            {
                ResolvedCommonId r = Resolve(c.Family, c.CommonID);
                string name = string.IsNullOrEmpty(c.Alias) ? r.Column : c.Alias;
                string unique = name;
                for (int k = 2; selectNames.Contains(unique); k++) unique = name + "_" + k;
                selectNames.Add(unique);
                selects.Add(ColumnOf(r) + " AS \"" + unique + "\"");
            }
            else if (op is IDOpFreeForm) selects.Add(((IDOpFreeForm)op).Sql);
            else if (op is IDOperative) AddTable(((IDOperative)op).TableName);
        }

        public void AddOrderBy(DBOperative op)
        {
            var c = op as IDOperativeByCommonID;
            if (c != null) orders.Add(ColumnOf(c.Family, c.CommonID));
            else if (op is IDOpFreeForm) orders.Add(((IDOpFreeForm)op).Sql);
            else if (op is IDOpColumn) orders.Add(RootAlias + "." + ((IDOpColumn)op).Column);
        }

        public void AddOrderByColumn(string column) { orders.Add(RootAlias + "." + column); }

        // Adds conditions (joined to the ones already there with And).
        public void AddWhere(DBOperativeCollection ops)
        {
            if (ops == null) return;
            string w = RenderList(ops, Concatinator.And);
            if (w.Length == 0) return;
            where = where.Length == 0 ? w : "(" + where + ") AND (" + w + ")";
        }

        public void AddWhere(DBOperative op) { AddWhere(new DBOperativeCollection { op }); }

        string RenderList(DBOperativeCollection ops, Concatinator joiner)
        {
            var sb = new StringBuilder();
            foreach (DBOperative op in ops)
            {
                Concatinator join = joiner;
                string text = Render(op, ref join);
                if (string.IsNullOrEmpty(text)) continue;
                if (sb.Length == 0) sb.Append("(" + text + ")");
                else
                {
                    string before = sb.ToString();
                    sb.Clear();
                    sb.Append(IDOpNestCollection.IsOr(join) ? before + " OR (" + text + ")" : before + " AND (" + text + ")");
                    if (IDOpNestCollection.IsOr(join) && !IDOpNestCollection.IsOr(joiner)) { string s = sb.ToString(); sb.Clear(); sb.Append("(" + s + ")"); }
                }
            }
            return sb.ToString();
        }

        string Render(DBOperative op, ref Concatinator join)
        {
            if (op == null) return null;
            if (op is IDOperative) { AddTable(((IDOperative)op).TableName); return null; }
            if (op is IDOpFreeForm) { string s = ((IDOpFreeForm)op).Sql; return s == null || s.Trim().Length == 0 ? null : s.Trim(); }
            var n = op as IDOpNestCollection;
            if (n != null)
            {
                if (IDOpNestCollection.IsOr(n.Outer)) join = n.Outer;
                return RenderList(n.Operatives, n.Inner);
            }
            var col = op as IDOpColumn;
            if (col != null) return Condition(RootAlias + "." + col.Column, col.Operator, true, col.Value, null);
            var c = op as IDOperativeByCommonID;
            if (c != null)
            {
                ResolvedCommonId r = Resolve(c.Family, c.CommonID);
                return Condition(ColumnOf(r), c.Operator, c.HasOperator, c.Value, r.ValueType);
            }
            return null;
        }

        static bool IsNullWord(object v) { return v is string && string.Equals(((string)v).Trim(), "null", StringComparison.OrdinalIgnoreCase); }
        static bool IsBlank(object v) { return v is string && ((string)v).Trim().Length == 0; }

        string Condition(string expr, ComparisonOperator op, bool hasOp, object value, Type valueType)
        {
            if (!hasOp) return null;
            switch (op)
            {
                case ComparisonOperator.IsNull:
                case ComparisonOperator.eIsNull:
                    return expr + " IS NULL";
                case ComparisonOperator.IsNotNull:
                case ComparisonOperator.eIsNotNull:
                    return expr + " IS NOT NULL";
                case ComparisonOperator.IsNot:
                case ComparisonOperator.NotEqual:
                case ComparisonOperator.eNotEquals:
                    if (value == null || IsNullWord(value)) return expr + " IS NOT NULL";
                    if (IsBlank(value)) return "IFNULL(TRIM(" + expr + "), '') <> ''";
                    return expr + " <> " + Param(value, valueType);
                case ComparisonOperator.Equal:
                case ComparisonOperator.Equals:
                case ComparisonOperator.EqualTo:
                case ComparisonOperator.IsEqualTo:
                case ComparisonOperator.eEquals:
                    if (value == null) return expr + " IS NULL";
                    // A blank string matches ' ', '' and NULL alike (unset string references are stored as ' ').
                    if (IsBlank(value)) return "IFNULL(TRIM(" + expr + "), '') = ''";
                    return expr + " = " + Param(value, valueType);
                case ComparisonOperator.LessThan:
                case ComparisonOperator.eLessThan:
                    return expr + " < " + Param(value, valueType);
                case ComparisonOperator.LessThanOrEqual:
                case ComparisonOperator.eLessThanEquals:
                    return expr + " <= " + Param(value, valueType);
                case ComparisonOperator.GreaterThan:
                case ComparisonOperator.eGreaterThan:
                    return expr + " > " + Param(value, valueType);
                case ComparisonOperator.GreaterThanOrEqual:
                case ComparisonOperator.eGreaterThanEquals:
                    return expr + " >= " + Param(value, valueType);
                case ComparisonOperator.Like:
                case ComparisonOperator.eLike:
                    return expr + " LIKE " + Param(Converter.CastToString(value).Replace('*', '%'), null);
                case ComparisonOperator.BeginsWith:
                case ComparisonOperator.eStartsWith:
                    return expr + " LIKE " + Param(Converter.CastToString(value).Replace('*', '%') + "%", null);
                case ComparisonOperator.InList:
                case ComparisonOperator.eInList:
                    {
                        var list = value as IEnumerable;
                        if (value == null || value is string || list == null) return expr + " = " + Param(value, valueType);
                        var names = new List<string>();
                        foreach (object v in list) names.Add(Param(v, valueType));
                        return names.Count == 0 ? "1 = 0" : expr + " IN (" + string.Join(", ", names) + ")";
                    }
                case ComparisonOperator.NotInList:
                    {
                        var names = new List<string>();
                        foreach (object v in (IEnumerable)value) names.Add(Param(v, valueType));
                        return names.Count == 0 ? "1 = 1" : expr + " NOT IN (" + string.Join(", ", names) + ")";
                    }
            }
            throw new ArgumentException("Unsupported operator " + op);
        }

        // Adds a parameter; strings are converted to the column's type (numbers, dates, booleans).
        public string Param(object value, Type valueType)
        {
            object v = value;
            if (v is IBusinessObject) v = ((IBusinessObject)v).KeyValue;
            Type t = valueType == null ? null : (Nullable.GetUnderlyingType(valueType) ?? valueType);
            if (v is string && t != null && t != typeof(string) && t != typeof(object))
            {
                string s = ((string)v).Trim();
                if (t == typeof(int) || t == typeof(long) || t == typeof(short))
                {
                    long l;
                    if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) v = l;
                }
                else if (t == typeof(double) || t == typeof(decimal) || t == typeof(float))
                {
                    double d;
                    if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) v = d;
                }
                else if (t == typeof(DateTime))
                {
                    DateTime d = Converter.CastToDateTime(s);
                    if (d != DateTime.MinValue) v = d;
                }
                else if (t == typeof(bool)) v = Converter.CastToBool(s);
                else if (t.IsEnum) { try { v = Convert.ToInt32(Converter.CastTo(s, t)); } catch (Exception) { } }
            }
            string name = "@p" + (pars.Count / 2);
            pars.Add(name);
            pars.Add(v);
            return name;
        }

        public string Sql
        {
            get
            {
                var sb = new StringBuilder("SELECT ");
                sb.Append(selects.Count == 0 ? RootAlias + ".*" : string.Join(", ", selects));
                sb.Append(" FROM ").Append(Root.Table);
                foreach (string j in joins) sb.Append(" ").Append(j);
                foreach (string t in extraTables) sb.Append(", ").Append(t);
                if (where.Length > 0) sb.Append(" WHERE ").Append(where);
                if (orders.Count > 0) sb.Append(" ORDER BY ").Append(string.Join(", ", orders));
                return sb.ToString();
            }
        }

        public object[] Parameters { get { return pars.ToArray(); } }

        public DataTable Run() { return Db.Query(Sql, Parameters); }

        public override string ToString() { return Sql; }
    }
}
