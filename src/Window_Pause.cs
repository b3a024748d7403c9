/*
 * Freezes game time while open by setting the time scale to zero; on close it restores the time
 * scale, unmutes sound and hides the banner.
 */
using UnityEngine;

public class Window_Pause : WindowBase
{
    public override void OnOpen()
    {
        base.OnOpen();
        Time.timeScale = 0f;
        AdManager.Instance.ShowBannerMed();
    }

    public override void OnClose()
    {
        base.OnClose();
        SoundManager.Instance.Mute(false);
        Time.timeScale = 1f;
        AdManager.Instance.HideBannerMed();
    }
}
