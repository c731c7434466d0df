/*
 * Rooms screen in the building bar: chooses a tab type for each building and gives each tab its
 * building during Init.
 */
using System.Linq;
using System.Net.NetworkInformation;
using LormeBex.Core.IOC;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel.Landing.Rooms;

namespace LormeBex.Core.ViewModel.Rooms
{
    public class RoomsViewModel : BaseBuildingBarViewModel<BaseRoomTabViewModel>
    {
        public RoomsViewModel(IMTNavigationService navigationService, IHudService hudService, BaseBuildingBarFacade buildingBarFacade) 
            : base(navigationService, hudService, buildingBarFacade)
        {

        }

        protected override void Init()
        {
            base.Init();
            InitTabViewModels();
        }

        /// <summary>
        /// Each BuildingData key is used as an index into Buildings; a key past the end gives a
        /// null building.
        /// </summary>
        private void InitTabViewModels()
        {
            foreach (var entry in BuildingData)
            {
                var sitesAndBuildings = Buildings.ElementAtOrDefault(entry.Key);
                entry.Value.Building = sitesAndBuildings;
            }
        }

        protected override BaseRoomTabViewModel CreateTabViewModel(SitesAndBuildings sitesAndBuildings)
        {
            // Buildings with smart comfort get the smart care tab; all others get the plain
            // RoomTabViewModel, both taken from the resolver.
            if (sitesAndBuildings.HasSmartComfort)
            {
                return Resolver.Resolve<SmartCareRoomTabViewModel>();
            }

            return Resolver.Resolve<RoomTabViewModel>();
        }
    }
}
