namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.CommCtrl
{
	/// <summary>
	/// The notification codes (NM_*, LVN_*, HDN_*) of the common controls that the program handles.
	/// </summary>
	public static class MessageConstants
	{
		public const int NM_CUSTOMDRAW = -12;
		public const int LVN_BEGINDRAG = -109;
		public const int LVN_BEGINRDRAG = -111;
		public const int LVN_ODCACHEHINT = -113;
		public const int LVN_BEGINLABELEDIT = -175;
		public const int LVN_ENDLABELEDIT = -176;
		public const int HDN_ITEMCHANGEDW = -321;
	}
}
