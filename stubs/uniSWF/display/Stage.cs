// Stand-in for the uniSWF renderer, written for this project: Stage, the root of the display list
// that pages are added to. Its size is the engine's screen (Screen.width x Screen.height).
// Stage.instance is the one stage (made when first asked for); the host-side lookups of SwfHost
// search it.
using pumpkin.events;
using UnityEngine;

namespace pumpkin.display
{
    public class Stage : DisplayObjectContainer
    {
        private static Stage s_instance;

        private Stage()
        {
        }

        /// <summary>The stage (host side: not a uniSWF member; the game's GUI manager hands it out).</summary>
        public static Stage instance
        {
            get
            {
                if (s_instance == null) s_instance = new Stage { name = "stage" };
                return s_instance;
            }
        }

        public float stageWidth { get { return Screen.width; } }

        public float stageHeight { get { return Screen.height; } }

        /// <summary>The pointer's position on the stage (origin top left), from the engine's Input.mousePosition
        /// (origin bottom left).</summary>
        public float stageMouseX { get { return Input.mousePosition.x; } }

        public float stageMouseY { get { return Screen.height - Input.mousePosition.y; } }

        public override float width { get { return stageWidth * scaleX; } set { } }

        public override float height { get { return stageHeight * scaleY; } set { } }

        /// <summary>The object with the keyboard focus, or null; changing it sends FocusEvent.FOCUS_OUT to the
        /// object that had it and FocusEvent.FOCUS_IN to the new one.</summary>
        public DisplayObject focus
        {
            get { return m_focus; }
            set
            {
                if (value == m_focus) return;
                DisplayObject old = m_focus;
                m_focus = value;
                if (old != null) old.dispatchEvent(new FocusEvent(FocusEvent.FOCUS_OUT));
                if (value != null) value.dispatchEvent(new FocusEvent(FocusEvent.FOCUS_IN));
            }
        }

        private DisplayObject m_focus;
    }
}
