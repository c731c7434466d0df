/*
 * Fetches single entries from a Contentful space in the app's current language, maps them onto
 * model classes and renders their rich-text fields to HTML strings for display. Each public getter
 * passes a fixed entry id to GetSingleEntryAsync, then fills an HTML property through GetHtml. The
 * onboarding getter also wraps the background asset URL in a standalone HTML page. One
 * ContentfulClient is built lazily on first use and shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Contentful.Core;
using Contentful.Core.Configuration;
using Contentful.Core.Search;
using LormeBex.Core.Logging;
using Serilog;

namespace LormeBex.Core.Service
{
	public class UpsellingPackageModel
	{
		/// <summary>
		/// The entry's "price" field is read into PriceText by this attribute rather than by
		/// property name.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("price")]
		public string PriceText { get; set; }
		public Contentful.Core.Models.Document? Text { get; set; }
		public Contentful.Core.Models.Document? MailTemplate { get; set; }
		public string? MailHtml { get; set; }
		public string? Title { get; set; }
		public List<string>? ListItems { get; set; }
		public string? Price { get; set; }
		public string? Currency { get; set; }
		public string? Interval { get; set; }
	}
	
	public class UpsellingModel
	{
		public string Html { get; set; }
		public Contentful.Core.Models.Document? Subtitle { get; set; }
		public string? Title { get; set; }
	}

	public class RoomModel
	{
		public Contentful.Core.Models.Document? Text { get; set; }
		public string? Title { get; set; }
		
		/// <summary>
		/// Only this assembly can set the rendered HTML; GetRoom fills it after the entry is
		/// loaded.
		/// </summary>
		public string? ContentHtml { get; internal set; }
	}
	
	internal static class ContentfulProvider
	{
		private const string UpsellingEntryId = "6H0BEARQdPqKfQfU5sSHIn";
		private const string OnboardingEntryId = "1ZyRPxWyDL9of8KtgnovIT";
		private const string ImpressumEntryId = "1gwzBflZhfCDwSRhg85Idd";
		private const string RoomEntryId = "4THZiYzU30XD6eMdKthuM0";

		private static readonly ILogger Logger = Log.Logger.ForSource(typeof(ContentfulProvider));

		/// <summary>
		/// Lazy defers building the client and its HttpClient until Client is first read; the
		/// default Lazy mode is thread-safe, so concurrent first calls share one instance.
		/// </summary>
		private static Lazy<ContentfulClient> LazyClient = new Lazy<ContentfulClient>(() =>
		{
#pragma warning disable CA2000 // Dispose objects before losing scope
			return new ContentfulClient(new HttpClient(),
				new ContentfulOptions
				{
					DeliveryApiKey = "<CONTENTFUL_DELIVERY_API_KEY>",
					SpaceId = "<CONTENTFUL_SPACE_ID>",
					Environment = "smartsolutions"
				});
#pragma warning restore CA2000 // Dispose objects before losing scope
		});

		private static Contentful.Core.ContentfulClient Client => LazyClient.Value;

		public class ImpressumModel
		{
			public Contentful.Core.Models.Document? Subtitle { get; set; }
			
			public string? Title { get; set; }
			
			public string? ContentHtml { get; set; }
		}

		public static async Task<ImpressumModel> GetImpressum()
		{
			var entry = await GetSingleEntryAsync<ImpressumModel>(ImpressumEntryId);
			entry.ContentHtml = await GetHtml(entry.Subtitle);
			return entry;
		}

		public static async Task<RoomModel?> GetRoom()
		{
			var entry = await GetSingleEntryAsync<RoomModel>(RoomEntryId);
			if(entry == null)
			{
				return null;
			}
			var html = await GetHtml(entry.Text);

			entry.ContentHtml = html.Replace("//images", "https://images");
			return entry;
		}


		public class OnboardingModel
		{
			public Contentful.Core.Models.Document? Text { get; set; }
			public string? Title { get; set; }
			public Contentful.Core.Models.Asset? Background { get; set; }

			public string? ContentHtml { get; set; }

			public string? BackgroundHtml { get; set; }
		}

		public static async Task<OnboardingModel> GetOnboarding()
		{
			var entry = await GetSingleEntryAsync<OnboardingModel>(OnboardingEntryId);
			entry.BackgroundHtml = GetOnboardingBackgroundHtml("https:" + entry.Background.File.Url);
			entry.ContentHtml = await GetHtml(entry.Text);
			return entry;
		}

		public static async Task<UpsellingModel> GetUpselling()
		{
			var entry = await GetSingleEntryAsync<UpsellingModel>(UpsellingEntryId);
			var html = await GetHtml(entry.Subtitle);
			entry.Html = html.Replace("\\n", "<br>");
			return entry;
		}

		private static async Task<T> GetSingleEntryAsync<T>(string entryId)
		{
			Logger.Verbose("Loading {ContentfulModel} from Contentful", typeof(T).Name);
			// Two-letter language of the UI strings, e.g. "de" for German.
			var currentLocale = LormeBex.Core.Localization.Strings.Culture.TwoLetterISOLanguageName;

			var locales = await Client.GetLocales();
			// Only the part before '-' is compared, so "de" matches "de-DE"; if several space
			// locales share the language, the first listed wins.
			var locale = locales.FirstOrDefault(l => l.Code.Split('-').FirstOrDefault().Equals(currentLocale))?.Code;
			// When no locale matches, the query uses the space's default locale.
			var fallbackLocale = locales.FirstOrDefault(l => l.Default)?.Code;
			var targetLocale = locale ?? fallbackLocale;
			Logger.Verbose("Locale {Locale}, fallback locale {FallbackLocale}", locale, fallbackLocale);

			// Include(1) resolves linked entries and assets one level deep, which is how
			// OnboardingModel.Background arrives as an Asset with its File.
			var builder = new QueryBuilder<T>().FieldEquals("sys.id", entryId).LocaleIs(targetLocale).Include(1);
			var entries = await Client.GetEntries(builder);
			// SingleOrDefault gives null when no entry has this id and throws if more than one
			// comes back; GetRoom is the only caller that checks for null.
			return entries.SingleOrDefault();
		}

		/// <summary>
		/// Builds a full page whose div covers the viewport with the image and lays a
		/// pseudo-element over it that dims to 60% brightness and blurs by 20px; the doubled braces
		/// are escapes for CSS braces inside the interpolated string.
		/// </summary>
		private static string GetOnboardingBackgroundHtml(string url)
		{
			return $@"
<!doctype html>
<html lang=""en"">
<head>
    <meta charset=""utf-8""><meta http-equiv=""x-ua-compatible"" content=""ie=edge"">
    <meta name=""viewport"" content=""width=device-width, initial-scale=1"">
    <style>
        * {{
            box-sizing: border-box;
            user-select: none;
            -webkit-user-select: none;
            -webkit-touch-callout: none;
        }}
        html,
        body {{
            margin: 0px;
            background-color: transparent;
            height: 100%;
        }}
        .blurred::after {{
            content: """";
            position: absolute;
            width: 100%;
            height: 100%;
            -webkit-backdrop-filter: brightness(60%) blur(20px);
            backdrop-filter: brightness(60%) blur(20px);
            pointer-events: none;
        }}
        .blurred {{
            position: relative;
            background-image: url(""{url}"");
            width: 100%;
            height: 100%;
            background-position: center;
            background-repeat: no-repeat;
            background-size: cover;
        }}
    </style>
</head>
<body>
    <div class=""blurred""></div>
</body>
</html>"; 
		}
		
		/// <summary>
		/// A new HtmlRenderer is made per call; both real newlines and literal backslash-n
		/// sequences in the output become &lt;br&gt;.
		/// </summary>
		private static async Task<string> GetHtml(Contentful.Core.Models.Document document)
		{
			var html = await new Contentful.Core.Models.HtmlRenderer().ToHtml(document);
			return html.Replace("\n", "<br>").Replace("\\n", "<br>");
		}
	}
}
