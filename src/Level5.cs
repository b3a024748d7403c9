/*
 * Drives level 5 from saved operation flags. Circle plus stick hide the three suitcase images,
 * screw plus the handle pickup remove the screw item, and gear plus handle open the doors and
 * enable the success trigger. In each pair, both handlers check the other flag, so either order
 * works. Init restores the hidden suitcases and open doors without animation, and the faucet and
 * chat 3406 swap the two barrel images.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Level5 : LevelBase
{
    public Image[] m_Suitcases;
    public Image[] m_Barrels;
    public Image m_SuccessTrigger;
    public RectTransform m_HandleTrans;
    public RectTransform[] m_DoorTrans;

    public override void Init(LevelName levelName)
    {
        if (LevelManager.Instance.GetOperation(StepName.SetL5Circle).ToBool() && LevelManager.Instance.GetOperation(StepName.SetL5Stick).ToBool())
            m_Suitcases[2].enabled = m_Suitcases[1].enabled = m_Suitcases[0].enabled = false;

        // The doors are pushed to their final x of ±120 and keep their y, matching where
        // OpenDoor's tweens end.
        if (LevelManager.Instance.GetOperation(StepName.SetL5Gear).ToBool() && LevelManager.Instance.GetOperation(StepName.SetL5Handle).ToBool())
        {
            m_DoorTrans[0].anchoredPosition = new Vector2(-120, m_DoorTrans[0].anchoredPosition.y);
            m_DoorTrans[1].anchoredPosition = new Vector2(120, m_DoorTrans[1].anchoredPosition.y);
            m_SuccessTrigger.raycastTarget = true;
        }
        base.Init(levelName);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        Window_Chat.Chat("9");
    }

    public void SetL5Faucet()
    {
        m_Barrels[0].color = Color.white;
        m_Barrels[1].color = Color.clear;
        Window_Chat.Chat("10");
    }

    public void Next()
    {
        if (!Window_Chat.Chat("11"))
            Success();
    }

    /// <summary>
    /// Shows the second barrel and shakes the whole level for 0.5 s, then resets the scale to one
    /// so the shake leaves no leftover size.
    /// </summary>
    public void ChatStart3406()
    {
        m_Barrels[0].color = Color.clear;
        m_Barrels[1].color = Color.white;
        transform.GetComponent<RectTransform>().DOShakeScale(0.5f, 0.05f).OnComplete(()=> {
            transform.GetComponent<RectTransform>().localScale = Vector3.one;
        });
    }

    public void ChatClose3409()
    {
        Success();
    }

    public void SetL5Circle()
    {
        if (LevelManager.Instance.GetOperation(StepName.SetL5Stick).ToBool())
            m_Suitcases[2].enabled = m_Suitcases[1].enabled = m_Suitcases[0].enabled = false;
    }

    public void SetL5Stick()
    {
        if (LevelManager.Instance.GetOperation(StepName.SetL5Circle).ToBool())
            m_Suitcases[2].enabled = m_Suitcases[1].enabled = m_Suitcases[0].enabled = false;
    }

    public void SetL5Screw()
    {
        if (LevelManager.Instance.GetOperation(StepName.GetL5Handle).ToBool())
            WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).DeleteItem(ItemName.L5Screw);
    }

    public void GetL5Handle()
    {
        if (LevelManager.Instance.GetOperation(StepName.SetL5Screw).ToBool())
            WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).DeleteItem(ItemName.L5Screw);
    }

    public void SetL5Gear()
    {
        // Only the gear path closes the popup first; SetL5Handle opens the door without closing
        // it.
        if (LevelManager.Instance.GetOperation(StepName.SetL5Handle).ToBool())
        {
            LevelManager.Instance.ClosePopNow();
            OpenDoor();
        }
    }

    public void SetL5Handle()
    {
        if (LevelManager.Instance.GetOperation(StepName.SetL5Gear).ToBool())
            OpenDoor();
    }

    public void Pop5FishTank()
    {
        // DeleteItem is called four times for the same cup item.
        Window_Bag window_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        window_Bag.DeleteItem(ItemName.L5Cup);
        window_Bag.DeleteItem(ItemName.L5Cup);
        window_Bag.DeleteItem(ItemName.L5Cup);
        window_Bag.DeleteItem(ItemName.L5Cup);
    }

    void OpenDoor()
    {
        // The handle turns four 0.5 s laps, 2 s in all, while the doors start after 0.5 s and
        // slide for 1.5 s, so both finish together. The success trigger is enabled at once rather
        // than after the tween.
        m_HandleTrans.DORotate(new Vector3(0, 0, -360), 0.5f, RotateMode.FastBeyond360).SetLoops(4).SetEase(Ease.Linear);
        m_DoorTrans[0].DOAnchorPosX(-120, 1.5f).SetDelay(0.5f);
        m_DoorTrans[1].DOAnchorPosX(120, 1.5f).SetDelay(0.5f);
        m_SuccessTrigger.raycastTarget = true;
    }
}
