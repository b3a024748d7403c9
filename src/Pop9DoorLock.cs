/*
 * Sequence lock: each press bounces the button's child 30 units down and back. While "SetL9Coin"
 * is set, presses are appended as digits to m_MyKey. When its length reaches the target length it
 * is compared: a match opens the lock after the bounce finishes, and otherwise the oldest digit is
 * dropped so the latest presses form a sliding window.
 */
using DG.Tweening;
using UnityEngine;

public class Pop9DoorLock : LockBase
{
    string m_MyKey;
    string m_Key = "1101001";
    int m_LastIndex = -1;

    Tweener m_Tweener;

    public override void TriggerClick(int index)
    {
        // Finishes the previous bounce on the same button so two tweens do not fight over its
        // position.
        if (m_LastIndex == index)
            m_Tweener.Complete();
        m_Tweener = m_Triggers[index].rectTransform.GetChild(0).GetComponent<RectTransform>().DOAnchorPosY(-30, 0.25f)
            .SetLoops(2, LoopType.Yoyo);
        m_LastIndex = index;

        if (!LevelManager.Instance.GetOperation("SetL9Coin").ToBool())
            return;

        // Starts from null; concatenating a null string with an int yields just that number's
        // text.
        m_MyKey += index;
        if (m_MyKey.Length >= m_Key.Length)
        {
            if (m_MyKey.Equals(m_Key))
            {
                m_Tweener.OnComplete(() =>
                {
                    LockOpen();
                });
            }
            else
                m_MyKey = m_MyKey.Substring(1, m_MyKey.Length - 1);
        }
    }
}
