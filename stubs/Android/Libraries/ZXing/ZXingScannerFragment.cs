// Stands in for ZXing.Net.Mobile's Android scanner (ZXing.Mobile: ZXingScannerFragment, MobileBarcodeScanningOptions, CameraResolution).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace ZXing.Mobile
{
    public class CameraResolution
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }

    public delegate CameraResolution CameraResolutionSelectorDelegate(List<CameraResolution> availableResolutions);

    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();

        public CameraResolutionSelectorDelegate CameraResolutionSelector { get; set; }
    }

    /// <summary>
    /// The camera preview fragment. No camera exists: while scanning, the phone stand-in's
    /// <c>scan TEXT</c> hands TEXT as a QR code to the scanner that started scanning last.
    /// </summary>
    public class ZXingScannerFragment : Fragment
    {
        static readonly object Gate = new object();
        static readonly List<ZXingScannerFragment> Scanning = new List<ZXingScannerFragment>();

        /// <summary>The preview sizes the stand-in camera offers (landscape, as cameras report them).</summary>
        static readonly int[][] CameraSizes = { new[] { 1920, 1080 }, new[] { 1280, 720 }, new[] { 1440, 1080 }, new[] { 640, 480 } };

        Action<Result> callback;
        MobileBarcodeScanningOptions options;

        public bool UseCustomOverlayView { get; set; }

        public View CustomOverlayView { get; set; }

        /// <summary>The preview size the options' CameraResolutionSelector picked (null: the camera's default).</summary>
        internal CameraResolution SelectedResolution { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var frame = new FrameLayout(inflater.Context);
            if (UseCustomOverlayView && CustomOverlayView != null)
            {
                (CustomOverlayView.Parent as ViewGroup)?.RemoveView(CustomOverlayView);
                frame.AddView(CustomOverlayView);
            }

            return frame;
        }

        /// <summary>Starts the camera with the options and delivers each decoded code to the callback.</summary>
        public void StartScanning(Action<Result> scanResultHandler, MobileBarcodeScanningOptions options = null)
        {
            callback = scanResultHandler ?? throw new ArgumentNullException(nameof(scanResultHandler));
            this.options = options ?? new MobileBarcodeScanningOptions();
            var sizes = CameraSizes.Select(s => new CameraResolution { Width = s[0], Height = s[1] }).ToList();
            SelectedResolution = this.options.CameraResolutionSelector?.Invoke(sizes);
            lock (Gate)
            {
                Scanning.Remove(this);
                Scanning.Add(this);
            }
        }

        public void StopScanning()
        {
            lock (Gate)
            {
                Scanning.Remove(this);
            }
        }

        /// <summary>
        /// Stand-in plumbing for the phone's camera: hands <paramref name="text"/> as a decoded code of
        /// the first format the options ask for to the scanner that started scanning last. False when
        /// no scanner is scanning.
        /// </summary>
        internal static bool Deliver(string text)
        {
            ZXingScannerFragment scanner;
            lock (Gate)
            {
                scanner = Scanning.LastOrDefault();
            }

            if (scanner == null)
            {
                return false;
            }

            var format = scanner.options.PossibleFormats != null && scanner.options.PossibleFormats.Count > 0
                ? scanner.options.PossibleFormats[0]
                : BarcodeFormat.QR_CODE;
            scanner.callback(new Result(text, format));
            return true;
        }
    }
}
