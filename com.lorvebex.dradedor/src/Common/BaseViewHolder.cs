/*
 * Base RecyclerView view holders that inject their item views with Cheeseknife on construction and
 * expose a virtual Bind for a typed item model. The file also holds a WebView client that can
 * cross-fade between a progress indicator and the page. That client runs an optional callback when
 * a page finishes. When given an indicator, it then fades the page in while fading the indicator
 * out over 700 ms.
 */
using System;

using Android.Database;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Core.View;
using AndroidX.Core.Widget;
using AndroidX.ViewPager2.Widget;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.ProgressIndicator;

using Cheeseknife;
using Java.Lang;
using LormeBex.Core.Logging;
using Serilog;

namespace com.lorvebex.dradedor.Common
{
	public interface IBaseViewHolder<TViewModel>
	{
		void Bind(TViewModel viewModel) { }
	}

	public abstract class AbstractBaseViewHolder<TViewModel> : CachingViewHolder, IBaseViewHolder<TViewModel>
	{
		readonly ILogger _logger;

		public AbstractBaseViewHolder(View itemView) : base(itemView)
		{
			_logger = Log.Logger.ForSource(GetType());
			// Injection happens in the constructor, so injected fields are ready by the first
			// Bind.
			Cheeseknife.Inject(this, ItemView);
		}

		public virtual void Bind(TViewModel viewModel) { }

		protected override void Dispose(bool disposing)
		{
			_logger.Verbose("Disposing: {Disposing}", disposing);
			base.Dispose(disposing);
		}
	}

	public class BaseViewHolder : AbstractBaseViewHolder<object>
	{
		public BaseViewHolder(View itemView) : base(itemView) { }

		public virtual void Bind(object viewModel) { }
	}

	public class BaseViewHolder<TViewModel> : AbstractBaseViewHolder<TViewModel>
	{
		public BaseViewHolder(View itemView) : base(itemView) { }

		public virtual void Bind(TViewModel viewModel) { }
	}

	internal class LoadableWebViewClient : WebViewClient
	{
		CircularProgressIndicator progressIndicator;
		System.Action onFinished;

		/// <summary>
		/// Both arguments are optional; with no indicator, page completion only runs the callback.
		/// </summary>
		public LoadableWebViewClient(CircularProgressIndicator progressIndicator = null, System.Action onFinished = null)
		{
			this.progressIndicator = progressIndicator;
			this.onFinished = onFinished;
		}

		public override void OnPageStarted(WebView view, string url, Bitmap favicon)
		{
			base.OnPageStarted(view, url, favicon);
		}

		void HideWebview(WebView view)
		{
			if (progressIndicator.IsShown == true)
			{
				return;
			}

			progressIndicator.Alpha = 0;
			progressIndicator.Visibility = ViewStates.Visible;
			progressIndicator.Show();
			progressIndicator.Animate().Alpha(1f).SetDuration(700).SetListener(null);

			view.Animate()
				.Alpha(0f)
				.SetDuration(700)
				.WithEndAction(new Java.Lang.Runnable(() =>
				{
					view.Visibility = ViewStates.Invisible;
				}));
		}

		public override void OnPageFinished(WebView view, string url)
		{
			base.OnPageFinished(view, url);
			// The callback runs before any fade starts; without an indicator the page keeps its
			// current visibility.
			onFinished?.Invoke();

			if (progressIndicator != null)
			{
				ShowWebview(view);
			}
		}

		void ShowWebview(WebView view)
		{
			// Setting alpha 0 and making the view visible first makes the fade-in start from
			// transparent even if the view was hidden.
			view.Alpha = 0f;
			view.Visibility = ViewStates.Visible;
			view.Animate().Alpha(1f).SetDuration(700).SetListener(null);
			progressIndicator.Animate().Alpha(0f).SetDuration(700).WithEndAction(new Java.Lang.Runnable(() =>
			{
				progressIndicator.Visibility = ViewStates.Invisible;
			}));
		}

		public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
		{
			// Returning false lets the WebView load every link itself instead of handing it to
			// another app.
			return false;
		}
	}
}
