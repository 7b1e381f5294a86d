/*
 * Drives the visuals of one ground attack or bombing on a target stack. Initialize must run first:
 * it records the selected and target stacks, builds the attacker list and the
 * stack-to-EffectManager map, and computes and stores the combat result.
 * StartGroundCombatAnimation then starts the opening clips and picks the first state. Update,
 * called every frame, moves m_currentCombatState through FireAnimation, DeathAnimation and
 * DestroyDead in 3D, or through WaitFrameFor2D and DestroyDead on the 2D camera, until EndCombat,
 * which CombatIsFinish reports. The Format methods turn the shared CombatResult lines into the
 * floating loss texts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameRules;

public class GroundAttackCombatHelper : StackCombatHelper
{
    #region private member
    /// <summary>
    /// Only stored here and passed on to AttackLogicUnits in Initialize.
    /// </summary>
    private List<AirUnitLogic> m_possibleAirUnits;
    /// <summary>
    /// Every candidate gets an EffectManager entry, but only those whose top unit has already
    /// attacked end up in m_attackerStacks.
    /// </summary>
    protected List<GameRules.StackLogic> m_possibleAttackingStacks;
    /// <summary>
    /// Stacks that actually fire. The selected stack comes first when there is one, then the
    /// qualifying candidates. Positions match m_supportTimings and m_supportAnimationDone.
    /// </summary>
    protected List<GameRules.StackLogic> m_attackerStacks;
    /// <summary>
    /// Set by PlayDeathAnimation in the death phase. It stays null on the 2D path, and while it is
    /// null StopSoundEffects resets nothing.
    /// </summary>
    protected List<GameRules.StackLogic> m_destroyedUnits;
    /// <summary>
    /// Stacks returned by AttackLogicUnits. They feed the 2D death feedback, the death animation
    /// and the final destroy-or-update pass.
    /// </summary>
    protected List<GameRules.StackLogic> m_toUpdate;
    /// <summary>
    /// True when no stack was selected. It switches the support clip name to Attack_Main and drops
    /// the 2D feedback origin.
    /// </summary>
    protected bool m_bombing;
    /// <summary>
    /// Makes the DeathAnimation branch start the death animation and attacker texts only once.
    /// Cleared when the fire phase ends.
    /// </summary>
    protected bool m_deathAnimationPlayed;
    /// <summary>
    /// Coordinates of emptied stacks, each mapped to whether its 2D death feedback has played yet.
    /// Because the key is a coordinate, several emptied stacks on one hex give a single feedback.
    /// </summary>
    protected Dictionary<MapCoordinate, bool> m_toPlayDeathAnim2D = new Dictionary<MapCoordinate, bool>();

    #region supportTiming

    /// <summary>
    /// Start time of each attacker's support clip, measured on m_timer during FireAnimation.
    /// </summary>
    private List<float> m_supportTimings = new List<float>();
    /// <summary>
    /// One flag per attacker, so each support clip starts only once.
    /// </summary>
    private List<bool> m_supportAnimationDone = new List<bool>();
    /// <summary>
    /// Makes the early target loss text (after 0.9 s) show only once per combat.
    /// </summary>
    private bool m_targetTextPlayed;

    #endregion supportTiming

    #endregion private member

    #region public method

    #region Getters

    public List<GameRules.StackLogic> AttackerStacks
    {
        get { return m_attackerStacks; }
    }

    public bool Bombing
    {
        get { return m_bombing; }
    }

    #endregion Getters

    /// <summary>
    /// Initialize the CombatFeedbackManager
    /// </summary>
    public void Initialize(GameObject currentTargetStack, GameObject currentSelectedStack, List<GameRules.StackLogic> possibleAttacker, List<AirUnitLogic> possibleAirUnits,
                           Hexagon selectedHex)
    {
        // Cleared so that, when no stack is selected, a value from an earlier combat on this
        // helper is not kept. m_currentSelectedStackPosition is not cleared and only counts while
        // the logic stack is set.
        m_currentSelectedStackLogic = null;
        if (currentSelectedStack != null)
        {
            m_currentSelectedStackLogic = currentSelectedStack.GetComponent<UnitStack>().LogicStack;
            m_currentSelectedStackPosition = m_currentSelectedStackLogic.GetCoordinates();
        }
        m_bombing = currentSelectedStack == null;
        m_targetStackLogic = currentTargetStack.GetComponent<UnitStack>().LogicStack;
        m_targetStackPosition = m_targetStackLogic.GetCoordinates();

        m_possibleAttackingStacks = possibleAttacker;
        m_possibleAirUnits = possibleAirUnits;

        // The returned list is kept for the death and cleanup phases. The selected stack passed
        // here is null for a bombing.
        m_toUpdate = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.AttackLogicUnits(currentSelectedStack, m_possibleAttackingStacks, m_possibleAirUnits, selectedHex.m_logicHexagon);

        // Order matters: both builders read the selected, target and candidate fields set above.
        // The dictionary is filled with Add, so the target, the selected stack and every candidate
        // must be distinct, or an ArgumentException is thrown.
        CreateAllAttackerStacks();

        CreateEffectManagerDictionary();

        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        CombatResult combatResult = WBGameSceneManager.GetSceneManager().m_actionManager.m_combatResult;
        // The result is computed from the action manager's Bombing flag, not from m_bombing. The
        // same object is appended to m_combatResultList, and the Format methods later read it.
        combatResult.ComputeCombatResult(scenarioLogic, WBGameSceneManager.GetSceneManager().m_actionManager.Bombing);
        WBGameSceneManager.GetSceneManager().m_actionManager.m_combatResultList.Add(combatResult);
    }

    public void StartGroundCombatAnimation()
    {
        // Only a selected stack plays the main attack here. In a bombing, the bombers' Attack_Main
        // clips come from the support loop in Update.
        if (m_currentSelectedStackLogic != null)
        {
            // Play attack animation
            string direction = m_currentSelectedStackLogic.GetFireDirection(m_targetStackPosition);
            // The direction toward the target is appended to the clip name, giving one clip per
            // direction.
            string mainAttackAnimationName = "Attack_Main" + direction;
            // A null entry is logged and replaced by looking the EffectManager up again through
            // the stack's graphic object, so the main clip still plays.
            if (m_effectManagers[m_currentSelectedStackLogic] == null)
            {
                Debug.LogError("Problem somewhere with the effectManager");
                m_effectManagers[m_currentSelectedStackLogic] = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.m_unitStacks[m_currentSelectedStackLogic].
                                                                GetComponent<UnitStack>().m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>();
            }
            m_effectManagers[m_currentSelectedStackLogic].PlayAnimOnce(mainAttackAnimationName, null);
        }

        // Play combat ambiance, if needed
        if (m_attackerStacks != null && m_attackerStacks.Count > 0)
        {
            // Play attacker ambiance
            if (HasCombatAmbianceShootType((int)AmbianceShootTypes.ArtilleryAttack) || HasCombatAmbianceShootType((int)AmbianceShootTypes.SpecialOperation))
            {
                // Index 0 is the selected stack when there is one, because CreateAllAttackerStacks
                // adds it first. Artillery and special-operation shooters both play the artillery
                // ambiance on that stack.
                m_effectManagers[m_attackerStacks[0]].PlayCombatAmbiance((int)AmbianceShootTypes.ArtilleryAttack);
            }
            // Play target ambiance
            if (HasCombatAmbianceShootType((int)AmbianceShootTypes.SmallArmsFire) || HasCombatAmbianceShootType((int)AmbianceShootTypes.HeavyFire) || HasCombatAmbianceShootType((int)AmbianceShootTypes.Bombardment))
            {
                // Any of the three direct-fire types plays the small-arms ambiance on the target.
                m_effectManagers[m_targetStackLogic].PlayCombatAmbiance((int)AmbianceShootTypes.SmallArmsFire);
            }
        }

        // Play support animation
        CreateSupportTimings();

        // play retaliation animation if needed.
        CombatLosses combatLosses = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().m_combatLosses;
        // Retaliation plays only when the attackers lost PV and the defender was not wiped out.
        // For example, with defTotalPVAtStart 10 and defPVLosses 10, the plain Defense clip plays
        // instead, provided there are attackers.
        if (combatLosses.attPVLosses != 0 && combatLosses.defTotalPVAtStart != combatLosses.defPVLosses)
        {
            // Play retaliation
            string direction = "";
            // In a bombing the direction stays empty, so the undirected retaliation clip name is
            // used.
            if (m_currentSelectedStackLogic != null && m_currentSelectedStackPosition != null)
            {
                direction = m_targetStackLogic.GetFireDirection(m_currentSelectedStackPosition);
            }
            string retaliationName = "Defense_Retaliation" + direction;
            m_effectManagers[m_targetStackLogic].PlayAnimOnce(retaliationName, null);
        }
        else if (m_attackerStacks != null && m_attackerStacks.Count > 0)
        {
            // Play Defense
            string defenseName = "Defense";
            m_effectManagers[m_targetStackLogic].PlayAnimOnce(defenseName, null);
        }

        // The timer restarts because support times and the 0.9 s target text are measured from
        // here. CreateSupportTimings must have filled its lists before the first FireAnimation
        // update, which indexes them.
        m_timer = 0;
        m_targetTextPlayed = false;
        m_currentCombatState = CombatState.FireAnimation;

        // On the 2D camera the state is overwritten with WaitFrameFor2D. The 3D fire and death
        // phases then never run, and the end of combat is driven by timers.
        if (WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera())
        {
            WBGameSceneManager.GetSceneManager().m_combat2DFeedbackManager.PlayCombatFeedback(m_bombing ? null : m_currentSelectedStackPosition, m_targetStackPosition);
            WBGameSceneManager.GetSceneManager().m_combat2DFeedbackManager.ResetDeathFeedbackIndex();

            m_toPlayDeathAnim2D.Clear();
            CombatResult combatResult = WBGameSceneManager.GetSceneManager().m_actionManager.m_combatResult;

            foreach (GameRules.StackLogic stackLogic in m_toUpdate)
            {
                // A stack with no units left counts as destroyed. Every such stack must be a key
                // of ActorsStackCoordinate, or the indexer throws.
                if (stackLogic != null && stackLogic.Units.Count == 0 && !m_toPlayDeathAnim2D.ContainsKey(combatResult.ActorsStackCoordinate[stackLogic]))
                {
                    m_toPlayDeathAnim2D.Add(combatResult.ActorsStackCoordinate[stackLogic], false);
                }
            }

            m_start2DDeathFeedbackTimer = 1.5f;
            m_offset2DDeathFeedbackTimer = 0.2f;

            // Example: two destroyed coordinates give 1.5 + 0.3 + 0.5 + 2 × 0.2 = 2.7 s, and the
            // k-th death feedback starts at 1.5 + k × 0.2 s. With none the total is 1.8 s.
            m_end2DAnimationTimer = 1.5f + 0.3f + (m_toPlayDeathAnim2D.Count > 0 ? 0.5f : 0f) + m_toPlayDeathAnim2D.Count * m_offset2DDeathFeedbackTimer;

            // When IaRequestSkip is set, all three timings shrink fivefold and keep their
            // proportions; for example, 2.7 s becomes 0.54 s.
            if (PersistantSceneObjectHandler.Instance.IaRequestSkip)
            {
                m_start2DDeathFeedbackTimer /= 5;
                m_offset2DDeathFeedbackTimer /= 5;
                m_end2DAnimationTimer /= 5;
            }

            m_currentCombatState = CombatState.WaitFrameFor2D;
        }
    }

    /// <summary>
    /// Builds a start time per attacker by adding up random gaps. Each time is the sum of the gaps
    /// added by earlier non-selected stacks. The selected stack adds no gap, so the first support
    /// clip starts with the main attack at 0. With more than two attackers the upper bound is
    /// divided by count − 2, so four attackers get gaps between 0.1 and 0.2. Bombings use gaps
    /// between 0 and 0.1.
    /// </summary>
    private void CreateSupportTimings()
    {
        float min = 0.1f;
        float max = 0.4f;
        if (m_attackerStacks.Count > 2)
        {
            float division = m_attackerStacks.Count - 2;
            max /= division;
        }

        if (m_currentSelectedStackLogic == null)
        {
            min = 0f;
            max = 0.1f;
        }

        // Both lists are cleared and refilled together, so index i always refers to
        // m_attackerStacks[i].
        m_supportTimings.Clear();
        m_supportAnimationDone.Clear();
        float currentTime = 0;
        for (int idx = 0; idx < m_attackerStacks.Count; ++idx)
        {
            m_supportTimings.Add(currentTime);
            m_supportAnimationDone.Add(false);
            GameRules.StackLogic stackLogic = m_attackerStacks[idx];
            if (stackLogic != m_currentSelectedStackLogic)
            {
                float offset = UnityEngine.Random.Range(min, max);
                currentTime += offset;
            }
        }
    }
    /// <summary>
    /// Format strAttLost based on stack
    /// </summary>
    public string FormatStrAttLost(GameRules.StackLogic stack)
    {
        string strAttLost = string.Empty;

        if (stack != null)
        {
            // Adds up the absolute Att change of every unit of the stack that has a result line,
            // matched by ExcelId. The result is "-N" only if at least one unit still has life
            // points and the sum is not zero; for example, Att −2 and −1 with one survivor give
            // "-3". A null, empty or fully dead stack gives an empty string, and callers detect
            // that by the missing minus sign.
            int attLost = 0;
            CombatResult combatResult = WBGameSceneManager.GetSceneManager().m_actionManager.m_combatResult;
            bool noLifePointOnAny = true;
            foreach (UnitData unitData in (stack.Units))
            {
                if (combatResult.UnitLineResultList.ContainsKey(unitData.ExcelId))
                {
                    attLost += Math.Abs(combatResult.UnitLineResultList[unitData.ExcelId].Att);
                }

                if (unitData.CurrentLifePoint > 0)
                {
                    noLifePointOnAny = false;
                }
            }
            if (!noLifePointOnAny && attLost != 0)
            {
                strAttLost = "-" + attLost;
            }
            else
            {
                strAttLost = string.Empty;
            }
        }
        return strAttLost;
    }
    /// <summary>
    /// Format strDefLost based on stack
    /// </summary>
    public string FormatStrDefLost(GameRules.StackLogic stack)
    {
        string strDefLost = string.Empty;

        if (stack != null)
        {
            // Follows the same rule as FormatStrAttLost, applied to the Def change of each line.
            int defLost = 0;
            CombatResult combatResult = WBGameSceneManager.GetSceneManager().m_actionManager.m_combatResult;
            bool noLifePointOnAny = true;
            foreach (UnitData unitData in (stack.Units))
            {
                if (combatResult.UnitLineResultList.ContainsKey(unitData.ExcelId))
                {
                    defLost += Math.Abs(combatResult.UnitLineResultList[unitData.ExcelId].Def);
                }
                if (unitData.CurrentLifePoint > 0)
                {
                    noLifePointOnAny = false;
                }
            }
            if (!noLifePointOnAny && defLost != 0)
            {
                strDefLost = "-" + defLost;
            }
            else
            {
                strDefLost = string.Empty;
            }
        }
        return strDefLost;
    }
    /// <summary>
    /// Format strPvLost based on stack
    /// </summary>
    public string FormatStrPvLost(GameRules.StackLogic stack)
    {
        string strPvLost = string.Empty;

        if (stack != null)
        {
            // First adds the PV change of the stack's own lines. Then it adds every other line
            // that shares the FlagStack of the last matched unit and is still Checked. Each
            // counted line has Checked set to false, so the call changes the shared CombatResult:
            // later calls do not count those extra lines again. Clearing the stack's own lines
            // first keeps the second loop from counting them twice.
            int pvLost = 0;
            bool noLifePointOnAny = true;
            CombatResult combatResult = WBGameSceneManager.GetSceneManager().m_actionManager.m_combatResult;
            string stackFlag = string.Empty;
            foreach (UnitData unitData in (stack.Units))
            {
                if (combatResult.UnitLineResultList.ContainsKey(unitData.ExcelId))
                {
                    pvLost += Math.Abs(combatResult.UnitLineResultList[unitData.ExcelId].PV);
                    combatResult.UnitLineResultList[unitData.ExcelId].Checked = false;
                    stackFlag = combatResult.UnitLineResultList[unitData.ExcelId].FlagStack;
                }
                if (unitData.CurrentLifePoint > 0)
                {
                    noLifePointOnAny = false;
                }
            }
            foreach (UnitLineResult unitLine in combatResult.UnitLineResultList.Values)
            {
                if (unitLine.FlagStack == stackFlag && unitLine.Checked)
                {
                    pvLost += Math.Abs(unitLine.PV);
                    unitLine.Checked = false;
                }
            }
            // A surviving stack with a loss gives "-N"; one with no loss gives a localized text
            // without a minus sign. A fully dead stack gives another localized text, or an empty
            // string when the result is a retreat.
            if (!noLifePointOnAny)
            {
                if (pvLost > 0)
                {
                    strPvLost = "-" + pvLost;
                }
                else
                {
                    strPvLost = LocalstringManager.Instance.GetLocalstring("WB000TRACRT019");
                }
            }
            else
            {
                if (!combatResult.Retreat)
                {
                    strPvLost = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN012"); // Déroute
                }
                else
                {
                    strPvLost = string.Empty;
                }
            }
        }
        return strPvLost;
    }

    public void Update()
    {
        // Must be called every frame after StartGroundCombatAnimation. Each branch handles one
        // state and sets the next.
        if (m_currentCombatState == CombatState.WaitFrameFor2D)
        {
            m_timer += Time.deltaTime;
            // On the 2D path, once m_end2DAnimationTimer has passed, the target's loss texts
            // appear together and the state jumps to DestroyDead, skipping the death animation
            // phase.
            if (m_timer > m_end2DAnimationTimer)
            {
                m_currentCombatState = CombatState.DestroyDead;
                CombatResult combatResult = WBGameSceneManager.GetSceneManager().m_actionManager.m_combatResult;

                CombatLosses combatLosses = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().m_combatLosses;
                // Display floating on target
                string pvLostStr = FormatStrPvLost(m_targetStackLogic);
                // The header text appears only when the value has a minus sign. FormatStrPvLost
                // runs first, clearing Checked flags that later PV calls rely on.
                WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(pvLostStr.Contains("-") ? LocalstringManager.Instance.GetLocalstring("WB000TRACRT013") : string.Empty, pvLostStr,
                    WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(m_targetStackPosition).gameObject.transform.position, Color.white);
                pvLostStr = FormatStrAttLost(m_targetStackLogic);
                WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(pvLostStr.Contains("-") ? LocalstringManager.Instance.GetLocalstring("WB000TRACRT016") : string.Empty, pvLostStr,
                    WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(m_targetStackPosition).gameObject.transform.position, Color.white);
                pvLostStr = FormatStrDefLost(m_targetStackLogic);
                WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(pvLostStr.Contains("-") ? LocalstringManager.Instance.GetLocalstring("WB000TRACRT017") : string.Empty, pvLostStr,
                    WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(m_targetStackPosition).gameObject.transform.position, Color.white);

                // Display floating on attackers
                if (combatLosses.defPVLosses < combatLosses.defTotalPVAtStart)
                {
                    // Attacker texts are skipped when the defender lost all its starting PV.
                    foreach (StackLogic stack in AttackerStacks)
                    {
                        HandleAttackerFloatingText(stack, combatResult);
                    }
                }
            }
            else
            {
                // Death feedbacks are staggered by entry order: entry k fires once m_timer reaches
                // m_start2DDeathFeedbackTimer + k × m_offset2DDeathFeedbackTimer. Played keys are
                // gathered first and marked afterwards, because a Dictionary cannot be changed
                // while it is being enumerated.
                int currentIndex = 0;
                List<MapCoordinate> coordList = new List<MapCoordinate>();
                foreach (KeyValuePair<MapCoordinate, bool> kvp in m_toPlayDeathAnim2D)
                {
                    if (kvp.Value == false && m_timer >= m_start2DDeathFeedbackTimer + (currentIndex * m_offset2DDeathFeedbackTimer))
                    {
                        WBGameSceneManager.GetSceneManager().m_combat2DFeedbackManager.PlayDeathFeedback(kvp.Key);
                        coordList.Add(kvp.Key);
                    }
                    ++currentIndex;
                }

                foreach (MapCoordinate coord in coordList)
                {
                    m_toPlayDeathAnim2D[coord] = true;
                }
            }

        }
        else if (m_currentCombatState == CombatState.FireAnimation)
        {
            // play support animation at right time
            #region support animation
            if (m_attackerStacks != null)
            {
                // Each attacker other than the selected stack starts its support clip once m_timer
                // passes its precomputed time. The selected stack's flag is never set, but the
                // inner test skips it every frame.
                for (int idx = 0; idx < m_attackerStacks.Count; ++idx)
                {
                    if (m_timer >= m_supportTimings[idx] && !m_supportAnimationDone[idx])
                    {
                        GameRules.StackLogic stackLogic = m_attackerStacks[idx];
                        if (stackLogic != m_currentSelectedStackLogic)
                        {
                            // Play effetc
                            string direction = stackLogic.GetFireDirection(m_targetStackPosition);
                            // A bombing uses the Attack_Main variety for every bomber; otherwise
                            // Attack_Support is used. Either way the clip points toward the target
                            // and plays with the stack's own fire sound.
                            string animVariety = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.GetAnimVariety(m_effectManagers[stackLogic], m_bombing ? "Attack_Main" : "Attack_Support", "0", direction);
                            m_effectManagers[stackLogic].PlayAnimOnce(animVariety, "Fire/WAV/" + m_effectManagers[stackLogic].m_fireAudioFileName);
                            m_supportAnimationDone[idx] = true;
                        }
                    }
                }
            }
            #endregion support animation

            // Early text on the target, 0.9 s into the fire phase, for the PV and Def values that
            // have a minus sign.
            if (m_timer > 0.9f && !m_targetTextPlayed)
            {
                // Display floating on target
                string pvLostStr = FormatStrPvLost(m_targetStackLogic);
                Vector3 displayPos = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(m_targetStackPosition).gameObject.transform.position;
                displayPos.y = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(m_targetStackPosition).gameObject.renderer.bounds.max.y;

                if (pvLostStr.Contains("-"))
                {
                    WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(LocalstringManager.Instance.GetLocalstring("WB000TRACRT013"), pvLostStr, displayPos, Color.white);
                }

                pvLostStr = FormatStrDefLost(m_targetStackLogic);
                if (pvLostStr.Contains("-"))
                {
                    WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(LocalstringManager.Instance.GetLocalstring("WB000TRACRT017"), pvLostStr, displayPos, Color.white);
                }

                m_targetTextPlayed = true;
            }

            // look for all animation to be stopped
            if (!m_effectManagers[m_targetStackLogic].IsAnimateBesideAnticycling())
            {
                // Display floating on target
                string pvLostStr = FormatStrPvLost(m_targetStackLogic);
                Vector3 displayPos = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(m_targetStackPosition).gameObject.transform.position;
                displayPos.y = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(m_targetStackPosition).gameObject.renderer.bounds.max.y;

                // dont save pv lost to avoid display conflicts
                if (!pvLostStr.Contains("-"))
                {
                    // Only texts without a minus sign are shown at this point, because numeric
                    // losses were already shown at 0.9 s.
                    WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(string.Empty, pvLostStr, displayPos, Color.white);
                }

                // The fire phase ends once the target's EffectManager stops animating, whatever
                // the attackers' clips are doing. The timer is reset and the death phase follows.
                m_timer = 0;
                m_currentCombatState = CombatState.DeathAnimation;
                m_deathAnimationPlayed = false;
            }


            m_timer += Time.deltaTime;
        }
        else if (m_currentCombatState == CombatState.DeathAnimation)
        {
            if (!m_deathAnimationPlayed)
            {
                // Runs once. PlayDeathAnimation receives the stacks to update, the target and the
                // attackers, and its result is kept for StopSoundEffects. Attacker loss texts
                // follow unless the defender lost all its PV.
                m_deathAnimationPlayed = true;
                m_destroyedUnits = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.PlayDeathAnimation(m_toUpdate, m_targetStackLogic, m_attackerStacks);
                CombatResult combatResult = WBGameSceneManager.GetSceneManager().m_actionManager.m_combatResult;

                CombatLosses combatLosses = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().m_combatLosses;
                // Display floating on attackers
                if (combatLosses.defPVLosses < combatLosses.defTotalPVAtStart)
                {
                    foreach (StackLogic stack in AttackerStacks)
                    {
                        HandleAttackerFloatingText(stack, combatResult);
                    }
                }
            }

            // DestroyDead waits until no EffectManager in the map is animating.
            if (!IsAnimate())
            {
                m_currentCombatState = CombatState.DestroyDead;
            }
        }
        else if (m_currentCombatState == CombatState.DestroyDead)
        {
            // DestroyDead lasts one frame: the end-of-combat update runs once, and EndCombat
            // matches no branch, so updates stop doing anything.
            UpdateEndCombat();
            m_currentCombatState = CombatState.EndCombat;
        }
    }

    /// <summary>
    /// Shows the texts above one attacker stack. The first loop gives at most one status message,
    /// at the first selected unit with no life points: the rout text if the stack has no unselected
    /// units left, the other text otherwise.
    /// </summary>
    private void HandleAttackerFloatingText(StackLogic stack, CombatResult combatResult)
    {
        // message deroute
        bool deroute = true;
        foreach (UnitData ud in stack.SelectedUnits)
        {
            if (ud.CurrentLifePoint <= 0 && deroute)
            {
                Vector3 positionStack = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(combatResult.ActorsStackCoordinate[stack]).gameObject.transform.position;
                Vector3 sizeStack = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(combatResult.ActorsStackCoordinate[stack]).gameObject.renderer.bounds.max;
                positionStack.y = sizeStack.y;
                if (stack.NotSelectedUnits.Count == 0)
                {
                    WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(LocalstringManager.Instance.GetLocalstring("WB000TRAGEN012"), string.Empty, positionStack,
                        Color.white); // Deroute
                }
                else
                {
                    WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(LocalstringManager.Instance.GetLocalstring("WB000TRACRT022"), string.Empty, positionStack,
                        Color.white);// Lâche pied
                }
                deroute = false;
            }
        }

        // Display PV lost on attacker
        int pvLost = 0;
        bool hasPvLost = false;
        foreach (KeyValuePair<string, UnitLineResult> uResult in combatResult.UnitLineResultList)
        {
            // Result lines are matched to this stack's units by ExcelId. hasPvLost only means that
            // at least one line belongs to the stack.
            UnitData unitData = stack.Units.FindLast(u => u.ExcelId == uResult.Key);
            if (unitData != null)
            {
                hasPvLost = true;
                pvLost += uResult.Value.PV - unitData.CurrentLifePoint;
            }
        }

        if (hasPvLost && stack != null)
        {
            Vector3 positionStack = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(combatResult.ActorsStackCoordinate[stack]).gameObject.transform.position;
            positionStack.y = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(combatResult.ActorsStackCoordinate[stack]).gameObject.renderer.bounds.max.y;
            string pvLostStr = FormatStrPvLost(stack);

            // The PV text appears only if some target unit's attack range reaches the hex distance
            // between the two stacks. The Att text is always passed on, even when empty.
            bool isInRange = false;
            foreach (UnitData ud in m_targetStackLogic.Units)
            {
                if (m_targetStackLogic.GetUnitAttackRange(ud) >= stack.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo(m_targetStackLogic.CurrentOccupiedHexagon.m_gridCoordinates))
                {
                    isInRange = true;
                }
            }

            if (isInRange)
            {
                WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(pvLostStr.Contains("-") ? LocalstringManager.Instance.GetLocalstring("WB000TRACRT013") : string.Empty,
                                                                                          pvLostStr, positionStack, Color.white);
            }
            pvLostStr = FormatStrAttLost(stack);
            WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(pvLostStr.Contains("-") ? LocalstringManager.Instance.GetLocalstring("WB000TRACRT016") : string.Empty,
                                                                                      pvLostStr, positionStack, Color.white);
        }
    }

    /// <summary>
    /// return the attacker Stacklogic based on the possible selectedUnits list and the possibleAttacker
    /// </summary>
    /// <param name="possibleAttacker"></param>
    /// <param name="unitManager"></param>
    /// <returns></returns>
    public static List<GameRules.StackLogic> GetAttackerStackLogic(List<GameRules.StackLogic> possibleAttacker, UnitManager unitManager)
    {
        // Keeps, in order, every candidate with at least one selected unit. If a kept stack's top
        // unit is not among its selected units, the ids are logged and its UnitStack is refreshed
        // with UpdateUnitStack(false). Instance state is not touched.
        List<GameRules.StackLogic> attackerStackLogic = new List<GameRules.StackLogic>();

        foreach (GameRules.StackLogic stackLogic in possibleAttacker)
        {
            if (stackLogic.SelectedUnits.Count < 1)
            {
                continue;
            }

            attackerStackLogic.Add(stackLogic);
            if (stackLogic.SelectedUnits.Contains(stackLogic.GetAllStackTopUnit()) == false)
            {
                Debug.Log(stackLogic.GetStackTopUnitId().ExcelId + " -> " + stackLogic.SelectedUnits.Count);
                unitManager.m_unitStacks[stackLogic].GetComponent<UnitStack>().UpdateUnitStack(false);
            }

        }

        return attackerStackLogic;
    }

    /// <summary>
    /// indicate if the combat has finish
    /// </summary>
    public bool CombatIsFinish()
    {
        return m_currentCombatState == CombatState.EndCombat;
    }

    /// <summary>
    /// return the logic attacker
    /// </summary>
    public List<GameRules.StackLogic> GetAttackerStacks()
    {
        return m_attackerStacks;
    }

    /// <summary>
    /// return the sound dictionary
    /// </summary>
    public Dictionary<GameRules.StackLogic, EffectManager> GetSoundDico()
    {
        return m_effectManagers;
    }

    /// <summary>
    /// indicate if the riposte is playing
    /// </summary>
    /// <returns></returns>
    public bool IsRipostePlaying()
    {
        // Requires Initialize to have added the target to the map.
        return m_effectManagers[m_targetStackLogic].IsAnimateBesideAnticycling();
    }

    /// <summary>
    /// stop the active sound effects if any.
    /// </summary>
    public void StopSoundEffects()
    {
        // Returns the selected and attacker EffectManagers to SelectionState, skipping stacks
        // reported as destroyed. While m_destroyedUnits is null, as before the death phase or on
        // the 2D path, nothing is reset. m_attackerStacks must exist, so Initialize must have run.
        if (m_currentSelectedStackLogic != null &&
            m_destroyedUnits != null && !m_destroyedUnits.Contains(m_currentSelectedStackLogic))
        {
            m_effectManagers[m_currentSelectedStackLogic].SetState(ActionManager.ActionStates.SelectionState);
        }

        foreach (var attackerStack in m_attackerStacks)
        {
            if (m_destroyedUnits != null && !m_destroyedUnits.Contains(attackerStack))
            {
                m_effectManagers[attackerStack].SetState(ActionManager.ActionStates.SelectionState);
            }
        }
    }

    public bool HasCombatAmbianceShootType(int shootType)
    {
        // Attackers are checked first, then the target. The method is true if any of them has the
        // requested shoot type.
        if (m_attackerStacks != null)
        {
            for (int idx = 0; idx < m_attackerStacks.Count; ++idx)
            {
                GameRules.StackLogic stackLogic = m_attackerStacks[idx];
                if ((int)stackLogic.GetShootType() == shootType)
                {
                    return true; // player sound
                }
            }
        }
        return m_targetStackLogic != null && (int)m_targetStackLogic.GetShootType() == shootType; // ennemy sound
    }

    #endregion public method

    #region private method

    private void CreateAllAttackerStacks()
    {
        m_attackerStacks = new List<GameRules.StackLogic>();

        // attackers
        if (m_currentSelectedStackLogic != null)
        {
            m_attackerStacks.Add(m_currentSelectedStackLogic);
        }

        // The selected stack is added unconditionally and first. A candidate joins only if its top
        // unit has HasAlreadyAttack set.
        foreach (GameRules.StackLogic element in m_possibleAttackingStacks)
        {
            if (element.GetStackTopUnitId().m_unitImpulsionData.HasAlreadyAttack)
            {
                m_attackerStacks.Add(element);
            }
        }
    }

    private void CreateEffectManagerDictionary()
    {
        // Maps every involved stack to the EffectManager on its graphic stack's effect object: the
        // target, the selected stack if any, then every candidate, not only those that attacked.
        UnitManager unitManager = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager;
        m_effectManagers = new Dictionary<GameRules.StackLogic, EffectManager>();
        m_effectManagers.Add(m_targetStackLogic, unitManager.m_unitStacks[m_targetStackLogic].GetComponent<UnitStack>().m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>());
        if (m_currentSelectedStackLogic != null)
        {
            m_effectManagers.Add(m_currentSelectedStackLogic, unitManager.m_unitStacks[m_currentSelectedStackLogic].GetComponent<UnitStack>().m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>());
        }
        foreach (GameRules.StackLogic element in m_possibleAttackingStacks)
        {
            m_effectManagers.Add(element, unitManager.m_unitStacks[element].GetComponent<UnitStack>().m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>());
        }
    }

    private bool IsAnimate()
    {
        // The selected and target checks are a shortcut. The final loop covers every entry, so any
        // animating EffectManager keeps the death phase waiting.
        if (m_currentSelectedStackLogic != null)
        {
            if (m_effectManagers[m_currentSelectedStackLogic].IsAnimateBesideAnticycling() || m_effectManagers[m_targetStackLogic].IsAnimateBesideAnticycling())
            {
                return true;
            }
        }
        else
        {
            if (m_effectManagers[m_targetStackLogic].IsAnimateBesideAnticycling())
            {
                return true;
            }
        }

        foreach (EffectManager element in m_effectManagers.Values)
        {
            if (element.IsAnimateBesideAnticycling())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// update all the graphics at the end of combat
    /// </summary>
    public void UpdateEndCombat()
    {
        // The zone border is refreshed first. Selected units are then reset on every stack to
        // update before DestroyOrUpdateStacksFromDictionary processes the list.
        WBGameSceneManager.GetSceneManager().m_controledZoneBorder.UpdateZoneBorder();
        foreach (GameRules.StackLogic stackLogic in m_toUpdate)
        {
            stackLogic.ResetSelectedUnits();
        }
        WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.DestroyOrUpdateStacksFromDictionary(m_toUpdate, false);
    }

    #endregion private method
}
