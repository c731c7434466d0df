/*
 * Bindable room model for a tab list: four temperatures with formatted Celsius text, a room type,
 * and three states decoded from string codes. Each setter also raises the change for the text or
 * state derived from it, so the UI follows without binding to the raw fields. Copy takes values
 * from another Room, mostly by writing fields directly and so without change notifications.
 * RoomExtensions convert RoomTypes to lowercase keys and back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GalaSoft.MvvmLight;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api.Response;

namespace LormeBex.Core.ViewModel.Rooms
{
    public class Room : ViewModelBase, ITabItem
    {
        private double _actualTemperature;
        private double _targetTemperature;
        private double _nightTemperature;
        private double _holidayTemperature;
        private RoomTypes _roomType;


        /// <summary>
        /// Nullable, so besides true and false it can also be unset; only code in this assembly can
        /// change it.
        /// </summary>
        private bool? _isDragged;
        private string _name;
        private string _floorName;
        private string _coolingModeValue;
        private string _coolingStateValue;
        private string _hasCoolingModeValue;
        private Dictionary<DayOfWeek, TimeProgramDayValue> _timePrograms;
        private bool _disableTimeProgramButton;

        public long RoomId { get; set; }

        public double ActualTemperature
        {
            get => _actualTemperature;
            set
            {
                Set(ref _actualTemperature, value);
                // ActualTemperatureText is computed from this value, so its change is raised here
                // as well.
                RaisePropertyChanged("ActualTemperatureText");
            }
        }

        public double TargetTemperature
        {
            get => _targetTemperature;
            set
            {
                Set(ref _targetTemperature, value);
                RaisePropertyChanged("TargetTemperatureText");
            }
        }

        public double NightTemperature
        {
            get => _nightTemperature;
            set
            {
                Set(ref _nightTemperature, value);
                RaisePropertyChanged("NightTemperatureText");
            }
        }

        public double HolidayTemperature
        {
            get => _holidayTemperature;
            set
            {
                Set(ref _holidayTemperature, value);
                RaisePropertyChanged("HolidayTemperatureText");
            }
        }

        /// <summary>
        /// The invariant culture makes the separator a dot on every locale; for example 21 gives
        /// "21.0" before WithCelsiusSymbol is applied.
        /// </summary>
        public string NightTemperatureText => NightTemperature.ToString("0.0", CultureInfo.InvariantCulture).WithCelsiusSymbol();
        public string HolidayTemperatureText => HolidayTemperature.ToString("0.0", CultureInfo.InvariantCulture).WithCelsiusSymbol();

        public string ActualTemperatureText => ActualTemperature.ToString("0.0", CultureInfo.InvariantCulture).WithCelsiusSymbol();

        public string TargetTemperatureText => TargetTemperature.ToString("0.0", CultureInfo.InvariantCulture).WithCelsiusSymbol();

        public RoomTypes RoomType
        {
            get => _roomType;
            set => Set(ref _roomType, value);
        }

        public CoolingStates CoolingState
        {
            get
            {
                // Code "0" means Auto and "1" means Off; any other value, null included, gives
                // Unknown.
                switch (CoolingStateValue)
                {
                    case "0":
                        return CoolingStates.Auto;
                    case "1":
                        return CoolingStates.Off;
                    default:
                        return CoolingStates.Unknown;
                }
            }
        }

        public RoomStatus Status
        {
            get
            {
                // Decodes CoolingModeValue: "0" standby, "1" heating, "2" cooling, anything else
                // or null Unknown.
                switch (CoolingModeValue)
                {
                    case "0":
                        return RoomStatus.StandBy;
                    case "1":
                        return RoomStatus.Heating;
                    case "2":
                        return RoomStatus.Cooling;
                    default:
                        return RoomStatus.Unknown;
                }
            }
        }
        public HasCoolingStatuses HasCoolingStatus
        {
            get
            {
                // Decodes HasCoolingModeValue: "0" heating only, "1" cooling only, "2" both,
                // anything else Unknown.
                switch (HasCoolingModeValue)
                {
                    case "0":
                        return HasCoolingStatuses.HeatingOnly;
                    case "1":
                        return HasCoolingStatuses.CoolingOnly;
                    case "2":
                        return HasCoolingStatuses.CoolingAndHeating;
                    default:
                        return HasCoolingStatuses.Unknown;
                }
            }
        }

        public bool? IsDragged { get => _isDragged; internal set => Set(ref _isDragged, value); }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public string FloorName
        {
            get => _floorName;
            set => Set(ref _floorName, value);
        }

        public string CoolingModeValue
        {
            get => _coolingModeValue;
            set
            {
                Set(ref _coolingModeValue, value);
                // Status is decoded from this value, so listeners to Status are told here.
                RaisePropertyChanged("Status");
            }
        }

        public string CoolingStateValue
        {
            get => _coolingStateValue;
            set
            {
                Set(ref _coolingStateValue, value);
                RaisePropertyChanged("CoolingState");
            }
        }

        public string HasCoolingModeValue
        {
            get => _hasCoolingModeValue;
            set
            {
                Set(ref _hasCoolingModeValue, value);
                // ShowCoolingMode depends on the status decoded from this code, so its change is
                // raised with it.
                RaisePropertyChanged("ShowCoolingMode");
            }
        }

        public bool ShowCoolingMode
        {
            get
            {
                // True for codes "1" and "2", meaning the room can cool; heating-only rooms and
                // unknown codes hide the cooling mode.
                return HasCoolingStatus == HasCoolingStatuses.CoolingOnly || HasCoolingStatus == HasCoolingStatuses.CoolingAndHeating;
            }
        }

        public string DeviceId { get; set; }

        public int BuildingId { get; set; }

        public Dictionary<DayOfWeek, TimeProgramDayValue> TimePrograms
        {
            get => _timePrograms;
            set
            {
                // The dictionary is stored without a change notification of its own; setting it to
                // null disables the time program button.
                _timePrograms = value;
                DisableTimeProgramButton = _timePrograms == null;
            }
        }

        public bool DisableTimeProgramButton
        {
            get => _disableTimeProgramButton;
            set => Set(ref _disableTimeProgramButton, value);
        }

        /// <summary>
        /// Name and TimePrograms go through their setters and raise changes. The temperatures, the
        /// three codes and the room type are written to fields, so their properties and texts send
        /// no notification. DeviceId is also copied, while RoomId, BuildingId, FloorName and
        /// IsDragged keep their current values.
        /// </summary>
        public void Copy(Room other)
        {
            Name = other.Name;
            _actualTemperature = other.ActualTemperature;
            _targetTemperature = other.TargetTemperature;
            _nightTemperature = other.NightTemperature;
            _holidayTemperature = other.HolidayTemperature;
            _coolingModeValue = other.CoolingModeValue;
            _coolingStateValue = other.CoolingStateValue;
            _hasCoolingModeValue = other.HasCoolingModeValue;
            _roomType = other.RoomType;
            DeviceId = other.DeviceId;
            TimePrograms = other.TimePrograms;
        }

        /// <summary>
        /// Unknown is the first member, so default(RoomTypes) and an unparsed key both give
        /// Unknown.
        /// </summary>
        public enum RoomTypes
        {
            Unknown,
            Bathroom,
            Bedroom,
            Garage,
            HobbyRoom,
            Library,
            LivingRoom,
            WashRoom,
            WineCellar,
            Work
        }

        /// <summary>
        /// Here Unknown is last, so default(RoomStatus) is StandBy; Status itself returns Unknown
        /// for unrecognized codes.
        /// </summary>
        public enum RoomStatus
        {
            StandBy,
            Heating,
            Cooling,
            Unknown
        }

        public enum CoolingStates
        {
            Auto,
            Off,
            Unknown
        }

        public enum HasCoolingStatuses
        {
            HeatingOnly,
            CoolingOnly,
            CoolingAndHeating,
            Unknown
        }
    }

    public static class RoomExtensions
    {
        /// <summary>
        /// Each known type maps to a lowercase key; Unknown and any undefined value give an empty
        /// string. For every member, passing this output to StringToRoomType gives the same member
        /// back.
        /// </summary>
        public static string RoomTypeToString(this Room.RoomTypes self)
        {
            switch (self)
            {
                case Room.RoomTypes.Bathroom:
                    return "bathroom";
                case Room.RoomTypes.Bedroom:
                    return "bedroom";
                case Room.RoomTypes.Garage:
                    return "garage";
                case Room.RoomTypes.HobbyRoom:
                    return "hobbyroom";
                case Room.RoomTypes.Library:
                    return "library";
                case Room.RoomTypes.LivingRoom:
                    return "livingroom";
                case Room.RoomTypes.WashRoom:
                    return "washroom";
                case Room.RoomTypes.WineCellar:
                    return "winecellar";
                case Room.RoomTypes.Work:
                    return "work";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Exact, case-sensitive match: "bedroom" gives Bedroom, but "Bedroom", null or an empty
        /// string give Unknown.
        /// </summary>
        public static Room.RoomTypes StringToRoomType(string description) {
            switch (description)
            {
                case "bathroom":
                    return Room.RoomTypes.Bathroom;
                case "bedroom":
                    return Room.RoomTypes.Bedroom;
                case "garage":
                    return Room.RoomTypes.Garage;
                case "hobbyroom":
                    return Room.RoomTypes.HobbyRoom;
                case "library":
                    return Room.RoomTypes.Library;
                case "livingroom":
                    return Room.RoomTypes.LivingRoom;
                case "washroom":
                    return Room.RoomTypes.WashRoom;
                case "winecellar":
                    return Room.RoomTypes.WineCellar;
                case "work":
                    return Room.RoomTypes.Work;
                default:
                    return Room.RoomTypes.Unknown;
            }
        }
    }
}
