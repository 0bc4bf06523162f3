using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.Common.Blocks.DBBlock;
using Siemens.Welrator.PlcLanguages.Public.FBBlock;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal.TCProgUnit;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal.BlockLogic.FST;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.AdditionalIOPins;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InternalInterfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLDiagram;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.Plc;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.IECSymbol;
using Siemens.Welrator.Lang.PLInternal.PLRegEx;

using Siemens.Welrator.PlcLanguages.PLInternal.PLRegEx;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.BlockLogic;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using PinDirection = Siemens.Welrator.Lang.FLDiagram.PinDirection;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using InternalUtilities = Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities;
	#region Check of Syntax, Elements, GateCheck and BlocktypeSpecificType

	public partial class SyntaxCheck : ISyntaxCheck
	{
		#region Private Helper Methods

		private string GetIdentDisplay(IIdent ident, string identDisplayOverwrite)
		{
			return Compiler.IdentInfo.GetIdentDisplay(ident, identDisplayOverwrite);
		}

		/// <summary>
		/// Both outputs stay null when no unit code element is given. Otherwise fromUnit is the
		/// unit of this block and toUnit the unit that a reference is missing to.
		/// </summary>
		private void GetMissingUnitReferences(IIdent ident, ISplSwUnitCodeElement unitCodeElement, ISplSwUnitCodeElement parentUnitCodeElement, out string fromUnit,
			out string toUnit)
		{
			toUnit = null;
			fromUnit = null;

			if (null == unitCodeElement)
				return;

			ICoreExtensionFacade uHlp = CoreExtensionFacade.Instance;
			var thisUnitCodeElement = uHlp.GetUnitService<ISplSwUnitCodeElement>(CoreObject);
			var fromCoreUnit = thisUnitCodeElement?.Unit;
			fromUnit = fromCoreUnit?.Name;

			var toUnitCodeElement = unitCodeElement.Unit;
			// For the default unit, the element name is reported instead. A technological data
			// block reports the unit code element of its top-level technological object.
			if (toUnitCodeElement.IsDefaultUnit)
			{
				toUnit = unitCodeElement.Name;
				if (unitCodeElement.CoreObject.IsTypeOf(TechnologicalDataBlockData.FullName))
					toUnit = IecplUtilities.GetIECPLObject(Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.GetTopLevelTechnologicalObject(unitCodeElement.CoreObject))
						.UnitCodeElement.Name;
			}
			else
			{
				toUnit = toUnitCodeElement.Name;
			}

			if (null != parentUnitCodeElement)
			{
				var parentUnit = parentUnitCodeElement.Unit;
				// The parent unit replaces the target when it differs from the element's unit and
				// this unit has no HwConfiguration reference to it.
				if (parentUnit != toUnitCodeElement && null == fromCoreUnit?.ReferenceManager.FindReference(parentUnit.Name,
					SwUnitReferenceTargetType.HwConfiguration))
				{
					toUnit = parentUnit.Name;
				}
			}

			if (ident is ISimaticStorage)
			{
				var checkState = SplSwUnitAccessibilityCheckState.Undefined;
				var accessCheck = uHlp.GetUnitService<ISplSwUnitAccessibilityCheck>(IECPLObject.ControllerTarget);
				accessCheck.IsRelationEstablished(thisUnitCodeElement, unitCodeElement, out checkState);
				// If a valid relation to the element already exists, toUnit keeps the value worked
				// out above. Otherwise the first member type with a valid relation becomes toUnit.
				if (checkState == SplSwUnitAccessibilityCheckState.RelationExistAndValid)
					return;

				var members = IdentManagerStaticHelper.GetExternalTypeMembers((ident as ISimaticStorage).GetMember());
				foreach (var mbr in members)
				{
					ISplSwUnitCodeElement member = uHlp.GetUnitService<ISplSwUnitCodeElement>(mbr.TypeData.GetExternalType());
					accessCheck.IsRelationEstablished(thisUnitCodeElement, member, out checkState);
					if (checkState == SplSwUnitAccessibilityCheckState.RelationExistAndValid)
					{
						toUnit = member.Unit.Name;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Falls back to the ident's own display text. A reference operand is resolved to its
		/// referenced ident first.
		/// </summary>
		private string GetParentName(IIdent ident)
		{
			string parentName = ident.Display();
			IIdent parentIdent = null;

			var refOpIdent = ident as IReferenceOperand;
			if (null != refOpIdent)
				parentIdent = IdentManager.Get(refOpIdent.ReferenceOperandRefId);
			parentIdent = parentIdent ?? ident;

			var globalAccess = parentIdent as IGlobalAccess;
			if (null != globalAccess)
			{
				// For a global access the DB name is used. If the DB id cannot be resolved, the
				// display text of the ident is kept.
				var dbIdent = IdentManager.Get(globalAccess.DBRefID);
				if (null != dbIdent)
					parentName = dbIdent.Display();
			}
			else
			{
				var interfaceAccess = parentIdent as IInterfaceAccess;
				if (null != interfaceAccess)
				{
					parentName = parentIdent.Display();
					var member = interfaceAccess.GetMember();
					// The member view name is used only when it is non-empty. Otherwise the
					// display text stays.
					if ((null != member) && (null != member.MemberView) && !String.IsNullOrEmpty(member.MemberView.Name))
						parentName = member.MemberView.Name;
				}
			}
			return parentName;
		}

		/// <summary>
		/// Checks every index ident of every base access of a storage ident and keeps going after
		/// the first failure, so all errors and highlights are collected. It returns true for
		/// non-storage idents and when there are no base accesses. highlightArray stays null unless
		/// at least one range was found.
		/// </summary>
		bool CheckVariableIndexInternal(int uid, IIdent ident, GateCheckExceptionRule gateException, bool isCompileTimeCheck,
			ProgrammingLanguage convertToLanguage, out List<ErrorInfo> errorInfoList, out CharacterRange[] highlightArray)
		{
			bool retvalue = true;
			List<CharacterRange> charRangeList = new List<CharacterRange>();
			highlightArray = null;
			errorInfoList = new List<ErrorInfo>();

			if (!(ident is ISimaticStorage))
				return true; // We believe that non-SimaticStorage identifiers are ok

			bool mustHaveIndexTypeVariable = false;
			// On a Plus PLC the operand index is not rejected just for being non-constant. In the
			// fail-safe scope, a symbolically given fail-safe module access clears that again.
			if (IECPLObject.PLC.IsPlusPLC)
			{
				mustHaveIndexTypeVariable = true;
			}
			if (IECPLObject.PLC.PlcScope == PlcScope.FailSafePLCOnly)
			{
				var simpleAccess = ident as ISimpleAccessInternal;
				if (null != simpleAccess && simpleAccess.SimAccModifier == SimpleAccessModifier.AccessToFailSafeModuleGivenSymbolically)
				{
					mustHaveIndexTypeVariable = false;
				}
			}

			// Get variable indices
			IBaseAccessObject[] apOfIdent = (ident as ISimaticStorage).BaseAccessObjects;

			// Process all base accesses
			if (apOfIdent == null)
				return true;

			foreach (IBaseAccessObject apOfIdentElement in apOfIdent)
			{
				if (null != apOfIdentElement.RefIdIndices)
				{
					foreach (int identIndex in apOfIdentElement.RefIdIndices)
					{
						bool tempretvalue;
						IIdent variableIndexIdent = IdentManager.Get(identIndex);
						// Index ids that the IdentManager cannot resolve are skipped and do not
						// fail the check.
						if (null != variableIndexIdent)
						{
							List<ErrorInfo> errorInfoListTemp;

							if (isCompileTimeCheck)
								tempretvalue = CheckIsIdentValidFLGCompile(uid, variableIndexIdent, variableIndexIdent.Display(), gateException,
									convertToLanguage, false, out errorInfoListTemp);
							else
								tempretvalue = CheckIsIdentValidFLG(uid, variableIndexIdent, variableIndexIdent.Display(), gateException, false,
									out errorInfoListTemp);

							// For non-operand indexes the messages from the validity check are not
							// added to errorInfoList. Only the highlight and the return value
							// reflect the failure.
							if (!(variableIndexIdent is IOperand))
							{
								//Only highlight the index if the ident is invalid.
								if (!tempretvalue)
								{
									CharacterRange highLight = VariableIndexHighlight(ident.Display(), variableIndexIdent.Display(), charRangeList);
									// A zero-length range means no position was found, and it is
									// not added.
									if (highLight.Length != 0)
										charRangeList.Add(highLight);
									retvalue = false;
								}
							}
							else
							{
								// Which error is reported for a non-constant operand index depends
								// on the gate exception rule. Without a matching rule the generic
								// TagConstNotAllowed is used.
								if (!mustHaveIndexTypeVariable && !(variableIndexIdent is IConstant))
								{
									//Tag const value is not allowed when requested
									if (gateException == GateCheckExceptionRule.IgnoreCompileError)
									{
										errorInfoListTemp.Add(new ErrorInfo(uid, BlockLogicError.IndexMustBeVariableOrInMemoryConstant));
										tempretvalue = false;
									}
									else if (gateException == GateCheckExceptionRule.IgnoreProgDiagError)
									{
										errorInfoListTemp.Add(new ErrorInfo(uid, BlockLogicError.CompileTimeDependency));
										tempretvalue = false;
									}
									else
									{
										errorInfoListTemp.Add(new ErrorInfo(uid, BlockLogicError.TagConstNotAllowed));
										tempretvalue = false;
									}
								}
								else if (tempretvalue && !IdentManagerStaticHelper.IsIndexType(variableIndexIdent as IOperand))
								{
									if (IECPLObject.PLC.IsPlusPLC)
									{
										errorInfoListTemp.Add(new ErrorInfo(uid, BlockLogicError.CompatibleVariableTypesExpected, variableIndexIdent.Display(),
											"USInt, SInt, UInt, Int, UDInt, DInt"));
										tempretvalue = false;
									}
									else
									{
										errorInfoListTemp.Add(new ErrorInfo(uid, BlockLogicError.CompatibleVariableTypesExpected, variableIndexIdent.Display(),
											"Int, DInt"));
										tempretvalue = false;
									}
								}
								else if (tempretvalue && !(variableIndexIdent is IConstant))
								{
									if (gateException == GateCheckExceptionRule.IgnoreProgDiagError)
									{
										errorInfoListTemp.Add(new ErrorInfo(uid, BlockLogicError.CompileTimeDependency));
										tempretvalue = false;
									}
									else if (gateException == GateCheckExceptionRule.IgnoreCompileError)
									{
										errorInfoListTemp.Add(new ErrorInfo(uid, BlockLogicError.IndexMustBeVariableOrInMemoryConstant));
										tempretvalue = false;
									}
								}

								errorInfoList.AddRange(errorInfoListTemp);

								//Only highlight the index if the ident is invalid.
								if (!tempretvalue)
								{
									CharacterRange highLight = VariableIndexHighlight(ident.Display(), variableIndexIdent.Display(), charRangeList);
									if (highLight.Length != 0)
										charRangeList.Add(highLight);
									retvalue = false;
								}
							}
						}
					}
				}
			}

			// Build Highlight array for wrongly used index variables
			if (charRangeList.Count > 0)
				highlightArray = charRangeList.ToArray();

			return retvalue;
		}

		/// <summary>
		/// Gets an error message for a given section ident.
		/// </summary>
		private ErrorInfo GetWarningMessageForSection(int uid, Section identSection, PinDirection pinDirection, string identDisplayName, string pinSectionName, string pinFormalName)
		{
			return GetMessageForSection(uid, identSection, pinDirection, identDisplayName, pinSectionName, pinFormalName, false);
		}

		/// <summary>
		/// Gets an error message for a given section ident.
		/// </summary>
		private ErrorInfo GetErrorMessageForSection(int uid, Section identSection, PinDirection pinDirection, string identDisplayName, string pinSectionName, string pinFormalName)
		{
			return GetMessageForSection(uid, identSection, pinDirection, identDisplayName, pinSectionName, pinFormalName, true);
		}

		/// <summary>
		/// Gets an error message for a given section ident.
		/// </summary>
		private ErrorInfo GetMessageForSection(int uid, Section identSection, PinDirection pinDirection, string identDisplayName, string pinSectionName, string pinFormalName, bool isErrorExpected)
		{
			// Maps a pin direction and the section of the passed ident to a message.
			// isErrorExpected selects the error text or the warning text.
			if (pinDirection == PinDirection.PinDirectionOut)
			{
				if ((identSection == Section.In ||
					identSection == Section.InOut) && isErrorExpected)
				{
					return new ErrorInfo(uid,
						BlockLogicError.ParamIsPassedButNotAllowedOnNonInputOutputSplitParameter,
						identDisplayName);
				}
				else if ((identSection == Section.In ||
						 identSection == Section.InOut) && !isErrorExpected)
				{
					return new ErrorInfo(uid,
						BlockLogicError.ParamIsPassedButNotAllowedOnRequiredOnNonInputOutputSplitParameter,
						identDisplayName);
				}
			}
			else if (pinDirection == PinDirection.PinDirectionIn)
			{
				if (identSection == Section.Out &&
					isErrorExpected)
				{
					return new ErrorInfo(uid,
						BlockLogicError.ParamIsPassedButOutputIsRequired,
						identDisplayName);
				}
				else if (identSection == Section.Out &&
					!isErrorExpected)
				{
					return new ErrorInfo(uid,
						BlockLogicError.ParamIsNotPassedButInputIsRequired,
						identDisplayName);
				}
			}
			else if (pinDirection == PinDirection.PinDirectionInOut)
			{
				if (identSection == Section.Out && isErrorExpected)
				{
					return new ErrorInfo(uid,
						BlockLogicError.ParamIsPassedButInOutIsRequired,
						identDisplayName);
				}
				else if (identSection == Section.Out && !isErrorExpected)
				{
					return new ErrorInfo(uid,
						BlockLogicError.ParamIsNotPassedButInOutIsRequired,
						identDisplayName);
				}
				else if ((identSection == Section.In || identSection == Section.InOut) && isErrorExpected)
				{
					return new ErrorInfo(uid,
						BlockLogicError.ParamIsNotPassedButInOutSplittedIsRequired,
						identDisplayName);
				}
				else if (identSection == Section.In ||
					identSection == Section.InOut)
				{
					if (!isErrorExpected)
					{
						return new ErrorInfo(uid,
							BlockLogicError.ParamIsNotPassedButInOutSplittedIsRequiredSection,
							identDisplayName);
					}
				}

			}

			// Every combination not handled above throws, for example an Out section on an Out pin
			// or an In section on an In pin. Callers must only pass the mismatches listed here.
			throw new NotImplementedException("The combination is not supported. Ident section:" + identSection.ToString() + " Pin direction:" + pinDirection.ToString() + " on ident: " + identDisplayName);
		}


		private string GetStringTypeNameWithLength(string typeName, uint length)
		{
			// With length 10, "String" becomes "String[10]", and "String[10]" is returned
			// unchanged. The match is a plain substring search anywhere in the name.
			if (typeName.Contains("[" + length.ToString() + "]"))
				return typeName;
			else
				return typeName + "[" + length.ToString() + "]";
		}

		/// <summary>
		/// Determines whether the given formal type is any pointer.
		/// </summary>
		/// <param name="checkTypeException">Type of the check exception.</param>
		/// <param name="pinTypeArray">The pin type array.</param>
		/// <param name="dataTypeConditionsList">The data type conditions list.</param>
		/// <returns>
		///   <c>true</c> if the given formal type is any pointer; otherwise, <c>false</c>.
		/// </returns>
		private bool IsFormalTypeAnyPointer(CheckTypeExceptionRule checkTypeException, ISplSwType[] pinTypeArray, IList<DataTypeConditions> dataTypeConditionsList)
		{
			// if the format type is any pointer, we can interconnect this pin with an ANY Array
			if (checkTypeException == CheckTypeExceptionRule.CheckTypeAsAnyPointer ||
				checkTypeException == CheckTypeExceptionRule.CheckTypeAsVariablePointer ||
				(dataTypeConditionsList.Contains(DataTypeConditions.AnySpecificDWordOrTypesafeArea)))
				return true;
			// if the format type is any pointer we can also pass an unkonwn number to the index
			else if (Compiler.IdentInfo.ContainsArrayExpectedType(pinTypeArray, TypeClass.DWord) ||
				Compiler.IdentInfo.ContainsArrayExpectedType(pinTypeArray, TypeClass.ConstantArray))
				return true;

			return false;
		}

		/// <summary>
		/// Gets the network number or loop number.
		/// Runs through all compile units and catches the index from them.
		/// </summary>
		/// <param name="uid">The uid.</param>
		/// <param name="xRefLocations">The cross reference locations contains data about network and block.</param>
		/// <returns></returns>
		private int GetNetNumber(int uid, IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRefLocations)
		{
			// if the owner isn't a block with compile units then return network number 0
			IBlock ownerBlock = IECPLObject as IBlock;
			// Without an owning block there are no compile units to count, so 0 doubles as "no
			// network" here, as it does when the uid is not found.
			if (ownerBlock == null)
				return 0;

			int netNumber = -1;
			// Only the first location whose UId matches is used, even if the uid occurs in several
			// networks.
			foreach (var logic in xRefLocations)
			{
				if (logic.UId == uid)
				{
					netNumber = logic.NetId;
					break;
				}
			}

			// if the netNumber is not negative then calculate the compile unit number
			if (netNumber >= 0)
			{
				ICompileUnit compileUnit = ownerBlock.CompileUnits.TryGetCompileUnit(netNumber);
				// The result is 1-based. A compile unit at index 2 yields network 3, and a net id
				// without a compile unit gives -1 + 1 = 0.
				int vn = compileUnit == null ? -1 : ownerBlock.CompileUnits.IndexOf(compileUnit);
				return vn + 1;
			}

			return 0;
		}


		/// <summary>
		/// Determines whether the given ident
		/// is typesafe connected address or variable so that
		/// any pointer can be connected to it.
		/// </summary>
		/// <param name="ident">The ident.</param>
		/// <param name="dataTypeConditionsList">the list of data type conditions</param>
		/// <returns>
		/// 	<c>true</c> if this instance is any pointer type safe area; otherwise, <c>false</c>.
		/// </returns>
		bool IsAnyPointerToTypesafeArea(IIdent ident, IList<DataTypeConditions> dataTypeConditionsList)
		{
			// if dataTypeConditions list contains NoAnyPointerToTypesafeArea then do not treat it as any pointer to,
			// even if it is one.
			if (dataTypeConditionsList != null && dataTypeConditionsList.Contains(DataTypeConditions.NoAnyPointerToTypesafeArea))
				return false;

			// Only a DWord address constant that points to a DB can qualify. Every other ident
			// returns false.
			if (!(ident is IConstant))
				return false;

			TypeClass constantType = (ident as IConstant).ConstantValue.DataType;

			if (ident is IAddress && constantType == TypeClass.DWord)
			{
				var simaticStorageIdent = IdentManager.Get((ident as IAddress).SimaticStorageRefID);

				var blockReference = (simaticStorageIdent as IDBBlock)?.GetBlockBL();
				if (blockReference != null)
				{
					// Only symbolic = classic & one-dimensional
					bool ret = blockReference.OnlySymbolicAccess;
					if (ret)
					{
						var memoryLayout = blockReference.BlockInterface.BlockMemoryLayout;
						if (memoryLayout.Block != null && memoryLayout.Block.ClassicAreaSize != 0)
							ret = false;
					}

					return ret;
				}

			}

			return false;
		}

		/// <summary>
		/// Only array of base type "array of x" not "array of array of ..."
		/// </summary>
		/// <param name="ident">The ident.</param>
		/// <param name="identType">Type of the ident.</param>
		/// <param name="uid">The uid.</param>
		/// <param name="errorInfo">The error information.</param>
		/// <returns></returns>
		private bool CheckArrayBaseType(IIdent ident, TypeClass identType, int uid, ProgrammingLanguage blockLanguage, out ErrorInfo errorInfo)
		{
			// With the empty list the NonInterconnectableDataType element check never applies.
			// Only the Timer/Counter rule remains.
			List<DataTypeConditions> dataTypeConditionsList = new List<DataTypeConditions>();
			return CheckArrayBaseType(ident, identType, uid, dataTypeConditionsList, blockLanguage, out errorInfo);
		}

		/// <summary>
		/// Only array of base type "array of x" not "array of array of ..."
		/// </summary>
		/// <param name="ident">The ident.</param>
		/// <param name="identType">Type of the ident.</param>
		/// <param name="uid">The uid.</param>
		/// <param name="dataTypeConditionsList">The data type conditions list.</param>
		/// <param name="errorInfo">The error information.</param>
		/// <returns></returns>
		private bool CheckArrayBaseType(IIdent ident, TypeClass identType, int uid, IList<DataTypeConditions> dataTypeConditionsList, ProgrammingLanguage blockLanguage, out ErrorInfo errorInfo)
		{
			// Only ArrayStarSlicing types are checked. On success errorInfo keeps the default
			// value. If the array type info cannot be read, the check also passes.
			errorInfo = new ErrorInfo();
			if (identType != TypeClass.ArrayStarSlicing)
				return true;

			// Get Element Type of this array
			bool arrayElementSourceLDB;
			IMemberContainer mbrcArray;
			if (GetArrayTypeInfoFromIdent(ident, out mbrcArray, out arrayElementSourceLDB))
			{
				TypeClass typeOfElements = mbrcArray.TypeData.ElementType.OperandType;

				string typeName = Compiler.IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, mbrcArray);

				// Array of Timer or Counter not allowed in LAD/FBD, because this is not simaticable
				if (typeOfElements == TypeClass.Timer || typeOfElements == TypeClass.Counter)
				{
					// Timer and Counter elements are accepted only in STL.
					if (blockLanguage != ProgrammingLanguage.STL)
					{
						errorInfo = new ErrorInfo(uid, BlockLogicError.ArrayElementsMustBeOfStandardDataType, typeName);
						return false;
					}
				}

				// Array of uneeragnable type (counter timer int pointer) not allowed
				if (dataTypeConditionsList.Contains(DataTypeConditions.NonInterconnectableDataType))
				{
					switch (typeOfElements)
					{
						case TypeClass.LReal:
						case TypeClass.Date:
						case TypeClass.LWord:
						case TypeClass.ULInt:
						case TypeClass.UInt:
						case TypeClass.LInt:
						case TypeClass.LTOD:
						case TypeClass.LDT:
						case TypeClass.TOD:
						case TypeClass.DT:
						case TypeClass.TODTZ:
						case TypeClass.DTTZ:
						case TypeClass.Pointer:
						case TypeClass.AnyPointer:
						case TypeClass.VariablePointer:
						case TypeClass.HwPointer:
						case TypeClass.Void:
						case TypeClass.Variant:
						case TypeClass.ErrorStructConst:
						case TypeClass.DCounter:
						case TypeClass.CCounter:
						case TypeClass.CtuCounter:
						case TypeClass.CtuPlusCounter:
							errorInfo = new ErrorInfo(uid, BlockLogicError.ArrayElementsMustBeOfStandardDataType, typeName);
							return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Checks the is array star slicing access.
		/// </summary>
		/// <param name="ident">The ident.</param>
		/// <param name="identType">Type of the ident.</param>
		/// <returns></returns>
		private bool CheckIsArrayStarSlicingAccess(IIdent ident, TypeClass identType)
		{
			// Returns true only for a star-slicing type whose array has at least one dynamic
			// dimension. A storage ident without an index never counts.
			if (identType != TypeClass.ArrayStarSlicing)
				return false;

			// If the ident is a member of a DB
			if ((ident is ISimaticStorage) && (ident as ISimaticStorage).HasIndex == HasIndex.No)
				return false;

			// Get Element Type of this array
			bool arrayElementSourceLDB;
			IMemberContainer mbrcArray;
			if (GetArrayTypeInfoFromIdent(ident, out mbrcArray, out arrayElementSourceLDB))
			{
				if (!mbrcArray.TypeData.IsArray)
					return false;

				foreach (IDimension dim in mbrcArray.TypeData.ArrayDimensions)
				{
					if (dim.IsDynamic)
						return true;
				}
			}

			return false;
		}

		# endregion
	}

	public partial class SyntaxCheck : ISyntaxCheck
	{
		/// <summary>
		/// Checks the string length.
		/// Returns false, if srcStringLength has a higher length than declared on destinationStringLength.
		/// </summary>
		/// <param name="srcStringLength">Length of the SRC string.</param>
		/// <param name="destStringLength">Length of the dest string.</param>
		/// <returns></returns>
		private bool CheckStringLength(uint srcStringLength, uint destStringLength)
		{
			// Equal lengths pass. A length of 10 into 10 is true, and 12 into 10 is false.
			return (srcStringLength <= destStringLength);
		}
	}

	#endregion
}
