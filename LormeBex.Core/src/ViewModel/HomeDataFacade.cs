/*
 * Builds the home screen's list of items from repository data and sends heating operating-mode and
 * holiday-plan changes for buildings. LoadData fetches sites, puts one error item per site that
 * has a matching error log at the front, then adds one building item per site with its heating
 * loops, works out holiday flags and caches the list unless cancelled. SendOperatingModeAction and
 * SetHolidayPlanDates write changes through the repositories and also update the in-memory heating
 * loop items. A holiday pairing is stored in the clicked building's Description as the paired
 * building's Id, which CheckShouldShowHolidayButton reads back.
 */
using FluentResults;
using Microsoft.AppCenter.Crashes;
using LormeBex.Core.Common;
using LormeBex.Core.Model;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.UI;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel
{
    public class HomeDataFacade : IHomeDataFacade
    {
        /// <summary>
        /// Logger tagged with this class as its source context.
        /// </summary>
        private readonly ILogger Logger = Serilog.Log.Logger.ForContext<HomeDataFacade>();
        private readonly IDeviceRepository DeviceRepo;
        private readonly IBuildingRepository BuildingRepo;
        private readonly ICacheProvider Cache;

        public HomeDataFacade(IBuildingRepository buildingRepository, IDeviceRepository deviceRepository, ICacheProvider cacheProvider)
        {
            Cache = cacheProvider;
            BuildingRepo = buildingRepository;
            DeviceRepo = deviceRepository;
        }

        #region Load Data

        /// <summary>
        /// Returns an empty list without touching the cache when the sites request fails. Otherwise
        /// the list holds all ErrorMessageDataItem entries first, then the BuildingDataItem
        /// entries, both in ascending site Id order.
        /// </summary>
        public async Task<List<object>> LoadData(bool clearCache, CancellationToken cancellationToken)
        {
            Logger.Verbose("Loading home data!");

            var buildingsAndMessages = new List<object>();

            var result = await BuildingRepo.GetSitesAndBuildingsAsync(cancellationToken);

            if (result.IsFailed)
            {
                return buildingsAndMessages;
            }

            // Sorting by Id fixes the order of both the error items and the building items.
            var sitesAndBuildings = result.Value.OrderBy(a => a.Id);

            // The log lookup gets every site Id in one call. If this call fails, the error items
            // are left out but the buildings still load.
            var errorResult = await BuildingRepo.GetProminentLogsAsync(LogType.Error, 1, sitesAndBuildings.Select(a => a.Id).ToArray());

            if (errorResult.IsSuccess)
            {
                foreach (var site in sitesAndBuildings)
                {
                    // Find returns the first log for this building, so each site adds at most one
                    // error item.
                    var log = errorResult.Value.Find(log => log.BuildingId == site.Id);
                    if (log != null)
                    {
                        ErrorMessageDataItem errorMessageDataItem = new ErrorMessageDataItem
                        {
                            Title = site.Name,
                            Text = log.Information?.ToString(),
                            Date = log.DateTime,
                            BuildingId = log.BuildingId
                        };

                        buildingsAndMessages.Add(errorMessageDataItem);
                    }
                }
            }

            foreach (var site in sitesAndBuildings)
            {
                BuildingDataItem buildingDataItem = new BuildingDataItem
                {
                    Id = site.Id,
                    Description = site.Description,
                    DeviceId = site.ParentDevice.UniqueId,
                    HasError = site.HasError || site.HasWarning,
                    HasContract = site.HasContract,
                    Name = site.Name
                };

                // Three shapes are handled. A legacy device gets one loop built from the parent
                // device. A smart-comfort site gets one loop from its first heating-loop-and-room
                // entry. Any other site gets one loop per heating loop.
                if (site.IsLegacySmartGuardDevice)
                {
                    var heatingLoopItem = new BuildingDataItem.HeatingLoopItem(site.Id)
                    {
                        Title = site.Name,
                        UniqueId = site.ParentDevice.UniqueId,
                        SensorTypeId = site.ParentDevice.SensorTypeId,
                        IsLegacySmartGuardDevice = site.IsLegacySmartGuardDevice,
                        EndDate = site.ParentDevice.EndDate,
                        OperatingMode = site.ParentDevice.OperatingMode,
                        Status = site.ParentDevice.Status,
                        IsSmartComfort = site.HasSmartComfort,
                        IsSmartGuard = site.HasSmartGuard,
                        SmartAutoEnabled = false
                    };

                    // The scheduled action Id is set after the item is added. This works because
                    // the list holds a reference to the same object.
                    buildingDataItem.HeatingLoops.Add(heatingLoopItem);

                    if (site.ParentDevice.LegacyScheduledOperatingModeAction != null)
                    {
                        heatingLoopItem.OperationModeScheduledActionId = site.ParentDevice.LegacyScheduledOperatingModeAction.Id;
                    }
                }
                else if (site.HasSmartComfort)
                {
                    var heatingLoop = site.HeatingLoopsAndRooms.FirstOrDefault();

                    if (heatingLoop == null)
                    {
                        // A smart-comfort site with no entries is skipped here. It is neither
                        // added nor reported, unlike the empty-loop case further down.
                        continue;
                    }

                    var parentDevice = site.ParentDevice;

                    var heatingLoopItem = new BuildingDataItem.HeatingLoopItem(site.Id)
                    {
                        Title = site.Name,
                        UniqueId = parentDevice.UniqueId,
                        Status = heatingLoop.Status,
                        IsLegacySmartGuardDevice = site.IsLegacySmartGuardDevice,
                        OperatingMode = heatingLoop.OperatingMode,
                        NormalTemperature = heatingLoop.CurrentSetTemperature,
                        AbsentTemperature = heatingLoop.ReducedHolidayTemperature,
                        StartDate = heatingLoop.StartDate,
                        EndDate = heatingLoop.EndDate,
                        IsSmartGuard = site.HasSmartGuard,
                        IsSmartComfort = site.HasSmartComfort,
                        HeatingLoopStatusId = heatingLoop.StatusDatapointValue,
                        SmartAutoEnabled = false
                    };

                    buildingDataItem.HeatingLoops.Add(heatingLoopItem);
                }
                else if (site.HeatingLoops.Count > 0)
                {
                    foreach (var heatingLoop in site.HeatingLoops)
                    {
                        // Example: a site "Home" with two loops, one named "North", gives "Home:
                        // North" for that loop. With a single loop the title stays "Home".
                        string title = site.Name ?? "";

                        if (site.HeatingLoops.Count > 1 && !heatingLoop.InstanceName.IsNullOrEmpty())
                        {
                            title += ": " + heatingLoop.InstanceName;
                        }

                        var heatingLoopItem = new BuildingDataItem.HeatingLoopItem(site.Id)
                        {
                            Title = title,
                            Name = heatingLoop.InstanceName,
                            ManualOperationMode = heatingLoop.ManualOperationMode,
                            UniqueId = heatingLoop.UniqueId,
                            SensorTypeId = heatingLoop.SensorTypeId,
                            Status = heatingLoop.Status,
                            IsLegacySmartGuardDevice = site.IsLegacySmartGuardDevice,
                            OperatingMode = heatingLoop.OperatingMode,
                            NormalTemperature = heatingLoop.CurrentSetTemperature,
                            AbsentTemperature = heatingLoop.ReducedHolidayTemperature,
                            EndDate = heatingLoop.EndDate,
                            StartDate = heatingLoop.StartDate,
                            IsSmartGuard = site.HasSmartGuard,
                            IsSmartComfort = site.HasSmartComfort,
                            SmartAutoEnabled = heatingLoop.ManualOperationMode == Device.HeatingLoopOperationMode.Auto,
                            HeatingLoopStatusId = heatingLoop.StatusDatapointValue
                        };

                        buildingDataItem.HeatingLoops.Add(heatingLoopItem);
                    }
                }

                // Covers legacy or plain sites with no loops. Such a building is reported to crash
                // tracking together with the stored user id and is left out of the list.
                if (buildingDataItem.HeatingLoops.IsNullOrEmpty())
                {
                    var userId = await SecureStorage.GetAsync("user_id");

                    Crashes.TrackError(new IllegalBuildingException($"Illegal building with the Id = {buildingDataItem.Id}, Name = {buildingDataItem.Name}, UserId = {userId}"));
                }
                else
                {
                    buildingsAndMessages.Add(buildingDataItem);
                }
            }

            // OfType is lazy, so each helper below re-enumerates the current list.
            var buildingDataItems = buildingsAndMessages.OfType<BuildingDataItem>();

            CheckHolidayPlans(buildingDataItems);
            CheckShouldShowHolidayButton(buildingDataItems);

            // When cancelled, the list is still returned but not written to the cache.
            if (!cancellationToken.IsCancellationRequested)
                Cache.SetHomeData(buildingsAndMessages);

            return buildingsAndMessages;
        }

        /// <summary>
        /// Builds a one-line summary from the site's flags and counts, for example "SG 2.0, SC, HL:
        /// 2, Rooms: 3, Contract: yes". The SG part and the SC part appear only when those flags
        /// are set.
        /// </summary>
        private string GetStatusText(SitesAndBuildings site)
        {
            var texts = new List<string>();
            if (site.HasSmartGuard)
                texts.Add($"SG {(site.IsLegacySmartGuardDevice ? "1.5" : "2.0")}");
            if (site.HasSmartComfort)
                texts.Add("SC");
            texts.Add($"HL: {site.HeatingLoops.Count}");
            texts.Add($"Rooms: {site.Rooms.Count}");
            texts.Add(string.Concat("Contract: ", (site.HasContract ? "yes" : "no")));

            return string.Join(", ", texts);
        }

        /// <summary>
        /// Sets each loop's IsHolidayPlanActive and ShouldShowHolidayPlanningButton. Each building
        /// is checked against the whole set.
        /// </summary>
        public static void CheckShouldShowHolidayButton(IEnumerable<BuildingDataItem> buildingDataItems)
        {
            foreach (var buildingDataItem in buildingDataItems)
            {
                bool shouldShowHolidayPlanning = buildingDataItem.ShouldShowHolidayPlanning(buildingDataItems);

                bool hasActivePlan = false;
                // A building counts as having an active plan only if its Description parses as a
                // number equal to the Id of a building in the set. SetHolidayPlanDates writes the
                // paired building's Id there. SingleOrDefault throws if two items share that Id.
                if (!buildingDataItem.Description.IsNullOrEmpty() && long.TryParse(buildingDataItem.Description, out long buildingId))
                {
                    hasActivePlan = buildingDataItems.SingleOrDefault(a => a.Id == buildingId) != null;
                }

                foreach (var heatingLoop in buildingDataItem.HeatingLoops)
                {
                    heatingLoop.IsHolidayPlanActive = hasActivePlan && IsHolidayPlanActive(heatingLoop);
                    // The button stays visible while a plan is active, even when
                    // ShouldShowHolidayPlanning says no.
                    heatingLoop.ShouldShowHolidayPlanningButton = shouldShowHolidayPlanning || heatingLoop.IsHolidayPlanActive;
                }
            }
        }

        public static bool IsHolidayPlanActive(BuildingDataItem.HeatingLoopItem device)
        {
            // A loop missing either date never counts as active.
            if (device.StartDate.HasValue && device.EndDate.HasValue)
            {
                // Counts as active until its end date has passed: a running plan and one that
                // starts later both count, a plan that has ended does not.
                if (!(device.EndDate.Value < DateTime.Today))
                {
                    return true;
                }
            }

            return false;
        }

        public static void CheckHolidayPlans(IEnumerable<BuildingDataItem> buildingDataItems)
        {
        }

        #endregion

        /// <summary>
        /// Before anything else, this resets the building's Description to a single space, which
        /// clears any holiday pairing stored there. The result of that call is not checked. Legacy
        /// devices update the loop only after the request succeeds. Other devices update the loop
        /// first and then send the request.
        /// </summary>
        public async Task SendOperatingModeAction(int buildingId,
            BuildingDataItem.HeatingLoopItem loop,
                                                       OperatingMode operatingMode,
                                                       string startDate, string endDate)
        {
            await BuildingRepo.ChangeBuildingDescriptionAsync(buildingId, " ");

            if (loop.IsLegacySmartGuardDevice)
            {
                string timeToSend = null;
                if (endDate != null)
                {
                    // DateTime.Parse throws on text it cannot read. Otherwise the date is sent in
                    // round-trip "O" format.
                    timeToSend = DateTime.Parse(endDate).ToString("O");
                }

                var modeToSend = operatingMode;

                if (timeToSend != null)
                {
                    var parsedDate = DateTime.Parse(timeToSend);

                    // An end time equal to DateTime.Today, meaning exactly midnight today, turns
                    // the request into a plain switch to NORMAL with no timer.
                    if (parsedDate == DateTime.Today)
                    {
                        timeToSend = null;
                        modeToSend = OperatingMode.NORMAL;
                    }
                }

                var result = await DeviceRepo.SetLegacyOperationMode(modeToSend, loop.UniqueId,
                                                                     loop.SensorTypeId,
                                                                     timeToSend,
                                                                     loop.OperationModeScheduledActionId);

                // On failure, errors go to HandleError and the loop is left unchanged.
                HandleResult(result, (objNothing) =>
                {
                    if (!timeToSend.IsNullOrEmpty())
                    {
                        // A timed request is always shown as REDUCED with an active timer,
                        // whatever mode was asked for. The returned value becomes the scheduled
                        // action Id used on the next call.
                        loop.OperatingMode = OperatingMode.REDUCED;
                        loop.EndDate = DateTime.Parse(timeToSend);
                        loop.Status = DeviceStatus.TimerActive;
                        loop.OperationModeScheduledActionId = result.Value;
                    }
                    else
                    {
                        // MinValue stands in for "no end date" on legacy loops, while the other
                        // branch uses null.
                        loop.EndDate = DateTime.MinValue;
                        loop.OperatingMode = modeToSend;
                        loop.Status = modeToSend == OperatingMode.NORMAL ? DeviceStatus.Default : DeviceStatus.TimerActive;
                    }

                    Logger.Verbose("Operating mode action sent");
                });

            }
            else
            {
                // TryParse fails on null or unreadable text, so the date is cleared instead of an
                // exception being thrown.
                if (DateTime.TryParse(startDate, out DateTime stDate))
                {
                    loop.StartDate = stDate;
                }
                else
                {
                    loop.StartDate = null;
                }

                if (DateTime.TryParse(endDate, out DateTime edDate))
                {
                    loop.EndDate = edDate;
                }
                else
                {
                    loop.EndDate = null;
                }

                // Only two nulls count as "no dates". Empty strings go to the dated branch.
                if (startDate == null && endDate == null)
                {
                    loop.OperatingMode = operatingMode;
                    loop.Status = operatingMode == OperatingMode.NORMAL ? DeviceStatus.Default : DeviceStatus.TimerActive;

                }
                else
                {
                    // With dates given, a loop in OFF or NORMAL flips: a NORMAL request gives
                    // REDUCED and any other request gives NORMAL. Any other current mode is kept.
                    // Example: a NORMAL loop asked for NORMAL becomes REDUCED.
                    if (loop.OperatingMode == OperatingMode.OFF)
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

                    if (loop.StartDate.HasValue && loop.EndDate.HasValue)
                    {
                        // A plan starting today overrides the flip: the loop shows OFF if OFF was
                        // requested, otherwise NORMAL.
                        if (loop.StartDate.Value.Date == DateTime.Today)
                        {
                            loop.OperatingMode = operatingMode == OperatingMode.OFF ? OperatingMode.OFF : OperatingMode.NORMAL;
                        }
                    }

                    loop.Status = loop.OperatingMode == OperatingMode.NORMAL ? DeviceStatus.Default : DeviceStatus.TimerActive;

                }

                // The building is looked up in the cache, not fetched from the server. If it is
                // missing, nothing is sent, but the loop has already been changed above.
                var buildingResult = await Cache.GetBuildingByIdAsync(buildingId);

                if (buildingResult.IsSuccess)
                {
                    if (loop.IsSmartComfort)
                    {
                        // Smart comfort sends the requested mode for every heating-loop-and-room
                        // entry of the building, not only this loop. The outcome of the call is
                        // not checked.
                        await DeviceRepo.SetOperationMode(operatingMode,
                                                          buildingResult.Value.HeatingLoopsAndRooms.ToList(),
                                                          startDate, endDate);
                    }
                    else
                    {
                        // Plain devices are matched by UniqueId. If no match is found, no request
                        // is sent.
                        var device = buildingResult.Value.HeatingLoops.FirstOrDefault(a => a.UniqueId == loop.UniqueId);

                        if (device != null)
                        {
                            await DeviceRepo.SetOperationMode(operatingMode,
                                                              device,
                                                              startDate, endDate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// onCompleted runs after either branch. On failure the errors are tracked before onError
        /// runs.
        /// </summary>
        public void HandleResult<T>(Result<T> result, Action<T> onSuccess = null, Action onError = null, Action onCompleted = null)
        {
            if (result.IsSuccess)
            {
                onSuccess?.Invoke(result.Value);
            }
            else
            {
                HandleError(result.Errors);

                onError?.Invoke();
            }

            onCompleted?.Invoke();
        }

        /// <summary>
        ///             Sets holiday plans for both given buildings.
        /// </summary>
        /// <param name="clickedBuilding">Building that currently button has been clicked</param>
        /// <param name="pairedBuilding">Building that is currently paired</param>
        /// <param name="startDate">Start date for holiday plan. If null, holiday plan is removed</param>
        /// <param name="endDate">End date for holiday plan. If null, holiday plan is removed</param>
        public async Task<Result> SetHolidayPlanDates(BuildingDataItem clickedBuilding,
                                                                        BuildingDataItem pairedBuilding,
                                                                        string startDate, string endDate)
        {
            // The loops are sent one after another. Each call first resets its building's
            // Description, so the pairing must be written after both loops are done or it would be
            // cleared.
            foreach (var loop in clickedBuilding.HeatingLoops)
            {
                await SendOperatingModeAction(clickedBuilding.Id, loop,
                                              OperatingMode.REDUCED, startDate, endDate);
            }

            foreach (var loop in pairedBuilding.HeatingLoops)
            {
                await SendOperatingModeAction(pairedBuilding.Id, loop,
                                              OperatingMode.NORMAL, startDate, endDate);
            }

            // The pairing is written when either date is non-empty. When both are empty, the calls
            // above have already reset both descriptions.
            if (!(startDate.IsNullOrEmpty() && endDate.IsNullOrEmpty()))
            {
                string pairedBuildingDescription = pairedBuilding.Id.ToString();

                await BuildingRepo.ChangeBuildingDescriptionAsync(pairedBuilding.Id, " ");
                // The clicked building stores the paired building's Id. That is the value
                // CheckShouldShowHolidayButton parses to mark a plan as active.
                await BuildingRepo.ChangeBuildingDescriptionAsync(clickedBuilding.Id, pairedBuildingDescription);

                // The local items are updated to match the server so the holiday flags can be
                // recomputed without reloading.
                pairedBuilding.Description = string.Empty;
                clickedBuilding.Description = pairedBuildingDescription;
            }

            // Returns Ok whatever the individual requests did. Only exceptions thrown by the calls
            // reach the caller.
            return Result.Ok();
        }

        /// <summary>
        /// Errors are forwarded to the app-wide tracker. No exception is thrown here.
        /// </summary>
        private void HandleError(IEnumerable<IError> errors)
        {
            App.Instance.TrackError(errors);
        }
    }
}
