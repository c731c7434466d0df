/*
 * Shows one tab's time programs as a vertical list with one row per program. The list is rebuilt
 * from the tab view model's TimePrograms whenever that changes. Each row takes its title from the
 * tab view model by position and its slots from the row's own list, and row taps are passed back
 * to the view model as a loop and day index.
 */
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using com.lorvebex.dradedor.Utils;
using GalaSoft.MvvmLight.Helpers;
using LormeBex.Core.Common;
using LormeBex.Core.Model;
using LormeBex.Core.ViewModel.Landing.TimeProgram;

namespace com.lorvebex.dradedor.Pages.Landing.TimeProgram
{
    public class TimeProgramTabFragment : BaseFragment
    {
        public TimeProgramTabFragment(TimeProgramTabViewModel tabViewModel) : base(Resource.Layout.fragment_timeprogram_tab)
        {
            _tabViewModel = tabViewModel;
        }

        public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(RequireContext()));
            
            // Each change to TimePrograms replaces the whole adapter, and a null or empty list
            // keeps whatever adapter was set before.
            SaveBinding(this.SetBinding(() => _tabViewModel.TimePrograms).WhenSourceChanges(() =>
            {
                if (_tabViewModel.TimePrograms.IsNullOrEmpty()) return;

                _adapter = this.GetRecyclerAdapter(_tabViewModel.TimePrograms, BindViewHolder, CreateViewHolderDelegate);
                _recyclerView.SetAdapter(_adapter);
            }));
        }

        TimeProgramItemViewHolder CreateViewHolderDelegate(Android.Views.ViewGroup parent, int viewType)
        {
            // Every row is inflated from item_timeheader and reports its taps to
            // OnTimeProgramClick.
            return new TimeProgramItemViewHolder(parent.Inflate(Resource.Layout.item_timeheader), OnTimeProgramClick);
        }

        /// <summary>
        /// The tuple from the view holder is ordered heating loop index first, then day index.
        /// </summary>
        void OnTimeProgramClick((int, int) tuple)
        {
            var (loopIndex, dayIndex) = tuple;
            _tabViewModel.OnTimeProgramTapped(loopIndex, dayIndex);
        }

        void BindViewHolder(TimeProgramItemViewHolder viewHolder, List<TimeProgramSlotViewModel> model, int position)
        {
            // The title is looked up by adapter position, so row 0 gets GetTimeProgramTitle(0),
            // while model carries that row's slot view models.
            viewHolder.SetTitle((_tabViewModel.GetTimeProgramTitle(position)));
            viewHolder.Bind(model);
        }

        ///////////////////////////////////////////////////////////////////////////
        
        [InjectView(Resource.Id.recyclerView)] private RecyclerView _recyclerView;

        private readonly TimeProgramTabViewModel _tabViewModel;
        private RecyclerView.Adapter _adapter;
    }
}
