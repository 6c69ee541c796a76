/// <summary>
/// Statistic ids; the Inspector stores the numbers. 1..7 are the jewel colours in type order
/// (GameStatistic.SendMatchElem sends 1 + type), so nothing else may take them.
/// </summary>
public enum StatID
{
	None = 0,
	MatchElem0 = 1,
	MatchElem1 = 2,
	MatchElem2 = 3,
	MatchElem3 = 4,
	MatchElem4 = 5,
	MatchElem5 = 6,
	MatchElem6 = 7,
	Score = 8,
	Steps = 9,
	LevelTime = 10,
	Stars = 11,
	MatchElems = 12,
	MatchUnder = 13,
	MatchUnder2 = 14,
	MatchUnder3 = 15,
	MatchBrick = 16,
	MatchBrick2 = 17,
	MatchLock = 18,
	MatchLock2 = 19,
	MatchFreeze = 20,
	MatchNut = 21,
	MatchPizza = 22,
	MatchMoreStep = 23,
	DownElem = 24,
	Special = 25,
	Champion = 26,
	UseAllPowerUps = 27,
	SpendCoins = 28,
	CollectGolden = 29,
	CharacterLevel = 30,
	PlayDay = 31,
	Lunch = 32,
	GoodDream = 33,
	Training = 34,
	InviteFriend = 35,
	VisitFriend = 36
}
