// Stand-in for the backend cloud API and the SmartComfort controller's local API, run alone:
// `dotnet run --project stubs/Server [-- --port N]` prints its URL and serves until Ctrl+C.
using System;
using System.Threading.Tasks;

namespace LormeBex.StandIn.Server
{
    internal static class Program
    {
        private static async Task Main(string[] args)
        {
            int port = 0;
            int index = Array.IndexOf(args, "--port");
            if (index >= 0 && (index + 1 >= args.Length || !int.TryParse(args[index + 1], out port)))
            {
                Console.Error.WriteLine("usage: Server [--port N]");
                return;
            }

            await using var server = await StandInServer.StartAsync(port);
            Console.WriteLine($"Stand-in server (cloud API and SmartComfort controller API) listening on {server.BaseUrl}");
            Console.WriteLine("Press Ctrl+C to stop.");

            var stop = new TaskCompletionSource();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.TrySetResult();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.TrySetResult();
            await stop.Task;
        }
    }
}
