// Stand-in for the Unity engine: UnityEngine.Events and the UnityEngine.UI controls the scripts
// use. Controls keep their state; clicks and choices come from the player loop's commands.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (var call in listeners.ToList()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class RawImage : Graphic
    {
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>
    /// Setting isOn calls onValueChanged only when the value changes; a toggle turned on turns the
    /// others of its group off.
    /// </summary>
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool on;
        private ToggleGroup toggleGroup;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null) toggleGroup.toggles.Remove(this);
                toggleGroup = value;
                if (value != null) value.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (on && toggleGroup != null)
                {
                    foreach (var other in toggleGroup.toggles.Where(t => t != this).ToList()) other.isOn = false;
                }
                onValueChanged.Invoke(on);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        public IEnumerable<Toggle> ActiveToggles()
        {
            return toggles.Where(t => t.isOn);
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public DropdownEvent onValueChanged = new DropdownEvent();
        private int selected;

        public int value
        {
            get { return selected; }
            set
            {
                // There is no options list in this stub, so any int is stored; Unity clamps the
                // value to the option indices.
                if (selected == value) return;
                selected = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
    }

    public class Mask : MonoBehaviour
    {
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
    }

    /// <summary>
    /// Lays nothing out in this stub; Unity positions the children.
    /// </summary>
    public class VerticalLayoutGroup : LayoutGroup
    {
    }

    public class ContentSizeFitter : MonoBehaviour
    {
    }
}
