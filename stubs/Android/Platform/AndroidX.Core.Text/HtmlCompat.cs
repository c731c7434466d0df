// Stands in for androidx.core.text.HtmlCompat: HTML becomes plain text (tags dropped, breaks kept).
using Android.Text;

namespace AndroidX.Core.Text
{
    public static class HtmlCompat
    {
        public const int FromHtmlModeLegacy = 0;
        public const int FromHtmlModeCompact = 63;

        public static ISpanned FromHtml(string source, int flags) => Html.FromHtml(source);
    }
}
