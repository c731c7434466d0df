using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LormeBex.Core;
using LormeBex.Core.Common;
using LormeBex.Core.IOC;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel.Landing.TimeProgram;
using Xunit;

namespace LormeBex.Tests
{
    public class TimeProgramTests
    {
        // The day editor's 24 hour buttons as the screen shows them: X selected, _ not.
        static string Slots(string screen) => string.Concat(screen.Split('\n').Where(l => l.Contains("slotButton Button")).Select(l => l.Contains("[selected]") ? 'X' : '_'));

        static int[] On(bool[] slots) => Enumerable.Range(0, 24).Where(i => slots[i]).ToArray();

        [Fact]
        public void EditedDayGoesToAnotherDayAndLoopAndComesBackOnTheNextRead()
        {
            // The manual-mode reminder comes with the home data, at the sign-in or one command later.
            var screens = PhoneRun.Run("tap loginButton", "tap btnCancel", "tap btnCancel", "tap toolbar", "tap Time program",
                "tap MON", "tap slotButton#0", "tap slotButton#6", "tap activateButton", "check tuesdayBtn", "tap activateButton",
                "check Obergeschoss", "tap activateButton", "tap toolbar", "tap toolbar", "tap Time program", "tap titleText#10");

            Assert.Contains("tabName TextView \"Einfamilienhaus Seeweg\"", screens[5]);
            Assert.Contains("title TextView \"Monday\"", screens[6]);
            Assert.Equal("______XXXXXXXXXXXXXXXX__", Slots(screens[6]));
            Assert.Contains("MaterialCheckBox [ ] \"Obergeschoss\"", screens[11]);
            // Opened again from the side menu, the week is read from the server: titleText#10 is Obergeschoss's TUE.
            Assert.Contains("titleText TextView \"Obergeschoss\"", screens[16]);
            Assert.Contains("title TextView \"Tuesday\"", screens[17]);
            Assert.Equal("X______XXXXXXXXXXXXXXX__", Slots(screens[17]));
            Assert.DoesNotContain("!! error", string.Join("\n", screens));
        }

        [Fact]
        public void DaySlotsAreTwoBitsAnHourFromTheRequestedValueAndGoBackIntoBothHalves()
        {
            var loop = new Device { LatestDataPoints = new LatestDatapointList() };
            foreach (var (first, last) in Constants.DataPointIds.TimePrograms.Values)
            {
                loop.LatestDataPoints.Add(new LatestDataPoint { DataPointId = first, Value = "4095" });
                loop.LatestDataPoints.Add(new LatestDataPoint { DataPointId = last, Value = "16777200" });
            }
            // Tuesday's first half has a pending value: hour 0 with both bits, hour 1 with only one of its two.
            loop.LatestDataPoints.Find(a => a.DataPointId == "5103").RequestedValue = (0xC00000 | 0x200000).ToString();

            var program = loop.GetTimeProgram();

            Assert.Equal(Enumerable.Range(6, 16), On(program[DayOfWeek.Monday]));
            Assert.Equal(new[] { 0 }.Concat(Enumerable.Range(12, 10)), On(program[DayOfWeek.Tuesday]));

            var wednesday = new bool[24];
            wednesday[0] = wednesday[11] = wednesday[23] = true;
            loop.SetTimeProgram(new Dictionary<DayOfWeek, bool[]> { { DayOfWeek.Wednesday, wednesday } });

            Assert.Equal("12582915", loop.LatestDataPoints.Find(a => a.DataPointId == "5105").Value);
            Assert.Equal("3", loop.LatestDataPoints.Find(a => a.DataPointId == "5106").Value);
            Assert.Equal(wednesday, loop.GetTimeProgram()[DayOfWeek.Wednesday]);
            Assert.Equal(Enumerable.Range(6, 16), On(loop.GetTimeProgram()[DayOfWeek.Thursday]));
        }

        [Fact]
        public async Task EditedDayGoesToTheChosenDaysOfTheEditedLoopAndNoUnchosenLoop()
        {
            CoreFixture.Start();
            App.Instance.RegisterLandingViewModels();
            Assert.True((await Resolver.Resolve<IUserRepository>().SignInAsync()).IsSuccess);
            var bar = Resolver.Resolve<TimeProgramViewModel>();
            bar.Initialize(null);
            // The building bar hands each tab its building, from which the tab builds the loops' weeks.
            var weeks = await CoreFixture.WaitFor(() => bar.GetTabViewModel(0)?.TimePrograms);
            Assert.Equal(2, weeks?.Count);

            var slots = new bool[24];
            slots[0] = slots[23] = true;
            bar.GetTabViewModel(0).OnTimeProgramTapped(1, 2);
            Activate("EditTimeProgramPageKey", slots);
            Activate("EditTimeProgramDayChooserPageKey", new List<DayOfWeek> { DayOfWeek.Wednesday, DayOfWeek.Friday });
            Activate("TimeProgramLoopChooserModalPageKey", new List<int>());

            // Wednesday and Friday of Obergeschoss change, its Thursday and Erdgeschoss keep theirs.
            var expected = new[] { "12582912", "3", "4095", "16777200", "12582912", "3" };
            var upstairs = await Read("SG20A10101L2", "5105", "5106", "5107", "5108", "5109", "5110");
            for (var i = 0; i < 100 && !upstairs.SequenceEqual(expected); i++)
            {
                await Task.Delay(100);
                upstairs = await Read("SG20A10101L2", "5105", "5106", "5107", "5108", "5109", "5110");
            }
            Assert.Equal(expected, upstairs);
            Assert.Equal(new[] { "4095", "16777200" }, await Read("SG20A10101L1", "5105", "5106"));
        }

        internal static void Activate(string page, object choice)
        {
            var parameter = CoreFixture.Host.Navigations.Last(n => n.Page == page).Parameter;
            ((Delegate)parameter.GetType().GetProperty("OnActivate").GetValue(parameter)).DynamicInvoke(choice);
        }

        [Fact]
        public async Task EditedDayTheServerRefusesIsShownAsAnError()
        {
            CoreFixture.Start();
            App.Instance.RegisterLandingViewModels();
            Assert.True((await Resolver.Resolve<IUserRepository>().SignInAsync()).IsSuccess);
            var building = (await Resolver.Resolve<IBuildingRepository>().GetSitesAndBuildingsAsync(default)).Value.Single(a => a.Id == 101);
            var tab = Resolver.Resolve<TimeProgramTabViewModel>();
            tab.Building = CoreFixture.WithDevicesGone(building);
            var before = CoreFixture.Host.Messages.Count;

            tab.OnTimeProgramTapped(0, 0);
            Activate("EditTimeProgramPageKey", new bool[24]);
            Activate("EditTimeProgramDayChooserPageKey", new List<DayOfWeek> { DayOfWeek.Monday });
            Activate("TimeProgramLoopChooserModalPageKey", new List<int>());

            Assert.NotNull(await CoreFixture.WaitFor(() => CoreFixture.Host.Messages.Count > before ? "shown" : null));
        }

        static async Task<string[]> Read(string loop, params string[] datapoints)
        {
            var latest = (await Resolver.Resolve<IDeviceRepository>().GetLatestDataPointValues(loop)).Value;
            return datapoints.Select(id => latest.Find(a => a.DataPointId == id)?.Value).ToArray();
        }
    }
}
