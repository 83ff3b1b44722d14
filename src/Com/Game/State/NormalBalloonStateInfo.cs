namespace Com.Game.State
{
	/// <summary>
	/// 正常气球
	/// </summary>
	public class NormalBalloonStateInfo : BaseBalloonStateInfo
	{
	}
}
