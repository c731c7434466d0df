/*
 * Hosts the time program screen as a building bar whose tab type is TimeProgramTabViewModel,
 * keeping the repository and cache provider it is given.
 */
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;

namespace LormeBex.Core.ViewModel.Landing.TimeProgram
{
    public class TimeProgramViewModel : BaseBuildingBarViewModel<TimeProgramTabViewModel>
    {
        private readonly IBuildingRepository _buildingRepository;
        private readonly ICacheProvider _cacheProvider;

        public TimeProgramViewModel(IMTNavigationService navService, IHudService hudService,
            BaseBuildingBarFacade buildingBarFacade, ICacheProvider cacheProvider, IBuildingRepository buildingRepository) : base(navService, hudService, buildingBarFacade)
        {
            _buildingRepository = buildingRepository;
            _cacheProvider = cacheProvider;
        }

        /// <summary>
        /// Answers the base class's building query with the building's
        /// IsSmartGuardOnlyWithHeatingLoops flag alone.
        /// </summary>
        protected override bool QueryBuildings(SitesAndBuildings building)
        {
            return building.IsSmartGuardOnlyWithHeatingLoops;
        }
    }
}
