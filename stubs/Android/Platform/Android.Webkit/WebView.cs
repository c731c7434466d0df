// Stands in for android.webkit.WebView: keeps what it is asked to show (a URL or HTML) and the scripts
// it is asked to run (nothing is rendered or run; script callbacks get null). The host prints a short
// text form; StandIn.Phone.CallJavascriptInterface calls the objects added with AddJavascriptInterface,
// also when the host taps a page element whose onclick handler calls one of them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public class WebView : ViewGroup
    {
        readonly List<string> scripts = new List<string>();
        readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();
        WebViewClient client;

        public WebView(Context context) : base(context)
        {
        }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        /// <summary>The HTML given to LoadData/LoadDataWithBaseURL, or read from a file:///android_asset URL.</summary>
        public string Html { get; private set; }

        /// <summary>Every script given to EvaluateJavascript, oldest first.</summary>
        public IReadOnlyList<string> EvaluatedScripts => scripts;

        internal IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => interfaces;

        public int InitialScale { get; private set; }

        public void SetInitialScale(int scaleInPercent) => InitialScale = scaleInPercent;

        public void SetWebViewClient(WebViewClient webViewClient) => client = webViewClient;

        public WebViewClient WebViewClient => client;

        public void SetWebChromeClient(WebChromeClient webChromeClient)
        {
        }

        public void LoadUrl(string url)
        {
            Url = url;
            Html = ReadAsset(url);
            Loaded(url);
        }

        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders) => LoadUrl(url);

        public void LoadData(string data, string mimeType, string encoding)
        {
            Url = null;
            Html = data;
            Loaded("about:blank");
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl;
            Html = data;
            Loaded(historyUrl ?? baseUrl ?? "about:blank");
        }

        public void Reload()
        {
            if (Url != null || Html != null)
            {
                Loaded(Url ?? "about:blank");
            }
        }

        /// <summary>
        /// Does nothing in this stub; the page callbacks already posted by a load still come.
        /// </summary>
        public void StopLoading()
        {
        }

        /// <summary>
        /// No history is kept in this stub, so this is always false and GoBack does nothing;
        /// Android returns to the previous page.
        /// </summary>
        public bool CanGoBack() => false;

        public void GoBack()
        {
        }

        public void ClearCache(bool includeDiskFiles)
        {
        }

        /// <summary>
        /// Only the started and finished callbacks are made, both on the next loop turn; nothing is
        /// fetched, so no OnReceivedError call ever comes, even for an address that could not be
        /// loaded.
        /// </summary>
        void Loaded(string url)
        {
            var current = client;
            StandIn.MainQueue.Instance.Post(() =>
            {
                current?.OnPageStarted(this, url, null);
                current?.OnPageFinished(this, url);
            });
        }

        static string ReadAsset(string url)
        {
            const string prefix = "file:///android_asset/";
            if (url == null || !url.StartsWith(prefix, StringComparison.Ordinal))
            {
                return null;
            }

            var path = System.IO.Path.Combine(StandIn.ResourceMap.BaseDirectory, "Assets", url.Substring(prefix.Length).Split('?', '#')[0]);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        /// <summary>Keeps the script; the callback gets null on the next loop turn.</summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            scripts.Add(script);
            if (resultCallback != null)
            {
                // Android passes the script's result as a JSON string; this stub always passes
                // null.
                StandIn.MainQueue.Instance.Post(() => resultCallback.OnReceiveValue(null));
            }
        }

        public void AddJavascriptInterface(Java.Lang.Object @object, string name) => interfaces[name] = @object;

        public void RemoveJavascriptInterface(string name) => interfaces.Remove(name);

        public static void SetWebContentsDebuggingEnabled(bool enabled)
        {
        }

        /// <summary>The page's elements with an onclick handler: their id, their text and the handler.</summary>
        internal IEnumerable<(string Id, string Text, string OnClick)> Clickables() =>
            Regex.Matches(Html ?? "", @"<(\w+)([^>]*)\sonclick=""([^""]*)""([^>]*)>(.*?)</\1>", RegexOptions.Singleline)
                .Select(m => (Regex.Match(m.Groups[2].Value + m.Groups[4].Value, @"\sid=""([^""]*)""").Groups[1].Value,
                    StandIn.HtmlText.ToPlain(m.Groups[5].Value), m.Groups[3].Value));

        /// <summary>
        /// What a handler such as <c>f('WEEK')</c> calls of an added interface object: the first <c>Name.Method(...)</c>
        /// call in the handler or in the body of the page function it calls, with that function's parameters put in.
        /// No other script runs.
        /// </summary>
        internal (string Interface, string Method, string[] Args)? InterfaceCall(string onClick)
        {
            var call = Regex.Match(onClick, @"^\s*([\w.]+)\s*\(([^)]*)\)");
            var function = call.Success ? Regex.Match(Html ?? "", @"function\s+" + Regex.Escape(call.Groups[1].Value) + @"\s*\(([^)]*)\)\s*\{([^}]*)\}") : Match.Empty;
            var parameters = function.Success ? Arguments(function.Groups[1].Value) : new string[0];
            var values = call.Success ? Arguments(call.Groups[2].Value) : new string[0];
            foreach (Match inner in Regex.Matches(function.Success ? function.Groups[2].Value : onClick, @"(\w+)\.(\w+)\s*\(([^)]*)\)"))
            {
                if (interfaces.ContainsKey(inner.Groups[1].Value))
                {
                    return (inner.Groups[1].Value, inner.Groups[2].Value, Arguments(inner.Groups[3].Value)
                        .Select(a => Array.IndexOf(parameters, a) is var i && i >= 0 && i < values.Length ? values[i] : a).ToArray());
                }
            }

            return null;
        }

        static string[] Arguments(string list) => list.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(a => a.Trim('\'', '"')).ToArray();

        /// <summary>A short text form of what is shown: the page's text (tags stripped), else the URL.</summary>
        internal string ShortText(int max = 200)
        {
            var text = Html != null ? StandIn.HtmlText.ToPlain(Html).Replace('\n', ' ') : Url ?? "";
            return text.Length > max ? text.Substring(0, max) + "..." : text;
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }

        public bool LoadWithOverviewMode { get; set; }

        public bool UseWideViewPort { get; set; }

        public bool DomStorageEnabled { get; set; }

        public bool AllowFileAccess { get; set; } = true;

        public bool BuiltInZoomControls { get; set; }

        public bool DisplayZoomControls { get; set; }

        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;

        public CacheModes CacheMode { get; set; } = CacheModes.Default;

        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 13; StandIn Phone)";

        public string DefaultTextEncodingName { get; set; } = "UTF-8";

        public bool AppCacheEnabled { get; private set; }

        public void SetAppCacheEnabled(bool flag) => AppCacheEnabled = flag;

        public void SetSupportZoom(bool support)
        {
        }
    }

    public enum CacheModes
    {
        Default = -1,
        Normal = 0,
        CacheElseNetwork = 1,
        NoCache = 2,
        CacheOnly = 3,
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }

        bool IsForMainFrame { get; }

        string Method { get; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;

        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }
    }

    public class WebResourceError : Java.Lang.Object
    {
        public string Description { get; internal set; }
    }

    public class WebChromeClient : Java.Lang.Object
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }
}
