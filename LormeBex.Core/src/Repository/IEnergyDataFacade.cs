/*
 * Supplies view-model energy data for a building: a chart for a chosen interval, DAY by default,
 * and the building's heating loop information.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel.Energy;

namespace LormeBex.Core.Repository
{
    public interface IEnergyDataFacade
    {
        /// <summary>
        /// Returns the chart directly rather than a Result.
        /// </summary>
        Task<EnergyChart> GetChartForBuilding(SitesAndBuildings building, ChartInterval chartInterval = ChartInterval.DAY);

        Task<List<HeatingLoopInfo>> GetHeatingLoopsForBuilding(SitesAndBuildings building);
    }
}
