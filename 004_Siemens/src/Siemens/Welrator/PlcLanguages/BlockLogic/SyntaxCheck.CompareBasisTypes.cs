/*
 * Decides whether an operand identifier of type class identType may be wired to a pin, given the
 * pin's acceptable types in pinTypeArray. It also reports a CheckTypeExceptionRule describing any
 * special case it met. The method first validates arguments and may skip the first pin type. When
 * IsConnectionOnConstPropagationAllowed is listed, it can return early on reference-access and
 * constant cases. It then walks the pin types in order, and each type class has its own rule
 * block. The first block that accepts usually sets result and leaves the loop, so the order of the
 * blocks decides which exception rule wins. It reads shared state from IECPLObject.PLC,
 * m_DeviceDependencies, GetTypesForExtraConvertRules and IsIdentMultiInstance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.SpecialType;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.Identifier.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.CodeGenPlus.Impl;
using Siemens.Welrator.PlcLanguages.Debugger;
using Siemens.Welrator.PlcLanguages.Diagnostics;
using Siemens.Welrator.PlcLanguages.FLDiagram;
using Siemens.Welrator.PlcLanguages.Interfaces;
using Siemens.Welrator.PlcLanguages.LDPrintService.LDPrint;
using Siemens.Welrator.PlcLanguages.MC7Model;
using Siemens.Welrator.PlcLanguages.MC7plus.External;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.CodePropFlags;
using Siemens.Welrator.PlcLanguages.STL.Sem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
	{
		/// <summary>
		/// Returns true when some pin type accepts the identifier. checkTypeException may be set
		/// even when the result is false, because skipped pin types can leave an assignment behind.
		/// </summary>
		public bool CompareBasisTypes(IIdent ident, TypeClass identType, ISplSwType[] pinTypeArray, GateCheckExceptionRule gateException, PinDirection pinDir, IList<DataTypeConditions> listConditions, bool isUserOrTypeQualifierConstant, ISplSwType originalPinType, out CheckTypeExceptionRule checkTypeException)
		{
			bool result = false;
			// Starts as UNDEFINED and is only overwritten afterwards, so callers see the last
			// value assigned on the path taken, not necessarily one from the matching pin type.
			checkTypeException = CheckTypeExceptionRule.UNDEFINED;

			// The type Rid is used only by the timer/counter rule, which requires the identifier's
			// Rid to equal the pin type's Rid.
			int lastRidFromIdent = IdentInfo.TypeRidFromIdent(ident);
			bool isPlusPlc = IECPLObject.PLC.IsPlusPLC;
			// The hardware-mapped base type feeds the AllowTypeAnyWithSignedValueInt bit-length
			// comparisons further down.
			TypeClass baseType = HWOperandTypeMapping.HWTypeToBaseType(identType);
			// Index of the first pin type the loop examines; it stays 0 unless the condition below
			// holds.
			int arrayOffset = 0;
			if (pinTypeArray == null)
			{
				throw new ArgumentNullException("pinTypeArray");
			}
			// With exactly two pin types, an output pin, a DB block identifier and
			// CheckNotTargetOutput, the first entry is skipped. For example, a length-2 array is
			// then checked only at index 1.
			if (gateException == GateCheckExceptionRule.CheckNotTargetOutput && pinTypeArray.Length == 2 && pinDir == PinDirection.Output && ident is IDBBlock)
			{
				arrayOffset = 1;
			}
			if (listConditions == null)
			{
				throw new ArgumentNullException("listConditions");
			}
			// This pre-check runs before any per-type matching and can return directly, so none of
			// the loop's rules apply on those paths.
			if (listConditions.Contains(DataTypeConditions.IsConnectionOnConstPropagationAllowed))
			{
				if (gateException == GateCheckExceptionRule.CheckNotTargetOutput)
				{
					// A plain operand (not RefTo, no reference access) is rejected outright when
					// AllowConstantConnectionForIecNstPlc is also listed. The exception rule tells
					// the caller why.
					if (identType != TypeClass.RefTo && !IdentInfo.IsRefToAccess(ident) && listConditions.Contains(DataTypeConditions.AllowConstantConnectionForIecNstPlc))
					{
						checkTypeException = CheckTypeExceptionRule.InvalidConnectionOnNonPersistentReference;
						return false;
					}
					// These reference-related shortcuts apply only when the pin offers more than
					// five candidate types.
					if (pinTypeArray.Length > 5)
					{
						if (IdentInfo.IsRefToAccess(ident))
						{
							checkTypeException = CheckTypeExceptionRule.InvalidConnectionOnNonPersistentReference;
							// Unlike the return above, this path accepts the connection while
							// still reporting InvalidConnectionOnNonPersistentReference.
							return true;
						}
						// A RefTo storage operand on an output pin is accepted with no exception
						// rule, but only when the device supports non-persistent references and
						// the PLC scope is one of the two TIS7 targets.
						if (m_DeviceDependencies.IsNonPersistentReferenceSupported && identType == TypeClass.RefTo && (IECPLObject.PLC.PlcScope == PlcScope.TargetTIS7 || IECPLObject.PLC.PlcScope == PlcScope.TargetTIS7v14) && pinDir == PinDirection.Output && ident is ISimaticStorage)
						{
							return true;
						}
					}
				}
				else if (gateException != GateCheckExceptionRule.AllowConnectionOnRefAccessOnStIomValue)
				{
					if (IdentInfo.IsRefToAccess(ident))
					{
						return true;
					}
				}
				else if (gateException == GateCheckExceptionRule.AllowConnectionOnRefAccessOnStIomValue && identType == TypeClass.Unknown && ident is IAddress && ((IAddress)ident).SimaticStorageRefID == 0 && pinDir == PinDirection.Input)
				{
					return true;
				}
			}
			// Scans the pin types from arrayOffset onward. An empty range leaves result false and
			// checkTypeException UNDEFINED. A continue moves to the next pin type; a break ends
			// the whole check.
			for (int i = arrayOffset; i < pinTypeArray.Length; i++)
			{
				ISplSwType iSplSwType = (ISplSwType)pinTypeArray.GetValue(i);
				// A constant of class Pointer offered to a pin type that is neither RefTo nor
				// Pointer is decided by originalPinType. If that is neither RefTo nor Pointer
				// either, the remaining rules run for this pin type.
				if (identType == TypeClass.Pointer && ident is IConstant && listConditions.Contains(DataTypeConditions.AllowPointerConstConnection))
				{
					if (iSplSwType.TypeClass != TypeClass.RefTo && iSplSwType.TypeClass != TypeClass.Pointer)
					{
						if (originalPinType.TypeClass == TypeClass.RefTo)
						{
							checkTypeException = CheckTypeExceptionRule.InvalidConnectionOnNonPersistentReference;
							result = true;
							break;
						}
						if (originalPinType.TypeClass == TypeClass.Pointer)
						{
							checkTypeException = CheckTypeExceptionRule.IsTypePointerAndArgumentConstant;
							result = true;
							break;
						}
					}
				}
				// A Pointer pin accepts any identType outside the block and type classes listed
				// below. Those classes are accepted only when the identifier is a DB of one of the
				// four pointer DB kinds, or an instance DB whose IdentState has the 2 bit set.
				if (iSplSwType.TypeClass == TypeClass.Pointer)
				{
					bool isPointerCompatible = true;
					switch (identType)
					{
					case TypeClass.BlockFC:
					case TypeClass.BlockSFC:
					case TypeClass.BlockDB:
					case TypeClass.BlockSDB:
					case TypeClass.TypeFC:
					case TypeClass.TypeDB:
					case TypeClass.TypeUdt:
					case TypeClass.BlockDB_Includes_DI:
					case TypeClass.BlockDBAny:
					case TypeClass.TypeBlockSDB:
						// Marks incompatibility unless the identifier is an IDBBlock of a pointer
						// DB kind, or an instance DB with the 2 bit set in IdentState.
						if (!(ident is IDBBlock) || ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB != DatablockType.BlockSDT_Pointer_32 && ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB != DatablockType.BlockSDB_Pointer_32 && ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB != DatablockType.BlockUDT_Pointer_32 && ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB != DatablockType.BlockSDT_Pointer_48 && (((long)ident.IdentState & 2L) == 0L || ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB != DatablockType.BlockDB_Instance))
						{
							isPointerCompatible = false;
						}
						break;
					}
					if (isPointerCompatible)
					{
						checkTypeException = CheckTypeExceptionRule.IsTypePointerAndArgumentConstant;
						result = true;
						break;
					}
				}
				// Same block-class test as the Pointer rule, but for Anonymous pins, and a match
				// reports IsTypeAnonymousAndArgumentConstant.
				if (iSplSwType.TypeClass == TypeClass.Anonymous)
				{
					bool isAnonymousCompatible = true;
					switch (identType)
					{
					case TypeClass.BlockFC:
					case TypeClass.BlockSFC:
					case TypeClass.BlockDB:
					case TypeClass.BlockSDB:
					case TypeClass.TypeFC:
					case TypeClass.TypeDB:
					case TypeClass.TypeUdt:
					case TypeClass.BlockDB_Includes_DI:
					case TypeClass.BlockDBAny:
					case TypeClass.TypeBlockSDB:
						if (!(ident is IDBBlock) || ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB != DatablockType.BlockSDT_Pointer_32 && ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB != DatablockType.BlockSDB_Pointer_32 && ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB != DatablockType.BlockUDT_Pointer_32 && ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB != DatablockType.BlockSDT_Pointer_48 && (((long)ident.IdentState & 2L) == 0L || ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB != DatablockType.BlockDB_Instance))
						{
							isAnonymousCompatible = false;
						}
						break;
					}
					if (isAnonymousCompatible)
					{
						checkTypeException = CheckTypeExceptionRule.IsTypeAnonymousAndArgumentConstant;
						result = true;
						break;
					}
				}
				// An AnyRef pin accepts every identifier without further checks.
				if (iSplSwType.TypeClass == TypeClass.AnyRef)
				{
					checkTypeException = CheckTypeExceptionRule.AnyRefCompatibleTypes;
					result = true;
					break;
				}
				if (iSplSwType.TypeClass == TypeClass.Slicepointer)
				{
					// The exception rule is the value of s_MaxCountAccessPathOnDerefenceAccess
					// cast to CheckTypeExceptionRule.
					checkTypeException = (CheckTypeExceptionRule)s_MaxCountAccessPathOnDerefenceAccess;
					result = true;
					break;
				}
				// A RefTo pin accepts everything except a reference access under
				// CheckNotTargetOutput. That case moves on to the next pin type but keeps
				// InvalidConnectionOnNonPersistentReference already assigned.
				if (iSplSwType.TypeClass == TypeClass.RefTo)
				{
					checkTypeException = CheckTypeExceptionRule.InvalidConnectionOnNonPersistentReference;
					if (gateException == GateCheckExceptionRule.CheckNotTargetOutput && IdentInfo.IsRefToAccess(ident))
					{
						continue;
					}
					result = true;
					break;
				}
				// A Bool pin accepts any identifier and reports the bit-area conversion rule.
				if (iSplSwType.TypeClass == TypeClass.Bool)
				{
					checkTypeException = CheckTypeExceptionRule.IecBoolToPlsBitAreaConvertation;
					result = true;
					break;
				}
				// An alarm pin type only records IsLocRefCompatibleToAlarmType and does not decide
				// anything. Later rules may still accept the identifier under that rule, or
				// overwrite it.
				if (HWOperandTypeMapping.IsAlarmType(iSplSwType.TypeClass))
				{
					checkTypeException = CheckTypeExceptionRule.IsLocRefCompatibleToAlarmType;
				}
				// Two user types always match. The exception stays UNDEFINED only when both
				// IsAllowedTypeOfUdt and IsAllowedType are listed; otherwise
				// ObjectIsNotCompatibleToUdt is reported.
				if (IdentInfo.IsUserType(iSplSwType.TypeClass))
				{
					if (IdentInfo.IsUserType(identType))
					{
						if (listConditions.Contains(DataTypeConditions.IsAllowedTypeOfUdt) && listConditions.Contains(DataTypeConditions.IsAllowedType))
						{
							checkTypeException = CheckTypeExceptionRule.UNDEFINED;
						}
						else
						{
							checkTypeException = CheckTypeExceptionRule.ObjectIsNotCompatibleToUdt;
						}
						result = true;
						break;
					}
					// Beyond user-type identifiers, only BlockDB or BlockDB_Includes_DI
					// identifiers that are IDBBlock instances get further checks; others move to
					// the next pin type.
					if ((identType != TypeClass.BlockDB && identType != TypeClass.BlockDB_Includes_DI) || !(ident is IDBBlock))
					{
						continue;
					}
					IDBBlockInternal iDBBlockInternal = ident as IDBBlockInternal;
					// A 32-bit SDT pointer DB whose operand type is TypeBlockUDT is accepted, with
					// the not-compatible-to-UDT rule reported.
					if (((IDBBlock)iDBBlockInternal).TypeOfDB == DatablockType.BlockSDT_Pointer_32 && ((IOperand)iDBBlockInternal).Type.TypeClass == TypeClass.TypeBlockUDT)
					{
						checkTypeException = CheckTypeExceptionRule.ObjectIsNotCompatibleToUdt;
						result = true;
						break;
					}
					// A 32-bit SDB pointer DB is accepted only for a Struct pin type.
					if (((IDBBlock)iDBBlockInternal).TypeOfDB != DatablockType.BlockSDB_Pointer_32 || iSplSwType.TypeClass != TypeClass.Struct)
					{
						continue;
					}
					checkTypeException = CheckTypeExceptionRule.ObjectIsNotCompatibleToUdt;
					result = true;
					break;
				}
				// Here the same static field is cast to TypeClass. A pin of that class accepts
				// only an identifier of the same class.
				if (iSplSwType.TypeClass == (TypeClass)s_MaxCountAccessPathOnDerefenceAccess)
				{
					if (identType != (TypeClass)s_MaxCountAccessPathOnDerefenceAccess)
					{
						continue;
					}
					checkTypeException = CheckTypeExceptionRule.IsVariantAndArgumentConstant;
					result = true;
					break;
				}
				// SDT or multi-SDT pins accept SDT/multi-SDT identifiers, or a UDT-kind DB whose
				// operand type is TypeBlockSDT; both report ObjectIsNotCompatibleToBlockType.
				if (iSplSwType.TypeClass == TypeClass.TypeBlockSDT || iSplSwType.TypeClass == TypeClass.TypeBlockMultiSDT)
				{
					if (IdentInfo.IsTypeBlockSDT(identType) || IdentInfo.IsTypeMultiSDT(identType))
					{
						checkTypeException = CheckTypeExceptionRule.ObjectIsNotCompatibleToBlockType;
						result = true;
						break;
					}
					if ((identType != TypeClass.BlockDB && identType != TypeClass.BlockDB_Includes_DI) || !(ident is IDBBlockInternal))
					{
						continue;
					}
					IDBBlockInternal iDBBlockInternal2 = ident as IDBBlockInternal;
					if (((IDBBlock)iDBBlockInternal2).TypeOfDB != DatablockType.BlockUDT || ((IOperand)iDBBlockInternal2).Type.TypeClass != TypeClass.TypeBlockSDT)
					{
						continue;
					}
					checkTypeException = CheckTypeExceptionRule.ObjectIsNotCompatibleToBlockType;
					result = true;
					break;
				}
				// FB and multi-instance pins are checked only under CheckTimerAllowed,
				// CheckNotTargetOutput or CheckInstTargetAllowed. Under other gate rules they fall
				// through to the generic rules below.
				if (iSplSwType.TypeClass == TypeClass.BlockFB || iSplSwType.TypeClass == TypeClass.TypeFB || iSplSwType.TypeClass == TypeClass.BlockMultiInstance || iSplSwType.TypeClass == TypeClass.BlockMultiInstance_Includes_DI)
				{
					if (gateException == GateCheckExceptionRule.CheckTimerAllowed || gateException == GateCheckExceptionRule.CheckNotTargetOutput || gateException == GateCheckExceptionRule.CheckInstTargetAllowed)
					{
						// The order of the tests below matters: each one reports a different
						// exception rule, and the first one that applies ends the check.
						bool isFbIdent = identType == TypeClass.BlockFB || identType == TypeClass.TypeFB || identType == TypeClass.BlockMultiInstance || identType == TypeClass.BlockMultiInstance_Includes_DI;
						if (isFbIdent && !(ident is IMultInstAccess))
						{
							// Under CheckNotTargetOutput, an FB-typed interface access that
							// IsIdentMultiInstance confirms is reported as a multi-instance
							// argument; other non-multi-instance FB identifiers get
							// IsTypeFBAndNotTypeInstance.
							if (gateException == GateCheckExceptionRule.CheckNotTargetOutput && ident is IInterfaceAccess && IsIdentMultiInstance(ident))
							{
								checkTypeException = CheckTypeExceptionRule.ArgumentIsMultiInstanceAndPinIsInstance;
								result = true;
								break;
							}
							checkTypeException = CheckTypeExceptionRule.IsTypeFBAndNotTypeInstance;
							result = true;
							break;
						}
						if (identType == TypeClass.BlockDB || identType == TypeClass.BlockDB_Includes_DI)
						{
							if (ident is IDBBlockInternal)
							{
								checkTypeException = CheckTypeExceptionRule.IsTypeFBAndNotTypeInstance;
								result = true;
								break;
							}
							// A DB identifier that is not an IDBBlockInternal is still accepted
							// when IsDBAnyOnFBTSupported holds for the current PLC object.
							if (IdentInfo.IsDBAnyOnFBTSupported(IECPLObject))
							{
								checkTypeException = CheckTypeExceptionRule.IsTypeFBAndNotTypeInstance;
								result = true;
								break;
							}
						}
						if ((identType == TypeClass.BlockFB || identType == TypeClass.BlockMultiInstance || identType == TypeClass.BlockMultiInstance_Includes_DI) && ident is IMultInstAccess && gateException == GateCheckExceptionRule.CheckNotTargetOutput)
						{
							checkTypeException = CheckTypeExceptionRule.ArgumentIsMultiInstanceAndPinIsInstance;
							result = true;
							break;
						}
						if (isFbIdent && ident is IMultInstAccess && gateException == GateCheckExceptionRule.CheckTimerAllowed)
						{
							checkTypeException = CheckTypeExceptionRule.IsTypeFBAndNotTypeInstance;
							result = true;
							break;
						}
						// The last case accepts an untyped address with SimaticStorageRefID 0,
						// except under CheckNotTargetOutput; everything else moves to the next pin
						// type.
						if (identType != TypeClass.Unknown || !(ident is IAddress) || ((IAddress)ident).SimaticStorageRefID != 0 || gateException == GateCheckExceptionRule.CheckNotTargetOutput)
						{
							continue;
						}
						checkTypeException = CheckTypeExceptionRule.IsTypeFBAndNotTypeInstance;
						result = true;
						break;
					}
				}
				// A timer/counter pin accepts the identical class with the identical Rid and
				// reports no new rule. A UDT-kind DB with the same Rid is also accepted, reporting
				// IsTypeTimerOrCounter.
				if (TypeSystemUtilities.IsTimerOrCounter(iSplSwType.TypeClass))
				{
					if (identType == iSplSwType.TypeClass && lastRidFromIdent == iSplSwType.Rid)
					{
						result = true;
						break;
					}
					if (!(ident is IDBBlockInternal) || lastRidFromIdent != iSplSwType.Rid)
					{
						continue;
					}
					IDBBlockInternal iDBBlockInternal4 = ident as IDBBlockInternal;
					if (((IDBBlock)iDBBlockInternal4).TypeOfDB != DatablockType.BlockUDT)
					{
						continue;
					}
					checkTypeException = CheckTypeExceptionRule.IsTypeTimerOrCounter;
					result = true;
					break;
				}
				// Ref-to-type pins accept the same class, or a UDT-kind DB whose operand type
				// equals the pin's class.
				if (IdentInfo.IsTypeRefToType(iSplSwType.TypeClass))
				{
					if (identType == iSplSwType.TypeClass)
					{
						result = true;
						break;
					}
					if (!(ident is IDBBlockInternal))
					{
						continue;
					}
					IDBBlockInternal iDBBlockInternal5 = ident as IDBBlockInternal;
					if (((IDBBlock)iDBBlockInternal5).TypeOfDB != DatablockType.BlockUDT || ((IOperand)iDBBlockInternal5).Type.TypeClass != iSplSwType.TypeClass)
					{
						continue;
					}
					result = true;
					break;
				}
				// An exact class match is always accepted. The chain below only picks the
				// exception rule, first matching branch wins, and with no branch the earlier value
				// stays.
				if (identType == iSplSwType.TypeClass)
				{
					if ((identType == TypeClass.TimerSpeicher || identType == TypeClass.CounterSpeicher) && (gateException == GateCheckExceptionRule.AllowConnectionOnRefAccessOnStIomValue || gateException == GateCheckExceptionRule.CheckInstTargetAllowed))
					{
						checkTypeException = CheckTypeExceptionRule.ObjectIsNotCompatibleToMultiInstance;
					}
					else if ((identType == TypeClass.BlockDB || identType == TypeClass.BlockDB_Includes_DI) && gateException == GateCheckExceptionRule.CheckNotTargetOutput)
					{
						if (ident is IDBBlock && ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB == DatablockType.BlockUDT)
						{
							checkTypeException = CheckTypeExceptionRule.ObjectIsNotCompatibleToBlockType;
						}
					}
					else if ((identType == TypeClass.BlockDB || identType == TypeClass.BlockDB_Includes_DI) && gateException == (GateCheckExceptionRule)s_MaxCountAccessPathOnDerefenceAccess)
					{
						checkTypeException = CheckTypeExceptionRule.IsTypeTimerOrCounter;
					}
					else if (identType == TypeClass.BlockDB && listConditions.Contains(DataTypeConditions.AllowPointerConstConnection))
					{
						checkTypeException = CheckTypeExceptionRule.IsTypePointerAndArgumentConstant;
					}
					else if (identType == TypeClass.BlockDB_Includes_DI && listConditions.Contains(DataTypeConditions.AllowPointerConstConnection))
					{
						checkTypeException = CheckTypeExceptionRule.InvalidConnectionOnNonPersistentReference;
					}
					else if (identType == TypeClass.BlockFB && ident is IMultInstAccess && listConditions.Contains(DataTypeConditions.AllowPointerConstConnection))
					{
						checkTypeException = CheckTypeExceptionRule.ArgumentIsMultiInstanceAndPinIsInstance;
					}
					else if ((identType == TypeClass.BlockFC || identType == TypeClass.BlockSFC || identType == TypeClass.BlockDB) && (gateException == GateCheckExceptionRule.AllowPointerForTimer || gateException == GateCheckExceptionRule.AllowConnectionOnRefAccessOnStIomValue || gateException == GateCheckExceptionRule.CheckInstTargetAllowed))
					{
						checkTypeException = CheckTypeExceptionRule.TypesDoNotMatch;
					}
					else if (identType == TypeClass.Anymem)
					{
						checkTypeException = CheckTypeExceptionRule.AnymemCompatibleTypes;
					}
					result = true;
					break;
				}
				// Under this gate, the pin type itself is ignored and identType must appear among
				// GetTypesForExtraConvertRules.
				if (gateException == GateCheckExceptionRule.CheckIfAllTypesAreConvertableToTarget)
				{
					foreach (ISplSwType convertType in GetTypesForExtraConvertRules())
					{
						if (convertType.TypeClass == identType)
						{
							result = true;
							break;
						}
					}
					// The break above leaves only the foreach, so result is re-tested here to
					// decide between the next pin type and ending the check.
					if (!result)
					{
						continue;
					}
					break;
				}
				// A BOOL or BIT identifier on an input pin never reaches the rules below. It is
				// accepted only by a PortIn pin, and only when the gate rule is none of the listed
				// move, port or pulse rules.
				if (pinDir == PinDirection.Input && (identType == TypeClass.BOOL || identType == TypeClass.BIT))
				{
					if (iSplSwType.TypeClass != TypeClass.PortIn || gateException == GateCheckExceptionRule.CheckPortInputMoveAllowed || gateException == GateCheckExceptionRule.CheckPortInputMoveAndProjectAllowed || gateException == GateCheckExceptionRule.CheckPortOutputMoveAllowed || gateException == GateCheckExceptionRule.AllowLocAndRefVariableCompatibilityWithoutRef || gateException == GateCheckExceptionRule.CheckPulseOutAllowed)
					{
						continue;
					}
					result = true;
					break;
				}
				// Under CheckNotTargetOutput, a constant identifier matches any remaining pin
				// type, except in SIMATIC C7 scope.
				if (gateException == GateCheckExceptionRule.CheckNotTargetOutput && identType == TypeClass.Constant && ident is IConstant && IECPLObject.PLC.PlcScope != PlcScope.TargetSIMATIC_C7)
				{
					result = true;
					break;
				}
				// DB pins: the tests below assign a specific rule for SDT, FB, timer/counter, UDT
				// and pointer-condition identifiers before the plain DB case.
				if (iSplSwType.TypeClass == TypeClass.BlockDB || iSplSwType.TypeClass == TypeClass.BlockDB_Includes_DI)
				{
					if (identType == TypeClass.TypeBlockSDT || identType == TypeClass.TypeBlockMultiSDT)
					{
						checkTypeException = CheckTypeExceptionRule.ObjectIsNotCompatibleToBlockType;
						result = true;
						break;
					}
					if ((identType == TypeClass.BlockFB || identType == TypeClass.BlockMultiInstance || identType == TypeClass.BlockMultiInstance_Includes_DI) && (gateException == GateCheckExceptionRule.CheckTimerAllowed || gateException == GateCheckExceptionRule.CheckNotTargetOutput))
					{
						// Under CheckTimerAllowed, an FB identifier is accepted as
						// IsTypeFBAndNotTypeInstance. Under CheckNotTargetOutput, only a
						// multi-instance access is accepted here.
						if (gateException != GateCheckExceptionRule.CheckNotTargetOutput)
						{
							checkTypeException = CheckTypeExceptionRule.IsTypeFBAndNotTypeInstance;
							result = true;
							break;
						}
						if (ident is IMultInstAccess)
						{
							checkTypeException = CheckTypeExceptionRule.ArgumentIsMultiInstanceAndPinIsInstance;
							result = true;
							break;
						}
					}
					if (TypeSystemUtilities.IsTimerOrCounter(identType))
					{
						checkTypeException = CheckTypeExceptionRule.IsTypeTimerOrCounter;
						result = true;
						break;
					}
					if (identType == TypeClass.TypeBlockUDT || identType == TypeClass.TypeBlockMultiUDT)
					{
						checkTypeException = CheckTypeExceptionRule.ObjectIsNotCompatibleToUdt;
						result = true;
						break;
					}
					if (identType == TypeClass.BlockDB && listConditions.Contains(DataTypeConditions.AllowPointerConstConnection))
					{
						checkTypeException = CheckTypeExceptionRule.IsTypePointerAndArgumentConstant;
						result = true;
						break;
					}
					if (identType == TypeClass.BlockDB_Includes_DI && listConditions.Contains(DataTypeConditions.AllowPointerConstConnection))
					{
						checkTypeException = CheckTypeExceptionRule.InvalidConnectionOnNonPersistentReference;
						result = true;
						break;
					}
					// Any IDBBlock whose class is not a ref-to type is accepted, but the loop goes
					// on. Later pin types cannot reset result, though they can still change
					// checkTypeException.
					if ((iSplSwType.TypeClass == TypeClass.BlockDB || iSplSwType.TypeClass == TypeClass.BlockDB_Includes_DI) && ident is IDBBlock && !IdentInfo.IsTypeRefToType(identType))
					{
						result = true;
					}
				}
				else
				{
					// Remaining pin classes, handled by generic width and special-type rules.
					if (iSplSwType.TypeClass == TypeClass.BlockDBAny)
					{
						// DBAny pins accept only DB identifiers that are a 32-bit SDB pointer DB,
						// or an instance DB with the 2 bit set in IdentState.
						if ((identType != TypeClass.BlockDB_Includes_DI && identType != TypeClass.BlockDB) || !(ident is IDBBlockInternal))
						{
							continue;
						}
						DatablockType typeOfDB = ((IDBBlock)(ident as IDBBlockInternal)).TypeOfDB;
						if (typeOfDB == DatablockType.BlockSDB_Pointer_32)
						{
							result = true;
							break;
						}
						if (typeOfDB != DatablockType.BlockDB_Instance || ((long)ident.IdentState & 2L) == 0L)
						{
							continue;
						}
						result = true;
						break;
					}
					// Bit8/16/32/64 pins accept identifiers of matching width classes. A constant
					// qualifies only when isUserOrTypeQualifierConstant is true; for example, a
					// BYTE constant without a qualifier skips this pin type.
					if (iSplSwType.TypeClass == TypeClass.Bit8)
					{
						if ((identType != TypeClass.BYTE && identType != TypeClass.CHAR) || (ident is IConstant && !isUserOrTypeQualifierConstant))
						{
							continue;
						}
						result = true;
						break;
					}
					if (iSplSwType.TypeClass == TypeClass.Bit16)
					{
						// Inside this switch, continue moves to the next pin type, while break
						// only leaves the switch to reach the constant check.
						switch (identType)
						{
						case TypeClass.WORD:
						case TypeClass.WCHAR:
						case TypeClass.INT:
							break;
						default:
							continue;
						}
						if (ident is IConstant && !isUserOrTypeQualifierConstant)
						{
							continue;
						}
						result = true;
						break;
					}
					if (iSplSwType.TypeClass == TypeClass.Bit32)
					{
						if ((identType != TypeClass.DWORD && identType != TypeClass.DINT) || (ident is IConstant && !isUserOrTypeQualifierConstant))
						{
							continue;
						}
						result = true;
						break;
					}
					if (iSplSwType.TypeClass == TypeClass.Bit64)
					{
						if ((identType != TypeClass.LWORD && identType != TypeClass.LINT) || (ident is IConstant && !isUserOrTypeQualifierConstant))
						{
							continue;
						}
						result = true;
						break;
					}
					// For an unsigned pin type, the bit lengths of the pin and baseType must be
					// equal: with 16 and 16 the identifier is accepted, with 32 and 16 the next
					// pin type is tried.
					if (gateException == GateCheckExceptionRule.AllowTypeAnyWithSignedValueInt && IdentInfo.IsUnsignedType(iSplSwType.TypeClass))
					{
						if (IdentInfo.IsUnorderedType(baseType) || identType == TypeClass.Constant)
						{
							int pinBitLength = IdentInfo.BitLength(iSplSwType.TypeClass);
							int baseBitLength = IdentInfo.BitLength(baseType);
							if (pinBitLength != baseBitLength)
							{
								continue;
							}
							// A Constant-class identifier that is not an IConstant ends the whole
							// check here with result still false.
							if (identType == TypeClass.Constant && !(ident is IConstant))
							{
								break;
							}
							result = true;
							break;
						}
					}
					// Signed int pin types get the same equal-bit-length rule, but only on a Plus
					// PLC and only for unordered base types.
					if (gateException == GateCheckExceptionRule.AllowTypeAnyWithSignedValueInt && IdentInfo.IsIntType(iSplSwType.TypeClass) && isPlusPlc && IdentInfo.IsUnorderedType(baseType))
					{
						int pinBitLength = IdentInfo.BitLength(iSplSwType.TypeClass);
						int baseBitLength = IdentInfo.BitLength(baseType);
						if (pinBitLength != baseBitLength)
						{
							continue;
						}
						result = true;
						break;
					}
					// A TypeOperand pin accepts DWORD identifiers and any constant.
					if ((iSplSwType.TypeClass == TypeClass.TypeOperand && identType == TypeClass.DWORD) || (iSplSwType.TypeClass == TypeClass.TypeOperand && ident is IConstant))
					{
						result = true;
						break;
					}
					// An Anymem pin accepts an untyped address only when its SimaticStorageRefID
					// is 0. Typed identifiers only record AnymemCompatibleTypes and move on
					// without a match.
					if (iSplSwType.TypeClass == TypeClass.Anymem)
					{
						if (identType == TypeClass.Unknown)
						{
							if (!(ident is IAddress) || ((IAddress)ident).SimaticStorageRefID != 0)
							{
								continue;
							}
							result = true;
							break;
						}
						checkTypeException = CheckTypeExceptionRule.AnymemCompatibleTypes;
					}
					else if (iSplSwType.TypeClass == TypeClass.PortOut && pinDir == PinDirection.Input && identType == TypeClass.BlockDB_Includes_DI && !(ident is IAufDBBlock))
					{
						result = true;
						break;
					}
				}
			}
			// False when no pin type matched. Even then, checkTypeException may hold a rule
			// assigned along the way.
			return result;
		}
	}
}
