using System.Linq;
using UnityEngine.UI;
using Xunit;

public class Level6Tests
{
    // The crank (from the gears) raises the console that opens the tubes.
    const string Crank = "tap PopCloseTrigger 0 -800\ntap BagItem\ntap Level6/Crank\nwait 2.5\ntap Level6/Console\n";
    const string Screen = "tap PopCloseTrigger 0 -800\nwait 2.5\ntap Level6/MidScreen1\n";
    static string Keys(string code) => string.Concat(code.Select(d => $"tap Pop6GreenLock/Key{d - '1'}\n")) + "wait 1\n";
    // The code wakes the rocker, the rocker opens the hatch; fuel, lever, exit; the hint row reaches the last step.
    static readonly string Rest = Screen + Keys("312") + @"tap Level6/Rocker
        wait 1
        tap Level6/Hatch
        tap BagItem
        tap Pop6Hatch/Tank
        tap Pop6Hatch/Lever
        wait 1
        expect! pops: Pop6Hatch
        tap BtnHelp
        expect Spend 3 coins
        tap Window_CW/Root/BtnNo
        tap Level6/Exit
        wait 3
        tap Window_Chat
        wait 2
        tap Window_Chat
        wait 3
        expect level: Level7";

    static string[] Gears() => Enumerable.Range(0, 4).Select(i => Start.Find("Pop6Gear/Gear" + i).GetComponent<Image>().sprite.name).ToArray();
    static int[] Tubes() => Enumerable.Range(0, 4).Select(i =>
        (int)System.Math.Round((360 - Start.Find("Pop6Tube/Tube" + i).transform.eulerAngles.z) / 90) % 4).ToArray();

    static bool Solved(string[] g) => Enumerable.Range(0, 4).All(i => g[i].EndsWith("2413"[i]));

    // Swaps gears until their sprites read 2 4 1 3 (swaps a pair twice if they already do).
    static void Gears(Play p)
    {
        string[] g = Gears();
        if (Solved(g)) p.Run("tap Pop6Gear/Gear0\ntap Pop6Gear/Gear1\ntap Pop6Gear/Gear0\ntap Pop6Gear/Gear1");
        for (int i = 0; i < 4; i++)
        {
            int j = System.Array.FindIndex(g, i, s => s.EndsWith("2413"[i]));
            if (j == i) continue;
            p.Run($"tap Pop6Gear/Gear{i}\ntap Pop6Gear/Gear{j}");
            (g[i], g[j]) = (g[j], g[i]);
        }
        p.Run("wait 1\nexpect It's open!");
    }

    // Turns tubes 0, 2, 3 (quarter turns clockwise) to 1 * 3 2; the cross (tube 1) fits any way.
    static void Tubes(Play p)
    {
        int[] k = Tubes();
        var taps = new[] { 0, 2, 3 }.SelectMany(i => Enumerable.Repeat("tap Pop6Tube/Tube" + i, ("1*32"[i] - '0' - k[i] + 4) % 4)).DefaultIfEmpty("tap Pop6Tube/Tube1");
        p.Run(string.Join("\n", taps) + "\nwait 1\nexpect It's open!");
    }

    [Fact]
    public void Level6_PlaysToTheNextLevel()
    {
        Play play = new Play().Run("Level6.txt");
        Gears(play);
        play.Run(Crank);
        Tubes(play);
        play.Run(Rest);
        Assert.Equal("6", play.Global(AppConst.KeyLevelNow));
        Assert.Equal("1", play.Global(AppConst.KeyCoinLevel5));
    }

    // Gears and tubes come back as saved, and once open in their solved order and turns; a wrong code only
    // flashes the keys; the green lock opened by the rocker stays open (hatch shown, rocker asleep) after a reload.
    [Fact]
    public void Level6_LocksKeepTheirStateAfterReload()
    {
        Play play = new Play().Run("Level6.txt");
        string[] gears = Gears();
        // One swap that leaves the gears unsolved: 0-1, or else 2-3.
        int a = 0;
        (gears[0], gears[1]) = (gears[1], gears[0]);
        if (Solved(gears)) { (gears[0], gears[1], gears[2], gears[3]) = (gears[1], gears[0], gears[3], gears[2]); a = 2; }
        play.Run($"tap Pop6Gear/Gear{a}\ntap Pop6Gear/Gear{a + 1}");
        play = play.Reload().Run("tap Level6/GearBox");
        Assert.Equal(gears, Gears());
        Gears(play);
        play.Run(Crank + "tap Pop6Tube/Tube0\nwait 1");
        int[] tubes = Tubes();
        play = play.Reload().Run("expect image Level6/MidScreen0\nexpect Console: L6Console at 540,1155\ntap Level6/GearBox");
        Assert.Equal(new[] { "L6Gear2", "L6Gear4", "L6Gear1", "L6Gear3" }, Gears());
        play.Run("tap PopCloseTrigger 0 -800\ntap Level6/Console");
        Assert.Equal(tubes, Tubes());
        Tubes(play);
        play.Run(Screen + Keys("112") + "expect pops: Pop6GreenLock\nwait 1\n" + Keys("312") + "expect! pops: Pop6GreenLock\ntap Level6/Rocker\nwait 1");
        play.Reload().Run("expect touch Level6/Hatch\nexpect! touch Level6/Rocker\nexpect touch Level6/MidScreen1\ntap Level6/Console");
        Assert.Equal(new[] { 1, 0, 3, 2 }, Tubes());
    }
}
