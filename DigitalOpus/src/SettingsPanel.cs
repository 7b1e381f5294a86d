/*
 * Runs the audio settings dialog with a music slider and an effects slider. DisplaySettingsPanel
 * sets the texts, builds fresh sliders seeded from PlayerPrefs and shows the panel. While
 * m_displayed is true, Update drives the sliders and applies the music slider's value to the
 * ambient sound each frame. Closing through the background or the close button restores the stored
 * music volume, which drops slider moves, while validate writes both rounded slider values to
 * PlayerPrefs and saves the profile. Every exit clears m_displayed, hides the panel and calls
 * StageUp, and clicks during an animation are ignored.
 */
using GameRules;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using UnityEngine;

public class SettingsPanel : GuiUniSWF
{

    const string m_settingsPanelClipName = "Swf/PopUp/PopUp.swf:Settings";

    MovieClip m_BGClip;
    TwoStateButton m_closeButton;
    TwoStateButton m_validateButton;
    /// <summary>
    /// Created anew on each DisplaySettingsPanel call, so they stay null until the first display.
    /// </summary>
    private CursorSliderBar m_musicSlider;
    private CursorSliderBar m_effectSlider;

    /// <summary>
    /// Gates Update; set by DisplaySettingsPanel and cleared by each of the three exit handlers.
    /// </summary>
    private bool m_displayed;

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.SettingsPanel;
    }

    public override void Load()
    {
        CreateUI();
        base.Load();
    }

    public override void Unload()
    {
        base.Unload();
    }

    private void CreateUI()
    {        
        
        m_root = new WBMovieClipOptimized(m_settingsPanelClipName);
        m_root.visible = false;

        // Same horizontal placement as the other popups: a stage 1280 wide gives x = 128.
        m_root.x = GetStage().stageWidth * 0.5f - 512;
        GUIManager.Instance.AddDisplayObject(m_root,(int)UniSWFDepth.SettingsPanel, false);

        m_BGClip = m_root.getChildByName<MovieClip>("blackBG");
        // Clicking the dark background behaves like the close button.
        m_BGClip.addEventListener(MouseEvent.CLICK, BGMouseUp);

        // A plain TwoStateButton with no icon path, icon or label.
        m_closeButton = new TwoStateButton(m_root.getChildByName<MovieClip>("closeButton"), null, null, CloseButtonClick, null);

        m_validateButton = new GenericColoredTwoStateButton(m_root.getChildByName<MovieClip>("validateButton"), "WBHBA/generic_buttons_icons/", "White_Validate_Icon", ValidateSettingsClick, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000TRASYS043").ToUpper(), "_medium");


        
    }

    public void DisplaySettingsPanel()
    {
        m_displayed = true;
        m_root.getChildByName<TextField>("titleText").text = LocalstringManager.Instance.GetLocalstring("WB000TRASET001").ToUpper();
        m_root.getChildByName<TextField>("musicText").text = LocalstringManager.Instance.GetLocalstring("WB000TRASET002");
        m_root.getChildByName<TextField>("effectsText").text = LocalstringManager.Instance.GetLocalstring("WB000TRASET003");

        MovieClip musicBar = m_root.getChildByName<MovieClip>("musicBar");
        m_musicSlider = new CursorSliderBar(musicBar.getChildByName<MovieClip>("cursor"), musicBar.getChildByName<MovieClip>("emptyBar"), musicBar.getChildByName<MovieClip>("filledBar"));
        // Uses the stored volume, or AmbientSound.DEFAULT_MUSIC_VOLUME cast to int when the key
        // has not been saved yet.
        m_musicSlider.SetSliderValue(PlayerPrefs.GetInt("com.warsandbattles.MusicVolume", (int)AmbientSound.DEFAULT_MUSIC_VOLUME));
        
        MovieClip effectBar = m_root.getChildByName<MovieClip>("effectBar");
        m_effectSlider = new CursorSliderBar(effectBar.getChildByName<MovieClip>("cursor"), effectBar.getChildByName<MovieClip>("emptyBar"), effectBar.getChildByName<MovieClip>("filledBar"));
        m_effectSlider.SetSliderValue(PlayerPrefs.GetInt("com.warsandbattles.EffectVolume", (int)AmbientSound.DEFAULT_EFFECT_VOLUME));

        ShowAnimation();
    }

    // Update is called once per frame
    public void Update()
    {
        if (m_displayed)
        {
            if (m_musicSlider != null)
            {
                m_musicSlider.Update();
                // The music slider value goes to both the music and the music-effect volume every
                // frame, so a drag is heard before it is saved.
                GUIManager.Instance.m_ambientSound.SetMusicVolumePercent(m_musicSlider.GetSliderValue());
                GUIManager.Instance.m_ambientSound.SetMusicEffectVolumePercent(m_musicSlider.GetSliderValue());
                
            }

            // The effects slider is only updated here; its value is read when validating.
            if (m_effectSlider != null)
                m_effectSlider.Update();
        }
    }

    private void BGMouseUp(CEvent mouseEvent)
    {
        if (!m_animationIsRunning)
        {
            m_displayed = false;
            // Reverts to the saved value, so any unvalidated drag is undone; the same steps run in
            // CloseButtonClick.
            int actualMusic = PlayerPrefs.GetInt("com.warsandbattles.MusicVolume", (int)AmbientSound.DEFAULT_MUSIC_VOLUME);
            GUIManager.Instance.m_ambientSound.SetMusicVolumePercent(actualMusic);
            GUIManager.Instance.m_ambientSound.SetMusicEffectVolumePercent(actualMusic);
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
            HideAnimation();
            this.StageUp();
        }
    }

    private void CloseButtonClick(CEvent mouseEvent)
    {
        if (!m_animationIsRunning)
        {
            m_displayed = false;
            int actualMusic = PlayerPrefs.GetInt("com.warsandbattles.MusicVolume", (int)AmbientSound.DEFAULT_MUSIC_VOLUME);
            GUIManager.Instance.m_ambientSound.SetMusicVolumePercent(actualMusic);
            GUIManager.Instance.m_ambientSound.SetMusicEffectVolumePercent(actualMusic);
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
            HideAnimation();
            this.StageUp();
        }
    }

    private void ValidateSettingsClick(CEvent mouseEvent)
    {
        if (!m_animationIsRunning)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
            m_displayed = false;
            // Slider values are rounded to ints because PlayerPrefs stores these volumes with
            // SetInt, matching the GetInt reads above.
            PlayerPrefs.SetInt("com.warsandbattles.MusicVolume", WBMath.Round(m_musicSlider.GetSliderValue()));
            PlayerPrefs.SetInt("com.warsandbattles.EffectVolume", WBMath.Round(m_effectSlider.GetSliderValue()));

            // Save Profile
            WBProfileManager.Instance.SaveCurrentProfile();

            HideAnimation();
            this.StageUp();
        }
    }

    /// <summary>
    /// Needs DisplaySettingsPanel to have run at least once, since both sliders are created there
    /// and are used here without a null check.
    /// </summary>
    public override void StageUp()
    {
        // validate button
        m_validateButton.StageUp();

        // close button
        m_closeButton.StageUp();

        m_musicSlider.StageUp();
        m_effectSlider.StageUp();
    }
}
