/*
 * Shows a room's details as a full-screen dialog of swipeable tabs, one for each entry in
 * RoomDetailsViewModel.Tabs. When Tabs changes, a new pager adapter is set and the
 * TabLayoutMediator is detached and re-attached, which rebuilds the tabs through OnConfigureTab.
 * Swipes reach the view model through OnPageChange, and changes to SelectedTabIndex move the
 * pager. Each side acts only when the index differs, so neither echoes the other. The toolbar's
 * navigation button navigates up and then closes the dialog.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using AndroidX.Navigation.Fragment;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager2.Adapter;
using AndroidX.ViewPager2.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.AppBar;
using Google.Android.Material.Tabs;
using LormeBex.Core.Common;
using LormeBex.Core.Common.Extensions;
using LormeBex.Core.Localization;
using LormeBex.Core.Model;
using LormeBex.Core.ViewModel.Landing.Rooms;

namespace com.lorvebex.dradedor.Pages.Rooms
{
    [Register("com.lorvebex.dradedor.Pages.Rooms.SmartComfortDetailsFragment")]
    public class SmartComfortDetailsFragment : BaseDialogFragment<RoomDetailsViewModel>,
        TabLayoutMediator.ITabConfigurationStrategy, View.IOnClickListener
    {
        [InjectView(Resource.Id.tabLayout)]
        private TabLayout tabLayout;
        
        [InjectView(Resource.Id.viewPager2)]
        private ViewPager2 viewPager2;
        
        [InjectView(Resource.Id.toolbar)]
        private MaterialToolbar toolbar;
        
        private TabLayoutMediator tabLayoutMediator;

        public SmartComfortDetailsFragment() : base(Resource.Layout.dialog_rooms_details)
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The full-screen theme is applied here, before the dialog is created.
            SetStyle(StyleNormal, Resource.Style.FDialogTheme_FullScreen);
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            dialog.RequestWindowFeature((int) WindowFeatures.NoTitle);
            return dialog;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Stretches the dialog window to the full width and height of its parent.
            RequireDialog().Window.SetLayout(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent);
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            toolbar.Title = Strings.Room;
            toolbar.SetNavigationOnClickListener(this);
            // The callback is given OnPageChange, which keeps the view model's selected index and
            // the rename buttons in step with the pager.
            viewPager2.RegisterOnPageChangeCallback(new PageChangeCallback(OnPageChange));
        }

        public void OnClick(View v)
        {
            var navController = NavHostFragment.FindNavController(this);
            navController.NavigateUp();
            Dismiss();
        }

        /// <summary>
        /// Tabs use a custom view with a title and a rename button; the title binding is saved
        /// until the view is destroyed.
        /// </summary>
        public void OnConfigureTab(TabLayout.Tab tab, int position)
        {
            var tabItem = ViewModel.Tabs[position];
            
            // The custom view holds the title and the rename button; OnPageChange later shows the
            // button only on the selected tab.
            tab.SetCustomView(Resource.Layout.tab_item_smart_comfort_details);

            var renameSmartComfortButton = tab.CustomView.FindViewById<Button>(Resource.Id.renameSmartComfortButton);
            renameSmartComfortButton.SetCommand(ViewModel.RenameRoomCommand);
            
            var titleView = tab.CustomView.FindViewById<TextView>(Resource.Id.titleView);
            titleView.Text = tabItem.Name;

            // This binding keeps the tab title in step with later changes to this tab's Name.
            SaveBinding(new Binding<string, string>(tabItem, nameof(tabItem.Name))
                .WhenSourceChanges(() => { titleView.Text = tabItem.Name; }));
        }
        
        protected override void BindViewModel()
        {
            base.BindViewModel();

            SaveBinding(this.SetBinding(() => ViewModel.Tabs)!
                .WhenSourceChanges(() =>
                {
                    // A null or empty list leaves the previous adapter and tabs in place.
                    if (ViewModel.Tabs.IsNullOrEmpty())
                    {
                        return;
                    }
                    
                    // The adapter reads Tabs through ItemCount. Setting a new adapter on each
                    // change makes the pager create its pages again for the new list.
                    viewPager2.Adapter = new SmartComfortDetailsPagerAdapter(this);

                    // The mediator is created once and reused. It is built with auto refresh and
                    // smooth scroll on, and with this fragment as the tab configuration strategy.
                    if (tabLayoutMediator == null)
                    {
                        tabLayoutMediator = new TabLayoutMediator(tabLayout, viewPager2, true, true, this);
                    }
                
                    // Material's mediator throws if Attach is called while it is already attached,
                    // so it is detached first; Attach then builds the tabs again from the new
                    // adapter.
                    tabLayoutMediator.Detach();
                    tabLayoutMediator.Attach();
                    if (viewPager2.Adapter != null)
                    {
                        // After attaching, each tab's title is set again from the Tabs entry at
                        // the same index.
                        for (var i = 0; i < tabLayout.TabCount; i++)
                        {
                            var titleView = tabLayout.GetTabAt(i).CustomView.FindViewById<TextView>(Resource.Id.titleView);
                            titleView.Text = ViewModel.Tabs[i].Name;
                        }
                    }
                }));
            
            SaveBinding(this
                .SetBinding(() => ViewModel.SelectedTabIndex)!
                .WhenSourceChanges(() =>
                {
                    var target = ViewModel.SelectedTabIndex;
                    
                    // A negative index is ignored. An index equal to the current page is skipped,
                    // so an update that came from OnPageChange is not sent back. The jump is made
                    // without animation.
                    if (ViewModel.SelectedTabIndex >= 0 && viewPager2.CurrentItem != ViewModel.SelectedTabIndex)
                    {
                        viewPager2.SetCurrentItem(target, false);
                    }
                }));
        }
        
        public void OnPageChange(int tabPosition)
        {
            if (ViewModel.SelectedTabIndex != tabPosition)
            {
                ViewModel.SetSelectedTabIndex(tabPosition);
            }

            // Exactly one rename button is visible, the one on the tab at tabPosition. For
            // example, tabPosition 1 of 3 tabs shows tab 1's button and hides the buttons on tabs
            // 0 and 2.
            for (int i = 0; i < tabLayout.TabCount; i++)
            {
                var btn = tabLayout.GetTabAt(i).CustomView.FindViewById(Resource.Id.renameSmartComfortButton);
                btn.SetIsVisible(i == tabPosition);
            }
        }

        private class SmartComfortDetailsPagerAdapter : FragmentStateAdapter
        {
            private readonly RoomDetailsViewModel viewModel;
            public SmartComfortDetailsPagerAdapter(SmartComfortDetailsFragment fragment) : base(fragment)
            {
                this.viewModel = fragment.ViewModel;
            }

            public override int ItemCount => viewModel.Tabs.Count;

            public override Fragment CreateFragment(int position)
            {
                // Each page gets a new SmartComfortDetailsTabFragment built on the view model for
                // that position.
                var tabViewModel = viewModel.GetTabViewModel(position);
                return new SmartComfortDetailsTabFragment(tabViewModel);
            }
        }
    }
}
