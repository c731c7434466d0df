/*
 * Builds a building's energy chart and heating-loop summaries. GetChartForBuilding picks one of
 * three chart sources by building kind. Each chart path fetches datapoints through the building
 * repository for the chosen interval and turns them into JSON point series with GenerateDataJson
 * and ClampAverageValue. GetHeatingLoopsForBuilding instead reads the latest values and formats
 * them as one-decimal temperature strings through GetEnergyDatapoint. Both chart paths, when they
 * reach the end, and GetHeatingLoopsForBuilding store their result in the cache provider before
 * returning it.
 */
using LormeBex.Core.Common;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.UI;
using LormeBex.Core.ViewModel;
using LormeBex.Core.ViewModel.Energy;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace LormeBex.Core.Repository
{
    public class EnergyDataFacade : IEnergyDataFacade
    {
        private readonly IBuildingRepository _buildingRepository;
        private readonly ICacheProvider _cacheProvider;

        public EnergyDataFacade(IBuildingRepository buildingRepository, ICacheProvider cacheProvider)
        {
            _buildingRepository = buildingRepository;
            _cacheProvider = cacheProvider;
        }

        /// <summary>
        /// Order of checks matters: a legacy device, or a building with no heating loops, takes the
        /// legacy path even without a contract. The contract check applies only to buildings that
        /// reach the heating-loop path, and those without one get a demo chart.
        /// </summary>
        public async Task<EnergyChart> GetChartForBuilding(SitesAndBuildings building, ChartInterval chartInterval = ChartInterval.DAY)
        {
            if (building.IsLegacySmartGuardDevice || building.HeatingLoops.IsNullOrEmpty())
            {
                return await GetLegacyChart(building, chartInterval);
            }

            if(!building.HasContract)
            {
                return await EnergyChart.GetDemoChartForBuilding(building, chartInterval);
            }

            return await GetHeatingLoopChart(building, chartInterval);
        }

        private async Task<EnergyChart> GetHeatingLoopChart(SitesAndBuildings building, ChartInterval chartInterval)
        {
            var energyChart = new EnergyChart()
            {
                Interval = chartInterval,
                BuildingId = building.Id
            };

            // Prefers the first smart guard not flagged as a heater and falls back to the first
            // heater. sg may stay null, and then only the placeholder warm-water series is
            // produced.
            var sg = building.SmartGuards.FirstOrDefault(a => a.IsHeater == false) ?? building.Heaters.FirstOrDefault();

            if (sg != null)
            {
                // Each interval maps to its own repository call with the same datapoint type and
                // device id. Any other ChartInterval value throws NotImplementedException.
                var chartResult = chartInterval switch
                {
                    ChartInterval.YEAR => await _buildingRepository.GetDatapointsForAYear(datapointType: BuildingRepository.DatapointType.HeaterEnergyData, sg.UniqueId),
                    ChartInterval.MONTH => await _buildingRepository.GetDatapointsForAMonth(datapointType: BuildingRepository.DatapointType.HeaterEnergyData, sg.UniqueId),
                    ChartInterval.WEEK => await _buildingRepository.GetDatapointsForAWeek(datapointType: BuildingRepository.DatapointType.HeaterEnergyData, sg.UniqueId),
                    ChartInterval.DAY => await _buildingRepository.GetDatapointsForADay(datapointType: BuildingRepository.DatapointType.HeaterEnergyData, sg.UniqueId),
                    _ => throw new NotImplementedException()
                };

                // TryGetValue covers a result dictionary that lacks this device. On failure or a
                // missing key, WarmWaterData stays unset and the fallback below fills it.
                if (chartResult.IsSuccess && chartResult.Value.TryGetValue(sg.UniqueId, out List<Datapoint> datapoints))
                {
                    energyChart.WarmWaterData = GenerateDataJson(sg, datapoints, "1156");
                }
            }

            // Covers a null sg, a failed fetch and a missing key alike. GenerateDataJson returns
            // before touching the device when datapoints is null, so a null sg is accepted here
            // and the result is a one-point placeholder.
            if (energyChart.WarmWaterData.IsNullOrEmpty())
            {
                energyChart.WarmWaterData = GenerateDataJson(sg, null, "1156");
            }

            var heatingLoopResultDict = new List<Dictionary<string, string>>();

            // Each loop adds exactly one dictionary keyed by "52203" and "1001", so the list
            // matches building.HeatingLoops in count and order.
            foreach (var loop in building.HeatingLoops)
            {
                var chartResult = chartInterval switch
                {
                    ChartInterval.YEAR => await _buildingRepository.GetDatapointsForAYear(datapointType: BuildingRepository.DatapointType.HeatingLoopEnergyData, loop.UniqueId),
                    ChartInterval.MONTH => await _buildingRepository.GetDatapointsForAMonth(datapointType: BuildingRepository.DatapointType.HeatingLoopEnergyData, loop.UniqueId),
                    ChartInterval.WEEK => await _buildingRepository.GetDatapointsForAWeek(datapointType: BuildingRepository.DatapointType.HeatingLoopEnergyData, loop.UniqueId),
                    ChartInterval.DAY => await _buildingRepository.GetDatapointsForADay(datapointType: BuildingRepository.DatapointType.HeatingLoopEnergyData, loop.UniqueId),
                    _ => throw new NotImplementedException()
                };

                if (chartResult.IsSuccess)
                {
                    // On success this indexes directly, so the repository result must contain an
                    // entry for loop.UniqueId.
                    var datapoints = chartResult.Value[loop.UniqueId];
                    var outdoorTemp = GenerateDataJson(loop, datapoints, "52203");
                    var returnTemp = GenerateDataJson(loop, datapoints, "1001");
                    heatingLoopResultDict.Add(new Dictionary<string, string>() { { "52203", outdoorTemp }, { "1001", returnTemp } });
                }
                else 
                {
                    // A failed fetch still yields a placeholder pair, so no loop is dropped from
                    // the list.
                    var outdoorTemp = GenerateDataJson(loop, null, "52203");
                    var returnTemp = GenerateDataJson(loop, null, "1001");
                    heatingLoopResultDict.Add(new Dictionary<string, string>() { { "52203", outdoorTemp }, { "1001", returnTemp } });                
                }
              
            }

            // First() always finds an element: GetChartForBuilding sends buildings with no loops
            // to GetLegacyChart, and every loop adds one entry. The top-level outside and return
            // series come from the first loop only, while HeatingLoopData keeps all of them.
            var heatingLoopResult = heatingLoopResultDict.First();

            energyChart.HeatingLoopData = heatingLoopResultDict;
            energyChart.OutsideTempData = heatingLoopResult["52203"];
            energyChart.ReturnTempData = heatingLoopResult["1001"];

            _cacheProvider.SetEnergy(energyChart);
            return energyChart;
        }

        /// <summary>
        /// Reads all three series from the single parent device using HeatingCoolingEnergyData,
        /// under the ids "1018", "1009" and "1021".
        /// </summary>
        private async Task<EnergyChart> GetLegacyChart(SitesAndBuildings building, ChartInterval chartInterval)
        {
            var energyChart = new EnergyChart()
            {
                Interval = chartInterval,
                BuildingId = building.Id
            };

            var sensor = building.ParentDevice;
            // Without a parent device, the chart carries only Interval and BuildingId and is
            // returned without being cached.
            if (sensor == null)
            {
                return energyChart;
            }

            var result = chartInterval switch
            {
                ChartInterval.YEAR => await _buildingRepository.GetDatapointsForAYear(datapointType: BuildingRepository.DatapointType.HeatingCoolingEnergyData, sensor.UniqueId),
                ChartInterval.MONTH => await _buildingRepository.GetDatapointsForAMonth(datapointType: BuildingRepository.DatapointType.HeatingCoolingEnergyData, sensor.UniqueId),
                ChartInterval.WEEK => await _buildingRepository.GetDatapointsForAWeek(datapointType: BuildingRepository.DatapointType.HeatingCoolingEnergyData, sensor.UniqueId),
                ChartInterval.DAY => await _buildingRepository.GetDatapointsForADay(datapointType: BuildingRepository.DatapointType.HeatingCoolingEnergyData, sensor.UniqueId),
                _ => throw new NotImplementedException()
            };

            // On failure the three series stay unset and the chart is still cached. The
            // heating-loop path instead substitutes placeholders.
            if (result.IsSuccess)
            {
                var datapoints = result.Value[sensor.UniqueId];

                energyChart.OutsideTempData = GenerateDataJson(sensor, datapoints, "1018");
                energyChart.ReturnTempData = GenerateDataJson(sensor, datapoints, "1009");
                energyChart.WarmWaterData = GenerateDataJson(sensor, datapoints, "1021");
            }

            _cacheProvider.SetEnergy(energyChart);
            return energyChart;
        }

        /// <summary>
        /// Null or empty input becomes one point at the local current time with Y 0.0, so the
        /// serialized array always has at least one entry.
        /// </summary>
        private string GenerateJson(List<LormeBex.Core.Service.Api.Response.Value> values)
        {
            if (values.IsNullOrEmpty())
            {
                values = new List<LormeBex.Core.Service.Api.Response.Value>() {
                    new LormeBex.Core.Service.Api.Response.Value() { X = DateTime.Now, Y = 0.0 }
                };
            }

            return JsonSerializer.Serialize(values);
        }

        /// <summary>
        /// Three cases return the same placeholder, one point at the local current time with Y as
        /// the string "null": no datapoints at all, no datapoint whose Id matches, and a matched
        /// datapoint with no values.
        /// </summary>
        private string GenerateDataJson(Device sensor, List<Datapoint> datapoints, string parameterId)
        {
            if (datapoints.IsNullOrEmpty())
            {
                return JsonSerializer.Serialize(new List<dynamic>
                {
                    new { X = DateTime.Now, Y = "null" }
                });
            }

            // Ids combine the device id and the parameter id. For example, a device "abc" and
            // parameter "1001" match the Id "abc-1001".
            var datapoint = datapoints.Find(item => item.Id == $"{sensor.UniqueId}-{parameterId}");
            if (datapoint == null)
            {
                return JsonSerializer.Serialize(new List<dynamic>
                {
                    new { X = DateTime.Now, Y = "null" }
                });
            }

            var result = new List<dynamic>();

            if (datapoint.Values.IsNullOrEmpty())
            {
                return JsonSerializer.Serialize(new List<dynamic>
                {
                    new { X = DateTime.Now, Y = "null" }
                });
            }

            // Each entry's key is a timestamp string, converted to Unix milliseconds for X.
            // Entries with an empty key are skipped. If every key is empty, the result is an empty
            // JSON array rather than the placeholder.
            foreach (var group in datapoint.Values)
            {
                if (!group.Key.IsNullOrEmpty())
                {
                    // DateTimeOffset.Parse throws FormatException on an unparseable key, and
                    // nothing in this method catches it.
                    long value = DateTimeOffset.Parse(group.Key).ToUnixTimeMilliseconds();
                    // Y can be a rounded double, null when Avg is missing, or the string "null"
                    // for values below -99.
                    var averageValue = ClampAverageValue(group.Value as NumericalMode);
                    result.Add(new { X = value, Y = averageValue });
                }
            }

            return JsonSerializer.Serialize(result);
        }

        /// <summary>
        /// Rounds Avg to two decimals with Math.Round. A missing Avg gives null, and any rounded
        /// value below -99 becomes the string "null". For example, 21.456 becomes 21.46, -120.0
        /// becomes "null", and -99.0 stays -99, since the check is strictly less than.
        /// </summary>
        private static object ClampAverageValue(NumericalMode nm)
        {
            object averageValue = null;

            if (nm.Avg.HasValue)
            {
                averageValue = Math.Round((double)nm.Avg, 2);
            }

            if (averageValue is double avgDouble && avgDouble < -99d)
            {
                averageValue = "null";
            }

            return averageValue;
        }

        public async Task<List<HeatingLoopInfo>> GetHeatingLoopsForBuilding(SitesAndBuildings building)
        {
            // Status for every loop comes from this cached home data. It must already hold a
            // BuildingDataItem for the building, with a loop entry for each device read below.
            var cachedData = _cacheProvider.GetHomeData().OfType<BuildingDataItem>();
            var buildingHome = cachedData.FirstOrDefault(a => a.Id == building.Id);

            if (building.IsLegacySmartGuardDevice)
            {
                // A legacy device is reported as a single loop with an empty Name, matched by the
                // parent device id. All three readings come from one legacy datapoint call.
                var buildingHomeLoop = buildingHome.HeatingLoops.FirstOrDefault(a => a.UniqueId == building.ParentDevice.UniqueId);
                var energyDataResult = await _buildingRepository.GetLegacyTemperatureDatapoints(building.ParentDevice.UniqueId);
                var returnTemperature = GetEnergyDatapoint(energyDataResult, "1009");
                var outsideTemperature = GetEnergyDatapoint(energyDataResult, "1018");
                var warmWaterTemp = GetEnergyDatapoint(energyDataResult, "1021");

                var hl = new HeatingLoopInfo
                {
                    Name = string.Empty,
                    ReturnTemperature = returnTemperature != null ? returnTemperature.WithCelsiusSymbol() : null,
                    OutsideTemperature = outsideTemperature != null ? outsideTemperature.WithCelsiusSymbol() : null,
                    WarmWaterTemperature = warmWaterTemp != null ? warmWaterTemp.WithCelsiusSymbol() : null,
                    Status = buildingHomeLoop.Status
                };

                var result = new List<HeatingLoopInfo> { hl };
                _cacheProvider.SetHeatingLoopInfo(building.Id, result);
                return result;
            }
            else
            {
                // A SmartComfort building reports its parent device as its only loop. Otherwise
                // the building's heating loops are used.
                List<Device> loops = building.HasSmartComfort
                ? new List<Device>() { building.ParentDevice } : building.HeatingLoops;

                // Warm water is fetched once, from the first smart guard with no heater filter,
                // and shared by every loop. Without a smart guard it stays null, and so does each
                // WarmWaterTemperature.
                var sg = building.SmartGuards.FirstOrDefault();

                List<HeatingLoopInfo> heatingLoops = new List<HeatingLoopInfo>();
                string warmWaterTemperature = null;

                if (sg != null)
                {
                    var energyDataResult = await _buildingRepository.GetWarmWaterDatapoints(sg.UniqueId);
                    warmWaterTemperature = GetEnergyDatapoint(energyDataResult, "1156");
                }

                // A single loop gets an empty Name. With several loops, each uses its
                // InstanceName.
                bool hasOneLoop = loops.Count == 1;

                foreach (var loop in loops)
                {
                    var buildingHomeLoop = buildingHome.HeatingLoops.FirstOrDefault(a => a.UniqueId == loop.UniqueId);
                    var hlDataResult = await _buildingRepository.GetHeatingLoopDatapoints(loop.UniqueId);

                    var returnTemperature = GetEnergyDatapoint(hlDataResult, "1001");
                    var outsideTemperature = GetEnergyDatapoint(hlDataResult , "52203");

                    var hl = new HeatingLoopInfo
                    {
                        Name = hasOneLoop ? string.Empty : loop.InstanceName,
                        ReturnTemperature = returnTemperature != null ? returnTemperature.WithCelsiusSymbol() : null,
                        OutsideTemperature = outsideTemperature != null ? outsideTemperature.WithCelsiusSymbol() : null,
                        WarmWaterTemperature = warmWaterTemperature?.WithCelsiusSymbol(),
                        Status = buildingHomeLoop.Status
                    };

                    heatingLoops.Add(hl);
                }

                _cacheProvider.SetHeatingLoopInfo(building.Id, heatingLoops);

                return heatingLoops;
            }
        }

        /// <summary>
        /// Returns null when the result failed, when no entry has the id, or when the value cannot
        /// be converted to double. Otherwise it returns one decimal with an invariant dot, for
        /// example "21.46" gives "21.5". SingleOrDefault sits outside the try block, so two entries
        /// with the same id throw to the caller.
        /// </summary>
        private static string GetEnergyDatapoint(FluentResults.Result<LatestDatapointList> datapointsResult, string datapointId)
        {
            if (datapointsResult.IsFailed)
            {
                return null;
            }

            var temp = datapointsResult.Value.SingleOrDefault(a => a.DataPointId == datapointId);
            if (temp == null)
            {
                return null;
            }

            try
            {
                var val = Convert.ToDouble(temp.Value, CultureInfo.InvariantCulture);
                return val.ToString("0.0", CultureInfo.InvariantCulture);
            }
            catch 
            {
                return null;
            }
        }
    }
}
