/*
 * Wraps one device record from the API and turns its raw string datapoints into typed values the
 * app can read and change. Most properties read a field of LatestDataPoints and write back only
 * when that datapoint exists, so a setter on a missing datapoint does nothing. Start and end dates
 * come from pending entries in ScheduledActions or from Unix-second datapoints. OperatingMode
 * passes these dates to GetOperatingModeFromDates, but for sensor types listed in
 * Constants.LegacySmartGuardDevices it reads a mode code through GetLegacyOperatingMode instead.
 * Status ranks the warning and error flags above any non-normal operating mode, and several
 * getters compare against the current clock, so results can change between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text.Json.Serialization;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Model;
using LormeBex.Core.Common.Extensions;
using LormeBex.Core.Common;

namespace LormeBex.Core.Service.Api.Response
{
    public class Device
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }
        [JsonPropertyName("sensorTypeId")]
        public int SensorTypeId { get; set; }
        [JsonPropertyName("uniqueId")]
        public string UniqueId { get; set; }
        [JsonPropertyName("instanceName")]
        public string InstanceName { get; set; }
        [JsonPropertyName("latestDataPoints")]
        public LatestDatapointList LatestDataPoints { get; set; }
        [JsonPropertyName("scheduledActions")]
        public List<ScheduledAction> ScheduledActions { get; set; }
        [JsonPropertyName("configKey")]
        public string ConfigKey { get; set; }
        [JsonPropertyName("contract")]
        public bool HasContract { get; set; }
        [JsonPropertyName("parentInstanceId")]
        public string ParentInstanceId { get; set; }

        [JsonIgnore]
        public bool NightSetbackEnabled
        {
            // Reads RequestedOrActualValue and accepts both "1" and "true"; a missing datapoint or
            // null value reads as false.
            get => LatestDataPoints.NightSetbackEnabled?.RequestedOrActualValue?.Equals("1") == true 
                    || LatestDataPoints.NightSetbackEnabled?.RequestedOrActualValue?.Equals("true") == true;

            set
            {
                if (LatestDataPoints.NightSetbackEnabled != null)
                {
                    // Always writes "true"/"false", never "1"/"0", so a round trip can change the
                    // stored form while the getter still reads it the same. The requested value is
                    // written too, since the getter prefers it.
                    LatestDataPoints.NightSetbackEnabled.Value = LatestDataPoints.NightSetbackEnabled.RequestedValue =
                        value ?
                             "true" 
                           : "false";
                }
            }
        }

        /// <summary>
        /// The numeric members are not the stored codes: the ManualOperationMode setter stores "0"
        /// for Auto, "5" for Cooling, "4" for Heating and "3" for StandBy.
        /// </summary>
        public enum HeatingLoopOperationMode
        {
            Auto = 0,
            Cooling = 1,
            Heating = 2,
            StandBy = 3
        }

        [JsonIgnore]
        public HeatingLoopOperationMode ManualOperationMode
        {
            get
            {
                // A missing datapoint or null value reads as StandBy, the same result as an
                // unrecognized code.
                if (LatestDataPoints.ManualOperationMode?.Value == null) { return HeatingLoopOperationMode.StandBy; }

                // The codes "0", "1" and "2" and the names Auto, Normal and Reduced all collapse
                // to Auto, so writing Auto back stores "0" even if "1" or "2" was read. The
                // comparisons are exact and case-sensitive.
                if (LatestDataPoints.ManualOperationMode.Value.Equals("0") || LatestDataPoints.ManualOperationMode.Value.Equals("1") || LatestDataPoints.ManualOperationMode.Value.Equals("2") ||
                   LatestDataPoints.ManualOperationMode.Value.Equals("Auto") || LatestDataPoints.ManualOperationMode.Value.Equals("Normal") || LatestDataPoints.ManualOperationMode.Value.Equals("Reduced"))
                    { return HeatingLoopOperationMode.Auto; }

                else if (LatestDataPoints.ManualOperationMode.Value.Equals("3") || LatestDataPoints.ManualOperationMode.Value.Equals("Standby"))
                    {return HeatingLoopOperationMode.StandBy; }

                else if (LatestDataPoints.ManualOperationMode.Value.Equals("4") || LatestDataPoints.ManualOperationMode.Value.Equals("Heating"))
                    { return HeatingLoopOperationMode.Heating; }

                else if (LatestDataPoints.ManualOperationMode.Value.Equals("5") || LatestDataPoints.ManualOperationMode.Value.Equals("Cooling"))
                    { return HeatingLoopOperationMode.Cooling; }

                else  { return HeatingLoopOperationMode.StandBy; }
            }
            set
            {
                if (LatestDataPoints.ManualOperationMode != null)
                {
                    // Writes only Value, not RequestedValue. Each case stores a numeric code that
                    // the getter also accepts; for example, Heating stores "4", which reads back
                    // as Heating.
                    switch (value)
                    {
                        case HeatingLoopOperationMode.Auto:
                            LatestDataPoints.ManualOperationMode.Value = "0"; break;
                        case HeatingLoopOperationMode.Cooling:
                            LatestDataPoints.ManualOperationMode.Value = "5"; break;
                        case HeatingLoopOperationMode.Heating:
                            LatestDataPoints.ManualOperationMode.Value = "4"; break;
                        case HeatingLoopOperationMode.StandBy:
                            LatestDataPoints.ManualOperationMode.Value = "3"; break;
                    }
                    
                }
            }
        }

        [JsonIgnore]
        public bool SmartGridEnabled
        {
            // Only the exact string "1" counts as enabled.
            get => LatestDataPoints.SmartGridEnabled?.Value?.Equals("1") == true;
        }

        [JsonIgnore]
        public bool IsCoolingModeAvailable
        {
            // True when the value exists and is anything but "0". A missing datapoint or null
            // value gives null == false, which is false.
            get => LatestDataPoints.CoolingMode?.Value?.Equals("0") == false;
        }

        [JsonIgnore]
        public string SmartGridMode
        {
            get => LatestDataPoints.SmartGridMode?.Value;
        }

        [JsonIgnore]
        public string CurrentSetTemperature
        {
            get => LatestDataPoints.CurrentSetTemperature?.Value;
            set
            {
                if (LatestDataPoints.CurrentSetTemperature != null)
                {
                    LatestDataPoints.CurrentSetTemperature.Value = value;
                }
            }
        }

        [JsonIgnore]
        public float CurrentSetTemperatureValue
        {
            get
            {
                // Parses with the invariant culture, so "21.5" gives 21.5 whatever the device
                // locale; null, empty or unparsable text yields 0.
                var parsed = float.TryParse(CurrentSetTemperature,
                          NumberStyles.Any,
                          CultureInfo.InvariantCulture.NumberFormat, out var value);
                return parsed ? value : default;
            }
            // Formats with the invariant culture, so 21.5f is stored as "21.5". The write goes
            // through CurrentSetTemperature, which ignores it if the datapoint is missing.
            set => CurrentSetTemperature = ((value).ToString(CultureInfo.InvariantCulture));

        }

        [JsonIgnore]
        public string CurrentSetTemperatureOffset
        {
            get => LatestDataPoints.CurrentSetTemperatureOffset?.Value;
            set
            {
                if (LatestDataPoints.CurrentSetTemperatureOffset != null)
                {
                    LatestDataPoints.CurrentSetTemperatureOffset.Value = value;
                }
            }
        }

        [JsonIgnore]
        public float CurrentSetTemperatureOffsetValue
        {
            get
            {
                // Same invariant parse and fallback to 0 as CurrentSetTemperatureValue.
                var parsed = float.TryParse(CurrentSetTemperatureOffset,
                                   NumberStyles.Any,
                                   CultureInfo.InvariantCulture.NumberFormat, out var value);
                return parsed ? value : default;
            }
            // Same invariant formatting as CurrentSetTemperatureValue; it is dropped when the
            // offset datapoint is missing.
            set => CurrentSetTemperatureOffset = ((value).ToString(CultureInfo.InvariantCulture));
        }

        [JsonIgnore]
        public string ReducedHolidayTemperature
        { 
            // Reads RequestedOrActualValue. The setter writes both Value and RequestedValue, so a
            // value that is written is the one read back.
            get => LatestDataPoints.ReducedHolidayTemperature?.RequestedOrActualValue;
            set
            {
                if (LatestDataPoints.ReducedHolidayTemperature != null)
                {
                    LatestDataPoints.ReducedHolidayTemperature.Value = LatestDataPoints.ReducedHolidayTemperature.RequestedValue = value;
                }
            }
        }

        [JsonIgnore]
        public string ReducedNightTemperature
        {
            // Same requested-or-actual read and two-field write as ReducedHolidayTemperature.
            get => LatestDataPoints.ReducedNightTemperature?.RequestedOrActualValue;
            set
            {
                if (LatestDataPoints.ReducedNightTemperature != null)
                {
                    LatestDataPoints.ReducedNightTemperature.Value = LatestDataPoints.ReducedNightTemperature.RequestedValue = value;
                }
            }
        }

        /// <summary>
        /// Heating loops read the SmartGuard holiday start datapoint and every other device reads
        /// the SmartComfort one; the chosen datapoint is dereferenced without a null check.
        /// </summary>
        [JsonIgnore]
        public string StartDateDatapointValue => (IsHeatingLoop ?
        LatestDataPoints.SmartGuardHolidayStartDate : LatestDataPoints.SmartComfortHolidayStartDate)
            .RequestedOrActualValue;
        /// <summary>
        /// Mirrors StartDateDatapointValue with the holiday end datapoints.
        /// </summary>
        [JsonIgnore]
        public string EndDateDatapointValue => (IsHeatingLoop ?
        LatestDataPoints.SmartGuardHolidayEndDate : LatestDataPoints.SmartComfortHolidayEndDate)
            .RequestedOrActualValue;

        [JsonIgnore]
        public string StatusDatapointValue => LatestDataPoints.HeatingLoopStatus?.Value;

        [JsonIgnore]
        public DateTime? StartDate
        {
            get
            {

                // A pending start action takes precedence over the datapoint. The exception is
                // when both start and end datapoints are empty or "0": that marks the holiday as
                // cleared and yields null even though the action still exists.
                if (StartDateScheduledAction?.ExecutionDateTime != null)
                {
                    var startDateDatapointValueIsEmptyOrZero = StartDateDatapointValue.IsNullOrEmpty() || StartDateDatapointValue == "0";
                    var endDateDatapointValueIsEmptyOrZero = EndDateDatapointValue.IsNullOrEmpty() || EndDateDatapointValue == "0";
                    var startEndAreCleared = startDateDatapointValueIsEmptyOrZero && endDateDatapointValueIsEmptyOrZero;
                    return startEndAreCleared ? null : StartDateScheduledAction?.ExecutionDateTime;
                }

                var value = StartDateDatapointValue;
                // Otherwise the datapoint holds Unix seconds. "0", empty or non-numeric text gives
                // null, and a number goes through ParseUnixTimestamp.
                return value.IsNullOrEmpty() || value == "0" ? (DateTime?)null : long.TryParse(value, out var unixTimeSeconds) ? unixTimeSeconds.ParseUnixTimestamp() : (DateTime?)null;
            }
        }

        [JsonIgnore]
        public DateTime? EndDate
        {
            get
            {
                // Legacy devices take the end from the last pending operating-mode action; with no
                // such action the result is null.
                if (IsLegacySmartGuardDevice)
                {
                    if (LegacyScheduledOperatingModeAction != null)
                    {
                        return LegacyScheduledOperatingModeAction.ExecutionDateTime;
                    }
                }
                else
                {
                    // Newer devices ignore scheduled actions here and read the end datapoint.
                    // "2147483647" is treated like "0", as no end date, so a set start then
                    // reaches GetOperatingModeFromDates as a permanent reduction.
                    var value = EndDateDatapointValue;
                    if (
                        value.IsNullOrEmpty() || value == "0" || value == int.MaxValue.ToString()   //max int32 supported by current cloud version
                        )
                    {
                        return null;
                    }
                    return long.TryParse(value, out var unixTimeSeconds) ? unixTimeSeconds.ParseUnixTimestamp() : (DateTime?)null;
                }
                return null;
            }
        }

        /// <summary>
        /// Not derived from datapoints; Status checks it only after HasWarning.
        /// </summary>
        public bool HasError
        {
            get;
            set;
        }

        public bool HasWarning
        {
            get;
            set;
        }

        [JsonIgnore]
        public bool IsInactive
        {
            // Only the exact value "0" marks a loop inactive; a missing datapoint counts as
            // active.
            get => LatestDataPoints.HeatingLoopIsActive?.Value == "0";
        }

        [JsonIgnore]
        public OperatingMode OperatingMode
        {
            get
            {
                if (IsLegacySmartGuardDevice)
                {
                    return GetLegacyOperatingMode(LatestDataPoints.LegacyOperatingMode, SensorTypeId);
                }
                else
                {
                    // Absent dates become 0, the unset marker that GetOperatingModeFromDates tests
                    // for. StartDate already folds in a pending start action, whose time is also
                    // passed separately.
                    DateTime? executionDateTime = StartDateScheduledAction?.ExecutionDateTime;
                    ulong start = StartDate.HasValue ? StartDate.Value.ToUnixSeconds() : 0;
                    ulong end = EndDate.HasValue ? EndDate.Value.ToUnixSeconds() : 0;

                    return GetOperatingModeFromDates(executionDateTime, start, end);
                }
            }
        }

        [JsonIgnore]
        public DeviceStatus Status
        {
            get
            {
                // The order sets priority: a device with both flags reports Warning, and either
                // flag outranks any timer state.
                if (HasWarning)
                {
                    return DeviceStatus.Warning;
                }
                else if (HasError)
                {
                    return DeviceStatus.Error;
                }
                else if (OperatingMode != OperatingMode.NORMAL)
                {
                    return DeviceStatus.TimerActive;
                }
                else
                {
                    return DeviceStatus.Ok;
                }
            }
        }

        [JsonIgnore]
        public bool IsLegacySmartGuardDevice => Constants.LegacySmartGuardDevices.Contains(SensorTypeId);

        [JsonIgnore]
        public bool IsSmartGuard => Constants.SmartGuardSensorTypeIds.Contains(SensorTypeId);
        [JsonIgnore]
        public bool IsHeatingLoop => ConfigKey == "heatingLoop";
        [JsonIgnore]
        public bool IsSmartComfort => SensorTypeId == Constants.SmartComfortSensorTypeId;
        public bool IsRoomSensor => SensorTypeId == Constants.RoomSensorTypeId;
        public bool IsHeater => ConfigKey == "heater";

        /// <summary>
        /// FindLast returns the last matching entry in list order, not the one with the latest
        /// time. Only actions still in the future count, so the result changes as the clock passes
        /// them.
        /// </summary>
        [JsonIgnore]
        public ScheduledAction LegacyScheduledOperatingModeAction => ScheduledActions?.FindLast(item => item.ExecutionDateTime > DateTimeOffset.Now && ((item.ActionName == "Operating Mode") || item.IsLegacyOperatingMode));

        [JsonIgnore]
        public ScheduledAction StartDateScheduledAction
        {
            get
            {
                // The data point id depends on IsHeatingLoop. As in the legacy lookup, only future
                // actions count and the last match in list order wins.
                var datapointId = IsHeatingLoop ? "5226" : "2401";
                return ScheduledActions?.FindLast(
                            item => item.ExecutionDateTime > DateTimeOffset.Now && item.DataPointId == datapointId);
            }
        }


        [JsonIgnore]
        public ScheduledAction EndDateScheduledAction
        {
            get
            {
                // Same lookup as StartDateScheduledAction, using the end data point ids.
                var datapointId = IsHeatingLoop ? "5227" : "2402";
                return ScheduledActions?.FindLast(
                            item => item.ExecutionDateTime > DateTimeOffset.Now && item.DataPointId == datapointId);
            }
        }

        ///<summary>
        ///Determines OperatingMode for older Devices (<see cref="Constants.LegacySmartGuardDevices"/>). 
        ///Reads Operating Mode datapoint and converts values to <see cref= "OperatingMode"/> enum.
        /// </summary>
        private OperatingMode GetLegacyOperatingMode(LatestDataPoint operatingModeData, int sensorTypeId)
        {
            // A missing datapoint reads as NORMAL before anything else is checked.
            if (operatingModeData == null)
            {
                return OperatingMode.NORMAL;
            }
            // Any pending legacy operating-mode action forces REDUCED, whatever code is stored.
            if (
                LegacyScheduledOperatingModeAction != null
            )
            {
                return OperatingMode.REDUCED;
            }

            /// Values from <see cref = "Model.OperatingMode"/> are not used, since Values of different devices may differ!
            Dictionary<int, Dictionary<string, OperatingMode>> operatingModeMap = new Dictionary<int, Dictionary<string, OperatingMode>>
            {
                { 1002, new Dictionary<string, OperatingMode>{ {"2",OperatingMode.NORMAL },{"0",OperatingMode.REDUCED } } },    //Smart guard room regulator
                { 1004 ,new Dictionary<string,OperatingMode>{ {"2",OperatingMode.NORMAL },{"0",OperatingMode.REDUCED } } },     //Smart guard capillary
                { 1003,new Dictionary<string,OperatingMode>{ {"19",OperatingMode.NORMAL },{"15",OperatingMode.REDUCED } } }     //Smart guard intelligent
            };

            // For mapped sensor types an unknown or missing code yields default(OperatingMode) from
            // TryGetValue rather than falling through to enum parsing.
            if (operatingModeMap.ContainsKey(sensorTypeId))
            {
                Dictionary<string, OperatingMode> modeMap = operatingModeMap[sensorTypeId];
                var requestedValue = operatingModeData.RequestedValue;
                // The requested code wins when it has non-whitespace text, with no fallback to
                // Value if it is not in the map. Example: sensor 1003 with requested "15" gives
                // REDUCED, and with no request but Value "19" gives NORMAL.
                if (!requestedValue.IsNullOrWhiteSpace())
                {
                    modeMap.TryGetValue(requestedValue, out var result);
                    return result;
                }
                // A null Value is replaced by the empty string because Dictionary throws on a null
                // key; the empty string matches no entry.
                modeMap.TryGetValue(operatingModeData.Value ?? string.Empty, out var result2);

                return result2;
            }

            // Other sensor types parse the code as an enum name or number, requested value first.
            // Enum.TryParse accepts any integer string even if no member has that value, and text
            // that parses neither way gives REDUCED.
            if (Enum.TryParse<OperatingMode>(operatingModeData?.RequestedValue, out var parsedRequestedValue))
            {
                return parsedRequestedValue;
            }
            if (Enum.TryParse<OperatingMode>(operatingModeData?.Value, out var parsedActualValue))
            {
                return parsedActualValue;
            }
            return OperatingMode.REDUCED;
        }

        ///<summary>
        ///Determines OperatingMode for newer devices (all devices not included in <see cref="Constants.LegacySmartGuardDevices"/>).
        /// </summary>
        private static LormeBex.Core.Model.OperatingMode GetOperatingModeFromDates(DateTime? executionDateTime, ulong start, ulong end)
        {

            // The current time as Unix seconds, compared against start and end.
            ulong timestampNow = DateTime.UtcNow.ToUnixSeconds();

            // normal comfort mode view
            if (start != 0 && end == 0)
            {
                // this means Permanent Reduced Comfort
                return LormeBex.Core.Model.OperatingMode.REDUCED;
            }

            if (start == 0 && end == 0)
            {
                return LormeBex.Core.Model.OperatingMode.NORMAL;
            }

            if (start != 0 && end != 0)
            {
                // The window includes start and excludes end: with start 1000 and end 2000, a time
                // of 1500 gives REDUCED and 2000 gives NORMAL. A pending start action lies in the
                // future, so the window test fails for it and executionDateTime.HasValue reports
                // REDUCED ahead of time.
                if ((timestampNow >= start && timestampNow < end) || executionDateTime.HasValue)
                {
                    return LormeBex.Core.Model.OperatingMode.REDUCED;
                }
                else
                {
                    return LormeBex.Core.Model.OperatingMode.NORMAL;
                }
            }

            // Reached only when start is 0 but end is set, which reads as NORMAL.
            return LormeBex.Core.Model.OperatingMode.NORMAL;
        }
    }
}
