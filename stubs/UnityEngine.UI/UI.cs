// Stand-in for the Unity engine: the uGUI components (UnityEngine.UI) and UIBehaviour (UnityEngine.EventSystems); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        // As Unity: active once its own OnEnable has run, so a parent's OnEnable sees its children not yet active.
        public virtual bool IsActive() => _onEnabled;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        private float _value;

        public float value
        {
            get { return _value; }
            // Fixed at 0 to 1 and no event here; Unity clamps to minValue and maxValue, rounds for
            // wholeNumbers and fires onValueChanged.
            set { _value = Mathf.Clamp01(value); }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                _group?.Unregister(this);
                _group = value;
                if (_group != null && IsActive())
                {
                    _group.Register(this);
                    if (_isOn)
                    {
                        _group.NotifyToggleOn(this);
                    }
                }
            }
        }

        // As Unity: a group that does not allow switching off keeps one toggle on.
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                // Lacking allowSwitchOff, every group acts as Unity's default of false: switching
                // off its last on toggle turns it back on.
                if (_group != null && IsActive() && (_isOn || !_group.AnyTogglesOn()))
                {
                    _isOn = true;
                    _group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(_isOn);
            }
        }

        private void OnEnable()
        {
            // Unity's OnEnable also turns the group's other toggles off when this one is on; here
            // it only registers.
            _group?.Register(this);
        }

        private void OnDisable()
        {
            _group?.Unregister(this);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [NonSerialized]
        private readonly List<Toggle> _toggles = new List<Toggle>();

        internal void Register(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        internal void Unregister(Toggle toggle) => _toggles.Remove(toggle);

        public bool AnyTogglesOn() => _toggles.Any(t => t.isOn);

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in _toggles.ToArray())
            {
                if (t != toggle)
                {
                    t.isOn = false;
                }
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }
}
