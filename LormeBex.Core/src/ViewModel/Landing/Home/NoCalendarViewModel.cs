/*
 * Backs a mode-change screen for a building's heating loops that offers no date selection. Init
 * copies the requested mode, the building, the selected loop, the loop list and the callbacks from
 * a NavParams value. The title and subtitle are computed from Mode and SelectedLoop each time they
 * are read.
 */
using System;
using System.Collections.Generic;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Model;
using LormeBex.Core.Service;
using LormeBex.Core.UI;

namespace LormeBex.Core.ViewModel.Landing.Home
{
    public class NoCalendarViewModel : MTBaseViewModel
    {
        internal struct NavParams
        {
            public OperatingMode Mode { get; set; }
            public BuildingDataItem Building { get; set; }
            public BuildingDataItem.HeatingLoopItem SelectedLoop { get; set; }
            public List<BuildingDataItem.HeatingLoopItem> Loops { get; set; }
            public Action OnReset { get; set; }
            public Action<List<int>> OnActivate { get; set; }
        }

        public BuildingDataItem Building { get; internal set; }
        public Action OnReset { get; internal set; }
        public Action<List<int>> OnActivate { get; internal set; }
        public OperatingMode Mode { get; internal set; }
        public List<BuildingDataItem.HeatingLoopItem> Loops { get; internal set; }
        public BuildingDataItem.HeatingLoopItem SelectedLoop { get; internal set; }

        bool _isLoaded;
        public bool IsLoaded { get => _isLoaded; set => Set(ref _isLoaded, value); }

        /// <summary>
        /// Any mode other than NORMAL gets the away title.
        /// </summary>
        public string TitleText
        {
            get
            {
                return Mode == OperatingMode.NORMAL
                    ? Strings.CalendarTitleAnwesend
                    : Strings.CalendarTitleAbwesend;
            }
        }

        /// <summary>
        /// Reads SelectedLoop directly, so SelectedLoop must be non-null whenever this or
        /// SubtitleText is read.
        /// </summary>
        public bool HideSubtitleText => SelectedLoop.IsLegacySmartGuardDevice;

        /// <summary>
        /// Empty for legacy devices; otherwise it shows the requested mode's temperature: the
        /// normal one for NORMAL, the absent one for any other mode. Being computed, it raises no
        /// change notification and reflects state only when read.
        /// </summary>
        public string SubtitleText
        {
            get
            {
                if (HideSubtitleText)
                {
                    return string.Empty;
                }
                else if (Mode == OperatingMode.NORMAL)
                {
                    return Strings.NormalTemperature + ": " + SelectedLoop.NormalTemperature?.WithCelsiusSymbol();
                }
                else
                {
                    return Strings.ReducedTemperature + ": " + SelectedLoop.AbsentTemperature?.WithCelsiusSymbol();
                }
            }
        }

        public NoCalendarViewModel(IMTNavigationService navigationService, IHudService hudService) : base(navigationService, hudService)
        {
        }

        protected override void Init()
        {
            base.Init();

            if (NavigationParam is NavParams param)
            {
                Mode = param.Mode;
                Building = param.Building;
                SelectedLoop = param.SelectedLoop;
                // A missing loop list becomes an empty list, so Loops is non-null after Init has
                // matched a NavParams.
                Loops = param.Loops ?? new List<BuildingDataItem.HeatingLoopItem>();
                OnReset = param.OnReset;
                OnActivate = param.OnActivate;
                IsLoaded = true;
            }
        }
    }
}
