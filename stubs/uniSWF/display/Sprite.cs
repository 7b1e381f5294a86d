// Stand-in for the uniSWF renderer, written for this project: Sprite, a container made by code
// with its own drawing (Graphics: nothing is drawn; a drawn rectangle gives the sprite its size).
using UnityEngine;

namespace pumpkin.display
{
    public class Sprite : DisplayObjectContainer
    {
        public Sprite()
        {
            graphics = new Graphics(this);
        }

        public Graphics graphics { get; private set; }
    }

    public class Graphics
    {
        private readonly DisplayObject m_owner;

        internal Graphics(DisplayObject owner)
        {
            m_owner = owner;
        }

        /// <summary>Draws the uv part of the texture into the rectangle: the owner's own size grows to hold it.</summary>
        public void drawRectUV(Texture texture, Rect uv, Rect rect)
        {
            m_owner.srcWidth = System.Math.Max(m_owner.srcWidth, rect.x + rect.width);
            m_owner.srcHeight = System.Math.Max(m_owner.srcHeight, rect.y + rect.height);
        }
    }
}
