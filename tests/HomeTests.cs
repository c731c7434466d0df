/*
 * Checks the home screen and the loops' operating modes: PhoneRun drives the buildings list, away
 * and present, holiday plans, the manual-mode reminder, QR scanning and the cards' navigation,
 * while other tests call the view models and the device repository against CoreFixture's server.
 * Home signs in and dismisses the reminder with btnCancel so its screens start at the home, and
 * Days turns dates into calendar taps by paging forward from the current month. Loop cuts one
 * loop's part out of a screen dump so asserts look only at that loop. Several tests build Device
 * and BuildingDataItem objects by hand to check how mode, dates and holiday flags are derived.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LormeBex.Core;
using LormeBex.Core.IOC;
using LormeBex.Core.Model;
using LormeBex.Core.Repository;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.UI;
using LormeBex.Core.ViewModel;
using LormeBex.Core.ViewModel.Landing.Home;
using Xunit;

namespace LormeBex.Tests
{
    public class HomeTests
    {
        /// <summary>
        /// Signs in and keeps the manual mode that the seed's loop Obergeschoss is in; [0] is the home after that,
        /// then one screen a command.
        /// </summary>
        static string[] Home(params string[] commands) =>
            PhoneRun.Run(new[] { "tap loginButton", "tap btnCancel" }.Concat(commands).ToArray())[2..];

        /// <summary>The part of a home screen from a loop's title to the next title.</summary>
        static string Loop(string screen, string title)
        {
            // The title is searched in quotes so it matches a view's text rather than an id;
            // ordinal comparison avoids culture rules on names like Bergün.
            var start = screen.IndexOf($"\"{title}\"", StringComparison.Ordinal);
            Assert.True(start >= 0, $"{title} is not on the screen:\n{screen}");
            // The next titleText after the title ends the slice; for the last loop there is none
            // and the rest of the screen is taken.
            var end = screen.IndexOf("titleText", start, StringComparison.Ordinal);
            return end < 0 ? screen[start..] : screen[start..end];
        }

        /// <summary>Taps two days in the calendar, which opens on this month.</summary>
        static IEnumerable<string> Days(DateTime first, DateTime last)
        {
            // shown tracks the month the calendar shows, starting at the first of this month.
            var shown = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            foreach (var day in new[] { first, last })
            {
                // Pages forward until the shown month is the day's month and never pages back, so
                // the days must come in order. Example: if today is a month's last day, tomorrow
                // gives one nextMonthNav and then tap 1.
                for (; shown < new DateTime(day.Year, day.Month, 1); shown = shown.AddMonths(1))
                {
                    yield return "tap nextMonthNav";
                }
                // The day is tapped by its number as text.
                yield return "tap " + day.Day;
            }
        }

        /// <summary>
        /// Reads building 102's loop afresh from the server each call, so every result is the state
        /// after the call before it.
        /// </summary>
        static async Task<Device> SchlafenOnTheServer() =>
            (await Resolver.Resolve<IBuildingRepository>().GetSitesAndBuildingsAsync(CancellationToken.None)).Value
                .Single(a => a.Id == 102).HeatingLoops.Single(a => a.UniqueId == "SG20A10102L2");

        [Fact]
        public void HomeShowsTheBuildingsWithTheirLoopsAndTheOpenErrorAndRefreshes()
        {
            // [1] is the reminder after sign-in, [2] the home after dismissing it, [3] after
            // pull-to-refresh.
            var screens = PhoneRun.Run("tap loginButton", "tap btnCancel", "tap swipeRefreshLayout");

            Assert.Contains("Manual mode active", screens[1]);
            // The home after dismissing the reminder and after the refresh must show the same
            // content.
            foreach (var screen in screens[2..])
            {
                Assert.Contains("statusText TextView \"Heating\"", Loop(screen, "Einfamilienhaus Seeweg: Erdgeschoss"));
                Assert.Contains("\"Present\" [selected]", Loop(screen, "Wohnung Altstadt: Wohnen"));
                Assert.Contains("\"Stadthaus Lindenhof\"", screen);
                Assert.Contains("\"Ferienhaus Bergün\"", screen);
                // Only building 101 has an error that is neither acknowledged nor healed.
                Assert.Single(screen.Split('\n'), line => line.Contains("messageText"));
                Assert.Contains("\"Return temperature sensor of heating loop Obergeschoss reports no value\"", screen);
                Assert.DoesNotContain("Manual mode active", screen);
            }
        }

        [Fact]
        public async Task HomeLoadRegistersThePhonesPushTokenAndLaterUpdatesIt()
        {
            CoreFixture.Start();
            App.Instance.RegisterLandingViewModels();
            await Resolver.Resolve<IUserRepository>().SignInAsync();
            // Collects each HTTP call as method, full url and status from the System.Net.Http
            // activity source; the lock guards the list, since activities can stop on several
            // threads.
            var sent = new List<string>();
            using var listener = new ActivityListener
            {
                ShouldListenTo = source => source.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.AllData,
                ActivityStopped = activity =>
                {
                    lock (sent)
                    {
                        sent.Add($"{activity.GetTagItem("http.request.method")} {activity.GetTagItem("url.full")} {activity.GetTagItem("http.response.status_code")}");
                    }
                }
            };
            ActivitySource.AddActivityListener(listener);
            // Cleared so the first load has to set a device id, which the test then expects to be
            // a Guid.
            App.Instance.DeviceId = string.Empty;
            var home = Resolver.Resolve<HomeViewModel>();

            await home.LoadData(false, true);
            var deviceId = App.Instance.DeviceId;
            // The second load keeps the id yet posts the token again, hence two POSTs with status
            // 200.
            await home.LoadData(false, true);

            Assert.True(Guid.TryParse(deviceId, out _));
            Assert.Equal(deviceId, App.Instance.DeviceId);
            Assert.Equal(2, sent.Count(a => a == $"POST {CoreFixture.Server.BaseUrl}/userapi/notifications 200"));
        }

        [Fact]
        public async Task AHomeLoadAskedForWhileAnotherRunsLeavesItBusyAndLoadsOnTheNextAppearance()
        {
            CoreFixture.Start();
            App.Instance.RegisterLandingViewModels();
            await Resolver.Resolve<IUserRepository>().SignInAsync();
            var home = Resolver.Resolve<HomeViewModel>();
            // With a reload asked for, an appearance during the running refresh must leave IsBusy
            // set; after the refresh the next appearance loads again and is busy until done.
            home.SetShouldReload();

            var refresh = home.LoadData(false, true);
            home.SendAppearing(null);
            Assert.True(home.IsBusy);
            await refresh;
            home.SendAppearing(null);
            Assert.True(home.IsBusy);
            await CoreFixture.WaitFor(() => home.IsBusy ? null : "");
        }

        [Fact]
        public async Task CalendarForTheModeALoopIsInSinceAPastDayKeepsItsRangeAndHasItsTextsWhenLoaded()
        {
            CoreFixture.Start();
            App.Instance.RegisterLandingViewModels();
            await Resolver.Resolve<IUserRepository>().SignInAsync();
            var home = Resolver.Resolve<HomeViewModel>();
            await home.LoadData(false, true);
            // GetBuilding and ShowCalendar take a position in BuildingsAndMessages, which mixes
            // buildings and messages, so building 101's position is looked up there.
            var position = home.BuildingsAndMessages.IndexOf(home.BuildingsAndMessages.OfType<BuildingDataItem>().Single(a => a.Id == 101));
            var loop = home.GetBuilding(position).GetSelectedHeatingLoop();
            (loop.IsHolidayPlanActive, loop.OperatingMode, loop.StartDate, loop.EndDate) = (false, OperatingMode.AWAY, DateTime.Today.AddDays(-3), DateTime.Today.AddDays(2));
            // The loop is set away from three days ago to two days ahead with no holiday plan
            // before the calendar opens.
            home.ShowCalendar(position, OperatingMode.AWAY);
            var calendar = new CalendarViewModel(CoreFixture.Host, CoreFixture.Host);
            string title = null;
            // Captures TitleText at the moment IsLoaded is raised, proving the texts are set by
            // then.
            calendar.PropertyChanged += (_, e) => title = e.PropertyName == nameof(CalendarViewModel.IsLoaded) ? calendar.TitleText : title;

            // The parameter ShowCalendar navigated with is handed to a fresh CalendarViewModel.
            calendar.Initialize(CoreFixture.Host.Navigations.Last(a => a.Page == "CalendarOperatingModeModalPageKey").Parameter);

            Assert.Equal("Away", title);
            // A range that began in the past is kept unchanged.
            Assert.Equal((loop.StartDate.Value, loop.EndDate.Value), (calendar.StartDate, calendar.EndDate));
        }

        [Fact]
        public void AwayAndPresentReachTheServerForOneOrSeveralLoopsNowOrFromADay()
        {
            var day = DateTime.Today.AddDays(1);
            // screens[i] follows commands[i-1], so the counts taken while the list grows are
            // screen indices. Building 101 goes away now, first through the calendar and then with
            // its second loop checked; 102 goes away from its sheet; then 101 is present from
            // tomorrow.
            var commands = new List<string>
            {
                "tap abwesendButton", "tap rdImmediately", "tap btnActivate", "check checkbox#1", "tap btnActivate",
                "tap abwesendButton#1", "tap btnActivate",
                "tap anwesendButton", "tap rdScheduled"
            };
            commands.AddRange(Days(day, day.AddDays(2)));
            // The legacy SmartGuard of 104 picks only a day of return: Activate waits for it, then goes away until further notice.
            commands.AddRange(new[] { "tap btnActivate", "tap btnActivate", "tap abwesendButton#3", "tap rdScheduled" });
            // Index of the screen after rdScheduled on 104's sheet, before any day is tapped.
            var legacyScheduled = commands.Count;
            // Distinct merges the two taps on the same day into one, since the legacy device picks
            // only one day.
            commands.AddRange(Days(day, day).Distinct());
            var legacyDay = commands.Count;
            // [last - 2] follows Activate, [last - 1] the refresh and [last] the away tap on 102's
            // loop, already away.
            commands.AddRange(new[] { "tap rdImmediately", "tap btnActivate", "tap swipeRefreshLayout", "tap abwesendButton#1" });
            var last = commands.Count;
            // Lindenhof away from today, then away again only from a later day.
            commands.AddRange(new[] { "tap abwesendButton#2", "tap rdScheduled" });
            commands.AddRange(Days(DateTime.Today, DateTime.Today.AddDays(3)));
            commands.AddRange(new[] { "tap btnActivate", "tap swipeRefreshLayout", "tap abwesendButton#2", "tap rdScheduled" });
            // awayToday is the screen after Activate for today's window, awayToday + 1 the one
            // after the refresh.
            var awayToday = commands.Count - 3;
            // The second away window begins five days ahead, so the loop shows present at once.
            commands.AddRange(Days(DateTime.Today.AddDays(5), DateTime.Today.AddDays(7)));
            commands.Add("tap btnActivate");

            var screens = Home(commands.ToArray());

            // Building 101 has a contract: the calendar, then the choice of its loops.
            Assert.Contains("CalendarBottomSheet", screens[1]);
            // screens[4] follows checking the second loop, Obergeschoss.
            Assert.Contains("checkbox MaterialCheckBox [x] \"Obergeschoss\"", screens[4]);
            // Building 102 has none: its sheet offers the loops not yet away.
            Assert.Contains("NoCalendarBottomSheet", screens[6]);
            // Activate stays disabled until a day is tapped.
            Assert.Contains("btnActivate MaterialButton \"Activate\" [disabled]", screens[legacyScheduled]);
            Assert.DoesNotContain("[disabled]", screens[legacyDay].Split('\n').Single(a => a.Contains("btnActivate")));
            // The legacy SmartGuard of 104 away until further notice: no day of return.
            Assert.Contains("\"Away\" [selected]", Loop(screens[last - 2], "Ferienhaus Bergün"));
            Assert.DoesNotContain("dayOfReturnText", Loop(screens[last - 2], "Ferienhaus Bergün"));
            var home = screens[last - 1];
            Assert.Contains("\"Away\" [selected]", Loop(home, "Wohnung Altstadt: Wohnen"));
            // Present from a day on: reduced until then.
            Assert.Contains("\"Away\" [selected]", Loop(home, "Einfamilienhaus Seeweg: Erdgeschoss"));
            Assert.Contains("dayOfReturnText", Loop(home, "Einfamilienhaus Seeweg: Erdgeschoss"));
            // Away again on a loop the server reports away does nothing.
            Assert.DoesNotContain("BottomSheet", screens[last]);
            // Away from today shows at once and after a refresh; away only from a later day shows present at once.
            Assert.Contains("\"Away\" [selected]", Loop(screens[awayToday], "Stadthaus Lindenhof"));
            Assert.Contains("\"Away\" [selected]", Loop(screens[awayToday + 1], "Stadthaus Lindenhof"));
            Assert.Contains("\"Present\" [selected]", Loop(screens[^1], "Stadthaus Lindenhof"));
        }

        [Fact]
        public void AHolidayPlanPairsTwoBuildingsAndItsDatesCanBeChangedOrItDeleted()
        {
            // The holiday begins tomorrow and lasts to two days later; later changed to one and
            // four days ahead.
            var first = DateTime.Today.AddDays(1);
            var commands = new List<string>
            {
                // Building 101 away on all loops, so 102 can plan a holiday there.
                "tap abwesendButton", "tap rdImmediately", "tap btnActivate", "check checkbox#1", "tap btnActivate",
                "tap holidayPlanningButton", "tap btnActivate", "tap rdScheduled"
            };
            commands.AddRange(Days(first, first.AddDays(2)));
            commands.AddRange(new[] { "tap btnActivate", "tap swipeRefreshLayout" });
            // screens[planned] follows the refresh after the plan; planned + 1 is the sheet of the
            // existing plan.
            var planned = commands.Count;
            commands.AddRange(new[] { "tap holidayPlanningButton", "tap Change dates" });
            commands.AddRange(Days(first.AddDays(1), first.AddDays(4)));
            commands.AddRange(new[] { "tap btnActivate", "tap swipeRefreshLayout" });
            var changed = commands.Count;
            commands.AddRange(new[] { "tap holidayPlanningButton", "tap Delete plan", "tap swipeRefreshLayout" });

            var screens = Home(commands.ToArray());

            // screens[6] follows the first tap on the holiday button, which asks for the target
            // building.
            Assert.Contains("Which building are you travelling to from Wohnung Altstadt?", screens[6]);
            var plan = Loop(screens[planned], "Wohnung Altstadt: Wohnen");
            Assert.Contains("holidayPlanningText", plan);
            // Until the holiday the home stays present, the holiday house away.
            Assert.Contains("\"Present\" [selected]", plan);
            Assert.Contains("\"Away\" [selected]", Loop(screens[planned], "Einfamilienhaus Seeweg: Erdgeschoss"));
            Assert.Contains("EditHolidayBottomSheet", screens[planned + 1]);
            var moved = Loop(screens[changed], "Wohnung Altstadt: Wohnen");
            Assert.Contains("holidayPlanningText", moved);
            // Moved dates change the loop's text, so the two slices differ.
            Assert.NotEqual(plan, moved);
            Assert.DoesNotContain("holidayPlanningText", screens[^1]);
            Assert.Contains("\"Present\" [selected]", Loop(screens[^1], "Wohnung Altstadt: Wohnen"));
        }

        [Fact]
        public void TheManualModeReminderLeadsToTheLoopsAndTheInfoButtonExplainsTheStatus()
        {
            // [1] the reminder, [2] its yes leads to the heating loops, [3] back to the home
            // without it, [4] the info text.
            var screens = PhoneRun.Run("tap loginButton", "tap btnYes", "back", "tap infoButton");

            Assert.Contains("Manual mode active", screens[1]);
            Assert.Contains("ManageBuildingsFragment", screens[2]);
            Assert.Contains("hlHeaderTitle TextView \"Heating loops\"", screens[2]);
            Assert.DoesNotContain("Manual mode active", screens[3]);
            Assert.Contains("Smart mode: heating", screens[4]);
        }

        [Fact]
        public void ScanningAFreeDeviceAddsItsBuildingAndATakenOneIsRefused()
        {
            // A Wi-Fi QR payload whose network name is the device's name.
            const string Code = "scan WIFI:S:SmartGuard_SG20A10105;T:WPA;P:x;;";

            // Home is shown again before the taps; one tap opens one scanner.
            var screens = Home("tap nav_energy", "tap nav_home", "tap addBuildingButton", "back", "tap addBuildingButton", "scan hello world", "tap btnYes",
                "tap addBuildingButton", Code, "tap addBuildingButton", Code)[2..];

            // After the extra [2..], [0] is home after nav_home, [1] the scanner, [2] home after
            // back, [4] the alert for a bad code, [6] the scanner again, [7] the added building,
            // [9] the refusal of the same device.
            Assert.Contains("ScanQrCodeFragment", screens[1]);
            Assert.StartsWith("== LandingActivity / nav_home (HomeFragment) ==", screens[2]);
            Assert.Matches("dialog: AlertDialog ==[^=]*\"Invalid QR code!\"", screens[4]);
            Assert.Contains("ScanQrCodeFragment", screens[6]);
            Assert.Contains("\"Neubau Rebhalde: Heizkreis 1\"", screens[7]);
            Assert.Contains("The device SmartGuard_SG20A10105 is already assigned to a building.", screens[9]);
        }

        [Fact]
        public void TappingABuildingOpensItsEnergyAndAnErrorCardItsMessages()
        {
            // [1] the energy tab after tapping a loop, [2] back, [3] messages after tapping the
            // error card.
            var screens = Home("tap Wohnung Altstadt: Wohnen", "back", "tap Return temperature sensor");

            Assert.Contains("(EnergyFragment)", screens[1]);
            Assert.Matches(@"\[selected\]\s+tabLayoutTitle TextView ""Wohnung Altstadt""", screens[1]);
            Assert.Contains("(MessagesFragment)", screens[3]);
            Assert.Contains("message_title TextView \"Return temperature sensor of heating loop Obergeschoss reports no value\"", screens[3]);
        }

        /// <summary>
        /// Each row: start and end in hours from now ("0" and "max" are written as is), an optional
        /// scheduled action in hours, the expected mode, and whether StartDate and EndDate are set.
        /// </summary>
        [Theory]
        // No away window: present.
        [InlineData("0", "0", null, OperatingMode.NORMAL, false, false)]
        // Away from an hour ago until further notice.
        [InlineData("-1", "max", null, OperatingMode.REDUCED, true, false)]
        // Away in a window that has not begun yet.
        [InlineData("24", "72", null, OperatingMode.NORMAL, true, true)]
        // Inside the away window.
        [InlineData("-1", "24", null, OperatingMode.REDUCED, true, true)]
        // Present from a day on: reduced until the scheduled start, which is the start date.
        [InlineData("0", "72", "24", OperatingMode.REDUCED, true, true)]
        public void ALoopsModeAndDatesComeFromItsHolidayDatapoints(string start, string end, string scheduled, OperatingMode mode, bool hasStart, bool hasEnd)
        {
            // Hours become Unix seconds from now; "max" becomes int.MaxValue. Example: "-1" gives
            // the Unix seconds of one hour ago.
            string Value(string hours) => hours == "max" ? int.MaxValue.ToString() : hours == "0" ? "0"
                : DateTimeOffset.UtcNow.AddHours(int.Parse(hours)).ToUnixTimeSeconds().ToString();
            // The start goes to datapoint 5226 and the end to 5227; a scheduled action on 5226, in
            // local time, is added only when scheduled is given.
            var loop = new Device
            {
                ConfigKey = "heatingLoop",
                LatestDataPoints = new LatestDatapointList
                {
                    new LatestDataPoint { DataPointId = "5226", Value = Value(start) },
                    new LatestDataPoint { DataPointId = "5227", Value = Value(end) }
                },
                ScheduledActions = scheduled == null ? new List<ScheduledAction>() : new List<ScheduledAction>
                {
                    new ScheduledAction { DataPointId = "5226", ExecutionDateTime = DateTime.Now.AddHours(int.Parse(scheduled)) }
                }
            };

            Assert.Equal(mode, loop.OperatingMode);
            Assert.Equal(hasStart, loop.StartDate != null);
            Assert.Equal(hasEnd, loop.EndDate != null);
        }

        [Fact]
        public async Task AwayAndPresentWithAndWithoutDatesAreWhatTheServerGivesBack()
        {
            CoreFixture.Start();
            await Resolver.Resolve<IUserRepository>().SignInAsync();
            var devices = Resolver.Resolve<IDeviceRepository>();
            var start = DateTime.Today.AddDays(2);
            var end = start.AddDays(3);
            // The repository takes the dates as yyyy-MM-dd strings.
            var dates = (start.ToString("yyyy-MM-dd"), end.ToString("yyyy-MM-dd"));

            // Each change is made on the loop as last read, and a fresh read follows, so each
            // variable holds what the server reports after that change.
            await devices.SetOperationMode(OperatingMode.AWAY, await SchlafenOnTheServer());
            var awayNow = await SchlafenOnTheServer();
            await devices.SetOperationMode(OperatingMode.AWAY, awayNow, dates.Item1, dates.Item2);
            var awayLater = await SchlafenOnTheServer();
            await devices.SetOperationMode(OperatingMode.NORMAL, awayLater, dates.Item1, dates.Item2);
            var presentLater = await SchlafenOnTheServer();
            await devices.SetOperationMode(OperatingMode.NORMAL, presentLater);
            var presentNow = await SchlafenOnTheServer();
            // A backend that refuses the calls (here: signed out) fails the mode change.
            await devices.SetLegacyOperationMode(OperatingMode.NORMAL, "SG15C10104", 1003);
            await Resolver.Resolve<IUserRepository>().SignOutAsync();
            // All four calls made while signed out must fail, for the loop and for the legacy
            // device, with and without dates.
            var refused = new FluentResults.ResultBase[]
            {
                await devices.SetOperationMode(OperatingMode.AWAY, presentNow),
                await devices.SetOperationMode(OperatingMode.NORMAL, new List<Device> { presentNow }, dates.Item1, dates.Item2),
                await devices.SetLegacyOperationMode(OperatingMode.NORMAL, "SG15C10104", 1003),
                await devices.SetLegacyOperationMode(OperatingMode.AWAY, "SG15C10104", 1003, DateTime.Today.AddDays(2).ToString("O"))
            };
            await Resolver.Resolve<IUserRepository>().SignInAsync();

            Assert.All(refused, a => Assert.True(a.IsFailed));
            // Away without dates reads back REDUCED with no end date; away with dates ahead stays
            // NORMAL with both dates.
            Assert.Equal((OperatingMode.REDUCED, (DateTime?)null), (awayNow.OperatingMode, awayNow.EndDate));
            Assert.Equal((OperatingMode.NORMAL, (DateTime?)start, (DateTime?)end), (awayLater.OperatingMode, awayLater.StartDate, awayLater.EndDate));
            // Present from a later day reads REDUCED until its start date.
            Assert.Equal((OperatingMode.REDUCED, (DateTime?)start), (presentLater.OperatingMode, presentLater.StartDate));
            Assert.Equal((OperatingMode.NORMAL, (DateTime?)null, (DateTime?)null), (presentNow.OperatingMode, presentNow.StartDate, presentNow.EndDate));
        }

        [Fact]
        public void NightSetbackReadsWhatWasLastSetOverAPendingRequest()
        {
            // The datapoint reports true both as value and as requested value.
            var loop = new Device { LatestDataPoints = new LatestDatapointList { new LatestDataPoint { DataPointId = "5179", Value = "true", RequestedValue = "true" } } };

            // Setting false must win when read back, even over the pending true.
            loop.NightSetbackEnabled = false;

            Assert.False(loop.NightSetbackEnabled);
        }

        [Fact]
        public void ALegacySmartGuardWithoutAModeValueReadsAsReduced()
        {
            // Datapoint 103 carries no value on a device of sensor type 1002.
            var guard = new Device { SensorTypeId = 1002, LatestDataPoints = new LatestDatapointList { new LatestDataPoint { DataPointId = "103" } } };

            Assert.Equal((OperatingMode.REDUCED, DeviceStatus.TimerActive), (guard.OperatingMode, guard.Status));
        }

        [Fact]
        public void AHolidayPlanCountsOnlyWithItsPairedBuildingInTheList()
        {
            // Each building gets one loop in the given mode, away two to five days ahead; the
            // description holds another building's id as text: home names 2, unpaired names 9,
            // which is not in the list.
            BuildingDataItem Building(int id, OperatingMode mode, string description = null) => new BuildingDataItem
            {
                Id = id,
                Description = description,
                HeatingLoops = { new BuildingDataItem.HeatingLoopItem(id) { OperatingMode = mode, StartDate = DateTime.Today.AddDays(2), EndDate = DateTime.Today.AddDays(5) } }
            };
            var home = Building(1, OperatingMode.NORMAL, "2");
            var holidayHouse = Building(2, OperatingMode.REDUCED);
            var other = Building(3, OperatingMode.NORMAL);
            var unpaired = Building(4, OperatingMode.NORMAL, "9");

            // Sets the flags on the given items in place.
            HomeDataFacade.CheckShouldShowHolidayButton(new[] { home, holidayHouse, other, unpaired });

            // Only home has an active plan, because the building its description names is in the
            // list.
            Assert.Equal(new[] { true, false, false, false }, new[] { home, holidayHouse, other, unpaired }.Select(a => a.HeatingLoops[0].IsHolidayPlanActive));
            // A building all present may plan a holiday towards one all away; that one may not.
            Assert.Equal(new[] { true, false, true, true }, new[] { home, holidayHouse, other, unpaired }.Select(a => a.HeatingLoops[0].ShouldShowHolidayPlanningButton));
        }
    }
}
