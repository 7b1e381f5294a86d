/*
 * Builds a placeholder entry from a named clip, showing a localized description, a background
 * image and a create button. Presses on the button are reported to the owning games panel, and a
 * click calls its JoinButtonMouseUp. Unload removes the press listener before the base unload and
 * then drops the parent reference. StageUp is forwarded to the button.
 */
using UnityEngine;
using pumpkin.events;
using pumpkin.display;
using pumpkin.text;

/// <summary>
/// Temporary panel displayed until opponents are attributed to a battle
/// </summary>
public class MyGameBattlePanelEmpty : WBMovieClipOptimized
{
    private PortalMulti_MyGamePanel m_myGamePanelRef;
    private TwoStateButton m_joinButton;

    #region LOAD / UNLOAD

    public MyGameBattlePanelEmpty(string myGameBattlePanelEmptyClipName, PortalMulti_MyGamePanel myGamePanelRef) : base(myGameBattlePanelEmptyClipName)
    {
        m_myGamePanelRef = myGamePanelRef;

        //INIT PIVOT
        MovieClip pivot = this.getChildByName<MovieClip>("spacingBox");
        // The spacing box only sets the layout size, so it is made invisible.
        pivot.alpha = 0f;

        TextField descriptionTxt = this.getChildByName<TextField>("description");
        descriptionTxt.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL024");

        MovieClip buttonMClp = this.getChildByName<MovieClip>("createButton");
        // Mouse-down is listened for directly on the clip, while the click goes through the
        // two-state button's JoinButtonMouseClick callback.
        buttonMClp.addEventListener(MouseEvent.MOUSE_DOWN, JoinButtonMouseDown);
        m_joinButton = new GenericColoredTwoStateButton(buttonMClp, "WBHBA/generic_buttons_icons/", "White_CreateGame_Icon", JoinButtonMouseClick, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000PORMUL013"), "_medium");

        //BG
        ImgContainer bgLoader =
            new ImgContainer(this.getChildByName<MovieClip>("background"), false);
        bgLoader.AddImage("WB000/WB000/multi/", "Multi_MesParties_Empty", true);
    }

    public override void Unload()
    {
        MovieClip buttonMClp = this.getChildByName<MovieClip>("createButton");
        buttonMClp.removeEventListener(MouseEvent.MOUSE_DOWN, JoinButtonMouseDown);

        // Listeners are removed before the base unload, while the child clip can still be found by
        // name.
        base.Unload();

        // After this, the button handlers would fail on the null parent reference, so they must
        // not fire after Unload.
        m_myGamePanelRef = null;
    }

    #endregion


    private void JoinButtonMouseDown(CEvent mouseEvent)
    {
        m_myGamePanelRef.ButtonMouseDown();
    }

    private void JoinButtonMouseClick(CEvent mouseEvent)
    {
        m_myGamePanelRef.JoinButtonMouseUp();
    }

    public void StageUp()
    {
        m_joinButton.StageUp();
    }
}
