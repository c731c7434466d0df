/*
 * Models sensor parameters read with System.Text.Json. A ParameterGroup holds the parameters of
 * one instance, with an optional parent id. Each Parameter carries its unit, data type, nullable
 * error and alert limits, and options. ParameterData gathers Datapoint entries and starts with an
 * empty list.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Newtonsoft.Json.Linq;

namespace LormeBex.Core.Service.Api.Response
{
	public class Parameter
	{
		[JsonPropertyName("sensorId")]
		public int SensorId { get; set; }

		[JsonPropertyName("tenant")]
		public int Tenant { get; set; }

		[JsonPropertyName("parameterId")]
		public string ParameterId { get; set; }

		[JsonPropertyName("name")]
		public string Name { get; set; }

		[JsonPropertyName("unitId")]
		public int UnitId { get; set; }

		[JsonPropertyName("unitName")]
		public string UnitName { get; set; }

		[JsonPropertyName("dataType")]
		public int DataType { get; set; }

		/// <summary>
		/// All four limits are nullable, so a missing bound reads as null rather than 0.
		/// </summary>
		[JsonPropertyName("lowerError")]
		public double? LowerError { get; set; }

		[JsonPropertyName("upperError")]
		public double? UpperError { get; set; }

		[JsonPropertyName("lowerAlert")]
		public double? LowerAlert { get; set; }

		[JsonPropertyName("upperAlert")]
		public double? UpperAlert { get; set; }

		[JsonPropertyName("isDeleted")]
		public bool IsDeleted { get; set; }

		[JsonPropertyName("isUsedThreshold")]
		public bool IsUsedThreshold { get; set; }

		/// <summary>
		/// Typed object, so System.Text.Json yields a JsonElement whether the JSON holds a bool, a
		/// number or something else.
		/// </summary>
		[JsonPropertyName("isLinkAction")]
		public object IsLinkAction { get; set; }

		[JsonPropertyName("options")]
		public List<Option> Options { get; set; }
	}

	public class ParameterData
	{
		/// <summary>
		/// Starts as an empty list, so entries can be added without a null check.
		/// </summary>
		public List<Datapoint> Datapoints { get; set; } = new List<Datapoint>();
	}

	public class ParameterGroup
	{
		[JsonPropertyName("uniqueId")]
		public string UniqueId { get; set; }

		[JsonPropertyName("instanceName")]
		public string InstanceName { get; set; }

		[JsonPropertyName("parameters")]
		public List<Parameter> Parameters { get; set; }

		[JsonPropertyName("parentId")]
		public string ParentId { get; set; }
	}
}
