/*
 * Swap puzzle. m_MyKey[i] holds which original sprite slot i shows. On first play the mapping is a
 * shuffled permutation; otherwise it is restored from the saved key. Clicking one slot and then
 * another swaps their entries and sprites and saves the result. The lock opens once every slot
 * shows its own original sprite.
 */
using UnityEngine;
using DG.Tweening;
using System.Linq;

/// <summary>
/// 交換圖片的鎖 繼承這隻
/// </summary>
public class LockExchangeBase : LockBase
{
    Sprite[] m_Sprites;
    int[] m_MyKey;
    int m_SelectIndex = -1;

    public override void CloseInit()
    {
        base.CloseInit();
        // Falls back to a fixed top ID when none is configured.
        if (string.IsNullOrEmpty(m_LockTopID))
            m_LockTopID = "9006";
        m_MyKey = new int[m_Triggers.Length];
        m_Sprites = new Sprite[m_Triggers.Length];
        string key = LevelManager.Instance.GetOperation(m_OperationName + "Key");
        if (string.IsNullOrEmpty(key))
        {
            for (int i = 0; i < m_MyKey.Length; i++)
            {
                m_MyKey[i] = i;
                // Sprites are captured in their original order before any reassignment, so index k
                // always means the k-th original image.
                m_Sprites[i] = m_Triggers[i].sprite;
            }
            // Ordering by a random Guid shuffles the indices into a permutation; the identity
            // order can come out too.
            m_MyKey = m_MyKey.OrderBy(v => System.Guid.NewGuid()).ToArray();
        }
        else
        {
            string[] ss = key.Split(';');
            for (int i = 0; i < m_MyKey.Length; i++)
            {
                m_MyKey[i] = int.Parse(ss[i]);
                m_Sprites[i] = m_Triggers[i].sprite;
            }
        }

        for (int i = 0; i < m_MyKey.Length; i++)
        {
            m_Triggers[i].sprite = m_Sprites[m_MyKey[i]];
        }
    }

    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
        // The first click greys the slot and remembers it; the second click performs the swap.
        // Picking the same slot twice swaps it with itself and just deselects.
        if (m_SelectIndex == -1)
        {
            m_Triggers[index].color = Color.grey;
            m_SelectIndex = index;
        }
        else
        {
            int tmp = m_MyKey[m_SelectIndex];
            m_MyKey[m_SelectIndex] = m_MyKey[index];
            m_MyKey[index] = tmp;
            m_Triggers[m_SelectIndex].color = Color.white;
            m_Triggers[m_SelectIndex].sprite = m_Sprites[m_MyKey[m_SelectIndex]];
            m_Triggers[index].sprite = m_Sprites[m_MyKey[index]];
            // Resizes both images to their new sprites' natural sizes.
            m_Triggers[m_SelectIndex].SetNativeSize();
            m_Triggers[index].SetNativeSize();
            m_SelectIndex = -1;
            // Only the saved key matters here; the returned digit string is not used.
            SaveKey(m_MyKey);

            // Opens only when m_MyKey[i] == i everywhere; e.g. {1,0,2}, after swapping slots 0 and
            // 1, becomes {0,1,2} and calls LockOpen.
            for (int i = 0; i < m_MyKey.Length; i++)
            {
                if (m_MyKey[i] != i)
                    return;
            }
            LockOpen();
        }
    }
}
