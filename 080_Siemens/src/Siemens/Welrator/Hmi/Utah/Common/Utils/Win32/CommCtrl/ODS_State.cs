namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl
{
	/// <summary>
	/// The states of an owner-drawn item (DRAWITEMSTRUCT.itemState).
	/// </summary>
	public static class ODS_State
	{
		public const int SELECTED = 0x0001;
		public const int GRAYED = 0x0002;
		public const int DISABLED = 0x0004;
		public const int CHECKED = 0x0008;
		public const int FOCUS = 0x0010;
	}
}
