/*
 * Bottom sheet that shows the view model's upgrade content, with its title as text and its HTML in
 * a WebView with a transparent background; the close button dismisses it.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using LormeBex.Core.Common;
using LormeBex.Core.ViewModel;

namespace com.lorvebex.dradedor.Pages.Landing.Upsell;

using Common;

[Register("com.lorvebex.dradedor.Pages.Landing.Upsell.UpsellBottomSheet")]
public class UpsellBottomSheet : BaseBottomSheet<UpgradeViewModel>
{
    [InjectView(Resource.Id.title)] private TextView title;
    
    [InjectView(Resource.Id.contentText)] private WebView contentText;

    public UpsellBottomSheet() : base(Resource.Layout.fragmentUpsell)
    {
    }

    public override int Theme => Resource.Style.Theme_MatterIoT_BottomSheet;

    protected override void SetupUI()
    {
        base.SetupUI();

        contentText.SetBackgroundColor(Color.Transparent);

        // With no Content the title and web view are left as inflated; otherwise the HTML is
        // loaded as UTF-8 with no base URL or history URL.
        if(ViewModel.Content != null)
        {
            title.Text = ViewModel.Content.Title;
            contentText.LoadDataWithBaseURL(null, ViewModel.Content.Html, "text/html", System.Text.Encoding.UTF8.WebName, null);
        }
    }
     
    [InjectOnClick(Resource.Id.closeView)]
    void OnClose(object sender, EventArgs args)
    {
        Dismiss();
    }
}
