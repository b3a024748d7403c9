/*
 * Runs a dial lock in which each trigger's first child is a dial turned one region per click. The
 * regions divide m_MaxAngle by m_MaxLength and are offset by m_RegionRotate. CloseInit deals
 * random regions. TriggerClick advances one region, tweens the rotation, and opens the lock after
 * the tween once SaveKey's string of regions equals m_Key.
 */
using UnityEngine;
using DG.Tweening;

public class LockRotateBase : LockBase
{

    [SerializeField]
    public string m_Key = null;//开锁值

    [SerializeField]
    public float m_MaxAngle = -360;//旋转的最大值

    [SerializeField]
    public float m_RegionRotate;//单体区域值

    [SerializeField]
    public int m_MaxLength;//区域数量

    private RectTransform[] m_ContentTrans;//子
    private int[] m_MyKey;//自身 用于记录
    private float m_Space;//最小区域值

    /// <summary>
    /// 构造函数
    /// </summary>
    public LockRotateBase()
    {

    }

    /// <summary>
    /// 初始化状态
    /// </summary>
    public override void CloseInit()
    {
        base.CloseInit();
        if (string.IsNullOrEmpty(m_LockTopID))
        {
            m_LockTopID = "9010";
        }

        //1按照区域值 等分
        m_Space = m_MaxAngle / m_MaxLength;

        //2初始化
        m_ContentTrans = new RectTransform[m_Triggers.Length];
        m_MyKey = GetRandomKey( m_MaxLength, m_Triggers.Length);
        //3随机
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            m_ContentTrans[i] = m_Triggers[i].rectTransform.GetChild(0).GetComponent<RectTransform>();
            m_ContentTrans[i].rotation = Quaternion.Euler(0, 0, m_RegionRotate + m_MyKey[i] * m_Space);
        }
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="index"></param>
    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
        //1按照区域值旋转
        m_MyKey[index] = ++m_MyKey[index] % m_MaxLength;
        // RotateMode.Fast turns the short way, so wrapping from -315 back to 0 turns 45 degrees
        // instead of spinning round.
        Tweener tempTweener = m_ContentTrans[index].DORotate(new Vector3(0, 0, m_RegionRotate + m_MyKey[index] * m_Space), 0.15f, RotateMode.Fast);

        //2 比较
        string tempKey = SaveKey( m_MyKey);
        // A match blocks input through the transition background until the tween ends, then
        // unblocks it and opens the lock.
        if (!tempKey.Equals(m_Key))
        {
            return;
        }
        //开锁成功

            //1屏蔽按键响应
            UIRoot.Instance.m_TransitionBG.raycastTarget = true;
        //2延时后开锁
        tempTweener.OnComplete(delegate
        {
            UIRoot.Instance.m_TransitionBG.raycastTarget = false;
            LockOpen();
        });
    }
}
