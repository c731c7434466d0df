/*
 * Common response shape: a success flag read from "success" and an error message read from
 * "error".
 */
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
    public class BaseResponse
    {
        [JsonPropertyName("success")]
        public bool IsSuccess { get; set; }

        [JsonPropertyName("error")]
        public string Error { get; set; }
    }
}
