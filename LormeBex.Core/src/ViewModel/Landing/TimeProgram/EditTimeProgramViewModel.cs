/*
 * Holds the state for editing one day's slot array. Init takes the title, the slots and the
 * OnActivate callback from NavParams and then raises IsLoaded through Set, so the view can react
 * once they are in place.
 */
using System;
using LormeBex.Core.Localization;
using LormeBex.Core.Service;
using GalaSoft.MvvmLight;

namespace LormeBex.Core.ViewModel.Landing.TimeProgram
{
    public class EditTimeProgramViewModel : MTBaseViewModel
    {
        private bool _isLoaded;
        public Action<bool[]> OnActivate { get; set; }

        public string Title { get; set; }

        public string Subtitle => Strings.TimeProgramInstruction;
        /// <summary>
        /// The time program tab passes a clone here, so edits made through this array don't reach
        /// the row it came from until OnActivate applies them.
        /// </summary>
        public bool[] Slots { get; set; }

        public bool IsLoaded
        {
            get => _isLoaded;
            set => Set(ref _isLoaded, value);
        }

        protected override void Init()
        {
            base.Init();
            
            if (!(NavigationParam is NavParams navParams))
                return;

            OnActivate = navParams.OnActivate;
            Title = navParams.Title;
            Slots = navParams.Slots;
            IsLoaded = true;
        }

        internal sealed class NavParams
        {
            public Action<bool[]> OnActivate { get; set; }
            public bool[] Slots { get; set; }
            public string Title { get; set; }
        }

        public EditTimeProgramViewModel(IMTNavigationService navigationService, IHudService hudService) : base(navigationService, hudService)
        {
        }
    }
}
