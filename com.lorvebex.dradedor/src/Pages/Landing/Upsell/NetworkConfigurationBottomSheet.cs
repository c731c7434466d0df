/*
 * Bottom sheet for giving a device an external internet connection over Wi-Fi or LAN. SetupUI sets
 * texts and the start state, a disabled Connect button and a hidden SSID field; BindViewModel
 * pushes password, SSID and the acceptance checkbox into the view model and lets
 * ShouldEnableConnectionButton enable Connect. Choosing the picker's last entry reveals a
 * free-text SSID field, other entries fill the SSID from the pick. Connect sends the configuration
 * and closes the sheet.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using Google.Android.Material.Button;
using Google.Android.Material.CheckBox;
using Google.Android.Material.TextField;
using GalaSoft.MvvmLight.Helpers;
using System.Linq;
using com.lorvebex.dradedor.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Landing.InviteUsers;
using com.lorvebex.dradedor.Utils;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.Common;
using LormeBex.Core.ViewModel.Landing;

namespace com.lorvebex.dradedor.Pages.Landing.Upsell
{
    [Register("com.lorvebex.dradedor.Pages.Landing.ManageBuildings.NetworkConfigurationBottomSheet")]
    public class NetworkConfigurationBottomSheet : BaseBottomSheet<NetworkConfigurationViewModel>
    {
        [InjectView(Resource.Id.title)] TextView title = null;
        [InjectView(Resource.Id.activateButton)] Button activateButton = null;
        [InjectView(Resource.Id.checkbox)] MaterialCheckBox checkbox = null;
        [InjectView(Resource.Id.passwordEdit)] TextInputEditText passwordEdit = null;
        [InjectView(Resource.Id.passwordText)] TextInputLayout passwordText = null;
        [InjectView(Resource.Id.ssidEdit)] TextInputEditText ssidEdit = null;
        [InjectView(Resource.Id.ssidText)] TextInputLayout ssidText = null;
        [InjectView(Resource.Id.networkPicker)] AutoCompleteTextView networkPicker = null;
        [InjectView(Resource.Id.buttonToggleGroup)] MaterialButtonToggleGroup buttonToggleGroup = null;
        [InjectView(Resource.Id.buttonWifi)] Button buttonWifi = null;
        [InjectView(Resource.Id.buttonLan)] Button buttonLan = null;
        [InjectView(Resource.Id.group)] Group group = null;

        /// <summary>
        /// Kept so the item click handler can compare the picked position against its Count.
        /// </summary>
        ArrayAdapter<string> arrayAdapter;


        public NetworkConfigurationBottomSheet() : base(Resource.Layout.configure_network_bottom_sheet)
        {
        }

        public override int Theme => Resource.Style.ThemeOverlay_Product_BottomSheetDialog;

        protected override void BindViewModel()
        {
            base.BindViewModel();
            
            title.Text = Strings.ExternalInternetConnection;
            // Source comes first, target second: the first three bindings run from views into the
            // view model, the last from the view model into the button.
            SaveBinding(this.SetBinding<string, string>(() => passwordEdit.Text, () => ViewModel.Password));
            SaveBinding(this.SetBinding<string, string>(() => ssidEdit.Text, () => ViewModel.SSID));
            SaveBinding(this.SetBinding(() => checkbox.Checked, () => ViewModel.IsAccepted));
            SaveBinding(this.SetBinding(() => ViewModel.ShouldEnableConnectionButton, () => activateButton.Enabled));


            buttonWifi.Click += this.ButtonWifi_Click;
            buttonLan.Click += this.ButtonLan_Click;

            // ToArray copies the networks at bind time, so later changes to ViewModel.Networks do
            // not reach the picker.
            arrayAdapter = new ArrayAdapter<string>(RequireContext(), Resource.Layout.fragment_spinner, ViewModel.Networks.ToArray());
            networkPicker.Adapter = arrayAdapter;
            networkPicker.ItemClick += this.NetworkPicker_ItemClick;
        }

        void NetworkPicker_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var itemPos = e.Position;
            // Copied before the check, so any listed network lands in ssidEdit and, through the
            // binding, in SSID.
            ssidEdit.Text = networkPicker.Text;
            
            // The last entry means manual entry: with 4 items, position 3 shows the SSID field and
            // clears the copied text for typing.
            if (itemPos == arrayAdapter.Count - 1)
            {
                ssidText.SetIsVisible(true);
                ssidEdit.Text = string.Empty;
                return;
            }
            ssidText.SetIsVisible(false);

        }

        private void ButtonLan_Click(object sender, EventArgs e)
        {
            // LAN needs no Wi-Fi details, so the views in group are hidden; Wi-Fi shows them
            // again.
            ViewModel.IsWifiConfiguration = false;
            group.SetIsVisible(false);
        }
        

        private void ButtonWifi_Click(object sender, EventArgs e)
        {
            ViewModel.IsWifiConfiguration = true;
            group.SetIsVisible(true);
        }

        protected override void SetupUI()
        {
            base.SetupUI();
            passwordText.Hint = Strings.Password;
            checkbox.Text = Strings.ScanWifiQrCodeConfirmationText;
            buttonWifi.Text = Strings.WiFi;
            buttonLan.Text = Strings.LAN;
            networkPicker.Hint = Strings.Network;
            ssidText.Hint = Strings.NameOrSsid;

            // SSID field stays hidden until the picker's last entry is chosen; Connect stays
            // disabled until the binding enables it.
            ssidText.SetIsVisible(false);
            activateButton.Enabled = false;
            activateButton.Text = Strings.Connect;
            
            activateButton.Click += this.ActivateButton_Click;
        }

        private void ActivateButton_Click(object sender, EventArgs e)
        {
            // The sheet closes as soon as SendConfiguration returns.
            ViewModel.SendConfiguration();
            Dismiss();
        }

        /// <summary>
        /// Closing through the icon dismisses without sending anything.
        /// </summary>
        [InjectOnClick(Resource.Id.closeIcon)]
        void OnClose(object sender, EventArgs args)
        {
            Dismiss();
        }
    }
}
