/*
 * Shows a confirmation page that asks whether edited settings apply to other days, with a fixed
 * title and a subtitle built from the chosen day's name. Init takes the callbacks and the day from
 * NavParams and only then sets IsLoaded, so a view watching that property sees the text already
 * filled in.
 */
using System;
using System.Collections.Generic;
using LormeBex.Core.Common.Extensions;
using LormeBex.Core.Localization;
using LormeBex.Core.Service;

namespace LormeBex.Core.ViewModel.Landing.TimeProgram
{
    public class EditTimeProgramDayChooserViewModel : MTBaseViewModel
    {
        private bool _isLoaded;
        /// <summary>
        /// Receives the list of days the user picked; the time program tab uses it to apply the
        /// edited slots to those days.
        /// </summary>
        public Action<List<DayOfWeek>> OnActivate { get; set; }
        public Action OnReset { get; set; }
        
        public string Title { get; set; }
        public DayOfWeek SelectedDayOfWeek { get; set; }
        public string Subtitle { get; set; }

        public bool IsLoaded
        {
            get => _isLoaded;
            set => Set(ref _isLoaded, value);
        }

        protected override void Init()
        {
            base.Init();

            // Without NavParams, Title and Subtitle stay null and IsLoaded stays false.
            if (!(NavigationParam is NavParams navParams))
                return;
            
            OnActivate = navParams.OnActivate;
            OnReset = navParams.OnReset;
            SelectedDayOfWeek = navParams.SelectedDayOfWeek;
            
            Title = Strings.AcceptSettings;
            Subtitle =
                string.Format(Strings.ShouldSettingsApplyToOtherDays, SelectedDayOfWeek.GetDayName());
            
            
            IsLoaded = true;
        }

        internal sealed class NavParams
        {
            public Action<List<DayOfWeek>> OnActivate { get; set; }
            public DayOfWeek SelectedDayOfWeek { get; set; }
            public Action OnReset { get; set; }
        }

        public EditTimeProgramDayChooserViewModel(IMTNavigationService navigationService, IHudService hudService) : base(navigationService, hudService)
        {
        }
    }
}
