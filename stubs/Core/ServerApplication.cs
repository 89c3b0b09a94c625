// Stand-in for the platform: ServerApplication (component factory, type lookup, dates, event handlers) and LocalStrings.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;

namespace Welririx.Core
{
    public static class ServerApplication
    {
        static readonly ConcurrentDictionary<string, Type> typeCache = new ConcurrentDictionary<string, Type>();
        static readonly LocalStrings strings = new LocalStrings();

        public static LocalStrings Strings { get { return strings; } }

        public static DateTime GetDateToday() { return DateTime.Today; }
        public static DateTime GetDateNow() { return DateTime.Now; }

        // Finds a type by full name in every loaded assembly (and the web app's compiled ones); null when absent.
        public static Type FindType(string fullName)
        {
            if (string.IsNullOrWhiteSpace(fullName)) return null;
            fullName = fullName.Trim();
            Type t;
            if (typeCache.TryGetValue(fullName, out t)) return t;
            t = Type.GetType(fullName, false);
            if (t == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.IsDynamic) continue;
                    try { t = a.GetType(fullName, false); } catch (Exception) { t = null; }
                    if (t != null) break;
                }
            }
            if (t == null && HttpRuntime.AppDomainAppId != null)
            {
                try { t = System.Web.Compilation.BuildManager.GetType(fullName, false); } catch (Exception) { t = null; }
            }
            if (t != null) typeCache[fullName] = t;   // misses are not cached: assemblies may load later
            return t;
        }

        // Interface Ns.IFoo -> class Ns.Foo; abstract or interface types without such a class -> null.
        static Type ResolveClass(Type type)
        {
            if (type == null) return null;
            if (type.IsInterface)
            {
                string name = type.Name.StartsWith("I") && type.Name.Length > 1 ? type.Name.Substring(1) : type.Name;
                Type impl = FindType((type.Namespace == null ? "" : type.Namespace + ".") + name);
                return impl != null && type.IsAssignableFrom(impl) && !impl.IsAbstract ? impl : null;
            }
            return type.IsAbstract ? null : type;
        }

        // Creates the component named by its full class name (or interface name); null when no such type.
        public static object NewComponent(string moniker, object unused, IAccessUser user)
        {
            Type t = ResolveClass(FindType(moniker));
            return t == null ? null : Create(t, user);
        }

        public static T NewComponent<T>(IAccessUser user)
        {
            Type t = ResolveClass(typeof(T));
            if (t == null) throw new TypeLoadException("No component class for " + typeof(T).FullName);
            return (T)Create(t, user);
        }

        static object Create(Type t, IAccessUser user)
        {
            object o = Activator.CreateInstance(t);
            var owned = o as IHasUser;
            if (owned != null) owned.CurrentUser = user;
            return o;
        }

        // Runs the event handler with that key (table EVENTHANDLER: HANDLERKEY, CLASSNAME, METHODNAME): a public
        // static method taking the args (or object[] args, or UserInfo first then the args). Keys <= 1: none.
        public static Result InvokeSpecificEvent(int handlerKey, UserInfo user, out object result, params object[] args)
        {
            result = null;
            if (handlerKey <= 1) return Result.Success;
            args = args ?? new object[0];
            System.Data.DataTable rows;
            try
            {
                rows = Db.Query("SELECT CLASSNAME, METHODNAME FROM EVENTHANDLER WHERE HANDLERKEY = @key", "@key", handlerKey);
            }
            catch (Exception ex)
            {
                return new Result((long)BaseErrors.EVENT_HANDLER_NOT_FOUND, ResultSeverity.Error, "Event handlers cannot be read: " + ex.Message, ex);
            }
            if (rows.Rows.Count == 0)
                return new Result((long)BaseErrors.EVENT_HANDLER_NOT_FOUND, ResultSeverity.Error, "No event handler with key " + handlerKey + ".");
            string className = Converter.CastToString(rows.Rows[0]["CLASSNAME"]).Trim();
            string methodName = Converter.CastToString(rows.Rows[0]["METHODNAME"]).Trim();
            Type t = FindType(className);
            if (t == null)
                return new Result((long)BaseErrors.EVENT_HANDLER_NOT_FOUND, ResultSeverity.Error, "Event handler class not found: " + className);
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(x => x.Name == methodName))
            {
                object[] callArgs = FitArguments(m.GetParameters(), user, args);
                if (callArgs == null) continue;
                try
                {
                    result = m.Invoke(null, callArgs);
                    return Result.Success;
                }
                catch (TargetInvocationException ex)
                {
                    Exception inner = ex.InnerException ?? ex;
                    return new Result((long)BaseErrors.FAILED_OPERATION, ResultSeverity.Error, "Event handler " + className + "." + methodName + " failed: " + inner.Message, inner);
                }
            }
            return new Result((long)BaseErrors.EVENT_HANDLER_NOT_FOUND, ResultSeverity.Error, "Event handler method not found or not fitting the arguments: " + className + "." + methodName);
        }

        static object[] FitArguments(ParameterInfo[] ps, UserInfo user, object[] args)
        {
            if (ps.Length == 1 && ps[0].ParameterType == typeof(object[])) return new object[] { args };
            if (Fits(ps, args)) return args;
            if (ps.Length == args.Length + 1 && ps[0].ParameterType == typeof(UserInfo))
            {
                var withUser = new object[] { user }.Concat(args).ToArray();
                if (Fits(ps, withUser)) return withUser;
            }
            if (ps.Length == 2 && ps[0].ParameterType == typeof(UserInfo) && ps[1].ParameterType == typeof(object[]))
                return new object[] { user, args };
            return null;
        }

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                if (args[i] == null ? pt.IsValueType && Nullable.GetUnderlyingType(pt) == null : !pt.IsInstanceOfType(args[i])) return false;
            }
            return true;
        }

        public static SchemaLoader GetSchemaLoader(Provider provider) { return new SchemaLoader(provider); }
    }

    // Message texts from App_Data/messages.txt (lines Key=Text; '#' starts a comment). A missing key gives the key.
    public class LocalStrings
    {
        readonly object sync = new object();
        Dictionary<string, string> texts;
        string loadedFrom;
        DateTime loadedStamp;

        public string FilePath
        {
            get { return Path.Combine(Db.AppDataFolder, "messages.txt"); }
        }

        Dictionary<string, string> Texts
        {
            get
            {
                string file = FilePath;
                DateTime stamp = File.Exists(file) ? File.GetLastWriteTimeUtc(file) : DateTime.MinValue;
                lock (sync)
                {
                    if (texts == null || loadedFrom != file || loadedStamp != stamp)
                    {
                        var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        if (File.Exists(file))
                        {
                            foreach (string raw in File.ReadAllLines(file))
                            {
                                string line = raw.Trim();
                                if (line.Length == 0 || line.StartsWith("#")) continue;
                                int eq = line.IndexOf('=');
                                if (eq <= 0) continue;
                                d[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
                            }
                        }
                        texts = d; loadedFrom = file; loadedStamp = stamp;
                    }
                    return texts;
                }
            }
        }

        bool Contains(string id) { return id != null && Texts.ContainsKey(id); }

        // The text for id, or id itself when there is none.
        public string Get(string id)
        {
            if (id == null) return "";
            string s;
            return Texts.TryGetValue(id, out s) ? s : id;
        }

        // The text for id formatted with args ({0}, {1}, ...).
        public string Get(string id, params object[] args)
        {
            string s = Get(id);
            if (args == null || args.Length == 0) return s;
            try { return string.Format(s, args); } catch (FormatException) { return s; }
        }

        public Result LoadLocalString(ref string text, object owner, string id)
        {
            text = Get(id);
            if (Contains(id)) return Result.Success;
            return new Result(owner, (long)BaseErrors.MESSAGE_NOT_FOUND, ResultSeverity.Warning, "");
        }
    }
}
