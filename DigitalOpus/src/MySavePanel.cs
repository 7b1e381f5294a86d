/*
 * Shows one local save as a card in the load list and handles load, delete and rename for it.
 * Initialize must run before any other call: it stores the owning load panel, the card's position
 * and the save path, reads the save file as XML to fill the date, turn, battle, mode, title and
 * faction images, and wires the buttons. Renaming swaps the edit button for a text input and a
 * confirm button until a non-empty name is confirmed. Mouse up and down on the whole card go to
 * the owning panel, and StageUp and Update are called from outside.
 */
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GameRules;
using UnityEngine;

public class MySavePanel : WBMovieClip
{
    private PortalLoadPanel m_myLoadPanelRef;
    /// <summary>
    /// Index of this card, passed back to the load panel on mouse up.
    /// </summary>
    private int m_position;
    /// <summary>
    /// Full path of the save file, used by load, delete and rename, and rebuilt after a rename so
    /// later actions reach the renamed file.
    /// </summary>
    private string m_saveFilename;

    private TwoStateButton m_loadButton;
    private TwoStateButton m_deleteButton;
    private TwoStateButton m_confirmModificationButton;
    private MovieClip m_editButton;
    private TextField m_saveName;
    /// <summary>
    /// Text input used only while renaming. It stays hidden until the edit button is clicked.
    /// </summary>
    private LoginPageTextInput m_renameSave;


    public MySavePanel()
    {

    }

    public void Initialize(PortalLoadPanel myLoadPanelRef, int position, string saveFilename)
    {
        m_myLoadPanelRef = myLoadPanelRef;
        m_position = position;
        m_saveFilename = saveFilename;

        MovieClip spacingMovieClip = m_movieClip.getChildByName("spacingBox") as MovieClip;
        // The spacing box is made fully transparent.
        spacingMovieClip.alpha = 0;

        // Infos liées à la sauvegarde
        m_saveName = m_movieClip.getChildByName("saveName") as TextField;
        // The shown name is the file name without folder or extension, in upper case. For example,
        // a path ending in "save1" plus the extension shows "SAVE1".
        m_saveName.text = Path.GetFileNameWithoutExtension(m_saveFilename).ToUpper();

        // Initialisation du textInput de renommage de la sauvegarde
        MovieClip editSaveMovieClip = m_movieClip.getChildByName("rename") as MovieClip;
        // The rename input starts from the shown name.
        m_renameSave = new LoginPageTextInput(m_movieClip, editSaveMovieClip, UnityEngine.TouchScreenKeyboardType.Default, m_saveName.text, false, false, false, false);
        m_renameSave.GetRoot().visible = false;
        // Every change to the rename text goes through RenameSaveChanged, which upper-cases it.
        m_renameSave.GetTextField().addEventListener(CEvent.CHANGED, RenameSaveChanged);

        // Boutons sauvegarde / suppression / édition
        m_loadButton = new GenericColoredTwoStateButton(m_movieClip.getChildByName("loadButton") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Load_Icon", LoadMouseClick, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000TRASYS028").ToUpper(), "_medium");
        m_deleteButton = new GenericColoredTwoStateButton(m_movieClip.getChildByName("deleteButton") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Delete_Icon", DeleteMouseClick, PortalHelper.Instance.CancelColor, null, "_square");
        m_confirmModificationButton = new GenericColoredTwoStateButton(m_movieClip.getChildByName("modifButton") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Validate_Icon", ModifButtonClick, PortalHelper.Instance.ValidateColor, null, "_square");
        // The confirm button appears only while renaming.
        m_confirmModificationButton.Root.visible = false;
        m_editButton = m_movieClip.getChildByName("editButton") as MovieClip;
        ImgContainer editImg = new ImgContainer(m_editButton, false);
        editImg.AddImage("WBHBA/generic_buttons_icons/", "White_Modification_Icon", true);
        m_editButton.addEventListener(MouseEvent.CLICK, EditMouseClick);
        m_editButton.visible = true;
        
        // These listeners cover the whole card, so a press anywhere on it reaches the owning
        // panel.
        m_movieClip.addEventListener(MouseEvent.MOUSE_UP, SavePanelMouseUp);
        m_movieClip.addEventListener(MouseEvent.MOUSE_DOWN, SavePanelMouseDown);

        // Recherche des données de la sauvegarde du joueur
        XmlSerializer serializer = new XmlSerializer(typeof(ScenarioDataXML));
        // The reader stays open until the turn text is set further down.
        TextReader reader = new StreamReader(saveFilename);
        ScenarioDataXML scenarioDataXML = (ScenarioDataXML)serializer.Deserialize(reader);
        // This id is sliced below. Its first five characters choose the image folder and the
        // parameter keys, characters 2 to 4 choose the battle strings, and the tail from index 3
        // or 5 chooses the title and mode. It must hold at least five characters, or Substring
        // throws.
        string str = scenarioDataXML.ExcelId;
        ScenarioConstants.Faction faction = scenarioDataXML.PlayerFaction;

        // Date (format: "DD/MM/YYYY HH:MIN ...")
        string month = LocalstringManager.Instance.GetLocalstring("WB000TRASET016");
        // Template placeholders get zero-padded values, so day 5 of month 3 gives "05" and "03".
        // The year goes in unpadded.
        month = month.Replace("MM", scenarioDataXML.Month.ToString("D2"));
        month = month.Replace("JJ", scenarioDataXML.Day.ToString("D2"));
        month = month.Replace("AAAA", scenarioDataXML.Year.ToString());
        string time = LocalstringManager.Instance.GetLocalstring("WB000TRASET015");
        // Minutes are zero-padded, so minute 7 shows "07".
        time = time.Replace("MM", scenarioDataXML.Minute.ToString("D2"));

        // Heure : dépend du format de la langue choisie
        if (LocalstringManager.Instance.CurrentLanguage == LocalstringManager.SupportedLanguage.FR)
        {
            // Format en français : HH:MM
            time = time.Replace("HH", scenarioDataXML.Hour.ToString());
        }
        else
        {
            // Outside French, the 24-hour value is shown in 12-hour form: hour 0 shows 12 AM, 9
            // shows 9 AM, 12 shows 12 PM and 15 shows 3 PM. The French branch puts in the hour
            // unpadded, with no AM/PM.
            if (scenarioDataXML.Hour < 12)
            {
                time = time.Replace("HH", (scenarioDataXML.Hour == 0 ? 12 : scenarioDataXML.Hour).ToString()).Replace("AMPM", " AM");
            }
            else
            {
                time = time.Replace("HH", (scenarioDataXML.Hour == 12 ? 12 : scenarioDataXML.Hour - 12).ToString()).Replace("AMPM", " PM");
            }
        }
        (m_movieClip.getChildByName("saveDate") as TextField).text = month + " " + LocalstringManager.Instance.GetLocalstring("WB000TRASYS030") + time;

        // Données liés aux scénarios
        (m_movieClip.getChildByName("turn") as TextField).text = scenarioDataXML.CurrentAndEndTurns;
        // Closed only after every field read from the save has been used.
        reader.Close();

        // Image de fond de la carte représentant une sauvegarde
        ImgContainer bg = new ImgContainer(m_movieClip.getChildByName("background") as MovieClip, false);
        // The background image comes from a folder named by the first five characters of the id.
        bg.AddImage("WB000/" + str.Substring(0, 5) + "/", "Portal_Load_Save_Panel", true);

        // Texte relatif à la bataille, type de scénario, titre et sous-titre
        (m_movieClip.getChildByName("battle") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRABAN" + str.Substring(2, 3)) + " " + LocalstringManager.Instance.GetLocalstring("WB000TRABAY" + str.Substring(2, 3));
        // The scenario type is found by searching for the id's tail from index 5 inside four
        // parameter strings, keyed by the id's first five characters, tried in order. The first
        // match wins. Two keys share the same label, and a fixed English text is used when none
        // match.
        if (PortalHelper.Instance.ParametersData.GetParameterString(str.Substring(0, 5) + "PORINF007", 0).Contains(str.Substring(5)))
        {
            (m_movieClip.getChildByName("mode") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRASCT002");
        }
        else if (PortalHelper.Instance.ParametersData.GetParameterString(str.Substring(0, 5) + "PORINF008", 0).Contains(str.Substring(5)) ||
            PortalHelper.Instance.ParametersData.GetParameterString(str.Substring(0, 5) + "PORINF009", 0).Contains(str.Substring(5)))
        {
            (m_movieClip.getChildByName("mode") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRASCT001");
        }
        else if (PortalHelper.Instance.ParametersData.GetParameterString(str.Substring(0, 5) + "PORINF010", 0).Contains(str.Substring(5)))
        {
            (m_movieClip.getChildByName("mode") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRASCT003");
        }
        else
        {
            (m_movieClip.getChildByName("mode") as TextField).text = "No scenario type";
        }

        (m_movieClip.getChildByName("title") as TextField).text = LocalstringManager.Instance.GetLocalstring("WBCOMB" + str.Substring(3) + "001").ToUpper();
        (m_movieClip.getChildByName("subtitle") as TextField).text = LocalstringManager.Instance.GetLocalstring("WBCOMB" + str.Substring(3) + "002");
        (m_movieClip.getChildByName("turnTitle") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRASYS029").ToUpper();
        (m_movieClip.getChildByName("versusText") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL014");
        (m_movieClip.getChildByName("saveText") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRASYS031") + " :";

        // Rappel visuelle de l'armée choisie par le joueur
        if (faction == ScenarioConstants.Faction.Blue)
        {
            // Blue faction gets the selected blue icon next to the plain red one.
            ImgContainer blue = new ImgContainer(m_movieClip.getChildByName("blue") as MovieClip, false);
            blue.AddImage("WB000/" + (str.Substring(0, 5)) + "/", "Option_Load_Icon_Blue_Select", true);
            ImgContainer red = new ImgContainer(m_movieClip.getChildByName("red") as MovieClip, false);
            red.AddImage("WB000/" + (str.Substring(0, 5)) + "/", "Option_Load_Icon_Red", true);
        }
        else
        {
            // Any other faction gets the plain blue icon and the selected red one.
            ImgContainer blue = new ImgContainer(m_movieClip.getChildByName("blue") as MovieClip, false);
            blue.AddImage("WB000/" + (str.Substring(0, 5)) + "/", "Option_Load_Icon_Blue", true);
            ImgContainer red = new ImgContainer(m_movieClip.getChildByName("red") as MovieClip, false);
            red.AddImage("WB000/" + (str.Substring(0, 5)) + "/", "Option_Load_Icon_Red_Select", true);
        }
    }

    /// <summary>
    /// Keeps the rename text in upper case after each change, matching the upper-case shown name.
    /// </summary>
    private void RenameSaveChanged(CEvent keyboardEvent)
    {
        m_renameSave.SetTextFieldText(m_renameSave.GetTextFieldText().ToUpper());
    }

    /// <summary>
    /// Closes any open rename controls, then asks SaveManager to load the file at the current path.
    /// </summary>
    private void LoadMouseClick(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Validate, 0f);
        m_renameSave.GetRoot().visible = false;
        m_confirmModificationButton.Root.visible = false;
        SaveManager.Instance.LoadLocalGame(m_saveFilename);
    }

    /// <summary>
    /// Only opens a confirmation pop-up. The file is deleted later in ConfirmDeleteClick, which the
    /// pop-up calls back.
    /// </summary>
    private void DeleteMouseClick(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000TRASYS033"), LocalstringManager.Instance.GetLocalstring("WB000TRASYS032"), false, false, true, ConfirmDeleteClick);
    }

    /// <summary>
    /// Enters rename mode: copies the shown name into the input, shows the input and the confirm
    /// button, and hides the edit button.
    /// </summary>
    private void EditMouseClick(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        m_renameSave.SetTextFieldText(m_saveName.text);
        m_renameSave.GetRoot().visible = true;
        m_confirmModificationButton.Root.visible = true;
        m_editButton.visible = false;
    }

    private void ModifButtonClick(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        TextField renameSaveTextField = m_renameSave.GetTextField();
        // An empty name is ignored and rename mode stays open.
        if (renameSaveTextField.text != String.Empty)
        {
            m_saveName.text = renameSaveTextField.text;
            m_renameSave.GetRoot().visible = false;
            m_confirmModificationButton.Root.visible = false;
            m_editButton.visible = true;
            // RenameSave must get the old path before m_saveFilename is overwritten on the next
            // line. The new path is the single-player save folder, then the lower-cased name, then
            // the save extension. For example, "CAMPAIGN" becomes the folder plus "campaign" plus
            // the extension.
            SaveManager.Instance.RenameSave(m_saveName.text.ToLower(), m_saveFilename);
            m_saveFilename = FileManager.Instance.GetSingleplayerSavePath() + (renameSaveTextField.text.ToLower()) + FilePathing.SaveExt;
        }
    }

    private void ConfirmDeleteClick(CEvent mouseEvent)
    {
        // After deleting, the load panel is shown again so the list matches the files, then the
        // pop-up is closed.
        SaveManager.Instance.DeleteSave(m_saveFilename);
        ((GUIManager.Instance.GetPage(UniSWFPageId.PortalLoadPanel)) as PortalLoadPanel).DisplayLoadPanel();
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();
    }

    private void SavePanelMouseUp(CEvent mouseEvent)
    {
        // Sends this card's position so the owning panel knows which card was released.
        m_myLoadPanelRef.SavePanelMouseUp(m_position);
    }

    private void SavePanelMouseDown(CEvent mouseEvent)
    {
        // Only the press is sent on. The panel receives no position for it.
        m_myLoadPanelRef.ButtonMouseDown();
    }

    /// <summary>
    /// Passes a stage-level release to the three colored buttons. The edit button is a plain clip
    /// and gets no call.
    /// </summary>
    public void StageUp()
    {
        m_loadButton.StageUp();
        m_deleteButton.StageUp();
        m_confirmModificationButton.StageUp();
    }

    /// <summary>
    /// Declared with new, so it runs only when called through a MySavePanel reference. It updates
    /// the rename input, which exists only after Initialize.
    /// </summary>
    public new void Update()
    {
        if (m_renameSave != null)
        {
            m_renameSave.Update();
        }
    }
}
