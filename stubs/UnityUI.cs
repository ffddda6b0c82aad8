// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and for
// TextMeshPro (TMPro): the controls hold their state and colours; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
    }

    public class Selectable : MonoBehaviour
    {
        public ColorBlock colors { get; set; }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new();
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// Setting isOn raises no event here; Unity's toggle invokes onValueChanged when the value
        /// changes.
        /// </summary>
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Stores any value as given; Unity clamps it to the slider's range and raises
        /// onValueChanged.
        /// </summary>
        public float value { get; set; }
    }

    public class Scrollbar : Selectable { }

    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic { }

    public class CanvasScaler : MonoBehaviour
    {
        public float scaleFactor { get; set; } = 1;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }

    public class TMP_Dropdown : UnityEngine.UI.Selectable { }
    public class TMP_InputField : UnityEngine.UI.Selectable { }
}
