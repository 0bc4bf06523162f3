using Siemens.Automation.DomainServices.Interfaces.Ids;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.OperandAdministration.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.DotNet.Collections;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Linq;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
	/// <summary>
	/// Static methods for use with PlusEpand.cs
	/// </summary>
	public partial class PlusExpandUtilities : IPlusExpandUtilities
	{
		/// <summary>
		/// Returns the MRefParameter.
		/// </summary>
		/// <param name="mrefParameter">MRef parameter.</param>
		/// <param name="pointerVal">Pointer to object storage.</param>
		/// <returns>The parameter referencing a asolute address.</returns>
		internal static S7Pointer GetMRef(ActualAccessInfo mrefParameter, S7Pointer pointerVal)
		{
			// Branch order decides the encoding: a global DB access is tested before the
			// type-range check, so a constant-typed global still gets a DB bit pointer rather than
			// a raw offset.
			if (mrefParameter.Operand is IGlobalAccess)
			{
				IGlobalAccess access = mrefParameter.Operand as IGlobalAccess;
				pointerVal.DbNumber = (ushort)access.DBNumber;
				// Offsets are in bits: the upper bits give the byte and the low three the bit,
				// e.g. AbsOffset 83 gives byte 10, bit 3.
				pointerVal.Ptr = ParserUtilities.GetBitPointerCoding(OperandRange.DB, (ushort)(access.AbsOffset >> 3), (ushort)(access.AbsOffset & 0x7));
			}
			else if (mrefParameter.Operand is IDBBlock)
			{
				IDBBlock dbBlock = mrefParameter.Operand as IDBBlock;
				pointerVal.DbNumber = (ushort)dbBlock.Number;
				// A whole DB as operand takes its number from the block and its bit offset from
				// the access info, not from the operand.
				pointerVal.Ptr = ParserUtilities.GetBitPointerCoding(OperandRange.DB, (ushort)(mrefParameter.GetOffset() >> 3), (ushort)(mrefParameter.GetOffset() & 0x7));
			}
			else if (mrefParameter.Type >= TypeClass.Bool && mrefParameter.Type <= TypeClass.Time)
			{
				// Is a constant
				pointerVal.DbNumber = 0;
				// Constants keep DbNumber 0 and store the offset uncoded, without any area bits.
				pointerVal.Ptr = (ushort)mrefParameter.GetOffset();
			}
			else if (mrefParameter.Operand is IInterfaceAccess && (mrefParameter.Operand as IInterfaceAccess).Section == Section.TEMP)
			{
				// Is a parameter
				IInterfaceAccess access = mrefParameter.Operand as IInterfaceAccess;
				// TEMP interface accesses live in the local area, so no DB number applies; the bit
				// address is AbsOffset plus RelOffset, e.g. 20 + 5 = 25 gives byte 3, bit 1.
				pointerVal.DbNumber = 0;
				pointerVal.Ptr = ParserUtilities.GetBitPointerCoding(OperandRange.L, 
					(ushort)((access.AbsOffset + access.RelOffset) / 8), 
					(ushort)((access.AbsOffset + access.RelOffset) % 8));
			}
			else if (mrefParameter.Operand is ISimpleAccess)
			{
				ISimpleAccess simpleAccess = mrefParameter.Operand as ISimpleAccess;
				pointerVal.DbNumber = 0;
				OperandRange operandRange = simpleAccess.Range;
				// Special handling for DBBlock
				if (operandRange == OperandRange.DBBlock)
				{
					// A simple access in the DBBlock range is encoded as a local-area pointer.
					operandRange = OperandRange.L;
				}
				pointerVal.Ptr = ParserUtilities.GetBitPointerCoding(operandRange,
					(ushort)(simpleAccess.AbsOffset / 8),
					(ushort)(simpleAccess.AbsOffset % 8));
			}
			else if (mrefParameter.Operand is null)
			{
				// Is null pointer
				pointerVal.Ptr = 0;        // Not defined
			}
			else
			{
				// Any other operand kind has no pointer encoding here and stops the expansion.
				throw new PlusExpandException("Ident not handled in GetMRefForAbsolute: " + mrefParameter.GetType().ToString());
			}

			// The passed-in pointer is returned with DbNumber and Ptr overwritten; other fields
			// are left as given. For a null operand DbNumber is not touched.
			return pointerVal;
		}

		/// <summary>
		/// Returns whether or not given operand supports extended lifetime management (TIA-Feature).
		/// Only Variable or TEMP
		/// </summary>
		/// <param name="accessInfo">Access info.</param>
		/// <returns>True if supports extended lifetime.</returns>
		internal static bool SupportsExtentedLifetime(ActualAccessInfo accessInfo)
		{
			// No null operands, string characters, S5 timers or counters, and no untyped DBAny
			// pointers in TEMP; everything else counts as supporting extended lifetime.
			if (accessInfo.Operand is null 
				|| accessInfo.IsStringChar 
				|| accessInfo.Type == TypeClass.Timer 
				|| accessInfo.Type == TypeClass.Counter
				|| IsDBAnyLocalPointer(accessInfo.Operand as IInterfaceAccess))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns whether or not given object operation needs and move DWORD
		/// instead a dummy push.
		/// </summary>
		/// <param name="operation">Operation.</param>
		/// <returns>True if dummy has to be generated.</returns>
		internal static bool NeedsRealDwordLWordMove(PlusOperator operation)
		{
			// Returns true for every operation except the Date_And_Time/DTL conversions and the
			// 64-bit or long-time pointer conversions listed below.
			switch (operation)
			{
				case PlusOperator.PointerToDateAndTime:
				case PlusOperator.PointerToDTL:
					break;
				default:
					// The raw value 0xf1 is compared in addition to the named PointerToLWord, so
					// both codings are excluded.
					if (operation != PlusOperator.PointerToTime
						&& operation != PlusOperator.PointerToLTime
						&& operation != PlusOperator.PointerToLDTL
						&& operation != PlusOperator.PointerToLDT
						&& operation != PlusOperator.PointerToLTOD
						&& operation != PlusOperator.PointerToLDATE
						&& (int)operation != 0xf1 // TIA PointerToLWord
						&& operation != PlusOperator.PointerToLWord
						&& operation != PlusOperator.PointerToLReal
						&& operation != PlusOperator.PointerToDReal)
					{
						return true;
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Calculates the size from a bit size in bytes.
		/// </summary>
		/// <param name="bitSize">Size in bits.</param>
		/// <returns>Size in bytes.</returns>
		internal static int CalcSizeInBytes(int bitSize)
		{
			// Rounds up to whole bytes, e.g. 9 bits gives 2 bytes and 0 bits gives 0.
			return GetPaddedSize(bitSize) / 8;
		}

		/// <summary>
		/// Calculates the size from a bit size in bytes.
		/// </summary>
		/// <param name="actualSize">Actual size.</param>
		/// <returns>Size in bytes.</returns>
		internal static int GetPaddedSize(int actualSize)
		{
			// Rounds up to the next multiple of 8, e.g. 13 becomes 16. Adding 7 to a value near
			// Int32.MaxValue overflows into a negative number, which the check below rejects.
			int paddedSize = ((actualSize + 7) / 8) * 8;
			if (paddedSize < 0)
			{
				throw new PlusExpandException("Size of paddedSize is negative");
			}
			// Rejects values so close to Int32.MaxValue that a later rounding step would overflow.
			if (paddedSize > Int32.MaxValue - 7)
			{
				throw new PlusExpandException("Size of paddedSize is too large");
			}
			return paddedSize;
		}

		/// <summary>
		/// Checks whether the given access Ident is a Block parameter.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <returns>True if Formal Ident is a Block parameter.</returns>
		internal static bool IsBlockParameter(TypeClass type)
		{
			// Relies on the TypeClass enum order: every value from Bool to Block_OB counts as a
			// block parameter type.
			return type >= TypeClass.Bool && type <= TypeClass.Block_OB;
		}

		/// <summary>
		/// Checks of the access is a InterfaceAccess of area DBAny. TIE-T33686 - Synthesize command changes can not be run
		/// </summary>
		/// <param name="interfaceAccess">Proposed InterfaceAccess.</param>
		/// <returns>True, if local access is in DB any.</returns>
		internal static bool IsDBAnyLocalPointer(IInterfaceAccess interfaceAccess)
		{
			// Without member accessors the operand is not treated as an interface access.
			if (interfaceAccess?.AccessObjects == null || interfaceAccess.AccessObjects.Length == 0)
			{
				return false;
			}
			// Dereferenced accesses point elsewhere and are not local DBAny pointers.
			if (interfaceAccess.ContainsDereference())
			{
				return false;
			}
			// Only an untyped DBAny parameter declared directly in TEMP, without field path or
			// index, qualifies.
			if (IsDBAny(interfaceAccess.Type.TypeClass) && !IsFieldAccess(interfaceAccess) && interfaceAccess.Section == Section.TEMP)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks of the access is a InterfaceAccess of area LOCALType N. TIE-T06141  - PRAGMA "S7_allow_non_persistent_reference_to"
		/// </summary>
		/// <param name="interfaceAccess">Proposed InterfaceAccess.</param>
		/// <returns>True, if local access is an area LOCALType N.</returns>
		internal static bool IsNonPersistentRefTo(IInterfaceAccess interfaceAccess)
		{
			// interfaceAccess.AccessObjects==null is no InterfaceAccess with member accessors
			if (interfaceAccess?.AccessObjects == null || interfaceAccess.AccessObjects.Length == 0)
			{
				return false;
			}
			IMember member = interfaceAccess.GetMember();
			// A field access is excluded even if its member is declared as a reference.
			if (!IsFieldAccess(interfaceAccess) &&
				member is not null &&
				member.TypeData.RefTo != RefToKind.None)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks if ident is an access path with max. 2 stages.
		/// </summary>
		/// <param name="ident">Proposed SimaticStorage.</param>
		/// <returns>True, if ident length is 2.</returns>
		internal static bool IsFieldAccess(IIdent ident)
		{
			ISimaticStorage access = ident as ISimaticStorage;
			if (access?.BaseAccessObjects != null)
			{
				// More than one level means a member path such as a struct field.
				if (access.BaseAccessObjects.Length > 1)
				{
					return true;
				}

				// A single level with indices is an array element access, which is also treated as
				// a field access.
				if (access.BaseAccessObjects.Length == 1
					&& access.BaseAccessObjects[0].RefIdIndices != null
					&& access.BaseAccessObjects[0].RefIdIndices.Length != 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Check if element is struct and language level is for UDT1, UDT2, UDT3.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="languageLevel">Blocklanguagelevel.</param>
		/// <returns>True, if use MoveBlock instead of copy code.</returns>
		internal static bool UseMoveBlockForArrayCopy(TypeClass type, long languageLevel)
		{
			// Struct and UDT use MoveBlock only below language level 3; the other struct kinds are
			// copied element by element. Non-struct types always use MoveBlock.
			if (IsStruct(type))
			{
				if ((type == TypeClass.Struct || type == TypeClass.UDT) && languageLevel < 3)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Checks whether a PLUS-Operation is a rising or falling edge determination. In both cases a read access is needed
		/// before the operation to check the required edge.
		/// </summary>
		/// <param name="operation">PLUS-Operation code</param>
		/// <param name="accessOperation">PLUS Operation to do access before edge determination</param>
		private static bool IsEdgeDetection(PlusOperator operation, out PlusOperator accessOperation)
		{
			// Reset to 0 so callers get a defined value when the operation is not an edge or
			// memory operation.
			accessOperation = 0;
			// Two variants of detection for rising and falling edge. RLO is saved in different areas
			switch (operation)
			{
				case PlusOperator.FP:
				case PlusOperator.FPL:
					// Rising Edge, RLO in Digit register
					accessOperation = PlusOperator.IECDigitFlipFlopReadP;
					return true;

				case PlusOperator.FN:
				case PlusOperator.FNL:
					// Falling Edge, RLO in Digit register
					accessOperation = PlusOperator.IECDigitFlipFlopReadN;
					return true;

				case PlusOperator.FP_M:
				case PlusOperator.FPL_L:
					// Rising Edge
					accessOperation = PlusOperator.IECMemFlipFlopReadP;
					return true;

				case PlusOperator.FN_M:
				case PlusOperator.FNL_L:
					// Falling Edge
					accessOperation = PlusOperator.IECMemFlipFlopReadN;
					return true;

				// Reset and set operations are grouped with edges because they also need a read of
				// the old memory bit before the write.
				case PlusOperator.R:
				case PlusOperator.RL:
					// Reset, RLO in Digit register
					accessOperation = PlusOperator.IECMemMemoryReadR;
					return true;

				case PlusOperator.R_M:
				case PlusOperator.RL_L:
					accessOperation = PlusOperator.IECMemMemoryReadR;
					return true;

				case PlusOperator.S:
				case PlusOperator.SL:
					// Set, RLO in Digit register
					accessOperation = PlusOperator.IECDigitMemoryReadS;
					return true;

				case PlusOperator.S_M:
				case PlusOperator.SL_L:
					accessOperation = PlusOperator.IECMemMemoryReadS;
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Checks whether a PLUS-Operation is a IEC-Counter.
		/// </summary>
		/// <param name="operation">PLUS-Operation code</param>
		internal static bool IsIECCounterOperation(PlusOperator operation)
		{
			// Relies on the enum order: every operator between LPLUSInstance and ADInstance counts
			// as an IEC counter.
			if (operation >= PlusOperator.LPLUSInstance && operation <= PlusOperator.ADInstance)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks whether a PLUS-Operation is a IEC-Timer.
		/// </summary>
		/// <param name="operation">PLUS-Operation code</param>
		internal static bool IsIECTImerOperation(PlusOperator operation)
		{
			// Relies on the enum order from TPInstance to TONROInstance; inserting values in that
			// range changes the result.
			if (operation >= PlusOperator.TPInstance && operation <= PlusOperator.TONROInstance)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks whether a PLUS-Operation is one of the IEC-Timer operations where the timer has to do a read access
		/// before the operation.
		/// </summary>
		/// <param name="operation">PLUS-Operation code</param>
		private static bool IsIECTImerQ_AccessOperation(PlusOperator operation)
		{
			if (operation >= PlusOperator.IECTimerQ_Access && operation <= PlusOperator.IECTimerTT_Op)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks whether IEC-Timer needs the old bits from timer memory (timer was started).
		/// </summary>
		/// <param name="operation">PLUS-Operation code</param>
		private static bool IsIECTimerQ_ReadNeeded(PlusOperator operation)
		{
			// Operations that already perform the Q access themselves need no extra read.
			if (IsIECTImerQ_AccessOperation(operation))
			{
				return false;
			}

			// The Q reset, set and memory-access variants also skip the read of the old timer
			// bits.
			if (operation >= PlusOperator.IECTimerQ_R && operation <= PlusOperator.IECTimerQ_S_MemoryAccess)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks whether a parameter is declared TS (Type safe) or CL (Compatible Level).
		/// </summary>
		/// <param name="paramArea">ParameterArea.</param>
		/// <returns>True, if access is type safe.</returns>
		internal static bool IsTypeSafe(ParameterArea paramArea)
		{
			switch (paramArea)
			{
				case ParameterArea.TSParam:
				case ParameterArea.Temp:
				case ParameterArea.Static:
					return true;

				case ParameterArea.CLParam:
					return false;

				default:
					// Any area other than the four listed is rejected instead of being guessed.
					throw new PlusExpandException("Area not correctly: " + paramArea.ToString());
			}
		}

		/// <summary>
		/// Calculates the size of a formal size.
		/// </summary>
		/// <param name="formalParameter">Formal parameter.</param>
		/// <param name="actualParameter">Actual parameter.</param>
		/// <returns>Size in bytes.</returns>
		internal static int GetFormalSize(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
		{
			// For a variable-length formal array fed by a fixed-size actual, the size comes from
			// the actual parameter.
			if (IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(formalParameter, actualParameter))
			{
				// Same access kind on both sides: the actual size is used as it is.
				if (IsTypeSafe(actualParameter.ParameterArea) == IsTypeSafe(formalParameter.ParameterArea))
				{
					return actualParameter.SizeInBytesActual;
				}

				// Otherwise the size follows the formal's type safety, using the CL or TS size of
				// the actual.
				if (!formalParameter.IsTypeSafe)
				{
					return actualParameter.SizeInBytesCl;
				}

				return actualParameter.SizeInBytesTs;
			}
			if (formalParameter.Type == TypeClass.Struct || formalParameter.Type == TypeClass.UDT)
			{
				// For FC calls and OUT parameters of struct or UDT type the size also comes from
				// the actual, chosen by type safety.
				if (formalParameter.IsFCCall || formalParameter.Section == Section.OutPar)
				{
					if (!formalParameter.IsTypeSafe)
					{
						return actualParameter.SizeInBytesCl;
					}

					return actualParameter.SizeInBytesTs;
				}
			}
			return formalParameter.SizeInBytes;
		}

		/// <summary>
		/// Determines if the Operand is a simple access with index (access access
		/// uses a dereferenced value).
		/// </summary>
		/// <param name="access">Proposed access.</param>
		/// <returns>True, if variable indexed access.</returns>
		internal static bool IsVariableIndexedAccess(IIdent access)
		{
			if (access is ISimaticStorage
				&& (access as ISimaticStorage).HasIndex == HasIndex.DynIndex)
			{
				bool isIndexedAccess = false;

				// The DynIndex flag alone is not enough; at least one level must have an index
				// that is not a constant.
				foreach (IBaseAccessObject level in (access as ISimaticStorage).BaseAccessObjects)
				{
					if (LevelHasVarIndex(level, access.IdentManager))
					{
						isIndexedAccess = true;
						break;
					}
				}
				return isIndexedAccess;
			}
			return false;
		}

		/// <summary>
		/// Determines if the operand is an Access or is a dereferenced Access.
		/// A sequence is needed when one Dimension is variable index access or
		/// another Level is one dimensional with variable length.
		/// </summary>
		/// <param name="access">Proposed access.</param>
		/// <returns>True, if Ident needs any access sequence.</returns>
		internal static bool NeedsArrayAccessOrReferenceSequence(IIdent access)
		{
			return NeedsArrayAccessSequence(access) || NeedsReferenceSequence(access);
		}

		/// <summary>
		/// Determines if the operand is a deref operand (access via pointer).
		/// </summary>
		/// <param name="access">Proposed access.</param>
		/// <returns>True, if is reference access.</returns>
		internal static bool NeedsReferenceSequence(IIdent access)
		{
			return access is IReferenceOperand || IsAccessDeref(access);
		}

		/// <summary>
		/// Determines if the operand is an Access or is a dereferenced Access.
		/// A sequence is needed when one Dimension is variable index access or
		/// another Level is one dimensional with variable length.
		/// </summary>
		/// <param name="access">Proposed access.</param>
		/// <returns>True, if Ident needs any access sequence.</returns>
		internal static bool NeedsArrayAccessSequence(IIdent access)
		{
			bool needsVariableLengthArrayAccessSequence = NeedsVariableLengthArrayAccessSequence(access);

			// The loop runs only when the flag is DynIndex or the top level is a variable-length
			// array.
			if (access is ISimaticStorage && (((access as ISimaticStorage).HasIndex == HasIndex.DynIndex) || needsVariableLengthArrayAccessSequence))
			{
				bool isIndexedAccess = false;

				foreach (IBaseAccessObject level in (access as ISimaticStorage).BaseAccessObjects)
				{
					// If a variable-length array sequence is needed, the first level already makes
					// the result true, with or without a variable index.
					if (LevelHasVarIndex(level, access.IdentManager) || needsVariableLengthArrayAccessSequence)
					{
						isIndexedAccess = true;
						break;
					}
				}
				return isIndexedAccess;
			}
			return false;
		}

		/// <summary>
		/// Determines if any level of the operand is accessed with variable index.
		/// </summary>
		/// <param name="currentLevel">Proposed base access.</param>
		/// <param name="identManager">Optional identManager to search for variable index.</param>
		/// <returns>True if variable index exists.</returns>
		internal static bool LevelHasVarIndex(IBaseAccessObject currentLevel, IBaseIdentManager identManager)
		{
			if (currentLevel.RefIdIndices?.Length > 0)
			{
				foreach (int indexConst in currentLevel.RefIdIndices)
				{
					// An index is variable when its ident is not a constant; one such index is
					// enough.
					if (identManager.Get(indexConst) is not IConstant)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Determines if current level is Arraydimension with variable length.
		/// </summary>
		/// <param name="currentLevel">Proposed currentLevel.</param>
		/// <param name="identManager">Optional identManager to search for variable index.</param>
		/// <returns>True if variable index exists.</returns>
		internal static bool LevelIsOneDimensionalVarIndex(IBaseAccessObject currentLevel, IBaseIdentManager identManager)
		{
			// Only one-dimensional indexing counts here; multi-dimensional levels always return
			// false.
			if (currentLevel.RefIdIndices != null &&
				currentLevel.RefIdIndices.Length == 1 &&
				identManager.Get(currentLevel.RefIdIndices?[0] ?? 0) is not IConstant)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines if one of the Arraydimensions of the formal parameter
		/// and not passed through of the actual parameter is of variable length.
		/// </summary>
		/// <param name="formalParameter">Formal Parameter.</param>
		/// <param name="actualParameter">Actual Parameter.</param>
		/// <exception cref="System.ArgumentNullException">Thrown when any of the parameters is null.</exception>
		/// <returns>True if formal parameter is of variable length and not passed through.</returns>
		internal static bool IsOneOfTheFormalArraydimensionsOfVariableLengthAndNotPassedThrough(FormalAccessInfo formalParameter,
			ActualAccessInfo actualParameter)
		{
			// Both arguments must be non-null; the actual parameter is checked first.
			if (actualParameter is null)
			{
				throw new ArgumentNullException(nameof(actualParameter));
			}
			if (formalParameter is null)
			{
				throw new ArgumentNullException(nameof(formalParameter));
			}

			// True only for the case where the called block's formal array has dynamic bounds but
			// the actual passed in has fixed bounds.
			if (IsOneOfTheFormalArraydimensionsOfVariableLength(formalParameter) && !IsOneOfTheActualArraydimensionsOfVariableLength(actualParameter))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines if one of the Arraydimensions of the actual parameter is of variable length.
		/// </summary>
		/// <param name="actualParameter">Actual Parameter.</param>
		/// <exception cref="System.ArgumentNullException">Thrown when actualParameter is null.</exception>
		/// <returns>True if actual parameter is of variable length.</returns>
		internal static bool IsOneOfTheActualArraydimensionsOfVariableLength(ActualAccessInfo actualParameter)
		{
			if (actualParameter is null)
			{
				throw new ArgumentNullException(nameof(actualParameter));
			}
			return PlusExpandStaticUtilities.IsOneOfTheArraydimensionsOfVariableLength(actualParameter.Operand);
		}

		/// <summary>
		/// Determines if the actual parameter is an Array with fixed bounds.
		/// </summary>
		/// <param name="actualParameter">Actual Parameter.</param>
		/// <exception cref="System.ArgumentNullException">Thrown when actualParameter is null.</exception>
		/// <returns>True if actual parameter is of variable length.</returns>
		internal static bool IsTheActualParameterAnArrayWithFixedBounds(ActualAccessInfo actualParameter)
		{
			if (actualParameter is null)
			{
				throw new ArgumentNullException(nameof(actualParameter));
			}
			// An absolute global access of array type counts as fixed bounds without looking at
			// its type data.
			if (actualParameter.Operand is IAbsoluteGlobalAccess && actualParameter.Type == TypeClass.Array)
			{
				return true;
			}
			ISimaticStorage access = actualParameter.Operand as ISimaticStorage;
			IMember member = access?.GetMember();
			ITypeData actualParameterMemberTypeData = member?.TypeData;
			// Operands without member type data are not treated as arrays.
			if (actualParameterMemberTypeData is null)
			{
				return false;
			}
			if (!actualParameterMemberTypeData.IsArray)
			{
				return false;
			}
			if (actualParameterMemberTypeData.ContainsDynamicDimensions())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Determines if one of the Arraydimensions of the formal parameter is of variable length.
		/// </summary>
		/// <param name="formalParameter">Formal Parameter.</param>
		/// <exception cref="System.ArgumentNullException">Thrown when formalParameter is null.</exception>
		/// <returns>True if formal parameter is of variable length.</returns>
		internal static bool IsOneOfTheFormalArraydimensionsOfVariableLength(FormalAccessInfo formalParameter)
		{
			if (formalParameter is null)
			{
				throw new ArgumentNullException(nameof(formalParameter));
			}
			IMember member = formalParameter.Member;
			ITypeData formalMemberTypeData = member?.TypeData;
			if (formalMemberTypeData is null)
			{
				return false;
			}
			if (!formalMemberTypeData.IsArray)
			{
				return false;
			}
			if (formalMemberTypeData.ContainsDynamicDimensions())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines if the Operand is an Access (to a variable length array or to a variable length array
		/// inside a struct, udt or ref to) that needs an access sequence.
		/// </summary>
		/// <param name="operand">Proposed access.</param>
		/// <returns>True, if Ident needs any access sequence.</returns>
		internal static bool NeedsVariableLengthArrayAccessSequence(IIdent operand)
		{
			// No null, no globalAccess, only SimaticStorage
			if (operand is null
				|| operand is IGlobalAccess
				|| operand is not ISimaticStorage
				|| (operand as ISimaticStorage).BaseAccessObjects is null
				|| (operand as ISimaticStorage).BaseAccessObjects.Length == 0)
			{
				return false;
			}

			// Top level is Array
			IBaseAccessObject topLevel = (operand as ISimaticStorage).BaseAccessObjects[0];
			if (topLevel is null)
			{
				return false;
			}

			TypeClass nameTypeClass = topLevel.Type.TypeClass;
			if (nameTypeClass != TypeClass.Array)
			{
				return false;
			}

			// Top level is Array with indices
			if (topLevel.RefIdIndices is null || topLevel.RefIdIndices.Length == 0)
			{
				return false;
			}

			// Contains Var length
			IMember parentMemberWithTypeData = topLevel.GetMember().Parent as IMember;
			if (parentMemberWithTypeData is null)
			{
				return false;
			}
			ITypeData arrayTypeData = parentMemberWithTypeData.TypeData;
			if (!arrayTypeData.IsArray)
			{
				return false;
			}

			if (arrayTypeData.ContainsDynamicDimensions())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines if current level is not an array.
		/// Is array, contains fixed bounds dimensions.
		/// </summary>
		/// <param name="currentLevel">Proposed currentLevel.</param>
		/// <exception cref="System.ArgumentNullException">Thrown when currentLevel is null.</exception>
		/// <returns>True if currentLevel is not an array or contains fixed bounds dimensions.</returns>
		internal static bool IsCurrentLevelNotAnArrayOrOfArraydimensionsWithFixedBounds(IBaseAccessObject currentLevel)
		{
			// A null level throws here, whereas the neighbouring level checks return false.
			if (currentLevel is null)
			{
				throw new ArgumentNullException(nameof(currentLevel));
			}
			TypeClass nameTypeClass = currentLevel.Type.TypeClass;

			// Non-arrays, and arrays whose type data cannot be found, count as fixed bounds.
			if (nameTypeClass != TypeClass.Array)
			{
				return true;
			}

			IMember parentMemberWithTypeData = (currentLevel.GetMember().Parent as IMember);
			if (parentMemberWithTypeData is null)
			{
				return true;
			}
			ITypeData arrayTypeData = parentMemberWithTypeData.TypeData;
			if (!arrayTypeData.IsArray)
			{
				return true;
			}

			if (arrayTypeData.ContainsDynamicDimensions())
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Determines if parent is an array with unknown bounds.
		/// </summary>
		/// <param name="currentLevel">Proposed currentLevel.</param>
		/// <returns>True if parent is an array with unknown bounds.</returns>
		internal static bool IsParentArrayWithUnknownBounds(IBaseAccessObject currentLevel)
		{
			// Unlike the check above, this one treats missing parent type data as not unknown
			// bounds.
			IMember parentMemberWithTypeData = (currentLevel.GetMember().Parent as IMember);
			if (parentMemberWithTypeData is null)
			{
				return false;
			}

			ITypeData arrayTypeData = parentMemberWithTypeData.TypeData;
			if (!arrayTypeData.IsArray)
			{
				return false;
			}

			if (arrayTypeData.ContainsDynamicDimensions())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines if the actual parameter is an array with a variable length bounds dimension.
		/// </summary>
		internal static bool IsActualParameterAnArrayWithVariableLengthBoundsDimensions(IIdent operand)
		{
			// Global accesses are never treated as variable-length arrays here.
			if (operand is null || operand is IGlobalAccess)
			{
				return false;
			}

			ISimaticStorage access = operand as ISimaticStorage;
			// super ABSOLUTEGLOBALACCESS use comp.TypeData
			// normal access use compinfo.AccessObjects[0].Type or comp.Type
			if (access?.BaseAccessObjects is null || access.BaseAccessObjects.Length == 0)
			{
				return false;
			}
			IBaseAccessObject topLevel = access.BaseAccessObjects[0];
			if (topLevel is null)
			{
				return false;
			}
			TypeClass nameTypeClass = topLevel.Type.TypeClass;
			if (nameTypeClass != TypeClass.Array)
			{
				return false;
			}

			// Unlike NeedsVariableLengthArrayAccessSequence, this reads the type data from the
			// member itself, not from its parent, and does not need indices.
			IMember compMemberWithTypeData = topLevel.GetMember();
			if (compMemberWithTypeData is null)
			{
				return false;
			}

			ITypeData arrayTypeData = compMemberWithTypeData.TypeData;
			if (!arrayTypeData.IsArray)
			{
				return false;
			}

			if (arrayTypeData.ContainsDynamicDimensions())
			{
				return true;
			}
			return false;
		}
	}
}
