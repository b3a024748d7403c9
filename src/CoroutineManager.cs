/*
 * Runs delayed and repeated callbacks as coroutines on one singleton component attached to
 * GameManager's GameObject. A call given a non-empty key records its coroutine under that key and
 * stops any earlier coroutine with the same key. The coroutine removes its own entry when it ends,
 * so a key names at most one live timer that Remove can cancel. Calls without a key cannot be
 * cancelled through this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineManager : MonoBehaviour
{
    private static CoroutineManager m_Instance;
    private Dictionary<string, Coroutine> m_CoroutineDic = new Dictionary<string, Coroutine>();

    public static CoroutineManager Instance 
    { 
        get 
        {
            if (m_Instance == null)
            {
                m_Instance = GameManager.Instance.gameObject.AddComponent<CoroutineManager>();
            }
            return m_Instance;
        } 
    }

    public void Remove(string key)
    {
        Coroutine coroutine;
        // An unknown key is ignored.
        if (m_CoroutineDic.TryGetValue(key, out coroutine))
        {
            StopCoroutine(coroutine);
            m_CoroutineDic.Remove(key);
        }
    }

    public void Repeat(float interval, int times, Action callBack,string key=null)
    {
        // The new coroutine is started first; Remove then stops the old one, which is still the
        // entry under the key because the new one is added only afterwards.
        Coroutine coroutine = StartCoroutine(RepeatCoroutine(interval, times, callBack, key));
        if (!string.IsNullOrEmpty(key))
        {
            Remove(key);
            m_CoroutineDic.Add(key, coroutine);
        }
    }

    public void DelayFrame(Action callBack, string key = null)
    {
        Coroutine coroutine = StartCoroutine(DelayFrameCoroutine(callBack,key));
        if (!string.IsNullOrEmpty(key))
        {
            Remove(key);
            m_CoroutineDic.Add(key, coroutine);
        }
    }

    public void DelayTime(float delayTime, Action callBack, string key = null)
    {
        Coroutine coroutine = StartCoroutine(DelayTimeCoroutine(delayTime, callBack, key));
        if (!string.IsNullOrEmpty(key))
        {
            Remove(key);
            m_CoroutineDic.Add(key, coroutine);
        }
    }

    public void DelayRealTime(float delayRealTime, Action callBack, string key = null)
    {
        Coroutine coroutine = StartCoroutine(DelayRealTimeCoroutine(delayRealTime, callBack, key));
        if (!string.IsNullOrEmpty(key))
        {
            Remove(key);
            m_CoroutineDic.Add(key, coroutine);
        }
    }

    private IEnumerator DelayFrameCoroutine(Action callBack, string key)
    {
        // Waits exactly one frame before calling back.
        yield return null;
        callBack();
        if (!string.IsNullOrEmpty(key))
        {
            m_CoroutineDic.Remove(key);
        }
    }

    private IEnumerator DelayTimeCoroutine(float delayTime, Action callBack, string key)
    {
        // Scaled wait: it does not advance while timeScale is 0, unlike DelayRealTimeCoroutine.
        yield return new WaitForSeconds(delayTime);
        callBack();
        if (!string.IsNullOrEmpty(key))
        {
            m_CoroutineDic.Remove(key);
        }
    }

    private IEnumerator DelayRealTimeCoroutine(float delayTime, Action callBack, string key)
    {
        yield return new WaitForSecondsRealtime(delayTime);
        callBack();
        if (!string.IsNullOrEmpty(key))
        {
            m_CoroutineDic.Remove(key);
        }
    }

    private IEnumerator RepeatCoroutine(float interval, int times, Action callBack, string key)
    {
        // Calls back after each interval in scaled time: an interval of 0.5 with times 3 fires at
        // 0.5, 1.0 and 1.5 seconds.
        for (int i = 0; i < times; i++)
        {
            yield return new WaitForSeconds(interval);
            callBack();
        }
        if (!string.IsNullOrEmpty(key))
        {
            m_CoroutineDic.Remove(key);
        }
    }
}
