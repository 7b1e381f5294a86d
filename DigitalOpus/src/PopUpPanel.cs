/*
 * Drives one shared overlay that shows either a waiting spinner or a message box in a big or small
 * layout, and tracks which one is up in m_popUpPanelCurrentState. Load builds the clip, finds its
 * three sub-clips and wires four buttons. The Display methods then pick a sub-clip, fill its text
 * and set the button callbacks. UnlockSpinner, both button handlers and ClosePopUpPanel all end in
 * HidePopUp, which sets the state back to Hidden. Update, run each frame, times a spinner while
 * the network client reports it is not logged in, and past m_maxSpinnerTimeOut seconds it hands
 * off to HandleDisconnection. ShowAnimation runs only when coming from Hidden, so switching
 * between spinner and message does not replay it.
 */
using GameRules;
using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;
using pumpkin.text;
using UnityEngine;

public class PopUpPanel : GuiUniSWF
{
    const string m_loadingScreenPanelClipName = "Swf/PopUp/PopUp.swf:PopUpPanel";

    /// <summary>
    /// With the warning icon the text starts at 145 and is 505 wide; without it, it starts at 50
    /// and is 600 wide, so both layouts end at the same right edge, 650.
    /// </summary>
    private const float textPosXWithIcon = 145f;
    private const float textPosXWithoutIcon = 50f;
    private const float textWidthWithIcon = 505f;
    private const float textWidthWithoutIcon = 600f;

    private MovieClip m_popUpBig;
    private MovieClip m_popUpSmall;
    private MovieClip m_waitStatus;

    private TwoStateButton m_cancelButtonPopUpBig;
    private TwoStateButton m_validateButtonPopUpBig;
    private TwoStateButton m_cancelButtonPopUpSmall;
    private TwoStateButton m_validateButtonPopUpSmall;

    private float m_currentSpinnerTimeOut;
    /// <summary>
    /// Seconds of disconnected spinner time allowed. Every DisplaySpinner call overwrites it, with
    /// a default of 8, so the initial 5 holds only until the first spinner is shown.
    /// </summary>
    public float m_maxSpinnerTimeOut = 5f;
    /// <summary>
    /// True once the timer is counting; cleared when it fires, which restarts the count on the next
    /// disconnected frame.
    /// </summary>
    private bool m_startSpinnerTimeOut;

    /// <summary>
    /// CreateUI sets this to Hidden, the Display methods set Spinner, ManualSpinner or
    /// ErrorMessage, and only HidePopUp sets it back to Hidden.
    /// </summary>
    private PopUpPanelState m_popUpPanelCurrentState;

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.PopUpPanel;
    }

    public override void Load()
    {
        CreateUI();
        base.Load();
    }

    private void CreateUI()
    {
        m_root = new WBMovieClipOptimized(m_loadingScreenPanelClipName);

        // root pos and size
        m_root.x = GetStage().stageWidth * 0.5f - 512;
        GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.PopUpPanel, false);

        // getting the elements
        m_popUpBig = m_root.getChildByName<MovieClip>("popUpBig");
        m_popUpSmall = m_root.getChildByName<MovieClip>("popUpSmall");
        m_waitStatus = m_root.getChildByName<MovieClip>("waitStatus");

        m_popUpPanelCurrentState = PopUpPanelState.Hidden;

        // All four buttons start out calling CancelPopUpError; DisplayPopUpMessage later points
        // the validate buttons at ValidatePopUp.
        m_cancelButtonPopUpBig = new GenericColoredTwoStateButton(m_popUpBig.getChildByName<MovieClip>("cancelButton"), "WBHBA/generic_buttons_icons/", "White_Cancel_Icon", CancelPopUpError, PortalHelper.Instance.CancelColor, LocalstringManager.Instance.GetLocalstring("WB000TRASYS003").ToUpper(), "_medium");
        m_cancelButtonPopUpSmall = new GenericColoredTwoStateButton(m_popUpSmall.getChildByName<MovieClip>("cancelButton"), "WBHBA/generic_buttons_icons/", "White_Cancel_Icon", CancelPopUpError, PortalHelper.Instance.CancelColor, LocalstringManager.Instance.GetLocalstring("WB000TRASYS003").ToUpper(), "_medium");

        m_validateButtonPopUpBig = new GenericColoredTwoStateButton(m_popUpBig.getChildByName<MovieClip>("validateButton"), "WBHBA/generic_buttons_icons/", "White_Validate_Icon", CancelPopUpError, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000TRASYS004").ToUpper(), "_medium");
        m_validateButtonPopUpSmall = new GenericColoredTwoStateButton(m_popUpSmall.getChildByName<MovieClip>("validateButton"), "WBHBA/generic_buttons_icons/", "White_Validate_Icon", CancelPopUpError, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000TRASYS004").ToUpper(), "_medium");

        // Stays invisible until a Display method triggers ShowAnimation.
        m_root.visible = false;
    }

    public void Update()
    {
        // Both spinner kinds are timed, but only while the client is not logged in; message and
        // hidden states are never timed.
        if(m_popUpPanelCurrentState == PopUpPanelState.Spinner || m_popUpPanelCurrentState == PopUpPanelState.ManualSpinner)
        {
            if(!WBPhotonClient.Instance.IsLogged)
            {
                // The first disconnected frame only starts the count at zero, and later frames add
                // their deltaTime. With a limit of 5 s and 0.02 s frames, it fires about 250
                // frames later.
                if(!m_startSpinnerTimeOut)
                {
                    m_startSpinnerTimeOut = true;
                    m_currentSpinnerTimeOut = 0;
                }
                else
                {
                    m_currentSpinnerTimeOut += Time.deltaTime;
                    if(m_currentSpinnerTimeOut > m_maxSpinnerTimeOut)
                    {
                        m_startSpinnerTimeOut = false;
                        // In Spinner state this swaps in the error message and stops the timing.
                        // In ManualSpinner state HandleDisconnection shows nothing, so the count
                        // just restarts and the spinner stays up until UnlockSpinner or
                        // ClosePopUpPanel.
                        HandleDisconnection();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Points all four buttons back at CancelPopUpError, which plays the cancel sound and hides,
    /// dropping any caller callbacks set by DisplayPopUpMessage.
    /// </summary>
    public void ResetCallbacks()
    {
        m_cancelButtonPopUpBig.ChangeClickCallback(CancelPopUpError);
        m_cancelButtonPopUpSmall.ChangeClickCallback(CancelPopUpError);

        m_validateButtonPopUpBig.ChangeClickCallback(CancelPopUpError);
        m_validateButtonPopUpSmall.ChangeClickCallback(CancelPopUpError);
    }

    /// <summary>
    /// Sets up the spinner through DisplaySpinner and then overrides its Spinner state. A timeout
    /// therefore never turns it into an error message, and a later DisplayPopUpMessage leaves the
    /// ManualSpinner state in place.
    /// </summary>
    public void DisplaySpinnerManual(string localstringMessage, float spinnerTimeOut = 8)
    {
        DisplaySpinner(localstringMessage, spinnerTimeOut);

        m_popUpPanelCurrentState = PopUpPanelState.ManualSpinner;
    }

    public void DisplaySpinner(string localstringMessage, float spinnerTimeOut = 8)
    {
        m_maxSpinnerTimeOut = spinnerTimeOut;
        // The show animation plays only from Hidden; replacing a message with a spinner reuses the
        // visible panel.
        if (m_popUpPanelCurrentState == PopUpPanelState.Hidden)
            ShowAnimation();

        m_popUpBig.visible = false;
        m_popUpSmall.visible = false;

        m_waitStatus.visible = true;

        // gotoAndPlay(1) restarts the spinner animation from its first frame on each call.
        MovieClip spinner = m_waitStatus.getChildByName<MovieClip>("spinner");
        spinner.gotoAndPlay(1);
        spinner.looping = true;

        TextField txtWaitTitle = m_waitStatus.getChildByName<TextField>("waitTitle");
        txtWaitTitle.text = "_Please Wait...";
        txtWaitTitle.visible = false;

        TextField txtWaitText = m_waitStatus.getChildByName<TextField>("waitText");
        // by default, we'll just not show the text
        txtWaitText.visible = false;

        // A null or empty message leaves the text hidden; any other string is assigned to the
        // field directly.
        if (localstringMessage != null && localstringMessage.Length > 0)
        {
            txtWaitText.visible = true;
            txtWaitText.text = localstringMessage;
        }

        m_popUpPanelCurrentState = PopUpPanelState.Spinner;
    }

    /// <summary>
    /// A message shown over a normal spinner has moved the state to ErrorMessage, so it is left
    /// alone here. A message shown over a manual spinner keeps ManualSpinner and is hidden.
    /// </summary>
    public void UnlockSpinner()
    {
        if(m_popUpPanelCurrentState == PopUpPanelState.ManualSpinner || m_popUpPanelCurrentState == PopUpPanelState.Spinner)
        {
            HidePopUp();
        }
    }

    /// <summary>
    /// Uses a localized, upper-cased title, shows the warning icon and a single button, and leaves
    /// the cancel callback at its default.
    /// </summary>
    public void DisplayErrorMessage(string messageText, bool useBigPopUp = false, EventDispatcher.EventCallback validateCallback = null)
    {
        string title = LocalstringManager.Instance.GetLocalstring("WB000TRASYS005").ToUpper();
        DisplayPopUpMessage(messageText, title, useBigPopUp, false, false, validateCallback);
    }

    public void DisplayPopUpMessage(string messageText, string messageTitle, bool useBigPopUp = false, bool hideErrorIcon = false, bool useTwoButtons = false, EventDispatcher.EventCallback validateCallback = null, EventDispatcher.EventCallback cancelCallback = null)
    {
        if (m_popUpPanelCurrentState == PopUpPanelState.Hidden)
            ShowAnimation();

        // Only one of the two message layouts is visible at a time, and the spinner clip is
        // hidden.
        MovieClip currentPopUp = useBigPopUp ? m_popUpBig: m_popUpSmall;
        m_popUpBig.visible = useBigPopUp;
        m_popUpSmall.visible = !useBigPopUp;
        
        m_waitStatus.visible = false;

        MovieClip warningIcon = currentPopUp.getChildByName<MovieClip>("warningIcon");
        warningIcon.visible = !hideErrorIcon;

        TextField txtPopUpTitle = currentPopUp.getChildByName<TextField>("popUpTitle");
        txtPopUpTitle.text = messageTitle.ToUpper();

        TextField txtPopUpText = currentPopUp.getChildByName<TextField>("popUpText");
        txtPopUpText.text = messageText;

        // The text box is moved and resized to match whether the icon is shown, using the
        // constants above.
        if (warningIcon.visible)
        {
            txtPopUpText.x = PopUpPanel.textPosXWithIcon;
            txtPopUpText.width = PopUpPanel.textWidthWithIcon;
        }
        else
        {
            txtPopUpText.x = PopUpPanel.textPosXWithoutIcon;
            txtPopUpText.width = PopUpPanel.textWidthWithoutIcon;
        }

        MovieClip cancelButtonMC = currentPopUp.getChildByName<MovieClip>("cancelButton");
        // The cancel button appears only in two-button mode; the validate button is always shown.
        cancelButtonMC.visible = useTwoButtons;

        MovieClip validateButtonMC = currentPopUp.getChildByName<MovieClip>("validateButton");
        validateButtonMC.visible = true;

        // The matching validate button first gets ValidatePopUp and is then handed the caller's
        // callback, if one is given, through the same call.
        TwoStateButton validateButton = useBigPopUp ? m_validateButtonPopUpBig : m_validateButtonPopUpSmall;
        validateButton.ChangeClickCallback(ValidatePopUp);
        if (validateCallback != null)
        {
            validateButton.ChangeClickCallback(validateCallback);
        }

        TwoStateButton cancelButton = useBigPopUp ? m_cancelButtonPopUpBig : m_cancelButtonPopUpSmall;
        cancelButton.ChangeClickCallback(CancelPopUpError);
        if (cancelCallback != null)
        {
            cancelButton.ChangeClickCallback(cancelCallback);
        }

        // ManualSpinner is kept, so UnlockSpinner can still close this message and Update keeps
        // timing.
        if(m_popUpPanelCurrentState != PopUpPanelState.ManualSpinner)
            m_popUpPanelCurrentState = PopUpPanelState.ErrorMessage;
    }

    /// <summary>
    /// Plays the menu click sound; CancelPopUpError differs only in playing the cancel sound.
    /// </summary>
    private void ValidatePopUp(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        HidePopUp();
    }

    private void CancelPopUpError(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
        HidePopUp();
    }

    /// <summary>
    /// Sets the state to Hidden last, which stops Update's spinner timing.
    /// </summary>
    private void HidePopUp()
    {
        HideAnimation();
        StageUp();

        m_popUpPanelCurrentState = PopUpPanelState.Hidden;
    }

    public void ClosePopUpPanel()
    {
        HidePopUp();
    }

    /// <summary>
    /// Acts only on an ordinary spinner, replacing it with a localized error message in the small
    /// layout.
    /// </summary>
    public void HandleDisconnection()
    {
        if(m_popUpPanelCurrentState == PopUpPanelState.Spinner)
        {
            DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000TRASYS002"));
        }
    }

    /// <summary>
    /// Calls StageUp on each of the four message buttons, both layouts.
    /// </summary>
    public override void StageUp()
    {
        // cancel buttons pop up
        m_cancelButtonPopUpBig.StageUp();
        m_cancelButtonPopUpSmall.StageUp();

        // validate buttons pop up
        m_validateButtonPopUpBig.StageUp();
        m_validateButtonPopUpSmall.StageUp();
    }

    /// <summary>
    /// Hidden is the value the panel starts in; ManualSpinner differs from Spinner only in how
    /// timeouts, messages and disconnection treat it.
    /// </summary>
    enum PopUpPanelState
    {
        Hidden,
        Spinner,
        ManualSpinner,
        ErrorMessage
    }
}
