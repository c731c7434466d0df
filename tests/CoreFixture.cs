using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Views;
using LormeBex.Core;
using LormeBex.Core.IOC;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Response;
using LormeBex.StandIn.Server;
using Serilog;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LormeBex.Tests
{
    /// <summary>
    /// One core per test process, as on a phone: App.Init with a test host over the backend
    /// stand-in on 127.0.0.1 and a fresh data folder.
    /// </summary>
    public static class CoreFixture
    {
        /// <summary>
        /// The data folder is set before the server starts, and the URLs are set after it, because
        /// BaseUrl exists only then. Init runs last, once all three are set. Lazy's default thread
        /// safety runs this body once.
        /// </summary>
        static readonly Lazy<StandInServer> LazyServer = new Lazy<StandInServer>(() =>
        {
            // A new Guid gives each process its own folder under the temp path.
            Environment.SetEnvironmentVariable("LORMEBEX_DATA_DIR", Path.Combine(Path.GetTempPath(), "lormebex-tests-" + Guid.NewGuid()));
            var server = StandInServer.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("LORMEBEX_API_URL", server.BaseUrl);
            Environment.SetEnvironmentVariable("LORMEBEX_DEVICE_URL", server.BaseUrl);
            App.Instance.Init(Host);
            return server;
        });

        /// <summary>
        /// Host is assigned during type initialization, before any read of Server can run the Lazy
        /// body, so Init never gets a null host.
        /// </summary>
        public static readonly TestHost Host = new TestHost();

        public static StandInServer Server => LazyServer.Value;

        /// <summary>
        /// Reading Server forces the one-time setup, and later calls return at once.
        /// </summary>
        public static void Start() => _ = Server;

        /// <summary>
        /// A copy of the building whose devices the server no longer has, so that every write to them fails.
        /// </summary>
        public static SitesAndBuildings WithDevicesGone(SitesAndBuildings building)
        {
            // The JSON round trip makes a deep copy, so the source building keeps its device ids.
            // An id abc becomes abc-gone only in the copy.
            var copy = JsonSerializer.Deserialize<SitesAndBuildings>(JsonSerializer.Serialize(building));
            copy.Devices.ForEach(a => a.UniqueId += "-gone");
            return copy;
        }

        public static async Task<T> WaitFor<T>(Func<T> value, int seconds = 10) where T : class
        {
            // Polls every 50 ms, so the default 10 seconds allows at most 200 tries. value is read
            // once more on return, so a result that is still null after the timeout comes back as
            // null.
            for (var i = 0; i < seconds * 20 && value() == null; i++)
            {
                await Task.Delay(50);
            }
            return value();
        }
    }

    public class TestHost : IAppHost, IMTNavigationService, IHudService, INotificationsService, IWifiService, IParentWindowLocatorService
    {
        public readonly List<(string Page, object Parameter)> Navigations = new List<(string, object)>();
        public readonly List<string> Messages = new List<string>();

        public void RegisterDependencies(IDependencyContainer container)
        {
            container.Register<IMTNavigationService>(this);
            container.Register<IHudService>(this);
            container.Register<INotificationsService>(this);
            container.Register<IWifiService>(this);
            container.Register<IParentWindowLocatorService>(this);
            container.RegisterSingle<B2CAuthenticationService, B2CAuthenticationService>();
        }

        public ILogger CreateLogger() => new LoggerConfiguration().CreateLogger();

        public CultureInfo GetCurrentCultureInfo() => new CultureInfo("en");

        public void NavigateTo(string pageKey) => NavigateTo(pageKey, null);
        public void NavigateTo(string pageKey, object parameter) => Navigations.Add((pageKey, parameter));
        public Task CloseSideMenuAsync() => Task.CompletedTask;
        public void GoBack() { }

        public Task ShowError(string message, string title, string buttonText, Action afterHideCallback) => Record(message);
        public Task ShowError(Exception error, string title, string buttonText, Action afterHideCallback) => Record(error.Message);
        public Task ShowMessage(string message, string title) => Record(message);
        public Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback) => Record(message);
        /// <summary>
        /// This overload answers true, so every yes/no question is accepted; afterHideCallback is
        /// never called.
        /// </summary>
        public Task<bool> ShowMessage(string message, string title, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback) { Messages.Add(message); return Task.FromResult(true); }
        public Task ShowMessageBox(string message, string title) => Record(message);
        public void ShowLoading(string title) { }
        public void HideLoading() { }
        public void ShowGenericError(string title, string message, string retryButtonText, Action retryButtonAction) => Messages.Add(message);
        public void HideGenericError(bool retry) { }
        public Task<PromptDialogResult> PromptAsync(string message, string title, string okText, string cancelText, string text) => Task.FromResult(new PromptDialogResult(false, null));
        public void ShowSuccess() { }
        public void ShowToast(string text) => Messages.Add(text);

        Task Record(string message)
        {
            Messages.Add(message);
            return Task.CompletedTask;
        }

        public bool AreNotificationsEnabled() => true;
        public void OpenNotificationSettingsForApp() { }
        public Task EnableNotifications() => Task.CompletedTask;
        /// <summary>
        /// A fixed push token goes with notifications that are always reported enabled.
        /// </summary>
        public Task<string> GetPushTokenAsync() => Task.FromResult("test-push-token");

        public Task<bool> ConnectToSsid(string ssid, string password) => Task.FromResult(true);
        public void DisconnectFromSsid(string ssid) { }

        public object GetCurrentParentWindow() => this;
    }
}
