/*
 * Serializable carrier for one game's listing state, with public fields for capacity, server id,
 * scenario, the first player, turn progress and the opponent. The parameterless constructor leaves
 * every field at its default of 0, null or false. The other constructor copies each argument into
 * its matching field without checks, so PlayersConnected above PlayerMax, for example, is kept as
 * given.
 */
using System;

namespace WBShared
{
		/// <summary>
		/// Binary serializers write fields by name, so renaming or retyping a field changes the
		/// serialized form.
		/// </summary>
		[Serializable]
		public class WBGameInfo
		{
				public int PlayerMax;
				public int PlayersConnected;
				public int IdGameOnServer;
				public string ScenarioId;
				public string NamePlayerOne;
				public int GradePlayerOne;
				public int IdCampPlayerOne;
				public string EmailPlayerOne;
				public bool CanPlay;
				public int CurrentTurn;
				public int EndingTurn;
				public int GameStates;
				public string OpponentName;
				public int OpponentGrade;
				public int OpponentCamp;

				public WBGameInfo ()
				{

				}

				public WBGameInfo (int playermax, int playersconnected, int idgameonserver, string scenarioid,
				                   string namePlayerOne, int gradePlayerOne, int idCampPlayerOne, string emailPlayerOne,
				                   bool canPlay, int currentTurn, int endingTurn, int gameStates, string opponentName, int opponentGrade,
				                   int opponentCamp)
				{
						PlayerMax = playermax;
						PlayersConnected = playersconnected;
						IdGameOnServer = idgameonserver;
						ScenarioId = scenarioid;
						NamePlayerOne = namePlayerOne;
						GradePlayerOne = gradePlayerOne;
						IdCampPlayerOne = idCampPlayerOne;
						EmailPlayerOne = emailPlayerOne;
						CanPlay = canPlay;
						CurrentTurn = currentTurn;
						EndingTurn = endingTurn;
						GameStates = gameStates;
						OpponentName = opponentName;
						OpponentGrade = opponentGrade;
						OpponentCamp = opponentCamp;
				}
		}

}
