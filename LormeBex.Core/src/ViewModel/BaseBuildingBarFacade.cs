/*
 * Fetches the user's sites and buildings through the repository once and keeps them in the cache
 * provider, so later calls return the cached list. All work runs inside Task.Run. A loading
 * indicator wraps only the fetch and is hidden in finally on every path out of it. A failed result
 * is logged and an exception is swallowed; both return an empty list that is not cached, so the
 * next call fetches again. Of the constructor's arguments, only the building repository, cache
 * provider and HUD service are kept.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using Serilog;

namespace LormeBex.Core.ViewModel
{
    public class BaseBuildingBarFacade
    {
        private readonly ILogger Logger = Log.Logger.ForContext<BaseBuildingBarFacade>();

        private readonly IBuildingRepository _buildingRepository;
        private readonly ICacheProvider _cacheProvider;
        private readonly IHudService _hudService;

        public async Task<List<SitesAndBuildings>> GetUserBuildingsAsync()
        {
            return await Task.Run(async () => 
            {
                var cachedBuildings = _cacheProvider.GetBuildings();
                // An empty cached list counts as a miss, so a user with no buildings is fetched
                // again on each call.
                if(!cachedBuildings.IsNullOrEmpty())
                {
                    return cachedBuildings;
                }
                
                try
                {
                    _hudService.ShowLoading(Strings.Loading);

                    var output = new List<SitesAndBuildings>();
                    var sitesBuildings = await _buildingRepository.GetSitesAndBuildingsAsync();
                    if(sitesBuildings.IsFailed)
                    {
                        Logger.Error("Errors: {@Errors}", sitesBuildings.Errors);
                        return output;
                    }

                    output.AddRange(sitesBuildings.Value);
                    _cacheProvider.SetBuildings(output);
                    return output;
                }
                catch
                {
                    return new List<SitesAndBuildings>();
                }
                finally
                {
                    _hudService.HideLoading();
                }
            });
        }
    
        public BaseBuildingBarFacade(IBuildingRepository buildingRepository, IUserRepository userRepository, IDeviceRepository deviceRepository, ICacheProvider cacheProvider, IHudService hudService)
        {
            _buildingRepository = buildingRepository;
            _cacheProvider = cacheProvider;
            _hudService = hudService;
        }
    }
}
