/*
 * Holds two kinds of data in static dictionaries. One kind is read-only tables loaded from JSON
 * text assets, one per DataFile value, each indexed by its rows' first cell. The other is small
 * key/value stores read from and written back to files through FileManager. A store must be loaded
 * with InitSerializeData before Get or Set can see it, and every Set or Remove rewrites that whole
 * file. SerializationDictionary turns a Dictionary into parallel key and value lists because
 * JsonUtility cannot serialize dictionaries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameDataManager
{
    /// <summary>
    /// File name to its in-memory key/value store; entries are added only by InitSerializeData.
    /// </summary>
    public readonly static Dictionary<string, Dictionary<string, string>> m_SerializeDataes = new Dictionary<string, Dictionary<string, string>>();
    /// <summary>
    /// Table to its rows, each row keyed by its first cell.
    /// </summary>
    public readonly static Dictionary<DataFile, Dictionary<string, string[]>> m_Dataes = new Dictionary<DataFile, Dictionary<string, string[]>>();

    public static void Init()
    {
        InitDatas();
        InitSerializeData(AppConst.GameGlobalFile);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private static void InitDatas()
    {
        // GetNames and GetValues list the members in the same order, so index i pairs an asset
        // name with its enum value.
        string[] gamedatas = Enum.GetNames(typeof(DataFile));
        DataFile[] dataFiles = (DataFile[])Enum.GetValues(typeof(DataFile));
        for (int i = 0; i < gamedatas.Length; i++)
        {
            TextAsset textAsset = AssetBundleManager.Instance.LoadAsset<TextAsset>(AssetBundleNames.gamedatas, "GameData_" + gamedatas[i]);
            GameDatas gameData = JsonUtility.FromJson<GameDatas>(textAsset.text);
            Dictionary<string, string[]> dic = new Dictionary<string, string[]>();
            for (int j = 0; j < gameData.Datas.Length; j++)
            {
                // A duplicate first cell makes Add throw, and a second InitDatas run throws at
                // m_Dataes.Add.
                dic.Add(gameData.Datas[j].Data[0], gameData.Datas[j].Data);
            }
            m_Dataes.Add(dataFiles[i], dic);
        }
    }

    /// <summary>
    /// 初始化序列化数据
    /// </summary>
    /// <param name="fileName"></param>
    public static void InitSerializeData(string fileName)
    {
        // Loads a store at most once; later calls keep the in-memory copy.
        if (m_SerializeDataes.ContainsKey(fileName)) return;
        SerializationDictionary<string, string> serializationDictionary = JsonUtility.FromJson<SerializationDictionary<string, string>>(FileManager.ReadFile(fileName));
        // A null parse result becomes an empty store, so Set can still add keys and create the
        // file.
        m_SerializeDataes.Add(fileName, serializationDictionary == null ? new Dictionary<string, string>() : serializationDictionary.ToDictionary());
    }

    /// <summary>
    /// 获取序列化数据
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string GetSerializeData(string fileName,string key, string defaultValue = "")
    {
        Dictionary<string, string> config;
        string value;
        // Returns defaultValue when the store was never loaded or lacks the key.
        if (m_SerializeDataes.TryGetValue(fileName, out config) && config.TryGetValue(key, out value))
        {
            return value;
        }
        return defaultValue;
    }

    /// <summary>
    /// 保存序列化数据
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void SetSerializeData(string fileName, string key, string value)
    {
        Dictionary<string, string> config;
        // A store that was never loaded is left alone and nothing is written.
        if (m_SerializeDataes.TryGetValue(fileName, out config))
        {
            if (config.ContainsKey(key))
            {
                config[key] = value;
            }
            else
            {
                config.Add(key, value);
            }
            // ToJson calls OnBeforeSerialize, which copies the dictionary into the key and value
            // lists.
            string txt = JsonUtility.ToJson(new SerializationDictionary<string, string>(config));
            FileManager.WriteFile(fileName, txt);
        }
    }

    /// <summary>
    /// 删除序列化数据
    /// </summary>
    /// <param name="key"></param>
    public static void RemoveSerializeData(string fileName, string key)
    {
        Dictionary<string, string> config;
        if (m_SerializeDataes.TryGetValue(fileName, out config))
        {
            if (config.ContainsKey(key))
            {
                config.Remove(key);
            }
            // The file is rewritten even when the key was absent.
            string txt = JsonUtility.ToJson(new SerializationDictionary<string, string>(config));
            FileManager.WriteFile(fileName, txt);
        }
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string[] GetData(DataFile fileName, string key)
    {
        Dictionary<string, string[]> config;
        string[] value;
        if (m_Dataes.TryGetValue(fileName, out config) && config.TryGetValue(key, out value))
        {
            return value;
        }
        // An unknown table or key gives an empty array, never null.
        return new string[] { };
    }
}

#region 序列化
/// <summary>
/// Wraps a list in a field because JsonUtility needs an object, not a bare list, at the top level.
/// </summary>
[Serializable]
public class SerializationList<T>
{
    [SerializeField]
    private List<T> target;
    public SerializationList(List<T> target)
    {
        this.target = target;
    }

    public List<T> ToList()
    {
        return target;
    }
}

/// <summary>
/// Keys and values are stored at matching indexes of two lists.
/// </summary>
[Serializable]
public class SerializationDictionary<TKey, TValue> : ISerializationCallbackReceiver
{
    [SerializeField]
    public List<TKey> keys;
    [SerializeField]
    public List<TValue> values;

    private Dictionary<TKey, TValue> target;
    public SerializationDictionary(Dictionary<TKey, TValue> target)
    {
        this.target = target;
    }

    public Dictionary<TKey, TValue> ToDictionary()
    {
        return target;
    }

    public void OnBeforeSerialize()
    {
        keys = new List<TKey>(target.Keys);
        values = new List<TValue>(target.Values);
    }

    public void OnAfterDeserialize()
    {
        // Pairs entries up to the shorter list: 3 keys with 2 values give 2 entries. A repeated
        // key makes Add throw.
        var count = Math.Min(keys.Count, values.Count);
        target = new Dictionary<TKey, TValue>(count);
        for (var i = 0; i < count; ++i)
        {
            target.Add(keys[i], values[i]);
        }
    }
}
#endregion

#region Json数据解析类
/// <summary>
/// Matches JSON shaped like {"Datas":[{"Data":["id", ...]}, ...]}.
/// </summary>
[Serializable]
public class GameDatas
{
    public GameData[] Datas;
}

[Serializable]
public class GameData
{
    public string[] Data;
}
#endregion
