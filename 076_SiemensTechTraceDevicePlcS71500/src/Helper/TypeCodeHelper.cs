/*
 * Maps external type classes onto trace signal type codes. Bit-string types share the code of the
 * unsigned integer they are listed with, and date and time types are reported as integer codes.
 * The second method gives the date or time kind that the integer mapping drops.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Helper
{
	using Trace = Siemens.TechTrace.Editor.Interfaces.TraceManagement;
	using TypeClassExternal = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

	internal static class TypeCodeHelper
	{
		public static Trace.TraceConfigurationSignalTypeCode GetSignalTypeCode(TypeClassExternal typeClass)
		{
			switch (typeClass)
			{
				case TypeClassExternal.BOOL:
					return Trace.TraceConfigurationSignalTypeCode.BOOL;
				case TypeClassExternal.SINT:
					return Trace.TraceConfigurationSignalTypeCode.SINT;
				case TypeClassExternal.INT:
					return Trace.TraceConfigurationSignalTypeCode.INT;
				case TypeClassExternal.DINT:
					return Trace.TraceConfigurationSignalTypeCode.DINT;
				case TypeClassExternal.LINT:
					return Trace.TraceConfigurationSignalTypeCode.LINT;
				// BYTE, WORD, DWORD and LWORD map to the same codes as USINT, UINT, UDINT and
				// ULINT respectively.
				case TypeClassExternal.BYTE:
				case TypeClassExternal.USINT:
					return Trace.TraceConfigurationSignalTypeCode.USINT;
				case TypeClassExternal.WORD:
				case TypeClassExternal.UINT:
					return Trace.TraceConfigurationSignalTypeCode.UINT;
				case TypeClassExternal.DWORD:
				case TypeClassExternal.UDINT:
					return Trace.TraceConfigurationSignalTypeCode.UDINT;
				case TypeClassExternal.ULINT:
				case TypeClassExternal.LWORD:
					return Trace.TraceConfigurationSignalTypeCode.ULINT;
				case TypeClassExternal.REAL:
					return Trace.TraceConfigurationSignalTypeCode.REAL;
				case TypeClassExternal.LREAL:
					return Trace.TraceConfigurationSignalTypeCode.LREAL;
				// From here on, date and time classes map to integer codes, so DATE_AND_TIME, LDT
				// and LTIME all become ULINT and can be told apart only through
				// GetDateTimeSignalTypeCode.
				case TypeClassExternal.DATE:
					return Trace.TraceConfigurationSignalTypeCode.DINT;
				case TypeClassExternal.LDATE:
					return Trace.TraceConfigurationSignalTypeCode.LINT;
				case TypeClassExternal.LTIME32:
					return Trace.TraceConfigurationSignalTypeCode.UDINT;
				case TypeClassExternal.LTIME:
					return Trace.TraceConfigurationSignalTypeCode.ULINT;
				case TypeClassExternal.DATE_AND_TIME:
					return Trace.TraceConfigurationSignalTypeCode.ULINT;
				case TypeClassExternal.LDT:
					return Trace.TraceConfigurationSignalTypeCode.ULINT;
				// Any type class not listed above gives NOT_DEFINED.
				default:
					return Trace.TraceConfigurationSignalTypeCode.NOT_DEFINED;

			}
		}

		/// <summary>
		/// Only the six date and time classes have a specific code; every other class, including
		/// plain integers, gives NOT_DEFINED.
		/// </summary>
		public static Trace.DateTimeSignalTypeCode GetDateTimeSignalTypeCode(TypeClassExternal typeClass)
		{
			switch (typeClass)
			{
				case TypeClassExternal.DATE:
					return Trace.DateTimeSignalTypeCode.DATE;
				case TypeClassExternal.LDATE:
					return Trace.DateTimeSignalTypeCode.LDATE;
				case TypeClassExternal.LTIME32:
					return Trace.DateTimeSignalTypeCode.LTIME32;
				case TypeClassExternal.LTIME:
					return Trace.DateTimeSignalTypeCode.LTIME;
				case TypeClassExternal.DATE_AND_TIME:
					return Trace.DateTimeSignalTypeCode.DATE_AND_TIME;
				case TypeClassExternal.LDT:
					return Trace.DateTimeSignalTypeCode.LDT;
				default:
					return Trace.DateTimeSignalTypeCode.NOT_DEFINED;
			}
		}
	}
}
