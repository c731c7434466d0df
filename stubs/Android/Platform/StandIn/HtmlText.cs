// Stand-in plumbing for HTML shown as text (Html.FromHtml, WebView's short text form): tags dropped,
// breaks and paragraphs kept as line breaks, entities decoded.
using System.Net;
using System.Text.RegularExpressions;

namespace StandIn
{
    internal static class HtmlText
    {
        internal static string ToPlain(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return "";
            }

            var text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<br\s*/?>|</p>|</div>|</li>|</h\d>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", "");
            text = WebUtility.HtmlDecode(text);
            text = Regex.Replace(text, @"[ \t\r\f]+", " ");
            text = Regex.Replace(text, @"\s*\n\s*", "\n");
            return text.Trim();
        }
    }
}
