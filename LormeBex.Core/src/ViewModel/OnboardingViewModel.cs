/*
 * Drives the onboarding page. It loads the page's HTML through RunSafe and offers login, sign-up
 * and demo commands that each end on the landing page. Every appearance switches the app back to
 * live mode: it clears the demo flag and registers the real repositories and facades in the
 * TinyIoC container. The demo command swaps in demo implementations before navigating. Login and
 * sign-up sign out first, and every path clears the cache before navigating, so no data from an
 * earlier account or from demo mode is carried over.
 */
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using LormeBex.Core.Demo;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.UI;

namespace LormeBex.Core.ViewModel
{
    public class OnboardingViewModel : MTBaseViewModel
    {
        private bool _loadedHtml;
        private readonly ICacheProvider _cacheProvider;
        
        public string Html { get; set; }
        
        public string BackgroundHtml { get; set; }

        /// <summary>
        /// Unlike Html and BackgroundHtml, this property raises change notification, which is why
        /// those two are assigned before this flag turns true in Init.
        /// </summary>
        public bool LoadedHtml
        {
            get => _loadedHtml;
            set => Set(ref _loadedHtml, value);
        }

        public RelayCommand LoginCommand { get; }

        public RelayCommand SignUpCommand { get; }
        public RelayCommand DemoCommand { get; }

        /// <summary>
        /// Signing out before signing in drops any earlier session. A failed result is only tracked
        /// and the user stays on this page. A thrown exception is caught by RunSafe and passed to
        /// HandleError.
        /// </summary>
        private async Task Login()
        {
            var userRepo = IOC.Resolver.Resolve<IUserRepository>();
            await userRepo.SignOutAsync();
            var res = await userRepo.SignInAsync();

            if (res.IsSuccess)
            {
                await _cacheProvider.ClearAll();
                Nav.NavigateTo("LandingPageKey");
            }
            else
            {
                App.Instance.TrackError(res.Errors);
            }
        }

        private async Task SignUp()
        {
            var userRepo = IOC.Resolver.Resolve<IUserRepository>();
            await userRepo.SignOutAsync();
            var res = await userRepo.SignUpAsync();
            
            if (res.IsSuccess)
            {
                await _cacheProvider.ClearAll();
                Nav.NavigateTo("LandingPageKey");
            }
            else
            {
                App.Instance.TrackError(res.Errors);
            }
        }

        /// <summary>
        /// Re-registers the repositories and data facades with demo implementations, so anything
        /// resolved from the container afterwards gets demo data; OnAppearing undoes this by
        /// registering the live types again.
        /// </summary>
        private async Task StartDemo()
        {
            TinyIoC.TinyIoCContainer tic = TinyIoC.TinyIoCContainer.Current;

            tic.Register<IUserRepository, DemoUserRepository>().AsSingleton();
            tic.Register<IBuildingRepository, DemoBuildingRepository>().AsSingleton();
            tic.Register<IDeviceRepository, DemoDeviceRepository>().AsSingleton();
            tic.Register<IHomeDataFacade, DemoHomeDataFacade>();        //no sense making these singletons during demo...
            tic.Register<IEnergyDataFacade, DemoEnergyFacade>();
            tic.Register<IMessagesDataFacade, DemoMessagesDataFacade>();

            Settings.Instance.IsDemo = true;
            
            // Cleared after the switch, so cached live data does not show up in the demo.
            await _cacheProvider.ClearAll();
            
            Nav.NavigateTo("LandingPageKey");
        }
        
        public OnboardingViewModel(IMTNavigationService navService, 
            IHudService hudService, ICacheProvider cacheProvider) 
            : base(navService, hudService)
        {
            _cacheProvider = cacheProvider;
            // Each command goes through RunSafe, so taps while another one is running are ignored
            // through IsBusy; it is checked before the method is called, which starts its work.
            DemoCommand = new RelayCommand(async () => { if (!IsBusy) await RunSafe(StartDemo()); }, false);
            LoginCommand = new RelayCommand(async () => { if (!IsBusy) await RunSafe(Login()); }, false);
            SignUpCommand = new RelayCommand(async () => { if (!IsBusy) await RunSafe(SignUp()); }, false);
        }
        
        protected override async void Init()
        {
            base.Init();

            Hud.HideGenericError(false);
            
            // Reset, so the content reads as not ready while a retry is loading.
            LoadedHtml = false;

            // The false argument suppresses the loading overlay for this fetch. A null result
            // means the call threw or another RunSafe was busy.
            var result = await RunSafe(ContentfulProvider.GetOnboarding, false);

            if (result == null)
            {
                Hud.ShowGenericError(Localization.Strings.GeneralDataErrorTitle,
                    Localization.Strings.GeneralDataErrorMessage, Localization.Strings.RetryButton,
                    () => { Init(); });
                
                return;
            }

            Html = result.ContentHtml;
            BackgroundHtml = result.BackgroundHtml;
            LoadedHtml = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // Reaching this page always leaves demo mode, so the live registrations below replace
            // any demo ones made by StartDemo.
            Settings.Instance.IsDemo = false;

            TinyIoC.TinyIoCContainer tic = TinyIoC.TinyIoCContainer.Current;

            tic.Register<IUserRepository, UserRepository>().AsSingleton();
            tic.Register<IBuildingRepository, BuildingRepository>().AsSingleton();
            tic.Register<IDeviceRepository, DeviceRepository>().AsSingleton();
            tic.Register<IHomeDataFacade, HomeDataFacade>();
            tic.Register<IEnergyDataFacade, EnergyDataFacade>();
            tic.Register<IMessagesDataFacade, MessagesDataFacade>();
        }
    }
}
