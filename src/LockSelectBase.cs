/*
 * Runs a sequence lock: clicks on triggers are recorded in order, and each clicked trigger is
 * greyed and disabled. After as many clicks as m_Key has characters, the recorded indices are
 * joined into a string and compared with m_Key. A match restores the colours and opens the lock; a
 * miss blinks every trigger and then re-enables them all.
 */
using UnityEngine;
using System.Text;
using DG.Tweening;

public class LockSelectBase : LockBase
{

    [SerializeField]
    public string m_Key = null;//开锁值


    private int[] m_MyKey;
    /// <summary>
    /// Next slot of m_MyKey to fill, which is also the count of clicks in the current attempt.
    /// </summary>
    private int m_NowIndex;

    /// <summary>
    /// 构造函数
    /// </summary>
    public LockSelectBase()
    {

    }
    /// <summary>
    /// 初始化状态
    /// </summary>
    public override void CloseInit()
    {
        base.CloseInit();
        m_MyKey = new int[m_Triggers.Length];
     
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            m_MyKey[i] = -1;
        }
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="index"></param>
    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
        // m_MyKey has one slot per trigger, so m_Key can be no longer than the trigger count.
        m_MyKey[m_NowIndex] = index;
        m_NowIndex++;
        //屏蔽区域
        m_Triggers[index].color = Color.grey;
        // Disabling raycasts stops the same trigger from being chosen twice in one attempt.
        m_Triggers[index].raycastTarget = false;

        if (m_NowIndex >= m_Key.Length)
        {
            StringBuilder tempKey = new StringBuilder();
            for (int i = 0; i < m_NowIndex; i++)
            {
                // Indices are joined without separators, so clicks on 2, 0 and 1 give "201".
                tempKey.Append(m_MyKey[i]);
            }
            if (tempKey.ToString().Equals(m_Key))
            {
                for (int i = 0; i < m_Triggers.Length; i++)
                {
                    m_Triggers[i].color = Color.white;
                }
                LockOpen();
            }
            else
            {
                
                    //1屏蔽按键响应
                    UIRoot.Instance.m_TransitionBG.raycastTarget = true;
              

                // Input is blocked and the count restarts; the failed clicks stay in m_MyKey until
                // the blink ends.
                m_NowIndex = 0;
                Tweener tempTween = null;
                //逐一闪烁
                for (int i = 0; i < m_Triggers.Length; i++)
                {
                    // A Yoyo with 5 loops ends on white. All the tweens share one duration, so the
                    // last one's completion stands for all of them.
                    tempTween = m_Triggers[i].DOColor(Color.white, 0.15f).SetLoops(5, LoopType.Yoyo);
                }
                tempTween.OnComplete(delegate
                {
                   

                    // Every trigger is re-enabled and the record cleared only after the blink, and
                    // then input is unblocked.
                    for (int i = 0; i < m_Triggers.Length; i++)
                    {
                        m_Triggers[i].raycastTarget = true;
                        m_MyKey[i] = -1;
                    }
                    UIRoot.Instance.m_TransitionBG.raycastTarget = false;
                });

            }

        }
    }
}
