// Stand-in for Firebase's Realtime Database (Firebase.Database): the server can't be had here, so this keeps
// the whole tree in memory. Values: long (whole numbers), double, string, bool, and nodes of named children;
// writing null removes a value, and nodes left empty disappear, as on the server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        static FirebaseDatabase defaultInstance;

        Dictionary<string, object> root = new Dictionary<string, object>();

        public static FirebaseDatabase DefaultInstance => defaultInstance ?? (defaultInstance = new FirebaseDatabase());

        public DatabaseReference RootReference => new DatabaseReference(this, new string[0]);

        public DatabaseReference GetReference(string path)
        {
            return RootReference.Child(path);
        }

        internal object Get(string[] path)
        {
            object node = root;
            foreach (string key in path)
            {
                if (!(node is Dictionary<string, object> children) || !children.TryGetValue(key, out node))
                {
                    return null;
                }
            }
            return node is Dictionary<string, object> empty && empty.Count == 0 ? null : Copy(node);
        }

        internal void Set(string[] path, object value)
        {
            value = Normalize(value);
            if (path.Length == 0)
            {
                root = value as Dictionary<string, object> ?? new Dictionary<string, object>();
                return;
            }
            var trail = new List<Dictionary<string, object>> { root };
            for (int i = 0; i < path.Length - 1; i++)
            {
                Dictionary<string, object> node = trail[i];
                if (!(node.TryGetValue(path[i], out object child) && child is Dictionary<string, object> next))
                {
                    if (value == null)
                    {
                        return;
                    }
                    node[path[i]] = next = new Dictionary<string, object>();
                }
                trail.Add(next);
            }
            if (value == null)
            {
                trail[path.Length - 1].Remove(path[path.Length - 1]);
                for (int i = path.Length - 1; i > 0 && trail[i].Count == 0; i--)
                {
                    trail[i - 1].Remove(path[i - 1]);
                }
            }
            else
            {
                trail[path.Length - 1][path[path.Length - 1]] = value;
            }
        }

        static object Normalize(object value)
        {
            switch (value)
            {
                case null:
                case string _:
                case bool _:
                    return value;
                case int _:
                case long _:
                case short _:
                case byte _:
                case uint _:
                    return Convert.ToInt64(value);
                case float _:
                case double _:
                    double d = Convert.ToDouble(value);
                    return d == Math.Floor(d) && Math.Abs(d) < long.MaxValue ? (object)(long)d : d;
                case IDictionary dict:
                    var node = new Dictionary<string, object>();
                    foreach (DictionaryEntry entry in dict)
                    {
                        object child = Normalize(entry.Value);
                        if (child != null)
                        {
                            node[entry.Key.ToString()] = child;
                        }
                    }
                    return node.Count > 0 ? node : null;
                case IList list:
                    // A list is stored under the keys "0", "1" and so on and is read back as a
                    // Dictionary; the real DataSnapshot.Value can give a List<object> for a node
                    // whose keys look like array indices.
                    return Normalize(Enumerable.Range(0, list.Count).ToDictionary(i => i.ToString(), i => list[i]));
                default:
                    throw new ArgumentException("Unsupported type for the database: " + value.GetType());
            }
        }

        static object Copy(object node)
        {
            return node is Dictionary<string, object> children
                ? children.ToDictionary(c => c.Key, c => Copy(c.Value))
                : node;
        }
    }

    public class DatabaseReference
    {
        readonly FirebaseDatabase database;
        readonly string[] path;

        internal DatabaseReference(FirebaseDatabase database, string[] path)
        {
            this.database = database;
            this.path = path;
        }

        public DatabaseReference Child(string pathString)
        {
            // Keys are not checked here; the real Child rejects a path holding '.', '#', '$', '['
            // or ']'.
            string[] keys = pathString.Split('/', StringSplitOptions.RemoveEmptyEntries);
            return new DatabaseReference(database, path.Concat(keys).ToArray());
        }

        public Task SetValueAsync(object value)
        {
            // The write is in place and the task is complete before this returns; the real
            // SetValueAsync completes later, once the server has answered.
            database.Set(path, value);
            return Task.CompletedTask;
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            return Task.FromResult(new DataSnapshot(database.Get(path)));
        }
    }

    public class DataSnapshot
    {
        internal DataSnapshot(object value)
        {
            Value = value;
        }

        /// <summary>long, double, string, bool, or Dictionary&lt;string, object&gt; for a node; null when empty.</summary>
        public object Value { get; }

        public bool Exists => Value != null;
    }
}
