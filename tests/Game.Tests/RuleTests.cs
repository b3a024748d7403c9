using System;
using System.IO;
using System.Text;
using Xunit;

// The rules the jobs rest on: stored values, save files, bag counts, the step reached and chats.
public class RuleTests
{
    [Fact]
    public void StoredTextConvertsWithoutThrowing()
    {
        Assert.True("false".ToBool());
        Assert.False("".ToBool());
        Assert.Equal(0, "x".ToInt());
        Assert.Equal(0.4f, "0.4".ToFloat());
        Assert.Equal(0, "".ToFloat());
    }

    [Fact]
    public void SavesAreBase64JsonFilesThatReloadAndForgetRemovedKeys()
    {
        Play play = new Play();
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, "A", "1");
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, "B", "2");
        GameDataManager.RemoveSerializeData(AppConst.GameGlobalFile, "A");
        string json = Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(Path.Combine(play.Save, "GameGlobal"))));
        Assert.Contains("\"keys\":[", json);
        Assert.Equal(json, FileManager.ReadFile("GameGlobal"));
        play = new Play(play.Save);
        Assert.Equal("2", play.Global("B"));
        Assert.Equal("", play.Global("A"));
        Assert.Equal("", FileManager.ReadFile("Nothing"));
    }

    [Fact]
    public void BagCountsGrowAndTheLastOneRemovesTheItem()
    {
        new Play();
        LevelManager.Instance.InitGameData(LevelName.Level2);
        LevelManager.Instance.AddBagItem("L2Thing");
        LevelManager.Instance.AddBagItem("L2Thing");
        Assert.Equal("2", Play.Level("Level2Bag", "L2Thing"));
        LevelManager.Instance.DeleteBagItem("L2Thing");
        Assert.Equal("1", Play.Level("Level2Bag", "L2Thing"));
        LevelManager.Instance.DeleteBagItem("L2Thing");
        Assert.Empty(LevelManager.Instance.GetAllItems());
    }

    [Fact]
    public void TheStepOnlyRisesAndAFinishedChatRunsAgainOnlyWhenRepeated()
    {
        Play play = new Play().Run("tap Window_Start/Root/BtnStart\nwait 4");
        LevelBase level = LevelManager.Instance.m_LevelNow;
        level.m_StepNow = 3;
        level.m_StepNow = -1;
        Assert.Equal(3, level.m_StepNow);
        Assert.Equal("3", Play.Level("Level1", "StepNow"));
        play.Run("tap Window_Chat\ntap Window_Chat\ntap Window_Chat\ntap Window_Chat\ntap Window_Chat\ntap Window_Chat\nexpect! Window_Chat");
        Assert.False(Window_Chat.Chat("1"));
        Assert.True(Window_Chat.Chat("1", true));
        play.Run("expect text Window_Chat/Root/Name: 『Diver』");
    }
}
