/*
 * Base for level objects whose Execute sends m_OperationName as a message to the current level,
 * with no error if nothing handles it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[RequireComponent(typeof(MaskableGraphic))]
public class OperationBase : MonoBehaviour
{
    public string m_OperationName;

    public virtual void Init() { }

    protected virtual void Execute()
    {
        LevelManager.Instance.m_LevelNow.SendMessage(m_OperationName, null, SendMessageOptions.DontRequireReceiver);
    }
}
