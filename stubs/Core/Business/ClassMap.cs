// Stand-in for the platform: reads the mapping attributes of a business class (table, key, columns, references).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace Welririx.Core.Business
{
    public enum MemberKind { Column, Reference, Children }

    // One mapped property of a business class.
    public class MemberMap
    {
        public MemberKind Kind;
        public PropertyInfo Property;
        public string Column;          // Column: its column; Reference: the FK column on this table; Children: the FK column on the child table
        public bool IsKey, IsID;
        public Type TargetType;        // Reference: the referenced class; Children: the item class
        public Type CollectionType;    // Children: the collection class
        public string Name { get { return Property.Name; } }
    }

    public class ClassMap
    {
        static readonly ConcurrentDictionary<Type, ClassMap> cache = new ConcurrentDictionary<Type, ClassMap>();

        public Type Type { get; private set; }
        public string Table { get; private set; }
        public MemberMap Key { get; private set; }
        public MemberMap ID { get; private set; }
        public List<MemberMap> Members { get; private set; }

        // The map of a business class (an interface is first turned into its class INameX -> NameX).
        public static ClassMap For(Type type)
        {
            if (type == null) return null;
            type = ClassOf(type);
            return cache.GetOrAdd(type, t => new ClassMap(t));
        }

        ClassMap(Type t)
        {
            Type = t;
            var table = (TableAttribute)Attribute.GetCustomAttribute(t, typeof(TableAttribute), true);
            Table = table == null ? null : table.Name;
            Members = new List<MemberMap>();
            var byName = new Dictionary<string, PropertyInfo>();
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length > 0) continue;
                PropertyInfo old;
                if (byName.TryGetValue(p.Name, out old) && !p.DeclaringType.IsSubclassOf(old.DeclaringType)) continue;
                byName[p.Name] = p;
            }
            foreach (PropertyInfo p in byName.Values)
            {
                var col = (ColumnAttribute)Attribute.GetCustomAttribute(p, typeof(ColumnAttribute), true);
                var rf = (ReferenceAttribute)Attribute.GetCustomAttribute(p, typeof(ReferenceAttribute), true);
                var ch = (ChildrenAttribute)Attribute.GetCustomAttribute(p, typeof(ChildrenAttribute), true);
                MemberMap m = null;
                if (col != null) m = new MemberMap { Kind = MemberKind.Column, Property = p, Column = col.Name, IsKey = col.Key, IsID = col.ID };
                else if (rf != null) m = new MemberMap { Kind = MemberKind.Reference, Property = p, Column = rf.Column, TargetType = ClassOf(p.PropertyType) };
                else if (ch != null)
                {
                    Type coll = ch.CollectionType ?? ClassOf(p.PropertyType);
                    m = new MemberMap { Kind = MemberKind.Children, Property = p, Column = ch.Column, CollectionType = coll, TargetType = ClassOf(ItemTypeOf(coll)) };
                }
                if (m == null) continue;
                Members.Add(m);
                if (m.IsKey && Key == null) Key = m;
                if (m.IsID && ID == null) ID = m;
            }
        }

        public MemberMap Find(string propertyName)
        {
            foreach (MemberMap m in Members)
                if (string.Equals(m.Name, propertyName, StringComparison.OrdinalIgnoreCase)) return m;
            return null;
        }

        // Interface Ns.IName -> class Ns.Name (when it exists and implements it); a class stays as it is.
        public static Type ClassOf(Type type)
        {
            if (type == null || !type.IsInterface) return type;
            string name = type.Name.StartsWith("I") && type.Name.Length > 1 ? type.Name.Substring(1) : type.Name;
            Type impl = ServerApplication.FindType((type.Namespace == null ? "" : type.Namespace + ".") + name);
            return impl != null && type.IsAssignableFrom(impl) ? impl : type;
        }

        // The T of BusinessCollection<T> that a collection class derives from (null when none).
        public static Type ItemTypeOf(Type collectionType)
        {
            for (Type t = ClassOf(collectionType); t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(BusinessCollection<>))
                    return t.GetGenericArguments()[0];
            return null;
        }
    }
}
