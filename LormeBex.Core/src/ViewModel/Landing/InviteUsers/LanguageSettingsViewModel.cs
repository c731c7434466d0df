/*
 * Lets the user pick the app language from the supported cultures. Init preselects the current
 * Strings culture. Choosing a different culture stores its name as a preference, applies it, and
 * broadcasts LanguageChangedMessage through the default messenger.
 */
using System.Collections.Generic;
using System.Globalization;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using LormeBex.Core.Localization;
using LormeBex.Core.Service;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel.Landing.InviteUsers
{
    public class LanguageSettingsViewModel : MTBaseViewModel
    {
        public RelayCommand<CultureInfo> LanguageSelectedCommand { get; set; }

        public List<CultureInfo> Languages { get; } = App.SupportedLanguages;

        private CultureInfo _selectedLanguage;
        public CultureInfo SelectedLanguage 
        {
            get
            {
                return _selectedLanguage;
            }
            set
            {
                Set(ref _selectedLanguage, value);
            }
        }

        public LanguageSettingsViewModel(IMTNavigationService navigationService, IHudService hudService) : base(navigationService, hudService)
        {
            // The false argument is keepTargetAlive, so the command holds only a weak reference to
            // its handler.
            LanguageSelectedCommand = new RelayCommand<CultureInfo>(OnLanguageSelected, false);
        }

        protected override void Init()
        {
            base.Init();

            SelectedLanguage = Strings.Culture;
        }

        void OnLanguageSelected(CultureInfo cultureInfo)
        {
            Hud.ShowLoading(Strings.Loading);

            // Choosing the current culture only shows and hides the loading indicator. The name is
            // stored before the locale is applied and the message is sent.
            if (!cultureInfo.Equals(Strings.Culture))
            {
                Xamarin.Essentials.Preferences.Set(Constants.LanguagePreferenceKey, cultureInfo.Name);
                App.SetLocale(cultureInfo);
                Messenger.Default.Send(new App.LanguageChangedMessage());
            }

            Hud.HideLoading();
        }
    }
}
