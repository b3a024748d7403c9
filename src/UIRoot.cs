/*
 * Fits the interface to the screen and drives its shared animations. Init must run first: it
 * publishes Instance, computes the fit from the CanvasScaler and builds the paused, reusable
 * tweens that the other methods restart, pause or rewind. Each frame, a primary press plays the
 * tap effect unless it lands on UI. The spinner, top notice, screen fade and pop-up each pair a
 * show call with a hide call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class UIRoot : MonoBehaviour
{
	public RectTransform[] m_FullScreenTrans;
	public RectTransform[] m_FullScreenScaleTrans;
	public RectTransform[] m_WindowPanels;
	public RectTransform[] m_LevelPanel;
	public RectTransform m_ClickEffect;
	public Image m_TransitionBG;
	public Image m_LoadingBG;
	public Image m_LoadingSign;
	public Image m_PopCloseTrigger;
	public Image m_PopFG;
	public Image m_TopBG;
	public Text m_TopText;
	public GraphicRaycaster m_UIRaycaster;

	private Tweener m_LoadingSignTweener;
	private Tweener m_PopOpenTweener;
	private Sequence m_ClickTweener;

	public static UIRoot Instance { get; private set; }
	public Vector2 m_FullScreenScale { get; private set; }
	public Vector2 m_FullScreenSize { get; private set; }
	public Vector2 m_RealScreenSize { get; private set; }
	public Vector2 m_RealScreenScale { get; private set; }
	public float m_AdScale { get; private set; }

	public void Init()
	{
		Instance = this;

		// SetShrink must run before the loops below, which apply the size and scale it computes.
		SetShrink();

		for (int i = 0; i < m_FullScreenTrans.Length; i++)
		{
			m_FullScreenTrans[i].sizeDelta = m_FullScreenSize;
		}

		for (int i = 0; i < m_FullScreenScaleTrans.Length; i++)
		{
			m_FullScreenScaleTrans[i].localScale = m_FullScreenScale;
		}

		// Tweens are built once with auto-kill off so they can be restarted. The spinner turns a
		// full circle every 2 seconds, forever.
		m_LoadingSignTweener = m_LoadingSign.rectTransform.DORotate(new Vector3(0, 0, -360), 2, RotateMode.FastBeyond360)
										.SetEase(Ease.Linear)
										.SetAutoKill(false)
										.SetLoops(-1, LoopType.Restart)
										.Pause();

		// Needs at least two entries in m_LevelPanel. The opening pop-up grows to unit scale with
		// a slight overshoot.
		m_PopOpenTweener = m_LevelPanel[1].parent.DOScale(Vector3.one, 0.2f)
										.SetEase(Ease.OutBack)
										.SetAutoKill(false)
										.Pause();

		// Grows the tap marker over 1 second and fades it out during the last half second.
		m_ClickTweener = DOTween.Sequence()
							.Append(m_ClickEffect.DOScale(Vector3.one, 1))
							.Insert(0.5f, m_ClickEffect.GetComponent<Image>().DOFade(0, 0.5f))
							.SetAutoKill(false)
							.Pause();
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			ShowClickEffect();
		}
	}

	public void ShowClickEffect()
	{
		PointerEventData eventData = new PointerEventData(EventSystem.current)
		{
			position = Input.mousePosition
		};
		List<RaycastResult> resultList = new List<RaycastResult>();
		m_UIRaycaster.Raycast(eventData, resultList);
		// Any hit means the press landed on UI, so no effect is shown there.
		if (resultList.Count > 0)
		{
			return;
		}

		m_ClickEffect.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		m_ClickTweener.Restart(true, -1);
	}

	private void SetShrink()
	{
		m_RealScreenSize = new Vector2(Screen.width, Screen.height);
		CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
		float n1 = m_RealScreenSize.y / canvasScaler.referenceResolution.y;
		float n2 = m_RealScreenSize.x / canvasScaler.referenceResolution.x;
		// The axis that scales less is matched and the other stretches. For example, a 1080x1920
		// reference on a 1080x2340 screen gives n1 1.21875 and n2 1, so width is matched, h is
		// 1.21875 and full-screen panels become 1080x2340.
		if (n1 >= n2)
		{
			m_AdScale = n2;
			m_RealScreenScale = new Vector2(n2, n2);
			canvasScaler.matchWidthOrHeight = 0f;
			float h = m_RealScreenSize.y / (canvasScaler.referenceResolution.y * n2);
			m_FullScreenScale = new Vector2(1, h);
			m_FullScreenSize = new Vector2(canvasScaler.referenceResolution.x, h * canvasScaler.referenceResolution.y);
		}
		else
		{
			m_AdScale = n1;
			m_RealScreenScale = new Vector2(n1, n1);
			canvasScaler.matchWidthOrHeight = 1f;
			float w = m_RealScreenSize.x / (canvasScaler.referenceResolution.x * n1);
			m_FullScreenScale = new Vector2(w, 1);
			m_FullScreenSize = new Vector2(w * canvasScaler.referenceResolution.x, canvasScaler.referenceResolution.y);
		}
	}

	public void ShowLoading()
	{
		m_LoadingBG.enabled = m_LoadingSign.enabled = true;
		m_LoadingSignTweener.Restart(true, -1);
	}

	public void HideLoading()
	{
		m_LoadingBG.enabled = m_LoadingSign.enabled = false;
		m_LoadingSignTweener.Pause();
	}

	public void ShowTransition(Action finishCallBack = null, bool autoBack = false, Action backfinishCallBack = null)
	{
		SoundManager.Instance.PlayEffect(SoundName.effect_transation);
		// Blocks clicks during the fade. HideTransition clears this when its fade completes.
		m_TransitionBG.raycastTarget = true;
		// With autoBack, the fade reverses as soon as it finishes, and backfinishCallBack runs
		// after that.
		if (autoBack)
		{
			if (finishCallBack != null)
			{
				finishCallBack += () => { HideTransition(backfinishCallBack); };
			}
			else
			{
				finishCallBack = () => { HideTransition(backfinishCallBack); };
			}
		}
		m_TransitionBG.material.DOFloat(1, "_Progress", 1)
					.SetUpdate(false)
					.OnComplete(() =>
					{
						if (finishCallBack != null)
						{
							finishCallBack();
						}
					});
	}

	public void HideTransition(Action finishCallBack = null)
	{
		m_TransitionBG.material.DOFloat(0, "_Progress", 1)
					.SetUpdate(false)
					.OnComplete(() =>
					{
						m_TransitionBG.raycastTarget = false;
						if (finishCallBack != null)
						{
							finishCallBack();
						}
					});
	}

	public void ShowTop(string languageID)
	{
		string content = LanguageManager.Instance.GetLanguage(languageID);
		ShowTopText(content);
	}

	public void ShowTopText(string txt)
	{
		m_TopText.text = txt;
		// Shows the notice for 0.25 seconds per character, with a 3 second minimum: 8 characters
		// stay 3 seconds and 20 characters stay 5.
		CoroutineManager.Instance.DelayTime(Mathf.Max(3f, txt.Length * 0.25f), HideTop, "TopText");
		m_TopBG.enabled = m_TopText.enabled = true;
	}

	public void HideTop()
	{
		m_TopBG.enabled = m_TopText.enabled = false;
	}

	public void ShowPops(bool showFG)
	{
		m_PopCloseTrigger.enabled = true;
		m_PopFG.enabled = showFG;
		m_PopOpenTweener.Restart(true, -1);
		AdManager.Instance.ShowBannerDown();
	}

	public void HidePops()
	{
		m_PopCloseTrigger.enabled = m_PopFG.enabled = false;
		// Rewind returns the pop-up to its starting scale so the next ShowPops grows it again.
		m_PopOpenTweener.Rewind();
		AdManager.Instance.HideBannerDown();
	}

	public void ClosePop()
	{
		SoundManager.Instance.PlayEffect(SoundName.effect_uiclick);
		LevelManager.Instance.ClosePopNow();
	}
}
