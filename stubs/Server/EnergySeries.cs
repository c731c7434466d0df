// Stand-in for the backend cloud API's datapoint history (the energy charts): measured values of a device over a
// time range, aggregated per interval into max/min/avg, from the seasonal and daily profile of each datapoint.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace LormeBex.StandIn.Server
{
    internal static class EnergySeries
    {
        private const int MaxBuckets = 5000;
        private const int SamplesPerBucket = 12;

        /// <summary>
        /// Start times of the intervals covering from..to; intervals of a day or more start at midnight UTC,
        /// shorter ones at a multiple of their length. Null when there would be too many.
        /// </summary>
        public static List<DateTimeOffset> Buckets(DateTimeOffset from, DateTimeOffset to, TimeSpan step)
        {
            var unit = step >= TimeSpan.FromDays(1) ? TimeSpan.FromDays(1) : step;
            var sinceEpoch = from.UtcTicks - DateTimeOffset.UnixEpoch.UtcTicks;
            var start = DateTimeOffset.UnixEpoch.AddTicks(sinceEpoch - sinceEpoch % unit.Ticks);
            if ((to - start).Ticks / step.Ticks >= MaxBuckets)
            {
                return null;
            }
            var buckets = new List<DateTimeOffset>();
            for (var time = start; time < to || buckets.Count == 0; time += step)
            {
                buckets.Add(time);
            }
            return buckets;
        }

        /// <summary>
        /// {"&lt;timestamp&gt;": {"max":n,"min":n,"avg":n}} for each interval, from samples spread over it.
        /// </summary>
        public static JsonObject Values(SeriesProfile profile, string uniqueId, List<DateTimeOffset> buckets, TimeSpan step)
        {
            // Each device differs a little from the profile, by up to one degree.
            double offset = (uniqueId.Aggregate(17, (hash, c) => unchecked(hash * 31 + c)) & 0x7fffffff) % 21 / 10.0 - 1.0;
            var result = new JsonObject();
            foreach (var bucket in buckets)
            {
                var samples = Enumerable.Range(0, SamplesPerBucket)
                    .Select(i => ValueAt(profile, bucket + step * (i / (double)SamplesPerBucket)) + offset)
                    .ToList();
                result[bucket.UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture)] = new JsonObject
                {
                    ["max"] = Math.Round(samples.Max(), 2),
                    ["min"] = Math.Round(samples.Min(), 2),
                    ["avg"] = Math.Round(samples.Average(), 2)
                };
            }
            return result;
        }

        /// <summary>
        /// Coldest in mid-January and at 3 in the morning (for a positive seasonal and daily amplitude).
        /// </summary>
        private static double ValueAt(SeriesProfile profile, DateTimeOffset time)
        {
            var local = time.ToLocalTime();
            double dayOfYear = local.DayOfYear + local.TimeOfDay.TotalDays;
            double hour = local.TimeOfDay.TotalHours;
            return profile.Mean
                - profile.Seasonal * Math.Cos(2 * Math.PI * (dayOfYear - 15) / 365.25)
                + profile.Daily * Math.Sin(2 * Math.PI * (hour - 9) / 24);
        }
    }
}
