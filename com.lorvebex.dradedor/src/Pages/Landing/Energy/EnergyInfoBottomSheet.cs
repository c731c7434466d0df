/*
 * Bottom sheet that explains the energy chart. It shows a localized title and HTML-formatted
 * content and closes on a tap on the close view.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Text;
using com.lorvebex.dradedor.Common;
using LormeBex.Core.Localization;

namespace com.lorvebex.dradedor.Pages.Landing.Energy
{
    /// <summary>
    /// Sheet behind the chart page's "i" (EnergyInfoModalPageKey): the chart's title and what it shows.
    /// </summary>
    [Register("com.lorvebex.dradedor.Pages.Landing.Energy.EnergyInfoBottomSheet")]
    public class EnergyInfoBottomSheet : BaseBottomSheet
    {
        [InjectView(Resource.Id.title)] TextView title;
        [InjectView(Resource.Id.contentText)] TextView contentText;

        public EnergyInfoBottomSheet() : base(Resource.Layout.bottom_sheet_energy_info)
        {
        }

        /// <summary>
        /// Applies the app's bottom-sheet style to this sheet's dialog.
        /// </summary>
        public override int Theme => Resource.Style.Theme_MatterIoT_BottomSheet;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            title.Text = Strings.EnergyChartTitle;
            // Compact mode turns the string's HTML tags into styled text and separates block
            // elements with a single line break.
            contentText.TextFormatted = HtmlCompat.FromHtml(Strings.EnergyBoilerSubtitle, HtmlCompat.FromHtmlModeCompact);
        }

        [InjectOnClick(Resource.Id.closeView)]
        void OnClose(object sender, EventArgs args)
        {
            // Dismiss closes the sheet and removes the fragment from its manager.
            Dismiss();
        }
    }
}
