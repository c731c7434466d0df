/*
 * A bindable side menu entry whose title comes from a delegate that runs again on every read of
 * Title, so the text follows whatever the delegate returns at that moment. A checkbox option
 * reports user changes through OptionCheckCommand. The command calls OnOptionChecked only when the
 * new state differs from IsOptionChecked, and it leaves IsOptionChecked itself unchanged.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using LormeBex.Core.Common;

namespace LormeBex.Core.UI
{
    public class SideMenuItemBase : ViewModelBase
    {
        /// <summary>
        /// Null when TitleFunc is null; the parameterless constructor sets a delegate that returns
        /// an empty string instead.
        /// </summary>
        public string Title => TitleFunc?.Invoke();

        public bool IsEndOfSection { get; set; } = false;

        public SideMenuItemType MenuType { get; set; } = SideMenuItemType.UNDEFINED;

        public SideMenuItemBase()
        {
            TitleFunc = () => string.Empty;
        }

        public SideMenuItemBase(Func<string> title, SideMenuItemType type, bool endOfSection = false, bool isMarked = false, bool isOptionChecked = false)
        {
            TitleFunc = title;
            IsEndOfSection = endOfSection;
            IsMarked = isMarked;
            MenuType = type;
            IsOptionChecked = isOptionChecked;
        }

        bool _isMarked;
        public bool IsMarked
        {
            get => _isMarked;
            set => Set(ref _isMarked, value);
        }

        bool _isOptionChecked;
        public bool IsOptionChecked
        {
            get => _isOptionChecked;
            set
            {
                // Raises the event even for an unchanged value, so bound controls are refreshed.
                if (!Set(ref _isOptionChecked, value))
                    RaisePropertyChanged(nameof(IsOptionChecked));
            }
        }

        public Action<bool> OnOptionChecked;

        public RelayCommand<MTCheckedChangeEventArgs> _optionCheckCommand;
        public RelayCommand<MTCheckedChangeEventArgs> OptionCheckCommand =>
            _optionCheckCommand ?? (_optionCheckCommand = new RelayCommand<MTCheckedChangeEventArgs>((args) =>
            {
                if (args.IsChecked != IsOptionChecked)
                {
                    OnOptionChecked?.Invoke(args.IsChecked);
                }
            }));

        bool _isEnabled;
        public bool IsEnabled
        {
            get => _isEnabled;
            internal set => Set(ref _isEnabled, value);
        }

        public Func<string> TitleFunc { get; internal set; }
    }
}
