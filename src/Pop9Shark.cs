/*
 * Dial puzzle. Trigger 3 turns clockwise in 30° steps through 12 positions. Fish triggers 0-2 are
 * each solved when clicked while the dial sits at their fixed position in m_FishKey. A solved fish
 * hides its trigger and shows its child image. Dial position is saved under "Key1" and fish
 * progress under "Key2" as "True;False;...". All three solved opens the lock and raises the gear.
 */
using DG.Tweening;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Pop9Shark : LockBase
{
    public Image m_Gear;

    int[] m_FishKey;
    bool[] m_FishFinish;
    int m_MyRotateKey;

    public override void OpenInit()
    {
        base.OpenInit();
        // A solved lock shows all three fish revealed.
        for (int i = 0; i < 3; i++)
        {
            m_Triggers[i].color = Color.clear;
            m_Triggers[i].rectTransform.GetChild(0).GetComponent<Image>().color = Color.white;
        }
    }

    public override void CloseInit()
    {
        base.CloseInit();
        // Target dial positions for fish 0, 1 and 2; position 8 corresponds to -240°.
        m_FishKey = new int[] { 1, 2, 8 };
        m_FishFinish = new bool[3];

        string mykey = LevelManager.Instance.GetOperation(m_OperationName + "Key2");
        if (!string.IsNullOrEmpty(mykey))
        {
            var mykeys = mykey.Split(';');
            for (int i = 0; i < mykeys.Length; i++)
            {
                // StringBuilder writes bools as "True"/"False", which bool.Parse reads back.
                m_FishFinish[i] = bool.Parse(mykeys[i]);
                if (m_FishFinish[i])
                {
                    m_Triggers[i].raycastTarget = false;
                    m_Triggers[i].color = Color.clear;
                    m_Triggers[i].rectTransform.GetChild(0).GetComponent<Image>().color = Color.white;
                }
            }
        }

        mykey = LevelManager.Instance.GetOperation(m_OperationName + "Key1");
        if (string.IsNullOrEmpty(mykey))
        {
            // Int Random.Range excludes 12, giving a start position from 0 to 11.
            m_MyRotateKey = Random.Range(0, 12);
        }
        else
        {
            m_MyRotateKey = int.Parse(mykey);
        }
        //0  1  2   3  4  5   6   7   8   9   10  11
        //0 30 60  90 120 150 180 210 240 270 300 330
        m_Triggers[3].rectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, m_MyRotateKey * -30));
    }

    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
        if (index == 3)
        {
            // Wraps from 11 back to 0; rotating in RotateMode.Fast takes the short way across the
            // wrap.
            m_MyRotateKey = (m_MyRotateKey + 1) % 12;
            m_Triggers[index].rectTransform.DORotate(new Vector3(0, 0, m_MyRotateKey * -30), 0.25f, RotateMode.Fast);
            LevelManager.Instance.SaveOperation(m_OperationName + "Key1", m_MyRotateKey.ToString());
            return;
        }
        if (m_MyRotateKey == m_FishKey[index])
        {
            m_Triggers[index].raycastTarget = false;
            m_Triggers[index].color = Color.clear;
            m_Triggers[index].rectTransform.GetChild(0).GetComponent<Image>().color = Color.white;
            m_FishFinish[index] = true;

            StringBuilder sb = new StringBuilder();
            bool allFinished = true;
            for (int i = 0; i < m_FishFinish.Length; i++)
            {
                sb.Append(m_FishFinish[i]);
                sb.Append(';');
                // The non-short-circuit & still visits every entry, so the saved string always
                // holds all three flags.
                allFinished = allFinished & m_FishFinish[i];
            }
            sb.Remove(sb.Length - 1, 1);
            LevelManager.Instance.SaveOperation(m_OperationName + "Key2", sb.ToString());

            if (allFinished)
            {
                // After opening, the dial and gear become visible and the gear slides up to y =
                // 380.
                LockOpen();
                m_Triggers[3].color = Color.white;
                m_Gear.color = Color.white;
                m_Gear.rectTransform.DOAnchorPosY(380, 1f);
            }
        }
    }
}
