// The example: starts the app's scene against the given servers and runs frames at the wall clock's
// pace; each line typed is one tap or entry, and after it the screen is printed once the work that
// it started has finished or ten seconds have passed. An empty line prints the screen again.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program {
    /// <summary>Settings as key=value: website, salt, google, youtube, data, languages (comma-separated).</summary>
    public static void Main(string[] args) {
        var settings = args.Select(a => a.Split('=', 2)).ToDictionary(a => a[0], a => a.Length > 1 ? a[1] : string.Empty);
        string Get(string key, string fallback) { return settings.ContainsKey(key) ? settings[key] : fallback; }
        string website = Get("website", "http://127.0.0.1:8080");
        string data = Path.GetFullPath(Get("data", "data"));
        Directory.CreateDirectory(data);
        Host host = new Host(website, Get("salt", "salt"), Get("google", website), Get("youtube", website), data, Get("languages", "English,Indonesia").Split(','));

        var lines = new BlockingCollection<string>();
        new Thread(() => {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0, printBy = 10;
        bool waiting = true;
        while (!host.Quit) {
            double now = clock.Elapsed.TotalSeconds;
            Player.Frame((float)(now - last));
            last = now;
            if (waiting) {
                if (now > 0.1 && (host.Idle || now > printBy)) {
                    Console.WriteLine(host.Screen());
                    waiting = false;
                }
            }
            else if (lines.TryTake(out string line)) {
                host.Do(line);
                waiting = true;
                printBy = now + 10;
            }
            else if (lines.IsCompleted) break;
            Thread.Sleep(20);
        }
    }
}
