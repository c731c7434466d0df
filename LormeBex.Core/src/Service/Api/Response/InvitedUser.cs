/*
 * An invited user's email address and the date the invitation was sent, read from JSON.
 */
using System;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
    public class InvitedUser
    {
        [JsonPropertyName("email")]
        public string Email { get; set; }

        [JsonPropertyName("invitationDate")]
        public DateTime InvitationDate { get; set; }
    }
}
