using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//拖动相关操作
[RequireComponent(typeof(Image))]
public class OperationDrag : OperationBase
{
}
