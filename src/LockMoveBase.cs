/*
 * Runs a lock of sliding columns, each moved one step per click through m_MaxLength positions.
 * CloseInit deals random start positions and places each trigger's first child at its position
 * times the step height. TriggerClick advances that column with wrap-around, tweens it, and opens
 * the lock once SaveKey's string of all positions equals m_Key.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class LockMoveBase : LockBase
{

    [SerializeField]
    public int m_MaxLength;//最大长度

    [SerializeField]
    public string m_Key = null;//开锁值

    private RectTransform[] m_ContentTrans;
    /// <summary>
    /// key的存储 
    /// </summary>
    private int[] m_MyKey;

    private float m_Space;//最小边长



    /// <summary>
    /// 构造函数
    /// </summary>
    public LockMoveBase()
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
            m_LockTopID = "9011";
        }

        //1初始化 数组
        m_ContentTrans = new RectTransform[m_Triggers.Length];
        m_MyKey = new int[m_Triggers.Length];
        //获取 最小边长
        m_Space = m_Triggers[0].rectTransform.sizeDelta.y / (m_MaxLength - 1);
        //2随机数量
        m_MyKey = GetRandomKey(m_MaxLength, m_Triggers.Length);
        //3设置 区块的位置
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            m_ContentTrans[i] = m_Triggers[i].rectTransform.GetChild(0).GetComponent<RectTransform>();
            m_ContentTrans[i].anchoredPosition = new Vector2(m_ContentTrans[i].anchoredPosition.x, m_Space * m_MyKey[i]);
        }

    }

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="index"></param>
    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
        // Pre-increment then modulo wraps the last position back to 0, e.g. 3 becomes 0 when
        // m_MaxLength is 4.
        m_MyKey[index] = ++m_MyKey[index] % m_MaxLength;

        Tweener tempTweener = m_ContentTrans[index].DOAnchorPosY(m_MyKey[index] * m_Space, 0.15f);

        string strKey = SaveKey(m_MyKey);
        // On a match the transition background blocks raycasts until the slide tween ends, so no
        // click can change the key before LockOpen runs.
        if (strKey.Equals(m_Key))
        {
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
}
