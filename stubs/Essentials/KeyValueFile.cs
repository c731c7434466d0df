// Part of the Xamarin.Essentials stand-in: the JSON file behind Preferences, SecureStorage and
// VersionTracking, kept in the app's data folder. The file is read on every access, so it stays
// the truth across process starts and when the data folder changes.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    internal sealed class KeyValueFile
    {
        // One lock for all files: reads and writes are short and the files small.
        private static readonly object FileLock = new object();

        private readonly string _fileName;

        public KeyValueFile(string fileName)
        {
            _fileName = fileName;
        }

        private string FilePath => Path.Combine(FileSystem.AppDataDirectory, _fileName);

        public string Get(string key)
        {
            lock (FileLock)
            {
                return Read(FilePath).TryGetValue(key, out var value) ? value : null;
            }
        }

        public bool ContainsKey(string key)
        {
            lock (FileLock)
            {
                return Read(FilePath).ContainsKey(key);
            }
        }

        public void Set(string key, string value)
        {
            lock (FileLock)
            {
                var path = FilePath;
                var values = Read(path);
                values[key] = value;
                Write(path, values);
            }
        }

        public bool Remove(string key)
        {
            lock (FileLock)
            {
                var path = FilePath;
                var values = Read(path);
                if (!values.Remove(key))
                {
                    return false;
                }

                Write(path, values);
                return true;
            }
        }

        public void Clear()
        {
            lock (FileLock)
            {
                File.Delete(FilePath);
            }
        }

        private static Dictionary<string, string> Read(string path)
        {
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }

            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                ?? new Dictionary<string, string>();
        }

        private static void Write(string path, Dictionary<string, string> values)
        {
            // Written beside the file and moved over it, so a reader never sees half a file.
            var temporaryPath = path + ".tmp";
            File.WriteAllText(temporaryPath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(temporaryPath, path, true);
        }
    }
}
