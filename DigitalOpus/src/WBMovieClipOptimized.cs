using pumpkin.display;
using pumpkin.tweener;

/// <summary>
/// A clip of the game's swf files, made from its symbol ("file.swf:Symbol") and used as a clip
/// itself: the pages' roots, the zones and pieces that derive from it call getChildByName, addChild,
/// x, y, visible and swfUri on themselves, are put on the stage with GUIManager.AddDisplayObject and
/// are tweened. Unload takes it off the display list; a subclass that holds listeners or other clips
/// releases them first, then calls base.Unload().
/// </summary>
public class WBMovieClipOptimized : MovieClip
{
    public WBMovieClipOptimized(string movieClipAdress)
        : base(movieClipAdress)
    {
    }

    /// <summary>
    /// Stops the clip's tweens and takes it out of its parent; the clip can be added again later.
    /// </summary>
    public virtual void Unload()
    {
        Tweener.removeTweens(this);
        if (parent != null)
        {
            parent.removeChild(this);
        }
    }
}
