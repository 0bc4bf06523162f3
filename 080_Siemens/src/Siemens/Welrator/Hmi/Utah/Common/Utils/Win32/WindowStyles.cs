namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>
	/// Window styles (CreateParams.Style).
	/// </summary>
	public enum WindowStyles
	{
		WS_BORDER = 0x00800000
	}
}
