/*
 * Drives one slot in the bag window: it shows an item's icon and count, and returns itself to the
 * window's pool when emptied. Refresh takes a slot into use by adding it to m_BusyItems, and Clear
 * hides it, removes it from that set and pushes it onto m_FreeItems for reuse. Clicks select the
 * slot through the window; drags either start dragging a key item or scroll the bag's content.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;


public class BagItem : MonoBehaviour,IDragHandler,IPointerClickHandler
{
    public Image m_Icon;
    public Image m_TypeLight;
    public Text m_NumText;
    public int m_Num { get; private set; }
    public ItemInfo m_Info { get; private set; }
    public Window_Bag m_Bag { get; private set; }

    /// <summary>
    /// Must run before Refresh, AddSub or Clear, since they all reach the window through m_Bag.
    /// </summary>
    public void Init(Window_Bag bag) {
        m_Bag = bag;
    }

    public void Refresh(ItemInfo info,int num) {
        m_Info = info;
        m_Num = num;
        m_Icon.sprite = info.m_Sprite;
        m_Icon.enabled = true;
        if (m_Num > 1)
        {
            m_NumText.text = "X " + m_Num;
            m_NumText.enabled = true;
        }
        else {
            m_NumText.enabled = false;
        }
        // Moving to the last sibling places the slot after the others, so the newest item shows at
        // the end of the layout.
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        m_Bag.m_BusyItems.Add(this);
    }

    /// <summary>
    /// Takes a positive or negative amount; at zero or below the slot clears itself, and the X
    /// label shows only for counts above one, e.g. 3 plus -2 gives 1 and hides the label.
    /// </summary>
    public void AddSub(int num) {
        m_Num += num;
        if (m_Num > 0)
        {
            if (m_Num > 1)
            {
                m_NumText.text = "X " + m_Num;
                m_NumText.enabled = true;
            }
            else
            {
                m_NumText.enabled = false;
            }
        }
        else
        {
            Clear();
        }
    }

    public void Clear() {
        gameObject.SetActive(false);
        m_Bag.m_BusyItems.Remove(this);
        m_Bag.m_FreeItems.Push(this);
    }

    public void Select() {
        m_TypeLight.enabled = true;
    }

    public void UnSelect() {
        m_TypeLight.enabled = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        m_Bag.SelectItem(this);        
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Only key items start a drag, and only when the content is not scrolling and no drag has
        // started; setting m_IsDraged below sends further OnDrag events to the scroll branch
        // instead of calling DragStart again.
        if (m_Info.m_ItemType == ItemType.Key&&!m_Bag.m_IsDragContent && !m_Bag.m_IsDraged)
        {
            // With six or more slots in use, a drag starts only when it moves left by more than
            // two-thirds of its vertical movement: delta (-10, 5) gives 15 > 5 and drags, while
            // (0, 8) or any rightward move scrolls.
            if (m_Bag.m_BusyItems.Count >= 6)
            {
                float dx = eventData.delta.x * -1.5f;
                float dy = Mathf.Abs(eventData.delta.y);
                if (dx <= dy)
                {
                    m_Bag.MoveContent(eventData.delta);
                    return;
                }
            }
            SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
            m_Bag.m_IsDraged = true;
            m_Bag.DragStart(this);
        }
        else {
            m_Bag.MoveContent(eventData.delta);
        }            
    }
}
