/*
 * Models a System.Text.Json response in which a device unit carries a list of series. Each series
 * names a datapoint and holds samples, where X is a timestamp and Y a double reading.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
	public class Datum
	{
		[JsonPropertyName("datapoint")]
		public string Datapoint { get; set; }

		[JsonPropertyName("values")]
		public List<Value> Values { get; set; }
	}

	public class BuildingEnergyResponse
	{
		[JsonPropertyName("deviceUnitId")]
		public string DeviceUnitId { get; set; }

		[JsonPropertyName("data")]
		public List<Datum> Data { get; set; }
	}

	public class Value
	{
		[JsonPropertyName("x")]
		public DateTime X { get; set; }

		[JsonPropertyName("y")]
		public double Y { get; set; }
	}
}
