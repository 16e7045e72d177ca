// The host: does the engine's part for the game's scripts. It builds the first scene ("Splash"), runs the frame loop in
// real time (StubEngine.FixedStep per frame) and executes the player's commands read from standard input (HostCommands).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PEEKABOO_DATA")))
            Environment.SetEnvironmentVariable("PEEKABOO_DATA", Path.Combine(Directory.GetCurrentDirectory(), ".data"));

        Scenes.Register();
        SceneManager.LoadScene("Splash");
        // the first frame builds the first scene before any command is read
        StubEngine.Tick();

        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            try
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
            }
            catch (IOException) { }
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double due = 0;
        while (true)
        {
            string command;
            while (lines.TryTake(out command))
            {
                if (!HostCommands.Run(command, Console.Out)) return 0;
                Console.Out.Flush();
                // a command may have run simulated time: keep pace from now on
                due = clock.Elapsed.TotalSeconds;
            }
            if (lines.IsCompleted) return 0;

            StubEngine.Tick();
            if (StubEngine.QuitRequested) return 0;

            due += StubEngine.FixedStep;
            double wait = due - clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            else if (wait < -1) due = clock.Elapsed.TotalSeconds;
        }
    }
}
