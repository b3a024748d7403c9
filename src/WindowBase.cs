/*
 * Base for every window. Init fits full-screen parts to the screen and prepares the open
 * animation; OnOpen shows the window on top, refreshes texts only when the language changed and
 * replays the animation; OnClose hides it. The windows here call these base versions first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public enum WindowName
{
    Window_Start,
    Window_Bag,
    Window_Chat,
    Window_Setting,
    Window_Tip,
    Window_Store,
    Window_CW,
    Window_Pause,
    Window_Finish
}

public enum Depth
{
    Down,
    Mid,
    Top
}

public class WindowBase : MonoBehaviour
{
    public Depth m_Depth;
    public RectTransform[] m_FullScreenSizeTrans, m_FullScreenScaleTrans;
    public Text[] m_LnaguageTexts;
    public string[] m_LanguageTextID;
    public bool m_AnimOpen;

    Tweener m_OpenTweener;

    /// <summary>
    /// Starts at -1, so the first open refreshes unless the manager reports -1.
    /// </summary>
    int m_LanguageNow = -1;
    public WindowName m_WindowName
    {
        get; private set;
    }

    public virtual void Init(WindowName windowName)
    {
        m_WindowName = windowName;

        for (int i = 0; i < m_FullScreenSizeTrans.Length; i++)
            m_FullScreenSizeTrans[i].sizeDelta = UIRoot.Instance.m_FullScreenSize;

        for (int i = 0; i < m_FullScreenScaleTrans.Length; i++)
            m_FullScreenScaleTrans[i].localScale = UIRoot.Instance.m_FullScreenScale;

        if (m_AnimOpen)
        {
            // Needs a child named Root; the tween stays paused and is not auto-killed, so Restart
            // can replay it on every open.
            Transform root = transform.Find("Root");
            root.localScale = Vector3.zero;
            m_OpenTweener = root.DOScale(Vector3.one, 0.15f).SetEase(Ease.OutBack).SetAutoKill(false).Pause();
        }
    }

    /// <summary>
    /// 顯示場景
    /// </summary>
    public virtual void OnOpen()
    {
        if (!gameObject.activeInHierarchy)
            gameObject.SetActive(true);

        // Last sibling draws this window over the others under the same parent.
        transform.SetAsLastSibling();

        if (m_LanguageNow != LanguageManager.Instance.m_LanguageNow)
            RefreshLanguage();

        if (m_AnimOpen)
            m_OpenTweener.Restart();
    }
    /// <summary>
    /// 關閉場景
    /// </summary>
    public virtual void OnClose()
    {
        if (gameObject.activeInHierarchy)
            gameObject.SetActive(false);
    }
    /// <summary>
    /// 刷新語系
    /// </summary>
    public virtual void RefreshLanguage()
    {
        // The ID array must follow the text array's order, since text i takes the string for ID i.
        for (int i = 0; i < m_LnaguageTexts.Length; i++)
            m_LnaguageTexts[i].text = LanguageManager.Instance.GetLanguage(m_LanguageTextID[i]);

        m_LanguageNow = LanguageManager.Instance.m_LanguageNow;
    }
    /// <summary>
    /// 關閉場景按鈕
    /// </summary>
    public virtual void Btn_CloseWindow()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1.0f);
        OnClose();
    }
}
