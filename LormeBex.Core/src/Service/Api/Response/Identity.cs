/*
 * Models a sign-in identity read with System.Text.Json: the sign-in type, the issuer, the issuer's
 * assigned id, and an OData type tag.
 */
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
	public class Identity
	{
		[JsonPropertyName("signInType")]
		public string SignInType { get; set; }

		[JsonPropertyName("issuer")]
		public string Issuer { get; set; }

		[JsonPropertyName("issuerAssignedId")]
		public string IssuerAssignedId { get; set; }

		[JsonPropertyName("@odata.type")]
		public string OdataType { get; set; }
	}
}
