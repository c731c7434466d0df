// Stand-in for the backend cloud API (a server that commands heating devices) and for the SmartComfort
// controller's local API, both served on one 127.0.0.1 port; started in-process by the phone host and the tests.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace LormeBex.StandIn.Server
{
    public sealed class StandInServer : IAsyncDisposable
    {
        /// <summary>
        /// When set (not "0"), every request is written to the console's error stream.
        /// </summary>
        public const string DebugVariable = "LORMEBEX_SERVER_DEBUG";

        private readonly WebApplication _app;

        private StandInServer(WebApplication app, string baseUrl)
        {
            _app = app;
            BaseUrl = baseUrl;
        }

        /// <summary>
        /// e.g. http://127.0.0.1:54321, without a trailing slash.
        /// </summary>
        public string BaseUrl { get; }

        /// <summary>
        /// Starts a server with its own state, fresh from seed.json; port 0 takes a free port.
        /// </summary>
        public static async Task<StandInServer> StartAsync(int port = 0)
        {
            var state = ServerState.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"), DateTimeOffset.Now);
            var debug = Environment.GetEnvironmentVariable(DebugVariable) is string flag && flag != "" && flag != "0";

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
            {
                ApplicationName = typeof(StandInServer).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory
            });
            builder.Logging.ClearProviders();
            // The process that starts the server keeps Ctrl+C for itself.
            builder.Services.AddSingleton<IHostLifetime, InProcessLifetime>();
            builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, port));

            var app = builder.Build();
            app.Use(async (context, next) =>
            {
                lock (state.Gate)
                {
                    state.RunDueActions(DateTimeOffset.Now);
                }
                try
                {
                    await next(context);
                }
                catch (Exception e) when (debug)
                {
                    Console.Error.WriteLine($"[server] {context.Request.Method} {context.Request.Path}{context.Request.QueryString} failed: {e}");
                    throw;
                }
                if (debug)
                {
                    Console.Error.WriteLine($"[server] {context.Request.Method} {context.Request.Path}{context.Request.QueryString} -> {context.Response.StatusCode}");
                }
            });
            CloudApi.Map(app, state);
            ControllerApi.Map(app, state);

            await app.StartAsync().ConfigureAwait(false);
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new StandInServer(app, address.TrimEnd('/'));
        }

        public async Task StopAsync()
        {
            await _app.StopAsync().ConfigureAwait(false);
        }

        public async ValueTask DisposeAsync()
        {
            await StopAsync().ConfigureAwait(false);
            await _app.DisposeAsync().ConfigureAwait(false);
        }

        private sealed class InProcessLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }
}
