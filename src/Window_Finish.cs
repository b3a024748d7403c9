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

    private float m_RotateSpeed;

    private float m_SpeedUp;

    private float m_BaseSpeedUp;

    private float m_RotateValue;

    private float m_YellwoStartPos;

    private float m_YellowWidth;

    private float m_GreenStartPos;

    private float m_GreenWidth;

    private int m_Value;

    private int m_PerfectCount;

    private bool m_Finish;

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
        this.m_TextTweener = DOTween.Sequence()
            .Append(this.m_Text.rectTransform.DOAnchorPosY(275f, 1f, false))
            .Insert(0f, this.m_Text.rectTransform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack))
            .Insert(0f, this.m_Text.DOFade(0f, 1f))
            .SetAutoKill(false)
            .Pause();
    }

    public override void OnOpen()
    {
        base.OnOpen();
        this.Refresh();
    }

    public void Refresh()
    {
        this.m_RotateSpeed = -this.m_RegionSpeed;
        this.m_PerfectCount = 0;
        this.m_Value = -1;
        this.m_SpeedUp = 0f;
        this.m_RotateValue = 0f;
        this.m_FinalTime = 0;
        this.m_BaseSpeedUp = this.m_RegionBaseSpeed;
        this.m_OxTrans.sizeDelta = new Vector2(50f, 545f);
        this.m_TargetTrans.anchoredPosition = new Vector2(-15f, 20.5f);
        this.m_ScreenImage.color = Color.clear;
        this.m_FinalImages[0].enabled = this.m_FinalImages[1].enabled = false;
        this.m_FinalText.localScale = Vector3.zero;
        this.m_FinalImages[0].raycastTarget = true;
        int oxTime;
        if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelMax, string.Empty).ToInt() >= 10)
        {
            oxTime = 70;
        }
        else
        {
            oxTime = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyOxTime, "70").ToInt();
        }
        this.RandomPos();
        this.m_OxTrans.DOSizeDelta(new Vector2(50f, 0f), (float)oxTime, false).OnComplete(delegate
        {
            this.Finish();
            this.m_ScreenImage.DOColor(Color.red, 1f);
            this.m_ScreenImage.DOColor(Color.black, 1f).SetDelay(0.5f).OnComplete(delegate
            {
                WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowGameOver();
            });
            int nextOxTime = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyOxTime, "70").ToInt();
            nextOxTime += 10;
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyOxTime, nextOxTime.ToString());
        });
        this.m_Finish = false;
    }

    private void Finish()
    {
        this.m_Finish = true;
        this.m_YellowTrans[0].sizeDelta = this.m_GreenTrans[0].sizeDelta = Vector2.zero;
        this.m_YellowTrans[0].anchoredPosition = this.m_YellowTrans[1].anchoredPosition = this.m_GreenTrans[0].anchoredPosition = this.m_GreenTrans[1].anchoredPosition = Vector2.zero;
        this.m_RotatePointer.rotation = Quaternion.Euler(0f, 0f, 70f);
    }

    private void Update()
    {
        if (this.m_Finish)
        {
            return;
        }
        Vector2 mainPos = this.m_MainTrans.anchoredPosition;
        mainPos += (Vector2)Input.acceleration * 20f;
        mainPos.x = Mathf.Clamp(mainPos.x, -81f, 81f);
        mainPos.y = Mathf.Clamp(mainPos.y, -37.5f, 37.5f);
        this.m_MainTrans.anchoredPosition = mainPos;
        Vector2 targetPos = this.m_TargetTrans.anchoredPosition;
        float deltaTime = Time.deltaTime;
        targetPos += new Vector2(0f, deltaTime * this.m_SpeedUp);
        this.m_TargetTrans.anchoredPosition = targetPos;
        this.m_SpeedUp -= deltaTime * this.m_SpeedUp;
        if (this.m_SpeedUp < 0f)
        {
            this.m_SpeedUp = 0f;
        }
        this.m_Light.color = new Color(1f, 1f, 1f, targetPos.y / 595f);
        if (targetPos.y > 595f)
        {
            this.m_OxTrans.DOKill(false);
            this.Finish();
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelMax, "10");
            this.m_ScreenImage.DOColor(Color.black, 2f).OnComplete(delegate
            {
                this.m_FinalImages[0].enabled = this.m_FinalImages[1].enabled = true;
                this.m_ScreenImage.DOColor(Color.clear, 2f);
            });
            return;
        }
        float step = this.m_RotateSpeed * Time.deltaTime;
        this.m_RotatePointer.Rotate(new Vector3(0f, 0f, step));
        this.m_RotateValue += step;
        float angle;
        float pointerPos;
        if (this.m_RotateValue < 0f)
        {
            angle = -this.m_RotateValue;
            pointerPos = angle / 140f * 559f;
        }
        else
        {
            angle = this.m_RotateValue;
            pointerPos = (1f - angle / 140f) * 559f;
        }
        int result = -1;
        if (this.m_Value == -1)
        {
            if (this.m_RotateSpeed < 0f)
            {
                if (pointerPos > this.m_YellwoStartPos + this.m_YellowWidth)
                {
                    result = 0;
                }
                else if (Input.GetMouseButton(0))
                {
                    if (pointerPos >= this.m_YellwoStartPos)
                    {
                        if (pointerPos > this.m_GreenStartPos && pointerPos < this.m_GreenStartPos + this.m_GreenWidth)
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
            else if (pointerPos < this.m_YellwoStartPos)
            {
                result = 0;
            }
            else if (Input.GetMouseButton(0))
            {
                if (pointerPos <= this.m_YellwoStartPos + this.m_YellowWidth)
                {
                    if (pointerPos > this.m_GreenStartPos && pointerPos < this.m_GreenStartPos + this.m_GreenWidth)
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
            SoundManager.Instance.PlayEffect(this.m_SoundName[result]);
            this.m_Text.color = this.m_TextColor[result];
            this.m_TextTweener.Restart(true, -1f);
            if (result == 1)
            {
                this.m_Text.text = "Great!";
                if (this.m_SpeedUp < this.m_BaseSpeedUp)
                {
                    this.m_SpeedUp = this.m_BaseSpeedUp;
                }
            }
            else if (result == 2)
            {
                this.m_PerfectCount++;
                this.m_Text.text = "Perfect! X" + this.m_PerfectCount;
                SoundManager.Instance.PlayEffect(SoundName.effect_start, 1f);
                this.m_BaseSpeedUp += this.m_RegionBaseSpeed * this.m_PerfectCount * 0.05f;
                if (this.m_SpeedUp < this.m_BaseSpeedUp)
                {
                    this.m_SpeedUp = this.m_BaseSpeedUp;
                }
                MyUtility.Shake(0);
            }
            else
            {
                this.m_Text.text = "Miss";
                this.m_BaseSpeedUp = this.m_RegionBaseSpeed;
            }
            this.m_Value = result;
        }
        if (angle > 140f)
        {
            this.ChangeDirection();
        }
        this.RandomFish();
    }

    private void ChangeDirection()
    {
        this.m_RotateValue = 0f;
        float sign = Mathf.Sign(this.m_RotateSpeed);
        this.m_RotatePointer.rotation = Quaternion.Euler(0f, 0f, sign * 70f);
        if (this.m_Value == 1)
        {
            this.m_RotateSpeed = sign * Mathf.Abs(this.m_RotateSpeed) * -1f;
        }
        else if (this.m_Value == 2)
        {
            this.m_RotateSpeed = sign * (Mathf.Abs(this.m_RotateSpeed) + this.m_RegionSpeed * 0.1f) * -1f;
        }
        else
        {
            this.m_RotateSpeed = sign * this.m_RegionSpeed * -1f;
            this.m_PerfectCount = 0;
        }
        this.m_Value = -1;
        this.RandomPos();
    }

    private void RandomFish()
    {
        if (this.m_FishTweener != null && this.m_FishTweener.IsPlaying())
        {
            return;
        }
        if (Random.Range(0, 1000) > 5)
        {
            return;
        }
        float[] array = new float[]
        {
            (float)Random.Range(0, 850),
            (float)Random.Range(0, 850)
        };
        int direction = Random.Range(0, 2);
        if (direction == 0)
        {
            this.m_FishTrans.localScale = Vector3.one;
            this.m_FishTrans.anchoredPosition = new Vector2(950f, array[0]);
            this.m_FishTweener = this.m_FishTrans.DOAnchorPos(new Vector2(-950f, array[1]), 3f, false);
        }
        else
        {
            this.m_FishTrans.localScale = new Vector3(-1f, -1f, 1f);
            this.m_FishTrans.anchoredPosition = new Vector2(-950f, array[0]);
            this.m_FishTweener = this.m_FishTrans.DOAnchorPos(new Vector2(950f, array[1]), (float)Random.Range(3, 6), false);
        }
    }

    private void RandomPos()
    {
        this.m_GreenWidth = this.m_RegionChargeWidth;
        this.m_YellowWidth = this.m_RegionChargeWidth * 2f;
        this.m_YellwoStartPos = Random.Range(100f, 559f - this.m_YellowWidth - 100f);
        this.m_YellowTrans[0].sizeDelta = new Vector2(this.m_YellowWidth, 202f);
        this.m_YellowTrans[0].anchoredPosition = new Vector2(this.m_YellwoStartPos, 0f);
        this.m_YellowTrans[1].anchoredPosition = new Vector2(-this.m_YellwoStartPos, 0f);
        this.m_GreenStartPos = this.m_YellwoStartPos + this.m_RegionChargeWidth * 0.5f;
        this.m_GreenTrans[0].sizeDelta = new Vector2(this.m_RegionChargeWidth, 202f);
        this.m_GreenTrans[0].anchoredPosition = new Vector2(this.m_GreenStartPos, 0f);
        this.m_GreenTrans[1].anchoredPosition = new Vector2(-this.m_GreenStartPos, 0f);
    }

    public void Btn_FinalClick()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        if (this.m_FinalTime == 0)
        {
            MyUtility.Share("Mr.Unchain - EscapeTheDeepSea", AppConst.LikeUrl);
            this.m_FinalTime++;
        }
        else
        {
            this.m_FinalImages[0].raycastTarget = false;
            this.m_FinalText.localScale = new Vector2(10f, 10f);
            this.m_FinalText.DOScale(Vector3.one, 0.25f);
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
