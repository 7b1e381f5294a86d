/*
 * Shows, for one battle, a choice between training, historical and full-battle modes, then hands
 * the chosen mode to ScenarioChoicePanel. Load only creates a hidden root; DisplayModeChoice
 * stores the battle's zero-padded UID string, and init builds images, texts and listeners from
 * asset paths and localization keys derived from it before fading the panel in.
 * m_animationIsRunning is set during fades and makes the press and release handlers return early.
 * Each button swaps its background between Normal and Push images on down, up and leave, and a
 * release hides this panel before opening the scenario choice. LateUpdate starts the battle's
 * theme music shortly after display when asked.
 */
using GameRules.Entity;
using ScenarioConstants;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using System;
using System.Collections;
using UnityEngine;

    public class ModeChoicePanel : GuiUniSWF
    {
        /// <summary>
        /// Asset path passed to WBMovieClipOptimized in CreateUI.
        /// </summary>
        private const string m_modeChoicePanelClipName = "Swf/Portal/PortalModeChoicePanel.swf:PortalModeChoicePanel";
        /// <summary>
        /// Battle UID formatted with "000" by DisplayModeChoice; every image folder, localization
        /// key, music path and scenario id in this class is built from it.
        /// </summary>
        [Obsolete("Use GameRules.Entity.Battle instead.")]
        private string m_battleNumberShortString;
        /// <summary>
        /// Time.time when DisplayModeChoice ran; LateUpdate measures the music delay from it.
        /// </summary>
        private float m_time;
        /// <summary>
        /// Pending request to start music, set from DisplayModeChoice and cleared by LateUpdate
        /// once the music starts.
        /// </summary>
        private bool playMusic;

        public override UniSWFPageId GetUniSWFPageId()
        {
            return UniSWFPageId.ModeChoicePanel;
        }

        public override void Load()
        {
            CreateUI();

            base.Load();
        }

        public override void Unload()
        {
        }

        /// <summary>
        /// Builds only the empty, hidden root; the children are filled in by init on each display,
        /// because their images and texts depend on the battle.
        /// </summary>
        private void CreateUI()
        {
            m_root = new WBMovieClipOptimized(m_modeChoicePanelClipName);
            GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.ModeChoicePanel, false);
            m_root.visible = false;
            m_time = 0;
            playMusic = false;
        }

        /// <summary>
        /// Fills the panel for the battle in m_battleNumberShortString; DisplayModeChoice sets that
        /// string right before calling this.
        /// </summary>
        private void init()
        {
            ImgContainer bgContainer = new ImgContainer(m_root.getChildByName("background") as MovieClip, false);
            // For UID 7 the folder is "WB000/WB007/", shared by the backgrounds of all three
            // buttons.
            GUIManager.Instance.LoadPictureAsBackground(bgContainer, "WB000/WB" + m_battleNumberShortString + "/", "background" );
            GUIManager.Instance.ResizePanel(bgContainer);

            TextField battleTitleTextField = m_root.getChildByName("battleTitle") as TextField;
            // For UID 7 the key is "WB000POR007001"; the three descriptions use the same prefix
            // with 010, 011 and 012.
            battleTitleTextField.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + m_battleNumberShortString + "001").ToUpper();

            // Training mode option
            MovieClip trainingButton = m_root.getChildByName("trainingButton") as MovieClip;
            // MOUSE_DOWN shows the Push image, MOUSE_UP confirms the choice, and MOUSE_LEAVE
            // restores the Normal image when the pointer leaves mid-press.
            trainingButton.addEventListener(MouseEvent.MOUSE_UP, this.TrainingButtonMouseUp);
            trainingButton.addEventListener(MouseEvent.MOUSE_DOWN, this.TrainingButtonMouseDown);
            trainingButton.addEventListener(MouseEvent.MOUSE_LEAVE, this.TrainingButtonMouseLeave);


            ImgContainer trainingButtonBGContainer = new ImgContainer(trainingButton.getChildByName("background") as MovieClip, false);
            trainingButtonBGContainer.AddImage("WB000/WB" + m_battleNumberShortString + "/", "BattleChooseMode_Bouton01_Mode_Normal");

            TextField titleTrainingButton = trainingButton.getChildByName("title") as TextField;
            titleTrainingButton.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN007");

            TextField localstringTrainingButton = trainingButton.getChildByName("difficulty") as TextField;
            localstringTrainingButton.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN010");

            TextField descriptionTrainingButton = trainingButton.getChildByName("description") as TextField;
            descriptionTrainingButton.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + m_battleNumberShortString + "010");

            // A description 40 or more units tall is raised 8 units; ResetTextPosition lowers it
            // again after each hide, so repeated displays do not stack the shift.
            if (descriptionTrainingButton.height >= 40)
                descriptionTrainingButton.y -= 8;

            // Centers the button: a 1280-wide stage and a 400-wide button give x = 640 - 200 =
            // 440.
            trainingButton.x = GetStage().stageWidth / 2 - trainingButton.width / 2;

            //  Historical mode option
            MovieClip historicalButton = m_root.getChildByName("historicalButton") as MovieClip;
            historicalButton.addEventListener(MouseEvent.MOUSE_UP, this.HistoricalButtonMouseUp);
            historicalButton.addEventListener(MouseEvent.MOUSE_DOWN, this.HistoricalButtonMouseDown);
            historicalButton.addEventListener(MouseEvent.MOUSE_LEAVE, this.HistoricalButtonMouseLeave);

            ImgContainer historicalButtonBGContainer = new ImgContainer(historicalButton.getChildByName("background") as MovieClip, false);
            historicalButtonBGContainer.AddImage("WB000/WB" + m_battleNumberShortString + "/", "BattleChooseMode_Bouton02_Mode_Normal");

            TextField titleHistoricalButton = historicalButton.getChildByName("title") as TextField;
            titleHistoricalButton.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN008");

            TextField localstringHistoricalButton = historicalButton.getChildByName("difficulty") as TextField;
            localstringHistoricalButton.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN011");

            TextField descriptionHistoricalButton = historicalButton.getChildByName("description") as TextField;
            descriptionHistoricalButton.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + m_battleNumberShortString + "011");

            if (descriptionHistoricalButton.height >= 40)
                descriptionHistoricalButton.y -= 8;

            historicalButton.x = GetStage().stageWidth / 2 - trainingButton.width / 2;

            //  Full battle option

            MovieClip fullBattleButton = m_root.getChildByName("fullBattleButton") as MovieClip;
            fullBattleButton.addEventListener(MouseEvent.MOUSE_UP, this.FullBattleButtonMouseUp);
            fullBattleButton.addEventListener(MouseEvent.MOUSE_DOWN, this.FullBattleButtonMouseDown);
            fullBattleButton.addEventListener(MouseEvent.MOUSE_LEAVE, this.FullBattleButtonMouseLeave);

            ImgContainer fullBattleButtonBGContainer = new ImgContainer(fullBattleButton.getChildByName("background") as MovieClip, false);
            fullBattleButtonBGContainer.AddImage("WB000/WB" + m_battleNumberShortString + "/", "BattleChooseMode_Bouton03_Mode_Normal");

            TextField titleFullbattleButton = fullBattleButton.getChildByName("title") as TextField;
            titleFullbattleButton.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN009");

            TextField localstringFullbattleButton = fullBattleButton.getChildByName("difficulty") as TextField;
            localstringFullbattleButton.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN012");

            TextField descriptionFullbattleButton = fullBattleButton.getChildByName("description") as TextField;
            descriptionFullbattleButton.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + m_battleNumberShortString + "012");

            if (descriptionFullbattleButton.height >= 40)
                descriptionFullbattleButton.y -= 8;

            fullBattleButton.x = GetStage().stageWidth / 2 - trainingButton.width / 2;
        }

        /// <summary>
        /// Kept for string callers: "007" becomes the id "WB007" for Battle.Get, and the result
        /// goes to the Battle overload.
        /// </summary>
        [Obsolete("Use ModeChoicePanelDisplayModeChoice(Battle, bool) instead.")]
        public void DisplayModeChoice(string battleNumberShortString, bool lauchMusic = false)
        {
            DisplayModeChoice(
                Battle.Get("WB" + battleNumberShortString),
                lauchMusic);
        }

        /// <summary>
        /// Entry point that fills, shows and optionally scores the panel for the given battle.
        /// </summary>
        public void DisplayModeChoice(Battle battle, bool lauchMusic = false)
        {
            // UID 7 gives "007"; a UID of 1000 or more keeps all its digits, since "000" only sets
            // a minimum width.
            m_battleNumberShortString = battle.UID.ToString("000");
            this.init();

            HeadBarPanel headBarPanel = (HeadBarPanel)GUIManager.Instance.GetPage(UniSWFPageId.HeadBarPanel);
            // Turns on the head bar's return button and marks this panel as its current page.
            headBarPanel.activateRuturnButton(true);
            headBarPanel.setCurrentPage(UniSWFPageId.ModeChoicePanel);

            // Set before the fade starts so clicks during the fade-in are ignored; ShowComplete
            // clears it.
            m_animationIsRunning = true;
            this.ShowAnimation();

            // Music is not started here; LateUpdate starts it once the delay has passed.
            m_time = Time.time;
            playMusic = lauchMusic;

        }

        public void HideModeChoice()
        {
            m_animationIsRunning = true;
            this.HideAnimation();
        }

        /// <summary>
        /// Plays the theme once, after more than 0.15 s of display: shown at t = 10.00, it starts
        /// on the first LateUpdate past t = 10.15, and playMusic is cleared so it does not restart
        /// every frame.
        /// </summary>
        void LateUpdate()
        {
            if (m_loaded && m_root.visible && (Time.time - m_time > 0.15f) && playMusic)
            {
                GUIManager.Instance.m_ambientSound.PlayMusic("WB000/Sound/ambient/WB" + m_battleNumberShortString + "/", "theme", true);
                playMusic = false;
            }
        }

        /// <summary>
        /// Forces alpha to 0 before tweening to 1 over m_transitionTime, so every display fades in
        /// from fully transparent.
        /// </summary>
        public override void ShowAnimation()
        {
            m_root.visible = true;
            m_root.alpha = 0.0f;

            GUIManager.AddTween(m_root, new Hashtable { { "time", m_transitionTime }, { "alpha", 1 }, { "transition", "easeOutCubic" } }).OnComplete(this.ShowComplete);
        }

        /// <summary>
        /// After the fade-in, runs a garbage collection and Resources.UnloadUnusedAssets, then
        /// clears the flag so the buttons accept input again.
        /// </summary>
        public override void ShowComplete()
        {
            GC.Collect();
            Resources.UnloadUnusedAssets();

            m_animationIsRunning = false;
        }

        /// <summary>
        /// Starts the fade-out from full opacity; HideComplete runs when the tween ends.
        /// </summary>
        public override void HideAnimation()
        {
            m_root.alpha = 1.0f;

            GUIManager.AddTween(m_root, new Hashtable { { "time", m_transitionTime }, { "alpha", 0 }, { "transition", "easeOutCubic" } }).OnComplete(this.HideComplete);
        }

        /// <summary>
        /// Undoes the description shifts once hidden, then clears the flag set by HideModeChoice.
        /// </summary>
        public override void HideComplete()
        {
            base.HideComplete();
            ResetTextPosition();
            m_animationIsRunning = false;
        }

        /// <summary>
        /// Mirror of the shifts in init: it uses the same 40-unit test on the same texts, so each
        /// field raised by 8 is lowered by 8.
        /// </summary>
        private void ResetTextPosition()
        {
            TextField descriptionTrainingButton = (m_root.getChildByName("trainingButton").getChildByName("description") as TextField);
            if (descriptionTrainingButton.height >= 40)
                descriptionTrainingButton.y += 8;

            TextField descriptionHistoricalButton = (m_root.getChildByName("historicalButton").getChildByName("description") as TextField);
            if (descriptionHistoricalButton.height >= 40)
                descriptionHistoricalButton.y += 8;

            TextField descriptionFullbattleButton = (m_root.getChildByName("fullBattleButton").getChildByName("description") as TextField);
            if (descriptionFullbattleButton.height >= 40)
                descriptionFullbattleButton.y += 8;
        }

        /// <summary>
        /// Displays the battle choice panel first, then starts this panel's fade-out.
        /// </summary>
        public void BackButtonMouseUp()
        {
            Resources.UnloadUnusedAssets();
            BattleChoicePanel battleChoicePanel = (BattleChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.BattleChoicePanel);
            battleChoicePanel.DisplayBattleChoice(true);

            this.HideModeChoice();
        }

        /// <summary>
        /// Swaps in the Push image while the button is held; ignored during fades.
        /// </summary>
        private void TrainingButtonMouseDown(CEvent mouseEvent)
        {
            if (m_animationIsRunning == true)
                return;

            MovieClip trainingButton = m_root.getChildByName("trainingButton") as MovieClip;
            ImgContainer trainingButtonBGContainer = new ImgContainer(trainingButton.getChildByName("background") as MovieClip, false);
            trainingButtonBGContainer.AddImage("WB000/WB" + m_battleNumberShortString + "/", "BattleChooseMode_Bouton01_Mode_Push");
        }
        /// <summary>
        /// Restores the Normal image before hiding, so the button looks unpressed the next time the
        /// panel is shown.
        /// </summary>
        private void TrainingButtonMouseUp(CEvent mouseEvent)
        {
            if (m_animationIsRunning == true)
                return;

            GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click);

            MovieClip trainingButton = m_root.getChildByName("trainingButton") as MovieClip;
            ImgContainer trainingButtonBGContainer = new ImgContainer(trainingButton.getChildByName("background") as MovieClip, false);
			trainingButtonBGContainer.AddImage("WB000/WB" + m_battleNumberShortString + "/", "BattleChooseMode_Bouton01_Mode_Normal");

            this.HideModeChoice();
            ScenarioChoicePanel scenarioChoice = (ScenarioChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.ScenarioChoicePanel);
            // Passes the last two digits of the UID string: "007" gives "07", with the Training
            // mode and the Blue faction.
            scenarioChoice.DisplayScenarioChoice(
                m_battleNumberShortString.Substring(1, 2),
                BattleModes.Training,
                Faction.Blue
            );
        }
        /// <summary>
        /// No animation check here, so the Normal image comes back even during a fade once the
        /// pointer leaves.
        /// </summary>
        private void TrainingButtonMouseLeave(CEvent mouseEvent)
        {

            MovieClip trainingButton = m_root.getChildByName("trainingButton") as MovieClip;
            ImgContainer trainingButtonBGContainer = new ImgContainer(trainingButton.getChildByName("background") as MovieClip, false);
			trainingButtonBGContainer.AddImage("WB000/WB" + m_battleNumberShortString + "/", "BattleChooseMode_Bouton01_Mode_Normal");
        }

        /// <summary>
        /// Same Push swap as the training button, using the Bouton02 image.
        /// </summary>
        private void HistoricalButtonMouseDown(CEvent mouseEvent)
        {
            if (m_animationIsRunning == true)
                return;

            MovieClip historicalButton = m_root.getChildByName("historicalButton") as MovieClip;
            ImgContainer historicalButtonBGContainer = new ImgContainer(historicalButton.getChildByName("background") as MovieClip, false);
            historicalButtonBGContainer.AddImage("WB000/WB" + m_battleNumberShortString + "/", "BattleChooseMode_Bouton02_Mode_Push");
        }

        /// <summary>
        /// Same flow as TrainingButtonMouseUp, but opens the scenario choice in Historical mode.
        /// </summary>
        private void HistoricalButtonMouseUp(CEvent mouseEvent)
        {
            if (m_animationIsRunning == true)
                return;

            GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click);

            MovieClip historicalButton = m_root.getChildByName("historicalButton") as MovieClip;
            ImgContainer historicalButtonBGContainer = new ImgContainer(historicalButton.getChildByName("background") as MovieClip, false);
            historicalButtonBGContainer.AddImage("WB000/WB" + m_battleNumberShortString + "/", "BattleChooseMode_Bouton02_Mode_Normal");

            this.HideModeChoice();
            ScenarioChoicePanel scenarioChoice = (ScenarioChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.ScenarioChoicePanel);
            scenarioChoice.DisplayScenarioChoice(
                m_battleNumberShortString.Substring(1, 2),
                BattleModes.Historical,
                Faction.Blue
            );
        }

        /// <summary>
        /// Restores the Bouton02 Normal image when the pointer leaves.
        /// </summary>
        private void HistoricalButtonMouseLeave(CEvent mouseEvent)
        {

            MovieClip historicalButton = m_root.getChildByName("historicalButton") as MovieClip;
            ImgContainer historicalButtonBGContainer = new ImgContainer(historicalButton.getChildByName("background") as MovieClip, false);
            historicalButtonBGContainer.AddImage("WB000/WB" + m_battleNumberShortString + "/", "BattleChooseMode_Bouton02_Mode_Normal");
        }

        /// <summary>
        /// Same Push swap, using the Bouton03 image.
        /// </summary>
        private void FullBattleButtonMouseDown(CEvent mouseEvent)
        {
            if (m_animationIsRunning == true)
                return;

            MovieClip fullBattleButton = m_root.getChildByName("fullBattleButton") as MovieClip;
            ImgContainer fullBattleButtonBGContainer = new ImgContainer(fullBattleButton.getChildByName("background") as MovieClip, false);
            fullBattleButtonBGContainer.AddImage("WB000/WB" + m_battleNumberShortString + "/", "BattleChooseMode_Bouton03_Mode_Push");
        }
        /// <summary>
        /// Same flow as the other release handlers, but with the FullBattle mode.
        /// </summary>
        private void FullBattleButtonMouseUp(CEvent mouseEvent)
        {
            if (m_animationIsRunning == true)
                return;

            GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click);

            MovieClip fullBattleButton = m_root.getChildByName("fullBattleButton") as MovieClip;
            ImgContainer fullBattleButtonBGContainer = new ImgContainer(fullBattleButton.getChildByName("background") as MovieClip, false);
            fullBattleButtonBGContainer.AddImage("WB000/WB" + m_battleNumberShortString + "/", "BattleChooseMode_Bouton03_Mode_Normal");

            this.HideModeChoice();

            ScenarioChoicePanel scenarioChoice = (ScenarioChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.ScenarioChoicePanel);
            scenarioChoice.DisplayScenarioChoice(
                m_battleNumberShortString.Substring(1, 2),
                BattleModes.FullBattle,
                Faction.Blue
            );
        }

        /// <summary>
        /// Restores the Bouton03 Normal image when the pointer leaves.
        /// </summary>
        private void FullBattleButtonMouseLeave(CEvent mouseEvent)
        {
            MovieClip fullBattleButton = m_root.getChildByName("fullBattleButton") as MovieClip;
            ImgContainer fullBattleButtonBGContainer = new ImgContainer(fullBattleButton.getChildByName("background") as MovieClip, false);
            fullBattleButtonBGContainer.AddImage("WB000/WB" + m_battleNumberShortString + "/", "BattleChooseMode_Bouton03_Mode_Normal");
        }

        /// <summary>
        /// Resets all three backgrounds to Normal by calling the leave handlers with null, which
        /// they accept because they never read the event argument.
        /// </summary>
        public override void StageUp()
        {
            this.FullBattleButtonMouseLeave(null);
            this.HistoricalButtonMouseLeave(null);
            this.TrainingButtonMouseLeave(null);
        }
    }
