// Test helper: starts the game as the example host does (same scenes, same commands), with a fresh
// save folder (so a device of its own), against the server stand-in running in-process on this
// machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameHost
{
    static GameServer.Server server;
    public readonly string SaveFolder;

    /// <summary>Starts the game with the server stand-in up (or stopped) and runs it to the main menu.</summary>
    public GameHost(bool withServer = true, string saveFolder = null, bool toMainMenu = true)
    {
        if (withServer)
        {
            StartServer();
        }
        else
        {
            StopServer();
        }
        // A fresh save folder is a device of its own; a given one stays on the device of the game before.
        SystemInfo.deviceUniqueIdentifier = saveFolder == null ? null : SystemInfo.deviceUniqueIdentifier;
        SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "sudoku-test-" + Guid.NewGuid().ToString("N"));
        EngineHost.SaveFolder = SaveFolder;
        ResetStatics();
        Scenes.Start(Scenes.FindResources(), SaveFolder);
        if (toMainMenu)
        {
            Assert.True(RunUntil(() => GameObject.Find("Panel_Main") != null, 15), "the main menu did not show");
            RunUntil(() => false, 0.5f); // the menu's own requests are answered before the test acts
        }
    }

    public static void StartServer()
    {
        if (server == null)
        {
            server = new GameServer.Server();
            server.Start();
        }
    }

    public static void StopServer()
    {
        if (server != null)
        {
            server.Stop();
            server = null;
        }
    }

    /// <summary>A restart of the program forgets what it held in memory.</summary>
    static void ResetStatics()
    {
        typeof(PlayerData).GetField("config", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(PlayerData).GetField("user", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, PlayerData.GetUserInfo() ?? new Bnuser());
        ChartManager.uITexts.Clear();
        Application.QuitRequested = false;
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Frame(Commands.FrameTime);
        }
    }

    public void Wait(float seconds)
    {
        Frames((int)Math.Ceiling(seconds / Commands.FrameTime));
    }

    /// <summary>Runs frames until cond holds (network replies arrive in real time) or the time is up.</summary>
    public bool RunUntil(Func<bool> cond, float seconds = 10)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < end)
        {
            EngineHost.Frame(Commands.FrameTime);
            if (cond())
            {
                return true;
            }
            Thread.Sleep(2);
        }
        return false;
    }

    /// <summary>One player's command, as typed into the example; returns what it printed.</summary>
    public string Do(string command)
    {
        var output = new StringWriter();
        float wait = Commands.Execute(command, output);
        Frames(1);
        if (wait > 0)
        {
            Wait(wait);
        }
        Assert.DoesNotContain("error:", output.ToString());
        return output.ToString();
    }

    public List<string> Screen()
    {
        return Commands.Screen();
    }

    public bool Shows(string text)
    {
        return Screen().Any(line => line.Contains(text));
    }

    public string TextAt(string path)
    {
        return Commands.Find(path).GetComponent<Text>().text;
    }

    public T Get<T>(string path) where T : Component
    {
        return Commands.Find(path).GetComponent<T>();
    }

    public static string T(string id)
    {
        return GameUtils.TransText(id);
    }

    /// <summary>The dialog's message when it is up, else null.</summary>
    public string Dialog()
    {
        UIDialog dialog = UIDialog.Instance;
        return dialog.dialogRoot.activeInHierarchy ? dialog.text_msg.text : null;
    }
}
