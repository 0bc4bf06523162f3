namespace Siemens.Welrator.Hmi.Utah.GraphX.Render
{
	/// <summary>
	/// The arrow a scroll bar button of the trend view shows.
	/// </summary>
	public enum ButtonIconTypes
	{
		BUP,
		BDOWN,
		BLEFT,
		BRIGHT
	}
}
