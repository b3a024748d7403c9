/*
 * Drives level 7. The egg step dims egg 0, and once the fuel step is also saved, the egg pulses,
 * fades out along with image 4, and reveals images 1 and 2 while image 3 becomes clickable.
 * SetL7Egg and SetL7Fuel each check the other flag, so either order works. Init jumps straight to
 * the matching end state, and closing chat 1604 grants a one-time coin.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Level7 : LevelBase
{
    public Image[] m_Eggs;
    public RectTransform m_KeyTrans;

    public override void Init(LevelName levelName)
    {
        if (LevelManager.Instance.GetOperation(StepName.SetL7Fuel).ToBool() &&
            LevelManager.Instance.GetOperation(StepName.SetL7Egg).ToBool())
        {
            // This is the reload path for both steps done; the egg step alone only restores the
            // 0.6 alpha.
            m_Eggs[1].color = m_Eggs[2].color = Color.white;
            m_Eggs[3].raycastTarget = true;
            m_Eggs[4].enabled = false;
        }
        else if (LevelManager.Instance.GetOperation(StepName.SetL7Egg).ToBool())
        {
            m_Eggs[0].color = new Color(1, 1, 1, 0.6f);
        }
        base.Init(levelName);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        Window_Chat.Chat("14");
    }

    public void Next()
    {
        if (!Window_Chat.Chat("15"))
            Success();
    }

    public void ChatClose3604()
    {
        Success();
    }

    public void ChatClose1604()
    {
        if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoinLevel6).ToBool())
            return;
        int coin = 1;
        coin += GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin).ToInt();
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, coin.ToString());
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoinLevel6, "1");
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowGetCoin(1);
        WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).RefreshCoin();
    }

    public void Pop7Belt()
    {
        // The key starts 100 units up and drops to y 4.61 in 0.5 s.
        m_KeyTrans.anchoredPosition = new Vector2(0, 100);
        m_KeyTrans.DOAnchorPosY(4.61f, 0.5f);
    }

    public void SetL7Egg()
    {
        m_Eggs[0].color = new Color(1, 1, 1, 0.6f);
        if (LevelManager.Instance.GetOperation(StepName.SetL7Fuel).ToBool())
        {
            // Two yoyo loops of 1 s take egg 0 from 0.6 to 0.8 alpha and back, then the 0.25 s
            // swap runs.
            m_Eggs[0].DOFade(0.8f, 1).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                m_Eggs[0].DOFade(0, 0.25f);
                m_Eggs[4].DOFade(0, 0.25f);
                m_Eggs[1].DOFade(1, 0.25f);
                m_Eggs[2].color = Color.white;
                m_Eggs[3].raycastTarget = true;
            });
        }
    }

    public void SetL7Fuel()
    {
        // Unlike SetL7Egg, this does not set egg 0's alpha first, so the pulse starts from
        // whatever alpha egg 0 already has.
        if (LevelManager.Instance.GetOperation(StepName.SetL7Egg).ToBool())
        {
            m_Eggs[0].DOFade(0.8f, 1).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                m_Eggs[0].DOFade(0, 0.25f);
                m_Eggs[4].DOFade(0, 0.25f);
                m_Eggs[1].DOFade(1, 0.25f);
                m_Eggs[2].color = Color.white;
                m_Eggs[3].raycastTarget = true;
            });
        }
    }
}
