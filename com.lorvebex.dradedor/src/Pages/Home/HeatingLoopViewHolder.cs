/*
 * Binds one heating circuit's view model to its card. Title, status, temperatures and captions are
 * set once per Bind, while operating mode, holiday text, return day and holiday-button visibility
 * follow the view model through saved MvvmLight bindings. Clicks reach InjectOnClick handlers that
 * only invoke the Action properties, so a click whose action is unset does nothing.
 */
using System;
using com.lorvebex.dradedor.Common;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using com.lorvebex.dradedor.Utils;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Model;
using LormeBex.Core.UI;

namespace com.lorvebex.dradedor.Pages.Home
{
    /// <summary>
    /// Page of a building row for one heating circuit: status, temperatures, holiday plan and the
    /// present/away buttons. Clicks go to the actions the building row sets, which add the row
    /// position.
    /// </summary>
    public class HeatingLoopViewHolder : BaseViewHolder<BuildingDataItem.HeatingLoopItem>
    {
        /// <summary>
        /// Set by view injection from the item layout, matched by resource id.
        /// </summary>
        [InjectView(Resource.Id.titleText)] private TextView titleText;
        [InjectView(Resource.Id.statusText)] private TextView statusText;
        [InjectView(Resource.Id.normalTemperatureText)] private TextView normalTemperatureText;
        [InjectView(Resource.Id.absentTemperatureText)] private TextView absentTemperatureText;
        [InjectView(Resource.Id.holidayPlanningText)] private TextView holidayPlanningText;
        [InjectView(Resource.Id.dayOfReturnText)] private TextView dayOfReturnText;
        /// <summary>
        /// Exactly one of these two buttons is shown as selected, following OperatingMode in Bind.
        /// </summary>
        [InjectView(Resource.Id.anwesendButton)] private Button anwesendButton;
        [InjectView(Resource.Id.abwesendButton)] private Button abwesendButton;
        [InjectView(Resource.Id.infoButton)] private View infoButton;
        [InjectView(Resource.Id.holidayPlanningButton)] private Button holidayPlanningButton;

        /// <summary>
        /// The page lies over the row's background view, so a tap on the page counts as a tap on
        /// the background.
        /// </summary>
        public HeatingLoopViewHolder(View backgroundView, View itemView) : base(itemView)
        {
            // The action is read when the click happens, so one set or replaced after construction
            // still runs.
            ItemView.Click += (sender, e) => OnBackgroundClick?.Invoke();
        }

        /// <summary>
        /// Each is invoked by its click handler below and may be null, in which case the click does
        /// nothing.
        /// </summary>
        public Action OnAbwesendClick { get; set; }
        public Action OnAnwesendClick { get; set; }
        public Action OnHolidayPlanningClick { get; set; }
        public Action OnBackgroundClick { get; set; }
        public Action OnInfoClick { get; set; }

        public override void Bind(BuildingDataItem.HeatingLoopItem viewModel)
        {
            // A recycled page drops the bindings to the circuit it showed before.
            DeleteBinding(nameof(viewModel.OperatingMode));
            DeleteBinding(nameof(viewModel.HolidayPlanningText));
            DeleteBinding(nameof(viewModel.DayOfReturn));
            DeleteBinding(nameof(viewModel.ShouldShowHolidayPlanningButton));

            // Read once per Bind, so a later change to these values shows only after the card is
            // bound again.
            titleText.Text = viewModel.Title;
            statusText.Text = viewModel.StatusText;
            // A null temperature sets null text rather than a lone Celsius symbol.
            normalTemperatureText.Text = viewModel.NormalTemperature?.WithCelsiusSymbol();
            absentTemperatureText.Text = viewModel.AbsentTemperature?.WithCelsiusSymbol();
            // Captions are set on every Bind, so a rebound card shows the strings of the current
            // language.
            anwesendButton.Text = Strings.CalendarTitleAnwesend;
            abwesendButton.Text = Strings.CalendarTitleAbwesend;
            holidayPlanningButton.Text = Strings.HolidayPlaning;
            // Visibility is set once here, unlike the holiday button, whose visibility follows a
            // binding.
            infoButton.SetIsVisible(viewModel.ShouldShowInfoButton);

            // The view model raises OperatingMode again after a cancelled mode change, so the
            // buttons fall back to the mode the circuit really has.
            SaveBinding(nameof(viewModel.OperatingMode),
                new Binding<OperatingMode, OperatingMode>(viewModel, () => viewModel.OperatingMode).WhenSourceChanges(() =>
                {
                    // NORMAL selects the anwesend button; every other mode selects the abwesend
                    // one.
                    anwesendButton.Selected = viewModel.OperatingMode == OperatingMode.NORMAL;
                    abwesendButton.Selected = viewModel.OperatingMode != OperatingMode.NORMAL;
                }));

            // Each binding is saved under its property name, the key the DeleteBinding calls at
            // the start of Bind remove.
            SaveBinding(nameof(viewModel.HolidayPlanningText),
                new Binding<string, string>(viewModel, () => viewModel.HolidayPlanningText).WhenSourceChanges(() =>
                {
                    holidayPlanningText.Text = viewModel.HolidayPlanningText;
                    // Null or empty text hides the view rather than leaving a blank line.
                    holidayPlanningText.SetIsVisible(!viewModel.HolidayPlanningText.IsNullOrEmpty());
                }));

            SaveBinding(nameof(viewModel.DayOfReturn),
                new Binding<string, string>(viewModel, () => viewModel.DayOfReturn).WhenSourceChanges(() =>
                {
                    // Same rule as the holiday text: an empty return day hides the view.
                    dayOfReturnText.Text = viewModel.DayOfReturn;
                    dayOfReturnText.SetIsVisible(!viewModel.DayOfReturn.IsNullOrEmpty());
                }));

            // This controls visibility only; a visible button's click still goes to
            // OnHolidayPlanningClick.
            SaveBinding(nameof(viewModel.ShouldShowHolidayPlanningButton),
                new Binding<bool, bool>(viewModel, () => viewModel.ShouldShowHolidayPlanningButton)
                    .WhenSourceChanges(() => holidayPlanningButton.SetIsVisible(viewModel.ShouldShowHolidayPlanningButton)));
        }

        /// <summary>
        /// InjectOnClick subscribes this private method to the button's Click event, so its
        /// (object, EventArgs) signature has to fit that event.
        /// </summary>
        [InjectOnClick(Resource.Id.anwesendButton)]
        private void AnwesendButtonClick(object sender, EventArgs e) => OnAnwesendClick?.Invoke();

        [InjectOnClick(Resource.Id.abwesendButton)]
        private void AbwesendButtonClick(object sender, EventArgs e) => OnAbwesendClick?.Invoke();

        [InjectOnClick(Resource.Id.holidayPlanningButton)]
        private void HolidayPlanningButtonClick(object sender, EventArgs e) => OnHolidayPlanningClick?.Invoke();

        [InjectOnClick(Resource.Id.infoButton)]
        private void InfoButtonClick(object sender, EventArgs e) => OnInfoClick?.Invoke();
    }
}
