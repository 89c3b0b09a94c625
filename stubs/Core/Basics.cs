// Stand-in for the platform: Welririx.Core basics (Result, severities, error codes, null defaults, Converter, EventDelegate).
using System;
using System.Globalization;

namespace Welririx.Core
{
    public enum ResultSeverity { Success, Information, Warning, Error, NoDataFound }

    public enum BaseErrors : long
    {
        FAILED_OPERATION = 1000,
        INVALID_TABLE_OR_GRID = 1001,
        COMPONENT_NOT_FOUND = 1002,
        ACCESS_PATH_NOT_DEFINED = 1003,
        EVENT_HANDLER_NOT_FOUND = 1004,
        MESSAGE_NOT_FOUND = 1006,
    }

    public delegate Result EventDelegate(params object[] info);

    // Components that take the signed-in user (business objects, set by ServerApplication.NewComponent).
    public interface IHasUser
    {
        AccessControl.IAccessUser CurrentUser { get; set; }
    }

    public class Result
    {
        public long Code { get; set; }
        public ResultSeverity Severity { get; set; }
        public string Message { get; set; }
        public string Description { get { return Message; } set { Message = value; } }
        public Exception Exception { get; set; }
        public object Owner { get; set; }

        public Result() { Severity = ResultSeverity.Success; Message = ""; }
        public Result(long code, ResultSeverity severity, string message) : this(null, code, severity, message) { }
        public Result(long code, ResultSeverity severity, string message, Exception ex) : this(null, code, severity, message) { Exception = ex; }
        public Result(object owner, long code, ResultSeverity severity, string message)
        {
            Owner = owner; Code = code; Severity = severity; Message = message ?? "";
        }

        public static Result Success { get { return new Result(); } }
        public static Result NoDataFound { get { return new Result(0, ResultSeverity.NoDataFound, "No data found."); } }

        public static Result Failure(string message) { return new Result((long)BaseErrors.FAILED_OPERATION, ResultSeverity.Error, message); }
        public static Result FromException(Exception ex) { return new Result((long)BaseErrors.FAILED_OPERATION, ResultSeverity.Error, ex.Message, ex); }

        public bool IsSuccess { get { return Severity != ResultSeverity.Error; } }
        public bool HasFailed { get { return Severity == ResultSeverity.Error; } }
        public bool IsNoDataFound { get { return Severity == ResultSeverity.NoDataFound; } }

        static int Rank(ResultSeverity s)
        {
            switch (s)
            {
                case ResultSeverity.Error: return 4;
                case ResultSeverity.NoDataFound: return 3;
                case ResultSeverity.Warning: return 2;
                case ResultSeverity.Information: return 1;
                default: return 0;
            }
        }

        // Worst severity wins (its code and exception are kept); messages are joined.
        public static Result operator +(Result a, Result b)
        {
            if (a == null) return b ?? Success;
            if (b == null) return a;
            Result worse = Rank(b.Severity) > Rank(a.Severity) ? b : a;
            string msg = string.IsNullOrEmpty(a.Message) ? b.Message
                : string.IsNullOrEmpty(b.Message) || a.Message == b.Message ? a.Message
                : a.Message + "\n" + b.Message;
            return new Result(worse.Owner, worse.Code, worse.Severity, msg) { Exception = worse.Exception ?? a.Exception ?? b.Exception };
        }

        public override string ToString() { return Severity + (Code != 0 ? " " + Code : "") + (string.IsNullOrEmpty(Message) ? "" : ": " + Message); }
    }

    public static class NullDefault
    {
        public static readonly string StringDefault = "";
        public static readonly DateTime DateTimeDefault = DateTime.MinValue;
        public static readonly int IntDefault = 0;
    }

    public static class Converter
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        static readonly string[] DateFormats = { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF" };

        static bool IsNull(object v) { return v == null || v is DBNull; }

        public static string CastToString(object value)
        {
            if (IsNull(value)) return NullDefault.StringDefault;
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static int CastToInt(object value)
        {
            if (IsNull(value)) return NullDefault.IntDefault;
            if (value is bool) return (bool)value ? 1 : 0;
            if (value is Enum) return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            string s = value as string;
            if (s != null)
            {
                s = s.Trim();
                if (s.Length == 0) return NullDefault.IntDefault;
                int i; double d;
                if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (int)d;
                bool b;
                if (bool.TryParse(s, out b)) return b ? 1 : 0;
                return NullDefault.IntDefault;
            }
            try { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
            catch (Exception) { return NullDefault.IntDefault; }
        }

        static long CastToLong(object value)
        {
            if (IsNull(value)) return 0;
            string s = value as string;
            if (s != null)
            {
                long l;
                return long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : CastToInt(s);
            }
            if (value is bool) return (bool)value ? 1 : 0;
            try { return Convert.ToInt64(value, CultureInfo.InvariantCulture); }
            catch (Exception) { return 0; }
        }

        public static bool CastToBool(object value)
        {
            if (IsNull(value)) return false;
            if (value is bool) return (bool)value;
            string s = value as string;
            if (s != null)
            {
                s = s.Trim().ToLowerInvariant();
                if (s == "true" || s == "y" || s == "yes" || s == "on" || s == "checked") return true;
                if (s == "false" || s == "n" || s == "no" || s == "off" || s == "") return false;
                double d;
                return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
            }
            try { return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0; }
            catch (Exception) { return false; }
        }

        public static DateTime CastToDateTime(object value)
        {
            if (IsNull(value)) return NullDefault.DateTimeDefault;
            if (value is DateTime) return (DateTime)value;
            string s = value as string;
            if (s != null)
            {
                s = s.Trim();
                if (s.Length == 0) return NullDefault.DateTimeDefault;
                DateTime d;
                if (DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
                if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
                if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)) return d;
                return NullDefault.DateTimeDefault;
            }
            try { return Convert.ToDateTime(value, CultureInfo.InvariantCulture); }
            catch (Exception) { return NullDefault.DateTimeDefault; }
        }

        public static double CastToDouble(object value)
        {
            if (IsNull(value)) return 0;
            if (value is bool) return (bool)value ? 1 : 0;
            string s = value as string;
            if (s != null)
            {
                double d;
                return double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
            try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); }
            catch (Exception) { return 0; }
        }

        static decimal CastToDecimal(object value)
        {
            if (IsNull(value)) return 0;
            if (value is bool) return (bool)value ? 1 : 0;
            string s = value as string;
            if (s != null)
            {
                decimal d;
                return decimal.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
            try { return Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
            catch (Exception) { return 0; }
        }

        // Converts a value to the given type (used for property setting from strings and database values).
        public static object CastTo(object value, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (IsNull(value)) return t.IsValueType && Nullable.GetUnderlyingType(type) == null ? DefaultOf(t) : null;
            if (t.IsInstanceOfType(value)) return value;
            if (t == typeof(string)) return CastToString(value);
            if (t == typeof(int)) return CastToInt(value);
            if (t == typeof(long)) return CastToLong(value);
            if (t == typeof(short)) return (short)CastToInt(value);
            if (t == typeof(bool)) return CastToBool(value);
            if (t == typeof(DateTime)) return CastToDateTime(value);
            if (t == typeof(double)) return CastToDouble(value);
            if (t == typeof(float)) return (float)CastToDouble(value);
            if (t == typeof(decimal)) return CastToDecimal(value);
            if (t.IsEnum)
            {
                string s = value as string;
                int i;
                if (s != null && !int.TryParse(s.Trim(), out i)) return Enum.Parse(t, s.Trim(), true);
                return Enum.ToObject(t, CastToInt(value));
            }
            return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }

        static object DefaultOf(Type t)
        {
            if (t == typeof(DateTime)) return NullDefault.DateTimeDefault;
            return Activator.CreateInstance(t);
        }
    }
}
