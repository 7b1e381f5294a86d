// Stand-in for the uniSWF renderer, written for this project: CEvent (an event sent through an
// EventDispatcher: its type and the object whose listeners are running)
// and its kinds that 001 listens for, MouseEvent and FocusEvent.
namespace pumpkin.events
{
    public class CEvent
    {
        public const string CHANGED = "changed";

        public CEvent(string type, bool bubbles = false)
        {
            this.type = type;
            this.bubbles = bubbles;
        }

        public string type { get; private set; }

        /// <summary>True if, after its target, the event goes up through the target's parents.</summary>
        public bool bubbles { get; private set; }

        /// <summary>The object whose listeners are being called.</summary>
        public object currentTarget { get; internal set; }
    }

    public class MouseEvent : CEvent
    {
        public const string CLICK = "click";
        public const string MOUSE_DOWN = "mouseDown";
        public const string MOUSE_UP = "mouseUp";
        public const string MOUSE_MOVE = "mouseMove";
        public const string MOUSE_LEAVE = "mouseLeave";

        public MouseEvent(string type, bool bubbles = true) : base(type, bubbles)
        {
        }
    }

    public class FocusEvent : CEvent
    {
        public const string FOCUS_IN = "focusIn";
        public const string FOCUS_OUT = "focusOut";

        public FocusEvent(string type, bool bubbles = true) : base(type, bubbles)
        {
        }
    }
}
