/*
 * Loads the impressum content through RunSafe when the page is initialised and exposes its title
 * and HTML body as notifying properties. A failed or skipped load shows a generic error whose
 * retry button calls Init again, so loading repeats until it succeeds.
 */
using System;
using LormeBex.Core.Localization;
using LormeBex.Core.Service;

namespace LormeBex.Core.ViewModel
{
    public class ImpressumViewModel : MTBaseViewModel
    {
        #region public properties

        private string _title; 
        private string _html;

        public string Title
        {
            get { return _title; }
            set { Set(ref _title, value); }
        }

        public string Html
        {
            get { return _html; }
            set { Set(ref _html, value); }
        }

        #endregion

        #region constructors
        
        public ImpressumViewModel(IMTNavigationService navService, IHudService hudService)
            : base(navService, hudService)
        {
        }

        #endregion

        #region overrides

        protected override async void Init()
        {
            base.Init();
            
            Hud.HideGenericError(false);

            // RunSafe returns null both when the provider call throws and when another RunSafe is
            // already running, so either case lands in the error branch below.
            var result = await RunSafe(ContentfulProvider.GetImpressum);

            if (result == null)
            {
                Hud.ShowGenericError(Strings.GeneralDataErrorTitle, Strings.GeneralDataErrorMessage, Strings.RetryButton,
                    () => { Init(); });
             
                return;
            }

            Title = result.Title;
            Html = result.ContentHtml;
        }
        
        #endregion
    }
}
