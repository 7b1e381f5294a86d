// Stand-in for the uniSWF renderer, written for this project: DisplayObjectContainer, a display
// object with an ordered list of children (the last one on top). A placeholder clip (see
// MovieClip) answers a lookup of a child it does not hold yet by making it: a child asked by name
// is a placeholder TextField (also a MovieClip) of that name, a child asked by index fills the
// list up to that index with unnamed placeholders. Any other container answers null. A placeholder
// child is 100 x 100 unless the host's PlaceholderChildSize gives its name another size; as the
// bounds of a symbol hold all that is drawn in it, the placeholder's own size grows to hold the
// child it makes.
using System;
using System.Collections.Generic;
using pumpkin.text;
using UnityEngine;

namespace pumpkin.display
{
    public class DisplayObjectContainer : DisplayObject
    {
        private readonly List<DisplayObject> m_children = new List<DisplayObject>();

        public bool mouseChildrenEnabled { get; set; } = true;

        /// <summary>Host side (not a uniSWF member): the authored size of the placeholder child of that name,
        /// or null for the default 100 x 100. The start sets it from its art.</summary>
        public static Func<string, Vector2?> PlaceholderChildSize { get; set; }

        public int numChildren { get { return m_children.Count; } }

        /// <summary>True for a placeholder made from a symbol, whose children are made when first asked for.</summary>
        internal bool IsPlaceholder { get; set; }

        internal IReadOnlyList<DisplayObject> Children { get { return m_children; } }

        public DisplayObject addChild(DisplayObject child)
        {
            return addChildAt(child, m_children.Count);
        }

        /// <summary>Puts the child at that index (taking it from its former parent first).</summary>
        public DisplayObject addChildAt(DisplayObject child, int index)
        {
            if (child == null) throw new ArgumentNullException(nameof(child));
            if (child.parent != null) child.parent.removeChild(child);
            if (index < 0) index = 0;
            if (index > m_children.Count) index = m_children.Count;
            m_children.Insert(index, child);
            child.m_parent = this;
            return child;
        }

        public DisplayObject removeChild(DisplayObject child)
        {
            if (child != null && m_children.Remove(child)) child.m_parent = null;
            return child;
        }

        public DisplayObject removeChildAt(int index)
        {
            if (index < 0 || index >= m_children.Count) return null;
            DisplayObject child = m_children[index];
            m_children.RemoveAt(index);
            child.m_parent = null;
            return child;
        }

        public void removeAllChildren()
        {
            while (m_children.Count > 0) removeChildAt(m_children.Count - 1);
        }

        /// <summary>True if the object is this container or one of its descendants.</summary>
        public bool contains(DisplayObject child)
        {
            for (DisplayObject o = child; o != null; o = o.parent)
                if (o == this) return true;
            return false;
        }

        public DisplayObjectContainer getChildAt(int index)
        {
            return getChildAt<DisplayObjectContainer>(index);
        }

        public T getChildAt<T>(int index) where T : DisplayObject
        {
            if (index < 0) return null;
            if (IsPlaceholder)
                while (m_children.Count <= index)
                    AddPlaceholder("instance" + (m_children.Count + 1));
            return index < m_children.Count ? m_children[index] as T : null;
        }

        public DisplayObjectContainer getChildByName(string name)
        {
            return getChildByName<DisplayObjectContainer>(name);
        }

        /// <summary>The first child of that name; a placeholder makes it (a placeholder TextField) if it has none.</summary>
        public T getChildByName<T>(string name) where T : DisplayObject
        {
            foreach (DisplayObject child in m_children)
                if (child.name == name) return child as T;
            if (!IsPlaceholder) return null;
            return AddPlaceholder(name) as T;
        }

        /// <summary>Adds a placeholder child of that name, of the size the host gives it, and grows the
        /// container's own size to hold it.</summary>
        private TextField AddPlaceholder(string name)
        {
            TextField child = TextField.Placeholder(name);
            Vector2? size = PlaceholderChildSize != null ? PlaceholderChildSize(name) : null;
            if (size.HasValue)
            {
                child.srcWidth = size.Value.x;
                child.srcHeight = size.Value.y;
            }
            srcWidth = Math.Max(srcWidth, child.x + child.srcWidth);
            srcHeight = Math.Max(srcHeight, child.y + child.srcHeight);
            addChild(child);
            return child;
        }

        internal override Rect Extent()
        {
            bool any = srcWidth > 0f || srcHeight > 0f;
            float xMin = 0f, yMin = 0f, xMax = srcWidth, yMax = srcHeight;
            foreach (DisplayObject child in m_children)
            {
                Rect r = child.Extent();
                float left = child.x + r.x * child.scaleX;
                float top = child.y + r.y * child.scaleY;
                float right = left + r.width * child.scaleX;
                float bottom = top + r.height * child.scaleY;
                if (!any)
                {
                    xMin = xMax = left;
                    yMin = yMax = top;
                    any = true;
                }
                xMin = Math.Min(xMin, Math.Min(left, right));
                yMin = Math.Min(yMin, Math.Min(top, bottom));
                xMax = Math.Max(xMax, Math.Max(left, right));
                yMax = Math.Max(yMax, Math.Max(top, bottom));
            }
            return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
        }
    }
}
