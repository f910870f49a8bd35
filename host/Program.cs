// The start: does what Unity does at launch (paths, the first scene), then runs the player loop
// at about 30 frames a second, prints the game's log and reads the player's input, one line at a
// time (Player has the forms), from standard input. Once the scan has found a plane (the Home
// button has glowed for two seconds, time to press the user centre or licence button) it taps
// Home for the player, so a launch runs up to the map. Given "demo", it starts the SDK's demo
// screen instead (a portrait screen) and prints the answers the screen shows.
// Usage: dotnet run --project host [demo] [frames]   (no count: until the game quits)
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        bool demo = args.Length > 0 && args[0] == "demo";
        int frames = args.Length > (demo ? 1 : 0) ? int.Parse(args[demo ? 1 : 0]) : int.MaxValue;
        string root = FindRoot();
        string data = Path.Combine(root, ".data");
        Engine.Reset(data, Path.Combine(root, "StreamingAssets"));
        // The cache (the screenshots) outside the checkout.
        Application.temporaryCachePath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-cache")).FullName;
        if (demo)
        {
            Screen.width = 1080;
            Screen.height = 1920;
            Scenes.RegisterDemo();
        }
        else Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        string shown = "";
        float glowing = -1f;

        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) lines.Enqueue(line);
        });
        reader.IsBackground = true;
        reader.Start();

        Player player = new Player();
        for (int frame = 0; frame < frames && !Engine.QuitRequested; frame++)
        {
            string line;
            while (lines.TryDequeue(out line)) player.Add(line);
            player.BeforeFrame();
            HomeButton home = UnityEngine.Object.FindObjectOfType<HomeButton>();
            if (home == null || !home._chixuEffect.activeSelf) glowing = -1f;
            else if (glowing < 0f) glowing = Time.time;
            else if (Time.time - glowing >= 2f) home.HomePress();
            Engine.Step(1f / 30f);
            string[] labels = GUI.StandInLabels;
            if (demo && labels.Length > 0 && labels[0] != shown)
            {
                shown = labels[0];
                Console.WriteLine("DEMO shows: " + shown.Split('\n')[0]);
            }
            Thread.Sleep(33);
        }
        return 0;
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "Game.csproj"))) dir = Path.GetDirectoryName(dir);
        return dir ?? Directory.GetCurrentDirectory();
    }
}
