/*
 * Builds the card shown for an empty save slot: it loads the named clip, puts the empty-slot image
 * on its background, sets the localized description and hides the spacing box.
 */
using pumpkin.display;
using pumpkin.text;

public class EmptySavePanel : WBMovieClipOptimized
{
    public EmptySavePanel(string emptySavePanelClipName) : base(emptySavePanelClipName)
    {
        ImgContainer bg = new ImgContainer(this.getChildByName("background") as MovieClip, false);
        bg.AddImage("WB000/" + "WB000" + "/", "Option_Load_empty", true);

        (this.getChildByName("description") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN040");

        // On enleve les petits boutons radio inutiles
        MovieClip spacingMovieClip = this.getChildByName("spacingBox") as MovieClip;
        spacingMovieClip.visible = false;
    }
}
