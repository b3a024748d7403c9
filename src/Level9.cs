/*
 * Drives one level's reactions: a tape that appears once both the tape and file operations are
 * stored, a timed fire sequence, an apple swap and a door opening. Init restores the tape from
 * saved operations. Each sequence turns raycastTarget off on an image and back on when its last
 * tween completes. Chat "18" opens the level; Next shows "19" or succeeds directly, and
 * ChatClose3809 also succeeds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level9 : LevelBase
{
    public Image[] m_Fires;
    public Image[] m_Apples;
    public Image[] m_Doors;
    public Image m_Tape;
    
    public override void Init(LevelName levelName)
    {
        if (LevelManager.Instance.GetOperation(LevelOperation.SetL9Tape).ToBool() &&
            LevelManager.Instance.GetOperation(LevelOperation.SetL9File1).ToBool())
            m_Tape.color = Color.white;
        base.Init(levelName);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        Window_Chat.Chat("18");
    }

    public void Next()
    {
        if(!Window_Chat.Chat("19")) Success();
    }
    public void ChatClose3809()
    {
        Success();
    }
    /// <summary>
    /// 文件用磁带吸
    /// </summary>
    public void SetL9File1()
    {
        // Mirrors SetL9Tape: whichever of the two runs second reveals the tape.
        if (LevelManager.Instance.GetOperation(LevelOperation.SetL9Tape).ToBool())
            m_Tape.color = Color.white;
    }
    /// <summary>
    /// 磁带用文件吸
    /// </summary>
    public void SetL9Tape()
    {
        if (LevelManager.Instance.GetOperation(LevelOperation.SetL9File1).ToBool())
            m_Tape.color = Color.white;
    }
    /// <summary>
    /// 醒木炭
    /// </summary>
    public void SetL9Match()
    {
        m_Fires[0].enabled = true;
        m_Fires[1].color = Color.white;
        // Fires 2, 3 and 4 start hidden and are faded to white later in the sequence.
        m_Fires[2].color = m_Fires[3].color = m_Fires[4].color = Color.clear;
        
        // Fires 4 and 7 stay unclickable during the sequence; only fire 7 is re-enabled, when it
        // ends.
        m_Fires[4].raycastTarget = false;
        m_Fires[7].raycastTarget = false;
        float time = 0.25f;
        var delay = 1;
        
        // Timeline: smoke 5 puffs at 1 s. Smoke 6 puffs and fire 4 appears at 2 s. At 4 s fires 0
        // and 1 fade out while fires 2 and 3 fade in, and fire 7 is re-enabled at 5 s.
        m_Fires[5].rectTransform.DOScale(Vector3.one,time).SetDelay(delay);
        m_Fires[5].rectTransform.DOAnchorPosY(-25,1).SetDelay(delay);
        m_Fires[5].DOFade(1, 1).SetLoops(2,LoopType.Yoyo).SetDelay(delay);
        
        delay = 2;
        m_Fires[6].rectTransform.DOScale(Vector3.one, time).SetDelay(delay);
        m_Fires[6].rectTransform.DOAnchorPosY(-25, 1).SetDelay(delay);
        m_Fires[6].DOFade(1, 1).SetLoops(2,LoopType.Yoyo).SetDelay(delay);
        
        m_Fires[4].DOColor(Color.white, 1).SetDelay(delay);;
        
        delay = 4;
        m_Fires[0].DOFade(0, 1).SetDelay(delay);
        m_Fires[1].DOFade(0, 1).SetDelay(delay);
        m_Fires[2].DOColor(Color.white, 1).SetDelay(delay);
        m_Fires[3].DOColor(Color.white, 1).SetDelay(delay).OnComplete(()=>
        {
            m_Fires[7].raycastTarget = true;
        });
    }

    public void SetL9Sulfuric()
    {
        m_Apples[0].color = Color.white;
        m_Apples[1].color = Color.clear;
        // Blocks m_Apples[3] until the 1 s crossfade from image 0 to image 1 finishes and image 2
        // has faded out.
        m_Apples[3].raycastTarget = false;
        m_Apples[0].DOFade(0, 1);
        m_Apples[1].DOColor(Color.white, 1);
        m_Apples[2].DOFade(0, 1).OnComplete(()=>
        {
            m_Apples[3].raycastTarget = true;
        });
    }
    /// <summary>
    /// 开门
    /// </summary>
    public void Pop9DoorLock()
    {
        // Shows both door halves, then slides them apart to x -150 and x 150 over 1 s.
        m_Doors[0].color = m_Doors[1].color = Color.white;
        m_Doors[0].rectTransform.DOAnchorPosX(-150, 1);
        m_Doors[1].rectTransform.DOAnchorPosX(150, 1);
    }
}
