/*
 * Shows one row of seven TimeProgramDayView day views, bound from a list of slot view models, and
 * reports a tap on a day as the pair (holder adapter position, day index). The day views are
 * created once in the constructor and reused on every Bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Landing.TimeProgram;
using GalaSoft.MvvmLight.Helpers;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using IMenu = Android.Views.IMenu;
using IMenuItem = Android.Views.IMenuItem;
using IMenuItemOnMenuItemClickListener = Android.Widget.PopupMenu.IOnMenuItemClickListener;
using ProgressBar = Android.Widget.ProgressBar;
using View = Android.Views.View;
using Java.Lang;
using LormeBex.Core.ViewModel.Landing.Home;
using TextView = Android.Widget.TextView;

namespace com.lorvebex.dradedor.Pages.Landing.TimeProgram
{
    public class TimeProgramItemViewHolder : BaseViewHolder<List<TimeProgramSlotViewModel>>
    {
        [InjectView(Resource.Id.timeProgramsList)] public LinearLayout timeProgramsList;
        [InjectView(Resource.Id.titleText)] public TextView titleText;
        [InjectView(Resource.Id.normalTextView)] public TextView normalTextView;
        [InjectView(Resource.Id.reducedTextView)] public TextView reducedTextView;

        private readonly List<TimeProgramDayView> _timeProgramViews = new List<TimeProgramDayView>();

        /// <summary>
        /// Wrapped in MvvmLight's WeakAction, which keeps only a weak reference to the callback's
        /// target; the field stays null when no callback is passed.
        /// </summary>
        private readonly WeakAction<ValueTuple<int, int>> onClick;

        public TimeProgramItemViewHolder(View itemView, Action<ValueTuple<int,int>> onClick) : base(itemView)
        {
            // These injected fields are used in the constructor body, so the base constructor must
            // already have bound the views.
            normalTextView.Text = Strings.NormalOperation;
            reducedTextView.Text = Strings.ReducedOperation;
            
            if(onClick != null)
            {
                this.onClick = new WeakAction<ValueTuple<int,int>>(onClick);
            }

            for (var i = 0; i < 7; i++)
            {
                // The seven views are added in order, which gives the day indices 0 to 6 that the
                // click handler reports.
                var dayView = new TimeProgramDayView(global::Android.App.Application.Context);
                dayView.Click += OnTimeProgramDayClick;
                _timeProgramViews.Add(dayView);
                timeProgramsList.AddView(dayView);
            }
        }

        public void SetTitle(string title)
        {
            titleText.Text = title;
        }

        private void OnTimeProgramDayClick(object sender, EventArgs args)
        {
            // AbsoluteAdapterPosition is -1 (RecyclerView.NO_POSITION) when the holder is not
            // bound to an item, and in that case the tap is ignored.
            var loopIndex = AbsoluteAdapterPosition;
            if (loopIndex == -1 || !(sender is TimeProgramDayView dayView))
                return;
            
            dayView.ZoomInZoomOut();
            
            var dayIndex = _timeProgramViews.IndexOf(dayView);
            // Example: tapping the third day in the row at adapter position 2 sends (2, 2).
            onClick?.Execute((loopIndex, dayIndex));
        }

        public override void Bind(List<TimeProgramSlotViewModel> viewModel)
        {
            base.Bind(viewModel);

            for (var i = 0; i < 7; i++)
            {
                var timeProgramDayView = _timeProgramViews.ElementAtOrDefault(i);
                // ElementAtOrDefault yields null for missing days, so a list shorter than seven
                // passes null to the remaining day views' Bind.
                var weekDaySlot = viewModel.ElementAtOrDefault(i);
                timeProgramDayView.Bind(weekDaySlot);
            }

        }
    }
}
