/*
 * An activity that scans a QR code with the ZXing scanner fragment and passes the decoded text to
 * its view model. OnCreate resolves the view model and initializes it with the navigation
 * parameter. OnResume adds the scanner fragment with a custom overlay the first time and starts
 * scanning on every resume, while OnPause stops it. A successful scan stops the camera, finishes
 * the activity and then awaits the view model's result handler; the overlay's close button
 * finishes and invokes the cancel callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Text;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using LormeBex.Core.IOC;
using LormeBex.Core.ViewModel;
using LormeBex.Core.ViewModel.Landing;
using ZXing;
using ZXing.Mobile;
using Xamarin.Essentials;

namespace com.lorvebex.dradedor
{
    [Activity(Label = "DradeDor - Scan QR Code", Theme = "@style/AppTheme",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    [Android.Runtime.Register("com.lorvebex.dradedor.Pages.ScanQrCodeFragment")]
    public class ScanQrCodeFragment : FragmentActivity
    {
        public ScanQrCodeViewModel ViewModel { get; private set; }

        private ZXingScannerFragment scanFragment;

        protected override void OnCreate(Bundle savedInstanceState)
        {
           base.OnCreate(savedInstanceState);
           ViewModel = Resolver.Resolve<ScanQrCodeViewModel>();
           // The view model must be initialized here, before OnResume reads its HeaderText for the
           // overlay.
           var parameter = Services.Navigation.GetActivityParameter(this, false);
           ViewModel.Initialize(parameter);
           SetContentView(Resource.Layout.activity_scanqrcode);
           // Draws content behind the system bars. The inset callback then adds the bottom bar
           // height to the bottom padding it is given and keeps the other sides as given, so the
           // overlay bottom stays clear of the navigation bar.
           WindowCompat.SetDecorFitsSystemWindows(this.Window, false);
           var rootLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
           rootLayout.DoOnApplyWindowInsets((view, insets, padding) =>
           {
               var bars = insets.GetInsets(WindowInsetsCompat.Type.SystemBars());
               view.SetPadding(padding.Left, padding.Top, padding.Right, padding.Bottom + bars.Bottom);
           });
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Created only once per activity instance; later resumes reuse it and only restart
            // scanning.
            if (scanFragment == null)
            {
                scanFragment = new ZXingScannerFragment
                {
                    UseCustomOverlayView = true,
                };
                var overlay = LayoutInflater.FromContext(this).Inflate(Resource.Layout.include_qrcode_overlay, null);
                var text = overlay.FindViewById<TextView>(Resource.Id.headerText);
                // HeaderText is parsed as HTML, and LinkMovementMethod makes links in it tappable.
                text.TextFormatted = HtmlCompat.FromHtml(ViewModel.HeaderText, HtmlCompat.FromHtmlModeCompact);
                text.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
                var closeButton = overlay.FindViewById<Button>(Resource.Id.closeButton);
                closeButton.Click += CloseButton_Click;
                scanFragment.CustomOverlayView = overlay;
                //ScanQrCodeFragment is placed in a Activity
                SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, scanFragment)
                    .Commit();
            }

            // Runs on every resume because OnPause stops the scan.
            Scan();
        }


        private void CloseButton_Click(object sender, EventArgs e)
        {
            // The activity finishes first, then the view model's cancel callback, if any, runs.
            Finish();
            ViewModel?.OnCancel?.Invoke();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Permission[] grantResults)
        {
            // Hands permission results to Xamarin.Essentials so its pending permission requests
            // can complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


        protected override void OnPause()
        {
            base.OnPause();
            scanFragment?.StopScanning();
        }

        private void Scan()
        {
            var options = new MobileBarcodeScanningOptions
            {
                PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.QR_CODE },
                CameraResolutionSelector = SelectLowestResolutionMatchingDisplayAspectRatio
            };

            // Tell our scanner fragment to use this options
            scanFragment.StartScanning(result =>
            {
                // A null or empty result only shows a toast; the activity stays open.
                if (result == null || string.IsNullOrEmpty(result.Text))
                {
                    Toast.MakeText(this, "Scanning Cancelled", ToastLength.Long).Show();
                    return;
                }

                // Stopping, finishing and the view model call run on the UI thread. The result
                // handler is awaited after Finish, so it runs while the activity is closing.
                RunOnUiThread(async () =>
                {
                    scanFragment.StopScanning();
                    Finish();
                    await ViewModel.OnScanCodeResult(result.Text);
                });
            }, options);
        }

        /// <summary>
        /// Keeps camera sizes whose width-over-height ratio is within 0.1 of the display's
        /// height-over-width ratio in the current orientation, then returns the one whose height is
        /// closest to that display height. It returns null when none match. Example: in portrait, a
        /// 1080x2400 display gives a ratio of about 2.22 and a target of 2400. A 1920x1080 size
        /// (1.78) is dropped, 2400x1080 (2.22, diff 1320) is kept, and 2000x900 (2.22, diff 1500)
        /// does not replace it.
        /// </summary>
        private CameraResolution SelectLowestResolutionMatchingDisplayAspectRatio(List<CameraResolution> availableResolutions)
        {
            CameraResolution result = null;
            double aspectTolerance = 0.1;
            double displayOrientationHeight = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait
                ? DeviceDisplay.MainDisplayInfo.Height
                : DeviceDisplay.MainDisplayInfo.Width;
            double displayOrientationWidth = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait
                ? DeviceDisplay.MainDisplayInfo.Width
                : DeviceDisplay.MainDisplayInfo.Height;
            double targetRatio = displayOrientationHeight / displayOrientationWidth;
            var targetHeight = displayOrientationHeight;
            var minDiff = Double.MaxValue;
            foreach (var r in availableResolutions.Where(r => Math.Abs((r.Width / (double)r.Height) - targetRatio) < aspectTolerance))
            {
                if (Math.Abs(r.Height - targetHeight) < minDiff)
                {
                    minDiff = Math.Abs(r.Height - targetHeight);
                    result = r;
                }
            }
            return result;
        }
    }
}
