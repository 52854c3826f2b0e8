// The start: Unity loads the Main scene and runs it; here Player builds the scene's root objects
// (MainScene), runs the engine stand-in's frame loop in real time until Application.Quit, and takes
// a person's typed input, one action a line on standard input (see README).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        string host = Setting(args, "--host", "GAME_HOST", "http://127.0.0.1:8080");
        string prefs = Setting(args, "--prefs", "GAME_PREFS",
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GamePrefs"));
        EngineLoop.Configure(Path.Combine(AppContext.BaseDirectory, "Assets"), prefs);
        EngineLoop.RedirectHost("platform.example", host);
        MainScene.Build();

        BlockingCollection<string> input = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) input.Add(line);
            input.Add("quit");
        }) { IsBackground = true }.Start();

        while (!EngineLoop.QuitRequested)
        {
            if (!input.TryTake(out string line))
            {
                EngineLoop.RunFor(1f / Math.Max(Application.targetFrameRate, 1));
                continue;
            }
            string[] words = line.Trim().Split(' ', 2);
            if (words[0] == "quit") break;
            if (words[0] == "wait")
                EngineLoop.RunFor(float.Parse(words.Length > 1 ? words[1] : "1", CultureInfo.InvariantCulture));
            else if (words[0].Length > 0)
                EngineLoop.Execute(line);
            Console.WriteLine(">");
        }
        return 0;
    }

    static string Setting(string[] args, string flag, string env, string fallback)
    {
        int i = Array.IndexOf(args, flag);
        if (i >= 0 && i + 1 < args.Length) return args[i + 1];
        return Environment.GetEnvironmentVariable(env) ?? fallback;
    }
}
