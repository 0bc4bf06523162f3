namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>
	/// The answers to WM_NCHITTEST: where on a window a point lies (client area, edges and corners).
	/// </summary>
	public enum NCHitTestValues
	{
		HTCLIENT = 1,
		HTLEFT = 10,
		HTRIGHT = 11,
		HTTOP = 12,
		HTTOPLEFT = 13,
		HTTOPRIGHT = 14,
		HTBOTTOM = 15,
		HTBOTTOMLEFT = 16,
		HTBOTTOMRIGHT = 17
	}
}
