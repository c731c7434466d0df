using System.Linq.Expressions;

using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;

using Google.Android.Material.SwitchMaterial;

using LormeBex.Core.Common;

namespace com.lorvebex.dradedor.Pages
{
  using LormeBex.Core.UI;

  /// <summary>
  /// Menu row with a switch that mirrors the item's option state and sends changes to
  /// OptionCheckCommand.
  /// </summary>
  public class SideMenuSwitchItemViewHolder : SideMenuItemViewHolder
  {
    [InjectView(Resource.Id.itemSwitch)]
    private SwitchMaterial itemSwitch;

    private SideMenuItemBase item;

    public override void Bind(SideMenuItemBase viewModel)
    {
      // Set first, so the switch handler and SetEnabled work on the item bound now.
      var isFirstBind = item == null;
      item = viewModel;
      base.Bind(viewModel);

      DeleteBinding("IsOptionChecked");
      DeleteBinding("CheckedChange");

      SaveBinding("IsOptionChecked", viewModel.SetBinding(() => viewModel.IsOptionChecked).WhenSourceChanges(() =>
      {
        // The switch shows off while the item is disabled, even when the option is checked.
        itemSwitch.Checked = viewModel.IsEnabled && viewModel.IsOptionChecked;
      }));

      // This fires on every checked change, including ones set by the binding above, and it sends
      // the switch's current state to the item bound last. It is set once per holder.
      if (isFirstBind)
      {
        itemSwitch.SetCommand<CompoundButton.CheckedChangeEventArgs>("CheckedChange", new RelayCommand(() =>
        {
          item.OptionCheckCommand.Execute(new MTCheckedChangeEventArgs(itemSwitch.Checked));
        }));
      }

      itemSwitch.Enabled = viewModel.IsEnabled;
      // This skips the toggle animation when a recycled row shows a new state.
      itemSwitch.JumpDrawablesToCurrentState();
    }

    protected override void SetEnabled(bool isEnabled)
    {
      base.SetEnabled(isEnabled);
      itemSwitch.Enabled = isEnabled;
      itemSwitch.Checked = isEnabled && item.IsOptionChecked;
    }

    public SideMenuSwitchItemViewHolder(View itemView) : base(itemView)
    {
    }
  }
}
