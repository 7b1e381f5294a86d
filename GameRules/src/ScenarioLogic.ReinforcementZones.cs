/*
 * Builds the reinforcement zones of each faction from the scenario's parameter rows, exposes them,
 * and turns units waiting in the reinforcement box into proposed entries for the AI; it also
 * derives the active faction's supply zone as a set of grid coordinates.
 * InitializeReinforcementZones creates fresh red and blue lists and fills them through
 * ComputeReinforcementZoneFaction, and the two properties and GetIAReinforcementAction read those
 * same lists, so initialization has to run first. A zone is named by one character, the same
 * character units list in PossibleReinforcementZones, which is how units are matched to zones.
 */
using System;               // System.Math
using System.IO;            // Lecture et Ecriture de fichiers
using System.Collections;   // Liste et tables de hachage
using System.Collections.Generic;
using System.Linq;          // Extensions d'IEnumerable : Where, Select, First, Count, etc.

namespace GameRules
{
    public partial class ScenarioLogic
    {
        public enum EndGameType { Invalid, Decisive_victory, Tactical_victory, Minor_victory, Loose, Draw, NotDetermied};

        public enum WeatherMode { NoWeather, Historical, RandomClassic, RandomByDiff, ForcedWeather };

        public enum ObjectifType { Invalid, Principal, Secondary, Minor, Immediate,Losses };

        /// <summary>
        /// One objective hex with victory points for each side, both at the end and per turn, plus
        /// its category and a description index.
        /// </summary>
        public class OccupationObjectif
        {
            public MapCoordinate coordinate = new MapCoordinate(0,0);
            public int VPBlueEndPoints = 0;
            public int VPRedEndPoints = 0;
            public int VPBluePerTurn = 0;
            public int VPRedPerTurn = 0;
            public ObjectifType type = ObjectifType.Invalid;
            public int objectifDecriptionIndex = 0;
        }

        /// <summary>
        /// Uses MAB for Blue and MAR for Red as the code passed with the active faction's supply
        /// points; any other faction leaves the code null.
        /// </summary>
        public HashSet<MapCoordinate> GetSupplyZone()
        {
            HashSet< MapCoordinate > supplyZone = null;

            List<MapCoordinate> supplyPoints = GetSupplyPoints( m_scenarioData.ActiveFaction );

            string letter = null;

            switch ( m_scenarioData.ActiveFaction )
            {
                case ScenarioConstants.Faction.Blue:
                    letter = "MAB";
                    break;
                case ScenarioConstants.Faction.Red:
                    letter = "MAR";
                    break;
            }

            Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel> supplyZoneFaction = ComputeSupplyZoneFaction( supplyPoints, m_scenarioData.ActiveFaction, letter );

            // Only the hexes are kept: the supply level attached to each hex is dropped, so every
            // hex present in the dictionary is in the zone whatever its level.
            supplyZone = ConvertToCoordHashSet( ConvertToIndex( supplyZoneFaction.Select( x => x.Key.m_gridCoordinates ).ToList( ) ) );

            return supplyZone;
        }

        /// <summary>
        /// Expects at least four ascending thresholds and uses strict less-than. With thresholds 2,
        /// 4, 6, 8, a distance of 3 gives Medium, 7.9 gives VeryLow, and 8 or any negative distance
        /// gives NoSupply.
        /// </summary>
        private ScenarioConstants.SupplyLevel GetSupplyLevelByDistance( float distance, float[] thresholds)
        {
            if ( distance < 0 )
                return ScenarioConstants.SupplyLevel.NoSupply;
            else if (distance < thresholds[0])
                return ScenarioConstants.SupplyLevel.Ok;
            else if (distance < thresholds[1])
                return ScenarioConstants.SupplyLevel.Medium;
            else if (distance < thresholds[2])
                return ScenarioConstants.SupplyLevel.Low;
            else if (distance < thresholds[3])
                return ScenarioConstants.SupplyLevel.VeryLow;
            else
                return ScenarioConstants.SupplyLevel.NoSupply;
        }

        /// <summary>
        /// Returns the stored list itself, so edits by the caller change the zones; a later
        /// InitializeReinforcementZones replaces the list, leaving earlier references on the old
        /// one.
        /// </summary>
        public List<ReinforcementZone> RedReinforcementZones
        {
            get
            {
                return m_redReinforcementZones;
            }
        }

        public List<ReinforcementZone> BlueReinforcementZones
        {
            get
            {
                return m_blueReinforcementZones;
            }
        }

        /// <summary>
        /// Calling this again discards all zones and rebuilds both factions from the parameters,
        /// Red first and then Blue.
        /// </summary>
        public void InitializeReinforcementZones()
        {
            m_redReinforcementZones = new List<ReinforcementZone>();
            m_blueReinforcementZones = new List<ReinforcementZone>();

            ComputeReinforcementZoneFaction( ScenarioConstants.Faction.Red , "MAR" );
            ComputeReinforcementZoneFaction( ScenarioConstants.Faction.Blue, "MAB" );
        }

        private void ComputeReinforcementZoneFaction( ScenarioConstants.Faction faction , string excelCode)
        {
            // Rows 31 through 60 are read, so a faction has at most 30 coordinate entries.
            int offset = 31;

            string excelId = m_scenarioData.ExcelId + excelCode + ScenarioDataHelper.FastConvertNumberToString( offset );

            // Reading stops at the first row whose column 1 has no comma, so a gap in the
            // numbering ends the zone list even if later rows exist.
            while (offset <= 60 && m_parametersData.GetParameterString(excelId, 1).Contains(","))
            {
                string rawData = m_parametersData.GetParameterString(excelId, 1);

                DeploymentType deploymentType;

                // On obtient le premier caractère (col 1 doit être du type string) que l'on inspecte pour le DeploymentType
                switch (rawData.Substring(0,1)) 
                {
                    case "n":
                        deploymentType = DeploymentType.Normal;
                        break;

                    case "p":
                        deploymentType = DeploymentType.Airdrop;
                        break;

                    case "h":
                        deploymentType = DeploymentType.Heliported;
                        break;

                    default:
                        deploymentType = DeploymentType.Normal;
                        break;
                }

                // The name is one character, which matches the per-character keys that
                // GetIAReinforcementAction builds from each unit's zone list.
                string name = rawData.Substring(1, 1);

                // On fragmente le String en sous-items pour obtenir les coordonnées
                string[] coordinates = rawData.Substring(2, rawData.Length - 2).Split( ',' );

                // On attribue les bonnes données sur notre nouvel objet
                MapCoordinate mCoordinates = new MapCoordinate();

                // Both numbers must parse for either to be set, because the assignments sit inside
                // the combined test; otherwise the entry is added with the coordinate as new
                // MapCoordinate() leaves it. NumberStyles.Any with the invariant culture also
                // accepts surrounding spaces and signs.
                if (coordinates.Length == 2)
                {
                    int coodinateX;
                    int coordinateY;

                    if (Int32.TryParse(coordinates[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out coodinateX)
                        && Int32.TryParse(coordinates[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out coordinateY))
                    {
                        mCoordinates.m_x = coodinateX;
                        mCoordinates.m_y = coordinateY;
                    }
                }

                ReinforcementZone regionReinforcementZone;

                if (faction == ScenarioConstants.Faction.Red)
                    regionReinforcementZone = m_redReinforcementZones.Find(x => x.Name == name);
                else
                    regionReinforcementZone = m_blueReinforcementZones.Find(x => x.Name == name);

                // Rows with a name already seen for this faction add coordinates to that zone; a
                // differing deployment type throws, leaving the lists holding the rows loaded so
                // far.
                if (regionReinforcementZone != null)
                {
                    if (regionReinforcementZone.DeploymentType == deploymentType)
                    {
                        // Column 2 holds a one-based orientation; subtracting one turns 3 into
                        // MapOrientation value 2.
                        regionReinforcementZone.CoordinatesList.Add( mCoordinates, (MapOrientation)(byte)(m_parametersData.GetParameterInt(excelId, 2)-1));
                    }
                    else
                    {
                        throw new Exception("WBParametersData could not load reinforcement zone " + offset + ". Same name but different deployment type.");
                    }
                }
                else
                {
                    regionReinforcementZone = new ReinforcementZone(name, deploymentType);

                    regionReinforcementZone.CoordinatesList.Add( mCoordinates, (MapOrientation)(byte)(m_parametersData.GetParameterInt(excelId, 2)-1));

                    if (faction == ScenarioConstants.Faction.Red)
                    {
                        m_redReinforcementZones.Add(regionReinforcementZone);
                    }
                    else
                    {
                        m_blueReinforcementZones.Add(regionReinforcementZone);
                    }
                }
                // The id is rebuilt from the new offset so the loop test reads the next row.
                offset++;

                excelId = m_scenarioData.ExcelId + excelCode + ScenarioDataHelper.FastConvertNumberToString(offset);
            }
        }

        // Décision autonome des renforts venant de la réserve stratégique par l'IA
        public List<ReinforcementAction> GetIAReinforcementAction( ScenarioConstants.Faction faction )
        {
            List<ReinforcementAction> possibleActions = new List<ReinforcementAction>();

            List<ReinforcementZone> tempReserveZone = new List<ReinforcementZone>();

            if (faction == ScenarioConstants.Faction.Red) tempReserveZone = m_redReinforcementZones; else tempReserveZone = m_blueReinforcementZones;

            Dictionary<string, List<UnitData>> reinforcementByHex = new Dictionary<string, List<UnitData>>();

            // Each unit is listed under every zone letter it names, so one unit can appear in
            // several zone lists; units of both factions are gathered here and filtered later.
            foreach (UnitData u in m_scenarioData.UnitsInReinforcementBox)
            {
                foreach (char zone in u.PossibleReinforcementZones)
                {
                    if (!reinforcementByHex.Keys.Contains(zone.ToString())) reinforcementByHex.Add(zone.ToString(), new List<UnitData>());
                    reinforcementByHex[zone.ToString()].Add(u);
                }
            }

            // Zone by zone, the faction's units whose turn has come take the free hexagons of the
            // zone, in the order of CompareUnitDataForIAReinforcement (attack strategy); a unit
            // listed under several zones enters once.
            List<UnitData> placedUnits = new List<UnitData>();
            HashSet<MapCoordinate> usedCoordinates = new HashSet<MapCoordinate>();
            foreach (KeyValuePair<string, List<UnitData>> zoneUnits in reinforcementByHex)
            {
                ReinforcementZone zone = tempReserveZone.Find(x => x.Name == zoneUnits.Key);
                // A letter with no zone of that name for this faction is skipped.
                if (zone == null) continue;

                // Strategy 1 selects the attack ordering of CompareUnitDataForIAReinforcement; the
                // sort rearranges this local list in place.
                zoneUnits.Value.Sort((a, b) => CompareUnitDataForIAReinforcement(a, b, 1));
                foreach (UnitData u in zoneUnits.Value)
                {
                    // A unit is skipped if an earlier zone already placed it, if it belongs to the
                    // other faction, or if its turn has not come, e.g. StartingTurn 5 while
                    // CurrentTurn is 4.
                    if (placedUnits.Contains(u) || u.GetUnitFaction(m_parametersData) != faction || u.StartingTurn > m_scenarioData.CurrentTurn) continue;

                    // The first free hex in key order is taken: it must exist on the map, carry no
                    // stack and not be claimed by an earlier action of this call. A unit that
                    // finds none gets no action here and may still be placed through a later zone.
                    foreach (MapCoordinate coordinate in zone.CoordinatesList.Keys)
                    {
                        HexagonLogic hexagon = m_logicMap.GetHexagonByGridCoord(coordinate);
                        if (hexagon != null && hexagon.StackLogic == null && !usedCoordinates.Contains(coordinate))
                        {
                            possibleActions.Add(new ReinforcementAction(coordinate, new List<string>() { u.ExcelId }));
                            usedCoordinates.Add(coordinate);
                            placedUnits.Add(u);
                            break;
                        }
                    }
                }
            }

            // Each action carries one coordinate and one unit id; nothing here moves units or
            // changes the map or the reinforcement box.
            return possibleActions;
        }

        /// <summary>
        /// Units listing fewer zones come first, then those with fewer movement points. On a full
        /// tie, strategy 1 puts the higher base attack first and any other strategy the higher base
        /// defense. For example, a unit with one zone precedes one with two, and with equal zones
        /// and movement an attack of 6 precedes 4.
        /// </summary>
        public int CompareUnitDataForIAReinforcement(UnitData a, UnitData b, int strategy)
        {
            // Sort by less mobility
            if (a.PossibleReinforcementZones.Count < b.PossibleReinforcementZones.Count) return -1;
            else if (a.PossibleReinforcementZones.Count > b.PossibleReinforcementZones.Count) return 1;
            else
            {
                if (a.GetMovementPoints() < b.GetMovementPoints()) return -1;
                else if (a.GetMovementPoints() > b.GetMovementPoints()) return 1;
                else
                {
                    // Sort by least useful to the greatest
                    if (strategy == 1) // Attack Strategy
                    {
                        // Equal values return 0, so equal units are reported as a tie.
                        if (a.GetUnitBaseAttack(m_parametersData) > b.GetUnitBaseAttack(m_parametersData)) return -1; else if (a.GetUnitBaseAttack(m_parametersData) < b.GetUnitBaseAttack(m_parametersData)) return 1; else return 0;
                    }
                    else // Defensive Strategy
                    {
                        if (a.GetUnitBaseDefense(m_parametersData) > b.GetUnitBaseDefense(m_parametersData)) return -1; else if (a.GetUnitBaseDefense(m_parametersData) < b.GetUnitBaseDefense(m_parametersData)) return 1; else return 0;
                    }
                }
            }
        }
    }
}
