/*
 * Serves the home screen from one fixed in-memory list: a hint message and two buildings, Id 16
 * with two heating loops and Id 17 with one. LoadData waits briefly, passes that static list to
 * the cache provider and returns it. The holiday-plan methods change the loop and building objects
 * inside the list, so later loads show the edits. Because the list is static, every instance
 * shares these changes and nothing resets them. Adding a building and changing descriptions go to
 * whatever IBuildingRepository the resolver returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using LormeBex.Core.Model;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.UI;
using LormeBex.Core.IOC;
using LormeBex.Core.Localization;

namespace LormeBex.Core.ViewModel
{
    public class DemoHomeDataFacade : IHomeDataFacade
    {
        /// <summary>
        /// Built once and kept: the demo's changes are made on these items, so the next read shows
        /// them.
        /// </summary>
        private static readonly List<object> HomeData = new List<object>
        { 
            new HintMessageDataItem { Text = Strings.DemoModeMessage },
            new BuildingDataItem
            { 
                Id                  = 16,
                Name                = Strings.HomeBuilding,
                DeviceId            = "9999-34",   
                HasContract         = true,
                HeatingLoops        = new List<BuildingDataItem.HeatingLoopItem>
                {
                    new BuildingDataItem.HeatingLoopItem(16)
                    { 
                        // The constructor argument 16 equals this building's Id; the second loop
                        // is built the same way.
                        UniqueId            = "51",
                        AbsentTemperature   = "22",
                        NormalTemperature   = "13",
                        HeatingLoopStatusId = "1",
                        Status              = DeviceStatus.Ok,
                        OperatingMode       = OperatingMode.NORMAL,                        
                        Title               = Strings.HomeBuilding + ": " + Strings.HeatingLoop + " #1",
                        Name                = Strings.HeatingLoop + " #1",
                    },
                    new BuildingDataItem.HeatingLoopItem(16)
                    { 
                        UniqueId            = "52",
                        AbsentTemperature   = "22",
                        NormalTemperature   = "13",  
                        HeatingLoopStatusId = "2",
                        Status              = DeviceStatus.TimerActive,
                        OperatingMode       = OperatingMode.REDUCED,                        
                        Title               = Strings.HomeBuilding + ": " + Strings.HeatingLoop + " #2",
                        Name                = Strings.HeatingLoop + " #2",
                    },
                }
            },
            new BuildingDataItem
            { 
                Id                  = 17,
                Name                = Strings.VacationBuilding,
                DeviceId            = "9999-35",   
                HasError            = false,
                HeatingLoops        = new List<BuildingDataItem.HeatingLoopItem>
                {
                    new BuildingDataItem.HeatingLoopItem(17)
                    { 
                        // Building 17's only loop, passed 17 to its constructor.
                        UniqueId            = "61",
                        AbsentTemperature   = "22",
                        NormalTemperature   = "13",
                        HeatingLoopStatusId = "1",
                        Status              = DeviceStatus.TimerActive,
                        OperatingMode       = OperatingMode.REDUCED,
                        Title               = Strings.VacationBuilding,
                        Name                = Strings.HeatingLoop + " #1",
                    },
                }
            },
        };
        
        public Task<Result> AddBuilding(string gdi)
        {
            // A building is added by assigning its gdi, as HomeViewModel does after a QR scan; in
            // demo mode the demo building repository answers.
            return Resolver.Resolve<IBuildingRepository>().AssignMeToBuildingAsync(gdi);
        }

        public async Task<List<object>> LoadData(bool clearCache, CancellationToken cancellationToken)
        {
            await Task.Delay(300);

            Resolver.Resolve<ICacheProvider>().SetHomeData(HomeData);

            // Every call returns the same list object, so callers share and can change the same
            // items.
            return HomeData;   
        }

        public async Task<Result> SetHolidayPlanDates(BuildingDataItem building, BuildingDataItem pairedBuilding, string startDate, string endDate)
        {
            // As in HomeDataFacade: the clicked building's loops go to REDUCED and the paired
            // building's to NORMAL, then with dates the clicked building keeps the paired
            // building's Id as its description and the paired one is blanked.
            foreach (var loop in building.HeatingLoops)
            {
                // Loops are handled one at a time; SendOperatingModeAction completes
                // synchronously, so awaiting only keeps the order.
                await SendOperatingModeAction(building.Id, loop, OperatingMode.REDUCED, startDate, endDate);
            }

            foreach (var loop in pairedBuilding.HeatingLoops)
            {
                await SendOperatingModeAction(pairedBuilding.Id, loop, OperatingMode.NORMAL, startDate, endDate);
            }

            // Descriptions change only when at least one date is non-empty; null or empty for both
            // leaves them alone.
            if (!(string.IsNullOrEmpty(startDate) && string.IsNullOrEmpty(endDate)))
            {
                var buildingRepository = Resolver.Resolve<IBuildingRepository>();
                // Example: a paired building with Id 17 leaves the clicked building with
                // description "17".
                string pairedBuildingDescription = pairedBuilding.Id.ToString();

                // The repository gets a single space for the paired building, while the local item
                // below is set to an empty string.
                await buildingRepository.ChangeBuildingDescriptionAsync(pairedBuilding.Id, " ");
                await buildingRepository.ChangeBuildingDescriptionAsync(building.Id, pairedBuildingDescription);

                pairedBuilding.Description = string.Empty;
                building.Description = pairedBuildingDescription;
            }

            return Result.Ok();
        }

        public Task SendOperatingModeAction(int buildingId, BuildingDataItem.HeatingLoopItem loop, OperatingMode operatingMode, string startDate, string endDate)
        {
            // Both null means an immediate switch: the requested mode is applied and status
            // follows it, Ok for NORMAL and TimerActive otherwise. Empty strings are not null, so
            // they take the dated branch below.
            if (startDate == null && endDate == null)
            {
                loop.OperatingMode = operatingMode;
                loop.Status = operatingMode == OperatingMode.NORMAL ? DeviceStatus.Ok : DeviceStatus.TimerActive;
            }
            else
            {
                // With dates, a loop that is unknown or NORMAL flips against the request: asked
                // for NORMAL it becomes REDUCED, asked for anything else it becomes NORMAL. A loop
                // in any other mode, such as REDUCED, keeps that mode.
                if (loop.OperatingMode == OperatingMode.unknown)
                {
                    if (operatingMode == OperatingMode.NORMAL)
                    {
                        loop.OperatingMode = OperatingMode.REDUCED;
                    }
                    else
                    {
                        loop.OperatingMode = OperatingMode.NORMAL;
                    }
                }
                else if (loop.OperatingMode == OperatingMode.NORMAL)
                {
                    if (operatingMode == OperatingMode.NORMAL)
                    {
                        loop.OperatingMode = OperatingMode.REDUCED;
                    }
                    else
                    {
                        loop.OperatingMode = OperatingMode.NORMAL;
                    }
                }

                // Status follows the mode the loop ended up in.
                loop.Status = loop.OperatingMode == OperatingMode.NORMAL ? DeviceStatus.Ok : DeviceStatus.TimerActive;
            }

            // DateTime.TryParse uses the current culture's formats; a null, empty or unparsable
            // date resets StartDate to its default instead of keeping the old value.
            if (DateTime.TryParse(startDate, out var sd))
            {
                loop.StartDate = sd;
            }
            else
            {
                loop.StartDate = default;
            }

            // Same rule for EndDate.
            if (DateTime.TryParse(endDate, out var ed))
            {
                loop.EndDate = ed;
            }
            else
            {
                loop.EndDate = default;
            }


            // Everything above is synchronous, so a completed task is returned.
            return Task.CompletedTask;
        }
    }
}
