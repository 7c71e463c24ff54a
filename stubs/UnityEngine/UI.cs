// Stands in for the Unity engine: UnityEngine.UI (graphics, selectables, layout) and RectTransformUtility; state kept, nothing drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            var p = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            return rect.rect.Contains(rect.InverseTransformPoint(p));
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Type type { get; set; }
        Sprite _overrideSprite;
        float _fillAmount = 1f;
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => _overrideSprite ?? sprite; set => _overrideSprite = value; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public struct ColorBlock
    {
        public Color disabledColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        bool _interactable = true;
        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public ColorBlock colors { get; set; } = new ColorBlock { disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public bool interactable
        {
            get => _interactable;
            set
            {
                if (_interactable == value) return;
                _interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }
        // Like Unity: the enclosing CanvasGroups must allow interaction too.
        public bool IsInteractable()
        {
            if (!_interactable) return false;
            // This stub checks the CanvasGroups of every ancestor, whereas Unity stops climbing at
            // a group that has ignoreParentGroups set.
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }
        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool _isOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get => _isOn; set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float _value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public float value
        {
            get => _value;
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (_value == v) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        float _value;
        /// <summary>
        /// No change event fires here, whereas Unity's Scrollbar invokes onValueChanged when its
        /// value changes.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// Setting the text fires no event in this stub, whereas Unity's InputField raises
        /// onValueChanged.
        /// </summary>
        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        Vector2 _normalizedPosition;
        public Scrollbar verticalScrollbar { get; set; }
        public Vector2 velocity { get; set; }
        public Vector2 normalizedPosition
        {
            get => _normalizedPosition;
            set
            {
                _normalizedPosition = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (verticalScrollbar != null) verticalScrollbar.value = _normalizedPosition.y;
            }
        }
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
        public float spacing { get; set; }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour { }
}
