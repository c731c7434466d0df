// Stands in for the Kizitonwose CalendarView library's view (Xamarin binding Com.Kizitonwose.Calendarview.CalendarView): a month calendar whose cells the app's binders fill.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Kizitonwose.Calendarview.Model;
using Com.Kizitonwose.Calendarview.UI;
using Kotlin.Jvm.Functions;
using Org.Threeten.BP;
using DayOfWeek = Org.Threeten.BP.DayOfWeek;

namespace Com.Kizitonwose.Calendarview
{
    /// <summary>
    /// Shows one month of the range given to Setup: the month header (app:cv_monthHeaderResource,
    /// through MonthHeaderBinder) and a row of seven day cells (app:cv_dayViewResource, through
    /// DayBinder) per week. Days of the previous/next month fill the first and last week. Scrolling
    /// shows another month of the range at once and tells MonthScrollListener.
    /// </summary>
    public class CalendarView : ViewGroup
    {
        const string AppNamespace = "http://schemas.android.com/apk/res-auto";

        readonly List<(Java.Lang.Object Container, CalendarDay Day)> dayCells = new List<(Java.Lang.Object, CalendarDay)>();
        Java.Lang.Object headerContainer;
        IDayBinder dayBinder;
        IMonthHeaderFooterBinder monthHeaderBinder;
        IFunction1 monthScrollListener;
        YearMonth startMonth;
        YearMonth endMonth;
        YearMonth currentMonth;
        DayOfWeek firstDayOfWeek = DayOfWeek.Monday;
        CalendarMonth shownMonth;
        YearMonth notifiedMonth;

        public CalendarView(Context context) : base(context)
        {
        }

        public CalendarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ReadAttributes(attrs);
        }

        public CalendarView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            ReadAttributes(attrs);
        }

        void ReadAttributes(IAttributeSet attrs)
        {
            if (attrs == null)
            {
                return;
            }

            DayViewResource = attrs.GetAttributeResourceValue(AppNamespace, "cv_dayViewResource", 0);
            MonthHeaderResource = attrs.GetAttributeResourceValue(AppNamespace, "cv_monthHeaderResource", 0);
        }

        /// <summary>The layout of a day cell (app:cv_dayViewResource).</summary>
        public int DayViewResource { get; set; }

        /// <summary>The layout of the month header (app:cv_monthHeaderResource); 0 for none.</summary>
        public int MonthHeaderResource { get; set; }

        /// <summary>Width of a day cell in pixels (kept; nothing is drawn).</summary>
        public int DayWidth { get; set; }

        /// <summary>Height of a day cell in pixels (kept; nothing is drawn).</summary>
        public int DayHeight { get; set; }

        public IDayBinder DayBinder
        {
            get => dayBinder;
            set
            {
                dayBinder = value;
                Build();
            }
        }

        public IMonthHeaderFooterBinder MonthHeaderBinder
        {
            get => monthHeaderBinder;
            set
            {
                monthHeaderBinder = value;
                Build();
            }
        }

        /// <summary>Called with the CalendarMonth shown whenever another month comes into view.</summary>
        public IFunction1 MonthScrollListener
        {
            get => monthScrollListener;
            set
            {
                monthScrollListener = value;
                notifiedMonth = null;
                NotifyMonthScrolled();
            }
        }

        /// <summary>Sets the range of months and the first day of each week; shows the first month.</summary>
        public void Setup(YearMonth startMonth, YearMonth endMonth, DayOfWeek firstDayOfWeek)
        {
            if (startMonth == null || endMonth == null || firstDayOfWeek == null)
            {
                throw new ArgumentNullException(startMonth == null ? nameof(startMonth) : endMonth == null ? nameof(endMonth) : nameof(firstDayOfWeek));
            }

            if (endMonth.IsBefore(startMonth))
            {
                throw new ArgumentException($"CalendarView: the end month {endMonth} is before the start month {startMonth}.");
            }

            this.startMonth = startMonth;
            this.endMonth = endMonth;
            this.firstDayOfWeek = firstDayOfWeek;
            currentMonth = startMonth;
            notifiedMonth = null;
            Build();
        }

        /// <summary>Shows the month when it is within the range; else nothing happens.</summary>
        public void ScrollToMonth(YearMonth month)
        {
            if (month == null || startMonth == null || month.IsBefore(startMonth) || month.IsAfter(endMonth))
            {
                return;
            }

            if (month.Equals(currentMonth) && shownMonth != null)
            {
                return;
            }

            currentMonth = month;
            Build();
        }

        /// <summary>As ScrollToMonth: there is no animation to run.</summary>
        public void SmoothScrollToMonth(YearMonth month) => ScrollToMonth(month);

        /// <summary>The month in view (null before Setup).</summary>
        public CalendarMonth FindFirstVisibleMonth() => shownMonth ?? (currentMonth == null ? null : MakeMonth(currentMonth));

        /// <summary>Binds every cell of the month in view again.</summary>
        public void NotifyCalendarChanged()
        {
            if (shownMonth == null)
            {
                Build();
                return;
            }

            BindAll();
        }

        void Build()
        {
            RemoveAllViews();
            dayCells.Clear();
            headerContainer = null;
            shownMonth = null;
            if (currentMonth == null || dayBinder == null)
            {
                return;
            }

            if (DayViewResource == 0)
            {
                throw new InvalidOperationException("CalendarView: no day layout; the layout must give app:cv_dayViewResource.");
            }

            var month = MakeMonth(currentMonth);
            var inflater = LayoutInflater.FromContext(Context);
            if (monthHeaderBinder != null && MonthHeaderResource != 0)
            {
                var headerView = inflater.Inflate(MonthHeaderResource, this, false);
                headerContainer = monthHeaderBinder.Create(headerView);
                AddView(headerView);
            }

            foreach (var week in month.WeekDays)
            {
                var row = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
                foreach (var day in week)
                {
                    var dayView = inflater.Inflate(DayViewResource, row, false);
                    dayCells.Add((dayBinder.Create(dayView), day));
                    row.AddView(dayView);
                }

                AddView(row);
            }

            shownMonth = month;
            BindAll();
            NotifyMonthScrolled();
        }

        void BindAll()
        {
            if (headerContainer != null)
            {
                monthHeaderBinder.Bind(headerContainer, shownMonth);
            }

            foreach (var (container, day) in dayCells)
            {
                dayBinder.Bind(container, day);
            }
        }

        void NotifyMonthScrolled()
        {
            if (monthScrollListener == null || shownMonth == null || shownMonth.YearMonth.Equals(notifiedMonth))
            {
                return;
            }

            notifiedMonth = shownMonth.YearMonth;
            monthScrollListener.Invoke(shownMonth);
        }

        /// <summary>The weeks of a month: from the first day of week on or before the 1st to the end of the week holding the last day.</summary>
        CalendarMonth MakeMonth(YearMonth yearMonth)
        {
            var first = yearMonth.AtDay(1);
            var last = yearMonth.AtEndOfMonth();
            var date = first.MinusDays((first.DayOfWeek.Value - firstDayOfWeek.Value + 7) % 7);
            var weeks = new List<IList<CalendarDay>>();
            while (!date.IsAfter(last))
            {
                var week = new List<CalendarDay>(7);
                for (var i = 0; i < 7; i++)
                {
                    var owner = date.IsBefore(first) ? DayOwner.PreviousMonth : date.IsAfter(last) ? DayOwner.NextMonth : DayOwner.ThisMonth;
                    week.Add(new CalendarDay(date, owner));
                    date = date.PlusDays(1);
                }

                weeks.Add(week);
            }

            return new CalendarMonth(yearMonth, weeks);
        }
    }
}
