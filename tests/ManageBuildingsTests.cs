/*
 * Drives the manage-buildings screen two ways: end to end through PhoneRun, which starts the app
 * in its own process and returns the screens it prints for a list of commands, and in process
 * against view models and repositories resolved after a sign-in. The end-to-end tests put the
 * Manage steps in front of their own commands and drop the screens those steps produced, so every
 * result starts at the manage-buildings screen. The in-process tests call SignedInBuilding first,
 * which starts CoreFixture, registers the landing view models and signs in before they touch any
 * view model. Every test asserts only on screen text or on view-model and server values, so its
 * index arithmetic on the screens array is what ties each assertion to a step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LormeBex.Core;
using LormeBex.Core.Common;
using LormeBex.Core.IOC;
using LormeBex.Core.Repository;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel;
using LormeBex.Core.ViewModel.Landing;
using LormeBex.Core.ViewModel.Landing.InviteUsers;
using Xunit;

namespace LormeBex.Tests
{
    public class ManageBuildingsTests
    {
        // The manual-mode reminder comes with the home data, at the sign-in or one command later.
        static readonly string[] Manage = { "tap loginButton", "tap btnCancel", "tap btnCancel", "tap toolbar", "tap Manage buildings and users" };

        /// <summary>
        /// The payload is a Wi-Fi QR text giving the controller's network name and password; the
        /// Wi-Fi tests send it right after turning the network switch on, when the scan prompt is
        /// showing.
        /// </summary>
        const string WifiCode = "scan WIFI:T:WPA;S:SmartComfort_SC30B10103;P:secret123;;";

        /// <summary>Signed in on the manage-buildings screen: [0] is that screen, then one a command.</summary>
        static string[] Run(params string[] commands) => RunIn(PhoneRun.NewDataFolder(), commands);

        /// <summary>
        /// Skipping Manage.Length screens works because PhoneRun returns the start screen plus one
        /// screen a command. For example, RunIn(folder, "tap a") sends six commands, gets seven
        /// screens and keeps the last two: the manage screen and the one after "tap a".
        /// </summary>
        static string[] RunIn(string folder, params string[] commands)
        {
            var screens = PhoneRun.RunIn(folder, Manage.Concat(commands).ToArray()).Skip(Manage.Length).ToArray();
            // Joining all kept screens lets one check cover every step; the screens of the Manage
            // steps were skipped before it and are not checked.
            Assert.DoesNotContain("!! error", string.Join("\n", screens));
            return screens;
        }

        [Fact]
        public void UsersOfABuildingShowOwnersWithMeMarkedThenUsersThenPendingInvitations()
        {
            // With no commands the result holds only the manage screen.
            var screen = Run()[0];

            // Joining with [\s\S]* makes one pattern that needs these entries in this order with
            // anything between them, so it checks me first among the owners, then the user, then
            // the pending invitation, then the invite button. Only the user's entry must be
            // followed by button_unassign.
            Assert.Matches(string.Join("[\\s\\S]*", "\"anna.meier@example.com\"\\s+text_subtitle TextView \"Administrator \\(you\\)\"",
                "\"peter.keller@example.com\"\\s+text_subtitle TextView \"Administrator\"", "\"lea.frei@example.com\"\\s+text_subtitle TextView \"User\"\\s+button_unassign",
                "\"marco.rossi@example.com\"\\s+text_subtitle TextView \"Invitation already sent\"", "button_invite Button"), screen);
        }

        [Fact]
        public void InvitingRefusesAnEmptyAddressAndOneAlreadyInvitedAndListsANewOneAsPending()
        {
            // Screens: [2] follows typing nothing, [4] follows inviting an address that differs
            // from a pending one only in case, and [8] follows inviting a new address.
            var screens = Run("tap button_invite", "type input", "type input Marco.Rossi@example.com", "tap button_invite", "tap btnYes",
                "tap button_invite", "type input nina.berg@example.com", "tap button_invite");

            // An empty address leaves the dialog's invite button disabled.
            Assert.Contains("button_invite Button \"Invite user\" [disabled]", screens[2]);
            // The case-only difference still counts as already invited.
            Assert.Contains("message TextView \"Invitation already sent\"", screens[4]);
            Assert.Matches("text_title TextView \"nina.berg@example.com\"\\s+text_subtitle TextView \"Invitation already sent\"", screens[8]);
        }

        [Fact]
        public void RemovingAUserTakesThemOffTheBuilding()
        {
            // Screen [1] is the confirmation dialog, [2] the list after confirming.
            var screens = Run("tap button_unassign", "tap btnYes");

            Assert.Contains("Do you really want to remove lea.frei@example.com from this building?", screens[1]);
            Assert.DoesNotContain("lea.frei@example.com", screens[2]);
            // The other owner is still listed, so only the removed user went away.
            Assert.Contains("peter.keller@example.com", screens[2]);
        }

        [Fact]
        public void RenamedBuildingKeepsItsTabLoadedAndShowsTheNewNameAtHome()
        {
            // Screen [3] follows confirming the new name, [4] follows going back to home.
            var screens = Run("tap manageBuildingTabBtn", "type input Haus am See", "tap btnYes", "back");

            Assert.Contains("manageBuildingTabTitle TextView \"Haus am See\"", screens[3]);
            Assert.Contains("\"Administrator (you)\"", screens[3]);
            // The tab keeps its user list after the rename instead of showing a loading text
            // again.
            Assert.DoesNotContain("(loading", screens[3]);
            Assert.Contains("titleText TextView \"Haus am See\"", screens[4]);
        }

        [Fact]
        public void LeftBuildingDisappearsFromTheTabsAndFromHome()
        {
            // Screen [3] follows confirming the leave, [4] follows going back to home.
            var screens = Run("tap Wohnung Altstadt", "tap deleteBuildingBtn", "tap btnYes", "back");

            Assert.DoesNotContain("Wohnung Altstadt", screens[3]);
            // After the tab goes, another building's users are shown.
            Assert.Contains("\"Administrator (you)\"", screens[3]);
            Assert.StartsWith("== LandingActivity / nav_home", screens[4]);
            Assert.DoesNotContain("Wohnung Altstadt", screens[4]);
        }

        [Fact]
        public void HolidayReductionGoesUpAndDownAndIsReadBackFromTheServer()
        {
            // Each tap moves the value by 0.5: 17.0 on open, 17.5 after plus, 17.0 and then 16.5
            // after two minuses. Screen [6] is the loop opened again from the list.
            var screens = Run("tap Erdgeschoss", "tap night_button_plus", "tap night_button_minus", "tap night_button_minus", "tap toolbar", "tap Erdgeschoss");

            Assert.Contains("holiday_temperature_text TextView \"17.0 °C\"", screens[1]);
            Assert.Contains("holiday_temperature_text TextView \"17.5 °C\"", screens[2]);
            Assert.Contains("holiday_temperature_text TextView \"16.5 °C\"", screens[4]);
            // The reopened loop still shows 16.5, so the change reached the server rather than
            // only the screen.
            Assert.Contains("holiday_temperature_text TextView \"16.5 °C\"", screens[6]);
        }

        [Fact]
        public void NightSetbackGoesOffAtOnceAndOnOnlyAfterItsConfirmation()
        {
            // The first check turns the switch off, the second asks for confirmation before it
            // turns it on.
            var screens = Run("tap Erdgeschoss", "check holiday_switch", "check holiday_switch", "tap btnYes");

            Assert.Contains("holiday_switch SwitchMaterial [x]", screens[1]);
            // Turning it off shows no dialog.
            Assert.Contains("holiday_switch SwitchMaterial [ ]", screens[2]);
            Assert.Contains("== dialog: AlertDialog ==\n    title TextView \"Night setback\"", screens[3]);
            Assert.Contains("holiday_switch SwitchMaterial [x]", screens[4]);
        }

        [Fact]
        public void SmartLoopGoesToManualStandbyAfterItsConfirmationAndBackToSmart()
        {
            // Screens: [2] Manual asks for confirmation, [3] lists the manual choices, [5] is the
            // loop list, [6] the loop opened again, [7] after tapping Smart.
            var screens = Run("tap Erdgeschoss", "tap btn_manual", "tap btnYes", "tap Standby", "tap toolbar", "tap Erdgeschoss", "tap btn_smart");

            Assert.Contains("btn_smart MaterialButton \"Smart\" [checked]", screens[1]);
            Assert.Contains("title TextView \"Manual mode\"", screens[2]);
            Assert.Contains("\"Standby\" #action_standby", screens[3]);
            Assert.Matches("text_title TextView \"Erdgeschoss\"\\s+smartModeImage ImageView comfort_mode", screens[5]);
            Assert.Contains("btn_manual MaterialButton \"Manual\" [checked]", screens[6]);
            Assert.Contains("btn_smart MaterialButton \"Smart\" [checked]", screens[7]);
            // Going back to smart also shows a tip.
            Assert.Contains("message_text TextView \"Tip:", screens[7]);
        }

        [Fact]
        public void RenamedHeatingLoopShowsItsNewNameOnTheLoopAndInTheList()
        {
            // Screen [4] follows confirming the rename, [5] is the loop list after the toolbar
            // tap.
            var screens = Run("tap Obergeschoss", "tap rename", "type input Dachgeschoss", "tap btnYes", "tap toolbar");

            Assert.Contains("toolbar MaterialToolbar \"Dachgeschoss\"", screens[4]);
            Assert.Contains("text_title TextView \"Dachgeschoss\"", screens[5]);
            Assert.DoesNotContain("Obergeschoss", screens[5]);
        }

        [Fact]
        public void ControllerJoinsTheChosenWifiAndTheSwitchOffLeavesTheControllerNetwork()
        {
            // Screens: [2] scan prompt after the switch goes on, [3] after the scan, [7] after
            // activating, [8] after switching off, [10] after scanning again.
            var screens = Run("tap Stadthaus Lindenhof", "check networkSwitch", WifiCode, "tap FRITZ!Box 7590 KL", "type passwordEdit geheim42",
                "check checkbox", "tap activateButton", "check networkSwitch", "check networkSwitch", WifiCode);

            Assert.Contains("headerText TextView \"Please scan the Wi-Fi QR code on the device.\"", screens[2]);
            Assert.Contains("choices: Meier-WLAN | FRITZ!Box 7590 KL | Nachbar_5G | Gast-WLAN | Other...", screens[3]);
            // Scanning already hands the join of the controller network to the device, before any
            // home network is chosen.
            Assert.Contains("handed to the device: wifi: join SmartComfort_SC30B10103", screens[3]);
            Assert.Matches("internetConnection TextView \"FRITZ!Box 7590 KL\"\\s+networkSwitch SwitchMaterial \\[x\\]", screens[7]);
            Assert.Contains("networkSwitch SwitchMaterial [ ]", screens[8]);
            Assert.Contains("handed to the device: wifi: leave SmartComfort_SC30B10103", screens[8]);
            // The controller stand-in lists the network it was told to join first.
            Assert.Contains("choices: FRITZ!Box 7590 KL | Meier-WLAN", screens[10]);
        }

        [Fact]
        public void LanIsKeptOnThePhoneAcrossRestartsAndTheSwitchOffForgetsIt()
        {
            // Both runs share this folder, so whatever the first run saved there is what the
            // second run starts from.
            var folder = PhoneRun.NewDataFolder();
            RunIn(folder, "tap Stadthaus Lindenhof", "check networkSwitch", WifiCode, "tap buttonLan", "check checkbox", "tap activateButton");

            // PhoneRun is called directly here, so index 0 is the start screen and no "!! error"
            // check is made; [3] is the building tab and [4] follows switching off.
            var screens = PhoneRun.RunIn(folder, "tap toolbar", "tap Manage buildings and users", "tap Stadthaus Lindenhof", "check networkSwitch");

            Assert.Matches("internetConnection TextView \"LAN\"\\s+networkSwitch SwitchMaterial \\[x\\]", screens[3]);
            Assert.Contains("networkSwitch SwitchMaterial [ ]", screens[4]);
            Assert.DoesNotContain("internetConnection TextView", screens[4]);
            // Switching off a LAN setup hands nothing to the device, unlike leaving Wi-Fi.
            Assert.DoesNotContain("handed to the device", screens[4]);
        }

        // --- rules, in-process over the server stand-in ---

        static async Task<SitesAndBuildings> SignedInBuilding(int id)
        {
            CoreFixture.Start();
            App.Instance.RegisterLandingViewModels();
            Assert.True((await Resolver.Resolve<IUserRepository>().SignInAsync()).IsSuccess);
            // Single throws if no building, or more than one, has the id.
            return (await Resolver.Resolve<IBuildingRepository>().GetSitesAndBuildingsAsync(default)).Value.Single(a => a.Id == id);
        }

        [Fact]
        public async Task AssignedUsersComeOwnersFirst()
        {
            await SignedInBuilding(103);
            // Leaving and claiming the building again puts me, its owner, after its user on the server.
            var api = Resolver.Resolve<IApiService>();
            Assert.True((await api.UnassignMeFromBuildingAsync(103)).IsSuccess);
            Assert.True((await api.AssignMeToBuildingAsync("SC30B10103")).IsSuccess);

            // The repository must reorder the server's list, since the server now has the owner
            // after the user.
            var users = (await Resolver.Resolve<IBuildingRepository>().GetAssignedUsersAsync(103)).Value;

            Assert.Equal(new[] { "anna.meier@example.com", "lea.frei@example.com" }, users.Select(a => a.Email));
        }

        [Fact]
        public void UsersWithTheSameEmailCountOnce()
        {
            // The two entries differ in Id but share an Email, so AssignedUser equality goes by
            // Email alone.
            var users = new HashSet<AssignedUser> { new AssignedUser { Id = "1", Email = "lea.frei@example.com" }, new AssignedUser { Id = "2", Email = "lea.frei@example.com" } };

            Assert.Single(users);
        }

        [Fact]
        public async Task OnlyAnOwnerInvitesRemovesUsersAndRenames()
        {
            var owned = await SignedInBuilding(101);
            var notOwned = await SignedInBuilding(101);
            notOwned.IsOwner = false;

            foreach (var building in new[] { owned, notOwned })
            {
                // A new tab view model for each building keeps the two checks apart.
                var tab = Resolver.Resolve<InviteUsersTabViewModel>();
                tab.SendAppearing(building);
                var lea = await CoreFixture.WaitFor(() => tab.AssignedUsers.ToArray().FirstOrDefault(a => a.Email == "lea.frei@example.com"));

                Assert.Equal(building.IsOwner, tab.CanInviteUser);
                Assert.Equal(building.IsOwner, lea.ShowUnassignButton);
                // No owner row may ever offer removal, whoever is signed in.
                Assert.DoesNotContain(tab.AssignedUsers.ToArray(), a => a.IsOwner && a.ShowUnassignButton);
            }

            var manage = Resolver.Resolve<InviteUsersViewModel>();
            manage.Buildings = new List<SitesAndBuildings> { owned, notOwned };
            // CanRename takes an index into Buildings: 0 is owned, 1 is not, and 2 is past the end
            // of the list, which gives false instead of throwing.
            Assert.Equal(new[] { true, false, false }, new[] { 0, 1, 2 }.Select(manage.CanRename));
        }

        [Fact]
        public async Task WifiCodeGivesTheControllerNetworkAndItsPasswordAndOtherCodesAreRefused()
        {
            var tab = Resolver.Resolve<InviteUsersTabViewModel>();
            tab.SendAppearing(await SignedInBuilding(103));
            tab.OnInternetConnectionClick();
            // The tab's click navigates to ScanQrCode; its last parameter is reused, with
            // OnScanResult replaced so results are collected here.
            var navParams = (ScanQrCodeViewModel.NavParams)CoreFixture.Host.Navigations.Last(a => a.Page == "ScanQrCode").Parameter;
            var results = new List<Dictionary<string, string>>();
            navParams.OnScanResult = result => { results.Add(result); return Task.CompletedTask; };
            var scan = Resolver.Resolve<ScanQrCodeViewModel>();
            scan.Initialize(navParams);
            // Clearing first means only messages from the two scans below are counted.
            CoreFixture.Host.Messages.Clear();

            // The password comes back as "se;cret", so a semicolon inside it doesn't end it.
            await scan.OnScanCodeResult("WIFI:T:WPA;S:SmartComfort_SC30B10103;P:se;cret;;");
            // This code, for a different network with its fields in another order, gives no result
            // and a single "Invalid QR code!" message.
            await scan.OnScanCodeResult("WIFI:S:SmartGuard_SG20A10105;T:WPA;P:x;;");

            var wifi = Assert.Single(results);
            Assert.Equal("SmartComfort_SC30B10103", wifi["ssid"]);
            Assert.Equal("se;cret", wifi["password"]);
            Assert.Equal(new[] { "Invalid QR code!" }, CoreFixture.Host.Messages);
        }

        [Fact]
        public void WifiRequestThatFindsNoNetworkEndsWithFalse()
        {
            var joined = new TaskCompletionSource<bool>();
            new com.lorvebex.dradedor.Services.WifiConnectivityCallback(joined).OnUnavailable();

            // The task is checked without awaiting, so OnUnavailable must complete it with false
            // before it returns.
            Assert.True(joined.Task.IsCompletedSuccessfully);
            Assert.False(joined.Task.Result);
        }

        [Fact]
        public async Task NightSetbackAndHolidayReductionTheServerRefusesGoBack()
        {
            var building = CoreFixture.WithDevicesGone(await SignedInBuilding(101));
            var loop = building.HeatingLoops[0];
            var viewModel = Resolver.Resolve<HeatingLoopTemperatureChangeViewModel>();
            viewModel.Initialize(new HeatingLoopTemperatureChangeViewModel.NavParams { Building = building, Loop = loop });
            // The loop starts with night setback on, so the call below tries to turn it off.
            Assert.True(viewModel.IsNightSetbackEnabled);

            await viewModel.ShowNightSetbackConfirmationDialog(false);
            Assert.True(viewModel.IsNightSetbackEnabled);

            // Both values are taken before the change so they can be compared after it is undone.
            var (holiday, reduction) = (loop.ReducedHolidayTemperature, viewModel.ReducedHolidayTemperature);
            viewModel.OnDecreaseTemperature(0, ReducedTemperatureType.Holiday);
            // The view model drops 0.5 at once, before the server answers.
            Assert.Equal(reduction - 0.5, viewModel.ReducedHolidayTemperature);
            // Waits until the view model is back at its old value; the assertions after it need
            // the loop's value to match as well.
            await CoreFixture.WaitFor(() => viewModel.ReducedHolidayTemperature == reduction ? loop : null);
            Assert.Equal((holiday, reduction), (loop.ReducedHolidayTemperature, viewModel.ReducedHolidayTemperature));
        }

        [Fact]
        public async Task LoopModesWriteZeroForSmartAndFourFiveThreeForHeatingCoolingStandby()
        {
            var building = await SignedInBuilding(101);
            // Polls the latest data point of SG20A10101L1 up to 100 times, 50 ms apart (about 5
            // s), stopping at the first match. It returns the last value read, so a timeout shows
            // that value in the assertion. Starting from an empty string forces at least one read
            // unless the expected value is empty.
            async Task<string> ModeOnServer(string expected)
            {
                var mode = string.Empty;
                for (var i = 0; i < 100 && mode != expected; i++)
                {
                    await Task.Delay(50);
                    mode = (await Resolver.Resolve<IDeviceRepository>().GetLatestDataPointValues("SG20A10101L1")).Value.ManualOperationMode.Value;
                }
                return mode;
            }

            var loops = building.HeatingLoops.Select(loop =>
            {
                var viewModel = Resolver.Resolve<HeatingLoopTemperatureChangeViewModel>();
                viewModel.Initialize(new HeatingLoopTemperatureChangeViewModel.NavParams { Building = building, Loop = loop });
                return viewModel;
            }).ToList();
            // Index 1 is smart: Erdgeschoss is in automatic mode, Obergeschoss heats by hand.
            Assert.Equal(new[] { 1, 0 }, loops.Select(a => a.ManualModeIndex));

            var erdgeschoss = loops[0];
            foreach (var (mode, value) in new[] { ("Heating", "4"), ("Cooling", "5"), ("StandBy", "3") })
            {
                // SetManualMode takes an index into DropdownOptions, found here by the mode's
                // name; FindIndex gives -1 when no option matches. For example, picking Heating
                // must make the server report "4".
                erdgeschoss.SetManualMode(erdgeschoss.DropdownOptions.ToList().FindIndex(a => a.Mode.ToString() == mode));
                Assert.Equal(value, await ModeOnServer(value));
            }
            erdgeschoss.SetAutoMode();
            Assert.Equal("0", await ModeOnServer("0"));
        }
    }
}
