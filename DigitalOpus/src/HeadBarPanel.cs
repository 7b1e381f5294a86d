/*
 * Builds and runs the header bar shown across the menu screens, along with the login and
 * registration pop-ups that open from it over a modal background. Load calls CreateUI, which links
 * the SWF clip's named children to mouse handlers and button wrappers and stores the text inputs.
 * Each Update call then reads those inputs to validate the register form, set the check signs and
 * the register button's visibility, place the connect and options buttons, and refill the profile
 * labels. The Home and Back handlers switch on m_currentPage, which is set through setCurrentPage,
 * to decide which panel to hide. Login and registration requests go through WBClientListener, and
 * a spinner is shown on PopUpPanel after each one is sent.
 */
using System;
using System.Text.RegularExpressions;
using GameRules;
using pumpkin.display;
using pumpkin.events;
using UnityEngine;
using Movies.UISchemes;
using WBClient;

public class HeadBarPanel : GuiUniSWF
{
    /// <summary>
    /// Path and symbol of the clip that CreateUI loads as m_root. This one clip holds the bar, both
    /// pop-ups and the modal background.
    /// </summary>
    private const string m_modeChoicePanelClipName = "Swf/HeadBar/HeadBarPanel.swf:HeadBarPanel";
    private TouchScreenKeyboard m_keyboard;
    private string m_writtenText;
    /// <summary>
    /// Register-page inputs. Update reads them to set m_emailValid and m_passwordValid, and
    /// OnRegisterAccountButtonClick sends their text.
    /// </summary>
    private LoginPageTextInput m_usernameField;
    private LoginPageTextInput m_emailField;
    private LoginPageTextInput m_passwordField;
    private LoginPageTextInput m_passwordConfirmField;
    /// <summary>
    /// Login-page inputs, read only by OnLogInButtonClick. They are separate from the register
    /// fields even though both pages ask for an email and a password.
    /// </summary>
    private LoginPageTextInput m_emailLogin;
    private PasswordTxtInput m_passwordLogin;
    /// <summary>
    /// Check signs on the register page. Update shows frame 1 while the matching field fails its
    /// check and frame 2 once it passes.
    /// </summary>
    private MovieClip m_checkSignPassword;
    private MovieClip m_checkSignEmail;
    /// <summary>
    /// Header labels that Update refills from the current profile and centres horizontally on every
    /// call.
    /// </summary>
    private pumpkin.text.TextField m_profileName;
    private pumpkin.text.TextField m_gradeName;

    /// <summary>
    /// Panel that the Home and Back buttons act on. It starts as BattleChoicePanel, which falls to
    /// the default case in both switches, so neither button hides a specific panel until
    /// setCurrentPage names another one.
    /// </summary>
    private UniSWFPageId m_currentPage;

    /// <summary>
    /// Results of the latest check in Update. Both must be true for the register button to show and
    /// for OnRegisterAccountButtonClick to send a request.
    /// </summary>
    private bool m_emailValid = false;
    private bool m_passwordValid = false;

    #region first menu

    /// <summary>
    /// Right-hand margin, in stage units, between the stage edge and the rightmost header button.
    /// </summary>
    private int m_offset = 10;
    /// <summary>
    /// Set by TryLogIn when it has to start a connection instead of opening the login page. No code
    /// in this class clears it; it can only be reset through the ClicOnConnectionButton setter.
    /// </summary>
    private bool m_clicOnConnectionButton;

    #endregion

    #region methods

    /// <summary>
    /// Button wrappers built in CreateUI. StageUp forwards to each of them, and DisplayConnection
    /// and Update use Root to move or show the connect, options and register-account clips.
    /// </summary>
    private TwoStateButton m_connectTwoStateButton;
    private TwoStateButton m_optionsTwoStateButton;
    private TwoStateButton m_loginButton;
    private TwoStateButton m_registerButton;
    private TwoStateButton m_closePageTwoStateButton;
    private TwoStateButton m_closePageTwoStateButton2;
    private TwoStateButton m_registerAccountButton;

    public bool ClicOnConnectionButton
    {
        get { return m_clicOnConnectionButton; }
        set { m_clicOnConnectionButton = value; }
    }

    /// <summary>
    /// True after ShowAnimation, and false after CreateUI or HideHeadBar. DisplayHeadBar checks it
    /// so the show animation does not replay while the bar is already up. Only HideHeadBar clears
    /// it; HideAnimation alone does not.
    /// </summary>
    public bool Visible { get; private set; }

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.HeadBarPanel;
    }

    public override void Load()
    {
        // The UI is built first, so m_root and every button wrapper are already set when the base
        // load step runs.
        CreateUI();
        base.Load();
    }

    public override void Unload()
    {
        base.Unload();
    }

    /// <summary>
    /// Creates the UI.
    /// </summary>
    private void CreateUI()
    {
        // TOP menu
        Visible = false;
        // Every child looked up below must exist in this clip under the exact name used, because
        // the as-cast results are used without null checks.
        m_root = new WBMovieClipOptimized(m_modeChoicePanelClipName);
        // Both flags start false on every build. Update recomputes them from the register fields.
        m_emailValid = false;
        m_passwordValid = false;
        // The clip is added at its depth and hidden at once. Visible also starts false, so
        // DisplayHeadBar runs the show animation the first time it is called.
        GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.HeadBarPanel, false);
        m_root.visible = false;

        //HIDE BG MODAL
        HideMovieClip(m_root.getChildByName("backgroundModal") as MovieClip);

        //---- Background
        ImgContainer backgroundImage = new ImgContainer(m_root.getChildByName("background") as MovieClip);
        backgroundImage.AddImage("WBHBA/img/", "userBar");

        //---- Home Button

        MovieClip b_homeButton = m_root.getChildByName("homeButton") as MovieClip;

        // The home button uses raw mouse listeners instead of a TwoStateButton. Mouse down shows
        // the On icon, up or leave restores the Off icon, and only mouse up performs the action.
        b_homeButton.addEventListener(MouseEvent.MOUSE_UP, HomeButtonMouseUp);
        b_homeButton.addEventListener(MouseEvent.MOUSE_DOWN, HomeButtonMouseDown);
        b_homeButton.addEventListener(MouseEvent.MOUSE_LEAVE, HomeButtonMouseLeave);

        ImgContainer homeImage = new ImgContainer(m_root.getChildByName("homeButton") as MovieClip, false);
        // Icons are chosen by folder and image name. The mouse handlers repeat the same call with
        // the On or Off name to switch the button's look.
        homeImage.AddImage("WBHBA/img/", "icoHomeOff");

        //---- Friends Button

        MovieClip b_friendsButton = m_root.getChildByName("friendsButton") as MovieClip;

        b_friendsButton.addEventListener(MouseEvent.MOUSE_UP, FriendsButtonMouseUp);
        b_friendsButton.addEventListener(MouseEvent.MOUSE_DOWN, FriendsButtonMouseDown);
        b_friendsButton.addEventListener(MouseEvent.MOUSE_LEAVE, FriendsButtonMouseLeave);

        ImgContainer friendsImage = new ImgContainer(m_root.getChildByName("friendsButton") as MovieClip, false);
        friendsImage.AddImage("WBHBA/img/", "icoFriendsOff");
        // The friends and notification buttons are wired up but start hidden. Their handlers only
        // show a pop-up message.
        b_friendsButton.visible = false;

        //---- Notification Button

        MovieClip ncb = m_root.getChildByName("notificationButton") as MovieClip;

        ncb.addEventListener(MouseEvent.MOUSE_UP, NotificationButtonMouseUp);
        ncb.addEventListener(MouseEvent.MOUSE_DOWN, NotificationButtonMouseDown);
        ncb.addEventListener(MouseEvent.MOUSE_LEAVE, NotificationButtonMouseLeave);

        ImgContainer notificationImage = new ImgContainer(m_root.getChildByName("notificationButton") as MovieClip, false);
        notificationImage.AddImage("WBHBA/img/", "icoNotificationsOff");
        ncb.visible = false;

        //---- Connection Button

        m_root.getChildByName("connectionButton").x = GetStage().stageWidth - m_root.getChildByName("connectionButton").width - m_offset;

        //---- Option Button
        m_optionsTwoStateButton = new TwoStateButton((m_root.getChildByName("optionsButton") as MovieClip), null, null, OptionsButtonMouseClick, null);

        //---- Two State Button
        m_connectTwoStateButton = new GenericColoredTwoStateButton(m_root.getChildByName("connectionButton") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Connect_Icon", OnConnectionButtonClick, PortalHelper.Instance.ValidateColor, null, "_square");

        // LOGIN PAGE
        MovieClip loginPage = m_root.getChildByName("loginPage") as MovieClip;

        // Centres the login page on the stage. A 400-wide page on a 1024-wide stage gets x = 512 -
        // 200 = 312. The page stays hidden until TryLogIn finds the client connected.
        loginPage.x = (GetStage().stageWidth / 2f) - (loginPage.width / 2f);
        loginPage.y = (GetStage().stageHeight / 2f) - (loginPage.height / 2f);
        loginPage.visible = false;

        //---- Buttons

        m_loginButton = new GenericColoredTwoStateButton(loginPage.getChildByName("loginButton") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Validate_Icon", OnLogInButtonClick, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000PORGEN027").ToUpper(), "_medium");
        m_registerButton = new GenericColoredTwoStateButton(loginPage.getChildByName("registerButton") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Register_Icon", OnRegisterButtonClick, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000PORGEN028").ToUpper(), "_medium");
        m_closePageTwoStateButton = new TwoStateButton((loginPage.getChildByName("closeButton") as MovieClip), null, null, OnCloseLoginPageButton, null);

        // REGISTER PAGE

        MovieClip registerPage = m_root.getChildByName("registerPage") as MovieClip;
        // Centred horizontally like the login page, and hidden until OnRegisterButtonClick or
        // DisplayRegisterAccount shows it.
        registerPage.x = (GetStage().stageWidth / 2f) - (registerPage.width / 2f);
        registerPage.y = (GetStage().stageHeight / 2f) - (loginPage.height / 2f);
        registerPage.visible = false;

        // Built visible, but Update hides it unless both the email and the password checks pass.
        m_registerAccountButton = new GenericColoredTwoStateButton(registerPage.getChildByName("registerAccount") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Register_Icon", OnRegisterAccountButtonClick, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000PORGEN027").ToUpper(), "_medium");
        m_closePageTwoStateButton2 = new TwoStateButton((registerPage.getChildByName("closeButton") as MovieClip), null, null, OnCloseRegisterPageButton, null);

        //---- Confirm signs

        m_checkSignEmail = registerPage.getChildByName("emailConfirm") as MovieClip;
        // Frame 1 is the unchecked sign. Update moves each sign to frame 2 when its field passes.
        m_checkSignEmail.gotoAndStop(1);

        m_checkSignPassword = registerPage.getChildByName("passwordConfirm") as MovieClip;
        m_checkSignPassword.gotoAndStop(1);

        //---- Texts boxes

        MovieClip emailFieldLog = loginPage.getChildByName("emailField") as MovieClip;
        MovieClip passwordFieldLog = loginPage.getChildByName("passwordField") as MovieClip;
        // Email inputs ask for the email-address keyboard type on touch screens; the other inputs
        // use the default keyboard.
        m_emailLogin = new LoginPageTextInput(loginPage, emailFieldLog, TouchScreenKeyboardType.EmailAddress, LocalstringManager.Instance.GetLocalstring("WB000PORGEN095"), false);
        m_passwordLogin = new PasswordTxtInput(loginPage, passwordFieldLog, TouchScreenKeyboardType.Default, LocalstringManager.Instance.GetLocalstring("WB000PORGEN092"));

        MovieClip usernameField = registerPage.getChildByName("textUsername") as MovieClip;
        MovieClip emailField = registerPage.getChildByName("textEmail") as MovieClip;
        MovieClip passwordField = registerPage.getChildByName("textPassword") as MovieClip;
        MovieClip passwordConfirmField = registerPage.getChildByName("textPasswordConfirm") as MovieClip;

        m_usernameField = new LoginPageTextInput(registerPage, usernameField, TouchScreenKeyboardType.Default, LocalstringManager.Instance.GetLocalstring("WB000PORGEN094"), false);
        m_emailField = new LoginPageTextInput(registerPage, emailField, TouchScreenKeyboardType.EmailAddress, LocalstringManager.Instance.GetLocalstring("WB000PORGEN095"), false);
        m_passwordField = new PasswordTxtInput(registerPage, passwordField, TouchScreenKeyboardType.Default, LocalstringManager.Instance.GetLocalstring("WB000PORGEN092"));
        m_passwordConfirmField = new PasswordTxtInput(registerPage, passwordConfirmField, TouchScreenKeyboardType.Default, LocalstringManager.Instance.GetLocalstring("WB000PORGEN093"));

        // These casts can yield null if the clip lacks those text fields. Update checks for null
        // before writing to them.
        m_profileName = m_root.getChildByName("nom") as pumpkin.text.TextField;
        m_gradeName = m_root.getChildByName("grade") as pumpkin.text.TextField;


        //---- other texts
        LoadTexts(loginPage, registerPage);

        // Default target for Home and Back until setCurrentPage is called.
        m_currentPage = UniSWFPageId.BattleChoicePanel;

        //---- BACK BUTTON
        var backButton = (m_root.getChildByName("backButton") as MovieClip);
        var backImage = new ImgContainer(backButton, false);
        backImage.AddImage("WBHBA/img/", "UserbarRetour_Normal");
        // The back button and its background stay hidden until activateRuturnButton(true) shows
        // both.
        backButton.visible = false;
        backButton.addEventListener(MouseEvent.MOUSE_UP, BackButtonMouseUp);
        backButton.addEventListener(MouseEvent.MOUSE_DOWN, BackButtonMouseDown);
        backButton.addEventListener(MouseEvent.MOUSE_LEAVE, BackButtonMouseLeave);

        //---- BACKGROUND BACK BUTTON
        var bgBackButton = (m_root.getChildByName("bgHomeButton") as MovieClip);
        var bgBackImage = new ImgContainer(bgBackButton, false);
        bgBackImage.AddImage("WBHBA/img/", "UserbarHome");
        bgBackButton.visible = false;

        var modalBGButton = m_root.getChildByName("backgroundModal") as MovieClip;
        // A click on the modal background closes whichever pop-up is open, through
        // OnClickOutsidePopUp.
        modalBGButton.addEventListener(MouseEvent.CLICK, OnClickOutsidePopUp);
    }

    public void OnCreationProfile(CEvent mouseEvent)
    {
        Debug.Log("createlocalprofile");
    }

    /// <summary>
    /// Fills the fixed labels of both pages from localized strings. The connection text and the
    /// forgotten-password text get their text but stay hidden. The email and password labels on the
    /// two pages use the same keys.
    /// </summary>
    public void LoadTexts(MovieClip loginPage, MovieClip registerPage)
    {
        pumpkin.text.TextField txt = loginPage.getChildByName("connectionText") as pumpkin.text.TextField;
        txt.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN023").ToUpper();
        txt.visible = false;

        txt = loginPage.getChildByName("textForgottenPassword") as pumpkin.text.TextField;
        txt.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN025");
        txt.visible = false;
        txt = loginPage.getChildByName("accountCreation") as pumpkin.text.TextField;
        txt.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN026").ToUpper();
        txt = registerPage.getChildByName("textRegisterAccount") as pumpkin.text.TextField;
        txt.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN026").ToUpper();
        txt = registerPage.getChildByName("usernameLabel") as pumpkin.text.TextField;
        txt.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN041");
        txt = registerPage.getChildByName("emailLabel") as pumpkin.text.TextField;
        txt.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN045");
        txt = registerPage.getChildByName("passwordLabel") as pumpkin.text.TextField;
        txt.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN042");
        txt = registerPage.getChildByName("confirmLabel") as pumpkin.text.TextField;
        txt.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN043");
        txt = loginPage.getChildByName("emailLabel") as pumpkin.text.TextField;
        txt.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN045");
        txt = loginPage.getChildByName("passwordLabel") as pumpkin.text.TextField;
        txt.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN042");
    }

    /// <summary>
    /// Shows or hides the back button and its background together, so this call never leaves one
    /// visible without the other.
    /// </summary>
    public void activateRuturnButton(bool on_off)
    {
        //---- BACKGROUND BACK BUTTON
        var bgBackButton = (m_root.getChildByName("bgHomeButton") as MovieClip);
        bgBackButton.visible = on_off;
        var backButton = (m_root.getChildByName("backButton") as MovieClip);
        backButton.visible = on_off;
    }

    /// <summary>
    /// Both checks run, so if both pages were visible, both close handlers run and the cancel sound
    /// plays twice.
    /// </summary>
    public void OnClickOutsidePopUp(CEvent mouseEvent)
    {
        MovieClip registerPage = m_root.getChildByName("registerPage") as MovieClip;
        MovieClip loginPage = m_root.getChildByName("loginPage") as MovieClip;
        Debug.Log("OnClickOutsidePopUp");
        if (loginPage.visible)
        {
            OnCloseLoginPageButton(mouseEvent);
        }
        if (registerPage.visible)
        {
            OnCloseRegisterPageButton(mouseEvent);
        }
    }

    /// <summary>
    /// Closing also hides the modal background. The register inputs keep their text for the next
    /// opening, except email, which DisplayRegisterAccount clears.
    /// </summary>
    public void OnCloseRegisterPageButton(CEvent mouseEvent)
    {
        Debug.Log("OnCloseRegisterPageButton");
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
        MovieClip registerPage = m_root.getChildByName("registerPage") as MovieClip;
        HideMovieClip(registerPage);
        HideMovieClip(m_root.getChildByName("backgroundModal") as MovieClip);
    }

    public void OnCloseLoginPageButton(CEvent mouseEvent)
    {
        Debug.Log("OnCloseLoginPageButton");
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
        MovieClip loginPage = m_root.getChildByName("loginPage") as MovieClip;
        HideMovieClip(loginPage);
        HideMovieClip(m_root.getChildByName("backgroundModal") as MovieClip);
    }

    /// <summary>
    /// Returns at once until m_loaded is set, so the wrappers it reads are never used before
    /// loading.
    /// </summary>
    public void DisplayConnection()
    {
        if (!m_loaded)
        {
            return;
        }
        if (WBPhotonClient.Instance.IsLogged)
        {
            m_connectTwoStateButton.Root.visible = false;
            // When logged in, the connect button is hidden and the options button takes the right
            // edge: with a 1024-wide stage, a 60-wide options button and offset 10, x = 954. When
            // not logged in, it moves left by the connect button's width, for example 1024 - 80 -
            // 60 - 10 = 874.
            m_optionsTwoStateButton.Root.x = GetStage().stageWidth - m_optionsTwoStateButton.Root.width - m_offset;
        }
        else
        {
            m_connectTwoStateButton.Root.visible = true;
            m_optionsTwoStateButton.Root.x = GetStage().stageWidth - m_connectTwoStateButton.Root.width - m_optionsTwoStateButton.Root.width - m_offset;
        }
    }

    /// <summary>
    /// Each call reruns DisplayConnection, forwards Update to every text input, rechecks the
    /// register form and refreshes the profile labels. The register button's visibility is worked
    /// out last, from the two flags set earlier in the same call.
    /// </summary>
    public void Update()
    {
        DisplayConnection();

        if (m_usernameField != null)
        {
            m_usernameField.Update();
        }

        if (m_emailField != null)
        {
            m_emailField.Update();

            if (Regex.Match(m_emailField.GetTextFieldText(), @"\b[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}\b").Success)
            {
                m_checkSignEmail.gotoAndStop(2);
                m_emailValid = true;
            }
            else
            {
                m_emailValid = false;
                m_checkSignEmail.gotoAndStop(1);
            }
        }

        if (m_passwordField != null)
        {
            m_passwordField.Update();
        }

        if (m_passwordConfirmField != null)
        {
            m_passwordConfirmField.Update();
        }

        if (m_passwordField != null && m_passwordConfirmField != null)
        {
            // Valid only when the two password fields match and are not empty. "abc" with "abc"
            // gives frame 2; two empty fields, or "abc" with "abd", stay on frame 1. No length or
            // content rule is applied.
            if (m_passwordConfirmField.GetTextFieldText() == m_passwordField.GetTextFieldText() && m_passwordField.GetTextFieldText() != string.Empty)
            {
                m_checkSignPassword.gotoAndStop(2);
                m_passwordValid = true;
            }
            else
            {
                m_checkSignPassword.gotoAndStop(1);
                m_passwordValid = false;
            }
        }
        if (m_passwordLogin != null)
        {
            m_passwordLogin.Update();
        }
        if (m_emailLogin != null)
        {
            m_emailLogin.Update();
        }
        // The labels are refilled only while a current profile exists. Otherwise they keep their
        // last text and position.
        if (m_profileName != null && WBProfileManager.Instance.CurrentProfile != null)
        {
            m_profileName.text = WBProfileManager.Instance.CurrentProfile.ProfileName;
            m_profileName.x = GetStage().stageWidth / 2f - m_profileName.width / 2f;
        }
        if (m_gradeName != null && WBProfileManager.Instance.CurrentProfile != null)
        {
            // The grade is padded to three digits for the lookup key. Grade 7 becomes "007",
            // giving the key "WB000TRAGRA007".
            m_gradeName.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGRA" + WBProfileManager.Instance.CurrentProfile.Grade.ToString("D3"));
            m_gradeName.x = GetStage().stageWidth / 2f - m_gradeName.width / 2f;
        }
        // The register button shows only when both flags from this call are true. Typing a valid
        // email and matching passwords reveals it on the next call.
        if (m_emailValid && m_passwordValid && m_registerAccountButton != null)
        {
            m_registerAccountButton.Root.visible = true;
        }
        else if (m_registerAccountButton != null)
        {
            m_registerAccountButton.Root.visible = false;
        }
    }

    /// <summary>
    /// Plays the show animation only when the bar is not already marked visible, so repeated calls
    /// do nothing.
    /// </summary>
    public void DisplayHeadBar()
    {
        if (!Visible)
        {
            ShowAnimation();
        }
    }

    /// <summary>
    /// Tells Home and Back which panel is on screen. Only the page ids listed in their switches
    /// cause a panel to be hidden.
    /// </summary>
    public void setCurrentPage(UniSWFPageId currentPage)
    {
        m_currentPage = currentPage;
    }

    public override void ShowAnimation()
    {
        base.ShowAnimation();
        Visible = true;
    }

    /// <summary>
    /// Use this rather than HideAnimation alone, because it also clears Visible so that a later
    /// DisplayHeadBar shows the bar again.
    /// </summary>
    public void HideHeadBar()
    {
        HideAnimation();
        Visible = false;
    }

    private void LateUpdate()
    {
    }

    /// <summary>
    /// Sends the registration request from the register page. Its checks repeat the ones behind the
    /// button's visibility.
    /// </summary>
    private void OnRegisterAccountButtonClick(CEvent mouseEvent)
    {
        WBFlurryManager.Instance.LogEvent("Portal Multiplayer Sign Up Button");

        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

        MovieClip registerPage = m_root.getChildByName("registerPage") as MovieClip;

        string username = m_usernameField.GetTextFieldText();
        string email = m_emailField.GetTextFieldText();
        string password = m_passwordField.GetTextFieldText();
        string passwordConfirmation = m_passwordConfirmField.GetTextFieldText();
        Debug.Log("Register Account Request \n email " + email);
        // A null text in any input stops the handler silently, before the validity checks and
        // without an error pop-up.
        if (username == null || email == null || password == null || passwordConfirmation == null)
        {
            return;
        }

        // m_emailValid and m_passwordValid come from the last Update, so they reflect the fields
        // as they were at that call.
        if (password.Equals(passwordConfirmation) && m_emailValid && m_passwordValid)
        {
            // we need to send a unique : email, password, username...
            var currentProfile = WBProfileManager.Instance.CurrentProfile;
            // An empty username falls back to the profile's name. A request is sent only when a
            // current profile exists.
            if (username != String.Empty && currentProfile != null)
            {
                WBClientListener.Instance.RegisterNewUser(username, password, email, currentProfile.Country, currentProfile);
            }
            else
            {
                if (currentProfile != null)
                {
                    WBClientListener.Instance.RegisterNewUser(currentProfile.ProfileName, password, email, currentProfile.Country, currentProfile);
                }
            }
            // When the checks pass, the spinner shows and the pop-up and modal close. The failing
            // branch leaves the page open behind an error message.
            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplaySpinner(string.Empty, 8f);
            HideMovieClip(registerPage);
            HideMovieClip(m_root.getChildByName("backgroundModal") as MovieClip);
        }
        else
        {
            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000TRASYS020"));
            Debug.Log("Register Account Request Fail > Password confirmation failed");
        }
    }

    private void OnConnectionButtonClick(CEvent mouseEvent)
    {
        TryLogIn();
    }

    /// <summary>
    /// Public, so it can be called outside the connect button too. When the client is already
    /// connected, it opens the login pop-up over the modal. Otherwise it sets
    /// m_clicOnConnectionButton and starts a connection instead of showing the page.
    /// </summary>
    public void TryLogIn()
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

        MovieClip loginPage = m_root.getChildByName("loginPage") as MovieClip;

        if (WBClientListener.Instance.Status == WBClientListener.ClientStatus.Connected)
        {
            ShowMovieClip(m_root.getChildByName("backgroundModal") as MovieClip);
            ShowMovieClip(loginPage);
        }
        else
        {
            m_clicOnConnectionButton = true;
            WBClientListener.Instance.Connect();
        }
    }

    private void OnLogInButtonClick(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

        MovieClip loginPage = m_root.getChildByName("loginPage") as MovieClip;
        // The pop-up closes first, so it is gone even when a field returns null and no login is
        // sent.
        HideMovieClip(loginPage);
        HideMovieClip(m_root.getChildByName("backgroundModal") as MovieClip);

        // we need to send a unique : email, password, username...
        string email = m_emailLogin.GetTextFieldText();
        string password = m_passwordLogin.GetTextFieldText();
        if (email != null && password != null)
        {
            bool phonesignup = true;
            // This handler always passes true as the third argument to LogIn.
            WBClientListener.Instance.LogIn(email, 
                                            password, 
                                            phonesignup);

            // The email and password are saved as soon as LogIn returns, with no result checked
            // here.
            WBProfileManager.Instance.SavePassword(email, password);
            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplaySpinner(string.Empty, 8f);
            HideMovieClip(loginPage);
            HideMovieClip(m_root.getChildByName("backgroundModal") as MovieClip);
        }
    }

    /// <summary>
    /// Public handler that reopens the register page over the modal. It clears only the email field
    /// and closes any PopUpPanel message first.
    /// </summary>
    public void DisplayRegisterAccount(CEvent mouseEvent)
    {
        MovieClip registerPage = m_root.getChildByName("registerPage") as MovieClip;

        m_emailField.SetTextFieldText(String.Empty);
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();

        ShowMovieClip(m_root.getChildByName("backgroundModal") as MovieClip);
        ShowMovieClip(registerPage);
    }

    /// <summary>
    /// Switches from the login page to the register page without touching the modal, which stays
    /// visible from TryLogIn. The username field is filled with the current profile's name, the
    /// same name OnRegisterAccountButtonClick uses when the field is left empty.
    /// </summary>
    private void OnRegisterButtonClick(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        MovieClip loginPage = m_root.getChildByName("loginPage") as MovieClip;
        MovieClip registerPage = m_root.getChildByName("registerPage") as MovieClip;
        m_usernameField.SetTextFieldText(WBProfileManager.Instance.CurrentProfile.ProfileName);
        HideMovieClip(loginPage);
        ShowMovieClip(registerPage);
    }

    /// <summary>
    /// Restores the Off icon, then returns to the battle choice screen from whichever panel
    /// m_currentPage names.
    /// </summary>
    private void HomeButtonMouseUp(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

        //---- Home Button
        var homeImage = new ImgContainer((m_root.getChildByName("homeButton") as MovieClip), false);
        homeImage.AddImage("WBHBA/img/", "icoHomeOff");
        // we pop and display home
        BattleChoicePanel homepage = (BattleChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.BattleChoicePanel);
        // The battle choice page is closed in every case. For the listed pages it is then
        // displayed again before the current panel hides.
        homepage.CloseButtonMouseUp(true);

        switch (m_currentPage)
        {
            case UniSWFPageId.ModeChoicePanel:
                homepage.DisplayBattleChoice(true);
                ModeChoicePanel modeChoicePanel = (ModeChoicePanel)(GUIManager.Instance.GetPage(UniSWFPageId.ModeChoicePanel));
                modeChoicePanel.HideModeChoice();
                break;
            case UniSWFPageId.ScenarioChoicePanel:
                homepage.DisplayBattleChoice(true);
                ScenarioChoicePanel scenarioChoicePanel = (ScenarioChoicePanel)(GUIManager.Instance.GetPage(UniSWFPageId.ScenarioChoicePanel));
                scenarioChoicePanel.HideScenarioChoice();
                break;
            case UniSWFPageId.PortalMulti_ChoicePanel:
                homepage.DisplayBattleChoice(true);
                PortalMulti_ChoicePanel panel = (PortalMulti_ChoicePanel)(GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_ChoicePanel));
                panel.HideChoicePanel();
                break;
            case UniSWFPageId.PortalMulti_NewGamePanel:
                homepage.DisplayBattleChoice(true);
                PortalMulti_NewGamePanel newgamePanel = (PortalMulti_NewGamePanel)(GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_NewGamePanel));
                newgamePanel.HideNewGamePanel();
                break;
            case UniSWFPageId.PortalMulti_JoinGamePanel:
                homepage.DisplayBattleChoice(true);
                PortalMulti_JoinGamePanel joinPanel = (PortalMulti_JoinGamePanel)(GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_JoinGamePanel));
                joinPanel.HideJoinGamePanel();
                break;
            case UniSWFPageId.PortalMulti_MyGamePanel:
                homepage.DisplayBattleChoice(true);
                PortalMulti_MyGamePanel pmy = (PortalMulti_MyGamePanel)(GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_MyGamePanel));
                pmy.HideMyGamePanel();
                break;
            case UniSWFPageId.PortalLoadPanel:
                homepage.DisplayBattleChoice(true);
                ((PortalLoadPanel)(GUIManager.Instance.GetPage(UniSWFPageId.PortalLoadPanel))).HideLoadPanel();
                break;
            default:
                break;
        }
    }

    private void HomeButtonMouseDown(CEvent mouseEvent)
    {
        //---- Home Button
        var homeImage = new ImgContainer((m_root.getChildByName("homeButton") as MovieClip), false);
        homeImage.AddImage("WBHBA/img/", "icoHomeOn");
    }

    private void HomeButtonMouseLeave(CEvent mouseEvent)
    {
        //---- Home Button
        var homeImage = new ImgContainer((m_root.getChildByName("homeButton") as MovieClip), false);
        homeImage.AddImage("WBHBA/img/", "icoHomeOff");
    }

    private void BackButtonMouseDown(CEvent mouseEvent)
    {
        var backImage = new ImgContainer((m_root.getChildByName("backButton") as MovieClip), false);
        backImage.AddImage("WBHBA/img/", "UserbarRetour_Push");
    }

    /// <summary>
    /// Each case acts only while the target panel has no running animation, so presses during a
    /// transition are ignored. The pushed image set on mouse down then stays until the pointer
    /// leaves.
    /// </summary>
    private void BackButtonMouseUp(CEvent mouseEvent)
    {
        switch (m_currentPage)
        {
            case UniSWFPageId.ModeChoicePanel:
                ModeChoicePanel modeChoicePanel = (ModeChoicePanel)(GUIManager.Instance.GetPage(UniSWFPageId.ModeChoicePanel));
                if (!modeChoicePanel.AnimationIsRunning)
                {
                    BackbuttonAction();
                    modeChoicePanel.BackButtonMouseUp();
                }
                break;
            case UniSWFPageId.ScenarioChoicePanel:
                ScenarioChoicePanel scenarioChoicePanel = (ScenarioChoicePanel)(GUIManager.Instance.GetPage(UniSWFPageId.ScenarioChoicePanel));
                if (!scenarioChoicePanel.AnimationIsRunning)
                {
                    BackbuttonAction();
                    scenarioChoicePanel.BackButtonMouseUp();
                }
                break;
            case UniSWFPageId.PortalMulti_ChoicePanel:
                PortalMulti_ChoicePanel panel = (PortalMulti_ChoicePanel)(GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_ChoicePanel));
                if (!panel.AnimationIsRunning)
                {
                    BackbuttonAction();
                    panel.BackButtonMouseUp();
                }
                break;
            case UniSWFPageId.PortalMulti_NewGamePanel:
                PortalMulti_NewGamePanel newgamePanel = (PortalMulti_NewGamePanel)(GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_NewGamePanel));
                if (!newgamePanel.AnimationIsRunning)
                {
                    BackbuttonAction();
                    newgamePanel.BackButtonMouseUp();
                }
                break;
            case UniSWFPageId.PortalMulti_JoinGamePanel:
                PortalMulti_JoinGamePanel joinPanel = (PortalMulti_JoinGamePanel)(GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_JoinGamePanel));
                if (!joinPanel.AnimationIsRunning)
                {
                    BackbuttonAction();
                    joinPanel.BackButtonMouseUp();
                }
                break;
            case UniSWFPageId.PortalMulti_MyGamePanel:
                PortalMulti_MyGamePanel pmy = (PortalMulti_MyGamePanel)(GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_MyGamePanel));
                if (!pmy.AnimationIsRunning)
                {
                    BackbuttonAction();
                    pmy.BackButtonMouseUp();
                }
                break;
            case UniSWFPageId.PortalLoadPanel:
                PortalLoadPanel loadpanel = (PortalLoadPanel)(GUIManager.Instance.GetPage(UniSWFPageId.PortalLoadPanel));
                if (!loadpanel.AnimationIsRunning)
                {
                    BackbuttonAction();
                    loadpanel.BackButtonMouseUp();
                }
                break;
            default:
                break;
        }
    }

    private void BackButtonMouseLeave(CEvent mouseEvent)
    {
        var backImage = new ImgContainer((m_root.getChildByName("backButton") as MovieClip), false);
        backImage.AddImage("WBHBA/img/", "UserbarRetour_Normal");
    }

    /// <summary>
    /// Shared by every Back case. It plays the close sound and restores the normal back image that
    /// mouse down replaced.
    /// </summary>
    private void BackbuttonAction()
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Close, 0f);
        var backImage = new ImgContainer((m_root.getChildByName("backButton") as MovieClip), false);
        backImage.AddImage("WBHBA/img/", "UserbarRetour_Normal");
    }

    /// <summary>
    /// Restores the Off icon and shows the same title and message pair as the notification button.
    /// </summary>
    private void FriendsButtonMouseUp(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

        var friendsImage = new ImgContainer((m_root.getChildByName("friendsButton") as MovieClip), false);
        friendsImage.AddImage("WBHBA/img/", "icoFriendsOff");

        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(
            LocalstringManager.Instance.GetLocalstring("WB000TRASYS042"),
            LocalstringManager.Instance.GetLocalstring("WB000TRASYS040"));
    }

    private void FriendsButtonMouseDown(CEvent mouseEvent)
    {
        var friendsImage = new ImgContainer((m_root.getChildByName("friendsButton") as MovieClip), false);
        friendsImage.AddImage("WBHBA/img/", "icoFriendsOn");
    }

    private void FriendsButtonMouseLeave(CEvent mouseEvent)
    {
        var friendsImage = new ImgContainer((m_root.getChildByName("friendsButton") as MovieClip), false);
        friendsImage.AddImage("WBHBA/img/", "icoFriendsOff");
    }

    private void NotificationButtonMouseUp(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

        var notificationImage = new ImgContainer((m_root.getChildByName("notificationButton") as MovieClip), false);
        notificationImage.AddImage("WBHBA/img/", "icoNotificationsOff");

        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(
            LocalstringManager.Instance.GetLocalstring("WB000TRASYS042"),
            LocalstringManager.Instance.GetLocalstring("WB000TRASYS040"));
    }

    private void NotificationButtonMouseDown(CEvent mouseEvent)
    {
        var notificationImage = new ImgContainer((m_root.getChildByName("notificationButton") as MovieClip), false);
        notificationImage.AddImage("WBHBA/img/", "icoNotificationsOn");
    }

    private void NotificationButtonMouseLeave(CEvent mouseEvent)
    {
        var notificationImage = new ImgContainer((m_root.getChildByName("notificationButton") as MovieClip), false);
        notificationImage.AddImage("WBHBA/img/", "icoNotificationsOff");
    }

    /// <summary>
    /// Opens the options menu from the header.
    /// </summary>
    private void OptionsButtonMouseClick(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        PortalOptionsMenu portsMenu = (PortalOptionsMenu)GUIManager.Instance.GetPage(UniSWFPageId.PortalOptionsMenu);
        portsMenu.DisplayPortalOptions();

        // When this static flag is set, each options click also flips the scenario panel's unlock
        // state and refreshes its play button, so two clicks return it to where it started.
        if (ApplicationStaticParameters.DEBUG_UNLOCK_SCENARIOS)
        {
            ScenarioChoicePanel scenarioChoicePanel = (ScenarioChoicePanel)(GUIManager.Instance.GetPage(UniSWFPageId.ScenarioChoicePanel));
            scenarioChoicePanel.UnlockedScenarios = !scenarioChoicePanel.UnlockedScenarios;
            scenarioChoicePanel.SetLockingPlayButton();
        }
    }

    #endregion

    /// <summary>
    /// Returns every button to its resting look. The four raw-listener buttons get their Off or
    /// Normal image through their leave handlers, called with a null event that those handlers
    /// never read, and each TwoStateButton gets its own StageUp. CreateUI must have run first,
    /// because the wrappers are used without null checks.
    /// </summary>
    public override void StageUp()
    {
        NotificationButtonMouseLeave(null);
        FriendsButtonMouseLeave(null);
        BackButtonMouseLeave(null);
        HomeButtonMouseLeave(null);
        m_connectTwoStateButton.StageUp();
        m_loginButton.StageUp();
        m_registerButton.StageUp();
        m_closePageTwoStateButton.StageUp();
        m_closePageTwoStateButton2.StageUp();
        m_registerAccountButton.StageUp();
        m_optionsTwoStateButton.StageUp();
    }

}
