/*
 * Calls a native Android helper class to vibrate the phone and to share a screenshot with a title
 * and link.
 */
using UnityEngine;

public class MyUtility
{
    public static void Shake(int type)
    {
        // Does nothing while GameManager.m_IsShake is false.
        if (!GameManager.m_IsShake)
        {
            return;
        }
        using (AndroidJavaClass temp = new AndroidJavaClass("com.talletra.unitytool.UnityTool"))
        {
            temp.CallStatic("Shake");
        }
    }

    public static void Share(string title, string url)
    {
        ScreenCapture.CaptureScreenshot("ScreenShot.jpg");
        AdManager.Instance.m_ReadyPause = false;
        // m_ReadyPause stays false for ten seconds, then is set back.
        CoroutineManager.Instance.DelayTime(10f, () => AdManager.Instance.m_ReadyPause = true, AppConst.KeyCoADPause);
        CoroutineManager.Instance.DelayTime(0.1f, () =>
        {
            // The capture is written at the end of the frame, so the file path is passed on 0.1
            // seconds later.
            string path = Application.persistentDataPath + "/ScreenShot.jpg";
            using (AndroidJavaClass temp = new AndroidJavaClass("com.talletra.unitytool.UnityTool"))
            {
                temp.CallStatic("Share", title, url, path);
            }
        });
    }
}
