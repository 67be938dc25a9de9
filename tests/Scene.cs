/*
 * Starts the catalogue server once for all tests and drives the app's scene by running frames
 * until it goes quiet. Website is set when the class is first used, so every Host shares one
 * server with one salt. Tests run one at a time because the Player counters, ad records and server
 * are shared statics. Open builds a Host on a data folder and waits for it to settle. Tap feeds it
 * input lines one by one, settling after each. The extension methods read only the categories and
 * videos whose objects are active in the hierarchy.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The server replacement on a free port, and the example's scene run with fast frames.</summary>
static class Scene {
    public const string Salt = "test-salt";
    public static readonly string Website = StartServer();

    static string StartServer() {
        // Port 0 makes the system pick a free port; the probe is stopped so that the server can
        // take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        CatalogueServer.Start(port, Salt, Path.Combine(AppContext.BaseDirectory, "catalogue.txt"));
        return "http://127.0.0.1:" + port;
    }

    public static string NewFolder() {
        return Directory.CreateTempSubdirectory("kids").FullName;
    }

    public static Host Open(string dataPath, string youtube = null) {
        Host host = new Host(Website, Salt, Website, youtube ?? Website, dataPath, new[] { "English", "Indonesia" });
        // Waits up to about one second for a player to start before waiting for the host to go
        // idle.
        Run(() => Player.Running > 0, 1);
        Settle(host);
        return host;
    }

    /// <summary>Runs frames of 0.1 s until the condition holds or the seconds have passed.</summary>
    public static void Run(Func<bool> until, float seconds) {
        // With 0.1 s frames, one second allows about ten frames, and the loop stops early once the
        // condition holds.
        for (float t = 0; t < seconds && !until(); t += 0.1f) {
            Player.Frame(0.1f);
            Thread.Sleep(1);
        }
    }

    public static void Settle(Host host) {
        // A thousand seconds is only a ceiling; Idle normally ends the loop much sooner.
        Run(() => host.Idle, 1000);
    }

    public static void Tap(this Host host, params string[] lines) {
        foreach (string line in lines) {
            host.Do(line);
            Settle(host);
        }
    }

    /// <summary>A first launch through Settings, for a child of this age.</summary>
    public static Host NewUser(int age, string language, string mode, string folder = null) {
        Host host = Open(folder ?? NewFolder());
        // A child of age 5 gets the current year minus 5 as birth year.
        host.Tap("birth " + (DateTime.Now.Year - age), "language " + language);
        // Randomize is left as it is, so any other mode keeps it.
        if (mode == "Categorize") host.Tap("Categorize");
        host.Tap("Back");
        return host;
    }

    public static string[] Categories(this Host host) {
        return host.Manager.CategoryList.Where(c => c.gameObject.activeInHierarchy).Select(c => c.TextCategory.text).ToArray();
    }

    public static VideoData[] Videos(this Host host) {
        return host.Manager.Videos.Where(v => v.gameObject.activeInHierarchy).ToArray();
    }

    public static string[] Titles(this Host host) {
        return host.Videos().Select(v => v.TextTitle.text).ToArray();
    }
}
