/*
 * Shows upselling content passed in as the navigation parameter and lets the user compose an HTML
 * sales email for a chosen package.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using LormeBex.Core.Service;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel
{
    public class UpgradeViewModel : MTBaseViewModel
    {
        private UpsellingModel content;

        public RelayCommand<UpsellingPackageModel> OpenEmailCommand { get; }

        public UpsellingModel Content
        {
            get => content;
            set => Set(ref content, value);
        }
             
        public UpgradeViewModel(IMTNavigationService navService, IHudService hudService) : base(navService, hudService)
        {
            // The command runs only with a non-null package, so OnOpenEmailCommand reads
            // packageModel without a check.
            OpenEmailCommand = new RelayCommand<UpsellingPackageModel>(OnOpenEmailCommand, (param) => param != null);
        }

        private async void OnOpenEmailCommand(UpsellingPackageModel packageModel)
        {
            Logger.Information("Compose upsell email for {PackageModel}", packageModel);
            
            // The composer task starts before RunSafe checks IsBusy. RunSafe adds no loading
            // overlay here and passes any failure to HandleError.
            await RunSafe(Email.ComposeAsync(new EmailMessage
                {
                    Subject = packageModel.Title,
                    To = new List<string>{"sales@vendor.example"},
                    Body = packageModel.MailHtml,
                    BodyFormat = EmailBodyFormat.Html,
                }), false);
        }
        
        protected override void Init()
        {
            base.Init();
            
            //accepts only parameters with type upselling content
            if (NavigationParam is UpsellingModel content)
            {
                // Reached only for an UpsellingModel parameter; any other type or null leaves
                // Content unchanged.
                Content = content;
            }
        }
    }
}
