/*
 * Checks the core directly against the fixture's server. It covers registration of every view
 * model, interface mapping in TinyContainer, value equality of sensor fields read from JSON, HTML
 * loading of the legal notice, and that calls after sign-in succeed while calls after sign-out
 * fail. The constructor starts the fixture, so each test finds the core initialized.
 */
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using LormeBex.Core;
using LormeBex.Core.IOC;
using LormeBex.Core.Repository;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel;
using TinyIoC;
using Xamarin.Essentials;
using Xunit;

namespace LormeBex.Tests
{
    public class CoreTests
    {
        public CoreTests() => CoreFixture.Start();

        [Fact]
        public void InitRegistersAndResolvesEveryViewModel()
        {
            // The landing view models are registered first, since the loop below requires every
            // view model to be registered.
            App.Instance.RegisterLandingViewModels();

            var types = typeof(App).Assembly.GetTypes();
            // Only leaf types are checked. For view models Base and Derived, only Derived is
            // checked, because no other type has it as its BaseType.
            var viewModelTypes = types.Where(type => type.IsSubclassOf(typeof(MTBaseViewModel)) && !type.IsAbstract
                && !types.Any(other => other.BaseType == type));
            foreach (var type in viewModelTypes)
            {
                Assert.True(App.Instance.Container.GetResolver().IsRegistered(type), type.Name);
                Assert.IsType(type, App.Instance.Container.GetResolver().Resolve(type));
            }
        }

        public interface IGreeting { }

        public class Greeting : IGreeting { }

        [Fact]
        public void ATypeRegisteredForAnInterfaceResolvesAsThatInterface()
        {
            var container = new TinyContainer(new TinyIoCContainer()).Register<IGreeting>(typeof(Greeting));

            Assert.IsType<Greeting>(container.GetResolver().Resolve<IGreeting>());
        }

        [Fact]
        public void AdditionalFieldsWithTheSameKeyAndValueAreEqual()
        {
            SensorAdditionalFields Read() => JsonSerializer.Deserialize<SensorAdditionalFields>("{\"fieldKey\":\"floor\",\"value\":2}");

            Assert.Equal(Read(), Read());
            // Distinct relies on Equals and GetHashCode, so a single result shows that equal reads
            // also hash alike.
            Assert.Single(new[] { Read(), Read() }.Distinct());
        }

        [Fact]
        public async Task ImpressumComesFromContentfulAsHtml()
        {
            var viewModel = Resolver.Resolve<ImpressumViewModel>();
            viewModel.Initialize(null);

            // Initialize fills Html asynchronously. WaitFor returns null after its timeout, and
            // then Contains fails.
            var html = await CoreFixture.WaitFor(() => viewModel.Html);

            Assert.Contains("<p>", html);
            Assert.False(string.IsNullOrEmpty(viewModel.Title));
        }

        [Fact]
        public async Task SignInStoresTheTokenThatEveryCallSends()
        {
            var signIn = await Resolver.Resolve<IUserRepository>().SignInAsync();
            Assert.True(signIn.IsSuccess);
            Assert.False(string.IsNullOrEmpty(await SecureStorage.GetAsync("auth_token")));

            // The backend stand-in answers 401 to a call without the bearer token.
            var buildings = await Resolver.Resolve<IApiService>().GetSitesAndBuildingsAsync();
            Assert.True(buildings.IsSuccess);
            Assert.NotEmpty(buildings.Value);

            await Resolver.Resolve<IUserRepository>().SignOutAsync();
            Assert.True((await Resolver.Resolve<IApiService>().GetSitesAndBuildingsAsync()).IsFailed);
        }
    }
}
