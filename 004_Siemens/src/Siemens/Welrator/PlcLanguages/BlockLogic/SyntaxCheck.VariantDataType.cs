/*
 * Checks an actual operand wired to a block pin against what the pin accepts, as part of the block
 * syntax check. Failures come back through the errorInfo out parameter, and only null required
 * arguments throw. CheckOnlyArrayOfCharType applies only when a char-input condition is listed.
 * CheckParameterType limits system parameters to plain interface members whose base type is in
 * GetTypesForParameter. CheckVariantDataType runs an ordered chain of type, pointer-constant,
 * data-block and access-kind checks. Each method first sets errorInfo to default and returns true
 * on success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
	{
		/// <summary>
		/// Returns true at once when neither char-input condition is listed, so callers can run it
		/// for every pin. Otherwise the operand's interface member must exist and be an array or
		/// Dbany, and a non-array Dbany skips the element test. For an array, ANY_CHARS_AS_INPUT
		/// requires element type Array or BitString and takes priority when both conditions are
		/// listed. ANY_CHARS_AS_INPUT_ADJUST_INPUTS requires Charstring or WString.
		/// </summary>
		public bool CheckOnlyArrayOfCharType(IList<DataTypeConditions> dataTypeConditions, IIdent ident, int uid, ISplSwType[] pinTypeArray, out ErrorInfo errorInfo)
		{
			errorInfo = default(ErrorInfo);
			bool isValidCharArray = true;
			if (dataTypeConditions == null)
			{
				throw new ArgumentNullException("dataTypeConditions");
			}
			if (!dataTypeConditions.Contains(DataTypeConditions.ANY_CHARS_AS_INPUT) && !dataTypeConditions.Contains(DataTypeConditions.ANY_CHARS_AS_INPUT_ADJUST_INPUTS))
			{
				return true;
			}
			// If the operand has no interface member, the check fails, and that null member is
			// still passed to the type-name lookup for the message.
			IMemberContainer interfaceMember = GetInterfaceMember(ident);
			if (interfaceMember == null)
			{
				isValidCharArray = false;
			}
			else if (!interfaceMember.TypeData.IsArray && interfaceMember.TypeData.OperandType != TypeClass.Dbany)
			{
				isValidCharArray = false;
			}
			else if (interfaceMember.TypeData.IsArray)
			{
				TypeClass operandType = interfaceMember.TypeData.ElementType.OperandType;
				if (dataTypeConditions.Contains(DataTypeConditions.ANY_CHARS_AS_INPUT))
				{
					if (operandType != TypeClass.Array && operandType != TypeClass.BitString)
					{
						isValidCharArray = false;
					}
				}
				else if (dataTypeConditions.Contains(DataTypeConditions.ANY_CHARS_AS_INPUT_ADJUST_INPUTS) && operandType != TypeClass.Charstring && operandType != TypeClass.WString)
				{
					isValidCharArray = false;
				}
			}
			if (!isValidCharArray)
			{
				// The message pairs the operand's type name with the pin's formal type names.
				object[] infoObjects = new object[2]
				{
					IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, interfaceMember),
					IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray)
				};
				errorInfo = new ErrorInfo(uid, BlockLogicError.ASTIdentIncompatibleParam, infoObjects);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks run in a fixed order, and the first failure returns. The ident must be an
		/// IInterfaceAccess in a Static, Input, Output or InOut section. A storage ident also needs
		/// a zero access modifier, at most one base access object and no index. Example: a storage
		/// ident with two base access objects fails with ASTCannotHaveEFBParam before any type
		/// comparison.
		/// </summary>
		public bool CheckParameterType(IIdent ident, int uid, TypeClass identType, Section identSection, string pinName, out ErrorInfo errorInfo)
		{
			errorInfo = default(ErrorInfo);
			bool result = false;
			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}
			if (!(ident is IInterfaceAccess))
			{
				errorInfo = new ErrorInfo(uid, BlockLogicError.ASTCannotHaveEFBParam, new object[0]);
				return false;
			}
			// Any other section is rejected, and the pin name is put into the message.
			if (identSection != Section.Static && identSection != Section.Input && identSection != Section.Output && identSection != Section.InOut)
			{
				errorInfo = new ErrorInfo(uid, BlockLogicError.ASTSymAccessNotAllowedForSystemParam, new object[1]
				{
					pinName
				});
				return false;
			}
			if (ident is ISimaticStorage)
			{
				ISimaticStorage welratorStorage = (ISimaticStorage)ident;
				if (welratorStorage.AccessModifier != 0)
				{
					errorInfo = new ErrorInfo(uid, BlockLogicError.ASTCannotHaveEFBParam, new object[0]);
					return false;
				}
				if (welratorStorage.BaseAccessObjects != null && welratorStorage.BaseAccessObjects.Length > 1)
				{
					errorInfo = new ErrorInfo(uid, BlockLogicError.ASTCannotHaveEFBParam, new object[0]);
					return false;
				}
				if (welratorStorage.HasIndex != 0)
				{
					errorInfo = new ErrorInfo(uid, BlockLogicError.ASTCannotHaveEFBParam, new object[0]);
					return false;
				}
			}
			ISplSwType[] typesForParameter = GetTypesForParameter();
			// identType goes through HWTypeToBaseType before it is compared with each allowed
			// TypeClass, and the first equal entry ends the loop.
			TypeClass operandType = HWOperandTypeMapping.HWTypeToBaseType(identType);
			foreach (ISplSwType splSwType in typesForParameter)
			{
				if (operandType == splSwType.TypeClass)
				{
					result = true;
					break;
				}
			}
			if (!result)
			{
				errorInfo = new ErrorInfo(uid, BlockLogicError.ASTIdentIncompatibleParam, new object[2]
				{
					identType,
					TypeClass.Word
				});
				return false;
			}
			return true;
		}

		/// <summary>
		/// Picks the allowed types, matches the operand type against them, and runs the operand
		/// checks unless they are switched off. The read-only test and the mismatch report then run
		/// in every case. A null conditions list is treated as empty, while a null ident or
		/// pinTypeArray throws. Returns result, which some checks clear while letting later steps
		/// run.
		/// </summary>
		public bool CheckVariantDataType(IIdent ident, int uid, TypeClass identType, Section identSection, ISplSwType[] pinTypeArray, string pinName, GateCheckExceptionRule gateException, IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo)
		{
			errorInfo = default(ErrorInfo);
			bool result = true;
			// This two-element array is reused for several messages; the pointer-formal gates
			// replace it with a three-element array that also holds the pin name.
			object[] infoObjects = new object[2];
			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}
			if (pinTypeArray == null)
			{
				throw new ArgumentNullException("pinTypeArray", "Formal side types - TypeClass[]");
			}
			if (dataTypeConditionsList == null)
			{
				dataTypeConditionsList = new List<DataTypeConditions>();
			}
			bool typeMatches = false;
			ISplSwType[] allowedTypes;
			// Only the compare gate passes pinTypeArray, so only there can the allowed set depend
			// on the formal side.
			if (gateException == GateCheckExceptionRule.ANY_VAR_COMPARE)
			{
				allowedTypes = GetTypesForVariantCompare(dataTypeConditionsList, pinTypeArray);
			}
			else
			{
				allowedTypes = GetTypesForVariant(dataTypeConditionsList);
			}
			// DB types and DbAccessDb keep their own class, and every other type is mapped to its
			// base type before matching.
			TypeClass typeClass = identType;
			if (!IdentInfo.IsDBType(typeClass) && identType != TypeClass.DbAccessDb)
			{
				typeClass = HWOperandTypeMapping.HWTypeToBaseType(identType);
			}
			for (int i = 0; i < allowedTypes.Length; i++)
			{
				if (typeClass == allowedTypes[i].TypeClass)
				{
					typeMatches = true;
					break;
				}
			}
			// With DB_OR_PARAMETER outside the compare gate, the whole operand block is skipped,
			// so only the read-only test and typeMatches decide the result.
			bool runOperandChecks = true;
			if (dataTypeConditionsList.Contains(DataTypeConditions.DB_OR_PARAMETER) && gateException != GateCheckExceptionRule.ANY_VAR_COMPARE)
			{
				runOperandChecks = false;
			}
			// These are fallback matches. ANY_POINTER accepts a reference access, and
			// DB_OR_PARAMETER with MULTI_FREE_DATA_BLOCK accepts a resolved symbol member.
			if (!typeMatches && dataTypeConditionsList.Contains(DataTypeConditions.ANY_POINTER) && IdentInfo.IsRefToAccess(ident))
			{
				typeMatches = true;
			}
			if (!typeMatches && dataTypeConditionsList.Contains(DataTypeConditions.DB_OR_PARAMETER) && dataTypeConditionsList.Contains(DataTypeConditions.MULTI_FREE_DATA_BLOCK) && IsResolvedSymbolMember(ident))
			{
				typeMatches = true;
			}
			if (runOperandChecks)
			{
				// This runs before the pointer-constant branch, so under ANY_VAR_WITH_OUT_CONSTANT
				// every constant fails here, pointers included.
				if (ident is IConstant && dataTypeConditionsList.Contains(DataTypeConditions.ANY_VAR_WITH_OUT_CONSTANT))
				{
					errorInfo = new ErrorInfo(uid, BlockLogicError.ASTIdentNotMatchFormalPin, new object[0]);
					return false;
				}
				if (ident is IConstant && identType == TypeClass.Pointer)
				{
					IConstant constant = ident as IConstant;
					// The mask 251658240 (0x0F000000) keeps bits 24 to 27 of Ptr. Shifting them
					// down and adding one gives the OperandRange value; for example, Ptr
					// 0x03000010 gives 3 + 1 = 4.
					OperandRange operandRange = (OperandRange)((((int)constant.ConstantValue.AnyVal.pointer_val.Ptr & 251658240) >> 24) + 1);
					if (operandRange != OperandRange.OperandV && operandRange != OperandRange.OperandB && operandRange != OperandRange.OperandAny && operandRange != OperandRange.OperandNum && operandRange != OperandRange.OperandDi)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTInvalidPointerIpLevel, new object[0]);
						return false;
					}
					IIECPLObject iECPLObject = IECPLObject;
					// OperandNum is rejected only when a current IECPL object exists and it has
					// OnlySymbolicAccess set.
					if (iECPLObject != null && iECPLObject.OnlySymbolicAccess && operandRange == OperandRange.OperandNum)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTPtrNumOnlySymbolic, new object[0]);
						return false;
					}
					// The message carries the PLC scope, which is null when IECPLObject is null.
					if (operandRange == OperandRange.OperandDi && constant.ConstantValue.AnyVal.pointer_val.DbNumber == 0)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTDbNumberInvalidValue, new object[1]
						{
							((ITargetInfoProvider)IECPLObject)?.PLC.PlcScope
						});
						return false;
					}
					// A count of 0 fails here first, so the next test only sees nonzero counts
					// with datatyp 0.
					if (constant.ConstantValue.AnyVal.count == 0)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTMemError, new object[0]);
						return false;
					}
					if (constant.ConstantValue.AnyVal.count != 0 && constant.ConstantValue.AnyVal.datatyp == 0)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTDereferencePointerInvalid, new object[1]
						{
							"Void"
						});
						return false;
					}
					// The low 23 bits of Ptr form a bit offset. An offset that is not a multiple
					// of 8 passes only with datatyp 1 and count 1. Example: offset 19 gives 19 % 8
					// = 3, so only that pair passes. With offset 16, datatyp 1 and count 12 fail
					// because 12 % 8 = 4, while count 1 or 16 pass.
					uint bitOffset = constant.ConstantValue.AnyVal.pointer_val.Ptr & 0x7FFFFF;
					if (bitOffset % 8 != 0)
					{
						if (constant.ConstantValue.AnyVal.datatyp != 1 || constant.ConstantValue.AnyVal.count != 1)
						{
							errorInfo = new ErrorInfo(uid, BlockLogicError.ASTSymAccessNotAllowedForSystemParam, new object[1]
							{
								pinName
							});
							return false;
						}
					}
					else if (constant.ConstantValue.AnyVal.datatyp == 1 && constant.ConstantValue.AnyVal.count % 8 != 0 && constant.ConstantValue.AnyVal.count != 1)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTSymAccessNotAllowedForSystemParam, new object[1]
						{
							pinName
						});
						return false;
					}
					// A pointer constant that passes every test counts as matching even when
					// Pointer was missing from allowedTypes.
					typeMatches = true;
				}
				else if (identType == TypeClass.Null && ident is IAddress && ((IAddress)ident).WelratorStorageRefID == 0)
				{
					// A Null-typed address with storage ref ID 0 matches, except where the
					// conditions demand a pointer that can be read back or dereferenced.
					if (dataTypeConditionsList.Contains(DataTypeConditions.POINTER_BACK) || dataTypeConditionsList.Contains(DataTypeConditions.ONLY_DEREFERENCE))
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTDereferencePointerInvalid, new object[1]
						{
							identType.ToString()
						});
						return false;
					}
					typeMatches = true;
				}
				else if (ident is IConstant && identType != TypeClass.Pointer && identType != TypeClass.Any && identType != TypeClass.Date_And_Time && identType != TypeClass.Null)
				{
					// Any and Date_And_Time constants pass through this chain without a change and
					// rely on the match from the allowed-type loop.
					errorInfo = new ErrorInfo(uid, BlockLogicError.ASTIdentNotMatchFormalPin, new object[0]);
					return false;
				}
				if (typeMatches && ident is IDBBlockInternal)
				{
					DatablockType typeOfDB = ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB;
					bool dbKindAllowed = false;
					bool isBlockSymbolicAccessOnly = IdentInfo.GetIsBlockSymbolicAccessOnly((IDBBlock)ident);
					// Allowed DB kinds are a classic DB without symbolic-only access, an instance
					// of an FB or UDT, or an array DB. The DB_INDIRECT_BLOCK_ACCEPT gate allows
					// any kind.
					if ((!isBlockSymbolicAccessOnly && typeOfDB == DatablockType.Classic) || typeOfDB == DatablockType.InstanceOfFB || typeOfDB == DatablockType.InstanceOfUDT || gateException == GateCheckExceptionRule.DB_INDIRECT_BLOCK_ACCEPT || typeOfDB == DatablockType.ArrayDB)
					{
						dbKindAllowed = true;
					}
					// This runs before the dbKindAllowed test. Array DBs pass that test, so
					// ONLY_INSTANCE_DB has to reject them here.
					if (dataTypeConditionsList.Contains(DataTypeConditions.ONLY_INSTANCE_DB) && typeOfDB == DatablockType.ArrayDB)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTArrayDBIllegalAccessKind, new object[0]);
						return false;
					}
					// A failure recorded here clears result and lets the method continue. Later
					// result-guarded checks are skipped, but the string-char, read-only and !typeMatches
					// checks can still replace errorInfo.
					if (!dbKindAllowed)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTNonSymbolicAccessNotAllowed, new object[0]);
						result = false;
					}
					else if (typeOfDB == DatablockType.Classic)
					{
						// A classic DB whose interface member has no children is rejected, while a
						// null member passes this test.
						IMemberContainer interfaceMember = GetInterfaceMember(ident);
						if (interfaceMember != null && interfaceMember.ChildrenCount <= 0)
						{
							errorInfo = new ErrorInfo(uid, BlockLogicError.ASTSymAccessNotAllowedForSystemParam, new object[1]
							{
								pinName
							});
							result = false;
						}
					}
					// The operand's DB type is compared only when the pin has 1 to 3 types and the
					// first is a DB with a positive Rid.
					if (result && pinTypeArray.Length != 0 && pinTypeArray.Length <= 3 && pinTypeArray[0].TypeClass == TypeClass.DB && pinTypeArray[0].Rid > 0)
					{
						// The rid returned here is the value compared with the formal Rid further
						// down.
						string identNameFromIdent = GetTypeNameFromIdent(ident, out int rid);
						bool compareRid = true;
						// For a classic operand DB without symbolic-only access, the DB named by
						// the first formal type must exist and the pin needs at least two types.
						// If that DB is classic without symbolic-only access too, classic area
						// sizes are compared instead of Rid. Two null layouts give null != null,
						// which is false, so the operand is accepted.
						if (!isBlockSymbolicAccessOnly && ((IDBBlock)(IDBBlockInternal)ident).TypeOfDB == DatablockType.Classic)
						{
							if (!(IECPLObject.PLC.Lookup.FindBlockByName(null, pinTypeArray[0].Name, BlockClass.DB) is IDataBlock dataBlock) || pinTypeArray.Length < 2)
							{
								errorInfo = new ErrorInfo(uid, BlockLogicError.ASTSymAccessNotAllowedForSystemParam, new object[1]
								{
									pinName
								});
								return false;
							}
							if (!((IIECPLObject)dataBlock).OnlySymbolicAccess && dataBlock.DatablockType.Type == DatablockType.Classic)
							{
								IBlockMemoryLayout blockMemoryLayout = ((ITypeOperand)ident).GetMemberDataView().BlockMemoryLayout;
								IBlockMemoryLayout blockMemoryLayout2 = ((IIECPLObject)dataBlock).BlockInterface.BlockMemoryLayout;
								if (blockMemoryLayout?.Block?.ClassicAreaSize != blockMemoryLayout2?.Block?.ClassicAreaSize)
								{
									infoObjects[0] = identNameFromIdent;
									infoObjects[1] = pinTypeArray[0].Name;
									errorInfo = new ErrorInfo(uid, BlockLogicError.ASTIdentIncompatibleParam, infoObjects);
									return false;
								}
								compareRid = false;
							}
						}
						// A Rid mismatch clears result and picks the message by gate; the
						// pointer-formal gates add the pin name.
						if (compareRid && rid != pinTypeArray[0].Rid)
						{
							if (gateException == GateCheckExceptionRule.TIME_OR_POINTER_FORMAL || gateException == GateCheckExceptionRule.POINTER_OR_ANY_SCALAR)
							{
								infoObjects = new object[3]
								{
									identNameFromIdent,
									IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray),
									pinName
								};
								errorInfo = new ErrorInfo(uid, BlockLogicError.ASTParaIncompatibleWithPtrAttribute, infoObjects);
							}
							else
							{
								infoObjects[0] = identNameFromIdent;
								infoObjects[1] = IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray);
								errorInfo = new ErrorInfo(uid, BlockLogicError.ASTIdentIncompatibleParam, infoObjects);
							}
							result = false;
						}
					}
				}
				else
				{
					// For non-DB operands, a multi-instance access fails at once, while a Pointer
					// or Any global access only clears result.
					if (typeMatches && ident is IMultInstAccess)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTSymAccessNotAllowedForSystemParam, new object[1]
						{
							pinName
						});
						return false;
					}
					if (typeMatches && (identType == TypeClass.Pointer || identType == TypeClass.Any) && ident is IGlobalAccess)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTSymAccessNotAllowedForSystemParam, new object[1]
						{
							pinName
						});
						result = false;
					}
				}
				// This check always runs inside the operand block, even when an earlier step has
				// cleared result.
				if (IdentInfo.CheckIsStringChar(ident))
				{
					errorInfo = new ErrorInfo(uid, BlockLogicError.ASTCannotHaveStringChar, new object[0]);
					return false;
				}
				// Because errorInfo is passed as out, this call assigns it whenever it runs, even
				// when it succeeds.
				if (result && !CheckArrayBaseType(ident, identType, uid, dataTypeConditionsList, m_BlockLanguage, out errorInfo))
				{
					return false;
				}
				if (result && ident is IIndirectDBAccess)
				{
					IIdent interfaceAccessIdent = ((IIndirectDBAccess)ident).GetInterfaceAccessIdent();
					if (interfaceAccessIdent != null && interfaceAccessIdent is ISimaticStorage)
					{
						TypeClass topType = ((ISimaticStorage)interfaceAccessIdent).TopType;
						// The unsigned subtraction maps any TypeClass below DB to a large number.
						// So only DB and the two TypeClass values right after it fail here.
						if ((uint)(topType - TypeClass.DB) <= 2u)
						{
							errorInfo = new ErrorInfo(uid, BlockLogicError.ASTSymAccessNotAllowedForSystemParam, new object[1]
							{
								pinName
							});
							return false;
						}
					}
				}
				// Under ONLY_DEREFERENCE, a dereferenced pointer to an array with fixed dimensions
				// is rejected. Arrays with a dynamic dimension pass.
				if (result && dataTypeConditionsList.Contains(DataTypeConditions.ONLY_DEREFERENCE) && identType == TypeClass.DereferencePointer && GetArrayTypeInfoFromIdent(ident, out IMemberContainer currentVariable, out bool incompleteOperandFromAST) && currentVariable != null && currentVariable.TypeData.IsArray && !IdentInfo.CheckHaveIdentDynamicDimension(currentVariable.TypeData.ArrayDimensions))
				{
					infoObjects[0] = GetTypeNameFromIdent(ident);
					infoObjects[1] = IdentInfo.GetTypeNameFromPinTypeArray(allowedTypes);
					errorInfo = new ErrorInfo(uid, BlockLogicError.ASTIdentIncompatibleParam, infoObjects);
					return false;
				}
				// Global accesses typed ANY or PARAMETER fail here, separately from the Pointer
				// and Any test above.
				if (result && ident is IGlobalAccess && (identType == TypeClass.ANY || identType == TypeClass.PARAMETER))
				{
					errorInfo = new ErrorInfo(uid, BlockLogicError.ASTNonSymbolicAccessNotAllowed, new object[0]);
					return false;
				}
			}
			// This runs whether or not the runOperandChecks block ran. A read-only operand fails unless the
			// gate or the conditions allow it.
			ISimaticStorage welratorStorage = ident as ISimaticStorage;
			if (welratorStorage != null && welratorStorage.IsReadOnly && !IdentInfo.IsReadOnlyAllowed(gateException, dataTypeConditionsList))
			{
				errorInfo = new ErrorInfo(uid, BlockLogicError.ASTErrorWriteIoOutOfBoundFormalParam, new object[0]);
				return false;
			}
			if (!typeMatches)
			{
				// Outside the compare gate, any of these three conditions gives
				// ASTDereferencePointerInvalid with the operand's type name instead of a
				// type-mismatch message.
				if (gateException != GateCheckExceptionRule.ANY_VAR_COMPARE && (dataTypeConditionsList.Contains(DataTypeConditions.ANY_VAR_WITH_OUT_CONSTANT) || dataTypeConditionsList.Contains(DataTypeConditions.DB_OR_PARAMETER) || dataTypeConditionsList.Contains(DataTypeConditions.ONLY_DEREFERENCE)))
				{
					errorInfo = new ErrorInfo(uid, BlockLogicError.ASTDereferencePointerInvalid, new object[1]
					{
						identType.ToString()
					});
				}
				else
				{
					string identNameFromIdent2 = GetTypeNameFromIdent(ident);
					if (gateException == GateCheckExceptionRule.TIME_OR_POINTER_FORMAL || gateException == GateCheckExceptionRule.POINTER_OR_ANY_SCALAR)
					{
						infoObjects = new object[3]
						{
							identNameFromIdent2,
							IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray),
							pinName
						};
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTParaIncompatibleWithPtrAttribute, infoObjects);
					}
					else if (gateException == GateCheckExceptionRule.ANY_VAR_COMPARE)
					{
						// With DB_OR_PARAMETER and exactly two pin types, the message names the
						// first formal type directly rather than the whole allowed list.
						if (dataTypeConditionsList.Contains(DataTypeConditions.DB_OR_PARAMETER) && pinTypeArray.Length == 2)
						{
							infoObjects[0] = identNameFromIdent2;
							infoObjects[1] = pinTypeArray[0].Name;
							errorInfo = new ErrorInfo(uid, BlockLogicError.ASTIdentIncompatibleParam, infoObjects);
						}
						else
						{
							infoObjects[0] = identNameFromIdent2;
							infoObjects[1] = IdentInfo.GetTypeNameFromPinTypeArray(allowedTypes);
							errorInfo = new ErrorInfo(uid, BlockLogicError.ASTIdentIncompatibleParam, infoObjects);
						}
					}
					else
					{
						infoObjects[0] = identNameFromIdent2;
						infoObjects[1] = IdentInfo.GetTypeNameFromPinTypeArray(pinTypeArray);
						errorInfo = new ErrorInfo(uid, BlockLogicError.ASTIdentIncompatibleParam, infoObjects);
					}
				}
				// result is cleared even when an earlier check has already written errorInfo, so
				// the message from this step is the one returned.
				result = false;
			}
			return result;
		}

		public bool CheckAnyDataType(IIdent ident, int uid, string pinName, GateCheckExceptionRule gateException, IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray, PinDirection pinDir, TypeClass parentBlockType, out ErrorInfo errorInfo)
		{
			CharacterRange[] validRanges;
			// Forwards to the overload that also reports valid character ranges and drops those
			// ranges.
			return CheckAnyDataType(ident, uid, pinName, gateException, dataTypeConditionsList, pinTypeArray, pinDir, parentBlockType, out errorInfo, out validRanges);
		}
	}
}
