// Stand-in for Xamarin.Essentials' SecureStorage: the values are kept in securestorage.json in
// the app's data folder (this machine has no keystore), so they survive a restart of the app.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly KeyValueFile Store = new KeyValueFile("securestorage.json");

        /// <summary>
        /// Null when the key is not set.
        /// </summary>
        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(Store.Get(key));
        }

        public static Task SetAsync(string key, string value)
        {
            Store.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            return Store.Remove(key);
        }

        public static void RemoveAll()
        {
            Store.Clear();
        }
    }
}
