/*
 * Runs a drag-and-drop stacking puzzle in which pieces sit on piles, one pile per trigger, and the
 * pile under the pointer is found from x boundaries built at start. CloseInit builds the piles,
 * the boundaries and the pointer handlers on MainBG, then either restores the piles from the saved
 * operation string or deals the pieces at random. MouseDown lifts the top piece of the pile under
 * the pointer, Drag moves it, and MouseUp drops it on a neighbouring pile or back on its own pile.
 * MouseUp then saves the layout and opens the lock when every pile's summed piece values match
 * m_Key. m_SelectIndex and m_LastRootIndex carry the lifted piece between these calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Text;

/// <summary>
/// Each m_MyKey list holds the piece indices on one pile with the top piece first, matching the
/// sibling order under that pile's root; m_ItemVlaue gives each piece's value and m_Key the sum
/// each pile must reach.
/// </summary>
public class LockHanoiBase : LockBase
{

    /// <summary>
    /// 三个锁上的选项的marking  封装
    /// </summary>
    [SerializeField]
    public RectTransform[] m_ItemTrans;

    /// <summary>
    /// 汉诺塔 块
    /// </summary>
    [SerializeField]
    public int[] m_ItemVlaue;

    /// <summary>
    /// 开启值
    /// </summary>
    [SerializeField]
    public int[] m_Key;

    /// <summary>
    /// 存储访问 键值
    /// </summary>
    private List<int>[] m_MyKey;

    /// <summary>
    /// 存储锁的块的根节点 的数组  mark
    /// </summary>
    private RectTransform[] m_ItemRoot;
    /// <summary>
    /// 获取父节点到根节点信息
    /// </summary>
    private RectTransform m_RootTrans;
    /// <summary>
    /// 存储 各区域的分界线
    /// </summary>
    private float[] m_SizeX;

    /// <summary>
    /// Index into m_ItemTrans of the piece being dragged, or -1 when none; Drag and MouseUp do
    /// nothing while it is -1.
    /// </summary>
    int m_SelectIndex = -1;//选择的索引

    /// <summary>
    /// Pile the dragged piece was lifted from; MouseUp only accepts drops on the piles either side
    /// of it and otherwise returns the piece here.
    /// </summary>
    int m_LastRootIndex = -1;//原始的锁索引


    /// <summary>
    ///构造函数
    /// </summary>
    public LockHanoiBase()
    {

    }

    /// <summary>
    /// 初始化状态
    /// </summary>
    public override void CloseInit()
    {
        //初始化 
        m_ItemRoot = new RectTransform[m_Triggers.Length];
        m_MyKey = new List<int>[m_Triggers.Length];
        // One boundary between each pair of neighbouring piles, so three piles give two
        // boundaries.
        m_SizeX = new float[m_Triggers.Length - 1];
        //获取 根节点
        m_RootTrans = transform.Find("MainBG").GetComponent<RectTransform>();
        //加入 三个事件
        EventTrigger.Entry pointDown = new EventTrigger.Entry();
        pointDown.eventID = EventTriggerType.PointerDown;
        // Pointer down, up and drag on MainBG all reach this class's handlers, so one EventTrigger
        // on the background drives the whole puzzle.
        pointDown.callback.AddListener((eventData) => MouseDown(eventData as PointerEventData));

        EventTrigger.Entry pointUp = new EventTrigger.Entry();
        pointUp.eventID = EventTriggerType.PointerUp;
        pointUp.callback.AddListener((eventData) => MouseUp(eventData as PointerEventData));

        EventTrigger.Entry dragEntry = new EventTrigger.Entry();
        dragEntry.eventID = EventTriggerType.Drag;
        dragEntry.callback.AddListener((eventData) => Drag(eventData as PointerEventData));
        EventTrigger trigger = m_RootTrans.gameObject.AddComponent<EventTrigger>();
        trigger.triggers.Add(pointDown);
        trigger.triggers.Add(pointUp);
        trigger.triggers.Add(dragEntry);

        //初始化数组
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            m_ItemRoot[i] = m_Triggers[i].rectTransform;
            m_MyKey[i] = new List<int>();
        }

        //计算 分界线
        float widthHalf = m_ItemRoot[0].sizeDelta.x / 2;
        for (int i = 0; i < m_Triggers.Length - 1; i++)
        {
            // Each boundary is the right edge of pile i, using the first pile's width for every
            // pile. Example: piles at x -200, 0 and 200 with width 100 give boundaries -150 and
            // 50.
            m_SizeX[i] = m_ItemRoot[i].anchoredPosition.x + widthHalf;

        }


        //修改块的正确 所在位置
        string tempkey = LevelManager.Instance.GetOperation(m_OperationName + "Key");
        // With nothing saved, pieces are dealt at random; otherwise the string written by MouseUp
        // rebuilds each pile.
        if (string.IsNullOrEmpty(tempkey))
        {

            //开局的随机
            for (int i = 0; i < m_ItemTrans.Length; i++)
            {
                // Random.Range with int arguments excludes the upper bound, so each piece lands on
                // a pile index from 0 to the pile count minus one.
                int tempIndex = Random.Range(0, m_ItemRoot.Length);
                m_MyKey[tempIndex].Add(i);
            }
        }
        else
        {
            // Piles are separated by '-' and piece indices within a pile by ';', so "0;2-1-" puts
            // pieces 0 and 2 on pile 0, piece 1 on pile 1 and nothing on pile 2.
            string[] tempStr = tempkey.Split('-');
            for (int i = 0; i < tempStr.Length; i++)
            {
                // An empty pile leaves an empty segment; skipping it keeps i equal to the pile
                // index, so "-0-1" still puts piece 0 on pile 1.
                if (string.IsNullOrEmpty(tempStr[i]))
                {
                    continue;
                }
                string[] tempStr2 = tempStr[i].Split(';');
                for (int j = 0; j < tempStr2.Length; j++)
                {
                    m_MyKey[i].Add(int.Parse(tempStr2[j]));
                }
            }
        }
        //将预制体 设置为 块的孩子
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            for (int j = 0; j < m_MyKey[i].Count; j++)
            {
                // SetParent appends each child at the end, so list order becomes sibling order
                // with the top piece first.
                m_ItemTrans[m_MyKey[i][j]].SetParent(m_ItemRoot[i]);
            }
        }
    }

    /// <summary>
    /// 获取索引
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private int GetIndex(Vector2 pos)
    {
        int i = 0;
        for (; i < m_SizeX.Length; i++)
        {
            // Returns the first pile whose right boundary is not left of x. With boundaries -150
            // and 50, x = 10 gives pile 1, and x = 120 runs past the loop to the last pile, 2.
            if (pos.x > m_SizeX[i])
                continue;
            else

                return i;

        }
        return i;
    }


    /// <summary>
    /// 拖拽移动的事件
    /// </summary>
    public virtual void Drag(PointerEventData eventData)
    {
        if (m_SelectIndex == -1)
        {
            return;
        }
        //设置坐标位置
        m_ItemTrans[m_SelectIndex].position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// 按下事件
    /// </summary>
    public virtual void MouseDown(PointerEventData eventData)
    {
        //获取 鼠标的localPosition
        Vector2 tempPos;
        // GetIndex compares this local x with the boundaries; if the screen point can't be
        // projected onto MainBG's plane the call gives false and the press is ignored.
        bool result = RectTransformUtility.ScreenPointToLocalPointInRectangle(m_RootTrans, Input.mousePosition, Camera.main, out tempPos);
        if (!result)
        {
            return;
        }//1 获取索引
        int index = GetIndex(tempPos);
        // Pressing over an empty pile selects nothing.
        if (m_MyKey[index].Count <= 0)
        {
            return;
        }

        //获取到自身的  哪个的key
        m_SelectIndex = m_MyKey[index][0];
        m_LastRootIndex = index;
        // The piece leaves its pile list now, so no pile counts it until it is dropped; it is then
        // reparented to the lock itself, outside every pile.
        m_MyKey[index].RemoveAt(0);
        //设置自身为第一个
        m_ItemTrans[m_SelectIndex].SetParent(transform);
        // Snaps to the pointer at once instead of waiting for the first drag event.
        m_ItemTrans[m_SelectIndex].position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
    /// <summary>
    /// 抬起事件
    /// </summary>
    /// <param name="eventData"></param>
    public virtual void MouseUp(PointerEventData eventData)
    {
        if (m_SelectIndex == -1)
        {
            return;
        }

        //获取 鼠标的localPosition
        Vector2 tempPos;
        bool result = RectTransformUtility.ScreenPointToLocalPointInRectangle(m_RootTrans, Input.mousePosition, Camera.main, out tempPos);
        if (!result)
        {
            return;
        }//1 鼠标松开位置  跟原始位置 是否 挨着
        int index = GetIndex(tempPos);
        // Only the piles directly left and right of the source accept the drop. A drop on the
        // source pile or two piles away puts the piece back where it was. Piece values aren't
        // compared when stacking.
        if (!(m_LastRootIndex == index + 1 || m_LastRootIndex == index - 1))
        {
            index = m_LastRootIndex;//没有则设置会原来
        }
        //将 自身 插入该块
        m_ItemTrans[m_SelectIndex].SetParent(m_ItemRoot[index]);
        m_ItemTrans[m_SelectIndex].SetAsFirstSibling();
        // Inserted at the front both in the list and as first sibling, so the dropped piece
        // becomes the new top of that pile.
        m_MyKey[index].Insert(0, m_SelectIndex);
        // Clearing the selection stops later Drag events from moving this piece.
        m_SelectIndex = -1;


        int[] total = new int[3];
        StringBuilder tempKey = new StringBuilder();

        //计算 等于多少 并且记录 位置信息
        for (int i = 0; i < m_MyKey.Length; i++)
        {
            for (int j = 0; j < m_MyKey[i].Count; j++)
            {
                // Each pile's total is the sum of m_ItemVlaue over its pieces, and the same pass
                // writes the layout in the format CloseInit reads.
                total[i] += m_ItemVlaue[m_MyKey[i][j]];
                tempKey.Append(m_MyKey[i][j]);
                tempKey.Append(';');
            }
            if (m_MyKey[i].Count > 0)
            {
                // Drops the trailing ';' of a non-empty pile; an empty pile adds only '-'. Piles
                // [0,2], [1] and [] give "0;2-1-" once the final '-' is removed.
                tempKey.Remove(tempKey.Length - 1, 1);
            }
            tempKey.Append('-');
        }
        tempKey.Remove(tempKey.Length - 1, 1);
        // Saved after every drop, so reopening the lock restores the same piles.
        LevelManager.Instance.SaveOperation(m_OperationName + "Key", tempKey.ToString());

        //判断 是否相等
        for (int i = 0; i < m_Key.Length; i++)
        {
            // m_Key[i] is compared with pile i's total; any mismatch leaves the lock closed.
            if (m_Key[i] != total[i])
            {
                return;
            }
        }



        //开锁
        Destroy(transform.Find("MainBG").gameObject.GetComponent<EventTrigger>());
        // Removing the background EventTrigger first stops further pointer input from moving
        // pieces on the opened lock.
        LockOpen();

    }
}
