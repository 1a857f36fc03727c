// Stand-in for the game engine's events, pointer interfaces and UI holders: only what src/ calls
// (see shared/ENGINE.md). Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => this.calls.Add(call);
        public void RemoveListener(UnityAction call) => this.calls.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in this.calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => this.calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => this.calls.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in this.calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        [SerializeField]
        private string m_Text = "";
        public Font font;
        public int fontSize = 14;

        /// <summary>
        /// Null is kept as empty.
        /// </summary>
        public string text
        {
            get { return this.m_Text; }
            set { this.m_Text = value ?? ""; }
        }

        /// <summary>
        /// Its lines × fontSize.
        /// </summary>
        public float preferredHeight => this.text.Split('\n').Length * this.fontSize;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class LayoutElement : Behaviour
    {
        public float preferredHeight;
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>
        /// Invokes onClick only while the button is active and enabled.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also requires the left mouse button and an interactable button, but
            // this stub checks only isActiveAndEnabled and ignores eventData.
            if (this.isActiveAndEnabled)
            {
                this.onClick.Invoke();
            }
        }
    }

    public class Slider : Behaviour
    {
        public SliderEvent onValueChanged = new SliderEvent();
        private float current;

        public class SliderEvent : UnityEvent<float>
        {
        }

        /// <summary>
        /// Setting a new value invokes onValueChanged.
        /// </summary>
        public float value
        {
            get { return this.current; }
            set
            {
                // Unity's Slider clamps a set value to its minValue to maxValue range (0 to 1 by
                // default), but this stub stores any float unclamped, so setting 5 keeps 5 and
                // passes it on.
                if (this.current != value)
                {
                    this.current = value;
                    this.onValueChanged.Invoke(value);
                }
            }
        }
    }
}
