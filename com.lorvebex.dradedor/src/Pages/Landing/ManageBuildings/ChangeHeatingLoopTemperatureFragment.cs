/*
 * Shows and edits one heating loop's settings in a full-screen dialog: the holiday temperature,
 * the night setback switch, read-only smart grid details, and an operating mode that is either
 * smart or manual. Manual mode also needs a heating, cooling or standby choice, which is picked
 * from a popup menu. _prevModeIndex records which toggle button was last active, so the manual
 * handler knows whether leaving smart mode needs confirmation first. Choosing an item from the
 * popup marks that option in the view model's DropdownOptions and applies it. Closing the popup
 * with no option marked puts the loop back into smart mode.
 */
using System;
using System.Linq;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Navigation.Fragment;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.AppBar;
using Google.Android.Material.Button;
using Google.Android.Material.Dialog;
using Google.Android.Material.SwitchMaterial;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Landing.InviteUsers;
using static Android.Widget.CompoundButton;

namespace com.lorvebex.dradedor.Pages.Landing.ManageBuildings
{
    /// <summary>
    /// Implements the view click listener for the toolbar's navigation icon. A single
    /// OnMenuItemClick serves both the toolbar menu and the mode popup, and the popup dismiss
    /// listener handles a popup that closes without a choice.
    /// </summary>
    [Register("com.lorvebex.dradedor.Pages.Landing.ManageBuildings.ChangeHeatingLoopTemperatureFragment")]
    public class ChangeHeatingLoopTemperatureFragment : BaseDialogFragment<HeatingLoopTemperatureChangeViewModel>, View.IOnClickListener, AndroidX.AppCompat.Widget.Toolbar.IOnMenuItemClickListener, PopupMenu.IOnMenuItemClickListener, PopupMenu.IOnDismissListener
    {
        [InjectView(Resource.Id.toolbar)]
        private MaterialToolbar toolbar;
        [InjectView(Resource.Id.holiday_temperature_title)]
        private TextView holidayTemperatureTitle;
        [InjectView(Resource.Id.holiday_temperature_text)]
        private TextView holidayTemperatureText;
        [InjectView(Resource.Id.holiday_setback_text)]
        private TextView nightSetbackText;
        [InjectView(Resource.Id.smartGridLabel)]
        private TextView smartGridLabel;
        [InjectView(Resource.Id.smartGridValue)]
        private TextView smartGridValue;
        [InjectView(Resource.Id.smartGridInfoText)]
        private TextView smartGridInfoText;
        [InjectView(Resource.Id.operatingModeLabel)]
        private TextView operatingModeLabel;
        [InjectView(Resource.Id.message_text)]
         private TextView message_text;
        [InjectView(Resource.Id.message_icon)]
        private ImageView message_icon;
        /// <summary>
        /// Its Checked state follows IsNightSetbackEnabled through the binding set up in
        /// BindViewModel.
        /// </summary>
        [InjectView(Resource.Id.holiday_switch)]
        private SwitchMaterial nightSetbackSwitch;
        [InjectView(Resource.Id.btn_manual)]
        private MaterialButton btn_manual;
        [InjectView(Resource.Id.btn_smart)]
        private Button btn_smart;
        [InjectView(Resource.Id.night_button_minus)]
        private Button night_button_minus;
        [InjectView(Resource.Id.night_button_plus)]
        private Button night_button_plus;
        [InjectView(Resource.Id.smartGridView)]
        private AndroidX.ConstraintLayout.Widget.Group smartGridView;
        [InjectView(Resource.Id.toggleButton)]
        private MaterialButtonToggleGroup toggle_button_group;

        /// <summary>
        /// Holds 0 while manual mode is active and 1 while smart mode is active. It starts from the
        /// view model's ManualModeIndex and changes as the toggle buttons are tapped.
        /// </summary>
        private int _prevModeIndex = 0;
        /// <summary>
        /// Hands the layout to the base class, which inflates it and fills the InjectView fields.
        /// </summary>
        public ChangeHeatingLoopTemperatureFragment() : base(Resource.Layout.fragment_change_loop_temp) { }

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // This must run before the dialog is created, so the full-screen theme applies to its
            // window.
            SetStyle(StyleNormal, Resource.Style.AppTheme_FullScreenDialog);
        }

        public override Android.App.Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            // Removes the platform title bar; the layout's toolbar shows the title instead.
            dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            return dialog;

        }
        [InjectOnClick(Resource.Id.night_button_plus)]
        private void OnIncreaseTemp(object sender, EventArgs e)
        {
            // The view model changes the holiday temperature and raises HolidayTemperatureText,
            // which the binding in BindViewModel copies into holidayTemperatureText.
            ViewModel.OnIncreaseTemperature(0, ReducedTemperatureType.Holiday);
        }
        [InjectOnClick(Resource.Id.night_button_minus)]
        private void OnDecreaseTemp(object sender, EventArgs e)
        {
            ViewModel.OnDecreaseTemperature(0, ReducedTemperatureType.Holiday); 
        }
        [InjectOnClick(Resource.Id.btn_manual)]
        private async void OnManualMode(object sender, EventArgs e)
        {
            // The loop is leaving smart mode, so the user must confirm before the popup opens.
            if(_prevModeIndex == 1)
            {
               // The icon stays swapped while the confirmation and the popup are open, and is set
               // back on cancel, on a menu choice or on dismiss.
               btn_manual.SetIconResource(Resource.Drawable.ic_arrow_clockwise_toggle);
                // Awaiting keeps the toggle group in its new state until the answer arrives. This
                // method is async void because it is a click handler, so nothing awaits it.
                if (await ViewModel.ConfirmManualMode())
                {
                    _prevModeIndex = 0;
                    ShowMenu(btn_manual, Resource.Menu.popup_menu);
                }
                else
                {
                    btn_manual.SetIconResource(Resource.Drawable.ic_circle_toggle);
                    // On refusal the toggle is returned to smart, and _prevModeIndex keeps its
                    // value of 1.
                    toggle_button_group.Check(btn_smart.Id);
                }
            }
            else
            {
                // The loop was already in manual mode, so the popup opens straight away and the
                // user can change the heating, cooling or standby choice.
                _prevModeIndex = 0;
                btn_manual.SetIconResource(Resource.Drawable.ic_arrow_clockwise_toggle);
                ShowMenu(btn_manual, Resource.Menu.popup_menu);
            }
        }

        [InjectOnClick(Resource.Id.btn_smart)]
        private void OnSmartMode(object sender, EventArgs e)
        {
            // The loop switches to smart mode immediately, with no confirmation. This method is
            // also the fallback that OnDismiss calls.
            _prevModeIndex = 1;
            ViewModel.SetAutoMode();
        }

        private void ShowMenu(View v, int menuResId)
        {
            // Wraps the context in the popupMenu style so the menu uses that style rather than the
            // dialog's theme.
            var ctx = new ContextThemeWrapper(this.Context, Resource.Style.popupMenu);
            var popup = new PopupMenu(ctx, v);
            popup.MenuInflater.Inflate(menuResId, popup.Menu);
            // Forces the popup to show its item icons. The call is made only on SDK levels above
            // P.
            if (Build.VERSION.SdkInt > BuildVersionCodes.P)
                popup.SetForceShowIcon(true);
            popup.SetOnMenuItemClickListener(this);
            popup.SetOnDismissListener(this);

            // The cooling item is offered only when the view model lists a Cooling option. Once it
            // is removed, FindItem returns null for it, so every later use of coolItem is
            // null-conditional.
            if (!ViewModel.DropdownOptions.Any(d => d.Mode == HeatingLoopTemperatureChangeViewModel.ManualOperationMode.ManualOperationModeType.Cooling))
                popup.Menu.RemoveItem(Resource.Id.action_cooling);

            // The popup is rebuilt on every open, so which item is ticked always comes from the
            // option that is currently Selected.
            var selected = ViewModel.DropdownOptions.FirstOrDefault(d => d.Selected);
            var heatItem = popup.Menu.FindItem(Resource.Id.action_heating);

            // The menu resource's titles are replaced with localized strings. Every item starts
            // out not checkable, so only one of them can show a tick.
            heatItem.SetTitle(Strings.HeatingLoopStatusHeating)
                    ?.SetCheckable(false);

            var coolItem = popup.Menu.FindItem(Resource.Id.action_cooling);
            coolItem?.SetTitle(Strings.HeatingLoopStatusCooling)
                   ?.SetCheckable(false);

            var standbyItem = popup.Menu.FindItem(Resource.Id.action_standby);

            standbyItem.SetTitle(Strings.HeatingLoopStatusStandby)
                       ?.SetCheckable(false);
            // Example: with options Heating, Cooling and StandBy and Cooling selected, only the
            // cooling item is made checkable and checked. If no option is selected, no item is
            // ticked.
            if (selected != null)
            {
                if (selected.Mode == HeatingLoopTemperatureChangeViewModel.ManualOperationMode.ManualOperationModeType.Cooling)
                {
                    //Change template options for selected
                    standbyItem.SetCheckable(false);
                    heatItem.SetCheckable(false);
                    coolItem?.SetCheckable(true);
                    coolItem?.SetChecked(true);
                }
                else if (selected.Mode == HeatingLoopTemperatureChangeViewModel.ManualOperationMode.ManualOperationModeType.Heating)
                {
                    standbyItem.SetCheckable(false);
                    coolItem?.SetCheckable(false);
                    heatItem.SetCheckable(true);
                    heatItem.SetChecked(true);
                }
                else if (selected.Mode == HeatingLoopTemperatureChangeViewModel.ManualOperationMode.ManualOperationModeType.StandBy)
                {
                    //Change template options for selected
                    heatItem.SetCheckable(false);
                    coolItem?.SetCheckable(false);
                    standbyItem.SetCheckable(true);
                    standbyItem.SetChecked(true);
                }
            }
            popup.Show();
        }

        public override void OnStart()
        {
            base.OnStart();
            // This runs after base.OnStart, once the dialog's window exists, and stretches that
            // window to fill the screen.
            RequireDialog().Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        protected override void SetupUI()
        {
            base.SetupUI();
            // The toolbar title set here can later be replaced by the LoopName binding.
            toolbar.Title = Strings.HolidayAndReducedTemperature;
            toolbar.SetNavigationOnClickListener(this);
            toolbar.SetOnMenuItemClickListener(this);
            holidayTemperatureTitle.Text = Strings.HeatingLoop_AwayTemperature;
            nightSetbackText.Text = Strings.HeatingLoop_NightSetbackTemperature;
            smartGridLabel.Text = "Smart Grid";
            operatingModeLabel.Text = Strings.HeatingLoop_OperatingMode;
            btn_manual.Text = Strings.HeatingLoop_OperatingModeManual;
            btn_smart.Text = Strings.HeatingLoop_OperatingModeSmart;
        }

        public void OnClick(View v)
        {
            // Handles the toolbar's navigation icon. It navigates up and then dismisses the
            // dialog.
            var navController = NavHostFragment.FindNavController(this);
            navController.NavigateUp();
            Dismiss();
        }

        protected override void BindViewModel()
        {
            base.BindViewModel();
            // A one-way binding, so the toolbar shows the loop's name.
            SaveBinding(this.SetBinding(() => ViewModel.LoopName, () => toolbar.Title));
            SaveBinding(this.SetBinding(() => ViewModel.HolidayTemperatureText)
                            .WhenSourceChanges(() => holidayTemperatureText.Text = ViewModel.HolidayTemperatureText));
            // The smart grid text and visibility are copied once when binding runs. Unlike the
            // bound values, they do not follow later changes in the view model.
            smartGridValue.Text = ViewModel.SmartGridModeText;
            smartGridInfoText.Text = ViewModel.SmartGridModeInfoMessage;
            smartGridView.SetIsVisible(ViewModel.SmartGridEnabled);
            smartGridInfoText.SetIsVisible(ViewModel.SmartGridEnabled);

            SaveBinding(this.SetBinding(() => ViewModel.IsNightSetbackEnabled, () => nightSetbackSwitch.Checked));
            SaveBinding(this.SetBinding(() => ViewModel.SmartGridEnabledMessage)
                            .WhenSourceChanges(() =>
                            {
                                message_text.Text = ViewModel.SmartGridEnabledMessage;
                                // The message icon is shown only when the message equals the
                                // energy-saving string. Any other message hides it.
                                if (ViewModel.SmartGridEnabledMessage == Strings.SaveEnergyMessage)
                                    message_icon.SetIsVisible(true);
                                else
                                    message_icon.SetIsVisible(false);
                            }));
            // Seeding _prevModeIndex from the view model keeps it in step with the toggle that is
            // checked just below. This lets the first manual tap after opening decide correctly
            // whether to confirm.
            _prevModeIndex = ViewModel.ManualModeIndex;
            if (ViewModel.ManualModeIndex == 0)
                toggle_button_group.Check(btn_manual.Id);
            else
                toggle_button_group.Check(btn_smart.Id);

           // The handler is attached after the switch binding has set its initial state. Any later
           // change, including one pushed by the binding, goes to the view model, which acts only
           // on a change away from its state.
           nightSetbackSwitch.CheckedChange += NightSetbackSwitch_CheckedChange;
        }

        private void NightSetbackSwitch_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // The switch's new state is handed to the view model, which shows the confirmation for
            // it.
            ViewModel.ShowNightSetbackConfirmationDialog(nightSetbackSwitch.Checked);
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            // Rename comes from the toolbar menu. It is handled first and reports the click as
            // consumed.
            if (item.ItemId == Resource.Id.rename)
            {
                ViewModel.RenameHeatingLoopCommand.Execute(null);
                return true;
            }
            // Any other item comes from the mode popup, which is closing, so the manual button's
            // icon is restored.
            btn_manual.SetIconResource(Resource.Drawable.ic_circle_toggle);
            if (item.ItemId == Resource.Id.action_cooling)
            {
               // Selection is cleared from every option before the matching mode is marked, so at
               // most one option stays Selected.
               ViewModel.DropdownOptions.Apply(d => d.Selected = false);
                var selected = ViewModel.DropdownOptions.SingleOrDefault(d => d.Mode == HeatingLoopTemperatureChangeViewModel.ManualOperationMode.ManualOperationModeType.Cooling);
                if (selected != null)
                    selected.Selected = true;
                // The option's position in DropdownOptions is what SetManualMode receives. For
                // example, with options Heating, Cooling and StandBy, choosing cooling passes 1.
                var selectedIndex = ViewModel.DropdownOptions.IndexOf(selected);
                ViewModel.SetManualMode(selectedIndex);
            }
            else if (item.ItemId == Resource.Id.action_heating)
            {
                ViewModel.DropdownOptions.Apply(d => d.Selected = false);
                var selected = ViewModel.DropdownOptions.SingleOrDefault(d => d.Mode == HeatingLoopTemperatureChangeViewModel.ManualOperationMode.ManualOperationModeType.Heating);
                if (selected != null)
                    selected.Selected = true;
                var selectedIndex = ViewModel.DropdownOptions.IndexOf(selected);
                ViewModel.SetManualMode(selectedIndex);
            }
            else if (item.ItemId == Resource.Id.action_standby)
            {
               ViewModel.DropdownOptions.Apply(d => d.Selected = false);
                var selected = ViewModel.DropdownOptions.SingleOrDefault(d => d.Mode == HeatingLoopTemperatureChangeViewModel.ManualOperationMode.ManualOperationModeType.StandBy);
                if (selected != null)
                    selected.Selected = true;
                var selectedIndex = ViewModel.DropdownOptions.IndexOf(selected);
                ViewModel.SetManualMode(selectedIndex);
            }
            // Popup items are handled above but still return false here. Only rename reports the
            // click as consumed.
            return false;
        }

        public void OnDismiss(PopupMenu menu)
        {
            // Runs however the popup closes, so the icon that was swapped while the menu was open
            // is always restored.
            btn_manual.SetIconResource(Resource.Drawable.ic_circle_toggle);
            // If nothing was chosen and no earlier choice is still marked, the loop falls back to
            // smart mode and the toggle group follows.
            if (!ViewModel.DropdownOptions.Any(d => d.Selected))
            {
                OnSmartMode(null, null);
                toggle_button_group.Check(btn_smart.Id);
            }
        }
	}
}
