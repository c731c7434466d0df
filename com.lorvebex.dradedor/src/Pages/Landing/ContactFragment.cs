/*
 * Shows contact details as a full-screen dialog. The toolbar and heading take localized strings,
 * and the two buttons display the view model's phone number and email and run the matching
 * commands. The toolbar navigation icon closes the dialog. OnCreate picks the full-screen style,
 * OnCreateDialog removes the window title and OnStart stretches the window to fill the screen.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.lorvebex.dradedor.Common;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.AppBar;
using Google.Android.Material.Button;
using Google.Android.Material.ProgressIndicator;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel;

namespace com.lorvebex.dradedor.Pages.Landing
{
    [Register("com.lorvebex.dradedor.Pages.Landing.ContactFragment")]
    public class ContactFragment : BaseDialogFragment<ContactViewModel>, Android.Views.View.IOnClickListener
    {
        [InjectView(Resource.Id.titleText)]
        TextView titleText;

        [InjectView(Resource.Id.callButton)]
        MaterialButton callButton;

        [InjectView(Resource.Id.emailButton)]
        MaterialButton emailButton;

        [InjectView(Resource.Id.toolbar)]
        MaterialToolbar toolbar;

        public ContactFragment() : base(Resource.Layout.contact)
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // SetStyle has to run here, before OnCreateDialog creates the dialog, for the
            // FullScreen theme to apply to it.
            SetStyle(StyleNormal, Resource.Style.FullScreen);
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

            return dialog;
        }

        public override void OnStart()
        {
            base.OnStart();
            // Runs after base.OnStart, where the dialog is shown, so the match-parent size is
            // applied to the window that now exists.
            RequireDialog().Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            toolbar.Title = Strings.ContactTitle;
            titleText.Text = Strings.ContactService;

            toolbar.SetNavigationOnClickListener(this);
        }

        protected override void BindViewModel()
        {
            base.BindViewModel();

            SaveBinding(this.SetBinding(() => ViewModel.PhoneNumber, () => callButton.Text));
            SaveBinding(this.SetBinding(() => ViewModel.Email, () => emailButton.Text));

            callButton.SetCommand(ViewModel.PhoneCommand);
            emailButton.SetCommand(ViewModel.EmailCommand);

            // A negative icon padding equal to the icon's width lets the text start back over the
            // icon's space; for example, a 24 px icon gives -24. Each button must carry an icon,
            // since Icon is read directly.
            callButton.IconPadding = -callButton.Icon.IntrinsicWidth;
            emailButton.IconPadding = -emailButton.Icon.IntrinsicWidth;
        }

        public void OnClick(Android.Views.View v)
        {
            Dismiss();
        }
    }
}
