namespace Fx
{
	/// <summary>
	/// How an Effect runs past its time: stops, restarts, or runs back and forth.
	/// </summary>
	public enum LoopType
	{
		Once,
		Loop,
		PingPong
	}
}
