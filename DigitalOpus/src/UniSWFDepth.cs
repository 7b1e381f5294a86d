/// <summary>
/// Explicit values restart the count, and unset members follow the one before: PortalLoadPanel is
/// 4, PortalMulti_ChoicePanel is 6, then 7, 8 and 9. The count runs on to ReinforcementPanel at 21,
/// IngameMenuBar3 at 28 and PopupAchatPanel at 68. BlackBorder and MaxDepth both equal 100, so
/// comparing values can't tell them apart.
/// </summary>
public enum UniSWFDepth
{
	BattleChoicePanel = 1,
	ModeChoicePanel,
	ScenarioChoicePanel,
	PortalLoadPanel,
	PortalMulti_ChoicePanel = 6,
	PortalMulti_NewGamePanel,
	PortalMulti_MyGamePanel,
	PortalMulti_JoinGamePanel,
	HeadBarPanel,
	IngameTitleBand,
	UnitStackPanel,
	UnitDetailsPanel,
	AirUnitDetailsPanel,
	UnitMaterialPanel,
	UnitCombatPanel,
	UnitPursuitPanel,
	ReplenishmentPanel,
	CombatResultChoicePanel,
	CombatResultPanel,
	ReinforcementPanel,
	IngameMessagePanel = 25,
	IngameMenuBar1,
	IngameMenuBar2,
	IngameMenuBar3,
	JournalPanel = 36,
	IngameXPPanel,
	IngameSavePanel,
	IaTurnPanel = 40,
	TutorialPointer = 42,
	IngameTutorialPanel,
	IngameOptionsMenu,
	BigTutorialPanel,
	LoadingScreenPanel = 49,
	SplashScreen,
	PortalSplashScreen,
	ProfileBackground,
	ProfileCreation,
	PortalOptionsMenu = 60,
	PortalAccountManagementPanel,
	UserPrefPanel,
	SettingsPanel,
	PortalCreditsPanel,
	PortalExternalLinks,
	CodeActivationPanel,
	PopUpPanel,
	PopupAchatPanel,
	FadePanel = 70,
	SharedAssetsLibrary = 99,
	BlackBorder = 100,
	MaxDepth = 100
}
