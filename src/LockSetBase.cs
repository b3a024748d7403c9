/*
 * Opens the lock in the first fixed step in which every m_Sets entry reports complete; an empty
 * m_Sets opens on the first step, and m_LockOpend stops further checks.
 */
using UnityEngine;

public class LockSetBase : LockBase
{
    public OperationClickGetSet[] m_Sets;

    /// <summary>
    /// 构造函数
    /// </summary>
    public LockSetBase()
    {
    }
    /// <summary>
    /// 状态刷新
    /// </summary>
    void FixedUpdate()
    {
        if (m_LockOpend)
            return;
        for (int i = 0; i < m_Sets.Length; i++)
        {
            if (!m_Sets[i].m_Complete)
            {
                return;
            }
        }
        LockOpen();
    }
}
