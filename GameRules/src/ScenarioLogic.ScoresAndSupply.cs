/*
 * Scores victory points for occupation objectives, unit losses and immediate victories, decides
 * when a scenario ends, builds the objective rows shown to the player, and computes each faction's
 * supply zones. Hex control comes from the Blue and Red controlled-zone index sets in
 * m_scenarioData. In scoring, in the display and in GetHexagonFaction, a hex counts for a side
 * only when it is in that side's set and not the other's. Per-objective points go into the Blue
 * and Red score lists by objective index, with unit-loss points in the last slot, and
 * GetObjectivesDisplay reads the same slots back. Supply zones come from a cost-bounded flood over
 * faction-held hexes from each supply point, merged so each hex keeps its best level.
 */
using System.Collections.Generic;
using System;

namespace GameRules
{
  public partial class ScenarioLogic
  {

    /// <summary>
    /// Adds each objective's per-turn points to the side that holds its hex alone. A hex found in
    /// both controlled zones scores for nobody: the Blue branch is taken, its inner test fails, and
    /// the Red branch is then skipped. The score lists are indexed by objective position, so they
    /// need at least as many entries as OccupationObjectifs. Example: an objective worth 2 per turn
    /// to Blue on a Blue-only hex raises Blue's AllTurnVictoryPoints, VictoryPointsLastTurnBlue and
    /// BluePlayerScoreList[i] by 2 each.
    /// </summary>
    public void OccupationObjectifUpdatePoints()
    {
      for (int i = 0; i < OccupationObjectifs.Count; i++)
      {
        OccupationObjectif objectif = OccupationObjectifs[i];

        if (m_scenarioData.BlueHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(objectif.coordinate)))
        {
          if (!m_scenarioData.RedHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(objectif.coordinate)))
          {
            m_scenarioData.Scores[ScenarioConstants.Faction.Blue].AllTurnVictoryPoints += objectif.VPBluePerTurn;
            m_scenarioData.VictoryPointsLastTurnBlue += objectif.VPBluePerTurn;

            m_scenarioData.BluePlayerScoreList[i] = m_scenarioData.BluePlayerScoreList[i] + objectif.VPBluePerTurn;
          }
        }
        else if (m_scenarioData.RedHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(objectif.coordinate)))
        {
          m_scenarioData.Scores[ScenarioConstants.Faction.Red].AllTurnVictoryPoints += objectif.VPRedPerTurn;
          m_scenarioData.VictoryPointsLastTurnRed += objectif.VPRedPerTurn;

          m_scenarioData.RedPlayerScoreList[i] = m_scenarioData.RedPlayerScoreList[i] + objectif.VPRedPerTurn;
        }

      }
    }

    /// <summary>
    /// Uses the same control test as the per-turn pass. It credits the end points to
    /// EndTurnVictoryPoints and to the objective's score slot, and leaves the last-turn counters
    /// untouched.
    /// </summary>
    public void OccupationObjectifEndPoints()
    {
      for (int i = 0; i < OccupationObjectifs.Count; i++)
      {
        OccupationObjectif objectif = OccupationObjectifs[i];

        if (m_scenarioData.BlueHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(objectif.coordinate)))
        {
          if (!m_scenarioData.RedHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(objectif.coordinate)))
          {
            m_scenarioData.Scores[ScenarioConstants.Faction.Blue].EndTurnVictoryPoints += objectif.VPBlueEndPoints;

            m_scenarioData.BluePlayerScoreList[i] = m_scenarioData.BluePlayerScoreList[i] + objectif.VPBlueEndPoints;
          }
        }
        else if (m_scenarioData.RedHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(objectif.coordinate)))
        {
          m_scenarioData.Scores[ScenarioConstants.Faction.Red].EndTurnVictoryPoints += objectif.VPRedEndPoints;

          m_scenarioData.RedPlayerScoreList[i] = m_scenarioData.RedPlayerScoreList[i] + objectif.VPRedEndPoints;
        }
      }
    }

    /// <summary>
    /// faction is the side that lost HealthLost, and the enemy is credited. The raw health goes
    /// into InflictedDamagePoints. The victory points are HealthLost times the scenario's VIC003
    /// parameter, rounded with WBMath.Round, and they go into the last-turn counter and the last
    /// slot of the enemy's score list. Example: 3 health lost by Blue with a VIC003 of 2 gives Red
    /// 6 points. Any faction other than Blue, Invalid included, credits Blue.
    /// </summary>
    public void LostUnitPoint(float HealthLost, ScenarioConstants.Faction faction)
    {
      int pts = WBMath.Round(HealthLost * m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC003", 1));

      if (faction == ScenarioConstants.Faction.Blue)
      {
        m_scenarioData.Scores[ScenarioConstants.Faction.Red].InflictedDamagePoints += HealthLost;
        m_scenarioData.VictoryPointsLastTurnRed += pts;

        // The last slot is the one GetObjectivesDisplay reads for its losses row.
        m_scenarioData.RedPlayerScoreList[m_scenarioData.RedPlayerScoreList.Count - 1] = m_scenarioData.RedPlayerScoreList[m_scenarioData.RedPlayerScoreList.Count - 1] + pts;
      }
      else
      {
        m_scenarioData.Scores[ScenarioConstants.Faction.Blue].InflictedDamagePoints += HealthLost;
        m_scenarioData.VictoryPointsLastTurnBlue += pts;
        m_scenarioData.BluePlayerScoreList[m_scenarioData.BluePlayerScoreList.Count - 1] = m_scenarioData.BluePlayerScoreList[m_scenarioData.BluePlayerScoreList.Count - 1] + pts;
      }
    }

    /// <summary>
    /// When one side meets its immediate-victory condition, tops up that side's Bonus so that its
    /// margin reaches the VIC005 parameter. The test and the sign of the difference change with
    /// whether the winner is the player's faction. Example: Blue wins as the player's side, VIC005
    /// is 10 and the difference is 4, so Blue gains 10 - 4 = 6; a difference of 12 adds nothing.
    /// The (int) cast truncates toward zero. StartToChoose and Invalid match no case, so no bonus
    /// is given.
    /// </summary>
    public void ImmediateVictoryPoints()
    {
      switch (WhoImmediatelyWin())
      {
        case ScenarioConstants.Faction.Blue:
          if (m_scenarioData.PlayerFaction == ScenarioConstants.Faction.Blue)
          {
            if (GetVictoryPointsDifference(false) < m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC005", 1))
              m_scenarioData.Scores[ScenarioConstants.Faction.Blue].Bonus += (int)(m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC005", 1) - GetVictoryPointsDifference(false));
          }
          else
          {
            // Winner is Blue but the player is Red: the bonus is VIC005 plus the difference,
            // granted while the difference is above -VIC005. Example: VIC005 10 and difference -4
            // give Blue 6.
            if (GetVictoryPointsDifference(false) > -m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC005", 1))
              m_scenarioData.Scores[ScenarioConstants.Faction.Blue].Bonus += (int)(m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC005", 1) + GetVictoryPointsDifference(false));
          }
          break;
        case ScenarioConstants.Faction.Red:
          if (m_scenarioData.PlayerFaction == ScenarioConstants.Faction.Red)
          {
            if (GetVictoryPointsDifference(false) < m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC005", 1))
              m_scenarioData.Scores[ScenarioConstants.Faction.Red].Bonus += (int)(m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC005", 1) - GetVictoryPointsDifference(false));
          }
          else
          {
            // Example: VIC005 10 and difference -3 pass the test (3 < 10) and give Red 10 + (-3) =
            // 7.
            if (-GetVictoryPointsDifference(false) < m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC005", 1))
              m_scenarioData.Scores[ScenarioConstants.Faction.Red].Bonus += (int)(m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC005", 1) + GetVictoryPointsDifference(false));
          }
          break;
      }
    }

    /// <summary>
    /// The immediate bonus is worked out last, after both objective passes have added their points.
    /// </summary>
    public void EndGamePoints()
    {
      OccupationObjectifUpdatePoints();
      OccupationObjectifEndPoints();
      ImmediateVictoryPoints();

    }

    /// <summary>
    /// The solo check ends the game once the turn counter has passed m_endTurn and the first
    /// impulsion of that next turn has begun, or on destruction or immediate victory. The terms are
    /// tested left to right and stop at the first true one.
    /// </summary>
    public bool IsEndGameSolo()
    {
      return (IsEndGame_EndScenarioPreviousImpulsion() || IsEndGame_Destruction()) || IsEndGame_ImmediateVictory();
    }

    /// <summary>
    /// The multiplayer check ends on the last impulsion of m_endTurn itself. Example: with
    /// m_endTurn 8 and a max impulsion of 3, it becomes true at turn 8, impulsion 3, while the solo
    /// check waits for turn 9, impulsion 1.
    /// </summary>
    public bool IsEndGameMultiPlayer()
    {
      return (IsEndGame_EndScenarioThisImpulsion() || IsEndGame_Destruction()) || IsEndGame_ImmediateVictory();
    }

    /// <summary>
    /// True when one or both factions have no stack left in m_stacks.
    /// </summary>
    public bool IsEndGame_Destruction()
    {
      return WhoIsDead() != ScenarioConstants.Faction.Invalid;
    }

    public bool IsEndGame_ImmediateVictory()
    {
      return WhoImmediatelyWin() != ScenarioConstants.Faction.Invalid;
    }

    public bool IsEndGame_EndScenarioThisImpulsion()
    {
      return ((m_scenarioData.CurrentTurn == m_endTurn) && (m_scenarioData.CurrentImpulsion == GetMaxImpulsion()));
    }

    public bool IsEndGame_EndScenarioPreviousImpulsion()
    {
      return ((m_scenarioData.CurrentTurn > m_endTurn) && (m_scenarioData.CurrentImpulsion == 1));
    }

    /// <summary>
    /// Counts, for each side, how many of its immediate objective hexes lie in its own controlled
    /// zone; unlike occupation scoring, a hex also in the enemy zone still counts here. A condition
    /// of 0 means every listed hex must be held, and any other value is the minimum count needed.
    /// Example: Blue lists 4 hexes with condition 3 and holds 3, so Blue wins; with condition 0 it
    /// would need all 4. A side with an empty list never wins this way. Returns StartToChoose when
    /// both win, and Invalid when neither does or ImmediateVictoryIsPossible is false.
    /// </summary>
    ScenarioConstants.Faction WhoImmediatelyWin()
    {
      if (ImmediateVictoryIsPossible())
      {
        int blueHexaInRedZone = 0;
        int redHexaInBlueZone = 0;

        foreach (var zone in ImmediateObjectifBlue)
        {
          var coord = zone;

          if (m_scenarioData.BlueHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(coord)))
            blueHexaInRedZone++;

        }

        foreach (var zone in ImmediateObjectifRed)
        {
          var coord = zone;

          if (m_scenarioData.RedHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(coord)))
            redHexaInBlueZone++;

        }

        bool IsRedWin = false;
        bool IsBlueWin = false;

        if (ImmediateObjectifBlue.Count != 0)
        {
          if (ImmediateVictoryConditionBlue() == 0)
          {
            if (blueHexaInRedZone == ImmediateObjectifBlue.Count) IsBlueWin = true;
          }
          else
          {
            if (blueHexaInRedZone >= ImmediateVictoryConditionBlue()) IsBlueWin = true;
          }
        }

        if (ImmediateObjectifRed.Count != 0)
        {
          if (ImmediateVictoryConditionRed() == 0)
          {
            if (redHexaInBlueZone == ImmediateObjectifRed.Count) IsRedWin = true;
          }
          else
          {
            if (redHexaInBlueZone >= ImmediateVictoryConditionRed()) IsRedWin = true;
          }


        }

        if (IsRedWin && IsBlueWin)
          return ScenarioConstants.Faction.StartToChoose;
        else if (IsBlueWin)
          return ScenarioConstants.Faction.Blue;
        else if (IsRedWin)
          return ScenarioConstants.Faction.Red;
        else
          return ScenarioConstants.Faction.Invalid;
      }
      else
      {
        return ScenarioConstants.Faction.Invalid;
      }
    }

    /// <summary>
    /// Reports the faction with no stacks in m_stacks; stacks of any other faction are ignored. An
    /// empty m_stacks marks both sides dead and returns StartToChoose, while Invalid means both
    /// sides still have stacks.
    /// </summary>
    ScenarioConstants.Faction WhoIsDead()
    {
      bool IsRedStackDead = true;
      bool IsBlueStackDead = true;

      foreach (StackLogic stack in m_stacks)
      {
        if (stack.GetStackFaction() == ScenarioConstants.Faction.Blue)
          IsBlueStackDead = false;
        else if (stack.GetStackFaction() == ScenarioConstants.Faction.Red)
          IsRedStackDead = false;
      }

      if (IsBlueStackDead && IsRedStackDead)
        return ScenarioConstants.Faction.StartToChoose;
      else if (IsBlueStackDead)
        return ScenarioConstants.Faction.Blue;
      else if (IsRedStackDead)
        return ScenarioConstants.Faction.Red;
      else
        return ScenarioConstants.Faction.Invalid;
    }

    /// <summary>
    /// Maps Blue and Red to each other; every other value gives Invalid.
    /// </summary>
    public ScenarioConstants.Faction GetEnemyFaction(ScenarioConstants.Faction faction)
    {
      if (faction == ScenarioConstants.Faction.Blue)
        return ScenarioConstants.Faction.Red;
      else if (faction == ScenarioConstants.Faction.Red)
        return ScenarioConstants.Faction.Blue;
      else
        return ScenarioConstants.Faction.Invalid;
    }

    /// <summary>
    /// Zeroes the per-turn counters that OccupationObjectifUpdatePoints and LostUnitPoint add to,
    /// and empties LostUnits. Without this call at the start of a turn, those counters keep the
    /// previous turn's totals.
    /// </summary>
    public void ResetTurnBeginningInfos()
    {
      m_scenarioData.VictoryPointsLastTurnBlue = 0;
      m_scenarioData.VictoryPointsLastTurnRed = 0;

      m_scenarioData.LostUnits.Clear();
    }

    /// <summary>
    /// Builds the objective rows for the player's faction: principal objectives grouped by
    /// description index, one combined row for all secondary objectives, and a losses row when unit
    /// losses score. The key suffix and the score list follow PlayerFaction, and index walks the
    /// objectives in step with that score list. BattleName.Substring(3, 2) throws unless BattleName
    /// has at least five characters.
    /// </summary>
    public List<ObjectiveDisplay> GetObjectivesDisplay()
    {
      var keySuffix = "003";
      var playerScoreList = ScenarioDatas.BluePlayerScoreList;
      if (ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Red)
      {
        keySuffix = "006";
        playerScoreList = ScenarioDatas.RedPlayerScoreList;
      }

      var key = "WBCOMB" + BattleName.Substring(3, 2) + ScenarioDataHelper.GetScenarioName(ScenarioDatas.ExcelId) + keySuffix;

      var objDisplayList = new List<ObjectiveDisplay>();

      int index = 0;

      var secondaryObjHexagonCount = 0;
      var secondaryObjPoints = 0;
      var secondaryObjPointsPerTurn = 0;
      var secondaryObjPointsEndTurn = 0;
      bool secondaryObj = false;
      bool secondaryObjCompleted = true;

      foreach (var occupationObjectif in this.OccupationObjectifs)
      {
        if (occupationObjectif.type == ObjectifType.Principal)
        {
          // The lookup rebuilds key plus a one-based index from each entry's m_objText and
          // m_objIndex. An entry built below with objectifDecriptionIndex 2 is stored with index 1
          // and matches key followed by 2, so all hexes sharing a description index fold into the
          // first entry made for it.
          var objDisplay = objDisplayList.Find(objD => objD.m_objText + (objD.m_objIndex + 1) == (key + occupationObjectif.objectifDecriptionIndex));
          if (objDisplay == null)
          {
            // The first hex of a group fixes the row's per-turn and end values and its initial
            // active flag. The row is typed Immediate when that hex is also in the player's
            // immediate-victory list.
            var occupationObjectifSuccess = DoesPlayerControl(occupationObjectif.coordinate);
            if (m_scenarioData.PlayerFaction == ScenarioConstants.Faction.Blue)
            {
              if (ImmediateObjectifBlue.Contains(occupationObjectif.coordinate))
                objDisplayList.Add(new ObjectiveDisplay(key, occupationObjectif.objectifDecriptionIndex - 1, "subtext", playerScoreList[index], occupationObjectif.VPBluePerTurn, occupationObjectif.VPBlueEndPoints, occupationObjectifSuccess, null, ObjectifType.Immediate, occupationObjectif.coordinate));
              else
                objDisplayList.Add(new ObjectiveDisplay(key, occupationObjectif.objectifDecriptionIndex - 1, "subtext", playerScoreList[index], occupationObjectif.VPBluePerTurn, occupationObjectif.VPBlueEndPoints, occupationObjectifSuccess, null, ObjectifType.Principal, occupationObjectif.coordinate));
            }
            else
            {
              if (ImmediateObjectifRed.Contains(occupationObjectif.coordinate))
                objDisplayList.Add(new ObjectiveDisplay(key, occupationObjectif.objectifDecriptionIndex - 1, "subtext", playerScoreList[index], occupationObjectif.VPRedPerTurn, occupationObjectif.VPRedEndPoints, occupationObjectifSuccess, null, ObjectifType.Immediate, occupationObjectif.coordinate));
              else
                objDisplayList.Add(new ObjectiveDisplay(key, occupationObjectif.objectifDecriptionIndex - 1, "subtext", playerScoreList[index], occupationObjectif.VPRedPerTurn, occupationObjectif.VPRedEndPoints, occupationObjectifSuccess, null, ObjectifType.Principal, occupationObjectif.coordinate));
            }
          }
          else
          {
            // Each later hex of the same group adds its scored points and raises the hex count.
            // One immediate hex makes the whole row Immediate, and one hex the player does not
            // hold alone marks the row inactive.
            objDisplay.m_points += playerScoreList[index];
            objDisplay.m_hexCount++;
            if (m_scenarioData.PlayerFaction == ScenarioConstants.Faction.Blue)
            {
              if (ImmediateObjectifBlue.Contains(occupationObjectif.coordinate))
                objDisplay.m_type = ObjectifType.Immediate;
            }
            else
            {
              if (ImmediateObjectifRed.Contains(occupationObjectif.coordinate))
                objDisplay.m_type = ObjectifType.Immediate;
            }

            if (!DoesPlayerControl(occupationObjectif.coordinate))
            {
              objDisplay.m_active = false;
            }
          }
        }
        else
        {
          // All non-principal objectives collapse into one row. Their points are summed, the
          // per-turn and end values are those of the last secondary objective seen, and the row
          // counts as completed only if the player holds every secondary hex alone.
          secondaryObj = true;
          secondaryObjPoints += playerScoreList[index];
          if (m_scenarioData.PlayerFaction == ScenarioConstants.Faction.Blue)
          {
            secondaryObjPointsPerTurn = occupationObjectif.VPBluePerTurn;
            secondaryObjPointsEndTurn = occupationObjectif.VPBlueEndPoints;
          }
          else
          {
            secondaryObjPointsPerTurn = occupationObjectif.VPRedPerTurn;
            secondaryObjPointsEndTurn = occupationObjectif.VPRedEndPoints;
          }

          if (!DoesPlayerControl(occupationObjectif.coordinate))
          {
            secondaryObjCompleted = false;
          }
        }
        index++;
      }

      var battle = ScenarioDataHelper.GetBattleName(ScenarioDatas.ExcelId);

      if (secondaryObj)
      {
        // Passes null as the coordinate, since this row stands for several hexes.
        objDisplayList.Add(new ObjectiveDisplay(battle + "TRABSM001", 0, "subtext", secondaryObjPoints, secondaryObjPointsPerTurn, secondaryObjPointsEndTurn, secondaryObjCompleted, null, ObjectifType.Secondary, null));
      }

      // A zero or negative VIC003 gives no losses row. Otherwise the row shows the last score-list
      // slot, where LostUnitPoint puts loss points, with the modifier in the per-turn column.
      var unitLostPointsModifier = m_parametersData.GetParameterFloat(m_scenarioData.ExcelId + "VIC003", 1);
      if (unitLostPointsModifier > 0)
      {
        objDisplayList.Add(new ObjectiveDisplay(battle + "TRABSM002", 0, "subtext", playerScoreList[playerScoreList.Count - 1], unitLostPointsModifier, 0, false, null, ObjectifType.Losses, null));
      }

      return objDisplayList;
    }

    /// <summary>
    /// Works like GetObjectivesDisplay but groups every objective, secondary ones included, by
    /// description index. It passes the first objective of each group in place of per-turn and end
    /// values, and types every row Invalid.
    /// </summary>
    public List<ObjectiveDisplay> GetObjectivesDisplay3D()
    {
      var keySuffix = "003";
      var playerScoreList = ScenarioDatas.BluePlayerScoreList;
      if (ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Red)
      {
        keySuffix = "006";
        playerScoreList = ScenarioDatas.RedPlayerScoreList;
      }

      var key = "WBCOMB" + BattleName.Substring(3, 2) + ScenarioDataHelper.GetScenarioName(ScenarioDatas.ExcelId) + keySuffix;

      var objDisplayList = new List<ObjectiveDisplay>();

      int index = 0;
      foreach (var occupationObjectif in this.OccupationObjectifs)
      {
        var objDisplay = objDisplayList.Find(objD => objD.m_objText + (objD.m_objIndex + 1) == (key + occupationObjectif.objectifDecriptionIndex));
        if (objDisplay == null)
        {
          var occupationObjectifSuccess = DoesPlayerControl(occupationObjectif.coordinate);
          objDisplayList.Add(new ObjectiveDisplay(key, occupationObjectif.objectifDecriptionIndex - 1, "subtext", playerScoreList[index], 0, 0, occupationObjectifSuccess, occupationObjectif, ObjectifType.Invalid, null));
        }
        else
        {
          objDisplay.m_points += playerScoreList[index];
          objDisplay.m_hexCount++;
          if (!DoesPlayerControl(occupationObjectif.coordinate))
          {
            objDisplay.m_active = false;
          }
        }
        index++;
      }

      return objDisplayList;
    }

    /// <summary>
    /// True only when the hex is in the player's controlled zone and not in the other side's. A
    /// contested hex, a hex held by neither side, or one held by the enemy returns false.
    /// </summary>
    public bool DoesPlayerControl(MapCoordinate coord)
    {
      if (m_scenarioData.BlueHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(coord)))
      {
        if (!m_scenarioData.RedHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(coord)))
        {
          if (m_scenarioData.PlayerFaction == ScenarioConstants.Faction.Blue)
          {
            return true;
          }
        }
      }
      else
      {
        if (m_scenarioData.RedHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(coord)))
        {

          if (m_scenarioData.PlayerFaction == ScenarioConstants.Faction.Red)
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Uses the same exclusive-control rule as DoesPlayerControl but names the holder; contested
    /// and unheld hexes both give Invalid.
    /// </summary>
    public ScenarioConstants.Faction GetHexagonFaction(MapCoordinate coord)
    {
      if (m_scenarioData.BlueHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(coord)))
      {
        if (!m_scenarioData.RedHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(coord)))
        {
          return ScenarioConstants.Faction.Blue;
        }
      }
      else
      {
        if (m_scenarioData.RedHexagonIndexControledZone.Contains(m_logicMap.GetIndexByGridCoord(coord)))
        {
          return ScenarioConstants.Faction.Red;
        }
      }

      return ScenarioConstants.Faction.Invalid;
    }

    /// <summary>
    /// Takes effect on the next end-of-game check, since both end-of-scenario tests compare the
    /// current turn with m_endTurn.
    /// </summary>
    public void OverwriteEndTurn(int newEndTurnValue)
    {
      m_endTurn = newEndTurnValue;
    }

    #region Supply Zones & Supply Levels

    /// <summary>
    /// Both maps hold what InitializeSupplyZones last computed, keyed by hexagon, with the best
    /// level any supply point gave each hex.
    /// </summary>
    public Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel> RedSupplyHexes { get { return m_redSupplyHexes; } }
    public Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel> BlueSupplyHexes { get { return m_blueSupplyHexes; } }




    /// <summary>
    /// Rebuilds both supply maps. ComputeSupplyZoneFaction clears the shared link-cost cache at its
    /// start, so the Blue pass does not reuse costs cached during the Red pass.
    /// </summary>
    public void InitializeSupplyZones()
    {
      m_redSupplyHexes = ComputeSupplyZoneFaction(RedSupplyZones, ScenarioConstants.Faction.Red, "MAR");
      m_blueSupplyHexes = ComputeSupplyZoneFaction(BlueSupplyZones, ScenarioConstants.Faction.Blue, "MAB");
    }

    /// <summary>
    /// Reads up to 20 supply points per faction from parameters keyed ExcelId plus "MAB" for Blue
    /// or "MAR" for Red, plus a number starting at "001". Reading stops at the first entry whose
    /// string has no comma, so a gap in the numbering ends the list early. Points are appended to
    /// the existing lists.
    /// </summary>
    private void CreateSupplyZones()
    {
      int index = 1;
      string point = m_scenarioData.ExcelId + "MAB001";
      while (index <= 20 && m_parametersData.GetParameterString(point, 1).Contains(","))
      {
        var coord = m_parametersData.GetParameterMapCoordinate(point, 1);
        m_blueSupplyZones.Add(coord);

        index++;
        point = m_scenarioData.ExcelId + "MAB" + ScenarioDataHelper.FastConvertNumberToString(index);
      }

      index = 1;
      point = m_scenarioData.ExcelId + "MAR001";
      while (index <= 20 && m_parametersData.GetParameterString(point, 1).Contains(","))
      {
        var coord = m_parametersData.GetParameterMapCoordinate(point, 1);
        m_redSupplyZones.Add(coord);

        index++;
        point = m_scenarioData.ExcelId + "MAR" + ScenarioDataHelper.FastConvertNumberToString(index);
      }
    }

    /// <summary>
    /// Runs the flood from the first Red supply point only and discards the result; RedSupplyZones
    /// must not be empty.
    /// </summary>
    public void DebugComputeSupplyZoneFaction()
    {
      ComputeSupplyZoneSinglePoint(RedSupplyZones[0], ScenarioConstants.Faction.Red, "MAR");
    }

    /// <summary>
    /// Merges the flood of every supply point the faction currently controls into one map, skipping
    /// points outside the controlled zone. The link-cost cache is cleared first and then shared by
    /// every point in this call, so each neighbor link's cost is computed once per call. When two
    /// points reach the same hex, the level with the lower enum value is kept, and an Invalid value
    /// never replaces a stored one. Example: levels of integer value 2 and 1 for one hex leave 1.
    /// </summary>
    public Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel> ComputeSupplyZoneFaction(List<MapCoordinate> supplyList, ScenarioConstants.Faction faction, string factionSupplyId)
    {
      var zoneComputed = new Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel>();
      Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel> hexagonsSupply = null;
      var availableFactionHexagon = GetFactionControledZone(faction);

      m_linkCostForCurrentPathfind.Clear();

      foreach (var supply in supplyList)
      {
        if (availableFactionHexagon.Contains(supply))
        {
          hexagonsSupply = ComputeSupplyZoneSinglePoint(supply, faction, factionSupplyId);
          foreach (var hexSup in hexagonsSupply)
          {
            var tmp = ScenarioConstants.SupplyLevel.Invalid;
            var alreadyCreatedZone = zoneComputed.TryGetValue(hexSup.Key, out tmp);
            if (alreadyCreatedZone)
            {
              // tmp holds the stored level; it is replaced only by a lower, non-Invalid one.
              if ((int)tmp > (int)hexSup.Value && hexSup.Value != ScenarioConstants.SupplyLevel.Invalid)
              {
                zoneComputed[hexSup.Key] = hexSup.Value;

              }
            }
            else
            {
              zoneComputed.Add(hexSup.Key, hexSup.Value);
            }
          }
          hexagonsSupply.Clear();
          WBProfilerManager.Instance.StopProfiling();
        }
      }
      return zoneComputed;
    }

    /// <summary>
    /// Finds the cheapest supply movement cost from supplyPoint to every faction-held hex it can
    /// reach, then turns each cost into a supply level. It expands in waves: each wave relaxes the
    /// neighbors of the current frontier. Any hex whose cost was set or lowered within the
    /// SupplyHelper movement budget joins the next frontier, so the loop ends when a wave improves
    /// nothing. Neighbors off the map, with no terrain, or outside the faction's controlled zone
    /// are never entered. A missing start hex logs an error and yields an empty map.
    /// </summary>
    private Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel> ComputeSupplyZoneSinglePoint(MapCoordinate supplyPoint, ScenarioConstants.Faction faction, string factionSupplyId)
    {
      HexagonLogic hexaNeighbor;
      var nextHexaDico = new Dictionary<HexagonLogic, int>();
      var hexaMinCost = new Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel>();
      var hexaAlreadyVisted = new Dictionary<HexagonLogic, bool>();
      // maxPointForHex is the movement budget; costs above it are recorded as out of range below.
      float maxPointForHex = SupplyHelper.GetMovementsPoints(this);
      HexagonLogic hexaLogStart = m_logicMap.GetHexagonByGridCoord(supplyPoint);
      var availableFactionHexagon = GetFactionControledZone(faction);
      // The HashSet copy turns the membership test made for every neighbor into a hash lookup.
      var availableFactionHexagonHash = new HashSet<MapCoordinate>(availableFactionHexagon);

      var linkCost = new Dictionary<HexagonLogic, float>();
      if (!(hexaLogStart == null))
      {
        float cost;
        List<HexagonLogic> pathNodes = new List<HexagonLogic>();
        List<HexagonLogic> newPathNodesAdded = new List<HexagonLogic>();
        pathNodes.Add(hexaLogStart);
        Dictionary<HexagonLogic, float> minCosts = new Dictionary<HexagonLogic, float>();
        //calculate cost of the first point
        minCosts.Add(hexaLogStart, 0);
        // The comparer is handed minCosts itself, not a copy, so the sort below sees every cost
        // written during the flood.
        StackLogic.HexagonMinCostComparer hexaCompare = new StackLogic.HexagonMinCostComparer();
        hexaCompare.m_minPathCosts = minCosts;
        // Four thresholds from parameters SUPDSH003 to SUPDSH006, column 2, which
        // GetSupplyLevelByDistance uses to turn a cost into a level.
        float[] thresholdToLevel = new float[]
        {
          ParametersData.GetParameterFloat(this.BattleName + "SUPDSH003", 2),
          ParametersData.GetParameterFloat(this.BattleName + "SUPDSH004", 2),
          ParametersData.GetParameterFloat(this.BattleName + "SUPDSH005", 2),
          ParametersData.GetParameterFloat(this.BattleName + "SUPDSH006", 2)
        };

        bool alreadyAddedHex = false;
        int newPathNodesAddedCount = 0;
        int[] gaps = new int[] { 1, 3, 7, 21, 48, 112, 336, 861, 1968, 4592, 13776, 33936, 86961, 198768, 463792, 1391376, 3402672, 8382192, 21479367, 49095696, 114556624, 343669872, 52913488, 2085837936 };

        while (pathNodes.Count > 0)
        {
          newPathNodesAdded.Clear();
          foreach (HexagonLogic logNode in pathNodes)
          {
            foreach (NeighborHexagonLink neighborLink in logNode.m_neighbors)
            {
              hexaNeighbor = LogicMap.GetHexagonByGridCoord(neighborLink.neighborCoordinate);
              if (hexaNeighbor == null)
              {
                continue;
              }
              if (hexaNeighbor.m_terrainType == TerrainTypes.none)
              {
                continue;
              }
              if (!availableFactionHexagonHash.Contains(hexaNeighbor.m_gridCoordinates)) 
              {
                continue;
              }

              // Costs are cached per source hex, then per neighbor, in
              // m_linkCostForCurrentPathfind. The first visit to a source hex creates its inner
              // map holding this neighbor.
              if (m_linkCostForCurrentPathfind.TryGetValue(logNode, out linkCost))
              {
                if (!linkCost.TryGetValue(hexaNeighbor, out cost))
                {
                  cost = GetNeighborSupplyMovementCost(logNode, hexaNeighbor);
                  linkCost.Add(hexaNeighbor, cost);
                }
              }
              else
              {
                cost = GetNeighborSupplyMovementCost(logNode, hexaNeighbor);
                m_linkCostForCurrentPathfind.Add(logNode, new Dictionary<HexagonLogic, float>()
                {
                  {hexaNeighbor,cost}
                });
              }
              // Example: a frontier hex at cost 3 with a link cost of 2 offers 5. With a budget of
              // 6, the neighbor is recorded at 5 or lowered to 5, and it is expanded in the next
              // wave.
              float newMinCost = minCosts[logNode] + cost;
              alreadyAddedHex = minCosts.ContainsKey(hexaNeighbor);
              if (newMinCost <= maxPointForHex && !alreadyAddedHex)
              {
                minCosts.Add(hexaNeighbor, newMinCost);
                newPathNodesAdded.Add(hexaNeighbor);
              }
              else if (newMinCost <= maxPointForHex && newMinCost < minCosts[hexaNeighbor] && alreadyAddedHex)
              {
                minCosts[hexaNeighbor] = newMinCost;
                newPathNodesAdded.Add(hexaNeighbor);
              }
              else
              {
                // A neighbor first seen beyond the budget is still recorded, at maxPointForHex +
                // 0.01, but it is never expanded. It appears in the result with whatever level
                // GetSupplyLevelByDistance gives just past the budget. A cheaper in-budget path
                // found later still lowers it, because that path beats the marker.
                if (!alreadyAddedHex) minCosts.Add(hexaNeighbor, maxPointForHex + 0.01f);
              }
            }
          }
          // A hex improved by several frontier hexes in one wave is added once per improvement, so
          // the next frontier can hold duplicates.
          pathNodes = new List<HexagonLogic>(newPathNodesAdded);
          newPathNodesAddedCount = pathNodes.Count;

          //Sorting Pathnodes
          int gapIndex = gaps.Length / gaps[0];
          // Shell sort of the new frontier using the comparer. gapIndex starts at gaps.Length /
          // gaps[0], which is the table length since gaps[0] is 1, and counts down. The passes
          // therefore end with gap 1, a plain insertion sort that leaves the list fully ordered.
          // Gaps not below newPathNodesAddedCount run no iterations.
          while (gapIndex-- > 0)
          {
            int gap = gaps[gapIndex];
            for (int i = gap; i < newPathNodesAddedCount; ++i)
            {
              int j = i - gap;
              // Insertion step: shifts the entries that sort after currentLink gap places right
              // until currentLink's slot is found.
              if (hexaCompare.Compare(pathNodes[i], pathNodes[j]) < 0)
              {
                var currentLink = pathNodes[i];
                while (true)
                {
                  pathNodes[j + gap] = pathNodes[j];
                  j -= gap;
                  if (!(j >= 0 && hexaCompare.Compare(currentLink, pathNodes[j]) < 0)) break;
                }
                pathNodes[j + gap] = currentLink;
              }
            }
          }
        }
        // Every recorded hex becomes a level via the four thresholds, including the start hex and
        // any capped out-of-range ones.
        foreach (var hexDistance in minCosts)
        {
          hexaMinCost.Add(hexDistance.Key, GetSupplyLevelByDistance(hexDistance.Value, thresholdToLevel));
        }
      }
      else
      {
        WBDebug.LogError("[ComputeSupplyZoneSinglePoint] x " + supplyPoint.m_x + " y " + supplyPoint.m_y + ", hexagon does not exist", true);
      }
      return hexaMinCost;
    }


    /// <summary>
    /// Returns the link's entry cost from GetSupplyEnterHexagonPMCost, floored at -1 by Math.Max.
    /// Throws when the two hexes are not linked neighbors. Example: an entry cost of 2 gives 2.
    /// </summary>
    private float GetNeighborSupplyMovementCost(HexagonLogic startHexagon, HexagonLogic destinationHexagon)
    {
      float cost = -1;
      float tmpCost;

      var neighborHexagonLink = startHexagon.GetNeighborLinkByGridCoords(destinationHexagon.m_gridCoordinates);
      if (neighborHexagonLink != null)
      {
        tmpCost = GetSupplyEnterHexagonPMCost(neighborHexagonLink, destinationHexagon.m_terrainType);
        cost = Math.Max(cost, tmpCost);
      }
      else
      {
        throw new System.Exception("StackLogic> Error, GetNeighborHexagon could not find link between the two hexagons! start : " + startHexagon.m_gridCoordinates.PrintString() + " - destination : " + destinationHexagon.m_gridCoordinates.PrintString());
      }

      return cost;
    }

    /*** ================================== ***/
    /*** Helper method for supply calculation ***/

    public float GetSupplyInfraPMCost(InfrastructureTypes infra)
    {
      // Reads the GRUNUM400 parameter row at the column mapped for this infrastructure type.
      return ParametersData.GetParameterFloat(BattleName + "GRUNUM400", (int)ParametersConstantsHelper.InfrastructureCostColumns[infra]);
    }

    public float GetSupplyTerrainMaxPMCost(TerrainTypes terrain)
    {
      // The initial -1 is overwritten by the parameter read.
      float res = -1f;
      res = ParametersData.GetParameterFloat(BattleName + "GRUNUM400", (int)ParametersConstantsHelper.TerrainCostColumns[terrain]);
      return res;
    }

		/// <summary>
		/// Does the same lookup as GetNeighborSupplyMovementCost without the -1 floor, and throws
		/// when the hexes are not linked.
		/// </summary>
		public float GetNeighborMovementCost(HexagonLogic startHexagon, HexagonLogic destinationHexagon)
		{
			float cost = -1;

			var neighborHexagonLink = startHexagon.GetNeighborLinkByGridCoords(destinationHexagon.m_gridCoordinates);
			if (neighborHexagonLink != null)
			{
				cost = GetSupplyEnterHexagonPMCost(neighborHexagonLink, destinationHexagon.m_terrainType);
			}
			else
			{
				throw new System.Exception("ScenarioLogic> Error, GetNeighborHexagon could not find link between the two hexagons! start : " + startHexagon.m_gridCoordinates.PrintString() + " - destination : " + destinationHexagon.m_gridCoordinates.PrintString());
			}

			return cost;
		}

    /// <summary>
    /// Infrastructure on the link sets the cost alone, ignoring separator and terrain. Otherwise
    /// the cost is the separator's cost, if any, plus the terrain's, with 99 for no terrain.
    /// Example: a separator costing 1 into terrain costing 2 gives 3, while the same link with
    /// infrastructure costs only the infrastructure value. The flood in
    /// ComputeSupplyZoneSinglePoint skips no-terrain hexes before asking for a cost.
    /// </summary>
    public float GetSupplyEnterHexagonPMCost(NeighborHexagonLink neighborHexagonLink, TerrainTypes terrain)
    {
      float cost = 0;
      if (neighborHexagonLink.infrastructureType != InfrastructureTypes.none)
      {
        cost = ParametersData.GetParameterFloat(BattleName + "GRUNUM400", (int)ParametersConstantsHelper.InfrastructureCostColumns[neighborHexagonLink.infrastructureType]);
      }
      else
      {
        if (neighborHexagonLink.separatorType != SeparatorTypes.none)
        {
          cost += ParametersData.GetParameterFloat(BattleName + "GRUNUM400", (int)ParametersConstantsHelper.SeparatorCostColumns[neighborHexagonLink.separatorType]);
        }
        if (terrain != TerrainTypes.none)
        {
          cost += ParametersData.GetParameterFloat(BattleName + "GRUNUM400", (int)ParametersConstantsHelper.TerrainCostColumns[terrain]);
        }
        else
        {
          cost += 99;
        }
      }
      return cost;
    }



    /// <summary>
    /// Returns the supply point list for Blue or Red and null for any other faction, so callers
    /// must handle null.
    /// </summary>
    public List<MapCoordinate> GetSupplyPoints(ScenarioConstants.Faction faction)
    {
      switch (faction)
      {
        case ScenarioConstants.Faction.Blue:
          return BlueSupplyZones;
        case ScenarioConstants.Faction.Red:
          return RedSupplyZones;

      }
      return null;

    }
    #endregion
  }
}
