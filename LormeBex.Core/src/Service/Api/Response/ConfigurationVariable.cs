/*
 * Describes one configurable variable, read with Newtonsoft.Json: a numeric type code, a Min/Max
 * range with an optional Step and unit, a default kept as text, and a list of selectable options.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LormeBex.Core.Service.Api.Response
{
	public class ConfigurationVariable
	{
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "varName")]
		public string VarName { get; set; }

		/// <summary>
		/// Raw code that FieldSetAction.VariableType maps: 1 and 2 become a slider, 3 a combo box.
		/// </summary>
		[JsonProperty(PropertyName = "type")]
		public int Type { get; set; }

		[JsonProperty(PropertyName = "min")]
		public double Min { get; set; }

		[JsonProperty(PropertyName = "max")]
		public double Max { get; set; }

		[JsonProperty(PropertyName = "step")]
		public double? Step { get; set; }

		[JsonProperty(PropertyName = "unitId")]
		public int? UnitId { get; set; }

		[JsonProperty(PropertyName = "unitSymbol")]
		public string UnitSymbol { get; set; }

		/// <summary>
		/// Kept as a string whatever Type is, so callers parse it themselves.
		/// </summary>
		[JsonProperty(PropertyName = "defaultValue")]
		public string DefaultValue { get; set; }

		[JsonProperty(PropertyName = "options")]
		public List<ConfigurationOption> Options { get; set; }
	}
}
