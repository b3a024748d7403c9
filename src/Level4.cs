/*
 * Drives level 4: once the handle, disc and disc popup steps are all saved, the handle spins and
 * the key slides into reach, after which its trigger becomes clickable. Init restores that end
 * state directly on reload.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Level4 : LevelBase
{
    public Image m_KeyTrigger;
    public Image m_Key;
    public Image m_Key2;
    public RectTransform m_Handle;
    public PopBase m_PopPaint;

    public override void Init(LevelName levelName)
    {
        if (LevelManager.Instance.GetOperation(StepName.SetL4Handle).ToBool() && 
            LevelManager.Instance.GetOperation(StepName.SetL4Disc).ToBool() &&
            LevelManager.Instance.GetOperation(StepName.Pop4Disc).ToBool())
        {
            m_KeyTrigger.raycastTarget = true;
            m_Key.color = m_Key2.color = Color.white;
        }
        base.Init(levelName);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        Window_Chat.Chat("7");
    }

    public void Next()
    {
        if (!Window_Chat.Chat("8"))
            Success();
    }

    public void ChatClose3309()
    {
        Success();
    }

    public void SetL4Handle()
    {
        ChargeDisc();
    }

    public void SetL4Disc()
    {
        ChargeDisc();
    }

    public void Pop4Disc()
    {
        ChargeDisc();
    }

    void ChargeDisc()
    {
        // Each of the three step handlers calls this, so the last step completed starts the
        // animation.
        if (LevelManager.Instance.GetOperation(StepName.SetL4Handle).ToBool() &&
            LevelManager.Instance.GetOperation(StepName.SetL4Disc).ToBool() &&
            LevelManager.Instance.GetOperation(StepName.Pop4Disc).ToBool())
        {
            // Four 1 s linear turns run for 4 s. The key starts at (82.5, 19), waits 2 s and then
            // moves for 0.5 s, so its trigger accepts clicks only from 2.5 s on.
            m_Handle.DORotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetLoops(4).SetEase(Ease.Linear);
            m_Key.color = m_Key2.color = Color.white;
            m_Key.rectTransform.anchoredPosition = new Vector2(82.5f, 19f);
            m_Key.rectTransform.DOAnchorPos(new Vector2(9, 10),0.5f).SetDelay(2).OnComplete(()=> {
                m_KeyTrigger.raycastTarget = true;
            });
        }
    }

    public void Pop4Jigsaw()
    {
        // The current popup is closed before the paint popup opens, so only one is shown.
        LevelManager.Instance.ClosePopNow();
        m_PopPaint.Btn_OpenPop();
    }
}
