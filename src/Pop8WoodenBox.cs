/*
 * Gauge puzzle whose goal is every gauge empty. Values 0..4 come from GetRandomKey(5) and are
 * shown as fill value/4. Clicking a gauge at the current maximum lowers it by one; clicking any
 * lower gauge re-rolls all of them. With {2,4,1}, clicking the 4 gives {2,3,1}, while clicking the
 * 2 re-rolls everything.
 */
using DG.Tweening;

public class Pop8WoodenBox : LockBase
{
    int[] m_MyKey;

    string m_Key;

    public override void CloseInit()
    {
        base.CloseInit();
        m_MyKey = GetRandomKey(5, m_Triggers.Length);

        for (int i = 0; i < m_MyKey.Length; i++)
        {
            // Builds the target: one '0' per gauge, matching SaveKey's digit string when all
            // gauges are empty.
            m_Key += '0';
            m_Triggers[i].fillAmount = m_MyKey[i] / 4f;
        }
    }

    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
        int max = 0;
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            if (max < m_MyKey[i]) max = m_MyKey[i];
        }
        // 點到亮的不會隨機
        if (m_MyKey[index] < max)
        {
            for (int i = 0; i < m_MyKey.Length; i++)
            {
                m_MyKey[i] = UnityEngine.Random.Range(0, 5);
                m_Triggers[i].DOFillAmount(m_MyKey[i] / 4f, 0.5f);
            }
        }
        else
        {
            m_MyKey[index]--;
            m_Triggers[index].DOFillAmount(m_MyKey[index] / 4f, 0.5f);
        }

        // Saves progress and returns the concatenated digits for comparison with m_Key.
        string myKey = SaveKey(m_MyKey);
        if (myKey.Equals(m_Key))
        {
            LockOpen();
        }
    }
}
