namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl
{
	/// <summary>
	/// States of a list view item (LVITEM.state).
	/// </summary>
	public enum ListViewItemStates
	{
		LVIS_FOCUSED = 0x0001,
		LVIS_SELECTED = 0x0002
	}
}
