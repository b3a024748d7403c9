/*
 * Runs the level 10 puzzle as three gated chains kept in the saved operation flags. Wire plus
 * energy block lights the first serial and makes the second clickable; both consoles plus the
 * serial enable the door lock trigger; the door lock plus the screwdriver enable the success
 * trigger. Each step handler reruns its chain's check, so the steps may finish in any order. Init
 * restores positions and triggers from the saved flags before base.Init, and the remote's OpenGate
 * calls OpenL10Gate on the current level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Level10 : LevelBase
{
    public Image[] m_Serials;
    public Image m_DoorLockTrigger;
    public Image m_SuccessTrigger;
    public RectTransform[] m_GearTrans;
    public RectTransform m_ConsoloTrans;
    public RectTransform m_CarTrans;
    public RectTransform m_DoorTrans;

    public override void Init(LevelName levelName)
    {
        // When the level is reloaded after these steps, this snaps to the end state without
        // tweens.
        if (LevelManager.Instance.GetOperation(StepName.SetL10Wheel).ToBool())
            m_CarTrans.anchoredPosition = new Vector2(165, -14);
        if (LevelManager.Instance.GetOperation(StepName.OpenL10Gate).ToBool())
        {
            m_GearTrans[0].GetComponent<Image>().enabled = false;
            m_GearTrans[1].GetComponent<Image>().enabled = false;
            m_ConsoloTrans.anchoredPosition = new Vector2(0, -21);
        }

        // All three checks run here so that triggers unlocked in an earlier session work again.
        ChargeEnergyBlock();
        ChargeDoorLock();
        ChargeOpenDoor();
        base.Init(levelName);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        // The success trigger is reset to its start spot on every open, because ChatClose3906
        // moves it away; the door is placed open at x -64 only if the lock step is saved.
        m_SuccessTrigger.rectTransform.anchoredPosition = new Vector2(-1, -35);
        if (LevelManager.Instance.GetOperation(StepName.Pop10DoorLock).ToBool())
            m_DoorTrans.anchoredPosition = new Vector2(-64, 0);
        else
            m_DoorTrans.anchoredPosition = new Vector2(-1, 0);
        Window_Chat.Chat("20");
    }

    public void ChatClose3906()
    {
        // Blocks input for a two-second sequence: the door slides shut for 1 s, then after a 1 s
        // delay the trigger rises for 1 s. After that, input is restored, the level closes and the
        // finish window opens.
        UIRoot.Instance.m_TransitionBG.raycastTarget = true;
        m_DoorTrans.DOAnchorPosX(-1,1);
        m_SuccessTrigger.rectTransform.DOAnchorPosY(325, 1).SetDelay(1).OnComplete(()=> {
            UIRoot.Instance.m_TransitionBG.raycastTarget = false;
            LevelManager.Instance.CloseLevel(this);
            WindowManager.Instance.CloseWindow(WindowName.Window_Bag);
            WindowManager.Instance.OpenWindow<Window_Finish>(WindowName.Window_Finish);
        });
    }

    public void Finish()
    {
        Window_Chat.Chat("21", true);
    }

    public void SetL10Wheel()
    {
        m_CarTrans.DOAnchorPos(new Vector2(165, -14), 1);
    }

    public void SetL10Wire()
    {
        ChargeEnergyBlock();
    }

    public void SetL10EnergyBlock()
    {
        ChargeEnergyBlock();
    }

    void ChargeEnergyBlock()
    {
        if (LevelManager.Instance.GetOperation(StepName.SetL10Wire).ToBool() &&
            LevelManager.Instance.GetOperation(StepName.SetL10EnergyBlock).ToBool())
        {
            m_Serials[0].color = Color.white;
            m_Serials[1].raycastTarget = true;
        }
    }

    public void OpenL10Gate()
    {
        m_GearTrans[0].DOAnchorPosX(-160, 1);
        m_GearTrans[1].DOAnchorPosX(160, 1);
        m_ConsoloTrans.DOAnchorPosY(-21, 0.5f);
    }

    public void Pop10Consolo1()
    {
        ChargeDoorLock();
    }

    public void Pop10Serial()
    {
        ChargeDoorLock();
    }

    public void Pop10Consolo3()
    {
        ChargeDoorLock();
    }

    void ChargeDoorLock()
    {
        if (LevelManager.Instance.GetOperation(StepName.Pop10Consolo1).ToBool() &&
            LevelManager.Instance.GetOperation(StepName.Pop10Serial).ToBool() &&
            LevelManager.Instance.GetOperation(StepName.Pop10Consolo3).ToBool())
            m_DoorLockTrigger.raycastTarget = true;
    }

    public void Pop10DoorLock()
    {
        m_DoorTrans.DOAnchorPosX(-64, 1);
        ChargeOpenDoor();
    }

    public void SetL10ScrewDriver()
    {
        ChargeOpenDoor();
    }

    void ChargeOpenDoor()
    {
        if (LevelManager.Instance.GetOperation(StepName.Pop10DoorLock).ToBool() &&
            LevelManager.Instance.GetOperation(StepName.SetL10ScrewDriver).ToBool())
            m_SuccessTrigger.raycastTarget = true;
    }

}
