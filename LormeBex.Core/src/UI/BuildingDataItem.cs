/*
 * Holds the display data for one building and its heating loops, and decides whether holiday
 * planning should be offered. Each HeatingLoopItem turns raw values such as the status id, the
 * operating mode and the absence dates into bindable text and flags. When a source value changes,
 * it raises change notifications for the properties derived from it. ShouldShowHolidayPlanning
 * requires this building to be in normal mode and uses GetBuildingsForHolidayPlanning to find
 * other buildings already in reduced mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using LormeBex.Core.Common;
using LormeBex.Core.Model;
using static LormeBex.Core.Service.Api.Response.Device;
using L = LormeBex.Core.Localization.Strings;

namespace LormeBex.Core.UI
{
    public class BuildingDataItem : ViewModelBase
    {
        public int Id { get; set; }
        public string DeviceId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int SelectedHeatingLoopIndex { get; set; }
        public bool HasError { get; set; }
        public bool HasContract { get; set; }
        public bool HasMultipleLoops => HeatingLoops.Count > 1;

        /// <summary>
        /// Plain list indexing: an index outside HeatingLoops throws ArgumentOutOfRangeException,
        /// and so does the default 0 on an empty list.
        /// </summary>
        public HeatingLoopItem GetSelectedHeatingLoop() => HeatingLoops[SelectedHeatingLoopIndex];

        /// <summary>
        /// True only when this building has no legacy SmartGuard loop, no error and every loop in
        /// NORMAL mode, and at least one other building qualifies under
        /// GetBuildingsForHolidayPlanning. Example: building 1 has all loops NORMAL and building 2
        /// has all loops REDUCED with no error, so the result for building 1 is true. A building
        /// with no loops passes both All checks, so it counts as normal here and as reduced for the
        /// others.
        /// </summary>
        public bool ShouldShowHolidayPlanning(IEnumerable<BuildingDataItem> buildingDataItems)
        {
            if (HeatingLoops.Any(a => a.IsLegacySmartGuardDevice))
            {
                return false;
            }

            if (HasError)
            {
                return false;
            }

            if (!HeatingLoops.All(a => a.OperatingMode == OperatingMode.NORMAL))
            {
                return false;
            }

            // Filtering by Id keeps this building out of the candidates even though it is in the
            // list.
            return buildingDataItems.Where(a => a.Id != Id).GetBuildingsForHolidayPlanning().Any();
        }

        public List<HeatingLoopItem> HeatingLoops { get; set; } = new List<HeatingLoopItem>();

        public class HeatingLoopItem : ViewModelBase
        {
            /// <summary>
            /// Joins the two dates as culture-specific short dates with " - " while a plan is
            /// active. Both dates must be set at that point, because .Value throws on null.
            /// </summary>
            public string HolidayPlanningText
            {
                get
                {
                    if (IsHolidayPlanActive)
                    {
                        return StartDate.Value.ToShortDateString() + " - " + EndDate.Value.ToShortDateString();
                    }
                    return string.Empty;
                }
            }

            /// <summary>
            /// defines if the current heating loop is a legacy SmartGuard.
            /// SmartGuard is the old naming of SmartControllerX.
            /// "legacy" since it does not support the latest API ("RoomInfo")
            /// </summary>
            public bool IsLegacySmartGuardDevice { get; set; }
            // defines if the current heating loop is a smart comfort device
            public bool IsSmartComfort { get; set; }
            public int SensorTypeId { get; set; }
            DeviceStatus status;
            public DeviceStatus Status
            {
                get => status;
                set => Set(ref status, value);
            }

            public string Title { get; set; }

            /// <summary>
            /// Legacy SmartGuard loops show the end date. Other loops show the end date only when
            /// the absence starts today; for a later start they show the day before it, e.g. a
            /// start on the 10th gives the 9th. When a date that a path needs is missing, the
            /// result is an empty string.
            /// </summary>
            public string DayOfReturn
            {
                get
                {
                    if (IsLegacySmartGuardDevice)
                    {
                        if (EndDate != null)
                        {
                            return EndDate.Value.GetFormatedDateLabel();
                        }
                        return string.Empty;
                    }

                    if (StartDate == null)
                    {
                        return string.Empty;
                    }

                    if (StartDate.Value.Date == DateTime.Today)
                    {
                        if (EndDate != null)
                        {
                            return EndDate.Value.GetFormatedDateLabel();
                        }
                        return string.Empty;
                    }

                    return StartDate.Value.AddDays(-1).GetFormatedDateLabel();
                }
            }

            public HeatingLoopOperationMode? ManualOperationMode { get; set; }

            OperatingMode operatingMode = OperatingMode.NORMAL;
            /// <summary>
            /// Occurs when heating loop is absent.
            /// Every Device have different Programming of this concept.
            /// See the following explanation between device types to understand the differences between each other
            /// Smart@Comfort: setpoint_unoccupied
            /// optiControl HR-20: program 1&2
            /// optiControl RTR: day&night offset
            /// SmartControllerX: vacation time
            /// </summary>
            public OperatingMode OperatingMode
            {
                get => operatingMode;
                set
                {
                    // Set returns false when the value is unchanged; the event is raised anyway,
                    // so bindings refresh even when the same value is assigned again.
                    if (!Set(ref operatingMode, value))
                        RaisePropertyChanged(nameof(OperatingMode));
                }
            }

            public string Name { get; set; }
            public string UniqueId { get; set; }

            public string HeatingLoopStatus
            {
                get
                {
                    // Unknown or null ids map to an empty string, not null.
                    switch (HeatingLoopStatusId)
                    {
                        case "0": // standby (cooling/heating function of heating circuit is off, frost protection is active)
                            return L.HeatingLoopStatusStandby;
                        case "1": // heating
                            return L.HeatingLoopStatusHeating;
                        case "2": // cooling
                            return L.HeatingLoopStatusCooling;
                        case "3": // warm water (heating and cooling function of heating circuit is off, underfloor heating pump is active)
                            return L.HeatingLoopStatusWarmWater;
                        default:
                            return string.Empty;
                    }
                }
            }

            /// <summary>
            /// False for Smart@Comfort and legacy SmartGuard loops. Otherwise it is true only when
            /// StatusText equals the localized heating, cooling or standby text, so a warm water or
            /// unknown status hides the button.
            /// </summary>
            public bool ShouldShowInfoButton
            {
                get
                {
                    if (IsSmartComfort) return false;

                    if (IsLegacySmartGuardDevice)
                    {
                        return false;
                    }

                    return SmartAutoEnabled ? StatusText == L.HeatingLoopStatusCooling || StatusText == L.HeatingLoopStatusHeating || StatusText == L.HeatingLoopStatusStandby : StatusText == L.HeatingLoopStatusHeating || StatusText == L.HeatingLoopStatusCooling || StatusText == L.HeatingLoopStatusStandby;
                }
            }

            /// <summary>
            /// Falls back to an empty string when the status is null; the fixed text is used only
            /// when Name and HeatingLoopStatus are both null.
            /// </summary>
            public string StatusText => Name == null && HeatingLoopStatus == null ? "Heizen" : HeatingLoopStatus ?? "";
            bool _smartAutoEnabled;
            public bool SmartAutoEnabled
            {
                get => _smartAutoEnabled;
                set => Set(ref _smartAutoEnabled, value);
            }

            public string AbsentTemperature { get; set; }
            public string NormalTemperature { get; set; }

            DateTime? startDate;
            /// <summary>
            /// Setting either date notifies DayOfReturn, which is derived from both dates. The date
            /// properties themselves raise no event, and neither does HolidayPlanningText.
            /// </summary>
            public DateTime? StartDate
            {
                get => startDate;
                set
                {
                    startDate = value;
                    RaisePropertyChanged(nameof(DayOfReturn));
                }
            }

            DateTime? endDate;
            public DateTime? EndDate
            {
                get => endDate;
                set
                {
                    endDate = value;
                    RaisePropertyChanged(nameof(DayOfReturn));
                }
            }
            public string HeatingLoopStatusId { get; set; }
            /// <summary>
            /// Starts at Int32.MinValue rather than 0 until it is assigned.
            /// </summary>
            public int OperationModeScheduledActionId { get; set; } = Int32.MinValue;

            bool _shouldShowHolidayPlanningButton;
            public bool ShouldShowHolidayPlanningButton
            {
                get => _shouldShowHolidayPlanningButton;
                set => Set(ref _shouldShowHolidayPlanningButton, value);
            }

            private HeatingLoopItem() { }

            public HeatingLoopItem(int buildingId)
            {
                BuildingId = buildingId;
            }

            bool _isHolidayPlanActive;
            public bool IsHolidayPlanActive
            {
                get => _isHolidayPlanActive;
                // Notifies HolidayPlanningText on every assignment, even when Set finds the value
                // unchanged.
                set
                {
                    Set(ref _isHolidayPlanActive, value);
                    RaisePropertyChanged(nameof(HolidayPlanningText));
                }
            }

            bool _isSmartGuard;
            public bool IsSmartGuard
            {
                get => _isSmartGuard;
                set => Set(ref _isSmartGuard, value);
            }

            public int BuildingId { get; set; }
        }
    }

    public static class BuildingDataItemExtensions
    {
        /// <summary>
        /// Lazy filter: a building qualifies when it has no legacy SmartGuard loop, no error and
        /// every loop in REDUCED mode, so a building with no loops also qualifies.
        /// </summary>
        public static IEnumerable<BuildingDataItem> GetBuildingsForHolidayPlanning(this IEnumerable<BuildingDataItem> self)
        {
            return self.Where(building => !building.HeatingLoops.Any(a => a.IsLegacySmartGuardDevice)
                && !building.HasError
                && building.HeatingLoops.All(a => a.OperatingMode == OperatingMode.REDUCED));
        }
    }
}
