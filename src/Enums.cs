/// <summary>
/// Dialog keys of DialogMan; serialised in the hint and dialog panels.
/// </summary>
public enum DialogEvent
{
	OtherDialogAnimal = 0,
	MatchBoom = 1
}

/// <summary>
/// Events that show and close tutorial steps. None comes first so a step left at the default
/// waits for no event.
/// </summary>
public enum TutorialEvent
{
	None = 0,
	EnterMap,
	PlayGame,
	EnterName,
	StartLevel,
	OpenGift,
	OpenShopTap,
	SelectShopItem,
	ShowSuperBonus,
	AcievementTake
}

/// <summary>
/// Trail tint of a goal piece flying to the HUD (ChangeColor).
/// </summary>
public enum TrailColor
{
	Blue,
	Green,
	Red,
	Violet,
	Gold,
	Chocolate,
	Orange
}
