/*
 * Builds one item definition from a row of strings: the name at index 0, the sprite asset name at
 * index 1, and the ItemType number at index 2.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemInfo
{
    public string m_ItemName;
    public ItemType m_ItemType;
    public Sprite m_Sprite;

    public ItemInfo(string[] infos) {
        m_ItemName = infos[0];
        m_Sprite = AssetBundleManager.Instance.LoadAsset<Sprite>(AssetBundleNames.textures, infos[1]);
        m_ItemType = (ItemType)infos[2].ToInt();
    }
}
