/*
 * Shows a bottom sheet where the user ticks any number of options from the view model and confirms
 * them. BindViewModel fills the title, the subtitle and one checkbox per option, checking the one
 * at SelectedIndex. Every checkbox change rescans the list, so the action button reads Apply when
 * something is checked and Next otherwise. The action button hands the checked indexes to
 * ViewModel.OnActivate and dismisses, while the close button dismisses and calls OnReset instead.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using Google.Android.Material.CheckBox;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Landing.Home;
using Xamarin.Essentials;
using Color = Android.Graphics.Color;
using View = Android.Views.View;

namespace com.lorvebex.dradedor.Pages.Landing.TimeProgram
{
    [global::Android.Runtime.Register("com.lorvebex.dradedor.Pages.Landing.TimeProgram.EditTimeProgramLoopChooserBottomSheet")]
    public class EditTimeProgramLoopChooserBottomSheet : BaseBottomSheet<MultiHeatingLoopsViewModel>, CompoundButton.IOnCheckedChangeListener
    {
        [InjectView(Resource.Id.choiceList)] private LinearLayout _choiceList;
        [InjectView(Resource.Id.title)] private TextView _title;
        [InjectView(Resource.Id.activateButton)] private Button _activateButton;
        [InjectView(Resource.Id.subtitleText)] private TextView _subtitleText;

        public EditTimeProgramLoopChooserBottomSheet() : base(Resource.Layout.bottom_sheet_edit_time_program_loop_chooser)
        {
        }

        public override int Theme => Resource.Style.TransparentBottomSheetDialogTheme;

        protected override void BindViewModel()
        {
            base.BindViewModel();
            _title.Text = ViewModel.Title;
            _subtitleText.Text = ViewModel.Subtitle;

            // One checkbox per option is inflated, so a child's index in _choiceList equals the
            // option index that is reported back.
            for (var i = 0; i < ViewModel.Options.Count; i++)
            {
                var option = ViewModel.Options[i];
                // Inflated without being attached, so the checkbox is added by AddView below, and
                // each row is a single MaterialCheckBox.
                var checkBox = _choiceList.Inflate(Resource.Layout.list_item_choice_cell_material, false) as MaterialCheckBox;
                checkBox.Text = option;
                // Only one option can start checked; a SelectedIndex outside 0 to Count-1, such as
                // -1, leaves every box unchecked.
                if (i == ViewModel.SelectedIndex)
                {
                    checkBox.Checked = true;
                }
                checkBox.SetOnCheckedChangeListener(this);
                _choiceList.AddView(checkBox);
            }
            // A preselected option is checked before the listener is set, so the label follows it here.
            _activateButton.Text = IsAnySelected() ? Strings.Apply : Strings.Next;
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            // Next is the label for an empty selection; BindViewModel and OnCheckedChanged
            // recompute it from the checkboxes.
            _activateButton.Text = Strings.Next;
            _activateButton.Enabled = true;
            _activateButton.Click += ActivateButton_Click;
        }

        private void ActivateButton_Click(object sender, EventArgs e)
        {
            var selected = new List<int>();
            for (var i = 0; i < _choiceList.ChildCount; i++)
            {
                var checkBox = _choiceList.GetChildAt(i) as MaterialCheckBox;
                if (checkBox.Checked)
                {
                    // Indexes are collected in order, and an empty list is possible when nothing
                    // is checked.
                    selected.Add(i);
                }
            }
            // With options A, B and C, and A and C checked, OnActivate receives [0, 2].
            ViewModel.OnActivate(selected);
            Dismiss();
        }

        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            // The new state is not used; the whole list is rescanned, so the label depends on
            // every box, not just the one that changed.
            _activateButton.Text = IsAnySelected() ? Strings.Apply : Strings.Next;
        }

        private bool IsAnySelected()
        {
            // Stops at the first checked box; an empty list gives false.
            for (var i = 0; i < _choiceList.ChildCount; i++)
            {
                var checkBox = _choiceList.GetChildAt(i) as MaterialCheckBox;
                if (checkBox.Checked)
                {
                    return true;
                }
            }
            return false;
        }

        [InjectOnClick(Resource.Id.closeButton)]
        private void OnClose(object sender, EventArgs args)
        {
            // The sheet is dismissed synchronously before OnReset runs, and no reset happens when
            // OnReset is null.
            DismissNow();
            ViewModel.OnReset?.Invoke();
        }
    }
}
