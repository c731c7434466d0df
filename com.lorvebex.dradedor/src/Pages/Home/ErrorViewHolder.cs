using com.lorvebex.dradedor.Common;
using Android.Views;
using Android.Widget;
using LormeBex.Core.UI;

namespace com.lorvebex.dradedor.Pages.Home
{
    /// <summary>
    /// Card for an error message of a building; a click on it (ClickCallback) opens the messages.
    /// </summary>
    public class ErrorViewHolder : BaseViewHolder<ErrorMessageDataItem>
    {
        [InjectView(Resource.Id.titleText)] private TextView titleText;
        [InjectView(Resource.Id.messageText)] private TextView messageText;
        [InjectView(Resource.Id.dateText)] private TextView dateText;

        public ErrorViewHolder(View itemView) : base(itemView)
        {
        }

        public override void Bind(ErrorMessageDataItem viewModel)
        {
            titleText.Text = viewModel.Title;
            messageText.Text = viewModel.Text;
            dateText.Text = viewModel.DateString;
        }
    }
}
