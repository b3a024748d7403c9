/*
 * Plays background music and sound effects from two AudioSources added to GameManager's object.
 * Each clip is loaded once from the sounds bundle and cached by SoundName. Init must run before
 * any playback, since it creates the sources and applies the saved volumes.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class SoundManager :MonoBehaviour
{
    static SoundManager m_Instance;
    public static SoundManager Instance {
        get {
            if (m_Instance == null) {
                m_Instance = GameManager.Instance.gameObject.AddComponent<SoundManager>();
            }
            return m_Instance;
        }
    }

    public AudioListener m_AudioListener;
    public AudioSource m_ASBGM;
    public AudioSource m_ASEffect;
	Dictionary<SoundName, AudioClip> m_ACDic = new Dictionary<SoundName, AudioClip>();

    public void Init() {
        m_AudioListener = gameObject.AddComponent<AudioListener>();
        m_ASBGM = gameObject.AddComponent<AudioSource>();
        m_ASEffect = gameObject.AddComponent<AudioSource>();
        m_ASBGM.loop = true;
        m_ASEffect.playOnAwake = m_ASBGM.playOnAwake = false;
        InitVolume();
    }

    /// <summary>
    /// The volumes as saved (full when nothing is saved).
    /// </summary>
    public void InitVolume() {
        m_ASBGM.volume = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeySoundBGM, "1").ToFloat();
        m_ASEffect.volume = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeySoundEffect, "1").ToFloat();
    }

	public void PlayBGM(SoundName soundName,float pitch = 1) {
        AudioClip acTemp;
		// Any running tween on the music source is killed, then pitch is tweened to the target
		// over one second. The clip is restarted only when a different clip is asked for or
		// nothing is playing.
		if (!m_ACDic.TryGetValue (soundName, out acTemp)) {
			acTemp = AssetBundleManager.Instance.LoadAsset<AudioClip> (AssetBundleNames.sounds, soundName.ToString());
			m_ACDic.Add (soundName, acTemp);
		}
		m_ASBGM.DOKill (false);
		m_ASBGM.DOPitch (pitch,1);
		if (m_ASBGM.isPlaying) {
			if (m_ASBGM.clip == acTemp) {
				return;
			}
			m_ASBGM.clip = acTemp;
			m_ASBGM.Play ();
		} else {
			m_ASBGM.clip = acTemp;
            m_ASBGM.Play ();
		}
	}

	public void PlayEffect(SoundName soundName,float volumeScale = 1)
    {
		AudioClip acTemp;
		if (!m_ACDic.TryGetValue (soundName, out acTemp)) {
			acTemp = AssetBundleManager.Instance.LoadAsset<AudioClip> (AssetBundleNames.sounds, soundName.ToString());
			m_ACDic.Add (soundName, acTemp);
		}
		// PlayOneShot lets effects overlap, and volumeScale scales the source volume, e.g. 0.5 at
		// a saved volume of 0.8 plays at 0.4.
		m_ASEffect.PlayOneShot (acTemp,volumeScale);
	}

    public void PlayEffect(string soundName)
    {
        // Enum.Parse throws if the name matches no SoundName.
        SoundName soundN = (SoundName)System.Enum.Parse(typeof(SoundName), soundName);
        PlayEffect(soundN);
    }

	/// <summary>
	/// Unlike the one-shot overloads, this sets the effect source's own clip, so the sound can loop
	/// and StopEffect can stop it.
	/// </summary>
	public void PlayEffect(SoundName soundName,bool loop)
    {
		AudioClip acTemp;
		if (!m_ACDic.TryGetValue (soundName, out acTemp)) {
			acTemp = AssetBundleManager.Instance.LoadAsset<AudioClip> (AssetBundleNames.sounds, soundName.ToString());
			m_ACDic.Add (soundName, acTemp);
		}
		m_ASEffect.loop = loop;
		m_ASEffect.clip = acTemp;
		m_ASEffect.Play ();
	}

	public void StopEffectLoop()
    {
		// Only clears the loop flag, so the current pass plays to its end.
		m_ASEffect.loop = false;
	}

	public void StopEffect()
    {
		m_ASEffect.Stop ();
	}

	public void StopBGM()
    {
		m_ASBGM.Stop ();
	}

	public void Mute(bool IsMute)
    {
		m_ASBGM.mute = m_ASEffect.mute = IsMute;
	}
}
