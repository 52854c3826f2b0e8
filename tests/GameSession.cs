// Plays the game as a person does: the stand-in game server runs in this process, Player runs as
// its own process from its own start and takes typed input; each command's output ends at
// Player's ">" prompt.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using GameServer;
using Xunit;

public sealed class GameSession : IDisposable
{
    /// <summary>
    /// Lazy starts one server for the whole test process on the first read of Server; every later
    /// session reuses it.
    /// </summary>
    static readonly Lazy<ServerHost> server = new Lazy<ServerHost>(() =>
    {
        ServerHost host = new ServerHost(Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets", "DB"));
        host.Start();
        return host;
    });
    public static ServerHost Server => server.Value;

    readonly Process process;
    /// <summary>
    /// Player's output arrives on a pool thread; this collection hands the lines to Send in order.
    /// </summary>
    readonly BlockingCollection<string> lines = new BlockingCollection<string>();
    public readonly string Prefs;
    /// <summary>
    /// Holds every line read, for failure messages and log checks; Send appends to it under its
    /// lock.
    /// </summary>
    public readonly StringBuilder All = new StringBuilder();

    public GameSession(string prefs = null, ServerHost server = null)
    {
        // Without prefs, a fresh temporary folder makes a new player; passing an earlier session's
        // Prefs starts that player again.
        Prefs = prefs ?? Directory.CreateTempSubdirectory("prefs").FullName;
        ProcessStartInfo start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"),
            "--host", "http://127.0.0.1:" + (server ?? Server).HttpPort, "--prefs", Prefs })
            start.ArgumentList.Add(arg);
        process = Process.Start(start);
        process.OutputDataReceived += (s, e) =>
        {
            // Null data marks the end of output; CompleteAdding then makes TryTake return false at
            // once, so Send stops waiting.
            if (e.Data == null) lines.CompleteAdding();
            else lines.Add(e.Data);
        };
        process.BeginOutputReadLine();
    }

    /// <summary>
    /// Waits up to 15 seconds and reports whether Player has ended.
    /// </summary>
    public bool Exited => process.WaitForExit(15000);

    // Sends one line and returns what it printed.
    public string Send(string line)
    {
        process.StandardInput.WriteLine(line);
        StringBuilder output = new StringBuilder();
        // Each line may take up to 120 seconds; a timeout or the end of output ends the loop with
        // what was read. The ">" prompt itself is left out.
        while (lines.TryTake(out string printed, TimeSpan.FromSeconds(120)))
        {
            if (printed == ">") break;
            output.AppendLine(printed);
            lock (All) All.AppendLine(printed);
        }
        return output.ToString();
    }

    public string Run(params string[] script)
    {
        StringBuilder output = new StringBuilder();
        foreach (string line in script) output.Append(Send(line));
        return output.ToString();
    }

    // Lets the game run until `screen` shows the text.
    public string WaitFor(string text, int seconds = 30)
    {
        string screen = "";
        // Checks the screen, then lets the game run for half a second, until the given number of
        // seconds has passed on the clock.
        for (Stopwatch clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds; Send("wait 0.5"))
        {
            screen = Send("screen");
            if (screen.Contains(text)) return screen;
        }
        // Assert.Fail throws, so the return after it is never reached.
        Assert.Fail("screen never showed " + text + ":\n" + screen + "\n--- all output ---\n" + All);
        return null;
    }

    public void Dispose()
    {
        try
        {
            // Exceptions are swallowed so that Dispose can run twice, as in E1, where it is called
            // directly and again by `using`.
            process.StandardInput.WriteLine("quit");
            if (!process.WaitForExit(10000)) process.Kill(true);
        }
        catch (Exception) { }
    }
}
