/*
 * Resolves a bombing of the stack on the target hex. Ground stacks and air units from the actor
 * list are marked as attacking, and attack points are computed before and after
 * ComputeAirUnitPreCombat. The main bombing table and the defender's losses are then applied.
 * Along the way, ExecuteAction gathers the hexes each side occupies or controls and passes them
 * through IsAConflictZone, which keeps those touched by the opposing faction's zone of control.
 * After the losses, RemoveNotDeadStack trims that list to hexes left empty or holding invisible
 * stacks, and the borders are redrawn over them.
 */
using System;
using System.Collections.Generic;

namespace GameRules
{

    [Serializable]
    public class BombingAction : WBAction
    {


        public BombingAction(MapCoordinate targetCoordinates, List<string> actorsList) : base(targetCoordinates, actorsList)
        {
            ActionType = WBActionType.Bombing;
        }

        public BombingAction(WBAction cpy) : base(cpy)
        {
            ActionType = WBActionType.Bombing;
        }

        /// <summary>
        /// The action is realizable only when the target hex holds a stack; ExecuteAction relies on
        /// this, since it uses that stack later without checking it again.
        /// </summary>
        public override bool IsRealizable(ScenarioLogic scenarioLogic)
        {
            return scenarioLogic.LogicMap.GetHexagonByGridCoord(TargetCoordinates).StackLogic != null;
        }

        public override bool ExecuteAction(ScenarioLogic scenarioLogic)
        {
            if (!IsRealizable(scenarioLogic))
                return false;

            // The list is filled first with attacker hexes, then cleared and reused for the
            // defender's own hex plus its ZocList.
            List<HexagonLogic> tmpZOC = new List<HexagonLogic>();

            List<HexagonLogic> conflictZone = new List<HexagonLogic>();

            // Each attacker stack adds its own hex and, when present, its ZocList, and each of its
            // selected units is passed to ApplyUnitAttack.
            List<StackLogic> tmpStacks = scenarioLogic.GetStacksWithSelectedUnitsFromActorsList(ActorsList);
            foreach (StackLogic tmpStackLogicAttaquant in tmpStacks)
            {
                tmpZOC.Add(tmpStackLogicAttaquant.CurrentOccupiedHexagon);
                if (tmpStackLogicAttaquant.ZocList != null)
                    tmpZOC.AddRange(tmpStackLogicAttaquant.ZocList);

                foreach (UnitData tmpUnitData in tmpStackLogicAttaquant.SelectedUnits)
                {
                    UnitData tmpUnitDataFinie = tmpUnitData;
                    scenarioLogic.ApplyUnitAttack(tmpUnitDataFinie);
                }
            }

            // The attackers' faction comes from the first stack alone; with no ground stacks, as
            // in an air-only bombing, conflictZone stays empty here.
            if (tmpStacks.Count != 0)
                conflictZone = IsAConflictZone(tmpZOC, tmpStacks[0].GetStackFaction(), conflictZone);

            tmpZOC.Clear();

            List<AirUnitLogic> tmpAirUnitList = scenarioLogic.GetAndSelectAirUnitsFromActorsList(ActorsList);

            foreach (AirUnitLogic tmpAirUnitLogic in tmpAirUnitList)
            {
                scenarioLogic.ApplyUnitAttack(tmpAirUnitLogic.AirUnitData);
            }

            // les stacks en défense
            StackLogic tmpStackLogicDefenseur = scenarioLogic.LogicMap.GetHexagonByGridCoord(TargetCoordinates).StackLogic;
            tmpZOC.Add(tmpStackLogicDefenseur.CurrentOccupiedHexagon);
            if (tmpStackLogicDefenseur.ZocList != null)
                tmpZOC.AddRange(tmpStackLogicDefenseur.ZocList);

            // The attacker hexes found above are passed as existAlready, so a hex found for both
            // sides is added only once.
            conflictZone.AddRange(IsAConflictZone(tmpZOC, tmpStackLogicDefenseur.GetStackFaction(), conflictZone));

            // The first result is copied into DCARatioLoss and RatioBeforeDCA.m_attack. After
            // ComputeAirUnitPreCombat, the points are recomputed with GetAirUnitsCanFight, and
            // DCARatioLoss becomes the difference, e.g. 12 points before and 9 after gives 3. The
            // order of these calls is what makes that difference meaningful.
            scenarioLogic.ComputeBombingAttackPoints(tmpStacks, tmpAirUnitList, tmpStackLogicDefenseur);

            // initialisation pour la perte de DCA
            scenarioLogic.DCARatioLoss = scenarioLogic.BombingAttackPoints;

            scenarioLogic.RatioBeforeDCA = new CombatRatio();
            scenarioLogic.RatioBeforeDCA.m_attack = scenarioLogic.BombingAttackPoints;
            scenarioLogic.ComputeAirUnitPreCombat(tmpAirUnitList, tmpStackLogicDefenseur, true);

            // recompute des AP après perte possible qqes AirUnit
            scenarioLogic.ComputeBombingAttackPoints(tmpStacks, scenarioLogic.GetAirUnitsCanFight(), tmpStackLogicDefenseur);

            // calcul de la perte des DCA sur les AP
            scenarioLogic.DCARatioLoss -= scenarioLogic.BombingAttackPoints;

            scenarioLogic.ComputeBombingMainTableResult();

            // Losses are applied before RemoveNotDeadStack, so its check of each hex's stack runs
            // on the state after this bombing.
            scenarioLogic.ComputeBombingLosses(tmpStackLogicDefenseur);



            // The surviving hexes are converted to map coordinates and redrawn for the active
            // faction.
            conflictZone = RemoveNotDeadStack(conflictZone);

            scenarioLogic.UpdateBorder(HexagonLogic.ConvertHexagonLogicToMapCoordinate(conflictZone), scenarioLogic.ScenarioDatas.ActiveFaction);

            // Calcul du temps de fatigue de l'Unité
            foreach (UnitData tmpUnitData in tmpStackLogicDefenseur.SelectedUnits)
            {
                if (tmpUnitData != null)
                    tmpStackLogicDefenseur.ComputeAfterBombingFatigue(tmpUnitData);
            }

            return true;
        }

        /// <summary>
        /// Returns hexes of zocList that are not in existAlready and where the opposite faction has
        /// a zoc type other than NoZoc. Blue checks zocTypeRed and Red checks zocTypeBlue; any
        /// other faction value yields an empty list. Duplicates within zocList itself are kept.
        /// </summary>
        private List<HexagonLogic> IsAConflictZone(List<HexagonLogic> zocList, ScenarioConstants.Faction faction, List<HexagonLogic> existAlready)
        {
            List<HexagonLogic> conflictZone = new List<HexagonLogic>();
            foreach (HexagonLogic hex in zocList)
            {

                if (!existAlready.Contains(hex) &&
                    ((faction == ScenarioConstants.Faction.Blue && hex.zocTypeRed != ZocType.NoZoc) ||
                    (faction == ScenarioConstants.Faction.Red && hex.zocTypeBlue != ZocType.NoZoc)))
                {
                    conflictZone.Add(hex);
                }
            }

            return conflictZone;
        }

        /// <summary>
        /// Builds a new list and leaves the input unchanged.
        /// </summary>
        private List<HexagonLogic> RemoveNotDeadStack(List<HexagonLogic> conflictZone)
        {
            List<HexagonLogic> tmpList = new List<HexagonLogic>();

            foreach (HexagonLogic hex in conflictZone)
            {
                if (hex.StackLogic == null || hex.StackLogic.Visibility == StackVisibility.Invisible)
                {
                    tmpList.Add(hex);
                }
            }

            return tmpList;
        }
    }
}
