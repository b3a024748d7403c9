/*
 * Loads the localized text table and serves strings by ID for the current language. Each row of
 * GameData_Language has the ID in column 0 and one column per language, numbered 1 to 7. The
 * chosen column number is saved under KeyLanguage and defaults to one derived from the device's
 * system language.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager
{
    static LanguageManager m_Instance;
    public static LanguageManager Instance {
        get {
            if (m_Instance == null) {
                m_Instance = new LanguageManager();
            }
            return m_Instance;
        }
    }

    Dictionary<string, string> m_LanguageDic = new Dictionary<string, string>();
    public int m_LanguageNow { get; private set; }

    public void Init() {
        int language = GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLanguage, GetNowLanguage().ToString()).ToInt();
        InitLanguage(language);
    }

    public void ChangeLanguage() {
        // Cycles through columns 1 to 7 and wraps, e.g. 7 becomes 8 and is reset to 1, then saves
        // the choice and reloads the table.
        m_LanguageNow++;
        if (m_LanguageNow > 7) {
                m_LanguageNow = 1;
        }
        GameDataManager.SetSerializeData(AppConst.GameGlobalFile, AppConst.KeyLanguage, m_LanguageNow.ToString());
        InitLanguage(m_LanguageNow);
    }

    void InitLanguage(int language) {
        // Clearing first matters because Add throws on a key already present, which would happen
        // on a reload; a duplicate ID in the table also throws.
        m_LanguageDic.Clear();
        TextAsset ta = AssetBundleManager.Instance.LoadAsset<TextAsset>(AssetBundleNames.gamedatas, "GameData_Language");
        GameDatas gameDatas = JsonUtility.FromJson<GameDatas>(ta.text);
        for (int i = 0; i < gameDatas.Datas.Length; i++) {
            m_LanguageDic.Add(gameDatas.Datas[i].Data[0], gameDatas.Datas[i].Data[language]);
        }
        m_LanguageNow = language;
    }

    public string GetLanguage(string languageID) {
        string language = string.Empty;
        // On a missing ID this logs an error and returns null, since TryGetValue resets the out
        // value to its default.
        if (!m_LanguageDic.TryGetValue(languageID, out language)) {
            Debug.LogError(string.Format("ID = {0} Language Not Found", languageID));
        }
        return language;
    }
    /// <summary>
    /// Uses the enum's numeric value as the key, e.g. a LanguageID whose value is 12 looks up "12".
    /// </summary>
    public string GetLanguage(LanguageID languageID) {
        return GetLanguage(((int)languageID).ToString());
    }
    public bool ContainsKey(string languageID) {
        return m_LanguageDic.ContainsKey(languageID);
    }

    /// <summary>
    /// Maps the system language to a table column; every Chinese variant shares column 1, and any
    /// unlisted language falls back to 2, the same column as English.
    /// </summary>
    public int GetNowLanguage() {
        switch (Application.systemLanguage) {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                return 1;
            case SystemLanguage.English:
                return 2;
            case SystemLanguage.Japanese:
                return 3;
            case SystemLanguage.Korean:
                return 4;
            case SystemLanguage.German:
                return 5;
            case SystemLanguage.Russian:
                return 6;
            case SystemLanguage.French:
                return 7;
            default:
                return 2;
        }
    }
}
