/*
 * Drives the start screen by script over a temporary save folder and checks the results in stored
 * values and save files. A new Play over an existing Play's Save stands for a relaunch, which
 * shows what persists. Values are sometimes written straight into the store between runs, so a
 * later step can show whether it keeps or resets them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The start screen and what it leads to: first run, play and continue, the level picker, deleting
// saves, Like and More games, and the debug buttons.
public class StartTests
{
    /// <summary>
    /// Six taps step through the opening chat, so level 1 takes input after it.
    /// </summary>
    const string Chat = "tap Window_Chat\ntap Window_Chat\ntap Window_Chat\ntap Window_Chat\ntap Window_Chat\ntap Window_Chat\n";

    [Fact]
    public void FirstRunStoresTheOfferEndAndOneCoinOnlyOnce()
    {
        // The first run, with nothing stored yet, writes the starting coin and the offer's end
        // time.
        Play play = new Play().Run("expect windows: Window_Start\nexpect text Window_Start/Root/BtnStart/Text: Tap to start\nexpect sound GameManager: bgm_game playing");
        Assert.Equal("1", play.Global(AppConst.KeyCoin));
        long end = long.Parse(play.Global(AppConst.KeyTimePurchaseFinish));
        // The offer ends a day (86400 seconds) after the first run, allowing up to ten seconds
        // between the write and this check.
        Assert.InRange(end - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 86390, 86400);
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, "7");
        // A relaunch must keep the changed coin and the same end time, so first-run values are
        // written only when none are stored.
        play = new Play(play.Save);
        Assert.Equal("7", play.Global(AppConst.KeyCoin));
        Assert.Equal(end.ToString(), play.Global(AppConst.KeyTimePurchaseFinish));
    }

    [Fact]
    public void StartRemindsOfflineOnceThenContinuesTheSavedLevelWithItsBag()
    {
        Play play = new Play();
        // This is set after construction because the Play constructor makes the network reachable
        // again.
        Application.internetReachability = NetworkReachability.NotReachable;
        play.Run("tap Window_Start/Root/BtnStart\nexpect text Window_CW/Root/Content: No network connection\ntap Window_CW/Root/BtnYes\n"
            + "tap Window_Start/Root/BtnStart\nwait 4\nexpect level: Level1\nexpect windows: Window_Bag, Window_Chat\n" + Chat + "tap Level1/Clippers\nwait 1");
        // After the relaunch the chat does not replay, and the clippers stay in the bag and gone
        // from the level.
        play = new Play(play.Save).Run("tap Window_Start/Root/BtnStart\nwait 4\nexpect windows: Window_Bag\nexpect! Window_Chat\n"
            + "expect image Window_Bag/Root/Scroll/Content/BagItem/Icon: L1Clippers\nexpect! Level1/Clippers");
    }

    [Fact]
    public void UnlockAllOpensThePickerThatWrapsAndOpensThePickedLevel()
    {
        // From level 1, Prev wraps to Level10 and three Nexts go 10, 1, 2, 3. The reopened picker
        // still shows Level3, so one Prev then opens Level2.
        Play play = new Play().Run("tap Window_Start/Root/BtnUnLockAll\ntap Window_Start/Root/BtnStart\nwait 0.5\nexpect touch Window_Start/LevelPanel/Root/BtnPlay\n"
            + "tap BtnPrev\nexpect image Window_Start/Root/LevelBG: Level10\ntap BtnNext\ntap BtnNext\ntap BtnNext\nexpect image Window_Start/Root/LevelBG: Level3\n"
            + "tap LevelPanel/Root/BtnClose\nexpect! BtnPlay\ntap Window_Start/Root/BtnStart\ntap BtnPrev\ntap BtnPlay\nwait 4\nexpect level: Level2");
        // Picking a level leaves the stored current level at 1, while unlocking sets the maximum
        // to 10.
        Assert.Equal("10", play.Global(AppConst.KeyLevelMax));
        Assert.Equal("1", play.Global(AppConst.KeyLevelNow));
    }

    [Fact]
    public void DeleteAsksThenRemovesTheLevelSaveFromSettingsOrTheStartScreen()
    {
        Play play = new Play().Run("tap Window_Start/Root/BtnStart\nwait 4\n" + Chat + "tap Level1/Clippers\nwait 1\n"
            + "tap Window_Bag/Root/BtnSetting\nexpect touch Window_Setting/Root/BtnHome\ntap Window_Setting/Root/BtnDelete\n"
            + "expect text Window_CW/Root/Content: Delete this level's save?\ntap Window_CW/Root/BtnYes\nwait 3\nexpect windows: Window_Start\nexpect level: \n");
        // Deleting removes both the level's file and its bag file.
        Assert.False(File.Exists(Path.Combine(play.Save, "Level1")) || File.Exists(Path.Combine(play.Save, "Level1Bag")));
        // Going Home keeps the save, so answering No on the start screen must leave the bag file
        // in place.
        play.Run("tap Window_Start/Root/BtnStart\nwait 4\nexpect Window_Chat\n" + Chat + "tap Level1/Clippers\nwait 1\n"
            + "tap Window_Bag/Root/BtnSetting\ntap Window_Setting/Root/BtnHome\nwait 3\nexpect level: \n"
            + "tap Window_Start/Root/BtnDelete\ntap Window_CW/Root/BtnNo\n");
        Assert.True(File.Exists(Path.Combine(play.Save, "Level1Bag")));
        // After Yes, the level starts over with its chat and an empty bag.
        play.Run("tap Window_Start/Root/BtnDelete\ntap Window_CW/Root/BtnYes\ntap Window_Start/Root/BtnStart\nwait 4\nexpect Window_Chat\nexpect! BagItem");
    }

    [Fact]
    public void LikeAndMoreGamesOpenTheirPagesAndHoldThePauseForTenSeconds()
    {
        // Right after a page opens, pausing shows no pause window; ten seconds later it does.
        Play play = new Play().Run("wait 6\ntap Window_Start/Root/BtnLike\ntap Window_Start/Root/BtnMoreGame\npause\nexpect! Window_Pause\nresume\nwait 10\npause\nexpect Window_Pause");
        Assert.Contains("OpenURL https://store.example/app/000000", play.Out.ToString());
        Assert.Contains("OpenURL https://store.example/developer/000000", play.Out.ToString());
    }

    [Fact]
    public void ConsoleShowsLogsClearsCollapsesClosesAndReopensOnError()
    {
        // The console joins its lines with " | ". Collapse merges the two identical page lines
        // into one, and Clear empties the list.
        Play play = new Play().Run("tap Window_Start/Root/BtnConsole\ntap Window_Start/Root/BtnLike\ntap Window_Start/Root/BtnLike\n"
            + "expect Console | Application.OpenURL https://store.example/app/000000 | Application.OpenURL https://store.example/app/000000 | Clear\n"
            + "tap gui:Collapse\nexpect Console | Application.OpenURL https://store.example/app/000000 | Clear\n"
            + "tap gui:Clear\nexpect Console | Clear\ntap gui:Close\nexpect! gui: Shot | Console");
        // The error is logged between Run calls, so it comes before the next Run's starting offset
        // and does not trip that Run's check for error output.
        Debug.LogError("broken");
        play.Run("wait 0.1\nexpect Console | broken");
    }

    [Fact]
    public void ShotSavesAPictureAndClearDeletesEverySave()
    {
        // The gui hides while the picture is taken and returns within 0.2 seconds.
        Play play = new Play().Run("tap gui:Shot\nexpect! gui: Shot\nwait 0.2\nexpect gui: Shot");
        Assert.Single(Directory.GetFiles(play.Save, "*.png"));
        play.Run("tap Window_Start/Root/BtnStart\nwait 4\n" + Chat + "tap Level1/Clippers\nwait 1\ntap Window_Bag/Root/BtnSetting\nslide SliderBGM 0.3\n"
            + "tap BtnShake\ntap BtnLanguage\ntap Window_Setting/Root/BtnHome\nwait 3\nexpect text Window_Start/Root/BtnStart/Text: タップでスタート");
        // The coin is set to 9 so the reset below shows that Clear restores the first-run value of
        // 1.
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, "9");
        // Back to a first run: language, volumes and shake as on a fresh save.
        play.Run("tap Window_Start/Root/BtnClear\nexpect sound GameManager: effect_uiclick once\nexpect text Window_Start/Root/BtnStart/Text: Tap to start\n"
            + "expect sound GameManager: bgm_game playing, volume 1");
        Assert.True(GameManager.m_IsShake);
        // Of the save files, only the global one is left, apart from the picture.
        Assert.Equal(new[] { "GameGlobal" }, Directory.GetFiles(play.Save).Where(f => !f.EndsWith(".png")).Select(Path.GetFileName));
        Assert.Equal("1", play.Global(AppConst.KeyCoin));
        Assert.Equal("", play.Global(AppConst.KeyLevelNow));
        // A new game starts with the chat and an empty bag.
        play.Run("tap Window_Start/Root/BtnStart\nwait 4\nexpect Window_Chat\nexpect! BagItem");
    }
}
