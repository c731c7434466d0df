/*
 * Drives the app through scripted phone runs and through the core services to check the energy
 * chart tab, the messages list and its status filter, push notifications, notification settings
 * and the upgrade offer. The UI tests hand PhoneRun a list of commands, drop the sign-in screens
 * and assert on the text dump of each screen that follows a command. The service tests start
 * CoreFixture, sign in and resolve repositories and view models from Resolver. The race tests swap
 * in PendingEnergyFacade, whose charts complete only when the test calls SetResult, so the test
 * decides the order in which requests and answers arrive.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LormeBex.Core;
using LormeBex.Core.IOC;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel.Energy;
using LormeBex.Core.ViewModel.Messages;
using Xunit;

namespace LormeBex.Tests
{
    public class EnergyMessagesTests
    {
        // The manual-mode reminder comes with the home data, at the sign-in or one command later.
        static readonly string[] SignIn = { "tap loginButton", "tap btnCancel", "tap btnCancel" };

        /// <summary>The screens after signing in: [0] the signed-in screen, then one a command.</summary>
        static string[] SignedIn(params string[] commands)
        {
            // Skipping one screen per sign-in command leaves the screen after the last sign-in tap
            // at index 0, so screens[i] is the screen after commands[i-1].
            var screens = PhoneRun.Run(SignIn.Concat(commands).ToArray()).Skip(SignIn.Length).ToArray();
            // A screen with the run's error marker fails the test here, before any index-based
            // assert reads a wrong screen.
            Assert.DoesNotContain("!! error", string.Join("\n", screens));
            return screens;
        }

        /// <summary>The time between the first two points of the series last handed to the chart page.</summary>
        static TimeSpan PlottedStep(string screen)
        {
            // Takes the first two X values after a plotData([ call in the screen text; [^}]* skips
            // the rest of the first point's object. Example: X values 1000 and 3601000 give one
            // hour.
            var points = Regex.Match(screen, @"plotData\(\[\{""X"":(\d+),[^}]*\},\{""X"":(\d+)");
            // Math.Abs keeps the step positive whichever order the two points come in; with no
            // match the groups are empty and long.Parse throws, which fails the test.
            return TimeSpan.FromMilliseconds(Math.Abs(long.Parse(points.Groups[2].Value) - long.Parse(points.Groups[1].Value)));
        }

        [Fact]
        public void EnergyTabShowsTheServersChartForTheIntervalTappedOnThePageAndTheLoopTemperatures()
        {
            // screens[1] is the energy tab as it opens, [2] after picking WEEK, [3] the info sheet
            // and [4] after closing it.
            var screens = SignedIn("tap nav_energy", "tap WEEK", "tap info", "tap closeView");

            // The tab opens on DAY: the page call ends with 'DAY') and the plotted points are one
            // hour apart.
            Assert.Contains("'DAY')", screens[1]);
            Assert.Equal(TimeSpan.FromHours(1), PlottedStep(screens[1]));
            Assert.Contains("titleTextView TextView \"Erdgeschoss\"", screens[1]);
            Assert.Matches("returnTempTextView TextView \"[0-9.]+ °C\"", screens[1]);
            Assert.Matches("outsideTempTextView TextView \"[0-9.]+ °C\"", screens[1]);
            Assert.Matches("warmWaterTextView TextView \"[0-9.]+ °C\"", screens[1]);
            // Tapping WEEK re-plots with points one day apart.
            Assert.Contains("'WEEK')", screens[2]);
            Assert.Equal(TimeSpan.FromDays(1), PlottedStep(screens[2]));
            Assert.Contains("dialog: EnergyInfoBottomSheet", screens[3]);
            Assert.Contains("title TextView \"Energy consumption\"", screens[3]);
            Assert.Contains("contentText TextView \"Consumption and temperatures of your heat generator.\"", screens[3]);
            // Closing the sheet returns to the energy fragment itself.
            Assert.StartsWith("== LandingActivity / nav_energy (EnergyFragment) ==", screens[4]);
        }

        [Fact]
        public void ChosenBuildingWithoutContractShowsDimmedChartAndTheUpgradeOffer()
        {
            var screens = SignedIn("tap nav_energy", "tap Wohnung Altstadt", "tap upgradeButton");

            // The first tab's building shows no upgrade button; Ferienhaus Bergün is one of the
            // tab titles.
            Assert.Contains("tabLayoutTitle TextView \"Ferienhaus Bergün\"", screens[1]);
            Assert.DoesNotContain("upgradeButton", screens[1]);
            // Wohnung Altstadt is tab 1 and has no contract, so its chart card is dimmed and the
            // upgrade offer is shown.
            Assert.Contains("TabView tab 1 [selected]", screens[2]);
            Assert.Contains("titleTextView TextView \"Wohnen\"", screens[2]);
            Assert.Contains("chartCard FrameLayout [dimmed]", screens[2]);
            Assert.Contains("upgradeButton Button \"Upgrade to SmartEnergy\"", screens[2]);
            Assert.Contains("dialog: UpsellBottomSheet", screens[3]);
            Assert.Contains("title TextView \"Get more from your heating\"", screens[3]);
        }

        [Fact]
        public void MessageOpensFilteredToItsStatusAndAnotherBuildingOffersUpgradeAndContact()
        {
            // [1] messages opened from the home error card, [2] after checking the warning chip,
            // [3] Altstadt's tab, [4] contact, [5] back, [6] home, [7] the error card again, [8]
            // Altstadt's tab again.
            var screens = SignedIn("tap Return temperature sensor", "check chipWarning", "tap Wohnung Altstadt", "tap Tap here to contact",
                "back", "tap nav_home", "tap Return temperature sensor", "tap Wohnung Altstadt");

            Assert.StartsWith("== LandingActivity / nav_messages", screens[1]);
            // Opening from an error card checks only the Error chip, so the same building's
            // warning is filtered out.
            Assert.Contains("chipError Chip [x]", screens[1]);
            Assert.Contains("\"Return temperature sensor of heating loop Obergeschoss reports no value\"", screens[1]);
            Assert.DoesNotContain("Low brine inlet temperature", screens[1]);
            // After checking the warning chip the warning is listed and the error is not.
            Assert.Contains("\"Low brine inlet temperature\"", screens[2]);
            Assert.DoesNotContain("Obergeschoss reports no value", screens[2]);
            // The other building lists its own error and offers the SmartGuard upgrade.
            Assert.Contains("\"Heat pump reports a high-pressure fault\"", screens[3]);
            Assert.Contains("upgradeButton Button \"Upgrade to SmartGuard\"", screens[3]);
            Assert.Contains("dialog: ContactFragment", screens[4]);

            // Opened again from Home while another building's tab is selected: the filter goes to the message's building.
            Assert.Contains("TabView tab 0 [selected]", screens[7]);
            Assert.Contains("chipError Chip [x]", screens[7]);
            Assert.Contains("chipWarning Chip [ ]", screens[7]);
            Assert.Contains("\"Return temperature sensor of heating loop Obergeschoss reports no value\"", screens[7]);
            // Switching to Altstadt after that leaves the Error chip unchecked, so its maintenance
            // message is listed.
            Assert.Contains("chipError Chip [ ]", screens[8]);
            Assert.Contains("\"Annual maintenance is due\"", screens[8]);
        }

        [Fact]
        public void PushMessageIsShownAsNotificationThatOpensTheMessages()
        {
            // The push command carries title and body split by '|'; [1] shows what was handed to
            // the device, [2] the screen after tapping the notification.
            var screens = SignedIn("push Fault|Heat pump needs a look", "tap Heat pump needs a look");

            Assert.Contains("handed to the device: notification: ", screens[1]);
            Assert.Contains("Fault | Heat pump needs a look", screens[1]);
            Assert.StartsWith("== LandingActivity / nav_messages (MessagesFragment)", screens[2]);
        }

        [Fact]
        public void NotificationsSwitchOpensTheAppsNotificationSettings()
        {
            // The switch is on when the settings open; unchecking it asks for confirmation, and
            // yes hands the Android app-notification settings action to the device.
            var screens = SignedIn("tap toolbar", "check itemSwitch", "tap btnYes");

            Assert.Contains("itemSwitch SwitchMaterial [x]", screens[1]);
            Assert.Contains("Turn off notifications", screens[2]);
            Assert.Contains("handed to the device: settings: android.settings.APP_NOTIFICATION_SETTINGS", screens[3]);
        }

        [Fact]
        public async Task ChartSeriesSpanTheIntervalsWindowInItsStepWithAndWithoutContract()
        {
            CoreFixture.Start();
            Assert.True((await Resolver.Resolve<IUserRepository>().SignInAsync()).IsSuccess);
            var buildings = (await Resolver.Resolve<IBuildingRepository>().GetSitesAndBuildingsAsync()).Value;

            // Seeweg's series come from the server, Altstadt's (no contract) are made up in the app.
            foreach (var building in buildings.Where(b => b.Id == 101 || b.Id == 102))
            {
                // Each tuple is the interval, the expected gap between points in hours and the
                // window in days. Example WEEK: points 24 hours apart spanning from 21 days minus
                // 48 hours up to 21 days.
                foreach (var (interval, step, window) in new[] { (ChartInterval.DAY, 1, 3), (ChartInterval.WEEK, 24, 21), (ChartInterval.MONTH, 168, 30), (ChartInterval.YEAR, 720, 365) })
                {
                    var chart = await Resolver.Resolve<IEnergyDataFacade>().GetChartForBuilding(building, interval);
                    foreach (var series in new[] { chart.ReturnTempData, chart.OutsideTempData, chart.WarmWaterData })
                    {
                        // Each series is a JSON array of points with X in epoch milliseconds;
                        // sorting lets the checks ignore the order of the points.
                        var times = JsonDocument.Parse(series).RootElement.EnumerateArray().Select(p => p.GetProperty("X").GetInt64()).OrderBy(x => x).ToList();
                        Assert.All(times.Zip(times.Skip(1)), pair => Assert.Equal(TimeSpan.FromHours(step), TimeSpan.FromMilliseconds(pair.Second - pair.First)));
                        // The lower bound allows the span to fall short by up to two steps; for
                        // DAY that is between 3 days minus 2 hours and 3 days.
                        Assert.InRange(TimeSpan.FromMilliseconds(times.Last() - times.First()), TimeSpan.FromDays(window) - TimeSpan.FromHours(2 * step), TimeSpan.FromDays(window));
                    }
                }
            }
        }

        [Fact]
        public async Task MessagesTakeTheStatusOfTheirLogTypeAndTheFilterKeepsThatStatus()
        {
            CoreFixture.Start();
            App.Instance.RegisterLandingViewModels();
            Assert.True((await Resolver.Resolve<IUserRepository>().SignInAsync()).IsSuccess);
            var messages = Resolver.Resolve<MessagesViewModel>();
            messages.Initialize(null);
            // WaitFor polls until the lambda returns a non-null value and returns it;
            // SendAppearing is sent only after the buildings are there.
            await CoreFixture.WaitFor(() => messages.Buildings.Count > 0 ? messages.Buildings : null);
            messages.SendAppearing(null);

            // Seeweg's last 60 days: Error, Invocation (no message), Warning, Information, Error.
            var tab = await CoreFixture.WaitFor(() => messages.GetTabViewModel(messages.Buildings.FindIndex(b => b.Id == 101)) is { } t && t.Messages.Count > 0 ? t : null);
            // Four statuses for five log entries, because the Invocation entry yields no message.
            var all = new[] { MessageStatus.Error, MessageStatus.Warning, MessageStatus.Information, MessageStatus.Error };
            Assert.Equal(all, tab.Messages.OfType<SystemMessage>().Select(m => m.Status));
            foreach (var status in new[] { MessageStatus.Error, MessageStatus.Warning, MessageStatus.Information, MessageStatus.All })
            {
                tab.StatusFilter = status;
                // HasFlag treats the filter as flags: a single status keeps only its own entries,
                // All keeps each of the four.
                Assert.Equal(all.Where(s => status.HasFlag(s)), tab.Messages.OfType<SystemMessage>().Select(m => m.Status));
            }
        }

        /// <summary>Charts that arrive when the test gives them.</summary>
        class PendingEnergyFacade : IEnergyDataFacade
        {
            /// <summary>
            /// One completion source per interval, made on the first request and returned to every
            /// later request for that interval, so repeated loads share one pending task.
            /// </summary>
            public readonly ConcurrentDictionary<ChartInterval, TaskCompletionSource<EnergyChart>> Charts = new();

            public Task<EnergyChart> GetChartForBuilding(SitesAndBuildings building, ChartInterval chartInterval = ChartInterval.DAY) =>
                Charts.GetOrAdd(chartInterval, _ => new TaskCompletionSource<EnergyChart>()).Task;

            /// <summary>
            /// Heating loops answer at once with an empty list, so only the charts stay pending.
            /// </summary>
            public Task<List<HeatingLoopInfo>> GetHeatingLoopsForBuilding(SitesAndBuildings building) => Task.FromResult(new List<HeatingLoopInfo>());

            /// <summary>
            /// Returns the completion source once the tab has asked for that interval, so the test
            /// can answer that exact request.
            /// </summary>
            public Task<TaskCompletionSource<EnergyChart>> Asked(ChartInterval interval) => CoreFixture.WaitFor(() => Charts.TryGetValue(interval, out var chart) ? chart : null, 2);
        }

        static (EnergyTabViewModel, PendingEnergyFacade) EnergyTab(int buildingId)
        {
            CoreFixture.Start();
            var facade = new PendingEnergyFacade();
            // Each race test passes its own building id, so a chart cached for one test does not
            // reach the other.
            return (new EnergyTabViewModel(CoreFixture.Host, CoreFixture.Host, facade, Resolver.Resolve<ICacheProvider>()) { Building = new SitesAndBuildings { Id = buildingId } }, facade);
        }

        [Fact]
        public async Task AnIntervalPickedWhileAnUncachedChartLoadsIsFetchedOnItsNextPick()
        {
            var (tab, facade) = EnergyTab(9001);

            // Nothing is cached for 9001, so the DAY load waits on the facade.
            tab.LoadChartCommand.Execute(ChartInterval.DAY);
            var day = await facade.Asked(ChartInterval.DAY);
            tab.LoadChartCommand.Execute(ChartInterval.WEEK);
            // Gives the tab time to handle the WEEK pick while DAY is still loading.
            await Task.Delay(500);
            day.SetResult(new EnergyChart { Interval = ChartInterval.DAY });
            // Waits until loading stops; an empty string is the non-null value that ends WaitFor.
            await CoreFixture.WaitFor(() => tab.IsLoadingChart ? null : "");
            tab.LoadChartCommand.Execute(ChartInterval.WEEK);

            // The second WEEK pick must reach the facade.
            Assert.NotNull(await facade.Asked(ChartInterval.WEEK));
        }

        [Fact]
        public async Task ALateChartOfTheIntervalPickedBeforeDoesNotReplaceTheOnePickedNow()
        {
            var (tab, facade) = EnergyTab(9002);
            // DAY has a cached chart for 9002, yet the DAY pick still asks the facade, as the next
            // line waits for.
            Resolver.Resolve<ICacheProvider>().SetEnergy(new EnergyChart { BuildingId = 9002, Interval = ChartInterval.DAY, ReturnTempData = "cached" });

            tab.LoadChartCommand.Execute(ChartInterval.DAY);
            var day = await facade.Asked(ChartInterval.DAY);
            tab.LoadChartCommand.Execute(ChartInterval.WEEK);
            (await facade.Asked(ChartInterval.WEEK)).SetResult(new EnergyChart { Interval = ChartInterval.WEEK });
            await CoreFixture.WaitFor(() => tab.Chart?.Interval == ChartInterval.WEEK ? tab.Chart : null);
            // DAY's answer arrives after WEEK is shown; the delay lets it be handled before the
            // check that WEEK stays.
            day.SetResult(new EnergyChart { Interval = ChartInterval.DAY });
            await Task.Delay(500);

            Assert.Equal(ChartInterval.WEEK, tab.Chart.Interval);
        }

        [Fact]
        public async Task MoreTapsOnUpgradeWhileTheOfferLoadsOpenItOnce()
        {
            CoreFixture.Start();
            // The same check runs on the messages tab's and the energy tab's upgrade commands.
            foreach (var command in new[] { Resolver.Resolve<MessagesTabViewModel>().UpgradeButtonCommand, Resolver.Resolve<EnergyTabViewModel>().UpgradeButtonCommand })
            {
                // Counting navigations first means only those caused by this command are checked.
                var opened = CoreFixture.Host.Navigations.Count;
                command.Execute(null);
                command.Execute(null);
                command.Execute(null);
                // Three quick executions, then time for the offer to load; exactly one navigation
                // to the upgrade page, carrying a parameter, must follow.
                await Task.Delay(1000);

                Assert.Single(CoreFixture.Host.Navigations.Skip(opened), a => a.Page == "UpgradeModalPageKey");
                Assert.NotNull(CoreFixture.Host.Navigations.Last().Parameter);
            }
        }
    }
}
