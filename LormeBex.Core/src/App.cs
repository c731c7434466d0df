/*
 * Sets up the application as a process-wide singleton. Init starts App Center analytics and crash
 * reporting, clears secure storage on the first launch of a new build, installs the host's Serilog
 * logger, fills the IoC container and then applies the host's culture. The container and the
 * static Resolver set during Init serve every later lookup, including RegisterLandingViewModels,
 * which builds the landing view models from them. TrackError and SetPushToken write through the
 * Logger assigned in Init, so they must not run before it. The push token and the device id are
 * kept in Xamarin.Essentials Preferences rather than in fields.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using LormeBex.Core.IOC;
using LormeBex.Core.Localization;
using LormeBex.Core.Logging;
using LormeBex.Core.Model;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api;
using LormeBex.Core.UI;
using LormeBex.Core.ViewModel;
using LormeBex.Core.ViewModel.Energy;
using LormeBex.Core.ViewModel.Landing;
using LormeBex.Core.ViewModel.Landing.Home;
using LormeBex.Core.ViewModel.Landing.InviteUsers;
using LormeBex.Core.ViewModel.Landing.Rooms;
using LormeBex.Core.ViewModel.Landing.TimeProgram;
using LormeBex.Core.ViewModel.Messages;
using LormeBex.Core.ViewModel.Rooms;
using Serilog;
using Xamarin.Essentials;

namespace LormeBex.Core
{
    public partial class App
    {
        /// <summary>
        /// MvvmLight messenger message with no payload; receivers react to the message type alone.
        /// </summary>
        public class LanguageChangedMessage : MessageBase
        {
        }

        /// <summary>
        /// Messenger message that carries whether the current device is a legacy SmartGuard.
        /// </summary>
        public class UsesLegacySmartGuardMessage : MessageBase
        {
            public bool IsLegacySmartGuard { get; }

            public UsesLegacySmartGuardMessage(bool isLegacySmartGuard)
            {
                IsLegacySmartGuard = isLegacySmartGuard;
            }
        }

        /// <summary>
        /// Serilog output template: {Level:u3} prints the level as three upper-case letters, e.g.
        /// INF, and the :lj format writes strings unquoted and other property values as JSON.
        /// </summary>
        public static readonly string LoggerDebugTemplate =
            "[{Timestamp:HH:mm:ss} {Level:u3} {ThreadName}] [{SourceContext}] {Message:lj} {Properties:lj}{NewLine}{Exception}";

        private const string PushTokenKey = "pushToken";
        private const string DeviceIdKey = "deviceId";

        /// <summary>
        /// Four neutral cultures, German, English, French and Italian, with no regional variants.
        /// </summary>
        public static readonly List<CultureInfo> SupportedLanguages = new List<CultureInfo>
        {
            new CultureInfo("de"),
            new CultureInfo("en"),
            new CultureInfo("fr"),
            new CultureInfo("it")
        };

        /// <summary>
        /// Stored in Preferences, so it survives restarts; reads return an empty string until a
        /// value has been set.
        /// </summary>
        public string PushToken
        {
            get => Preferences.Get(PushTokenKey, string.Empty);
            set => Preferences.Set(PushTokenKey, value);
        }

        /// <summary>
        /// Uses the same Preferences storage as PushToken, under its own key.
        /// </summary>
        public string DeviceId
        {
            get => Preferences.Get(DeviceIdKey, string.Empty);
            set => Preferences.Set(DeviceIdKey, value);
        }

        /// <summary>
        /// Lazy defers construction until Instance is first read, and its default thread-safety
        /// mode creates exactly one App even under concurrent access.
        /// </summary>
        private static System.Lazy<App> LazyApp { get; } = new System.Lazy<App>(() => new App());

        public static App Instance => LazyApp.Value;
        /// <summary>
        /// Null until Init runs; TrackError and SetPushToken call it directly and would throw a
        /// NullReferenceException before then.
        /// </summary>
        ILogger Logger { get; set; }
        public TinyContainer Container { get; private set; }

        /// <summary>
        /// Guards SecureStorage.RemoveAll so that a second Init call on this singleton does not
        /// clear secure storage again.
        /// </summary>
        private bool _didClearSecureStorage;

        public void Init(IAppHost host)
        {
            AppCenter.Start(Settings.Instance.AppCenterId,
                typeof(Analytics),
                typeof(Crashes));

            // Track must run before the IsFirstLaunchForCurrentBuild check below, because that
            // check reads the version history Track records.
            VersionTracking.Track();

            // On the first launch of a new build, secure values stored by an earlier build are
            // wiped.
            if (VersionTracking.IsFirstLaunchForCurrentBuild && !_didClearSecureStorage)
            {
                _didClearSecureStorage = true;
                SecureStorage.RemoveAll();
            }

            // Assigns the global Serilog logger first and then derives this class's source-tagged
            // logger from it, so both exist before any dependency is registered.
            Log.Logger = host.CreateLogger();
            Logger = Log.Logger.ForSource<App>();
            RegisterDependencies(host);
            SetLocale(host.GetCurrentCultureInfo());
        }

        private App()
        {
        }

        /// <summary>
        /// Reports errors to App Center Crashes and logs them at Fatal level. If any error is an
        /// ExceptionalError, only those errors are reported, one crash report each with its own
        /// exception and message, and plain errors in the same list are dropped. Otherwise all
        /// messages are joined into one new exception, e.g. errors "A" and "B" become
        /// "A\n----------------\nB". An empty list takes the second path and reports an exception
        /// with an empty message. The sequence is enumerated several times, so it should be a
        /// stable collection.
        /// </summary>
        public void TrackError(IEnumerable<FluentResults.IError> errors)
        {
            var exceptionalErrors = errors.OfType<FluentResults.ExceptionalError>();
            if (exceptionalErrors.Any())
            {
                foreach (var err in exceptionalErrors)
                {
                    var messages = new Dictionary<string, string> {{"message", err.Message}};
                    Crashes.TrackError(err.Exception, messages);
                    Logger.Fatal(err.Exception, "App caught error: {Message}", err.Message);
                }
            }
            else
            {
                var errorMessages = string.Join("\n----------------\n", errors.Select(err => err.Message));
                Logger.Fatal("App caught error: {Message}", errorMessages);
                Crashes.TrackError(new System.Exception(errorMessages));
            }
        }

        /// <summary>
        /// Wraps the shared TinyIoC container and points the static Resolver at it. It then lets
        /// the host add its platform services to the same container and registers the core types.
        /// Services, the cache and the repositories go through RegisterSingle; facades and view
        /// models go through Register.
        /// </summary>
        private void RegisterDependencies(IAppHost host)
        {
            Container = new TinyContainer(TinyIoC.TinyIoCContainer.Current);
            Resolver.SetResolver(Container.GetResolver());

            host.RegisterDependencies(Container);

            Container.RegisterSingle<IApiService, ApiService>();
            Container.RegisterSingle<ISmartComfortApiService, SmartComfortApiService>();
            Container.RegisterSingle<ISmartComService, SmartComService>();
            Container.RegisterSingle<ICacheProvider, CacheProvider>();

            Container.RegisterSingle<IUserRepository, UserRepository>();
            Container.RegisterSingle<IBuildingRepository, BuildingRepository>();
            Container.RegisterSingle<IDeviceRepository, DeviceRepository>();
            Container.Register<IHomeDataFacade, HomeDataFacade>();
            Container.Register<IEnergyDataFacade, EnergyDataFacade>();
            Container.Register<IMessagesDataFacade, MessagesDataFacade>();
            Container.Register<BaseBuildingBarFacade, BaseBuildingBarFacade>();

            Container.Register<LandingViewModel, LandingViewModel>();
            Container.Register<InviteUsersTabViewModel, InviteUsersTabViewModel>();
            Container.Register<InviteUsersViewModel, InviteUsersViewModel>();
            Container.Register<RoomTabViewModel, RoomTabViewModel>();
            Container.Register<SmartCareRoomTabViewModel, SmartCareRoomTabViewModel>();
            Container.Register<MessagesTabViewModel, MessagesTabViewModel>();
            Container.Register<EnergyTabViewModel, EnergyTabViewModel>();
            Container.Register<SideMenuViewModel, SideMenuViewModel>();
            Container.Register<ContactViewModel, ContactViewModel>();
            Container.Register<ImpressumViewModel, ImpressumViewModel>();
            Container.Register<LaunchViewModel, LaunchViewModel>();
            Container.Register<OnboardingViewModel, OnboardingViewModel>();
            Container.Register<UpgradeViewModel, UpgradeViewModel>();
            Container.Register<LanguageSettingsViewModel, LanguageSettingsViewModel>();
            Container.Register<CalendarViewModel, CalendarViewModel>();
            Container.Register<NoCalendarViewModel, NoCalendarViewModel>();
            Container.Register<MultiHeatingLoopsViewModel, MultiHeatingLoopsViewModel>();
            Container.Register<ChangeRoomTemperatureViewModel, ChangeRoomTemperatureViewModel>();
            Container.Register<RoomDetailsViewModel, RoomDetailsViewModel>();
            Container.Register<RoomDetailsTabViewModel, RoomDetailsTabViewModel>();
            Container.Register<NetworkConfigurationViewModel, NetworkConfigurationViewModel>();
            Container.Register<BuildingChooserViewModel, BuildingChooserViewModel>();
            Container.Register<EditHolidayPlanViewModel, EditHolidayPlanViewModel>();
            Container.Register<TimeProgramTabViewModel, TimeProgramTabViewModel>();
            Container.Register<TimeProgramViewModel, TimeProgramViewModel>();
            Container.Register<EditTimeProgramViewModel, EditTimeProgramViewModel>();
            Container.Register<EditTimeProgramDayChooserViewModel, EditTimeProgramDayChooserViewModel>();
            Container.Register<HeatingLoopTemperatureChangeViewModel, HeatingLoopTemperatureChangeViewModel>();
            Container.Register<SmartComfortChangeTemperatureViewModel, SmartComfortChangeTemperatureViewModel>();
            Container.Register<RoomTimeProgramViewModel, RoomTimeProgramViewModel>();
        }

        /// <summary>
        /// Logs the event without the token value, sends the token itself as an analytics event
        /// property, then saves it to Preferences.
        /// </summary>
        public void SetPushToken(string token)
        {
            Logger.Information("Received push token");
            Analytics.TrackEvent("NewPushToken", new Dictionary<string, string> { { "PushToken", token } });
            PushToken = token;
        }

        /// <summary>
        /// Constructs the five landing view models at once and registers those instances rather
        /// than their types. It needs Init to have run, because it reads Container and the static
        /// Resolver. Every dependency it resolves, including the navigation, HUD and notification
        /// services, must already be registered.
        /// </summary>
        public void RegisterLandingViewModels()
        {
            Instance.Container.Register<RoomsViewModel>(new RoomsViewModel(
                Resolver.Resolve<IMTNavigationService>(),
                Resolver.Resolve<IHudService>(),
                Resolver.Resolve<BaseBuildingBarFacade>()));
            Instance.Container.Register<HomeViewModel>(new HomeViewModel(
                Resolver.Resolve<IMTNavigationService>(),
                Resolver.Resolve<IHudService>(),
                Resolver.Resolve<IDeviceRepository>(),
                Resolver.Resolve<IBuildingRepository>(),
                Resolver.Resolve<IUserRepository>(),
                Resolver.Resolve<INotificationsService>(),
                Resolver.Resolve<ICacheProvider>(),
                Resolver.Resolve<IHomeDataFacade>()));
            Instance.Container.Register<MessagesViewModel>(new MessagesViewModel(
                Resolver.Resolve<IMTNavigationService>(),
                Resolver.Resolve<IHudService>(),
                Resolver.Resolve<BaseBuildingBarFacade>(),
                Resolver.Resolve<IMessagesDataFacade>(),
                Resolver.Resolve<ICacheProvider>()));
            Instance.Container.Register<EnergyViewModel>(new EnergyViewModel(
                Resolver.Resolve<IMTNavigationService>(),
                Resolver.Resolve<IHudService>(),
                Resolver.Resolve<BaseBuildingBarFacade>(),
                Resolver.Resolve<IEnergyDataFacade>()));
            Instance.Container.Register<ScanQrCodeViewModel>(new ScanQrCodeViewModel(
                Resolver.Resolve<IMTNavigationService>(),
                Resolver.Resolve<IHudService>()));
        }
    }
}
