/*
 * Date helpers for localized day names, day differences, and conversion between Unix seconds and
 * DateTime. Both Unix conversions go through the shared epoch fields.
 */
using System;
using System.Globalization;
using System.Threading;
using LormeBex.Core.Localization;

namespace LormeBex.Core.Common.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// This DateTime has Kind Unspecified. ParseUnixTimestamp relies on ToLocalTime treating an
        /// Unspecified value as UTC.
        /// </summary>
        public static DateTime UnixEpoch = new DateTime(1970, 1, 1);
        public static DateTimeOffset UnixEpochDateTimeOffset = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);

        public static string GetDayName(this DayOfWeek self)
        {
            // Uses the culture held by the Strings resources, not the thread's UI culture as
            // GetDayOfWeek does.
            return Strings.Culture.DateTimeFormat.GetDayName(self);
        }
        
        public static string GetCustomShortDayName(this DayOfWeek self)
        {
            string shortDayName;
            switch (self)
            {
                case DayOfWeek.Friday:
                    shortDayName = Strings.FridayShort;
                    break;
                case DayOfWeek.Monday:
                    shortDayName = Strings.MondayShort;
                    break;
                case DayOfWeek.Saturday:
                    shortDayName = Strings.SaturdayShort;
                    break;
                case DayOfWeek.Sunday:
                    shortDayName = Strings.SundayShort;
                    break;
                case DayOfWeek.Thursday:
                    shortDayName = Strings.ThursdayShort;
                    break;
                case DayOfWeek.Tuesday:
                    shortDayName = Strings.TuesdayShort;
                    break;
                case DayOfWeek.Wednesday:
                    shortDayName = Strings.WednesdayShort;
                    break;
                // Reached only for values outside the seven defined days, such as a cast integer;
                // an empty string is returned rather than an exception.
                default:
                    shortDayName = string.Empty;
                    break;
            }

            return shortDayName;
        }
        
        public static int DaysSince(this DateTime self, DateTime endDate)
        {
            // TimeSpan.Days counts whole days and truncates, so 36 hours gives 1. The result is
            // negative when endDate is earlier.
            return (endDate - self).Days;
        }

        public static string GetDayOfWeek(this DateTime uiDateTime, CultureInfo culture = null)
        {
            if (culture == null)
            {
                // With no culture given, the name follows the calling thread's UI culture.
                culture = Thread.CurrentThread.CurrentUICulture;
            }
            
            return culture.DateTimeFormat.GetDayName(uiDateTime.DayOfWeek);
        }
        
        public static DateTime ParseUnixTimestamp(this Int64 timestamp)
        {
            // Example: 86400 gives 1970-01-02 00:00 as UTC, which is then shifted to the machine's
            // local time zone.
            DateTime dateTime = UnixEpoch;
            dateTime = dateTime.AddSeconds(timestamp);
            return dateTime.ToLocalTime();
        }
        
        public static ulong ToUnixSeconds(this DateTime dateTime)
        {
            // The input's Kind is ignored, so a local time is measured as though it were UTC. The
            // cast drops fractional seconds.
            return (ulong)(dateTime - UnixEpoch).TotalSeconds;
        }
    }
}
