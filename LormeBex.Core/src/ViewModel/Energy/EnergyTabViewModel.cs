/*
 * Drives the energy tab of one building. It loads a chart for the chosen interval and the
 * heating-loop summaries through the energy facade, shows any cached copy first, and then
 * refreshes in the background. Loads run on worker threads, and each bindable setter hands its
 * update to the main thread. isLoadedDict records which intervals have been fetched since the tab
 * last came to the foreground. The last picked interval decides which fetched chart may be shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using LormeBex.Core.Common;
using LormeBex.Core.Model;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Refit;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel.Energy
{
    public class EnergyTabViewModel : MTBaseViewModel, IBuildingTab
    {
        private readonly ICacheProvider _cacheProvider;
        private readonly IEnergyDataFacade _facade;

        private List<HeatingLoopInfo> _heatingLoops;
        /// <summary>
        /// This starts at 0, so a first call to SetCurrentHeatingLoopPage with page 0 changes
        /// nothing.
        /// </summary>
        private int _currentHeatingLoopPage = 0;
        private EnergyChart _chart;

        /// <summary>
        /// The background flags are set while a cached copy is already shown and a refresh is still
        /// running; IsLoadingInBackground combines the two flags.
        /// </summary>
        private bool _isLoadingLoopsInBackground;
        private bool _isLoadingChartInBackground;

        private bool _isLoadingChart;
        private bool _isLoadingHeatingLoops;

        // The interval the user picked last; a chart fetched for another interval does not
        // replace its chart.
        private ChartInterval _chartInterval = ChartInterval.DAY;

        SitesAndBuildings _building;

        public bool HasMultipleLoops => HeatingLoops.Count > 1;

        public List<HeatingLoopInfo> HeatingLoops
        {
            get => _heatingLoops;
            set
            {   
                // The field is written inside the main-thread callback, so a read right after the
                // setter may still return the old list.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    _heatingLoops = value;
                    RaisePropertyChanged(nameof(HeatingLoops));
                });
            }
        }

        public EnergyChart Chart
        {
            get => _chart;
            set
            {
                // run on ui thread coz otherwise bindings will freeze
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    _chart = value;
                    RaisePropertyChanged(nameof(Chart));
                });
            }
        }

        /// <summary>
        /// The private setter stores the flag at once, but it raises the change for
        /// IsLoadingInBackground, the property the view binds, on the main thread.
        /// </summary>
        private bool IsLoadingLoopsInBackground
        {
            get => _isLoadingLoopsInBackground;
            set
            {
                _isLoadingLoopsInBackground = value;
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    RaisePropertyChanged(nameof(IsLoadingInBackground));
                });
            }
        }

        private bool IsLoadingChartInBackground
        {
            get => _isLoadingChartInBackground;
            set
            {
                _isLoadingChartInBackground = value;
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    RaisePropertyChanged(nameof(IsLoadingInBackground));
                });
            }
        }

        public bool IsLoadingInBackground => IsLoadingChartInBackground || IsLoadingLoopsInBackground;

        /// <summary>
        /// The field is written only when the main-thread callback runs, so LoadChart's busy check
        /// sees the value from the last callback that has already run.
        /// </summary>
        public bool IsLoadingChart
        {
            get => _isLoadingChart;
            set => MainThread.BeginInvokeOnMainThread(() =>
            {
                Set(ref _isLoadingChart, value);
            });
        }

        public bool IsLoadingHeatingLoops
        {
            get => _isLoadingHeatingLoops;
            set => MainThread.BeginInvokeOnMainThread(() =>
            {
                Set(ref _isLoadingHeatingLoops, value);
            });
        }

        public SitesAndBuildings Building
        {
            get => _building;
            set
            {
                // Set returns false when the value is unchanged; the extra notification makes
                // bindings refresh even when the same building is assigned again.
                if (!Set(ref _building, value)) RaisePropertyChanged(nameof(Building));
            }
        }

        public RelayCommand<ChartInterval> LoadChartCommand { get; }
        public RelayCommand UpgradeButtonCommand { get; }
        public RelayCommand InfoButtonCommand { get; }

        /// <summary>
        /// An entry becomes true once a load for that interval starts since the last foreground; a
        /// dropped load sets it back to false.
        /// </summary>
        private Dictionary<ChartInterval, bool> isLoadedDict = new Dictionary<ChartInterval, bool>()
        {
            { ChartInterval.DAY, false },
            { ChartInterval.WEEK, false },
            { ChartInterval.MONTH, false },
            { ChartInterval.YEAR, false },
        };

        public EnergyTabViewModel(IMTNavigationService navigationService, IHudService hudService, IEnergyDataFacade energyDataFacade, ICacheProvider cacheProvider) : base(navigationService, hudService)
        {
            _cacheProvider = cacheProvider;
            _facade = energyDataFacade;

            LoadChartCommand = new RelayCommand<ChartInterval>(OnLoadChartButton);
            UpgradeButtonCommand = new RelayCommand(OnUpgradeButton);
            InfoButtonCommand = new RelayCommand(OnInfoButton);
        }

        async void OnUpgradeButton()
        {
            var data = await RunSafe(ContentfulProvider.GetUpselling);
            if (data == null)
                return;
            Nav.NavigateTo("UpgradeModalPageKey", data);
        }

        void OnInfoButton()
        {
            Nav.NavigateTo("EnergyInfoModalPageKey");
        }

        /// <summary>
        /// The pick is recorded first so that a load already running compares its result against
        /// it. Then, on a worker thread, the cached chart for this interval is shown, and a fetch
        /// starts only if none has begun since the last foreground. LoadChart is not awaited and
        /// handles its own errors.
        /// </summary>
        async void OnLoadChartButton(ChartInterval interval)
        {
            _chartInterval = interval;
            try
            {
                // take cached chart if available
                await Task.Run(() =>
                {
                    var cachedChart = _cacheProvider.GetEnergy(Building.Id, interval);
                    if (cachedChart != null) Chart = cachedChart;
                    if (!isLoadedDict[interval])
                    {
                        isLoadedDict[interval] = true;
                        LoadChart(interval);
                    }
                });
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        async void LoadChart(ChartInterval param)
        {
            // Only one chart load runs at a time; a second request while one is running is
            // dropped, not queued, and its interval is fetched again on its next pick.
            if (IsLoadingChart)
            {
                // Clearing the flag lets the next pick of this interval start a fetch.
                isLoadedDict[param] = false;
                return;
            }
            try
            {
                IsLoadingChart = true;
                await Task.Run(async () =>
                {
                    // take cached chart if available
                    var cachedChart = _cacheProvider.GetEnergy(Building.Id, param);
                    // Once a cached chart is shown, the full loading indicator is swapped for the
                    // background one while the fetch continues.
                    if (cachedChart != null)
                    {   
                        Chart = cachedChart;
                        IsLoadingChart = false;
                        IsLoadingChartInBackground = true;
                    }

                    Logger.Verbose("Loading energy!");
                    // A null from the facade also replaces the cached chart, because the result is
                    // assigned without a null check; a result for an interval no longer picked is
                    // dropped once the picked interval's chart is shown.
                    var chart = await _facade.GetChartForBuilding(Building, param);
                    // For example, DAY is loading and the user picks WEEK. When the DAY result
                    // arrives, it replaces the chart only if the chart on screen is not WEEK, so a
                    // cached WEEK chart stays.
                    if (param == _chartInterval || Chart?.Interval != _chartInterval)
                        Chart = chart;
                });
            }
            catch (Exception e)
            {   
                IsLoadingChart = false;
                HandleError(e);
            }
            finally
            {
                // This runs after success and after failure, clearing both indicators. The generic
                // error overlay is hidden only while the device has internet, so an offline error
                // stays up.
                IsLoadingChart = false;
                IsLoadingChartInBackground = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    Hud.HideGenericError();
            }
        }

        /// <summary>
        /// Follows the same cache-first pattern as LoadChart but keeps no per-interval record, so
        /// it fetches on every call unless a load is already marked as running.
        /// </summary>
        async void LoadHeatingLoops()
        {
            try
            {
                if (IsLoadingHeatingLoops)
                    return;
                IsLoadingHeatingLoops = true;
                await Task.Run(async () =>
                {
                    // take cached heating loops if available
                    var cachedLoops = _cacheProvider.GetHeatingLoops(Building.Id);
                    if (cachedLoops != null)
                    {
                        HeatingLoops = cachedLoops;
                        IsLoadingHeatingLoops = false;
                        IsLoadingLoopsInBackground = true;
                    }

                    Logger.Verbose("Loading heating loops!");
                    // The fetched list replaces whatever was shown, including a cached list.
                    HeatingLoops = await _facade.GetHeatingLoopsForBuilding(Building);
                });
            }
            catch (Exception e)
            {
                IsLoadingHeatingLoops = false;
                HandleError(e);
            }
            finally
            {
                IsLoadingHeatingLoops = false;
                IsLoadingLoopsInBackground = false;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                    Hud.HideGenericError();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Uses the interval of the chart already shown, or DAY before any chart exists. It is
            // stored as the picked interval, which is what LoadChart's result check compares
            // against.
            var interval = Chart?.Interval ?? ChartInterval.DAY;
            _chartInterval = interval;
            if (!isLoadedDict[interval])
            {
                isLoadedDict[interval] = true;
                LoadChart(interval);
            }
            // Heating loops are loaded on every appearance, not once per foreground like the
            // chart.
            LoadHeatingLoops();
        }

        protected override void OnForeground()
        {
            // Resets every interval, so each is fetched again the next time it is shown after the
            // app returns from the background.
            foreach (var key in Enum.GetValues(typeof(ChartInterval)).Cast<ChartInterval>())
                isLoadedDict[key] = false;
            base.OnForeground();
        }

        public void SetCurrentHeatingLoopPage(int currentPage)
        {
            if (currentPage == _currentHeatingLoopPage)
                return;

            _currentHeatingLoopPage = currentPage;

            // Precondition: Chart is set, and HeatingLoopData has an entry at this page index that
            // holds both keys; otherwise the lookup throws.
            var loopData = Chart.HeatingLoopData[currentPage];
            Chart.OutsideTempData = loopData["52203"];
            Chart.ReturnTempData = loopData["1001"];
            // The series are changed in place on the same chart object, so the change for Chart is
            // raised by hand.
            RaisePropertyChanged(nameof(Chart));
        }
    }
}
