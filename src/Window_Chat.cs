/*
 * Shows a scripted dialogue line by line, with a typewriter effect. Chat and SingleChat are the
 * static entry points; they skip any chat whose "Chat" plus ID operation is already saved, and
 * otherwise open this window and start it. A Chats data row lists language IDs and speaker
 * indexes, separated by ';' and paired by position. When typing ends, m_NowIndex moves on, and
 * Btn_Next either finishes the current typing or shows the next line. The level object receives
 * ChatStart and ChatFinish messages for each line and ChatClose at the end, when the chat is saved
 * as done.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对话框
/// </summary>
public class Window_Chat : WindowBase
{
    /// <summary>
    /// 人物图片
    /// </summary>
    public Image m_ChImage;
    /// <summary>
    /// 名字
    /// </summary>
    public Text m_NameText;
    /// <summary>
    /// 对话内容
    /// </summary>
    public Text m_ChatText;
    /// <summary>
    /// 背景矩形
    /// </summary>
    public RectTransform m_BGTrans;

    /// <summary>
    /// 两个角色的图片
    /// </summary>
    private Sprite[] m_ChSprites;
    /// <summary>
    /// 对话ID
    /// </summary>
    private string m_ChatID;
    /// <summary>
    /// 语言表中的对话ID列表
    /// </summary>
    private string[] m_LanguageID;
    /// <summary>
    /// 两个角色各有什么图片
    /// </summary>
    private string[] m_ChMan;
    /// <summary>
    /// 两个角色名字
    /// </summary>
    private string[] m_ChNames;
    /// <summary>
    /// 当前对话状态
    /// </summary>
    private int m_NowIndex;
    /// <summary>
    /// 文本动效结束
    /// </summary>
    private bool m_TypeFinish;

    public override void Init(WindowName windowName)
    {
        base.Init(windowName);

        // The background spans the full screen width and is 200 units high.
        m_BGTrans.sizeDelta = new Vector2(UIRoot.Instance.m_FullScreenSize.x, 200);
        m_ChSprites = new Sprite[2];
        for (int i = 0; i < m_ChSprites.Length; i++)
        {
            // The two speaker portraits load as "Ch0" and "Ch1".
            m_ChSprites[i] = AssetBundleManager.Instance.LoadAsset<Sprite>(AssetBundleNames.textures, "Ch" + i);
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();

        AdManager.Instance.HideBannerDown();
    }

    public override void RefreshLanguage()
    {
        base.RefreshLanguage();

        m_ChNames = new string[2];
        // The names come from language entries "900" and "901". They are indexed by speaker
        // number, so speakers must be 0 or 1.
        m_ChNames[0] = string.Format("『{0}』", LanguageManager.Instance.GetLanguage("900"));
        m_ChNames[1] = string.Format("『{0}』", LanguageManager.Instance.GetLanguage("901"));
    }

    /// <summary>
    /// 对话库中存储的是表下标
    /// 对话文本在语言包中放置
    /// </summary>
    public static bool Chat(string chatID, bool repeat = false)
    {
        // Passing repeat as true replays a chat that was already seen. The result says whether the
        // chat started.
        if (!repeat && LevelManager.Instance.GetOperation("Chat" + chatID).ToBool())
        {
            return false;
        }

        var chatWindow = WindowManager.Instance.OpenWindow<Window_Chat>(WindowName.Window_Chat);
        chatWindow.StartChat(chatID);
        return true;
    }

    /// <summary>
    /// SingleChat uses the chat ID itself as the one language ID, with speaker 0, and it never
    /// repeats.
    /// </summary>
    public static bool SingleChat(string chatID)
    {
        if (LevelManager.Instance.GetOperation("Chat" + chatID).ToBool())
        {
            return false;
        }

        var chatWindow = WindowManager.Instance.OpenWindow<Window_Chat>(WindowName.Window_Chat);
        chatWindow.StartSingleChat(chatID);
        return true;
    }

    void StartChat(string chatID)
    {
        var chat = GameDataManager.GetData(DataFile.Chats, chatID);
        m_ChatID = chatID;
        m_LanguageID = chat[1].Split(';');
        m_ChMan = chat[2].Split(';');
        m_NowIndex = 0;
        SetContentText();
    }

    void StartSingleChat(string chatID)
    {
        m_ChatID = chatID;
        m_LanguageID = new string[] { chatID };
        m_ChMan = new string[] { "0" };
        m_NowIndex = 0;
        SetContentText();
    }

    void SetContentText()
    {
        // Once past the last line, the chat is saved and the window closed. ChatClose uses the
        // last line's ID, at m_NowIndex - 1.
        if (m_NowIndex >= m_LanguageID.Length)
        {
            LevelManager.Instance.SaveOperation("Chat" + m_ChatID);
            OnClose();
            LevelManager.Instance.m_LevelNow.SendMessage("ChatClose" + m_LanguageID[m_NowIndex - 1], SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // The chat sound loops while the text types and stops when typing completes.
            SoundManager.Instance.PlayEffect(SoundName.effect_chat, true);

            m_ChImage.sprite = AssetBundleManager.Instance.LoadAsset<Sprite>(AssetBundleNames.textures, "Ch" + m_ChMan[m_NowIndex]);
            m_ChImage.SetNativeSize();
            m_NameText.text = m_ChNames[m_ChMan[m_NowIndex].ToInt()];
            m_ChatText.text = string.Empty;
            var languageText = LanguageManager.Instance.GetLanguage(m_LanguageID[m_NowIndex]);
           
            // Typing takes 0.04 seconds per character, so 25 characters take 1 second.
            m_ChatText.DOText(languageText, 0.04f * languageText.Length)
                      .SetEase(Ease.Linear)
                      .OnComplete(() =>
                      {
                          // ChatFinish is sent before the index moves on, so it carries the
                          // current line's ID.
                          LevelManager.Instance.m_LevelNow.SendMessage("ChatFinish" + m_LanguageID[m_NowIndex], SendMessageOptions.DontRequireReceiver);
                          m_NowIndex++;
                          m_TypeFinish = true;
                          SoundManager.Instance.StopEffectLoop();
                      });
            m_TypeFinish = false;
            LevelManager.Instance.m_LevelNow.SendMessage("ChatStart" + m_LanguageID[m_NowIndex], SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Btn_Next()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick);
        // Before typing ends, a click only completes the tween, which fires OnComplete. The next
        // click then shows the next line.
        if (m_TypeFinish)
        {
            SetContentText();
        }
        else
        {
            m_ChatText.DOComplete();
        }
    }
}
