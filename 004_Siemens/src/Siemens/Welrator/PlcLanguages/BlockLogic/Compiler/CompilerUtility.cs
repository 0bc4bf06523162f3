/*
 * Supplies static helpers for the block-logic compiler that work out operand types for instruction
 * calls. GetDataTypeConditions reads the data-type conditions of a template parameter, and
 * FindCorrespondingParameterForEqualType uses it to find another parameter that shares a
 * condition. The GetAutoModeType overloads reduce an operand list to a sequence of type classes
 * for GetAutoModeTypeLT2, which maps each type to its arithmetic type through MathTypeFromType and
 * keeps the largest. Other helpers pick an unsigned type for string length and position operands
 * from the available converters, map an operand to its base type and compare the volatility of two
 * operands. No state is shared beyond two constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

using DOLExternal					= Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using DOLInternal					= Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using INTERFACE						= Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using IdentFactory					= Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Impl							= Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using IdentInfo						= Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.IdentInfoAdapter;
using Siemens.Welrator.Lang.API;
using Siemens.Welrator.Lang.API.UtilityCollection.Structs;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockServices.Common.Util;
using Siemens.Welrator.Lang.Diagram.Shared.FileFormatService.Executer;
using Siemens.Welrator.Lang.FLCMMetaData.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables;
using Siemens.Welrator.Lang.Global.Log;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Interfaces;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Sblg.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Diagnostics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Common.Constant;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.PlcLanguages.GlobalMes;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	static internal class CompilerUtility
	{
		#region Constants (internal)

		/// <summary>
		/// Largest finite float and double values; GetMaxSize returns them as the ranking size of
		/// Real and LReal operands.
		/// </summary>
		private const float  s_RealMax  = 3.402823466E+38F;
		private const double s_LrealMax = 1.7976931348623157E+308;

		#endregion

		#region Methods (internal)

		/// <summary>
		/// Determines the conditions for a specific library param operand.
		/// </summary>
		/// <param name="callInfo">Represents the information about the instruction call.</param>
		/// <param name="param">Represents the param info of the specific operand inside the instruction call.</param>
		/// <returns>The conditions for the specific library param operand or <see langword="null"/> if there are no conditions.</returns>
		public static System.Collections.Generic.IList<DataTypeConditions> GetDataTypeConditions(ICallInfo callInfo, ILibraryParameterInfo param)
		{
			System.Collections.Generic.IList<DataTypeConditions> conditions = null;

			// Conditions stay null when the parameter, its template reference type or the call
			// info is null, so callers must check the result for null.
			if (param != null &&
				param.TemplateReferenceType != null &&
				callInfo != null)
			{
				// The cast throws InvalidCastException when the call's generic interface is not an
				// IInstructionInternal.
				Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IInstructionInternal iInstructionInternal = (Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IInstructionInternal)callInfo.GenericInterface;

				bool ltbCompare = true;
				// For a temporary built-in instruction the per-location path is taken only when
				// its template parameter count equals the count of template values recorded for
				// this usage (compile unit RefID and UId); a missing usage or handler counts as
				// zero, so two template parameters and no recorded values fall to the
				// library-services path.
				if (iInstructionInternal.IsTempBuiltInInstruction)
				{
					System.Collections.Generic.IList<TemplateValue> templateValues = iInstructionInternal?.GetInstructionUsageForLocation(callInfo.CompileUnit.RefID, callInfo.UId)?.TemplateValueHandler?.GetTemplateValues();
					ltbCompare = (iInstructionInternal?.TemplateParameterInfo?.Length ?? 0) == (templateValues?.Count ?? 0);
				}

				// Per-location conditions come from the instruction itself; otherwise they are
				// rebuilt from the call's template type and operation maps, passed as parallel key
				// and value lists, with a fixed compiler name when the call gives none.
				if (ltbCompare)
				{
					conditions = InstructionInternalExtensions.GetDataTypeConditions((Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IInstructionInternal)callInfo.GenericInterface, callInfo.CompileUnit.RefID, callInfo.UId, param.TemplateReferenceType).ToList();
				}
				else
				{
					conditions = ((Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IInstructionInternal)callInfo.GenericInterface).LibraryElementServices.GetDataTypeConditions(
						callInfo.TemplateType.Keys.ToList(),
						callInfo.TemplateType.Values.ToList(),
						callInfo.TemplateOperation.Keys.ToList(),
						callInfo.TemplateOperation.Values.ToList(),
						callInfo.TemplateCompiler ?? "Siemens.Simatic.IECPL",
						param.TemplateReferenceType).ToList();
				}
			}

			return conditions;
		}
		
		/// <summary>
		/// Scans the expanded library parameters by 1-based position, skipping paraPos, and returns
		/// the first position whose conditions contain findCondition, or -1 if none does. Example:
		/// with three parameters, paraPos 2 and a match only on the third, the result is 3. Each
		/// candidate costs one GetDataTypeConditions call.
		/// </summary>
		internal static int FindCorrespondingParameterForEqualType(int paraPos, ICallInfo callInfo, DataTypeConditions findCondition)
		{
			int ret = -1;
			// find the corresponding parameter for 'equal' DataTypeCondition
			for (int i = 1; i <= callInfo.LibraryParameterExpanded.Length; ++i)
			{
				if (i != paraPos)
				{
					ILibraryParameterInfo param = callInfo.LibraryParameterExpanded[i - 1];
					// Parameters with a null or empty template reference type have no conditions
					// and are skipped.
					if (!String.IsNullOrEmpty(param.TemplateReferenceType))
					{
						System.Collections.Generic.IList<DataTypeConditions> conditions = GetDataTypeConditions(callInfo, param);
						if (conditions != null && conditions.Contains(findCondition))
						{
							ret = i;
							break;
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Only Input and InOut operands take part; outputs and all other sections are dropped
		/// before the type is chosen.
		/// </summary>
		internal static DOLExternal.TypeClass GetAutoModeType(IEnumerable<OperandTypeAndSection> typeAndSections)
		{
			if (typeAndSections == null)
			{
				throw new ArgumentNullException("typeAndSections");
			}

			IEnumerable<DOLExternal.TypeClass> types =
				typeAndSections.Where(ts => ts.Section == INTERFACE.Section.ikInput || ts.Section == INTERFACE.Section.ikInOut)
				.Select(ts => ts.OperandType);

			return GetAutoModeType(types);
		}

		internal static DOLExternal.TypeClass GetAutoModeType(IEnumerable<DOLExternal.TypeClass> types)
		{
			if (types == null)
			{
				throw new ArgumentNullException("types");
			}

			return GetAutoModeTypeLT2(types);
		}

		/// <summary>
		/// Keeps operands that are IOperand and either are not constants or are type-qualified
		/// constants per IsTypeQualifiedConstant; other constants and non-operands do not affect
		/// the chosen type.
		/// </summary>
		internal static DOLExternal.TypeClass GetAutoModeType(IList<IReference> inputs)
		{
			if (inputs == null)
			{
				throw new ArgumentNullException("inputs");
			}

			DOLExternal.TypeClass identType = DOLExternal.TypeClass.OTUndefined;
			IEnumerable<DOLExternal.TypeClass> typeAn =
				inputs.Where(obj => obj.Operand is IOperand && (!(obj.Operand is IConstant)
				|| IdentInfo.IsTypeQualifiedConstant(obj.Operand, DOLExternal.TypeClass.OTTypedConstant, true, ref identType))).Select(obj => GetOperandType(obj));

			return GetAutoModeType(typeAn);
		}
		#region Helpers (private)

		/// <summary>
		/// Returns the type with the largest GetMaxSize after unordered types are replaced by their
		/// unsigned counterpart; ties keep the first type seen because the comparison is strict. An
		/// empty sequence gives OTVoid, and any type with size -1 ends the search with OTVoid at
		/// once. Example: Bool and Real give 1.0 and s_RealMax, so Real wins; Real sets the sign
		/// flag, but its math type is not unsigned, so Real is returned.
		/// </summary>
		private static DOLExternal.TypeClass GetAutoModeTypeLT2(IEnumerable<DOLExternal.TypeClass> operandTypes)
		{
			double MaxSize = 0.0;
			DOLExternal.TypeClass Auto = DOLExternal.TypeClass.OTVoid;
			bool bSignIntType = false;
			bool bUnsignIntType = false;

			// find the maximal operand
			foreach (DOLExternal.TypeClass ot in operandTypes)
			{
				DOLExternal.TypeClass ExtractedType = ot;

				if (IdentInfo.IsUnorderedType(ExtractedType))
				{
					ExtractedType = IdentInfo.UnsignedTypeFromType(ExtractedType);
				}

				// Real types count here too, so one real operand is enough to force a signed
				// result below.
				bool IsInt = IdentInfo.IsIntType(ExtractedType) || IdentInfo.IsAnyReal(ExtractedType);
				bSignIntType |= IsInt;
				bUnsignIntType |= IdentInfo.IsUnsignedType(ExtractedType);

				double Size = GetMaxSize(ExtractedType);
				if (-1.0 == Size)
				{
					return DOLExternal.TypeClass.OTVoid;
				}

				if (Size > MaxSize)
				{
					Auto = ExtractedType;
					MaxSize = Size;
				}
			}

			// When any operand is an integer or real and the winner's arithmetic type is unsigned,
			// the winner is replaced by its signed counterpart; without such an operand the flag
			// stays false and the type is kept.
			if (bSignIntType && (IdentInfo.IsUnsignedType(MathTypeFromType(Auto))))
			{
				Auto = IdentInfo.SignedTypeFromType(Auto);
			}

			return Auto;
		}

		/// <summary>
		/// Relies on the caller's filter keeping only references whose operand is an IOperand;
		/// otherwise oper is null and the property access throws.
		/// </summary>
		private static DOLExternal.TypeClass GetOperandType(IReference iref)
		{
			IOperand oper = iref.Operand as IOperand;

			return oper.Type.TypeClass;
		}

		/// <summary>
		/// Gives each type a size used only for ranking in GetAutoModeTypeLT2; -1 marks types that
		/// cannot take part.
		/// </summary>
		private static double GetMaxSize(DOLExternal.TypeClass ot)
		{
			ulong minValue;

			// Time, date and character types rank as the integer types they map to, e.g. Time as
			// DInt and Char as USInt.
			ot = MathTypeFromType(ot);

			switch (ot)
			{
				case DOLExternal.TypeClass.OTReal:
					//MaxSize = 1.18E-38E to 3.40E+38
					return s_RealMax;
				case DOLExternal.TypeClass.OTLReal:
					//MaxSize = 2.23E-308E to 1.79E+308
					return s_LrealMax;
				case DOLExternal.TypeClass.OTByte:
				case DOLExternal.TypeClass.OTWord:
				case DOLExternal.TypeClass.OTDWord:
				case DOLExternal.TypeClass.OTLWord:
				case DOLExternal.TypeClass.OTInt:
				case DOLExternal.TypeClass.OTSInt:
				case DOLExternal.TypeClass.OTDInt:
				case DOLExternal.TypeClass.OTLInt:
				case DOLExternal.TypeClass.OTUInt:
				case DOLExternal.TypeClass.OTUDInt:
				case DOLExternal.TypeClass.OTULInt:
				case DOLExternal.TypeClass.OTUSInt:
				{
					long maxValue;
					ParserUtilities.GetValueBorders(ot, out minValue, out maxValue);
					return minValue;
				}
				case DOLExternal.TypeClass.OTBool:
				case DOLExternal.TypeClass.OTBBool:
					return 1.0;
			}

			// Auto-Mode is not valid for string or for irregularly sized types
			return -1.0;
		}
		
		/// <summary>
		/// Maps time, date and character types to the integer type used for arithmetic on them,
		/// e.g. LTod to ULInt, Time to DInt, Date to UInt; every other type is returned unchanged.
		/// </summary>
		internal static DOLExternal.TypeClass MathTypeFromType(DOLExternal.TypeClass ot)
		{
			switch (ot)
			{
				case DOLExternal.TypeClass.OTLTod:
					return DOLExternal.TypeClass.OTULInt;
				case DOLExternal.TypeClass.OTLTime:
				case DOLExternal.TypeClass.OTLDT:
					return DOLExternal.TypeClass.OTLInt;
				case DOLExternal.TypeClass.OTTod:
					return DOLExternal.TypeClass.OTUDInt;
				case DOLExternal.TypeClass.OTTime:
					return DOLExternal.TypeClass.OTDInt;
				case DOLExternal.TypeClass.OTS5Time:
					return DOLExternal.TypeClass.OTInt;
				case DOLExternal.TypeClass.OTDate:
					return DOLExternal.TypeClass.OTUInt;
				case DOLExternal.TypeClass.OTChar:
					return DOLExternal.TypeClass.OTUSInt;
				case DOLExternal.TypeClass.OTWChar:
				case DOLExternal.TypeClass.OTUChar:
					return DOLExternal.TypeClass.OTUInt;
				default:
					return ot;
			}
		}

		/// <summary>
		/// String operands count as USInt. If either type is real or the two differ, the result is
		/// the largest unsigned type both convert to (OTVoid if none); if both are equal and not
		/// real, an integer type is returned as is and any other type as its unsigned counterpart.
		/// </summary>
		public static DOLExternal.TypeClass GetFlgStringLengthPositionType(DOLExternal.TypeClass lType, DOLExternal.TypeClass pType, IdentFactory.IIdentFactory identFactory)
		{
			// Note: String operand is converted to USInt first,
			//       because all these instructions use unsigned integer as string length or position:
			if (lType == DOLExternal.TypeClass.OTString) { lType = DOLExternal.TypeClass.OTUSInt; }
			if (pType == DOLExternal.TypeClass.OTString) { pType = DOLExternal.TypeClass.OTUSInt; }

			DOLExternal.TypeClass retType = GetLargestDesiredTypeWithAvailableConverts(lType, pType, identFactory);

			if (IdentInfo.IsAnyReal(lType) || IdentInfo.IsAnyReal(pType) || pType != lType)
			{
				return retType;
			}
			else
			{
				return (IdentInfo.IsIntType(pType)) ? pType : IdentInfo.UnsignedTypeFromType(lType);
			}
		}

		/// <summary>
		/// Tries UDInt, then UInt, then USInt, and returns the first type that both lType and pType
		/// have a converter to in ImplicitConvertTable. Example: if only UInt and USInt have
		/// converters for both, UDInt fails and UInt is returned. After USInt fails,
		/// NextSmallerUnsignedType gives OTVoid and the loop ends with OTVoid.
		/// </summary>
		private static DOLExternal.TypeClass GetLargestDesiredTypeWithAvailableConverts(DOLExternal.TypeClass lType, DOLExternal.TypeClass pType, IdentFactory.IIdentFactory identFactory)
		{
			// Note: operand type is always Unsigned, as converted to unsigned before this in
			//       GetFlgStringLengthPositionType(...)
			DOLExternal.TypeClass operandType = DOLExternal.TypeClass.OTUDInt;

			var table = ImplicitConvertTable.GetTable();
			IIdentInfo identInfo = new Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.IdentInfoAdapter();
			IIdentFactoryExtensions identFactoryExtensions = new Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.IdentFactoryExtensionsAdapter(identFactory);
			bool converterFound = false;
			while (!converterFound)
			{
				converterFound = (ConvertHelperBase.GetPairConverter(lType, operandType, table, identInfo, identFactoryExtensions) != null &&
								  ConvertHelperBase.GetPairConverter(pType, operandType, table, identInfo, identFactoryExtensions) != null);
				if (converterFound)
				{
					return operandType;
				}
				operandType = NextSmallerUnsignedType(operandType);
				if (operandType == DOLExternal.TypeClass.OTVoid)
				{
					break;
				}
			}
			return DOLExternal.TypeClass.OTVoid;
		}

		/// <summary>
		/// Steps UDInt to UInt to USInt; any other type, USInt included, ends the chain with
		/// OTVoid.
		/// </summary>
		private static DOLExternal.TypeClass NextSmallerUnsignedType(DOLExternal.TypeClass currentType)
		{
			switch (currentType)
			{
				case DOLExternal.TypeClass.OTUDInt:
					return DOLExternal.TypeClass.OTUInt;
				case DOLExternal.TypeClass.OTUInt:
					return DOLExternal.TypeClass.OTUSInt;
				default:
					return DOLExternal.TypeClass.OTVoid;
			}
		}

		/// <summary>
		/// Null operands and idents that are not IOperand give OTVoid; a three-byte string constant
		/// whose first two string values are both 0x1 and that lacks the
		/// PARTIAL_INITIALIZABLE_OPERAND flag gives OTChar; all other operands are mapped by
		/// HWTypeToBaseType.
		/// </summary>
		internal static DOLExternal.TypeClass BaseTypeFromIdentForInstructionCompiler(IIdent operand)
		{
			DOLExternal.TypeClass type = DOLExternal.TypeClass.OTVoid;

			if (operand == null)
			{
				return type;
			}

			if (!(operand is IOperand))
			{
				return type;
			}

			type = (operand as IOperand).Type.TypeClass;

			if (type == DOLExternal.TypeClass.OTString
				&& operand is IConstant
				&& (operand as IConstant).BitSize == 3 * 8		// UNUSED_HELPER_CONST: E4 04 00
				&& (operand as IConstant).ConstantValue.StringVal[0] == 0x1  // UNUSED_HELPER_CONST
				&& (operand as IConstant).ConstantValue.StringVal[1] == 0x1  // UNUSED_HELPER_CONST
				)
			{
				FormatFlags c = (operand as IConstant).FormatFlags;
				c &= FormatFlags.PARTIAL_INITIALIZABLE_OPERAND;   // to be 101% compliant with BCC behaviour, see FCNT-2011-0204, we can use 'ohne Verrechnung'
				// The mask keeps only the partial-initializable bit, so other format flags do not
				// affect the result.
				if (c != FormatFlags.PARTIAL_INITIALIZABLE_OPERAND)
				{
					return DOLExternal.TypeClass.OTChar;
				}
			}
			type = Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping.HWTypeToBaseType(type);
			return type;
		}

		
		/// <summary>
		/// Checks the volatility matches.
		/// </summary>
		/// <param name="inOperand">The in operand.</param>
		/// <param name="outOperand">The out operand.</param>
		/// <returns>bool</returns>
		public static bool VolatilityMatches(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent inOperand, 
			Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent outOperand)
		{
			// Two data block operands match when both have the same symbolic-access-only setting;
			// otherwise the parameter areas are compared by type safety, and an operand whose area
			// is Unknown never matches.
			if (inOperand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock &&
				outOperand is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)
			{
				return (IdentInfo.GetIsBlockSymbolicAccessOnly((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)inOperand) == 
						IdentInfo.GetIsBlockSymbolicAccessOnly((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock)outOperand));
			}
			else
			{
				INTERFACE.ParameterArea inOperandArea = GetParamArea(inOperand);
				INTERFACE.ParameterArea outOperandArea = GetParamArea(outOperand);

				if (inOperandArea == ParameterArea.Unknown || 
					outOperandArea == ParameterArea.Unknown)
				{
					return false;
				}

				return PlusExpandUtilities.IsTypeSafe(inOperandArea) == PlusExpandUtilities.IsTypeSafe(outOperandArea);
			}
		}

		/// <summary>
		/// Checks the interfaces in a fixed order and takes the first that applies; a structured
		/// tag access counts as data block content, and idents of none of these kinds give Unknown.
		/// </summary>
		private static Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea GetParamArea(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
		{
			INTERFACE.ParameterArea area = ParameterArea.Unknown;
			if (ident is ISimaticStorageExtended)
			{
				area = (ident as ISimaticStorageExtended).AccessedArea;
			}
			else if(ident is IVirtualResource)
			{
				area = (ident as IVirtualResource).Area;
			}
			else if(ident is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IStructuredTagAccess)
			{
				area = ParameterArea.DataBlockContent;
			}
			return area;
		}

		/// <summary>
		/// Only Output and Return count as outputs; Input, InOut and every other section give
		/// false.
		/// </summary>
		public static bool IsOutput(INTERFACE.Section sec)
		{
			if (sec == INTERFACE.Section.ikOutput ||
				sec == INTERFACE.Section.ikReturn)
			{
				return true;
			}

			return false;
		}

		#endregion
		#endregion
	}
}
