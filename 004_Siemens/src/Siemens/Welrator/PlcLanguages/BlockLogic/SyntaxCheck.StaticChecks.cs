/*
 * Static checks for the syntax checker: which data types a block parameter may have in a given
 * section and block kind, whether an indexed string-character access sits under an array, whether
 * an instruction needs an instance the calling block cannot create, and how library-element check
 * results merge into one verdict. The type-permission helpers depend only on a TypeClass and the
 * isPlusTarget switch, and setting that switch lifts every restriction except the FB and FC
 * block-type bans. Both instance checks turn their source into the same InstanceFlags value and
 * pass it to one shared flag-based overload. The instance methods at the end build scope-dependent
 * integer type lists and call CompareBasisTypes with default arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UserProjectManagement.BL.Internal;
using Siemens.Welrator.Hwcn.Internal.Itf;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.Common;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Containers;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ErrorCodes;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.IdentConvert;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.External.Bookkeeper;
using Siemens.Welrator.PlcLanguages.External.PLInterface;
using Siemens.Welrator.PlcLanguages.FLDiagram;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.GenCode;
using Siemens.Welrator.PlcLanguages.Public.BlockInformation;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.IdentManager;
using Siemens.Welrator.PlcLanguages.Public.TypeSystem;
using Siemens.Welrator.PlcLanguages.PublicTypeSystem;
using Siemens.Welrator.PlcLanguages.Rules.ErrorLogger;
using Siemens.Welrator.PlcLanguages.RulesEngine.DOLInternal.SyntaxCheck;
using Siemens.Welrator.PlcLanguages.RulesEngine.IECProgramming;
using Siemens.Welrator.PlcLanguages.RulesEngine.Parser.SyntaxChecks.CalleeParameter;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Alarm;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using Enumeration = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Enumeration;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
	{
		/// <summary>
		/// In the Static section only the eight listed composite types are restricted, and only for
		/// non-plus targets. In every other section FB and FC block types are always refused, and a
		/// further set is refused only for non-plus targets. Example: (STRING, Static, false) gives
		/// false, while (BLOCK_FC, any non-static section, true) still gives false.
		/// </summary>
		public static bool IsAllowedTypeForFBParam(TypeClass type, Section identSection, bool isPlusTarget)
		{
			bool isAllowed = true;
			if (identSection == Section.Static) {
				switch (type) {
					case TypeClass.DATE_AND_TIME:
					case TypeClass.ARRAY:
					case TypeClass.STRUCT:
					case TypeClass.STRING:
					case TypeClass.POINTER:
					case TypeClass.ANY:
					case TypeClass.UDT:
					case TypeClass.DTL:
						if (!isPlusTarget) {
							isAllowed = false;
						}
						break;
				}
			} else {
				switch (type) {
					case TypeClass.BLOCK_FB:
					case TypeClass.BLOCK_FC:
						isAllowed = false;
						break;
					case TypeClass.POINTER:
					case TypeClass.ANY:
					case TypeClass.BLOCK_DB:
					case TypeClass.BLOCK_SDB:
					case TypeClass.COUNTER:
					case TypeClass.TIMER:
						if (!isPlusTarget) {
							isAllowed = false;
						}
						break;
					default:
						// The range test depends on TypeClass declaration order: every member
						// between AT and SYS_TIME_TICK inclusive is refused for non-plus targets,
						// so a member inserted into that span changes the result.
						if (type >= TypeClass.AT && type <= TypeClass.SYS_TIME_TICK && !isPlusTarget) {
							isAllowed = false;
						}
						break;
				}
			}
			return isAllowed;
		}
		/// <summary>
		/// Follows the non-static rules of IsAllowedTypeForFBParam and also refuses, for non-plus
		/// targets, the composite types that method restricts only in Static (DATE_AND_TIME, ARRAY,
		/// STRUCT, STRING, UDT, DTL). FB and FC block types are refused even on plus targets.
		/// </summary>
		private static bool IsAllowedTypeForFCParaOnFCBlock(TypeClass type, bool isPlusTarget)
		{
			bool result = true;
			switch (type) {
				case TypeClass.BLOCK_FB:
				case TypeClass.BLOCK_FC:
					result = false;
					break;
				case TypeClass.DATE_AND_TIME:
				case TypeClass.ARRAY:
				case TypeClass.STRUCT:
				case TypeClass.STRING:
				case TypeClass.POINTER:
				case TypeClass.ANY:
				case TypeClass.BLOCK_DB:
				case TypeClass.BLOCK_SDB:
				case TypeClass.COUNTER:
				case TypeClass.TIMER:
				case TypeClass.UDT:
				case TypeClass.DTL:
					if (!isPlusTarget) {
						result = false;
					}
					break;
				default:
					if (type >= TypeClass.AT && type <= TypeClass.SYS_TIME_TICK && !isPlusTarget) {
						result = false;
					}
					break;
			}
			return result;
		}
		/// <summary>
		/// The only one of the three helpers where a plus target allows every type, FB and FC block
		/// types included. Otherwise only the eight composite types are refused.
		/// </summary>
		private static bool IsAllowedTypeForFCParaOnFBBlock(TypeClass type, bool isPlusTarget)
		{
			if (isPlusTarget) {
				return true;
			}
			bool result = true;
			switch (type) {
				case TypeClass.DATE_AND_TIME:
				case TypeClass.ARRAY:
				case TypeClass.STRUCT:
				case TypeClass.STRING:
				case TypeClass.POINTER:
				case TypeClass.ANY:
				case TypeClass.UDT:
				case TypeClass.DTL:
					result = false;
					break;
			}
			return result;
		}
		/// <summary>
		/// Returns false with error Identifier5139 only for an indexed string-character access that
		/// has an array somewhere on its access path. In every other case errorInfo stays default
		/// and the result is true.
		/// </summary>
		public static bool CheckStringCharAccessInternal(int uid, IIdent ident, out ErrorInfo errorInfo)
		{
			errorInfo = default(ErrorInfo);
			if (IdentInfo.CheckIsStringChar(ident)) {
				ISimaticStorage simaticStorage = (ISimaticStorage)ident;
				if (simaticStorage != null && simaticStorage.HasIndex == HasIndex.Yes) {
					bool hasArrayOnPath = false;
					// The array search stops at the first hit and looks in a fixed order: the top
					// type, then the base access objects, then the member's parent chain.
					if (simaticStorage.TopType == TypeClass.ARRAY) {
						hasArrayOnPath = true;
					} else {
						using (IEnumerator<IBaseAccessObject> enumerator = ((IEnumerable<IBaseAccessObject>)simaticStorage.BaseAccessObjects).GetEnumerator()) {
							while (enumerator.MoveNext()) {
								if (enumerator.Current.Type.TypeClass == TypeClass.ARRAY) {
									hasArrayOnPath = true;
									break;
								}
							}
						}
						if (!hasArrayOnPath) {
							// Walks upward from the accessed member, so a string nested in a
							// struct that is itself an array member is found when the walk reaches
							// that array member.
							IMember member = simaticStorage.GetMember();
							while (member != null) {
								IMemberBase memberBase = member;
								if (memberBase.TypeData.IsArray) {
									hasArrayOnPath = true;
									break;
								}
								// The as-cast yields null at the first parent that is not an
								// IMember, which ends the walk without error.
								member = (member.Parent as IMember);
								if (member == null) {
									break;
								}
							}
						}
					}
					if (hasArrayOnPath) {
						errorInfo = new ErrorInfo(uid, BlockLogicError.Identifier5139, new object[0]);
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// A null instruction is rejected up front. Otherwise its three instance properties become
		/// flags, so the real decision stays in the shared overload together with the calling
		/// block's class.
		/// </summary>
		internal static bool IsInstanceRequiredAndCanNotBeCreated(IInstruction instruction, BlockClass callingBlockType)
		{
			if (instruction == null) {
				throw new ArgumentNullException("instruction");
			}
			SyntaxCheck.InstanceFlags instanceFlags = SyntaxCheck.InstanceFlags.None;
			Enumeration.UpdateFlag(ref instanceFlags, SyntaxCheck.InstanceFlags.NeedsInstance, instruction.NeedsInstance());
			Enumeration.UpdateFlag(ref instanceFlags, SyntaxCheck.InstanceFlags.CanInstanceBeGlobal, instruction.CanInstanceBeGlobal());
			Enumeration.UpdateFlag(ref instanceFlags, SyntaxCheck.InstanceFlags.CanInstanceBeLocal, instruction.CanInstanceBeLocal());
			return SyntaxCheck.IsInstanceRequiredAndCanNotBeCreated(instanceFlags, callingBlockType);
		}
		public static bool IsInstanceRequiredAndCanNotBeCreated(ICoreObject instructionCoreObject, BlockClass callingBlockType)
		{
			IGenericInterfaceData attributeSet = instructionCoreObject.GetAttributeSet<IGenericInterfaceData>();
			SyntaxCheck.InstanceFlags instanceFlags = SyntaxCheck.InstanceFlags.None;
			// NeedsInstance is derived here, not read directly. It is set only when an
			// InstanceType exists and a global or local instance is permitted, so an instance type
			// with neither permission counts as needing no instance.
			bool value = attributeSet.InstanceType != null && (attributeSet.InstanceGlobal || attributeSet.InstanceLocal);
			Enumeration.UpdateFlag(ref instanceFlags, SyntaxCheck.InstanceFlags.NeedsInstance, value);
			Enumeration.UpdateFlag(ref instanceFlags, SyntaxCheck.InstanceFlags.CanInstanceBeGlobal, attributeSet.InstanceGlobal);
			Enumeration.UpdateFlag(ref instanceFlags, SyntaxCheck.InstanceFlags.CanInstanceBeLocal, attributeSet.InstanceLocal);
			return SyntaxCheck.IsInstanceRequiredAndCanNotBeCreated(instanceFlags, callingBlockType);
		}
		/// <summary>
		/// Both parameter arrays are always evaluated with the same logger, even when the first
		/// already fails. The worse result wins in a fixed priority, Failed over Incompatible over
		/// EnumTypeRequiresSplTypeConversion. Example: Incompatible from the first array and Failed
		/// from the second gives Failed. Any other returned value falls through to NoProblems.
		/// </summary>
		public static LibElementSpecificSyntaxCheckResult ResolveResultOfLibElementSpecificSyntaxCheck(int uid, ILibElementSpecificSyntaxCheckData[] paramOfInterest, ILibElementSpecificSyntaxCheckData[] paramToBeChecked, IErrorLogger errorLogger)
		{
			List<LibElementSpecificSyntaxCheckResult> checkResults = new List<LibElementSpecificSyntaxCheckResult>();
			checkResults.Add(SyntaxCheck.AddErrorMessageToFeedbackFromSpecificSyntaxCheck(uid, paramOfInterest, errorLogger));
			checkResults.Add(SyntaxCheck.AddErrorMessageToFeedbackFromSpecificSyntaxCheck(uid, paramToBeChecked, errorLogger));
			if (checkResults.Contains(LibElementSpecificSyntaxCheckResult.Failed)) {
				return LibElementSpecificSyntaxCheckResult.Failed;
			}
			if (checkResults.Contains(LibElementSpecificSyntaxCheckResult.Incompatible)) {
				return LibElementSpecificSyntaxCheckResult.Incompatible;
			}
			if (checkResults.Contains(LibElementSpecificSyntaxCheckResult.EnumTypeRequiresSplTypeConversion)) {
				return LibElementSpecificSyntaxCheckResult.EnumTypeRequiresSplTypeConversion;
			}
			return LibElementSpecificSyntaxCheckResult.NoProblems;
		}
		/// <summary>
		/// The interface member forwards to the static version, so both entry points merge results
		/// identically.
		/// </summary>
		LibElementSpecificSyntaxCheckResult ISyntaxCheckInternal.ResolveResultOfLibElementSpecificSyntaxCheck(int uid, ILibElementSpecificSyntaxCheckData[] paramOfInterest, ILibElementSpecificSyntaxCheckData[] paramToBeChecked, IErrorLogger errorLogger)
		{
			return SyntaxCheck.ResolveResultOfLibElementSpecificSyntaxCheck(uid, paramOfInterest, paramToBeChecked, errorLogger);
		}
		/// <summary>
		/// A null ident is never a multi-instance, and every IMultInstAccess always is.
		/// </summary>
		public static bool IsIdentMultiInstance(IIdent ident)
		{
			if (ident == null) {
				return false;
			}
			if (ident is IMultInstAccess) {
				return true;
			}
			// An interface access counts only when its member's type data is a struct, an IEC
			// counter or an IEC timer. A missing member or missing type data yields false.
			if (ident is IInterfaceAccess) {
				IInterfaceAccess interfaceAccess = (IInterfaceAccess)ident;
				ITypeData typeData = ((IMemberBase)((ISimaticStorage)interfaceAccess).GetMember())?.TypeData;
				if (typeData != null && (typeData.Kind == TypeDataKind.Struct || OperandTypeUtilites.IsIECCounter(typeData.OperandType) || OperandTypeUtilites.IsIECTimer(typeData.OperandType))) {
					return true;
				}
			}
			return false;
		}
		public ISplSwType[] GetTypesForExtraConvertRules()
		{
			// Scopes matched by none of the three branches get an empty array, never null.
			ISplSwType[] result = new ISplSwType[0];
			if (IECPLObject.PLC.PlcScope == PlcScope.S7_1500) {
				result = new ISplSwType[]
				{
					GetSplType(0, TypeClass.SINT, "SInt"),
					GetSplType(0, TypeClass.INT, "Int"),
					GetSplType(0, TypeClass.DINT, "DInt"),
					GetSplType(0, TypeClass.LINT, "LInt"),
					GetSplType(0, TypeClass.USINT, "USInt"),
					GetSplType(0, TypeClass.UINT, "UInt"),
					GetSplType(0, TypeClass.UDINT, "UDInt"),
					GetSplType(0, TypeClass.ULINT, "ULInt")
				};
			} else if (IECPLObject.PLC.PlcScope == PlcScope.S7_1200) {
				// This scope's list is the other two lists without LInt and ULInt: six integer
				// types instead of eight.
				result = new ISplSwType[]
				{
					GetSplType(0, TypeClass.SINT, "SInt"),
					GetSplType(0, TypeClass.INT, "Int"),
					GetSplType(0, TypeClass.DINT, "DInt"),
					GetSplType(0, TypeClass.USINT, "USInt"),
					GetSplType(0, TypeClass.UINT, "UInt"),
					GetSplType(0, TypeClass.UDINT, "UDInt")
				};
			} else if (IECPLObject.PLC.PlcScope == PlcScope.S7_1CPU) {
				result = new ISplSwType[]
				{
					GetSplType(0, TypeClass.SINT, "SInt"),
					GetSplType(0, TypeClass.INT, "Int"),
					GetSplType(0, TypeClass.DINT, "DInt"),
					GetSplType(0, TypeClass.LINT, "LInt"),
					GetSplType(0, TypeClass.USINT, "USInt"),
					GetSplType(0, TypeClass.UINT, "UInt"),
					GetSplType(0, TypeClass.UDINT, "UDInt"),
					GetSplType(0, TypeClass.ULINT, "ULInt")
				};
			}
			return result;
		}
		/// <summary>
		/// Convenience overload that supplies an unspecified pin direction, an empty condition
		/// list, false and a void type, and discards the exception-rule output.
		/// </summary>
		public bool CompareBasisTypes(IIdent ident, TypeClass identType, ISplSwType[] pinTypeArray, GateCheckExceptionRule gateException)
		{
			CheckTypeExceptionRule checkTypeExceptionRule;
			PinDirection defaultPinDirection = PinDirection.Unspecified;
			List<DataTypeConditions> dataTypeConditions = new List<DataTypeConditions>();
			return this.CompareBasisTypes(ident, identType, pinTypeArray, gateException, defaultPinDirection, dataTypeConditions, false, GetSplType(0, TypeClass.void_, ""), out checkTypeExceptionRule);
		}
	}
}
