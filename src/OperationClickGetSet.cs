/*
 * Makes a scene element react to a tap, optionally only when a given inventory item is selected in
 * the bag window. A failed tap shows the failure chat or top message and may forward the click to
 * whatever lies underneath. A successful tap hides and shows graphics, switches which graphics
 * catch raycasts, gives and removes items, records the level step, saves the operation and marks
 * it complete. When the operation is already saved, Init replays the visual and raycast part of
 * that outcome, so a reloaded scene matches its finished state. Dragging an item onto the element
 * counts as a tap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using System;

//触发动画&获取子物件&移除物品
public class OperationClickGetSet : OperationBase, IPointerClickHandler, IPointerEnterHandler
{
    public string m_FailedChatID;
    public string m_FailedTopID;
    public string m_SuccessChatID;
    public string m_SuccessTopID;
    /// <summary>
    /// When empty, every tap succeeds; otherwise the bag must have this item selected.
    /// </summary>
    public string m_SelectItemName;
    public string[] m_GetItemNames;
    public string[] m_DeleteItemNames;
    public MaskableGraphic[] m_InVisiable;
    public MaskableGraphic[] m_Visiable;
    public MaskableGraphic[] m_Raycast;
    public MaskableGraphic[] m_InRaycast;
    public bool m_FailedPassEvent;
    /// <summary>
    /// Copied into the current level's step on success; stays -1 unless set in the inspector.
    /// </summary>
    public int m_Step = -1;

    public bool m_Complete { get; private set; }

    public override void Init()
    {
        // Any non-empty saved string counts as done.
        if (LevelManager.Instance.GetOperation(m_OperationName).ToBool())
        {
            for (int i = 0; i < m_InVisiable.Length; i++)
            {
                m_InVisiable[i].color = Color.clear;
            }
            for (int i = 0; i < m_Visiable.Length; i++)
            {
                m_Visiable[i].color = Color.white;
            }
            for (int i = 0; i < m_Raycast.Length; i++)
            {
                m_Raycast[i].raycastTarget = true;
            }
            for (int i = 0; i < m_InRaycast.Length; i++)
            {
                m_InRaycast[i].raycastTarget = false;
            }
            m_Complete = true;
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        if (!string.IsNullOrEmpty(m_SelectItemName))
        {
            if (!bag.IsSelect(m_SelectItemName))
            {
                LevelManager.Instance.OpenChatOrTop(m_FailedChatID, m_FailedTopID);
                if (m_FailedPassEvent)
                {
                    PassClickEvent(eventData, ExecuteEvents.pointerClickHandler);
                }
                else
                {
                    if (!bag.m_IsDragItemNow)
                    {
                        SoundManager.Instance.PlayEffect(SoundName.effect_gameclick, 1f);
                    }
                }
                return;
            }
            if (bag.m_IsDragItemNow)
            {
                bag.DragEnd();
            }
        }
        for (int i = 0; i < m_InVisiable.Length; i++)
        {
            // Hides the graphic by zeroing alpha while keeping its RGB tint.
            m_InVisiable[i].color = new Color(m_InVisiable[i].color.r, m_InVisiable[i].color.g, m_InVisiable[i].color.b, 0);
        }
        for (int i = 0; i < m_Visiable.Length; i++)
        {
            m_Visiable[i].color = new Color(m_Visiable[i].color.r, m_Visiable[i].color.g, m_Visiable[i].color.b, 255);
        }
        for (int i = 0; i < m_Raycast.Length; i++)
        {
            m_Raycast[i].raycastTarget = true;
        }
        for (int i = 0; i < m_InRaycast.Length; i++)
        {
            m_InRaycast[i].raycastTarget = false;
        }
        bag.GetItem(true, m_GetItemNames);
        bag.DeleteItem(m_DeleteItemNames);
        LevelManager.Instance.m_LevelNow.m_StepNow = m_Step;
        LevelManager.Instance.SaveOperation(m_OperationName);
        m_Complete = true;
        Execute();
        LevelManager.Instance.OpenChatOrTop(m_SuccessChatID, m_SuccessTopID);
        MyUtility.Shake(0);
        SoundManager.Instance.PlayEffect(SoundName.effect_set, 1f);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (string.IsNullOrEmpty(m_SelectItemName))
        {
            return;
        }
        Window_Bag bag = WindowManager.Instance.GetWindow<Window_Bag>(WindowName.Window_Bag);
        // Hovering only acts while an item is being dragged. With the wrong item, the failure path
        // runs on each enter, and no click sound plays because a drag is in progress.
        if (!bag.m_IsDragItemNow)
        {
            return;
        }
        OnPointerClick(eventData);
    }

    //传递事件
    private void PassClickEvent<T>(PointerEventData eventData, ExecuteEvents.EventFunction<T> function)
    where T : IEventSystemHandler
    {
        //获取所有经过的物体
        List<RaycastResult> results = new List<RaycastResult>();
        // RaycastAll sorts hits front to back, so the entry after this object is the one directly
        // beneath it.
        EventSystem.current.RaycastAll(eventData, results);

        // 获取当前点击到的这个物体在list中的索引
        int currentIndex = results.FindIndex(0, results.Count,
            (RaycastResult result) =>
            {
                if (result.gameObject == gameObject)
                {
                    return true;
                }
                return false;
            }
        );
        // Example: hits [A, this, B] give index 1, then 2, so B gets the click. If this object is
        // absent, -1 becomes 0 and the topmost hit gets it.
        currentIndex++;
        //没有或者点到底层
        if (currentIndex >= results.Count)
        {
            return;
        }
        ExecuteEvents.Execute
        (
            results[currentIndex].gameObject,
            eventData,
            function
        );
    }
}
