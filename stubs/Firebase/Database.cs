// Stand-in for Firebase Realtime Database: a small in-memory JSON tree with Firebase's paths, push keys, ordering and limits; nothing leaves the machine. Not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    /// <summary>
    /// The tree, as Firebase keeps it: objects and leaves (string, long, double, bool) only.
    /// Arrays are stored as objects keyed "0", "1", ...; null and empty values are deletions, and
    /// emptied parents disappear. Emptied on Engine.Resetting.
    /// </summary>
    internal static class DatabaseTree
    {
        private const string PushChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";

        private static JToken root;
        private static long pushCount;

        static DatabaseTree()
        {
            UnityEngine.Engine.Resetting += () =>
            {
                root = null;
                pushCount = 0;
            };
        }

        internal static JToken Read(string[] path)
        {
            var node = root;
            foreach (var segment in path)
            {
                var obj = node as JObject;
                if (obj == null) return null;
                node = obj[segment];
            }
            return node;
        }

        internal static void Write(string[] path, JToken value)
        {
            value = Normalize(value);
            if (path.Length == 0)
            {
                root = value;
                return;
            }
            if (value == null)
            {
                Delete(path);
                return;
            }
            var obj = root as JObject;
            if (obj == null)
            {
                obj = new JObject();
                root = obj;
            }
            for (var i = 0; i < path.Length - 1; i++)
            {
                var next = obj[path[i]] as JObject;
                if (next == null)
                {
                    next = new JObject();
                    obj[path[i]] = next;
                }
                obj = next;
            }
            obj[path[path.Length - 1]] = value;
        }

        private static void Delete(string[] path)
        {
            var chain = new List<JObject>();
            var obj = root as JObject;
            for (var i = 0; i < path.Length - 1 && obj != null; i++)
            {
                chain.Add(obj);
                obj = obj[path[i]] as JObject;
            }
            if (obj == null) return;
            obj.Remove(path[path.Length - 1]);
            // Prune parents left empty, deepest first.
            for (var i = chain.Count - 1; i >= 0 && !obj.HasValues; i--)
            {
                chain[i].Remove(path[i]);
                obj = chain[i];
            }
            if (root is JObject && !root.HasValues)
            {
                root = null;
            }
        }

        /// <summary>A fresh key, unique and later in key order than every key pushed before.</summary>
        internal static string NextPushKey()
        {
            // The key is the push counter written in base 64, with the most significant digit
            // first and padded to 20 characters. For example, the third push (counter 2) gives
            // nineteen '-' followed by '1'. PushChars is in ascending character order, so later
            // keys sort after earlier ones. Unlike Firebase, whose push keys begin with the client
            // time in milliseconds and end in random characters, these keys carry no time or
            // randomness, and the same sequence starts again after Engine.Resetting.
            var n = pushCount++;
            var key = new char[20];
            for (var i = key.Length - 1; i >= 0; i--)
            {
                key[i] = PushChars[(int)(n % 64)];
                n /= 64;
            }
            return new string(key);
        }

        /// <summary>A deep copy in the tree's own form, or null for nothing.</summary>
        internal static JToken Normalize(JToken value)
        {
            if (value == null) return null;
            switch (value.Type)
            {
                case JTokenType.Object:
                {
                    var result = new JObject();
                    foreach (var property in ((JObject)value).Properties())
                    {
                        CheckKey(property.Name);
                        var child = Normalize(property.Value);
                        if (child != null) result[property.Name] = child;
                    }
                    return result.HasValues ? result : null;
                }
                case JTokenType.Array:
                {
                    var result = new JObject();
                    var index = 0;
                    foreach (var item in (JArray)value)
                    {
                        var child = Normalize(item);
                        if (child != null) result[index.ToString(System.Globalization.CultureInfo.InvariantCulture)] = child;
                        index++;
                    }
                    return result.HasValues ? result : null;
                }
                case JTokenType.Integer:
                    return new JValue(Convert.ToInt64(((JValue)value).Value, System.Globalization.CultureInfo.InvariantCulture));
                case JTokenType.Float:
                    return new JValue(Convert.ToDouble(((JValue)value).Value, System.Globalization.CultureInfo.InvariantCulture));
                case JTokenType.String:
                case JTokenType.Boolean:
                    return new JValue(((JValue)value).Value);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    throw new ArgumentException("Firebase Database cannot store a value of type " + value.Type);
            }
        }

        /// <summary>Converts what SetValueAsync accepts: primitives, dictionaries with string keys, lists.</summary>
        internal static JToken FromObject(object value)
        {
            if (value == null) return null;
            if (value is string || value is char) return new JValue(value.ToString());
            if (value is bool) return new JValue((bool)value);
            if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
                return new JValue(Convert.ToInt64(value, System.Globalization.CultureInfo.InvariantCulture));
            if (value is ulong || value is float || value is double || value is decimal)
                return new JValue(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
            var dictionary = value as IDictionary;
            if (dictionary != null)
            {
                var result = new JObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    var key = entry.Key as string;
                    if (key == null) throw new ArgumentException("Firebase Database keys must be strings");
                    result[key] = FromObject(entry.Value) ?? JValue.CreateNull();
                }
                return result;
            }
            var list = value as IEnumerable;
            if (list != null)
            {
                var result = new JArray();
                foreach (var item in list)
                {
                    result.Add(FromObject(item) ?? JValue.CreateNull());
                }
                return result;
            }
            throw new ArgumentException("Firebase Database cannot store a value of type " + value.GetType().Name);
        }

        internal static void CheckKey(string key)
        {
            // Only empty keys and these six characters are rejected here. Firebase also refuses
            // keys longer than 768 bytes and keys containing ASCII control characters 0-31 or 127,
            // which this stub accepts.
            if (string.IsNullOrEmpty(key) || key.IndexOfAny(new[] { '.', '#', '$', '[', ']', '/' }) >= 0)
            {
                throw new ArgumentException("Invalid Firebase Database key: '" + key + "'");
            }
        }

        /// <summary>Firebase's key order: 32-bit integer keys first, by value, then the rest as strings.</summary>
        internal static int CompareKeys(string a, string b)
        {
            int ia, ib;
            var aIsInt = IsIntKey(a, out ia);
            var bIsInt = IsIntKey(b, out ib);
            if (aIsInt && bIsInt) return ia.CompareTo(ib);
            if (aIsInt) return -1;
            if (bIsInt) return 1;
            return string.CompareOrdinal(a, b);
        }

        internal static bool IsIntKey(string key, out int value)
        {
            return int.TryParse(key, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out value)
                && value.ToString(System.Globalization.CultureInfo.InvariantCulture) == key;
        }

        /// <summary>Firebase's order of child values: none, false, true, numbers, strings, objects.</summary>
        internal static int CompareValues(JToken a, JToken b)
        {
            var ra = Rank(a);
            var rb = Rank(b);
            if (ra != rb) return ra.CompareTo(rb);
            switch (ra)
            {
                case 3: return a.Value<double>().CompareTo(b.Value<double>());
                case 4: return string.CompareOrdinal(a.Value<string>(), b.Value<string>());
                default: return 0;
            }
        }

        private static int Rank(JToken value)
        {
            if (value == null) return 0;
            switch (value.Type)
            {
                case JTokenType.Boolean: return value.Value<bool>() ? 2 : 1;
                case JTokenType.Integer:
                case JTokenType.Float: return 3;
                case JTokenType.String: return 4;
                default: return 5;
            }
        }

        /// <summary>The node as JSON, with array-like objects (keys 0..n, mostly present) written as arrays.</summary>
        internal static JToken ToJson(JToken node)
        {
            var obj = node as JObject;
            if (obj == null) return node == null ? null : node.DeepClone();
            var keys = obj.Properties().Select(p => p.Name).ToList();
            var max = -1;
            var arrayLike = keys.Count > 0;
            foreach (var key in keys)
            {
                int index;
                if (!IsIntKey(key, out index) || index < 0)
                {
                    arrayLike = false;
                    break;
                }
                max = Math.Max(max, index);
            }
            arrayLike = arrayLike && max < 2 * keys.Count;
            if (arrayLike)
            {
                var array = new JArray();
                for (var i = 0; i <= max; i++)
                {
                    var child = obj[i.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                    array.Add(child == null ? JValue.CreateNull() : ToJson(child));
                }
                return array;
            }
            var result = new JObject();
            foreach (var key in keys.OrderBy(k => k, Comparer<string>.Create(CompareKeys)))
            {
                result[key] = ToJson(obj[key]);
            }
            return result;
        }

        internal static JToken ParseJson(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                var token = JToken.ReadFrom(reader);
                if (reader.Read()) throw new JsonReaderException("Unexpected text after the JSON value");
                return token;
            }
        }
    }

    /// <summary>The database; RootReference is the top of the in-memory tree.</summary>
    public class FirebaseDatabase
    {
        private static readonly FirebaseDatabase defaultInstance = new FirebaseDatabase();

        private FirebaseDatabase()
        {
        }

        public static FirebaseDatabase DefaultInstance
        {
            get { return defaultInstance; }
        }

        public DatabaseReference RootReference
        {
            get { return new DatabaseReference(new string[0]); }
        }
    }

    /// <summary>
    /// A read of one location: its children ordered by key, or by a child's value
    /// (OrderByChild, ties by key), and cut to the first n (LimitToFirst).
    /// </summary>
    public class Query
    {
        internal readonly string[] path;
        private readonly string orderByChild;
        private readonly int limitToFirst;

        internal Query(string[] path, string orderByChild, int limitToFirst)
        {
            this.path = path;
            this.orderByChild = orderByChild;
            this.limitToFirst = limitToFirst;
        }

        public Query OrderByChild(string path)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentException("OrderByChild needs a child path");
            return new Query(this.path, path, limitToFirst);
        }

        public Query LimitToFirst(int limit)
        {
            if (limit <= 0) throw new ArgumentException("LimitToFirst needs a positive limit");
            return new Query(path, orderByChild, limit);
        }

        public FirebaseTask<DataSnapshot> GetValueAsync()
        {
            // The read comes straight from the in-memory tree, and the returned task is already
            // finished. In Firebase, GetValueAsync completes later, after the value arrives from
            // the server or the local cache.
            var node = DatabaseTree.Read(path);
            var key = path.Length == 0 ? null : path[path.Length - 1];
            var obj = node as JObject;
            if (obj == null)
            {
                return FirebaseTask<DataSnapshot>.FromResult(new DataSnapshot(key, node == null ? null : node.DeepClone(), null));
            }
            IEnumerable<JProperty> children = obj.Properties().OrderBy(p => p.Name, Comparer<string>.Create(DatabaseTree.CompareKeys));
            if (orderByChild != null)
            {
                var childPath = orderByChild.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                children = children.OrderBy(p => ChildValue(p.Value, childPath), Comparer<JToken>.Create(DatabaseTree.CompareValues));
            }
            if (limitToFirst > 0)
            {
                children = children.Take(limitToFirst);
            }
            var ordered = children.Select(p => new KeyValuePair<string, JToken>(p.Name, p.Value.DeepClone())).ToList();
            return FirebaseTask<DataSnapshot>.FromResult(new DataSnapshot(key, null, ordered));
        }

        private static JToken ChildValue(JToken node, string[] childPath)
        {
            foreach (var segment in childPath)
            {
                var obj = node as JObject;
                if (obj == null) return null;
                node = obj[segment];
            }
            return node;
        }
    }

    /// <summary>A location in the tree: Child paths may hold '/', Push makes a new ordered key.</summary>
    public class DatabaseReference : Query
    {
        internal DatabaseReference(string[] path) : base(path, null, 0)
        {
        }

        public string Key
        {
            get { return path.Length == 0 ? null : path[path.Length - 1]; }
        }

        public DatabaseReference Child(string pathString)
        {
            if (pathString == null) throw new ArgumentNullException("pathString");
            var segments = pathString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var segment in segments)
            {
                DatabaseTree.CheckKey(segment);
            }
            return new DatabaseReference(path.Concat(segments).ToArray());
        }

        public DatabaseReference Push()
        {
            return new DatabaseReference(path.Concat(new[] { DatabaseTree.NextPushKey() }).ToArray());
        }

        public FirebaseTask SetValueAsync(object value)
        {
            try
            {
                // The write is in the tree and the task is finished before this method returns.
                // Firebase applies the write locally but completes the task only once the server
                // has confirmed it.
                DatabaseTree.Write(path, DatabaseTree.FromObject(value));
                UnityEngine.Networking.GameServerStandIn.DatabaseWritten(path);
                return FirebaseTask.Done();
            }
            catch (ArgumentException e)
            {
                return FirebaseTask.Failed(e);
            }
        }

        public FirebaseTask SetRawJsonValueAsync(string jsonValue)
        {
            try
            {
                DatabaseTree.Write(path, jsonValue == null ? null : DatabaseTree.ParseJson(jsonValue));
                UnityEngine.Networking.GameServerStandIn.DatabaseWritten(path);
                return FirebaseTask.Done();
            }
            catch (Exception e) when (e is JsonException || e is ArgumentException)
            {
                return FirebaseTask.Failed(e);
            }
        }
    }

    /// <summary>What a read found: the location's key, its children in the query's order, its JSON.</summary>
    public class DataSnapshot
    {
        private readonly JToken value;
        private readonly List<KeyValuePair<string, JToken>> children;

        /// <summary>Either a value (a leaf, or an object whose children go in key order) or the ordered children.</summary>
        internal DataSnapshot(string key, JToken value, List<KeyValuePair<string, JToken>> orderedChildren)
        {
            Key = key;
            var obj = value as JObject;
            if (obj != null)
            {
                orderedChildren = obj.Properties()
                    .OrderBy(p => p.Name, Comparer<string>.Create(DatabaseTree.CompareKeys))
                    .Select(p => new KeyValuePair<string, JToken>(p.Name, p.Value))
                    .ToList();
                value = null;
            }
            this.value = value;
            children = orderedChildren != null && orderedChildren.Count > 0 ? orderedChildren : null;
        }

        public string Key { get; private set; }

        public bool HasChildren
        {
            get { return children != null; }
        }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                if (children == null) return Enumerable.Empty<DataSnapshot>();
                return children.Select(c => new DataSnapshot(c.Key, c.Value, null)).ToList();
            }
        }

        /// <summary>The JSON of what was read (children in the query's order), or null if nothing is there.</summary>
        public string GetRawJsonValue()
        {
            if (children == null)
            {
                return value == null ? null : value.ToString(Formatting.None);
            }
            var obj = new JObject();
            foreach (var child in children)
            {
                obj[child.Key] = child.Value;
            }
            var asArray = DatabaseTree.ToJson(obj) as JArray;
            if (asArray != null)
            {
                return asArray.ToString(Formatting.None);
            }
            var ordered = new JObject();
            foreach (var child in children)
            {
                ordered[child.Key] = DatabaseTree.ToJson(child.Value);
            }
            return ordered.ToString(Formatting.None);
        }
    }
}
