using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drop-down list whose choices live in clips named choice1..choiceN under "cadreList"; each label
/// maps to its index.
/// </summary>
public class RadioList
{
    #region ATTRIBUTES
    protected MovieClip m_root;
    public ImgContainer m_image;
    private MovieClip m_cadreList;
    private TextField m_lastChoice;
    private bool m_isOpen;
    private int m_nbrEntries;
    private EventDispatcher.EventCallback m_listenerFunc;
    //List of entries per area
    private Dictionary<string, int> m_ChoiceElemList = new Dictionary<string, int>();
    private RadioList[] m_linkedRadioList;
    public int CurrentChoiceId { get; set; }
    #endregion ATTRIBUTES


    #region CONSTRUCTORS
    public RadioList(MovieClip root, EventDispatcher.EventCallback listenerFunc, params string[] stringsContent)
    {
        m_root = root;
        m_nbrEntries = stringsContent.Length;
        m_cadreList = m_root.getChildByName("cadreList") as MovieClip;
        m_listenerFunc = listenerFunc;

        // Only logs a warning; lists of one or two entries still work.
        if (stringsContent.Length <= 2)
        {
            Debug.LogWarning("[RadioList] " + m_nbrEntries + " elems. Should be more than 2.");
        }
        SetTexts(stringsContent);

        root.gotoAndStop(1);

        root.addEventListener(MouseEvent.MOUSE_UP, DoMouseUp);
        root.addEventListener(MouseEvent.MOUSE_DOWN, DoMouseDown);
        (root.getChildByName("clickZone")).addEventListener(MouseEvent.CLICK, MouseClick);

        m_lastChoice = root.getChildByName("lastChoice") as TextField;
        m_lastChoice.text = String.Empty;
    }
    #endregion CONSTRUCTORS

    #region METHODS
    /// <summary>
    /// Permettre à chaque choix du menu déroulant d'avoir son label propre
    /// Le premier label affichait n'utilisant pas cette fonction est l'élément clé de la liste
    /// </summary>
    private void RefreshText()
    {
        // Does nothing until a choice has been made; choice1 then shows the current choice and the
        // remaining labels follow from choice2.
        if (m_lastChoice.text == String.Empty)
            return;
        TextField tf1 = (m_cadreList.getChildByName("choice1").getChildByName("choiceText")) as TextField;
        tf1.text = m_lastChoice.text;

        int k = 2;
        foreach (string str in m_ChoiceElemList.Keys)
        {
            // Every label other than the current choice is written to the next slot.
            if (str != tf1.text)
            {
                TextField et2 = (m_cadreList.getChildByName("choice" + k).getChildByName("choiceText")) as TextField;
                et2.text = str;
                k++;
            }
        }
    }

    /// <summary>
    /// Modification des choix du champ, peut-être utilisé à chaque ouverture du champ
    /// </summary>
    /// <param name="stringsContent">Tableau de 'string' remplaçant les choix préétablies</param>
    private void SetTexts(params string[] stringsContent)
    {
        // Nettoyage de la liste des choix existants
        m_ChoiceElemList.Clear();

        // We assume there are more than one entry
        for (int i = 0; i < m_nbrEntries; i++)
        {
            // The clip must contain at least as many choiceN children as there are strings.
            // Duplicate strings throw on Add because labels are dictionary keys.
            MovieClip mc = m_cadreList.getChildByName("choice" + (i+1)) as MovieClip;
            TextField tf = (mc.getChildByName("choiceText")) as TextField;
            tf.text = stringsContent[i];

            // This adds a listener on every call, so calling SetTexts again would register
            // ChooseEntry again.
            mc.addEventListener(MouseEvent.CLICK, ChooseEntry);
            m_ChoiceElemList.Add(tf.text, i);
        }
    }

    /// <summary>
    /// Sélectionne le choix correspondant à l'identifiant
    /// </summary>
    /// <param name="id"></param>
    public void SetFirstText(int id)
    {
        // Throws unless exactly one entry has this id.
        SetFirstText(m_ChoiceElemList.Single(x => x.Value == id).Key);
    }

    public void SetFirstText(string id)
    {
        foreach (KeyValuePair<string, int> keyvalue in m_ChoiceElemList)
        {
            // An unknown label leaves the current choice unchanged.
            if (id == keyvalue.Key)
            {
                m_lastChoice.text = id;
                CurrentChoiceId = keyvalue.Value;
            }
        }
    }

    /// <summary>
    /// Ouvre le menu déroulant et ferme les autres combobox
    /// </summary>
    /// <param name="open">Indicateur d'ouverture ou de fermeture</param>
    public void SetOpenList(bool open)
    {
        m_isOpen = open;
        m_root.gotoAndStop(GetFrameState());
        if (open)
        {
            // Requires SetLinkedRadioList to have been called first, since the array is null until
            // then.
            foreach (RadioList radioList in m_linkedRadioList)
            {
                radioList.SetOpenList(false);
            }
        }
    }

    /// <summary>
    /// Permet de lier des menus déroulants pour spécifier des combobox qui peuvent s'exclure
    /// </summary>
    /// <param name="linkedRadioList"></param>
    public void SetLinkedRadioList(params RadioList[] linkedRadioList)
    {
        m_linkedRadioList = linkedRadioList;
    }

    /// <summary>
    /// Cache la liste de choix
    /// </summary>
    /// <param name="mouseEvent">Evenement de la souris</param>
    private void ChooseEntry(CEvent mouseEvent)
    {
        m_cadreList.gotoAndStop(1);
        MovieClip mc = mouseEvent.currentTarget as MovieClip;
        TextField tf = (mc.getChildByName("choiceText")) as TextField;
        m_lastChoice.text = tf.text;
        // The label shown is used as the key to find the choice index.
        CurrentChoiceId = m_ChoiceElemList[tf.text];
        SetOpenList(false);

        // Permet d'avoir un listener sur la flèche
        m_listenerFunc(mouseEvent);
    }

    /// <summary>
    /// Remet l'image du bouton à son état normal
    /// </summary>
    /// <param name="mouseEvent">Evenement de la souris</param>
    public void DoMouseUp(CEvent mouseEvent)
    {
        ButtonMouseUp(mouseEvent);
    }

    /// <summary>
    /// Change l'image du bouton lorsque celui-ci est pressé
    /// </summary>
    /// <param name="mouseEvent">Evenement de la souris</param>
    public void DoMouseDown(CEvent mouseEvent)
    {
        ButtonMouseDown(mouseEvent);
    }

    /// <summary>
    /// Retourne le bon état du bouton
    /// </summary>
    /// <returns></returns>
    public int GetFrameState()
    {
        // Frame 1 is the closed state and frame 2 is the open state.
        return m_isOpen ? 2 : 1;
    }

    /// <summary>
    /// Réaction au clic de souris
    /// </summary>
    /// <param name="mouseEvent">Evenement de la souris</param>
    public void MouseClick(CEvent mouseEvent)
    {
        SetOpenList(!m_isOpen);

        if (m_isOpen)
        {
            RefreshText();
        }
    }

    public void DoAction(CEvent mouseEvent)
    {
        m_listenerFunc(mouseEvent);
    }
    #endregion METHODS


    #region CHILDMETHODS
    protected virtual void ButtonMouseUp(CEvent mouseEvent)
    { }
    protected virtual void ButtonMouseDown(CEvent mouseEvent)
    { }
    protected virtual void ButtonMouseLeave(CEvent mouseEvent)
    {
        m_root.gotoAndStop(1);
    }
    #endregion CHILDMETHODS
}
