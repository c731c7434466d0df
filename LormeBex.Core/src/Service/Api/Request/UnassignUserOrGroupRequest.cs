/*
 * Body that lists group ids and user ids to unassign; the factory is the only way to build one.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Request
{
    internal class UnassignUserOrGroupRequest
    {
        [JsonPropertyName("groupIds")]
        public List<string> GroupIds { get; set; }

        [JsonPropertyName("userIds")]
        public List<string> UserIds { get; set; }

        private UnassignUserOrGroupRequest() { }

        /// <summary>
        /// Sets GroupIds to an empty list rather than null, so both keys serialize as arrays. A
        /// null userId still yields a one-element list holding null.
        /// </summary>
        public static UnassignUserOrGroupRequest CreateUnassignUserRequest(string userId)
            => new UnassignUserOrGroupRequest
            {
                GroupIds = new List<string>(),
                UserIds = new List<string> { userId}
            };
    }
}
