// Stand-in plumbing for android.util.AttributeSet: the attributes of one element of a layout XML file.
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.Util;

namespace StandIn
{
    internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        internal const string AndroidNs = "http://schemas.android.com/apk/res/android";
        internal const string AppNs = "http://schemas.android.com/apk/res-auto";

        readonly XAttribute[] attributes;

        internal XmlAttributeSet(XElement element)
        {
            Element = element;
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray();
        }

        internal XElement Element { get; }

        public int AttributeCount => attributes.Length;

        public string IdAttribute => Android("id");

        public string ClassAttribute => GetAttributeValue(null, "class");

        public string GetAttributeName(int index) => attributes[index].Name.LocalName;

        public string GetAttributeValue(int index) => attributes[index].Value;

        public string GetAttributeValue(string namespaceUri, string name)
        {
            var attribute = Element.Attribute(XName.Get(name, namespaceUri ?? ""));
            if (attribute == null && namespaceUri == AppNs)
            {
                // Some layouts declare the app namespace under another URI; match by local name.
                attribute = attributes.FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName != AndroidNs && a.Name.NamespaceName != "");
            }

            return attribute?.Value;
        }

        internal string Android(string name) => GetAttributeValue(AndroidNs, name);

        internal string App(string name) => GetAttributeValue(AppNs, name);

        public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue)
        {
            var id = ResourceMap.Resolve(GetAttributeValue(namespaceUri, attribute));
            return id != 0 ? id : defaultValue;
        }

        public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue)
        {
            var value = GetAttributeValue(namespaceUri, attribute);
            // Only the exact text "true" counts here; Android also reads "1" and "TRUE" as true.
            return value == null ? defaultValue : value == "true";
        }

        public int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue)
        {
            var value = GetAttributeValue(namespaceUri, attribute);
            // Only decimal text parses here; Android also reads 0x hex and # colour values.
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsed) ? parsed : defaultValue;
        }

        public float GetAttributeFloatValue(string namespaceUri, string attribute, float defaultValue)
        {
            var value = GetAttributeValue(namespaceUri, attribute);
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var parsed) ? parsed : defaultValue;
        }
    }
}
