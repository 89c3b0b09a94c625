// Stand-in for the platform: common IDs, paths over business classes ("Inspection.ProjectApplication.ApplicationNumber").
using System;
using System.Collections.Generic;
using System.Reflection;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
    // One member of a resolved path: Member of class From; Prefix = the path up to and including it (no root name).
    public class CommonIdStep
    {
        public ClassMap From;
        public MemberMap Member;
        public string Prefix;
        public ClassMap To { get { return Member.Kind == MemberKind.Column ? null : ClassMap.For(Member.TargetType); } }
    }

    public class ResolvedCommonId
    {
        public ClassMap Root;
        public List<CommonIdStep> Steps = new List<CommonIdStep>();
        public CommonIdStep Leaf { get { return Steps.Count == 0 ? null : Steps[Steps.Count - 1]; } }
        // The physical leaf: a [Column] -> its column; a [Reference] -> the FK column on the parent table;
        // a [Children] or the bare class name -> the key column of that class's table.
        public string Table
        {
            get
            {
                if (Leaf == null) return Root.Table;
                return Leaf.Member.Kind == MemberKind.Children ? Leaf.To.Table : Leaf.From.Table;
            }
        }
        public string Column
        {
            get
            {
                if (Leaf == null) return Root.Key == null ? null : Root.Key.Column;
                if (Leaf.Member.Kind == MemberKind.Children) return Leaf.To.Key == null ? null : Leaf.To.Key.Column;
                return Leaf.Member.Column;
            }
        }
        // Type of the leaf value: the property type of a column, the key type of a referenced class.
        public Type ValueType
        {
            get
            {
                if (Leaf != null && Leaf.Member.Kind == MemberKind.Column) return Leaf.Member.Property.PropertyType;
                ClassMap c = Leaf == null ? Root : Leaf.To;
                return c != null && c.Key != null ? c.Key.Property.PropertyType : typeof(object);
            }
        }
    }

    public static class CommonId
    {
        // "CDR.Project" -> "Welririx.CDR.Project", "Property" -> "Welririx.Property"; a full namespace stays.
        public static string NamespaceOf(string family)
        {
            if (string.IsNullOrEmpty(family)) return "Welririx";
            family = family.Trim();
            return family.StartsWith("Welririx.") || family == "Welririx" ? family : "Welririx." + family;
        }

        // The business class named className in the family's namespace (or, failing that, any loaded
        // BusinessObject class of that simple name).
        public static Type FindClass(string family, string className)
        {
            Type t = ServerApplication.FindType(NamespaceOf(family) + "." + className);
            if (t != null) return ClassMap.ClassOf(t);
            return bySimpleName.GetOrAdd(className, ScanFor);
        }

        static readonly System.Collections.Concurrent.ConcurrentDictionary<string, Type> bySimpleName =
            new System.Collections.Concurrent.ConcurrentDictionary<string, Type>();

        // A BusinessObject class of that simple name in this assembly or one that references it.
        static Type ScanFor(string className)
        {
            Assembly own = typeof(BusinessObject).Assembly;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                if (a != own)
                {
                    bool refs = false;
                    foreach (AssemblyName n in a.GetReferencedAssemblies()) if (n.Name == own.GetName().Name) refs = true;
                    if (!refs) continue;
                }
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types; }
                foreach (Type x in types)
                    if (x != null && x.Name == className && typeof(BusinessObject).IsAssignableFrom(x) && !x.IsAbstract) return x;
            }
            return null;
        }

        // Resolves "Class.Member.Member..." in the family; throws ArgumentException when a part is unknown.
        public static ResolvedCommonId Resolve(string family, string commonId)
        {
            if (string.IsNullOrWhiteSpace(commonId)) throw new ArgumentException("Empty common ID.");
            string[] parts = commonId.Trim().Split('.');
            Type root = FindClass(family, parts[0]);
            if (root == null) throw new ArgumentException("Unknown business class '" + parts[0] + "' in family " + family + " (common ID " + commonId + ").");
            var r = new ResolvedCommonId { Root = ClassMap.For(root) };
            ClassMap current = r.Root;
            string prefix = null;
            for (int i = 1; i < parts.Length; i++)
            {
                if (current == null)
                    throw new ArgumentException("Common ID " + commonId + ": '" + parts[i - 1] + "' is a value, not an object.");
                MemberMap m = current.Find(parts[i]);
                if (m == null)
                    throw new ArgumentException("Common ID " + commonId + ": " + current.Type.Name + " has no mapped property '" + parts[i] + "'.");
                prefix = prefix == null ? m.Name : prefix + "." + m.Name;
                var step = new CommonIdStep { From = current, Member = m, Prefix = prefix };
                r.Steps.Add(step);
                current = step.To;
            }
            return r;
        }

        public static bool TryResolve(string family, string commonId, out ResolvedCommonId resolved)
        {
            try { resolved = Resolve(family, commonId); return true; }
            catch (ArgumentException) { resolved = null; return false; }
        }

        // Value of root.A.B.C (reflection over public properties; references are created as their getters do).
        // A first segment naming root's class (or its interface without the I) is skipped. Null when a part is null.
        public static object GetValue(object root, string propPath)
        {
            if (root == null || string.IsNullOrEmpty(propPath)) return root;
            object cur = root;
            foreach (string part in Parts(root, propPath))
            {
                if (cur == null) return null;
                PropertyInfo p = PropertyOf(cur.GetType(), part);
                if (p == null || !p.CanRead) throw new ArgumentException(cur.GetType().Name + " has no property '" + part + "' (path " + propPath + ").");
                cur = p.GetValue(cur, null);
            }
            return cur;
        }

        // Sets root.A.B.C converting the value to the property type (strings from posted forms included).
        // A business-object property without a setter (a reference) gets the value as its key and is loaded.
        public static Result SetValue(object root, string propPath, object value)
        {
            if (root == null) return Result.Failure("No object to set " + propPath + " on.");
            string[] parts = Parts(root, propPath);
            if (parts.Length == 0) return Result.Failure("Empty property path.");
            object parent = root;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                parent = GetValue(parent, parts[i]);
                if (parent == null) return Result.Failure("Property path " + propPath + " reaches null at " + parts[i] + ".");
            }
            string last = parts[parts.Length - 1];
            PropertyInfo p = PropertyOf(parent.GetType(), last);
            if (p == null) return Result.Failure(parent.GetType().Name + " has no property '" + last + "'.");
            Type pt = p.PropertyType;
            try
            {
                if (value != null && pt.IsInstanceOfType(value) && p.CanWrite) { p.SetValue(parent, value, null); return Result.Success; }
                if (typeof(IBusinessObject).IsAssignableFrom(pt) || (pt.IsInterface && p.GetValue(parent, null) is IBusinessObject))
                {
                    var bo = p.GetValue(parent, null) as IBusinessObject;
                    if (bo == null) return Result.Failure("Property " + last + " holds no object.");
                    string s = Converter.CastToString(value);
                    if (string.IsNullOrWhiteSpace(s)) return bo.Clear();
                    bo.KeyValue = value;
                    return bo.LoadByKey();
                }
                if (!p.CanWrite) return Result.Failure("Property " + last + " is read-only.");
                object v = value;
                if (pt == typeof(string)) v = value == null ? null : Converter.CastToString(value);
                else if (value == null || (value is string && ((string)value).Trim().Length == 0 && pt != typeof(string)))
                    v = Converter.CastTo(null, pt);
                else v = Converter.CastTo(value, pt);
                p.SetValue(parent, v, null);
                return Result.Success;
            }
            catch (Exception ex)
            {
                return new Result((long)BaseErrors.FAILED_OPERATION, ResultSeverity.Error, "Cannot set " + propPath + ": " + ex.Message, ex);
            }
        }

        static string[] Parts(object root, string propPath)
        {
            string[] parts = (propPath ?? "").Trim().Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 1 && PropertyOf(root.GetType(), parts[0]) == null)
            {
                string first = parts[0];
                Type t = root.GetType();
                bool names = t.Name == first;
                foreach (Type i in t.GetInterfaces()) if (i.Name == "I" + first) names = true;
                if (names)
                {
                    var rest = new string[parts.Length - 1];
                    Array.Copy(parts, 1, rest, 0, rest.Length);
                    return rest;
                }
            }
            return parts;
        }

        static PropertyInfo PropertyOf(Type t, string name)
        {
            PropertyInfo found = null;
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (p.Name == name && p.GetIndexParameters().Length == 0 && (found == null || p.DeclaringType.IsSubclassOf(found.DeclaringType))) found = p;
            if (found != null) return found;
            foreach (Type i in t.GetInterfaces())
            {
                PropertyInfo p = i.GetProperty(name);
                if (p != null) return p;
            }
            return null;
        }
    }
}
