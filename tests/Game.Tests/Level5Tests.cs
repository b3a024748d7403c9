/*
 * Plays level 5 by using bag items on targets: it fills four cups at the bottles, pours them into
 * the tank slots in a given order, and fits the handle and gear. The second test pours in a wrong
 * order, then the right one, and checks that each stage survives reloads.
 */
using System.Linq;
using Xunit;

public class Level5Tests
{

    /// <summary>
    /// Taps the bag item, then the target, waits a second, and returns p so that calls can be
    /// chained.
    /// </summary>
    static Play Use(Play p, string item, string at) => p.Run($"tap {Play.Item(item)}\ntap {at}\nwait 1");

    // Fills the empty cups at the bottles, opens the tank and pours cup order[i] into slot i.
    static void Pour(Play p, params int[] order)
    {
        // The empty cup item is used at bottles 0 to 3, one at a time.
        for (int i = 0; i < 4; i++) Use(p, "L5Cup", "Level5/Bottle" + i);
        p.Run("tap Level5/Tank\nwait 1");
        // Slot i gets cup order[i], so 0, 1, 2, 3 pours each cup into its matching slot.
        for (int i = 0; i < 4; i++) Use(p, "L5Cup" + order[i], "Pop5FishTank/Slot" + i);
    }

    const string Exit = "tap Level5/Door/Exit\nwait 2\nexpect Chat: Whoa, the barrel!\nexpect image Level5/Barrel\ntap Window_Chat\nwait 2\ntap Window_Chat\nwait 3";

    [Fact]
    public void Level5_PlaysToTheNextLevel()
    {
        Play play = new Play().Run("Level5.txt");
        Pour(play, 0, 1, 2, 3);
        // Both counts read empty, so no cup and no screw are left in the bag.
        Assert.Equal("", Play.Level("Level5Bag", "L5Cup") + Play.Level("Level5Bag", "L5Screw"));
        play.Run("tap PopCloseTrigger 0 -800");
        Use(play, "L5Handle", "Level5/Socket").Run("tap Level5/Tank\nwait 1");
        Use(play, "L5Gear", "Pop5FishTank/Pump").Run("wait 2\nexpect! pops: Pop5FishTank").Run(Exit + "\nexpect level: Level6");
        Assert.Equal("5", play.Global(AppConst.KeyLevelNow));
    }

    // Suitcases, barrel, tank (its slots filled once open) and door come back as saved; a wrong pouring
    // order gives the cups back empty.
    [Fact]
    public void Level5_KeepsItsStateAfterReload()
    {
        Play play = new Play().Run("Level5.txt").Reload().Run("expect! Suitcase\nexpect image Level5/BarrelFull");
        Pour(play, 1, 0, 2, 3);
        play.Run("expect touch Pop5FishTank/Slot0");
        // The wrong order leaves four empty cups in the bag and the slots still touchable.
        Assert.Equal("4", Play.Level("Level5Bag", "L5Cup"));
        play.Run("tap PopCloseTrigger 0 -800");
        Pour(play, 0, 1, 2, 3);
        // After the right pour and a reload, the slots can no longer be touched and all four show
        // water.
        play = play.Reload().Run("tap Level5/Tank\nwait 1\nexpect! touch Pop5FishTank/Slot0\n"
            + string.Concat(Enumerable.Range(0, 4).Select(i => $"expect image Pop5FishTank/Slot{i}/Water\n")));
        Use(play, "L5Gear", "Pop5FishTank/Pump").Run("expect image Pop5FishTank/Gear\nexpect pops: Pop5FishTank");
        play = play.Reload();
        Use(play, "L5Handle", "Level5/Socket").Run("wait 2\nexpect touch Level5/Door/Exit");
        play.Reload().Run("expect touch Level5/Door/Exit");
    }
}
