// Stands in for android.util.AttributeSet: the XML attributes of a view element being inflated.
namespace Android.Util
{
    public interface IAttributeSet
    {
        int AttributeCount { get; }

        string IdAttribute { get; }

        string ClassAttribute { get; }

        string GetAttributeName(int index);

        string GetAttributeValue(int index);

        /// <summary>The raw value of the attribute in that XML namespace (null = no namespace), or null.</summary>
        string GetAttributeValue(string namespaceUri, string name);

        /// <summary>The resource id an "@kind/name" value refers to, else <paramref name="defaultValue"/>.</summary>
        int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);

        bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue);

        int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue);

        float GetAttributeFloatValue(string namespaceUri, string attribute, float defaultValue);
    }
}
