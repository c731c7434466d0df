/*
 * Shows each heating loop's weekly time program for the current building and writes edits back to
 * the devices. Setting Building builds one list of day rows per loop, once. Each OnAppearing
 * reloads the loops' latest data points in the background and rebuilds the lists on the main
 * thread. Tapping a row chains pages through callbacks: the slot editor, the day chooser and, when
 * the building has other loops, a loop chooser. The last callback calls ApplyTimeProgramsAsync,
 * which updates models and rows, saves the cache and sends two data point writes per device and
 * day.
 */
using System;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.Common;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using GalaSoft.MvvmLight;
using LormeBex.Core.IOC;
using LormeBex.Core.Service;
using static LormeBex.Core.Service.Constants;
using LormeBex.Core.Common.Extensions;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.ViewModel.Landing.Home;
using Xamarin.Essentials;

namespace LormeBex.Core.ViewModel.Landing.TimeProgram
{
	public class TimeProgramTabViewModel : MTBaseViewModel, IBuildingTabViewModel, IBuildingTab
	{
		public object ParentViewModel { get; set; }
		/// <summary>
		/// The outer index matches the loop's position in Building.HeatingLoops and the inner items
		/// are that loop's day rows, which is how section and row from the view map back to a loop
		/// and a day.
		/// </summary>
		private List<List<TimeProgramSlotViewModel>> _timePrograms;
		private SitesAndBuildings _building;
		private readonly IDeviceRepository _deviceRepository;
		private readonly ICacheProvider _cacheProvider;

		public List<List<TimeProgramSlotViewModel>> TimePrograms
		{
			get => _timePrograms;
			set => Set(ref _timePrograms, value);
		}

		public SitesAndBuildings Building
		{
			get => _building;
			set
			{
				// When the same building is assigned again, Set returns false and a change is
				// still raised here.
				if (!Set(ref _building, value))
					RaisePropertyChanged(nameof(Building));
           
				// Lists are built only for the first non-null building; later rebuilds come from
				// the background load.
				if (TimePrograms != null || Building == null) 
					return;
				
				TimePrograms = GetTimePrograms(Building.HeatingLoops);
			}
		}

		private List<List<TimeProgramSlotViewModel>> GetTimePrograms(List<Device> loops)
		{
			var timePrograms = new List<List<TimeProgramSlotViewModel>>();
			foreach (var loop in loops)
			{
				var loopProgram = loop.GetTimeProgram()
					.Select(program => new TimeProgramSlotViewModel(program.Key, program.Value)).ToList();
				timePrograms.Add(loopProgram);
			}

			return timePrograms;
		}

		private void StartLoadInBackgroundTask()
		{
			Task.Run(async () =>
			{
				// One request per loop runs concurrently; Task.WhenAll returns results in loop
				// order, so index i pairs each result with its loop.
				var tasks = _building.HeatingLoops.Select(loop => _deviceRepository.GetLatestDataPointValues(loop.UniqueId));
				var results = await Task.WhenAll(tasks);
				for (int i = 0; i < results.Length; i++)
				{
					var loop = _building.HeatingLoops.ElementAtOrDefault(i);
					if (loop == null)
						continue;

					var latestDataPointListResult = results.ElementAtOrDefault(i);
					// Only successful results replace a loop's LatestDataPoints; a failed one
					// keeps the earlier values.
					if (latestDataPointListResult is { IsSuccess: true })
					{
						loop.LatestDataPoints = latestDataPointListResult.Value;
					}
				}

				_cacheProvider.SaveBuildings();
				// The lists are rebuilt on the main thread because TimePrograms raises a change
				// the view listens to.
				MainThread.BeginInvokeOnMainThread(() => TimePrograms = GetTimePrograms(Building.HeatingLoops));
			});
		}

		public string GetTimeProgramTitle(int section) => _building.HeatingLoops.ElementAtOrDefault(section)?.InstanceName ?? string.Empty;

		public void OnTimeProgramTapped(int section, int row)
		{
			var selectedLoopDays = _timePrograms.ElementAtOrDefault(section);
			var selectedLoop = Building.HeatingLoops[section];
			// With loops [A, B, C] and section 1, B is selected and otherLoops is [A, C], whose
			// positions match the options shown in the loop chooser.
			var otherLoops = Building.HeatingLoops.ToList();
			otherLoops.RemoveAt(section);

			var tppVm = selectedLoopDays?.ElementAtOrDefault(row);
			if (tppVm == null)
				return;
            
			// Only the clone goes to the editor, so the row keeps its old slots until a change is
			// applied.
			var slotsCopy = (bool[])tppVm.Slots.Clone();
			var title = tppVm.DayName;
            Nav.NavigateTo("EditTimeProgramPageKey", new EditTimeProgramViewModel.NavParams
            {
                Title = title,
                Slots = slotsCopy,
                OnActivate = (slots) =>
                {
                    for (int i = 0; i < slotsCopy.Length; i++)
                        slotsCopy[i] = slots[i];
                    
                    Nav.NavigateTo("EditTimeProgramDayChooserPageKey", new EditTimeProgramDayChooserViewModel.NavParams
                    {
                        SelectedDayOfWeek = tppVm.Day,
                        OnActivate = (selectedDays) =>
                        {
                            if (otherLoops.Count == 0)
                            {
                                ApplyTimeProgramsAsync(selectedDays, slots, selectedLoop);
                                return;
                            }
                            Nav.NavigateTo("TimeProgramLoopChooserModalPageKey",
                                new MultiHeatingLoopsViewModel.NavParams
                                {
                                    Title = Strings.AcceptSettings,
                                    Subtitle = string.Format(Strings.MultiHeatingLoopDescription, selectedLoop.InstanceName),
                                    Options = otherLoops
                                        .Select(a => a.InstanceName)
                                        .ToList(),
                                    OnReset = () => { },
                                    OnActivate = (indices) =>
                                    {
                                        // Chosen indices refer to otherLoops: choosing [1] in the
                                        // example above gives devices [C, B].
                                        var devices = otherLoops.Where((l, index) => indices.Contains(index))
                                            .ToList();
                                        devices.Add(selectedLoop);
                                        ApplyTimeProgramsAsync(selectedDays, slots, devices.ToArray());
                                    }
                                });
                        },
                        OnReset = () => { }
                    });
                }
            });
		}

		/// <summary>
		/// Updates the device models and the visible slots, persists the cache and awaits the
		/// writes to the devices; a failed write is shown instead of the success message.
		/// </summary>
		private async void ApplyTimeProgramsAsync(List<System.DayOfWeek> selectedDays, bool[] slots, params Device[] devices)
		{
			var result = Result.Ok();
			try
			{
				Resolver.Resolve<HomeViewModel>().CancelLoad();
				// Every selected day maps to the same slots array, and the loop below assigns that
				// one array to each matching row.
				var newTimeProgram = selectedDays.ToDictionary(day => day, _ => slots);
				foreach (var device in devices)
				{
					device.SetTimeProgram(newTimeProgram);
					// The row list is found by the device's position in HeatingLoops; an index of
					// -1 gives null and the rows are skipped.
					var index = Building.HeatingLoops.FindIndex(a => a.UniqueId == device.UniqueId);
					var timePrograms = _timePrograms.ElementAtOrDefault(index);
					foreach (var day in selectedDays)
					{
						var timeProgram = timePrograms?.Find(a => a.Day == day);
						if (timeProgram != null)
							timeProgram.Slots = slots;
					}
				}
                
				// The query is deferred, so no write starts until Task.WhenAll enumerates it after
				// the cache is saved. Each device and day yields one task that writes the
				// first-half and second-half values read from LatestDataPoints and merges both
				// results.
				var tasks = from device in devices
					let timeProgramValues = device.LatestDataPoints.HeatingLoopTimePrograms
					let deviceId = device.UniqueId 
					from day in selectedDays
					select new {firstHalfValue = timeProgramValues[day].FirstHalfOfDay.Value, lastHalfValue = timeProgramValues[day].LastHalfOfDay.Value, firstHalfId = DataPointIds.TimePrograms[day].Item1, lastHalfId = DataPointIds.TimePrograms[day].Item2, deviceId} into x
					select Task.Run(async () =>
					{
						return Result.Merge(await _deviceRepository.SetDatapointValueAsync(x.deviceId, x.firstHalfId, Convert.ToUInt32(x.firstHalfValue, System.Globalization.CultureInfo.InvariantCulture)),
							await _deviceRepository.SetDatapointValueAsync(x.deviceId, x.lastHalfId, Convert.ToUInt32(x.lastHalfValue, System.Globalization.CultureInfo.InvariantCulture)));
					})
						;
				_cacheProvider.SaveBuildings();
				result = Result.Merge(await Task.WhenAll(tasks));
			}
			finally
			{
				// Failed writes are also passed to TrackError on the app instance.
				if (result.IsFailed)
				{
					Hud.ShowError(result.Errors);
					App.Instance.TrackError(result.Errors);
				}
				else
				{
					Hud.ShowSuccess();
				}
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			StartLoadInBackgroundTask();
		}

		public TimeProgramTabViewModel(IMTNavigationService navigationService, IHudService hudService, ICacheProvider cacheProvider, IDeviceRepository deviceRepository) : base(navigationService, hudService)
		{
			_cacheProvider = cacheProvider;
			_deviceRepository = deviceRepository;
		}
	}
}
