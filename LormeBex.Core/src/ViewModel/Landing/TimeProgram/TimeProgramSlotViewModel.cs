/*
 * Represents one day of a heating loop's time program: the day, its full name, its short name in
 * upper case and a 24-entry slot array that the constructor replaces.
 */
using System;
using GalaSoft.MvvmLight;
using LormeBex.Core.Common.Extensions;

namespace LormeBex.Core.ViewModel.Landing.TimeProgram
{
    public class TimeProgramSlotViewModel : ViewModelBase
    {
        public DayOfWeek Day { get; set; }
        public string DayName { get; set; }
        public string ShortDayName { get; set; }
        /// <summary>
        /// Set raises a change only when a different array is assigned; changing elements of the
        /// current array raises nothing.
        /// </summary>
        public bool[] Slots
        {
            get => _slots;
            set => Set(ref _slots, value);
        }
        private bool[] _slots = new bool[24];

        public TimeProgramSlotViewModel(DayOfWeek dayOfWeek, bool[] slots)
        {
            Day = dayOfWeek;
            DayName = dayOfWeek.GetDayName();
            ShortDayName = dayOfWeek.GetCustomShortDayName().ToUpperInvariant();
            Slots = slots;
        }
    }
}
