/*
 * Recycler row for a side menu item. Bind fills the icon, title and separator from the item,
 * applies its marked and enabled state, and keeps that state live through two bindings stored
 * under fixed keys. Because holders are reused, the old bindings under those keys are deleted
 * first, so a previous item cannot change this row.
 */
using System.Collections.Generic;

using Android.Graphics;
using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;

using Google.Android.Material.CheckBox;

using LormeBex.Core.Common;

namespace com.lorvebex.dradedor.Pages
{
  using Common;
  using LormeBex.Core.UI;

  public class SideMenuItemViewHolder : BaseViewHolder<SideMenuItemBase>
  {
    /// <summary>
    /// UNDEFINED reuses the logout icon. Types missing from this map get no icon.
    /// </summary>
    protected static readonly Dictionary<SideMenuItemType, int> iconsDictionary = new Dictionary<SideMenuItemType, int>()
    {
      {SideMenuItemType.HOME, Resource.Drawable.ic_my_plants },
      {SideMenuItemType.ADD_BUILDING, Resource.Drawable.ic_qr_code },
      {SideMenuItemType.IMPRESSUM, Resource.Drawable.ic_info },
      {SideMenuItemType.NOTIFICATIONS, Resource.Drawable.ic_notifications },
      {SideMenuItemType.SIGN_OUT, Resource.Drawable.ic_logout },
      {SideMenuItemType.UNDEFINED, Resource.Drawable.ic_logout }
    };

    public override void Bind(SideMenuItemBase viewModel)
    {
      DeleteBinding("Activated");
      DeleteBinding("IsEnabled");
      icon.SetImageResource(GetItemIcon(viewModel));
      title.Text = viewModel.Title;
      // Invisible rather than Gone keeps the row height the same whether or not the separator
      // shows.
      separator.Visibility = viewModel.IsEndOfSection ? ViewStates.Visible : ViewStates.Invisible;
      // State is applied now as well as through the bindings below.
      SetActivated(viewModel.IsMarked);
      SetEnabled(viewModel.IsEnabled);

      SaveBinding("IsEnabled", viewModel.SetBinding(() => viewModel.IsEnabled).WhenSourceChanges(() =>
      {
        SetEnabled(viewModel.IsEnabled);
      }));

      SaveBinding("Activated", viewModel.SetBinding(() => viewModel.IsMarked).WhenSourceChanges(() =>
      {
        SetActivated(viewModel.IsMarked);
      }));
    }

    private void SetActivated(bool isMarked)
    {
      icon.Activated = isMarked;
      title.Activated = isMarked;
      ItemView.Activated = isMarked;
    }

    /// <summary>
    /// Virtual so the switch row can also enable and reset its switch.
    /// </summary>
    protected virtual void SetEnabled(bool isEnabled)
    {
      ItemView.Enabled = isEnabled;
      icon.Enabled = isEnabled;
      title.Enabled = isEnabled;
    }

    /// <summary>
    /// For example, ADD_BUILDING gives ic_qr_code, while a type absent from the map gives 0, and
    /// SetImageResource(0) leaves the icon empty.
    /// </summary>
    private int GetItemIcon(SideMenuItemBase item)
    {
      if (iconsDictionary.ContainsKey(item.MenuType))
      {
        return iconsDictionary[item.MenuType];
      }

      return 0;
    }

    public SideMenuItemViewHolder(View itemView) : base(itemView)
    {
    }

    [InjectView(Resource.Id.icon)]
    protected ImageView icon;

    [InjectView(Resource.Id.title)]
    protected TextView title;

    [InjectView(Resource.Id.iv_common_item_separator)]
    protected View separator;
  }
}
