/*
 * Forwards ad loading and display requests from static C# methods to Java methods on the current
 * Android activity, through one shared AndroidJavaObject. Init must run first: it sets the CN
 * flag, which is true only when the system language is Simplified Chinese, and until then every
 * call returns at once, with the Show methods reporting false.
 */
using UnityEngine;
using UnityEngine.UI;

public class ByteDanceManager
{
  /// <summary>
  /// False until Init runs, so calls made before Init do nothing.
  /// </summary>
  static bool CN;
  /// <summary>
  /// Resolved when the class is first used, so it needs an Android player with a current activity.
  /// </summary>
  static AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");


  #region Init
  public static void Init(string appId)
  {
    CN = Application.systemLanguage == SystemLanguage.ChineseSimplified;
    if (!CN) return;
    jo.Call("Init", new object[] { appId });
  }

  public static void LoadSplash(string codeId)
  {
    if (!CN) return;
    jo.Call("LoadSplash", new object[] { codeId });
  }

  public static void LoadBanner(string codeId, int width, int height, int horizontal, int vertical)
  {
    if (!CN) return;
    jo.Call("LoadBanner", new object[] { codeId, width, height, horizontal, vertical });
  }

  public static void LoadInterVideo(string codeId, int orientation)
  {
    if (!CN) return;
    // The Java method name differs from the C# one: interstitials go to LoadInteractionAd.
    jo.Call("LoadInteractionAd", new object[] { codeId, orientation });
  }

  public static void LoadRewardVideo(string codeId, int orientation)
  {
    if (!CN) return;
    jo.Call("LoadRewardVideoAd", new object[] { codeId, orientation });
  }
  #endregion

  #region ShowAd
  /// <summary> 展示banner广告</summary>
  /// <param name="codeId">广告id</param>
  public static bool ShowBanner(string codeId)
  {
    if (!CN) return false;
    // Returns the bool the Java side reports.
    return jo.Call<bool>("ShowBanner", new object[] { codeId });
  }

  public static void HideBanner(string codeId)
  {
    if (!CN) return;
    jo.Call("HideBanner", new object[] { codeId });
  }

  /// <summary> 展示激励视频</summary>
  /// <param name="codeId">广告id</param>
  public static bool ShowReward(string codeId)
  {
    if (!CN) return false;
    return jo.Call<bool>("ShowRewardVideo", new object[] { codeId });
  }

  /// <summary> 展示插屏视频</summary>
  /// <param name="codeId">广告id</param>
  public static bool ShowInter(string codeId)
  {
    if (!CN) return false;
    return jo.Call<bool>("ShowInterVideo", new object[] { codeId });
  }

  public static void HideSplash(string codeId)
  {
    if (!CN) return;
    // The bool result from Java is read but discarded.
    jo.Call<bool>("HideSplash", new object[] { codeId });
  }
  #endregion
}
