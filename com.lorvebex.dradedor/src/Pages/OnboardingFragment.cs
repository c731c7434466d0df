/*
 * Landing page that shows login, sign-up and demo buttons wired to view model commands, with an
 * HTML text block over a web view background. Once the view model reports LoadedHtml, the text and
 * the background HTML are loaded. The web view client is given the loading indicator and
 * CrossFade, which fades the text in and the placeholder out. The learn-more button is set up but
 * kept hidden.
 */
using Android.Text;
using Android.Widget;

using AndroidX.Core.Text;
using AndroidX.Transitions;

using GalaSoft.MvvmLight.Helpers;

using Google.Android.Material.Snackbar;

using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel;

using com.lorvebex.dradedor.Utils;

namespace com.lorvebex.dradedor.Pages
{
  public class OnboardingFragment : BaseFragment<OnboardingViewModel>
  {
    public OnboardingFragment() : base(Resource.Layout.controller_onboarding)
    {
    }

    protected override void SetupUI()
    {
      // Compact mode separates HTML block elements with single line breaks, where the legacy mode
      // used below uses two.
      loginButton.TextFormatted= HtmlCompat.FromHtml(Strings.LoginButton, HtmlCompat.FromHtmlModeCompact);
      moreInformation.TextFormatted = HtmlCompat.FromHtml(Strings.OnboardingLearnMoreButton, HtmlCompat.FromHtmlModeCompact);
      moreInformation.SetIsVisible(false);
      registerButton.Text = Strings.RegisterButton;
      demoButton.Text = Strings.StartDemo;
      backgroundWebView.SetBackgroundColor(Android.Graphics.Color.Transparent);
      
      backgroundWebView.SetWebViewClient(new com.lorvebex.dradedor.Common.LoadableWebViewClient(loadingIndicator, CrossFade));

      backgroundWebView.Settings.JavaScriptEnabled = true;
      backgroundWebView.Settings.LoadWithOverviewMode = false;
      backgroundWebView.Settings.UseWideViewPort = false;
      backgroundWebView.Settings.SetAppCacheEnabled(true);
      // Cached copies are used whenever present, even if stale, and the network only when there is
      // no cached copy.
      backgroundWebView.Settings.CacheMode= Android.Webkit.CacheModes.CacheElseNetwork;
    }

    [InjectView(Resource.Id.cardView)]
    private AndroidX.CardView.Widget.CardView cardView;

    [InjectView(Resource.Id.loginButton)]
    private Android.Widget.Button loginButton;

    [InjectView(Resource.Id.registerButton)]
    private Android.Widget.Button registerButton;

    [InjectView(Resource.Id.demoButton)]
    private Android.Widget.Button demoButton;

    [InjectView(Resource.Id.moreInformation)] 
    private Android.Widget.Button moreInformation;

    [InjectView(Resource.Id.loadingIndicator)] 
    private Google.Android.Material.ProgressIndicator.CircularProgressIndicator loadingIndicator;

    [InjectView(Resource.Id.backgroundPlaceholder)] 
    private Android.Views.View backgroundPlaceholder;

    [InjectView(Resource.Id.textView)]
    private TextView textView;

    [InjectView(Resource.Id.backgroundWebView)]
    private Android.Webkit.WebView backgroundWebView;

    protected override void BindViewModel()
    {
      base.BindViewModel();
      loginButton.SetCommand(ViewModel.LoginCommand);
      registerButton.SetCommand(ViewModel.SignUpCommand);
      demoButton.SetCommand(ViewModel.DemoCommand);

      // Saved so that OnDestroyView detaches it. Nothing is loaded until LoadedHtml is true.
      SaveBinding(this.SetBinding(() => ViewModel.LoadedHtml)
          .WhenSourceChanges(() =>
          {
            if (!ViewModel.LoadedHtml)
              return;

            textView.TextFormatted = HtmlCompat.FromHtml(ViewModel.Html, HtmlCompat.FromHtmlModeLegacy);
            // There is no base URL and no history URL, and the encoding passed is UTF-8's web
            // name, "utf-8".
            backgroundWebView.LoadDataWithBaseURL(null, ViewModel.BackgroundHtml, "text/html", System.Text.Encoding.UTF8.WebName, null);
          }));
    }

    private void CrossFade()
    {
      // The null checks let CrossFade run without failing when the injected views are not set.
      if (textView != null)
      {
        textView.Alpha = 0f;
        textView.Visibility = Android.Views.ViewStates.Visible;
        // The text starts fully transparent and fades to opaque over 700 ms. SetListener(null)
        // clears any listener left on this view's animator.
        textView.Animate().Alpha(1f).SetDuration(700).SetListener(null);
      }

      // After the 700 ms fade the placeholder is made Invisible, which keeps its layout space.
      backgroundPlaceholder?.Animate().Alpha(0F).SetDuration(700).WithEndAction(new Java.Lang.Runnable(() =>
      {
        if (backgroundPlaceholder != null)
          backgroundPlaceholder.Visibility = Android.Views.ViewStates.Invisible;
      }));
    }
  }
}
