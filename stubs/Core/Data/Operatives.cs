// Stand-in for the platform: query operatives (common-ID conditions, tables, free-form SQL, nested groups).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Welririx.Core.Data
{
    // Both naming styles the callers use. "null" as value with IsNull/IsNot means IS NULL / IS NOT NULL.
    public enum ComparisonOperator
    {
        Equal, Equals, EqualTo, IsEqualTo, eEquals,
        NotEqual, IsNot, eNotEquals,
        LessThan, eLessThan, LessThanOrEqual, eLessThanEquals,
        GreaterThan, eGreaterThan, GreaterThanOrEqual, eGreaterThanEquals,
        Like, eLike, BeginsWith, eStartsWith,
        InList, eInList, NotInList,
        IsNull, eIsNull, IsNotNull, eIsNotNull
    }

    // How conditions are joined. Nil / eEnd mean "none given".
    public enum Concatinator { And, Or, OR, Nil, eOr, eEnd }

    public abstract class DBOperative
    {
        public virtual object Value { get { return null; } set { } }
    }

    // A path over business classes, e.g. ("CDR.Project", "Inspection.ProjectApplication.ApplicationNumber"):
    // a select / order-by column (no operator) or a condition (operator and value).
    public class IDOperativeByCommonID : DBOperative
    {
        public IDOperativeByCommonID(string family, string commonId) { Family = family; CommonID = commonId; }
        public IDOperativeByCommonID(string family, string commonId, ComparisonOperator op) : this(family, commonId)
        {
            Operator = op; HasOperator = true;
        }
        public IDOperativeByCommonID(string family, string commonId, ComparisonOperator op, object value) : this(family, commonId, op)
        {
            Value = value;
        }

        public string Family { get; set; }
        public string CommonID { get; set; }
        public string QualifiedCommonID { get { return CommonID; } set { CommonID = value; } }
        public ComparisonOperator Operator { get; set; }
        public bool HasOperator { get; set; }
        public override object Value { get; set; }
        public string Alias { get; set; }        // result column name (select); default: the leaf's column name
        public override string ToString() { return Family + ":" + CommonID + (HasOperator ? " " + Operator + " " + Value : ""); }
    }

    // Adds a table to the FROM list (the root table itself adds nothing).
    public class IDOperative : DBOperative
    {
        public IDOperative(string family, string tableName) { Family = family; TableName = tableName; }
        public string Family { get; set; }
        public string TableName { get; set; }
        public override object Value { get { return TableName; } set { } }
    }

    // SQL text pasted into the where clause as given (the root table's alias is its table name).
    public class IDOpFreeForm : DBOperative
    {
        public IDOpFreeForm(string sql) { Sql = sql; }
        public string Sql { get; set; }
        public override object Value { get { return Sql; } set { } }
    }

    // A parenthesized group of conditions. Arguments (inner, a, b):
    //  - when b is Nil/eEnd: a joins the items inside, the group joins the rest with And  (OR, Nil) / (eOr, eEnd);
    //  - otherwise a joins the group to the rest and b joins the items inside              (And, Or).
    public class IDOpNestCollection : DBOperative
    {
        public IDOpNestCollection(DBOperativeCollection operatives, Concatinator a, Concatinator b)
        {
            Operatives = operatives ?? new DBOperativeCollection();
            if (b == Concatinator.Nil || b == Concatinator.eEnd) { Inner = a; Outer = Concatinator.And; }
            else { Outer = a; Inner = b; }
        }
        public DBOperativeCollection Operatives { get; private set; }
        public Concatinator Inner { get; set; }
        public Concatinator Outer { get; set; }

        public static bool IsOr(Concatinator c) { return c == Concatinator.Or || c == Concatinator.OR || c == Concatinator.eOr; }
    }

    // A condition on a column of the root table (used for child collections and collection filter properties).
    public class IDOpColumn : DBOperative
    {
        public IDOpColumn(string column, ComparisonOperator op, object value) { Column = column; Operator = op; Value = value; }
        public string Column { get; set; }
        public ComparisonOperator Operator { get; set; }
        public override object Value { get; set; }
    }

    public class DBOperativeCollection : List<DBOperative>
    {
        public DBOperativeCollection() { }
        public DBOperativeCollection(IEnumerable<DBOperative> items) : base(items) { }

        // x => x.A.B > value, x => x.A.B == null, && and || of those. T's class name (interface without the I)
        // is the root of the common ID; the family is T's namespace.
        public void Add<T>(Expression<Func<T, bool>> condition)
        {
            Add(ExpressionOperatives.Translate(typeof(T), condition.Body));
        }
    }

    static class ExpressionOperatives
    {
        public static DBOperative Translate(Type root, Expression e)
        {
            e = Strip(e);
            var b = e as BinaryExpression;
            if (b != null && (b.NodeType == ExpressionType.AndAlso || b.NodeType == ExpressionType.OrElse))
            {
                var inner = new DBOperativeCollection();
                inner.Add(Translate(root, b.Left));
                inner.Add(Translate(root, b.Right));
                return new IDOpNestCollection(inner, b.NodeType == ExpressionType.OrElse ? Concatinator.Or : Concatinator.And, Concatinator.Nil);
            }
            var k = e as ConstantExpression;
            if (k != null && k.Value is bool) return new IDOpFreeForm((bool)k.Value ? "1 = 1" : "1 = 0");
            if (b == null) throw new NotSupportedException("Unsupported condition: " + e);
            string path = PathOf(b.Left);
            object value;
            ComparisonOperator op = OperatorOf(b.NodeType);
            if (path == null)
            {
                path = PathOf(b.Right);
                value = Evaluate(b.Left);
                op = Mirror(op);
            }
            else value = Evaluate(b.Right);
            if (path == null) throw new NotSupportedException("No member path in condition: " + e);
            string name = root.IsInterface && root.Name.StartsWith("I") ? root.Name.Substring(1) : root.Name;
            if (value == null && op == ComparisonOperator.Equal) op = ComparisonOperator.IsNull;
            else if (value == null && op == ComparisonOperator.NotEqual) op = ComparisonOperator.IsNotNull;
            return new IDOperativeByCommonID(root.Namespace, name + "." + path, op, value);
        }

        static Expression Strip(Expression e)
        {
            while (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked || e.NodeType == ExpressionType.Quote)
                e = ((UnaryExpression)e).Operand;
            return e;
        }

        // "A.B.C" for x.A.B.C on the lambda parameter, else null.
        static string PathOf(Expression e)
        {
            e = Strip(e);
            string path = null;
            while (e is MemberExpression)
            {
                var m = (MemberExpression)e;
                path = path == null ? m.Member.Name : m.Member.Name + "." + path;
                e = Strip(m.Expression);
            }
            return e is ParameterExpression ? path : null;
        }

        static object Evaluate(Expression e)
        {
            e = Strip(e);
            var c = e as ConstantExpression;
            if (c != null) return c.Value;
            return Expression.Lambda<Func<object>>(Expression.Convert(e, typeof(object))).Compile()();
        }

        static ComparisonOperator OperatorOf(ExpressionType t)
        {
            switch (t)
            {
                case ExpressionType.Equal: return ComparisonOperator.Equal;
                case ExpressionType.NotEqual: return ComparisonOperator.NotEqual;
                case ExpressionType.LessThan: return ComparisonOperator.LessThan;
                case ExpressionType.LessThanOrEqual: return ComparisonOperator.LessThanOrEqual;
                case ExpressionType.GreaterThan: return ComparisonOperator.GreaterThan;
                case ExpressionType.GreaterThanOrEqual: return ComparisonOperator.GreaterThanOrEqual;
            }
            throw new NotSupportedException("Unsupported comparison: " + t);
        }

        static ComparisonOperator Mirror(ComparisonOperator op)
        {
            switch (op)
            {
                case ComparisonOperator.LessThan: return ComparisonOperator.GreaterThan;
                case ComparisonOperator.LessThanOrEqual: return ComparisonOperator.GreaterThanOrEqual;
                case ComparisonOperator.GreaterThan: return ComparisonOperator.LessThan;
                case ComparisonOperator.GreaterThanOrEqual: return ComparisonOperator.LessThanOrEqual;
            }
            return op;
        }
    }
}
