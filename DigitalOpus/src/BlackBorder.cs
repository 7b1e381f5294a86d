/// <summary>
/// The black bars at the top depth (UniSWFDepth.BlackBorder) that frame the splash logos, drawn for
/// a 4:3 screen, on the sides of a wider one. It is one of the pages that stay loaded from scene to
/// scene (UIPages.Loading); it shows once loaded, and the splash scene hides it (Root.visible =
/// false) when it leaves for the portal. It takes no clicks.
/// </summary>
public class BlackBorder : GuiUniSWF
{
    private const string m_blackBorderClipName = "Swf/Common/BlackBorder.swf:BlackBorder";

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.BlackBorder;
    }

    public override void Load()
    {
        CreateUI();
        base.Load();
        m_root.visible = true;
    }

    private void CreateUI()
    {
        m_root = new WBMovieClipOptimized(m_blackBorderClipName);
        GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.BlackBorder, true);
        m_root.mouseEnabled = false;
        m_root.mouseChildrenEnabled = false;
    }
}
