/*
 * Binds one heating loop row: its title follows the item's Title, and its icon follows the item's
 * OperationMode, through MvvmLight bindings. Each binding is stored under the field's name, and
 * the old one is deleted before a new one is saved, so a recycled holder stops tracking the item
 * it showed before.
 */
using Android.Views;
using Android.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using GalaSoft.MvvmLight.Helpers;
using LormeBex.Core.Localization;
using LormeBex.Core.Service.Api.Response;
using static LormeBex.Core.Service.Api.Response.Device;
using R = Resource;

namespace com.lorvebex.dradedor.Pages.Landing.ManageBuildings
{
    internal class ManageHeatingLoopItemViewHolder : BaseViewHolder<LormeBex.Core.ViewModel.Landing.InviteUsers.InviteUsersTabViewModel.ManageHeatingLoopItem>
    {
        [InjectView(Resource.Id.text_title)] private TextView text_title;
        [InjectView(Resource.Id.smartModeImage)] private ImageView smartModeImage;
        
        public ManageHeatingLoopItemViewHolder(View itemView) : base(itemView)
        {
        }

        public override void Bind(LormeBex.Core.ViewModel.Landing.InviteUsers.InviteUsersTabViewModel.ManageHeatingLoopItem item)
        {
            // A null item leaves the old bindings and the row's content in place.
            if(item == null) 
                return;

            DeleteBinding(nameof(text_title));
            SaveBinding(nameof(text_title), new Binding<string, string>(item, () => item.Title, text_title, () => text_title.Text));
            
            DeleteBinding(nameof(smartModeImage));
            // The image is set in a WhenSourceChanges callback, because the icon is chosen from
            // the mode rather than copied from it.
            SaveBinding(nameof(smartModeImage),
                new Binding<HeatingLoopOperationMode, HeatingLoopOperationMode>(item, 
                    () => item.OperationMode).WhenSourceChanges(() =>
                {
                    // Only Auto gets the heating icon; every other operation mode shows the
                    // comfort icon.
                    if (item.OperationMode == HeatingLoopOperationMode.Auto)
                    {
                        smartModeImage.SetImageResource(R.Drawable.heating);    
                    }
                    else
                    {
                        smartModeImage.SetImageResource(R.Drawable.comfort_mode);
                    }
                }));
        }
    }
}
