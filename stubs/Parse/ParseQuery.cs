// Stand-in for the Parse client SDK's queries, answered by the in-process ParseServer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseQuery<T> where T : ParseObject
    {
        readonly string className = ParseObject.ClassNameOf(typeof(T));
        List<Func<Dictionary<string, object>, bool>> filters = new List<Func<Dictionary<string, object>, bool>>();
        Func<IEnumerable<string>> ids;
        string orderKey;
        /// <summary>
        /// Minus one means no limit, so without a Limit call every match is returned, unlike Parse
        /// Server, whose default limit is 100.
        /// </summary>
        int limit = -1;

        ParseQuery<T> With(Action<ParseQuery<T>> change)
        {
            var q = (ParseQuery<T>)MemberwiseClone();
            q.filters = new List<Func<Dictionary<string, object>, bool>>(filters);
            change(q);
            return q;
        }

        public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            var list = values.Cast<object>().ToList();
            return With(q => q.filters.Add(d => d.TryGetValue(key, out var v) && list.Any(x => ParseServer.Same(v, x))));
        }

        public ParseQuery<T> OrderBy(string key) { return With(q => q.orderKey = key); }
        public ParseQuery<T> Limit(int count) { return With(q => q.limit = count); }

        internal ParseQuery<T> RelatedTo(string parentClass, string parentId, string key)
        {
            return With(q => q.ids = () => ParseServer.Load(parentClass, parentId) is { } p && p.TryGetValue(key, out var v) && v is List<object> l
                ? l.Cast<string>() : Enumerable.Empty<string>());
        }

        public Task<T> GetAsync(string objectId)
        {
            var fields = objectId == null ? null : ParseServer.Load(className, objectId);
            if (fields == null)
                return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ObjectNotFound, "No object " + className + "/" + objectId));
            return Task.FromResult((T)ParseObject.Create(typeof(T), className, objectId, fields));
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            IEnumerable<KeyValuePair<string, Dictionary<string, object>>> rows = ParseServer.All(className);
            if (ids != null)
            {
                var keep = new HashSet<string>(ids());
                rows = rows.Where(r => keep.Contains(r.Key));
            }
            rows = rows.Where(r => filters.All(f => f(r.Value)));
            if (orderKey != null)
                rows = rows.OrderBy(r => r.Value.TryGetValue(orderKey, out var v) ? v : null, Comparer<object>.Create(ParseServer.Compare));
            if (limit >= 0) rows = rows.Take(limit);
            var found = rows.Select(r => (T)ParseObject.Create(typeof(T), className, r.Key, r.Value)).ToList();
            return Task.FromResult<IEnumerable<T>>(found);
        }
    }
}
