/*
 * Shows one building row of the home list, with its heating loops as swipeable pages in a
 * ViewPager2 and a TabLayout that is visible only when the building has several loops. Each inner
 * heating loop holder gets this holder's private click handlers, which turn a tap into the
 * building's adapter position and pass it to the public callbacks set by the list's owner. Bind
 * stores the item weakly, attaches the tabs and registers the page listener that writes the chosen
 * loop back to the item, so it must run before any page event is handled.
 */
using System;
using com.lorvebex.dradedor.Common;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager2.Widget;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;
using com.lorvebex.dradedor.Utils;
using Google.Android.Material.Tabs;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Model;
using LormeBex.Core.Service;
using LormeBex.Core.UI;

namespace com.lorvebex.dradedor.Pages.Home
{
    public class BuildingViewHolder : BaseViewHolder<BuildingDataItem>, TabLayoutMediator.ITabConfigurationStrategy
    {
        [InjectView(Resource.Id.viewPager)] private ViewPager2 viewPager;
        [InjectView(Resource.Id.tabLayout)] private TabLayout tabLayout;
        [InjectView(Resource.Id.backgroundView)] private View backgroundView;

        public BuildingViewHolder(View itemView) : base(itemView)
        {
        }

        public Action<int> BackgroundClick { get; set; }
        public Action<int> HolidayPlanClick { get; set; }
        public Action<int> InfoClick { get; set; }

        public Action OnHeatingLoopChange
        {
            // Wrapping the handler in WeakAction keeps only a weak hold on the handler's target,
            // so a recycled holder does not keep that object alive; OperatingModeCallback below is
            // wrapped the same way.
            set => _onHeatingLoopChange = new WeakAction(value);
        }

        public Action<(int position, OperatingMode operatingMode)> OperatingModeCallback
        {
            set => _operatingModeCallback = new WeakAction<(int position, OperatingMode operatingMode)>(value);
        }

        private WeakAction _onHeatingLoopChange;
        private WeakAction<(int position, OperatingMode operatingMode)> _operatingModeCallback;
        private PageChangeCallback pageChangeCallback;
        /// <summary>
        /// The bound item is held weakly, and ViewModel returns null once the item has been
        /// collected.
        /// </summary>
        private WeakReference<BuildingDataItem> viewModelRef;
        private TabLayoutMediator tabLayoutMediator;

        /// <summary>
        /// Every read of the item in this class goes through this property, so it sees null if the
        /// weak reference has been cleared.
        /// </summary>
        private BuildingDataItem ViewModel =>
            viewModelRef.TryGetTarget(out var result) ? result : null;

        private void AnwesendClick()
        {
            // AbsoluteAdapterPosition is NoPosition (-1) when the holder is not bound to a current
            // item, for example while its row is being removed, so the tap is dropped instead of
            // reporting a wrong row; the reported value is the building's row, not the loop page.
            var position = AbsoluteAdapterPosition;
            if (position != RecyclerView.NoPosition)
            {
                // AnwesendClick requests NORMAL, and AbwesendClick below requests AWAY, both
                // through the same weakly held callback.
                _operatingModeCallback?.Execute((position, OperatingMode.NORMAL));
            }
        }

        private void OnBackgroundClick()
        {
            var position = AbsoluteAdapterPosition;
            if (position != RecyclerView.NoPosition)
            {
                BackgroundClick?.Invoke(position);
            }
        }

        private void OnHolidayPlanClick()
        {
            var position = AbsoluteAdapterPosition;
            if (position != RecyclerView.NoPosition)
            {
                HolidayPlanClick?.Invoke(position);
            }
        }

        private void AbwesendClick()
        {
            var position = AbsoluteAdapterPosition;
            if (position != RecyclerView.NoPosition)
            {
                _operatingModeCallback?.Execute((position, OperatingMode.AWAY));
            }
        }

        public override void Bind(BuildingDataItem viewModel)
        {
            base.Bind(viewModel);
            viewModelRef = new WeakReference<BuildingDataItem>(viewModel);
            // The tab strip is shown only for buildings with several loops; a single loop is shown
            // as one page with no tabs.
            tabLayout.SetIsVisible(viewModel.HasMultipleLoops);

            // A new inner adapter is built on every bind, so a recycled holder shows this
            // building's loops and not the previous building's.
            viewPager.Adapter = viewModel.HeatingLoops.GetRecyclerAdapter(BindHeatingLoopViewHolder,
                CreateHeatingLoopViewHolder);

            if (tabLayoutMediator == null)
            {
                tabLayoutMediator = new TabLayoutMediator(tabLayout, viewPager, true, true, this);
            }

            // Detaching first lets Attach run on every rebind, because a mediator cannot be
            // attached twice, and attaching again rebuilds the tabs from the adapter that was just
            // set.
            tabLayoutMediator.Detach();
            tabLayoutMediator.Attach();

            // Removing the previous bind's listener keeps a recycled holder from sending page
            // events through several registrations.
            viewPager.UnregisterOnPageChangeCallback(pageChangeCallback);
            var callback = new PageChangeCallback(OnHeatingLoopSelected, OnHeatingLoopScrolled);
            pageChangeCallback = callback;
            viewPager.RegisterOnPageChangeCallback(callback);
            // The saved loop is restored without animation after the listener is registered, so
            // the page event it causes carries the stored index and does not count as a change.
            viewPager.SetCurrentItem(viewModel.SelectedHeatingLoopIndex, false);
        }

        private void OnHeatingLoopScrolled(int position)
        {
        }

        /// <summary>
        /// A change is reported only when the index differs from the stored one. For example, if
        /// the stored index is 1 and the user swipes to 2, the index is saved and the change
        /// callback runs; restoring 1 during Bind only writes 1 again.
        /// </summary>
        private void OnHeatingLoopSelected(int index)
        {
            var shouldPersist = index != ViewModel.SelectedHeatingLoopIndex;
            ViewModel.SelectedHeatingLoopIndex = index;
            if (shouldPersist)
            {
                _onHeatingLoopChange?.Execute();
            }
        }

        private HeatingLoopViewHolder CreateHeatingLoopViewHolder(ViewGroup parent, int viewType)
        {
            // Each inner holder receives this row's backgroundView and the position-resolving
            // handlers of this row, so taps inside a loop page are reported as taps on the
            // building.
            return new HeatingLoopViewHolder(this.backgroundView, parent.Inflate(Resource.Layout.item_home_heating_loop))
            {
                OnAbwesendClick = AbwesendClick,
                OnAnwesendClick = AnwesendClick,
                OnHolidayPlanningClick = OnHolidayPlanClick,
                OnBackgroundClick = OnBackgroundClick,
                OnInfoClick = OnInfoClick
            };
        }

        private void OnInfoClick()
        {
            var position = AbsoluteAdapterPosition;
            if (position != RecyclerView.NoPosition)
            {
                InfoClick?.Invoke(position);
            }
        }

        private void BindHeatingLoopViewHolder(HeatingLoopViewHolder viewHolder, BuildingDataItem.HeatingLoopItem viewModel, int position)
        {
            viewHolder.Bind(viewModel);
        }

        public void OnConfigureTab(TabLayout.Tab p0, int p1)
        {
        }
    }
}
