// Stand-in for Unity's UI package and events: the graphics, button and layout members that the
// game's scripts call.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// The listeners of an event, called in the order they were added.
    /// </summary>
    public class UnityEvent : List<UnityAction>
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveAllListeners()
        {
            Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
    }

    public class RectOffset
    {
        public int left;
        public int right;
    }

    public class HorizontalLayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
    }
}
