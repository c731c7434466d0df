/*
 * Energy screen holding one energy tab per building through the building-bar base. For the demo
 * user, each tab gets its building right after init. Foreground events are passed to the selected
 * tab. Each appearance shows a retryable error overlay while offline and hides it otherwise.
 */
using System.Linq;
using GalaSoft.MvvmLight;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel.Energy
{
    public class EnergyViewModel : BaseBuildingBarViewModel<EnergyTabViewModel>
    {
        public EnergyViewModel(IMTNavigationService navigationService, IHudService hudService, 
            BaseBuildingBarFacade buildingBarFacade, IEnergyDataFacade energyDataFacade) : base(navigationService, hudService, buildingBarFacade)
        {
        }

        protected override void Init()
        {
            base.Init();
            InitTabViewModels();
        }

        /// <summary>
        /// If given user is demo user inits the tabs with the data immediately, no need to load them one by one
        /// </summary>
        void InitTabViewModels()
        {
            if (Settings.Instance.IsDemo)
            {
                foreach (var kv in BuildingData)
                {
                    // The dictionary key is used as an index into Buildings; a key past the end
                    // gives a null building.
                    var building = Buildings.ElementAtOrDefault(kv.Key);
                    kv.Value.Building = building;
                }
            }
        }

        protected override void OnForeground()
        {
            base.OnForeground();
            SelectedViewModel?.SendOnForeground();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                // Retry runs OnAppearing again, which calls the base again and shows the overlay
                // once more if the device is still offline.
                Hud.ShowGenericError(
                    LormeBex.Core.Localization.Strings.GeneralDataErrorTitle,
                    LormeBex.Core.Localization.Strings.GeneralDataErrorMessage,
                    LormeBex.Core.Localization.Strings.RetryButton,
                    () => OnAppearing()
                );
            }
            else
                Hud.HideGenericError();
        }

        internal class NavParams : BuildingNavParams
        {
        }
    }
}
