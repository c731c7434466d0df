/*
 * Shows the home list of buildings, error messages and hints in a RecyclerView, and binds the
 * screen's buttons and pull-to-refresh to commands on HomeViewModel. Each time the
 * BuildingsAndMessages reference changes, a new adapter is built, and an EmptyDataObserver
 * switches the bottom navigation items between their empty and non-empty states. GetItemViewType,
 * CreateViewHolder and BindViewHolder have to agree on which item class goes with which holder.
 * Taps and heating loop changes from building rows come back through the small handlers here,
 * which turn a row position into a view model call. The activity's progress indicator follows
 * IsLoadingInBackground and is updated on the main thread.
 */
using System;
using System.Drawing;
using System.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.Transitions;
using AndroidX.ViewPager2.Widget;
using com.lorvebex.dradedor.Common;
using Firebase.Analytics;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Navigation;
using Google.Android.Material.ProgressIndicator;
using Google.Android.Material.Tabs;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;
using com.lorvebex.dradedor.Utils;
using Java.Lang;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Model;
using LormeBex.Core.Service;
using LormeBex.Core.UI;
using LormeBex.Core.ViewModel;
using Xamarin.Essentials;
using Exception = System.Exception;
using String = System.String;

namespace com.lorvebex.dradedor.Pages.Home
{
    public class HomeFragment : BaseFragment<HomeViewModel>, ILocalizable
    {
        public HomeFragment() : base(Resource.Layout.fragment_home)
        {
        }

        [InjectView(Resource.Id.emptyView)] private View emptyView;
        [InjectView(Resource.Id.emptyText2)] private TextView emptyTextHeader;
        [InjectView(Resource.Id.scanQrCodeButton)] private Button scanQrCodeButton;
        [InjectView(Resource.Id.recyclerView)] private RecyclerView recyclerView;
        [InjectView(Resource.Id.contactButton)] private Button contactButton;
        [InjectView(Resource.Id.swipeRefreshLayout)] private SwipeRefreshLayout swipeRefreshLayout;
        /// <summary>
        /// Replaced with a new adapter on each change of BuildingsAndMessages; building and error
        /// holders get their ClickCallback from the adapter that is current when they are created.
        /// </summary>
        private ObservableRecyclerAdapter<object, RecyclerView.ViewHolder> recyclerAdapter;
        /// <summary>
        /// Only the observer of the latest adapter is kept, and OnDestroy unregisters that one from
        /// that adapter.
        /// </summary>
        private EmptyDataObserver dataObserver;
        /// <summary>
        /// Because the flag is static, it is shared by every instance in the process, so the slide
        /// transition plays only the first time an empty-state callback runs, even after the
        /// fragment is recreated.
        /// </summary>
        private static bool _animateOnce = true;
        private Button addBuildingButton;

        public void Localize()
        {
            Translate();
            // Rebinding all rows makes each holder run Bind again after the labels of the fragment
            // itself are updated.
            recyclerAdapter?.NotifyDataSetChanged();
        }

        private void Translate()
        {
            contactButton.Text = Strings.ContactButton;
            emptyTextHeader.Text = Strings.NoBuildingText;
            scanQrCodeButton.Text = Strings.AddBuilding;
        }

        protected override void SetupUI()
        {
            // The add-building button lives in the hosting activity's layout, not in this
            // fragment's view, so it is looked up through the activity; it outlives this view, so
            // its command is set only once.
            addBuildingButton = RequireActivity().FindViewById<Button>(Resource.Id.addBuildingButton);
            if (!addBuildingButton.HasOnClickListeners)
            {
                addBuildingButton.SetCommand(ViewModel.AddBuildingCommand);
            }
            // Rows are stacked in a single linear list.
            this.recyclerView.SetLayoutManager(new AndroidX.RecyclerView.Widget.LinearLayoutManager(RequireContext()));
            // These colors are used by the pull-to-refresh spinner.
            swipeRefreshLayout.SetColorSchemeResources(Resource.Color.indicatorBlue, Resource.Color.selvinorYellow,
                Resource.Color.indicatorGreen);
            Translate();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Unregistering stops the adapter from calling the observer, whose callback uses
            // RequireActivity, after the fragment is destroyed.
            recyclerAdapter?.UnregisterAdapterDataObserver(dataObserver);
        }

        public override void OnResume()
        {
            base.OnResume();
            var firebaseAnalytics = FirebaseAnalytics.GetInstance(RequireContext());
            // This event is logged on every resume, with no parameters, and not only on the first
            // display.
            firebaseAnalytics.LogEvent("home_appeared", Android.OS.Bundle.Empty);
        }

        protected override void BindViewModel()
        {
            base.BindViewModel();
            scanQrCodeButton.SetCommand(ViewModel.AddBuildingCommand);
            contactButton.SetCommand(ViewModel.ContactCommand);
            // A swipe raises the layout's Refresh event, which runs RefreshCommand; the spinner is
            // turned off through the IsRefreshing binding below.
            swipeRefreshLayout.SetCommand(nameof(swipeRefreshLayout.Refresh), ViewModel.RefreshCommand);
            SaveBinding(this.SetBinding(() => ViewModel.BuildingsAndMessages)
                .WhenSourceChanges(() =>
                {
                    // A null collection leaves the previous adapter and observer in place.
                    if (ViewModel.BuildingsAndMessages == null)
                    {
                        return;
                    }

                    // Passing GetItemViewType lets one adapter hold buildings, errors and hints
                    // together.
                    this.recyclerAdapter = this.ViewModel.BuildingsAndMessages.GetRecyclerAdapter(BindViewHolder,
                        CreateViewHolder, itemViewType: GetItemViewType);

                    this.recyclerView.SetAdapter(this.recyclerAdapter);

                    dataObserver = new EmptyDataObserver(this.recyclerView, this.emptyView, (isEmpty) =>
                    {
                        var navBar = RequireActivity().FindViewById<BottomNavigationView>(Resource.Id.nav_view);
                        var drawerLayout = RequireActivity().FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

                        var activity = (RequireActivity() as LandingActivity);
                        activity?.CloseDrawer();

                        // With items present, nav items 1 to 3 are enabled, and item 1 is shown
                        // unless HideOverviewTab is set outside demo mode. For example,
                        // HideOverviewTab true with IsDemo false hides it, while the same flag
                        // with IsDemo true shows it. An empty list disables items 1 to 3 and hides
                        // item 1; item 0 is never changed here.
                        if (!isEmpty)
                        {
                            if (ViewModel.HideOverviewTab && !Settings.Instance.IsDemo)
                            {
                                navBar?.Menu.GetItem(1).SetVisible(false);
                            }
                            else
                            {
                                navBar?.Menu.GetItem(1).SetVisible(true);
                            }

                            navBar?.Menu.GetItem(1).SetEnabled(true);
                            navBar?.Menu.GetItem(2).SetEnabled(true);
                            navBar?.Menu.GetItem(3).SetEnabled(true);
                        }
                        else
                        {
                            navBar?.Menu.GetItem(1).SetEnabled(false);
                            navBar?.Menu.GetItem(2).SetEnabled(false);
                            navBar?.Menu.GetItem(3).SetEnabled(false);
                            navBar?.Menu.GetItem(1).SetVisible(false);
                        }

                        // The delayed transition is started before the visibility changes below,
                        // so the bar appears with a 500 ms slide.
                        if (_animateOnce)
                        {
                            var slide = new Slide();
                            slide.SetDuration(500);
                            TransitionManager.BeginDelayedTransition(drawerLayout, slide);
                            _animateOnce = false;
                        }

                        // The nav bar and the contact button are shown whether or not the list is
                        // empty.
                        navBar?.SetIsVisible(true);
                        this.contactButton?.SetIsVisible(true);
                    });

                    // The observer is registered only after the adapter has been set on the list.
                    recyclerAdapter.RegisterAdapterDataObserver(dataObserver);

                    // When the adapter raises SelectionChanged, ItemSelectedCommand runs with the
                    // adapter's current SelectedItem as its parameter.
                    recyclerAdapter.SetCommand<object>("SelectionChanged", ViewModel.ItemSelectedCommand,
                        this.SetBinding(() => this.recyclerAdapter.SelectedItem));
                }));
            // One-way binding, so clearing IsRefreshing in the view model stops the swipe spinner.
            SaveBinding(this.SetBinding(() => ViewModel.IsRefreshing, () => swipeRefreshLayout.Refreshing));
            SaveBinding(this.SetBinding(() => ViewModel.IsLoadingInBackground).WhenSourceChanges(() =>
            {
                // The change may be raised off the UI thread, so the view update is posted to the
                // main thread; the indicator is part of the activity's layout, not of this
                // fragment's view.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (ViewModel.IsLoadingInBackground)
                    {
                        var progressIndicator =
                            RequireActivity().FindViewById<CircularProgressIndicator>(
                                Resource.Id.progressIndicator);
                        progressIndicator?.SetIsVisible(true);
                    }
                    else
                    {
                        var progressIndicator =
                            RequireActivity().FindViewById<CircularProgressIndicator>(
                                Resource.Id.progressIndicator);
                        progressIndicator?.SetIsVisible(false);
                    }
                });
            }));
        }

        private RecyclerView.ViewHolder CreateViewHolder(ViewGroup parent, int viewType)
        {
            // The int comes from GetItemViewType and maps back to the ViewType enum; any other
            // value returns null.
            var type = (ViewType) viewType;
            switch (type)
            {
                case ViewType.Building:
                    // Only building rows get the per-building callbacks; error rows get only the
                    // item click, and hint rows get no callbacks.
                    return new BuildingViewHolder(parent.Inflate(Resource.Layout.item_home_building))
                    {
                        ClickCallback = recyclerAdapter.OnItemClick,
                        OperatingModeCallback = OnOperatingMode,
                        HolidayPlanClick = OnHolidayPlanClick,
                        BackgroundClick = OnBackgroundClick,
                        InfoClick = OnInfoClick,
                        OnHeatingLoopChange = OnHeatingLoopChange
                    };
                case ViewType.Error:
                    return new ErrorViewHolder(parent.Inflate(Resource.Layout.item_home_error))
                    {
                        ClickCallback = recyclerAdapter.OnItemClick
                    };
                case ViewType.Hint:
                    return new HintViewHolder(parent.Inflate(Resource.Layout.item_home_hint));
                default:
                    return null;
            }
        }

        private void OnInfoClick(int position)
        {
            // ElementAtOrDefault returns null for a position outside the list, for example
            // position 5 in a list of 3, and that null is passed to the view model.
            ViewModel.OnInfoButtonCommand(ViewModel.BuildingsAndMessages.ElementAtOrDefault(position));
        }

        private void OnBackgroundClick(int position)
        {
            ViewModel.OnItemSelectedCommand(ViewModel.BuildingsAndMessages.ElementAtOrDefault(position));
        }

        private void OnHeatingLoopChange()
        {
            // This runs only when a building's selected heating loop index has actually changed.
            ViewModel.SaveCache();
        }

        private void OnOperatingMode((int position, OperatingMode operatingMode) tuple)
        {
            // The position is the building row's position, and the mode is NORMAL or AWAY
            // depending on which button was tapped.
            ViewModel.ShowCalendar(tuple.position, tuple.operatingMode);
        }

        private void OnHolidayPlanClick(int position)
        {
            // Unlike the info and background handlers, this one passes the raw row position
            // instead of looking up the item.
            ViewModel.OnHolidayPlanningClick(position);
        }

        private void BindViewHolder(RecyclerView.ViewHolder viewHolder, object item, int position)
        {
            // The casts hold only because GetItemViewType chose the holder type from the same item
            // class.
            switch (viewHolder)
            {
                case BuildingViewHolder buildingViewHolder:
                    buildingViewHolder.Bind((BuildingDataItem) item);
                    break;
                case ErrorViewHolder errorViewHolder:
                    errorViewHolder.Bind((ErrorMessageDataItem) item);
                    break;
                case HintViewHolder hintViewHolder:
                    hintViewHolder.Bind((HintMessageDataItem) item);
                    break;
            }
        }

        /// <summary>
        /// Any item that is neither an error nor a hint, including null from an index out of range,
        /// is treated as a building. For example, a list of building, error and hint gives the
        /// types 0, 1 and 2.
        /// </summary>
        int GetItemViewType(int position)
        {
            var item = ViewModel.BuildingsAndMessages.ElementAtOrDefault(position);
            if (item is ErrorMessageDataItem)
            {
                return (int) ViewType.Error;
            }

            if (item is HintMessageDataItem)
            {
                return (int) ViewType.Hint;
            }

            return (int) ViewType.Building;
        }


        /// <summary>
        /// The enum's values 0, 1 and 2 are the int view types passed between the adapter and
        /// CreateViewHolder.
        /// </summary>
        enum ViewType
        {
            Building,
            Error,
            Hint
        }
    }
}
