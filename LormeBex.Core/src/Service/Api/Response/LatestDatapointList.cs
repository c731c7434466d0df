/*
 * Wraps a list of data point readings from the API and gives names to fixed data point id strings.
 * Each named property runs List.Find over the whole list on every read, so it returns the first
 * matching element, or null when the id is absent. The time program properties pair two ids per
 * weekday, taken from Constants, and build a new dictionary on every access. LatestDataPoint maps
 * the id, value and requested value JSON fields, and it offers a value that prefers the requested
 * one.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using LormeBex.Core.Common;

namespace LormeBex.Core.Service.Api.Response
{
    /// <summary>
    /// Groups the two readings for one weekday, and either one stays null when its id is not in the
    /// list.
    /// </summary>
    public class TimeProgramDayValue
    {
        public LatestDataPoint FirstHalfOfDay { get; set; }
        public LatestDataPoint LastHalfOfDay { get; set; }
    }

    public class LatestDatapointList : List<LatestDataPoint>
    {
        /// <summary>
        /// The match is an exact string compare, and if the id appears twice only the first element
        /// is returned.
        /// </summary>
        public LatestDataPoint ReducedNightTemperature => Find(a => a.DataPointId == "5211");
        public LatestDataPoint ReducedHolidayTemperature => Find(a => a.DataPointId == "5241");
        public LatestDataPoint RoomCoolingMode => Find(a => a.DataPointId == "2003");
        public LatestDataPoint HeatingLoopStatus => Find(a => a.DataPointId == "5003");
        public LatestDataPoint CurrentSetTemperature => Find(a => a.DataPointId == "5201");
        public LatestDataPoint NightSetbackEnabled => Find(a => a.DataPointId == "5179");
        public LatestDataPoint ManualOperationMode => Find(a => a.DataPointId == "5004");
        public LatestDataPoint CoolingMode => Find(a => a.DataPointId == "5002");
        public LatestDataPoint SmartGridEnabled => Find(a => a.DataPointId == "2701");
        public LatestDataPoint SmartGridMode => Find(a => a.DataPointId == "2703");
        public LatestDataPoint CurrentSetTemperatureOffset => Find(a => a.DataPointId == "5203");
        public LatestDataPoint RoomTargetTemperature => Find(a => a.DataPointId == "2201");
        public LatestDataPoint RoomHolidayTemperature => Find(a => a.DataPointId == "2208");
        public LatestDataPoint RoomNightTemperature => Find(a => a.DataPointId == "2207");
        public LatestDataPoint RoomActualTemperature => Find(a => a.DataPointId == "2802");
        public LatestDataPoint RoomHasCoolingMode => Find(a => a.DataPointId == "2002");
        public LatestDataPoint RoomCoolingState => Find(a => a.DataPointId == "2006");
        public LatestDataPoint LegacyOperatingMode => Find(a => a.DataPointId == "103");
        public LatestDataPoint HeatingLoopIsActive => Find(a => a.DataPointId == "5001");

        public LatestDataPoint SmartGuardHolidayEndDate => Find(a => a.DataPointId == "5227");
        public LatestDataPoint SmartGuardHolidayStartDate => Find(a => a.DataPointId == "5226");
        public LatestDataPoint SmartComfortHolidayEndDate => Find(a => a.DataPointId == "2402");
        public LatestDataPoint SmartComfortHolidayStartDate => Find(a => a.DataPointId == "2401");

        /// <summary>
        /// The flag picks the heating loop id map (true) or the smart comfort map (false); for each
        /// weekday entry, the reading with id Item1 becomes FirstHalfOfDay and the one with Item2
        /// becomes LastHalfOfDay, and Dictionary.Add throws if the same weekday key comes up twice.
        /// </summary>
        private Dictionary<DayOfWeek, TimeProgramDayValue> GetTimePrograms(bool forHeatingLoop)
        {
            var timePrograms = forHeatingLoop ? Constants.DataPointIds.TimePrograms : Constants.DataPointIds.SmartComfortTimePrograms;
            var mappedTimePrograms = new Dictionary<DayOfWeek, TimeProgramDayValue>();

            foreach (var timeProgramChunk in timePrograms)
            {
                LatestDataPoint firstHalf = this.Find(a => a.DataPointId == timeProgramChunk.Value.Item1);
                LatestDataPoint lastHalf = this.Find(a => a.DataPointId == timeProgramChunk.Value.Item2);

                mappedTimePrograms.Add(timeProgramChunk.Key, new TimeProgramDayValue()
                {
                    FirstHalfOfDay = firstHalf,
                    LastHalfOfDay = lastHalf
                });
            }

            return mappedTimePrograms;
        }

        /// <summary>
        /// A fresh dictionary is built on each read, so changes made to a returned dictionary are
        /// not seen by later reads.
        /// </summary>
        public Dictionary<DayOfWeek, TimeProgramDayValue> HeatingLoopTimePrograms => GetTimePrograms(true);
        public Dictionary<DayOfWeek, TimeProgramDayValue> RoomTimePrograms => GetTimePrograms(false);
    }


    public class LatestDataPoint
    {
        [JsonPropertyName("dataPointId")]
        public string DataPointId { get; set; }

        [JsonPropertyName("value")]
        public string Value { get; set; }

        [JsonPropertyName("requestedValue")]
        public string RequestedValue { get; set; }

        /// <summary>
        /// When StringExtensions.IsNullOrWhiteSpace reports RequestedValue as blank, Value is
        /// returned, and otherwise RequestedValue wins: RequestedValue "21" with Value "20" gives
        /// "21". JsonIgnore keeps this property out of serialized output.
        /// </summary>
        [JsonIgnore]
        public string RequestedOrActualValue => (StringExtensions.IsNullOrWhiteSpace(RequestedValue)) ? Value : RequestedValue;
    }
}
