/*
 * Holds one string; it has no JSON attribute, so its JSON name follows the serializer's naming
 * policy.
 */
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Request
{
    public class LocalTokenRequest
    {
        public string GDI { get; set; }
    }
}
