/*
 * Declares a recycler view holder for HeatingLoopInfo items that adds nothing to BaseViewHolder;
 * its constructor only passes the item view on to the base class.
 */
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using Google.Android.Material.Chip;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Energy;

using View = Android.Views.View;

namespace com.lorvebex.dradedor.Pages.Landing.Energy
{
    class HeatingLoopViewHolder : BaseViewHolder<HeatingLoopInfo>
    {
        public HeatingLoopViewHolder(View itemView) : base(itemView)
        {
        }
    }
}
