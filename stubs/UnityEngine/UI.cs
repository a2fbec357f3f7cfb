// Stands in for the Unity engine's UI: RectTransform, UnityEngine.Events (UnityAction, UnityEvent),
// UnityEngine.UI (Graphic, Text, Image, Selectable, Button) and UnityEngine.EventSystems (pointer
// handlers, PointerEventData). Only the members the game's scripts use, plus RectTransform.sizeDelta
// so the host can size a UI rectangle. Nothing is drawn; the state is kept for the scripts and the host.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// The rectangle of a UI object. In Unity it replaces the object's Transform; here it is a
    /// component of its own beside the Transform, added by the scene builder or on first use of
    /// Graphic.rectTransform. Anchors and pivot are Unity's defaults (centred), so rect is
    /// sizeDelta centred on the object.
    /// </summary>
    public class RectTransform : Component
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Rect rect
        {
            get { return new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Listeners run in the order they were added. The list is a serialized field, so Instantiate
    /// copies it (the delegates themselves by reference).
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [SerializeField] private List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void Invoke()
        {
            // A snapshot, so a listener may add or remove listeners while the event runs.
            foreach (UnityAction call in m_Calls.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the visible UI components.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = GetComponent<RectTransform>();
                if (rt == null)
                    rt = gameObject.AddComponent<RectTransform>();
                return rt;
            }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        // Not serialized in Unity either: a clone shows its sprite until a script overrides it.
        [NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>The sprite shown: the override when one is set, else sprite.</summary>
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite == null ? m_Sprite : m_OverrideSprite; }
            set { m_OverrideSprite = value; }
        }

        /// <summary>Clamped to 0..1 as in Unity.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>
        /// The Image the selectable tints. Unity's editor sets it to the Graphic on the same object
        /// when the component is added; here that is done on first use.
        /// </summary>
        public Image image
        {
            get
            {
                if (m_TargetGraphic == null)
                    m_TargetGraphic = GetComponent<Graphic>();
                return m_TargetGraphic as Image;
            }
            set { m_TargetGraphic = value; }
        }
    }

    /// <summary>
    /// A click is onClick.Invoke(); the host calls it for a tap when the button is interactable
    /// and isActiveAndEnabled, as Unity's event system does.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    /// <summary>The scene's event system; the host plays its part, so it has no members.</summary>
    public class EventSystem : MonoBehaviour
    {
    }

    /// <summary>
    /// What a pointer handler receives: the object the finger pressed. The host makes one with
    /// new PointerEventData(null).
    /// </summary>
    public class PointerEventData
    {
        public RaycastResult pointerPressRaycast;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>The object under the finger.</summary>
    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
