using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace LormeBex.Tests
{
    /// <summary>
    /// Runs the app on the stand-in phone (stubs/AndroidHost) in its own process, as a person
    /// would: the commands go to its input, and the screens it prints come back, the start screen
    /// first and then one a command.
    /// </summary>
    public static class PhoneRun
    {
        public static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "lormebex-phone-" + Guid.NewGuid());

        public static string[] Run(params string[] commands) => RunIn(NewDataFolder(), commands);

        public static string[] RunIn(string dataFolder, params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", new[] { "exec", Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll") })
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["LORMEBEX_DATA_DIR"] = dataFolder;
            using var process = Process.Start(start);
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(string.Join("\n", commands.Append("quit")) + "\n");
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEndAsync();
            if (!process.WaitForExit(180_000))
            {
                process.Kill(true);
            }
            // Each screen after the first follows the echo of its command ("> tap ...").
            var screens = ("\n" + output.Result).Split("\n> ").Select((screen, i) => (i > 0 ? screen.Substring(screen.IndexOf('\n') + 1) : screen).Trim()).ToArray();
            if (screens.Length != commands.Length + 2)
            {
                throw new Exception($"The phone stopped early:\n{output.Result}\n{error.Result}");
            }
            return screens.Take(commands.Length + 1).ToArray();
        }
    }
}
