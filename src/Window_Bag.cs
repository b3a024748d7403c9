/*
 * Keeps the bag panel's item slots in step with the current level's item counts and handles the
 * player's selecting, dragging, combining and splitting of items. RefreshBag rebuilds every slot
 * from LevelManager's item table when the level changes. GetItem and DeleteItem adjust single
 * slots and report each change back to LevelManager. Slots are reused from m_FreeItems and
 * floating icons from m_Floating instead of being created again. The selection and drag state is
 * shared across methods: DragStart hides a slot and shows its icon under the pointer, Update moves
 * that icon each frame, and releasing the left button ends the drag through DragEnd.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 道具统计界面
/// </summary>
public class Window_Bag : WindowBase
{
    /// <summary>
    /// 玩家拥有的金币文本
    /// </summary>
    public Text m_CoinText;
    /// <summary>
    /// 道具组合表
    /// </summary>
    public CombiInfo[] m_CombiInfos;
    /// <summary>
    /// 道具拆分表
    /// </summary>
    public SplitInfo[] m_SplitInfos;
    /// <summary>
    /// 滚动矩形
    /// </summary>
    public ScrollRect m_ScrollRect;
    /// <summary>
    /// 内容矩形
    /// </summary>
    public RectTransform m_ContentTrans;
    /// <summary>
    /// 浮窗矩形
    /// </summary>
    public RectTransform m_FloatingTrans;
    /// <summary>
    /// 道具格子的预制
    /// </summary>
    public GameObject m_BagItemPrefab;
    /// <summary>
    /// 拖拽道具浮窗
    /// </summary>
    private Image m_DragFloating;
    /// <summary>
    /// 空浮窗队列
    /// </summary>
    private Stack<Image> m_Floating = new Stack<Image>();
    /// <summary>
    /// 使用中的道具列表
    /// </summary>
    internal List<BagItem> m_BusyItems = new List<BagItem>();
    /// <summary>
    /// 可用的道具队列
    /// </summary>
    internal Stack<BagItem> m_FreeItems = new Stack<BagItem>();
    /// <summary>
    /// 道具统计是否拖拽道具中
    /// </summary>
    public bool m_IsDragItemNow { get; private set; }
    /// <summary>
    /// 选择的道具
    /// </summary>
    public BagItem m_SelectedItem { get; private set; }
    /// <summary>
    /// 当前关卡道具记录
    /// </summary>
    internal int m_levelNow = -1;
    /// <summary>
    /// 是否拖拽
    /// </summary>
    internal bool m_IsDraged, m_IsDragContent;

    public override void OnOpen()
    {
        base.OnOpen();

        RefreshCoin();
    }

    public void RefreshCoin()
    {
        // The coin count is read as text from the global save file, with an empty string as the
        // default. It is shown after an "X", so a saved "12" displays as "X12".
        m_CoinText.text = string.Format("X{0}", GameDataManager.GetSerializeData(AppConst.GameGlobalFile, AppConst.KeyCoin, string.Empty));
    }

    public void RefreshBag(int level)
    {
        // Asking again for the level already shown does nothing. Window_CW sets m_levelNow to -1
        // when an archive is deleted, which forces the next call to rebuild.
        if (m_levelNow == level)
        {
            return;
        }

        ClearBag();

        // Each entry's key is an item name, looked up in the Items data table. Its value is the
        // count, converted with ToInt for the slot.
        var allItems = LevelManager.Instance.GetAllItems();
        var itemInfo = default(ItemInfo);

        foreach (var kvp in allItems)
        {
            //道具统计界面增加一个道具格子，并进行刷新
            itemInfo = new ItemInfo(GameDataManager.GetData(DataFile.Items, kvp.Key));
            AddBagItem().Refresh(itemInfo, kvp.Value.ToInt());
        }

        // The level is recorded only after the rebuild has finished, so the early return above
        // only skips a bag that was fully built.
        m_levelNow = level;
    }

    public void Btn_Setting()
    {
        WindowManager.Instance.OpenWindow<Window_Setting>(WindowName.Window_Setting);
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick);
    }

    public void Btn_Help()
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_uiclick);
        Window_Tip.Open();
    }

    /// <summary>
    /// 移动内容面板
    /// </summary>
    /// <param name="delta"></param>
    public void MoveContent(Vector2 delta)
    {
        // Only the vertical part of the delta is applied, so the content scrolls up and down only.
        // Update clears m_IsDragContent when the button is released.
        var pos = m_ContentTrans.anchoredPosition;
        pos.y += delta.y;
        m_ContentTrans.anchoredPosition = pos;
        m_IsDragContent = true;
    }
    /// <summary>
    /// 开始拖拽
    /// </summary>
    public void DragStart(BagItem item)
    {
        // An earlier drag is ended first, so its floating image goes back to the pool before a new
        // one is taken.
        if (m_IsDragItemNow)
        {
            DragEnd();
        }

        if (m_SelectedItem != null)
        {
            m_SelectedItem.UnSelect();
        }

        m_SelectedItem = item;
        // The slot stays hidden while its icon follows the pointer. DragEnd shows the slot again
        // and selects it.
        item.gameObject.SetActive(false);
        m_DragFloating = AddFloating(item.m_Info);
        m_IsDragItemNow = true;
        UIRoot.Instance.ShowTop(m_SelectedItem.m_Info.m_ItemName);
    }
    /// <summary>
    /// 结束拖拽
    /// </summary>
    public void DragEnd()
    {
        // DragEnd relies on m_SelectedItem and m_DragFloating having been set by DragStart.
        UIRoot.Instance.ShowClickEffect();
        m_SelectedItem.gameObject.SetActive(true);
        m_SelectedItem.Select();
        m_DragFloating.enabled = false;
        // The image is disabled and pushed for reuse rather than destroyed.
        m_Floating.Push(m_DragFloating);
        m_DragFloating = null;
        m_IsDragItemNow = false;
    }

    void Update()
    {
        // Releasing the left button anywhere clears both content-drag flags and ends any item
        // drag, so no drag can outlive the press.
        if (Input.GetMouseButtonUp(0))
        {
            m_IsDraged = m_IsDragContent = false;
            if (m_IsDragItemNow)
            {
                DragEnd();
            }
        }

        if (!m_IsDragItemNow)
        {
            return;
        }

        // While an item is dragged, its floating icon is moved each frame to the pointer's screen
        // position, converted through the main camera.
        m_DragFloating.rectTransform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
    /// <summary>
    /// 选择道具
    /// </summary>
    public void SelectItem(BagItem item)
    {
        // With nothing selected, a BagPop item opens its pop and then becomes the selection.
        // Clicking the selected item again clears the selection: a BagPop closes its pop and a
        // Split item tries a split. Clicking a different item unselects the old one first.
        var itemInfo = item.m_Info;
        if (m_SelectedItem == null)
        {
            if (itemInfo.m_ItemType == ItemType.BagPop)
            {
                LevelManager.Instance.OpenBagPop(itemInfo.m_ItemName);
            }
        }
        else
        {
            m_SelectedItem.UnSelect();

            // This is a second click on the item that is already selected.
            if (m_SelectedItem == item)
            {
                if (m_SelectedItem.m_Info.m_ItemType == ItemType.BagPop)
                {
                    LevelManager.Instance.ClosePopNow();
                }
                else if (m_SelectedItem.m_Info.m_ItemType == ItemType.Split)
                {
                    Split(m_SelectedItem);
                }
                m_SelectedItem = null;
                return;
            }
            else
            {
                // A combination is tried only when both items are of type Combi. If no recipe
                // matches, the code falls through and selects the new item.
                if (itemInfo.m_ItemType == ItemType.Combi)
                {
                    if (m_SelectedItem.m_Info.m_ItemType == ItemType.Combi)
                    {
                        if (Combi(m_SelectedItem, item))
                        {
                            m_SelectedItem = null;
                            return;
                        }
                    }
                }
                else if (m_IsDragItemNow)
                {
                    // During a drag, a click on a non-combi item returns without replacing
                    // m_SelectedItem, so DragEnd still restores the dragged slot.
                    return;
                }
                else
                {
                    if (itemInfo.m_ItemType == ItemType.BagPop)
                    {
                        LevelManager.Instance.OpenBagPop(itemInfo.m_ItemName);
                    }
                }
            }
        }

        // Every path that does not return above ends with the clicked item selected and its name
        // shown at the top.
        m_SelectedItem = item;
        m_SelectedItem.Select();
        UIRoot.Instance.ShowTop(m_SelectedItem.m_Info.m_ItemName);
    }
    /// <summary>
    /// 判断道具是否被选中
    /// </summary>
    public bool IsSelect(string itemName)
    {
        // Items are matched by name. GetItem reuses an existing slot of the same name, so a name
        // has one slot.
        if (m_SelectedItem != null && m_SelectedItem.m_Info.m_ItemName.Equals(itemName))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// 取消选择一个道具
    /// </summary>
    /// <param name="itemName"></param>
    public void UnSelectItem(string itemName)
    {
        if (m_SelectedItem != null && itemName.Equals(m_SelectedItem.m_Info.m_ItemName))
        {
            m_SelectedItem.UnSelect();
            m_SelectedItem = null;
        }
    }
    /// <summary>
    /// 获得道具
    /// </summary>
    public void GetItem(bool floating, params string[] itemNames)
    {
        // For each name, an existing slot gains one, or a new slot starts at 1. Repeated names add
        // up: GetItem(false, "A", "A") creates A at 1, then raises it to 2.
        for (int i = 0; i < itemNames.Length; i++)
        {
            var bagItem = m_BusyItems.Find((busyItem) =>
            {
                if (busyItem.m_Info.m_ItemName.Equals(itemNames[i]))
                {
                    return true;
                }
                return false;
            });
            if (bagItem == null)
            {
                bagItem = AddBagItem();
                bagItem.Refresh(new ItemInfo(GameDataManager.GetData(DataFile.Items, itemNames[i])), 1);
            }
            else
            {
                bagItem.AddSub(1);
            }

            // The flying-icon effect runs only on request. Combi and Split pass false.
            if (floating)
            {
                Floating(bagItem);
            }
            
            // LevelManager is told once per name, which keeps its count equal to the slot's count.
            LevelManager.Instance.AddBagItem(itemNames[i]);
        }
    }
    /// <summary>
    /// 删除道具
    /// </summary>
    public void DeleteItem(params string[] itemNames)
    {
        // FindAll returns each matching slot once, even when a name is repeated. So
        // DeleteItem("A", "A") lowers A by only one, and names without a slot are ignored.
        var bagItemes = m_BusyItems.FindAll((bagItem) =>
        {
            for (int i = 0; i < itemNames.Length; i++)
            {
                if (bagItem.m_Info.m_ItemName.Equals(itemNames[i]))
                {
                    return true;
                }
            }
            return false;
        });

        for (int i = 0; i < bagItemes.Count; i++)
        {
            // If the slot being reduced is the selection, any drag is ended first so the slot is
            // shown again. Then the selection is cleared so it cannot point at a removed slot.
            if (m_SelectedItem != null && m_SelectedItem == bagItemes[i])
            {
                if (m_IsDragItemNow)
                {
                    DragEnd();
                }
                
                m_SelectedItem.UnSelect();
                m_SelectedItem = null;
            }

            if (bagItemes[i].m_Info.m_ItemType == ItemType.BagPop)
            {
                // A BagPop item's pop is destroyed before its count goes down.
                LevelManager.Instance.DestroyBagPop(bagItemes[i].m_Info.m_ItemName);
            }

            // The name is read before AddSub(-1), so LevelManager gets it whatever the decrement
            // does to the slot.
            var itemName = bagItemes[i].m_Info.m_ItemName;
            bagItemes[i].AddSub(-1);
            LevelManager.Instance.DeleteBagItem(itemName);
        }
    }
    /// <summary>
    /// 判断是否拥有某种道具
    /// </summary>
    public bool HasItem(string itemName)
    {
        //从使用中的道具列表中查找同名物品
        var findItem = m_BusyItems.Find((bagItem) =>
        {
            if (bagItem.m_Info.m_ItemName.Equals(itemName))
            {
                return true;
            }
            return false;
        });

        if (findItem == null)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 清理道具统计界面
    /// </summary>
    public void ClearBag()
    {
        // The drag image is pooled here without reactivating the slot, since every slot is cleared
        // just below.
        if (m_SelectedItem != null)
        {
            m_SelectedItem.UnSelect();
            if (m_IsDragItemNow)
            {
                m_IsDragItemNow = false;
                m_Floating.Push(m_DragFloating);
                m_DragFloating.enabled = false;
            }
        }

        // The loop ends only when each Clear call takes index 0 out of m_BusyItems.
        while (m_BusyItems.Count > 0)
        {
            m_BusyItems[0].Clear();
        }

        m_SelectedItem = null;
    }

    /// <summary>
    /// 添加一个道具格子
    /// </summary>
    private BagItem AddBagItem()
    {
        BagItem bagItem;
        // A reused slot is moved to the end of the content, so new items appear last, just like
        // newly created ones.
        if (m_FreeItems.Count > 0)
        {
            //从道具队列中获取未使用的道具格子
            bagItem = m_FreeItems.Pop();
            bagItem.GetComponent<RectTransform>().SetAsLastSibling();
        }
        else
        {
            //实例化道具格子，并添加至道具统计界面
            bagItem = Instantiate(m_BagItemPrefab).GetComponent<BagItem>();
            // A new slot is given this window, then parented under the content without keeping its
            // world position.
            bagItem.Init(this);
            bagItem.GetComponent<RectTransform>().SetParent(m_ContentTrans, false);
        }
        return bagItem;
    }
    /// <summary>
    /// 生成一个浮窗，显示某个道具的图片
    /// </summary>
    private Image AddFloating(ItemInfo info)
    {
        Image floatImg;
        if (m_Floating.Count > 0)
        {
            floatImg = m_Floating.Pop();
        }
        else
        {
            // New floating images are 100 by 100, keep their aspect ratio and ignore raycasts, so
            // they don't block clicks on the slots under the pointer.
            floatImg = new GameObject("Floating", typeof(Image)).GetComponent<Image>();
            floatImg.preserveAspect = true;
            floatImg.raycastTarget = false;
            floatImg.rectTransform.sizeDelta = new Vector2(100, 100);
            floatImg.transform.SetParent(m_FloatingTrans, false);
        }

        floatImg.sprite = info.m_Sprite;
        floatImg.enabled = true;
        return floatImg;
    }
    /// <summary>
    /// 浮窗动效，获得道具时
    /// </summary>
    private void Floating(BagItem bagItem)
    {
        // A count of 1 means the slot was just added, so its icon is hidden. Otherwise only the
        // number is hidden. Either way the flying icon seems to land in the slot, and the tween's
        // completion restores what was hidden.
        if (bagItem.m_Num <= 1)
        {
            bagItem.m_Icon.enabled = false;
        }
        else
        {
            bagItem.m_NumText.enabled = false;
        }

        var floating = AddFloating(bagItem.m_Info);
        var floatingTrans = floating.rectTransform;
        floating.rectTransform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The move starts one frame later and heads for the slot's position as it is then,
        // arriving after 0.5 seconds.
        CoroutineManager.Instance.DelayFrame(() =>
        {
            floatingTrans.DOMove(bagItem.transform.position, 0.5f)
                .OnComplete(() =>
                {
                    if (bagItem.m_Num > 1)
                    {
                        bagItem.m_NumText.enabled = true;
                    }
                    bagItem.m_Icon.enabled = true;
                    floating.enabled = false;
                    m_Floating.Push(floating);
                });
        }, null);
    }
    /// <summary>
    /// 道具组合
    /// </summary>
    private bool Combi(BagItem item1, BagItem item2)
    {
        // A recipe matches the two parts in either order, and the first matching CombiInfo wins.
        foreach (var combiInfo in m_CombiInfos)
        {
            if (combiInfo.m_PartNames[0].Equals(item1.m_Info.m_ItemName) && combiInfo.m_PartNames[1].Equals(item2.m_Info.m_ItemName)
                || combiInfo.m_PartNames[1].Equals(item1.m_Info.m_ItemName) && combiInfo.m_PartNames[0].Equals(item2.m_Info.m_ItemName))
            {
                // Items are deleted before results are added, so a result may share a name with a
                // deleted part.
                DeleteItem(combiInfo.m_DeleteItemNames);
                GetItem(false, combiInfo.m_GetItemNames);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 道具拆分
    /// </summary>
    private bool Split(BagItem item)
    {
        // The first SplitInfo whose m_PartName equals the item's name is used, and its deletions
        // run before its gains.
        foreach (var splitInfo in m_SplitInfos)
        {
            if (splitInfo.m_PartName.Equals(item.m_Info.m_ItemName))
            {
                DeleteItem(splitInfo.m_DeleteItemNames);
                GetItem(false, splitInfo.m_GetItemNames);
                return true;
            }
        }
        return false;
    }
}
/// <summary>
/// A combination recipe. Combi reads exactly indexes 0 and 1 of m_PartNames as the two parts;
/// m_DeleteItemNames are removed and m_GetItemNames are added.
/// </summary>
[System.Serializable]
public class CombiInfo
{
    public string[] m_PartNames = new string[2];
    public string[] m_GetItemNames;
    public string[] m_DeleteItemNames;
}
/// <summary>
/// A split recipe for one item name, with the lists of items to remove and to add.
/// </summary>
[System.Serializable]
public class SplitInfo
{
    public string m_PartName;
    public string[] m_GetItemNames;
    public string[] m_DeleteItemNames;
}
