/*
 * Converts heating schedules between their stored form and hourly on/off flags, for both devices
 * and rooms. The stored form is two numeric half-day values per weekday; the other form is a
 * 24-entry array per weekday. The Get extensions decode each day's pair of values into one array.
 * The Set extensions encode arrays back and write each result as a string to both the requested
 * and the current value of that half. Each half-day value packs 12 hours as 2-bit pairs, with the
 * first hour of the half in the highest pair.
 */
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel.Rooms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LormeBex.Core.Common
{
    public static class TimeProgramExtensions
    {
        private static Dictionary<DayOfWeek, bool[]> GetTimeProgramFromDataPoints(Dictionary<DayOfWeek, TimeProgramDayValue> timePrograms)
        {
            bool[] GetSlotsForDayOfWeek(uint firstHalf, uint lastHalf)
            {
                bool[] timeProgram = new bool[24];
                for (int i = 0; i < 24; i++)
                {
                    // Hour 0 of a half reads bits 23 and 22, and hour 11 reads bits 1 and 0; for
                    // example, hours 0 and 11 switched on give 0xC00003 (12582915).
                    int bitPosition = 23 - ((i % 12) * 2);
                    uint value = i < 12 ? firstHalf : lastHalf;
                    bool isFirstBitSet = IsBitSet(value, bitPosition); //back bit of every 2 bits | we have 12 integers for every quarter hour of an hour (4 * 3), but every hour has 2 bits (scaling from 12 to 24)
                    bool isSecondBitSet = IsBitSet(value, bitPosition - 1); //front bit of every 2 bits | we have 12 integers for every quarter hour of an hour (4 * 3), but every hour has 2 bits (scaling from 12 to 24)
                    // An hour counts as on only when both bits of its pair are set, so a pair with
                    // just one bit set reads as off and is later written back as 0.
                    timeProgram[i] = isFirstBitSet && isSecondBitSet;
                }

                return timeProgram;
            }

            bool IsBitSet(uint n, int bitPosition) //zero based bit position
            {
                return (n & (((uint)1) << bitPosition)) > 0;
            }

            var timeProgramResult = new Dictionary<DayOfWeek, bool[]>();
            foreach (KeyValuePair<DayOfWeek, TimeProgramDayValue> timeProgram in timePrograms)
            {
                // A null value converts to 0, which leaves every hour of that half off.
                uint firstHalf = Convert.ToUInt32(timeProgram.Value.FirstHalfOfDay.RequestedOrActualValue, CultureInfo.InvariantCulture);
                uint lastHalf = Convert.ToUInt32(timeProgram.Value.LastHalfOfDay.RequestedOrActualValue, CultureInfo.InvariantCulture);

                bool[] slotsPerDay = GetSlotsForDayOfWeek(firstHalf, lastHalf);
                timeProgramResult.Add(timeProgram.Key, slotsPerDay);
            }
            return timeProgramResult;
        }

        private static void SetTimeProgramDataPoints(Dictionary<DayOfWeek, TimeProgramDayValue> timePrograms, Dictionary<DayOfWeek, bool[]> slotsPerDay)
        {
            int SlotsToInt(bool[] slots)
            {
                int value = 0;
                for (int i = 0; i < 12; i++)
                {
                    int slotSet = slots[i] ? 1 : 0;
                    // Each on slot sets both bits of its pair; value starts at 0 and each bit is
                    // touched once, so XOR acts as OR here.
                    value ^= slotSet << (i * 2);
                    value ^= slotSet << (i * 2 + 1);
                }
                return value;
            }

            foreach (KeyValuePair<DayOfWeek, bool[]> keyValPair in slotsPerDay)
            {
                // Throws if the input has a day that is missing from the stored programs; days
                // absent from the input keep their stored values.
                TimeProgramDayValue timeProgramDayValue = timePrograms[keyValPair.Key];
                bool[] slots = keyValPair.Value;
                // Reversing puts the half's first hour at index 11, which is bits 22 and 23,
                // matching the decoder; each array needs at least 24 entries.
                timeProgramDayValue.FirstHalfOfDay.RequestedValue = timeProgramDayValue.FirstHalfOfDay.Value = SlotsToInt(slots.Take(12).Reverse().ToArray()).ToString();
                timeProgramDayValue.LastHalfOfDay.RequestedValue = timeProgramDayValue.LastHalfOfDay.Value = SlotsToInt(slots.Skip(12).Reverse().ToArray()).ToString();
            }
        }

        public static Dictionary<DayOfWeek, bool[]> GetTimeProgram(this Device device)
        {
            return GetTimeProgramFromDataPoints(device.LatestDataPoints.HeatingLoopTimePrograms);
        }

        public static void SetTimeProgram(this Device device, Dictionary<DayOfWeek, bool[]> slotsPerDay)
        {
            SetTimeProgramDataPoints(device.LatestDataPoints.HeatingLoopTimePrograms, slotsPerDay);
        }

        public static Dictionary<DayOfWeek, bool[]> GetTimeProgram(this Room room)
        {
            return GetTimeProgramFromDataPoints(room.TimePrograms);
        }

        /// <summary>
        /// Changes the room's own day value objects in place rather than returning new ones.
        /// </summary>
        public static void SetTimeProgram(this Room room, Dictionary<DayOfWeek, bool[]> slotsPerDay)
        {
            SetTimeProgramDataPoints(room.TimePrograms, slotsPerDay);
        }
    }
}
