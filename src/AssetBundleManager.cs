/*
 * Loads asset bundles from the streaming assets folder with coroutines, on a component that is
 * added to GameManager's object on first use, and keeps each loaded bundle in a dictionary under
 * its enum name. Init must run first so that the folder path is set. LoadAssetBundleAsync counts a
 * pending load, and its coroutine stores the bundle and then lowers the count. IsLoadAseetBundle
 * is true while any count remains, and LoadAsset reads only from bundles already stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleManager : MonoBehaviour
{
    static AssetBundleManager m_Instance;
    public static AssetBundleManager Instance {
        get {
            // The first access adds the component to GameManager's object, so GameManager.Instance
            // must already exist.
            if (m_Instance == null) {
                m_Instance = GameManager.Instance.gameObject.AddComponent<AssetBundleManager>();
            }
            return m_Instance;
        }
    }

    Dictionary<AssetBundleNames, AssetBundle> m_AssetBundleDic = new Dictionary<AssetBundleNames, AssetBundle>();
    string m_AssetBundlePath;
    int m_LoadingCount;

    /// <summary>
    /// 是否有资源包正在加载
    /// </summary>
    public bool IsLoadAseetBundle { get { return m_LoadingCount > 0; } }

    public void Init() {
        m_AssetBundlePath = Application.streamingAssetsPath;
    }

    //异步加载资源包
    public void LoadAssetBundleAsync(AssetBundleNames assetBundleName) {
        m_LoadingCount++;
        StartCoroutine(LoadAssetBundleCoroutine(assetBundleName));
    }

    IEnumerator LoadAssetBundleCoroutine(AssetBundleNames assetBundleName) {
        // The file path is the folder, a slash and the enum value's name.
        AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(m_AssetBundlePath + "/" + assetBundleName);
        yield return request;
        // Assigning through the indexer means a second load of the same name replaces the earlier
        // entry instead of throwing.
        m_AssetBundleDic[assetBundleName] = request.assetBundle;
        m_LoadingCount--;
    }

    //加载资源
    public T LoadAsset<T>(AssetBundleNames assetBundleName, string assetName) where T : Object {
        // The dictionary indexer throws KeyNotFoundException for a bundle whose load has not
        // finished or was never started.
        return m_AssetBundleDic[assetBundleName].LoadAsset<T>(assetName);
    }
}
