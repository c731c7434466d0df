/*
 * Supplies a loop-selection screen with a title, subtitle, option texts, an optional preselected
 * index and two callbacks, all taken from a NavParams value passed as the navigation parameter.
 */
using System;
using System.Collections.Generic;
using LormeBex.Core.Service;

namespace LormeBex.Core.ViewModel.Landing.Home
{
    public class MultiHeatingLoopsViewModel : MTBaseViewModel
    {
        /// <summary>
        /// This is a struct, so the type pattern in Init unboxes a copy of it, and a null
        /// navigation parameter does not match.
        /// </summary>
        internal struct NavParams
        {
            public string Title { get; set; }
            public string Subtitle { get; set; }
            public List<string> Options { get; set; }
            public Action<List<int>> OnActivate { get; set; }
            public Action OnReset { get; set; }
            public int? SelectedIndex { get; set; }
        }

        public List<string> Options { get; private set; }

        public int SelectedIndex { get; private set; }

        public Action<List<int>> OnActivate { get; private set; }

        public Action OnReset { get; private set; }

        bool _isLoaded;
        public bool IsLoaded { get => _isLoaded; set => Set(ref _isLoaded, value); }

        public string Title { get; private set; }

        public string Subtitle { get; private set; }

        protected override void Init()
        {
            base.Init();

            // Without matching parameters, Init returns early and IsLoaded stays false.
            if (NavigationParam is not NavParams param)
            {
                return;
            }

            Options = param.Options;
            OnReset = param.OnReset;
            OnActivate = param.OnActivate;
            // No preselection is stored as -1, which lies outside every valid list index.
            SelectedIndex = param.SelectedIndex ?? -1;
            Title = param.Title;
            Subtitle = param.Subtitle;

            IsLoaded = true;
        }

        public MultiHeatingLoopsViewModel(IMTNavigationService navigationService, IHudService hudService) : base(navigationService, hudService)
        {
        }
    }
}
