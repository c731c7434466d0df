// Stand-in for Xamarin.Essentials' Preferences: key/value settings kept in preferences.json in
// the app's data folder, so they survive a restart of the app.
using System;
using System.Globalization;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly KeyValueFile Store = new KeyValueFile("preferences.json");

        public static bool ContainsKey(string key)
        {
            return Store.ContainsKey(key);
        }

        public static void Remove(string key)
        {
            Store.Remove(key);
        }

        public static void Clear()
        {
            Store.Clear();
        }

        /// <summary>
        /// Returns defaultValue when the key is not set.
        /// </summary>
        public static string Get(string key, string defaultValue)
        {
            return Store.Get(key) ?? defaultValue;
        }

        public static void Set(string key, string value)
        {
            // As on the phone, setting null removes the key.
            if (value == null)
            {
                Store.Remove(key);
                return;
            }

            Store.Set(key, value);
        }

        /// <summary>
        /// Returns defaultValue when the key is not set or does not hold a date.
        /// </summary>
        public static DateTime Get(string key, DateTime defaultValue)
        {
            var text = Store.Get(key);
            return text != null && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var value)
                ? value
                : defaultValue;
        }

        /// <summary>
        /// Kept with its kind (UTC, local or unspecified).
        /// </summary>
        public static void Set(string key, DateTime value)
        {
            Store.Set(key, value.ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
