using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameRules;
using System.Globalization;

/**
 * 
 * This script manage the animations & effects playbacks
 *
 **/
public class EffectManager : MonoBehaviour {

	/************************************************
	 * PUBLIC MEMBERS
	 ************************************************/
	// For animations
	public Animation m_animation;

	// FX Manager, to retrieve the proper FXs
	public FXManager m_fxManager = null;

	// Handle to the current fire fx type
	private FxType m_fireType;

	// Sound playback components
	private AudioClip m_idleAudio;
	private AudioClip m_fireAudio;
	private AudioClip m_moveAudio;
	private AudioClip m_accelerationAudio;
    private AudioClip m_dcaAudio;

    // Audio sources used for playback
	public AudioSource m_audioIdle;
	public AudioSource m_audioMove;
    public AudioSource m_combatAmbiance;
    public AudioSource[] m_audioFXs;
    private int m_audioFXCurrentIndex;

	// State of the character attached to this manager
	public ActionManager.ActionStates m_state;

	// Path to the directory in which can be found all the assets 
	private string m_directory;

	// Sound files computed at runtime
	public string m_moveAudioFileName;
	public string m_idleAudioFileName;
	public string m_fireAudioFileName;
	public string m_accelerationAudioFileName;
    private bool hasChanged = false;

	// Acceleration bool, to detect the first turn of the path
	private bool m_accelerationTurn;

    // Animation playing name
    private string m_animPlayingName;

    // FX Launch animation
    private bool m_fxEventsActive = false;

    private float m_maxVolume = 1.0f;
    private float m_decreasingVolume = 0.01f;

    private Dictionary<string, AudioHelper> m_audioHelpers = new Dictionary<string, AudioHelper>();
    private List<FXEvent> m_fxEvents = new List<FXEvent>();
    public float m_fadeOutTime = 1.0f;

	public float DecreasingVolume{
        set{
            m_decreasingVolume = value;
        }
    }
	public bool AccelerationTurn{
		set{
			m_accelerationTurn = value;
		}
	}

	/**
    * This function is called by Unity at the initialization of this class
    */
	public void Start()
	{
		// Setting the idle sound on the loop to play it all the time
		m_audioIdle.loop = true;
	}

	/**
    * This function is called by Unity at each frame, we use it for states management
    */
	public void Update() {
        // The helpers are advanced here before the state check below, so sounds keep fading and
        // finishing even while the state has not changed.
        if (m_audioHelpers != null)
        {
            if (m_audioHelpers.Count > 0)
            {
				// Finished keys are collected first and removed after the loop, because removing
				// from the dictionary while enumerating it throws.
				List<string> toRemove = new List<string>();
                foreach (KeyValuePair<string, AudioHelper> pairFX in m_audioHelpers)
                {
					AudioHelper helper = pairFX.Value;
                    helper.Update();

                    if (helper.IsDone())
                    {
						toRemove.Add(pairFX.Key);
                    }
				}

				foreach (string key in toRemove) {
					// Each finished clip is unloaded before its helper is dropped, so a clip
					// loaded for a single play is not kept in memory.
					if(m_audioHelpers[key].Clip != null)
						Resources.UnloadAsset(m_audioHelpers[key].Clip);
					m_audioHelpers.Remove(key);
				}
            }
        }

        // FX events run every frame, whatever the state, so shots timed to a firing animation
        // still fire while the unit is in movement or another state.
        UpdateFXEvent();

        // Only None or a freshly changed state gets past this point, so a looping state sets its
        // animation and sound once and not on every frame.
        if (m_state != ActionManager.ActionStates.None && hasChanged == false)
        {
            return;
        }

        switch (m_state)
        {
            case ActionManager.ActionStates.SelectedStateMine:
            case ActionManager.ActionStates.SelectedStateEnemy:
                LoopAnim("Idle");
                PlayIdleSound();
                break;
            case ActionManager.ActionStates.SelectionState:
                /* On ne doit jouer cette animation qu'au moment de la sélection de l'unité, pas à chaque frame. */
                if (hasChanged == true) {
                    PlayAnimOnce("Idle");
                    StopMoveAndIdleEffect();
                }
                break;
            case ActionManager.ActionStates.DetectedFlagState:
                LoopAnim("Idle");
                break;
            case ActionManager.ActionStates.RotationState:
                PlayIdleSound();
                break;
            case ActionManager.ActionStates.None:
            case ActionManager.ActionStates.MovementState:
            default:
                break;
        }
        // Cleared last, so the next frame returns early unless SetState or ForceState sets it
        // again.
        this.hasChanged = false;
	}

	/// ----------------------------------------
    /// ANIMATIONS & SOUNDS PLAYBACK
    /// ----------------------------------------

    /**
     * This function play the idle sound of the character
     * 
     * @access: private
	 * @return: {void}
	 *
	 */
    private void PlayIdleSound()
	{
		// The idle clip is reloaded only once the source has stopped, so a looping idle sound is
		// not restarted on every call.
		if (m_audioIdle.isPlaying == false)
		{
			if (m_idleAudio != null)
			{
				// The previous idle clip is unloaded before the next Resources.Load replaces the
				// reference, so it is not left in memory.
				Resources.UnloadAsset(m_idleAudio);
			}
			m_idleAudio = Resources.Load(m_directory + "/Sound/Effect/Idle/WAV/" +  m_idleAudioFileName) as AudioClip;
			m_audioIdle.clip = m_idleAudio;
			m_audioIdle.loop = true;
			RefreshVolume();
			m_audioIdle.Play();
		}
    }

    /**
     * This function play the different sound of the selected character
     * It means that, also animation attached to the sound will be played
     *
     * @access: private
	 * @param1: {IEnumerator}
	 * @return: {IEnumerator}
	 *
	 */
    private IEnumerator PlayMove()
    {
		// The loop sound waits for the full length of the acceleration clip, so the two sounds do
		// not overlap on m_audioMove.
		if(m_accelerationAudio) {
			yield return new WaitForSeconds(m_accelerationAudio.length);
		}
        // The state is checked again after the wait, because the unit may have stopped or changed
        // state while the acceleration sound played.
        if (m_state == ActionManager.ActionStates.MovementState)
        {
			LoopAnim("Run");
			RefreshVolume();
			// The move sound is looped, unlike acceleration, and lives until FadeOutMoveSounds or
			// a replacement with the same key.
			AudioHelper helper = new AudioHelper(m_moveAudio, m_audioMove, m_maxVolume, 1.0f, 0.1f, 0.0f, true);
			AddAudioHelper("Move", helper);
		}
    }

	/// <summary>
	/// One helper per name. A second helper with an existing name stops the first one's source and
	/// takes its place, so the same sound never stacks.
	/// </summary>
	private void AddAudioHelper(string name, AudioHelper helper)
	{
		if (!m_audioHelpers.ContainsKey(name)) {
			m_audioHelpers.Add(name, helper);
		} else {

			// Stop existing audio source with the same name.
			if(m_audioHelpers[name] != null)
				m_audioHelpers[name].AudioSource.Stop();
			// Untracked AudioSource components are then garbage collected.
			m_audioHelpers[name] = helper;
		}
	}

	// Toggling components to play the good sounds
	public void PlayAcceleration(bool unitVisible)
    {
		// Called repeatedly during movement; each call shifts m_decreasingVolume from idle to
		// move. Example: with a step of 0.01, about 90 calls take idle from 1.0 down to 0.1, the
		// floor checked below.
		if(m_audioMove.volume <= m_maxVolume) {
			m_audioMove.volume += m_decreasingVolume;
		}
		if(m_audioIdle.volume >= 0.1) {
			m_audioIdle.volume -= m_decreasingVolume;
		}

		// The FX, loop animation and clip loads run only on the first call of a path.
		// StopMoveAndIdleEffect sets the flag back to true for the next path.
		if (m_accelerationTurn)
        {
            if (unitVisible)
            {
                this.PlayFx(FxType.Moving, -1);
                this.PlayFx(FxType.MovingSecond, -1);
            }
            LoopAnim("Moving");
			m_accelerationAudio = Resources.Load(m_directory + "/Sound/Effect/Acceleration/WAV/" +  m_accelerationAudioFileName) as AudioClip;
			m_moveAudio = Resources.Load(m_directory + "/Sound/Effect/Move/WAV/" +  m_moveAudioFileName) as AudioClip;
			if(m_accelerationAudio != null) {
				// The acceleration sound plays once on m_audioMove. PlayMove then delays the
				// looped move sound by this clip's length.
				AudioHelper helper = new AudioHelper(m_accelerationAudio, m_audioMove, m_maxVolume, 1.0f, 0.1f);
				AddAudioHelper("Accel", helper);
			}
			m_accelerationTurn = false;
			RefreshVolume();
			StartCoroutine(PlayMove());
		}
	}

	public void DecreasingSound(float decreasingVolume)
	{
		if (m_audioMove.volume > 0.0f)
		{
			// The argument is treated as a 0..1 factor and scaled by the effect volume setting,
			// stored in PlayerPrefs as a percentage. Example: 0.5 with a setting of 80 gives 0.4.
			m_audioMove.volume = decreasingVolume * PlayerPrefs.GetInt("com.warsandbattles.EffectVolume", (int)AmbientSound.DEFAULT_EFFECT_VOLUME) / 100.0f;
		}

		if(m_audioIdle.isPlaying){
			m_audioIdle.Stop();
		}
    }

    /// Stop all FX and audio
    public void StopMoveAndIdleEffect()
	{
		if (m_audioIdle.isPlaying)
		{
			m_audioIdle.loop = false;
            m_audioIdle.Stop();
			Resources.UnloadAsset(m_idleAudio);
        }

        if (m_audioMove.isPlaying)
		{
			m_audioMove.loop = false;
			m_audioMove.Stop();
			Resources.UnloadAsset(m_accelerationAudio);
			Resources.UnloadAsset(m_moveAudio);
		}

		// The next movement starts again with acceleration sounds and FX.
		m_accelerationTurn = true;
		this.StopMovingFxs();
		// SetState does nothing while in DetectedFlagState, so this stop does not leave that
		// state.
		SetState(ActionManager.ActionStates.SelectionState);
	}

	public void RefreshVolume()
	{
		// The effect volume setting is stored as an integer percentage, hence the division by 100.
		// Example: 70 with m_maxVolume 1.0 gives 0.7 on both sources.
		m_audioIdle.volume = m_audioMove.volume = m_maxVolume * PlayerPrefs.GetInt("com.warsandbattles.EffectVolume", (int)AmbientSound.DEFAULT_EFFECT_VOLUME) / 100.0f;
	}

	public void FadeOutMoveSounds() {
		if(m_audioHelpers.ContainsKey("Move")){
			m_audioHelpers["Move"].RequestFadeOut(0.5f);
		}
		if(m_audioHelpers.ContainsKey("Accel")){
			m_audioHelpers["Accel"].RequestFadeOut(0.5f);
		}
	}

	/// ----------------------------------------
    /// ANIMATIONS
    /// ----------------------------------------
    
    /**
     * Force the specified animation to be played
     * 
     * @access: public
     * @param1: {string} anim the animation name to play
	 * @return: {void}
	 */
    public void ForcePlayAnim(string anim)
	{
		if ((m_animation != null) && (m_animation.GetClip(anim) != null))
		{
			m_animation.Play(anim);
		}
    }

    /**
     * Force the specified animation to be played
     * 
     * @access: public
     * @param1: {string} anim the animation name to play
	 * @return: {void}
	 */
    public void LoopAnim(string anim)
	{
		if (m_animation != null && m_animation.GetClip(anim) != null)
		{
			// wrapMode is set on the whole Animation component, not just on this clip, so it
			// affects whatever plays next until changed.
			m_animation.wrapMode = WrapMode.Loop;
			m_animation.CrossFade(anim);
		}
    }
    
    /**
     * Play the specified animation a single time
     * 
     * @access: public
     * @param1: {string} anim the animation name to play
     * @return: {void}
     */
    public void PlayAnimOnce(string anim, string soundFile = null, FxType fxType = FxType.None, float volumeRatio = 1.0f, bool instantPlay = false)
    {
        if (m_animation != null && anim != null && m_animation.GetClip(anim) != null) 
        {
			m_animPlayingName = anim;
            // The FX events are reset before the new clip starts, so timings from
            // CreateFireFXEvents fire again for this play.
            this.ResetFxEventsLaunched();
			m_animation.wrapMode = WrapMode.Once;
            // instantPlay stops the current clip and starts this one at once, skipping the
            // cross-fade, so timed events line up with the clip's start.
            if (instantPlay)
            {
                m_animation.Stop();
                m_animation.Play(anim);
            }
            else
            {
                m_animation.CrossFade(anim);
            }
            this.PlayFx(fxType, -1);
            // Does nothing when soundFile is null, because PlaySound returns early.
            PlaySound(m_audioMove, soundFile, volumeRatio, 0.1f);
        }
        // If animation doesn't exists, stop it
        else if (m_animation != null)
        {
            m_animation.Stop();
        }
    }

	public void PlaySound(AudioSource audioSource, string soundFile, float volumeRatio = 1.0f, float fadeInTime = 0.1f) {
		if(soundFile == null) {
			return;
		}
        AudioClip audio = Resources.Load(m_directory + "/Sound/Effect/" + soundFile) as AudioClip;
        if (audio != null)
        {
            AudioHelper helper = new AudioHelper(audio, audioSource, m_maxVolume, volumeRatio, fadeInTime);
			// The helper is keyed by the clip name, so playing the same clip again replaces the
			// running one instead of adding a second.
			AddAudioHelper(audio.name, helper);
        }
    }
    
    /**
     * Test whether the specified animation is stopped
     * 
     * @access: public
	 * @return: {bool} returns true if the animation is playing
	 *
	 */
	public bool IsAnimate()
    {
        bool animate = false;
		if (m_animation != null && m_animation.isPlaying) {
			animate = true;
        }
		
        return animate;
    }
	public bool IsAnimateBesideAnticycling()
	{
		bool animate = false;
		// True only for an animation that is not one of the idle or anticycling clips, so callers
		// can wait for actions while ignoring idle loops.
		if (m_animation != null && m_animation.IsPlaying("Anticycling01") == false && m_animation.IsPlaying("Anticycling02") == false && m_animation.IsPlaying("Idle") == false && m_animation.isPlaying) 
		{
			animate = true;
		}
		
		return animate;
	}

    /**
     * Stop the specified animation a single time
     * 
     * @access: public
     * @return: {void}
     */
    public void StopAnim()
	{
		if (m_animation != null)
		{
			m_animation.Stop();
		}
    }

	/* FX METHODS */
	/**
     * Play a particle at specific connecting point with our matrix
     * 
     * @access: public
	 * @param1: {ParticleType} enum type of particle
	 * @param2: {int} number used for army unit, but not for land unit
	 * @return: {void}
	 */
	public void PlayFx(FxType fxType, int number = -1, string soundPath = "")
	{
		if (fxType == FxType.FirePlane || fxType == FxType.DcaPlane)
		{
			GameObject[] particles = m_fxManager.GetFXsByName(fxType);
			// -1 plays every particle returned by the FX manager. Any other number is clamped to
			// the count. Example: number 5 with 3 particles plays 3.
			int length = number == -1 ? particles.Length : Mathf.Min(number, particles.Length);
			for (int i = 0; i < length; i++)
			{
				PlayFx(fxType, particles[i], soundPath);
			}
		}
        else if (fxType == FxType.Fire)
        {
            string fxName = m_fxManager.GetFXName(fxType);
            PlayFx(fxType, fxName, soundPath);
            string fx2Name = m_fxManager.GetFXName(FxType.Fire2);
            // The second fire FX gets an empty sound path, so the shot sound is not played twice.
            PlayFx(fxType, fx2Name, string.Empty);
        }
		else if (fxType != FxType.None)
		{
			string fxName = m_fxManager.GetFXName(fxType);
			PlayFx(fxType, fxName, soundPath);
		}
	}

	private void PlayFx(FxType fxType, string fxName, string soundPath)
	{
		if (fxName != null)
		{
			Transform snapDummy = m_fxManager.GetSnapParticleDummy(fxType);
			// If it is visible, get snap and
			if (snapDummy != null)
			{
				// The cached FX is snapped to the unit's dummy. No dummy means nothing is played.
				GameObject particle = WBGameSceneManager.GetSceneManager().m_fxSceneManager.GetAndSnapFxCached(fxName, snapDummy);
                PlayFx(fxType, particle, soundPath);
            }
		}
	}

    private void PlayFx(FxType fxType, GameObject particle, string soundPath)
    {
        if (particle != null)
        {
            bool is3dCamera = !WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera();

            // We need to reset the position, for bug that change it with the Room Position X and Y
            UnityHelper.ParticleCorrectBugPosition(particle);

            // Play the particle system
            ParticleSystem ps = particle.GetComponent<ParticleSystem>();
            // Assumes the FX object carries a ParticleSystem; otherwise this call throws.
            ps.Play();

            if (is3dCamera)
            {
                // Play the particle mesh animation scroller
                ParticleMeshAnimation pma = particle.GetComponentInChildren<ParticleMeshAnimation>();
                if (pma != null)
                {
                    pma.Play();
                }

                // Set the renderer visible (bug: not always visible in 3d.)
                TrailRenderer[] tRender = particle.GetComponentsInChildren<TrailRenderer>();
                foreach (TrailRenderer tr in tRender)
                {
                    tr.enabled = true;
                }
            }

            AudioSource audioParticle = particle.GetComponent<AudioSource>();
            // An empty soundPath means play the particles with no sound.
            if (audioParticle != null && soundPath.Length > 0)
            {
                m_dcaAudio = Resources.Load(m_directory + "/Sound/Effect/" + soundPath) as AudioClip;
                ParticleSystem[] particlesLaunches = particle.GetComponentsInChildren<ParticleSystem>();
                float delay = 0.0f;
                if (particlesLaunches != null && particlesLaunches.Length > 0)
                {
                    // The sound is delayed by the first child system's start delay, so it starts
                    // with the visible effect.
                    delay = particlesLaunches[0].startDelay;
                }
                AudioHelper helper = new AudioHelper(m_dcaAudio, audioParticle, m_maxVolume, 1.0f, 0.1f, delay);
                AddAudioHelper(m_dcaAudio.name, helper);
            }
        }
    }
	
	/**
     * Stop a particle
     * 
     * @access: public
	 * @param1: {ParticleType} enum type of particle
	 * @return: {void}
	 */
	public void StopFx(FxType fxType)
	{
		string fxName = m_fxManager.GetFXName(fxType);
		GameObject particle = WBGameSceneManager.GetSceneManager().m_fxSceneManager.GetAndSnapFxCached(fxName, null);
		if (particle != null && particle.GetComponent<ParticleSystem>() != null)
		{
			particle.GetComponent<ParticleSystem>().Stop();
		}
	}

	/**
	 * Stop all fx which are actived and managed by the FxSceneManager
	 * 
	 * @access : public
	 * @return : {void}
	 */
	public void StopMovingFxs() 
	{
		WBGameSceneManager.GetSceneManager().m_fxSceneManager.StopMovingFxs();
	}
    
    /// ----------------------------------------
    /// GETTERS && SETTERS
    /// ----------------------------------------

    public void SetState(ActionManager.ActionStates state)
    {
        // DetectedFlagState is sticky: only ForceState can leave it.
        if (this.m_state != ActionManager.ActionStates.DetectedFlagState)
        {
            this.m_state = state;
            this.hasChanged = true;
        }
    }

    public void ForceState(ActionManager.ActionStates state)
    {
        this.m_state = state;
        this.hasChanged = true;
    }
    
    /**
     * Initialize the animation objet with the unit animation
     * 
     * @access: public
     * @note: Animator is a new component with unity 4.3, if we want to change we just have to rewrite functions like IsAnimate() etc
     * @note2: Create a class which derive from animator and animation, it's a big trick to be compatible the two animation systems
     * 
     * @param1: {Animation} anim
     * @return: {void}
     */
    public void InitializeAnimationSystem(Animation anim)
	{
		if (anim != null)
		{
			m_animation = anim;
		}
		else
		{
			Debug.LogError("Could not find Animation system for effect manager! " + transform.parent.gameObject.name);
		}
    }

	/**
	 * Set the different file names, for sound playbacks
	 * 
	 * @access: public
	 * @param1: {string} move
	 * @param2: {string} fire
	 * @param3: {string} idle
	 * @param4: {string} acceleration
	 * @return: {void}
	 */
	public void SetFileNames(string move, string fire, string idle, string acceleration)
	{
		m_directory = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().BattleName;
		m_moveAudioFileName = move;
		m_accelerationAudioFileName = acceleration;
		m_idleAudioFileName = idle;
		m_fireAudioFileName = fire;
	}

	/**
	 * Retrieve the length of the specified animation
	 * @access: public
	 * @param1: {string} anim
	 * @return: {float}
	 */
	public float GetAnimLength(string anim)
	{
		if (m_animation != null)
		{
			// Indexing a clip name the Animation does not have returns null, so an unknown name
			// throws here. Only a missing Animation returns 0.
			return m_animation[anim].length;
		}
        else
        {
            return 0;
        }
    }

	/**
     * Reset the animation to the starting position
     * 
     * @access: public
     * @param1: {string} anim
     * @return: {void}
     */
    public void ResetToStartingPos(string anim)
	{
		if (m_animation != null)
		{
			m_animation.Rewind(anim);
			if (m_animation.gameObject != null && m_animation.clip != null)
				m_animation.gameObject.SampleAnimation(m_animation.clip, 0);
        }
    }

    /**
     * Set the playback speed of the specified animation
     * 
     * @access: public
	 * @return: {void}
	 */
    public void SetCurrentAnimationSpeed(string anim, float speed)
    {
        if (m_animation != null && m_animation.GetClip(anim) != null)
        {
            m_animation[anim].speed = speed;
        }
    }

    public void PlayCombatAmbiance(int shootType)
    {
        // Random.Range with ints excludes the upper bound: V1 to V4 here, and V1 to V2 for the
        // tank sounds.
        string sound = "SFX_WAB_AMB_Infan_V" + Random.Range(1, 5).ToString();
        if (shootType == 2 || shootType == 3 || shootType == 5)
        {
            sound = "SFX_WAB_AMB_Tank_V" + Random.Range(1, 3).ToString();
        }
        this.PlaySound(m_combatAmbiance, "CombatAmbiance/" + sound);
    }

    public void FadeOutAmbiance()
    {
        foreach (KeyValuePair<string, AudioHelper> pairFX in m_audioHelpers)
        {
            AudioHelper helper = pairFX.Value;
            // Combat ambiance sounds are the ones played on the combat ambiance source.
            if (helper.AudioSource == m_combatAmbiance)
            {
                helper.RequestFadeOut(this.m_fadeOutTime);
            }
        }
    }

    public void FadeOutAllSounds()
    {
        foreach (KeyValuePair<string, AudioHelper> pairFX in m_audioHelpers)
        {
            AudioHelper helper = pairFX.Value;
            helper.RequestFadeOut(this.m_fadeOutTime);
        }

    }

    public void PlayAirCombatAmbiance(bool bombing)
    {
        // Range(1, 2) always yields 1, so only V1 is ever chosen.
        string sound = "SFX_WAB_AMB_Avion_Chasseur_V" + Random.Range(1, 2).ToString();
        if (bombing)
        {
            sound = "SFX_WAB_AMB_Avion_Bombardie_V" + Random.Range(1, 2).ToString();
        }
        this.PlaySound(m_combatAmbiance, "CombatAmbiance/" + sound);
    }

    public void CreateFireFXEvents(string toParseParameter, int shootType)
    {
        if (toParseParameter != string.Empty && toParseParameter.Length > 0)
        {
            m_fxEvents.Clear();
            // The expected format is "Event/<anim>/<time>/<time>...". Each time adds two particle
            // events and one sound event. Example: "Event/Fire01/0,5/1.2" gives six events on
            // Fire01.
            string[] eventList = toParseParameter.Split(new string[] {"Event/"}, System.StringSplitOptions.None);
            foreach (string eventParam in eventList)
            {
                if (eventParam.Length > 0)
                {
                    string[] values = eventParam.Split('/');
                    int i = 0;
                    string animName = string.Empty;
                    foreach (string val in values)
                    {
                        if (val.Length > 0)
                        {
                            if (i == 0)
                            {
                                animName = val;
                            }
                            else
                            {
                                // A comma is accepted as the decimal mark and parsed as invariant
                                // culture, so "0,5" and "0.5" both give 0.5 seconds.
                                string da = val.Replace(',', '.');
                                
                                float timing = 0.0f;
                                // Values that do not parse are skipped silently.
                                if (float.TryParse(da, NumberStyles.Any, CultureInfo.InvariantCulture ,out timing))
                                {
                                    FXParticleEvent fxParticleEvent1 = new FXParticleEvent(animName, timing, FxType.Fire);
                                    FXParticleEvent fxParticleEvent2 = new FXParticleEvent(animName, timing, FxType.Fire2);
                                    m_fxEvents.Add(fxParticleEvent1);
                                    m_fxEvents.Add(fxParticleEvent2);

                                    string sound = "SFX_WAB_Infanterie_V" + Random.Range(1, 5).ToString();
                                    if (shootType == 2)
                                    {
                                        sound = "SFX_WAB_Tank_V" + Random.Range(1, 6).ToString();
                                    }
                                    else if (shootType == 3)
                                    {
                                        sound = "SFX_WAB_Artillery_Tir_V" + Random.Range(1, 2).ToString();
                                    }
                                    else if (shootType == 4)
                                    {
                                        sound = "SFX_WAB_MecaInfantry_Tir_V" + Random.Range(1, 3).ToString();
                                    }
                                    else if (shootType == 5)
                                    {
                                        sound = "SFX_WAB_Bateau_Tir_V" + Random.Range(1, 2).ToString();
                                    }

                                    // Each sound event takes the next FX audio source in the
                                    // rotation, so close shots do not cut each other off.
                                    FXSoundEvent fxSoundEvent = new FXSoundEvent(animName, timing, "Fire/" + sound, this.GetAudioSourceFx());
                                    m_fxEvents.Add(fxSoundEvent);

                                }
                                
                            }
                        }
                        i++;
                    }
                }
            }
        }
    }

    private void UpdateFXEvent()
    {
        if (m_fxEventsActive && m_animation != null)
        {
            foreach (FXEvent fxEvent in m_fxEvents)
            {
                if (!fxEvent.m_fxLaunched && fxEvent.m_fxActive)
                {
                    // If this is not the requested animation, deactivate this FxEvent
                    if (!m_animPlayingName.Contains(fxEvent.m_animName))
                    {
                        fxEvent.m_fxActive = false;
                        break;
                    }

                    // The event fires on the first frame after the clip time passes its timing, so
                    // it lags by up to one frame.
                    if (m_animation.GetClip(m_animPlayingName) != null && m_animation[m_animPlayingName].time > fxEvent.m_fxFireTiming)
                    {
                        if (fxEvent.GetFxType() == FXEvent.FXType.ParticleFx)
                        {
                            FXParticleEvent fxParticleEvent = (FXParticleEvent)fxEvent;
                            if (fxParticleEvent != null)
                            {
                                PlayFx(fxParticleEvent.m_toPlayFx, -1);
                            }
                        }
                        else if (fxEvent.GetFxType() == FXEvent.FXType.SoundFx)
                        {
                            FXSoundEvent fxSoundEvent = (FXSoundEvent)fxEvent;
                            if (fxSoundEvent != null)
                            {
                                this.PlaySound(fxSoundEvent.m_audioSource, fxSoundEvent.m_soundPath);
                            }
                        }
                        fxEvent.m_fxLaunched = true;
                    }
                }
            }
        }
    }

    public void ResetFxEventsLaunched()
    {
        m_fxEventsActive = false;
        foreach (FXEvent fxEvent in m_fxEvents)
        {
            fxEvent.m_fxLaunched = false;
            fxEvent.m_fxActive = true;
            // Don't enable fx events if the anim name doesn't exist.
            if (m_animPlayingName != null && m_animPlayingName.Length > 0 && m_animation != null && m_animPlayingName.Contains(fxEvent.m_animName))
            {
                m_fxEventsActive = true;
            }
        }
    }

    public AudioSource GetAudioSourceFx()
    {
        AudioSource toReturn =  m_audioFXs[m_audioFXCurrentIndex];
        // Round-robin over m_audioFXs. An empty array throws here.
        m_audioFXCurrentIndex = (m_audioFXCurrentIndex + 1) % m_audioFXs.Length;
        return toReturn;
    }
}

/// <summary>
/// A timed action bound to an animation name. m_fxLaunched keeps it to one launch per play, and
/// m_fxActive turns it off once another animation is playing.
/// </summary>
public class FXEvent
{
    public float m_fxFireTiming;
    public bool m_fxLaunched;
    public bool m_fxActive;
    public string m_animName;

    public FXEvent(string animName, float fxTiming)
    {
        m_animName = animName;
        m_fxFireTiming = fxTiming;
        m_fxLaunched = false;
        m_fxActive = true;
    }

    public enum FXType
    {
        Invalid = 0,
        SoundFx,
        ParticleFx,
    }

    public virtual FXType GetFxType()
    {
        return FXType.Invalid;
    }
}

public class FXParticleEvent : FXEvent
{
    public FxType m_toPlayFx;

    public FXParticleEvent(string animName, float fxTiming, FxType fxType) : base(animName, fxTiming)
    {
        m_toPlayFx = fxType;
    }

    public override FXType GetFxType()
    {
        return FXType.ParticleFx;
    }
}

public class FXSoundEvent : FXEvent
{
    public string m_soundPath;
    public AudioSource m_audioSource;

    public FXSoundEvent(string animName, float fxTiming, string soundPath, AudioSource audioSource) : base(animName, fxTiming)
    {
        this.m_soundPath = soundPath;
        this.m_audioSource = audioSource;
    }

    public override FXType GetFxType()
    {
        return FXType.SoundFx;
    }
}
