using Xunit;

namespace LormeBex.Tests
{
    public class StartTests
    {
        [Fact]
        public void FreshStartShowsOnboardingAndStoredSignInGoesToLanding()
        {
            var dataFolder = PhoneRun.NewDataFolder();

            var first = PhoneRun.RunIn(dataFolder, "tap loginButton");
            Assert.StartsWith("== OnboardingActivity", first[0]);
            Assert.Contains("LandingActivity", first[1]);

            var second = PhoneRun.RunIn(dataFolder);
            Assert.StartsWith("== LandingActivity", second[0]);
        }
    }
}
