namespace Match3
{
	/// <summary>
	/// Why a jewel is matched: a line of the player's move, or a bonus firing over it.
	/// </summary>
	public enum MatchType
	{
		Simple,
		Bonus
	}
}
