/*
 * Backs a screen for one heating loop where the user renames the loop, steps its holiday
 * temperature offset, switches night setback and picks smart or manual operation. Init reads the
 * navigation parameters, fills the mode dropdown and smart-grid texts, and shows the cached
 * temperatures. It then starts a background fetch that refreshes the shared loop object and pushes
 * temperatures and name to the view on the main thread. Each user action writes one data point
 * through the device repository and changes local state only on success; failed holiday and night
 * setback writes roll back their optimistic change. Mode and rename changes clear the home cache
 * and flag the home view model to reload.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using Microsoft.AppCenter.Crashes;
using LormeBex.Core.Common;
using LormeBex.Core.IOC;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using static LormeBex.Core.Service.Api.Response.Device;
using static LormeBex.Core.Service.Api.Response.Device.HeatingLoopOperationMode;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel.Landing.InviteUsers
{
    public class HeatingLoopTemperatureChangeViewModel : MTBaseViewModel
    {
        private readonly ICacheProvider _cacheProvider;
        private readonly IDeviceRepository _deviceRepository;
        /// <summary>
        /// Set from the navigation parameters in Init; supplies the smart guard for smart-grid
        /// texts and the heating loop list that ChangeTemperature logs.
        /// </summary>
        private SitesAndBuildings _building;
        /// <summary>
        /// The device passed in by the caller, not a copy. Init, the background refresh and every
        /// action mutate it, so the caller's list sees the changes.
        /// </summary>
        private Device _loop;
        private string _loopName;
        private double _reducedHolidayTemperature;
        /// <summary>
        /// Caller-supplied callback, run with the loop id and new name after a successful rename;
        /// may be null.
        /// </summary>
        private Action<long, string> _onRename;
        private bool _isNightSetbackEnabled;
        private string _saveEnergyInfoMessage;
        private string _smartGridEnabledMessage;
        /// <summary>
        /// Caller-supplied callback, run with the loop id and new mode after a successful mode
        /// write; may be null.
        /// </summary>
        private Action<long, HeatingLoopOperationMode> _onModeChange;

public string LoopName
        {
            get => _loopName;
            set => Set(ref _loopName, value);
        }

        public double ReducedHolidayTemperature
        {
            get => _reducedHolidayTemperature;
            // Incoming values are limited by Clamp to -20..0, so a step past the limit leaves the
            // value where it is: at 0, adding 0.5 stays 0. HolidayTemperatureText is notified even
            // when the value did not change.
            set { Set(ref _reducedHolidayTemperature, value.Clamp(-20, 0)); RaisePropertyChanged(nameof(HolidayTemperatureText)); }
        }

        /// <summary>
        /// The holiday temperature shown is the set temperature plus the negative offset, formatted
        /// with one decimal: set 21 and offset -3 give "18.0" with the Celsius symbol.
        /// </summary>
        public string HolidayTemperatureText => (ReducedHolidayTemperature + CurrentSetTemperature).ToString("0.0", CultureInfo.InvariantCulture).WithCelsiusSymbol();

        /// <summary>
        /// Raises no change notice of its own, so it must be assigned before
        /// ReducedHolidayTemperature, whose setter refreshes the derived text.
        /// </summary>
        public double CurrentSetTemperature { get; set; }

        public string LoopId { get; }

        public RelayCommand<int> RenameHeatingLoopCommand { get; }

        public bool IsNightSetbackEnabled
        {
            get => _isNightSetbackEnabled;
            set
            {
                // When Set reports no change, the notice is still raised so a bound switch the
                // user already flipped re-reads the stored value and flips back. The confirmation
                // dialog relies on this after a cancel or a failed write.
                if (!Set(ref _isNightSetbackEnabled, value))
                {
                    RaisePropertyChanged(nameof(IsNightSetbackEnabled));
                }
            }
        }

        /// <summary>
        /// This and the two properties below are plain auto-properties with no change notice, so
        /// they only reach the view if set in Init before binding.
        /// </summary>
        public bool SmartGridEnabled { get; set; }

        public string SmartGridModeText { get; set; }

        public string SmartGridModeInfoMessage { get; set; }

        public string SaveEnergyInfoMessage
        {
            get => _saveEnergyInfoMessage;
            set { Set(ref _saveEnergyInfoMessage, value); }
        }

        public string SmartGridEnabledMessage
        {
            get => _smartGridEnabledMessage;
            set { Set(ref _smartGridEnabledMessage, value); }
        }

        /// <summary>
        /// Holds Heating, then Cooling only if the loop supports it, then StandBy, so a given index
        /// does not always mean the same mode.
        /// </summary>
        public ObservableRangeCollection<ManualOperationMode> DropdownOptions { get; } = new ObservableRangeCollection<ManualOperationMode>();

        /// <summary>
        /// 0 for manual and 1 for smart; derived once in Init from the loop's mode.
        /// </summary>
        public int ManualModeIndex { get; set; }

        public HeatingLoopOperationMode ManualMode { get; set; }

        public HeatingLoopTemperatureChangeViewModel(IMTNavigationService navigationService, IHudService hudService, ICacheProvider cacheProvider, IDeviceRepository deviceRepository) : base(navigationService, hudService)
        {
            _cacheProvider = cacheProvider;
            _deviceRepository = deviceRepository;
            RenameHeatingLoopCommand = new RelayCommand<int>(OnRenameHeatingLoop);
        }

        /// <summary>
        /// Without a NavParams object, Init returns early and leaves every field null, so the
        /// actions would later fail on _loop or _building.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            if (!(NavigationParam is NavParams navParams))
            {
                return;
            }

            _building = navParams.Building;
            _loop = navParams.Loop;
            _onRename = navParams.OnLoopRename;
            _onModeChange = navParams.OnOperationModeChange;

            LoopName = _loop.InstanceName;

            // Heating and StandBy are always added, which makes the non-null assertions below
            // hold; only Cooling depends on the loop.
            DropdownOptions.Add(new ManualOperationMode { Title = Strings.HeatingLoopStatusHeating, Mode = ManualOperationMode.ManualOperationModeType.Heating });

            if (_loop.IsCoolingModeAvailable)
            {
                DropdownOptions.Add(new ManualOperationMode { Title = Strings.HeatingLoopStatusCooling, Mode = ManualOperationMode.ManualOperationModeType.Cooling });
            }

            DropdownOptions.Add(new ManualOperationMode { Title = Strings.HeatingLoopStatusStandby, Mode = ManualOperationMode.ManualOperationModeType.StandBy });

            IsNightSetbackEnabled = _loop.NightSetbackEnabled;

            ManualMode = _loop.ManualOperationMode;

            // Index 0 is manual mode and index 1 is smart (automatic) mode, as the screen's
            // toggle reads it.
            ManualModeIndex = 0;

            if (ManualMode == Auto)
            {
                ManualModeIndex = 1;
            }

            // Cooling can be the stored mode while the loop reports no cooling option, so its
            // lookup is null-checked instead of asserted. In Auto mode no option is marked
            // selected.
            if (ManualMode == Cooling)
            {
                var coolingOption = DropdownOptions.SingleOrDefault(a => a.Mode == ManualOperationMode.ManualOperationModeType.Cooling);
                if (coolingOption != null)
                {
                    coolingOption.Selected = true;
                }
            }
            else if (ManualMode == HeatingLoopOperationMode.Heating)
            {
                DropdownOptions.SingleOrDefault(a => a.Mode == ManualOperationMode.ManualOperationModeType.Heating)!.Selected = true;
            }
            else if (ManualMode == HeatingLoopOperationMode.StandBy)
            {
                DropdownOptions.SingleOrDefault(a => a.Mode == ManualOperationMode.ManualOperationModeType.StandBy)!.Selected = true;
            }

            // Set SG settings
            var smartGuard = _building.SmartGuards.FirstOrDefault();
            if (smartGuard != null)
            {
                // Mode strings "0" and "1" count as smart grid off; any other value, including an
                // unknown one, counts as on.
                SmartGridEnabled = !smartGuard.SmartGridMode.Equals("0") && !smartGuard.SmartGridMode.Equals("1");

                // An unrecognised mode falls back to the push title, but the info message below
                // falls back to an empty string.
                SmartGridModeText = smartGuard.SmartGridMode switch
                {
                    "2" => Strings.HeatingLoop_SmartGridPush,
                    "3" => Strings.HeatingLoop_SmartGridEco,
                    "4" => Strings.HeatingLoop_SmartGridForced,
                    _ => Strings.HeatingLoop_SmartGridPush
                };

                SmartGridModeInfoMessage = smartGuard.SmartGridMode switch
                {
                    "2" => Strings.HeatingLoop_SmartPushMessage,
                    "3" => Strings.HeatingLoop_SmartEcoMessage,
                    "4" => Strings.HeatingLoop_SmartForcedMessage,
                    _ => string.Empty
                };
            }
            else
            {
                // Without a smart guard the screen shows smart grid off with the push title and no
                // info message.
                SmartGridEnabled = false;
                SmartGridModeText = Strings.HeatingLoop_SmartGridPush;
                SmartGridModeInfoMessage = string.Empty;
            }

            // The save-energy message is shown only when smart mode is selected (index 1).
            // SetAutoMode and SetManualMode change it later.
            if (ManualModeIndex == 1)
            {
                SmartGridEnabledMessage = Strings.SaveEnergyMessage;
            }
            else
            {
                SmartGridEnabledMessage = string.Empty;
            }

            // First shows the values already on the loop; the background fetch may replace them
            // later.
            UpdateTemperature(_loop);

            StartLoadInBackgroundTask();
        }

        /// <summary>
        /// Fire-and-forget: nothing awaits or cancels the task, and it runs even if the user leaves
        /// the screen.
        /// </summary>
        private void StartLoadInBackgroundTask()
        {
            Task.Run(async () =>
            {
                // Runs on a thread-pool thread, so the loop fields below are written off the main
                // thread.
                var result = await _deviceRepository.GetLatestDataPointValues(_loop.UniqueId);

                // A null or failed result leaves the loop and view as they are.
                if (result is not { IsSuccess: true })
                {
                    return;
                }

                // A missing data point sets the field to null, which UpdateTemperature then reads
                // as 0.
                _loop.CurrentSetTemperature = result.Value.CurrentSetTemperature?.RequestedOrActualValue;
                _loop.ReducedNightTemperature = result.Value.ReducedNightTemperature?.RequestedOrActualValue;
                _loop.ReducedHolidayTemperature = result.Value.ReducedHolidayTemperature?.RequestedOrActualValue;

                var manualMode = result.Value.ManualOperationMode?.RequestedOrActualValue;

                // Three server values map to Auto; a value not listed here, or a missing one,
                // leaves the stored mode unchanged.
                if (manualMode == "Auto" || manualMode == "Normal" || manualMode == "Reduced")
                {
                    _loop.ManualOperationMode = Device.HeatingLoopOperationMode.Auto;
                }
                else if (manualMode == "Heating")
                {
                    _loop.ManualOperationMode = Device.HeatingLoopOperationMode.Heating;
                }
                else if (manualMode == "Cooling")
                {
                    _loop.ManualOperationMode = Device.HeatingLoopOperationMode.Cooling;
                }
                else if (manualMode == "Standby")
                {
                    _loop.ManualOperationMode = Device.HeatingLoopOperationMode.StandBy;
                }

                // The server may report night setback as "true" or "1". Anything else, or a
                // missing data point, counts as disabled.
                if (result.Value.NightSetbackEnabled != null && result.Value.NightSetbackEnabled.RequestedOrActualValue.Equals("true"))
                {
                    _loop.NightSetbackEnabled = true;
                }
                else
                {
                    if (result.Value.NightSetbackEnabled != null && result.Value.NightSetbackEnabled.RequestedOrActualValue.Equals("1"))
                    {
                        _loop.NightSetbackEnabled = true;
                    }
                    else
                    {
                        _loop.NightSetbackEnabled = false;
                    }
                }

                // Persists the refreshed loop through the cached buildings, since _loop belongs to
                // them.
                _cacheProvider.SaveBuildings();

                // Only temperatures and name go to the view. The refreshed mode and night setback
                // stay on the loop and are not copied to ManualMode, ManualModeIndex or
                // IsNightSetbackEnabled.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    UpdateTemperature(_loop);
                });
            });
        }

        /// <summary>
        /// Parses the loop's string temperatures with the invariant culture; a null string gives 0
        /// and a non-numeric one throws. The night value is parsed only for logging.
        /// </summary>
        private void UpdateTemperature(Device loop)
        {
            var current = Convert.ToDouble(loop.CurrentSetTemperature, CultureInfo.InvariantCulture);
            var night = Convert.ToDouble(loop.ReducedNightTemperature, CultureInfo.InvariantCulture);
            var holiday = Convert.ToDouble(loop.ReducedHolidayTemperature, CultureInfo.InvariantCulture);

            Logger.Debug("({@LoopName}) current: {@CurrentTemp}, night: {@NightTemp}, holiday: {@HolidayTemp}", loop.InstanceName, current, night, holiday);

            // The set temperature comes first so that the holiday setter's change notice finds the
            // current value.
            CurrentSetTemperature = current;
            ReducedHolidayTemperature = holiday;

            LoopName = loop.InstanceName;
        }

        /// <summary>
        /// Runs as async void, so callers cannot await it and an exception thrown after the await
        /// is not returned to them. The index argument is not read, and only the Holiday type has a
        /// case.
        /// </summary>
        private async void ChangeTemperature(int index, ReducedTemperatureType reducedTemperatureType, double byValue)
        {
            // Stops any home screen load in progress before this change is written.
            Resolver.Resolve<HomeViewModel>().CancelLoad();

            var loop = _loop;
            if (loop == null)
            {
                return;
            }

            switch (reducedTemperatureType)
            {
                case ReducedTemperatureType.Holiday:
                    var previousHolidayTemperature = loop.ReducedHolidayTemperature;
                    // The offset moves first and the clamped result is written back as an
                    // invariant string: -3 plus 0.5 gives -2.5, sent as "-2.5".
                    ReducedHolidayTemperature += byValue;
                    loop.ReducedHolidayTemperature = ReducedHolidayTemperature.ToString(CultureInfo.InvariantCulture);
                    // A failed write is reported, and the local and cached value go back to the
                    // previous number.
                    var result = await _deviceRepository.SetDatapointValueAsync(_loop.UniqueId, "5241", loop.ReducedHolidayTemperature);
                    if (result.IsFailed)
                    {
                        Hud.ShowError(result.Errors);
                        App.Instance.TrackError(result.Errors);
                        loop.ReducedHolidayTemperature = previousHolidayTemperature;
                        ReducedHolidayTemperature = Convert.ToDouble(previousHolidayTemperature, CultureInfo.InvariantCulture);
                    }
                    break;
            }

            // Logs every loop in the building and then saves the cache, whether or not the write
            // succeeded; after a failure the saved value is the restored one.
            _building.HeatingLoops.Apply(a =>
            {
                Logger.Debug("({@LoopName}) current: {@CurrentTemp}, night: {@NightTemp}, holiday: {@HolidayTemp}", a.InstanceName, a.CurrentSetTemperature, a.ReducedNightTemperature, a.ReducedHolidayTemperature);
            });

            _cacheProvider.SaveBuildings();
        }

        public void OnIncreaseTemperature(int index, ReducedTemperatureType reducedTemperatureType)
        {
            // Each step is half a degree; 0.5f converts to double exactly.
            ChangeTemperature(index, reducedTemperatureType, 0.5f);
        }

        public void OnDecreaseTemperature(int index, ReducedTemperatureType reducedTemperatureType)
        {
            ChangeTemperature(index, reducedTemperatureType, -0.5f);
        }

        /// <summary>
        /// Reached through RenameHeatingLoopCommand; the index argument is not read.
        /// </summary>
        private async void OnRenameHeatingLoop(int index)
        {
            // The prompt is prefilled with the current name; cancelling ends here with no loading
            // indicator shown.
            var renameDialogResult = await Hud.PromptAsync(string.Empty, Strings.Dialog_RenameHeatingLoopsTitle, Strings.Rename, Strings.Cancel, LoopName ?? string.Empty);

            if (!renameDialogResult.Ok)
            {
                return;
            }

            try
            {
                Hud.ShowLoading(Strings.Loading);
                var renameResult = renameDialogResult.Text;

                Logger.Debug("Renaming to {FriendlyName}", renameResult);

                // A result that is not a success changes nothing and shows nothing; only a thrown
                // exception reaches the error dialog.
                if ((await _deviceRepository.RenameInstanceAsync(_loop.Id, renameResult)).IsSuccess)
                {
                    LoopName = renameResult;
                    _loop.InstanceName = renameResult;
                    _onRename?.Invoke(_loop.Id, renameResult);

                    // The home data is dropped from the cache and the home view model flagged, so
                    // the home screen loads fresh data with the new name.
                    _cacheProvider.ClearHomeData();

                    Resolver.Resolve<HomeViewModel>().SetShouldReload();
                }
            }
            catch (Exception e)
            {
                // The error dialog is awaited before logging and tracking, and the finally block
                // then hides the loading indicator.
                await Hud.ShowError(e.Message, Strings.Error, Strings.Ok, null);
                Logger.Error(e.Message);
                Crashes.TrackError(e);
                Hud.HideLoading();
            }
            finally
            {
                Hud.HideLoading();
            }
        }

        /// <summary>
        /// Called with the switch's new state. Turning it on needs a confirmation; both paths set
        /// the toggle first and write data point "5179" as "true" or "false".
        /// </summary>
        public async Task ShowNightSetbackConfirmationDialog(bool isOn)
        {
            // The switch also reports what the binding sets, e.g. the toggle put back after a failed
            // write; only a change away from the shown state comes from the user.
            if (isOn == IsNightSetbackEnabled)
            {
                return;
            }

            if (isOn)
            {
                var dialogConfirmation = await Hud.ShowMessage(Strings.ConfirmNightSetbackDialog_Message.ReplaceNewLines(), Strings.ConfirmNightSetbackDialog_Title, Strings.ConfirmNightSetbackDialog_Confirm.ReplaceNewLines(), Strings.Cancel);
                if (dialogConfirmation)
                {
                    // Set before the write so the switch stays on while the call runs; the loop
                    // itself is changed only after success.
                    IsNightSetbackEnabled = true;

                    Hud.ShowLoading(Strings.Loading);
                    var result = await _deviceRepository.SetDatapointValueAsync(_loop.UniqueId, "5179", IsNightSetbackEnabled ? "true" : "false");
                    if (result.IsFailed)
                    {
                        Hud.HideLoading();
                        Hud.ShowError(result.Errors);

                        App.Instance.TrackError(result.Errors);

                        // Turns the toggle back off because the write failed and the loop still
                        // holds the old value.
                        IsNightSetbackEnabled = false;

                        return;
                    }

                    _loop.NightSetbackEnabled = IsNightSetbackEnabled;

                    Hud.HideLoading();
                }
                else
                {
                    // The user declined, so the value stays false. The setter's notice for the
                    // unchanged value makes the bound switch go back off.
                    IsNightSetbackEnabled = false;
                }
            }
            else
            {
                // Turning night setback off needs no confirmation. On failure the toggle goes back
                // on, as the server was not changed.
                IsNightSetbackEnabled = false;

                Hud.ShowLoading(Strings.Loading);
                var result = await _deviceRepository.SetDatapointValueAsync(_loop.UniqueId, "5179", IsNightSetbackEnabled ? "true" : "false");
                if (result.IsFailed)
                {
                    Hud.HideLoading();
                    Hud.ShowError(result.Errors);

                    App.Instance.TrackError(result.Errors);

                    IsNightSetbackEnabled = true;

                    return;
                }

                _loop.NightSetbackEnabled = IsNightSetbackEnabled;

                Hud.HideLoading();
            }
        }

        /// <summary>
        /// Only asks; the caller decides whether to go on to SetManualMode.
        /// </summary>
        public async Task<bool> ConfirmManualMode()
        {
            return await Hud.ShowMessage(Strings.ConfirmManualModeDialog_Message.ReplaceNewLines(), Strings.ConfirmManualModeDialog_Title, Strings.ConfirmManualModeDialog_Confirm.ReplaceNewLines(), Strings.Cancel);
        }

        /// <summary>
        /// Async void, called from the view to switch to smart mode by writing "0" to data point
        /// "5004".
        /// </summary>
        public async void SetAutoMode()
        {
            // Clears every dropdown selection and shows the save-energy message before the write.
            // A failed write does not restore them.
            DropdownOptions.Apply(a => { a.Selected = false; });

            SmartGridEnabledMessage = Strings.SaveEnergyMessage;

            Hud.ShowLoading(Strings.Loading);

            var result = await _deviceRepository.SetDatapointValueAsync(_loop.UniqueId, "5004", "0");
            if (result.IsFailed)
            {
                Hud.HideLoading();
                Hud.ShowError(result.Errors);

                App.Instance.TrackError(result.Errors);

                return;
            }

            // Stored as Auto only after the server accepted the change.
            _loop.ManualOperationMode = HeatingLoopOperationMode.Auto;

            var homeVm = Resolver.Resolve<HomeViewModel>();

            _cacheProvider.ClearHomeData();

            homeVm.SetShouldReload();

            // The caller is told after the home cache is cleared and the reload flagged.
            _onModeChange?.Invoke(_loop.Id, _loop.ManualOperationMode);

            Hud.HideLoading();
        }

        /// <summary>
        /// The index points into DropdownOptions. With cooling not available the list is [Heating,
        /// StandBy], so index 1 sends "3" (StandBy), while with cooling it sends "5" (Cooling).
        /// </summary>
        public async void SetManualMode(int index)
        {
            // -1 means no entry is selected, so nothing is written.
            if (index == -1)
            {
                return;
            }

            SmartGridEnabledMessage = string.Empty;

            var selectedMode = DropdownOptions.ElementAtOrDefault(index);

            // "4" is the default, so Heating and an out-of-range index both send the heating
            // value.
            var modeValue = "4";

            if (selectedMode != null)
            {
                if (selectedMode.Mode == ManualOperationMode.ManualOperationModeType.Cooling)
                {
                    modeValue = "5";
                }
                else if (selectedMode.Mode == ManualOperationMode.ManualOperationModeType.StandBy)
                {
                    modeValue = "3";
                }
            }

            Hud.ShowLoading(Strings.Loading);

            var result = await _deviceRepository.SetDatapointValueAsync(_loop.UniqueId, "5004", modeValue);
            if (result.IsFailed)
            {
                Hud.HideLoading();
                Hud.ShowError(result.Errors);

                App.Instance.TrackError(result.Errors);

                return;
            }

            // Maps the value that was sent back to the loop's mode; this covers all three values
            // that can be sent.
            if (modeValue == "5")
            {
                _loop.ManualOperationMode = Cooling;
            }
            else if (modeValue == "4")
            {
                _loop.ManualOperationMode = HeatingLoopOperationMode.Heating;
            }
            else if (modeValue == "3")
            {
                _loop.ManualOperationMode = HeatingLoopOperationMode.StandBy;
            }

            var homeVm = Resolver.Resolve<HomeViewModel>();

            _cacheProvider.ClearHomeData();

            homeVm.SetShouldReload();

            _onModeChange?.Invoke(_loop.Id, _loop.ManualOperationMode);

            Hud.HideLoading();
        }

        /// <summary>
        /// Passed through NavigationParam and read only in Init; the two callbacks may be left
        /// null.
        /// </summary>
        public class NavParams
        {
            public SitesAndBuildings Building { get; set; }

            public Device Loop { get; set; }

            public Action<long, string> OnLoopRename { get; set; }

            public Action<long, HeatingLoopOperationMode> OnOperationModeChange { get; set; }
        }

        /// <summary>
        /// One entry in the manual mode dropdown; Title is shown and Mode decides which value
        /// SetManualMode sends.
        /// </summary>
        public class ManualOperationMode
        {
            public string Title { get; set; }
            public ManualOperationModeType Mode { get; set; }
            /// <summary>
            /// Init marks the entry matching the loop's mode; SetAutoMode clears it on every entry.
            /// </summary>
            public bool Selected { get; set; }

            public enum ManualOperationModeType
            {
                Heating,
                Cooling,
                StandBy
            }
        }
    }
}
