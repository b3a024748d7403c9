/*
 * Owns the current level and the stack of popups shown over it. OpenLevel closes the current
 * level, then reuses a cached instance or loads the prefab; loading also points the per-level save
 * files at that level's name. Operation flags and bag counts are then stored through those file
 * names. Popups are kept in m_OpenedPops with the newest last, and after each open or close the
 * popup foreground is enabled if any open popup has m_ShowFG set.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    static LevelManager m_Instance;
    public static LevelManager Instance {
        get {
            if (m_Instance == null) {
                m_Instance = GameManager.Instance.gameObject.AddComponent<LevelManager>();
            }
            return m_Instance;
        }
    }

    public LevelBase m_LevelNow { get; private set; }

    Dictionary<LevelName, LevelBase> m_LevelDic = new Dictionary<LevelName, LevelBase>();
    /// <summary>
    /// Bag popups are cached by prefab name, so reopening one reuses the instance until
    /// DestroyBagPop removes it.
    /// </summary>
    Dictionary<string, BagPopBase> m_BagPopDic = new Dictionary<string, BagPopBase>();

    List<PopBase> m_OpenedPops = new List<PopBase>();

    string m_GameFileName;
    string m_BagFileName;
    public void Init() {
    }

    /// <summary>
    /// Each level has two saved-data files: its own name for operation flags, and the name plus
    /// "Bag" for item counts. For example, a level named X uses X and XBag.
    /// </summary>
    public void InitGameData(LevelName levelName) {
        m_GameFileName = levelName.ToString();
        m_BagFileName = m_GameFileName + "Bag";
        GameDataManager.InitSerializeData(m_GameFileName);
        GameDataManager.InitSerializeData(m_BagFileName);
    }

    /// <summary>
    /// These accessors use the file names from the most recent InitGameData call.
    /// </summary>
    public string GetOperation(string key) {
        return GameDataManager.GetSerializeData(m_GameFileName, key, string.Empty);
    }

    public void SaveOperation(string key) {
        GameDataManager.SetSerializeData(m_GameFileName, key, "1");
    }

    public void SaveOperation(string key,string value) {
        GameDataManager.SetSerializeData(m_GameFileName, key,value);
    }

    public void RemoveOperation(string key) {
        GameDataManager.RemoveSerializeData(m_GameFileName, key);
    }

    public Dictionary<string, string> GetAllItems() {
        return GameDataManager.m_SerializeDataes[m_BagFileName];
    }

    /// <summary>
    /// Counts are stored as text. A missing key counts as 0, so the first add writes "1" and a
    /// later one turns "2" into "3".
    /// </summary>
    public void AddBagItem(string key) {
        int num = 0;
        string numStr = GameDataManager.GetSerializeData(m_BagFileName, key,string.Empty);
        if (!string.IsNullOrEmpty(numStr)) {
            num = numStr.ToInt();
        }
        GameDataManager.SetSerializeData(m_BagFileName, key, (++num).ToString());
    }

    public void DeleteBagItem(string key)
    {
        int num = 0;
        string numStr = GameDataManager.GetSerializeData(m_BagFileName, key, string.Empty);
        if (!string.IsNullOrEmpty(numStr))
        {
            num = numStr.ToInt();
        }
        // At zero or below, the key is removed rather than stored, e.g. "1" is deleted and "3"
        // becomes "2".
        if ((--num) <= 0)
        {
            GameDataManager.RemoveSerializeData(m_BagFileName, key);
        }
        else {
             GameDataManager.SetSerializeData(m_BagFileName, key, num.ToString());
        }
    }

    /// <summary>
    /// A non-empty chatID is tried first; the top message is shown only when there is no chat ID or
    /// Window_Chat.SingleChat returns false.
    /// </summary>
    public void OpenChatOrTop(string chatID, string topID) {
        if (!string.IsNullOrEmpty(chatID) && Window_Chat.SingleChat(chatID)) {
            return;
        }
        if (!string.IsNullOrEmpty(topID)) {
            UIRoot.Instance.ShowTop(topID);
        }
    }

    /// <summary>
    /// With destroyNow false, the old level only gets OnClose and stays cached, so reopening it
    /// skips loading and InitGameData. With true, it is destroyed and removed from the cache.
    /// </summary>
    public LevelBase OpenLevel(LevelName levelName, bool destroyNow = true) {
        if (m_LevelNow != null)
        {
            CloseLevel(m_LevelNow, destroyNow);
        }

        LevelBase levelBase;
        if (!m_LevelDic.TryGetValue(levelName, out levelBase))
        {
            InitGameData(levelName);
            GameObject level = AssetBundleManager.Instance.LoadAsset<GameObject>(AssetBundleNames.prefabs, levelName.ToString());
            levelBase = Instantiate(level).GetComponent<LevelBase>();
            levelBase.transform.SetParent(UIRoot.Instance.m_LevelPanel[0], false);
            levelBase.Init(levelName);
            m_LevelDic.Add(levelName, levelBase);
        }
        m_LevelNow = levelBase;
        // OnOpen runs on every open, whether the level is cached or new; Init runs once per
        // instance.
        levelBase.OnOpen();
        return levelBase;
    }

    public void CloseLevel(LevelBase level, bool destroy = true) {
        if (destroy)
        {
            // The level's popups are destroyed with it and dropped from the open list, so later
            // popup calls do not reach a destroyed popup.
            for (int i = 0; i < level.m_Pops.Length; i++) {
                m_OpenedPops.Remove(level.m_Pops[i]);
                Destroy(level.m_Pops[i].gameObject);
            }
            m_LevelDic.Remove(level.m_LevelName);
            Destroy(level.gameObject);
        }
        else {
            level.OnClose();
        }            
    }

    public void OpenPop(PopBase pop) {
        // Removing before adding moves an already open popup to the top instead of listing it
        // twice.
        m_OpenedPops.Remove(pop);
        m_OpenedPops.Add(pop);
        bool ShowFG = false;
        for (int i = 0; i < m_OpenedPops.Count; i++) {
            ShowFG |= m_OpenedPops[i].m_ShowFG;
        }
        // A count of one means this is the only open popup, so the popup layer itself is shown;
        // otherwise only the foreground is updated.
        if (m_OpenedPops.Count <= 1) {
            UIRoot.Instance.ShowPops(ShowFG);
        }
        else {
            UIRoot.Instance.m_PopFG.enabled = ShowFG;
        }
        pop.OnOpen();
    }

    public void OpenBagPop(string bagPopName) {
        BagPopBase bagPop;
        if (!m_BagPopDic.TryGetValue(bagPopName, out bagPop)) {
            GameObject go = AssetBundleManager.Instance.LoadAsset<GameObject>(AssetBundleNames.prefabs, bagPopName);
            bagPop = Instantiate(go).GetComponent<BagPopBase>();
            m_BagPopDic.Add(bagPopName, bagPop);
            bagPop.Init();
            bagPop.m_ItemName = bagPopName;
        }
        m_OpenedPops.Remove(bagPop);
        m_OpenedPops.Add(bagPop);
        bool ShowFG = false;
        for (int i = 0; i < m_OpenedPops.Count; i++)
        {
            ShowFG |= m_OpenedPops[i].m_ShowFG;
        }
        if (m_OpenedPops.Count <= 1)
        {
            UIRoot.Instance.ShowPops(ShowFG);
        }
        else
        {
            UIRoot.Instance.m_PopFG.enabled = ShowFG;
        }
        bagPop.OnOpen();
    }

    /// <summary>
    /// Closes the topmost popup. At least one popup must be open, since an empty list makes the
    /// index -1 and throws.
    /// </summary>
    public void ClosePopNow() {
        PopBase popBase = m_OpenedPops[m_OpenedPops.Count - 1];
        popBase.OnClose();
        m_OpenedPops.Remove(popBase);
        if (m_OpenedPops.Count <= 0)
        {
            UIRoot.Instance.HidePops();
        }
        else {
            bool ShowFG = false;
            for (int i = 0; i < m_OpenedPops.Count; i++) {
                ShowFG |= m_OpenedPops[i].m_ShowFG;
            }
            UIRoot.Instance.m_PopFG.enabled = ShowFG;
        }
    }

    public void CloseAllPop() {
        for (int i = 0; i < m_OpenedPops.Count; i++) {
            m_OpenedPops[i].OnClose();
        }
        m_OpenedPops.Clear();
        UIRoot.Instance.HidePops();
    }

    public void DestroyBagPop(string bagPopName)
    {
        BagPopBase bagPop;
        if (m_BagPopDic.TryGetValue(bagPopName, out bagPop)) {
            m_BagPopDic.Remove(bagPopName);
            m_OpenedPops.Remove(bagPop);
            Destroy(bagPop.gameObject);
        }
    }
}
