/*
 * Runs a colouring lock. While a bag item whose name starts with m_PrefixItemName is selected,
 * clicking a slot, or dragging the item over it, sets that slot to the number after the prefix and
 * tints the slot with m_Colors at that number. CloseInit deals the starting values and shows -1 as
 * white. The lock opens once every slot i holds the value i.
 */
using UnityEngine; 
using UnityEngine.UI;

public class LockPaintBase : LockBase
{
    /// <summary>
    /// 物品前缀
    /// </summary>
    [SerializeField]
    public string m_PrefixItemName;

    /// <summary>
    /// 各色
    /// </summary>
    [SerializeField]
    public Color[] m_Colors;

    private Image[] m_Paints;

    /// <summary>
    /// Bag window whose selected item and drag state TriggerClick reads.
    /// </summary>
    private Window_Bag m_Bag;
 
    /// <summary>
    /// key的存储 
    /// </summary>
    private int[] m_MyKey;
  

    /// <summary>
    /// 构造函数
    /// </summary>
    public LockPaintBase()
    {

    }
    /// <summary>
    /// 初始化 状态
    /// </summary>
    public override void CloseInit()
    {
        base.CloseInit();
        if (string.IsNullOrEmpty(m_LockTopID))
        {
            m_LockTopID = "9012";
        }
        m_Bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        //1初始化 数组
        m_MyKey = new int[m_Triggers.Length];
        m_Paints = new Image[m_Triggers.Length];
    
        //2随机数量
        m_MyKey = GetNoMeanKey( m_Triggers.Length);

        //3设置 区块的位置
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            m_Paints[i] = m_Triggers[i].rectTransform.GetChild(0).GetComponent<Image>();
            // A value of -1 marks an unpainted slot and is shown white instead of being used as a
            // colour index.
            if (m_MyKey[i] == -1)
            {
                m_Paints[i].color = Color.white;
            } 
            else
            {
                m_Paints[i].color = m_Colors[m_MyKey[i]];
            }
        }
    }

  
    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="index"></param>
    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
        if (m_Bag.m_SelectedItem == null)
        {
            return;
        }
        // Items without the prefix are ignored and the slot is left unchanged.
        if (!m_Bag.m_SelectedItem.m_Info.m_ItemName.StartsWith(m_PrefixItemName) )
        {
            return;
        }

        // The name with its prefix removed becomes the slot value, e.g. prefix "Paint" and item
        // "Paint2" give 2, which also picks m_Colors[2].
        m_MyKey[index] = m_Bag.m_SelectedItem.m_Info.m_ItemName.Remove(0,m_PrefixItemName.Length).ToInt();
        if (m_Bag.m_IsDragItemNow)
        {
            // A drag in progress ends once its item has been applied to a slot.
            m_Bag.DragEnd();
        }

        m_Paints[index].color = m_Colors[m_MyKey[index]];

        SaveKey( m_MyKey);
        // Solved only when slot 0 holds 0, slot 1 holds 1, and so on for every slot.
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            if (m_MyKey[i] != i)
            {
                return;
            }
        }
        LockOpen();
    }

    /// <summary>
    /// 拖拽切换
    /// </summary>
    /// <param name="index"></param>
    public void TriggerEnter(int index)
    {
        // Entering a slot paints it only while an item is being dragged, so hovering alone changes
        // nothing.
        if (!m_Bag.m_IsDragItemNow)
        {
            return;
        }
        TriggerClick(index);
    }
}
