/*
 * Backs the side menu: a list of six items whose enabled, marked and checked states are refreshed
 * in Init and OnAppearing, and a click handler. The handler maps a tapped position to a page key,
 * then navigates, signs out or only closes the menu. The first item switches between configuring
 * users and adding a building, depending on whether the cache holds buildings. In demo mode only
 * sign-out stays enabled. Sign-out and account deletion share LogoutTask, which clears the cache,
 * signs out and returns to onboarding.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.UI;
using LormeBex.Core.ViewModel.Landing;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel
{
    public class SideMenuViewModel : MTBaseViewModel
    {
        #region properties
        
        private readonly IUserRepository UserRepo;
        private readonly INotificationsService Notif;
        private readonly ICacheProvider Cache;

        #endregion

        private RelayCommand<int> _menuItemCommand;
        public RelayCommand<int> MenuItemCommand
        {
            // Created on first access and then reused; its int argument is an index into
            // MenuItems.
            get { return _menuItemCommand ?? (_menuItemCommand = new RelayCommand<int>(OnMenuItemClick, false)); }
        }

        public RelayCommand DeleteAccountCommand { get; }

        public ObservableCollection<SideMenuItemBase> MenuItems;

        /// <summary>
        /// Built anew on every read, so version X with build Y reads as vX (Y).
        /// </summary>
        public string VersionString
        {
            get { return "v" + VersionTracking.CurrentVersion + " (" + VersionTracking.CurrentBuild + ")"; }
        }
        
        #region constructors
        
        public SideMenuViewModel(IMTNavigationService navService, IHudService hudService, IUserRepository userRepository, 
            ICacheProvider cacheProvider, INotificationsService notificationsService)
            : base(navService, hudService)
        {
            // This order fixes the positions OnMenuItemClick receives: 0 is the users/add-building
            // item, 2 is notifications and 5 is sign-out. Titles are functions, so the sign-out
            // label is read at display time and uses the ExitDemo text while demo mode is on.
            MenuItems = new ObservableCollection<SideMenuItemBase>
            {
                new SideMenuItemBase(() => Strings.SideMenuItemConfigureUsers, SideMenuItemType.CONFIGURE_USERS, false, false, false),
                new SideMenuItemBase(() => Strings.TimeProgram, SideMenuItemType.TIME_PROGRAM),
                new SideMenuItemBase(() => Strings.SideMenuItemNotifications, SideMenuItemType.NOTIFICATIONS),
                new SideMenuItemBase(() => Strings.SideMenuItemImpressum, SideMenuItemType.IMPRESSUM),
                new SideMenuItemBase(() => Strings.SideMenuLanguage, SideMenuItemType.LANGUAGE_SETTINGS),
                new SideMenuItemBase(() => Settings.Instance.IsDemo ? Strings.ExitDemo : Strings.SideMenuItemSignOut, SideMenuItemType.SIGN_OUT)
            };

            Cache = cacheProvider;
            UserRepo = userRepository;
            Notif = notificationsService;
            
            DeleteAccountCommand = new RelayCommand(OnDeleteAccount, false);
        }
        
        #endregion

        private async void OnDeleteAccount()
        {
            if (await Hud.ShowMessage(Strings.DeleteAccountWarningMessage, Strings.DeleteAccount, Strings.DeleteAccount,
                Strings.Cancel))
            {
                try
                {
                    Hud.ShowLoading(Strings.Loading);
                    
                    
                    // The user id comes from secure storage first and from UserRepo.MeAsync only
                    // when it is missing. If that call fails, the id stays empty and the delete
                    // call is skipped.
                    var currentUserId = await SecureStorage.GetAsync("user_id");
                    if (currentUserId.IsNullOrEmpty())
                    {
                        var userRes = await UserRepo.MeAsync();
                        if (userRes.IsFailed)
                        {
                            App.Instance.TrackError(userRes.Errors);
                        }
                        else
                        {
                            currentUserId = userRes.Value.Id;
                        }
                    }

                    if (!currentUserId.IsNullOrEmpty())
                    {
                        var delRes = await UserRepo.DeleteAccountAsync(currentUserId);
                        if (delRes.IsFailed)
                        {
                            App.Instance.TrackError(delRes.Errors);
                        }
                    }

                    // Runs whether or not the deletion succeeded, so the user ends signed out on
                    // the onboarding page unless a step throws.
                    await LogoutTask();
                }
                finally
                {
                    // The finally block hides the overlay even when a step above throws.
                    Hud.HideLoading();
                }
            }
        }

        protected override void Init()
        {
            base.Init();

            foreach (var menuItem in MenuItems)
            {
                menuItem.IsMarked = false;
                // Only sign-out stays usable in demo mode. Marks are cleared so that no item
                // starts out selected.
                menuItem.IsEnabled = menuItem.MenuType == SideMenuItemType.SIGN_OUT || !Settings.Instance.IsDemo;

                if (menuItem.MenuType == SideMenuItemType.NOTIFICATIONS)
                {
                    // The notifications toggle goes through AskForNotifications instead of
                    // switching the setting directly.
                    menuItem.OnOptionChecked = AskForNotifications;
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // Re-syncs the toggle with the actual system state each time the menu appears, which
            // corrects a toggle left on the requested value after a visit to the system settings.
            MenuItems.First(item => item.MenuType == SideMenuItemType.NOTIFICATIONS).IsOptionChecked =
                Notif.AreNotificationsEnabled();

            var buildings = Cache.GetBuildings();

            // Matches either type because this same item is retyped below. With no cached
            // buildings it becomes ADD_BUILDING; with at least one it becomes CONFIGURE_USERS
            // again.
            var cfgItem =
                MenuItems.First(item => item.MenuType == SideMenuItemType.CONFIGURE_USERS || item.MenuType == SideMenuItemType.ADD_BUILDING);
            if (buildings.Any())
            {
                cfgItem.MenuType = SideMenuItemType.CONFIGURE_USERS;
                cfgItem.TitleFunc = () => Strings.SideMenuItemConfigureUsers;
            }
            else
            {
                cfgItem.MenuType = SideMenuItemType.ADD_BUILDING;
                cfgItem.TitleFunc = () => Strings.AddBuilding;
            }

            if (Settings.Instance.IsDemo)
            {
                cfgItem.IsEnabled = false;
            }
        }

        public async void OnMenuItemClick(int position)
        {
            // ElementAtOrDefault gives null for a position outside the list, so an out-of-range
            // index is ignored.
            var item = MenuItems.ElementAtOrDefault(position);
            if (item == null)
            {
                return;
            }
            foreach (var menuItem in MenuItems)
            {
                menuItem.IsMarked = false;
            }

            item.IsMarked = true;

            // Types without a page map to null and only close the menu. For example, position 2
            // (NOTIFICATIONS) gives null, while position 0 with no cached buildings gives
            // ScanQrCode.
            var pageKey = item.MenuType switch
            {
                SideMenuItemType.HOME => "LandingPageKey",
                SideMenuItemType.ADD_BUILDING => "ScanQrCode",
                SideMenuItemType.TIMER => null,
                SideMenuItemType.SETTINGS => null,
                SideMenuItemType.NOTIFICATIONS => null,
                SideMenuItemType.CONFIGURE_USERS => "InviteUsersPageKey",
                SideMenuItemType.WLAN_SETTINGS => null,
                SideMenuItemType.IMPRESSUM => "ImpressumPageKey",
                SideMenuItemType.AGB => null,
                SideMenuItemType.SECURITY_SETTINGS => null,
                SideMenuItemType.ACCOUNT_SETTINGS => null,
                SideMenuItemType.SIGN_OUT => "OnboardingPageKey",
                SideMenuItemType.LANGUAGE_SETTINGS => "LanguageSettingsPageKey",
                SideMenuItemType.TIME_PROGRAM => "TimeProgramPageKey",
                SideMenuItemType.UNDEFINED => null,
                _ => null,
            };

            // Sign-out is the only key that does not navigate directly. It asks for confirmation,
            // with a demo-specific text, and logs out only when confirmed.
            if (pageKey == "OnboardingPageKey")
            {
                var isConfirmed = await Hud.ShowMessage(
                    Settings.Instance.IsDemo ? Strings.ShouldLogoutDemoMessage : Strings.ShouldLogoutMessage,
                    Strings.Warning, Strings.Yes, Strings.No);
                item.IsMarked = false;
                if (isConfirmed)
                {
                    // LogoutTask() starts before RunSafe checks IsBusy, so here RunSafe only adds
                    // the overlay and the error handling.
                    await RunSafe(LogoutTask());
                }
            }
            else if(!string.IsNullOrEmpty(pageKey))
            {
                
                item.IsMarked = false;
                // Awaited before NavigateTo, so navigation starts only after the menu has closed.
                await Nav.CloseSideMenuAsync();
                object param = null;
                if (pageKey == "ScanQrCode")
                {
                    // The scanner gets OnScanResult as its callback, so scanned key/value pairs
                    // reach HomeViewModel.
                    param = new ScanQrCodeViewModel.NavParams()
                    {
                        OnScanResult = OnScanResult,
                        IsWiFiConnectionCode = false,
                        HeaderText = Strings.ScanQrCodeHeaderText
                    };
                }
                
                Nav.NavigateTo(pageKey, param);
            }
            else
            {
                item.IsMarked = false;
                await Nav.CloseSideMenuAsync();
            }
        }

        private async Task OnScanResult(System.Collections.Generic.Dictionary<string,string> dict)
        {
            await IOC.Resolver.Resolve<HomeViewModel>().OnQrCodeScanResult(dict);
        }

        public async void AskForNotifications(bool isChecked)
        {
            var notificationMenuItem =
                MenuItems.First(item => item.MenuType == SideMenuItemType.NOTIFICATIONS);
            
            // The toggle shows the requested value while the dialog is open. Declining flips it
            // back; accepting leaves it set while the system settings open, and OnAppearing or
            // UpdateNotificationItem later correct it.
            notificationMenuItem.IsOptionChecked = isChecked;
            
            var allowNotifications = await Hud.ShowMessage(
                isChecked ? Strings.SettingsPushPopupDescription : Strings.SettingsPushPopupDisableDescription, 
                isChecked ? Strings.SettingsPushPopupTitle : Strings.SettingsPushPopupDisableTitle,
                Strings.SettingsPushPopupSettings,
                Strings.SettingsPushPopupCancel);
            

            if (allowNotifications)
            {
                Notif.OpenNotificationSettingsForApp();
            }
            else
            {
                notificationMenuItem.IsOptionChecked = !isChecked;
            }
        }

        public void UpdateNotificationItem()
        {
            MenuItems.First(item => item.MenuType == SideMenuItemType.NOTIFICATIONS).IsOptionChecked =
                Notif.AreNotificationsEnabled();
        }
        
        protected async Task LogoutTask()
        {
            // The cache is cleared before signing out and navigating, so the next session starts
            // without the old data.
            await Cache.ClearAll();
            await UserRepo.SignOutAsync();
            Nav.NavigateTo("OnboardingPageKey");
        }
    }
}
