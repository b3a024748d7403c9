/*
 * Holds fixed strings and numbers shared across the game: keys for values saved in the GameGlobal
 * data file, keys that name timers in CoroutineManager, and ad placement and unit IDs for the
 * Unity Ads, AdMob and ByteDance integrations. Every member is static readonly, so callers read
 * them without an instance.
 */
using UnityEngine;
public class AppConst : MonoBehaviour
{
	/// <summary>
	/// These two values are timer keys, not saved data: IAPManager starts delayed callbacks under
	/// them and later removes them by the same key to cancel a pending purchase timeout or a
	/// pending ad-pause reset.
	/// </summary>
	public static readonly string KeyCoPurchase = "PurchaseTimer";
    public static readonly string KeyCoADPause = "ADPauseTimer";
    /// <summary>
    /// Each Key value is a lookup key in saved data, so changing its text means values already
    /// saved under the old text are no longer found; the stored text must stay exactly as written.
    /// </summary>
    public static readonly string KeyShake = "Shake";
    public static readonly string KeySoundBGM = "SoundBGM";
    public static readonly string KeySoundEffect= "SoundEffect";
    public static readonly string KeyLanguage = "Language";
    public static readonly string KeyChatSpeed = "ChatSpeed";
    public static readonly string KeyLevelNow = "LevelNow";
    public static readonly string KeyLevelMax = "LevelMax";
    public static readonly string KeyCoin = "CoinNum";
    public static readonly string KeyTimePurchaseFinish = "TimePutchaseFinish";
    public static readonly string KeyTimePurchased = "TimePurchased";
    public static readonly string KeyFirsetPurchased = "FirstPurchased";
    public static readonly string KeyAppraise = "Appraise";
    public static readonly string KeyCoinLevel3 = "KeyCoinLevel3";
    public static readonly string KeyCoinLevel5 = "KeyCoinLevel5";
    public static readonly string KeyCoinLevel6 = "KeyCoinLevel6";
    public static readonly string KeyOxTime = "KeyOxTime";

    /// <summary>
    /// Name of the saved-data file that holds the global keys above; GameDataManager reads and
    /// writes it by this name.
    /// </summary>
    public static readonly string GameGlobalFile = "GameGlobal";
    public static readonly float ResultTitleTime = 2;
    public static readonly float InterCD = 120;
    public static readonly string DelayShowInterKey = "DelayShowInter";

    //unity
    public static readonly string UnityRewardPlaceId = "rewardedVideo";
    public static readonly string UnityInterPlaceId = "video";
    public static readonly string UnityBanner = "banner";

    //Other
    public static readonly string LikeUrl = "https://store.example/app/000000";
    public static readonly string MoreGameUrl = "https://store.example/developer/000000";
    public static readonly string UnityAdId = "UNITY_ADS_GAME_ID";

    //admob
    public static readonly string AdMobID = "ADMOB_APP_ID";
    public static readonly string BannerMedID = "ADMOB_BANNER_MED_UNIT_ID";
    public static readonly string BannerDownID = "ADMOB_BANNER_DOWN_UNIT_ID";
    public static readonly string InterID = "ADMOB_INTERSTITIAL_UNIT_ID";
    public static readonly string MobRewardID = "ADMOB_REWARDED_UNIT_ID";

    //byteadance
    public static readonly string ByteDanceAppID = "BYTEDANCE_APP_ID";
    public static readonly string ByteDanceAppName = "关不住先生_android";
    public static readonly string ByteDanceDownID = "BYTEDANCE_BANNER_DOWN_ID";
    public static readonly string ByteDanceMedID = "BYTEDANCE_BANNER_MED_ID";
    public static readonly string ByteDanceRewardVideoID = "BYTEDANCE_REWARD_VIDEO_ID";
    public static readonly string ByteDanceInterID = "BYTEDANCE_INTERSTITIAL_ID";
}
