/*
 * Describes one action of a field set, read with Newtonsoft.Json, and works out how its input
 * should be shown. Variable picks the first entry of Variables, and VariableType classifies the
 * action from how many variables there are and the first one's type code. Both are JsonIgnore, so
 * they are only computed and never read from or written to JSON.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace LormeBex.Core.Service.Api.Response
{
	public class FieldSetAction
	{
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }

		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "dataPointId")]
		public int DataPointId { get; set; }

		[JsonProperty(PropertyName = "payload")]
		public string Payload { get; set; }

		[JsonProperty(PropertyName = "isUsedVariables")]
		public bool IsUsedVariables { get; set; }

		[JsonProperty(PropertyName = "variables")]
		public List<ConfigurationVariable> Variables { get; set; }

		[JsonProperty(PropertyName = "isRequestResponse")]
		public bool IsRequestResponse { get; set; }

		[JsonProperty(PropertyName = "onlySeeByStaff")]
		public bool OnlySeeByStaff { get; set; }

		[JsonProperty(PropertyName = "localizedText")]
		public string LocalizedText { get; set; }

		[JsonProperty(PropertyName = "fieldSetId")]
		public string FieldSetId { get; set; }

		[JsonProperty(PropertyName = "dependencies")]
		public List<Dependency> Dependencies { get; set; }

		/// <summary>
		/// Null when Variables is null, empty, or starts with a null entry.
		/// </summary>
		[JsonIgnore]
		public ConfigurationVariable Variable => Variables?.FirstOrDefault();

		[JsonIgnore]
		public ConfigurationVariableType VariableType
		{
			get
			{
				// Covers a null list, an empty list and a null first entry alike.
				if (Variables == null || Variable == null) return ConfigurationVariableType.Unknown;

				// Two or more variables always mean a time program, whatever their codes: three
				// variables of type 1 still give TimeProgram.
				if (Variables.Count > 1) return ConfigurationVariableType.TimeProgram;

				// With exactly one variable, codes 1 and 2 give Slider, 3 gives ComboBox, and any
				// other code gives Unknown.
				switch (Variable.Type)
				{
					case 1: return ConfigurationVariableType.Slider;
					case 2: return ConfigurationVariableType.Slider;
					case 3: return ConfigurationVariableType.ComboBox;

					default: return ConfigurationVariableType.Unknown;
				}
			}
		}
	}
}
