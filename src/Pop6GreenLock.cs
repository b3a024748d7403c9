/*
 * Code entry: each click appends index + 1 to m_MyKey, and the entry is checked once it is at
 * least three characters long. A match closes the pop and bounces in the point mapped by m_Values,
 * shrinking any previously shown point first. It also makes m_InRaycast[0] clickable. A miss
 * clears the entry and blinks the triggers while m_TransitionBG blocks input.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Pop6GreenLock : LockBase
{
    public RectTransform[] m_Point;

    public string[] m_Keys;
    public int[] m_Values;
    private int m_NowValue = -1;
    private string m_MyKey;

    public override void OpenInit()
    {
        base.OpenInit();
    }

    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick, 1);
        // m_MyKey starts null, and concatenation treats null as empty. Example: clicks on 0, 2 and
        // 1 give "132".
        m_MyKey += (index + 1);
        if (m_MyKey.Length >= 3)
        {
            for (int i = 0; i < m_Keys.Length; i++)
            {
                if (m_MyKey.Equals(m_Keys[i]))
                {
                    LevelManager.Instance.ClosePopNow();
                    if (m_NowValue == -1)
                    {
                        m_Point[m_Values[i]].DOScale(Vector3.one, 1).
                            SetEase(Ease.OutBounce);
                    }
                    else
                    {
                        // The old point shrinks in 0.5 s, then the new one grows in 1 s. The
                        // method returns right after, so i keeps its matched value inside the
                        // closure.
                        m_Point[m_Values[m_NowValue]].DOScale(Vector3.zero, 0.5f).
                            SetEase(Ease.InBounce).
                            OnComplete(() =>
                            {
                                m_Point[m_Values[i]].DOScale(Vector3.one, 1).
                                    SetEase(Ease.OutBounce);
                            }); 
                    }
					
					m_InRaycast[0].raycastTarget = true;

                    m_MyKey = string.Empty;
                    // Remembers which key is shown so the next match can hide its point.
                    m_NowValue = i;
                    return;
                }
            }

            m_MyKey = string.Empty;


            Tweener tweener = null;
            //关闭触发
            UIRoot.Instance.m_TransitionBG.raycastTarget = true;
            for (int i = 0; i < m_Triggers.Length; i++)
            {
                // Four Yoyo loops take 1 s in all and end back on the original colour, when input
                // is unblocked.
                tweener = m_Triggers[i].DOColor(Color.grey,0.25f).SetLoops(4,LoopType.Yoyo);
            }
            tweener.OnComplete(()=>
            {
                //开启触发
                UIRoot.Instance.m_TransitionBG.raycastTarget = false;
            });
        }
    }
}
