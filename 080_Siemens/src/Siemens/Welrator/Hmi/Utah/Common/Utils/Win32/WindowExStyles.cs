namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>
	/// Extended window styles (CreateParams.ExStyle).
	/// </summary>
	public enum WindowExStyles
	{
		WS_EX_CLIENTEDGE = 0x00000200
	}
}
