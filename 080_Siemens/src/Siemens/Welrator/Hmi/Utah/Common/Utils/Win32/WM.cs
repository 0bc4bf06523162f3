namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>
	/// Window messages by their short names.
	/// </summary>
	public enum WM
	{
		COMMAND = 0x0111,
		LBUTTONDOWN = 0x0201
	}
}
