/*
 * Runs the scripted UI reactions of one level: a gun fired up to three times, a spinning handle, a
 * sliding head and a stove sequence. Progress lives in LevelManager operations. GunIndex counts
 * shots fired and restores the lit signs in Init. The SetL8Tomato and SetL8GunPaper flags together
 * enable the firing trigger. SetL8Match animates a shot, advances GunIndex and, while shots
 * remain, removes the supply operations so both must be provided again before the next shot.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level8 : LevelBase
{
    public Image[] m_GunSigns;

    public Image[] m_GunTriggers;

    //火枪和火药
    public Image m_Tomato;
    public Image m_GunPaperFire;

    public Image m_GunSmoke;

    //烟柜的水瓶
    public Image[] m_Pulps;
    /// <summary>
    /// Landing points for the tomato, indexed by the shot number: 0, 1 or 2.
    /// </summary>
    private Vector2[] m_TargetPos= 
    {
        new Vector2(699, 233),
        new Vector2(699, 260),
        new Vector2(699, 337)
    };

    //转盘
    public RectTransform[] m_HandleTrans;
    public RectTransform m_TortoiseHead;

    public override void Init(LevelName levelName)
    {
        // Restores state on load: GunIndex 2 lights signs 0 and 1.
        var num = LevelManager.Instance.GetOperation(LevelOperation.GunIndex).ToInt();
        for (int i = 0; i < num; i++)
        {
            m_GunSigns[i].color = Color.white; 
        }
        // The firing trigger is re-enabled only while fewer than three shots are stored and both
        // supplies are recorded.
        if (num < 3 && LevelManager.Instance.GetOperation(LevelOperation.SetL8Tomato).ToBool() &&
            LevelManager.Instance.GetOperation(LevelOperation.SetL8GunPaper).ToBool())
            m_GunTriggers[2].raycastTarget = true;
        base.Init(levelName);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        Window_Chat.Chat("16");
    }

    public void Next()
    {
        // When Chat returns false the level succeeds at once; ChatClose3706 also calls Success.
        if(!Window_Chat.Chat("17")) Success();
    }

    public void ChatClose3706()
    {
        Success();
    }
    public void SetL8Handle2()
    {
        m_HandleTrans[1].anchoredPosition = new Vector2(0,-75);
        // Each loop turns -360 degrees in 0.5 s, so four linear loops spin for 2 s.
        m_HandleTrans[0].DORotate(new Vector3(0,0,-36 * 10), 0.5f, RotateMode.FastBeyond360).SetLoops(4).
            SetEase(Ease.Linear);
        // The handle starts at y -75 and rises to 0 between 1 s and 2 s, finishing as the spin
        // ends.
        m_HandleTrans[1].DOAnchorPosY(0,1).SetDelay(1);
    }

    public void SetL8Octopus()
    {
        // Snaps to (-190, -23), then drifts to (-236, -7) over 5 s.
        m_TortoiseHead.anchoredPosition = new Vector2(-190f,-23f);
        m_TortoiseHead.DOAnchorPos(new Vector2(-236f, -7f),5);
    }

    public void SetL8GunPaper()
    { 
        // Each of these two setters checks the other flag, so whichever supply is recorded second
        // enables the trigger.
        if (LevelManager.Instance.GetOperation(LevelOperation.SetL8Tomato).ToBool())
            m_GunTriggers[2].raycastTarget = true;
    }
    public void SetL8Tomato()
    {
        if (LevelManager.Instance.GetOperation(LevelOperation.SetL8GunPaper).ToBool())
            m_GunTriggers[2].raycastTarget = true;
    }

    public void SetL8Match()
    {
        var num = LevelManager.Instance.GetOperation(LevelOperation.GunIndex).ToInt();
        // The shot number is captured before num is incremented, so the closures below land on
        // m_TargetPos[index] and light m_GunSigns[index].
        var index = num;
        m_GunPaperFire.color = Color.white;
        m_Tomato.color = Color.white;
        // The paper drops to y -355 over 1 s; the rest of the shot runs only after that drop
        // finishes.
        m_GunPaperFire.rectTransform.DOAnchorPosY(-355,1).OnComplete(() =>
        {
            
            m_GunPaperFire.color = Color.clear;
            m_GunPaperFire.rectTransform.anchoredPosition = new Vector2(-342, -326);
            
            // The smoke grows from zero in 0.25 s, rises to y -300 over 2 s, and fades in and back
            // out over 2 s.
            m_GunSmoke.rectTransform.localScale = Vector3.zero;
            m_GunSmoke.rectTransform.anchoredPosition = new Vector2(-162,-313);
            m_GunSmoke.rectTransform.DOScale(Vector3.one, 0.25f);
            m_GunSmoke.rectTransform.DOAnchorPosY(-300, 2);
            m_GunSmoke.DOFade(1, 1).SetLoops(2, LoopType.Yoyo);
            
            SoundManager.Instance.PlayEffect(SoundName.effect_fire);
            // The tomato arcs with a jump power of 400 for 2 s, then is hidden and reset to the
            // origin.
            m_Tomato.rectTransform.DOJumpAnchorPos(m_TargetPos[index], 400, 1, 2).OnComplete(() =>
            {
                // After shots 0 and 1 the triggers 0 and 1 become clickable again; after the third
                // shot they stay off.
                if (index < 2)
                {
                    for (int i = 0; i < 2; i++)
                        m_GunTriggers[i].raycastTarget = true;
                }

                m_Tomato.color = Color.clear;
                m_Tomato.rectTransform.anchoredPosition = Vector2.zero;
                m_GunSigns[index].color = Color.white;
                SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
            });
            //震动
            GetComponent<RectTransform>().DOShakeScale(0.5f, 0.05f, 100).OnComplete(() =>
            {
                // Restores the scale once the shake completes.
                GetComponent<RectTransform>().localScale = Vector3.one;
            });
        });
        
        // Example: GunIndex 1 gives num 2, which is below 3, so the three operations are removed.
        // GunIndex 2 gives num 3, so the else branch runs instead.
        num++;
        if (num < 3)
        {
            LevelManager.Instance.RemoveOperation(LevelOperation.SetL8Match);
            LevelManager.Instance.RemoveOperation(LevelOperation.SetL8Tomato);
            LevelManager.Instance.RemoveOperation(LevelOperation.SetL8GunPaper);
        }
        else
        {
            //删除火柴
            m_StepNow = 16;
            // The match is deleted here only if SetL8Match2 has already run; otherwise SetL8Match2
            // deletes it later.
            if(LevelManager.Instance.GetOperation(LevelOperation.SetL8Match2).ToBool()) WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).DeleteItem(ItemName.L8Match);
        }
        
        LevelManager.Instance.SaveOperation(LevelOperation.GunIndex,num.ToString());
    }

    public void SetL8Match2()
    {
        var num = LevelManager.Instance.GetOperation(LevelOperation.GunIndex).ToInt();
        // Removes the match only after three shots; this pairs with the deletion in SetL8Match.
        if(num >=3) WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).DeleteItem(ItemName.L8Match);
    }
		
    public void Pop8Stove()
    {
        // Clicks on m_Pulps[3] are blocked until the whole chain ends, about 5 s later.
        m_Pulps[3].raycastTarget = false;
        m_Pulps[4].color= Color.clear;
        m_Pulps[2].color = Color.white;
        // The fill runs from 1 s to 1.5 s. After it, m_Pulps[1] fades in and the image drains from
        // 3.5 s to 4 s. The final fades then end near 5 s.
        m_Pulps[0].DOFillAmount(1,0.5f).SetDelay(1).OnComplete(() =>
        {
            m_Pulps[0].fillOrigin = 0;
            m_Pulps[1].DOFade(1, 1);
            m_Pulps[0].DOFillAmount(0, 0.5f).SetDelay(2).OnComplete(() =>
            {
                m_Pulps[2].DOFade(0, .5f);
                m_Pulps[4].DOColor(Color.white, 1);
                m_Pulps[1].DOFade(0, 1).OnComplete(() =>
                {
                    m_Pulps[3].raycastTarget = true;
                    
                });
            });
        });
    }
}
