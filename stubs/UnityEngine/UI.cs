/*
 * Stands in for Unity's UI widgets (UnityEngine.UI) and events (UnityEngine.Events): plain holders
 * of the values the client sets and reads. A Button's onClick calls its listeners when invoked.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> mListeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            mListeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in mListeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { PostLayout = 2 }

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public float preferredWidth { get { return 0; } }
        public float preferredHeight { get { return 0; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";

        public void ActivateInputField()
        {
        }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition { get; set; }
        public float horizontalNormalizedPosition { get; set; }

        public void Rebuild(CanvasUpdate executing)
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    // The client imports this namespace; it uses nothing of it.
    public class EventSystem
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    // The client imports this namespace; it uses nothing of it.
    public interface ISocialPlatform
    {
    }
}
