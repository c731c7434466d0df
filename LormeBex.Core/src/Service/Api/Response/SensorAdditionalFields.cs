using System.Text.Json.Serialization;
namespace LormeBex.Core.Service.Api.Response
{
    /// <summary>
    /// Value is object, so after deserialization it usually holds a JsonElement.
    /// </summary>
    public class SensorAdditionalFields
    {
        [JsonPropertyName("value")]
        public object Value { get; set; }

        [JsonPropertyName("fieldKey")]
        public string FieldKey { get; set; }

        public bool Equals(SensorAdditionalFields other)
        {
            if (other == null)
            {
                return false;
            }

            // Value is compared by its text, since a deserialized JsonElement has no value
            // equality of its own.
            return this.FieldKey == other.FieldKey && this.Value?.ToString() == other.Value?.ToString();
        }

        public override bool Equals(object obj)
        {
            // The as-cast returns false for null and for any other type.
            if (obj as SensorAdditionalFields == null)
                return false;
            else
                return Equals((SensorAdditionalFields) obj);
        }

        /// <summary>
        /// Hashes Value's text, or FieldKey when Value is null; throws NullReferenceException when
        /// both are null.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.Value?.ToString() ?? this.FieldKey).GetHashCode();
        }
    }
}
