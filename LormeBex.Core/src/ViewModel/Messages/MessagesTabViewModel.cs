/*
 * Holds the messages of one building tab and keeps a filtered, bindable copy of them in Messages.
 * Assigning Source or changing StatusFilter reruns Reload, which rebuilds Messages from Source
 * through the status filter. MessagesViewModel assigns Source, HasContract and, when the page
 * opens for one message, StatusFilter and then ScrollToPosition, so Messages is already filtered
 * before the index is looked up. The two commands use HasContract and the upselling content to
 * choose where to navigate.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using LormeBex.Core.Common;
using LormeBex.Core.Service;

namespace LormeBex.Core.ViewModel.Messages
{

    public class MessagesTabViewModel : MTBaseViewModel , IBuildingTabViewModel
    {
        /// <summary>
        /// Unfiltered messages of this tab; Messages is always derived from it and never edited
        /// directly.
        /// </summary>
        private List<SystemMessage> source;
        private MessageStatus statusFilter = MessageStatus.All;

        public MessageStatus StatusFilter
        {
            get => statusFilter;
            set
            {
                // The list is re-filtered only when the filter value actually changes.
                if (Set(ref statusFilter, value))
                {
                    Reload();
                }
            }
        }

        public ObservableRangeCollection<BaseMessage> Messages { get; } = new ObservableRangeCollection<BaseMessage>();

        public RelayCommand UpgradeButtonCommand { get; }
        public RelayCommand ContactCommand { get; }

        public List<SystemMessage> Source
        {
            get => source;
            // Every assignment re-filters, even when the same list is assigned again.
            internal set
            {
                Set(ref source, value);
                Reload();
            }
        }

        private bool _hasContract = true;
        /// <summary>
        /// -1 means there is no entry to scroll to, which is also what IndexOf gives when the
        /// message is not in the filtered list.
        /// </summary>
        private int scrollToPosition = -1;

        public  bool HasContract
        {
            get => _hasContract;
            set => Set(ref _hasContract, value);
        }

        public int ScrollToPosition
        {
            get => scrollToPosition;
            // The change is raised without comparing values, so assigning the same index again
            // still makes the view scroll.
            internal set
            {
                scrollToPosition = value;
                RaisePropertyChanged(nameof(ScrollToPosition));
            }
        }

        public object ParentViewModel { get; set; }

        /// <summary>
        /// Null when ParentViewModel is not a MessagesViewModel.
        /// </summary>
        public MessagesViewModel Parent => ParentViewModel as MessagesViewModel;

        public MessagesTabViewModel(IMTNavigationService navigationService, IHudService hudService)
            : base(navigationService, hudService)
        {
            UpgradeButtonCommand = new RelayCommand(OnUpgradeButton);
            ContactCommand = new RelayCommand(OnContactButton);
        }

        private void OnContactButton()
        {
            // The contact page opens only for tabs without a contract; with a contract the command
            // does nothing.
            if (!HasContract)
            {
                Nav.NavigateTo("ContactPageKey");
            }
        }

        private async void OnUpgradeButton()
        {
            // The upselling content is fetched again on each press, and a null result leaves the
            // user on this page.
            var upsellingModel = await this.RunSafe(async () => await ContentfulProvider.GetUpselling());
            if (upsellingModel == null)
            {
                return;
            }
            Nav.NavigateTo("UpgradeModalPageKey", upsellingModel);
        }

        private IEnumerable<SystemMessage> Filter(IEnumerable<SystemMessage> source)
        {
            // The filter is a flags value: All matches every status, and a null source gives an
            // empty list.
            return source.OrEmpty().Where(msg => StatusFilter.HasFlag(msg.Status));
        }

        private void Reload()
        {
            // The whole collection is replaced in one step, for example a filter of Error keeps
            // only the error entries of Source.
            Messages.ReplaceRange(Filter(Source));
            if (!Messages.Any())
            {
                // An empty result still raises a reset so that views show the empty state.
                Messages.RaiseResetEvent();
            }
        }
    }
}
