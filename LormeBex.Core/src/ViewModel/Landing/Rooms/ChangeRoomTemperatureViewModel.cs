/*
 * Applies a list of temperature offsets to heating loops handed over by navigation. Init copies
 * the loops and building from NavParams, and it must run first, since OnActivate and everything it
 * calls read Loops and Building. OnActivate asks for confirmation only when an offset is positive,
 * then Activate walks the loops in order and calls SetTemperatureAsync for each.
 * SetTemperatureAsync writes the offset datapoint, adds the offset to the loop's set temperature,
 * and patches the cached home data so the home screen reloads. GetTemperatureModeFromValues
 * classifies a set of offsets on its own and changes no state.
 */
using FluentResults;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.AppCenter.Crashes;
using LormeBex.Core.Common;
using LormeBex.Core.IOC;
using LormeBex.Core.Localization;
using LormeBex.Core.Model;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel.Landing.Rooms
{
    public class ChangeRoomTemperatureViewModel : MTBaseViewModel
    {

        /// <summary>
        /// GetTemperatureModeFromValues picks Increase over Reduce when the offsets have both
        /// signs, so Reduce means no offset is positive.
        /// </summary>
        public enum RoomTemperatureChangeMode
        {
            Default,
            Increase,
            Reduce,
        }

        /// <summary>
        /// Passed as NavigationParam. Init reads it only when the parameter is this struct;
        /// otherwise Loops and Building stay unset and IsLoaded stays false.
        /// </summary>
        internal struct NavParams
        {
            public List<Device> Loops { get; set; }

            public SitesAndBuildings Building { get; internal set; }
        }

        #region Private

        private readonly ICacheProvider _cacheProvider;
        private readonly IDeviceRepository _deviceRepository;
        private bool _isLoaded;

        #endregion

        #region Public Properties

        public List<Device> Loops { get; private set; }

        public SitesAndBuildings Building { get; private set; }

        public bool IsLoaded
        {
            get => _isLoaded;
            set => Set(ref _isLoaded, value);
        }

        public string Title => Localization.Strings.ChangeTemperature;

        #endregion

        #region Constructor

        public ChangeRoomTemperatureViewModel(IMTNavigationService navigationService,
            IHudService hudService,
            ICacheProvider cacheProvider,
            IDeviceRepository deviceRepository) :
            base(navigationService, hudService)
        {
            _cacheProvider = cacheProvider;
            _deviceRepository = deviceRepository;
        }

        protected override void Init()
        {
            base.Init();

            // Everything later in this class reads Loops and Building, so OnActivate must not run
            // before this branch has been taken.
            if (NavigationParam is NavParams model)
            {
                Loops = model.Loops;
                Building = model.Building;

                IsLoaded = true;
            }

        }

        /// <summary>
        /// Offsets pair with Loops by index. If any offset is positive, for example {0.5, -1}, the
        /// user must confirm first. Otherwise, for example {0, -0.5}, the offsets are sent at once.
        /// Both branches show the same message, but the second uses the "will be adjusted" title.
        /// </summary>
        public async void OnActivate(IList<float> values)
        {
            if (values.Any(x => x > 0))
            {
                var confirm = await Hud.ShowMessage(Localization.Strings.IncreaseTemperatureDialogMessage,
                                                        Localization.Strings.IncreaseTemperature,
                                                        Localization.Strings.Confirm,
                                                        Localization.Strings.Cancel);
                if (!confirm)
                    return;

                // The success dialog appears only when Activate reports that every loop took its
                // value; partial and failed runs show only the errors raised along the way.
                if (await Activate(values))
                    await Hud.ShowMessage(Localization.Strings.TemperatureAdjustedMessage, Localization.Strings.TemperatureAdjustedTitle, Localization.Strings.Ok);
            }
            else
            {
                if (await Activate(values))
                    await Hud.ShowMessage(
                        Localization.Strings.TemperatureAdjustedMessage,
                        Localization.Strings.TemperatureWillBeAdjustedTitle,
                        Localization.Strings.Ok);
            }
        }

        /// <summary>
        /// Pairs values with loops by index, so values must hold at least Loops.Count entries or
        /// the indexer throws. That throw is caught, shown and tracked, and later loops are then
        /// skipped. Returns true only when every loop took its value.
        /// </summary>
        private async Task<bool> Activate(IList<float> values)
        {
            var applied = 0;
            try
            {
                Hud.ShowLoading(string.Empty);
                var pos = 0;
                // A failed loop does not stop the walk. With three loops and the second failing,
                // applied ends at 2, the preference is still written, and the method returns
                // false.
                while (pos < Loops.Count)
                {
                    var value = values[pos];
                    var loop = Loops[pos];
                    if (await SetTemperatureAsync(loop, value))
                        applied += 1;
                    pos += 1;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                await Hud.ShowError(ex.Message, Localization.Strings.Error, Localization.Strings.Ok);
            }
            finally
            {
                Hud.HideLoading();
                // Written only when at least one loop took its value, so the building is then
                // marked for 24 hours from now in UTC.
                if (applied > 0)
                    Xamarin.Essentials.Preferences.Set($"TemperatureSet_{Building.Id}",
                        DateTime.UtcNow + TimeSpan.FromHours(24));
            }
            // With an empty Loops list, nothing is sent, the preference is not written, and the
            // result is true because 0 equals 0.
            return applied == Loops.Count;
        }

        private async Task<bool> SetTemperatureAsync(Service.Api.Response.Device loop, float value)
        {
            // InvariantCulture keeps '.' as the decimal separator, so 0.5 is sent as "0.5"
            // whatever the device locale.
            var setResult = await _deviceRepository.SetDatapointValueAsync(loop.UniqueId, "5203", value.ToString(CultureInfo.InvariantCulture));
            if (setResult.IsFailed)
            {
                Hud.HideLoading();
                Hud.ShowError(setResult.Errors);
                App.Instance.TrackError(setResult.Errors.ToList());
                return false;
            }

            // The offset replaces the stored offset but is added onto the current set temperature.
            // For example, a set value of 21 with an offset of 0.5 becomes 21.5, and the offset
            // becomes 0.5.
            loop.CurrentSetTemperatureOffsetValue = value;
            var calculatedNewTemp = loop.CurrentSetTemperatureValue + value;
            var newTemp = calculatedNewTemp.ToString(CultureInfo.InvariantCulture);
            loop.CurrentSetTemperatureValue = calculatedNewTemp;

            // The building is found by Id among the BuildingDataItem entries and the loop by
            // UniqueId; SingleOrDefault throws if two cached loops share one UniqueId. When either
            // is missing, the cache is left alone and the method still returns true.
            var homeData = _cacheProvider.GetHomeData();
            var building = homeData.OfType<BuildingDataItem>().FirstOrDefault(a => a.Id == Building.Id);
            var cachedLoop = building?.HeatingLoops.SingleOrDefault(a => a.UniqueId == loop.UniqueId);
            if (cachedLoop != null)
            {
                cachedLoop.NormalTemperature = newTemp;
                // The whole home data list is written back, and HomeViewModel is told to reload so
                // it shows the new temperature.
                _cacheProvider.SetHomeData(homeData);
                Resolver.Resolve<HomeViewModel>().SetShouldReload();
            }
            return true;
        }

        /// <summary>
        /// Empty input, or offsets that are all zero, give Default. For example {-0.5, 1} gives
        /// Increase and {-0.5, 0} gives Reduce. The sequence is enumerated up to twice.
        /// </summary>
        public RoomTemperatureChangeMode GetTemperatureModeFromValues(IEnumerable<float> values)
        {
            var increasedTemperature = values.Any(val => val > 0);
            var reducedTemperature = values.Any(val => val < 0);
            if (increasedTemperature)
            {
                return RoomTemperatureChangeMode.Increase;
            }
            else if (reducedTemperature)
            {
                return RoomTemperatureChangeMode.Reduce;
            }
            else
            {
                return RoomTemperatureChangeMode.Default;
            }
        }

        #endregion

    }

}
