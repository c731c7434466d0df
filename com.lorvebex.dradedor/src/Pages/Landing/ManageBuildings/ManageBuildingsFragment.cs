/*
 * Lists the user's buildings as swipeable pages in a full-screen dialog, with a tab strip whose
 * custom tabs each show the building name and a rename button. A binding on the view model's
 * Buildings rebuilds the pager adapter and reattaches a TabLayoutMediator, which calls back into
 * OnConfigureTab for every tab. SelectedTabIndex is synced in both directions: a view model change
 * scrolls the pager, and a page change writes the index back. On each page change, the rename
 * button is shown only on the current tab, and only if the view model allows renaming that
 * building.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using static Google.Android.Material.Tabs.TabLayoutMediator;
using Android.Widget;
using com.lorvebex.dradedor.Common;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.AppBar;
using Google.Android.Material.Tabs;
using AndroidX.AppCompat.App;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel.Landing.InviteUsers;
using System.Linq;
using AndroidX.ViewPager2.Widget;
using LormeBex.Core.Common;
using AndroidX.ViewPager2.Adapter;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.Navigation.Fragment;
using LormeBex.Core.Localization;
using com.lorvebex.dradedor.Utils;

namespace com.lorvebex.dradedor.Pages.Landing.ManageBuildings
{
    [Register("com.lorvebex.dradedor.Pages.Landing.ManageBuildings.ManageBuildingsFragment")]
    public class ManageBuildingsFragment : BaseDialogFragment<InviteUsersViewModel>, ITabConfigurationStrategy, View.IOnClickListener, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener
    {

        [InjectView(Resource.Id.tabbled_house)]
        private TabLayout tabLayout;
        [InjectView(Resource.Id.vpBuildings)]
        private ViewPager2 viewPager2;
        [InjectView(Resource.Id.toolbar)]
        private MaterialToolbar toolbar;

        /// <summary>
        /// The mediator is created the first time Buildings has content and is reused after that.
        /// </summary>
        private TabLayoutMediator tabLayoutMediator;



        public ManageBuildingsFragment() : base(Resource.Layout.fragment_inviteUsers) { }

        
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetStyle(StyleNormal, Resource.Style.AppTheme_FullScreenDialog);
        }


        public override Android.App.Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

            

            return dialog;
        }

        public override void OnStart()
        {

            base.OnStart();
            RequireDialog().Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        protected override void SetupUI()
        {
            base.SetupUI();
            toolbar.Title = Strings.SideMenuItemConfigureUsers;
            toolbar.SetNavigationOnClickListener(this);
            toolbar.SetOnMenuItemClickListener(this);
            // Page changes are forwarded to OnPageChange, which keeps the view model and the
            // rename buttons in step with the visible page.
            viewPager2.RegisterOnPageChangeCallback(new PageChangeCallback(OnPageChange, null));
        }

        public void OnClick(View v)
        {
            // Handles the toolbar's navigation icon. It navigates up and then closes the dialog.
            var navController = NavHostFragment.FindNavController(this);
            navController.NavigateUp();

            Dismiss();
        }

        /// <summary>
        /// Builds one tab fragment per building. Items are counted from the Buildings list the
        /// adapter was made for, so the adapter is rebuilt whenever that list changes.
        /// </summary>
        class ManageBuildingsPagerAdapter : FragmentStateAdapter
        {
            private readonly InviteUsersViewModel viewModel;
            private readonly List<SitesAndBuildings> buildings;

            public ManageBuildingsPagerAdapter(ManageBuildingsFragment fragment) : base(fragment)
            {
                viewModel = fragment.ViewModel;
                // Keeps the list reference the adapter was built for. ItemCount reads this list,
                // so a new Buildings list needs a new adapter.
                buildings = viewModel.Buildings;
            }

            public override int ItemCount => buildings.Count();

            public override AndroidX.Fragment.App.Fragment CreateFragment(int position)
            {
                // Each page's view model comes from the parent view model by position, and the
                // page fragment is built around it.
                var tabViewModel = viewModel.GetTabViewModel(position);
                return new ManageBuildingsTabFragment(tabViewModel);
            }
        }

        /// <summary>
        /// Called by TabLayoutMediator for each tab it creates. The title is bound to the
        /// building's Name so a rename updates the tab. That binding is saved until the view is
        /// destroyed.
        /// </summary>
        public void OnConfigureTab(TabLayout.Tab tab, int position)
        {
            // The position matches an index in Buildings, because the adapter counts its items
            // from that same list.
            var building = this.ViewModel.Buildings[position];
            tab.SetCustomView(Resource.Layout.item_manage_building_tab);
            var button = tab.CustomView.FindViewById<Button>(Resource.Id.manageBuildingTabBtn);
            button.SetCommand(ViewModel.RenameBuildingCommand);
            var titleView = tab.CustomView.FindViewById<TextView>(Resource.Id.manageBuildingTabTitle);
            titleView.Text = building.Name;
            // The text is set once right away, and the binding then keeps it current after later
            // renames.
            SaveBinding(new Binding<string, string>(building, nameof(building.Name)).WhenSourceChanges(() => titleView.Text = building.Name));
        }

        protected override void BindViewModel()
        {
            base.BindViewModel();

            this.SaveBinding(this.SetBinding(() => ViewModel.Buildings).WhenSourceChanges(() =>
            {
                // A null or empty list leaves the current adapter and tabs untouched.
                if (ViewModel.Buildings.IsNullOrEmpty())
                {
                    return;
                }

                // A fresh adapter is created for each new Buildings list, as the adapter keeps the
                // list it was built with.
                viewPager2.Adapter = new ManageBuildingsPagerAdapter(this);

                tabLayoutMediator ??= new TabLayoutMediator(tabLayout, viewPager2, true, true, this);
                // Detaching and then attaching rebuilds every tab for the new adapter, running
                // OnConfigureTab once per position.
                tabLayoutMediator.Detach();
                tabLayoutMediator.Attach();
                if (viewPager2.Adapter is not null)
                {
                    // After the reattach, each tab title is copied again from Buildings by index.
                    for (int i = 0; i < tabLayout.TabCount; i++)
                    {
                        var titleView = tabLayout.GetTabAt(i).CustomView.FindViewById<TextView>(Resource.Id.manageBuildingTabTitle);
                        titleView.Text = ViewModel.Buildings[i].Name;
                    }
                }

            }));

            // The binding falls back to 0 when it has no value. Indexes below 0 are ignored and
            // never scroll the pager.
            SaveBinding(this.SetBinding(() => ViewModel.SelectedTabIndex, BindingMode.Default, 0)
            .WhenSourceChanges(() =>
            {
                if (ViewModel.SelectedTabIndex >= 0)
                {
                    viewPager2.SetCurrentItem(ViewModel.SelectedTabIndex, true);
                }
            }));   
            
        }

        public void OnPageChange(int tabPosition)
        {
            // Writing only when the index differs means a page change started by the
            // SelectedTabIndex binding does not send the same value back.
            if (ViewModel.SelectedTabIndex != tabPosition)
            {
                ViewModel.SelectedTabIndex = tabPosition;
            }
           
            for (int i = 0; i < tabLayout.TabCount; i++)
            {
                var renameButton = tabLayout.GetTabAt(i).CustomView.FindViewById(Resource.Id.manageBuildingTabBtn);
                // Example: with three tabs and position 1, tabs 0 and 2 hide their rename button.
                // Tab 1 shows its button only if CanRename(1) is true.
                renameButton.SetIsVisible(i == tabPosition && ViewModel.CanRename(tabPosition)); 
            }
           
        }

    

        public bool OnMenuItemClick(IMenuItem item)
        {
            // Only the scan-QR item is handled here, and it reports the click as consumed. Any
            // other item returns false.
            if(item.ItemId == Resource.Id.scanQRCode)
            {
                ViewModel.NavigateToScanQrCodePage();
                return true;
            }
            return false;
        }
    }
}
