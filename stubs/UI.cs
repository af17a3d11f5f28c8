// Stand-in for the Unity engine's UI, events and event system (not the engine itself). The host
// delivers taps and pointer events to these components.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => listeners.ToList().ForEach(l => l(arg0));
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        private void OnEnable() => current = this;
    }

    public class PointerEventData
    {
        public Vector2 position, pressPosition, delta;
        public int pointerId;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>
    /// Lets pointer events reach the camera's colliders (figures and stickers) while it is enabled.
    /// </summary>
    public class Physics2DRaycaster : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public SpriteState spriteState;
    }

    /// <summary>
    /// An on/off switch; in a group, turning one on turns the others off first.
    /// </summary>
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        private ToggleGroup toggleGroup;
        private bool on;

        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                toggleGroup?.toggles.Remove(this);
                toggleGroup = value;
                value?.toggles.Add(this);
            }
        }

        /// <summary>
        /// A change is sent to the listeners; in a group that allows no switch-off, the last toggle on
        /// stays on and sends true again.
        /// </summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (toggleGroup != null && toggleGroup.isActiveAndEnabled && isActiveAndEnabled
                    && (on || (!toggleGroup.AnyTogglesOn() && !toggleGroup.allowSwitchOff)))
                {
                    on = true;
                    toggleGroup.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(on);
            }
        }

        private void OnDestroy() => group = null;
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles.Where(t => t != toggle).ToList()) other.isOn = false;
        }

        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);
        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);

        /// <summary>
        /// Turns every toggle off, whatever allowSwitchOff says.
        /// </summary>
        public void SetAllTogglesOff()
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in toggles.ToList()) t.isOn = false;
            allowSwitchOff = old;
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    }

    public class RectOffset
    {
        public int top;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
        public Vector2 cellSize = new Vector2(100, 100);
    }

    /// <summary>
    /// Finds the active UI objects under it with an Image whose rect holds the point, topmost first.
    /// </summary>
    public class GraphicRaycaster : MonoBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            resultAppendList.AddRange(GetComponentsInChildren<Image>().Reverse()
                .Where(i => i.enabled && ((RectTransform)i.transform).Holds(eventData.position))
                .Select(i => new RaycastResult { gameObject = i.gameObject }));
        }
    }
}
