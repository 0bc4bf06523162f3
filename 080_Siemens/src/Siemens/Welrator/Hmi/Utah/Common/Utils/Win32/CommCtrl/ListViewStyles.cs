namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl
{
	/// <summary>
	/// Styles of the list view control.
	/// </summary>
	public enum ListViewStyles
	{
		LVS_OWNERDRAWFIXED = 0x0400,
		LVS_OWNERDATA = 0x1000
	}
}
