/*
 * Base for a tab bar whose tabs are the user's buildings. Init and OnAppearing fetch the list
 * through the facade and assign Buildings. The setter filters the list with QueryBuildings and
 * stops if the result equals the current list. Otherwise it lets subclasses rebuild through
 * OnBuildingsChanged and then replaces Tabs with the same items. OnAppearing then picks a tab from
 * BuildingNavParams, or the first one if none is selected.
 */
using System.Linq;
using System.Collections.Generic;
using LormeBex.Core.Service;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api.Response;

namespace LormeBex.Core.ViewModel
{
    internal class BuildingNavParams
    {
        public int BuildingId { get; set; }
    }

    public abstract class BaseBuildingBarViewModel : BaseTabBarViewModel
    {
        protected readonly BaseBuildingBarFacade _buildingBarFacade;
        
        private List<SitesAndBuildings> _buildings = new List<SitesAndBuildings>();
        public List<SitesAndBuildings> Buildings
        {
            get => _buildings;
            set
            {
                // Example: [A, B, C] with B rejected gives [A, C]; if _buildings already holds
                // equal elements in that order, nothing else runs.
                var output = value.Where(QueryBuildings).ToList();

                if (output.SequenceEqual(_buildings))
                    return;

                 Set(ref _buildings, output);

                // Runs after the new list is stored but before Tabs is replaced, so overrides see
                // the new Buildings and the old Tabs.
                OnBuildingsChanged();

                var tabItems = output.Cast<ITabItem>();
                Tabs = new List<ITabItem>(tabItems);
            }
        }

        public BaseBuildingBarViewModel(IMTNavigationService navService, IHudService hudService, BaseBuildingBarFacade buildingBarFacade) 
            : base(navService, hudService)
        {
            _buildingBarFacade = buildingBarFacade;
        }

        protected override async void Init()
        {
            base.Init();
            
            var output = await _buildingBarFacade.GetUserBuildingsAsync();

            Buildings = new List<SitesAndBuildings>(output);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var output = await _buildingBarFacade.GetUserBuildingsAsync();

            Buildings = new List<SitesAndBuildings>(output);

            if (NavigationParam is BuildingNavParams navParams)
            {
                // FindIndex gives -1 for an id not in the list, which leaves no tab selected.
                SelectedTabIndex = Buildings.FindIndex(a => a.Id == navParams.BuildingId);
            }
            else if (SelectedTabIndex == -1)
            {
                SelectedTabIndex = 0;
            }
            else
            {
                RaisePropertyChanged(nameof(SelectedTabIndex));
            }
        }

        protected virtual bool QueryBuildings(SitesAndBuildings arg) => true;

        protected virtual void OnBuildingsChanged() { }

        protected SitesAndBuildings SelectedBuilding => SelectedTab as SitesAndBuildings;
    }
}
