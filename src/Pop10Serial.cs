/*
 * A row of toggle buttons that opens when all are pressed down. CloseInit builds per-button state
 * from each trigger's children and reusable move tweens, then calls Charge. Charge recomputes
 * which buttons may move, which hints are lit and the width of the flash bar. Every click toggles
 * one movable button, reruns Charge, animates the button and its light, and checks whether all
 * buttons are down.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Pop10Serial : LockBase
{
    public RectTransform m_Flash;
    public Image[] m_Light;
    private Image[] m_ItemFlash;
    private Image[] m_ItemLight;
    private bool[] m_ItemDown;
    private bool[] m_ItemMoveable;
    private Tweener[] m_ItemMoveTweener;

    public override void CloseInit()
    {
        base.CloseInit();
        
        m_ItemDown = new bool[m_Triggers.Length];
        m_ItemMoveable = new bool[m_Triggers.Length];
        m_ItemMoveTweener = new Tweener[m_Triggers.Length];
        m_ItemFlash = new Image[m_Triggers.Length];
        m_ItemLight = new Image[m_Triggers.Length];

        m_ItemMoveable[0] = true;
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            m_ItemFlash[i] = m_Triggers[i].transform.GetChild(0).GetComponent<Image>();
            m_ItemLight[i] = m_Triggers[i].transform.GetChild(2).GetComponent<Image>();
            // The tween to y 45 is completed immediately, so the raised position is its end point.
            // SetAutoKill(false) keeps it reusable: PlayBackwards lowers the button and
            // PlayForward raises it.
            m_ItemMoveTweener[i] = m_Triggers[i].rectTransform.DOAnchorPosY(45, 0.1f).SetAutoKill(false);
            m_ItemMoveTweener[i].Complete();
            m_Light[i].color = Color.clear;
        }
         Charge();
    }

    private void Charge()
    {
        // Raised buttons lose movability and their hint, while lowered buttons keep theirs, so
        // they can always be raised again.
        for (int i = 0; i < m_ItemDown.Length; i++)
        {
            m_ItemFlash[i].fillAmount = 0;
            if(m_ItemDown[i]) continue;
            m_ItemMoveable[i] = false;
            m_ItemLight[i].color = Color.clear;
        }
        m_ItemMoveable[0] = true;
        // Only the first raised button i is handled. The flash bar becomes 225 + 90·i wide, and
        // button i+1 becomes movable and lit if it is raised too. Example: with all buttons
        // raised, the width is 225 and button 1 unlocks.
        for (int i = 0; i < m_ItemDown.Length; i++)
        {
            if(m_ItemDown[i]) continue;
            
            m_Flash.sizeDelta = new Vector2(225 + 90 * i, 20);
            m_ItemFlash[i].fillAmount = 0.75f;
            if(i >= m_ItemDown.Length - 1) return;
            
            if(m_ItemDown[i+1]) return;
        
            m_ItemMoveable[i+1] = true;
            m_ItemLight[i+1].color = Color.white;
            return;
        }
        // Reached only when no button is raised.
        m_Flash.sizeDelta = new Vector2(615, 20); 
    }

    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick, 1);
        // The click sound plays even when the button is locked.
        if(!m_ItemMoveable[index]) return;

        if (m_ItemDown[index])
        {
            m_ItemDown[index] = false;
            Charge();
            m_ItemMoveTweener[index].PlayForward();
            m_Light[index].DOColor(Color.clear, 0.1f);
        }
        else
        {
            m_ItemDown[index] = true;
            Charge();
            m_ItemMoveTweener[index].PlayBackwards();
            m_Light[index].DOColor(Color.white, 0.1f);
            
            // Any raised button ends the check, so LockOpen runs only once every button is down.
            for (int i = 0; i < m_ItemDown.Length; i++)
            {
                if(!m_ItemDown[i]) return;
            }
            LockOpen();
        }
    }
}
