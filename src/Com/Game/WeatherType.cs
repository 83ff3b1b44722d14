namespace Com.Game
{
	/// <summary>
	/// Weather of a level or spell. The values 1 to 3 are cast from ints (晴, 雨, 雪) by the weather
	/// floor and the weather menus; None (0) is an unknown or unset weather.
	/// </summary>
	public enum WeatherType
	{
		None = 0,
		Sunny = 1,
		Rain = 2,
		Snow = 3,
	}
}
