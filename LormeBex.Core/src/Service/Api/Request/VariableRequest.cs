using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Request
{
    public class VariableRequest
    {
        /// <summary>
        /// Value variable
        /// </summary>
        [JsonPropertyName("value")]
        public object Value { get; set; }

        /// <summary>
        /// Name variable, default value "$mode$"
        /// </summary>
        [JsonPropertyName("varName")]
        public string VarName { get; set; } = "$mode$";
    }
}
