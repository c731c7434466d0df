// Stands in for android.os.Bundle: a plain map of keys to values.
using System.Collections.Generic;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        /// <summary>
        /// A null source gives an empty bundle here, where Android's copy constructor throws.
        /// </summary>
        public Bundle(Bundle other)
        {
            if (other != null)
            {
                PutAll(other);
            }
        }

        /// <summary>A fresh empty bundle each time (the real one is shared and read-only).</summary>
        public static Bundle Empty => new Bundle();

        public bool IsEmpty => values.Count == 0;

        public int Size() => values.Count;

        public ICollection<string> KeySet() => values.Keys;

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public void Remove(string key) => values.Remove(key);

        public void Clear() => values.Clear();

        public void PutAll(Bundle bundle)
        {
            foreach (var pair in bundle.values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        /// <summary>The value as a Java object (strings, numbers and booleans wrapped), or null.</summary>
        public Java.Lang.Object Get(string key)
        {
            if (!values.TryGetValue(key, out var value) || value == null)
            {
                return null;
            }

            switch (value)
            {
                case Java.Lang.Object o: return o;
                case string s: return new Java.Lang.String(s);
                case bool b: return new Java.Lang.Boolean(b);
                case int i: return new Java.Lang.Integer(i);
                // Longs and any other values come back as Java strings of their text, where
                // Android returns the boxed value itself, such as a Long.
                default: return new Java.Lang.String(value.ToString());
            }
        }

        public void PutString(string key, string value) => values[key] = value;

        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;

        public string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public void PutInt(string key, int value) => values[key] = value;

        public int GetInt(string key) => GetInt(key, 0);

        public int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public void PutLong(string key, long value) => values[key] = value;

        public long GetLong(string key) => GetLong(key, 0);

        public long GetLong(string key, long defaultValue) => values.TryGetValue(key, out var v) && v is long l ? l : defaultValue;

        public void PutBoolean(string key, bool value) => values[key] = value;

        public bool GetBoolean(string key) => GetBoolean(key, false);

        public bool GetBoolean(string key, bool defaultValue) => values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;

        public void PutBundle(string key, Bundle value) => values[key] = value;

        public Bundle GetBundle(string key) => values.TryGetValue(key, out var v) ? v as Bundle : null;

        public void PutParcelable(string key, Java.Lang.Object value) => values[key] = value;

        public Java.Lang.Object GetParcelable(string key) => values.TryGetValue(key, out var v) ? v as Java.Lang.Object : null;

        public override string ToString() => "Bundle[" + string.Join(", ", values.Keys) + "]";
    }
}
