// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events), event system
// (UnityEngine.EventSystems), video (UnityEngine.Video) and scene management namespaces: state only.
// A Toggle or Slider fires onValueChanged only when its value changes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) Engine.Guard(() => a()); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToArray()) Engine.Guard(() => a(arg)); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// This is a plain field with no clamping, unlike Unity, which clamps fillAmount to 0..1.
        /// </summary>
        public float fillAmount = 1;
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray, colorMultiplier = 1 };
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        float current;
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// This is a plain field with no clamping to 0..1 and no onValueChanged event, unlike
        /// Unity's Scrollbar.
        /// </summary>
        public float value;
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// Setting it fires no change event, unlike Unity's InputField.
        /// </summary>
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem currentSystem;
        /// <summary>The first active EventSystem; one is made when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                if (currentSystem == null || !currentSystem.gameObject.activeInHierarchy)
                    currentSystem = Object.FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                return currentSystem;
            }
        }
        /// <summary>The UI object under the pointer (set by the host), when it is active.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // This appends without clearing the list and adds at most one hit, while Unity clears
            // the list first.
            GameObject g = Engine.PointerOver;
            if (g != null && g.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = g });
        }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        /// <summary>Seconds; scene data from the host.</summary>
        public double length;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
    }
}
