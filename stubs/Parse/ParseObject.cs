// Stand-in for the Parse client SDK: objects, subclasses and relations, kept against the in-process ParseServer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Parse
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ParseClassNameAttribute : Attribute
    {
        public string ClassName { get; }
        public ParseClassNameAttribute(string className) { ClassName = className; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParseFieldNameAttribute : Attribute
    {
        public string FieldName { get; }
        public ParseFieldNameAttribute(string fieldName) { FieldName = fieldName; }
    }

    public class ParseObject
    {
        static readonly Dictionary<string, Type> subclasses = new Dictionary<string, Type> { ["_Installation"] = typeof(ParseInstallation) };
        internal Dictionary<string, object> data = new Dictionary<string, object>();
        readonly HashSet<string> dirtyKeys = new HashSet<string>();

        public string ObjectId { get; internal set; }
        public string ClassName { get; }
        public bool IsDirty { get { lock (dirtyKeys) return ObjectId == null || dirtyKeys.Count > 0; } }

        public ParseObject(string className) { ClassName = className; }
        protected ParseObject() { ClassName = ClassNameOf(GetType()); }

        public object this[string key]
        {
            get { return data[key]; }
            set { data[key] = value; MarkDirty(key); }
        }

        public bool ContainsKey(string key) { return data.ContainsKey(key); }
        public T Get<T>(string key) { return ParseServer.Convert<T>(data[key]); }

        public bool TryGetValue<T>(string key, out T result)
        {
            result = default(T);
            if (!data.TryGetValue(key, out var value)) return false;
            try { result = ParseServer.Convert<T>(value); return true; } catch (InvalidCastException) { return false; }
        }

        protected T GetProperty<T>([CallerMemberName] string propertyName = null)
        {
            TryGetValue(FieldOf(propertyName), out T value);
            return value;
        }

        protected void SetProperty<T>(T value, [CallerMemberName] string propertyName = null) { this[FieldOf(propertyName)] = value; }

        protected ParseRelation<T> GetRelationProperty<T>([CallerMemberName] string propertyName = null) where T : ParseObject
        {
            return new ParseRelation<T>(this, FieldOf(propertyName));
        }

        // First save assigns ObjectId; later saves send only the changed fields.
        public Task SaveAsync()
        {
            // The save happens at once in process and the returned task is already finished, where
            // the Parse SDK saves over the network.
            lock (dirtyKeys)
            {
                var keys = ObjectId == null ? data.Keys.ToList() : dirtyKeys.ToList();
                ObjectId = ParseServer.Save(ClassName, ObjectId, keys.ToDictionary(k => k, k => data[k]));
                dirtyKeys.Clear();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reloads the objects one at a time in process and drops their unsaved changes. If one is
        /// missing, those before it are already reloaded and the returned task has failed, where
        /// the Parse SDK fetches them over the network.
        /// </summary>
        public static Task<IEnumerable<T>> FetchAllAsync<T>(IEnumerable<T> objects) where T : ParseObject
        {
            var list = objects.ToList();
            try { foreach (var o in list) o.Refresh(); }
            catch (ParseException e) { return Task.FromException<IEnumerable<T>>(e); }
            return Task.FromResult<IEnumerable<T>>(list);
        }

        public static void RegisterSubclass<T>() where T : ParseObject, new()
        {
            lock (subclasses) subclasses[ClassNameOf(typeof(T))] = typeof(T);
        }

        internal void MarkDirty(string key) { lock (dirtyKeys) dirtyKeys.Add(key); }

        internal void Refresh()
        {
            var stored = ParseServer.Load(ClassName, ObjectId);
            if (stored == null) throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No object " + ClassName + "/" + ObjectId);
            lock (dirtyKeys) { data = stored; dirtyKeys.Clear(); }
        }

        // A fresh client-side copy: the registered subclass if it fits the wanted type, else the wanted type itself.
        internal static ParseObject Create(Type want, string className, string id, Dictionary<string, object> fields)
        {
            Type type;
            lock (subclasses) subclasses.TryGetValue(className, out type);
            if (type == null || !want.IsAssignableFrom(type)) type = want == typeof(ParseObject) ? null : want;
            var obj = type == null ? new ParseObject(className) : (ParseObject)Activator.CreateInstance(type, true);
            obj.ObjectId = id;
            obj.data = fields;
            return obj;
        }

        internal static string ClassNameOf(Type type)
        {
            return type.GetCustomAttribute<ParseClassNameAttribute>()?.ClassName ?? type.Name;
        }

        string FieldOf(string propertyName)
        {
            var prop = GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return prop?.GetCustomAttribute<ParseFieldNameAttribute>()?.FieldName ?? propertyName;
        }
    }

    // The field holds the related objects' ids as a list; the query reads the list as saved on the server.
    public class ParseRelation<T> where T : ParseObject
    {
        readonly ParseObject parent;
        readonly string key;

        internal ParseRelation(ParseObject parent, string key) { this.parent = parent; this.key = key; }

        public ParseQuery<T> Query { get { return new ParseQuery<T>().RelatedTo(parent.ClassName, parent.ObjectId, key); } }

        public void Add(T obj) { Change(obj, true); }
        public void Remove(T obj) { Change(obj, false); }

        void Change(T obj, bool add)
        {
            if (obj.ObjectId == null) throw new InvalidOperationException("Save an object before relating it.");
            var ids = parent.data.TryGetValue(key, out var v) && v is List<object> l ? l : new List<object>();
            ids.Remove(obj.ObjectId);
            if (add) ids.Add(obj.ObjectId);
            parent.data[key] = ids;
            parent.MarkDirty(key);
        }
    }
}
