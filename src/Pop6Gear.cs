/*
 * A swap puzzle where m_MyKey holds one sprite index per trigger. The order is restored from the
 * operation named m_OperationName plus "Key" as ';'-separated numbers, or shuffled when none is
 * stored. Two clicks swap the values of two triggers and redraw both. The lock opens when the
 * string SaveKey returns for the new order equals m_Key.
 */
using System.Linq;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Pop6Gear : LockBase
{
    public Sprite[] m_Sprites;

    private int m_SelectIndex = -1;

    public int[] m_MyKey;
    public string m_Key;

    public override void CloseInit()
    {
        base.CloseInit();
        var operation = LevelManager.Instance.GetOperation(m_OperationName+"Key");
        if (string.IsNullOrEmpty(operation))
            m_MyKey = m_MyKey.OrderBy(v => Guid.NewGuid()).ToArray();
        else
        {
            string[] keys = operation.Split(';');
            for (int i = 0; i < m_MyKey.Length; i++)
            {
                m_MyKey[i] = int.Parse(keys[i]);
            }
        }

        for (int i = 0; i < m_MyKey.Length; i++)
        {
            m_Triggers[i].sprite = m_Sprites[m_MyKey[i]];
            m_Triggers[i].SetNativeSize();
        }
    }

    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick, 1);
        // The first click greys and remembers a trigger; the second swaps with it. Clicking the
        // same trigger twice only clears the selection.
        if (m_SelectIndex == -1)
        {
            m_Triggers[index].color = Color.grey;
            m_SelectIndex = index;
        }
        else
        {
            var num = m_MyKey[m_SelectIndex];
            m_MyKey[m_SelectIndex] = m_MyKey[index];
            m_MyKey[index] = num;
            m_Triggers[m_SelectIndex].color = Color.white;

            m_Triggers[m_SelectIndex].sprite = m_Sprites[m_MyKey[m_SelectIndex]];
            m_Triggers[index].sprite = m_Sprites[m_MyKey[index]];
            m_Triggers[m_SelectIndex].SetNativeSize();
            m_Triggers[index].SetNativeSize();

            m_SelectIndex = -1;
            // The key is saved after every swap and compared with m_Key.
            string key = SaveKey(m_MyKey);

            if (key.Equals(m_Key))
                LockOpen();
        }
    }
}
