// Stands in for the Kizitonwose CalendarView library's model (Xamarin binding Com.Kizitonwose.Calendarview.Model): days and months.
using System.Collections.Generic;
using Org.Threeten.BP;

namespace Com.Kizitonwose.Calendarview.Model
{
    /// <summary>Which month a day cell belongs to: the month shown, or the one before/after it filling the first/last week.</summary>
    public enum DayOwner
    {
        PreviousMonth,
        ThisMonth,
        NextMonth,
    }

    public sealed class CalendarDay : Java.Lang.Object
    {
        public CalendarDay(LocalDate date, DayOwner owner)
        {
            Date = date;
            Owner = owner;
        }

        public LocalDate Date { get; }

        public DayOwner Owner { get; }

        /// <summary>The day of the month.</summary>
        public int Day => Date.DayOfMonth;

        public override string ToString() => $"CalendarDay {{ date = {Date}, owner = {Owner} }}";
    }

    public sealed class CalendarMonth : Java.Lang.Object
    {
        public CalendarMonth(YearMonth yearMonth, IList<IList<CalendarDay>> weekDays)
        {
            YearMonth = yearMonth;
            WeekDays = weekDays;
        }

        public YearMonth YearMonth { get; }

        /// <summary>The weeks of the month, each with seven days starting on the calendar's first day of week.</summary>
        public IList<IList<CalendarDay>> WeekDays { get; }

        public override string ToString() => $"CalendarMonth {{ yearMonth = {YearMonth} }}";
    }
}
