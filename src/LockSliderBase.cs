/*
 * Runs a slot-reel lock in which each trigger's first child is a strip of blocks, moved one slot
 * height per click. CloseInit reads the block count and the slot height, deals random positions
 * and places the strips. TriggerClick advances one strip with wrap-around, tweens it, and opens
 * the lock after the tween once SaveKey's string equals m_Key.
 */
using UnityEngine;
using DG.Tweening;

public class LockSliderBase : LockBase
{
    private RectTransform[] m_ContentTrans;

    [SerializeField]
    public string m_Key = null;//开锁的值

    /// <summary>
    /// key的存储 
    /// </summary>
    private int[] m_MyKey;

    private float m_Space;//slot的高度
    private int m_MaxLength;//内部方块数量


    /// <summary>
    /// 构造函数
    /// </summary>
    public LockSliderBase()
    {

    }

    /// <summary>
    /// 初始化 状态
    /// </summary>
    public override void CloseInit()
    {
        base.CloseInit();
        if (string.IsNullOrEmpty(m_LockTopID))
        {
            m_LockTopID = "9002";
        }
        //1初始化 数组
        m_ContentTrans = new RectTransform[m_Triggers.Length];
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            m_ContentTrans[i] = m_Triggers[i].rectTransform.GetChild(0).GetComponent<RectTransform>();
        }

        m_Space = m_Triggers[0].rectTransform.sizeDelta.y;
        // The block count comes from the first strip's children and is used for every strip.
        m_MaxLength = m_ContentTrans[0].childCount;
        m_MyKey = GetRandomKey(m_MaxLength, m_Triggers.Length);
        //3设置 区块的位置
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            // Each position lifts the strip by whole slot heights, e.g. height 80 and position 3
            // give y 240.
            m_ContentTrans[i].anchoredPosition = new Vector2(m_ContentTrans[i].anchoredPosition.x, m_MyKey[i] * m_Space);
        }

    }

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="index"></param>
    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
        // Wraps past the last block back to 0.
        m_MyKey[index] = ++m_MyKey[index] % m_MaxLength;

        Tweener temp = m_ContentTrans[index].DOAnchorPosY(m_MyKey[index] * m_Space, 0.15f);



        string strKey = SaveKey( m_MyKey);
        if (strKey.Equals(m_Key))
        {
            //1屏蔽按键响应
            UIRoot.Instance.m_TransitionBG.raycastTarget = true;
            //2延时后开锁
            temp.OnComplete(delegate
           {
               UIRoot.Instance.m_TransitionBG.raycastTarget = false;
               LockOpen();
           });
        }
    }
}
