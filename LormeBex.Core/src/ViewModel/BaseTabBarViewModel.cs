/*
 * Holds a tab list and the selected index, which starts at -1 for no selection. Assigning
 * SelectedTabIndex raises a change even when the value is the same, then calls
 * OnSelectedIndexChanged. SetSelectedTabIndex writes the field and does neither. SelectedTab is
 * null whenever the index is out of range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LormeBex.Core.Model;
using LormeBex.Core.Service;

namespace LormeBex.Core.ViewModel
{
    public class BaseTabBarViewModel : MTBaseViewModel
    {
        private int _selectedTabIndex = -1;
        public int SelectedTabIndex
        {
            get
            {
                return _selectedTabIndex;
            }
            set
            {
                if(!Set(ref _selectedTabIndex, value))
                {
                    RaisePropertyChanged(nameof(SelectedTabIndex));
                }
                OnSelectedIndexChanged();
            }
        }

        private List<ITabItem> _tabs = new List<ITabItem>();
        public List<ITabItem> Tabs
        {
            get
            {
                return _tabs;
            }
            set
            {
                // A list with equal elements in the same order is not stored, so no change is
                // raised for it.
                if(!_tabs.SequenceEqual(value))
                {
                    Set(ref _tabs, value);
                }
            }
        }

        public virtual void SetSelectedTabIndex(int index)
        {
            _selectedTabIndex = index;
        }

        protected ITabItem SelectedTab => Tabs.ElementAtOrDefault(SelectedTabIndex);

        protected virtual void OnSelectedIndexChanged() { }

        public BaseTabBarViewModel(IMTNavigationService navigationService, IHudService hudService) 
            : base(navigationService, hudService) { }
    }
}
