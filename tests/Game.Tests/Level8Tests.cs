using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level8Tests
{
    // Tomato into the barrel, powder paper into the chamber; the match on the fuse fires.
    const string Load = "tap BagItem[2]\ntap Level8/Barrel\ntap BagItem[1]\ntap Level8/Powder\n";
    const string Exit = "tap Level8/DoorOpen\nwait 3\ntap Window_Chat\nwait 2\ntap Window_Chat\nwait 3";

    static int[] Bars() => Enumerable.Range(0, 4)
        .Select(i => (int)Math.Round(Start.Find("Pop8WoodenBox/Bar" + i).GetComponent<Image>().fillAmount * 4)).ToArray();

    // Taps the fullest bar until the box opens (all reading empty but shut: bar 0, which refills them).
    static void Box(Play p)
    {
        for (int n = 0; n < 100 && Play.Level("Level8", "Pop8WoodenBox") == ""; n++)
            p.Run("tap Pop8WoodenBox/Bar" + Array.IndexOf(Bars(), Bars().Max()) + "\nwait 0.5");
    }

    // The weights on each peg, top first ("W2;W1-W3-"), as a move of the top one changes them.
    static string[] Pegs() => Enumerable.Range(0, 3).Select(i => Start.Find("Pop8Door/MainBG/Peg" + i).transform)
        .Select(t => string.Join(";", Enumerable.Range(0, t.childCount).Select(k => t.GetChild(k).name))).ToArray();
    static string Str(string[] s) => string.Join("-", s);
    // Each weight shows centred on the peg that holds it, 60 high and 10 apart, top one first.
    static void Stacked()
    {
        foreach (var peg in Enumerable.Range(0, 3).Select(i => Start.Find("Pop8Door/MainBG/Peg" + i).transform))
            for (int k = 0; k < peg.childCount; k++)
                Assert.Equal((Vector2)peg.position + new Vector2(0, -30 - 70 * k), (Vector2)peg.GetChild(k).position);
    }
    static string[] Moved(string[] s, int a, int b)
    {
        var n = s.Select(c => c.Split(';', StringSplitOptions.RemoveEmptyEntries).ToList()).ToArray();
        n[b].Insert(0, n[a][0]); n[a].RemoveAt(0);
        return n.Select(c => string.Join(";", c)).ToArray();
    }
    static bool Solved(string[] s) => s.Select(c => c.Sum(ch => char.IsDigit(ch) ? ch - '0' : 0)).SequenceEqual(new[] { 2, 1, 3 });
    static string Drag(int a, int b) => $"down MainBG/Peg{a}\nmove MainBG/Peg{b}\nup MainBG/Peg{b}\n";

    // Moves top weights to neighbouring pegs (breadth first) until the pegs weigh 2, 1, 3.
    static void Door(Play p)
    {
        var moves = new Dictionary<string, string> { [Str(Pegs())] = "" };
        var queue = new Queue<string[]>(new[] { Pegs() });
        string[] s;
        while (!Solved(s = queue.Dequeue()))
            for (int a = 0; a < 3; a++) foreach (int b in new[] { a - 1, a + 1 })
                if (b >= 0 && b < 3 && s[a] != "" && moves.TryAdd(Str(Moved(s, a, b)), moves[Str(s)] + Drag(a, b)))
                    queue.Enqueue(Moved(s, a, b));
        // Already weighing right: a weight put back checks the pegs.
        int t = Array.FindIndex(s, c => c != "");
        p.Run((moves[Str(s)] == "" ? $"down MainBG/Peg{t}\nup MainBG/Peg{t}\n" : moves[Str(s)]) + "wait 1");
    }

    [Fact]
    public void Level8_PlaysToTheNextLevel()
    {
        Play play = new Play().Run("Level8.txt");
        Box(play);
        play.Run("Level8Gun.txt");
        Door(play);
        play.Run("tap Level8/Tomatoes\nwait 1\n" + Load + "tap BagItem[0]\ntap Level8/Fuse\nwait 4\n" + Load);
        // Shot 1 took back the three loads; after a reload with tomato and paper in, the fuse takes the tap.
        play = play.Reload().Run("expect image Level8/Sign0\nexpect! image Level8/Sign1\ntap BagItem[0]\ntap Level8/Fuse\nwait 4\n" + Load);
        // The third shot uses up the match.
        play.Run("tap BagItem\ntap Level8/Fuse\nwait 4\nexpect image Level8/Sign2\nexpect! BagItem\n" + Exit);
        Assert.Equal("16", Play.Level("Level8", "StepNow"));
        Assert.Equal("8", play.Global(AppConst.KeyLevelNow));
    }

    [Fact]
    public void Level8_LocksRestoreAfterReload()
    {
        // A bar lower than the fullest refills the box at random; the fills survive a reload.
        Play play = new Play().Run("Level8.txt").Run("wait 0.5");
        int[] b = Bars();
        play.Run("tap Pop8WoodenBox/Bar" + (b.Min() < b.Max() ? Array.IndexOf(b, b.Min()) : 0) + "\nwait 0.5");
        b = Bars();
        // A weight dropped two pegs away goes back; one moved to a neighbour (not solving) stays after a reload.
        play.Run("tap PopCloseTrigger 0 -800\ntap Level8/Door\nwait 0.5");
        var s = Pegs();
        int a = s[0] != "" ? 0 : 2;
        play.Run(Drag(a, 2 - a));
        Assert.Equal(Str(s), Str(Pegs()));
        var (f, t) = new[] { (0, 1), (1, 0), (1, 2), (2, 1) }.First(m => s[m.Item1] != "" && !Solved(Moved(s, m.Item1, m.Item2)));
        play.Run(Drag(f, t));
        Assert.Equal(Str(Moved(s, f, t)), Str(Pegs()));
        Stacked();
        play = play.Reload().Run("tap Level8/Box\nwait 0.5");
        Assert.Equal(b, Bars());
        Box(play);
        // The open box shows its bars empty after a reload.
        play = play.Reload().Run("tap Level8/Box\nexpect touch Pop8WoodenBox/Handle");
        Assert.Equal(new int[4], Bars());
        play.Run("tap PopCloseTrigger 0 -800\ntap Level8/Door\nwait 0.5");
        Assert.Equal(Str(Moved(s, f, t)), Str(Pegs()));
        Stacked();
        Door(play);
        play.Run("expect touch Level8/DoorOpen\nexpect! image Level8/Door:");
    }
}
