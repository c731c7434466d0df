// Stand-in for contentful.csharp's Contentful.Core.Models.Locale (the package is not served).
namespace Contentful.Core.Models
{
    public class Locale
    {
        public string Code { get; set; }

        /// <summary>
        /// The locale whose value is used when a field has none in this one; null for the default.
        /// </summary>
        public string FallbackCode { get; set; }

        public bool Default { get; set; }
    }
}
