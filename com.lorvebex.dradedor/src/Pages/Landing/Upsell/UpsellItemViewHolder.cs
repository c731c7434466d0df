/*
 * Recycler row for one upsell package: Bind fills the title, bullet list, price, currency and
 * interval, and the selected flag switches the card and text colors.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using com.lorvebex.dradedor.Common;
using System;
using System.Linq;
using LormeBex.Core.Service;

namespace com.lorvebex.dradedor.Pages.Landing.Upsell
{
    internal class UpsellItemViewHolder : BaseViewHolder<UpsellingPackageModel>
    {
        [InjectView(Resource.Id.cardView)] public CardView cardView;
        [InjectView(Resource.Id.title)] private TextView txtTitle;
        [InjectView(Resource.Id.description)] private TextView txtDescription;
        [InjectView(Resource.Id.currency)] private TextView txtCurrency;
        [InjectView(Resource.Id.price)] private TextView txtPrice;
        [InjectView(Resource.Id.priceInterval)] private TextView txtPriceInterval;
        
        public UpsellItemViewHolder(View itemView) : base(itemView)
        {
        }

        public void Bind(UpsellingPackageModel package, bool selected)
        {
            txtTitle.Text = package.Title;
            
            // Each list item becomes its own bulleted line, so items A and B show as "•  A" and "•
            // B" on two lines.
            var formattedTextList =  package.ListItems.Select(line => $"•  {line}");
            txtDescription.Text = string.Join(Environment.NewLine, formattedTextList);
            txtPriceInterval.Text = package.Interval;
            txtCurrency.Text = package.Currency;
            txtPrice.Text = package.Price;
            
            // Selected rows get the tinted card with all text white; unselected rows get a white
            // card with gray text, and price and currency in _blueColor.
            cardView.SetCardBackgroundColor((int)(selected
                ? new Color(127, 143, 151)
                : Color.White));
            
            var _grayColor = new Color(105, 108, 117);
            var _blueColor = Color.ParseColor("#2FB4E9");
            
            txtTitle.SetTextColor(selected? Color.White: _grayColor);
            txtDescription.SetTextColor(selected? Color.White: _grayColor);
            txtPriceInterval.SetTextColor(selected? Color.White: _grayColor);
            txtPrice.SetTextColor(selected? Color.White: _blueColor);
            txtCurrency.SetTextColor(selected? Color.White: _blueColor);

        }
    }
}
