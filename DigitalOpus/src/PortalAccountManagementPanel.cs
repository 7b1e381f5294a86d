/*
 * Builds and runs a portal panel where the player edits their pseudo, email, password and country.
 * Load calls CreateUI to build the panel clip, wire its buttons and text inputs, and fill a
 * vertical scroll list with one flag-and-name line per country; Unload releases those lines again.
 * DisplayAccountManagement copies the current profile into the fields through init before the show
 * animation, and Update must be called each frame for the inputs and list to respond. On save, the
 * fields are compared with the profile, checked, and sent through WBPhotonClient.ChangeUserInfo,
 * with the scroll position used as an index into m_countries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using UnityEngine;
using Movies.UISchemes;

public class PortalAccountManagementPanel : GuiUniSWF
{
    private const string m_accountManagementClipName = "Swf/Portal/PortalPanels.swf:PortalAccountManagementPanel";
    private const string m_countryLineClipName = "Swf/Portal/PortalPanels.swf:CountryLine";

    private TwoStateButton m_cancelButton;
    private TwoStateButton m_saveButton;
    private MovieClip m_BGClip;

    private LoginPageTextInput m_pseudoInput;
    private LoginPageTextInput m_emailInput;
    private PasswordTxtInput m_oldPasswordInput;
    private PasswordTxtInput m_newPasswordInput;
    private PasswordTxtInput m_confirmationInput;

    private ScenarioScrollList m_scrollList;
    /// <summary>
    /// Country code and display name pairs from PortalHelper, in the same order as the lines added
    /// to m_scrollList, so ActualPosition can be used as an index into this list.
    /// </summary>
    private List<KeyValuePair<int, string>> m_countries;
    /// <summary>
    /// Every country line clip CreateUI creates, kept so UnloadCountryLines can release them; the
    /// list is readonly and is only cleared, never replaced.
    /// </summary>
    private readonly List<WBMovieClipOptimized> m_countryLines = new List<WBMovieClipOptimized>();

    public PortalAccountManagementPanel()
    {
    }

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.PortalAccountManagementPanel;
    }

    public override void Load()
    {
        // m_root is assigned by CreateUI before base.Load runs.
        CreateUI();
        base.Load();
    }


    public override void Unload()
    {
        // Frees the country line clips this panel created itself, then lets the base class unload.
        UnloadCountryLines();
        base.Unload();
    }

    private void UnloadCountryLines()
    {
        foreach (var countryLine in m_countryLines)
            UnloadMovieClip(countryLine);
        m_countryLines.Clear();
    }

    public void CreateUI()
    {
        m_root = new WBMovieClipOptimized(m_accountManagementClipName);
        GUIManager.Instance.AddDisplayObject(m_root, 61, false);
        m_root.visible = false;
        // Shifts the clip so that x = 512 inside it sits at the stage's horizontal centre; with a
        // 1280-wide stage, x becomes 640 - 512 = 128.
        m_root.x = (GetStage().stageWidth * 0.5f) - 512f;

        m_BGClip = m_root.getChildByName<MovieClip>("blackBG");
        // Clicking the dark backdrop does the same as Cancel, through BGMouseUp.
        m_BGClip.addEventListener(MouseEvent.CLICK, BGMouseUp);
        ((TextField)m_root.getChildByName("title")).text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN047").ToUpper();
        ((TextField)m_root.getChildByName("pseudo")).text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN041");
        ((TextField)m_root.getChildByName("email")).text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN053");
        ((TextField)m_root.getChildByName("lastPassword")).text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN054");
        ((TextField)m_root.getChildByName("password")).text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN055");
        ((TextField)m_root.getChildByName("confirmation")).text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN043");
        ((TextField)m_root.getChildByName("country")).text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN044");

        // Each button gets its click handler here, and each handler ignores clicks while a show or
        // hide animation runs.
        m_saveButton = new GenericColoredTwoStateButton((MovieClip)m_root.getChildByName("confirmButton"), "WBHBA/generic_buttons_icons/", "White_Validate_Icon", SaveButtonClick, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000TRASYS035"), "_medium");
        m_cancelButton = new GenericColoredTwoStateButton((MovieClip)m_root.getChildByName("cancelButton"), "WBHBA/generic_buttons_icons/", "White_Cancel_Icon", CancelButtonClick, PortalHelper.Instance.CancelColor, LocalstringManager.Instance.GetLocalstring("WB000TRASYS003"), "_medium");

        var pseudoClip = (MovieClip)m_root.getChildByName("pseudoInput");
        var emailClip = (MovieClip)m_root.getChildByName("emailInput"); 
        var oldPasswordClip = (MovieClip)m_root.getChildByName("lastPasswordInput");
        var newPasswordClip = (MovieClip)m_root.getChildByName("passwordInput");
        var confirmPasswordClip = (MovieClip)m_root.getChildByName("confirmationInput");

        // Each input wraps its clip under m_root; only the email field asks for the email keyboard
        // layout.
        m_pseudoInput = new LoginPageTextInput(m_root, pseudoClip, TouchScreenKeyboardType.Default, "Your pseudo", false, false, false);
        m_emailInput = new LoginPageTextInput(m_root, emailClip, TouchScreenKeyboardType.EmailAddress, "Your email", false, false, false);
        m_oldPasswordInput = new PasswordTxtInput(m_root, oldPasswordClip, TouchScreenKeyboardType.Default, "Your old password", false, false,true,false);
        m_newPasswordInput = new PasswordTxtInput(m_root, newPasswordClip, TouchScreenKeyboardType.Default, "Your new password", false, false,true,false);
        m_confirmationInput = new PasswordTxtInput(m_root, confirmPasswordClip, TouchScreenKeyboardType.Default, "Your confirmation password", false, false,true,false);

        var scrollListCont = (MovieClip)m_root.getChildByName("scrollListContainer");
        m_scrollList = new ScenarioScrollList(scrollListCont.getChildByName<MovieClip>("scrollList"), 0, 0, scrollListCont.getChildByName<MovieClip>("scrollBar"), ScrollList.ScrollListDirection.Vertical);

        // Clears lines from any earlier CreateUI call so a rebuild does not leave old clips loaded
        // and tracked.
        UnloadCountryLines();
        m_countries = PortalHelper.Instance.GetCountriesList();
        foreach (var country in m_countries)
        {
            var countryLine = new WBMovieClipOptimized(m_countryLineClipName);
            // The key formatted with D3 is zero-padded to three digits, so country code 4 loads
            // flag image PORCOU004 from WB000/flags/.
            CreateCountryLine(countryLine, country.Key.ToString("D3"), country.Value);
            m_scrollList.AddItem(countryLine, 0, ScrollList.ScrollListDirection.Vertical);
            m_countryLines.Add(countryLine);
        }

        // Starts the list at the first country and marks the position as changed so the list
        // applies it.
        m_scrollList.ActualPosition = 0;
        m_scrollList.PositionHasChanged = true;
    }

    /// <summary>
    /// Fills one country line: the flag image goes into its countryImage child and the display name
    /// into its text field.
    /// </summary>
    private void CreateCountryLine(MovieClip newCountryline, string flagName, string text)
    {
        ImgContainer container = new ImgContainer((MovieClip)newCountryline.getChildByName("countryImage"));
        container.AddImage("WB000/flags/", "PORCOU" + flagName, false, true, false);

        var textfield = (TextField)newCountryline.getChildByName("text");
        textfield.text = text;
    }

    /// <summary>
    /// Resets the form to the current profile: pseudo and email are prefilled and all three
    /// password fields are emptied, so saving without edits takes the no-change path in
    /// SaveButtonClick.
    /// </summary>
    void init()
    {
        m_pseudoInput.SetTextFieldText(WBProfileManager.Instance.CurrentProfile.ProfileName);
        m_emailInput.SetTextFieldText(WBProfileManager.Instance.CurrentProfile.Email);
        m_oldPasswordInput.SetTextFieldText(string.Empty);
        m_newPasswordInput.SetTextFieldText(string.Empty);
        m_confirmationInput.SetTextFieldText(string.Empty);

        // A country of 0 selects index 1. Any other code selects its index in m_countries.
        // FindIndex returns -1 when the code is not in the list, and index 0 is then selected.
        m_scrollList.ActualPosition = (WBProfileManager.Instance.CurrentProfile.Country == 0 ? 1 : Math.Max(0, m_countries.FindIndex(x => x.Key == WBProfileManager.Instance.CurrentProfile.Country)));
    }

    public void Update()
    {
        // The scroll list is only updated while the panel is visible; the text inputs below are
        // updated on every call, each guarded for null in case Update runs before CreateUI.
        if (m_root != null && m_root.visible)
        {
            if (m_scrollList != null)
                m_scrollList.Update();
        }
        if (m_emailInput != null)
            m_emailInput.Update();

        if (m_pseudoInput != null)
            m_pseudoInput.Update();

        if (m_oldPasswordInput != null)
            m_oldPasswordInput.Update();

        if (m_newPasswordInput != null)
            m_newPasswordInput.Update();

        if (m_confirmationInput != null)
            m_confirmationInput.Update();
    }


    public void DisplayAccountManagement()
    {
        // init runs first so the fields already show the current profile during the show
        // animation.
        init();
        ShowAnimation();
    }

    private void BGMouseUp(CEvent mouseEvent)
    {
        // Clicks made during a show or hide animation are ignored.
        if (!m_animationIsRunning)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
            
            HideAnimation();
        }
    }

    private void SaveButtonClick(CEvent mouseEvent)
    {
        if (!m_animationIsRunning)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");



            // Nothing changed: same pseudo and email as the profile, all password fields empty,
            // and the selected country equal to the profile's. The panel then just closes and no
            // request is sent.
            if (m_pseudoInput.GetTextFieldText() == WBProfileManager.Instance.CurrentProfile.ProfileName &&
                m_emailInput.GetTextFieldText() == WBProfileManager.Instance.CurrentProfile.Email &&
                m_oldPasswordInput.GetTextFieldText() == string.Empty &&
                m_newPasswordInput.GetTextFieldText() == string.Empty &&
                m_confirmationInput.GetTextFieldText() == string.Empty &&
                m_countries.ElementAt(m_scrollList.ActualPosition).Key == WBProfileManager.Instance.CurrentProfile.Country)
            {
                HideAnimation();
                return;
            }

            // Only the pseudo is checked for emptiness; the password fields are not compared or
            // checked here and go to ChangeUserInfo as typed.
            if (m_pseudoInput.GetTextFieldText() == string.Empty)
            {
                GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000TRASYS038"));
                return;
            }
            if (string.IsNullOrEmpty(System.Text.RegularExpressions.Regex.Match(m_emailInput.GetTextFieldText(), @"\b[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}\b").Value))
            {
                GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000TRASYS039"));
                return;
            }


            // Argument order: old password, email, selected country key, pseudo, new password,
            // confirmation. The country key comes from ElementAt(ActualPosition), which throws if
            // the position is outside m_countries.
            WBPhotonClient.Instance.ChangeUserInfo(m_oldPasswordInput.GetTextFieldText(), m_emailInput.GetTextFieldText(), m_countries.ElementAt(m_scrollList.ActualPosition).Key, m_pseudoInput.GetTextFieldText(), m_newPasswordInput.GetTextFieldText(), m_confirmationInput.GetTextFieldText());

            // A spinner is shown and the panel stays open; nothing in this method hides it after
            // the request.
            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplaySpinner(string.Empty);
        }
    }

    private void CancelButtonClick(CEvent mouseEvent)
    {
        if (!m_animationIsRunning)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");

            HideAnimation();
        }
    }

    public override void StageUp()
    {
        // StageUp is forwarded to both buttons only; the text inputs do not receive it.
        m_saveButton.StageUp();
        m_cancelButton.StageUp();
    }


    /// <summary>
    /// These getters return the live field contents, not the saved profile values.
    /// </summary>
    public string getEmailInput()
    {
        return m_emailInput.GetTextFieldText();
    }

    public string getPseudoInput()
    {
        return m_pseudoInput.GetTextFieldText();

    }

    public string getOldPasswordInput()
    {
        return m_oldPasswordInput.GetTextFieldText();
    }

    public string getNewPasswordInput()
    {
        return m_newPasswordInput.GetTextFieldText();
    }

    public string getConfirmPasswordInput()
    {
        return m_confirmationInput.GetTextFieldText();
    }

    public int getCountryInput()
    {
        // Maps the scroll position to a country key; as in SaveButtonClick, this depends on the
        // list and m_countries sharing the same order.
        return m_countries.ElementAt(m_scrollList.ActualPosition).Key;
    }
}
