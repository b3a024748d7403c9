/*
 * Shows hint pictures for the current level, one per step. A saved flag keyed
 * Level{level}Tip{step} marks a hint as unlocked, and the same string names its sprite. Open shows
 * the highest unlocked hint at or below the player's step or sends the current one to the
 * Window_CW coin prompt. ShowTip loads the picture and sets the arrows and cost label, and
 * Btn_Next and Btn_Prev move between unlocked hints, handing locked ones to that prompt with a
 * callback that shows the hint.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Window_Tip : WindowBase
{
    public Image m_TipPic;
    public Image[] m_NextPrev;
    public Text m_ConsumeTxt;
    public RectTransform m_ContentTrans;

    /// <summary>
    /// Step and level of the hint on screen; both stay -1 until ShowTip first runs.
    /// </summary>
    int m_StepNow = -1;
    int m_LevelIndex = -1;

    public static void Open()
    {
        int stepIndex = LevelManager.Instance.m_LevelNow.m_StepNow;
        int levelIndex = (int)LevelManager.Instance.m_LevelNow.m_LevelName;
        string texName = string.Empty;

        // Walks down from the player's step so the newest unlocked hint wins; with step 2 and only
        // Tip0 unlocked, it opens Tip0.
        for (int i = stepIndex; i >= 0; i--)
        {
            texName = string.Format("Level{0}Tip{1}", levelIndex, i);

            bool hasTex = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, texName, string.Empty).ToBool();

            if (hasTex)
            {
                WindowManager.Instance.OpenWindow<Window_Tip>(WindowName.Window_Tip).ShowTip(levelIndex, i, texName);
                return;
            }
        }

        texName = string.Format("Level{0}Tip{1}", levelIndex, stepIndex);

        // No hint up to the player's step is unlocked, so the prompt gets the current step's key,
        // its cost and a callback that shows the hint once that window calls it.
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowUseCoin(
            texName,
            LevelManager.Instance.m_LevelNow.m_Consumes[stepIndex],
            () =>
            {
                WindowManager.Instance.OpenWindow<Window_Tip>(WindowName.Window_Tip).ShowTip(levelIndex, stepIndex, texName);
            });
    }

    public void ShowTip(int levelIndex, int stepIndex, string texName)
    {
        // Reloading and resizing only on a new picture keeps the scroll position when the same
        // hint is shown again.
        if (!m_TipPic.sprite.name.Equals(texName))
        {
            m_TipPic.sprite = AssetBundleManager.Instance.LoadAsset<Sprite>(AssetBundleNames.textures, texName);

            // Keeps the content width and scales the height to the picture's aspect: width 600
            // with a 300x900 picture gives ratio 2 and height 1800.
            float ratio = m_ContentTrans.sizeDelta.x / m_TipPic.sprite.textureRect.width;
            m_ContentTrans.sizeDelta = new Vector2(m_ContentTrans.sizeDelta.x, m_TipPic.sprite.textureRect.height * ratio);
            m_TipPic.rectTransform.sizeDelta = m_ContentTrans.sizeDelta;

            m_ContentTrans.anchoredPosition = Vector2.zero;
        }

        m_StepNow = stepIndex;
        m_LevelIndex = levelIndex;

        // The previous arrow shows only if some lower step is unlocked, which is exactly what
        // Btn_Prev can reach.
        m_NextPrev[1].enabled = false;

        if (m_StepNow > 0)
        {
            for (int i = m_StepNow - 1; i >= 0; i--)
            {
                texName = string.Format("Level{0}Tip{1}", m_LevelIndex, i);

                if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, texName, string.Empty).ToBool())
                {
                    m_NextPrev[1].enabled = true;
                    break;
                }
            }
        }

        if (m_StepNow + 1 >= LevelManager.Instance.m_LevelNow.m_Consumes.Length)
        {
            m_NextPrev[0].enabled = false;
            m_ConsumeTxt.text = string.Empty;
        }
        else
        {
            m_NextPrev[0].enabled = true;

            int stepIndexNow = LevelManager.Instance.m_LevelNow.m_StepNow;

            // Below the player's step the next tap is free if any hint up to that step is
            // unlocked; otherwise it costs the player's step, as Btn_Next charges. With view 1,
            // player step 3 and Tip2, Tip3 locked, the label shows "-" plus m_Consumes[3].
            if (m_StepNow < stepIndexNow)
            {
                texName = string.Empty;

                for (int i = m_StepNow + 1; i <= stepIndexNow; i++)
                {
                    texName = string.Format("Level{0}Tip{1}", m_LevelIndex, i);

                    if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, texName, string.Empty).ToBool())
                    {
                        m_ConsumeTxt.text = string.Empty;
                        return;
                    }
                }

                texName = string.Format("Level{0}Tip{1}", m_LevelIndex, stepIndexNow);

                if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, texName, string.Empty).ToBool())
                    m_ConsumeTxt.text = string.Empty;
                else
                    m_ConsumeTxt.text = "-" + LevelManager.Instance.m_LevelNow.m_Consumes[stepIndexNow];
            }
            else
            {
                // At or past the player's step the next tap targets exactly the next step, so
                // buying ahead costs that step's price.
                texName = string.Format("Level{0}Tip{1}", m_LevelIndex, m_StepNow + 1);

                if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, texName, string.Empty).ToBool())
                    m_ConsumeTxt.text = string.Empty;
                else
                    m_ConsumeTxt.text = "-" + LevelManager.Instance.m_LevelNow.m_Consumes[m_StepNow + 1];
            }
        }
    }



    public void Btn_Next()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1.0f);

        int stepIndexNow = LevelManager.Instance.m_LevelNow.m_StepNow;

        if (m_StepNow < stepIndexNow)
        {
            string texName = string.Empty;

            // The loop always runs at least once here, so if it finds nothing, texName ends as the
            // key of the player's step, which the prompt below charges for.
            for (int i = m_StepNow + 1; i <= stepIndexNow; i++)
            {
                texName = string.Format("Level{0}Tip{1}", m_LevelIndex, i);

                bool hasTex = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, texName, string.Empty).ToBool();

                if (hasTex)
                {
                    ShowTip(m_LevelIndex, i, texName);
                    return;
                }
            }

            // The hint window hides behind the coin prompt; the callback reopens it through OnOpen
            // before showing the bought hint.
            OnClose();

            WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowUseCoin(
            texName,
            LevelManager.Instance.m_LevelNow.m_Consumes[stepIndexNow],
            () =>
            {
                OnOpen();
                ShowTip(m_LevelIndex, stepIndexNow, texName);
            });
        }
        else
        {
            string texName = string.Format("Level{0}Tip{1}", m_LevelIndex, m_StepNow + 1);

            bool hasTex = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, texName, string.Empty).ToBool();

            if (hasTex)
                ShowTip(m_LevelIndex, m_StepNow + 1, texName);
            else
            {
                OnClose();
                WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowUseCoin(
                       texName,
                       LevelManager.Instance.m_LevelNow.m_Consumes[m_StepNow + 1],
                       () =>
                       {
                           OnOpen();
                           ShowTip(m_LevelIndex, m_StepNow + 1, texName);
                       });
            }
        }
    }
    public void Btn_Prev()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1.0f);

        // Steps back to the nearest lower unlocked hint and does nothing if there is none.
        for (int i = m_StepNow - 1; i >= 0; i--)
        {
            string texName = string.Format("Level{0}Tip{1}", m_LevelIndex, i);

            if (GameDataManager.GetSerializeData(AppConst.GameGlobalFile, texName, string.Empty).ToBool())
            {
                ShowTip(m_LevelIndex, i, texName);
                return;
            }
        }
    }
}
