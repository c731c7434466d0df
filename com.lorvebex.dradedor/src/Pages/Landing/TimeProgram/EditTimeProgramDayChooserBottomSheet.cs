/*
 * Lets the user choose more weekdays to receive a time program. The view model's selected day is
 * shown disabled, and the action button reads Next until any day is checked, then Apply. SetupUI
 * builds the day-to-button map and the labels, and BindViewModel looks up the selected day in that
 * map, so SetupUI has to run first. Activating sends the checked days plus the disabled one to the
 * view model; closing calls its OnReset callback instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using Google.Android.Material.Button;
using LormeBex.Core.Common.Extensions;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Landing.TimeProgram;
using GalaSoft.MvvmLight.Helpers;
using Xamarin.Essentials;
using Color = Android.Graphics.Color;
using View = Android.Views.View;

namespace com.lorvebex.dradedor.Pages.Landing.TimeProgram
{
    [global::Android.Runtime.Register("com.lorvebex.dradedor.Pages.Landing.TimeProgram.EditTimeProgramDayChooserBottomSheet")]
    public class EditTimeProgramDayChooserBottomSheet : BaseBottomSheet<EditTimeProgramDayChooserViewModel>
    {
        [InjectView(Resource.Id.buttonToggleGroup)] private MaterialButtonToggleGroup _buttonToggleGroup;
        [InjectView(Resource.Id.title)] private TextView _title;
        [InjectView(Resource.Id.activateButton)] private Button _activateButton;
        [InjectView(Resource.Id.subtitleText)] private TextView _subtitleText;
        [InjectView(Resource.Id.mondayBtn)] private MaterialButton _mondayBtn;
        [InjectView(Resource.Id.tuesdayBtn)] private MaterialButton _tuesdayBtn;
        [InjectView(Resource.Id.wednesdayBtn)] private MaterialButton _wednesdayBtn;
        [InjectView(Resource.Id.thursdayBtn)] private MaterialButton _thursdayBtn;
        [InjectView(Resource.Id.fridayBtn)] private MaterialButton _fridayBtn;
        [InjectView(Resource.Id.saturdayBtn)] private MaterialButton _saturdayBtn;
        [InjectView(Resource.Id.sundayBtn)] private MaterialButton _sundayBtn;

        /// <summary>
        /// Holds all seven DayOfWeek values, so a lookup by any DayOfWeek finds a key.
        /// </summary>
        private Dictionary<DayOfWeek, MaterialButton> _dayOfWeekMap;

        public EditTimeProgramDayChooserBottomSheet() : base(Resource.Layout.bottom_sheet_edit_time_program_day_chooser)
        {
        }

        public override int Theme => Resource.Style.TransparentBottomSheetDialogTheme;

        protected override void BindViewModel()
        {
            base.BindViewModel();
            _title.Text = ViewModel.Title;
            _subtitleText.Text = ViewModel.Subtitle;

            // The source day is marked by disabling its button rather than checking it;
            // ActivateButton_Click counts disabled buttons as selected, so this day is included in
            // the result.
            var selectedDayOfWeekButton = _dayOfWeekMap[ViewModel.SelectedDayOfWeek];
            if (selectedDayOfWeekButton != null)
            {
                selectedDayOfWeekButton.Enabled = false;
            }
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            _dayOfWeekMap = new Dictionary<DayOfWeek, MaterialButton>
            {
                {DayOfWeek.Monday, _mondayBtn},
                {DayOfWeek.Tuesday, _tuesdayBtn},
                {DayOfWeek.Wednesday, _wednesdayBtn},
                {DayOfWeek.Thursday, _thursdayBtn},
                {DayOfWeek.Friday, _fridayBtn},
                {DayOfWeek.Saturday, _saturdayBtn},
                {DayOfWeek.Sunday, _sundayBtn}
            };

            _buttonToggleGroup.ButtonChecked += ButtonToggleGroupOnButtonChecked;

            _activateButton.Text = Strings.Next;
            _activateButton.Enabled = true;
            _activateButton.Click += ActivateButton_Click;

            foreach (var keyValuePair in _dayOfWeekMap)
            {
                // Labels come from GetCustomShortDayName, upper-cased with the invariant culture;
                // for example, a short name "mon" shows as "MON".
                keyValuePair.Value.Text = keyValuePair.Key.GetCustomShortDayName().ToUpperInvariant();
            }
        }

        private void ButtonToggleGroupOnButtonChecked(object sender, MaterialButtonToggleGroup.ButtonCheckedEventArgs e)
        {
            // Scans the whole map rather than the event args, so the label reflects the group
            // after any check or uncheck. The disabled source day counts only if it is checked, so
            // with nothing else chosen the label stays Next.
            var isAnySelected = _dayOfWeekMap.Any(kv => kv.Value.Checked);
            _activateButton.Text = isAnySelected ? Strings.Apply : Strings.Next;
        }

        private void ActivateButton_Click(object sender, EventArgs e)
        {
            DismissNow();
            // Example: with Wednesday disabled and Friday checked, the list holds Wednesday and
            // Friday; with nothing checked it holds just Wednesday.
            var selected = _dayOfWeekMap
                .Where(kv => kv.Value.Checked || !kv.Value.Enabled)
                .Select(d => d.Key)
                .ToList();
            ViewModel.OnActivate(selected);
        }

        [InjectOnClick(Resource.Id.closeButton)]
        private void OnClose(object sender, EventArgs args)
        {
            DismissNow();
            // The null-conditional call skips the reset when the view model provides no OnReset
            // callback.
            ViewModel.OnReset?.Invoke();
        }
    }
}
