// Stands in for ThreeTen Backport's org.threeten.bp.LocalDate (Xamarin binding Org.Threeten.BP.LocalDate): a date without time or zone.
using System;
using System.Globalization;
using Org.Threeten.BP.Temporal;

namespace Org.Threeten.BP
{
    public sealed class LocalDate : Java.Lang.Object
    {
        /// <summary>
        /// DateOnly holds only years 1 to 9999 and throws ArgumentOutOfRangeException for invalid
        /// dates or results outside that range, where ThreeTen's LocalDate spans years -999999999
        /// to 999999999 and throws DateTimeException.
        /// </summary>
        readonly DateOnly date;

        LocalDate(DateOnly date)
        {
            this.date = date;
        }

        /// <summary>Today in the machine's time zone.</summary>
        public static LocalDate Now() => new LocalDate(DateOnly.FromDateTime(DateTime.Now));

        /// <summary>The date of a year, a month (1-12) and a day of that month.</summary>
        public static LocalDate Of(int year, int month, int dayOfMonth)
        {
            return new LocalDate(new DateOnly(year, month, dayOfMonth));
        }

        public static LocalDate Of(int year, Month month, int dayOfMonth) => Of(year, month.Value, dayOfMonth);

        public int Year => date.Year;

        public Month Month => Month.Of(date.Month);

        public int MonthValue => date.Month;

        public int DayOfMonth => date.Day;

        public DayOfWeek DayOfWeek => DayOfWeek.From(date.DayOfWeek);

        public LocalDate Plus(long amount, ChronoUnit unit)
        {
            switch (unit)
            {
                case ChronoUnit.Days:
                    return new LocalDate(date.AddDays(checked((int)amount)));
                case ChronoUnit.Weeks:
                    return new LocalDate(date.AddDays(checked((int)amount * 7)));
                case ChronoUnit.Months:
                    // AddMonths keeps the day, or takes the last day of a shorter month, as ThreeTen does.
                    return new LocalDate(date.AddMonths(checked((int)amount)));
                case ChronoUnit.Years:
                    return new LocalDate(date.AddYears(checked((int)amount)));
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit));
            }
        }

        public LocalDate PlusDays(long days) => Plus(days, ChronoUnit.Days);

        public LocalDate MinusDays(long days) => Plus(-days, ChronoUnit.Days);

        public LocalDate PlusMonths(long months) => Plus(months, ChronoUnit.Months);

        public LocalDate MinusMonths(long months) => Plus(-months, ChronoUnit.Months);

        public bool IsEqual(LocalDate other) => date == Require(other).date;

        public bool IsBefore(LocalDate other) => date < Require(other).date;

        public bool IsAfter(LocalDate other) => date > Require(other).date;

        static LocalDate Require(LocalDate other) => other ?? throw new ArgumentNullException(nameof(other));

        public override bool Equals(object obj) => obj is LocalDate other && other.date == date;

        public override int GetHashCode() => date.GetHashCode();

        /// <summary>ISO-8601, e.g. 2026-12-13.</summary>
        public override string ToString() => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }
}
