/*
 * Shows a purchase confirmation popup. DisplayPopupAchat fills in the title and body, remembers
 * the product id and plays the show animation. The confirm button passes that id to
 * PurchasableContentManager.PurchasePack and then hides the popup, while cancel clears the id and
 * hides it. Both handlers ignore clicks while m_animationIsRunning is set.
 */
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using UnityEngine;

public class PopupAchat : GuiUniSWF
{
    // ------------- Constantes ------------ //

    const string m_loadingScreenPanelClipName = "Swf/PopUp/PopUp.swf:PopupAchat";
    private MovieClip m_panel;
    private TextField m_popupTitle;
    private TextField m_popupTxtContent;
    
    /// <summary>
    /// Holds the product between DisplayPopupAchat and the confirm click; cancel resets it to null.
    /// </summary>
    private string m_productId;


    // ------------- Fonctions ------------ //

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.PopupAchatPanel;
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
        GUIManager.Instance.AddDisplayObject(m_root,(int)UniSWFDepth.PopupAchatPanel, false);
        
        m_root.visible = false;

        m_panel = m_root.getChildByName("popup") as MovieClip;
        // The two buttons are kept only in locals; they act through the handlers passed to them.
        TwoStateButton Conf = new GenericColoredTwoStateButton(m_panel.getChildByName<MovieClip>("confirmBtn"), "WBHBA/generic_buttons_icons/", "White_Validate_Icon", OnValidateButton, PortalHelper.Instance.ValidateColor,LocalstringManager.Instance.GetLocalstring("WB000PORGEN091").ToUpper(), "_medium");
        TwoStateButton CancelBtn = new GenericColoredTwoStateButton(m_panel.getChildByName<MovieClip>("cancelBtn"), "WBHBA/generic_buttons_icons/", "White_Cancel_Icon", OnCancelButton, PortalHelper.Instance.CancelColor,LocalstringManager.Instance.GetLocalstring("WB000TRASYS003").ToUpper(), "_medium");

        m_popupTitle = m_panel.getChildByName<TextField>("titleAchat");
        m_popupTxtContent = m_panel.getChildByName<TextField>("txtAchat");
    }

    public void OnValidateButton(CEvent mouseEvent)
    {
        if (!m_animationIsRunning)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
            WBFlurryManager.Instance.LogEvent("Store ITunes Popup displayed", false, null);
            
            Debug.Log("Clicked on product: "+m_productId);
            // The purchase is requested before the hide animation starts, and the id is left in
            // place rather than cleared.
            PurchasableContentManager.Instance.PurchasePack(m_productId);
            HideAnimation();
        }
    }

    public void OnCancelButton(CEvent mouseEvent)
    {
        if (!m_animationIsRunning)
        {
            m_productId = null;
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
            HideAnimation();
        }
    }

    public void Update()
    {
    }

    public void DisplayPopupAchat(string title, string txtContent,string productId)
    {
        // The event is logged before the fields are filled and before the popup shows.
        WBFlurryManager.Instance.LogEvent("Store Ingame Popup displayed", false, null);
        m_popupTitle.text = title;

        m_popupTxtContent.text = txtContent;

        m_productId = productId;

        ShowAnimation();
    }
}
