/*
 * Numeric codes for operations, events, their parameter keys, result codes, countries and custom
 * types. The byte enums count down from 255. Members are matched by number, so renumbering one
 * changes which name an incoming value maps to. A value cast to one of these enums with no
 * matching member stays an unnamed value, not an error.
 */
namespace WBShared
{
		/// <summary>
		/// Values run from 255 to 252, then 249, then 241 down to 225; 251, 250 and 248 to 242 have
		/// no member.
		/// </summary>
		public enum OperationCode : byte
		{
				RegisterAccount = 255,
				Login = 254,
				RaiseEventMessage = 253,
				LogOff = 252,
				Ping = 249,
				SaveProfile = 225,
				ReportName = 226,
				UpdateGrade = 227,
				UnlockBattle = 228,
				ChangeUserInfo = 229,
				CreateGame = 230,
				ShowGames = 231,
				JoinGame = 232,
				LeaveGame = 233,
				ShowMyGames = 234,
				SendNextTurn = 235,
				GetScenarioData = 236,
				AutoLogin = 237,
				UpdateProfile = 238,
				CloseGame = 239,
				Surrender = 240,
				RegisterDeviceToken = 241,
		}

		public enum EventCode : byte
		{
				BroadcastMessage = 255,
				GameReady = 244,
		}

		/// <summary>
		/// Values are unique within this enum: the main run goes from 255 down to 224 with 246
		/// skipped, and 210 to 212 and 200 to 204 sit apart.
		/// </summary>
		public enum OperationParametersCode : byte
		{
				UserAccountName = 255,
				UserPassword = 254,
				UserEmail = 253,
				UserCountry = 252,
				ScenarioDataId = 251,
				GameScenarioList = 250,
				GameInfo = 247,
				CreateGamePlayerMax = 245,
				Faction = 244,
				ScenarioData = 243,
				PlayerTurn = 242,
				ActionList = 241,
				Profile = 240,
				Autologin = 239,
				EncryptedLogin = 238,
				ForceProfileSave = 237,
				WarId = 236,
				ModeId = 235,
				ExcelId = 234,
				LimitIndexScenarioToSkip = 233,
				NbScenarioToTake = 232,
				ResetGameList = 231,
				WaitClosingGame = 230,
				MultiplayerGameId = 229,
				MultiCurrentTurn = 228,
				MultiCurrentImpulsion = 227,
				MultiOpponentGrade = 226,
				MultiPlayerGrade = 225,
				MultiOpponentName = 224,
				UserNewPassword = 210,
				UserConfirmPassword = 211,
				UserGrade = 212,
				UnlockingCode = 200,
				ProductId = 201,
				Version = 202,
				DeviceToken = 203,
				AskDeviceToken = 204,
		}

		public enum EventParametersCode : byte
		{
				Sender = 255,
				Message = 254,
				ScenarioData = 253,
		}

		/// <summary>
		/// Backed by short because -1 and codes up to 700 do not fit a byte's 0 to 255 range.
		/// Success is 0 and generic failure -1, and the hundreds digit groups the rest by area, for
		/// example 400 to 405 for game state.
		/// </summary>
		public enum ReturnCode : short
		{
				OperationSuccess = 0,
				OperationFailed = -1,
				RegisterAccountEmailAlreadyExists = 100,
				RegisterAccountEmailInvalid = 101,
				RegisterAccountPasswordInvalid = 102,
				ChangeUserInfoNotLoggedIn = 200,
				ChangeUserInfoPasswordInvalid = 201,
				ChangeUserInfoFailUnknown = 202,
				ChangeUserInfoNoConfirmPassword = 203,
				ChangeUserInfoNoMatchChangePassword = 204,
				ChangeUserInfoEmailAlreadyTaken = 205,
				ChangeUserInfoNoNewPassword = 206,
				ChangeUserInfoUserNameAlreadyTaken = 207,
				ChangeUserInfoUserNameInvalid = 208,
				ServerLogInEmailUnknown = 300,
				ServerLogInUserAlreadyLogged = 301,
				ServerLogInNotActivated = 302,
				GameFull = 400,
				GameNotFull = 401,
				GameDoesntExist = 402,
				GameAlreadyStarted = 403,
				NotYourTurn = 404,
				OpponentSurrendered = 405,
				SaveConflict = 500,
				TokenAlreadyUsed = 600,
				TokenInvalid = 601,
				VersionOutDated = 700,
		}

		public enum CountryCode : byte
		{
				France = 255,
				USA = 254,
				UK = 253,
		}

		public enum WBCustomTypesByte : byte
		{
				WBGameInfo = 255,
				ScenarioData = 254,
				WBAction = 253,
				MapCoordinate = 252,
				UnitData = 251,
				MoveAction = 250,
				Profile = 249,
				Rotation = 248,
				AttackAction = 247,
				BombingAction = 246,
				ReplenishmentAction = 245,
				ReinforcementAction = 244,
		}
}
