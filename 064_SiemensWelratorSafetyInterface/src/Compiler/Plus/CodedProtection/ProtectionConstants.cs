/*
 * Holds the constants and data types used by the coded protection code. These include the two
 * integer types accepted for block signatures and a per-operand-type constant picked by PosDDg.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection
{
	internal static class ProtectionConstants
	{
		public static readonly DataType BlockDsignatureTypeShort = DataType.DInt;

		public static readonly DataType BlockDSignatureType = DataType.LInt;

		private const int DIntPosDDg = 1885684513;

		public const int PosDDl = 16778214;

		public const int PosDDlBSignatureFactor = 2;

		/// <summary>
		/// Contains both signature types, so either DInt or LInt is accepted.
		/// </summary>
		public static readonly IEnumerable<DataType> BlockDSignatureTypes = new HashSet<DataType>
		{
			BlockDSignatureType,
			BlockDsignatureTypeShort
		};

		public const int Zero = 0;

		public const int A = 31541;

		/// <summary>
		/// Same value as A, typed as long so products with it are computed in 64 bits.
		/// </summary>
		public const long LongA = 31541L;

		/// <summary>
		/// 4095 is 0xFFF, so masking with it keeps the low 12 bits.
		/// </summary>
		public const int VkeMask = 4095;

		public static int PosDDg(TypeClass operandType)
		{
			// DInt and Any share one value and Int has its own; any other type throws
			// ArgumentOutOfRangeException.
			switch (operandType)
			{
			case TypeClass.Siemens___SIMATIC___DIntType:
				return DIntPosDDg;
			case TypeClass.Siemens___SIMATIC___IntType:
				return 17185;
			case TypeClass.Siemens___SIMATIC___AnyType:
				return DIntPosDDg;
			default:
				throw new System.ArgumentOutOfRangeException("operandType");
			}
		}
	}
}
