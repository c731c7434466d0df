using com.lorvebex.dradedor.Common;
using Android.Views;
using Android.Widget;
using LormeBex.Core.UI;

namespace com.lorvebex.dradedor.Pages.Home
{
    /// <summary>
    /// Card that only shows the text of a hint.
    /// </summary>
    public class HintViewHolder : BaseViewHolder<HintMessageDataItem>
    {
        [InjectView(Resource.Id.hintText)] private TextView hintText;

        public HintViewHolder(View itemView) : base(itemView)
        {
        }

        public override void Bind(HintMessageDataItem viewModel)
        {
            hintText.Text = viewModel.Text;
        }
    }
}
