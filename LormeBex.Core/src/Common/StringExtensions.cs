/*
 * Null-tolerant string helpers for display that turn null into empty text, escaped line breaks
 * into real ones, and format temperatures and titles.
 */
using System.Globalization;

namespace LormeBex.Core.Common
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string self) => string.IsNullOrEmpty(self);

        public static bool IsNullOrWhiteSpace(this string self) => string.IsNullOrWhiteSpace(self);

        public static string OrEmpty(this string self) => self ?? string.Empty;

        public static string NullIfEmpty(this string self) => string.IsNullOrEmpty(self) ? null : self;

        /// <summary>
        /// Texts from the resources write line breaks as the two characters backslash-n.
        /// </summary>
        public static string ReplaceNewLines(this string self) => self?.Replace("\\n", "\n");

        /// <summary>
        /// A null value gives " °C" alone, since concatenation treats null as empty.
        /// </summary>
        public static string WithCelsiusSymbol(this string self) => self + " °C";

        /// <summary>
        /// Title case follows the current culture, which App.SetLocale sets; null gives an empty
        /// string.
        /// </summary>
        public static string ToTitleCase(this string self) => CultureInfo.CurrentCulture.TextInfo.ToTitleCase(self ?? string.Empty);
    }
}
