/*
 * Shows and edits one room's weekly time program and pushes changes to the room's device. Init
 * takes the room and a copy-to-all callback from the navigation parameter, and assigning the room
 * builds one row per day once. Tapping a row leads through nested callbacks: slot editor, day
 * chooser, then optionally a room chooser. The chosen days' slots are written into each selected
 * room in the cache and sent as two datapoints per day to each room's device. The copy command
 * sends this room's whole program to chosen other rooms, and every apply ends with a success or
 * error HUD message.
 */
using FluentResults;
using GalaSoft.MvvmLight.Command;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using static LormeBex.Core.Service.Constants;
using LormeBex.Core.ViewModel.Landing.Home;
using LormeBex.Core.ViewModel.Landing.TimeProgram;
using LormeBex.Core.ViewModel.Rooms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace LormeBex.Core.ViewModel.Landing.Rooms
{
    public class RoomTimeProgramViewModel : MTBaseViewModel
    {
        private List<TimeProgramSlotViewModel> _timePrograms;
        private string _title;
        private readonly IDeviceRepository _deviceRepository;
        private readonly ICacheProvider _cacheProvider;
        private Room _room;

        public ICommand CopyTimeProgramCommand { get; set; }

        public List<TimeProgramSlotViewModel> TimePrograms
        {
            get
            {
                return _timePrograms;
            }
            set
            {
                Set(ref _timePrograms, value);
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                Set(ref _title, value);
            }
        }

        /// <summary>
        /// Comes from the caller's NavParams in Init and is invoked after an apply that went
        /// through the room chooser.
        /// </summary>
        private Action OnCopyToAll { get; set; }

        public Room Room
        {
            get
            {
                return _room;
            }
            set
            {
                // Set returns false when the same value is assigned, so the change notification is
                // raised by hand to make bindings refresh anyway.
                if (!Set(ref _room, value))
                {
                    RaisePropertyChanged(nameof(Room));
                }
                // Rows and title are built only on the first assignment of a non-null room; later
                // assignments keep the existing rows.
                if (TimePrograms == null && Room != null)
                {
                    TimePrograms = Room.GetTimeProgram().Select(program => new TimeProgramSlotViewModel(program.Key, program.Value)).ToList();
                    Title        = Room.Name;
                }
            }
        }

        public RoomTimeProgramViewModel(IMTNavigationService navigationService, IHudService hudService, ICacheProvider cacheProvider, IDeviceRepository deviceRepository) : base(navigationService, hudService)
        {
            _cacheProvider    = cacheProvider;
            _deviceRepository = deviceRepository;
            CopyTimeProgramCommand = new RelayCommand(OnCopyTimeProgram);
        }

        protected override void Init()
        {
            base.Init();

            // Without NavParams of this type, Init returns early and Room stays unset.
            var navParam = NavigationParam as NavParams;
            if (navParam == null)
            {
                return;
            }

            Room        = navParam.Room;
            OnCopyToAll = navParam.OnCopyToAll;
        }

        public void OnTimeProgramTapped(int row)
        {
            // The current room must be in the cached list: FindIndex on the original gives the
            // same position in the copy, and a result of -1 would make RemoveAt throw.
            var rooms      = _cacheProvider.GetRooms(Room.BuildingId);
            var otherRooms = rooms.ToList(); // Copy the list
            otherRooms.RemoveAt(rooms.FindIndex(a => a.RoomId == Room.RoomId));

            // A null row list or an out-of-range row ends the tap without navigating.
            var timeSlotVm = TimePrograms?.ElementAtOrDefault(row);
            if (timeSlotVm == null)
            {
                return;
            }

            // The editor gets a clone, so the row's own array is untouched until the days are
            // chosen and applied.
            var slotsCopy = (bool[])timeSlotVm.Slots.Clone();
            var title     = timeSlotVm.DayName;

            Nav.NavigateTo("EditTimeProgramPageKey", new EditTimeProgramViewModel.NavParams
            {
                Slots      = slotsCopy,
                Title      = title,
                OnActivate = OnActivate
            });

            // Runs when the editor confirms: it stores the edited slots in the clone, then opens
            // the day chooser with the tapped row's day preselected.
            void OnActivate(bool[] slots)
            {
                // Passed as the reset callback, so cancelling the day or room chooser does
                // nothing.
                void OnReset() { }

                // Copies element by element, so slots must be at least as long as the clone.
                for (int i = 0; i < slotsCopy.Length; i++)
                {
                    slotsCopy[i] = slots[i];
                }

                Nav.NavigateTo("EditTimeProgramDayChooserPageKey", new EditTimeProgramDayChooserViewModel.NavParams
                {
                    SelectedDayOfWeek = timeSlotVm.Day,
                    OnActivate        = OnSelectedDays,
                    OnReset           = OnReset
                });

                void OnSelectedDays(List<DayOfWeek> selectedDays)
                {
                    // With no other rooms in the building, the room chooser is skipped, only this
                    // room is updated, and OnCopyToAll is not called.
                    if (otherRooms.Count == 0)
                    {
                        ApplyTimeProgramsAsync(selectedDays, slots, Room);
                        return;
                    }

                    NavigateToRoomSelection(otherRooms, indices =>
                    {
                        // Indices are positions in the Options list, which follows otherRooms
                        // order; e.g. otherRooms [A, B, C] with indices [0, 2] gives A and C, then
                        // the current room is added.
                        var selectedRooms = otherRooms.Where((l, index) => indices.Contains(index)).ToList();
                        selectedRooms.Add(Room);
                        ApplyTimeProgramsAsync(selectedDays, slots, selectedRooms.ToArray());
                        OnCopyToAll();
                    }, OnReset);
                }
            }
        }

        /// <summary>
        /// Options are the room names in the same order as otherRooms, so the chosen indices map
        /// back onto that list.
        /// </summary>
        private void NavigateToRoomSelection(List<Room> otherRooms, Action<List<int>> onActivate, Action onReset)
        {
            Nav.NavigateTo("TimeProgramLoopChooserModalPageKey", new MultiHeatingLoopsViewModel.NavParams
            {
                Title      = Strings.AcceptSettings,
                Subtitle   = string.Format(Strings.ShouldApplySettingsToOtherRooms, Room.Name),
                Options    = otherRooms.Select(a => a.Name).ToList(),
                OnReset    = onReset,
                OnActivate = onActivate
            });
        }

        /// <summary>
        /// Applies a full day-to-slots dictionary to every given room. All rooms are first updated
        /// and cached, then one task per room and day is started, and all of them are awaited
        /// together.
        /// </summary>
        private async void ApplyTimeProgramsAsync(Dictionary<DayOfWeek, bool[]> timeDict, params Room[] rooms)
        {
            var result = Result.Ok();
            try
            {
                foreach (var room in rooms)
                {
                    room.SetTimeProgram(timeDict);
                    _cacheProvider.SetRoom(room);
                }
                // Lazily enumerated; only the days present in timeDict are sent to the devices.
                var selectedDays = timeDict.Select(a => a.Key);

                result = Result.Merge(await Task.WhenAll(rooms.SelectMany(room =>
                {
                    var newTimeProgram = room.TimePrograms;
                    var deviceId       = room.DeviceId;
                    return selectedDays.Select(day =>
                    {
                        // Read after SetTimeProgram, so the values sent are the newly set ones for
                        // that day.
                        var timerange        = newTimeProgram[day];
                        // Each day maps to a pair of datapoint ids, one for each half of the day.
                        var (firstHalfId, lastHalfId) = DataPointIds.SmartComfortTimePrograms[day];

                        var firstHalfDayValue = timerange.FirstHalfOfDay.Value;
                        var lastHalfDayValue = timerange.LastHalfOfDay.Value;
                        return Task.Run(async () =>
                        {
                            // The two halves of a day are written in sequence, while days and
                            // rooms run concurrently; e.g. two rooms with three days give six
                            // tasks and twelve writes, merged into one result.
                            return Result.Merge(await _deviceRepository.SetDatapointValueAsync(deviceId, firstHalfId, Convert.ToUInt32(firstHalfDayValue, CultureInfo.InvariantCulture)),
                                await _deviceRepository.SetDatapointValueAsync(deviceId, lastHalfId, Convert.ToUInt32(lastHalfDayValue, CultureInfo.InvariantCulture)));
                        });
                    });
                })));
            }
            finally
            {
                // Once the writes are done, a failed one is shown instead of the success message.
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

        /// <summary>
        /// Applies one slot array to each selected day in each given room, and also refreshes the
        /// matching rows in this view.
        /// </summary>
        private async void ApplyTimeProgramsAsync(List<DayOfWeek> selectedDays, bool[] slots, params Room[] rooms)
        {
            var result = Result.Ok();
            try
            {
                // Every chosen day maps to the same array instance.
                var timeDict = selectedDays.ToDictionary(day => day, _ => slots);

                foreach (var room in rooms)
                {
                    room.SetTimeProgram(timeDict);
                    _cacheProvider.SetRoom(room);

                    foreach (var day in selectedDays)
                    {
                        // Rows belong to the room shown here; the loop runs once per room, setting
                        // the same array again each time.
                        var timeSlot = TimePrograms?.Find(a => a.Day == day);
                        if (timeSlot != null)
                        {
                            timeSlot.Slots = slots;
                        }
                    }
                }

                // Same write pattern as the dictionary overload: two sequential datapoint writes
                // per room and day, all awaited together and merged.
                result = Result.Merge(await Task.WhenAll(rooms.SelectMany(room =>
                {
                    var newTimeProgram = room.TimePrograms;
                    var deviceId       = room.DeviceId;
                    return selectedDays.Select(day =>
                    {
                        var timerange        = newTimeProgram[day];
                        var (firstHalfId, lastHalfId) = DataPointIds.SmartComfortTimePrograms[day];

                        var firstHalfDayValue = timerange.FirstHalfOfDay.Value;
                        var lastHalfDayValue = timerange.LastHalfOfDay.Value;
                        return Task.Run(async () =>
                        {
                            return Result.Merge(await _deviceRepository.SetDatapointValueAsync(deviceId, firstHalfId, Convert.ToUInt32(firstHalfDayValue, CultureInfo.InvariantCulture)),
                                await _deviceRepository.SetDatapointValueAsync(deviceId, lastHalfId, Convert.ToUInt32(lastHalfDayValue, CultureInfo.InvariantCulture)));
                        });
                    });
                })));
            }
            finally
            {
                // The HUD is shown from finally, once the writes have finished.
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

        /// <summary>
        /// Copies the current room's complete program; unlike the tap path, the current room is not
        /// added to the selection, and there is no reset callback.
        /// </summary>
        private void OnCopyTimeProgram()
        {
            var rooms      = _cacheProvider.GetRooms(Room.BuildingId);
            var otherRooms = rooms.ToList(); // Copy the list
            otherRooms.RemoveAt(rooms.FindIndex(a => a.RoomId == Room.RoomId));

            // Taken before the chooser opens, so the program copied is the one at the moment the
            // command ran.
            var timePrograms = Room.GetTimeProgram();

            NavigateToRoomSelection(otherRooms, indices =>
            {
                var selectedRooms = otherRooms.Where((l, index) => indices.Contains(index)).ToList();
                ApplyTimeProgramsAsync(timePrograms, selectedRooms.ToArray());
                OnCopyToAll();
            }, null);
        }

        /// <summary>
        /// Parameter the caller passes when navigating here; Init reads both properties.
        /// </summary>
        public class NavParams
        {
            public Room Room { get; set; }

            public Action OnCopyToAll { get; set; }
        }
    }
}
