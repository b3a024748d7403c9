/*
 * Runs a shape-placing puzzle on a grid of m_RowKeys.Length rows by m_ColKeys.Length columns.
 * Pieces given as cell masks are dragged onto cells, and each row and column must end up with
 * exactly its key's number of occupied cells. m_BoardInfo records which piece fills each cell.
 * CloseInit deals the pieces to random places that fit or restores saved places. Update picks up,
 * moves and drops pieces by polling the mouse, using ChargeSet to test a placement and ChargeOpen
 * to refresh the counters and detect the solution.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
/// <summary>
/// 单个数独信息
/// </summary>
[Serializable]
public class SudokuItemInfo
{
    /// <summary>
    /// 所在行
    /// </summary>
    internal int m_Row;
    /// <summary>
    /// 所在列
    /// </summary>
    internal int m_Col;
    /// <summary>
    /// 空间信息
    /// </summary>
    [SerializeField]
    public SudokuInfo[] m_Rows;
}
/// <summary>
/// 数独单行信息
/// </summary>
[Serializable]
public class SudokuInfo
{
    /// <summary>
    /// 各列信息
    /// </summary>
    public int[] m_Cols;
}
/// <summary>
/// A piece's cells sit at its m_Row and m_Col plus each mask offset, and its RectTransform sits at
/// column and row times m_Space, so rows grow upward with y.
/// </summary>
public class LockSudokuBase : LockBase
{
     
    /// <summary>
    /// Parent of the pieces; pointer positions are mapped into its local space, where cell (row,
    /// col) is the m_Space-sized square starting at col * m_Space, row * m_Space.
    /// </summary>
    private RectTransform m_ItemRoot;
    /// <summary>
    /// 所用模型
    /// </summary>
    [SerializeField]
    public RectTransform[] m_ItemTrans;
    /// <summary>
    /// 各行文本
    /// </summary>
    [SerializeField]
    public Text[] m_RowTexts;
    /// <summary>
    /// 各列文本
    /// </summary>
    [SerializeField]
    public Text[] m_ColTexts;
    /// <summary>
    /// 各行期望值
    /// </summary>
    [SerializeField]
    public int[] m_RowKeys;
    /// <summary>
    /// 各列期望值
    /// </summary>
    [SerializeField]
    public int[] m_ColKeys;
    /// <summary>
    /// 间距
    /// </summary>
    [SerializeField]
    public float m_Space;
    /// <summary>
    /// Cell occupancy indexed [row, col]: 0 when empty, otherwise the occupying piece's index plus
    /// 1.
    /// </summary>
    private int[,] m_BoardInfo;

    /// <summary>
    /// Counter colours for unmet rows and columns, alternating by index.
    /// </summary>
    private Color[] m_TextColors;
    [SerializeField]
    public SudokuItemInfo[] m_ItemInfos;
    /// <summary>
    /// Piece currently carried, or -1; while it is set, that piece's cells are kept off
    /// m_BoardInfo.
    /// </summary>
    private int m_SelectIndex = -1;
   
    /// <summary>
    /// 构造函数
    /// </summary>
	public LockSudokuBase()
	{

	}

    /// <summary>
    /// 初始化状态
    /// </summary>
    public override void CloseInit()
    {
        // The first piece's parent serves as the board root for every piece.
        m_ItemRoot = m_ItemTrans[0].parent.GetComponent<RectTransform>();
        m_BoardInfo = new int[m_RowKeys.Length, m_ColKeys.Length];
        m_TextColors = new Color[] { Color.white, Color.black};

        string tempStrData = LevelManager.Instance.GetOperation(m_OperationName+ "Key"); 
        if (string.IsNullOrEmpty(tempStrData))
        {//当 没有保存信息的时候
            for (int i = 0; i < m_ItemTrans.Length; i++)
            {
                int randRow;
                int randCol;
                //获取 随机的位置 检查位置 松手之后的自检
                do
                {
                    // Random.Range with ints excludes the maximum, so tries stay on the board;
                    // positions are drawn again until ChargeSet accepts one against the pieces
                    // already placed.
                    randRow = UnityEngine.Random.Range(0, m_RowKeys.Length);
                    randCol = UnityEngine.Random.Range(0, m_ColKeys.Length);
                } while (!ChargeSet(i, randRow, randCol));//检查位置 
                m_ItemInfos[i].m_Row = randRow;
                m_ItemInfos[i].m_Col = randCol;
                // Position is column then row times m_Space, matching the cell math in Update.
                m_ItemTrans[i].anchoredPosition = new Vector2(m_ItemInfos[i].m_Col * m_Space, m_ItemInfos[i].m_Row * m_Space);
                //赋值 存放数据
                for (int j = 0; j < m_ItemInfos[i].m_Rows.Length; j++)
                {
                    for (int k = 0; k < m_ItemInfos[i].m_Rows[j].m_Cols.Length; k++)
                    {
                        if (m_ItemInfos[i].m_Rows[j].m_Cols[k] != 0)
                        {
                            // Each non-zero mask cell is marked with i + 1, so pieces dealt later
                            // can't overlap this one.
                            m_BoardInfo[m_ItemInfos[i].m_Row + j, m_ItemInfos[i].m_Col + k] = i + 1;
                        }
                    }
                }
            }
            // A fresh deal that comes out solved is dealt again on a cleared board.
            if (ChargeOpen()) { CloseInit(); return; }
        }
      
        else 
        {//保存了信息
            // The format is row-col per piece, separated by ';', in piece order: "0-1;2-0" puts
            // piece 0 at row 0, column 1 and piece 1 at row 2, column 0.
            string[] tempSplits = tempStrData.Split(';');
            for (int i = 0; i < tempSplits.Length; i++)
            {
                string[] posSplis = tempSplits[i].Split('-');
                m_ItemInfos[i].m_Row = int.Parse(posSplis[0]);
                m_ItemInfos[i].m_Col = int.Parse(posSplis[1]);
            }
           
            for (int i = 0; i < m_ItemInfos.Length; i++)
            {
                m_ItemTrans[i].anchoredPosition = new Vector2(m_ItemInfos[i].m_Col * m_Space, m_ItemInfos[i].m_Row * m_Space);

                //赋值现有数据
                for (int j = 0; j < m_ItemInfos[i].m_Rows.Length; j++)
                {
                    for (int k = 0; k < m_ItemInfos[i].m_Rows[j].m_Cols.Length; k++)
                    {
                        if (m_ItemInfos[i].m_Rows[j].m_Cols[k] != 0)
                        {
                            m_BoardInfo[m_ItemInfos[i].m_Row + j, m_ItemInfos[i].m_Col + k] = i + 1;
                        }
                    }
                }
            }
        }
        // Also refreshes every counter text, so the board shows the remaining counts on open, and
        // opens the lock if the restored layout is already solved.
        if (ChargeOpen())
        {
            LockOpen();
        } 
    }
    /// <summary>
    /// 这里不用 触发响应了 ispointinRect 和  liposition
    /// </summary>
    void Update()
    {
        if (m_LockOpend)
            return;
        // Polling handles a press, a release, and in any other frame the carried piece following
        // the pointer.
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 pos;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ItemRoot, Input.mousePosition, Camera.main, out pos))
            {
                if (m_SelectIndex != -1) {
                    m_ItemTrans [m_SelectIndex].anchoredPosition = pos;
                } else {
                    SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
                        // Truncating the local position by m_Space gives the cell, e.g. m_Space
                        // 100 and pos (250, 130) give row 1, column 2.
                        int posRow = (int)(pos.y / m_Space);
                        int posCol = (int)(pos.x / m_Space);
                        //两个坐标信息
                        if (posRow >= m_RowKeys.Length || posCol >= m_ColKeys.Length || posRow < 0 || posCol < 0)
                        {
                            return;
                        }

                        //判断 是否
                        if (m_BoardInfo[posRow, posCol] >= 1)
                        {
                            // Stored value minus one recovers the piece index.
                            m_SelectIndex = m_BoardInfo[posRow, posCol] - 1;
                            m_ItemTrans[m_SelectIndex].GetComponent<Image>().color = Color.grey;
                            // Being the last sibling draws the piece above the others while it is
                            // carried.
                            m_ItemTrans[m_SelectIndex].SetAsLastSibling();

                            //还原
                            for (posRow = 0; posRow < m_ItemInfos[m_SelectIndex].m_Rows.Length; posRow++)
                            {
                                for (posCol = 0; posCol < m_ItemInfos[m_SelectIndex].m_Rows[posRow].m_Cols.Length; posCol++)
                                {
                                    if (m_ItemInfos[m_SelectIndex].m_Rows[posRow].m_Cols[posCol] > 0)
                                    {
                                        // The piece's cells are cleared so ChargeSet at the drop
                                        // doesn't see the piece colliding with itself.
                                        m_BoardInfo[m_ItemInfos[m_SelectIndex].m_Row + posRow, m_ItemInfos[m_SelectIndex].m_Col + posCol] = 0;
                                    }
                                }
                            }
                        }
                    }
                }
               
            }
            else if (Input.GetMouseButtonUp(0))
            {
                Vector2 pos;//松开时 判断 位置 
            // The drop cell is the one under the pointer, which is where the piece's origin has
            // been following.
            if (m_SelectIndex != -1  && RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ItemRoot, Input.mousePosition, Camera.main, out pos))
                {

                SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);


                    int posRow = (int)(pos.y / m_Space);
                    int posCol = (int)(pos.x / m_Space);
                    //两个坐标信息
                    if (posRow >= 0 && posCol >= 0 && ChargeSet(m_SelectIndex, posRow, posCol))
                    {
                            m_ItemInfos[m_SelectIndex].m_Row = posRow;
                            m_ItemInfos[m_SelectIndex].m_Col = posCol;

                            StringBuilder tempData=new StringBuilder();
                            // Every piece's position is saved, not only the moved one, in the
                            // format CloseInit reads.
                            for (int i = 0; i < m_ItemTrans.Length; i++) {
                            tempData.Append(m_ItemInfos [i].m_Row);
                            tempData.Append ('-');
                            tempData.Append(m_ItemInfos [i].m_Col );
                                tempData.Append (';');
                            }
                            tempData.Remove(tempData.Length-1,1);

                            LevelManager.Instance.SaveOperation(m_OperationName + "Key",tempData.ToString());
                    }
                        // If the placement was rejected, m_Row and m_Col are unchanged, so the
                        // piece snaps back to where it was picked up.
                        m_ItemTrans[m_SelectIndex].anchoredPosition = new Vector2(m_ItemInfos[m_SelectIndex].m_Col * m_Space, m_ItemInfos[m_SelectIndex].m_Row * m_Space);
                        m_ItemTrans[m_SelectIndex].GetComponent<Image>().color = Color.white;
                        //还原
                        for (posRow = 0; posRow < m_ItemInfos[m_SelectIndex].m_Rows.Length; posRow++)
                        {
                            for (posCol = 0; posCol < m_ItemInfos[m_SelectIndex].m_Rows[posRow].m_Cols.Length; posCol++)
                            {
                                if (m_ItemInfos[m_SelectIndex].m_Rows[posRow].m_Cols[posCol] != 0)
                                {
                                    // Marks the piece's cells at its final place, old or new,
                                    // before the solution check.
                                    m_BoardInfo[m_ItemInfos[m_SelectIndex].m_Row + posRow, m_ItemInfos[m_SelectIndex].m_Col + posCol] = m_SelectIndex + 1;
                                }
                            }
                        }

                        
                        m_SelectIndex = -1;
                        if (ChargeOpen())
                        {
                            LockOpen();
                        }
                }


                
            }
            else
            {//move事件

            Vector2 pos;
            if (m_SelectIndex != -1 && RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ItemRoot, Input.mousePosition, Camera.main, out pos))
            {
                // Between press and release the carried piece follows the pointer freely, not
                // snapped to cells.
                m_ItemTrans[m_SelectIndex].anchoredPosition = pos;

            }

            }
    }

   
    /// <summary>
    /// For each column and row, subtracts its occupied cells from its key, shows that remainder in
    /// its counter text, and returns true only if every remainder is zero. Example: a row key of 3
    /// with two filled cells shows 1; with four filled cells it shows -1 and still counts as unmet.
    /// </summary>
    private bool ChargeOpen()
    {
        bool tempKeyState = true;//用于固定 状态值
        int[] tempRowKeys = new int[m_RowKeys.Length];
        int[] tempColKeys = new int[m_ColKeys.Length];

        //计算 剩余值完成进度
        for (int i = 0; i < m_ColKeys.Length; i++)
        {
            tempColKeys[i] = m_ColKeys[i];
            for (int j = 0; j < m_RowKeys.Length; j++)
            {
                if (m_BoardInfo[j, i] > 0)
                {
                    tempColKeys[i]--;
                }
            }
        }
        for (int i = 0; i < m_RowKeys.Length; i++)
        {
            tempRowKeys[i] = m_RowKeys[i];
            for (int j = 0; j < m_ColKeys.Length; j++)
            {
                if (m_BoardInfo[i, j] > 0)
                {
                    tempRowKeys[i]--;
                }
            }
        }
        //赋值text 判断行列栏是否符合
        bool isSuccess = true;
        for (int i = 0; i < tempColKeys.Length; i++)
        {
            m_ColTexts[i].text = tempColKeys[i].ToString();
            if (tempColKeys[i] == 0)
            {
                isSuccess &= tempKeyState;
                // Met counters turn green; unmet ones take white or black by even or odd index.
                m_ColTexts[i].color = Color.green;
            }
            else
            {
                isSuccess = false;
                m_ColTexts[i].color = m_TextColors[i % 2];
            }
        }
        for (int i = 0; i < tempRowKeys.Length; i++)
        {
            m_RowTexts[i].text = tempRowKeys[i].ToString();
            if (tempRowKeys[i] == 0)
            {
                isSuccess &= tempKeyState;
                m_RowTexts[i].color = Color.green;
            }
            else
            {
                isSuccess = false;
                m_RowTexts[i].color = m_TextColors[i % 2];
            }
        }
        return isSuccess;
    }
    /// <summary>
    /// Tests whether the piece fits with its origin at (row, col), checking mask row j at board row
    /// row + j. It fails if any mask row, even an all-zero one, falls past the last board row, if a
    /// non-zero cell's column passes the last column, or if that cell is occupied. Example: with 4
    /// columns, mask row [1, 1, 0] at column 3 fails at k = 1 because column 4 is out of range.
    /// </summary>
    private bool ChargeSet(int index, int row, int col)
    {
        //对应块符合 范围
        for (int j = 0; j < m_ItemInfos[index].m_Rows.Length; j++)
        {//单个格子信息 也可以为0
            if (row >= m_RowKeys.Length)
            {
                return false;
            }
            for (int k = 0; k < m_ItemInfos[index].m_Rows[j].m_Cols.Length; k++)
            {
                // Zero cells are skipped, so a mask's empty corners may hang over the right edge
                // or over other pieces.
                if (m_ItemInfos[index].m_Rows[j].m_Cols[k] != 0)
                { //空间信息不存在 或者 对应格子 存在数据
                    if (col + k >= m_ColKeys.Length) //知道有超出范围就要退出
                    {
                        return false;
                    }

                    if (m_BoardInfo[row, col + k] > 0)
                    {
                        return false;
                    }
                }
            }
            row++;
        }
        return true;
    }

}
