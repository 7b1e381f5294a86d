using GameRules;
using pumpkin.display;

/// <summary>
/// Scroll list that also moves a position bar in proportion to how far the content has scrolled.
/// </summary>
public class BarScrollList : ScrollList
{
    #region ATTRIBUTES
    private MovieClip m_barreRef;

    // Offset pour indiquer la position top/bot de la barre dans le decor
    private int m_offSetBarre;
    #endregion ATTRIBUTES

    public BarScrollList(MovieClip root, MovieClip barre, int offSetBarre, ScrollListDirection scrollListAvailableDirection = ScrollListDirection.None)
        : base(root, scrollListAvailableDirection)
    {
        m_barreRef = barre;
        m_offSetBarre = offSetBarre;
        m_barreRef.visible = false;
    }

    public override void AddItem(DisplayObject item, float spacing = 0, ScrollListDirection direction = ScrollListDirection.Vertical)
    {
        base.AddItem(item, spacing, direction);

        // The bar is shown only once items exist and scrolling is possible in some direction.
        m_barreRef.visible = m_scrollListAvailableDirection != ScrollListDirection.None;
    }

    public override void Update()
    {
        // Gestion du scroll
        base.Update();

        // Gestion de la barre de défilement
        float curPosBarre = m_content.y / m_content.scaleY;
        float topPosMask = 0f; // Position Top du mask
        float topPosContent = m_hauteurList - (m_currentY / m_content.scaleY); // Position Top du content
        float topPosBarre = 0 + m_offSetBarre; // Position Top de la barre
        float botPosBarre = m_hauteurList - m_barreRef.srcHeight - m_offSetBarre; // Position Bottom de la barre
        // Maps the content position, from the mask top to the content's top limit, onto the bar's
        // range from top to bottom, clamped at both ends.
        m_barreRef.y = WBMath.LerpClamped(curPosBarre, topPosMask, topPosContent, topPosBarre, botPosBarre);
    }
}
