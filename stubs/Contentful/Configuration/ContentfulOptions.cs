// Stand-in for contentful.csharp's Contentful.Core.Configuration.ContentfulOptions (the package is not served).
namespace Contentful.Core.Configuration
{
    /// <summary>
    /// The account values a real client sends to the delivery server. The stand-in reads its
    /// content from local files and only keeps them.
    /// </summary>
    public class ContentfulOptions
    {
        public string DeliveryApiKey { get; set; }

        public string SpaceId { get; set; }

        public string Environment { get; set; }
    }
}
