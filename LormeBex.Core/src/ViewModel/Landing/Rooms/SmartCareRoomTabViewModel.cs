/*
 * Shows the current building's rooms in a tab. The list is filled from the cache first, then from
 * the repository. OnAppearing calls LoadData, which shows any cached rooms on the main thread at
 * once. It then loads the rooms, the device assignments and each assigned room's latest data
 * points, and replaces both the cache and the list with the result. SetRooms keeps the user's
 * order: the saved room ids on the first fill, and the order on screen after that. The drag
 * methods mark the dragged room, SaveCache stores the current order, and NavigateToRoomDetails
 * stops a running load from applying its result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using GalaSoft.MvvmLight;
using Microsoft.AppCenter.Crashes;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.ViewModel.Rooms;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel.Landing.Rooms
{
    public class SmartCareRoomTabViewModel : BaseRoomTabViewModel
    {
        #region Fields
        private readonly IBuildingRepository _buildingRepository;
        private readonly ICacheProvider _cacheProvider;
        private readonly IDeviceRepository _deviceRepository;

        /// <summary>
        /// Backing field of IsLoadingInBackground. It is true while cached rooms are on screen and
        /// a fresh load is still running.
        /// </summary>
        private bool _isLoadingInBackground;
        /// <summary>
        /// Set after OnAppearing's load finishes. Cleared on foreground and when LoadData finds no
        /// internet.
        /// </summary>
        private bool hasLoaded;
        private List<Room> rooms;
        /// <summary>
        /// Reset at the start of every LoadData call and set by NavigateToRoomDetails. LoadData
        /// reads it after the repository load, before caching or showing the result.
        /// </summary>
        private bool cancelLoad;
        #endregion

        #region Constructor
        public SmartCareRoomTabViewModel(IMTNavigationService navigationService,
            IHudService hudService, IBuildingRepository buildingRepository,
            ICacheProvider cacheProvider, IDeviceRepository deviceRepository) : base(navigationService, hudService)
        {
            _cacheProvider = cacheProvider;
            _deviceRepository = deviceRepository;
            _buildingRepository = buildingRepository;
        }
        #endregion

        #region Properties

        /// <summary>
        /// The setter posts the change to the main thread, so LoadData can set it from inside
        /// Task.Run. The getter can return the old value until the posted Set has run.
        /// </summary>
        public bool IsLoadingInBackground
        {
            get => _isLoadingInBackground;
            set
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    Set(ref _isLoadingInBackground, value);
                });
            }
        }


        /// <summary>
        /// Stays null until the first SetRooms call. After that the same collection instance is
        /// kept and refilled with ReplaceRange, so bound views keep their source.
        /// </summary>
        public ObservableRangeCollection<Room> Rooms { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// This is async void and also runs again from the retry button of the no-network error.
        /// The time logged includes the case where LoadData returned at once because a load was
        /// already busy.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var st = Stopwatch.StartNew();
            await LoadData(true, false);
            Logger.Verbose("Loading rooms took {Milliseconds}ms", st.ElapsedMilliseconds);
            hasLoaded = true;
        }

        /// <summary>
        /// Runs LoadData on the thread pool without the loading HUD and without clearing the cache.
        /// It returns without awaiting the load.
        /// </summary>
        private void StartLoadInBackgroundTask()
        {
            Task.Run(async () =>
            {
                await LoadData(false, false);
            });
        }

        protected override void OnForeground()
        {
            base.OnForeground();
            // Clearing this marks the data as not loaded after the app comes back to the
            // foreground.
            hasLoaded = false;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// showLoading shows the HUD only when the cache has nothing to show. clearCache drops all
        /// cached rooms before the cache is read.
        /// </summary>
        private async Task LoadData(bool showLoading, bool clearCache)
        {
            // Declared outside the try so that catch and finally can tell whether the loading HUD
            // was shown and must be hidden.
            var isCacheEmpty = false;
            cancelLoad = false;
            // Only one load runs at a time; a second call while busy returns at once, before the
            // finally block that clears IsBusy of the running load.
            if (IsBusy)
            {
                return;
            }

            try
            {
                Hud.HideLoading();

                // The no-network path returns before IsBusy is set. The finally block still runs,
                // but it skips HideGenericError because there is still no internet, so the retry
                // error stays visible.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    hasLoaded = false;
                    Hud.ShowGenericError(Strings.GeneralDataErrorTitle, Strings.GeneralDataErrorMessage,
                        Strings.RetryButton, () => { OnAppearing(); });

                    return;
                }

                IsBusy = true;

                // The cache and repository work runs off the UI thread. Every change to Rooms is
                // marshalled back through InvokeOnMainThreadAsync.
                await Task.Run(async () =>
                {
                    if (clearCache)
                    {
                        _cacheProvider.ClearRooms();
                    }

                    var cachedList = _cacheProvider.GetRooms(Building.Id);
                    isCacheEmpty = cachedList.IsNullOrEmpty();

                    if (!isCacheEmpty)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() => { SetRooms(cachedList); });
                    }

                    // With cached rooms on screen, the background flag is used instead of the
                    // blocking HUD.
                    if (isCacheEmpty && showLoading)
                    {
                        Hud.ShowLoading(Strings.Loading);
                    }

                    if (!isCacheEmpty)
                    {
                        IsLoadingInBackground = true;
                    }

                    var res = await LoadRoomsForBuilding(Building);
                    // NavigateToRoomDetails sets cancelLoad, so a result arriving after the user
                    // opened a room is neither cached nor shown. A failed load (null) keeps the
                    // rooms already cached and shown.
                    if (!cancelLoad && res != null)
                    {
                        _cacheProvider.SetRooms(Building.Id, res);
                        await MainThread.InvokeOnMainThreadAsync(() => { SetRooms(res); });
                    }
                });
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported to App Center but not rethrown, so the async
                // void OnAppearing never receives them.
                IsBusy = false;

                if (isCacheEmpty && showLoading)
                {
                    Hud.HideLoading();
                }
                Logger.Error("Exception occured while loading rooms: {Exception}", ex);
                Crashes.TrackError(ex);
            }
            finally
            {
                IsBusy = false;
                IsLoadingInBackground = false;

                if (isCacheEmpty && showLoading)
                {
                    Hud.HideLoading();
                }

                // The generic error is dismissed only when the network is back.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    Hud.HideGenericError();
                }
            }
        }

        /// <summary>
        /// Must run on the main thread, because it creates or refills the bound collection. Rooms
        /// missing from the id list get IndexOf -1 and sort to the front. OrderBy is stable, so
        /// those rooms keep their relative order.
        /// </summary>
        private void SetRooms(IList<Room> res)
        {
            if (Rooms == null)
            {
                // Example: saved ids [5, 2, 9] and loaded rooms with ids 9, 5, 2 give the order 5,
                // 2, 9.
                var ids = _cacheProvider.GetRoomOrder(Building.Id);
                if (ids.IsNullOrEmpty())
                {
                    Rooms = new ObservableRangeCollection<Room>(res);
                    // With no saved order, the order of the first load becomes the saved order.
                    _cacheProvider.SetRoomsOrder(Building.Id, Rooms.ToList());
                }
                else
                {
                    var ordered = res.OrderBy(x => ids.IndexOf(x.RoomId)).ToList();
                    Rooms = new ObservableRangeCollection<Room>(ordered);
                }

                // The Rooms auto-property does not raise change notifications itself, so the new
                // instance is announced here.
                RaisePropertyChanged(nameof(Rooms));
                return;
            }
            // Later loads keep the order currently on screen. Rooms missing from res drop out,
            // because ReplaceRange receives only the rooms in res.
            var idsCurrent = Rooms.Select(a => a.RoomId).ToList();
            var orderedCurrent = res.OrderBy(x => idsCurrent.IndexOf(x.RoomId)).ToList();
            Rooms.ReplaceRange(orderedCurrent);
        }

        /// <summary>
        /// Stores the current on-screen order of Rooms on the thread pool. Rooms must already be
        /// filled.
        /// </summary>
        public void SaveCache()
        {
            Task.Run(() =>
            {
                _cacheProvider.SetRoomsOrder(Building.Id, Rooms.ToList());
            });
        }

        /// <summary>
        /// Returns null when either the rooms or the device assignments fail to load.
        /// </summary>
        private async Task<List<Room>> LoadRoomsForBuilding(Service.Api.Response.SitesAndBuildings building)
        {
            // Only rooms that have a matching device assignment are added. Data points are read
            // one room at a time, in floor order.
            var rooms = new List<Room>();
            var roomsResult = await _buildingRepository.GetRooms(building.Id);
            if (roomsResult.IsFailed)
            {
                return null;
            }

            var assignedDevicesResult = await _buildingRepository.GetAssignedRoomDevicesForBuilding(building.Id);
            if (!assignedDevicesResult.IsSuccess)
            {
                return null;
            }

            var roomData = roomsResult.Value;
            // roomData maps a floor name to its rooms. With a single floor, every FloorName stays
            // empty.
            var hasMultipleFloors = roomData.Count > 1;

            foreach (var floor in roomData)
            {
                foreach (var room in floor.Value)
                {
                    var roomVm = new Room
                    {
                        FloorName = hasMultipleFloors ? floor.Key : string.Empty,
                        Name = room.Name,
                        RoomId = room.Id,
                        BuildingId = building.Id,
                        RoomType = RoomExtensions.StringToRoomType(room.Description)
                    };

                    // Takes the first assignment whose BuildingId equals the room's Id. A room
                    // without a match is skipped entirely, because the Add is inside the if.
                    var assignedRoomDevice =
                        assignedDevicesResult.Value.Find(a => a.BuildingId == room.Id);

                    if (assignedRoomDevice != null)
                    {
                        roomVm.DeviceId = assignedRoomDevice.UniqueId;
                        var dataPoints = await _deviceRepository.GetLatestDataPointValues(assignedRoomDevice.UniqueId);
                        // If the data point read fails, the room is still added with DeviceId set,
                        // its temperatures left unset and TimePrograms cleared.
                        if (dataPoints.IsSuccess)
                        {
                            var latestValues = dataPoints.Value;
                            roomVm.ActualTemperature =
                                ParseTemperatureDatapoint(latestValues.RoomActualTemperature);
                            roomVm.TargetTemperature =
                                ParseTemperatureDatapoint(latestValues.RoomTargetTemperature);
                            roomVm.HolidayTemperature =
                                ParseTemperatureDatapoint(latestValues.RoomHolidayTemperature);
                            roomVm.NightTemperature =
                                ParseTemperatureDatapoint(latestValues.RoomNightTemperature);
                            roomVm.TimePrograms = latestValues.RoomTimePrograms;

                            if (latestValues.RoomCoolingMode != null)
                            {
                                roomVm.CoolingModeValue = latestValues.RoomCoolingMode.RequestedOrActualValue;
                            }

                            if (latestValues.RoomCoolingState != null)
                            {
                                roomVm.CoolingStateValue = latestValues.RoomCoolingState.RequestedOrActualValue;
                            }

                            if (latestValues.RoomHasCoolingMode != null)
                            {
                                roomVm.HasCoolingModeValue = latestValues.RoomHasCoolingMode.RequestedOrActualValue;
                            }
                        }
                        else
                        {
                            // Handle missing time programs if dp not found
                            roomVm.TimePrograms = null;
                        }

                        rooms.Add(roomVm);
                    }
                }
            }

            Logger.Verbose("Loaded rooms: {RoomCount}", rooms.Count);
            return rooms;
        }

        /// <summary>
        /// Returns 0 for a missing data point or a value that cannot be converted. The invariant
        /// culture makes "21.5" parse as 21.5 whatever the device locale is.
        /// </summary>
        private static double ParseTemperatureDatapoint(Service.Api.Response.LatestDataPoint dp)
        {
            if (dp == null)
            {
                return 0;
            }

            try
            {
                return Convert.ToDouble(dp.RequestedOrActualValue, CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// An out-of-range index gives null and does nothing. cancelLoad makes a load that is still
        /// running discard its result. The live Rooms collection is passed to the details page.
        /// </summary>
        public void NavigateToRoomDetails(int roomIndex)
        {
            var room = Rooms.ElementAtOrDefault(roomIndex);

            if (room == null)
            {
                return;
            }
            cancelLoad = true;
            Nav.NavigateTo("RoomDetailsPageKey", new RoomDetailsViewModel.NavParams
            {
                RoomId = room.RoomId,
                Rooms = Rooms
            });
        }

        public void EndRoomDrag()
        {
            foreach (var room in Rooms)
            {
                // null on every room clears the drag state, unlike the true/false pair set by
                // StartRoomDrag.
                room.IsDragged = null;
            }
        }

        /// <summary>
        /// The room at row is marked true and every other room false, compared with ==. A row
        /// outside the list throws.
        /// </summary>
        public void StartRoomDrag(int row)
        {
            var dragged = Rooms[row];
            foreach (var room in Rooms)
            {
                if (room == dragged)
                {
                    room.IsDragged = true;
                    continue;
                }

                room.IsDragged = false;
            }
        }
    }
}
