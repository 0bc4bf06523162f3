/*
 * Shared constant type name strings, so every caller compares against the same spelling.
 */
namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
	public static class GlobalTypeNames
	{
		public const string ProgramAlarm = "Program_Alarm";
		public const string ProDiagAlarm = "Diag_Alarm";
		public const string ArrayDBHeader = "ArrayDBHeader";
	}
}
