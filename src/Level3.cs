/*
 * Drives level 3's chats and awards a one-time coin after chat 1207, guarded by a saved flag in
 * the global game file.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Level3 : LevelBase
{
    public override void OnOpen()
    {
        base.OnOpen();
        Window_Chat.Chat("5");
    }

    public void Next()
    {
        if (!Window_Chat.Chat("6"))
            Success();
    }

    public void ChatClose3204()
    {
        Success();
    }

    public void ChatClose1206()
    {
        // The original color is kept so it can be restored after the flash.
        Color color = UIRoot.Instance.m_LoadingBG.color;
        UIRoot.Instance.m_LoadingBG.color = Color.clear;
        UIRoot.Instance.m_LoadingBG.enabled = true;
        // A yoyo with 2 loops fades the cleared background in over 1 s and back out over 1 s, then
        // chat 1207 starts.
        UIRoot.Instance.m_LoadingBG.DOFade(1, 1).SetLoops(2, LoopType.Yoyo).OnComplete(() => {
            UIRoot.Instance.m_LoadingBG.color = color;
            UIRoot.Instance.m_LoadingBG.enabled = false;
            Window_Chat.SingleChat("1207");
        });
    }

    public void ChatClose1207()
    {
        // The level flag makes the reward happen only once: a stored count of 4 becomes 5, and
        // later calls return early.
        if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoinLevel3).ToBool())
            return;
        int coin = 1;
        coin += GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin).ToInt();
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, coin.ToString());
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoinLevel3, "1");
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowGetCoin(1);
        WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).RefreshCoin();
    }
}
