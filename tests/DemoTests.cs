/*
 * Drives demo mode through PhoneRun scripts, where screens[i] is the screen after the i-th
 * command. Demo fails the test if any screen carries an error marker. Most scripts start with
 * BothLoopsPresent, so their own commands begin at screens[7]. One test calls
 * HomeDataFacade.IsHolidayPlanActive directly, with dates counted from today.
 */
using System;
using System.Linq;
using LormeBex.Core.UI;
using LormeBex.Core.ViewModel;
using Xunit;

namespace LormeBex.Tests
{
    public class DemoTests
    {
        // Both loops of "My home" switched present now: with "Holiday home" reduced, My home then offers holiday planning.
        static readonly string[] BothLoopsPresent = { "tap demoButton", "tap anwesendButton", "tap rdImmediately", "tap btnActivate", "check checkbox#1", "tap btnActivate" };

        static string[] Demo(params string[] commands)
        {
            var screens = PhoneRun.Run(commands);
            Assert.DoesNotContain("!! error", string.Join("\n", screens));
            return screens;
        }

        [Fact]
        public void HomeShowsTheDemoBuildingsAndKeepsLoopsSwitchedNowOverRefresh()
        {
            var screens = Demo(BothLoopsPresent.Append("tap swipeRefreshLayout").ToArray());

            Assert.Contains("You are using the demo mode", screens[1]);
            Assert.Contains("titleText TextView \"My home: Heating loop #1\"", screens[1]);
            Assert.Contains("titleText TextView \"Holiday home\"", screens[1]);
            Assert.DoesNotContain("holidayPlanningButton", screens[1]);
            Assert.Contains("checkbox MaterialCheckBox [x] \"Heating loop #2\"", screens[5]);
            Assert.Contains("holidayPlanningButton Button \"Holiday planning\"", screens[6]);
            Assert.Contains("holidayPlanningButton Button \"Holiday planning\"", screens[7]);
        }

        [Fact]
        public void HolidayPlanPairsTheBuildingsThenItsDatesChangeAndItIsDeleted()
        {
            // Planning opens at screens[7]. Days 10 to 15 of next month are activated at 13 and
            // shown after the refresh at 14. The change to 12 to 18 lands at 20, and the deletion
            // at 22. Next month keeps the dates ahead of today.
            var screens = Demo(BothLoopsPresent.Concat(new[] { "tap holidayPlanningButton", "tap btnActivate", "tap rdScheduled", "tap nextMonthNav", "tap 10", "tap 15", "tap btnActivate",
                "tap swipeRefreshLayout", "tap holidayPlanningButton", "tap btnChangePlan", "tap nextMonthNav", "tap 12", "tap 18", "tap btnActivate",
                "tap holidayPlanningButton", "tap btnDeleetePlan" }).ToArray());

            Assert.Contains("\"Which building are you travelling to from My home?\"", screens[7]);
            Assert.Contains("MaterialRadioButton [x] \"Holiday home\"", screens[7]);
            // The patterns need only the day numbers inside each date, whatever the date format.
            Assert.Matches("holidayPlanningText TextView \"[^\"]*10[^\"]* - [^\"]*15[^\"]*\"", screens[14]);
            Assert.Matches("txtInfo MaterialTextView \"[^\"]*10[^\"]* - [^\"]*15[^\"]*\"", screens[15]);
            Assert.Matches("holidayPlanningText TextView \"[^\"]*12[^\"]* - [^\"]*18[^\"]*\"", screens[20]);
            Assert.DoesNotContain("holidayPlanningText", screens[22]);
        }

        [Fact]
        public void HolidayPlanCountsUntilItsEndDate()
        {
            // Days are counted from today. A plan that ended yesterday is inactive, while one from
            // 7 to 10 days ahead already counts.
            bool Active(int startInDays, int endInDays) => HomeDataFacade.IsHolidayPlanActive(new BuildingDataItem.HeatingLoopItem(16)
            {
                StartDate = DateTime.Today.AddDays(startInDays),
                EndDate = DateTime.Today.AddDays(endInDays)
            });

            Assert.True(Active(0, 5));
            Assert.True(Active(-3, 5));
            Assert.True(Active(7, 10));
            Assert.False(Active(-5, -1));
        }

        [Fact]
        public void EnergyTabPlotsEachIntervalAndTheLoopCard()
        {
            var screens = Demo("tap demoButton", "tap nav_energy", "tap YEAR");

            // screens[2] is the energy tab, and screens[3] follows the YEAR tap, whose plot call
            // carries 'YEAR'.
            Assert.Contains("plotData(", screens[2]);
            Assert.Contains("titleTextView TextView \"Heating loop #1\"", screens[2]);
            Assert.Contains("returnTempTextView TextView \"28 °C\"", screens[2]);
            Assert.Contains("'YEAR')", screens[3]);
        }

        [Fact]
        public void MessagesFilterBySeverityForEachDemoBuilding()
        {
            // The warning chip at screens[3] shows a warning, and the error chip at 4 leaves none.
            // Holiday home at 5 shows its message and the upgrade offer.
            var screens = Demo("tap demoButton", "tap notificationDashboard", "check chipWarning", "check chipError", "tap Holiday home");

            Assert.Contains("message_title TextView \"Low brine inlet temperature\"", screens[3]);
            Assert.Contains("emptyRecyclerView TextView \"There are no messages.\"", screens[4]);
            Assert.Contains("\"Low brine inlet temperature over a longer period of time\"", screens[5]);
            Assert.Contains("upgradeButton Button \"Upgrade to SmartGuard\"", screens[5]);
        }

        [Fact]
        public void TooColdOffsetIsKeptForTheNextChange()
        {
            // The offset 2 is confirmed twice, giving the adjusted title at screens[6]. The cold
            // button at 10 then reports a recent change, and its confirmation at 11 keeps the
            // slider at 2.
            var screens = Demo("tap demoButton", "tap nav_rooms", "tap coldButton", "type slider 2", "tap activateButton", "tap btnYes", "tap btnYes",
                "tap nav_home", "tap nav_rooms", "tap coldButton", "tap btnYes");

            Assert.Contains("title TextView \"Temperature adjusted\"", screens[6]);
            Assert.Contains("changed recently", screens[10]);
            Assert.Contains("slider Slider 2 (-5..5)", screens[11]);
        }

        [Fact]
        public void ExitDemoFromTheSideMenuBringsBackTheRealBuildings()
        {
            // screens[2] is the drawer with Exit demo. btnYes reaches onboarding at 4, and signing
            // in from 5 on shows the real building without the demo notice.
            var screens = Demo("tap demoButton", "tap toolbar", "tap Exit demo", "tap btnYes", "tap loginButton", "tap btnCancel");

            Assert.Contains("title TextView \"Exit demo\"", screens[2]);
            Assert.StartsWith("== OnboardingActivity", screens[4]);
            Assert.Contains("Einfamilienhaus Seeweg", string.Join("\n", screens.Skip(5)));
            Assert.DoesNotContain("demo mode", screens[6]);
        }
    }
}
