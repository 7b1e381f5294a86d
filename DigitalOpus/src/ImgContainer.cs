/*
 * Wraps a MovieClip whose first child is a frame that defines the image area. Images are added as
 * sprites after that child and scaled either to fit inside the frame, keeping the aspect ratio, or
 * to fill it. The constructor records the frame's initial size, computes the root-to-frame scale
 * and hides the frame. changeWidth and changeHeight resize the frame and recompute that scale, and
 * AddImage reads the recomputed values when it sizes each new sprite.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.text;

public class ImgContainer
{
    private MovieClip m_root;
    private float m_imgContainerWidth;
    private float m_imgContainerWidthInitial;
    private float m_imgContainerHeight;
    private float m_imgContainerHeightInitial;
    private float m_scaleX;
    private float m_scaleY;

    #region A traiter au cas par cas
    private bool m_logdebug;
    #endregion

    public ImgContainer(MovieClip root, bool logdebug = false)
    {
        m_logdebug = logdebug;

        m_root = root;
        m_root.width = root.width;
        m_root.height = root.height;

        // The initial frame size stays fixed and is the base for changeWidth and changeHeight.
        m_imgContainerWidthInitial = m_root.getChildAt(0).srcWidth;
        m_imgContainerHeightInitial = m_root.getChildAt(0).srcHeight;

        SetupImageContainer();
        RemoveBackground();
    }

    public MovieClip Root
    {
        get
        {
            return m_root;
        }
        set
        {
            m_root = value;
        }
    }

    public void SetupImageContainer()
    {
        m_imgContainerWidth = m_root.getChildAt(0).srcWidth;
        m_imgContainerHeight = m_root.getChildAt(0).srcHeight;

        // These are the ratios between the root and the frame. The frame itself stays in the tree
        // so that these sizes remain available.
        m_scaleX = m_root.srcWidth / m_root.getChildAt(0).srcWidth;   //normal scaleX = 1
        m_scaleY = m_root.srcHeight / m_root.getChildAt(0).srcHeight; //normal scaleY = 1
    }

    #region Public API

    public void changeWidth(float newWidth)
    {
        // For example, an initial width of 100, a root srcWidth of 200 and a newWidth of 400 give
        // a frame srcWidth of 400 * 100 / 200 = 200.
        m_root.getChildAt(0).srcWidth = (newWidth * m_imgContainerWidthInitial) / m_root.srcWidth;
        SetupImageContainer();
    }

    public void changeHeight(float newHeight)
    {
        m_root.getChildAt(0).srcHeight = (newHeight * m_imgContainerHeightInitial) / m_root.srcHeight;
        SetupImageContainer();
    }

    public void ClearRoot()
    {
        // Removes every child except index 0, so the frame survives and only earlier images are
        // dropped.
        while (m_root.numChildren > 1)
        {
            m_root.removeChildAt(1);
        }
    }

    public void AddImage(string path, string fileName, bool autoCenter = true, bool fill = false, bool persistent = false, Color color = new Color())
    {
        // Clearing first means the container holds at most one image, and a failed load still
        // leaves it empty.
        ClearRoot();

        Texture2D tex = ResourceManager.Instance.LoadTexture(path, fileName, persistent);
        if (tex != null)
        {
            Sprite spriteContainer = new Sprite();
            // A color equal to the parameter's default value leaves the sprite untinted.
            if (color != new Color()) { spriteContainer.colorTransform = color; }
            spriteContainer.graphics.drawRectUV(tex, new Rect(0, 0, 1f, 1f), new Rect(0, 0, tex.width, tex.height));

            // get width and height ratios
            float spriteRatio = spriteContainer.width / spriteContainer.height;
            float containerRatio = (m_imgContainerWidth * m_scaleX) / (m_imgContainerHeight * m_scaleY);

            // redesigns the image
            if (!fill)
            {
                // When the image is relatively wider than the container, it is scaled to the width
                // and centered vertically; otherwise it is scaled to the height and centered
                // horizontally. For example, a 400x200 sprite in a 100x100 frame at scale 1 gets
                // scaleX 0.25 and scaleY 0.25, giving 100x50 with y offset 25.
                if (spriteRatio > containerRatio)
                {
                    spriteContainer.scaleX /= (spriteContainer.width / m_imgContainerWidth);
                    spriteContainer.scaleY = spriteContainer.scaleX * (m_scaleX / m_scaleY);
                    if (autoCenter) { spriteContainer.y += (m_imgContainerHeight - spriteContainer.height) * 0.5f; }
                }
                else
                {
                    spriteContainer.scaleY /= (spriteContainer.height / m_imgContainerHeight);
                    spriteContainer.scaleX = spriteContainer.scaleY * (m_scaleY / m_scaleX);
                    if (autoCenter) { spriteContainer.x += (m_imgContainerWidth - spriteContainer.width) * 0.5f; }
                }
            }
            else
            {
                // Fill scales each axis on its own, so the image is stretched to the exact frame
                // size whatever its aspect ratio.
                spriteContainer.scaleX /= (spriteContainer.width / m_imgContainerWidth);
                spriteContainer.scaleY /= (spriteContainer.height / m_imgContainerHeight);
            }

            m_root.addChild(spriteContainer);

            if (m_logdebug)
            {
                Debug.Log("sprite scalex: " + spriteContainer.scaleX);
            }

            m_root.x += 1;
            m_root.x -= 1;
        }
        else
        {
            // A missing texture only logs a warning, so the caller gets no error back.
            Debug.LogWarning("[AddImage] Warning: resource " + path + fileName + " not found.");
        }
    }

    public void RemoveBackground()
    {
        // Hides the frame instead of removing it, so getChildAt(0) keeps returning it for later
        // sizing and ClearRoot keeps it.
        if (m_root.getChildAt(0) != null)
        {
            m_root.getChildAt(0).visible = false;
        }
    }

    #endregion

}
