/*
 * Shows a bottom sheet for editing one day's time program. BindViewModel fills in the title,
 * renders the view model's subtitle as styled HTML in a transparent WebView, and loads the slots
 * into the editor. SetupUI wires up the apply button and links the editor to the preview
 * TimeProgramView. The editor's SetSlots does nothing until that link exists, so SetupUI must run
 * before BindViewModel. Applying reads the edited slots from the preview, dismisses the sheet, and
 * then hands the slots to the view model.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Core.Content;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using LormeBex.Core.Common.Extensions;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Landing.TimeProgram;
using Xamarin.Essentials;
using Color = Android.Graphics.Color;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using View = Android.Views.View;

namespace com.lorvebex.dradedor.Pages.Landing.TimeProgram
{
    [global::Android.Runtime.Register("com.lorvebex.dradedor.Pages.Landing.TimeProgram.EditTimeProgramBottomSheet")]
    public class EditTimeProgramBottomSheet : BaseBottomSheet<EditTimeProgramViewModel>
    {
        [InjectView(Resource.Id.title)] private TextView title;
        [InjectView(Resource.Id.activateButton)] private Button activateButton;
        /// <summary>
        /// Preview grid that holds the edited slot state; the editor toggles slots through it and
        /// the apply button reads from it.
        /// </summary>
        [InjectView(Resource.Id.timeProgramView)] private TimeProgramView timeProgramView;
        [InjectView(Resource.Id.timeProgramEditorView)] private TimeProgramEditorView timeProgramEditorView;
        /// <summary>
        /// A WebView is used so the subtitle can contain HTML, including spans styled by the
        /// normal-square and absent-square classes from GetHtmlTemplate.
        /// </summary>
        [InjectView(Resource.Id.contentText)] private WebView contentText;

        public EditTimeProgramBottomSheet() : base(Resource.Layout.bottom_sheet_edit_time_program)
        {
        }

        public override int Theme => Resource.Style.TransparentBottomSheetDialogTheme;

        protected override void BindViewModel()
        {
            base.BindViewModel();
            title.Text = ViewModel.Title;
            
            // Resolves the primary text colour from the current activity so the HTML text matches
            // the native labels; it is converted to a System.Drawing colour because
            // GetHtmlTemplate writes it out as hex.
            var color = new Color(ContextCompat.GetColor(Platform.CurrentActivity, Resource.Color.primary_text));
            contentText.LoadDataWithBaseURL(null, GetHtmlTemplate(ViewModel.Subtitle, color.ToSystemColor(), 16f), "text/html", Encoding.UTF8.WebName, null);
            timeProgramEditorView.SetSlots(ViewModel.Slots);
        }

        protected override void SetupUI()
        {
            base.SetupUI();
            activateButton.Text = Strings.Apply;
            activateButton.Enabled = true;
            activateButton.Click += ActivateButton_Click;
            // A transparent background, together with the template's transparent body, lets the
            // sheet's own background show through the HTML.
            contentText.SetBackgroundColor(Color.Transparent);
            
            timeProgramEditorView.TimeProgramView = timeProgramView;
        }

        private void ActivateButton_Click(object sender, EventArgs e)
        {
            // Copies the slots into an array before DismissNow tears down the sheet, so OnActivate
            // receives a fixed snapshot rather than a live view collection.
            var slots = timeProgramView.Slots.ToArray();
            DismissNow();
            ViewModel.OnActivate(slots);
        }

        /// <summary>
        /// Wraps an HTML fragment in a full page. size and lineHeight add CSS pixel rules only when
        /// given, so null leaves the WebView defaults; here only size 16 is passed. The
        /// normal-square and absent-square classes draw 1em inline squares for any content that
        /// uses them.
        /// </summary>
        private static string GetHtmlTemplate(string html, System.Drawing.Color color, float? size = null, float? lineHeight = null)
        {
            var hex = color.ToHex();
            var sizeStyle = size.HasValue ? $"font-size:{size}px;" : null;
            var lineHeightStyle = lineHeight.HasValue ? $"line-height:{lineHeight}px;" : null;
            return $@"
    <!doctype html>
    <html lang=""en"">
      <head>
        <meta charset=""utf-8"">
        <meta http-equiv=""x-ua-compatible"" content=""ie=edge"">
        <meta name=""viewport"" content=""width=device-width, initial-scale=1, maximum-scale=1"">
        <style>
            @font-face {{ 
                font-family: ""CustomArial"";
                src: url('file:///android_asset/arial_regular_raw.ttf');
            }}
            html,
            body {{
                margin: 0px;
                padding: 0px;
                background-color: transparent;
                font-family: ""CustomArial"", sans-serif;
                color: {hex};
                {sizeStyle}
                {lineHeightStyle}
            }}
            img {{
                width: 100%;
            }}
            .normal-square {{
                height: 1em;
                width: 1em;
                display: inline-block;
                background-color: #2FB4E9;
                margin-left: 0px;
                margin-right: 0px;
                vertical-align: middle;
            }}
            .absent-square {{
                height: 1em;
                width: 1em;
                display: inline-block;
                background-color: #DEF3FB;
                margin-left: 0px;
                margin-right: 0px;
                vertical-align: middle;
            }}
        </style>
      </head>
      <body>
        {html}
      </body>
    </html>
    ";
        }

        [InjectOnClick(Resource.Id.closeButton)]
        private void OnClose(object sender, EventArgs args)
        {
            // Unlike the apply path, closing dismisses the sheet without calling anything on the
            // view model.
            Dismiss();
        }
    }
}
