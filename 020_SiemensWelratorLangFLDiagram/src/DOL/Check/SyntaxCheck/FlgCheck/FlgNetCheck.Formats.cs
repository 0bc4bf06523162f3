/*
 * Helpers for checking one diagram net: they decide type-safe global access, filter and extend
 * type lists against what the target CPU supports, map a pin's TypeClass to a Format, and judge
 * whether constants on inputs are acceptable. GetFormat reads the static
 * s_ConvertFormatsToOperandType table for low TypeClass values and uses a switch for the rest. The
 * explicit interface members at the end hold no logic of their own; they forward to members of
 * this class or to SyntaxChecker, so possible-pin-type code and check operators can reach them
 * through narrower interfaces.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck.CheckOperator;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using PlcLanguageLevel = Siemens.Welrator.Lang.Platform.DOLInternal.PlcLanguageLevel;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FlgCheck
{
	internal partial class FlgNetCheck : NetCheckBase, ISyntaxCheckForFLGPossiblePinTypes, IForPossiblePinTypeBase, IFlgNetCheck, IEquationSupport, IAutoModeTypeProvider, IFlgNetCheckForCheckOperator
	{
		/// <summary>
		/// True only when all three tests pass: the ident has symbol scope, it implements
		/// IGlobalAccess, and IdentInfo reports a type-safe area access. The scope test runs first,
		/// so other idents never reach IdentInfo.
		/// </summary>
		private bool IsTypeSafeGlobalAccess(IIdent ident)
		{
			if (ident.Scope != OperandScope.Symbol)
			{
				return false;
			}
			return ident as IGlobalAccess != null && IdentInfo.IsTypeSafeAreaAccess(ident);
		}

		/// <summary>
		/// Returns true at the first template parameter of kind Type for which the library services
		/// return null for that parameter name under the fixed library key. Parameters of other
		/// kinds are ignored, and an instruction with no template parameters yields false.
		/// </summary>
		private static bool HasInvalidTypeRefs(IInstruction genericInterface)
		{
			for (int parameterIndex = 0; parameterIndex < genericInterface.TemplateParameterInfo.Length; parameterIndex++)
			{
				TemplateParameter templateParameter = genericInterface.TemplateParameterInfo[parameterIndex];
				if (templateParameter.Type == TemplateType.Type && genericInterface.LibraryElementServices.GetTemplateParameterTypes(templateParameter.Name, "Siemens.Simatic.IECPL") == null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Both outputs default to 0 and stay 0 when inputs is null or empty, or when no pin
		/// qualifies. Pins are scanned in order, and the ids come from the first pin that has an
		/// operand and whose specifier is not Value. For example, [Value pin with an operand, plain
		/// pin with RefId 7 and UId 3] yields refId 7 and uId 3.
		/// </summary>
		public static void GetRefIdUidFFromInputPins(IFLGPin[] inputs, out int refId, out int uId)
		{
			refId = 0;
			uId = 0;
			if (inputs == null)
			{
				return;
			}
			for (int pinIndex = 0; pinIndex < inputs.Length; pinIndex++)
			{
				IFLGPin iflgpin = inputs[pinIndex];
				if (iflgpin.Operand != null && iflgpin.Specifier != PinSpecifiers.Value)
				{
					refId = iflgpin.Operand.RefId;
					uId = iflgpin.Operand.UId;
					break;
				}
			}
		}

		/// <summary>
		/// A location matches only if AccessKind, LineNo, NetId, OperationId and UId are all equal,
		/// and the names are equal or the candidate's name is null or empty while xRef.Name is
		/// null. The name rule is one-sided: an empty xRef.Name does not match a null candidate
		/// name. An empty sequence gives false.
		/// </summary>
		private static bool CheckXRefLocation(IEnumerable<CrossRefLocation> xrefLocations, CrossRefLocation xRef)
		{
			bool found = false;
			foreach (CrossRefLocation crossRefLocation in xrefLocations)
			{
				if (crossRefLocation.AccessKind == xRef.AccessKind && crossRefLocation.LineNo == xRef.LineNo && (string.Equals(crossRefLocation.Name, xRef.Name) || (string.IsNullOrEmpty(crossRefLocation.Name) && xRef.Name == null)) && crossRefLocation.NetId == xRef.NetId && crossRefLocation.OperationId == xRef.OperationId)
				{
					if (crossRefLocation.UId == xRef.UId)
					{
						found = true;
						break;
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Only idents that implement IConstant and have constant scope are considered; any other
		/// ref id is skipped. The first such constant returns false at once if identType is
		/// Fb_Instance, Array or String. Otherwise the result turns true as soon as any constant
		/// passes CheckConstant, and an empty or constant-free array gives false.
		/// </summary>
		private bool CheckMovePinWithConstantOnInput(int[] refIdsMove, TypeClass identType)
		{
			bool isValidConstant = false;
			for (int index = 0; index < refIdsMove.Length; index++)
			{
				IIdent ident = this.IdentManager.Get(refIdsMove[index]);
				if (ident != null && ident is IConstant && ident.Scope == OperandScope.Constant)
				{
					if (identType == TypeClass.Fb_Instance || identType == TypeClass.Array || identType == TypeClass.String)
					{
						return false;
					}
					isValidConstant = this.CheckConstant(((IConstant)ident).ConstantValue, identType);
					if (isValidConstant)
					{
						break;
					}
				}
			}
			return isValidConstant;
		}

		private static ISplSwType[] GetAliasTypes(ISplSwType type)
		{
			// Each alias TypeClass is converted with the argument false, in the order the mapping
			// returns them.
			return (from a in HWOperandTypeMapping.RetrieveAliasTypes(type.TypeClass)
				select a.ToOperandSoftwareType(false)).ToArray<ISplSwType>();
		}

		private static ISplSwType[] GetExtendedHWTypesForVariant(ISplSwType[] typesVariant)
		{
			// The result keeps the variant types first, in their order, and then appends the
			// dependent types; nothing here removes duplicates.
			List<ISplSwType> extendedTypes = new List<ISplSwType>(typesVariant);
			List<TypeClass> dependentTypes = HWOperandTypeMapping.RetrieveDependentTypes((from a in typesVariant
				select a.TypeClass).ToList<TypeClass>());
			extendedTypes.AddRange(from a in dependentTypes
				select a.ToOperandSoftwareType(false));
			return extendedTypes.ToArray();
		}

		/// <summary>
		/// The empty gate matches none of the gate cases, so only the CPU support filter applies.
		/// </summary>
		private string[] CheckMDDTypes(string[] allTypes)
		{
			return this.CheckMDDTypes(allTypes, "");
		}

		/// <summary>
		/// When TypesOnTarget is null or empty, the same input array comes back unfiltered.
		/// Otherwise names are compared upper-cased, but the kept entries retain their original
		/// casing. An entry is kept if the CPU supports it or if its name is "???". For example,
		/// ["Int", "Variant"] with gate "lt" drops Variant and keeps Int if supported.
		/// </summary>
		private string[] CheckMDDTypes(string[] allTypes, string gate)
		{
			List<string> supportedTypes = new List<string>();
			if (this.TypesOnTarget != null && this.TypesOnTarget.Count > 0)
			{
				for (int index = 0; index < allTypes.Length; index++)
				{
					string typeName = allTypes[index].ToUpper(CultureInfo.InvariantCulture);
					switch (gate.ToUpperInvariant())
					{
					case "GT":
					case "GE":
					case "LT":
					case "LE":
						// Ordering comparisons never accept VARIANT.
						if (typeName == "VARIANT")
						{
							continue;
						}
						break;
					case "EQ":
					case "NE":
						// Equality comparisons accept VARIANT only when the parent block passes
						// the Level6 language-level check.
						if (typeName == "VARIANT" && !IdentInfo.CheckLanguageLevel(this.Parent, PlcLanguageLevel.Level6))
						{
							continue;
						}
						break;
					}
					if (this.IsTypeOnCPUSupported(typeName))
					{
						supportedTypes.Add(allTypes[index]);
					}
					else if (typeName.Equals("???"))
					{
						supportedTypes.Add(allTypes[index]);
					}
				}
				return supportedTypes.ToArray();
			}
			return allTypes;
		}

		/// <summary>
		/// TypeClass values up to 33 are used directly as an index into the 34-entry table. Larger
		/// values go through the switch, and unlisted ones get Format.Default.
		/// </summary>
		private static Format GetFormat(TypeClass pinType)
		{
			Format format;
			if ((int)pinType <= 33)
			{
				format = FlgNetCheck.s_ConvertFormatsToOperandType[(int)pinType];
			}
			else
			{
				switch (pinType)
				{
				case TypeClass.Date_Time:
				case TypeClass.S7Date:
				case TypeClass.UDateAndTime:
				case TypeClass.LDateAndTime:
				case TypeClass.Variant:
				case TypeClass.DB_Any:
				case TypeClass.Remote:
				case TypeClass.Hw_Any:
					format = Format.Variable;
					break;
				case TypeClass.USInt:
				case TypeClass.UDInt:
				case TypeClass.WChar:
				case TypeClass.WString:
					format = Format.Date;
					break;
				case TypeClass.LTime:
					format = Format.DecimalTime;
					break;
				case TypeClass.DateAndTime:
				case TypeClass.DTL:
					format = Format.Word;
					break;
				case TypeClass.LReal:
					format = Format.BitAddress;
					break;
				case TypeClass.LInt:
				case TypeClass.ULInt:
				case TypeClass.UInt:
				case TypeClass.SInt:
					format = Format.FloatingPointNumber;
					break;
				case TypeClass.TimeOfDay:
					format = Format.ReferenceOperand;
					break;
				case TypeClass.LWord:
					format = Format.DecimalInteger;
					break;
				case TypeClass.Long_time:
					format = Format.Character;
					break;
				case TypeClass.Char:
					format = Format.WideCharacter;
					break;
				default:
					format = Format.Default;
					break;
				}
			}
			return format;
		}

		/// <summary>
		/// For a valid IConstant, the method returns false when the ident is not constant-scoped or
		/// carries the GlobalConstant flag, and also when its value string is enclosed in single
		/// quotes. Every other case, including non-constant or invalid idents, falls through to the
		/// final test. That test is true only for a real expected type whose input text parses as a
		/// double. double.TryParse uses the current culture, so "1.5" parses only where '.' is the
		/// decimal separator.
		/// </summary>
		private bool IsFormatOfConstRequired(IIdent ident, TypeClass expectedType, string inputText)
		{
			IConstant constant = ident as IConstant;
			if (constant != null && ident.IsValid())
			{
				IInitInfo constantValue = constant.ConstantValue;
				if (ident.Scope != OperandScope.Constant || (constantValue.ConstantFormatFlags & FormatFlags.GlobalConstant) != (FormatFlags)0)
				{
					return false;
				}
				if (constantValue.ValueString.StartsWith("'", StringComparison.OrdinalIgnoreCase) && constantValue.ValueString.EndsWith("'", StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}
			double parsedValue;
			return IdentInfo.IsAnyReal(expectedType) && double.TryParse(inputText, out parsedValue);
		}

		bool ISyntaxCheckForFLGPossiblePinTypes.IsDynamicBox(IFLGElement owner, out int refId)
		{
			return this.IsDynamicBox(owner, out refId);
		}

		/// <summary>
		/// The block number, version GUID and block name outputs of the full overload are
		/// discarded; only the instance types and blockType reach callers of this interface.
		/// </summary>
		ISplSwType[] ISyntaxCheckForFLGPossiblePinTypes.DetermineInstanceOnPolymorphicBox(IFLGElement owner, bool isPlusTarget, out TypeClass blockType)
		{
			int blockNr;
			Guid blockVersionGuid;
			string blockName;
			return this.DetermineInstanceOnPolymorphicBox(owner, isPlusTarget, out blockNr, out blockType, out blockVersionGuid, out blockName);
		}

		IFLGPin[] ISyntaxCheckForFLGPossiblePinTypes.GetAllPinsFromOwner(IFLGElement owner)
		{
			return this.GetAllPinsFromOwner(owner);
		}

		void ISyntaxCheckForFLGPossiblePinTypes.GetRefIdUidFFromInputPins(IFLGPin[] inputs, out int refId, out int uId)
		{
			FlgNetCheck.GetRefIdUidFFromInputPins(inputs, out refId, out uId);
		}

		/// <summary>
		/// Unlike the members around it, this one is answered by SyntaxChecker rather than by this
		/// class.
		/// </summary>
		ISplSwType[] ISyntaxCheckForFLGPossiblePinTypes.GetTypesForMove(GateCheckExceptionRule gateException, PinDirection pinDir)
		{
			return this.SyntaxChecker.GetTypesForMove(gateException, pinDir);
		}

		/// <summary>
		/// These read-only properties pass this class's own members to check operators through
		/// IFlgNetCheckForCheckOperator.
		/// </summary>
		IBlock IFlgNetCheckForCheckOperator.Parent
		{
			get
			{
				return this.Parent;
			}
		}

		IIdentManager IFlgNetCheckForCheckOperator.IdentManager
		{
			get
			{
				return this.IdentManager;
			}
		}

		ICompileUnit IFlgNetCheckForCheckOperator.CompileUnit
		{
			get
			{
				return this.CompileUnit;
			}
		}

		INetCheckErrorLogger IFlgNetCheckForCheckOperator.NetCheckErrorLogger
		{
			get
			{
				return this.NetCheckErrorLogger;
			}
		}

		ISyntaxCheckInternal IFlgNetCheckForCheckOperator.SyntaxChecker
		{
			get
			{
				return this.SyntaxChecker;
			}
		}

		IIdentInfo IFlgNetCheckForCheckOperator.IdentInfo
		{
			get
			{
				return this.IdentInfo;
			}
		}

		IIdent IFlgNetCheckForCheckOperator.GetIdentStandard(IFlgCheckOperand checkPin)
		{
			return this.GetIdentStandard(checkPin);
		}

		IIdent IFlgNetCheckForCheckOperator.CreateIdentStandard(IParserInternal parser, IFlgCheckOperand checkPin, CrossRefLocation xrefLocation, TypeClass expectedType, IIdent ident)
		{
			return this.CreateIdentStandard(parser, checkPin, xrefLocation, expectedType, ident);
		}

		OperandInfo IFlgNetCheckForCheckOperator.GetNewOperandInfo(IFlgCheckOperand checkPin, IIdent ident, CrossRefLocation xrefLocation, IPossiblePinTypesResult result)
		{
			return this.GetNewOperandInfo(checkPin, ident, xrefLocation, result);
		}

		ConversionType IFlgNetCheckForCheckOperator.CheckParameterOrInstance(IFlgCheckOperand checkPin, OperandInfo operandInfo, CrossRefLocation xrefLocation, IPossiblePinTypesResult result)
		{
			return this.CheckParameterOrInstance(checkPin, operandInfo, xrefLocation, result);
		}

		void IFlgNetCheckForCheckOperator.PrepareCheckPin(IFlgCheckOperand checkPin, IIdent ident)
		{
			this.PrepareCheckPin(checkPin, ident);
		}

		bool IFlgNetCheckForCheckOperator.CheckSwitchPart(IFLDSwitchGate switchGate, int switchUid, int card, TypeClass type, IDictionary<string, string> operationNameToOperation, bool logCriticalErrorsOnly, int maxOperandForJL)
		{
			return this.CheckSwitchPart(switchGate, switchUid, card, type, operationNameToOperation, logCriticalErrorsOnly, maxOperandForJL);
		}

		bool IFlgNetCheckForCheckOperator.CheckAssignmentAttemptType(int assignmentAttemptUid, string partName, TypeClass operatorType)
		{
			return this.CheckAssignmentAttemptType(assignmentAttemptUid, partName, operatorType);
		}

		bool IFlgNetCheckForCheckOperator.CheckEnEnoPins(IInstruction instruction, bool useEN, bool useENO)
		{
			return this.CheckEnEnoPins(instruction, useEN, useENO);
		}

		/// <summary>
		/// Callers receive the disposable returned by RecheckMasterIdentWithoutErrorMessage.
		/// </summary>
		IDisposable IFlgNetCheckForCheckOperator.ReplaceErrorLoggerWithDummyErrorLogger()
		{
			return this.RecheckMasterIdentWithoutErrorMessage();
		}

		/// <summary>
		/// Indexed by the integer value of TypeClass, with 34 entries for values 0 to 33. Its
		/// length must stay in step with the bound of 33 in GetFormat, or low values would index
		/// past the end.
		/// </summary>
		private static readonly Format[] s_ConvertFormatsToOperandType = new Format[]
		{
			Format.Default, Format.Binary, Format.DecimalInteger, Format.HexaDecimal3Digit, Format.DecimalInteger, Format.Variable, Format.DecimalInteger, Format.DWord, Format.BitAddress, Format.HexadecimalNumber,
			Format.ReferenceOperand, Format.DecimalTime, Format.ExclamationPoint, Format.Default, Format.Word, Format.Default, Format.Default, Format.Default, Format.Default, Format.Variable4DigitBlockNumber,
			Format.SevenPointUnsignedNumber, Format.Default, Format.AnyPointer, Format.Variable, Format.Variable, Format.Variable, Format.Variable, Format.Default, Format.Variable, Format.Variable,
			Format.Variable, Format.Variable, Format.Variable, Format.Variable
		};
	}
}
