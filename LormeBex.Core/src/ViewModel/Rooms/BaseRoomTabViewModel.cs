/*
 * Base for the per-building tabs of the rooms screen, holding the building each tab shows.
 */
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;

namespace LormeBex.Core.ViewModel.Rooms
{
    public abstract class BaseRoomTabViewModel : MTBaseViewModel, IBuildingTab
    {
        private SitesAndBuildings _building;

        public SitesAndBuildings Building
        {
            get => _building;
            set
            {
                // Set returns false when the same value is assigned again; the change is raised
                // anyway so that bindings refresh in that case too.
                if (!Set(ref _building, value))
                {
                    RaisePropertyChanged(nameof(Building));
                }
            }
        }

        public BaseRoomTabViewModel(IMTNavigationService navigationService, IHudService hudService)
            : base(navigationService, hudService)
        {

        }
    }
}
