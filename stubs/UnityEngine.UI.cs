// Stand-in for Unity UI (UnityEngine.UI): the state of the widgets the game uses. The host reads
// them for `show` and delivers taps to Button.onClick.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = new Color(0, 0, 0, 1);
        public int fontSize = 40;
        public override string ToString() => $"Text \"{text}\" {color} {fontSize}";
    }

    public class Image : Component
    {
        public Color color = Color.white;
        public override string ToString() => "Image " + color;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
        public override string ToString() => interactable ? "Button" : "Button locked";
    }

    public class InputField : Component
    {
        public string text = "";
        public override string ToString() => $"InputField \"{text}\"";
    }

    // Raises onValueChanged on a frame when the content has moved.
    public class ScrollRect : MonoBehaviour
    {
        public bool vertical = true;
        public Transform content;
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
        private Vector3 lastPosition;

        private void Update()
        {
            if (content.localPosition != lastPosition)
            {
                lastPosition = content.localPosition;
                onValueChanged.Invoke(new Vector2(lastPosition.x, lastPosition.y));
            }
        }

        public override string ToString() => vertical ? "ScrollRect" : "ScrollRect locked";
    }
}
