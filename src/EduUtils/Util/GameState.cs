namespace EduUtils.Util
{
	/// <summary>
	/// The result a game dies with.
	/// </summary>
	public enum GameState
	{
		BAD = 0,
		GOOD = 1
	}
}
