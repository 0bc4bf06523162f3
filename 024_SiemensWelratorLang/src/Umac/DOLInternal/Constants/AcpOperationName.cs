/*
 * Fixed operation names as string constants. Each value equals its constant's name, so an
 * operation identified by text can be matched directly.
 */
namespace Siemens.Welrator.Lang.Umac.DOLInternal.Constants
{
	public class AcpOperationName
	{
		public const string Add = "Add";
		public const string Delete = "Delete";
		public const string Download = "Download";
		public const string Modify = "Modify";
		public const string ModifyOnlineValues = "ModifyOnlineValues";
		public const string MonitorOnlineValues = "MonitorOnlineValues";
		public const string UploadSoftware = "UploadSoftware";
		public const string View = "View";
	}
}
