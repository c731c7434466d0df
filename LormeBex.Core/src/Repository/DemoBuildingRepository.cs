/*
 * Serves fixed sample buildings for demo mode in place of data fetched through the API service.
 * The list lives in a static field, so every instance hands out the same SitesAndBuildings and
 * Device objects. Any change made to those objects is seen by later reads for the rest of the
 * process. GetSitesAndBuildingsAsync waits briefly, then wraps that list in a successful Result,
 * and it never fails.
 */
using FluentResults;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LormeBex.Core.Service;

namespace LormeBex.Core.Repository
{
    public partial class DemoBuildingRepository : BaseRepository, IBuildingRepository
    {
        /// <summary>
        /// Two sample buildings: 16 with a contract and two heating loops, 17 without a contract,
        /// marked with an error, and with one loop.
        /// </summary>
        private static readonly List<SitesAndBuildings> buildings = new()
        {
            new SitesAndBuildings
            {
                // Building ids 16 and 17 are the keys the energy tab passes to the cache provider,
                // so cached charts and heating loops are stored per sample building.
                Id = 16,
                Name = Localization.Strings.HomeBuilding,
                HasContract = true,
                Devices = new List<Device>
                {
                    new()
                    {
                        // ConfigKey "heater" and "heatingLoop" decide which list a device ends up
                        // in, Heaters or HeatingLoops.
                        ConfigKey = "heater",
                        InstanceName = "Home Heater",
                        Id = 50,
                        UniqueId = "50",
                        SensorTypeId = 0,
                        LatestDataPoints = new LatestDatapointList()
                    },
                    new()
                    {
                        LatestDataPoints = new LatestDatapointList
                        {
                            new LatestDataPoint
                            {
                                // This datapoint has no Value yet; a demo write through
                                // SetDatapointValueAsync for device "51" with this datapoint id
                                // fills it in, and the next read shows it.
                                DataPointId = "5001"
                            }
                        },
                        ConfigKey = "heatingLoop",
                        InstanceName = Localization.Strings.HeatingLoop + " #1",
                        Id = 51,
                        UniqueId = "51",
                        SensorTypeId = 0
                    },
                    new()
                    {
                        LatestDataPoints = new LatestDatapointList
                        {
                            new LatestDataPoint
                            {
                                // Reuses the id of the first loop's datapoint; each device holds
                                // its own list, so a write to device "52" does not change device
                                // "51".
                                DataPointId = "5001"
                            }
                        },
                        ConfigKey = "heatingLoop",
                        InstanceName = Localization.Strings.HeatingLoop + " #2",
                        Id = 52,
                        UniqueId = "52",
                        SensorTypeId = 0
                    }
                }
            },
            new SitesAndBuildings
            {
                Id = 17,
                Name = Localization.Strings.VacationBuilding,
                HasError = true,
                HasContract = false,
                Devices = new List<Device>
                {
                    new()
                    {
                        // An empty list is not null, so a demo write to this device adds a new
                        // datapoint rather than failing.
                        LatestDataPoints = new LatestDatapointList(),
                        ConfigKey = "heater",
                        InstanceName = "Vacation Heater",
                        Id = 60,
                        UniqueId = "60",
                        SensorTypeId = 0
                    },
                    new()
                    {
                        LatestDataPoints = new LatestDatapointList
                        {
                            new LatestDataPoint
                            {
                                DataPointId = "5001"
                            }
                        },
                        ConfigKey = "heatingLoop",
                        InstanceName = Localization.Strings.HeatingLoop + " #1",
                        Id = 61,
                        UniqueId = "61",
                        SensorTypeId = 0
                    }
                }
            }
        };

        /// <summary>
        /// The API service only goes to the base class; nothing shown here calls it.
        /// </summary>
        public DemoBuildingRepository(IApiService apiService) : base(apiService)
        {
        }

        public async Task<Result<List<SitesAndBuildings>>> GetSitesAndBuildingsAsync(System.Threading.CancellationToken cancellationToken)
        {   
            // Short fixed delay so loading indicators show as they would with a network call; the
            // cancellation token is ignored.
            await Task.Delay(500);
            // Hands back the static list itself, not a copy, so a caller that adds or removes
            // buildings changes what every later call returns.
            return buildings.ToResult();
        }
    }
}
