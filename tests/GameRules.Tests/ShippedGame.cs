/*
 * Helpers let the rule tests play the shipped scenario WB001S01 from the repository's resource
 * files. They find the resource folder, build parameter data and the map from text files, start a
 * game, look up and move units, and end impulsions until a given turn and side. The assembly
 * attribute turns off parallel test runs in this test assembly.
 */
using System;
using System.IO;
using GameRules;
using static GameRules.WBString;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GameRules.Tests
{
    /// <summary>
    /// Starts the shipped scenario WB001S01 the way the game scene does: a new game on a first
    /// logic, then the game started on the logic that is kept.
    /// </summary>
    public static class ShippedGame
    {
        public const string ScenarioId = "WB001S01";

        /// <summary>
        /// Resolved once, when the class is first used; every path the helpers build starts from
        /// it.
        /// </summary>
        public static readonly string Resources = FindResources();

        private static string FindResources()
        {
            DirectoryInfo directory = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test binaries to the first folder holding WarGame.slnx. If no
            // ancestor has it, Parent becomes null and the next FullName access throws a
            // NullReferenceException.
            while (!File.Exists(Path.Combine(directory.FullName, "WarGame.slnx")))
            {
                directory = directory.Parent;
            }
            return Path.Combine(directory.FullName, "DigitalOpus", "Resources");
        }

        public static WBParametersData Parameters()
        {
            // The loader gets a battle folder and a sheet name. For example, ("WB001", sheet)
            // reads Resources/WB001/ParametersData/<sheet>.txt, split into lines on '\n'.
            return new WBParametersData((battle, sheet) => File.ReadAllText(Path.Combine(Resources, battle, "ParametersData", sheet + ".txt")).SplitString('\n'));
        }

        public static StringContainer Map()
        {
            return new StringContainer(File.ReadAllText(Path.Combine(Resources, "WB001", "Maps", "MapExport.txt")));
        }

        public static ScenarioLogic Start(out ScenarioData data)
        {
            WBParametersData parametersData = Parameters();
            data = ScenarioDataHelper.CreateScenarioData(ScenarioId, parametersData);
            // A fixed seed makes random results repeat from run to run. The player takes the
            // faction that is active when the data is created.
            data.RandomSeed = 1;
            data.PlayerFaction = data.ActiveFaction;
            ScenarioLogic created = new ScenarioLogic();
            // The first ScenarioLogic only builds the map and sets up the new game on the shared
            // data and map. The instance returned is a second one, started on that same data and
            // map.
            MapLogic logicMap = created.CreateLogicMap(Map());
            created.CreateNewGame(data, parametersData, null, true, logicMap);
            ScenarioLogic logic = new ScenarioLogic();
            logic.StartGame(data, parametersData, null, true, logicMap);
            return logic;
        }

        public static StackLogic Stack(ScenarioLogic logic, string unit)
        {
            // Unit names are passed without their prefix, so "GRUNUM001" looks up
            // "WB001GRUNUM001".
            return logic.GetStackFromUnitsList("WB001" + unit);
        }

        public static bool Move(ScenarioLogic logic, string unit, int x, int y)
        {
            // The stack's available hexagons are computed before the move action runs. The
            // returned bool is the action's own result.
            Stack(logic, unit).ComputeAvailableHexagons();
            return new MoveAction(new MapCoordinate(x, y), new System.Collections.Generic.List<string> { "WB001" + unit }).ExecuteAction(logic);
        }

        /// <summary>
        /// Ends impulsions until the given side is the active one.
        /// </summary>
        public static void PlayUntil(ScenarioLogic logic, ScenarioConstants.Faction faction, int turn)
        {
            // Keeps going until the turn has reached the given turn and the given faction is
            // active. Each pass ends the current impulsion and starts the next, and the loop has
            // no other exit.
            while (logic.ScenarioDatas.CurrentTurn < turn || logic.ScenarioDatas.ActiveFaction != faction)
            {
                logic.EndImpulsion();
                logic.StartNewImpulsion();
            }
        }
    }
}
