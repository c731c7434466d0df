/*
 * Shows a video message by loading a small HTML page into a WebView. The page's full-size iframe
 * points at an embed URL built from the message's VideoId. The progress indicator is handed to the
 * WebView client, and the WebView runs JavaScript and prefers cached content over the network.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using com.lorvebex.dradedor.Common;
using LormeBex.Core.ViewModel.Messages;
using System.Text;

namespace com.lorvebex.dradedor.Pages.Messages
{
    class VideoViewHolder : BaseViewHolder<VideoMessage>
    {
        [InjectView(Resource.Id.webView)]
        WebView webView;

        [InjectView(Resource.Id.progressIndicator)]
        Google.Android.Material.ProgressIndicator.CircularProgressIndicator progressIndicator;

        public VideoViewHolder(View itemView) : base(itemView)
        {
            webView.SetBackgroundColor(Color.Transparent);
            webView.SetWebViewClient(new LoadableWebViewClient(progressIndicator));

            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.LoadWithOverviewMode = false;
            webView.Settings.UseWideViewPort = false;
            webView.Settings.SetAppCacheEnabled(true);
            webView.Settings.CacheMode = CacheModes.CacheElseNetwork;
        }

        public override void Bind(VideoMessage message)
        {
            string url = "https://www.youtube.com/embed/" + message.VideoId + "?controls=0&playsinline=1&color=white&modestbranding=1";

            // The loaded URL is kept in Tag, so rebinding a recycled holder to the same video
            // skips the reload; only a different VideoId loads again.
            if (webView.Tag?.ToString() == url)
                return;

            // The embed URL serves both as the base URL and as the iframe source.
            webView.LoadDataWithBaseURL(url, GetFrame(url), "text/html", Encoding.UTF8.WebName, null);
            webView.Tag = url;
        }

        private static string GetFrame(string url)
        {
            return $@"
<html>
<body style=""margin: 0; padding: 0"">
    <iframe 
        width=""100%""
        height=""100%""
        style=""margin: 0; padding: 0""
        src=""{url}""
        frameborder=""0"">
    </iframe>
</body>
</html>";
        }
    }
}
