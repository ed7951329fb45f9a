// Stand-in of the Unity engine: UnityEvents, the uGUI components, TextMeshPro text and the drag
// events of the EventSystem. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable = true;
        /// <summary>
        /// Nothing in this stub clicks a Button, and interactable blocks nothing, so onClick runs
        /// only when code calls Invoke. Unity's Button raises onClick on a pointer click while it
        /// is interactable.
        /// </summary>
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Image : Behaviour
    {
        float fill = 1;
        public Color color = Color.white;
        public Sprite sprite;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class ScrollRect : Behaviour
    {
        public bool vertical = true;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public GameObject pointerEnter { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public float fontSize = 36;
        public bool enableAutoSizing;
        public UnityEngine.RectTransform rectTransform => (UnityEngine.RectTransform)transform;
    }
}
