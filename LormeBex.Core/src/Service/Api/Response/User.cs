/*
 * Maps a user account record from the API, matching each JSON name through System.Text.Json
 * attributes. Fields typed as object come back as JsonElement values, so callers cannot simply
 * cast them to string.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
    public class User
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
        [JsonPropertyName("email")]
        public string Email { get; set; }
        [JsonPropertyName("displayName")]
        public string DisplayName { get; set; }
        [JsonPropertyName("givenName")]
        public string GivenName { get; set; }
        [JsonPropertyName("jobTitle")]
        public object JobTitle { get; set; }
        [JsonPropertyName("department")]
        public object Department { get; set; }
        [JsonPropertyName("companyName")]
        public object CompanyName { get; set; }
        [JsonPropertyName("surname")]
        public string Surname { get; set; }
        [JsonPropertyName("mobilePhone")]
        public string MobilePhone { get; set; }
        [JsonPropertyName("number")]
        public string Number { get; set; }
        [JsonPropertyName("state")]
        public object State { get; set; }
        [JsonPropertyName("tenant")]
        public string Tenant { get; set; }
        [JsonPropertyName("signature")]
        public object Signature { get; set; }
        [JsonPropertyName("claims")]
        public object Claims { get; set; }
        [JsonPropertyName("language")]
        public string Language { get; set; }
        /// <summary>
        /// Nullable, so a missing or null activate field can be told apart from false.
        /// </summary>
        [JsonPropertyName("activate")]
        public bool? Activate { get; set; }
        /// <summary>
        /// Each Identity is bound by its own mapping; a record without identities leaves the list
        /// null.
        /// </summary>
        [JsonPropertyName("identities")]
        public List<Identity> Identities { get; set; }
        [JsonPropertyName("creationType")]
        public string CreationType { get; set; }
        /// <summary>
        /// Not nullable: a record without createDate leaves DateTime.MinValue here.
        /// </summary>
        [JsonPropertyName("createDate")]
        public DateTime CreateDate { get; set; }
        [JsonPropertyName("modifyBy")]
        public object ModifyBy { get; set; }
        [JsonPropertyName("isAdmin")]
        public bool IsAdmin { get; set; }
    }
}
