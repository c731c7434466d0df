/*
 * Takes a header, a list of building options and an activation callback from its navigation
 * parameter and exposes them for a building selection screen.
 */
using System;
using System.Collections.Generic;
using LormeBex.Core.Service;

namespace LormeBex.Core.ViewModel.Landing.Home
{
    public class BuildingChooserViewModel : MTBaseViewModel
    {
        public string HeaderText { get; set; }
        public Action<int> OnActivate { get; set; }
        public List<BuildingOption> Options { get; set; }

        bool _isLoaded;
        public bool IsLoaded { get => _isLoaded; set => Set(ref _isLoaded, value); }

        public BuildingChooserViewModel(IMTNavigationService navigationService, IHudService hudService) : base(navigationService, hudService)
        {
        }

        protected override void Init()
        {
            base.Init();

            // Only a NavParams parameter is copied; any other leaves the fields unset and IsLoaded
            // false. IsLoaded is set last because it is the only property here that raises a
            // change notification.
            if (NavigationParam is NavParams navParams)
            {
                OnActivate = navParams.OnActivate;
                Options = navParams.Options;
                HeaderText = navParams.HeaderText;
                IsLoaded = true;
            }
        }

        internal class NavParams
        {
            public Action<int> OnActivate { get; set; }

            public List<BuildingOption> Options { get; set; }

            public string HeaderText { get; set; }
        }

        public class BuildingOption
        {
            public string Text { get; set; }

            public int BuildingId { get; set; }
        }
    }

}
