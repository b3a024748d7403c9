/*
 * Base for puzzle lock popups. Init reads a saved operation flag to pick the starting state. If
 * the lock was already solved, OpenInit applies the open look. Otherwise CloseInit wires each
 * trigger's Button to TriggerClick with its slot index. Subclasses override TriggerClick and call
 * LockOpen once solved. LockOpen applies the open state, saves the flag, swaps bag items, sets the
 * level step and notifies the level. Puzzle progress is stored under m_OperationName + "Key" as
 * ';'-separated integers, written by SaveKey and read back by GetRandomKey and GetNoMeanKey.
 */
using DG.Tweening;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 所有鎖都繼承這生這幾個變數 方法可自行定義
/// </summary>
public abstract class LockBase : BagPopBase
{
    /// <summary>
    /// Name of the saved operation. Init tests it, LockOpen sets it, and the key helpers use it as
    /// a prefix for stored progress.
    /// </summary>
    public string m_OperationName;

    public string m_OpenTopID = "9007";
    public string m_LockChatID;
    public string m_LockTopID;
    public string m_OpenChatID;

    /// <summary>
    /// Bag items removed (m_DeleteItemNames) and granted (m_GetItemNames) when LockOpen runs.
    /// </summary>
    public string[] m_DeleteItemNames;
    public string[] m_GetItemNames;

    /// <summary>
    /// 主要觸發
    /// </summary>
    public Image[] m_Triggers;

    public MaskableGraphic[] m_InVisiable;
    public MaskableGraphic[] m_Visiable;

    public MaskableGraphic[] m_Raycast;
    public MaskableGraphic[] m_InRaycast;

    /// <summary>
    /// Copied into the current level's step when the lock opens; it stays -1 unless set.
    /// </summary>
    public int m_Step = -1;
    /// <summary>
    /// 跳後戰鬥 是否關閉還在戰鬥的Pop
    /// </summary>
    public bool m_CompleteClose = false;

    public bool m_LockOpend { get; protected set; }

    public override void Init()
    {
        // A saved flag means the lock was solved in an earlier session, so it starts open instead
        // of wiring the triggers.
        if (LevelManager.Instance.GetOperation(m_OperationName).ToBool())
        {
            OpenInit();
        }
        else
        {
            CloseInit();
        }
        base.Init();
    }

    public override void OnOpen()
    {
        base.OnOpen();
        // Shows the open or locked chat/top pair, matching the state Init chose.
        if (m_LockOpend)
        {
            LevelManager.Instance.OpenChatOrTop(m_OpenChatID, m_OpenTopID);
        }
        else
        {
            LevelManager.Instance.OpenChatOrTop(m_LockChatID, m_LockTopID);
        }
    }

    public virtual void OpenInit()
    {
        m_LockOpend = true;
        // Each graphic keeps its RGB while only alpha changes: m_InVisiable fades out and
        // m_Visiable is raised.
        for (int i = 0; i < m_InVisiable.Length; i++)
            m_InVisiable[i].color = new Color(m_InVisiable[i].color.r, m_InVisiable[i].color.g, m_InVisiable[i].color.b, 0);
        for (int i = 0; i < m_Visiable.Length; i++)
            m_Visiable[i].color = new Color(m_Visiable[i].color.r, m_Visiable[i].color.g, m_Visiable[i].color.b, 255);

        for (int i = 0; i < m_Raycast.Length; i++)
            m_Raycast[i].raycastTarget = true;
        for (int i = 0; i < m_InRaycast.Length; i++)
            m_InRaycast[i].raycastTarget = false;

        // Triggers stop taking raycasts, so a solved lock ignores further clicks.
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            m_Triggers[i].raycastTarget = false;
        }
    }

    public virtual void CloseInit()
    {
        for (int i = 0; i < m_Triggers.Length; i++)
        {
            // Copies the loop variable so each listener keeps its own slot index; a captured i
            // would be shared by every lambda. Each trigger needs a Button component.
            int index = i;
            m_Triggers[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                TriggerClick(index);
            });
        }
    }

    public virtual void LockOpen()
    {
        // Visuals switch first; the following steps persist progress and notify other systems.
        OpenInit();
        if (m_CompleteClose)
        {
            LevelManager.Instance.ClosePopNow();
        }
        var bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);

        // Saving the flag makes the next Init take the OpenInit branch.
        LevelManager.Instance.SaveOperation(m_OperationName);
        bag.DeleteItem(m_DeleteItemNames);
        bag.GetItem(true, m_GetItemNames);
        LevelManager.Instance.m_LevelNow.m_StepNow = m_Step;
        LevelManager.Instance.OpenChatOrTop(m_OpenChatID, m_OpenTopID);

        // DontRequireReceiver lets a level object without a matching method ignore the message
        // instead of logging an error.
        LevelManager.Instance.m_LevelNow.SendMessage(m_OperationName, null, SendMessageOptions.DontRequireReceiver);
        SoundManager.Instance.PlayEffect(SoundName.effect_open);
        MyUtility.Shake(0);
    }

    /// <summary>
    /// 將自己的KEY轉成字串 再跟正確的字串比較
    /// </summary>
    protected string SaveKey(int[] myKey)
    {
        // s1 is the bare digits returned for comparison, and s2 is the ';'-terminated form that is
        // saved; {1,0,3} returns "103" and saves "1;0;3;".
        StringBuilder s1 = new StringBuilder();
        StringBuilder s2 = new StringBuilder();
        for (int i = 0; i < myKey.Length; i++)
        {
            s1.Append(myKey[i]);
            s2.Append(myKey[i]);
            s2.Append(';');
        }
        LevelManager.Instance.SaveOperation(m_OperationName + "Key", s2.ToString());
        return s1.ToString();
    }

    protected int[] GetRandomKey(int maxValue, int length)
    {
        int[] k = new int[length];
        string value = LevelManager.Instance.GetOperation(m_OperationName + "Key");
        // With no saved key, Random.Range with ints excludes maxValue, so each entry falls in
        // 0..maxValue-1.
        if (string.IsNullOrEmpty(value))
        {
            for (int i = 0; i < length; i++)
            {
                k[i] = Random.Range(0, maxValue);
            }
        }
        else
        {
            string[] ss = value.Split(';');
            for (int i = 0; i < length; i++)
            {
                // Only the first length entries are parsed, so the trailing ';' from SaveKey is
                // ignored; the saved value needs at least length numbers.
                k[i] = int.Parse(ss[i]);
            }
        }
        return k;
    }

    protected int[] GetNoMeanKey(int length)
    {
        int[] k = new int[length];
        string value = LevelManager.Instance.GetOperation(m_OperationName + "Key");
        if (string.IsNullOrEmpty(value))
        {
            for (int i = 0; i < length; i++)
            {
                // -1 fills every slot when nothing is saved.
                k[i] = -1;
            }
        }
        else
        {
            string[] ss = value.Split(';');
            for (int i = 0; i < length; i++)
            {
                k[i] = int.Parse(ss[i]);
            }
        }
        return k;
    }


    public virtual void TriggerClick(int index)
    {

    }
}
