// Stand-in for contentful.csharp's Contentful.Core.Search.QueryBuilder<T> (the package is not served).
using System.Collections.Generic;

namespace Contentful.Core.Search
{
    /// <summary>
    /// Collects the query of an entries request: field equality filters, the locale and the
    /// include level. ContentfulClient.GetEntries applies them to the local content.
    /// </summary>
    public class QueryBuilder<T>
    {
        internal List<KeyValuePair<string, string>> Equalities { get; } = new List<KeyValuePair<string, string>>();

        internal string Locale { get; private set; }

        /// <summary>
        /// The delivery server resolves one level of links when the query names none.
        /// </summary>
        internal int IncludeLevels { get; private set; } = 1;

        /// <summary>
        /// Keeps entries whose field at the path ("sys.id", "fields.title") equals the value.
        /// </summary>
        public QueryBuilder<T> FieldEquals(string field, string value)
        {
            Equalities.Add(new KeyValuePair<string, string>(field, value));
            return this;
        }

        public QueryBuilder<T> LocaleIs(string locale)
        {
            Locale = locale;
            return this;
        }

        public QueryBuilder<T> Include(int levels)
        {
            IncludeLevels = levels;
            return this;
        }
    }
}
