/*
 * Keeps the scene objects for unit stacks and air units in step with the game logic. CreateStacks
 * and CreateAirUnits build one prefab instance per logic stack or air unit under a root object and
 * index them in dictionaries keyed by the logic object. Move, reinforce, attack and ambush
 * requests build logic actions and record them with the scenario manager. Where an action is
 * executed, its result is used to create, reuse or flag stack objects for fusion. Combat methods
 * choose animation and sound names for hit, miss and death, and emptied stacks wait in a queue
 * that Update destroys once their effects stop.
 */
using System.Collections.Generic;
using GameRules;
using UnityEngine;

public class UnitManager : MonoBehaviour
{
  private List<string> m_movingUnits = new List<string>();
  public GameObject UnitStackPrefab;
  /// <summary>
  /// Maps each logic stack to its scene object. A key can stay the old logic stack after a
  /// reinforcement fusion swaps the object's LogicStack.
  /// </summary>
  public Dictionary<StackLogic, GameObject> m_unitStacks;
  private GameObject m_unitStackRoot;
  private GameObject m_airUnitRoot;
  public Dictionary<AirUnitLogic, GameObject> m_airUnits;
  public GameObject m_flatRetreat;
  /// <summary>
  /// Stacks already taken out of m_unitStacks, kept here until Update sees their effect has stopped
  /// animating.
  /// </summary>
  private List<UnitStack> m_toDestroy = new List<UnitStack>();
  /// <summary>
  /// Set on every MoveLogicUnits call: the action when pursuit is 1, otherwise null.
  /// </summary>
  private MoveAction m_lastPursuitActionMove;

  public Dictionary<StackLogic, GameObject> UnitStacks
  {
    get
    {
      return this.m_unitStacks;
    }
    set
    {
      this.m_unitStacks = value;
    }
  }

  public List<string> MovingUnits
  {
    get
    {
      return this.m_movingUnits;
    }
  }

  public Dictionary<AirUnitLogic, GameObject> AirUnits
  {
    get
    {
      return this.m_airUnits;
    }
    set
    {
      this.m_airUnits = value;
    }
  }

  public MoveAction LastPursuitActionMove
  {
    get
    {
      return this.m_lastPursuitActionMove;
    }
    set
    {
      this.m_lastPursuitActionMove = value;
    }
  }

  public void ShowUnitRoot()
  {
    // m_unitStackRoot is first created in CreateStacks, so this and HideUnitRoot need that call to
    // have run.
    this.m_unitStackRoot.gameObject.SetActive(true);
  }

  public void HideUnitRoot()
  {
    this.m_unitStackRoot.gameObject.SetActive(false);
  }

  public UnitStack PlayerMoveLogicUnits(GameObject currentSelectedStack, List<HexagonLogic> selectedPathHex, List<HexagonLogic> selectedDisplayPath, List<string> actorsList, int option)
  {
    if (currentSelectedStack.GetComponent<UnitStack>().LogicStack.SelectedUnits.Count == 0)
    {
      Debug.Log("null, no selected units");
      return null;
    }
    // The move targets the last hex of the path, so selectedPathHex must not be empty. The action
    // is recorded with the scenario manager before it is executed.
    MoveAction action = new MoveAction(selectedPathHex[selectedPathHex.Count - 1].m_gridCoordinates, actorsList, option);
    WBGameSceneManager.GetSceneManager().m_scenarioManager.AddMultiAction(action);
    return this.MoveLogicUnits(action, currentSelectedStack, selectedPathHex, selectedDisplayPath, actorsList, option);
  }

  public UnitStack MoveLogicUnits(MoveAction actionMove, GameObject currentSelectedStack, List<HexagonLogic> selectedPathHex, List<HexagonLogic> selectedDisplayPath, List<string> actorsList, int pursuit)
  {
    if (currentSelectedStack.GetComponent<UnitStack>().LogicStack.SelectedUnits.Count == 0)
    {
      Debug.Log("null, no selected units");
      return null;
    }
    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
    UnitStack component1 = currentSelectedStack.GetComponent<UnitStack>();
    UnitStack unitStack = component1;
    // Set before execution, so a pursuit move is remembered even when ExecuteAction then fails.
    this.m_lastPursuitActionMove = pursuit == 1 ? actionMove : null;
    if (!actionMove.ExecuteAction(scenarioLogic))
    {
      Debug.Log("null, move action no success");
      return null;
    }
    List<StackMoveAction> moveActionList = actionMove.MoveActionList;
    // ExecuteAction is expected to leave at least two entries: the order for the moving units and
    // the order for the destination.
    StackMoveAction firstStackOrder = moveActionList[0];
    StackMoveAction secondStackOrder = moveActionList[1];
    string orders = "Order : " + firstStackOrder + " " + secondStackOrder + " // Actors list : ";
    foreach (string actor in actorsList)
      orders = orders + actor + " ";
    // A full stack merging into an occupied hex only flags fusion; its object keeps being used as
    // the destination.
    if (firstStackOrder == StackMoveAction.NewStackOccupied && secondStackOrder == StackMoveAction.FusionStack)
      component1.Fusion = true;
    // component1 and unitStack start as the same object. Only component1 is replaced when a new
    // stack object is created, so unitStack keeps pointing at the source stack.
    if (secondStackOrder == StackMoveAction.NewStackEmpty)
    {
      if (firstStackOrder == StackMoveAction.NewStackOccupied)
      {
        StackLogic key = selectedPathHex[selectedPathHex.Count - 1].StackLogic;
        // A full stack moving into an empty hex stays the destination's stack: its graphics are
        // reparented under that stack's object, which is its own.
        component1.m_graphicStack.transform.parent = this.m_unitStacks[key].transform;
      }
      else
      {
        // A partial move into an empty hex creates a visual for the destination's new logic stack.
        // The old stack's mesh may be handed over and reused.
        UnitStack oldUnitStack = this.AddNewStackWithVisual(selectedPathHex[selectedPathHex.Count - 1].StackLogic, selectedPathHex[0].m_gridCoordinates, component1);
        // Both the source and the new stack have their selection cleared and their visuals
        // refreshed, since the selected units now belong to the new stack.
        unitStack.LogicStack.ResetSelectedUnits();
        unitStack.UpdateUnitStack(true);
        oldUnitStack.LogicStack.ResetSelectedUnits();
        oldUnitStack.UpdateUnitStack(true);
        component1 = oldUnitStack;
      }
    }
    else if (secondStackOrder == StackMoveAction.FusionStack)
    {
      if (firstStackOrder == StackMoveAction.None)
      {
        // Splitting into an occupied hex builds a moving logic stack from the selected units; it
        // has no hexagon and is fused into the destination stack on arrival.
        StackLogic stackLogic1 = new StackLogic(component1.LogicStack.ScenarioLogic, null);
        stackLogic1.AddUnits(component1.LogicStack.SelectedUnits);
        UnitStack oldUnitStack = this.AddNewStackWithVisual(stackLogic1, selectedPathHex[0].m_gridCoordinates, component1);
        unitStack.LogicStack.ResetSelectedUnits();
        unitStack.UpdateUnitStack(true);
        oldUnitStack.LogicStack.ResetSelectedUnits();
        oldUnitStack.UpdateUnitStack(true);
        component1 = oldUnitStack;
      }
      // Set whenever the destination order is a fusion, on the new moving stack after a split or
      // on the selected stack itself otherwise.
      component1.Fusion = true;
    }
    return component1;
  }

  public UnitStack PlayerReinforceLogicUnits(MapCoordinate coord, List<string> actorsList)
  {
    ReinforcementAction action = new ReinforcementAction(coord, actorsList);
    WBGameSceneManager.GetSceneManager().m_scenarioManager.AddMultiAction(action);
    return this.ReinforceLogicUnits(action);
  }

  public UnitStack ReinforceLogicUnits(ReinforcementAction actionReinforce)
  {
    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
    bool success = actionReinforce.ExecuteAction(scenarioLogic);
    UnitStack unitStack = null;
    if (!success)
    {
      Debug.Log("null, move action no success");
      return null;
    }
    // The resulting stack is looked up through the first actor, so ActorsList must not be empty.
    StackLogic stackFromUnitsList = scenarioLogic.GetStackFromUnitsList(actionReinforce.ActorsList[0]);
    if (actionReinforce.StackAction == StackMoveAction.Create)
    {
      unitStack = this.AddNewStack(stackFromUnitsList);
      unitStack.LogicStack.ResetSelectedUnits();
      unitStack.UpdateUnitStack(true);
      return unitStack;
    }
    // Any stack order other than Create or Fusion returns null, since unitStack is still unset
    // here.
    if (actionReinforce.StackAction != StackMoveAction.Fusion)
      return unitStack;
    // When reinforcing into an occupied hex, the existing object on the target hex is reused and
    // given the merged logic stack. Its dictionary key stays the old logic stack.
    unitStack = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.UnitStacks[scenarioLogic.LogicMap.GetHexagonByGridCoord(actionReinforce.TargetCoordinates).StackLogic].GetComponent<UnitStack>();
    unitStack.LogicStack = stackFromUnitsList;
    unitStack.LogicStack.ResetSelectedUnits();
    unitStack.UpdateUnitStack(true);
    return unitStack;
  }

  public UnitStack AddNewStack(StackLogic stackLogic)
  {
    UnitStack unitStack = null;
    // A stack that already has an object is skipped and null is returned, so callers can get null
    // for a known stack.
    if (!this.m_unitStacks.ContainsKey(stackLogic))
    {
      GameObject gameObject = Object.Instantiate(this.UnitStackPrefab) as GameObject;
      unitStack = gameObject.GetComponent<UnitStack>();
      // Built with no position and no reused visual. The dictionary key is read back from the
      // component after Initialize.
      unitStack.Initialize(stackLogic, null, null);
      gameObject.transform.parent = this.m_unitStackRoot.transform;
      this.m_unitStacks.Add(unitStack.LogicStack, gameObject);
    }
    return unitStack;
  }

  public UnitStack AddNewStackWithVisual(StackLogic stackLogic, MapCoordinate unitPos, UnitStack oldUnitStack)
  {
    UnitStack unitStack = null;
    // The null check comes first because Dictionary.ContainsKey throws on a null key.
    if (stackLogic == null || !this.m_unitStacks.ContainsKey(stackLogic))
    {
      GameObject gameObject = Object.Instantiate(this.UnitStackPrefab) as GameObject;
      unitStack = gameObject.GetComponent<UnitStack>();
      // The old mesh is handed over only when it is a known mesh and shows the same unit as the
      // new stack's top unit. Otherwise the new stack gets a fresh visual.
      if (oldUnitStack.m_graphicStack.GetComponent<StackGraphic>().IsUnknownUnitMesh() || stackLogic.GetStackTopUnitId().ExcelId != oldUnitStack.m_graphicStack.GetComponent<StackGraphic>().CurrentUnitId)
      {
        unitStack.Initialize(stackLogic, unitPos, null);
      }
      else
      {
        unitStack.Initialize(stackLogic, unitPos, oldUnitStack.m_graphicStack.GetComponent<StackGraphic>().m_visualStack);
        // After handover, the source graphic loses its visual and unit id and rebuilds its sound
        // stack, so it will not share the mesh with the new stack.
        oldUnitStack.m_graphicStack.GetComponent<StackGraphic>().m_visualStack = null;
        oldUnitStack.m_graphicStack.GetComponent<StackGraphic>().CurrentUnitId = null;
        oldUnitStack.m_graphicStack.GetComponent<StackGraphic>().InitializeSoundStack(stackLogic);
        oldUnitStack.transform.parent = this.m_unitStackRoot.transform;
      }
      gameObject.transform.parent = this.m_unitStackRoot.transform;
      this.m_unitStacks.Add(unitStack.LogicStack, gameObject);
    }
    return unitStack;
  }

  public void SplitStack()
  {
  }

  public void RemoveStack(UnitStack unitStack)
  {
    if (!this.m_unitStacks.ContainsKey(unitStack.LogicStack))
      return;
    // Only the dictionary entry is dropped. The GameObject stays until it is destroyed elsewhere,
    // as through m_toDestroy in Update.
    this.m_unitStacks.Remove(unitStack.LogicStack);
  }

  public void CreateStacks(List<StackLogic> logicStacksList)
  {
    if (this.m_unitStacks == null)
      this.m_unitStacks = new Dictionary<StackLogic, GameObject>();
    else
      this.m_unitStacks.Clear();
    // A new root object is created on every call and receives all stacks built after it.
    this.m_unitStackRoot = new GameObject();
    this.m_unitStackRoot.name = "UnitStacksRoot";
    foreach (StackLogic logicStacks in logicStacksList)
    {
      this.AddNewStack(logicStacks);
      // Forces a full garbage collection after each stack is built.
      System.GC.Collect();
    }
    this.RefreshAvailibility();
    // Availability feedback is refreshed before the mesh baker manager hides all units.
    WBGameSceneManager.GetSceneManager().m_meshBakerManager.HideAllUnits();
  }

  public void RefreshVisibilityInformation(bool forceUpdate = false)
  {
    foreach (GameObject gameObject in this.UnitStacks.Values)
      gameObject.GetComponent<UnitStack>().UpdateVisibility(forceUpdate, true);
  }

  public void RefreshAvailibility()
  {
    foreach (GameObject gameObject in this.UnitStacks.Values)
      gameObject.GetComponent<UnitStack>().UpdateAvailableFeedback();
  }

  public void UnloadUnitsMovieClip()
  {
    foreach (GameObject gameObject in this.UnitStacks.Values)
      gameObject.GetComponent<UnitStack>().UnloadMovieClip();
  }

  public void DisplayNewStacks()
  {
    List<StackLogic> stacks = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().Stacks;
    foreach (StackLogic stackLogic in stacks)
    {
      // Only logic stacks without an object get one. Existing objects and entries for stacks no
      // longer in the scenario are left as they are.
      if (!this.m_unitStacks.ContainsKey(stackLogic))
        this.AddNewStack(stackLogic);
    }
  }

  public StackLogic GetAssociatedLogicStack(string unitExcelId)
  {
    foreach (StackLogic stackLogic in this.m_unitStacks.Keys)
    {
      foreach (UnitData unit in stackLogic.Units)
      {
        // Matching is by substring: an id "U1" also matches a unit "U10". The first match in
        // dictionary order wins, and null means no stack holds such a unit.
        if (unit.ExcelId.Contains(unitExcelId))
          return stackLogic;
      }
    }
    return null;
  }

  public List<StackLogic> GetAssociatedLogicStacks(List<string> unitExcelIds)
  {
    List<StackLogic> stackLogicList = new List<StackLogic>();
    foreach (string unitExcelId in unitExcelIds)
    {
      bool found = false;
      foreach (StackLogic stackLogic in this.m_unitStacks.Keys)
      {
        foreach (UnitData unit in stackLogic.Units)
        {
          // Each id adds at most one stack: the first in dictionary order that has a matching unit
          // and is not already listed. The result has no repeats and can be shorter than
          // unitExcelIds.
          if (unit.ExcelId.Contains(unitExcelId) && !stackLogicList.Contains(stackLogic))
          {
            stackLogicList.Add(stackLogic);
            found = true;
            break;
          }
        }
        if (found)
          break;
      }
    }
    return stackLogicList;
  }

  public List<UnitData> GetAssociatedUnitData(List<string> unitExcelIds)
  {
    List<UnitData> unitDataList = new List<UnitData>();
    foreach (string unitExcelId in unitExcelIds)
    {
      bool found = false;
      foreach (StackLogic stackLogic in this.m_unitStacks.Keys)
      {
        foreach (UnitData unit in stackLogic.Units)
        {
          // Same search as GetAssociatedLogicStacks, collecting units instead: each id adds the
          // first matching unit not already listed.
          if (unit.ExcelId.Contains(unitExcelId) && !unitDataList.Contains(unit))
          {
            unitDataList.Add(unit);
            found = true;
            break;
          }
        }
        if (found)
          break;
      }
    }
    return unitDataList;
  }

  public List<StackLogic> AttackLogicUnits(GameObject currentSelectedStack, List<StackLogic> possibleAttackingStacks, List<AirUnitLogic> airSupports, HexagonLogic targetHexagon)
  {
    Debug.Log("Enter AttackLogicUnits");
    ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
    // Actors are the selected units of the selected stack and of every possible attacking stack,
    // plus each selected air support, as ExcelIds.
    List<string> actorsList = new List<string>();
    if (currentSelectedStack != null)
    {
      foreach (UnitData unitData in currentSelectedStack.GetComponent<UnitStack>().LogicStack.SelectedUnits)
        actorsList.Add(unitData.ExcelId);
    }
    foreach (StackLogic possibleAttackingStack in possibleAttackingStacks)
    {
      foreach (UnitData selectedUnit in possibleAttackingStack.SelectedUnits)
        actorsList.Add(selectedUnit.ExcelId);
    }
    foreach (AirUnitLogic airSupport in airSupports)
    {
      if (airSupport.Selected)
        actorsList.Add(airSupport.AirUnitData.ExcelId);
    }
    bool success = false;
    // With a selected ground stack this is an attack. Without one, the same actors bomb the target
    // hex instead. Either action is recorded before it is executed.
    if (currentSelectedStack != null)
    {
      AttackAction action = new AttackAction(targetHexagon.m_gridCoordinates, actorsList);
      WBGameSceneManager.GetSceneManager().m_scenarioManager.AddMultiAction(action);
      success = action.ExecuteAction(scenarioLogic);
    }
    else
    {
      BombingAction action = new BombingAction(targetHexagon.m_gridCoordinates, actorsList);
      WBGameSceneManager.GetSceneManager().m_scenarioManager.AddMultiAction(action);
      success = action.ExecuteAction(scenarioLogic);
    }
    // On success the caller gets the scenario's StacksToUpdate, for use with
    // DestroyOrUpdateStacksFromDictionary and the combat animations.
    return !success ? null : scenarioLogic.StacksToUpdate;
  }

  public List<StackLogic> AmbushLogicUnits(GameObject currentTargetStack, GameObject currentSelectedStack, List<StackLogic> possibleAttackingStacks)
  {
    Debug.Log("Enter AmbushLogicUnits");
    List<string> actorsList = new List<string>();
    if (currentTargetStack != null)
    {
      foreach (UnitData unitData in currentTargetStack.GetComponent<UnitStack>().LogicStack.SelectedUnits)
        actorsList.Add(unitData.ExcelId);
    }
    // success is never changed, so both null-return branches are dead and this always returns an
    // empty list.
    bool success = true;
    if (currentSelectedStack != null && currentTargetStack != null)
    {
      // Reads currentTargetStack only when it is set, as the actor list above does.
      AttackAction action = new AttackAction(currentTargetStack.GetComponent<UnitStack>().LogicStack.GetCoordinates(), actorsList);
      WBGameSceneManager.GetSceneManager().m_scenarioManager.AddMultiAction(action);
    }
    if (!success)
      return null;
    using (List<StackLogic>.Enumerator enumerator = possibleAttackingStacks.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        // Each possible attacking stack gets its own recorded AttackAction at that stack's
        // coordinates with the same actor list. None of these actions is executed here.
        AttackAction action = new AttackAction(enumerator.Current.GetCoordinates(), actorsList);
        WBGameSceneManager.GetSceneManager().m_scenarioManager.AddMultiAction(action);
        if (!success)
          return null;
      }
    }
    return new List<StackLogic>();
  }

  public void DestroyOrUpdateStacksFromDictionary(List<StackLogic> stacksToUpdateOrDestroy, bool updateImmediateStackhud = true)
  {
    using (List<StackLogic>.Enumerator enumerator = stacksToUpdateOrDestroy.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        StackLogic current = enumerator.Current;
        // Every listed stack must already be a key, or the indexer throws KeyNotFoundException.
        GameObject gameObject = this.m_unitStacks[current];
        UnitStack unitStack = gameObject.GetComponent<UnitStack>();
        // An emptied stack is removed from the dictionary at once but destroyed only later by
        // Update, so its death animation can still play.
        if (current == null || current.Units.Count == 0)
        {
          this.RemoveStack(unitStack);
          this.m_toDestroy.Add(unitStack);
        }
        else if (unitStack.LogicStack.Units.Count > 0)
          unitStack.UpdateGraphicStack(unitStack.LogicStack, updateImmediateStackhud);
      }
    }
  }

  public void PlayHitOrMissAnimation(List<StackLogic> stacksHitOrDestroy, StackLogic defender, List<StackLogic> attackers)
  {
    if (stacksHitOrDestroy == null)
      return;
    foreach (StackLogic key in stacksHitOrDestroy)
    {
      GameObject gameObject = this.m_unitStacks[key];
      UnitStack component = gameObject.GetComponent<UnitStack>();
      component.m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>().SetState(ActionManager.ActionStates.CombatPreparation);
      int shootType = 0;
      foreach (StackLogic attacker in attackers)
        shootType = attacker.GetShootType();
      int deathType = key.GetDeathType();
      string animName = string.Empty;
      string sfxName = string.Empty;
      FxType fx_type = FxType.None;
      EffectManager componentInChildren = component.m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>();
      // Only the defender gets a hit or miss. Every other stack, and a defender left with no
      // units, plays with empty names and FxType.None.
      if (key == defender)
      {
        // No strength lost by the defender counts as a miss. The Miss effect is added only when
        // both the shoot type and the death type are 1.
        if (WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().m_combatLosses.defPVLosses == 0)
        {
          animName = this.GetCombatAnimName(deathType, shootType, UnitManager.CombatFeedback.Miss, componentInChildren);
          sfxName = this.GetCombatSoundName(deathType, shootType, UnitManager.CombatFeedback.Miss);
          if (shootType == 1 && deathType == 1)
            fx_type = FxType.Miss;
        }
        else if (component.LogicStack.Units.Count > 0)
        {
          animName = this.GetCombatAnimName(deathType, shootType, UnitManager.CombatFeedback.Hit, componentInChildren);
          sfxName = this.GetCombatSoundName(deathType, shootType, UnitManager.CombatFeedback.Hit);
          fx_type = FxType.Hit;
        }
      }
      componentInChildren.PlayAnimOnce(animName, sfxName, fx_type, 1f, false);
    }
  }

  public List<StackLogic> PlayDeathAnimation(List<StackLogic> stacksHitOrDestroy, StackLogic defender, List<StackLogic> attackers)
  {
    List<StackLogic> stackLogicList = new List<StackLogic>();
    if (stacksHitOrDestroy == null)
      return stackLogicList;
    foreach (StackLogic key in stacksHitOrDestroy)
    {
      GameObject gameObject = this.m_unitStacks[key];
      UnitStack component1 = gameObject.GetComponent<UnitStack>();
      component1.m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>().SetState(ActionManager.ActionStates.CombatPreparation);
      // Only stacks left without units play a death animation and are returned. The returned entry
      // is the object's LogicStack, not the key.
      if (key == null || key.Units.Count == 0)
      {
        int shootType = 0;
        int deathType = key.GetDeathType();
        // The defender's killer type comes from the last attacker, while any other dying stack was
        // shot by the defender.
        if (key == defender)
        {
          foreach (StackLogic attacker in attackers)
            shootType = attacker.GetShootType();
        }
        else
        {
          shootType = defender.GetShootType();
        }
        EffectManager componentInChildren = component1.m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>();
        string combatAnimName = this.GetCombatAnimName(deathType, shootType, UnitManager.CombatFeedback.Destroy, componentInChildren);
        string combatSoundName = this.GetCombatSoundName(deathType, shootType, UnitManager.CombatFeedback.Destroy);
        componentInChildren.PlayAnimOnce(combatAnimName, combatSoundName, FxType.Death, 1f, false);
        stackLogicList.Add(component1.LogicStack);
      }
    }
    return stackLogicList;
  }

  public string GetCombatSoundName(int myType, int attackerType, UnitManager.CombatFeedback combatFeedback)
  {
    string soundName = string.Empty;
    switch (combatFeedback)
    {
      case UnitManager.CombatFeedback.Hit:
        soundName = myType != 1 ? "Hit_Miss_Destroy/WAV/Heavy_Hit" : "Hit_Miss_Destroy/WAV/Infantry_Hit";
        break;
      case UnitManager.CombatFeedback.Miss:
        soundName = attackerType != 1 ? "Hit_Miss_Destroy/WAV/Infantry_Miss_Heavy" : "Hit_Miss_Destroy/WAV/Infantry_Miss";
        break;
      case UnitManager.CombatFeedback.Destroy:
        // For Destroy, type 1 chooses by attacker type, type 2 gives the heavy sound and any other
        // value the support sound. For example, myType 1 with attackerType 3 gives
        // "Infantry_Destroy_Heavy".
        soundName = myType != 1 ? (myType != 2 ? "Hit_Miss_Destroy/WAV/Support_Destroy" : "Hit_Miss_Destroy/WAV/Heavy_Destroy") : (attackerType != 1 ? "Hit_Miss_Destroy/WAV/Infantry_Destroy_Heavy" : "Hit_Miss_Destroy/WAV/Infantry_Destroy");
        break;
      default:
        Debug.LogWarning("Could not find sound for this combat case");
        break;
    }
    return soundName;
  }

  public string GetCombatAnimName(int myType, int attackerType, UnitManager.CombatFeedback combatFeedback, EffectManager effectManager)
  {
    string baseAnimName = string.Empty;
    switch (combatFeedback)
    {
      case UnitManager.CombatFeedback.Hit:
        baseAnimName = "Hit";
        break;
      case UnitManager.CombatFeedback.Miss:
        baseAnimName = "Miss";
        break;
      case UnitManager.CombatFeedback.Destroy:
        baseAnimName = "Death";
        // Only death animations use numbered varieties. Hit and Miss are fixed names, and the
        // default case returns an empty string.
        if (effectManager != null)
        {
          baseAnimName = this.GetAnimVariety(effectManager, baseAnimName, "00");
          break;
        }
        break;
      default:
        Debug.LogWarning("Could not find anim for this combat case");
        break;
    }
    return baseAnimName;
  }

  public string GetAnimVariety(EffectManager effectManager, string baseAnimName, string format, string orientation = "")
  {
    // Returns null without an Animation component, so GetCombatAnimName can yield null for
    // Destroy.
    if (effectManager.m_animation == null)
      return null;
    int firstIndex = 1;
    int index = firstIndex;
    string separator = "_";
    string name = baseAnimName + separator + index.ToString(format) + orientation;
    AnimationClip clip = effectManager.m_animation.GetClip(name);
    if (clip == null)
      return baseAnimName + orientation;
    // Probes numbered clips until one is missing, so a gap hides all higher numbers. With Death_01
    // to Death_03 present, the loop stops at 4 and Random.Range(1, 4) picks 1, 2 or 3, since its
    // integer upper bound is exclusive.
    while (clip != null)
    {
      ++index;
      name = baseAnimName + separator + index.ToString(format) + orientation;
      clip = effectManager.m_animation.GetClip(name);
    }
    int variety = Random.Range(firstIndex, index);
    return baseAnimName + separator + variety.ToString(format) + orientation;
  }

  public void Update()
  {
    // Iterates over a copy because removing from m_toDestroy while enumerating it would throw.
    List<UnitStack> list = new List<UnitStack>((IEnumerable<UnitStack>) this.m_toDestroy);
    foreach (UnitStack unitStack in list)
    {
      // A stack is destroyed once its effect stops animating, or at once in the 2D camera view,
      // where the animation is not waited for.
      if (!unitStack.m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>().IsAnimate() || WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera())
      {
        this.m_toDestroy.Remove(unitStack);
        unitStack.Destroy();
      }
    }
  }

  public void CreateAirUnits(List<AirUnitLogic> airUnits)
  {
    if (this.m_airUnits == null)
      this.m_airUnits = new Dictionary<AirUnitLogic, GameObject>();
    // Only the dictionary is cleared. The root is created once and reused across calls.
    this.m_airUnits.Clear();
    if (this.m_airUnitRoot == null)
    {
      this.m_airUnitRoot = new GameObject();
      this.m_airUnitRoot.name = "AirUnitRoot";
    }
    foreach (AirUnitLogic airUnit in airUnits)
    {
      UnitStack unitStack = null;
      GameObject gameObject = Object.Instantiate(this.UnitStackPrefab) as GameObject;
      unitStack = gameObject.GetComponent<UnitStack>();
      unitStack.InitializeAirUnit(airUnit);
      gameObject.transform.parent = this.m_airUnitRoot.transform;
      // Unlike AddNewStack there is no duplicate check, so a repeated AirUnitLogic makes
      // Dictionary.Add throw.
      this.m_airUnits.Add(unitStack.AirUnitLogic, gameObject);
      Debug.Log("AddNewStack : " + gameObject.name);
    }
  }

  public void HideFlagRetreat()
  {
    if (this.m_flatRetreat == null)
      return;
    this.m_flatRetreat.SetActive(false);
  }

  public void DisplayFlagRetreat(Vector3 position)
  {
    if (this.m_flatRetreat == null)
      return;
    this.m_flatRetreat.transform.position = position;
    IngameCameraController cameraController = WBGameSceneManager.GetSceneManager().m_cameraController;
    // The camera's right vector is flattened to the horizontal plane, so the flag stays upright
    // and its forward axis runs across the screen.
    Vector3 direction = new Vector3(cameraController.transform.right.x, 0.0f, cameraController.transform.right.z);
    direction.Normalize();
    Quaternion quaternion = Quaternion.LookRotation(direction);
    this.m_flatRetreat.transform.rotation = quaternion;
    this.m_flatRetreat.SetActive(true);
  }

  public enum CombatFeedback
  {
    Hit,
    Miss,
    Destroy,
  }
}
