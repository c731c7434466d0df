// Stand-in for contentful.csharp's Contentful.Core.Models.Asset and File (the package is not served).
namespace Contentful.Core.Models
{
    /// <summary>
    /// A media file linked from an entry, filled when the query's include level resolves the link.
    /// </summary>
    public class Asset
    {
        public string Title { get; set; }

        public File File { get; set; }
    }

    public class File
    {
        /// <summary>
        /// Protocol-relative, as the delivery server gives it: "//images.example/name.jpg".
        /// </summary>
        public string Url { get; set; }

        public string FileName { get; set; }

        public string ContentType { get; set; }
    }
}
