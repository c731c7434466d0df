/*
 * Backs a single room's detail tab. It steps the target temperature by 0.5, switches the cooling
 * state, sets the room type, and opens the time-program and smart-comfort pages. Room and Rooms
 * are assigned after construction by RoomDetailsViewModel.GetTabViewModel, and every command reads
 * them, so they must be set before any command runs. Each change goes to the device or building
 * repository, and the room in the cache is updated to match. Rooms is the parent's collection, so
 * when copy-to-all replaces its contents, every tab sees the change.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.AppCenter.Crashes;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.ViewModel.Rooms;
using Xamarin.Essentials;
using static LormeBex.Core.ViewModel.Rooms.Room;

namespace LormeBex.Core.ViewModel.Landing.Rooms
{
    public class RoomDetailsTabViewModel : MTBaseViewModel
    {
        #region Private

        private readonly ICacheProvider _cacheProvider;
        private readonly IDeviceRepository _deviceRepository;
        private readonly IBuildingRepository _buildingRepository;

        #endregion


        #region Public Properties

        public ICommand TurnOffCoolingCommand { get; }

        public ICommand AutoCoolingCommand { get; }

        public ICommand IncreaseTemperatureCommand { get; }

        public ICommand DecreaseTemperatureCommand { get; }

        public ICommand ChangeSmartComfortTemperatureCommand { get; }

        public Room Room { get; internal set; }

        /// <summary>
        /// This is the same collection object the parent view model holds, not a copy.
        /// </summary>
        public ObservableRangeCollection<Room> Rooms { get; internal set; }

        public ICommand TimeProgramCommand { get; set; }
        #endregion

        #region Constructor

        public RoomDetailsTabViewModel(IMTNavigationService navigationService, 
                                        IHudService hudService,
            IDeviceRepository deviceRepository,
            IBuildingRepository buildingRepository,
                                        ICacheProvider cacheProvider) 
            : base(navigationService, hudService)
        {
            _cacheProvider = cacheProvider;
            _deviceRepository = deviceRepository;
            _buildingRepository = buildingRepository;

            IncreaseTemperatureCommand = new RelayCommand(OnIncreaseTemperature);
            DecreaseTemperatureCommand = new RelayCommand(OnDecreaseTemperature);
            TurnOffCoolingCommand = new RelayCommand(OnTurnOffCooling);
            AutoCoolingCommand = new RelayCommand(OnAutoCooling);
            TimeProgramCommand = new RelayCommand(OnTimeProgram);
            ChangeSmartComfortTemperatureCommand = new RelayCommand(OnChangeTemperature);
        }

        #endregion

        private void OnTimeProgram()
        {
            // The room is looked up by RoomId in Rooms so that, after OnCopyToAll has replaced the
            // items, the current object for this id is passed on. SingleOrDefault gives null when
            // the id is absent and throws on duplicates.
            var room = Rooms.SingleOrDefault(a => a.RoomId == Room.RoomId);
            Nav.NavigateTo("RoomTimeProgramPageKey", new RoomTimeProgramViewModel.NavParams { Room = room, OnCopyToAll = OnCopyToAll  });
        }

        private void OnChangeTemperature()
        {
            var room = Rooms.SingleOrDefault(a => a.RoomId == Room.RoomId);

            Nav.NavigateTo("SmartComfortTemperatureChangePageKey", new SmartComfortChangeTemperatureViewModel.NavParams { Room = room, OnCopyToAll = OnCopyToAll });

        }

        /// <summary>
        /// Given to the child pages as a callback. It reads the building's rooms from the cache off
        /// the UI thread, then, on the main thread, sorts them into the order Rooms already has and
        /// swaps them in. Ids that are not in Rooms get IndexOf -1 and sort first. For example,
        /// current ids [7,3,9] and cached order [3,9,7] give [7,3,9].
        /// </summary>
        private void OnCopyToAll()
        {
            Task.Run(() =>
            {

                var rooms = _cacheProvider.GetRooms(Room.BuildingId);

                MainThread.InvokeOnMainThreadAsync(() =>
                {
                    var ids = Rooms.Select(a => a.RoomId).ToList();
                    var orderedRooms = rooms.OrderBy(x => ids.IndexOf(x.RoomId)).ToList();
                    Rooms.ReplaceRange(orderedRooms);
                });

            });
        }

        /// <summary>
        /// Sends "0" to datapoint "2006". OnTurnOffCooling sends "1" through the same path.
        /// </summary>
        private async void OnAutoCooling()
        {
            await ChangeCoolingState("0");
        }

        private async void OnTurnOffCooling()
        {
            await ChangeCoolingState("1");
        }

        private void OnDecreaseTemperature()
        {
            // Each tap moves the target by half a degree. The bounds are applied in
            // ChangeTemperature, not here.
            ChangeTemperature(-0.5);
        }

        private void OnIncreaseTemperature()
        {
            ChangeTemperature(0.5);
        }

        private async Task ChangeCoolingState(string value)
        {
            try
            {
                Hud.ShowLoading(Strings.Loading);
                // Room and the cache take the new value only when the request succeeds; on failure
                // the toggle is put back on the room's state.
                var result = await _deviceRepository.SetDatapointValueAsync(Room.DeviceId, "2006", value);
                if (result.IsFailed)
                {
                    Hud.ShowError(result.Errors);
                    App.Instance.TrackError(result.Errors);
                    Room.RaisePropertyChanged(nameof(Room.CoolingState));
                    return;
                }
                // The room's state is written only after the request succeeds. It is stored as the
                // same string that was sent.
                Room.CoolingStateValue = value;
                _cacheProvider.SetRoom(Room);
            }
            finally
            {
                Hud.HideLoading();
            }

        }

        private async void ChangeTemperature(double byValue)
        {
            var previousTemp = Room.TargetTemperature;
            // The result is kept between 5 and 30. For example, 29.8 + 0.5 = 30.3 becomes 30.0,
            // and at 30.0 an increase sends 30 again.
            var targetTemp = (Room.TargetTemperature + byValue).Clamp(5.0, 30.0);
            Room.TargetTemperature = targetTemp;
            // The UI value changes at once. Caching and sending run in the background with no HUD;
            // a failed request is shown, and the room and the cache go back to the previous value.
            var result = await Task.Run(async () =>
            {
                _cacheProvider.SetRoom(Room);
                // The target is formatted with InvariantCulture, so 21.5 goes out as "21.5".
                // previousTemp was taken before the change, so a failure can put it back.
                return await _deviceRepository.SetDatapointValueAsync(Room.DeviceId, "2201", targetTemp.ToString(CultureInfo.InvariantCulture));
            });
            if (result.IsFailed)
            {
                Hud.ShowError(result.Errors);
                App.Instance.TrackError(result.Errors);
                Room.TargetTemperature = previousTemp;
                _cacheProvider.SetRoom(Room);
            }

        }

        /// <summary>
        /// Stores the room type as the room's description through the building repository, using
        /// RoomTypeToString. The room and the cache change only after the request succeeds, and
        /// loading is hidden on every exit.
        /// </summary>
        public async void SetRoomType(RoomTypes roomType)
        {
            try
            {
                Hud.ShowLoading(Strings.Loading);
                var result = await _buildingRepository.ChangeBuildingDescriptionAsync(Room.RoomId, roomType.RoomTypeToString());
                if (result.IsFailed)
                {
                    Hud.ShowError(result.Errors);
                    App.Instance.TrackError(result.Errors);
                    return;
                }
                Room.RoomType = roomType;
                _cacheProvider.SetRoom(Room);
            }
            finally
            {
                Hud.HideLoading();
            }
        }

    }
}
