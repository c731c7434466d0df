// Stand-in for the phone: does the host's part of starting the app and no more. It starts the
// backend stand-in on 127.0.0.1, points the app's settings at it, creates the Application, calls
// OnCreate, starts the manifest's launcher activity and runs the main looper. After each command
// read from standard input it prints the screen as text.
using System;
using System.Linq;
using Android.Runtime;
using com.lorvebex.dradedor;
using LormeBex.StandIn.Server;
using StandIn;

var server = await StandInServer.StartAsync();
Environment.SetEnvironmentVariable("LORMEBEX_API_URL", server.BaseUrl);
Environment.SetEnvironmentVariable("LORMEBEX_DEVICE_URL", server.BaseUrl);

Phone.Start(new MTApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer), Phone.FindLauncherActivity());
Console.WriteLine(Phone.Describe());

string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith("#"))
    {
        continue;
    }
    var command = line.Split(' ', 2);
    var argument = command.Length > 1 ? command[1] : string.Empty;
    Console.WriteLine("> " + line);
    var done = true;
    switch (command[0])
    {
        case "tap":
            done = Phone.Tap(argument);
            break;
        case "type":
            var parts = argument.Split(' ', 2);
            done = Phone.Type(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
            break;
        case "check":
            done = Phone.Check(argument);
            break;
        case "back":
            Phone.Back();
            break;
        case "scan":
            Phone.Scan(argument);
            break;
        case "drag":
            var drag = argument.Split(' ');
            done = drag.Length == 3 && int.TryParse(drag[1], out var from) && int.TryParse(drag[2], out var to) && Phone.Drag(drag[0], from, to);
            break;
        case "push":
            var message = argument.Split('|', 2);
            Phone.Push(message[0], message.Length > 1 ? message[1] : string.Empty);
            break;
        case "quit":
            Environment.Exit(0);
            break;
        default:
            Console.WriteLine("Commands: tap ID|TEXT, type ID TEXT, check ID, drag ID FROM TO, back, scan TEXT, push TITLE|BODY, quit");
            continue;
    }
    if (!done)
    {
        Console.WriteLine("(nothing to " + command[0] + ": " + argument + ")");
    }
    Phone.RunUntilIdle();
    Console.WriteLine(Phone.Describe());
}
// The process ends with the server in it; awaiting here would wait on the stopped looper.
Environment.Exit(0);
