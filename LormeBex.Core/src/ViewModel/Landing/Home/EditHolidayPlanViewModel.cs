/*
 * Passes a header, a delete callback, a change-dates callback and the flag for showing the
 * change-dates button from its navigation parameter to a holiday-plan edit screen.
 */
using System;
using LormeBex.Core.Service;

namespace LormeBex.Core.ViewModel.Landing.Home
{
    public class EditHolidayPlanViewModel : MTBaseViewModel
    {
        public string HeaderText { get; set; }

        public Action DeletePlan { get; set; }

        public Action ChangeDates { get; set; }

        public bool ShouldShowChangeDatesButton { get; set; }

        bool _isLoaded;
        public bool IsLoaded { get => _isLoaded; set => Set(ref _isLoaded, value); }

        public EditHolidayPlanViewModel(IMTNavigationService navigationService, IHudService hudService) : base(navigationService, hudService)
        {
        }

        protected override void Init()
        {
            base.Init();

            // Values are copied only for a NavParams parameter, and IsLoaded, the only notifying
            // property, is raised after them; any other parameter leaves everything unset.
            if (NavigationParam is NavParams param)
            {
                DeletePlan = param.DeletePlan;
                ChangeDates = param.ChangeDates;
                HeaderText = param.HeaderText;
                ShouldShowChangeDatesButton = param.ShouldShowChangeDatesButton;
                IsLoaded = true;
            }
        }

        internal class NavParams
        {
            public string HeaderText { get; set; }

            public Action DeletePlan { get; internal set; }

            public Action ChangeDates { get; internal set; }

            public bool ShouldShowChangeDatesButton { get; internal set; }
        }
    }
}
