// Stand-in for the platform: ComponentList, the id-keyed list of business components an applet keeps.
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.Core
{
    // Holds business components (IBusinessComponent) by id.
    // foreach over the list itself yields DictionaryEntry (Key = id, Value = component), in insertion order;
    // as IEnumerable<object> (LINQ) it yields the components; Pairs yields KeyValuePair<string, object>.
    public class ComponentList : IEnumerable<object>
    {
        readonly List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();

        public IAccessUser User { get; set; }

        public ComponentList() { }
        public ComponentList(IAccessUser user) { User = user; }

        public int Count { get { return items.Count; } }

        int IndexOf(string id)
        {
            for (int i = 0; i < items.Count; i++)
                if (string.Equals(items[i].Key, id, StringComparison.Ordinal)) return i;
            return -1;
        }

        // null when absent (callers assign it to IBusinessComponent without a cast, Viewer:295)
        public IBusinessComponent GetByID(string id)
        {
            int i = IndexOf(id);
            return i < 0 ? null : (IBusinessComponent)items[i].Value;
        }

        public T GetById<T>(string id) { object v = GetByID(id); return v is T ? (T)v : default(T); }

        public bool Contains(string id) { return IndexOf(id) >= 0; }

        public Result Add(string moniker, string id)
        {
            object component;
            try { component = ServerApplication.NewComponent(moniker, null, User); }
            catch (Exception ex) { return Result.FromException(ex); }
            if (component == null)
                return new Result(this, (long)BaseErrors.COMPONENT_NOT_FOUND, ResultSeverity.Error, "Component type not found: " + moniker);
            return Add(component, id);
        }

        public Result Add(object component, string id)
        {
            if (id == null) return Result.Failure("A component id is required.");
            if (component != null && !(component is IBusinessComponent))
                return Result.Failure("Not a business component: " + component.GetType().FullName);
            int i = IndexOf(id);
            var pair = new KeyValuePair<string, object>(id, component);
            if (i >= 0) items[i] = pair; else items.Add(pair);
            return Result.Success;
        }

        public Result Remove(string id)
        {
            int i = IndexOf(id);
            if (i >= 0) items.RemoveAt(i);
            return Result.Success;
        }

        public Result Clear()
        {
            items.Clear();
            return Result.Success;
        }

        public IEnumerable<KeyValuePair<string, object>> Pairs { get { return items.ToArray(); } }

        public IDictionaryEnumerator GetEnumerator() { return new Enumerator(items.ToArray()); }

        IEnumerator<object> IEnumerable<object>.GetEnumerator()
        {
            foreach (var p in items.ToArray()) yield return p.Value;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        class Enumerator : IDictionaryEnumerator
        {
            readonly KeyValuePair<string, object>[] snapshot;
            int pos = -1;
            public Enumerator(KeyValuePair<string, object>[] s) { snapshot = s; }
            public DictionaryEntry Entry { get { return new DictionaryEntry(snapshot[pos].Key, snapshot[pos].Value); } }
            public object Key { get { return snapshot[pos].Key; } }
            public object Value { get { return snapshot[pos].Value; } }
            public object Current { get { return Entry; } }
            public bool MoveNext() { return ++pos < snapshot.Length; }
            public void Reset() { pos = -1; }
        }
    }
}
