/*
 * Uses the level 10 remote: if the wheel step is saved, it records the gate step, animates the
 * gate, closes the popup and removes the remote; otherwise it shows message 2906.
 */
using UnityEngine;

public class L10Remote : LockBase
{
    public void OpenGate()
    {
        if (LevelManager.Instance.GetOperation(StepName.SetL10Wheel).ToBool())
        {
            LevelManager.Instance.SaveOperation(StepName.OpenL10Gate);
            (LevelManager.Instance.m_LevelNow as Level10).OpenL10Gate();
            LevelManager.Instance.ClosePopNow();
            WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).DeleteItem(ItemName.L10Remote);
            LevelManager.Instance.m_LevelNow.m_StepNow = 18;
        }
        else
            UIRoot.Instance.ShowTop("2906");
    }

}
