/*
 * A dial lock. Each trigger rotates through m_MaxLength positions at an angle of m_RegionRotate
 * plus value times m_Space. The dials start at random values. A click advances one dial by a step
 * with wrap-around, then builds a string of the dial values, masking the positions marked '*' in
 * m_Key[0]. If the string equals any entry of m_Key, input is blocked until the rotation ends, and
 * then LockOpen runs.
 */
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;



public class Pop6Tube : LockBase
{
    public float m_MaxAngle = -360;
    public string[] m_Key;
    public float m_RegionRotate;
    public int m_MaxLength;
    private float m_Space;
    private RectTransform[] m_ContentTrans;
    private int[] m_MyKey;

    public override void CloseInit()
    {
        base.CloseInit();
        // Example: -360 / 10 gives -36 degrees per step.
        m_Space = m_MaxAngle / m_MaxLength;
        m_ContentTrans = new RectTransform[m_Triggers.Length];
        
        m_MyKey = GetRandomKey(m_MaxLength, m_Triggers.Length);
		
		for (int i = 0; i < m_MyKey.Length; i++)
        {
            m_ContentTrans[i] = m_Triggers[i].rectTransform;
            m_ContentTrans[i].rotation = Quaternion.Euler(0, 0, m_RegionRotate + m_MyKey[i] * m_Space);
        }
    }

    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick, 1);
        // Wraps around: with m_MaxLength 10, value 9 becomes 0.
        m_MyKey[index] = ++m_MyKey[index] % m_MaxLength;
        var tweener = m_ContentTrans[index].DORotate(new Vector3(0, 0, m_RegionRotate + m_MyKey[index] * m_Space),0.15f);
        SaveKey(m_MyKey); 
        //构造出键的字符串
        StringBuilder sb = new StringBuilder();
        char c = '*';
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            // The '*' mask comes from m_Key[0] only. Example: a mask of "*3*" with dials 5, 3, 7
            // gives "*3*".
            if(m_Key[0][i] == c)sb.Append(c);
            else sb.Append(m_MyKey[i]);
        }
        
        string keyString = sb.ToString();
        //遍历能够开启的键，判断开启
        for (int i = 0; i < m_Key.Length; i++)
        {
            if (keyString.Equals(m_Key[i]))
            {
                //关闭触发
                UIRoot.Instance.m_TransitionBG.raycastTarget = true;
                // Opens only after the 0.15 s rotation finishes; the transition background blocks
                // clicks until then.
                tweener.OnComplete(() =>
                {
                    //开启触发
                    UIRoot.Instance.m_TransitionBG.raycastTarget = false;
                    LockOpen();
                });
                break;
            }
        }
    }
}
