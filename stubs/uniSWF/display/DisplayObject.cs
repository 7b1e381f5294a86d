// Stand-in for the uniSWF renderer, written for this project: DisplayObject, a node of the display
// list. Nothing is drawn; position, size, scale, rotation, alpha, visibility, tint and clip
// rectangle are kept as state. An event dispatched to a display object goes, if it bubbles, on to
// its parents up to the stage.
using pumpkin.events;
using UnityEngine;

namespace pumpkin.display
{
    public class DisplayObject : EventDispatcher
    {
        private float m_scaleX = 1f;
        private float m_scaleY = 1f;

        public string name { get; set; } = string.Empty;

        /// <summary>The container holding the object; setting it moves the object to the top of that
        /// container (null takes it out of its container).</summary>
        public DisplayObjectContainer parent
        {
            get { return m_parent; }
            set
            {
                if (value == m_parent) return;
                if (value != null) value.addChild(this);
                else m_parent.removeChild(this);
            }
        }

        internal DisplayObjectContainer m_parent;

        public float x { get; set; }
        public float y { get; set; }
        public float rotation { get; set; }
        public float alpha { get; set; } = 1f;
        public bool visible { get; set; } = true;
        public bool mouseEnabled { get; set; } = true;

        /// <summary>The tint applied to the object (white: none).</summary>
        public Color colorTransform { get; set; } = Color.white;

        /// <summary>The rectangle, in the object's own space, outside which its content is cut.</summary>
        public Rect clipRect { get; set; }

        /// <summary>The object's own size as authored, before scaling.</summary>
        public float srcWidth { get; set; }
        public float srcHeight { get; set; }

        public float scaleX { get { return m_scaleX; } set { m_scaleX = value; } }
        public float scaleY { get { return m_scaleY; } set { m_scaleY = value; } }

        /// <summary>The width on the parent: the object's extent (its own size and its children's) times scaleX.
        /// Setting it changes scaleX, or the own size of an object that has no extent yet.</summary>
        /// <summary>Bounds are worked out from the children on every read here, so there is nothing to refresh.</summary>
        public void updateBounds()
        {
        }

        public virtual float width
        {
            get { return Extent().width * m_scaleX; }
            set
            {
                float w = Extent().width;
                if (w > 0f) m_scaleX = value / w;
                else { srcWidth = value; m_scaleX = 1f; }
            }
        }

        public virtual float height
        {
            get { return Extent().height * m_scaleY; }
            set
            {
                float h = Extent().height;
                if (h > 0f) m_scaleY = value / h;
                else { srcHeight = value; m_scaleY = 1f; }
            }
        }

        /// <summary>The pointer's x in the object's own space (from the engine's Input.mousePosition).</summary>
        public float mouseX
        {
            get
            {
                float originX = 0f, scale = 1f;
                for (DisplayObject o = this; o != null && !(o is Stage); o = o.parent)
                {
                    originX = o.x + originX * o.scaleX;
                    scale *= o.scaleX;
                }
                return scale != 0f ? (Stage.instance.stageMouseX - originX) / scale : 0f;
            }
        }

        /// <summary>The unscaled box of the object's content in its own space.</summary>
        internal virtual Rect Extent()
        {
            return new Rect(0f, 0f, srcWidth, srcHeight);
        }

        /// <summary>Calls the listeners of this object, then, if the event bubbles, those of its parents.</summary>
        public override bool dispatchEvent(CEvent e)
        {
            bool called = CallListeners(e);
            if (e.bubbles)
                for (DisplayObject o = parent; o != null; o = o.parent)
                    called |= o.CallListeners(e);
            return called;
        }
    }
}
