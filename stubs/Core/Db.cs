// Stand-in for the platform: the database access (SQLite through Mono.Data.Sqlite) and the data Provider.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using Mono.Data.Sqlite;

namespace Welririx.Core.Data
{
    public static class Db
    {
        static readonly object createLock = new object();
        static readonly Regex DateText = new Regex(@"^\d{4}-\d{2}-\d{2}( \d{2}:\d{2}(:\d{2})?)?$", RegexOptions.Compiled);

        static bool InWebApp { get { return HttpRuntime.AppDomainAppId != null; } }

        // The web application's root folder, or the program's folder outside a web app.
        static string AppRoot
        {
            get { return InWebApp ? HttpRuntime.AppDomainAppPath : AppDomain.CurrentDomain.BaseDirectory; }
        }

        static string MapPath(string p)
        {
            if (p.StartsWith("~/") || p.StartsWith("~\\")) p = System.IO.Path.Combine(AppRoot, p.Substring(2));
            else if (!System.IO.Path.IsPathRooted(p)) p = System.IO.Path.Combine(AppRoot, p);
            return System.IO.Path.GetFullPath(p);
        }

        // Database file: env CDR_DB, else appSettings "Database" (default ~/App_Data/cdr.db).
        public static string Path
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("CDR_DB");
                if (string.IsNullOrEmpty(p)) p = ConfigurationManager.AppSettings["Database"];
                if (string.IsNullOrEmpty(p)) p = "~/App_Data/cdr.db";
                return MapPath(p);
            }
        }

        // Folder of schema.sql, seed.sql and messages.txt: env CDR_APPDATA, else <app root>/App_Data,
        // else the database's folder.
        internal static string AppDataFolder
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("CDR_APPDATA");
                if (!string.IsNullOrEmpty(env)) return MapPath(env);
                string root = System.IO.Path.Combine(AppRoot, "App_Data");
                if (Directory.Exists(root)) return root;
                return System.IO.Path.GetDirectoryName(Path);
            }
        }

        static string ConnectionString
        {
            get { return "Data Source=" + Path + ";Version=3;Pooling=False;Default Timeout=30"; }
        }

        // Creates the database from schema.sql then seed.sql when the file is missing.
        static void EnsureCreated()
        {
            string p = Path;
            if (File.Exists(p)) return;
            lock (createLock)
            {
                if (!File.Exists(p))
                {
                    string folder = AppDataFolder;
                    string schema = System.IO.Path.Combine(folder, "schema.sql");
                    string seed = System.IO.Path.Combine(folder, "seed.sql");
                    if (!File.Exists(schema))
                        throw new FileNotFoundException("Database " + p + " is missing and there is no schema.sql to create it from.", schema);
                    string dir = System.IO.Path.GetDirectoryName(p);
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    string tmp = p + "." + Guid.NewGuid().ToString("N") + ".creating";
                    using (var con = new SqliteConnection("Data Source=" + tmp + ";Version=3;Pooling=False"))
                    {
                        con.Open();
                        using (var tx = con.BeginTransaction())
                        {
                            RunScript(con, tx, File.ReadAllText(schema));
                            if (File.Exists(seed)) RunScript(con, tx, File.ReadAllText(seed));
                            tx.Commit();
                        }
                    }
                    // another process or AppDomain may have made it meanwhile
                    if (File.Exists(p)) File.Delete(tmp); else File.Move(tmp, p);
                }
            }
        }

        static void RunScript(SqliteConnection con, SqliteTransaction tx, string sql)
        {
            if (string.IsNullOrWhiteSpace(sql)) return;
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tx;
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        // An open connection to the database (caller disposes).
        static SqliteConnection Open()
        {
            EnsureCreated();
            var con = new SqliteConnection(ConnectionString);
            con.Open();
            return con;
        }

        // Value as stored: dates as 'yyyy-MM-dd HH:mm:ss', booleans 0/1, enums as int, null as NULL.
        public static object ToDbValue(object v)
        {
            if (v == null) return DBNull.Value;
            if (v is DateTime) return ((DateTime)v).ToString(Converter.DateFormat, CultureInfo.InvariantCulture);
            if (v is bool) return (bool)v ? 1 : 0;
            if (v is Enum) return Convert.ToInt32(v, CultureInfo.InvariantCulture);
            if (v is char) return v.ToString();
            return v;
        }

        static SqliteCommand Command(SqliteConnection con, string sql, params object[] nameValuePairs)
        {
            var cmd = con.CreateCommand();
            cmd.CommandText = sql;
            if (nameValuePairs != null)
            {
                if (nameValuePairs.Length % 2 != 0) throw new ArgumentException("Parameters come as name/value pairs.");
                for (int i = 0; i < nameValuePairs.Length; i += 2)
                {
                    string name = (string)nameValuePairs[i];
                    if (!name.StartsWith("@") && !name.StartsWith(":") && !name.StartsWith("$")) name = "@" + name;
                    cmd.Parameters.Add(new SqliteParameter(name, ToDbValue(nameValuePairs[i + 1])));
                }
            }
            return cmd;
        }

        public static DataTable Query(string sql, params object[] nameValuePairs)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, nameValuePairs))
            using (var reader = cmd.ExecuteReader())
                return ReadTable(reader);
        }

        public static int Execute(string sql, params object[] nameValuePairs)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, nameValuePairs))
                return cmd.ExecuteNonQuery();
        }

        public static object Scalar(string sql, params object[] nameValuePairs)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, nameValuePairs))
            {
                object v = cmd.ExecuteScalar();
                return v is DBNull ? null : v;
            }
        }

        // Reads all rows into a DataTable without schema constraints. Column types follow the values:
        // integers that fit Int32 -> int, other integers -> long, REAL -> double, TEXT that all looks like
        // 'yyyy-MM-dd[ HH:mm[:ss]]' -> DateTime, other TEXT -> string, mixed -> object.
        static DataTable ReadTable(IDataReader reader)
        {
            int n = reader.FieldCount;
            var names = new string[n];
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < n; i++)
            {
                string name = reader.GetName(i);
                if (string.IsNullOrEmpty(name)) name = "Column" + (i + 1);
                string unique = name;
                for (int k = 2; used.Contains(unique); k++) unique = name + "_" + k;
                used.Add(unique);
                names[i] = unique;
            }
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var vals = new object[n];
                for (int i = 0; i < n; i++) vals[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                rows.Add(vals);
            }
            var table = new DataTable();
            var types = new Type[n];
            for (int i = 0; i < n; i++)
            {
                types[i] = ColumnType(rows, i, reader);
                table.Columns.Add(names[i], types[i]);
            }
            table.BeginLoadData();
            foreach (var vals in rows)
            {
                var conv = new object[n];
                for (int i = 0; i < n; i++)
                    conv[i] = vals[i] == null ? (object)DBNull.Value
                        : types[i] == typeof(object) ? vals[i] : Converter.CastTo(vals[i], types[i]);
                table.Rows.Add(conv);
            }
            table.EndLoadData();
            table.AcceptChanges();
            return table;
        }

        static Type ColumnType(List<object[]> rows, int col, IDataReader reader)
        {
            bool any = false, allInt = true, allFitInt = true, allNum = true, allString = true, allDate = true;
            foreach (var r in rows)
            {
                object v = r[col];
                if (v == null) continue;
                any = true;
                bool isInt = v is long || v is int || v is short || v is byte;
                bool isNum = isInt || v is double || v is float || v is decimal;
                if (!isInt) allInt = false;
                else if (Convert.ToInt64(v) > int.MaxValue || Convert.ToInt64(v) < int.MinValue) allFitInt = false;
                if (!isNum) allNum = false;
                string s = v as string;
                if (s == null) { allString = false; allDate = false; }
                else if (!DateText.IsMatch(s)) allDate = false;
                if (v is DateTime) { allString = false; }
            }
            if (!any)
            {
                string decl = "";
                try { decl = (reader.GetDataTypeName(col) ?? "").ToUpperInvariant(); } catch (Exception) { }
                if (decl.Contains("INT")) return typeof(int);
                if (decl.Contains("REAL") || decl.Contains("FLOA") || decl.Contains("DOUB")) return typeof(double);
                if (decl.Contains("TEXT") || decl.Contains("CHAR")) return typeof(string);
                return typeof(object);
            }
            if (allInt) return allFitInt ? typeof(int) : typeof(long);
            if (allNum) return typeof(double);
            if (allString) return allDate ? typeof(DateTime) : typeof(string);
            bool allDateTime = true;
            foreach (var r in rows) if (r[col] != null && !(r[col] is DateTime)) allDateTime = false;
            return allDateTime ? typeof(DateTime) : typeof(object);
        }
    }

    // The data provider a user works through; converts database values.
    public class Provider
    {
        public int GetInt(object v) { return Converter.CastToInt(v); }
    }
}
