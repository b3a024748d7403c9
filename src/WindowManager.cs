/*
 * Creates each window once from its prefab, caches it by WindowName and reuses it on later opens.
 * Closing only calls OnClose, so the instance stays cached and GetWindow still returns it.
 * GetWindow returns null only for windows never opened.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowManager : MonoBehaviour
{
    static WindowManager m_Instance;
    public static WindowManager Instance {
        get {
            if (m_Instance == null) {
                m_Instance = GameManager.Instance.gameObject.AddComponent<WindowManager>();
            }
            return m_Instance;
        }
    }

    Dictionary<WindowName, WindowBase> m_WindowDic = new Dictionary<WindowName, WindowBase>();
    public void Init() { }

    //打开窗口
    public T OpenWindow<T>(WindowName windowName) where T : WindowBase
    {
        // A new window is parented to the panel picked by its m_Depth, and Init runs once after it
        // is cached; OnOpen runs on every call. The cast throws if T does not match the window's
        // actual type.
        WindowBase windowBase;
        if (!m_WindowDic.TryGetValue(windowName,out windowBase))
        {
            GameObject go = AssetBundleManager.Instance.LoadAsset<GameObject>(AssetBundleNames.prefabs, windowName.ToString());
            windowBase = Instantiate(go).GetComponent<WindowBase>();
            windowBase.transform.SetParent(UIRoot.Instance.m_WindowPanels[(int)windowBase.m_Depth], false);
            m_WindowDic.Add(windowName,windowBase);
            windowBase.Init(windowName);
        }
        windowBase.OnOpen();
        return (T)windowBase;
    }

    public void CloseWindow(WindowName windowName)
    {
        WindowBase windowBase;
        if (!m_WindowDic.TryGetValue(windowName, out windowBase))
        {
            return;
        }
        windowBase.OnClose();
    }

    public T GetWindow<T>(WindowName windowName) where T : WindowBase {
        WindowBase windowBase;
        if (!m_WindowDic.TryGetValue(windowName, out windowBase)) {
            return null;
        }
        return (T)windowBase;
    }
}
