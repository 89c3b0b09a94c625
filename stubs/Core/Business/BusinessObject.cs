// Stand-in for the platform: the business-object base (load, save, delete by the class's mapping attributes).
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    // Something with a key (map / GIS picks hand these over).
    public interface IComponent
    {
        object PrimaryKey { get; set; }
    }

    public interface IBusinessComponent : IComponent
    {
        Result LoadByKey();
    }

    public interface IBusinessObject : IBusinessComponent, IHasUser
    {
        UserInfo UserInfo { get; }
        bool IsLoaded { get; }
        object KeyValue { get; set; }
        Result LoadByID();
        Result Load();
        Result Load(DBOperativeCollection where);
        Result Save();
        Result Delete();
        Result Clear();
    }

    public abstract class BusinessObject : IBusinessObject
    {
        readonly Dictionary<string, object> refs = new Dictionary<string, object>();      // reference objects created so far
        readonly Dictionary<string, object> refKeys = new Dictionary<string, object>();   // FK values as stored in the row
        readonly Dictionary<string, object> children = new Dictionary<string, object>();
        readonly Dictionary<string, object> original = new Dictionary<string, object>();  // values as last loaded

        protected BusinessObject() { ResetColumns(); }

        public IAccessUser CurrentUser { get; set; }

        public UserInfo UserInfo
        {
            get
            {
                if (CurrentUser != null && CurrentUser.UserInfo != null) return CurrentUser.UserInfo;
                return new UserInfo { UsersDefaultProvider = new Provider(), User = CurrentUser };
            }
        }

        public bool IsLoaded { get; protected set; }

        protected ClassMap Map { get { return ClassMap.For(GetType()); } }

        // The [Column(Key = true)] property's value (null when the class has no key).
        public virtual object KeyValue
        {
            get { MemberMap k = Map.Key; return k == null ? null : k.Property.GetValue(this, null); }
            set { MemberMap k = Map.Key; if (k != null) k.Property.SetValue(this, ToPropertyType(value, k.Property.PropertyType), null); }
        }

        public object PrimaryKey { get { return KeyValue; } set { KeyValue = value; } }

        // A key counts as set when it is a non-blank string or a number above 0.
        public static bool IsKeySet(object key)
        {
            if (key == null || key is DBNull) return false;
            if (key is string) return ((string)key).Trim().Length > 0;
            if (key is Enum || key is int || key is long || key is short || key is double || key is decimal) return Converter.CastToDouble(key) > 0;
            return true;
        }

        // ---- loading ----

        public virtual Result LoadByKey()
        {
            MemberMap k = Map.Key;
            if (k == null) return Result.Failure(GetType().Name + " has no key column.");
            object key = KeyValue;
            if (!IsKeySet(key))
            {
                MemberMap id = Map.ID;
                if (id != null && IsKeySet(id.Property.GetValue(this, null))) return LoadByID();
                IsLoaded = false;
                return Result.NoDataFound;
            }
            return LoadWhere(k.Column, key);
        }

        public virtual Result LoadByID()
        {
            MemberMap id = Map.ID;
            if (id == null) return LoadByKey();
            object v = id.Property.GetValue(this, null);
            if (!IsKeySet(v)) { IsLoaded = false; return Result.NoDataFound; }
            return LoadWhere(id.Column, v);
        }

        public virtual Result Load()
        {
            return IsKeySet(KeyValue) ? LoadByKey() : LoadByID();
        }

        // Loads the first row (by key order) that matches the operatives.
        public virtual Result Load(DBOperativeCollection where)
        {
            try
            {
                var q = new SqlQuery(GetType().Namespace, Map);
                q.SelectRootColumns();
                q.AddWhere(where);
                if (Map.Key != null) q.AddOrderByColumn(Map.Key.Column);
                DataTable dt = q.Run();
                if (dt.Rows.Count == 0) { IsLoaded = false; return Result.NoDataFound; }
                Fill(dt.Rows[0]);
                return Result.Success;
            }
            catch (Exception ex) { return Fail("Load", ex); }
        }

        protected Result LoadWhere(string column, object value)
        {
            try
            {
                if (string.IsNullOrEmpty(Map.Table)) return Result.Failure(GetType().Name + " has no [Table].");
                DataTable dt = Db.Query("SELECT * FROM " + Map.Table + " WHERE " + column + " = @v", "@v", value);
                if (dt.Rows.Count == 0) { IsLoaded = false; return Result.NoDataFound; }
                Fill(dt.Rows[0]);
                return Result.Success;
            }
            catch (Exception ex) { return Fail("Load", ex); }
        }

        // Sets the mapped properties from a row of this class's table (references are reloaded lazily).
        protected internal virtual void Fill(DataRow row)
        {
            DataColumnCollection cols = row.Table.Columns;
            original.Clear();
            foreach (MemberMap m in Map.Members)
            {
                if (m.Kind == MemberKind.Children) { children.Remove(m.Name); continue; }
                if (!cols.Contains(m.Column)) continue;
                object v = row[m.Column];
                if (m.Kind == MemberKind.Column)
                {
                    object pv = ToPropertyType(v, m.Property.PropertyType);
                    original[m.Name] = pv;
                    if (m.Property.CanWrite) m.Property.SetValue(this, pv, null);
                }
                else
                {
                    refs.Remove(m.Name);
                    refKeys[m.Name] = v is DBNull ? null : v;
                    original[m.Name] = refKeys[m.Name];
                }
            }
            IsLoaded = true;
        }

        // The property's value as last loaded (a reference: its FK); the type's default when not loaded.
        public object GetOriginalDataValue(string propertyName)
        {
            object v;
            if (original.TryGetValue(propertyName, out v)) return v;
            MemberMap m = Map.Find(propertyName);
            return m != null && m.Kind == MemberKind.Column ? ToPropertyType(null, m.Property.PropertyType) : null;
        }

        // Save also saves the child collections created so far (their FK column set to this key).
        public bool ProcessCollectionsRecursively { get; set; }

        public virtual Result Update() { return Save(); }

        // ---- references and children (for getters in business classes) ----

        // [Reference("COL")] public IOther Other => GetRef<IOther>();  created on first use, loaded when its FK is set.
        protected T GetRef<T>([CallerMemberName] string prop = null)
        {
            object o;
            if (refs.TryGetValue(prop, out o)) return (T)o;
            T obj = ServerApplication.NewComponent<T>(CurrentUser);
            var bo = obj as BusinessObject;
            object fk = null;
            if (bo != null && refKeys.TryGetValue(prop, out fk) && IsKeySet(fk))
            {
                bo.KeyValue = fk;
                bo.LoadByKey();
            }
            else if (bo != null && fk is string) bo.KeyValue = fk;   // a blank key (' ') stays as stored
            refs[prop] = obj;
            return obj;
        }

        // set { SetRef(value); }  replaces the referenced object (null: an empty one is created on next get).
        protected void SetRef<T>(T value, [CallerMemberName] string prop = null)
        {
            if (value == null) { refs.Remove(prop); refKeys.Remove(prop); }
            else refs[prop] = value;
        }

        // The FK value a reference would be saved with (the object's key if it was created, else the stored one).
        protected object GetRefKey(string prop)
        {
            object o;
            if (refs.TryGetValue(prop, out o))
            {
                var bo = o as IBusinessObject;
                return bo == null ? null : bo.KeyValue;
            }
            return refKeys.TryGetValue(prop, out o) ? o : null;
        }

        // Sets a reference's FK directly (the object is recreated and loaded on next get).
        protected void SetRefKey(string prop, object key)
        {
            refs.Remove(prop);
            refKeys[prop] = key;
        }

        // [Children(typeof(XCollection), "COL")] public IXCollection Xs => GetChildren<IXCollection>();
        protected T GetChildren<T>([CallerMemberName] string prop = null)
        {
            object o;
            if (children.TryGetValue(prop, out o)) return (T)o;
            MemberMap m = Map.Find(prop);
            object coll = m != null && m.CollectionType != null && !m.CollectionType.IsInterface
                ? Activator.CreateInstance(m.CollectionType) : (object)ServerApplication.NewComponent<T>(CurrentUser);
            var owned = coll as IHasUser;
            if (owned != null) owned.CurrentUser = CurrentUser;
            var loader = coll as ICollectionLoader;
            if (loader != null && m != null)
            {
                loader.SetParent(m.Column, () => KeyValue);
                if (IsKeySet(KeyValue)) ((IBusinessObject)coll).Load();
            }
            children[prop] = coll;
            return (T)coll;
        }

        // Saves the child collections created so far, writing this key into each item's FK column first.
        protected Result SaveChildren()
        {
            Result r = Result.Success;
            foreach (MemberMap m in Map.Members)
            {
                object o;
                if (m.Kind != MemberKind.Children || !children.TryGetValue(m.Name, out o)) continue;
                var loader = o as ICollectionLoader;
                if (loader != null) r += loader.SaveWithColumn(m.Column, KeyValue);
            }
            return r;
        }

        internal void SetColumnValue(string column, object value)
        {
            foreach (MemberMap m in Map.Members)
            {
                if (!string.Equals(m.Column, column, StringComparison.OrdinalIgnoreCase)) continue;
                if (m.Kind == MemberKind.Column && m.Property.CanWrite) m.Property.SetValue(this, ToPropertyType(value, m.Property.PropertyType), null);
                else if (m.Kind == MemberKind.Reference) SetRefKey(m.Name, value);
            }
        }

        // ---- saving ----

        // Insert when the key is unset (an int key becomes max + 1), else update (insert when no row had that key).
        public virtual Result Save()
        {
            try
            {
                ClassMap map = Map;
                if (string.IsNullOrEmpty(map.Table) || map.Key == null) return Result.Failure(GetType().Name + " has no [Table] or key column.");
                var names = new List<string>();
                var values = new List<object>();
                foreach (MemberMap m in map.Members)
                {
                    if (m.IsKey || m.Kind == MemberKind.Children) continue;
                    if (m.Kind == MemberKind.Column) { names.Add(m.Column); values.Add(ToDbValue(m.Property.GetValue(this, null))); }
                    else { names.Add(m.Column); values.Add(FkValue(m)); }
                }
                object key = KeyValue;
                Type keyType = map.Key.Property.PropertyType;
                bool isNumberKey = keyType == typeof(int) || keyType == typeof(long);
                if (!IsKeySet(key))
                {
                    if (!isNumberKey) return Result.Failure(GetType().Name + ": a key is needed to save.");
                    KeyValue = NextKey(map.Table, map.Key.Column);
                    Insert(map, names, values);
                }
                else if (Update(map, names, values) == 0) Insert(map, names, values);
                IsLoaded = true;
                return ProcessCollectionsRecursively ? SaveChildren() : Result.Success;
            }
            catch (Exception ex) { return Fail("Save", ex); }
        }

        // max + 1, at least 2 (key 1 is the "[None]" row of lookup tables and means "none" to callers).
        static int NextKey(string table, string column)
        {
            return Math.Max(Converter.CastToInt(Db.Scalar("SELECT MAX(" + column + ") FROM " + table)) + 1, 2);
        }

        int Update(ClassMap map, List<string> names, List<object> values)
        {
            var pairs = new List<object>();
            var sets = new List<string>();
            for (int i = 0; i < names.Count; i++) { sets.Add(names[i] + " = @c" + i); pairs.Add("@c" + i); pairs.Add(values[i]); }
            pairs.Add("@key"); pairs.Add(KeyValue);
            if (sets.Count == 0) return Converter.CastToInt(Db.Scalar("SELECT COUNT(*) FROM " + map.Table + " WHERE " + map.Key.Column + " = @key", "@key", KeyValue));
            return Db.Execute("UPDATE " + map.Table + " SET " + string.Join(", ", sets) + " WHERE " + map.Key.Column + " = @key", pairs.ToArray());
        }

        void Insert(ClassMap map, List<string> names, List<object> values)
        {
            var pairs = new List<object> { "@key", KeyValue };
            var cols = new List<string> { map.Key.Column };
            var ps = new List<string> { "@key" };
            for (int i = 0; i < names.Count; i++) { cols.Add(names[i]); ps.Add("@c" + i); pairs.Add("@c" + i); pairs.Add(values[i]); }
            Db.Execute("INSERT INTO " + map.Table + " (" + string.Join(", ", cols) + ") VALUES (" + string.Join(", ", ps) + ")", pairs.ToArray());
        }

        // FK to store: the referenced key; blank string keys as ' ', unset number keys as NULL.
        object FkValue(MemberMap m)
        {
            object key = GetRefKey(m.Name);
            ClassMap target = ClassMap.For(m.TargetType);
            Type kt = target != null && target.Key != null ? target.Key.Property.PropertyType : null;
            if (kt == typeof(string) || (kt == null && key is string))
                return IsKeySet(key) ? Converter.CastToString(key) : " ";
            return IsKeySet(key) ? key : null;
        }

        static object ToDbValue(object v)
        {
            if (v is DateTime && (DateTime)v == DateTime.MinValue) return null;
            return v;
        }

        public virtual Result Delete()
        {
            try
            {
                if (Map.Key == null || !IsKeySet(KeyValue)) return Result.Failure(GetType().Name + ": no key to delete.");
                Db.Execute("DELETE FROM " + Map.Table + " WHERE " + Map.Key.Column + " = @key", "@key", KeyValue);
                IsLoaded = false;
                return Result.Success;
            }
            catch (Exception ex) { return Fail("Delete", ex); }
        }

        // Resets the mapped properties and forgets references and children.
        public virtual Result Clear()
        {
            ResetColumns();
            refs.Clear(); refKeys.Clear(); children.Clear(); original.Clear();
            IsLoaded = false;
            return Result.Success;
        }

        void ResetColumns()
        {
            foreach (MemberMap m in Map.Members)
                if (m.Kind == MemberKind.Column && m.Property.CanWrite)
                    m.Property.SetValue(this, ToPropertyType(null, m.Property.PropertyType), null);
        }

        // A database or posted value as the property type (NULL: "" for strings, the default otherwise).
        public static object ToPropertyType(object v, Type t)
        {
            if (v is DBNull) v = null;
            if (t == typeof(string)) return v == null ? NullDefault.StringDefault : Converter.CastToString(v);
            if (v == null) return Converter.CastTo(null, t);
            return Converter.CastTo(v, t);
        }

        Result Fail(string what, Exception ex)
        {
            return new Result(this, (long)BaseErrors.FAILED_OPERATION, ResultSeverity.Error, what + " of " + GetType().Name + " failed: " + ex.Message);
        }
    }

    // What a parent needs from its child collections.
    internal interface ICollectionLoader
    {
        void SetParent(string column, Func<object> parentKey);
        Result SaveWithColumn(string column, object value);
    }
}
