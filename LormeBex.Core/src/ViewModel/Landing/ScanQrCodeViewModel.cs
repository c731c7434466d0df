/*
 * Handles a scanned QR text in one of two flows chosen by navigation parameters: Wi-Fi credentials
 * or a device code. Init copies the caller's NavParams, including the OnScanResult callback.
 * OnScanCodeResult later parses the text with a regular expression and hands a string dictionary
 * to that callback. Init must run before a scan result arrives, since the callback and the flow
 * flag come only from the parameters.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LormeBex.Core.Common;
using LormeBex.Core.IOC;
using LormeBex.Core.Localization;
using LormeBex.Core.Service;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel.Landing
{
    public class ScanQrCodeViewModel : MTBaseViewModel
    {
        private Func<Dictionary<string, string>, Task> OnScanResult { get; set; }
        public string HeaderText { get; set; }
        public bool IsWiFiConnectionCode { get; set; }
        public bool DismissBeforeScan { get; set; }
        public ScanQrCodeViewModel(IMTNavigationService navigationService, IHudService hudService) : base(navigationService, hudService)
        {

        }

        public void OnHeaderClick()
        {
            
        }

        protected override void Init()
        {
            base.Init();
            // If no NavParams was passed, every property keeps its default, so
            // IsWiFiConnectionCode is false and the device-code flow is used.
            if (NavigationParam is NavParams navParams)
            {
                OnScanResult = navParams.OnScanResult;
                HeaderText = navParams.HeaderText;
                IsWiFiConnectionCode = navParams.IsWiFiConnectionCode;
                DismissBeforeScan = navParams.DismissBeforeScan;
                OnCancel = navParams.OnCancel;
            }
        }

        public Action OnCancel { get; set; }

        public async Task OnScanCodeResult(string text)
        {
            Logger.Verbose("OnScanCodeResult called");
            HapticFeedback.Perform(HapticFeedbackType.Click);
            if (IsWiFiConnectionCode)
            {
                // The SSID group is lazy and stops at the first ";P:", and the password takes the
                // rest up to the closing ";;"; for example "WIFI:T:WPA;S:Home;P:abc;;" gives ssid
                // "Home" and password "abc".
                var matchV1 = Regex.Match(text, @"^WIFI:T:WPA;S:(?<ssid>.+?);P:(?<password>.*);;$");
		        var ssid = matchV1.Groups["ssid"]?.Value;
                var password = matchV1.Groups["password"]?.Value;
                // A failed match gives empty group values, so an empty SSID covers both a text
                // that doesn't match and a missing name.
                if (ssid.IsNullOrEmpty())
                {
                    // The short delay lets the scanner page finish closing, so the error shows on
                    // the page it returns to.
                    await Task.Delay(100);
                    await Hud.ShowError("Invalid QR code!", Strings.Error, Strings.Ok); 
                    return;
                }

                var wifiScanResult = new Dictionary<string, string>()
                {
                    {"ssid", ssid},
                    {"password", password}
                };
                await OnScanResult.Invoke(wifiScanResult);
            }
            else
            {
                // Two layouts are accepted, differing in field order and name prefix; the first
                // pattern wins when it succeeds, and the type sent to the callback depends only on
                // whether the first pattern matched.
                var matchV1 = Regex.Match(text, @"^WIFI:S:SmartGuard_(?<gdi>.+?);T:WPA;P:(?<password>.*);;$");
                var matchV2 = Regex.Match(text, @"^WIFI:T:WPA;S:SmartComfort_(?<gdi>.+?);P:(?<password>.*);;$");
		        var gdi = (matchV1.Success ? matchV1 : matchV2).Groups["gdi"]?.Value;
                if (gdi.IsNullOrEmpty())
                {
                    await Task.Delay(100);
                    await Hud.ShowError("Invalid QR code!", Strings.Error, Strings.Ok); 
                    return;
                }

                var deviceScanResult = new Dictionary<string, string>()
                {
                    {"gdi", gdi},
                    {"type", matchV1.Success ? "SmartGuard" : "SmartComfort"}
                };
                await OnScanResult.Invoke(deviceScanResult);
            }
        }


        /// <summary>
        /// Carries the caller's settings and callbacks into Init; the setters of the two flags and
        /// OnCancel are internal, so only this assembly can set them.
        /// </summary>
        public struct NavParams
        {
            public string HeaderText { get; set; }
            public Func<Dictionary<string, string>, Task> OnScanResult { get; set; }
            public bool IsWiFiConnectionCode { get; internal set; }
            public bool DismissBeforeScan { get; internal set; }
            public Action OnCancel { get; internal set; }
        }
    }
}
