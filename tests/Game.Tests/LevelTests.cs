using Xunit;

public class LevelTests
{
    [Fact]
    public void Level1_PlaysToTheNextLevel()
    {
        Play play = new Play().Run("Level1.txt");
        Assert.Equal("1", play.Global(AppConst.KeyLevelNow));
        Assert.Equal("1", play.Global(AppConst.KeyLevelMax));
    }
}
