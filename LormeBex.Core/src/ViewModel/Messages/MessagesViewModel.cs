/*
 * Loads system messages for the building bar and gives each building's tab the messages that
 * belong to it. On each appearance it first checks for internet and otherwise shows a retry error.
 * The first appearance fetches the messages, as does the first one after SetShouldReload or a
 * return to the foreground; later appearances only hand the held list out again. A fetch shows any
 * cached messages at once, then asks the facade for all messages off the main thread and replaces
 * them. SetMessages keeps the full list in MessagesSource and fills each tab with its share.
 * OnBuildingsChanged reruns it so that tabs created later still get their messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Views;
using LormeBex.Core.Common;
using LormeBex.Core.IOC;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel.Messages
{

    public class MessagesViewModel : BaseBuildingBarViewModel<MessagesTabViewModel>
    {
        /// <summary>
        /// Source of fresh messages; only LoadMessages calls it.
        /// </summary>
        private readonly IMessagesDataFacade _facade;
        private readonly ICacheProvider _cacheProvider;

        /// <summary>
        /// Cleared by SetShouldReload and OnForeground so that the next OnAppearing fetches again
        /// instead of reusing MessagesSource.
        /// </summary>
        private bool hasLoaded;
        /// <summary>
        /// Full message list across all buildings, replaced on every SetMessages; tabs only receive
        /// filtered copies of it.
        /// </summary>
        private readonly List<SystemMessage> MessagesSource = new List<SystemMessage>();
        /// <summary>
        /// True while a fetch runs with cached messages already on screen, as opposed to IsLoading,
        /// which is used when nothing cached could be shown.
        /// </summary>
        private bool _isLoadingInBackground;

        public bool IsLoadingInBackground
        {
            get => _isLoadingInBackground;
            set => Set(ref _isLoadingInBackground, value);
        }

        private bool _isLoading;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                // LoadMessages sets this from inside Task.Run, so the change is posted to the main
                // thread; when it is set off the main thread, a read right after the set can still
                // return the old value.
                MainThread.BeginInvokeOnMainThread(()=> Set(ref _isLoading, value));
            }
        }

        public MessagesViewModel(IMTNavigationService navigationService, IHudService hudService, BaseBuildingBarFacade buildingBarFacade, IMessagesDataFacade messagesDataFacade, ICacheProvider cacheProvider) 
            : base(navigationService, hudService, buildingBarFacade)
        {
            _facade = messagesDataFacade;
            _cacheProvider = cacheProvider;
        }

        public void SetShouldReload()
        {
            hasLoaded = false;
        }

        protected override void Init()
        {
            base.Init();
            
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                // The retry action reruns this whole method, including the connectivity check.
                Hud.ShowGenericError(Strings.GeneralDataErrorTitle, Strings.GeneralDataErrorMessage, Strings.RetryButton, () => OnAppearing());
                return;
            }

            Hud.HideGenericError();

            // The flag is set before the await, so an appearance during a running load does not
            // start a second fetch; LoadMessages also returns early while IsBusy.
            if (!hasLoaded)
            {
                hasLoaded = true;
                await LoadMessages(false, NavigationParam);
            }
            else
            {
                // A copy is passed because SetMessages clears MessagesSource before adding the
                // given list, so passing MessagesSource itself would leave it empty.
                SetMessages(MessagesSource.ToList());
            }

        }

        protected override void OnForeground()
        {
            base.OnForeground();
            hasLoaded = false;
        }

        /// <summary>
        /// With clearCache true the cached messages are dropped first, so nothing is shown early
        /// and the full loading indicator is used instead.
        /// </summary>
        private async Task LoadMessages(bool clearCache, object param = null)
        {
            try
            {
                // Prevents overlapping fetches; a call made while one is running does nothing.
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;


                // Cache access and the fetch run on the thread pool, and every update to the tabs
                // is sent back through InvokeOnMainThreadAsync.
                await Task.Run(async () =>
                {
                    if (clearCache)
                    {
                        _cacheProvider.ClearMessages();
                    }

                    var cachedMessages = _cacheProvider.GetMessages();
                    var isCacheEmpty = cachedMessages.IsNullOrEmpty();

                    // Cached messages are shown right away and the fetch then runs as a background
                    // refresh; with an empty cache the page shows IsLoading until the fetch ends.
                    if (!isCacheEmpty)
                    {
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            SetMessages(cachedMessages);
                        });
                    }
                    else
                    {
                        IsLoading = true;
                    }

                    if (!isCacheEmpty)
                    {
                        IsLoadingInBackground = true;
                    }

                    Logger.Verbose("Started loading messages!");

                    var ts = Stopwatch.StartNew();
                    // LogType.All asks for messages of every log type, so the tabs and their
                    // filters work on the whole set.
                    var messages = await _facade.GetMessagesAsync(Service.Api.Response.LogType.All);

                    Logger.Verbose("Loading messages took {Milliseconds}ms", ts.ElapsedMilliseconds);

                    // The fetched list replaces whatever came from the cache.
                    await MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        SetMessages(messages);
                    });
                });
            }
            catch (Exception e)
            {
                IsBusy = false;
                IsLoadingInBackground = false;
                Hud.HideLoading();
                IsLoading = false;
                HandleError(e);
            }
            finally
            {
                // Runs after both success and failure and clears every loading indicator; the
                // generic error is hidden only if the device has internet again.
                IsBusy = false;
                IsLoadingInBackground = false;
                Hud.HideLoading();
                IsLoading = false;

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    Hud.HideGenericError();
                }
            }
        }

        /// <summary>
        /// Must receive a list other than MessagesSource itself. Each BuildingData key is used as
        /// an index into Buildings, and that building's tab gets its contract flag and its
        /// messages.
        /// </summary>
        private void SetMessages(List<SystemMessage> messages)
        {
            MessagesSource.Clear();
            MessagesSource.AddRange(messages);

            foreach (var entry in BuildingData)
            {
                var building = Buildings.ElementAtOrDefault(entry.Key);
                var tabVm = entry.Value;

                // A tab counts as having a contract when its building has one or is a legacy
                // SmartGuard device; for example HasContract false and IsLegacySmartGuardDevice
                // true gives true.
                tabVm.HasContract = building.HasContract || building.IsLegacySmartGuardDevice;

                if (!building.HasContract && building.IsOwner && !building.IsLegacySmartGuardDevice)
                {
                    tabVm.HasContract = false;
                }

                // Each tab gets a new list, so changing one tab's Source leaves MessagesSource
                // untouched.
                var messagesForTab = LoadMessagessForBuilding(building);
                tabVm.Source = messagesForTab;
            }

            // When the page was opened for a specific message, the tab of its building switches to
            // errors and scrolls to the entry whose Date matches MessageId; IndexOf returns -1 when
            // no entry is found.
            if (NavigationParam is NavParams { } navParams)
            {
                if (SelectedBuilding != null)
                {
                    // FindIndex turns the building id from the navigation parameters into that
                    // building's position, which is the tab index.
                    var vm = GetTabViewModel(Buildings.FindIndex(a => a.Id == navParams.BuildingId));
                    vm.StatusFilter = MessageStatus.Error;

                    var index = vm.Messages.IndexOf(vm.Source.Find(a => a.Date == navParams.MessageId));
                    vm.ScrollToPosition = index;
                }
            }
        }

        protected override void OnBuildingsChanged()
        {
            base.OnBuildingsChanged();

            // The buildings can arrive after the messages; the new tabs then get theirs here.
            SetMessages(MessagesSource.ToList());
        }

        /// <summary>
        /// Matches messages on BuildingId; a building with no messages gets an empty list rather
        /// than null.
        /// </summary>
        private List<SystemMessage> LoadMessagessForBuilding(SitesAndBuildings building)
        {
            return MessagesSource.Where(msg => msg.BuildingId == building.Id).ToList();
        }

        /// <summary>
        /// Navigation parameters for opening the page at one message, identified by its timestamp.
        /// </summary>
        internal class NavParams : BuildingNavParams
        {
            public DateTimeOffset MessageId { get; set; }
        }
    }
}
