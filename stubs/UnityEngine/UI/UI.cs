/*
 * Stand-in for UnityEngine.UI: graphics (Image, Text) with colour, raycast target and material,
 * Button (onClick on pointer click), Slider (value set by pressing or dragging along it,
 * onValueChanged), ScrollRect, CanvasScaler, GraphicRaycaster and VerticalLayoutGroup. Nothing
 * is drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        Material m_Material;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        /// <summary>
        /// Unity's Graphic returns a shared default material while none is set; this stub instead
        /// creates a new Material for each graphic on first read and keeps it.
        /// </summary>
        public virtual Material material => m_Material ?? (m_Material = new Material());
        public RectTransform rectTransform => (RectTransform)transform;

        // The raycast-target graphics under root (the whole scene when null) that hold the
        // point, front to back: later in drawing order is nearer.
        internal static void Raycast(GameObject root, Vector2 point, List<RaycastResult> results)
        {
            var hits = new List<RaycastResult>();
            foreach (GameObject go in Host.Walk(true))
            {
                if (root != null && !IsUnder(go.transform, root.transform)) continue;
                Graphic g = go.GetComponent<Graphic>();
                if (g != null && g.isActiveAndEnabled && g.raycastTarget && g.rectTransform.Contains(point))
                    hits.Add(new RaycastResult { gameObject = go });
            }
            hits.Reverse();
            results.AddRange(hits);
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] float m_FillAmount = 1;
        [SerializeField] int m_FillOrigin;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public int fillOrigin { get => m_FillOrigin; set => m_FillOrigin = value; }

        public void SetNativeSize()
        {
            if (m_Sprite != null) rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Selectable : UIBehaviour
    {
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled) m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable, IPointerDownHandler, IDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue = 0, m_MaxValue = 1, m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        /// <summary>
        /// Read-only in this stub, while Unity's Slider also lets minValue and maxValue be set.
        /// </summary>
        public float minValue => m_MinValue;
        public float maxValue => m_MaxValue;
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        // The value follows the finger along the slider's width, left to right.
        void SetFromPointer(Vector2 point)
        {
            RectTransform rt = (RectTransform)transform;
            float t = (point.x - (rt.position.x - rt.sizeDelta.x / 2)) / rt.sizeDelta.x;
            value = Mathf.Lerp(m_MinValue, m_MaxValue, t);
        }

        public void OnPointerDown(PointerEventData eventData) => SetFromPointer(eventData.position);
        public void OnDrag(PointerEventData eventData) => SetFromPointer(eventData.position);
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] float m_MatchWidthOrHeight;
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
    }

    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) =>
            Graphic.Raycast(gameObject, eventData.position, resultAppendList);
    }
}

namespace UnityEngine.UI
{
    /// <summary>Stacks the active children top to bottom, each spacing below the last one's edge, centred across.</summary>
    public class VerticalLayoutGroup : UIBehaviour
    {
        public float spacing;

        /// <summary>
        /// Unity's VerticalLayoutGroup also applies padding, child alignment and child size control
        /// during layout rebuilds; this stub only places each active child's anchoredPosition on
        /// every Update.
        /// </summary>
        void Update()
        {
            float y = 0;
            foreach (Transform child in transform.m_Children)
            {
                if (!child.gameObject.activeSelf) continue;
                RectTransform rt = (RectTransform)child;
                rt.anchoredPosition = new Vector2(0, y - rt.sizeDelta.y / 2);
                y -= rt.sizeDelta.y + spacing;
            }
        }
    }
}
