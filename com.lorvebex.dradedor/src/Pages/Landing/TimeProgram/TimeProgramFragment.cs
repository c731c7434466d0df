/*
 * Hosts the time-program screen as a full-screen dialog with a toolbar, a tab strip and swipeable
 * pages built from the view model's tabs. When Tabs changes, the pager gets a fresh adapter and
 * the tab mediator is re-attached so the tabs are rebuilt, and each tab's custom label is filled
 * from Tabs. The selected tab stays in step both ways: SelectedTabIndex changes scroll the pager,
 * and page swipes write the new position back through OnPageChange.
 */
using AndroidX.Navigation;
using AndroidX.Navigation.Fragment;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager2.Adapter;
using AndroidX.ViewPager2.Widget;
using com.lorvebex.dradedor.Common;
using Google.Android.Material.AppBar;
using Google.Android.Material.Tabs;
using GalaSoft.MvvmLight.Helpers;
using LormeBex.Core.Common;
using LormeBex.Core.Model;
using LormeBex.Core.ViewModel;
using LormeBex.Core.ViewModel.Landing.TimeProgram;
using TabLayout = Google.Android.Material.Tabs.TabLayout;

namespace com.lorvebex.dradedor.Pages.Landing.TimeProgram
{
    [Android.Runtime.Register("com.lorvebex.dradedor.Pages.Landing.TimeProgram.TimeProgramFragment")]
    public class TimeProgramFragment : BaseDialogFragment<TimeProgramViewModel>, TabLayoutMediator.ITabConfigurationStrategy, Android.Views.View.IOnClickListener
    {
        public TimeProgramFragment() : base(Resource.Layout.fragment_timeprogram)
        {
        }

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // This runs in OnCreate because the dialog style must be set before OnCreateDialog
            // builds the dialog.
            SetStyle(AndroidX.Fragment.App.DialogFragment.StyleNormal, Resource.Style.FullScreenDialog);
        }

        public override Android.App.Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState)
        {
            Android.App.Dialog dialog = base.OnCreateDialog(savedInstanceState);
            // Window features must be requested before the dialog's content is set, so the title
            // bar is removed right after creation.
            dialog.RequestWindowFeature((int)Android.Views.WindowFeatures.NoTitle);
            return dialog;
        }

        public override void OnStart()
        {
            base.OnStart();
            // The dialog window exists by OnStart, so it is stretched here to fill the screen in
            // both directions.
            RequireDialog().Window.SetLayout(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent);
        }
        
        protected override void SetupUI()
        {
            base.SetupUI();
            _toolbar.Title = LormeBex.Core.Localization.Strings.TimeProgram;
            _toolbar.SetNavigationOnClickListener(this);
            // The callback hands each newly selected page position to OnPageChange.
            _viewPager2.RegisterOnPageChangeCallback(new PageChangeCallback(OnPageChange));
        }

        public void OnClick(Android.Views.View v)
        {
            var navController = NavHostFragment.FindNavController(this);
            navController.NavigateUp();
            Dismiss();
        }
        
        /// <summary>
        /// The TabLayoutMediator calls this once per page when it builds tabs, and position indexes
        /// Tabs directly, so Tabs needs an entry for every page the adapter reports.
        /// </summary>
        public void OnConfigureTab(TabLayout.Tab tab, int position)
        {
            var vm = ViewModel.Tabs[position];
            tab.SetCustomView(Resource.Layout.item_tabtab);
            var tabNameTextView = tab.CustomView.FindViewById<Android.Widget.TextView>(Resource.Id.tabName);
            tabNameTextView.Text = vm.Name;
        }

        protected override void BindViewModel()
        {
            base.BindViewModel();

            SaveBinding(this.SetBinding(() => ViewModel.Tabs).WhenSourceChanges(() =>
            {
                // A null or empty list leaves the current adapter and tabs unchanged.
                if (ViewModel.Tabs.IsNullOrEmpty()) return;

                // A new adapter is created on every change, so the pager recreates its page
                // fragments for the new list.
                _viewPager2.Adapter = new TimeProgramPagerAdapter(this);

                if (_tabLayoutMediator == null)
                {
                    // The mediator is created once and reused; the two flags make it refresh tabs
                    // when the adapter's data changes and smooth-scroll on tab clicks.
                    _tabLayoutMediator = new TabLayoutMediator(_tabLayout, _viewPager2, true, true, this);
                }

                // Attach fails if the mediator is already attached, so it is detached first;
                // re-attaching rebuilds the tabs against the new adapter and runs OnConfigureTab
                // for each one.
                _tabLayoutMediator.Detach();
                _tabLayoutMediator.Attach();

                if (_viewPager2.Adapter != null)
                {
                    for (int i = 0; i < _tabLayout.TabCount; i++)
                    {
                        var tabNameTextView = _tabLayout.GetTabAt(i).CustomView.FindViewById<Android.Widget.TextView>(Resource.Id.tabName);
                        tabNameTextView.Text = ViewModel.Tabs[i].Name;
                    }
                }

                _tabLayout.RequestLayout();
            }));

            SaveBinding(this.SetBinding(() => ViewModel.SelectedTabIndex).WhenSourceChanges(() =>
            {
                // Negative indices are ignored and leave the pager where it is.
                if (ViewModel.SelectedTabIndex >= 0)
                {
                    _viewPager2.SetCurrentItem(ViewModel.SelectedTabIndex, true);
                }
            }));
        }
        
        private void OnPageChange(int tabPosition)
        {
            // Writing only on change stops a loop: setting SelectedTabIndex fires the binding
            // above, which calls SetCurrentItem, which fires this callback again with the same
            // position.
            if (ViewModel.SelectedTabIndex != tabPosition)
            {
                ViewModel.SelectedTabIndex = tabPosition;
            }
        }

        ///////////////////////////////////////////////////////////////////////////

        [InjectView(Resource.Id.tabLayout)] private TabLayout _tabLayout;
        [InjectView(Resource.Id.viewPager2)] private ViewPager2 _viewPager2;
        [InjectView(Resource.Id.toolbar)] private MaterialToolbar _toolbar;
        
        private TabLayoutMediator _tabLayoutMediator;

        /// <summary>
        /// Supplies one TimeProgramTabFragment per page, and FragmentStateAdapter ties those pages
        /// to the host fragment's child fragment manager and lifecycle.
        /// </summary>
        private class TimeProgramPagerAdapter : FragmentStateAdapter
        {
            public TimeProgramPagerAdapter(TimeProgramFragment fragment) : base(fragment)
            {
                _viewModel = fragment.ViewModel;
            }

            /// <summary>
            /// The page count comes from Buildings, while tab labels are read from Tabs at the same
            /// index.
            /// </summary>
            public override int ItemCount => _viewModel.Buildings.Count;

            public override AndroidX.Fragment.App.Fragment CreateFragment(int position)
            {
                var tabViewModel = _viewModel.GetTabViewModel(position);
                return new TimeProgramTabFragment(tabViewModel);
            }

            private readonly TimeProgramViewModel _viewModel;
        }

    }
}
