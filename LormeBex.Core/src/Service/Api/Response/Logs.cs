/*
 * Models paged log results read with System.Text.Json. LogDataWrapper holds one batch of LogData
 * records plus a total count, and LocalTokenResponse carries a single token string.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
	public class LocalTokenResponse
	{
		[JsonPropertyName("token")]
		public string Token { get; set; }
	}

	public class LogData
	{
		[JsonPropertyName("ack")]
		public bool Ack { get; set; }

		[JsonPropertyName("autoHeal")]
		public bool AutoHeal { get; set; }

		/// <summary>
		/// Typed object, so System.Text.Json gives a JsonElement, not a CLR value; Information and
		/// MappedException behave the same way.
		/// </summary>
		[JsonPropertyName("ackedReason")]
		public object AcknowledgedReason { get; set; }

		/// <summary>
		/// Kept as an unparsed JsonElement, so its shape must be checked by whoever reads the
		/// record.
		/// </summary>
		[JsonPropertyName("data")]
		public JsonElement Data { get; set; }

		[JsonPropertyName("dataPoint")]
		public string DataPoint { get; set; }

		[JsonPropertyName("dateTime")]
		public DateTime DateTime { get; set; }

		[JsonPropertyName("deviceUniqueId")]
		public string DeviceUniqueId { get; set; }

		[JsonPropertyName("information")]
		public object Information { get; set; }

		[JsonPropertyName("isStaff")]
		public bool IsStaff { get; set; }

		[JsonPropertyName("mappedException")]
		public object MappedException { get; set; }

		[JsonPropertyName("recordType")]
		public string RecordType { get; set; }

		[JsonPropertyName("userName")]
		public string UserName { get; set; }
		
		/// <summary>
		/// Has no JsonPropertyName, so it binds by its own name under the serializer options in
		/// use.
		/// </summary>
		public int BuildingId { get; set; }

		[JsonPropertyName("texts")]
		public Dictionary<string, string> Texts { get; set; }
	}

	public class LogDataWrapper
	{
		[JsonPropertyName("data")]
		public List<LogData> Data { get; set; }
		
		/// <summary>
		/// Read separately from Data, so it need not equal Data.Count.
		/// </summary>
		[JsonPropertyName("total")]
		public int Total { get; set; }
	}
}
