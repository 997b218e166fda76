// Stand-in for the game's Parse server, in process: stored objects, config and the two cloud functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Parse
{
    public static class ParseServer
    {
        // Class name -> object id -> fields. Numbers are kept as long/double, lists as List<object>, as JSON would.
        public static readonly Dictionary<string, Dictionary<string, Dictionary<string, object>>> Objects = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
        public static readonly Dictionary<string, object> Config = new Dictionary<string, object>();
        public static Dictionary<string, Dictionary<string, object>> Installations { get { lock (Objects) return Table("_Installation"); } }

        public static void Reset()
        {
            lock (Objects) { Objects.Clear(); Config.Clear(); }
            ParseInstallation.current = null;
            ParseConfig.CurrentConfig = new ParseConfig(new Dictionary<string, object>());
        }

        static Dictionary<string, Dictionary<string, object>> Table(string className)
        {
            if (!Objects.TryGetValue(className, out var table)) Objects[className] = table = new Dictionary<string, Dictionary<string, object>>();
            return table;
        }

        /// <summary>
        /// Stored rows hold only the saved fields, with no createdAt or updatedAt, which Parse
        /// Server adds to each object it saves.
        /// </summary>
        internal static string Save(string className, string id, Dictionary<string, object> changes)
        {
            lock (Objects)
            {
                var table = Table(className);
                id ??= Guid.NewGuid().ToString("N").Substring(0, 10);
                if (!table.TryGetValue(id, out var row)) table[id] = row = new Dictionary<string, object>();
                foreach (var kv in changes) row[kv.Key] = Normalize(kv.Value);
                return id;
            }
        }

        /// <summary>
        /// No access rules are checked on load or save, unlike Parse Server, which applies each
        /// object's ACL.
        /// </summary>
        internal static Dictionary<string, object> Load(string className, string id)
        {
            lock (Objects) return id != null && Table(className).TryGetValue(id, out var row) ? (Dictionary<string, object>)Normalize(row) : null;
        }

        internal static List<KeyValuePair<string, Dictionary<string, object>>> All(string className)
        {
            lock (Objects) return Table(className).Select(kv => new KeyValuePair<string, Dictionary<string, object>>(kv.Key, (Dictionary<string, object>)Normalize(kv.Value))).ToList();
        }

        internal static object Call(string name, IDictionary<string, object> p, Type want)
        {
            lock (Objects)
            {
                switch (name)
                {
                    case "logInWithFacebook":
                        // The user whose facebookID matches; the first login makes it.
                        var fbId = Arg(p, "facebookID") as string;
                        if (string.IsNullOrEmpty(fbId)) throw new ParseException(ParseException.ErrorCode.ScriptFailed, "facebookID is required");
                        var id = Table("_User").FirstOrDefault(kv => Same(kv.Value.GetValueOrDefault("facebookID"), fbId)).Key;
                        id ??= Save("_User", null, new Dictionary<string, object> { ["facebookID"] = fbId, ["firstName"] = Arg(p, "firstName") });
                        return ParseObject.Create(want, "_User", id, Load("_User", id));
                    case "removeInstallation":
                        // installID is the device token recorded for the installation (an object id is accepted too).
                        var installId = Arg(p, "installID") as string;
                        var table = Table("_Installation");
                        var gone = table.Where(kv => kv.Key == installId || Same(kv.Value.GetValueOrDefault("deviceToken"), installId)).Select(kv => kv.Key).ToList();
                        if (gone.Count == 0) throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No installation " + installId);
                        gone.ForEach(k => table.Remove(k));
                        return "Installation removed";
                }
                throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: " + name);
            }
        }

        static object Arg(IDictionary<string, object> p, string key) { return p.TryGetValue(key, out var v) ? v : null; }

        // A deep copy in the server's value forms.
        internal static object Normalize(object v)
        {
            switch (v)
            {
                case null: case string _: case bool _: return v;
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _: return System.Convert.ToInt64(v);
                case float _: case double _: case decimal _: return System.Convert.ToDouble(v, CultureInfo.InvariantCulture);
                case IDictionary d:
                    var copy = new Dictionary<string, object>();
                    foreach (DictionaryEntry e in d) copy[e.Key.ToString()] = Normalize(e.Value);
                    return copy;
                case IEnumerable list: return list.Cast<object>().Select(Normalize).ToList();
                default: return v;
            }
        }

        internal static T Convert<T>(object v)
        {
            if (v is T t) return t;
            if (v == null) return default(T);
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(target) && !target.IsEnum)
                return (T)System.Convert.ChangeType(v, target, CultureInfo.InvariantCulture);
            throw new InvalidCastException("Cannot read " + v.GetType().Name + " as " + typeof(T).Name);
        }

        internal static bool Same(object a, object b)
        {
            a = Normalize(a); b = Normalize(b);
            if (a is long || a is double) return (b is long || b is double) && System.Convert.ToDouble(a) == System.Convert.ToDouble(b);
            return Equals(a, b);
        }

        internal static int Compare(object a, object b)
        {
            a = Normalize(a); b = Normalize(b);
            if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            if ((a is long || a is double) && (b is long || b is double)) return System.Convert.ToDouble(a).CompareTo(System.Convert.ToDouble(b));
            if (a is string sa && b is string sb) return string.CompareOrdinal(sa, sb);
            return Comparer<object>.Default.Compare(a, b);
        }
    }
}
