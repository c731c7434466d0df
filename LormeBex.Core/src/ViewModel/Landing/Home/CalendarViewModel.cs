/*
 * Drives a date-choice screen for switching a heating loop between NORMAL and AWAY, or for
 * planning a holiday. A caller builds a NavParams through one of its static factories and passes
 * it as the navigation parameter; Init then copies every value onto the view model before raising
 * IsLoaded. The loop factory derives the date range from the loop's stored dates, its current mode
 * and today's date. It also picks the texts and choice labels by requested mode and by
 * IsLegacySmartGuardDevice, while the holiday factories use fixed texts.
 */
using System;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Model;
using LormeBex.Core.Service;
using LormeBex.Core.UI;

namespace LormeBex.Core.ViewModel.Landing.Home
{
    public class CalendarViewModel : MTBaseViewModel
    {
        /// <summary>
        /// Set only from NavParams in Init; both holiday factories pass null for OnReset.
        /// </summary>
        public Action OnReset { get; internal set; }
        public Action<string, string> OnActivate { get; internal set; }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool EnableRangeSelection { get; set; }
        public bool ShouldDisableSecondOption { get; set; }
        public bool IsInChangeState { get; set; }
        public string TitleText { get; set; }
        public string FirstChoiceText { get; set; }
        public string SecondChoiceText { get; set; }
        public string SubtitleText { get; set; }
        public string HeaderText { get; set; }

        bool _isLoaded;
        public bool IsLoaded { get => _isLoaded; set => Set(ref _isLoaded, value); }

        public CalendarViewModel(IMTNavigationService navigationService, IHudService hudService) : base(navigationService, hudService)
        {
        }

        protected override void Init()
        {
            base.Init();

            // Any other navigation parameter leaves every property at its default and IsLoaded
            // false.
            if (NavigationParam is NavParams calendarParams)
            {
                OnReset = calendarParams.OnReset;
                OnActivate = calendarParams.OnActivate;

                // IsLoaded is raised after the remaining fields are copied; those plain properties
                // send no notification, so bindings read them on that change.
                TitleText = calendarParams.TitleText;
                HeaderText = calendarParams.HeaderText;
                SubtitleText = calendarParams.SubtitleText;
                FirstChoiceText = calendarParams.FirstChoiceText;
                SecondChoiceText = calendarParams.SecondChoiceText;
                IsInChangeState = calendarParams.IsInChangeState;
                ShouldDisableSecondOption = calendarParams.ShouldDisableSecondOption;
                EnableRangeSelection = calendarParams.EnableRangeSelection;
                StartDate = calendarParams.StartDate;
                EndDate = calendarParams.EndDate;
                IsLoaded = true;
            }
        }

        internal class NavParams
        {
            /// <summary>
            /// The setters and the constructor are private, so instances come only from the static
            /// factories below and cannot be changed afterwards.
            /// </summary>
            public Action OnReset { get; private set; }
            public Action<string, string> OnActivate { get; private set; }
            public string TitleText { get; private set; }
            public string HeaderText { get; private set; }
            public string SubtitleText { get; private set; }
            public string FirstChoiceText { get; private set; }
            public string SecondChoiceText { get; private set; }
            public bool IsInChangeState { get; private set; }
            public bool ShouldDisableSecondOption { get; private set; }
            public bool EnableRangeSelection { get; private set; }

            public DateTime StartDate { get; private set; }
            public DateTime EndDate { get; private set; }

            private NavParams()
            {
            }

            /// <summary>
            /// Builds the parameters for moving loop into mode. A missing StartDate or EndDate is
            /// replaced by the current time before the range rules run.
            /// </summary>
            public static NavParams CreateForOperatingModeOfLoop(
                OperatingMode mode,
                BuildingDataItem.HeatingLoopItem loop,
                Action onReset,
                Action<string, string> onActivate)
            {
                var startDate = loop.StartDate ?? DateTime.Now;
                var endDate = loop.EndDate ?? DateTime.Now;

                // When the stored start is after today and the loop already runs in the requested
                // mode, the range becomes now up to the day before that start. Example: start on
                // the 20th gives 19th as end and now as start. A stored start in the past keeps
                // the stored range.
                if (startDate.Date != DateTime.Today)
                {
                    // A future start is rewritten only when the requested and current modes are
                    // both NORMAL or both AWAY; any other pairing keeps the stored range. The new
                    // end keeps the time of day of the stored start.
                    if (startDate.Date > DateTime.Today && mode == OperatingMode.NORMAL && loop.OperatingMode == OperatingMode.NORMAL)
                    {
                        endDate = startDate.AddDays(-1);
                        startDate = DateTime.Now;
                    }
                    else if (startDate.Date > DateTime.Today && mode == OperatingMode.AWAY && loop.OperatingMode == OperatingMode.AWAY)
                    {
                        endDate = startDate.AddDays(-1);
                        startDate = DateTime.Now;
                    }
                }
                else if (mode == OperatingMode.NORMAL && loop.OperatingMode == OperatingMode.AWAY)
                {
                    // This branch is reached when the start is today, which includes a loop with
                    // no StartDate. Switching to the other mode sets both ends to now, while
                    // requesting the loop's current mode keeps the stored dates.
                    endDate = DateTime.Now;
                    startDate = DateTime.Now;
                }
                else if (mode == OperatingMode.AWAY && loop.OperatingMode == OperatingMode.NORMAL)
                {
                    endDate = DateTime.Now;
                    startDate = DateTime.Now;
                }

                // Range selection is off for legacy devices. IsInChangeState is true when the loop
                // already runs in the requested mode, which is also the only case where a future
                // range was rewritten above.
                var vmParams = new NavParams
                {
                    ShouldDisableSecondOption = false,
                    EnableRangeSelection = !loop.IsLegacySmartGuardDevice,
                    IsInChangeState = loop.OperatingMode == mode,
                    StartDate = startDate,
                    EndDate = endDate,
                    OnReset = onReset,
                    OnActivate = onActivate,
                };

                // Any mode other than NORMAL gets the away title.
                if (mode == OperatingMode.NORMAL)
                {
                    vmParams.TitleText = Strings.CalendarTitleAnwesend;
                }
                else
                {
                    vmParams.TitleText = Strings.CalendarTitleAbwesend;
                }

                if (loop.IsLegacySmartGuardDevice)
                {
                    vmParams.SubtitleText = Strings.CalendarInfoText;
                }

                // The subtitle shows the opposite mode's temperature: NORMAL formats the absent
                // temperature into the reduced-temperature text, and any other mode formats the
                // normal temperature. A null temperature formats as an empty string.
                if (mode == OperatingMode.NORMAL)
                {
                    vmParams.SubtitleText = string.Format(Strings.CalendarHeaderReducedTemperature.ReplaceNewLines(), loop.AbsentTemperature?.WithCelsiusSymbol());
                }
                else
                {
                    vmParams.SubtitleText = string.Format(Strings.CalendarHeaderNormalTemperature.ReplaceNewLines(), loop.NormalTemperature?.WithCelsiusSymbol());
                }

                if (loop.IsLegacySmartGuardDevice)
                {
                    vmParams.HeaderText = null;
                }

                // The header shows the requested mode's own temperature, the reverse of the
                // subtitle; with a null temperature it ends after the colon and space.
                if (mode == OperatingMode.NORMAL)
                {
                    vmParams.HeaderText = Strings.NormalTemperature + ": " + loop.NormalTemperature?.WithCelsiusSymbol();
                }
                else
                {
                    vmParams.HeaderText = Strings.ReducedTemperature + ": " + loop.AbsentTemperature?.WithCelsiusSymbol();
                }

                // Legacy devices get mode-specific wording for both choices; all other devices get
                // Now and DefineDates.
                if (loop.IsLegacySmartGuardDevice)
                {
                    if (mode == OperatingMode.NORMAL)
                    {
                        vmParams.FirstChoiceText = Strings.CalendarOptionPresentUnknownTime;
                    }
                    else
                    {
                        vmParams.FirstChoiceText = Strings.CalendarOptionAwayUnknownTime;
                    }
                }
                else
                {
                    vmParams.FirstChoiceText = Strings.Now;
                }

                if (loop.IsLegacySmartGuardDevice)
                {
                    if (mode == OperatingMode.NORMAL)
                    {
                        vmParams.SecondChoiceText = Strings.CalendarOptionPresentDayOfReturn;
                    }
                    else
                    {
                        vmParams.SecondChoiceText = Strings.CalendarOptionAwayDayOfReturn;
                    }
                }
                else
                {
                    vmParams.SecondChoiceText = Strings.DefineDates;
                }

                return vmParams;
            }

            /// <summary>
            /// Parameters for editing an existing holiday plan. The given dates are preselected,
            /// the screen starts in change state, range selection is on, and no reset callback or
            /// header is set.
            /// </summary>
            internal static object CreateForEditHolidayPlanning(DateTime startDate, DateTime endDate, Action<string, string> onActivate) => new NavParams
            {
                ShouldDisableSecondOption = false,
                EnableRangeSelection = true,
                IsInChangeState = true,
                StartDate = startDate,
                EndDate = endDate,
                OnReset = null,
                OnActivate = onActivate,
                TitleText = Strings.CalendarTitleAbwesend,
                SubtitleText = null,
                FirstChoiceText = Strings.Now,
                SecondChoiceText = Strings.DefineDates,
                HeaderText = null,
            };

            /// <summary>
            /// Uses the same texts as editing, but nothing is preselected: both dates are
            /// default(DateTime), its minimum value, and IsInChangeState is false.
            /// </summary>
            internal static object CreateForNewHolidayPlanning(Action<string, string> onActivate) => new NavParams
            {
                ShouldDisableSecondOption = false,
                EnableRangeSelection = true,
                IsInChangeState = false,
                StartDate = default,
                EndDate = default,
                OnReset = null,
                OnActivate = onActivate,
                TitleText = Strings.CalendarTitleAbwesend,
                SubtitleText = null,
                FirstChoiceText = Strings.Now,
                SecondChoiceText = Strings.DefineDates,
                HeaderText = null,
            };
        }
    }
}
