/*
 * Runs the game as the start does, in a fresh scene over a save folder, and plays command
 * scripts: the start's commands, plus "expect TEXT", which checks that the next look shows TEXT,
 * and "expect! TEXT", that it does not. No error or exception may be logged while it plays.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    /// <summary>Back into the level the picker shows (after Unlock-all), as after a restart.</summary>
    public const string Reopen = "tap Window_Start/Root/BtnStart\nwait 1\ntap BtnPlay\nwait 3\n";

    public readonly StringWriter Out = new StringWriter();
    public readonly string Save;
    public readonly Start Start;

    public Play(string save = null)
    {
        Host.Reset();
        UnityEngine.Random.InitState(1);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameDataManager.m_Dataes.Clear();
        GameDataManager.m_SerializeDataes.Clear();
        Save = save ?? Directory.CreateTempSubdirectory("game-test").FullName;
        Start = new Start(Save, Out);
    }

    /// <summary>Plays the lines of a script, or a file of Scripts/ when given its name.</summary>
    public Play Run(string script)
    {
        if (!script.Contains("\n") && File.Exists(Path.Combine(AppContext.BaseDirectory, "Scripts", script)))
            script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", script));
        int from = Out.ToString().Length;
        foreach (string raw in script.Split('\n'))
        {
            string line = raw.Trim();
            if (line.StartsWith("expect! ")) Assert.DoesNotContain(line.Substring(8), Start.Look());
            else if (line.StartsWith("expect ")) Assert.Contains(line.Substring(7), Start.Look());
            else Start.Execute(line);
            Assert.DoesNotContain("exception:", Out.ToString().Substring(from));
            Assert.DoesNotContain("error:", Out.ToString().Substring(from));
        }
        return this;
    }

    /// <summary>Quits and starts again over the same save, back into the level the picker shows.</summary>
    public Play Reload() => new Play(Save).Run(Reopen);

    /// <summary>The bag item showing the given sprite, as a path for tap.</summary>
    public static string Item(string name)
    {
        var items = Start.Find("Window_Bag/Root/Scroll/Content").GetComponentsInChildren<BagItem>().ToList();
        int i = items.FindIndex(b => b.m_Icon.sprite.name == name);
        return items.Count > 1 ? $"BagItem[{i}]" : "BagItem";
    }

    public string Look() => Start.Look();
    public string Global(string key) => GameDataManager.GetSerializeData(AppConst.GameGlobalFile, key);
    public static string Level(string name, string key) => GameDataManager.GetSerializeData(name, key);
}
