/*
 * Drives one building's tab on the invite-users screen. It lists the people assigned to or invited
 * into the building, lets an owner invite or unassign users, removes the current user from the
 * building, shows the building's heating loops and configures a smart comfort device's WiFi.
 * OnAppearing reads the building's saved network from Preferences and then runs Load, which
 * rebuilds HeatingLoops and AssignedUsers from the Building navigation parameter and the
 * repository. Inviting and unassigning both call OnAppearing again to refresh the list. The WiFi
 * flow runs from OnInternetConnectionClick through a QR scan (OnScanResult) to a network modal,
 * whose OnNetworkSave callback stores the chosen SSID.
 */
using FluentResults;
using GalaSoft.MvvmLight.Command;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Endpoints;
using LormeBex.Core.Service.Api.Response;
using Refit;
using Serilog;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using LormeBex.Core.IOC;
using LormeBex.Core.ViewModel.Messages;
using GalaSoft.MvvmLight;

namespace LormeBex.Core.ViewModel.Landing.InviteUsers
{
    public class InviteUsersTabViewModel : MTBaseViewModel, IBuildingTabViewModel
    {
        /// <summary>
        /// The tab's building is the navigation parameter, so it must be a SitesAndBuildings before
        /// OnAppearing, the commands or the callbacks read Building.Id or Building.HeatingLoops.
        /// </summary>
        private SitesAndBuildings Building
        {
            get => NavigationParam as SitesAndBuildings;
        }

        private readonly IWifiService _wifiService;
        private readonly ISmartComfortApiService _smartComfortApi;
        private readonly IBuildingRepository _buildingRepository;
        private readonly ICacheProvider _cacheProvider;
        private readonly IDeviceRepository _deviceRepository;

        private bool _canInviteUser;
        private bool _shouldShowNetworkConfiguration;
        private bool _shouldShowTemperatureChange;
        private string _savedNetwork;
        private bool _isNetworkSet = false;

        /// <summary>
        /// The Preferences key is scoped per building so each building remembers its own network; a
        /// building with Id 42 uses "SavedNetworkKey_42".
        /// </summary>
        private string SavedNetworkKey => $"SavedNetworkKey_{Building.Id}";

        public RelayCommand<int> UnassignUserCommand { get; }
        public RelayCommand<string> InviteUserCommand { get; }
        public RelayCommand NavigateToInviteUserCommand { get; }
        public RelayCommand DeleteBuildingCommand { get; }

        public bool CanInviteUser
        {
            get => _canInviteUser;
            set => Set(ref _canInviteUser, value);
        }

        public bool ShouldShowNetworkConfiguration
        {
            get => _shouldShowNetworkConfiguration;
            set => Set(ref _shouldShowNetworkConfiguration, value);
        }

        public bool ShouldShowTemperatureChange
        {
            get => _shouldShowTemperatureChange;
            set => Set(ref _shouldShowTemperatureChange, value);
        }

        public string SavedNetwork
        {
            get => _savedNetwork;
            set
            {
                Set(ref _savedNetwork, value);
                // An empty or null network is treated as "not set".
                IsNetworkSet = !SavedNetwork.IsNullOrEmpty();
            }
        }

        public bool IsNetworkSet
        {
            get => _isNetworkSet;
            set
            {
                // Set returns false when the value is unchanged; raising PropertyChanged anyway
                // makes bindings re-read the value, which OnCancel relies on to snap a toggled
                // control back to the stored state.
                if (!Set(ref _isNetworkSet, value))
                    RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Assigned from outside; OnDeleteBuilding only proceeds when this is an
        /// InviteUsersViewModel, whose Buildings and SelectedTabIndex it then updates.
        /// </summary>
        public object ParentViewModel { get; set; }

        /// <summary>
        /// Holds both real assigned users and pending invites, which Load converts into
        /// AssignedUser rows.
        /// </summary>
        public ObservableRangeCollection<AssignedUser> AssignedUsers { get; } = new ObservableRangeCollection<AssignedUser>();
        public ObservableRangeCollection<ManageHeatingLoopItem> HeatingLoops { get; } = new ObservableRangeCollection<ManageHeatingLoopItem>();

        public InviteUsersTabViewModel(
            IMTNavigationService navigationService,
            IHudService hudService,
            IBuildingRepository buildingRepository,
            ICacheProvider cacheProvider,
            ISmartComfortApiService smartComfortApiService,
            IWifiService wifiService,
            IDeviceRepository deviceRepository) : base(navigationService, hudService)
        {
            _wifiService = wifiService;
            _deviceRepository = deviceRepository;
            _smartComfortApi = smartComfortApiService;
            _buildingRepository = buildingRepository;
            _cacheProvider = cacheProvider;
            UnassignUserCommand = new RelayCommand<int>(OnUnassignUser);
            // The email check doubles as the command's CanExecute, so an address that MailAddress
            // rejects reports the command as not executable.
            InviteUserCommand = new RelayCommand<string>(OnInviteUser, email => IsValidEmail(email));
            NavigateToInviteUserCommand = new RelayCommand(OnNavigateToInviteUser);
            DeleteBuildingCommand = new RelayCommand(OnDeleteBuilding);
        }

        private async void OnDeleteBuilding()
        {
            // ShowMessage resolves to true only for the confirming button; cancelling leaves the
            // building untouched.
            if (!await Hud.ShowMessage(Strings.DeleteBuildingWarningMessage, Strings.RemoveBuilding, Strings.Remove, Strings.Cancel))
                return;

            if (!(ParentViewModel is InviteUsersViewModel parentVm))
                return;

            try
            {
                Hud.ShowLoading(Strings.Loading);
                var res = await _buildingRepository.UnassignMeFromBuildingAsync(Building.Id);

                if (res.IsSuccess)
                {
                    // Works on a copy so the parent's list is replaced in one assignment rather
                    // than mutated; Single throws if the building is missing or listed twice, and
                    // the catch below then records the error and hides the loader.
                    var listCopy = parentVm.Buildings.ToList();
                    listCopy.Remove(listCopy.Single(a => a.Id == Building.Id));
                    
                    // Reloads home data without its own spinner and flags the messages screen to
                    // reload.
                    var homeVm = Resolver.Resolve<HomeViewModel>();
                    Resolver.Resolve<MessagesViewModel>().SetShouldReload();
                    await homeVm.LoadData(showLoading: false);

                    //If this is the last building we deleted for the user, then go back.
                    if (listCopy.IsNullOrEmpty())
                    {
                        Hud.HideLoading();
                        Nav.GoBack();
                        return;
                    }

                    //Display any other buildings.
                    parentVm.Buildings = listCopy;
                    // Returns the parent to its first tab, because the removed building's tab no
                    // longer exists.
                    parentVm.SelectedTabIndex = 0;
                }
                else
                {
                    // Only errors wrapping a Refit ApiException contribute text: the response body
                    // when present, otherwise the HTTP reason phrase, with a dashed separator line
                    // between several errors.
                    var apiExceptions = res.Errors.OfType<ExceptionalError>().Select(a => a.Exception).OfType<ApiException>();
                    var message = string.Join("\n----------------\n", apiExceptions.Select(a => a.HasContent ? a.Content : a.ReasonPhrase));
                    await Hud.ShowError(message , Strings.Error, Strings.Ok);
                }

                Hud.HideLoading();
            }
            catch (Exception e)
            {
                // Any exception is reported to App Center Crashes and the loader is hidden, with
                // no message shown to the user.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                Hud.HideLoading();
            }
        }
        
        private void OnNavigateToInviteUser()
        {
            Nav.NavigateTo("InviteUsersModalPageKey", this);
        }

        private async void OnUnassignUser(int index)
        {
            // The command parameter is the row's position in AssignedUsers, not a user id.
            var user = AssignedUsers.ElementAtOrDefault(index);
            if (await Hud.ShowMessage(string.Format(Strings.ShouldUnassignUserMessage, user.Name), Strings.ShouldUnassignUserTitle, Strings.UnassignUser, Strings.Cancel))
            {
                // RunSafe wraps the repository call; whatever its outcome, OnAppearing then
                // reloads the list.
                await RunSafe(() => _buildingRepository.UnassignUserAsync(Building.Id, user.Id));
                OnAppearing();
            }
        }

        public bool IsValidEmail(string email)
        {
            try
            {
                // MailAddress parsing is the whole validation: null, empty or malformed input such
                // as "abc" makes the constructor throw, and the method returns false.
                var addr = new MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private async void OnInviteUser(string email)
        {
            if (AssignedUsers.Any(a => a.Email.ToLowerInvariant() == email.ToLowerInvariant()))
            {
                await Hud.ShowError(Strings.EmailAlreadyInvited.ReplaceNewLines(), Strings.Error, Strings.Ok);
                return;
            }

            Logger.Information("Invite user: {Email}", email);
            // The result is not inspected; the list is reloaded whatever happened.
            var result = await RunSafe(() => _buildingRepository.InviteUserAsync(Building.Id, email));
            OnAppearing();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The saved network is read before loading so the network toggle reflects this
            // building's stored SSID; a missing key gives an empty string, which means not set.
            SavedNetwork = Preferences.Get(SavedNetworkKey, string.Empty);
            await RunSafe(Load());
        }

        private async Task<List<AssignedUser>> LoadAssignedUsersForBuilding(SitesAndBuildings building)
        {
            var response = await _buildingRepository.GetAssignedUsersAsync(building.Id);

            //Swallow exceptions because this API will fail if user is not assigned to building (normal user) but they are a wifi installer.
            if (response.IsSuccess)
                return response.Value;

            return new List<AssignedUser>();
        }

        private async Task<List<InvitedUser>> LoadInvitedUsersForBuilding(SitesAndBuildings building)
        {
            var response = await _buildingRepository.GetInvitedUsersAsync(building.Id);

            //Swallow exceptions because this API will fail if user is not assigned to building (normal user) but they are a wifi installer.
            if (response.IsSuccess)
                return response.Value;

            return new List<InvitedUser>();
        }

        private async Task Load()
        {
            // HeatingLoops is cleared and refilled from the building's own loop list on every
            // load, so a reload shows whatever Building.HeatingLoops holds at that moment.
            HeatingLoops.Clear();
            foreach (var heatingLoop in Building.HeatingLoops)
            {
                HeatingLoops.Add(new ManageHeatingLoopItem
                {
                    Title = heatingLoop.InstanceName,
                    Id = heatingLoop.Id,
                    OperationMode = heatingLoop.ManualOperationMode
                });
            }
            // Only owners get the invite controls and, further below, the unassign button on
            // non-owner rows.
            CanInviteUser = Building.IsOwner;
            ShouldShowNetworkConfiguration = Building.HasSmartComfort;
            ShouldShowTemperatureChange = false;

            // The stored user id identifies the current user, so an owner row whose Id matches it
            // gets the AdminOwner subtitle instead of Admin.
            var currentUserId = await SecureStorage.GetAsync("user_id");

            //Grab assigned users.
            var assignedUsers = await LoadAssignedUsersForBuilding(Building);
            
            //Decorate assigned users with details.
            foreach(var user in assignedUsers)
            {
                if (user.IsOwner)
                {
                    user.Subtitle = Strings.Admin;
                    if (user.Id == currentUserId)
                    {
                        //That's me, where the unassign button will be.
                        user.Subtitle = Strings.AdminOwner;
                    }
                }
                else
                {
                    user.Subtitle = Strings.User;

                    //Show the unassign button if I'm the owner.
                    user.ShowUnassignButton = Building.IsOwner;
                }
            }

            // The visible collection is emptied here and filled in one AddRange only after the
            // invites have arrived.
            AssignedUsers.Clear();

            //Grab invites.
            var invitedUsers = await LoadInvitedUsersForBuilding(Building);

            //Remove already set users
            invitedUsers.RemoveAll(invitedUser => assignedUsers.Any(user => user.Email == invitedUser.Email));

            // Each remaining invite becomes a row keyed by its email, with no unassign button and
            // the already-invited subtitle; invites whose email exactly matches an assigned
            // user's, case included, were dropped just above.
            assignedUsers.AddRange(invitedUsers.Select(a => new AssignedUser
            {
                Id = a.Email,
                Email = a.Email,
                ShowUnassignButton = false,
                Subtitle = Strings.EmailAlreadyInvited,
            }));

            //Assemble the two lists.
            AssignedUsers.AddRange(assignedUsers);
        }

        public void OnInternetConnectionClick()
        {
            // Acts as a toggle: with a network saved it forgets it, otherwise it starts the QR
            // scan that leads to configuring one.
            if (IsNetworkSet)
            {
                //Disconnect from network, only of not LAN
                if (SavedNetwork != Strings.LAN)
                {
                    // LAN is a marker stored by OnNetworkSave, not a WiFi SSID, so there is
                    // nothing to disconnect from.
                    _wifiService.DisconnectFromSsid(SavedNetwork);
                }

                // Clearing SavedNetwork also flips IsNetworkSet to false through its setter.
                SavedNetwork = string.Empty;
                Preferences.Remove(SavedNetworkKey);
            }
            else
            {
                // IsWiFiConnectionCode marks the scan as a WiFi code for the device hotspot;
                // OnScanResult receives the parsed fields as a dictionary.
                Nav.NavigateTo("ScanQrCode", new ScanQrCodeViewModel.NavParams
                {
                    OnScanResult = OnScanResult,
                    IsWiFiConnectionCode = true,
                    DismissBeforeScan = true,
                    OnCancel = OnCancel,
                    HeaderText = Strings.PleaseScanWifiQrCode
                });
            }
        }

        private async Task OnScanResult(Dictionary<string, string> dict)
        {
            try
            {
                Hud.ShowLoading(Strings.Loading);
                var ssid = string.Empty;
                // Missing "ssid" or "password" keys leave empty strings rather than failing, so a
                // code without a password still attempts to join.
                if (dict.ContainsKey("ssid"))
                {
                    ssid = dict["ssid"];
                }
                var password = string.Empty;
                if (dict.ContainsKey("password"))
                {
                    password = dict["password"];
                }

                //We need to wait a bit after the SmartPlug closes the wifi network. (Not sure why)
                await Task.Delay(1000);

                //Join the wifi network of the smart comfort hotspot
                var result = await _wifiService.ConnectToSsid(ssid, password);
                // A failed join hides the loader and shows the internet-connection error.
                if (!result)
                {
                    await FailedWifiConfigureMessage();
                    return;
                }

                //Smart Comfort needs to install an app on the phone for the next call to succeed, the app returns an "open in browser app" if it isn't installed. In this case we need to bail.
                var networkResponse = await _smartComfortApi.GetNetworksAsync();
                if (networkResponse.IsFailed)
                {
                    // Leaves the hotspot before reporting, so the phone does not stay on the
                    // device's network.
                    _wifiService.DisconnectFromSsid(ssid);
                    await FailedWifiConfigureMessage();
                    return;
                }

                Hud.HideLoading();
                // The device's visible SSIDs, followed by an "Other" entry, form the modal's
                // choices, and the modal reports the pick through OnNetworkSave.
                var sssidList = networkResponse.Value.Select(a => a.SSID).ToList();
                sssidList.Add(Strings.Other);
                Nav.NavigateTo("NetworkConfigurationModalPageKey", new NetworkConfigurationViewModel.NavParams
                {
                    Networks = sssidList,
                    OnNetworkSave = OnNetworkSave
                });
            }
            catch (Exception e)
            {
                // Any exception from the steps above ends in the same error, which also hides the
                // loader.
                await FailedWifiConfigureMessage();
            }
        }

        private void OnCancel()
        {
            // Reassigns the unchanged value so the IsNetworkSet setter re-raises PropertyChanged,
            // restoring the UI to the saved state after a cancelled scan.
            IsNetworkSet = _isNetworkSet;
        }

        private async void OnNetworkSave(string ssid, string password)
        {
            try
            {
                // The LAN choice sends nothing to the device; only the preference and SavedNetwork
                // change, and the finally block still runs.
                if (ssid == Strings.LAN)
                {
                    //Lan mode, save settings only.
                    Preferences.Set(SavedNetworkKey, ssid);
                    SavedNetwork = ssid;
                    return;
                }

                Hud.ShowLoading(Strings.Loading);

                //Configure smart device with network details
                var result = await _smartComfortApi.SaveNetworkConfiguration(ssid, password);
                // On failure the preference is left as it was, so the tab keeps showing the
                // previous network state.
                if (result.IsFailed)
                {
                    await Hud.ShowError("Saving WiFi configuration failed", Strings.Error, Strings.Ok);
                    return;
                }

                // Stored under the per-building key so that OnAppearing restores it next time.
                Preferences.Set(SavedNetworkKey, ssid);
                SavedNetwork = ssid;
            }
            finally
            {
                // Runs on every exit path, including the LAN early return and the error return.
                Hud.HideLoading();
            }
        }

        public void OnTemperatureChange(int index)
        {
            // An index outside the building's loops is ignored.
            var heatingLoop = Building.HeatingLoops.ElementAtOrDefault(index);
            if (heatingLoop == null)
                return;

            // The change page reports back through the two callbacks, which update this tab's rows
            // in place.
            Nav.NavigateTo("HeatingLoopTemperatureChangePageKey", new HeatingLoopTemperatureChangeViewModel.NavParams
            {
                Building = Building,
                Loop = heatingLoop,
                OnLoopRename = OnLoopRename,
                OnOperationModeChange = OnOperationModeChange
            });
        }

        private void OnLoopRename(long loopId, string newName)
        {
            // Only the displayed row's title changes; the building's loop list is left as it is.
            var heatingLoopItem = HeatingLoops.SingleOrDefault(a => a.Id == loopId);
            heatingLoopItem.Title = newName;
        }

        private void OnOperationModeChange(long loopId, Device.HeatingLoopOperationMode mode)
        {
            var heatingLoopItem = HeatingLoops.SingleOrDefault(a => a.Id == loopId);
            // The mode is written to both the building's loop and the row, so a later Load that
            // rebuilds rows from Building.HeatingLoops still shows the new mode.
            var device = Building.HeatingLoops.Find(a => a.Id == loopId);
            device.ManualOperationMode = mode;
            
            heatingLoopItem.OperationMode = mode;
        }

        private async Task FailedWifiConfigureMessage()
        {
            // Hides the loader before showing the error, so callers can return right after it with
            // no further cleanup.
            Hud.HideLoading();
            await Hud.ShowError(Strings.InternetConnectionText, Strings.InternetConnectionTitle, Strings.Ok);
        }

        /// <summary>
        /// Bindable row for one heating loop; Title and OperationMode raise change notifications,
        /// so the rename and mode callbacks update the list without rebuilding it.
        /// </summary>
        public class ManageHeatingLoopItem : ViewModelBase
        {
            private string _title;
            private Device.HeatingLoopOperationMode _operationMode;

            public long Id { get; set; }
            public string Title { get => _title; set => Set(ref _title, value); }
            public Device.HeatingLoopOperationMode OperationMode { get => _operationMode; set => Set(ref _operationMode, value); }
        }
    }
}
