/*
 * Shared identifiers: sensor type ids that select device-specific handling, the manual-mode
 * reminder period, a preference key and the datapoint ids of the weekly time programs.
 */
using System;
using System.Collections.Generic;

namespace LormeBex.Core.Service
{
    public static class Constants
    {
        /// <summary>
        /// SmartGuard room regulator (1002), intelligent (1003) and capillary (1004) models, which
        /// keep their operating mode in a datapoint of their own.
        /// </summary>
        public static readonly HashSet<int> LegacySmartGuardDevices = new HashSet<int> { 1002, 1003, 1004 };

        /// <summary>
        /// A HashSet so callers can test a sensor type with Contains. It currently holds a single
        /// id.
        /// </summary>
        public static readonly HashSet<int> SmartGuardSensorTypeIds = new HashSet<int> { 1001 };

        public const int SmartComfortSensorTypeId = 2001;

        public const int RoomSensorTypeId = 2002;

        /// <summary>
        /// A count of days, not hours or a TimeSpan.
        /// </summary>
        public const int ManualModeReminderDays = 7;

        public const string LanguagePreferenceKey = "language";

        /// <summary>
        /// Keyed by DayOfWeek, so a DateTime's DayOfWeek looks up its pair directly. All seven days
        /// are present, so the indexer finds every real day.
        /// </summary>
        public static class DataPointIds
        {
            /// <summary>
            /// Per day the datapoints of the first and the last twelve hours.
            /// </summary>
            public static readonly Dictionary<DayOfWeek, (string, string)> TimePrograms = new Dictionary<DayOfWeek, (string, string)>
            {
                { DayOfWeek.Monday, ("5101", "5102") },
                { DayOfWeek.Tuesday, ("5103", "5104") },
                { DayOfWeek.Wednesday, ("5105", "5106") },
                { DayOfWeek.Thursday, ("5107", "5108") },
                { DayOfWeek.Friday, ("5109", "5110") },
                { DayOfWeek.Saturday, ("5111", "5112") },
                { DayOfWeek.Sunday, ("5113", "5114") }
            };

            /// <summary>
            /// Same shape as TimePrograms: each day maps to a pair of consecutive ids, the first
            /// for the day's first twelve hours.
            /// </summary>
            public static readonly Dictionary<DayOfWeek, (string, string)> SmartComfortTimePrograms = new Dictionary<DayOfWeek, (string, string)>
            {
                { DayOfWeek.Monday, ("2301", "2302") },
                { DayOfWeek.Tuesday, ("2303", "2304") },
                { DayOfWeek.Wednesday, ("2305", "2306") },
                { DayOfWeek.Thursday, ("2307", "2308") },
                { DayOfWeek.Friday, ("2309", "2310") },
                { DayOfWeek.Saturday, ("2311", "2312") },
                { DayOfWeek.Sunday, ("2313", "2314") }
            };
        }
    }
}
