/*
 * Shows a chat or top message through LevelManager.OpenChatOrTop both when the object is clicked
 * and whenever the pointer enters it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class OperationChargeChat : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
    public string m_ChatID;
    public string m_TopID;

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        LevelManager.Instance.OpenChatOrTop(m_ChatID, m_TopID);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        LevelManager.Instance.OpenChatOrTop(m_ChatID, m_TopID);
    }
}
