/*
 * Wraps ImpressumViewModel in a dialog fragment. OnCreate picks the full-screen style,
 * OnCreateDialog removes the title bar, and OnStart stretches the window over the whole screen.
 * BindViewModel turns the view model's Html into formatted text each time it changes. The
 * toolbar's navigation icon routes to OnClick, which dismisses the dialog.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.AppBar;
using Google.Android.Material.ProgressIndicator;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel;

namespace com.lorvebex.dradedor.Pages.Landing
{
    /// <summary>
    /// Full-screen dialog that shows the legal notice as HTML.
    /// </summary>
    [Register("com.lorvebex.dradedor.Pages.Landing.ImpressumFragment")]
    public class ImpressumFragment : BaseDialogFragment<ImpressumViewModel>, Android.Views.View.IOnClickListener
    {
        [InjectView(Resource.Id.textView)]
        TextView textView;

        [InjectView(Resource.Id.toolbar)]
        MaterialToolbar toolbar;

        public ImpressumFragment() : base(Resource.Layout.impressum)
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The style is set in OnCreate because SetStyle only affects a dialog created after
            // it, here in OnCreateDialog.
            SetStyle(StyleNormal, Resource.Style.FullScreen);
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            // The title feature must be requested before the dialog's content is set, so it comes
            // right after creation.
            dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

            return dialog;
        }

        public override void OnStart()
        {
            base.OnStart();
            // The window exists only once the dialog has started, so sizing it earlier would leave
            // the style's default size.
            RequireDialog().Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            toolbar.Title = Strings.ImpressumTitle;

            toolbar.SetNavigationOnClickListener(this);
            // The text view is made visible here regardless of its visibility in the layout.
            textView.SetIsVisible(true);
        }

        protected override void BindViewModel()
        {
            base.BindViewModel();

            SaveBinding(this.SetBinding(() => ViewModel.Html)
                .WhenSourceChanges(() =>
                {
                    // Null or blank HTML leaves the previous text in place.
                    if (ViewModel.Html.IsNullOrWhiteSpace()) return;

                    // Legacy mode keeps the classic block spacing, and LinkMovementMethod makes
                    // links in the HTML clickable.
                    textView.TextFormatted = AndroidX.Core.Text.HtmlCompat.FromHtml(ViewModel.Html, AndroidX.Core.Text.HtmlCompat.FromHtmlModeLegacy);
                    textView.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
                }));
        }

        /// <summary>
        /// The toolbar's navigation icon is the only view given this listener, so any click here
        /// closes the dialog.
        /// </summary>
        public void OnClick(Android.Views.View v)
        {
            Dismiss();
        }
    }
}
