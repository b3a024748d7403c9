/*
 * Plays level 2 from its script, with helpers that work out taps and drags from the puzzles'
 * current state as read from object positions. Dials computes a number of forward taps for each
 * dial. Crate searches board states breadth first and replays the moves it finds. The other tests
 * check a solved first deal being dealt again, and that dials, blocks and the drawer survive
 * reloads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class Level2Tests
{
    // Case split into rod and hook, combined to a pole that pushes the crate down.
    const string Pole = "wait 1\ntap BagItem\ntap BagItem\nwait 1\ntap BagItem[0]\ntap BagItem[1]\nwait 1\ntap BagItem\ntap Level2/CrateHigh\ntap Level2/Crate";
    const string Door = "wait 1\ndown BagItem\nmove BagItem -40 0\nmove Level2/Door\nup Level2/Door\nwait 1\ntap Level2/DoorOpen\nwait 3\ntap Window_Chat\nwait 2\ntap Window_Chat\nwait 3";

    static Vector2 Pos(string path) => ((RectTransform)Start.Find(path).transform).anchoredPosition;
    /// <summary>
    /// Each roll's y divided by 150 and rounded is the digit that dial shows: y 300 reads 2.
    /// </summary>
    static int[] Rolls() => Enumerable.Range(0, 3).Select(i => (int)System.Math.Round(Pos("Pop2Drawer/Dial" + i + "/Roll").y / 150)).ToArray();

    // Taps each dial forward (0-3, wrapping) until the drawer shows 3 1 2.
    static void Dials(Play p)
    {
        // Forward taps needed for each dial are (target - shown + 4) % 4; dial 0 showing 1 needs
        // (3 - 1 + 4) % 4 = 2 taps.
        int[] n = Rolls().Select((r, i) => ("312"[i] - '0' - r + 4) % 4).ToArray();
        // When every dial already matches, dial 0 gets a full turn of 4 taps, so at least one tap
        // is sent and the digits end unchanged.
        if (n.Sum() == 0) n[0] = 4;
        for (int i = 0; i < 3; i++) for (int k = 0; k < n[i]; k++) p.Run("tap Pop2Drawer/Dial" + i);
        p.Run("wait 1");
    }

    // Blocks (rows x cols) by their bottom-left cell r*3+c on the 3x3 board, 100 a cell.
    static readonly int[][] W = { new[] { 1, 2 }, new[] { 2, 1 }, new[] { 1, 1 } };
    static List<int> Cells(int[] s)
    {
        var cells = new List<int>();
        // A cell past row 2 or column 2 becomes -1: block 0 (one row, two columns) at cell 2 would
        // reach column 3.
        for (int b = 0; b < 3; b++) for (int r = 0; r < W[b][0]; r++) for (int k = 0; k < W[b][1]; k++)
            cells.Add(s[b] / 3 + r > 2 || s[b] % 3 + k > 2 ? -1 : s[b] + r * 3 + k);
        // Null marks a state that is off the board or overlapping; otherwise the list holds every
        // covered cell.
        return cells.Contains(-1) || cells.Distinct().Count() < cells.Count ? null : cells;
    }
    /// <summary>
    /// A block's bottom-left cell is row y/100 times 3 plus column x/100, so (200, 100) gives cell
    /// 5.
    /// </summary>
    static int[] Blocks() => Enumerable.Range(0, 3).Select(b => (int)Pos("Pop2Crate/Board/Block" + b).y / 100 * 3 + (int)Pos("Pop2Crate/Board/Block" + b).x / 100).ToArray();
    /// <summary>
    /// Cell 5 is tapped at its centre, 250, 150, on the board.
    /// </summary>
    static string At(int cell) => $"Pop2Crate/Board {cell % 3 * 100 + 50} {cell / 3 * 100 + 50}";

    // Moves blocks (breadth first over board states) until rows and columns count 2 1 2.
    static void Crate(Play p)
    {
        // prev maps each state seen to the state it came from; the start maps to null, which ends
        // the path walk below.
        var prev = new Dictionary<string, int[]> { [string.Join(",", Blocks())] = null };
        var queue = new Queue<int[]>(new[] { Blocks() });
        // The loop leaves only through return; if no state met the goal, Dequeue would throw once
        // the queue ran empty.
        for (int[] s = queue.Dequeue(); ; s = queue.Dequeue())
        {
            var c = Cells(s);
            // The goal is that rows and columns 0, 1 and 2 each cover 2, 1 and 2 cells (2 - i %
            // 2).
            if (Enumerable.Range(0, 3).All(i => c.Count(x => x / 3 == i) == 2 - i % 2 && c.Count(x => x % 3 == i) == 2 - i % 2))
            {
                var path = new List<int[]>();
                for (int[] t = s; t != null; t = prev[string.Join(",", t)]) path.Insert(0, t);
                for (int i = 1; i < path.Count; i++)
                {
                    // Consecutive states differ in one block only, so that block is pressed at its
                    // old cell and released at its new one.
                    int b = Enumerable.Range(0, 3).First(k => path[i][k] != path[i - 1][k]);
                    p.Run("down " + At(path[i - 1][b]) + "\nup " + At(path[i][b]));
                }
                p.Run("wait 1");
                return;
            }
            // A move puts one block on any of the 9 cells where it fits, so moves are jumps rather
            // than slides.
            for (int b = 0; b < 3; b++) for (int k = 0; k < 9; k++)
            {
                int[] n = (int[])s.Clone(); n[b] = k;
                if (Cells(n) != null && prev.TryAdd(string.Join(",", n), s)) queue.Enqueue(n);
            }
        }
    }

    [Fact]
    public void Level2_PlaysToTheNextLevel()
    {
        Play play = new Play().Run("Level2.txt");
        Dials(play);
        play.Run(Pole);
        Crate(play);
        play.Run(Door);
        Assert.Equal("2", play.Global(AppConst.KeyLevelNow));
    }

    // A fresh deal of the blocks that comes out solved (seed 17 deals one) is dealt again: the level opens with its chat.
    [Fact]
    public void Level2_OpensWhenTheBlocksAreDealtSolved()
    {
        Play play = new Play();
        Random.InitState(17);
        play.Run("tap Window_Start/Root/BtnUnLockAll\ntap Window_Start/Root/BtnStart\nwait 1\ntap BtnNext\ntap BtnPlay\nwait 3\nexpect text Window_Chat/Root/Chat: \nexpect touch Window_Chat");
        // No crate state is saved for the level after the redeal.
        Assert.Equal("", Play.Level("Level2", "Pop2Crate"));
    }

    // Dials and blocks come back as saved; the opened drawer stays open; both locks still open.
    [Fact]
    public void Level2_LocksKeepTheirStateAfterReload()
    {
        Play play = new Play().Run("Level2.txt").Run("tap Pop2Drawer/Dial1\nwait 1");
        int[] rolls = Rolls();
        play = play.Reload().Run("tap Level2/Drawer");
        Assert.Equal(rolls, Rolls());
        Dials(play);
        play.Run(Pole);
        int[] blocks = Blocks();
        // Picks the first other cell where block 2 fits beside blocks 0 and 1, so the board has
        // changed before the reload.
        int to = Enumerable.Range(0, 9).First(c => c != blocks[2] && Cells(new[] { blocks[0], blocks[1], c }) != null);
        play.Run("down " + At(blocks[2]) + "\nup " + At(to));
        blocks[2] = to;
        play = play.Reload().Run("tap Level2/Drawer\nexpect TopText: It's open!\ntap PopCloseTrigger 0 -800\ntap Level2/Crate");
        Assert.Equal(blocks, Blocks());
        Crate(play);
        // Solving the crate after the reload still puts the key in the level's bag.
        Assert.Equal("1", Play.Level("Level2Bag", "L2Key"));
    }
}
