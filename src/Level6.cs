/*
 * Drives level 6. The middle screens show how many of the tube and gear steps are saved, the fan
 * spins until the third wrench step stops it, the desk handle raises the desk, and the rocker step
 * opens a green lock. Init rebuilds the screens, fan and desk from saved flags, and closing chat
 * 1505 gives a one-time coin stored in the global game file.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Level6 : LevelBase
{
    public Image[] m_MidScreens;
    public Image[] m_SideScreens;
    public RectTransform[] m_DeskTrans;
    public RectTransform m_FanTrans;
    public LockBase m_GreenLock;

    public override void Init(LevelName levelName)
    {
        // Raises the desk part to y 195 when the handle step was saved earlier.
        if (LevelManager.Instance.GetOperation(StepName.SetL6DeskHandle).ToBool())
            m_DeskTrans[1].anchoredPosition = new Vector2(m_DeskTrans[1].anchoredPosition.x, 195);

        // Both steps done lights screen 1, exactly one done lights screen 0, and neither leaves
        // both screens dark.
        if (LevelManager.Instance.GetOperation(StepName.Pop6Tube).ToBool() &&
            LevelManager.Instance.GetOperation(StepName.Pop6Gear).ToBool())
        {
            m_MidScreens[1].color = Color.white;
            m_MidScreens[1].raycastTarget = true;
        }
        else if (LevelManager.Instance.GetOperation(StepName.Pop6Tube).ToBool() ||
            LevelManager.Instance.GetOperation(StepName.Pop6Gear).ToBool()) 
        {
            m_MidScreens[0].color = Color.white;
            m_MidScreens[0].raycastTarget = true;
        }

        if (!LevelManager.Instance.GetOperation(StepName.SetL6Wrench3).ToBool())
            m_FanTrans.DORotate(new Vector3(0, 0, 360), 0.1f,RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);

        base.Init(levelName);
    }


    public override void OnOpen()
    {
        base.OnOpen();
        Window_Chat.Chat("12");
    }

    public void Next()
    {
        if (!Window_Chat.Chat("13"))
            Success();
    }

    public void ChatClose3504()
    {
        Success();
    }

    public void ChatClose1505()
    {
        // The same one-time reward as level 3, keyed on KeyCoinLevel5.
        if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoinLevel5).ToBool())
            return;
        int coin = 1;
        coin += GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin).ToInt();
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, coin.ToString());
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoinLevel5, "1");
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowGetCoin(1);
        WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).RefreshCoin();
    }

    public void SetL6DeskHandle()
    {
        m_DeskTrans[0].DORotate(new Vector3(0, 0, -360), 0.5f, RotateMode.FastBeyond360).SetLoops(4).SetEase(Ease.Linear);
        m_DeskTrans[1].DOAnchorPosY(200, 1.5f).SetDelay(0.5f);
    }

    public void Pop6Rocker()
    {
        m_GreenLock.LockOpen();
    }

    public void Pop6Gear()
    {
        // With 9 yoyo loops of 0.25 s, the screen blinks for 2.25 s and, because the count is odd,
        // ends fully opaque. When the tube step is already done, clicks move from screen 0 to
        // screen 1.
        if (LevelManager.Instance.GetOperation(StepName.Pop6Tube).ToBool())
        {
            m_MidScreens[1].DOFade(1, 0.25f).SetLoops(9, LoopType.Yoyo);
            m_MidScreens[0].raycastTarget = false;
            m_MidScreens[1].raycastTarget = true;
        }
        else
        {
            m_MidScreens[0].DOFade(1, 0.25f).SetLoops(9, LoopType.Yoyo);
            m_MidScreens[0].raycastTarget = true;
        }
    }

    public void Pop6Tube()
    {
        if (LevelManager.Instance.GetOperation(StepName.Pop6Gear).ToBool())
        {
            m_MidScreens[1].DOFade(1, 0.25f).SetLoops(9, LoopType.Yoyo);
            m_MidScreens[0].raycastTarget = false;
            m_MidScreens[1].raycastTarget = true;
        }
        else
        {
            m_MidScreens[0].DOFade(1, 0.25f).SetLoops(9, LoopType.Yoyo);
            m_MidScreens[0].raycastTarget = true;
        }
    }

    public void SetL6Wrench3()
    {
        // Killing the tween first keeps it from overwriting the reset rotation.
        m_FanTrans.DOKill();
        m_FanTrans.localRotation = Quaternion.identity;
    }

    public void Pop6Fuel()
    {
        // Four yoyo loops of 0.5 s blink both side screens for 2 s and return them to their
        // starting alpha.
        m_SideScreens[0].DOFade(0, 0.5f).SetLoops(4, LoopType.Yoyo);
        m_SideScreens[1].DOFade(0, 0.5f).SetLoops(4, LoopType.Yoyo);
    }

    public  void OpenL6Door()
    {
        LevelManager.Instance.ClosePopNow();
    }

}
