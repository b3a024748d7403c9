/*
 * Plays level 3 from its script, setting the levers from their knob positions and then running the
 * fixed coin, net, fuse and door steps. A second test checks that the levers and a fuse that has
 * been placed survive reloads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Level3Tests
{
    /// <summary>
    /// A knob's slide y divided by 100 and rounded is its step: y 300 reads 3.
    /// </summary>
    static int[] Knobs() => Enumerable.Range(0, 3).Select(i =>
        (int)System.Math.Round(((RectTransform)Start.Find("Pop3Lever/Bar" + i + "/Slide").transform).anchoredPosition.y / 100)).ToArray();

    // Taps each lever (steps 0-3, wrapping) until the knobs stand at 2 0 3.
    static void Levers(Play p)
    {
        // Taps each lever (target - step + 4) % 4 times; lever 0 at step 3 needs (2 - 3 + 4) % 4 =
        // 3 taps.
        int[] n = Knobs().Select((k, i) => ("203"[i] - '0' - k + 4) % 4).ToArray();
        // Already at 2 0 3, lever 0 takes a full turn so that one tap is still sent.
        if (n.Sum() == 0) n[0] = 4;
        for (int i = 0; i < 3; i++) for (int k = 0; k < n[i]; k++) p.Run("tap Pop3Lever/Bar" + i);
        p.Run("wait 1");
    }

    // The one-time coin chat, the net cut, the fuse, a bulb tried in the fuse socket, the powered door.
    const string Rest = @"tap Level3/Shell
        tap Window_Chat
        tap Window_Chat
        wait 3
        expect Chat: A gold coin!
        tap Window_Chat
        tap Window_Chat
        wait 1
        expect Coin: X2
        tap Window_CW/Root/BtnYes
        tap BagItem[0]
        tap Level3/Net
        tap Level3/Fuse
        wait 1
        tap Level3/Panel
        tap BagItem[0]
        tap Pop3Panel/Socket0
        expect TopText: A fuse goes here.
        tap Pop3Panel/Socket1
        tap BagItem
        tap Pop3Panel/Socket0
        wait 1
        expect! pops: Pop3Panel
        tap Level3/DoorOpen
        wait 3
        tap Window_Chat
        wait 2
        tap Window_Chat
        wait 3";

    [Fact]
    public void Level3_PlaysToTheNextLevel()
    {
        Play play = new Play().Run("Level3.txt");
        Levers(play);
        play.Run(Rest);
        Assert.Equal("3", play.Global(AppConst.KeyLevelNow));
        Assert.Equal("1", play.Global(AppConst.KeyCoinLevel3));
    }

    // The levers come back as saved; a fuse set before a reload still counts for the panel.
    [Fact]
    public void Level3_LocksKeepTheirStateAfterReload()
    {
        // One tap on lever 1 changes the state before its knobs are recorded.
        Play play = new Play().Run("Level3.txt").Run("tap Pop3Lever/Bar1\nwait 1");
        int[] knobs = Knobs();
        play = play.Reload().Run("tap Level3/Net");
        Assert.Equal(knobs, Knobs());
        Levers(play);
        play.Run("tap BagItem[0]\ntap Level3/Net\ntap Level3/Fuse\nwait 1\ntap Level3/Panel\ntap BagItem[1]\ntap Pop3Panel/Socket0\nexpect image Pop3Panel/Socket0/In");
        // After the reload, socket 0 still holds the fuse and can't be tapped, so the bulb in
        // socket 1 alone closes the panel.
        play = play.Reload().Run(@"tap Level3/Panel
            expect image Pop3Panel/Socket0/In
            expect! touch Pop3Panel/Socket0
            tap BagItem
            tap Pop3Panel/Socket1
            wait 1
            expect! pops: Pop3Panel
            expect touch Level3/DoorOpen");
    }
}
