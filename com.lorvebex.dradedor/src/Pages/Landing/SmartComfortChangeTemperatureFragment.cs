/*
 * Shows a full-screen dialog for adjusting a room's reduced (night) and holiday temperatures. The
 * dialog setup follows the same steps as the contact dialog: full-screen style in OnCreate, no
 * title in OnCreateDialog and a match-parent window in OnStart. Four injected click handlers pass
 * Night or Holiday to the view model's decrease and increase methods. Bindings show the view
 * model's title and both temperature texts, so the displayed values change only through the view
 * model. An underlined button runs ApplySettingsToAllCommand, and the toolbar navigation icon
 * dismisses the dialog.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.AppBar;
using Google.Android.Material.ProgressIndicator;
using Google.Android.Material.TextField;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Landing.Rooms;
using System;
using static Android.Views.View;

namespace com.lorvebex.dradedor.Pages.Landing
{
    /// <summary>
    /// Android recreates fragments by this registered Java name, which sits under Pages.Rooms
    /// rather than the C# namespace. Changing it changes the name that a restored fragment is
    /// looked up by.
    /// </summary>
    [Register("com.lorvebex.dradedor.Pages.Rooms.SmartComfortChangeTemperatureFragment")]
    public class SmartComfortChangeTemperatureFragment : BaseDialogFragment<SmartComfortChangeTemperatureViewModel>, IOnClickListener
    {
        [InjectView(Resource.Id.toolbar)]
        private MaterialToolbar _toolbar;

        [InjectView(Resource.Id.nightTemperatureTitle)]
        private TextView _nightTemperatureTitle;

        [InjectView(Resource.Id.holidayTemperatureTitle)]
        private TextView _holidayTemperatureTitle;

        [InjectView(Resource.Id.nightTemperatureText)]
        private TextView _nightTemperatureText;

        [InjectView(Resource.Id.holidayTemperatureText)]
        private TextView _holidayTemperatureText;

        [InjectView(Resource.Id.copySettingsBtn)]
        private Button _copySettingsBtn;

        public SmartComfortChangeTemperatureFragment() : base(Resource.Layout.smart_comfort_temperature_change)
        {

        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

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
            RequireDialog().Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            _nightTemperatureTitle.Text = Strings.ReducedOperation;
            _holidayTemperatureTitle.Text = Strings.HolidayOperation;
            // Underline returns formatted text, so it is assigned through TextFormatted rather
            // than Text.
            _copySettingsBtn.TextFormatted = Utils.Extensions.Underline(Strings.ApplySettingsToOtherRooms);
            _toolbar.SetNavigationOnClickListener(this);
        }

        protected override void BindViewModel()
        {
            base.BindViewModel();

            // SetCommand ties the button's clicks to the command's Execute and its enabled state
            // to CanExecute.
            _copySettingsBtn.SetCommand(ViewModel.ApplySettingsToAllCommand);

            // Each binding goes through SaveBinding, since an MvvmLight binding that nothing
            // references can be collected and stop updating the view.
            SaveBinding(this.SetBinding(() => ViewModel.Title, () => _toolbar.Title));
            SaveBinding(this.SetBinding(() => ViewModel.NightTemperatureText, () => _nightTemperatureText.Text));
            SaveBinding(this.SetBinding(() => ViewModel.HolidayTemperatureText, () => _holidayTemperatureText.Text));
        }

        [InjectOnClick(Resource.Id.nightDecrease)]
        private void NightDecrease(object sender, System.EventArgs args)
        {
            // The night and holiday handlers differ only in the ReducedTemperatureType they pass.
            // The changed value reaches the screen through the bound NightTemperatureText and
            // HolidayTemperatureText.
            ViewModel.OnDecreaseTemperature(ReducedTemperatureType.Night);
        }

        [InjectOnClick(Resource.Id.nightIncrease)]
        private void NightIncrease(object sender, System.EventArgs args)
        {
            ViewModel.OnIncreaseTemperature(ReducedTemperatureType.Night);
        }

        [InjectOnClick(Resource.Id.holidayDecrease)]
        private void HolidayDecrease(object sender, System.EventArgs args)
        {
            ViewModel.OnDecreaseTemperature(ReducedTemperatureType.Holiday);
        }

        [InjectOnClick(Resource.Id.holidayIncrease)]
        private void HolidayIncrease(object sender, System.EventArgs args)
        {
            ViewModel.OnIncreaseTemperature(ReducedTemperatureType.Holiday);
        }

        public void OnClick(View v)
        {
            // Only the toolbar navigation registers this listener, so every call here closes the
            // dialog.
            Dismiss();
        }
    }
}
