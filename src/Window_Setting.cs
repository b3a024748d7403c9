/*
 * Settings window that copies the current volumes, vibration flag and context into its controls on
 * open and saves changes as they are made. Slider callbacks only raise a flag, and Update commits
 * both volumes when the mouse button is released. The navigation buttons hand off to other windows
 * or a transition and close this one.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Window_Setting : WindowBase
{
    public Image m_Shake;

    public Slider[] m_Sliders;

    public Sprite[] m_ShakeSprites;

    public GameObject[] m_GameShow;

    private bool m_SliderValueChanged;

    public override void OnOpen()
    {
        base.OnOpen();
        m_Sliders[0].value = SoundManager.Instance.m_ASBGM.volume;
        m_Sliders[1].value = SoundManager.Instance.m_ASEffect.volume;
        if (GameManager.m_IsShake)
        {
            m_Shake.sprite = m_ShakeSprites[0];
        }
        else
        {
            m_Shake.sprite = m_ShakeSprites[1];
        }
        // Objects in m_GameShow are hidden when the window opens over the start window and shown
        // when it opens during a level.
        if (WindowManager.Instance.GetWindow<Window_Start>(WindowName.Window_Start).gameObject.activeInHierarchy)
        {
            for (int i = 0; i < m_GameShow.Length; i++)
            {
                m_GameShow[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < m_GameShow.Length; i++)
            {
                m_GameShow[i].SetActive(true);
            }
        }
    }

    public override void Btn_CloseWindow()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        OnClose();
        // An interstitial ad follows the close.
        AdManager.Instance.ShowInter();
    }

    public void Btn_Home()
    {
        // The level teardown runs inside the transition callback, while this window closes
        // straight away.
        UIRoot.Instance.ShowTransition(delegate
        {
            LevelManager.Instance.CloseLevel(LevelManager.Instance.m_LevelNow, false);
            WindowManager.Instance.CloseWindow(WindowName.Window_Bag);
            WindowManager.Instance.OpenWindow<Window_Start>(WindowName.Window_Start);
        }, true, null);
        OnClose();
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
    }

    public void Btn_Store()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        WindowManager.Instance.OpenWindow<Window_Store>(WindowName.Window_Store);
        OnClose();
    }

    public void Btn_Delete()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        WindowManager.Instance.OpenWindow<Window_CW>(WindowName.Window_CW).ShowDeleteArtchive(-1);
        OnClose();
    }

    public void Btn_Language()
    {
        LanguageManager.Instance.ChangeLanguage();
        RefreshLanguage();
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
    }

    public void Btn_Shake()
    {
        // The stored key exists only while vibration is off, so a missing key means on. Sprite 0
        // marks on and sprite 1 marks off.
        if (GameManager.m_IsShake)
        {
            m_Shake.sprite = m_ShakeSprites[1];
            GameManager.m_IsShake = false;
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyShake, "1");
        }
        else
        {
            m_Shake.sprite = m_ShakeSprites[0];
            GameManager.m_IsShake = true;
            GameDataManager.RemoveSerializeData(AppConst.GameGlobalFile, AppConst.KeyShake);
        }
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        MyUtility.Shake(2);
    }

    public void Btn_Share()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        OnClose();
        MyUtility.Share("Mr.Unchain - EscapeTheDeepSea", AppConst.LikeUrl);
    }

    private void Update()
    {
        if (m_SliderValueChanged && Input.GetMouseButtonUp(0))
        {
            // Rounds to one decimal, e.g. 0.46 becomes 0.5, eases the slider onto that value, then
            // applies and saves it. Both sliders are committed, whichever one moved.
            float volume = (float)Math.Round(m_Sliders[0].value, 1);
            m_Sliders[0].DOValue(volume, 0.15f, false);
            SoundManager.Instance.m_ASBGM.volume = volume;
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeySoundBGM, volume.ToString());
            volume = (float)Math.Round(m_Sliders[1].value, 1);
            m_Sliders[1].DOValue(volume, 0.15f, false);
            SoundManager.Instance.m_ASEffect.volume = volume;
            GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeySoundEffect, volume.ToString());
            // Clearing the flag makes later releases without slider movement do nothing.
            m_SliderValueChanged = false;
            SoundManager.Instance.PlayEffect(SoundName.effect_uiclick, 1f);
        }
    }

    public void Slider_Sound()
    {
        m_SliderValueChanged = true;
    }

    public void Slider_Effect()
    {
        m_SliderValueChanged = true;
    }
}
