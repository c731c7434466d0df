/*
 * Base for tabbed landing pages: a TabLayout and ViewPager2 pair driven by the view model's Tabs
 * and SelectedTabIndex. Each change to Tabs builds a new TabPagerAdapter that asks the subclass's
 * CreateFragment for pages. It then attaches a TabLayoutMediator that calls OnConfigureTab for
 * each tab, and writes each tab title. Swiping reports the page back through OnSelected to
 * SetSelectedTabIndex, and a SelectedTabIndex change moves the pager, so selection flows both
 * ways.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager2.Adapter;
using AndroidX.ViewPager2.Widget;
using com.lorvebex.dradedor.Common;
using Google.Android.Material.Tabs;
using GalaSoft.MvvmLight.Helpers;
using LormeBex.Core.Common;
using LormeBex.Core.Model;
using LormeBex.Core.ViewModel;
using FragmentStateAdapter = AndroidX.ViewPager2.Adapter.FragmentStateAdapter;

namespace com.lorvebex.dradedor.Pages.Landing;

public abstract class BaseTabFragment<TViewModel> : BaseFragment<TViewModel>, TabLayoutMediator.ITabConfigurationStrategy where TViewModel : BaseBuildingBarViewModel
{

    [InjectView(Resource.Id.tabLayout)]
    protected TabLayout tabLayout;
    [InjectView(Resource.Id.viewPager2)]
    protected ViewPager2 viewPager2;
    protected abstract Fragment CreateFragment(int arg);

    /// <summary>
    /// Called by TabLayoutMediator for each tab; the binding, saved until the view is destroyed,
    /// keeps the custom title in step with later Name changes of that tab item.
    /// </summary>
    public void OnConfigureTab(TabLayout.Tab tab, int position)
    {
        // position runs from 0 to the adapter's ItemCount minus one, and ItemCount reads the Count
        // of this same Tabs list, so the index is in range.
        ITabItem src = ViewModel.Tabs[position];
        tab.SetCustomView(Resource.Layout.tabLayout);
        var titleView = tab.CustomView.FindViewById<TextView>(Resource.Id.tabLayoutTitle);

        SaveBinding(new Binding<string, string>(src, nameof(ITabItem.Name))
            .WhenSourceChanges(() => titleView.Text = src.Name));
    }
    public Fragment CurrentFragment
    {
        get 
        {
            // Null when no adapter is set yet or it is another type; GetFragment also returns null
            // for a position whose page the adapter has not created.
            var adapter = viewPager2.Adapter as TabPagerAdapter;
            return adapter?.GetFragment(viewPager2.CurrentItem);
        }
    }
    
    public BaseTabFragment(int layoutId) : base(layoutId)
    {
    }

    protected override void BindViewModel()
    {
        base.BindViewModel();

        SaveBinding(this.SetBinding(() => ViewModel.Tabs).WhenSourceChanges(() =>
        {
            // Nothing is built while Buildings is null or empty, even if Tabs has items; any
            // earlier adapter stays in place.
            if(ViewModel.Buildings.IsNullOrEmpty())
            {
                return;
            }

            // A new adapter and mediator are made on every Tabs change; the adapter holds the Tabs
            // list itself, so its ItemCount follows that list's Count.
            viewPager2.Adapter = new TabPagerAdapter(this, ViewModel.Tabs, CreateFragment);
            TabLayoutMediator mediator = new TabLayoutMediator(tabLayout, viewPager2, true, true, this);
            mediator.Attach();
           
            if(viewPager2.Adapter != null)
            {
                // Titles are written once here from Tabs by index; later Name changes reach each
                // tab through the bindings saved in OnConfigureTab.
                for (int i = 0; i < tabLayout.TabCount; i++)
                {
                    var tab = tabLayout.GetTabAt(i);
                    var titleView = tab.CustomView.FindViewById<TextView>(Resource.Id.tabLayoutTitle);
                    titleView.Text = ViewModel.Tabs[i].Name;
                }
            }
            tabLayout.RequestLayout();
        }));
        
        SaveBinding(this.SetBinding(() => ViewModel.SelectedTabIndex).WhenSourceChanges(() =>
        {
            // Negative indexes are ignored, and an index equal to the current page skips
            // SetCurrentItem, so an index that OnSelected just reported does not move the pager
            // again.
            if(ViewModel.SelectedTabIndex >= 0 && viewPager2.CurrentItem != ViewModel.SelectedTabIndex)
            {
                viewPager2.SetCurrentItem(ViewModel.SelectedTabIndex, false);
            }
        }));
    }
    
    protected override void SetupUI()
    {
        base.SetupUI();
        viewPager2.RegisterOnPageChangeCallback(new PageChangeCallback(OnSelected, OnScrolled));
    }
    
    private void OnSelected(int position)
    {
        ViewModel.SetSelectedTabIndex(position);
    }
    
    private void OnScrolled(int position)
    {
    }

    protected class TabPagerAdapter : FragmentStateAdapter
    {
        private readonly List<ITabItem> _buildings;
        private readonly Func<int, Fragment> _createFragment;
        /// <summary>
        /// Maps each position to the last fragment CreateFragment made for it; a recreated page
        /// overwrites its entry.
        /// </summary>
        internal readonly Dictionary<int, Fragment> Fragments = new();

        public TabPagerAdapter(Fragment fragment, List<ITabItem> buildings, Func<int, Fragment> createFragment) :
            base(fragment)
        {
            _buildings = buildings;
            _createFragment = createFragment;
        }

        public override int ItemCount => _buildings.Count;

        public Fragment GetFragment(int position)
        {
            Fragment fragment;
            return Fragments.TryGetValue(position, out fragment) ? fragment : null;
        }

        public override Fragment CreateFragment(int position)
        {
            var fragment = _createFragment(position);
            Fragments[position] = fragment;
            return fragment;
        }
    }
}
