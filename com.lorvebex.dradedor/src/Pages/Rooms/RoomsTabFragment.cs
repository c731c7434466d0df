/*
 * Shows one rooms tab whose body is HTML rendered in a WebView, along with a button that runs the
 * view model's temperature command and a smart-comfort button. OnViewCreated sets the texts,
 * visibility and handlers once and binds ContentHtml to the WebView. OnResume and OnPause tell the
 * view model that the tab appeared or disappeared, and OnResume also refreshes the temperature
 * button's state.
 */
using System;
using System.Drawing;
using System.Text;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;
using com.lorvebex.dradedor.Utils;
using LormeBex.Core.Common;
using LormeBex.Core.Common.Extensions;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Rooms;
using GalaSoft.MvvmLight.Helpers;
using Xamarin.Essentials;
using Color = System.Drawing.Color;
namespace com.lorvebex.dradedor.Pages.Rooms
{
    internal class RoomsTabFragment : BaseFragment, ILocalizable
    {
        [InjectView(Resource.Id.htmlText)]
        private WebView webView;
        
        [InjectView(Resource.Id.coldButton)]
        private Button tooColdButton;
        
        [InjectView(Resource.Id.scText)]
        private TextView scText;
        
        [InjectView(Resource.Id.smartComfortButton)]
        private RelativeLayout smartComfortButton;
        
        private readonly RoomTabViewModel tabViewModel;
        
        public RoomsTabFragment(RoomTabViewModel tabViewModel) : base(Resource.Layout.fragment_rooms_tab)
        {
            this.tabViewModel = tabViewModel;
        }

        public override void OnResume()
        {
            base.OnResume();
            
            tabViewModel.SendAppearing(null);
            tooColdButton.SetIsVisible(!tabViewModel.HideTemperatureButtons);
            // OnResume runs after OnViewCreated, so this overrides the visibility set there; the
            // smart-comfort button stays hidden while the tab is resumed.
            smartComfortButton.SetIsVisible(false);
            // When temperature changes are disabled, the button stays visible but ignores taps and
            // is drawn at 40% opacity.
            tooColdButton.Clickable = !tabViewModel.ShouldDisableTemperatureChange;
            tooColdButton.Alpha = tabViewModel.ShouldDisableTemperatureChange ? 0.4f : 1;
        }

        public override void OnPause()
        {
            base.OnPause();
            
            tabViewModel.SendDisappearing();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            
            // A transparent background lets the layout behind show through, which matches the
            // transparent body in the HTML template.
            webView.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            scText.Text = Strings.SmartComfortButtonText;
            
            tooColdButton.Text = Strings.ChangeTemperature;
            tooColdButton.SetIsVisible(!tabViewModel.HideTemperatureButtons);
            smartComfortButton.SetIsVisible(!tabViewModel.HideTemperatureButtons);
            tooColdButton.SetCommand(tabViewModel.AdjustTemperatureCommand);

            smartComfortButton.Clickable = true;
            smartComfortButton.Click += SmartComfortButtonOnClick;
            
            SaveBinding(this.SetBinding(() => tabViewModel.ContentHtml).WhenSourceChanges(() =>
            {
                // Null or empty HTML leaves the last loaded page in place.
                if (tabViewModel.ContentHtml.IsNullOrEmpty())
                {
                    return;
                }

                // Loads the page with no base URL and no history URL, and declares the string as
                // HTML with the "utf-8" encoding name.
                webView.LoadDataWithBaseURL(null, 
                    GetHtmlFromTemplate(tabViewModel.ContentHtml, Color.Black),
                    "text/html", Encoding.UTF8.WebName, null);
            }));
        }

        private void SmartComfortButtonOnClick(object sender, EventArgs e)
        {
            // The click only calls ZoomInZoomOut on the button; no view model command runs.
            smartComfortButton.ZoomInZoomOut();
        }

        private static string GetHtmlFromTemplate(
            string html,
            Color color,
            float? size = null)
        {
            var hexColor = color.ToHex();
            // A null size adds no font-size rule, because a null interpolates as empty text; a
            // size of 16 gives "font-size:16px;".
            var fontSize = size.HasValue ? $"font-size:{size}px;" : null;
            
            // Doubled braces escape the literal CSS braces in this interpolated verbatim string.
            // Images are forced to the viewport width, and their height scales to keep their
            // proportions.
            return $@"
    <!doctype html>
    <html lang=""en"">
      <head>
        <meta charset=""utf-8"">
        <meta http-equiv=""x-ua-compatible"" content=""ie=edge"">
        <meta name=""viewport"" content=""width=device-width, initial-scale=1, maximum-scale=1"">
        <style>
            html,
            body {{
                margin: 0px;
                padding: 0px;
                background-color: transparent;
                font-family: Arial, ""Open Sans"", Helvetica, sans-serif;
                color: {hexColor};
                {fontSize}
            }}
            img {{
                width: 100vw !important;
                max-width: 100vw !important;
                height: auto;
                text-align:center;
            }}
        </style>
      </head>
      <body>
        {html}
      </body>
    </html>
    ";
        }

        public void Localize()
        {
            // The button can be null when no view has been created; the view model reloads in
            // either case.
            if (tooColdButton != null)
            {
                tooColdButton.Text = Strings.ChangeTemperature;    
            }
            tabViewModel.Reload();
        }
    }
}
