/*
 * Picks the first page at start-up. Demo mode or a stored, non-blank auth token leads to the
 * landing page; otherwise the user goes to onboarding.
 */
using Contentful.Core.Models;
using LormeBex.Core.Localization;
using LormeBex.Core.Service;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel
{
    public class LaunchViewModel : MTBaseViewModel
    {
        private readonly ICacheProvider _cache;

        public LaunchViewModel(IMTNavigationService navigationService, 
            IHudService hudService, ICacheProvider cacheProvider) 
            : base(navigationService, hudService)
        {
            _cache = cacheProvider;
        }
        
        protected override async void Init()
        {
            base.Init();

            // SecureStorage yields null when nothing is stored under this key, and
            // IsNullOrWhiteSpace treats that like an empty token.
            var authToken = await SecureStorage.GetAsync("auth_token");

            if (Settings.Instance.IsDemo || !string.IsNullOrWhiteSpace(authToken))
            {
                Nav.NavigateTo("LandingPageKey");
            }
            else
            {
                Nav.NavigateTo("OnboardingPageKey");
            }
        }
    }
}
