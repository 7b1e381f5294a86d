// Stand-in for the game's server, written for this project.
// The game's rules on the server, through GameRules and the shipped data of the Resources folder
// (<battle>/ParametersData/<sheet>.txt and <battle>/Maps/MapExport.txt): a new game of a
// scenario, an impulsion played again from the actions a player sent, and what the lists need.
// A game is kept between two impulsions, as a new game leaves it; each impulsion is played on a
// copy made through the wire encoding, so that the server starts from what the client had.

using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using GameRules;
using GameRules.Entity;
using WBShared;
using static GameRules.WBString;

namespace GameServer
{
    public class Rules
    {
        private readonly string resources;
        private readonly WBParametersData parameters;
        private readonly Dictionary<string, MapLogic> maps = new Dictionary<string, MapLogic>();

        public Rules(string resources)
        {
            this.resources = resources;
            parameters = new WBParametersData((battle, sheet) => File.ReadAllText(Path.Combine(resources, battle, "ParametersData", sheet + ".txt")).SplitString('\n'));
        }

        /// <summary>A scenario id such as "WB001S01" whose sheet and map are shipped.</summary>
        public bool IsShipped(string scenarioId)
        {
            if (scenarioId == null || !Regex.IsMatch(scenarioId, "^WB[0-9]{3}S[0-9]{2}$"))
                return false;
            string battle = ScenarioDataHelper.GetBattleName(scenarioId);
            return File.Exists(Path.Combine(resources, battle, "ParametersData", ScenarioDataHelper.GetScenarioName(scenarioId) + ".txt"))
                && File.Exists(MapFile(battle));
        }

        private string MapFile(string battle)
        {
            return Path.Combine(resources, battle, "Maps", "MapExport.txt");
        }

        private MapLogic Map(string battle)
        {
            MapLogic map;
            if (!maps.TryGetValue(battle, out map))
            {
                map = new ScenarioLogic().CreateLogicMap(new StringContainer(File.ReadAllText(MapFile(battle))));
                maps.Add(battle, map);
            }
            return map;
        }

        public ScenarioData NewGame(string scenarioId, ScenarioConstants.Faction creator)
        {
            ScenarioData data = ScenarioDataHelper.CreateScenarioData(scenarioId, parameters);
            data.PlayerFaction = creator;
            new ScenarioLogic().CreateNewGame(data, parameters, null, true, Map(ScenarioDataHelper.GetBattleName(scenarioId)));
            return data;
        }

        /// <summary>The game as a client receives it, seen from one side.</summary>
        public ScenarioData Copy(ScenarioData data, ScenarioConstants.Faction playerFaction)
        {
            ScenarioData copy = (ScenarioData)WBCustomTypes.DeserializeScenarioData(WBCustomTypes.SerializeScenarioData(data));
            copy.PlayerFaction = playerFaction;
            return copy;
        }

        /// <summary>
        /// Plays the active side's impulsion with the actions sent and ends it, handing the game to
        /// the other side. Null (and the game untouched) when an action cannot be carried out;
        /// ended tells whether the scenario is over with this impulsion.
        /// </summary>
        public ScenarioData PlayImpulsion(ScenarioData data, IEnumerable<WBAction> actions, out bool ended)
        {
            ended = false;
            ScenarioData next = Copy(data, data.ActiveFaction);
            ScenarioLogic logic = new ScenarioLogic();
            logic.StartGame(next, parameters, null, true, Map(ScenarioDataHelper.GetBattleName(next.ExcelId)));
            foreach (WBAction action in actions)
            {
                // Reinforcements come from the box and air units are no stacks: only the actors of
                // a move must all be stacks on the map, as the game has it.
                if (action == null || (action is MoveAction && !action.IsValid(logic)))
                    return null;
                // The client has the reachable hexagons of a stack once it is selected.
                if (action is MoveAction)
                    logic.GetStacksWithSelectedUnitsFromActorsList(action.ActorsList).ForEach(stack => stack.ComputeAvailableHexagons());
                if (!action.ExecuteAction(logic))
                    return null;
                action.ExecuteServerAction(logic);
            }
            ended = logic.IsEndGameMultiPlayer();
            logic.EndImpulsion();
            return next;
        }

        public int EndTurn(string scenarioId)
        {
            return parameters.GetParameterInt(scenarioId + "GEN002", 1);
        }

        /// <summary>
        /// Whether the battle's portal rows (POR sheet) list the scenario under a mode; a mode that
        /// GameRules does not name means every mode. A battle without those rows lists none.
        /// </summary>
        public bool IsInMode(string scenarioId, int mode)
        {
            if (mode == (int)ScenarioConstants.BattleModes.Invalid || !System.Enum.IsDefined(typeof(ScenarioConstants.BattleModes), mode))
                return true;
            try
            {
                Scenario scenario = Scenario.Get(scenarioId);
                foreach (List<Scenario> list in Battle.Get(ScenarioDataHelper.GetBattleName(scenarioId)).Scenarii[(ScenarioConstants.BattleModes)mode].Values)
                    if (list.Contains(scenario))
                        return true;
                return false;
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
        }
    }
}
