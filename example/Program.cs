/*
 * The host's part: what Unity does for the game. Sets the resources and save folders, builds the
 * splash scene, runs frames at a steady pace and turns each line of standard input into what a
 * player does (see Commands). Usage: dotnet run --project example [-- --save DIR]
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string save = args.Length > 1 && args[0] == "--save" ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "save");
        Scenes.Start(Scenes.FindResources(), save);

        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.Add("quit");
        });
        reader.IsBackground = true;
        reader.Start();

        float waitUntil = 0;
        while (!Application.QuitRequested)
        {
            if (Time.time >= waitUntil && lines.TryTake(out string command))
            {
                if (command.Trim() == "quit")
                {
                    break;
                }
                float wait = Commands.Execute(command, Console.Out);
                waitUntil = Time.time + wait;
            }
            EngineHost.Frame(Commands.FrameTime);
            Thread.Sleep(15);
        }
        Console.WriteLine(Application.QuitRequested ? "Application quit." : "Bye.");
        return 0;
    }
}
