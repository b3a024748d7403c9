/*
 * Reaches the settings, store, hint and pause windows by script, then checks stored globals, the
 * output log and Time.timeScale. For store answers, IAPManager is called directly between runs, so
 * results show up on the next Run. Coins start at the first run's value of 1 unless a test writes
 * a new amount into the store.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Settings, store, hints and pause, through the windows as the player reaches them.
public class WindowTests
{
    /// <summary>
    /// This starts the game and taps through the six chat lines, so level 1 takes input.
    /// </summary>
    const string ToLevel1 = "tap Window_Start/Root/BtnStart\nwait 4\ntap Window_Chat\ntap Window_Chat\ntap Window_Chat\ntap Window_Chat\ntap Window_Chat\ntap Window_Chat\n";

    [Fact]
    public void SettingsSaveVolumesOnReleaseShakeAndCycleTheLanguage()
    {
        // Settings opened from the start screen have no Home button. A slider set to 0.44 plays
        // and stores 0.4.
        Play play = new Play().Run("tap Window_Start/Root/BtnSetting\nexpect! BtnHome\nslide SliderBGM 0.44\nslide SliderEffect 0\n"
            + "expect sound GameManager: bgm_game playing, volume 0.4\ntap BtnShake\nexpect image Window_Setting/Root/BtnShake: ShakeOff\n"
            + "tap BtnLanguage\nexpect text Window_Setting/Root/Title: 設定\nexpect text Window_Setting/Root/BtnLanguage/Text: 言語：日本語");
        Assert.Equal("0.4", play.Global(AppConst.KeySoundBGM));
        Assert.Equal("0", play.Global(AppConst.KeySoundEffect));
        // Turning shake off stores "1"; turning it back on stores an empty string.
        Assert.Equal("1", play.Global(AppConst.KeyShake));
        // With the first tap above, seven taps in all leave the stored language at 2.
        play.Run("tap BtnLanguage\ntap BtnLanguage\ntap BtnLanguage\ntap BtnLanguage\ntap BtnLanguage\nexpect text Window_Setting/Root/Title: 设置\ntap BtnLanguage\n"
            + "tap BtnShake\nexpect image Window_Setting/Root/BtnShake: ShakeOn");
        Assert.Equal("2", play.Global(AppConst.KeyLanguage));
        Assert.Equal("", play.Global(AppConst.KeyShake));
        // On a relaunch the stored music volume is applied.
        new Play(play.Save).Run("expect sound GameManager: bgm_game playing, volume 0.4");
    }

    [Fact]
    public void SettingsInGameGoHomeOrToTheStoreOrShareAndClosingShowsAnInterstitial()
    {
        // After wait 10, closing the settings brings up the pause window. Earlier, Share closes
        // the settings and shows nothing more.
        Play play = new Play().Run(ToLevel1 + "tap Window_Bag/Root/BtnSetting\ntap Window_Setting/Root/BtnStore\nexpect windows: Window_Bag, Window_Store\n"
            + "tap Window_Store/Root/BtnClose\ntap Window_Bag/Root/BtnSetting\ntap Window_Setting/Root/BtnShare\nwait 0.2\nexpect windows: Window_Bag\n"
            + "wait 10\ntap Window_Bag/Root/BtnSetting\ntap Window_Setting/Root/BtnClose\nwait 0.2\nexpect windows: Window_Bag, Window_Pause\n"
            + "tap Window_Pause/Root/BtnClose\nexpect touch Level1/Clippers\n"
            + "tap Window_Bag/Root/BtnSetting\ntap Window_Setting/Root/BtnHome\nwait 3\nexpect windows: Window_Start\nexpect level: \n");
        // The share carries the game's title, its store page and a screenshot path inside the save
        // folder.
        Assert.Contains("Share(Mr.Unchain - EscapeTheDeepSea, https://store.example/app/000000, " + play.Save + "/ScreenShot.jpg)", play.Out.ToString());
        // Closing the pause window has set the time scale back to 1.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void StoreCountsDownTheOfferDeclinesPurchasesAfterTwentySecondsAndCreditsPaidOnes()
    {
        // With no answer, the purchase fails between 19 and 20.5 seconds after the tap, and the
        // loading sign goes.
        Play play = new Play().Run("tap Window_Start/Root/BtnStore\nexpect text Window_Store/Root/Coin: 1\nexpect text Window_Store/Root/Item4/Num: 180 coins\n"
            + "expect text Window_Store/Root/Item2/Time: 23:59:5\ntap Item1\nexpect image UIRoot/LoadingSign\nwait 19\nexpect! Purchase failed\n"
            + "wait 1.5\nexpect text Window_CW/Root/Content: Purchase failed\nexpect! LoadingSign\ntap Window_CW/Root/BtnYes\nwait 10");
        // A failed purchase credits nothing.
        Assert.Equal("1", play.Global(AppConst.KeyCoin));
        // These calls act as two paid purchases. Coins go from 1 to 121, so 120 are credited in
        // all, and the message shows the later purchase's 80.
        IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(new Product("mrunchain1_1")));
        IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(new Product("mrunchain1_3")));
        // After these purchases Item0 and Item2 are hidden. Watching the ad adds one coin (121 to
        // 122) and also raises the pause window.
        play.Run("wait 0.2\nexpect text Window_CW/Root/Content: You got 80 coins\nexpect text Window_Store/Root/Coin: 121\nexpect! Item0\nexpect! Item2\ntap Window_CW/Root/BtnYes\n"
            + "tap BtnAD\nexpect text Window_CW/Root/Content: Watch an ad for 1 coin?\ntap Window_CW/Root/BtnYes\nwait 0.2\nexpect text Window_Store/Root/Coin: 122\n"
            + "expect windows: Window_Start, Window_Store, Window_Pause, Window_CW\ntap Window_CW/Root/BtnYes\nexpect! Window_CW\ntap Window_Pause/Root/BtnClose\nexpect! Window_Pause");
        Assert.Equal("1", play.Global(AppConst.KeyFirsetPurchased));
        Assert.Equal("1", play.Global(AppConst.KeyTimePurchased));
        // A restore that answers takes the loading sign down, and its timer ends with it.
        IAPManager.Instance.RestoreTransaction();
        // Waiting 21 seconds outlasts the 20-second failure shown above.
        play.Run("expect image UIRoot/LoadingSign\nwait 0.2\nexpect TopText: Failed\nexpect! LoadingSign\nwait 21\nexpect! Purchase failed");
    }

    [Fact]
    public void StoreHidesAnExpiredOffer()
    {
        Play play = new Play();
        // An end time one second in the past hides the timed offer, Item2, and leaves Item1.
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyTimePurchaseFinish, (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1).ToString());
        play.Run("tap Window_Start/Root/BtnStore\nexpect Item1\nexpect! Item2");
    }

    [Fact]
    public void HelpBuysTheStepsHintMovesBetweenHintsAndSendsThePoorToTheStore()
    {
        // The one first-run coin pays for the first hint (X0), and it is stored under Level0Tip0.
        // The next hint then finds no coins and leads on to the store.
        Play play = new Play().Run(ToLevel1 + "tap Window_Bag/Root/BtnHelp\nexpect text Window_CW/Root/Content: Spend 1 coins on a hint?\ntap Window_CW/Root/BtnYes\n"
            + "expect image Window_Tip/Root/Scroll/Content/Pic: Level0Tip0\nexpect text Window_Bag/Root/Coin: X0\nexpect! Window_Tip/Root/BtnPrev\n"
            + "tap Window_Tip/Root/BtnNext\ntap Window_CW/Root/BtnYes\nexpect text Window_CW/Root/Content: Not enough coins\ntap Window_CW/Root/BtnYes\nexpect windows: Window_Bag, Window_Store");
        Assert.Equal("1", play.Global("Level0Tip0"));
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, "5");
        // The bought hint reopens without charge. After the rope is cut, Next offers Level0Tip2
        // for 1 coin, taking the 5 coins to 4.
        play.Run("tap Window_Store/Root/BtnClose\ntap Level1/Clippers\ntap BagItem\ntap Level1/Rope1\ntap Window_Bag/Root/BtnHelp\nexpect Pic: Level0Tip0\n"
            + "tap Window_Tip/Root/BtnNext\nexpect text Window_CW/Root/Content: Spend 1 coins\ntap Window_CW/Root/BtnYes\nexpect Pic: Level0Tip2\ntap Window_Tip/Root/BtnPrev\nexpect Pic: Level0Tip0");
        Assert.Equal("4", play.Global(AppConst.KeyCoin));
    }

    [Fact]
    public void GoingToTheBackgroundPausesWithABannerAndComingBackUnmutes()
    {
        // A pause just after start shows nothing. After wait 5 the pause window shows and mutes,
        // and closing it unmutes.
        Play play = new Play().Run("pause\nexpect! Window_Pause\nresume\nwait 5\npause\nexpect text Window_Pause/Root/Title: Paused\n"
            + "expect touch Window_Pause/Root/BtnClose\nexpect muted\ntap Window_Pause/Root/BtnClose\nexpect! muted\nexpect! Window_Pause");
        Assert.Equal(1, Time.timeScale);
        // A pause followed straight by a resume leaves the sound on but shows the pause window,
        // and time stays stopped until it closes.
        play.Run("pause\nresume\nexpect! muted\nexpect Window_Pause");
        Assert.Equal(0, Time.timeScale);
    }
}
