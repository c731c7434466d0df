/*
 * Exposes a phone number and contact email for binding, with commands that open the device dialer
 * or a new email to that address. If either feature fails, the user gets an alert instead. The
 * email starts from the localized strings and is read from them again on every OnAppearing, while
 * the phone number keeps its initial value.
 */
using GalaSoft.MvvmLight.Command;
using LormeBex.Core.Service;
using Xamarin.Essentials;
using LormeBex.Core.Localization;

namespace LormeBex.Core.ViewModel
{
    public class ContactViewModel : MTBaseViewModel
    {
        public RelayCommand PhoneCommand { get; set; }
        public RelayCommand EmailCommand { get; set; }

        private string phoneNumber = "0800 000 000";
        public string PhoneNumber
        {
            get
            {
                return phoneNumber;
            }
            private set
            {
                Set(ref phoneNumber, value);
            }
        }

        private string email = LormeBex.Core.Localization.Strings.ServiceContactEmail;
        public string Email
        {
            get
            {
                return email;
            }
            private set
            {
                Set(ref email, value);
            }
        }

        private void OnPhoneCommand()
        {
            try
            {
                PhoneDialer.Open(PhoneNumber);
            }
            catch
            {
                AlertAsync("Phone dialer is not available on this device");
            }
        }

        private void OnEmailCommand()
        {
            try
            {
                // Subject and body are empty. The returned task is not awaited, so this catch sees
                // only exceptions raised before the task is handed back.
                Xamarin.Essentials.Email.ComposeAsync(string.Empty, string.Empty, new[] { Email });
            }
            catch
            {
                AlertAsync("Email is not available on this device");
            }
        }

        public ContactViewModel(IMTNavigationService navService, IHudService hudService) : base(navService, hudService)
        {
            PhoneCommand = new RelayCommand(OnPhoneCommand);
            EmailCommand = new RelayCommand(OnEmailCommand);
        }

        protected override void Init()
        {
            base.Init();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Goes through the setter, which raises a change only if the value differs.
            Email = LormeBex.Core.Localization.Strings.ServiceContactEmail;
        }
    }
}
