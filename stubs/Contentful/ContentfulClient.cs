// Stand-in for contentful.csharp's Contentful.Core.ContentfulClient and the Contentful delivery server
// behind it (neither can be had here). Content comes from the JSON files under content/, copied to
// <output>/contentful/; no HTTP request is made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Contentful.Core.Configuration;
using Contentful.Core.Models;
using Contentful.Core.Search;
using Newtonsoft.Json.Linq;

namespace Contentful.Core
{
    /// <summary>
    /// Reads locales.json, assets.json and entries/*.json. Each entry has "sys" (with "id") and
    /// "fields", every field holding one value per locale code. An entry is returned in the
    /// query's locale: a field with no value there takes the value of the locale's fallback chain,
    /// then its links to assets are replaced by the assets (in the same locale) when the include
    /// level is at least 1, and the fields are mapped onto T by Newtonsoft.Json.
    /// </summary>
    public class ContentfulClient
    {
        private readonly string _contentFolder;

        public ContentfulClient(HttpClient httpClient, ContentfulOptions options)
        {
            _contentFolder = Path.Combine(Path.GetDirectoryName(typeof(ContentfulClient).Assembly.Location), "contentful");
        }

        public Task<IEnumerable<Locale>> GetLocales()
        {
            return Task.FromResult<IEnumerable<Locale>>(ReadLocales());
        }

        public Task<IEnumerable<T>> GetEntries<T>(QueryBuilder<T> queryBuilder)
        {
            var locales = ReadLocales();
            var locale = queryBuilder.Locale ?? locales.Single(l => l.Default).Code;
            if (locales.All(l => l.Code != locale))
            {
                throw new ArgumentException($"Unknown locale: {locale}");
            }

            var assets = ((JArray)ReadJson("assets.json")["items"]).OfType<JObject>().ToList();
            var entries = new List<T>();
            foreach (var path in Directory.GetFiles(Path.Combine(_contentFolder, "entries"), "*.json").OrderBy(p => p, StringComparer.Ordinal))
            {
                var entry = JObject.Parse(System.IO.File.ReadAllText(path));
                if (!queryBuilder.Equalities.All(e => FieldValue(entry, e.Key, locale, locales) == e.Value))
                {
                    continue;
                }

                var fields = Localize((JObject)entry["fields"], locale, locales);
                if (queryBuilder.IncludeLevels >= 1)
                {
                    ResolveAssetLinks(fields, assets, locale, locales);
                }
                entries.Add(fields.ToObject<T>());
            }
            return Task.FromResult<IEnumerable<T>>(entries);
        }

        private List<Locale> ReadLocales()
        {
            return ReadJson("locales.json")["items"].ToObject<List<Locale>>();
        }

        private JObject ReadJson(string name)
        {
            return JObject.Parse(System.IO.File.ReadAllText(Path.Combine(_contentFolder, name)));
        }

        /// <summary>
        /// "sys.id" and other sys paths are read as they are; "fields.name" in the query's locale.
        /// </summary>
        private static string FieldValue(JObject entry, string path, string locale, List<Locale> locales)
        {
            if (path.StartsWith("fields.", StringComparison.Ordinal))
            {
                var name = path.Substring("fields.".Length);
                return (string)LocalizedValue(entry["fields"]?[name] as JObject, locale, locales);
            }
            return (string)entry.SelectToken(path);
        }

        private static JObject Localize(JObject fields, string locale, List<Locale> locales)
        {
            var localized = new JObject();
            foreach (var field in fields?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                var value = LocalizedValue(field.Value as JObject, locale, locales);
                if (value != null)
                {
                    localized[field.Name] = value.DeepClone();
                }
            }
            return localized;
        }

        private static JToken LocalizedValue(JObject valuesByLocale, string locale, List<Locale> locales)
        {
            var visited = new HashSet<string>();
            for (var code = locale; code != null && visited.Add(code); code = locales.FirstOrDefault(l => l.Code == code)?.FallbackCode)
            {
                if (valuesByLocale?[code] != null)
                {
                    return valuesByLocale[code];
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces every {"sys":{"type":"Link","linkType":"Asset","id":...}} below the token with
        /// the asset's localized fields. A link to an unknown asset stays as it is.
        /// </summary>
        private static void ResolveAssetLinks(JToken token, List<JObject> assets, string locale, List<Locale> locales)
        {
            foreach (var child in token.Children().ToList())
            {
                var link = child as JObject;
                var sys = link?["sys"] as JObject;
                if (sys != null && (string)sys["type"] == "Link" && (string)sys["linkType"] == "Asset")
                {
                    var asset = assets.FirstOrDefault(a => (string)a["sys"]?["id"] == (string)sys["id"]);
                    if (asset != null)
                    {
                        var resolved = Localize((JObject)asset["fields"], locale, locales);
                        resolved["sys"] = asset["sys"].DeepClone();
                        link.Replace(resolved);
                    }
                    continue;
                }
                ResolveAssetLinks(child, assets, locale, locales);
            }
        }
    }
}
