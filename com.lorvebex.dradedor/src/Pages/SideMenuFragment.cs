/*
 * Side menu page that shows the app version, a recycler list of menu items from the view model,
 * and a delete-account button that is hidden in demo mode. Each row's view type is its item's
 * MenuType. A click on any row passes the row position to MenuItemCommand. Localize reapplies the
 * button text and rebinds every row so they pick up new strings.
 */
using GalaSoft.MvvmLight.Helpers;

using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Service;
using LormeBex.Core.UI;
using LormeBex.Core.ViewModel;

using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Microsoft.IdentityModel.Tokens;
using static LormeBex.Core.UI.SideMenuItemBase;

using com.lorvebex.dradedor.Utils;

namespace com.lorvebex.dradedor.Pages
{
  using ViewHolder = SideMenuItemViewHolder;
  using Android.Runtime;

  /// <summary>
  /// The Register attribute fixes the Java class name that Android uses to instantiate this
  /// fragment.
  /// </summary>
  [Register("com.lorvebex.dradedor.Pages.SideMenuFragment")]
  public class SideMenuFragment : BaseFragment<SideMenuViewModel>, ILocalizable
  {
    public SideMenuFragment() : base(Resource.Layout.controller_side_menu)
    {
    }

    protected override void SetupUI()
    {
      versionText.Text = ViewModel.VersionString;
      rvSideMenu.SetLayoutManager(new LinearLayoutManager(RequireContext()));
      // Fixed size tells the list that adapter changes do not alter its own size, so it can skip
      // relayout of itself.
      rvSideMenu.HasFixedSize = true;
      // The view type decides which holder is created: NOTIFICATIONS items get the switch row and every
      // other type gets the plain row.
      var recyclerAdapter = ViewModel.MenuItems.GetRecyclerAdapter(BindViewHolder, CreateViewHolderDelegate, itemViewTypeDelegate: GetItemViewType);
      rvSideMenu.SetAdapter(recyclerAdapter);

      deleteAccountButton.SetCommand(ViewModel.DeleteAccountCommand);
      ConfigureDeleteAccountButton();
    }

    void ConfigureDeleteAccountButton()
    {
      deleteAccountButton.SetIsVisible(!Settings.Instance.IsDemo);
      // Underline returns formatted text, so the underlined string is set through TextFormatted.
      deleteAccountButton.TextFormatted = Strings.DeleteAccount.Underline();
    }

    public void Localize()
    {
      ConfigureDeleteAccountButton();
      // Every row is rebound, so each title is read again from its item.
      rvSideMenu.GetAdapter().NotifyDataSetChanged();
    }

    int GetItemViewType(int pos)
    {
      // For example, an item with MenuType NOTIFICATIONS yields that enum's int, which
      // CreateViewHolderDelegate compares against to build the switch row.
      return (int)ViewModel.MenuItems[pos].MenuType;
    }

    void OnMenuItemClick(int position, View view)
    {
      ViewModel.MenuItemCommand.Execute(position);
    }

    void BindViewHolder(ViewHolder viewHolder, SideMenuItemBase item, int position)
    {
      viewHolder.Bind(item);
    }

    SideMenuItemViewHolder CreateViewHolderDelegate(ViewGroup parent, int viewType)
    {
      if (viewType == (int)SideMenuItemType.NOTIFICATIONS)
        return new SideMenuSwitchItemViewHolder(parent.Inflate(Resource.Layout.lay_side_menu_switch_item)) { ClickCallback = OnMenuItemClick };
      return new SideMenuItemViewHolder(parent.Inflate(Resource.Layout.lay_side_menu_item)) { ClickCallback = OnMenuItemClick };
    }

    [InjectView(Resource.Id.rv_side_menu)]
    RecyclerView rvSideMenu;

    [InjectView(Resource.Id.delete_account_button)]
    Android.Widget.Button deleteAccountButton;

    [InjectView(Resource.Id.versionText)]
    Android.Widget.TextView versionText;
  }
}
