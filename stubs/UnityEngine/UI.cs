// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// the components src/ reads and writes. Nothing is drawn; Host delivers taps, presses and drags.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// This is the Image on the same object and is read-only here, while Unity's
        /// Selectable.image is the target graphic cast to Image and can be set.
        /// </summary>
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; private set; } = new UnityEvent();
        internal override void OnClone() => onClick = new UnityEvent();
    }

    public class AspectRatioFitter : Behaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
}
