/*
 * Serves demo energy data for a building: a demo chart per interval and one heating-loop summary
 * per loop with fixed temperatures. Each method resolves the cache provider through IOC on each
 * call, builds its result and stores it in the cache before returning it, so the energy tab's
 * later cache reads find the demo values. Loop statuses are read from home data already held in
 * that cache.
 */
using LormeBex.Core.Common;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.UI;
using LormeBex.Core.ViewModel.Energy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#pragma warning disable
namespace LormeBex.Core.Demo
{
    public class DemoEnergyFacade : IEnergyDataFacade
    {
        public async Task<EnergyChart> GetChartForBuilding(SitesAndBuildings building, ChartInterval chartInterval = ChartInterval.DAY)
        {   
            var _cacheProvider = IOC.Resolver.Resolve<ICacheProvider>();
            var chart = await EnergyChart.GetDemoChartForBuilding(building, chartInterval);
            _cacheProvider.SetEnergy(chart);
            return chart;
        }

        /// <summary>
        /// Each loop takes its status from the cached home-data building with the same Id, matched
        /// on loop UniqueId; the temperatures are fixed demo strings.
        /// </summary>
        public async Task<List<HeatingLoopInfo>> GetHeatingLoopsForBuilding(SitesAndBuildings building)
        {
            var _cacheProvider = IOC.Resolver.Resolve<ICacheProvider>();
            var buildingData = _cacheProvider.GetHomeData().OfType<BuildingDataItem>().FirstOrDefault(b => b.Id == building.Id);
            
            var loops = building.HeatingLoops;
            var heater = building.Heaters.FirstOrDefault();

            var result = new List<HeatingLoopInfo>();

            // With a single loop the name is left empty, so the view shows no loop label; with two
            // or more, each shows its InstanceName.
            var hasSingleLoop = loops.Count == 1;

            foreach (var loop in loops)
            {
                var loopData = buildingData.HeatingLoops.FirstOrDefault(b => b.UniqueId == loop.UniqueId);
                var item = new HeatingLoopInfo
                {
                    Name = hasSingleLoop ? string.Empty : loop.InstanceName,
                    ReturnTemperature = "28".WithCelsiusSymbol(),
                    OutsideTemperature = "5".WithCelsiusSymbol(),
                    WarmWaterTemperature = "55".WithCelsiusSymbol(),
                    Status = loopData.Status
                };
                result.Add(item);
            }
            _cacheProvider.SetHeatingLoopInfo(building.Id, result);
            return result;
        }
    }
}
