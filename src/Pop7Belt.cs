/*
 * Belt-linking puzzle over the trigger nodes. Each node has a remaining link count in m_Values,
 * shown in its child Text, and m_Linkables[i] lists, separated by ';', the nodes it may connect
 * to. Selecting two allowed nodes draws a line via Link and lowers both counts; clicking a line
 * removes it. Links live in m_LinkData, keyed by the two trigger names with the lower index first,
 * and are saved as "a:b;a:b". Once the bag holds "L7Belt" and "SetL7Tape" is set, node 0 spins and
 * ChargeRotate spreads rotation along links; all counts at zero while node 0 spins opens the lock.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class Pop7Belt : LockBase
{
    public int[] m_Values;
    public string[] m_Linkables;
    /// <summary>
    /// Parsed neighbour lists from m_Linkables, index-aligned with m_Triggers and m_Values.
    /// </summary>
    int[][] m_Linkable;
    Dictionary<string, LinkData> m_LinkData;

    public RectTransform m_LineParent;
    public GameObject m_LineGo;
    /// <summary>
    /// Pool of disabled line images, reused by GetLine before new ones are instantiated.
    /// </summary>
    Stack<Image> m_LineStack = new Stack<Image>();

    Text[] m_Texts;
    Tweener[] m_RotateTweener;

    /// <summary>
    /// Index of the node picked by the first click, or -1 when none is selected.
    /// </summary>
    int m_NowSelect = -1;

    bool m_GetBelt = false;

    public override void Init()
    {
        // Tweeners are built before base.Init because OpenInit and CloseInit, which it calls,
        // start and check them. Each one is a paused, endless, linear 360° spin taking one second.
        m_RotateTweener = new Tweener[m_Triggers.Length];
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            m_RotateTweener[i] = m_Triggers[i].rectTransform.DORotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360)
                .SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear).Pause();
        }
        base.Init();
    }

    public override void OpenInit()
    {
        // Only for a lock already solved in an earlier session. LockOpen sets m_LockOpend
        // beforehand, so this block is skipped when the lock is solved live and its lines already
        // exist.
        if (!m_LockOpend)
        {
            for (int i = 0; i < m_Triggers.Length; i++)
            {
                m_RotateTweener[i].PlayForward();
            }

            string value = LevelManager.Instance.GetOperation(m_OperationName + "Key");
            if (!string.IsNullOrEmpty(value))
            {
                string[] ss = value.Split(';');
                for (int i = 0; i < ss.Length; i++)
                {
                    string[] ss2 = ss[i].Split(':');
                    int a = int.Parse(ss2[0]), b = int.Parse(ss2[1]);
                    // Saved links are redrawn without click handling, since a solved belt cannot
                    // be taken apart.
                    Link(a, b).raycastTarget = false;
                }
            }
        }
        base.OpenInit();
    }

    public override void CloseInit()
    {
        base.CloseInit();

        m_LinkData = new Dictionary<string, LinkData>();
        m_Linkable = new int[m_Linkables.Length][];

        m_Texts = new Text[m_Triggers.Length];

        string value = LevelManager.Instance.GetOperation(m_OperationName + "Key");
        if (!string.IsNullOrEmpty(value))
        {
            string[] ss = value.Split(';');
            for (int i = 0; i < ss.Length; i++)
            {
                string[] ss2 = ss[i].Split(':');
                int a = int.Parse(ss2[0]), b = int.Parse(ss2[1]);
                Image line = Link(a, b);

                // Each restored link uses up one count on both ends, just as a live link does.
                m_Values[a]--;
                m_Values[b]--;

                // Lower index first, because saved pairs come from LinkData with m_i < m_j; this
                // matches the key that TriggerClick builds.
                string key = m_Triggers[a].name + m_Triggers[b].name;
                line.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UnLinkClick(key);
                });
                m_LinkData.Add(key, new LinkData
                {
                    m_Key = key,
                    m_i = a,
                    m_j = b,
                    m_Line = line
                });
            }
        }

        // Runs after the restore so the texts show counts already reduced by saved links. It
        // assumes m_Linkables, m_Triggers and m_Values have matching lengths.
        for (int i = 0; i < m_Linkables.Length; i++)
        {
            m_Texts[i] = m_Triggers[i].rectTransform.GetChild(0).GetComponent<Text>();
            m_Texts[i].text = m_Values[i].ToString();
            string[] ss = m_Linkables[i].Split(';');
            m_Linkable[i] = new int[ss.Length];
            for (int j = 0; j < ss.Length; j++)
            {
                m_Linkable[i][j] = int.Parse(ss[j]);
            }
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();

        if (m_LockOpend)
            return;

        // Re-checked on every open; without the belt item, TriggerClick ignores clicks.
        m_GetBelt = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag).HasItem("L7Belt");

        if (!LevelManager.Instance.GetOperation("SetL7Tape").ToBool())
            return;

        // Starting node 0 happens once. If it is already spinning, the completion check below is
        // skipped because TriggerClick handles it from then on.
        if (m_RotateTweener[0].IsPlaying())
            return;
        else
            m_RotateTweener[0].PlayForward();
        ChargeRotate();


        // Covers a puzzle already fully linked before the tape was set.
        for (int i = 0; i < m_Values.Length; i++)
        {
            if (m_Values[i] != 0)
                return;
        }
        using (var item = m_LinkData.GetEnumerator())
        {
            while (item.MoveNext())
            {
                item.Current.Value.m_Line.raycastTarget = false;
            }
        }
        m_LockOpend = true;
        LockOpen();
    }

    public override void TriggerClick(int index)
    {
        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick);
        if (!m_GetBelt) return;

        // A node with no count left can be neither selected nor targeted.
        if (m_Values[index] <= 0) return;

        if (m_NowSelect == -1)
        {
            m_NowSelect = index;
            m_Triggers[index].color = Color.grey;
        }
        else
        {
            m_Triggers[m_NowSelect].color = Color.white;
            // Clicking the selected node again clears the selection.
            if (m_NowSelect == index)
            {
                m_NowSelect = -1;
                return;
            }

            // The link is only made if index is in the selected node's own neighbour list.
            for (int i = 0; i < m_Linkable[m_NowSelect].Length; i++)
            {
                if (m_Linkable[m_NowSelect][i] == index)
                {
                    int a, b;
                    if (m_NowSelect > index)
                    {
                        a = index;
                        b = m_NowSelect;
                    }
                    else
                    {
                        a = m_NowSelect;
                        b = index;
                    }
                    string key = m_Triggers[a].name + m_Triggers[b].name;
                    // Duplicate pair: the loop exits and index becomes the new selection at the
                    // bottom.
                    if (m_LinkData.ContainsKey(key))
                        break;

                    Image line = Link(a, b);
                    m_Values[m_NowSelect]--;
                    m_Values[index]--;
                    m_Texts[m_NowSelect].text = m_Values[m_NowSelect].ToString();
                    m_Texts[index].text = m_Values[index].ToString();

                    // Pooled lines still carry a listener from their previous pair, so it is
                    // cleared before binding this key.
                    line.GetComponent<Button>().onClick.RemoveAllListeners();
                    line.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        UnLinkClick(key);
                    });
                    m_LinkData.Add(key, new LinkData
                    {
                        m_Key = key,
                        m_i = a,
                        m_j = b,
                        m_Line = line
                    });
                    m_NowSelect = -1;

                    StringBuilder sb = new StringBuilder();
                    using (var item = m_LinkData.GetEnumerator())
                    {
                        while (item.MoveNext())
                        {
                            sb.Append(item.Current.Value.m_i);
                            sb.Append(':');
                            sb.Append(item.Current.Value.m_j);
                            sb.Append(';');
                        }
                    }
                    // Drops the trailing ';'. m_LinkData is non-empty here, so links (0,2) and
                    // (1,2) save as "0:2;1:2".
                    sb.Remove(sb.Length - 1, 1);
                    LevelManager.Instance.SaveOperation(m_OperationName + "Key", sb.ToString());

                    // Rotation and completion are re-evaluated only once node 0 has been started
                    // by OnOpen.
                    if (m_RotateTweener[0].IsPlaying())
                    {
                        ChargeRotate();
                        for (int j = 0; j < m_Values.Length; j++)
                        {
                            if (m_Values[j] != 0)
                                return;
                        }

                        using (var item = m_LinkData.GetEnumerator())
                        {
                            while (item.MoveNext())
                            {
                                item.Current.Value.m_Line.raycastTarget = false;
                            }
                        }
                        m_LockOpend = true;
                        LockOpen();
                    }
                    return;
                }
            }
            m_Triggers[index].color = Color.grey;
            m_NowSelect = index;
        }
    }

    public void UnLinkClick(string index)
    {
        LinkData linkData = m_LinkData[index];
        m_LinkData.Remove(index);

        m_LineStack.Push(linkData.m_Line);
        linkData.m_Line.enabled = false;

        // Frees one count on both ends and returns the line to the pool.
        m_Values[linkData.m_i]++;
        m_Values[linkData.m_j]++;
        m_Texts[linkData.m_i].text = m_Values[linkData.m_i].ToString();
        m_Texts[linkData.m_j].text = m_Values[linkData.m_j].ToString();

        if (m_RotateTweener[0].IsPlaying())
            ChargeRotate();

        StringBuilder sb = new StringBuilder();
        using (var item = m_LinkData.GetEnumerator())
        {
            while (item.MoveNext())
            {
                sb.Append(item.Current.Value.m_i);
                sb.Append(':');
                sb.Append(item.Current.Value.m_j);
                sb.Append(';');
            }
        }
        // With no links left the saved value becomes an empty string, which CloseInit and OpenInit
        // treat as nothing saved.
        if (m_LinkData.Count > 0)
            sb.Remove(sb.Length - 1, 1);
        LevelManager.Instance.SaveOperation(m_OperationName + "Key", sb.ToString());
    }

    /// <summary>
    /// Breadth-first spread of rotation from node 0. Every other node is paused first. Then, for
    /// each node reached, any neighbour in its m_Linkable list that is joined by an existing link
    /// is started and queued. A neighbour already playing counts as visited. For example, links 0-2
    /// and 2-1 start node 2 from node 0 and then node 1 from node 2.
    /// </summary>
    void ChargeRotate()
    {
        for (int i = 1; i < m_RotateTweener.Length; i++)
        {
            m_RotateTweener[i].Pause();
        }

        List<int> finish = new List<int>()
        {
            0
        };

        // finish grows while it is iterated, so Count is re-read each pass and acts as the queue.
        for (int i = 0; i < finish.Count; i++)
        {
            for (int j = 0; j < m_Linkable[finish[i]].Length; j++)
            {
                if (m_RotateTweener[m_Linkable[finish[i]][j]].IsPlaying())
                    continue;
                int a, b;
                if (finish[i] > m_Linkable[finish[i]][j])
                {
                    a = m_Linkable[finish[i]][j];
                    b = finish[i];
                }
                else
                {
                    a = finish[i];
                    b = m_Linkable[finish[i]][j];
                }
                if (m_LinkData.ContainsKey(m_Triggers[a].name + m_Triggers[b].name))
                {
                    m_RotateTweener[m_Linkable[finish[i]][j]].PlayForward();
                    finish.Add(m_Linkable[finish[i]][j]);
                }
            }
        }
    }

    /// <summary>
    /// Places a line between nodes i and j: centred at their midpoint, as wide as their distance
    /// and turned to their angle. From (0,0) to (100,100) it gives centre (50,50), width about
    /// 141.4 and 45°.
    /// </summary>
    Image Link(int i, int j)
    {
        Image line = GetLine();
        RectTransform rt = line.rectTransform;

        Vector2 pos1 = m_Triggers[i].rectTransform.anchoredPosition;
        Vector2 pos2 = m_Triggers[j].rectTransform.anchoredPosition;
        Vector2 v = pos2 - pos1;

        rt.anchoredPosition = pos1 + v / 2;

        rt.sizeDelta = new Vector2(Vector2.Distance(pos1, pos2), rt.sizeDelta.y);
        rt.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg));

        return line;
    }

    Image GetLine()
    {
        Image line = null;
        if (m_LineStack.Count > 0)
            line = m_LineStack.Pop();
        else
        {
            line = GameObject.Instantiate(m_LineGo).GetComponent<Image>();
            // Passing false keeps the prefab's local layout under m_LineParent instead of
            // preserving its world position.
            line.rectTransform.SetParent(m_LineParent, false);
        }
        // Pooled lines were disabled in UnLinkClick, so every returned line is re-enabled here.
        line.enabled = true;
        return line;
    }

}
