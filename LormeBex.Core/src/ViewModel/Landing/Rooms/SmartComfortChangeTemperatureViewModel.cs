/*
 * Edits one room's night and holiday reduced temperatures and displays each one as its offset
 * added to the room's target temperature. Init takes the room and a copy callback from the
 * navigation parameters. Increase and decrease change a value by 0.5, update the room and the
 * cache at once, and write to the device in the background. ApplySettingsToAllCommand opens a
 * chooser listing the building's other cached rooms and copies both values to the rooms picked.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FluentResults;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.ViewModel.Landing.Home;
using LormeBex.Core.ViewModel.Rooms;
using Action = System.Action;

namespace LormeBex.Core.ViewModel.Landing.Rooms
{
    /// <summary>
    /// View model of the Change temperature view
    /// </summary>
    public class SmartComfortChangeTemperatureViewModel : MTBaseViewModel
    {
        /// <summary>
        /// Read by Init from NavigationParam. OnCopyToAll is invoked after the chosen rooms have
        /// been updated.
        /// </summary>
        public class NavParams
        {
            public Room Room { get; set; }

            public Action OnCopyToAll { get; set; }
        }


        #region Fields

        private readonly ICacheProvider _cacheProvider;
        private readonly IDeviceRepository _deviceRepository;

        private string _title;
        private Room _room;
        private double _reducedNightTemperature;
        private double _reducedHolidayTemperature;
        #endregion

        #region Properties

        /// <summary>
        /// Title of the page
        /// </summary>
        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        /// <summary>
        /// Raises PropertyChanged even when Set reports no change, for example the same instance,
        /// so views refresh after the room's own fields were edited.
        /// </summary>
        public Room Room
        {
            get => _room;
            set
            {
                if (!Set(ref _room, value))
                {
                    RaisePropertyChanged(nameof(Room));
                }
            }
        }

        public double ReducedNightTemperature
        {
            get => _reducedNightTemperature;
            set
            {
                // The value is clamped before it is stored. The text property is raised on every
                // set, because it depends on this value.
                Set(ref _reducedNightTemperature, value.Clamp(0, 10));
                RaisePropertyChanged(nameof(NightTemperatureText));
            }
        }

        public double ReducedHolidayTemperature
        {
            get => _reducedHolidayTemperature;
            set
            {
                Set(ref _reducedHolidayTemperature, value.Clamp(0, 10));
                RaisePropertyChanged(nameof(HolidayTemperatureText));
            }
        }

        /// <summary>
        /// Example: offset 2.0 with target 21.0 gives "23.0" plus the Celsius symbol.
        /// CurrentSetTemperature raises no notification, so these texts refresh only when a reduced
        /// value is set.
        /// </summary>
        public string NightTemperatureText =>
            (ReducedNightTemperature + CurrentSetTemperature).ToString("0.0", CultureInfo.InvariantCulture)
            .WithCelsiusSymbol();

        public string HolidayTemperatureText =>
            (ReducedHolidayTemperature + CurrentSetTemperature).ToString("0.0", CultureInfo.InvariantCulture)
            .WithCelsiusSymbol();

        /// <summary>
        /// Set by Init from the room's target temperature. It is used only to build the two texts.
        /// </summary>
        public double CurrentSetTemperature { get; set; }
        #endregion

        #region Commands

        public ICommand ApplySettingsToAllCommand { get; }
        private Action OnCopyToAll { get; set; }

        #endregion

        #region Constructor

        public SmartComfortChangeTemperatureViewModel(
            IMTNavigationService navigationService,
            IHudService hudService,
            ICacheProvider cacheProvider, IDeviceRepository deviceRepository
        ) : base(navigationService, hudService)
        {
            ApplySettingsToAllCommand = new RelayCommand(OnApplySettingsToAll);
            _cacheProvider = cacheProvider;
            _deviceRepository = deviceRepository;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Fails quietly when the parameter is not a NavParams or has no room. The title and all
        /// temperatures then stay at their defaults.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            if (NavigationParam is NavParams navParams)
            {
                Room = navParams.Room;
                OnCopyToAll = navParams.OnCopyToAll;
            }

            if (Room == null)
            {
                return;
            }

            Title = Room.Name;
            // CurrentSetTemperature is assigned before the reduced values, whose setters raise the
            // text changes, so the first texts already include the target.
            CurrentSetTemperature = Room.TargetTemperature;
            ReducedNightTemperature = Room.NightTemperature;
            ReducedHolidayTemperature = Room.HolidayTemperature;
        }

        #endregion



        /// <summary>
        /// byValue is added after clamping, then clamped again, so repeated presses stop at 0 or
        /// 10. The write to the device runs in the background; a failed write is shown, and the
        /// room and the cache go back to the previous value.
        /// </summary>
        private async void ChangeTemperature(ReducedTemperatureType reducedTemperatureType, double byValue)
        {
            if (Room == null)
            {
                return;
            }

            // Captured before the change so that a failed device write can restore both the room
            // and the cache.
            var previousNightTemperature = ReducedNightTemperature;
            var previousHolidayTemperature = ReducedHolidayTemperature;
            Task<Result> write;
            if (reducedTemperatureType == ReducedTemperatureType.Night)
            {
                ReducedNightTemperature += byValue;
                Room.NightTemperature = ReducedNightTemperature;
                // The clamped value is written with invariant formatting and is not awaited until
                // the cache has been updated.
                write = Task.Run(() =>
                    _deviceRepository.SetDatapointValueAsync(Room.DeviceId, "2207",
                        ReducedNightTemperature.ToString(CultureInfo.InvariantCulture)));
            }
            else
            {
                ReducedHolidayTemperature += byValue;
                Room.HolidayTemperature = ReducedHolidayTemperature;
                write = Task.Run(() =>
                    _deviceRepository.SetDatapointValueAsync(Room.DeviceId, "2208",
                        ReducedHolidayTemperature.ToString(CultureInfo.InvariantCulture)));
            }

            Room.Apply(room =>
            {
                Logger.Debug("({@RoomName}) current: {@CurrentTemp}, night: {@NightTemp}, holiday: {@HolidayTemp}",
                    room.Name, room.TargetTemperature,
                    room.NightTemperature, room.HolidayTemperature);
            });

            // The cache gets the new value before the write finishes, so other readers see it at
            // once. It is written again after a rollback.
            _cacheProvider.SetRoom(Room);

            var result = await write;
            if (result.IsFailed)
            {
                Hud.ShowError(result.Errors);
                App.Instance.TrackError(result.Errors);
                if (reducedTemperatureType == ReducedTemperatureType.Night)
                {
                    // The chained assignment restores the room's field and then the property,
                    // which raises the text change again.
                    ReducedNightTemperature = Room.NightTemperature = previousNightTemperature;
                }
                else
                {
                    ReducedHolidayTemperature = Room.HolidayTemperature = previousHolidayTemperature;
                }
                _cacheProvider.SetRoom(Room);
            }
        }

        public void OnIncreaseTemperature(ReducedTemperatureType reducedTemperatureType)
        {
            ChangeTemperature(reducedTemperatureType, 0.5);
        }

        public void OnDecreaseTemperature(ReducedTemperatureType reducedTemperatureType)
        {
            ChangeTemperature(reducedTemperatureType, -0.5);
        }

        /// <summary>
        /// The current room must be in the building's cache. Otherwise FindIndex returns -1 and
        /// RemoveAt throws.
        /// </summary>
        private void OnApplySettingsToAll()
        {
            // Update all rooms on this building!
            // Pick rooms to copy to
            var rooms = _cacheProvider.GetRooms(Room.BuildingId);
            var otherRooms = rooms.ToList();
            otherRooms.RemoveAt(rooms.FindIndex(a => a.RoomId == Room.RoomId));
            // Options keeps the order of otherRooms, so the indices the chooser returns map
            // straight back. Example: otherRooms [A, B, C] with indices {0, 2} selects A and C.
            Nav.NavigateTo("TimeProgramLoopChooserModalPageKey",
                new MultiHeatingLoopsViewModel.NavParams
                {
                    Title = Strings.AcceptSettings,
                    Subtitle = string.Format(Strings.ShouldApplySettingsToOtherRooms, Room.Name),
                    Options = otherRooms.Select(a => a.Name).ToList(),
                    OnReset = () => { },
                    OnActivate = indices =>
                    {
                        var roomsToWriteTo = otherRooms.Where((l, index) => indices.Contains(index)).ToList();
                        // Not awaited, so OnCopyToAll runs before the device writes finish. Both
                        // values come from this room.
                        ChangeTemperatureAsync(Room.NightTemperature, Room.HolidayTemperature, roomsToWriteTo);
                        OnCopyToAll.Invoke();
                    }
                });
        }

        /// <summary>
        /// The cache is updated for each room first, then both device writes per room run in the
        /// background and are awaited. A failed write is shown instead of the success message,
        /// which still shows when a cache write throws.
        /// </summary>
        private async void ChangeTemperatureAsync(double roomNightTemperature, double roomHolidayTemperature,
            System.Collections.Generic.List<Room> rooms)
        {
            // An exception is not caught here, so it escapes this async void method after the
            // finally block has run.
            var result = Result.Ok();
            try
            {
                foreach (var room in rooms)
                {
                    room.NightTemperature = roomNightTemperature;
                    room.HolidayTemperature = roomHolidayTemperature;
                    _cacheProvider.SetRoom(room);
                }

                result = Result.Merge(await Task.WhenAll(rooms.Select(room =>
                {
                    // Each room's two writes run one after the other, while the rooms run
                    // concurrently. Result.Merge collects the errors of every room into one
                    // result.
                    var deviceId = room.DeviceId;
                    return Task.Run(async () =>
                    {
                        return Result.Merge(await _deviceRepository.SetDatapointValueAsync(deviceId, "2207", roomNightTemperature),
                            await _deviceRepository.SetDatapointValueAsync(deviceId, "2208", roomHolidayTemperature));
                    });
                })));
            }
            finally
            {
                if (result.IsFailed)
                {
                    Hud.ShowError(result.Errors);
                    App.Instance.TrackError(result.Errors);
                }
                else
                {
                    Hud.ShowSuccess();
                }
            }
        }
    }
}
