/*
 * Request body that renames a sensor instance, sending an instance name and an app name.
 */
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Request
{
    public class RenameSensorInstanceRequest
    {
        [JsonPropertyName("instanceName")]
        public string InstanceName { get; set; }

        [JsonPropertyName("appName")]
        public string AppName { get; set; }
    }
}
