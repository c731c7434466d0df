/*
 * Describes a user assigned to a building. Equality and hashing depend on Email alone, so any two
 * instances with the same Email count as one user in sets and dictionaries, even if their ids or
 * names differ.
 */
using System;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
    public class AssignedUser : IEquatable<AssignedUser>
    {
        [JsonPropertyName("buildingId")]
        public long BuildingId { get; set; }

        [JsonPropertyName("isOwner")]
        public bool IsOwner { get; set; }

        [JsonPropertyName("id")]
        public string Id { get; set; }

        [JsonPropertyName("displayName")]
        public string DisplayName { get; set; }

        [JsonPropertyName("type")]
        public AssignedUserType Type { get; set; }

        [JsonPropertyName("email")]
        public string Email { get; set; }

        [JsonPropertyName("givenName")]
        public string GivenName { get; set; }

        [JsonPropertyName("surName")]
        public string Surname { get; set; }

        [JsonPropertyName("isStaff")]
        public bool IsStaff { get; set; }

        /// <summary>
        /// Shows Email and falls back to DisplayName only when Email is null; an empty Email is
        /// still used.
        /// </summary>
        public string Name => Email ?? DisplayName;

        /// <summary>
        /// Only code in this assembly can set it, but other code can read it.
        /// </summary>
        public string Subtitle { get; internal set; }

        public bool ShowUnassignButton { get; set; }

        #region Equality

        public bool Equals(AssignedUser other)
        {
            if (other == null)
                return false;

            // Compares Email only. Two users whose Email is null are therefore equal, and they
            // also share hash 0.
            return other.Email == Email;
        }

        public override bool Equals(object obj)
        {

            // Returns false for null and for objects of any other type before it calls the typed
            // overload.
            if (!(obj is AssignedUser other))
                return false;

            return Equals(other);
        }

        /// <summary>
        /// Hashes Email, the one field that equality compares; a null Email hashes as 0.
        /// </summary>
        public override int GetHashCode()
        {
            return Email?.GetHashCode() ?? 0;
        }

        #endregion
    }
}
