/*
 * Models datapoint readings. A Datapoint maps string keys to DatapointMode values, and each
 * subclass holds one shape: numeric max/min/avg, heating/cooling, normal/reduced, or an enabled
 * flag. Payload wraps one integer.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
	public class Payload
	{
		[JsonPropertyName("value")]
		public int Value { get; set; }
	}

	public class Datapoint
	{
		public string Id { get; set; }
		/// <summary>
		/// Starts empty, so it is non-null until something assigns null.
		/// </summary>
		public Dictionary<string, DatapointMode> Values { get; set; } = new Dictionary<string, DatapointMode>();
	}

	/// <summary>
	/// Has no members, so a caller must check for or cast to a subclass before reading any value.
	/// </summary>
	public class DatapointMode
	{
	}

	#region DatapointModes

	public class NumericalMode : DatapointMode
	{
		public float? Max { get; set; }
		public float? Min { get; set; }
		public float? Avg { get; set; }
	}

	public class HeatingModeValues : DatapointMode
	{
		public float Heating { get; set; }
		public float Cooling { get; set; }
	}

	public class OperatingModeValues : DatapointMode
	{
		public float Normal { get; set; }
		public float Reduced { get; set; }
	}

	public class CoolingEnabledMode : DatapointMode
	{
		public bool Enabled { get; set; }
	}

	#endregion
}
