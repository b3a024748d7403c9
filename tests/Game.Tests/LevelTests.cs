/*
 * Plays level 1 from a fresh save, checks the stored level counters, and follows the one-time
 * rating offer through its coin and the store page it opens.
 */
using Xunit;

public class LevelTests
{
    [Fact]
    public void Level1_PlaysToTheNextLevelWhichAsksForARatingOnce()
    {
        Play play = new Play().Run("Level1.txt");
        Assert.Equal("1", play.Global(AppConst.KeyLevelNow));
        Assert.Equal("1", play.Global(AppConst.KeyLevelMax));
        // The first run stores one coin and the rating adds one, so the bag then reads X2.
        play.Run("expect level: Level2\nexpect text Window_CW/Root/Content: Rate us and get 1 coin!\ntap Window_CW/Root/BtnYes\nwait 1.2\n"
            + "expect text Window_CW/Root/Content: You got 1 coins\nexpect text Window_Bag/Root/Coin: X2");
        Assert.Equal("1", play.Global(AppConst.KeyAppraise));
        Assert.Contains("OpenURL https://store.example/app/000000", play.Out.ToString());
    }
}
