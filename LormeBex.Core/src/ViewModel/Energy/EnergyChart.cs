/*
 * Builds a made-up energy chart for one building without calling any service. It computes
 * timestamps on whole hours, going back from the current hour. It then fills a warm water series
 * and two series per heating loop with random values, each serialized as a JSON array of chart
 * points. The chart's outside and return series are copied from the first loop's entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;

namespace LormeBex.Core.ViewModel.Energy
{
    public class EnergyChart
    {
        public string OutsideTempData { get; set; }

        public string ReturnTempData { get; set; }

        public string WarmWaterData { get; set; }

        public ChartInterval Interval { get; set; }

        public int BuildingId { get; set; }

        public List<Dictionary<string, string>> HeatingLoopData { get; set; }

        internal static Task<EnergyChart> GetDemoChartForBuilding(SitesAndBuildings building, ChartInterval chartInterval)
        {
            // The same interval and building id give the same seed, so repeated calls within a run
            // draw the same values. Draws happen in a fixed order: warm water first, then each
            // loop's two series.
            Random random = new(chartInterval.GetHashCode() + building.Id.GetHashCode());

            var chart = new EnergyChart
            {
                Interval = chartInterval,
                BuildingId = building.Id,
            };

            var now = DateTime.Now;

            // Minutes and seconds are dropped, so every point falls on a whole hour of local time.
            var startDate = new DateTimeOffset(new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0));

            var count = 3;
            var hour = 1;

            // Each case sets the number of days shown and the hour step between points. Example:
            // WEEK gives 21 * 24 / 24 = 21 points spaced 24 hours apart, going back from now.
            if (chartInterval == ChartInterval.DAY)
            {
                count = 3;
                hour = 1;
            }
            else if (chartInterval == ChartInterval.WEEK)
            {
                count = 21;
                hour = 24;
            }
            else if (chartInterval == ChartInterval.MONTH)
            {
                count = 30;
                hour = 24 * 7;
            }
            else if (chartInterval == ChartInterval.YEAR)
            {
                count = 365;
                hour = 24 * 30;
            }

            // Integer division truncates the point count. MONTH gives 720 / 168 = 4 points a week
            // apart, and YEAR gives 8760 / 720 = 12 points thirty days apart. The lazy sequence is
            // enumerated again for every series, yet it yields the same timestamps because
            // startDate is fixed.
            var data = Enumerable.Range(0, count * 24 / hour).Select(step => startDate.AddHours(-hour * step));

            // The upper bound of Random.Next is exclusive, so warm water values lie from 45 to 54.
            chart.WarmWaterData = System.Text.Json.JsonSerializer.Serialize(data.Select(x => new ChartPoint<long, int>(x.ToUnixTimeMilliseconds(), random.Next(45, 55))));

            var heatingLoopData = new List<Dictionary<string, string>>();

            foreach (var item in building.HeatingLoops)
            {
                // Each loop gets its own draws: -5 to 2 under key 52203 and 28 to 32 under key
                // 1001.
                heatingLoopData.Add(new() {
                    { "52203", System.Text.Json.JsonSerializer.Serialize(data.Select(x =>  new ChartPoint<long, int>(x.ToUnixTimeMilliseconds(), random.Next(-5, 3)))) },
                    { "1001", System.Text.Json.JsonSerializer.Serialize(data.Select(x =>  new ChartPoint<long, int>(x.ToUnixTimeMilliseconds(), random.Next(28, 33)))) },
                });
            }

            chart.HeatingLoopData = heatingLoopData;

            // The building needs at least one heating loop; with none, First throws
            // InvalidOperationException.
            var firstLoop = heatingLoopData.First();
            chart.OutsideTempData = firstLoop["52203"];
            chart.ReturnTempData = firstLoop["1001"];

            return Task.FromResult(chart);
        }
    }
}
