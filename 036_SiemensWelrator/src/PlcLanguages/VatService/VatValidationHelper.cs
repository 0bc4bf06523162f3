namespace Siemens.Welrator.PlcLanguages.VatService
{
	using System;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;
	using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

	/// <summary>
	/// Functions for the VATValidation
	/// </summary>
	public sealed class VatValidationHelper
	{
		/// <summary>
		/// Checks whether the specified operand contains a syntax error
		/// </summary>
		/// <param name="ident">The parsed operand</param>
		/// <returns>
		/// Returns true if the sample ident contains a syntax error
		/// </returns>
		public static bool IsSyntaxErrorOperand(IIdent ident)
		{
			// A null ident counts as a syntax error, so callers get true rather than an exception;
			// IsTRef, by contrast, throws on null.
			if (ident == null)
			{
				return true;
			}
			else if (!(ident is ISimaticStorage))
			{
				return true;
			}

			// Only simple and global accesses can be watched; any other storage kind, such as a
			// structured tag access without either interface, is rejected here.
			if (!(ident is ISimpleAccess) && !(ident is IGlobalAccess))
			{
				return true;
			}

			ISimaticStorage operand = ident as ISimaticStorage;
			// Access via Instance e.g. Timer_Instance.TON
			if (operand.AccessModifier != AccessModifier.None)
			{
				return true;
			}

			// Attention: volatile need to remain this solution until VariableAccessSymbolProvider will not be split into two interfaces.
			// At the moment is not possible to setup a correct IIdent interface and generate the correct IIdent state.
			if (ident.IdentState.HasFlag(IdentState.IsSystemReserved) ||
				ident.IdentState.HasFlag(IdentState.IsTempBeforeInit) ||
				ident.IdentState.HasFlag(IdentState.IsMixedPointAccess) ||
				ident.IdentState.HasFlag(IdentState.IsMixedTagAccessWithSlice) ||
				ident.IdentState.HasFlag(IdentState.IsMixedStandardAccessWithStructuredTagAccess) ||
				ident.IdentState.HasFlag(IdentState.IsNonLocallyDefinableTag) ||
				ident.IdentState.HasFlag(IdentState.IsDomainObjectTag))
			{
				return true;
			}

			// The cast may yield null for a global access, so the null check must come before the
			// modifier test.
			ISimpleAccess operatorAccess = ident as ISimpleAccess;
			// Not allowed: Qaber.UL.A => Direct evtaLin to Peripheral I/O only allowed for array of bytes and char
			if (operatorAccess != null && operatorAccess.SimAccModifier == SimpleAccessModifier.UByte && !IsOperandTypeSupported(operatorAccess.Type.TypeClass))
			{
				return true;
			}

			// A global access that is symbolic only and whose type is unresolved cannot be
			// watched; the same state with AccessObjects set is instead reported as a TRef by
			// IsTRef.
			if (operand.IdentState.HasFlag(IdentState.TypeCannotBeResolved) && (operand is IGlobalAccess) && operand.IsSymbolicOnly)
			{
				// Not allowed: Unresolved symbolic access e.g. std_blks.VAR
				// with resolve.
				return true;
			}

			// Only a single index is accepted; for example, a two-dimensional array element is a
			// syntax error.
			if (operand.HasIndex == HasIndex.MultipleIndex)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks whether the specified operand range is supported
		/// </summary>
		/// <param name="range">The operand range.</param>
		/// <returns>returns true if: (I||Q||M||GlobalMemory||BrickExtA||BrickExtE ||KH||AA)</returns>
		public static bool IsOperandRangeSupported(OperandRange range)
		{
			bool isOperandRangeSupported = false;

			// Any range not listed here, including None returned for an unrecognised ident, makes
			// IsDataTypeErrorOperand report a data type error.
			if (range == OperandRange.PII ||
				range == OperandRange.PIQ ||
				range == OperandRange.Memory ||
				range == OperandRange.GlobalMemory ||
				range == OperandRange.BrickExtA ||
				range == OperandRange.BrickExtE ||
				range == OperandRange.KH ||
				range == OperandRange.AA)
			{
				isOperandRangeSupported = true;
			}

			return isOperandRangeSupported;
		}

		/// <summary>
		/// Returns the operand range of the specified storage ident or None
		/// </summary>
		/// <param name="operand">The ident to return the range from.</param>
		/// <returns> The operand range of the given ident </returns>
		public static OperandRange GetOperandRange(ISimaticStorage operand)
		{
			OperandRange range = OperandRange.None;

			if (operand != null)
			{
				// The ISimpleAccess check comes first, so an ident implementing both interfaces
				// takes its own Range instead of GlobalMemory.
				if (operand is ISimpleAccess)
				{
					range = ((ISimpleAccess)operand).Range;
				}
				else if (operand is IGlobalAccess)
				{
					range = OperandRange.GlobalMemory;
				}
			}

			return range;
		}

		/// <summary>
		/// Checks whether the specified operand contains a data type error.
		/// </summary>
		/// <param name="ident">The value of operand.</param>
		/// <param name="useStructuredOperands">Indicates that structured types like Timers, Counters or structured data (UDT, Array, DBs) should be handled as data type errors.</param>
		/// <returns> wether the given ident has DataTypeError  </returns>
		public static bool IsDataTypeErrorOperand(IIdent ident, bool useStructuredOperands = false)
		{

			// Null or non-storage idents are not data type errors; IsSyntaxErrorOperand is
			// expected to have flagged them already.
			if ( ident == null ||
				 !( ident is ISimaticStorage ) )
			{
				return false;
			}

			ISimaticStorage operand = (ident as ISimaticStorage);

			OperandRange range = GetOperandRange(operand);

			if (!IsOperandRangeSupported(range))
			{
				// Not allowed: Data types only allowed for IA,QA,I,Q,PIP,PQP
				return true;
			}
			else if (ident is ISimpleAccess)
			{
				if (range == OperandRange.GlobalMemory)
				{
					// Not allowed: Data types not allowed for memory bits
					return true;
				}
			}

			// The default false for useStructuredOperands rejects timers, counters, UDTs and
			// blocks; passing true accepts them.
			if (!IsOperandTypeSupported(operand.Type.TypeClass, useStructuredOperands))
			{
				// Not allowed: Only basic types allowed without type class Any_Address and Any_Pointer
				return true;
			}

			if (operand.IdentState.HasFlag(IdentState.IsStructuredVariableAccess) ||
				operand.IdentState.HasFlag(IdentState.IsBaseTypeVariableAccess))
			{
				// Not allowed: Generic variable access e.g. Int_Variable or UDT_Variable
				return true;
			}
			else if (operand is IStructuredTagAccess)
			{
				// Only structured tag accesses reach this test; other unresolved types continue to
				// the TRef check.
				if (operand.IdentState.HasFlag(IdentState.TypeCannotBeResolved))
				{
					// Not allowed: Unresolved structured tag access e.g. DB1.SABSCHNITT.STARTKNOTENNUMMER
					// no valid structure member could be resolved for tag.
					return true;
				}
			}

			// A TRef counts as a data type error, so tag references are rejected here as well as
			// being detectable on their own.
			if (IsTRef(ident))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Return whether the operand type is in the supported types of mapping "HWOperandTypeMapping"
		/// </summary>
		/// <param name="type">Can be reference, struct or an elementaryDataType(INT, BYTE ...)</param>
		/// <param name="useStructuredOperands">Indicates that structured types like Timers, Counters or structured data (UDT, Array, DBs) should be handled as data type errors.</param>
		/// <returns>The boolean true if the operand type is supported.</returns>
		public static bool IsOperandTypeSupported(TypeClass type, bool useStructuredOperands = false)
		{
			bool isOperandTypeSupported = false;

			// The hardware type is mapped to its base type first, so only base type classes need
			// listing below.
			switch (HWOperandTypeMapping.HWTypeToBaseType(type))
			{
				case TypeClass.BOOL:
				case TypeClass.BYTE:
				case TypeClass.CHAR:
				case TypeClass.WORD:
				case TypeClass.DWORD:
				case TypeClass.INT:
				case TypeClass.DINT:
				case TypeClass.USINT:
				case TypeClass.UINT:
				case TypeClass.UDINT:
				case TypeClass.LINT:
				case TypeClass.LWORD:
				case TypeClass.ULINT:
				case TypeClass.SINT:
				case TypeClass.REAL:
				case TypeClass.DATE:
				case TypeClass.TIME_OF_DAY:
				case TypeClass.TOD:
				case TypeClass.DT:
				case TypeClass.STRING:
				case TypeClass.TIME:
				case TypeClass.WCHAR:
				case TypeClass.WSTRING:
				case TypeClass.LREAL:
				case TypeClass.DCOUNTER:
				case TypeClass.CHANNEL:
				case TypeClass.DILINE:
				// NONE is accepted, so an operand without a resolved type class passes this check.
				case TypeClass.NONE:
				case TypeClass.ARRAY:
				case TypeClass.STRUCT:
				case TypeClass.POINTER:
				case TypeClass.S5TIME:
				case TypeClass.INT_BIT:
				case TypeClass.UINT_BIT:
				case TypeClass.LINT_BIT:
				case TypeClass.POINTER_TO_BLOCK:
				case TypeClass.LTIME:
				case TypeClass.LTOD:
				case TypeClass.LDT:
				case TypeClass.DTL:
				case TypeClass.SINT_BIT:
				case TypeClass.USINT_BIT:
				case TypeClass.DINT_BIT:
				case TypeClass.UDINT_BIT:
				case TypeClass.ULINT_BIT:
				case TypeClass.BYTE_BIT:
					isOperandTypeSupported = true;
					break;
				case TypeClass.ANY:
				case TypeClass.ANY_POINTER:
				case TypeClass.TIMER:
				case TypeClass.COUNTER:
				case TypeClass.ANY_REF_TO_ARB:
				case TypeClass.ANY_TAG:
				case TypeClass.VARIANT:
				case TypeClass.BLOCK_FC:
				case TypeClass.BLOCK_FB:
				case TypeClass.DATABLOCK:
				case TypeClass.BLOCK_DB:
				case TypeClass.BLOCK_SDB:
				case TypeClass.VOID:
				case TypeClass.UDT:
				case TypeClass.BLOCK_OB:
				case TypeClass.DB_ANY:
				case TypeClass.ANY_STRUCT:
					// Type classes in neither group fall through with false, so a new TypeClass
					// value is rejected until it is added to one group.
					if (useStructuredOperands)
					{
						isOperandTypeSupported = true;
					}
					break;
			}

			return isOperandTypeSupported;
		}

		/// <summary>
		/// Checks if a passed identifier is a TRef e.g. U %11:W [T17]
		/// </summary>
		/// <param name="ident">The identifier.</param>
		/// <returns>Returns true if the identifier is a TRef</returns>
		public static bool IsTRef(IIdent ident)
		{
			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}

			// A mixed tag access without a slice is always a TRef, whatever the access kind; the
			// slice variant is a syntax error instead.
			if (ident.IdentState.HasFlag(IdentState.IsMixedTagAccessWithoutSlice))
			{
				return true;
			}

			IGlobalAccess globalMemory = ident as IGlobalAccess;
			if (globalMemory != null)
			{
				// An unresolved global access with access objects attached is treated as a tag
				// reference.
				if (globalMemory.IdentState.HasFlag(IdentState.TypeCannotBeResolved) &&
					globalMemory.AccessObjects != null)
				{
					return true;
				}
			}

			ISimpleAccess simpleAccess = ident as ISimpleAccess;
			if (simpleAccess != null)
			{
				// TagRef is checked for null before IsTRef is read.
				if (simpleAccess.IdentState.HasFlag(IdentState.TypeCannotBeResolved) &&
					simpleAccess.TagRef != null &&
					simpleAccess.TagRef.IsTRef)
				{
					return true;
				}
			}

			return false;
		}
	}
}
