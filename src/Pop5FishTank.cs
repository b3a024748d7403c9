/*
 * A slot lock filled from the bag. Items named with m_PrefixItemName plus a number are placed into
 * triggers, and each slot records that number. When every slot is filled, the lock opens only if
 * slot i holds the number i. Otherwise the signs blink and all slots reset.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 鱼缸 左 右
/// </summary>
public class Pop5FishTank : LockBase
{
    public Image[] m_Signs;
    public string m_PrefixItemName;
    private Window_Bag m_Bag;
    private int[] m_MyKey;
    private int m_NowStep;

    public override void CloseInit()
    {
        base.CloseInit();
        m_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        m_MyKey = new int[m_Triggers.Length];
        for (var i = 0; i < m_MyKey.Length; i++)
        {
            m_MyKey[i] = -1;
        }
    }

    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick, 1);
        // A click needs a selected item whose name starts with the prefix and has something after
        // it.
        if (m_Bag.m_SelectedItem == null) return;
        //判断物品名是不是指定的前缀物品名
        if (!m_Bag.m_SelectedItem.m_Info.m_ItemName.StartsWith(m_PrefixItemName)) return;
        if (m_Bag.m_SelectedItem.m_Info.m_ItemName.Length == m_PrefixItemName.Length) return;
        //存储值在键中
        m_MyKey[index] = m_Bag.m_SelectedItem.m_Info.m_ItemName.Remove(0, m_PrefixItemName.Length).ToInt();
        //删除物品
        m_Bag.DeleteItem(m_Bag.m_SelectedItem.m_Info.m_ItemName);
        m_Bag.GetItem(true, m_PrefixItemName);
        
        // Disabling the slot stops it from being filled twice, so m_NowStep counts distinct slots.
        m_Triggers[index].raycastTarget = false;
        m_Signs[index].color = Color.white;
        m_NowStep++;
        if (m_NowStep >= m_MyKey.Length)
        {
            for (int i = 0; i < m_MyKey.Length; i++)
            {
                if (m_MyKey[i] != i)
                {
                    // The blink tweener of the last sign carries the reset callback. Five Yoyo
                    // loops leave the signs clear.
                    Tweener tweener = null;
                    for (int j = 0; j < m_Signs.Length; j++)
                    {
                         tweener = m_Signs[j].DOColor(Color.clear, 0.15f).SetLoops(5,LoopType.Yoyo);
                    }
                    tweener.OnComplete(()=>
                    {
                        for (int j = 0; j < m_Triggers.Length; j++)
                        {
                            m_Triggers[j].raycastTarget = true;
                            m_MyKey[j] = -1;
                            m_NowStep = 0;
                        }
                    });
                    return;
                }
            }
            LockOpen();
        }
    }

    public void TriggerEnter(int index)
    {
        if(!m_Bag.m_IsDragItemNow) return;
        TriggerClick(index);
    }
}
