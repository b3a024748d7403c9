/*
 * Drives the ending mini-game directly by opening Window_Finish and running one frame, without
 * playing level 10 first. The winning test reads the meter pointer's angle each frame and turns it
 * into a position along the swing. It then presses for a single frame when the next position is
 * predicted to land just inside the green zone, and afterwards follows the photo, share and store
 * steps. The oxygen test checks the time-out dialog, the longer saved time after a retry, and the
 * way back to the start window.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The ending mini-game, opened as level 10's last chat opens it.
public class FinishTests
{
    static Play OpenFinish(Play play)
    {
        WindowManager.Instance.OpenWindow<Window_Finish>(WindowName.Window_Finish);
        // Advances one frame after opening, before any test reads the window's objects.
        play.Start.Run(Start.FrameTime);
        return play;
    }

    // Where the meter's pointer is along its swing, 0..559, read from its angle as a player sees it.
    static float PointerPos()
    {
        float z = Start.Find("Meter/Pointer").transform.eulerAngles.z;
        // Angles above 180 are made signed, so the swing runs from +70 degrees (position 0) to -70
        // degrees (position 559): z 0 gives 279.5, and z 290 (that is, -70) gives 559.
        return (70 - (z > 180 ? z - 360 : z)) / 140 * 559;
    }

    static Vector2 Size(string name) => Start.Find("Meter/" + name).GetComponent<RectTransform>().sizeDelta;

    [Fact]
    public void TimedPressesInTheGreenWinTheGame()
    {
        Play play = OpenFinish(new Play());
        play.Run("tilt 1 1\nexpect image Window_Finish/Root/Main/Target: Diver at 545,1000.5");
        // The timing bar's left halves mirror the right ones, which the game sizes.
        Assert.Equal(Size("Yellow0"), Size("Yellow1"));
        Assert.Equal(Size("Green0"), Size("Green1"));
        bool pressed = false, sawPerfect = false;
        float last = PointerPos();
        // Runs at most 1800 frames and stops as soon as the Final0 image is enabled.
        for (int frame = 0; frame < 30 * 60 && !Start.Find("Root/Final0").GetComponent<UnityEngine.UI.Image>().enabled; frame++)
        {
            // next extrapolates one frame ahead at the current speed: last 100 and now 120 give
            // next 140.
            float now = PointerPos(), next = now + (now - last);
            float green = Start.Find("Meter/Green0").GetComponent<RectTransform>().anchoredPosition.x;
            // Presses only if the pointer was not pressed in the previous frame, and only when
            // next falls 5 to 45 past the green bar's left x. Frames where the pointer moved 100
            // or more are skipped, so a large jump gives no prediction.
            bool press = !pressed && next > green + 5 && next < green + 45 && Mathf.Abs(now - last) < 100;
            // The pointer stays at one screen point and is held down only on press frames, so each
            // press lasts exactly one frame.
            Host.Pointer(new Vector2(540, 960), press);
            pressed = press;
            last = now;
            Host.Frame(Start.FrameTime);
            // Remembers whether any frame showed the Perfect text, even if a later frame replaced
            // it.
            sawPerfect |= play.Look().Contains("text Window_Finish/Root/Meter/Text: Perfect! X");
        }
        Assert.True(sawPerfect);
        play.Run("wait 4\nexpect image Window_Finish/Root/Final0: Final0\ntap Root/Final0\nwait 0.5");
        Assert.True(File.Exists(Path.Combine(play.Save, "ScreenShot.jpg")));
        Assert.Contains("Share", play.Out.ToString());
        play.Run("tap Root/Final0\nexpect text Window_Finish/Root/FinalText: Thanks for playing!\nwait 4\nexpect windows: Window_Start");
        Assert.Contains("OpenURL https://store.example/developer/000000", play.Out.ToString());
        Assert.Equal("10", play.Global(AppConst.KeyLevelMax));
    }

    [Fact]
    public void OxygenOutEndsTheGameAndRetryGivesTenSecondsMore()
    {
        Play play = OpenFinish(new Play());
        play.Run("wait 62\nexpect! Out of oxygen\nwait 10\nexpect text Window_CW/Root/Content: Out of oxygen! Try again?");
        Assert.Equal("80", play.Global(AppConst.KeyOxTime));
        // After Yes, the timer runs from the stored 80: no time-out at 75 seconds, but the dialog
        // is back 10 seconds later.
        play.Run("tap Window_CW/Root/BtnYes\nwait 75\nexpect! Out of oxygen\nwait 10\nexpect Out of oxygen");
        // No closes the finish window, and the start window that returns still responds to its
        // settings button.
        play.Run("tap Window_CW/Root/BtnNo\nwait 3\nexpect! Window_Finish\ntap Window_Start/Root/BtnSetting\nexpect windows: Window_Start, Window_Setting");
    }
}
