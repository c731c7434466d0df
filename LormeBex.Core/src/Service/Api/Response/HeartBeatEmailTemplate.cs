/*
 * Holds small System.Text.Json models: a default room's name and description, error and warning
 * counts per site, and an email template's file name and path.
 */
using System.Text.Json.Serialization;

namespace LormeBex.Core.Service.Api.Response
{
	public class DefaultRoom
	{
		/// <summary>
		/// These are public fields, so System.Text.Json binds them only with IncludeFields or
		/// [JsonInclude].
		/// </summary>
		[JsonPropertyName("name")]
		public string Name;

		[JsonPropertyName("description")]
		public string Description;
	}

	public class ExceptionsCount
	{
		[JsonPropertyName("siteId")]
		public int SiteId { get; set; }

		[JsonPropertyName("siteName")]
		public string SiteName { get; set; }

		[JsonPropertyName("numberOfErrors")]
		public int NumberOfErrors { get; set; }

		[JsonPropertyName("numberOfWarnings")]
		public int NumberOfWarnings { get; set; }
	}

	public class HeartBeatEmailTemplate
	{
		[JsonPropertyName("fileName")]
		public string FileName { get; set; }

		[JsonPropertyName("filePath")]
		public string FilePath { get; set; }
	}
}
