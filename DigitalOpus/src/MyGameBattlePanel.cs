/*
 * Fills one entry in a list of the player's multiplayer games from a server game record, and
 * routes its buttons and incoming server events back to the owning games panel. Initialize must
 * run first: it stores the parent panel, the slot index and the game record, reads campaign and
 * mission codes from the scenario id, works out the player's faction, and fills the titles, turn
 * counter, opponent and faction icons. It also picks between the active play button and a locked
 * one, and subscribes to opponent-surrender responses. The click handlers read that stored record
 * to abandon, play or open results. Unload undoes the listeners and the subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.events;
using pumpkin.display;
using pumpkin.text;
using WBClient;
using GameRules;
using ExitGames.Client.Photon;

public class MyGameBattlePanel : WBMovieClip
{

    /// <summary>
    /// Parent list panel; it receives every press and release, and it is nulled in Unload, so no
    /// handler that uses it may run afterwards.
    /// </summary>
    private PortalMulti_MyGamePanel m_myGamePanelRef;
    /// <summary>
    /// Index of this entry in the parent list, passed back on panel release so the parent knows
    /// which entry was picked.
    /// </summary>
    private int m_position;
    private WBShared.WBGameInfo m_gameInfoRef;
    private ScenarioConstants.Faction m_playerFaction;
    /// <summary>
    /// Two characters taken from the scenario id, used to build the combat string keys for the
    /// title and subtitle.
    /// </summary>
    private string m_shortBattleCode;
    /// <summary>
    /// Wraps the play clip so its colored states and release callback are handled, and so StageUp
    /// can be forwarded to it.
    /// </summary>
    private TwoStateButton m_playButton;

    #region LOAD / UNLOAD

    public MyGameBattlePanel() : base()
    {

    }

    public void Initialize(PortalMulti_MyGamePanel myGamePanelRef, int position, WBShared.WBGameInfo gameInfo)
    {
        this.m_myGamePanelRef = myGamePanelRef;
        m_position = position;
        m_gameInfoRef = gameInfo;

        //INIT PIVOT
        MovieClip pivot = m_movieClip.getChildByName<MovieClip>("spacingBox");
        // The spacing box only sets the layout size, so it is made invisible.
        pivot.alpha = 0f;

        //BUTTON
        MovieClip buttonMClp = m_movieClip.getChildByName<MovieClip>("playButton");
        // Mouse-down is listened for directly on the clip, while the release goes through the
        // two-state button's PlayButtonMouseUp callback.
        buttonMClp.addEventListener(MouseEvent.MOUSE_DOWN, PlayButtonMouseDown);
        m_playButton = new GenericColoredTwoStateButton(buttonMClp, "WBHBA/generic_buttons_icons/", "White_Play_Icon", PlayButtonMouseUp, PortalHelper.Instance.ValidateColor, null, "_square");
        //BATTLE
        m_movieClip.addEventListener(MouseEvent.MOUSE_UP, BattlePanelMouseUp);
        m_movieClip.addEventListener(MouseEvent.MOUSE_DOWN, BattlePanelMouseDown);

        TextField turnTitleTxt = m_movieClip.getChildByName<TextField>("turnTitle");
        turnTitleTxt.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL023").ToUpper();

        //GAME INFO
        string campaignId = m_gameInfoRef.ScenarioId.Substring(0, 5);
        m_shortBattleCode = campaignId.Substring(3, 2);

        string shortMissionCode = m_gameInfoRef.ScenarioId.Substring(5, 3);

        // If the current profile is player one, it takes player one's camp directly; otherwise
        // PortalHelper.PlayerCamp derives the faction from player one's camp.
        if (m_gameInfoRef.EmailPlayerOne == WBProfileManager.Instance.CurrentProfile.Email)
        {
            m_playerFaction = (ScenarioConstants.Faction) m_gameInfoRef.IdCampPlayerOne;
        }
        else
        {
            m_playerFaction = PortalHelper.Instance.PlayerCamp((ScenarioConstants.Faction)m_gameInfoRef.IdCampPlayerOne);
        }

        //BG
        string[] bm; 
        // Only entries 1 and 2 of this array are read below, as the key suffixes for the title and
        // subtitle.
        if (m_playerFaction == ScenarioConstants.Faction.Blue)
        {
            bm = new string[5] {"Allie", "001", "002", "008", "003"};
        }
        else
        {
            bm = new string[5] { "Axe", "004", "005", "009", "006" };
        }

        ImgContainer bgLoader =
            new ImgContainer(m_movieClip.getChildByName<MovieClip>("background"),false);
        bgLoader.AddImage("WB000/" + campaignId + "/multi/", "Multi_MesParties", true);

        //TITLES
        TextField txt = m_movieClip.getChildByName<TextField>("battle");
        // For the campaign "ABCDE", this reads the key built from "CDE".
        txt.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + campaignId.Substring(2, 3) + "001").ToUpper();
        txt = m_movieClip.getChildByName<TextField>("title");
        txt.text = LocalstringManager.Instance.GetLocalstring("WBCOMB" + m_shortBattleCode + shortMissionCode + bm[1]).ToUpper();
        txt = m_movieClip.getChildByName<TextField>("subtitle");
        txt.text = LocalstringManager.Instance.GetLocalstring("WBCOMB" + m_shortBattleCode + shortMissionCode + bm[2]);
        txt = m_movieClip.getChildByName<TextField>("mode");
        txt.text = PortalHelper.Instance.Mode(shortMissionCode, campaignId);
        txt.alpha = 0.75f;

        //TURN
        txt = m_movieClip.getChildByName<TextField>("turn");
        int displayCurrTurn = m_gameInfoRef.CurrentTurn;
        int displayEndingTurn = m_gameInfoRef.EndingTurn;
        // The turn shown is capped at the ending turn: current 12 with ending 10 displays "10 /
        // 10".
        if (displayCurrTurn > displayEndingTurn)
        {
            displayCurrTurn = displayEndingTurn;
        }
        txt.text = displayCurrTurn.ToString() + " / " + displayEndingTurn.ToString();

        //OPPONENT
        txt = m_movieClip.getChildByName<TextField>("opponentName");
        txt.text = string.Empty;
        // A null or empty opponent name leaves the field blank.
        if ((m_gameInfoRef.OpponentName != null) && (m_gameInfoRef.OpponentName.Length > 0))
        {
            txt.text = m_gameInfoRef.OpponentName;
        }
        txt = m_movieClip.getChildByName<TextField>("opponentGrade");
        txt.text = string.Empty;
        // A grade of 0 or below leaves the field blank. Otherwise the grade is zero-padded to
        // three digits, so grade 7 becomes "007" in the key.
        if ((m_gameInfoRef.OpponentGrade > 0))
        {
            string opponentGradeText = LocalstringManager.Instance.GetLocalstring("WB000TRAGRA" + m_gameInfoRef.OpponentGrade.ToString("D3"));
            txt.text = opponentGradeText;
        }

        //VERSUS TEXT
        txt = m_movieClip.getChildByName<TextField>("versusText");
        txt.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL014");

        MovieClip iconCamp1 = m_movieClip.getChildByName<MovieClip>("iconCamp1");
        MovieClip iconCamp2 = m_movieClip.getChildByName<MovieClip>("iconCamp2");

        //SIDE ICONS
        ImgContainer imgLoader = new ImgContainer(iconCamp1.getChildByName<MovieClip>("icon"), false);
        imgLoader.AddImage("WB000/" + campaignId + "/multi/", "Multi_Ecusson_Allie", true);

        imgLoader = new ImgContainer(iconCamp2.getChildByName<MovieClip>("icon"), false);
        imgLoader.AddImage("WB000/" + campaignId + "/multi/", "Multi_Ecusson_Axe", true);

        if (m_playerFaction == ScenarioConstants.Faction.Blue)
        {
            imgLoader = new ImgContainer(iconCamp1.getChildByName<MovieClip>("highLight"), false);
            imgLoader.AddImage("WB000/WB000/multi/", "Multi_EcussonSelected", true);
            imgLoader = new ImgContainer(iconCamp2.getChildByName<MovieClip>("highLight"), false);
        }
        else
        {
            imgLoader = new ImgContainer(iconCamp2.getChildByName<MovieClip>("highLight"), false);
            imgLoader.AddImage("WB000/WB000/multi/", "Multi_EcussonSelected", true);
            imgLoader = new ImgContainer(iconCamp1.getChildByName<MovieClip>("highLight"), false);

        }

        //BUTTONS
        //ABANDON BUTTON
        MovieClip buttonDelete = m_movieClip.getChildByName<MovieClip>("abandonButton");
        imgLoader = new ImgContainer(buttonDelete, false);
        imgLoader.AddImage("WBHBA/generic_buttons_icons/", "White_Delete_Icon", true);
        // Abandon reacts to a full click and does not go through a two-state button.
        buttonDelete.addEventListener(MouseEvent.CLICK, AbandonButtonOnClick);

        //PLAY LOCKED BUTTON & PLAYER TURN TEXT
        MovieClip playLockedBtn = m_movieClip.getChildByName<MovieClip>("playLocked");
        TextField playerTurn = m_movieClip.getChildByName<TextField>("playerTurn");
        Debug.Log("GameStates " + m_gameInfoRef.GameStates);
        // The play button is locked when seats are unfilled or the server says the player cannot
        // act, unless the game is finished. A finished game always shows the active play button,
        // so its results can be opened.
        if ((m_gameInfoRef.PlayersConnected < m_gameInfoRef.PlayerMax || !m_gameInfoRef.CanPlay) && m_gameInfoRef.GameStates != (int)ScenarioConstants.GameStates.Finished)
        {
            buttonMClp.visible = false;
            playLockedBtn.visible = true;
            ImgContainer imgLoaderPlay = new ImgContainer(playLockedBtn, false);
            imgLoaderPlay.AddImage("WB000/WB000/multi/", "BoutonAttendez",true);

            // Unfilled seats take priority for the message, then the Waiting state, then any other
            // reason the player cannot act.
            if (m_gameInfoRef.PlayersConnected < m_gameInfoRef.PlayerMax)
            {
                playerTurn.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL020");
            }
            else if (m_gameInfoRef.GameStates == (int)ScenarioConstants.GameStates.Waiting)
            {
                playerTurn.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL027");
            }
            else
            {
                playerTurn.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL021");
            }
        }
        else
        {
            playLockedBtn.visible = false;
            buttonMClp.visible = true;
            // When the game is Waiting and the turn counter has passed the ending turn, a
            // different message is shown from the Finished one or the default playable one.
            if ((m_gameInfoRef.GameStates == (int)ScenarioConstants.GameStates.Waiting) && (m_gameInfoRef.CurrentTurn > m_gameInfoRef.EndingTurn))
            {
                playerTurn.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL026");
            }
            else if (m_gameInfoRef.GameStates == (int)ScenarioConstants.GameStates.Finished)
            {
                playerTurn.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN090");
            }
            else
            {
                playerTurn.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL022");
            }

        }
        // Every entry subscribes to the same opponent-surrendered response on GetScenarioData, so
        // OnSurrenderedOpponent has to filter by game id.
        WBClientListener.Instance.SubscribeToPhotonClient(OnSurrenderedOpponent,
                                                            WBShared.OperationCode.GetScenarioData,
                                                            WBShared.ReturnCode.OpponentSurrendered);
    }

    /// <summary>
    /// Removes the mouse listeners added on the play clip and the panel in Initialize, releases the
    /// parent reference, unloads the clip and drops the surrender subscription.
    /// </summary>
    public void Unload()
    {
        //BUTTON
        MovieClip buttonMClp = m_movieClip.getChildByName<MovieClip>("playButton");
        buttonMClp.removeEventListener(MouseEvent.MOUSE_DOWN, PlayButtonMouseDown);
        //BATTLE
        m_movieClip.removeEventListener(MouseEvent.MOUSE_UP, BattlePanelMouseUp);
        m_movieClip.removeEventListener(MouseEvent.MOUSE_DOWN, BattlePanelMouseDown);

        m_myGamePanelRef = null;
        m_movieClip.Unload();

        WBClientListener.Instance.UnSubscribeToPhotonClient(OnSurrenderedOpponent);
    }

    #endregion

    #region ABANDON
    /// <summary>
    /// Created, Starting and Playing games open a confirm/cancel pop-up wired to ConfirmAbandon and
    /// CancelAbandon. Finished and Waiting games show an error message instead. Any other state
    /// value does nothing.
    /// </summary>
    private void AbandonButtonOnClick(CEvent mouseEvent)
    {
        switch (m_gameInfoRef.GameStates)
        {
            case (int)ScenarioConstants.GameStates.Finished:
                {
                    GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel)
                        .DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000PORMUL028"), false, null);
                    break;
                }
            case (int)ScenarioConstants.GameStates.Created:
                {
                    GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel)
                        .DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000PORMUL029"), LocalstringManager.Instance.GetLocalstring("WB000PORMUL031"), false, true, true, ConfirmAbandon, CancelAbandon);
                    break;
                }
            case (int)ScenarioConstants.GameStates.Starting:
                {
                    GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel)
                        .DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000PORMUL029"), LocalstringManager.Instance.GetLocalstring("WB000PORMUL031"), false, true, true, ConfirmAbandon, CancelAbandon);
                    break;
                }
            case (int)ScenarioConstants.GameStates.Playing:
                {
                    GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel)
                        .DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000PORMUL029"), LocalstringManager.Instance.GetLocalstring("WB000PORMUL031"), false, true, true, ConfirmAbandon, CancelAbandon);
                    break;
                }
            case (int)ScenarioConstants.GameStates.Waiting:
                {
                    GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel)
                        .DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000PORMUL030"), false, null);
                    break;
                }
        }
    }

    private void CancelAbandon(CEvent mouseEvent)
    {
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();
    }

    /// <summary>
    /// After asking the server to abandon the game, it clears the parent list and requests the
    /// games list again, so the list is rebuilt without this entry.
    /// </summary>
    private void ConfirmAbandon(CEvent mouseEvent)
    {
        WBClientListener.Instance.AbandonGame(m_gameInfoRef.IdGameOnServer);

        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();
        m_myGamePanelRef.ClearMyGameList();
        WBClientListener.Instance.ShowMyGames();
    }
    #endregion

    #region INTERACT


    private void PlayButtonMouseDown(CEvent mouseEvent)
    {
        m_myGamePanelRef.ButtonMouseDown();
    }

    /// <summary>
    /// A finished game requests its scenario data from the server instead of entering play. Any
    /// other state hands the record to the parent to start playing.
    /// </summary>
    private void PlayButtonMouseUp(CEvent mouseEvent)
    {
        if (m_gameInfoRef.GameStates == (int)ScenarioConstants.GameStates.Finished)
        {
            //SCENARIO END GAME
            WBClientListener.Instance.AskScenarioData(m_gameInfoRef.IdGameOnServer);
        }
        else
        {
            m_myGamePanelRef.PlayButtonMouseUp(m_gameInfoRef);
        }
    }

    /// <summary>
    /// The id is compared with this entry's server game id, so responses meant for other entries in
    /// the list are ignored.
    /// </summary>
    private void OnSurrenderedOpponent(OperationResponse op)
    {
        int gameId = (int)op.Parameters[(byte)WBShared.OperationParametersCode.MultiplayerGameId];
        if (gameId == m_gameInfoRef.IdGameOnServer)
        {

            ScenarioData sd = (ScenarioData)op.Parameters[(byte)WBShared.OperationParametersCode.ScenarioData];
            // Display score
            ScenarioLogic mockSl = new ScenarioLogic();
            mockSl.ScenarioDatas = sd;
            // This is a copy of the profile's score list, looked up by the scenario id plus the
            // player's faction key.
            Dictionary<string, ScenarioVictory> userScoreList = new Dictionary<string, ScenarioVictory>(WBProfileManager.Instance.CurrentProfile.ScoreList);

            ScenarioVictory bestScore = null;
            float displayScore = 0;
            float localScore = mockSl.GetPlayerScore();
            // When a best score exists, the displayed value is the earned XP plus the victory-type
            // XP, plus a multiplayer bonus only if the game is flagged as multiplayer. With no
            // best score, the raw local score is shown.
            if (userScoreList.TryGetValue(mockSl.ScenarioDatas.ExcelId + ScenarioLogic.GetFactionKey(mockSl.ScenarioDatas.PlayerFaction), out bestScore))
            {
                float xpEarned = GameHelper.GetXpEarned(bestScore, localScore);
                float xpFromVictory = GameHelper.GetXpFromVictoryType(bestScore.VictoryType, xpEarned);

                float xpBonusFromMultiplayer = 0;
                if (PersistantSceneObjectHandler.Instance.MultiplayerGame)
                {
                    xpBonusFromMultiplayer = GameHelper.GetXpFromMultiplayer(xpEarned, WBProfileManager.Instance.CurrentProfile.Grade, PersistantSceneObjectHandler.Instance.MultiOpponentGrade);
                }

                displayScore = xpEarned + xpFromVictory + xpBonusFromMultiplayer;
            }
            else
            {
                displayScore = localScore;
            }
            // The game is closed on the server before the result pop-up appears. The pop-up's
            // confirm button removes this entry through OnConfirmEndGame.
            WBClientListener.Instance.CloseGame(m_gameInfoRef.IdGameOnServer);
            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000PORGEN088") + displayScore, LocalstringManager.Instance.GetLocalstring("WB000PORGEN089"), false, true, false, OnConfirmEndGame, null);
        }
    }
    private void OnConfirmEndGame(CEvent callback)
    {
        m_myGamePanelRef.RemoveGameBattlePanel(m_gameInfoRef);
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();
    }

    private void BattlePanelMouseUp(CEvent mouseEvent)
    {
        // Release on the panel body reports this entry's position, not the game record.
        m_myGamePanelRef.BattlePanelMouseUp(m_position);
    }

    private void BattlePanelMouseDown(CEvent mouseEvent)
    {
        m_myGamePanelRef.ButtonMouseDown();
    }

    #endregion

    /// <summary>
    /// Passes the stage-up event on to the play button so it can reset its pressed state.
    /// </summary>
    public void StageUp()
    {
        m_playButton.StageUp();
    }
}
