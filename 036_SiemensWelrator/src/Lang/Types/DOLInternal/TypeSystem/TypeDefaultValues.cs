/*
 * Default literal texts for date and time types; DT starts at 1990, while DTL and LDT start at
 * 1970.
 */
namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
	public static class TypeDefaultValues
	{
		public const string DTL = "DTL#1970-01-01-00:00:00";
		public const string LTOD = "LTOD#00:00:00";
		public const string DateAndTime = "DT#1990-01-01-00:00:00";
		public const string LDT = "LDT#1970-01-01-00:00:00";
		public const string TOD = "TOD#00:00:00";
	}
}
