namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl
{
	/// <summary>
	/// The list view messages (LVM_*) the program sends.
	/// </summary>
	public enum ListViewMessages
	{
		LVM_SETITEMSTATE = 0x1000 + 43,
		LVM_SETITEMCOUNT = 0x1000 + 47,
		LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1000 + 54,
		LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1000 + 55
	}
}
