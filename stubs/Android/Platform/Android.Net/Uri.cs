// Stands in for android.net.Uri: a parsed URI string.
using System;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        protected Uri(string text)
        {
            this.text = text ?? "";
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromParts(string scheme, string ssp, string fragment) => new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));

        System.Uri Parsed => System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? u : null;

        /// <summary>
        /// Everything before the first colon counts as the scheme, so "a/b:c" gives "a/b", where
        /// Android finds no scheme when '/', '?' or '#' comes first.
        /// </summary>
        public string Scheme
        {
            get
            {
                var colon = text.IndexOf(':');
                return colon > 0 ? text.Substring(0, colon) : null;
            }
        }

        public string Host => Parsed?.Host;

        public string Path => Parsed?.AbsolutePath;

        public string Query => Parsed?.Query.TrimStart('?');

        public string GetQueryParameter(string key)
        {
            var query = Query;
            if (string.IsNullOrEmpty(query))
            {
                return null;
            }

            foreach (var part in query.Split('&'))
            {
                var eq = part.IndexOf('=');
                var name = eq < 0 ? part : part.Substring(0, eq);
                if (System.Uri.UnescapeDataString(name) == key)
                {
                    return eq < 0 ? "" : System.Uri.UnescapeDataString(part.Substring(eq + 1));
                }
            }

            return null;
        }

        public override string ToString() => text;

        public override bool Equals(object obj) => obj is Uri other && other.text == text;

        public override int GetHashCode() => text.GetHashCode();
    }
}
