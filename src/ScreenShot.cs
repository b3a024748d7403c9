/*
 * Debug button that saves a PNG of the screen, named by time-of-day ticks.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenShot : MonoBehaviour
{
    private void OnGUI()
    {
        if (GUILayout.Button("Shot"))
        {
            // Disabling stops OnGUI, so the button is absent from next frame's capture; it returns
            // after 0.1 seconds.
            enabled = false;
            CoroutineManager.Instance.DelayFrame(() =>
            {
                ScreenCapture.CaptureScreenshot(System.DateTime.Now.TimeOfDay.Ticks + ".png");
            });
            CoroutineManager.Instance.DelayTime(0.1f, () => enabled = true);
        }
    }
}
