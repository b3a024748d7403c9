/*
 * Main menu: loops a fading start prompt, drifts a decorative fish, and starts the saved level or,
 * once all levels are unlocked, shows a level picker. Starting goes through OpenLevel, which swaps
 * this window for the bag window and loads the level under a transition, then calls the level's
 * opened callback. Other buttons open settings, the store or external pages, unlock every level,
 * or wipe every saved file and cached entry and reinitialize game state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Window_Start : WindowBase
{
    public Image m_LevelBG;

    public Text m_StartText;

    public Sprite[] m_LevelSprites;

    public RectTransform m_MainTrans;

    public RectTransform m_FishTrans;

    public RectTransform m_LevelPanelScaleTrans;

    public GameObject m_LevelPanel;

    public GameObject[] m_AndroidGos;

    private Tweener m_FishTweener;

    private Tweener m_LevelPanelTweener;

    private int m_LevelIndex;

    private bool m_RemindNet;

    public override void Init(WindowName windowName)
    {
        base.Init(windowName);
        m_AndroidGos[0].SetActive(false);
        m_AndroidGos[1].SetActive(false);
        // Both tweens are built once, kept alive and paused; OnOpen and the buttons restart them.
        m_StartText.DOFade(0f, 2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).SetAutoKill(false).Pause();
        m_LevelPanelTweener = m_LevelPanelScaleTrans.DOScale(Vector3.one, 0.15f).SetEase(Ease.OutBack).SetAutoKill(false).Pause();
        SoundManager.Instance.PlayBGM(SoundName.bgm_game, 1f);
    }

    private void Update()
    {
        RandomFish();
    }

    /// <summary>
    /// Same spawn rule as the final window: 6 in 1000 frames start a crossing when no fish is
    /// moving, taking 3 s right to left or 3 to 5 s left to right.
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
            m_FishTrans.localScale = new Vector3(-1f, 1f, 1f);
            m_FishTrans.anchoredPosition = new Vector2(-950f, posY[0]);
            m_FishTweener = m_FishTrans.DOAnchorPos(new Vector2(950f, posY[1]), Random.Range(3, 6), false);
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();
        m_StartText.DORestart(true);
        // The picker starts on the saved current level, and its index selects the background
        // sprite.
        m_LevelIndex = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelNow, string.Empty).ToInt();
        m_LevelBG.sprite = m_LevelSprites[m_LevelIndex];
    }

    public override void OnClose()
    {
        base.OnClose();
        m_StartText.DOPause();
    }

    private void OpenLevel(int levelIndex)
    {
        // The swap happens inside the transition, and OpenedCallBack runs only after the
        // transition finishes, once LevelManager holds the opened level in m_LevelNow.
        UIRoot.Instance.ShowTransition(delegate
        {
            m_LevelPanel.SetActive(false);
            OnClose();
            WindowManager.Instance.OpenWindow<Window_Bag>(WindowName.Window_Bag);
            LevelManager.Instance.OpenLevel((LevelName)levelIndex, true);
        }, true, delegate
        {
            LevelManager.Instance.m_LevelNow.OpenedCallBack();
        });
    }

    public void Btn_Start()
    {
        // The offline reminder shows once per window instance; the next press proceeds whatever
        // the connection state.
        if (Application.internetReachability == NetworkReachability.NotReachable && !m_RemindNet)
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
            WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowRemindNet();
            m_RemindNet = true;
            return;
        }
        // A max level of 10 means all levels are unlocked, so the picker opens instead of starting
        // a level directly.
        if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelMax, string.Empty).ToInt() >= 10)
        {
            SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
            m_LevelPanelTweener.Restart(true, -1f);
            m_LevelPanel.SetActive(true);
            return;
        }
        // Blocks input with the transition background while the prompt blinks.
        UIRoot.Instance.m_TransitionBG.raycastTarget = true;
        SoundManager.Instance.PlayEffect(SoundName.effect_start, 1f);
        m_StartText.DORewind(true);
        int levelNow = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelNow, "0").ToInt();
        // Four 0.25 s yoyo loops blink the prompt out and back twice over 1 s before the level
        // opens.
        m_StartText.DOFade(0f, 0.25f).SetLoops(4, LoopType.Yoyo).OnComplete(delegate
        {
            OpenLevel(levelNow);
        });
    }

    public void Btn_LevelClick()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelNow, m_LevelIndex.ToString());
        OpenLevel(m_LevelIndex);
    }

    public void Btn_CloseLevelPanel()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        m_LevelPanel.SetActive(false);
    }

    public void Btn_NextPrev(int value)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        // Wraps through 10 levels, e.g. index 0 with -1 gives 9 and index 9 with +1 gives 0; this
        // needs at least 10 sprites.
        m_LevelIndex = (m_LevelIndex + value + 10) % 10;
        m_LevelBG.sprite = m_LevelSprites[m_LevelIndex];
    }

    public void Btn_Delete()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowDeleteArtchive(m_LevelIndex);
    }

    public void Btn_Like()
    {
        // Ad pausing is switched off for 10 s while the external page opens, then a delayed
        // callback turns it back on.
        AdManager.Instance.m_ReadyPause = false;
        CoroutineManager.Instance.DelayTime(10f, delegate
        {
            AdManager.Instance.m_ReadyPause = true;
        }, AppConst.KeyCoADPause);
        Application.OpenURL(AppConst.LikeUrl);
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
    }

    public void Btn_Store()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        WindowManager.Instance.OpenWindow<Window_Store>(WindowName.Window_Store);
    }

    public void Btn_Setting()
    {
        WindowManager.Instance.OpenWindow<Window_Setting>(WindowName.Window_Setting);
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
    }

    public void Btn_MoreGame()
    {
        AdManager.Instance.m_ReadyPause = false;
        CoroutineManager.Instance.DelayTime(10f, delegate
        {
            AdManager.Instance.m_ReadyPause = true;
        }, AppConst.KeyCoADPause);
        Application.OpenURL(AppConst.MoreGameUrl);
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
    }

    public void Btn_UnLockAll()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        // Stores the same max level of 10 that winning the final stage does.
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLevelMax, "10");
    }

    public void Btn_Clear()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        // Deletes each level's save file and its Bag file with their cached entries, then the
        // global file. The global cache entry is cleared rather than removed, so it must already
        // exist.
        string[] levelNames = System.Enum.GetNames(typeof(LevelName));
        for (int i = 0; i < levelNames.Length; i++)
        {
            FileManager.DeleteFile(levelNames[i]);
            FileManager.DeleteFile(levelNames[i] + "Bag");
            GameDataManager.m_SerializeDataes.Remove(levelNames[i]);
            GameDataManager.m_SerializeDataes.Remove(levelNames[i] + "Bag");
        }
        FileManager.DeleteFile(AppConst.GameGlobalFile);
        GameDataManager.m_SerializeDataes[AppConst.GameGlobalFile].Clear();
        Window_Bag bagWindow = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (bagWindow != null)
        {
            bagWindow.m_levelNow = -1;
        }
        // State is reinitialized from the emptied data, then OnOpen reloads the level background.
        GameManager.Instance.InitFirstRun();
        LanguageManager.Instance.Init();
        SoundManager.Instance.InitVolume();
        OnOpen();
    }

    public void Btn_OpenConsolo()
    {
        // Adds the log component to the GameManager object only if it is absent, then turns its
        // drawing on.
        LogToScreen logToScreen = GameManager.Instance.gameObject.GetComponent<LogToScreen>();
        if (logToScreen == null)
        {
            logToScreen = GameManager.Instance.gameObject.AddComponent<LogToScreen>();
        }
        logToScreen.m_DrawWindow = true;
    }
}
