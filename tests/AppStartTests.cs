/*
 * Runs the demo start and opens the side menu, then checks that the onboarding, landing and
 * side-menu screen dumps each show an injected view and that none carries an error marker.
 */
using Xunit;

namespace LormeBex.Tests
{
    public class AppStartTests
    {
        [Fact]
        public void LauncherOnboardingAndLandingStartWithEveryInjectedView()
        {
            var screens = PhoneRun.Run("tap demoButton", "tap toolbar");

            Assert.StartsWith("== OnboardingActivity", screens[0]);
            Assert.Contains("loginButton Button", screens[0]);
            Assert.StartsWith("== LandingActivity", screens[1]);
            Assert.Contains("nav_view BottomNavigationView", screens[1]);
            Assert.Contains("rv_side_menu RecyclerView", screens[2]);
            Assert.DoesNotContain("!! error", string.Join("\n", screens));
        }
    }
}
