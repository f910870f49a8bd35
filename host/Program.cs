// The start: does what Unity does at launch (paths, the first scene), then runs the player loop
// at about 30 frames a second, prints the game's log and reads the player's input, one line at a
// time (Player has the forms), from standard input. Once the scan has found a plane it taps the
// Home button for the player, so a launch runs up to the map.
// Usage: dotnet run --project host [frames]   (no count: until the game quits)
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
        string root = FindRoot();
        string data = Path.Combine(root, ".data");
        Engine.Reset(data, Path.Combine(root, "StreamingAssets"));
        // The cache (the screenshots) outside the checkout.
        Application.temporaryCachePath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-cache")).FullName;
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);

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
            if (home != null && home._chixuEffect.activeSelf) home.HomePress();
            Engine.Step(1f / 30f);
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
