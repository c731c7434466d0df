/*
 * Tests the account flows in two ways. Some resolve view models from the core that CoreFixture
 * starts. Others run PhoneRun scripts, where screens[0] is the start screen and screens[i] is the
 * screen after the i-th command. RunIn keeps its data folder between runs, so a second RunIn on
 * the same folder acts as a restart. CoreFixture.Host and Settings.Instance are shared by every
 * test, so tests count relative to earlier entries and put back what they change.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;
using com.lorvebex.dradedor;
using LormeBex.Core.IOC;
using LormeBex.Core.Localization;
using LormeBex.Core.Service;
using LormeBex.Core.UI;
using LormeBex.Core.ViewModel;
using Xunit;

namespace LormeBex.Tests
{
    public class AccountTests
    {
        // The manual-mode reminder comes with the home data, at the sign-in or one command later.
        static readonly string[] SignIn = { "tap loginButton", "tap btnCancel", "tap btnCancel" };

        [Fact]
        public async Task ASecondTapOnSignInWhileTheFirstRunsDoesNotSignInAgain()
        {
            CoreFixture.Start();
            var onboarding = Resolver.Resolve<OnboardingViewModel>();
            // Host.Navigations already holds navigations from earlier tests, so the landing count
            // is taken first and compared as a difference.
            var landings = CoreFixture.Host.Navigations.Count(a => a.Page == "LandingPageKey");

            onboarding.LoginCommand.Execute(null);
            onboarding.LoginCommand.Execute(null);
            // The delay gives the first sign-in time to finish. Exactly one more landing
            // navigation, not two, shows that the second Execute did not sign in again.
            await Task.Delay(1000);

            Assert.Equal(landings + 1, CoreFixture.Host.Navigations.Count(a => a.Page == "LandingPageKey"));
        }

        [Fact]
        public void SignUpShowsTheBuildingsAndSignOutFromTheSideMenuEndsTheSignIn()
        {
            var folder = PhoneRun.NewDataFolder();
            // registerButton and the two cancels reach the home at screens[3]. toolbar opens the
            // drawer at screens[4], Sign out asks at screens[5], and Yes returns to onboarding at
            // screens[6].
            var screens = PhoneRun.RunIn(folder, "tap registerButton", "tap btnCancel", "tap btnCancel", "tap toolbar", "tap Sign out", "tap Yes");

            Assert.Contains("\"Einfamilienhaus Seeweg\"", screens[3]);
            // The drawer shows the items as the view model made them when it opened: the user has buildings.
            Assert.Contains("title TextView \"Manage buildings and users\"", screens[4]);
            Assert.Contains("Do you really want to sign out?", screens[5]);
            Assert.StartsWith("== OnboardingActivity", screens[6]);
            // RunIn with no commands restarts on the same folder, and an onboarding first screen
            // shows the sign-out was stored.
            Assert.StartsWith("== OnboardingActivity", PhoneRun.RunIn(folder)[0]);
        }

        [Fact]
        public void DeleteAccountWarnsThenRemovesTheUserAtTheServerAndSignsOut()
        {
            // After SignIn, the drawer is screens[4] and the warning screens[5]. btnYes gives
            // onboarding at screens[6], and signing in again gives the landing at screens[7].
            var screens = PhoneRun.Run(SignIn.Concat(new[] { "tap toolbar", "tap delete_account_button", "tap btnYes", "tap loginButton" }).ToArray());

            Assert.Contains("Do you really want to delete your account?", screens[5]);
            Assert.StartsWith("== OnboardingActivity", screens[6]);
            // Signed in again, the server no longer has the user and so no buildings for it.
            Assert.StartsWith("== LandingActivity", screens[7]);
            Assert.DoesNotContain("Einfamilienhaus Seeweg", screens[7]);
        }

        [Fact]
        public void ChosenLanguageShowsAtOnceOnTheNextScreensAndAfterSignOutAndRestart()
        {
            var folder = PhoneRun.NewDataFolder();
            // Français is tapped at screens[6], so that screen is already French. After back, the
            // drawer at screens[8] is French, Oui reaches onboarding at screens[10], and the
            // restart stays French.
            var screens = PhoneRun.RunIn(folder, SignIn.Concat(new[] { "tap toolbar", "tap Language", "tap Français", "back", "tap toolbar", "tap Se déconnecter", "tap Oui" }).ToArray());

            Assert.Contains("toolbar MaterialToolbar \"Paramètres de langue\"", screens[6]);
            Assert.Contains("\"Énergie\" #nav_energy", screens[7]);
            Assert.Contains("title TextView \"Gérer bâtiments et utilisateurs\"", screens[8]);
            Assert.StartsWith("== OnboardingActivity", screens[10]);
            Assert.Contains("loginButton Button \"Se connecter\"", PhoneRun.RunIn(folder)[0]);
        }

        [Fact]
        public void ImpressumFromTheSideMenuAndContactHandPhoneAndMailToTheDevice()
        {
            // The drawer is open at screens[4], the legal notice at 5 and the closed drawer after
            // back at 6. Contact is at 7, and the call and mail hand-offs are at 8 and 9.
            var screens = PhoneRun.Run(SignIn.Concat(new[] { "tap toolbar", "tap Legal notice", "back", "tap contactButton", "tap callButton", "tap emailButton" }).ToArray());

            Assert.Contains("(menu open)", screens[4]);
            Assert.Contains("Beispielweg 1", screens[5]);
            Assert.Contains("(menu closed)", screens[6]);
            Assert.Contains("handed to the device: call: 0800 000 000", screens[8]);
            Assert.Contains("handed to the device: mail: to: service@helpdesk.example", screens[9]);
        }

        /// <summary>
        /// gsw-CH maps to de-CH, while fr-CH stays as it is. The MTApplication is built on a zero
        /// handle and used only for GetCurrentCultureInfo.
        /// </summary>
        [Theory]
        [InlineData("gsw-CH", "de-CH")]
        [InlineData("fr-CH", "fr-CH")]
        public void DeviceLocaleBecomesTheDotnetCulture(string deviceLocale, string culture)
        {
            var before = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo(deviceLocale);
            try
            {
                Assert.Equal(culture, new MTApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).GetCurrentCultureInfo().Name);
            }
            finally
            {
                // CurrentUICulture is put back so that later code on this thread sees the culture
                // it had before.
                CultureInfo.CurrentUICulture = before;
            }
        }

        [Fact]
        public void SideMenuDisablesAllButExitInDemoAndEnablesItsScreensWhenSignedIn()
        {
            CoreFixture.Start();
            // IsDemo is reset in finally, so later tests see demo mode off even when an assert
            // here fails.
            Settings.Instance.IsDemo = true;
            try
            {
                var demoMenu = Resolver.Resolve<SideMenuViewModel>();
                demoMenu.Initialize(null);
                demoMenu.SendAppearing(null);
                // In demo mode an item is enabled exactly when its type is SIGN_OUT, and the last
                // item's title is ExitDemo.
                Assert.All(demoMenu.MenuItems, item => Assert.Equal(item.MenuType == SideMenuItemType.SIGN_OUT, item.IsEnabled));
                Assert.Equal(Strings.ExitDemo, demoMenu.MenuItems.Last().Title);
            }
            finally
            {
                Settings.Instance.IsDemo = false;
            }

            var menu = Resolver.Resolve<SideMenuViewModel>();
            menu.Initialize(null);
            menu.SendAppearing(null);
            Assert.All(menu.MenuItems.Where(item => item.MenuType is SideMenuItemType.IMPRESSUM or SideMenuItemType.LANGUAGE_SETTINGS or SideMenuItemType.SIGN_OUT),
                item => Assert.True(item.IsEnabled));
            Assert.Equal(Strings.SideMenuItemSignOut, menu.MenuItems.Last().Title);
        }
    }
}
