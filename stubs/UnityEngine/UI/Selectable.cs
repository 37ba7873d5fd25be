// Stand-in for Unity's Selectable, Button, InputField and Scrollbar (UnityEngine.UI): no pointer input; the host clicks
// a button with onClick.Invoke() and types into an InputField by setting text.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Not serialized: listeners added at run time stay with this button, not its Instantiate copies.
        ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }
}
