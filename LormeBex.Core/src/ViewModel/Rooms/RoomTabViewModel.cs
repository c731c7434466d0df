/*
 * Tab for one building on the rooms screen. It loads HTML content once until reloaded and handles
 * the adjust-temperature command. The valid heating loops come from the cached home data for this
 * building, matched to the building's own devices, and they are passed to the change-temperature
 * modal. A per-building time stored in preferences decides whether the user is warned before
 * overriding an earlier setting.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.UI;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel.Rooms
{
    public class RoomTabViewModel : BaseRoomTabViewModel
    {
        private readonly ICacheProvider _cacheProvider;
        private string _contentHtml;
        /// <summary>
        /// Set only after a successful Load in OnAppearing and cleared by Reload, so a failed load
        /// is tried again on the next appearance.
        /// </summary>
        private bool isLoaded;

        public string ContentHtml
        {
            get => _contentHtml;
            set => Set(ref _contentHtml, value);
        }

        public RelayCommand AdjustTemperatureCommand { get; set; }

        /// <summary>
        /// Legacy SmartGuard buildings get no temperature buttons.
        /// </summary>
        public bool HideTemperatureButtons => Building.IsLegacySmartGuardDevice;

        public bool ShouldDisableTemperatureChange
        {
            get
            {
                var buildingDataItem = GetBuildingDataItem();
                var validLoops = GetValidLoops(buildingDataItem);
                // Changing is disabled when the cached building reports an error or has no loops
                // in a non-zero operating mode (none without a cached item).
                return buildingDataItem?.HasError == true || validLoops.IsNullOrEmpty();
            }
        }

        /// <summary>
        /// Example: cached loops in operating modes 0, 1 and 3 give two entries, one for each
        /// non-zero loop.
        /// </summary>
        private List<Device> GetValidLoops(BuildingDataItem buildingDataItem)
        {
            // Loops with operating mode 0 are skipped; each remaining one is matched to the
            // building's device by UniqueId, and a missing match leaves a null entry in the list.
            // Without a cached item for the building there are no valid loops.
            return (buildingDataItem?.HeatingLoops ?? new List<BuildingDataItem.HeatingLoopItem>())
                .Where(a => a.OperatingMode != 0)
                .Select(loopItem => Building.HeatingLoops.FirstOrDefault(a => a.UniqueId == loopItem.UniqueId)).ToList();
        }

        /// <summary>
        /// Takes the first building item in the cached home data whose Id matches this tab's
        /// building; without one the result is null.
        /// </summary>
        private BuildingDataItem GetBuildingDataItem()
        {
            var homeData = _cacheProvider.GetHomeData();
            return homeData.OfType<BuildingDataItem>().FirstOrDefault(a => a.Id == Building.Id);
        }

        public RoomTabViewModel(IMTNavigationService navigationService, IHudService hudService, ICacheProvider cacheProvider)
            : base(navigationService, hudService)
        {
            AdjustTemperatureCommand = new RelayCommand(OnAdjustTemperatureCommand);
            _cacheProvider = cacheProvider;
        }

        private async void OnAdjustTemperatureCommand()
        {
            // Before the stored time the user must confirm an override in a dialog, and navigation
            // happens only if they accept.
            if (CanChangeTemperature())
            {
                NavigateToAdjustRoomTemp();
                return;
            }

            if (await Hud.ShowMessage(Strings.TemperatureAdjustedMessageWarning,
                Strings.TemperatureAdjustedTitle, Strings.OverrideSetting, Strings.LeaveSettingAsIs))
            {
                NavigateToAdjustRoomTemp();
            }
        }

        private bool CanChangeTemperature()
        {
            // Key per building; when nothing is stored the default is MinValue, so changing is
            // allowed. The stored time is compared with UtcNow, so a value ten minutes ahead of
            // now still triggers the warning.
            var attempt = Xamarin.Essentials.Preferences.Get($"TemperatureSet_{Building.Id}", DateTime.MinValue);
            return DateTime.UtcNow > attempt;
        }

        public void Reload()
        {
            // The load starts without being awaited, and isLoaded stays false until an appearance
            // loads again.
            isLoaded = false;
            Logger.Information($"{Building.Name} reloading");
            Load().SafeFireAndForget();
        }



        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (isLoaded)
            {
                return;
            }
            
            // A failed fetch is reported and leaves the tab to load again on its next appearance.
            try
            {
                await Load();
                isLoaded = true;
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        private async Task Load()
        {
            try
            {
                // Any earlier error display is cleared before the loading overlay opens.
                // Exceptions pass to the caller, and a null room leaves ContentHtml unchanged.
                Hud.HideGenericError();
                Hud.ShowLoading(Strings.Loading);

                var room = await ContentfulProvider.GetRoom();
                if (room != null)
                {
                    ContentHtml = room.ContentHtml;
                    Hud.HideLoading();
                }
            }
            finally
            {
                // Closes the overlay on every path, including a failed or empty fetch.
                Hud.HideLoading();
            }
        }

        private void NavigateToAdjustRoomTemp()
        {
            // The loops are worked out again from the cache at the moment of navigation, not taken
            // from an earlier check.
            Nav.NavigateTo("ChangeRoomTemperatureModalPageKey", 
                new Landing.Rooms.ChangeRoomTemperatureViewModel.NavParams
                {
                    Loops = GetValidLoops(GetBuildingDataItem()),
                    Building = Building
                });
        }
    }
}
