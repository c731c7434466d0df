/*
 * Drives the home list of buildings and messages. LoadData shows any cached home data first, then
 * fetches fresh data through the home data facade on a background task and replaces the bound
 * collection on the main thread. The hasLoaded and IsBusy flags together decide when a load runs:
 * OnAppearing loads once, and several paths clear hasLoaded so that the next appearance loads
 * again. Commands and public handlers open the energy, messages, contact, QR scanner, calendar and
 * holiday planning pages. They pass callbacks that later change loops or building descriptions,
 * save the list back to the cache on a background task, and pulse ShouldReloadList so the view
 * redraws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using LormeBex.Core.Common;
using LormeBex.Core.IOC;
using LormeBex.Core.Localization;
using LormeBex.Core.Model;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using static LormeBex.Core.Service.Api.Response.Device;
using LormeBex.Core.UI;
using LormeBex.Core.ViewModel.Energy;
using LormeBex.Core.ViewModel.Landing.Home;
using LormeBex.Core.ViewModel.Landing.InviteUsers;
using LormeBex.Core.ViewModel.Messages;
using Xamarin.Essentials;
using CalendarViewModel = LormeBex.Core.ViewModel.Landing.Home.CalendarViewModel;

namespace LormeBex.Core.ViewModel
{
    /// <summary>
    /// Page model for the home page; navigation and HUD come from the base class through Nav and
    /// Hud, and busy state through IsBusy.
    /// </summary>
    public class HomeViewModel : MTBaseViewModel
    {
        private readonly IBuildingRepository _buildingRepository;
        private readonly ICacheProvider _cacheProvider;

        /// <summary>
        /// Loads the home list and sends operating-mode and holiday-plan changes; its static
        /// helpers recompute holiday flags on the in-memory building items.
        /// </summary>
        private readonly IHomeDataFacade _homeDataFacade;

        private readonly IDeviceRepository _deviceRepo;


        /// <summary>
        /// True while cached items are already shown and a fresh fetch runs behind them, so the
        /// view can show a quieter progress state than the full loading HUD.
        /// </summary>
        private bool _isLoadingInBackground;
        private bool isRefreshing;
        /// <summary>
        /// Set true by OnAppearing just before it loads. It is cleared by SetShouldReload,
        /// CancelLoad, OnForeground, an offline or failed load, and a call skipped because another
        /// load was running.
        /// </summary>
        private bool hasLoaded;
        private bool _shouldReloadList;

        public int BuildingPosition { get; set; } = -1;

        /// <summary>
        /// A new source is created on every LoadData call and its token goes to the facade;
        /// CancelLoad acts only on the one from the latest call.
        /// </summary>
        private CancellationTokenSource cancelLoadingToken;

        /// <summary>
        /// True while a scanned QR code is being assigned. LoadData's finally block then leaves the
        /// loading HUD alone, because the scan handler owns that HUD until it finishes.
        /// </summary>
        private bool _isAssigningBuilding;

        private readonly IUserRepository _userRepository;

        private readonly INotificationsService _notificationsService;

        /// <summary>
        /// Mixed list of building and message items, bound by the view. It stays null until the
        /// first SetHomeData, which creates it; later loads refill the same instance. Positions
        /// passed to GetBuilding and the holiday handlers index this list, messages included.
        /// </summary>
        public ObservableRangeCollection<object> BuildingsAndMessages { get; private set; }
        public RelayCommand ContactCommand { get; }
        public RelayCommand AddBuildingCommand { get; }
        public RelayCommand EmailSupportCommand { get; }
        public RelayCommand<object> ItemSelectedCommand { get; }

        public RelayCommand RefreshCommand { get; }


        public bool IsLoadingInBackground
        {
            get { return _isLoadingInBackground; }
            set { Set(ref _isLoadingInBackground, value); }
        }

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            private set { Set(ref isRefreshing, value); }
        }

        /// <summary>
        /// Starts true and is recomputed after every fetch as "all cached buildings have
        /// SmartComfort"; All on an empty list is true, so the tab also stays hidden with no
        /// buildings.
        /// </summary>
        private bool _hideOverviewTab = true;
        public bool HideOverviewTab
        {
            get { return _hideOverviewTab; }
            set { this.Set(ref _hideOverviewTab, value); }
        }

        /// <summary>
        /// Preferences key under which the time of the last manual-mode reminder is stored as a
        /// round-trip ("o") UTC string.
        /// </summary>
        private const string LoopInManualModeWarningDate = nameof(LoopInManualModeWarningDate);

        /// <summary>
        /// Works as a one-shot signal. Setting true raises PropertyChanged while the field is still
        /// true, so handlers reading the getter see true; the field is then reset to false. Setting
        /// false raises nothing.
        /// </summary>
        public bool ShouldReloadList
        {
            get { return _shouldReloadList; }
            set
            {
                _shouldReloadList = value;

                if (_shouldReloadList)
                {
                    RaisePropertyChanged(nameof(ShouldReloadList));
                }

                _shouldReloadList = false;
            }
        }

        /// <summary>
        /// Does not load by itself; it only makes the next OnAppearing run LoadData again.
        /// </summary>
        public void SetShouldReload()
        {
            hasLoaded = false;
        }

        /// <summary>
        /// With no source yet the null-conditional comparison is false, and an already cancelled
        /// source is skipped, so a second call does nothing.
        /// </summary>
        public void CancelLoad()
        {
            if (cancelLoadingToken?.IsCancellationRequested == false)
            {
                cancelLoadingToken?.Cancel();
                SetShouldReload();
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="HomeViewModel"/> class.
        /// </summary>
        public HomeViewModel(IMTNavigationService navService, 
                             IHudService hudService, 
                             IDeviceRepository deviceRepository,
                             IBuildingRepository buildingRepository,
                             IUserRepository userRepository,
                             INotificationsService notificationsService,
                             ICacheProvider cacheProvider,
                             IHomeDataFacade homeDataFacade)
            : base(navService, hudService)
        {
            _userRepository = userRepository;
            _notificationsService = notificationsService;
            _buildingRepository = buildingRepository;
            _cacheProvider = cacheProvider;
            _homeDataFacade = homeDataFacade;
            _deviceRepo = deviceRepository;
            // Each command is bound once here; ItemSelectedCommand receives the tapped list item
            // as an object.
            ContactCommand = new RelayCommand(OnContactCommand);
            EmailSupportCommand = new RelayCommand(OnEmailSupportCommand);
            AddBuildingCommand = new RelayCommand(OnAddBuildingCommand);
            ItemSelectedCommand = new RelayCommand<object>(OnItemSelectedCommand);
            RefreshCommand = new RelayCommand(OnRefreshCommand);
        }

        /// <summary>
        /// Opens the platform mail composer with the localized subject and a body whose newline
        /// markers are replaced; if the call throws, a plain alert is shown instead.
        /// </summary>
        void OnEmailSupportCommand()
        {
            try
            {
                Email.ComposeAsync(Strings.HomePageEmptyBuildingEmailSubject, Strings.HomePageEmptyBuildingEmailText.ReplaceNewLines(), "support@helpdesk.example");
            }
            catch
            {
                AlertAsync("Email is not available on this device");
            }
        }

        /// <summary>
        /// The scanner calls OnQrCodeScanResult with the decoded key/value pairs;
        /// IsWiFiConnectionCode false selects the building-code mode of that page.
        /// </summary>
        void OnAddBuildingCommand()
        {
            Logger.Verbose("AddBuildingCommand called");
            Nav.NavigateTo(nameof(IMTNavigationKeys.ScanQrCode), new Landing.ScanQrCodeViewModel.NavParams()
            {
                OnScanResult = OnQrCodeScanResult,
                HeaderText = Strings.ScanQrCodeHeaderText,
                IsWiFiConnectionCode = false
            });
        }

        /// <summary>
        /// Reads "gdi" and "type" from the scan. A missing gdi is sent as an empty string, and the
        /// type only feeds the error text: type "SmartGuard" and gdi "123" give the argument
        /// "SmartGuard_123". Exceptions from the repository pass on to the caller after the finally
        /// block.
        /// </summary>
        public async Task OnQrCodeScanResult(Dictionary<string, string> dict)
        {
            // Set before anything awaits, so a load started by the home page reappearing after the
            // scanner does not hide the HUD this handler shows.
            _isAssigningBuilding = true;

            Logger.Verbose("OnQrCodeScanResult called");

            var gdi = string.Empty;
            if (dict.ContainsKey("gdi"))
            {
                gdi = dict["gdi"];
            }

            string deviceType = "SmartGuard";
            if (dict.ContainsKey("type"))
            {
                deviceType = dict["type"];
            }

            try
            {
                await Task.Delay(100);

                Hud.ShowLoading(LormeBex.Core.Localization.Strings.Loading);

                var result = await _buildingRepository.AssignMeToBuildingAsync(gdi);

                if (result.IsSuccess)
                {
                    // Every cached list that can include the new building is dropped, and the
                    // messages page is marked to reload on its next appearance, so no screen keeps
                    // showing the old set.
                    _cacheProvider.ClearSitesAndBuildings();
                    _cacheProvider.ClearHomeData();
                    _cacheProvider.ClearEnergy();
                    _cacheProvider.ClearMessages();
                    Resolver.Resolve<MessagesViewModel>().SetShouldReload();

                    // Cleared before waiting, so a load that ends during the wait hides its own
                    // HUD as usual.
                    _isAssigningBuilding = false;

                    // The home's own reload on coming back from the scanner may still be running,
                    // and LoadData returns at once while it is; the new building needs a load after it.
                    while (IsBusy)
                        await Task.Delay(100);

                    // No HUD from LoadData here, since this handler's HUD stays up until the
                    // finally block; the cleared cache makes this a full fetch.
                    await LoadData(false, false);
                }
                else
                {
                    // Any failed result is reported as the code already being assigned, whatever
                    // the errors say.
                    await Hud.ShowError(string.Format(LormeBex.Core.Localization.Strings.HomePage_ScanQrCodeGdiAlreadyAssigned, deviceType + "_" + gdi), LormeBex.Core.Localization.Strings.Error);
                }
            }
            finally
            {
                // Runs on success, on a failed result and on an exception, so the HUD and flag
                // never stay set.
                Hud.HideLoading();

                _isAssigningBuilding = false;
            }
        }

        /// <summary>
        /// showLoading asks for the full HUD when nothing is cached; clearCache drops the cached
        /// home list first and is passed on to the facade.
        /// </summary>
        public async Task LoadData(bool showLoading, bool clearCache = false)
        {
            // A second call while a load is running returns at once, before the try, so the
            // finally block below does not clear IsBusy of the running load. The page loads
            // again on its next appearance.
            if (IsBusy)
            {
                hasLoaded = false;
                return;
            }

            // Created before the connectivity check, so CancelLoad can act even on a call that
            // turns out to be offline.
            this.cancelLoadingToken = new CancellationTokenSource();

            var isCacheEmpty = false;

            try
            {
                // The offline return happens before IsBusy is set. The finally block still runs,
                // but it leaves the error visible because the network is still not Internet. Retry
                // calls OnAppearing, which loads again because hasLoaded was cleared.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    hasLoaded = false;
                    Hud.ShowGenericError(Strings.GeneralDataErrorTitle, Strings.GeneralDataErrorMessage, Strings.RetryButton, () => { OnAppearing(); });
                    return;
                }

                IsBusy = true;

                // Cache reads, the push-token calls and the fetch run on the thread pool; every
                // change to the bound list is marshalled back with MainThread.
                await Task.Run(async () =>
                {
                    if (clearCache)
                    {
                        _cacheProvider.ClearHomeData();
                    }

                    // Cache-first: whatever is stored is shown at once, then replaced when the
                    // fetch returns.
                    var cachedList = _cacheProvider.GetHomeData();
                    isCacheEmpty = cachedList.IsNullOrEmpty();

                    if (!isCacheEmpty)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            _cacheProvider.GetBuildings();
                            SetHomeData(cachedList);
                        });
                    }

                    // Example: OnAppearing passes true, so an empty cache shows the spinner;
                    // pull-to-refresh passes false with clearCache true, so it shows no HUD and
                    // relies on IsRefreshing instead.
                    if (isCacheEmpty && showLoading)
                    {
                        Hud.ShowLoading(Strings.Loading);
                    }

                    if (!isCacheEmpty)
                    {
                        IsLoadingInBackground = true;
                    }

                    var watch = Stopwatch.StartNew();

                    // In demo mode notifications are not enabled and no push token is sent.
                    if (!Settings.Instance.IsDemo)
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            _notificationsService.EnableNotifications();
                        });

                        // This call catches and logs its own exceptions, so a push-token failure
                        // never fails the home load.
                        await SendPushTokenToServerAsync();
                    }


                    // Any exception from the fetch goes to the catch below; the cached items
                    // already shown stay on screen.
                    var res = await _homeDataFacade.LoadData(clearCache, cancelLoadingToken.Token);

                    var buildings = _cacheProvider.GetBuildings();

                    // Reads buildings from the cache after the fetch, so the flag reflects the
                    // freshly loaded data.
                    HideOverviewTab = buildings.All(a => a.HasSmartComfort);

                    Logger.Information("Loading home data took {Milliseconds}ms", watch.ElapsedMilliseconds);

                    await MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        SetHomeData(res);
                    });
                });
            }
            catch (Exception ex)
            {
                // IsBusy is also cleared in finally; the HUD is hidden here under the same
                // condition used there, so it may be hidden twice. A failed load is loaded again
                // on the next appearance.
                IsBusy = false;
                hasLoaded = false;

                if (isCacheEmpty && showLoading)
                    Hud.HideLoading();

                HandleError(ex);
            }
            finally
            {
                // Runs on every exit, including the offline return and the catch, so IsBusy and
                // the background flag are always reset.
                IsBusy = false;

                IsLoadingInBackground = false;
                // Matches the condition under which the HUD was shown. It is skipped while a
                // scanned building is being assigned, because that handler hides the HUD itself.
                if (isCacheEmpty && showLoading && !_isAssigningBuilding)
                {
                    Hud.HideLoading();
                }

                // Hides any connection error left from an earlier offline attempt once the network
                // is back.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    Hud.HideGenericError();
                }
            }
        }

        /// <summary>
        /// Without a device id, a new GUID is stored on the app before the create call, so every
        /// later call takes the update branch even if creation failed. Failed results are only
        /// logged; exceptions are logged and tracked, never rethrown.
        /// </summary>
        private async Task SendPushTokenToServerAsync()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(App.Instance.DeviceId))
                {
                    App.Instance.DeviceId = Guid.NewGuid().ToString();
                    var pushToken = await _notificationsService.GetPushTokenAsync();
                    Logger.Information("Creating push token on server: {Token}, {DeviceId}", pushToken, App.Instance.DeviceId);

                    var result = await _userRepository.CreatePushToken(pushToken, App.Instance.DeviceId);
                    if (result.IsFailed)
                    {
                        Logger.Error("Creating token on server error {Errors}", result.Errors);
                    }
                }
                else
                {
                    var pushToken = await _notificationsService.GetPushTokenAsync();
                    Logger.Information("Updating push token on server: {Token}, {DeviceId}", pushToken, App.Instance.DeviceId);
                    var result = await _userRepository.UpdatePushToken(pushToken, App.Instance.DeviceId);

                    if (result.IsFailed)
                    {
                        Logger.Error("Updating token on server error {Errors}", result.Errors);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Exception while sending push token");
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// async void because it may await the reminder dialog; callers on the main thread return
        /// before that dialog closes. The first call creates the collection and raises its change,
        /// since the setter raises none; later calls keep the same instance and only replace its
        /// contents.
        /// </summary>
        private async void SetHomeData(List<object> res)
        {
            if (BuildingsAndMessages == null)
            {
                BuildingsAndMessages = new ObservableRangeCollection<object>(res);
                RaisePropertyChanged(() => BuildingsAndMessages);
            }
            else
            {
                BuildingsAndMessages.ReplaceRange(res);
            }

            // A loop counts as manual when ManualOperationMode has a value other than Auto; a
            // building with null HeatingLoops counts as not manual. The first such building is the
            // target of the navigation below.
            BuildingDataItem buildingInLoopMode = BuildingsAndMessages.OfType<BuildingDataItem>().FirstOrDefault(a => a.HeatingLoops?.Any(l => l.ManualOperationMode is not null && l.ManualOperationMode != HeatingLoopOperationMode.Auto) ?? false);
            if (BuildingsAndMessages.OfType<BuildingDataItem>().Any(a => a.HeatingLoops?.Any(l => l.ManualOperationMode is not null && l.ManualOperationMode != HeatingLoopOperationMode.Auto) ?? false))
            {
                // Seeding with DateTime.MinValue makes the elapsed time huge, so the reminder
                // shows the first time a manual loop is ever seen.
                if (!Preferences.ContainsKey(LoopInManualModeWarningDate))
                {
                    var date = DateTime.MinValue.ToUniversalTime().ToString("o");
                    Preferences.Set(LoopInManualModeWarningDate, date);
                }
                var storedDate = Preferences.Get(LoopInManualModeWarningDate, DateTime.MinValue.ToUniversalTime().ToString("o"));
                // RoundtripKind keeps the UTC kind written by the "o" format, so the subtraction
                // from UtcNow compares like with like.
                var lastWarningDate = DateTime.Parse(storedDate, null, System.Globalization.DateTimeStyles.RoundtripKind);

                // Example: if the stored time is one day more than ManualModeReminderDays ago the
                // dialog shows; exactly that many days or fewer shows nothing.
                if ((DateTime.UtcNow - lastWarningDate).TotalDays > Constants.ManualModeReminderDays)
                {
                    var result = await Hud.ShowMessage(Strings.ManualModeReminderDialog_Message.ReplaceNewLines(), Strings.ManualModeReminderDialog_Title, Strings.ManualModeReminderDialog_ChangeSettings.ReplaceNewLines(), Strings.ManualModeReminderDialog_MaintainMode.ReplaceNewLines());
                    // The new time is stored after the dialog closes whatever the choice, so the
                    // next reminder waits a full period again.
                    Preferences.Set(LoopInManualModeWarningDate, DateTime.Now.ToUniversalTime().ToString("o"));
                    // When the dialog returns true, the user is sent to the page under
                    // InviteUsersPageKey with the id of the first manual-mode building found
                    // above.
                    if (result)
                    {
                        Nav.NavigateTo(nameof(IMTNavigationKeys.InviteUsersPageKey), new InviteUsersViewModel.NavParams() { BuildingId = buildingInLoopMode.Id });
                    }
                }
            }
        }

        /// <summary>
        /// async void override, so the caller does not wait for the load. The retry action calls
        /// this method again rather than LoadData, which re-runs the connectivity check first.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                Hud.ShowGenericError(Strings.GeneralDataErrorTitle, Strings.GeneralDataErrorMessage, Strings.RetryButton, () => { OnAppearing(); });
                return;
            }

            Hud.HideGenericError();

            // Loads only once until SetShouldReload, CancelLoad, a failed, offline or skipped
            // load or OnForeground clears hasLoaded.
            if (!hasLoaded)
            {
                // Set before awaiting, so appearances during a running load do not start another
                // one.
                hasLoaded = true;
                await LoadData(true, false);
            }
        } 

        /// <summary>
        /// Returning to the foreground marks the data stale; the load itself happens on the next
        /// OnAppearing.
        /// </summary>
        protected override void OnForeground()
        {
            this.hasLoaded = false;
            base.OnForeground();
        }

        /// <summary>
        /// Clears the cached home list and reloads without the HUD. If a load is already running,
        /// LoadData returns at once and the refresh indicator stops straight away.
        /// </summary>
        async void OnRefreshCommand()
        {
            IsRefreshing = true;
            await LoadData(false, true);
            IsRefreshing = false;
        }

        /// <summary>
        /// Building items open their energy page; error messages open the messages page, passing
        /// the message Date as the MessageId; any other item type is ignored.
        /// </summary>
        public void OnItemSelectedCommand(object obj)
        {
            if (obj is BuildingDataItem bd)
            {
                Nav.NavigateTo(nameof(IMTNavigationKeys.EnergyPageKey), new EnergyViewModel.NavParams()
                {
                    BuildingId = bd.Id
                });
            }
            else if (obj is ErrorMessageDataItem ed)
            {
                Nav.NavigateTo(nameof(IMTNavigationKeys.MessagesPageKey), new MessagesViewModel.NavParams()
                {
                    BuildingId = ed.BuildingId,
                    MessageId = ed.Date
                });
            }
        }

        /// <summary>
        /// The dialog depends on whether smart auto is enabled and on the loop's status text,
        /// compared with the localized status strings. Any other status, or a non-building item,
        /// shows nothing. The dialogs are not awaited.
        /// </summary>
        public void OnInfoButtonCommand(object obj)
        {
            if (obj is BuildingDataItem bd)
            {
                var heatingLoop = bd.GetSelectedHeatingLoop();

                if (heatingLoop.SmartAutoEnabled)
                {
                    if (heatingLoop.StatusText == Strings.HeatingLoopStatusCooling)
                    {
                        Hud.ShowMessage(Strings.SmartModeCoolingInfoDialog_Message,
                            Strings.SmartModeCoolingInfoDialog_Title, Strings.Ok);
                    }
                    else if (heatingLoop.StatusText == Strings.HeatingLoopStatusHeating)
                    {
                        Hud.ShowMessage(Strings.SmartModeHeatingInfoDialog_Message,
                            Strings.SmartModeHeatingInfoDialog_Title, Strings.Ok);
                    }
                    else if (heatingLoop.StatusText == Strings.HeatingLoopStatusStandby)
                    {
                        Hud.ShowMessage(Strings.SmartModeStandbyInfoDialog_Message,
                            Strings.SmartModeStandbyInfoDialog_Title, Strings.Ok);
                    }
                }
                else
                {
                    if (heatingLoop.StatusText == Strings.HeatingLoopStatusHeating)
                    {
                        Hud.ShowMessage(Strings.ManualModeHeatingInfoDialog_Message,
                            Strings.ManualModeHeatingInfoDialog_Title, Strings.Ok);
                    }
                    else if (heatingLoop.StatusText == Strings.HeatingLoopStatusCooling)
                    {
                        Hud.ShowMessage(Strings.ManualModeCoolingInfoDialog_Message,
                            Strings.ManualModeCoolingInfoDialog_Title, Strings.Ok);
                    }
                    else if (heatingLoop.StatusText == Strings.HeatingLoopStatusStandby)
                    {
                        Hud.ShowMessage(Strings.ManualModeStandbyInfoDialog_Message,
                            Strings.ManualModeStandbyInfoDialog_Title, Strings.Ok);
                    }
                }
            }
        }

        void OnContactCommand()
        {
            Nav.NavigateTo(nameof(IMTNavigationKeys.ContactPageKey));
        }



        /// <summary>
        /// async void, so the pages that call it continue at once. Each loop's action is awaited in
        /// turn through RunSafe before the local item is updated and saved.
        /// </summary>
        private async void OnCalendarActivate(
            BuildingDataItem forBuilding,
            List<BuildingDataItem.HeatingLoopItem> loops,
            string startDate,
            string endDate,
            OperatingMode operatingMode
        )
        {
            Logger.Verbose("Changing operating mode");

            foreach (var l in loops)
            {
                await RunSafe(_homeDataFacade.SendOperatingModeAction(forBuilding.Id, l, operatingMode, startDate, endDate));
            }

            // In this class a building's Description holds the id of a linked building used by
            // holiday planning; clearing it drops that link on the local item.
            forBuilding.Description = string.Empty;

            // After the loop changes, holiday-button visibility is recomputed over every building
            // item, then the view is told to redraw and the list is saved.
            HomeDataFacade.CheckShouldShowHolidayButton(BuildingsAndMessages.OfType<BuildingDataItem>());
            ShouldReloadList = true;

            
            SaveCache();
        }

        /// <summary>
        /// Returns null both for an out-of-range position and when the item at that position is a
        /// message. Example: with [message, building], position 0 gives null and position 1 gives
        /// the building.
        /// </summary>
        public BuildingDataItem GetBuilding(int position)
        {
            if (position >= 0 && position < BuildingsAndMessages.Count)
            {
                return BuildingsAndMessages[position] as BuildingDataItem;
            }

            return null;
        }

        /// <summary>
        /// The list is copied by ToList inside the background task and the task is not awaited, so
        /// callers continue before the cache is written.
        /// </summary>
        public void SaveCache()
        {
            Task.Run(() =>
            {
               _cacheProvider.SetHomeData(BuildingsAndMessages.ToList());
            });
        }

        /// <summary>
        /// The order of checks matters. First, a selected loop with an active holiday plan opens
        /// the plan editor. Next comes a plan held by another building that links to this one.
        /// Without a contract, or for a legacy SmartGuard loop, picking the loop's current mode
        /// does nothing. A contract then leads to the calendar modal, and no contract to the modal
        /// without a calendar.
        /// </summary>
        public void ShowCalendar(
            int pos, 
            OperatingMode mode
        )
        {
            var building = GetBuilding(pos);
            var loop = building.GetSelectedHeatingLoop();
            var buildings = BuildingsAndMessages.OfType<BuildingDataItem>();

            if (loop.IsHolidayPlanActive)
            {
                loop.OperatingMode = loop.OperatingMode;
                ShowHolidayPlanning(loop, buildings, building, true);
            }
            else
            {
                loop.OperatingMode = loop.OperatingMode;

                // Finds a building whose Description is this building's id, meaning it links here
                // for holiday planning. SingleOrDefault throws if more than one building holds
                // that id.
                var clickedBuilding = buildings.SingleOrDefault(a => a.Description == building.Id.ToString());
                var loopWithHolidayPlan =
                    clickedBuilding?.HeatingLoops.FirstOrDefault(
                        l => l.IsHolidayPlanActive);

                if (clickedBuilding is not null && loopWithHolidayPlan is not null)
                {
                    // The linked building's plan opens without the change-dates button.
                    this.ShowHolidayPlanning(loopWithHolidayPlan, buildings, clickedBuilding: clickedBuilding, false);
                    return;
                }

                if (!building.HasContract || loop.IsLegacySmartGuardDevice)
                {
                    if (mode == loop.OperatingMode)
                    {
                        return;
                    }
                }

                if (building.HasContract)
                {
                    // The first callback handles a reset of the modal and the second one receives
                    // the chosen start and end dates.
                    var calendarNavParams = CalendarViewModel.NavParams.CreateForOperatingModeOfLoop(mode, loop, () =>
                        {
                            loop.OperatingMode = loop.OperatingMode;
                            SaveCache();
                        },
                        (string startDate, string endDate) =>
                        {
                            if (building.HasMultipleLoops)
                            {
                                // The chooser preselects the clicked loop, matched by UniqueId
                                // rather than by reference.
                                var loopPosition = building.HeatingLoops.FindIndex(a => a.UniqueId == loop.UniqueId);
                                Nav.NavigateTo(nameof(IMTNavigationKeys.MultiHeatingLoopsModeModalPageKey),
                                    new MultiHeatingLoopsViewModel.NavParams()
                                    {
                                        Title = Strings.HeatingLoops,
                                        Subtitle = string.Format(Strings.MultiHeatingLoopDescription, loop.Name),
                                        Options = building.HeatingLoops.Select(a => a.Name).ToList(),
                                        SelectedIndex = loopPosition,
                                        OnReset = () =>
                                        {
                                            loop.OperatingMode = loop.OperatingMode;
                                            SaveCache();
                                        },
                                        OnActivate = (List<int> indices) =>
                                        {
                                            var selectedloops =
                                                building.HeatingLoops.Where((l, index) => indices.Contains(index)).ToList();
                                            OnCalendarActivate(building, selectedloops, startDate, endDate, mode);
                                        }
                                    });

                                return;
                            }

                            // A building with one loop skips the chooser and applies the dates to
                            // the clicked loop.
                            OnCalendarActivate(building, new List<BuildingDataItem.HeatingLoopItem> { loop }, startDate, endDate, mode);
                        });

                    Nav.NavigateTo(nameof(IMTNavigationKeys.CalendarOperatingModeModalPageKey),
                        calendarNavParams);
                }
                else
                {
                    // Only loops not already in the chosen mode are offered. Example: A normal, B
                    // reduced, C normal with mode reduced gives [A, C].
                    var loops = building.HeatingLoops.Where(a => mode != a.OperatingMode).ToList();

                    Nav.NavigateTo(nameof(IMTNavigationKeys.NoCalendarOperatingModeModalPageKey),
                        new NoCalendarViewModel.NavParams()
                        {
                            Mode = mode,
                            Building = building,
                            SelectedLoop = loop,
                            Loops = loops,
                            OnReset = () =>
                            {
                                loop.OperatingMode = loop.OperatingMode;
                                SaveCache();

                            },
                            OnActivate = (List<int> indices) =>
                            {
                                // Here the indices refer to the filtered list, not to
                                // HeatingLoops: index 1 in the example above selects C.
                                var selectedloops =
                                    loops.Where((l, index) => indices.Contains(index)).ToList();

                                if (!selectedloops.Contains(loop))
                                {
                                    loop.OperatingMode = loop.OperatingMode;
                                }

                                // Null dates carry no date range for this change.
                                OnCalendarActivate(building, selectedloops, null, null, mode);
                            }
                        });
                }
            }
        }

        /// <summary>
        /// A selected loop with an active plan opens that plan with the change-dates button.
        /// Otherwise the user picks a target from the buildings GetBuildingsForHolidayPlanning
        /// returns.
        /// </summary>
        public void OnHolidayPlanningClick(int position)
        {
            var buildings = BuildingsAndMessages.OfType<BuildingDataItem>();
            // The cast gives null when the position holds a message or lies outside the list.
            var clickedBuilding = BuildingsAndMessages.ElementAtOrDefault(position) as BuildingDataItem;
            var loop = clickedBuilding.GetSelectedHeatingLoop();
            if (loop is not null && loop.IsHolidayPlanActive)
            {
                this.ShowHolidayPlanning(loop, buildings, clickedBuilding: clickedBuilding, showChangeDatesButton: true);
            }
            else
            {
                var buildingsInReducedState = buildings.GetBuildingsForHolidayPlanning();

                var options = buildingsInReducedState.Select(b => new BuildingChooserViewModel.BuildingOption()
                {
                    Text = b.Name.OrEmpty(),
                    BuildingId = b.Id
                }).ToList();

                var headerText = string.Format(Strings.HolidayPlanBuildinChooserHeader, clickedBuilding.Name);

                var navParams = new BuildingChooserViewModel.NavParams()
                {
                    OnActivate = (selectedIndex) =>
                    {
                        // The chooser index maps back into the filtered building list; an index
                        // outside it is ignored by the check below.
                        var selectedBuilding = buildingsInReducedState.ElementAtOrDefault(selectedIndex);
                        if (selectedBuilding == null) return;
                        
                        Logger.Information("Selected building {BuildingName}", selectedBuilding.Name);

                        var navParams = CalendarViewModel.NavParams.CreateForNewHolidayPlanning(
                            OnHolidayPlanCalendarActivate(buildings, clickedBuilding, selectedBuilding));

                        Nav.NavigateTo(nameof(IMTNavigationKeys.CalendarOperatingModeModalPageKey), navParams);
                    },
                    Options = options,
                    HeaderText = headerText,
                };

                Nav.NavigateTo(nameof(IMTNavigationKeys.HolidayPlanningBuildingSelector), navParams);
            }
        }

        /// <summary>
        /// The change-dates action needs clickedBuilding.Description to hold a numeric building id.
        /// Both loop dates must have values, because .Value throws on a null date.
        /// </summary>
        private void ShowHolidayPlanning(
            BuildingDataItem.HeatingLoopItem loop,
            IEnumerable<BuildingDataItem> buildings,
            BuildingDataItem clickedBuilding,
            bool showChangeDatesButton)
        {
            var navParams = new EditHolidayPlanViewModel.NavParams()
            {
                HeaderText = loop.HolidayPlanningText,
                DeletePlan = OnDeletePlan(buildings, clickedBuilding),
                ShouldShowChangeDatesButton = showChangeDatesButton,
                ChangeDates = () =>
                {

                    if (clickedBuilding.Description.IsNullOrEmpty() || !long.TryParse(clickedBuilding.Description, out var buildingId))
                    {
                        return;
                    }

                    var selectedBuilding = buildings.SingleOrDefault(a => a.Id == buildingId);

                    var calendarNavParams = CalendarViewModel.NavParams.CreateForEditHolidayPlanning(loop.StartDate.Value,
                        loop.EndDate.Value, OnHolidayPlanCalendarActivate(buildings, clickedBuilding, selectedBuilding));

                    Nav.NavigateTo(nameof(IMTNavigationKeys.CalendarOperatingModeModalPageKey), calendarNavParams);
                }
            };

            Nav.NavigateTo(nameof(IMTNavigationKeys.EditHolidayPlan), navParams);
        }

        /// <summary>
        /// The returned delegate is async but typed as Action, so the caller does not wait for it.
        /// A linked building named by the Description is cleared first and given a single-space
        /// description. Next the clicked building's description is set to a single space, and if
        /// that fails the method stops. Last come the plan dates and the local flags.
        /// </summary>
        private Action OnDeletePlan(IEnumerable<BuildingDataItem> buildings, BuildingDataItem clickedBuilding)
        {
            return async () =>
            {
                try
                {
                    Hud.ShowLoading(Strings.Loading);

                    BuildingDataItem selectedBuilding = null;

                    if (!clickedBuilding.Description.IsNullOrEmpty() &&
                        long.TryParse(clickedBuilding.Description, out var buildingId))
                    {
                        selectedBuilding = buildings.SingleOrDefault(a => a.Id == buildingId);

                        if (selectedBuilding is not null)
                        {
                            await ClearHolidayPlanForLoopInBuilding(selectedBuilding, OperatingMode.REDUCED);

                            await _buildingRepository.ChangeBuildingDescriptionAsync(selectedBuilding.Id, " ");
                        }
                    }

                    var result = await _buildingRepository.ChangeBuildingDescriptionAsync(clickedBuilding.Id, " ");

                    if (result.IsFailed)
                    {
                        this.Hud.HideLoading();
                        this.Hud.ShowError(result.Errors);
                        return;
                    }

                    // selectedBuilding is still null here when the Description held no matching
                    // id.
                    var datesResult = await _homeDataFacade.SetHolidayPlanDates(selectedBuilding, clickedBuilding, null, null);

                    // A failed date change shows its errors but does not return, so the local
                    // clearing and save below still run.
                    if (datesResult.IsFailed)
                    {
                        this.Hud.HideLoading();
                        this.Hud.ShowError(datesResult.Errors);
                    }

                    await ClearHolidayPlanForLoopInBuilding(clickedBuilding, OperatingMode.NORMAL);

                    // Holiday flags and button visibility are recomputed on the in-memory items
                    // before the list is saved and redrawn.
                    HomeDataFacade.CheckHolidayPlans(buildings);
                    HomeDataFacade.CheckShouldShowHolidayButton(buildings);

                    SaveCache();
                    ShouldReloadList = true;
                }
                finally
                {
                    Hud.HideLoading();
                }
            };
        }

        /// <summary>
        /// Builds the callback the calendar calls with the chosen dates. On a failed result it
        /// shows the errors and returns before the flags are recomputed or anything is saved.
        /// </summary>
        private Action<string, string> OnHolidayPlanCalendarActivate(IEnumerable<BuildingDataItem> buildings, BuildingDataItem clickedBuilding, BuildingDataItem selectedBuilding)
        {
            return async (startDate, endDate) =>
            {
                try
                {
                    Hud.ShowLoading(Strings.Loading);
                    
                    Result result = await _homeDataFacade.SetHolidayPlanDates(clickedBuilding, selectedBuilding, startDate, endDate);

                    if (result.IsFailed)
                    {
                        this.Hud.HideLoading();
                        this.Hud.ShowError(result.Errors);
                        return;
                    }

                    HomeDataFacade.CheckHolidayPlans(buildings);
                    HomeDataFacade.CheckShouldShowHolidayButton(buildings);

                    SaveCache();
                    ShouldReloadList = true;
                }
                finally
                {
                    Hud.HideLoading();
                }
            };
        }




        /// <summary>
        /// Clears the item's Description, which holds the holiday link, only when the cache lookup
        /// by id succeeds; on a failed lookup the item is left unchanged.
        /// </summary>
        private async Task ClearHolidayPlanForLoopInBuilding(BuildingDataItem forBuilding, OperatingMode modeToRecuse)
        {
            var result = await this._cacheProvider.GetBuildingByIdAsync(forBuilding.Id); 
            if (result.IsFailed)
            {
                return;
            }

            forBuilding.Description = string.Empty;
        }
    }
}
