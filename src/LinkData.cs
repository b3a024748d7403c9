/*
 * A plain data holder pairing a string key and two integer indices with a line Image.
 */
using UnityEngine.UI;

public class LinkData
{
    public string m_Key;
    public int m_i;
    public int m_j;
    public Image m_Line;
}
