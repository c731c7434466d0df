/*
 * Keeps one TTabViewModel per building tab in BuildingData, keyed by tab position so it lines up
 * with Buildings and Tabs. Whenever Buildings changes, the dictionary is rebuilt. Each entry is
 * resolved from the container, linked back to this view model as its parent and given its building
 * if it has none. Changing the selected index sends that tab's view model an appearing call with
 * the selected building. SetSelectedTabIndex bypasses the setter and makes that call itself, but
 * only on iOS.
 */
using System.Collections.Generic;
using System.Linq;
using LormeBex.Core.Common;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.Service;
using LormeBex.Core.IOC;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel
{
    public abstract class BaseBuildingBarViewModel<TTabViewModel> : BaseBuildingBarViewModel
        where TTabViewModel : MTBaseViewModel
    {
        public readonly Dictionary<int, TTabViewModel> BuildingData = new Dictionary<int, TTabViewModel>();

        protected BaseBuildingBarViewModel(IMTNavigationService navService, IHudService hudService, BaseBuildingBarFacade buildingBarFacade) 
            : base(navService, hudService, buildingBarFacade)
        {
        }

        protected TTabViewModel SelectedViewModel
        {
            get
            {
                // Null when no tab is selected (-1) or the index has no entry.
                if(BuildingData.TryGetValue(SelectedTabIndex, out var viewModel))
                {
                    return viewModel;
                }
                return default;
            }
        }

        public override void SetSelectedTabIndex(int index)
        {
            base.SetSelectedTabIndex(index);

            if (DeviceInfo.Platform == DevicePlatform.iOS && BuildingData.TryGetValue(index, out var viewModel))
            {
                // SelectedBuilding reads the index the base call just wrote, so it matches
                // viewModel.
                viewModel.SendAppearing(SelectedBuilding);
            }
        }

        public TTabViewModel GetTabViewModel(int position)
        {
            if(BuildingData.TryGetValue(position, out var viewModel))
            {
                // Null if position is past the end of Buildings.
                var sitesAndBuildings = Buildings.ElementAtOrDefault(position);
                if(viewModel is IBuildingTab buildingTab)
                {
                    // An existing Building is kept, so each tab's building is set only once.
                    if(buildingTab.Building == null)
                    {
                        buildingTab.Building = sitesAndBuildings;
                    }
                }

                if(viewModel is IBuildingTabViewModel tabViewModel)
                {
                    tabViewModel.ParentViewModel = this;
                }
                
                return viewModel;
            }
            return default;
        }

        protected override void OnSelectedIndexChanged()
        {
            if(BuildingData.TryGetValue(SelectedTabIndex, out var viewModel))
            {
                viewModel.SendAppearing(SelectedBuilding);
            }
        }

        protected override void OnBuildingsChanged()
        {
            // Clearing first means every position gets a newly resolved view model on each change;
            // the old ones are dropped.
            BuildingData.Clear();
            for (int i = 0; i < Buildings.Count; ++i)
            {
                if (!BuildingData.ContainsKey(i))
                {
                    var viewModel = CreateTabViewModel(Buildings[i]);
                    if(viewModel is IBuildingTabViewModel tabViewModel)
                    {
                        tabViewModel.ParentViewModel = this;
                    }

                    var sitesAndBuildings = Buildings.ElementAtOrDefault(i);
                    if(viewModel is IBuildingTab buildingTab)
                    {
                        if(buildingTab.Building == null)
                        {
                            buildingTab.Building = sitesAndBuildings;
                        }
                    }
                    BuildingData.Add(i, viewModel);
                }
            }
        }

        /// <summary>
        /// The default ignores its argument and resolves TTabViewModel; whether that is a new
        /// instance each time depends on how the type was registered.
        /// </summary>
        protected virtual TTabViewModel CreateTabViewModel(SitesAndBuildings sitesAndBuildings)
        {
            return Resolver.Resolve<TTabViewModel>();
        }
    }
}
