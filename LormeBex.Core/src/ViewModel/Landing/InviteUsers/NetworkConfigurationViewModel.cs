/*
 * Backs the network configuration modal that the invite-users tab opens after reading a device's
 * network list. Init copies the offered networks and the save callback from the navigation
 * parameter. The user either enters WiFi details with an SSID and password or chooses LAN, and
 * SendConfiguration hands the result back through the callback. Every input setter re-raises
 * ShouldEnableConnectionButton, so the connect button follows the form.
 */
using GalaSoft.MvvmLight.Command;
using LormeBex.Core.Localization;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Endpoints;
using LormeBex.Core.Service.Api.Response;
using System;
using System.Collections.Generic;
using LormeBex.Core.Common;
using Serilog;

namespace LormeBex.Core.ViewModel.Landing.InviteUsers
{
    public class NetworkConfigurationViewModel : MTBaseViewModel
    {
        private bool _isAccepted;
        private string _password;
        private string _ssid;

        public bool IsAccepted { get => _isAccepted; set { Set(ref _isAccepted, value); RaisePropertyChanged(nameof(ShouldEnableConnectionButton)); } }
        public string Password { get => _password; set { Set(ref _password, value); RaisePropertyChanged(nameof(ShouldEnableConnectionButton)); } }
        public string SSID { get => _ssid; set { Set(ref _ssid, value); RaisePropertyChanged(nameof(ShouldEnableConnectionButton)); } }
        public bool IsWifiConfiguration { get => _isWifiConfiguration; set { Set(ref _isWifiConfiguration, value); RaisePropertyChanged(nameof(ShouldEnableConnectionButton)); } }
        /// <summary>
        /// For example, in WiFi mode with IsAccepted true, SSID "Home" and an empty password, the
        /// button stays disabled; in LAN mode IsAccepted alone decides.
        /// </summary>
        public bool ShouldEnableConnectionButton
        {
            get
            {
                //We need to accept your terms if sending WiFi details, not so if sending LAN details.
                if (!IsWifiConfiguration)
                    return IsAccepted;
                return IsAccepted && !SSID.IsNullOrEmpty() && !Password.IsNullOrEmpty();
            }
        }
        public Action<string, string> OnNetworkSave { get; private set; }
        public List<string> Networks { get; set; } = new List<string>();
        /// <summary>
        /// WiFi mode is the default, so the form starts out requiring an SSID and a password.
        /// </summary>
        private bool _isWifiConfiguration = true;

        public NetworkConfigurationViewModel(
            IMTNavigationService navigationService,
            IHudService hudService) : base(navigationService, hudService)
        {

        }

        protected override void Init()
        {
            base.Init();

            if(NavigationParam is NavParams nav)
            {
                // Appends to the list created with the field; without a NavParams the list stays
                // empty and the callback stays null.
                Networks.AddRange(nav.Networks);
                OnNetworkSave = nav.OnNetworkSave;
            }
        }

        public void SendConfiguration()
        {
            if (IsWifiConfiguration)
            {
                // With no callback set, nothing happens.
                OnNetworkSave?.Invoke(SSID, Password);
            }
            else
            {
                // LAN mode sends the LAN marker with an empty password, which the tab stores
                // without contacting the device.
                OnNetworkSave?.Invoke(Strings.LAN, string.Empty);
            }
        }

        internal class NavParams
        {
            public List<string> Networks { get; set; }
            public Action<string, string> OnNetworkSave { get; set; }
        }
    }
}
