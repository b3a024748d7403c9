/*
 * Plays level 4 from its script: it sorts the jigsaw by swaps, drags each paint onto its area,
 * turns the disc dials to the painted code and leaves by the door. Pieces are read from sprite
 * names and dials from pointer angles. The second test checks that every one of these states
 * survives reloads and that a wrong colour shows no code.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level4Tests
{
    static Image Img(string path) => Start.Find(path).GetComponent<Image>();
    static string[] Pieces() => Enumerable.Range(0, 4).Select(i => Img("Pop4Jigsaw/Piece" + i).sprite.name).ToArray();
    /// <summary>
    /// Pointer angles count clockwise in quarter turns: z 270 gives (360 - 270) / 90 = 1, and z 0
    /// gives 4 % 4 = 0.
    /// </summary>
    static int[] Dials() => Enumerable.Range(0, 3).Select(i => (int)System.Math.Round((360 - Start.Find("Pop4Disc/Dial" + i + "/Pointer").transform.eulerAngles.z) / 90) % 4).ToArray();


    // Swaps pieces into order (each swap is saved; the last one opens the paint pop).
    static void Jigsaw(Play p)
    {
        // If the pieces already stand in order, swapping 0 and 1 first guarantees that the loop
        // makes at least one swap.
        if (Pieces().SequenceEqual(new[] { "L4Piece0", "L4Piece1", "L4Piece2", "L4Piece3" })) p.Run("tap Pop4Jigsaw/Piece0\ntap Pop4Jigsaw/Piece1");
        string[] s = Pieces();
        for (int i = 0; i < 4; i++)
        {
            // Finds where piece i lies and swaps it into slot i; the local array mirrors each swap
            // so later lookups stay right.
            int j = System.Array.IndexOf(s, "L4Piece" + i);
            if (j != i) p.Run($"tap Pop4Jigsaw/Piece{i}\ntap Pop4Jigsaw/Piece{j}");
            (s[i], s[j]) = (s[j], s[i]);
        }
        p.Run("wait 1");
    }

    // Drags the paint onto the area.
    static void Paint(Play p, int area, int paint) =>
        p.Run($"down {Play.Item("L4Paint" + paint)}\nmove {Play.Item("L4Paint" + paint)} -40 0\nmove Pop4Paint/Area{area}\nup Pop4Paint/Area{area}");

    // Turns each dial to the code 1 3 2 shown by the painting.
    static void Code(Play p)
    {
        int[] n = Dials().Select((k, i) => ("132"[i] - '0' - k + 4) % 4).ToArray();
        if (n.Sum() == 0) n[0] = 4;
        for (int i = 0; i < 3; i++) for (int k = 0; k < n[i]; k++) p.Run("tap Pop4Disc/Dial" + i);
        p.Run("wait 1");
    }

    const string Disc = "tap PopCloseTrigger 0 -800\nwait 1\ntap BagItem\ntap Level4/Slot\ntap Level4/Dials\nwait 1";
    const string Exit = "wait 3\ntap Level4/Tray\nwait 1\ndown BagItem\nmove BagItem -40 0\nmove Level4/Door\nup Level4/Door\nwait 1\ntap Level4/DoorOpen\nwait 3\ntap Window_Chat\nwait 2\ntap Window_Chat\nwait 3";

    [Fact]
    public void Level4_PlaysToTheNextLevel()
    {
        Play play = new Play().Run("Level4.txt");
        Jigsaw(play);
        for (int i = 0; i < 3; i++) Paint(play, i, i);
        play.Run("expect text Pop4Paint/Code").Run(Disc);
        Code(play);
        play.Run(Exit + "\nexpect level: Level5");
        Assert.Equal("4", play.Global(AppConst.KeyLevelNow));
    }

    // Pieces, paints and dials come back as saved; a wrong colour does not open; a ready key stays ready.
    [Fact]
    public void Level4_LocksKeepTheirStateAfterReload()
    {
        Play play = new Play().Run("Level4.txt");
        // One swap that leaves the jigsaw unsolved: 0-3, or else 0-1.
        int b = Pieces().SequenceEqual(new[] { "L4Piece3", "L4Piece1", "L4Piece2", "L4Piece0" }) ? 1 : 3;
        play.Run($"tap Pop4Jigsaw/Piece0\ntap Pop4Jigsaw/Piece{b}");
        string[] pieces = Pieces();
        play = play.Reload().Run("tap Level4/Frame");
        Assert.Equal(pieces, Pieces());
        Jigsaw(play);
        // A wrong mix: area 0 and area 1 both get paint 1, so no code may appear.
        Paint(play, 0, 1);
        Paint(play, 2, 2);
        Paint(play, 1, 1);
        play.Run("expect! text Pop4Paint/Code");
        play = play.Reload().Run("tap Level4/Picture");
        // Area 0 keeps the colour from paint 1 through the reload.
        Assert.Equal(new Color(1, 1, 0, 1), Img("Pop4Paint/Area0/Paint").color);
        // Repainting area 0 with paint 0 makes every area i hold paint i.
        Paint(play, 0, 0);
        // One tap on dial 2 changes the dials before they are recorded.
        play.Run(Disc + "\ntap Pop4Disc/Dial2");
        int[] dials = Dials();
        play = play.Reload().Run("tap Level4/Dials");
        Assert.Equal(dials, Dials());
        Code(play);
        // Once the code is solved, a reload still shows the key and leaves the tray touchable.
        play.Reload().Run("expect touch Level4/Tray\nexpect image Level4/Key");
    }
}
