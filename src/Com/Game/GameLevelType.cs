namespace Com.Game
{
	/// <summary>
	/// Kind of a level: Normal (the default), Special (奇袭), Endless (无尽) and Pass, whose lose
	/// dialogue is the "P" file.
	/// </summary>
	public enum GameLevelType
	{
		Normal,
		Special,
		Endless,
		Pass,
	}
}
