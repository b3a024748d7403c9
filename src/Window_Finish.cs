/*
 * Runs the final minigame: a pointer swings across a bar, and the player holds the mouse button
 * while it crosses a random yellow zone that has a narrower green zone inside it. Each swing gives
 * one result (miss, great or perfect), and that result sets how hard the target is pushed upward,
 * while the shrinking ox bar works as a timer. Refresh must run before Update can play, because it
 * resets all swing state, starts the timer tween and clears m_Finish; Finish stops Update and
 * hides the zones. If the target passes 595 the player wins and the timer is killed; if the timer
 * completes first the player loses and the game-over window opens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Window_Finish : WindowBase
{
    public Image[] m_FinalImages;

    public Image m_ScreenImage;

    public Image m_Light;

    public Text m_Text;

    public Color[] m_TextColor;

    public RectTransform m_FinalText;

    public RectTransform m_MainTrans;

    public RectTransform m_FishTrans;

    public RectTransform m_TargetTrans;

    public RectTransform m_OxTrans;

    public RectTransform m_FisnTrans;

    public RectTransform m_RotatePointer;

    public RectTransform[] m_GreenTrans;

    public RectTransform[] m_YellowTrans;

    public GameObject m_ShareGo;

    /// <summary>
    /// Degrees per second the pointer rotates. Its sign gives the swing direction, and
    /// ChangeDirection flips it.
    /// </summary>
    private float m_RotateSpeed;

    /// <summary>
    /// Current upward speed of the target. A hit sets it and it decays every frame.
    /// </summary>
    private float m_SpeedUp;

    /// <summary>
    /// Floor that a great or perfect raises m_SpeedUp to. It grows with consecutive perfects and
    /// resets on a miss.
    /// </summary>
    private float m_BaseSpeedUp;

    /// <summary>
    /// Degrees swung since the last direction change. It is negative while m_RotateSpeed is
    /// negative.
    /// </summary>
    private float m_RotateValue;

    private float m_YellowStartPos;

    private float m_YellowWidth;

    private float m_GreenStartPos;

    private float m_GreenWidth;

    /// <summary>
    /// Result of the current swing: -1 until judged, then 0 miss, 1 great, 2 perfect. It also
    /// indexes m_SoundName and m_TextColor.
    /// </summary>
    private int m_Value;

    private int m_PerfectCount;

    private bool m_Finish;

    /// <summary>
    /// Counts Btn_FinalClick presses, so the first press shares and later ones leave the window.
    /// </summary>
    private int m_FinalTime;

    private Sequence m_TextTweener;

    private Tweener m_FishTweener;

    private float m_RegionSpeed = 100f;

    private float m_RegionBaseSpeed = 10f;

    private float m_RegionChargeWidth = 50f;

    private string[] m_SoundName = new string[] { "effect_miss", "effect_water", "effect_water" };

    public override void Init(WindowName windowName)
    {
        base.Init(windowName);
        // Built once and kept paused with auto-kill off, so Update can replay it with Restart on
        // each result. The text rises to y 275 and fades out over 1 s while it pops to full scale
        // in 0.5 s.
        m_TextTweener = DOTween.Sequence()
            .Append(m_Text.rectTransform.DOAnchorPosY(275f, 1f, false))
            .Insert(0f, m_Text.rectTransform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack))
            .Insert(0f, m_Text.DOFade(0f, 1f))
            .SetAutoKill(false)
            .Pause();
    }

    public override void OnOpen()
    {
        base.OnOpen();
        Refresh();
    }

    public void Refresh()
    {
        m_RotateSpeed = -m_RegionSpeed;
        m_PerfectCount = 0;
        m_Value = -1;
        m_SpeedUp = 0f;
        m_RotateValue = 0f;
        m_FinalTime = 0;
        m_BaseSpeedUp = m_RegionBaseSpeed;
        m_OxTrans.sizeDelta = new Vector2(50f, 545f);
        m_TargetTrans.anchoredPosition = new Vector2(-15f, 20.5f);
        m_ScreenImage.color = Color.clear;
        m_FinalImages[0].enabled = m_FinalImages[1].enabled = false;
        m_FinalText.localScale = Vector3.zero;
        m_FinalImages[0].raycastTarget = true;
        int oxTime;
        // Once every level is unlocked the timer is fixed at 70 s. Otherwise it uses the stored
        // value, which each loss raises.
        if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelMax, string.Empty).ToInt() >= 10)
        {
            oxTime = 70;
        }
        else
        {
            oxTime = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyOxTime, "70").ToInt();
        }
        RandomPos();
        // The ox bar's height shrinks from 545 to 0 over oxTime seconds; reaching 0 means time ran
        // out.
        m_OxTrans.DOSizeDelta(new Vector2(50f, 0f), oxTime, false).OnComplete(delegate
        {
            Finish();
            m_ScreenImage.DOColor(Color.red, 1f);
            m_ScreenImage.DOColor(Color.black, 1f).SetDelay(0.5f).OnComplete(delegate
            {
                WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowGameOver();
            });
            // Each timeout adds 10 s to the stored timer for the next attempt, e.g. 70 becomes 80.
            int nextOxTime = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyOxTime, "70").ToInt();
            nextOxTime += 10;
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyOxTime, nextOxTime.ToString());
        });
        // Cleared last, so Update resumes only after the zones and timer are set up.
        m_Finish = false;
    }

    private void Finish()
    {
        m_Finish = true;
        // Zeroing the sizes and positions hides both zones, so nothing can be judged after the
        // game ends.
        m_YellowTrans[0].sizeDelta = m_GreenTrans[0].sizeDelta = Vector2.zero;
        m_YellowTrans[0].anchoredPosition = m_YellowTrans[1].anchoredPosition = m_GreenTrans[0].anchoredPosition = m_GreenTrans[1].anchoredPosition = Vector2.zero;
        m_RotatePointer.rotation = Quaternion.Euler(0f, 0f, 70f);
    }

    private void Update()
    {
        if (m_Finish)
        {
            return;
        }
        Vector2 mainPos = m_MainTrans.anchoredPosition;
        // Tilting the device drifts the main panel by 20 units per frame per unit of acceleration,
        // clamped to ±81 horizontally and ±37.5 vertically.
        mainPos += (Vector2)Input.acceleration * 20f;
        mainPos.x = Mathf.Clamp(mainPos.x, -81f, 81f);
        mainPos.y = Mathf.Clamp(mainPos.y, -37.5f, 37.5f);
        m_MainTrans.anchoredPosition = mainPos;
        Vector2 targetPos = m_TargetTrans.anchoredPosition;
        float deltaTime = Time.deltaTime;
        targetPos += new Vector2(0f, deltaTime * m_SpeedUp);
        m_TargetTrans.anchoredPosition = targetPos;
        // The decay is proportional to the speed itself, so a push fades out smoothly; e.g. at 60
        // fps a speed of 10 loses about 0.17 in one frame.
        m_SpeedUp -= deltaTime * m_SpeedUp;
        if (m_SpeedUp < 0f)
        {
            m_SpeedUp = 0f;
        }
        // Light alpha tracks progress toward the 595 goal, e.g. y 297.5 gives half opacity.
        m_Light.color = new Color(1f, 1f, 1f, targetPos.y / 595f);
        if (targetPos.y > 595f)
        {
            m_OxTrans.DOKill(false);
            Finish();
            // Winning stores a max level of 10, which unlocks level selection on the start window
            // and fixes the timer at 70 s.
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelMax, "10");
            m_ScreenImage.DOColor(Color.black, 2f).OnComplete(delegate
            {
                m_FinalImages[0].enabled = m_FinalImages[1].enabled = true;
                m_ScreenImage.DOColor(Color.clear, 2f);
            });
            return;
        }
        float step = m_RotateSpeed * Time.deltaTime;
        m_RotatePointer.Rotate(new Vector3(0f, 0f, step));
        m_RotateValue += step;
        float angle;
        float pointerPos;
        // Maps the swing onto the 559-unit bar so pointerPos always counts from the same end. With
        // negative speed it rises from 0 to 559, and moving the other way it falls from 559 to 0;
        // e.g. 70 degrees into a swing gives 279.5 either way.
        if (m_RotateValue < 0f)
        {
            angle = -m_RotateValue;
            pointerPos = angle / 140f * 559f;
        }
        else
        {
            angle = m_RotateValue;
            pointerPos = (1f - angle / 140f) * 559f;
        }
        int result = -1;
        // Judged only once per swing, and holding the button counts as well as pressing it. A
        // press before the zone, or the pointer passing the zone untouched, is a miss. Inside the
        // yellow zone is a great, and strictly inside the green zone is a perfect.
        if (m_Value == -1)
        {
            if (m_RotateSpeed < 0f)
            {
                if (pointerPos > m_YellowStartPos + m_YellowWidth)
                {
                    result = 0;
                }
                else if (Input.GetMouseButton(0))
                {
                    if (pointerPos >= m_YellowStartPos)
                    {
                        if (pointerPos > m_GreenStartPos && pointerPos < m_GreenStartPos + m_GreenWidth)
                        {
                            result = 2;
                        }
                        else
                        {
                            result = 1;
                        }
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }
            else if (pointerPos < m_YellowStartPos)
            {
                result = 0;
            }
            else if (Input.GetMouseButton(0))
            {
                if (pointerPos <= m_YellowStartPos + m_YellowWidth)
                {
                    if (pointerPos > m_GreenStartPos && pointerPos < m_GreenStartPos + m_GreenWidth)
                    {
                        result = 2;
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else
                {
                    result = 0;
                }
            }
        }
        if (result != -1)
        {
            UIRoot.Instance.ShowClickEffect();
            SoundManager.Instance.PlayEffect(m_SoundName[result]);
            m_Text.color = m_TextColor[result];
            m_TextTweener.Restart(true, -1f);
            if (result == 1)
            {
                m_Text.text = "Great!";
                if (m_SpeedUp < m_BaseSpeedUp)
                {
                    m_SpeedUp = m_BaseSpeedUp;
                }
            }
            else if (result == 2)
            {
                m_PerfectCount++;
                m_Text.text = "Perfect! X" + m_PerfectCount;
                SoundManager.Instance.PlayEffect(SoundName.effect_start, 1f);
                // Each perfect raises the floor by half the chain length, e.g. the first adds 0.5
                // and the second adds 1, taking it from 10 to 11.5.
                m_BaseSpeedUp += m_RegionBaseSpeed * m_PerfectCount * 0.05f;
                if (m_SpeedUp < m_BaseSpeedUp)
                {
                    m_SpeedUp = m_BaseSpeedUp;
                }
                MyUtility.Shake(0);
            }
            else
            {
                m_Text.text = "Miss";
                // A miss drops the floor back to the base of 10, though the current speed keeps
                // decaying from where it was.
                m_BaseSpeedUp = m_RegionBaseSpeed;
            }
            m_Value = result;
        }
        // 140 degrees is a full swing between the ±70-degree ends.
        if (angle > 140f)
        {
            ChangeDirection();
        }
        RandomFish();
    }

    /// <summary>
    /// Snaps the pointer exactly to the end it reached, which drops any overshoot, then reverses
    /// direction. A great keeps the speed, a perfect adds 10 degrees per second, and anything else
    /// resets the speed to 100 and breaks the perfect chain; e.g. -100 after a perfect becomes 110.
    /// The zones are then re-rolled for the next swing.
    /// </summary>
    private void ChangeDirection()
    {
        m_RotateValue = 0f;
        float sign = Mathf.Sign(m_RotateSpeed);
        m_RotatePointer.rotation = Quaternion.Euler(0f, 0f, sign * 70f);
        if (m_Value == 1)
        {
            m_RotateSpeed = sign * Mathf.Abs(m_RotateSpeed) * -1f;
        }
        else if (m_Value == 2)
        {
            m_RotateSpeed = sign * (Mathf.Abs(m_RotateSpeed) + m_RegionSpeed * 0.1f) * -1f;
        }
        else
        {
            m_RotateSpeed = sign * m_RegionSpeed * -1f;
            m_PerfectCount = 0;
        }
        m_Value = -1;
        RandomPos();
    }

    /// <summary>
    /// Runs only one fish crossing at a time. When no fish is moving, a roll of 0 to 5 out of 0 to
    /// 999 (6 in 1000 per frame) sends it between random heights from 0 to 849. It goes right to
    /// left in 3 s, or mirrored left to right in 3, 4 or 5 s.
    /// </summary>
    private void RandomFish()
    {
        if (m_FishTweener != null && m_FishTweener.IsPlaying())
        {
            return;
        }
        if (Random.Range(0, 1000) > 5)
        {
            return;
        }
        float[] posY = new float[]
        {
            Random.Range(0, 850),
            Random.Range(0, 850)
        };
        int direction = Random.Range(0, 2);
        if (direction == 0)
        {
            m_FishTrans.localScale = Vector3.one;
            m_FishTrans.anchoredPosition = new Vector2(950f, posY[0]);
            m_FishTweener = m_FishTrans.DOAnchorPos(new Vector2(-950f, posY[1]), 3f, false);
        }
        else
        {
            m_FishTrans.localScale = new Vector3(-1f, -1f, 1f);
            m_FishTrans.anchoredPosition = new Vector2(-950f, posY[0]);
            m_FishTweener = m_FishTrans.DOAnchorPos(new Vector2(950f, posY[1]), Random.Range(3, 6), false);
        }
    }

    /// <summary>
    /// Re-rolls the zones on the 559-unit bar. Yellow is 100 wide and starts between 100 and 359;
    /// green is 50 wide, starts 25 in and sits centred in yellow. E.g. a yellow start of 200 gives
    /// yellow 200–300 and green 225–275. Index 1 of each pair mirrors index 0 on the negative side.
    /// </summary>
    private void RandomPos()
    {
        m_GreenWidth = m_RegionChargeWidth;
        m_YellowWidth = m_RegionChargeWidth * 2f;
        m_YellowStartPos = Random.Range(100f, 559f - m_YellowWidth - 100f);
        m_YellowTrans[0].sizeDelta = new Vector2(m_YellowWidth, 202f);
        m_YellowTrans[0].anchoredPosition = new Vector2(m_YellowStartPos, 0f);
        m_YellowTrans[1].anchoredPosition = new Vector2(-m_YellowStartPos, 0f);
        m_GreenStartPos = m_YellowStartPos + m_RegionChargeWidth * 0.5f;
        m_GreenTrans[0].sizeDelta = new Vector2(m_RegionChargeWidth, 202f);
        m_GreenTrans[0].anchoredPosition = new Vector2(m_GreenStartPos, 0f);
        m_GreenTrans[1].anchoredPosition = new Vector2(-m_GreenStartPos, 0f);
    }

    public void Btn_FinalClick()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        // The first press shares. Later presses disable the button and slam the text in from ten
        // times its size; after 2 s they open the more-games page and return to the start window
        // behind a transition.
        if (m_FinalTime == 0)
        {
            MyUtility.Share("Mr.Unchain - EscapeTheDeepSea", AppConst.LikeUrl);
            m_FinalTime++;
        }
        else
        {
            m_FinalImages[0].raycastTarget = false;
            m_FinalText.localScale = new Vector2(10f, 10f);
            m_FinalText.DOScale(Vector3.one, 0.25f);
            CoroutineManager.Instance.DelayTime(2f, delegate
            {
                Application.OpenURL(AppConst.MoreGameUrl);
                UIRoot.Instance.ShowTransition(delegate
                {
                    WindowManager.Instance.CloseWindow(WindowName.Window_Finish);
                    WindowManager.Instance.OpenWindow<Window_Start>(WindowName.Window_Start);
                }, true, null);
            }, null);
        }
    }
}
