/*
 * Enums for levels, item kinds and asset bundles; Window_Tip casts LevelName to int, so Level1
 * gives keys like Level0Tip0.
 */
using UnityEngine;

public enum LevelName
{
    Level1,
    Level2,
    Level3,
    Level4,
    Level5,
    Level6,
    Level7,
    Level8,
    Level9,
    Level10
}

public enum ItemType
{
    /// <summary>正常類型</summary>
    Normal,
    /// <summary>超出背包消失類型</summary>
    BagPop,
    /// <summary>組合類型</summary>
    Combi,
    /// <summary>分割類型</summary>
    Split,
    /// <summary>拖曳類型</summary>
    Key
}

public enum AssetBundleNames
{
    gamedatas,
    textures,
    prefabs,
    sounds,
    others
}
