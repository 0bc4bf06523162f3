/*
 * Helpers for failsafe parameters: turning an ident's display text into a bare name, and computing
 * coded values for a raw value according to its data type. GetCompiledValues returns 0 with the
 * low coded word, plus the high word for 32-bit types. For types it does not handle it returns -1,
 * with both outputs left at uint.MaxValue.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common.Idents;

namespace Siemens.Welrator.Safety.Interface.Compiler.Classic
{
	internal static class F_ParamHelper
	{
		private const int FailsafeCodedValueA = 31541;

		internal static string GetIdentName(IIdent ident)
		{
		    var result = string.Empty;
            if (ident != null)
		    {
		        result = Name(ident.Display());
		    }
		    return result;
		}

        /// <summary>
        /// Strips one leading '#' and every double quote, so #"Motor" becomes Motor; null passes
        /// through unchanged.
        /// </summary>
        private static string Name(string name)
        {
            if (name != null)
            {
                if (name.StartsWith("#"))
                {
                    name = name.Substring(1);
                }
                name = name.Replace("\"", string.Empty);
            }
            return name;
        }

		internal static string GetIdentName(IIdentWrapper ident)
		{
			// ident must not be null, because IecplIdent is read before the other overload's null
			// check is reached.
			return GetIdentName(ident.IecplIdent);
		}

		internal static long GetCompiledValues(TypeClass dataType, uint orgVal, out uint compValLow, out uint compValHigh)
		{
			long result = -1L;
			compValLow = uint.MaxValue;
			compValHigh = uint.MaxValue;
			switch (dataType)
			{
			case TypeClass.Siemens___SIMATIC___BooleanType:
			case TypeClass.Siemens___SIMATIC___ByteType:
			case TypeClass.Siemens___SIMATIC___WordType:
			case TypeClass.Siemens___SIMATIC___S5TimeType:
			case TypeClass.Siemens___SIMATIC___IntType:
				// For the 16-bit signed types a negative short is sign-extended to 32 bits, so
				// 0xFFFF becomes 0xFFFFFFFF.
				if (dataType == TypeClass.Siemens___SIMATIC___WordType || dataType == TypeClass.Siemens___SIMATIC___IntType)
				{
				    if ((short)orgVal < 0)
				    {
				        orgVal = (uint)(short)orgVal;
				    }
				}
			    // The uint times int product is computed as long, and the cast keeps its low 32
			    // bits. For Int 0xFFFF this gives 31540, the same as -1 * -31541 - 1. compValHigh
			    // stays uint.MaxValue for these types.
			    compValLow = (uint)(orgVal * -FailsafeCodedValueA - 1L);
			    result = 0L;
				break;
			case TypeClass.Siemens___SIMATIC___DWordType:
			case TypeClass.Siemens___SIMATIC___DIntType:
			case TypeClass.Siemens___SIMATIC___DateType:
			case TypeClass.Siemens___SIMATIC___TimeOfDayType:
			case TypeClass.Siemens___SIMATIC___PointerType:
				long codedValue = orgVal;
				// Cast orgVal to a signed int, except for DWord
				if (dataType != TypeClass.Siemens___SIMATIC___DWordType)
				{
					codedValue = (int)orgVal;
				}
				// z = z * -a - b 
				codedValue = codedValue * -31541L - 1L;
				compValLow = (uint)codedValue;
				// z >> 16
				codedValue >>= 16;
				// The shift is arithmetic on a long. For DInt with orgVal 1, -31542 gives
				// compValLow 4294935754 and compValHigh 4294967295.
				compValHigh = (uint)codedValue;
				result = 0L;
				break;
			}
			return result;
		}
	}
}
