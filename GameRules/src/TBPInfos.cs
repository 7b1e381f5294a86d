/*
 * A plain struct bundling turn figures: zone difference, unit lists, supply counts, victory
 * points, scores and replenishment points.
 */
using System.Collections.Generic;

namespace GameRules
{
	/// <summary>
	/// Copies of this struct share the same List instances, and a default value leaves every list
	/// null.
	/// </summary>
	public struct TBPInfos
	{
		public int ControledZoneCountDifference;
		public List<UnitData> LostedUnits;
		public int PlayerVictoryPointsLastTurn;
		public int EnemyVictoryPointsLastTurn;
		public int UnitCountSupplyHigh;
		public int UnitCountSupplyMedium;
		public int UnitCountSupplyLow;
		public List<UnitData> UnitsListToRemove;
		public int DiffPoints;
		public ScenarioLogic.EndGameType VictoryType;
		public int PlayerScore;
		public int EnemyScore;
		public List<int> ReplenishmentByTypePoints;
	}
}
