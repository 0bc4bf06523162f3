using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Statement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.Sample;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.Sample;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeDefinition.HWOperand;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
	/// <summary>
	/// This class initializes all formal parameters of a block.
	/// </summary>
	internal sealed class ParameterInitializer : InitializerBase
	{
		#region Construction

		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="languageLevel">The language level.</param>
		/// <param name="identManager">The external ident manager.</param>
		public ParameterInitializer(long languageLevel, IIdentManagerExternal identManager)
			: base(identManager)
		{
			// Save the language level.
			m_LanguageLevel = languageLevel;
		}

		#endregion

		#region Implicit Parameter Initialization

		/// <summary>
		/// Initializes the temporary variables and formal parameters of the given block.
		/// </summary>
		/// <param name="block">The block whose interface members are initialized.</param>
		/// <returns>Returns <c>true</c>.</returns>
		public bool Initialize(IBlock block)
		{
			// Every block must have an interface.
			if (block.BlockInterface == null)
			{
				// The data view and every section lookup below depend on the interface, so there
				// is no fallback.
				throw new PlusExpandException("Every block must have a interface.");
			}

			// Access the block interface data view.
			IMemberDataView blockInterfaceDataView = block.BlockInterface.CreateDataView(ViewElements.All);

			// Predicate to filter for "String", "WCHar" and "Name".
			// Used to initialize DB structure type parameters.
			// Could be null.
			Func<IMember, bool> predicate = null;

			// Only language level V3.0 or higher.
			if (m_LanguageLevel >= 3L)
			{
				// Check if only explicit addressing is allowed.
				if (!block.OnlySymbolicAccess)
				{
					// Filter for "String" and "WChar".
					predicate = (IMember m) =>
					{
						// Check for "String" - includes "Name" type.
						if (m.TypeData.OperandType == TypeClass.STRING_OF_C
							// Check for "WChar" type.
							|| m.TypeData.OperandType == TypeClass.WSTRING_OF_C)
						{
							// Yes - keep it.
							return true;
						}

						// Remove all other types in structures.
						return false;
					};
				}

				// Initialize all TEMP members.
				InitParameters(
					blockInterfaceDataView.Children.GetBySection(Section.Temp),
					CreateIdentTemp,
					predicate);
			}

			// Only FCs get their formal parameters initialized here.
			if (block.Blocktype != BlockClass.FC)
			{
				// Done here.
				return true;
			}

			// Predicate for IN/OUT parameters except "Any" and strings.
			predicate = m =>
			{
				// Only special IEC types.
				return m.ParameterAccess == ParameterAccess.InOut	// IN/OUT - no check for optimized or non-optimized *interface programming
					&& m.TypeData.OperandType != TypeClass.ANY
					&& m.TypeData.OperandType != TypeClass.STRING_OF_C
					&& m.TypeData.OperandType != TypeClass.WSTRING_OF_C;
			};

			// NOTE: write out the outputs first - then the return value (statements are prepended)!
			foreach (Section convertedSection in new Section[] { Section.Output, Section.Return })
			{
				// Initialize all parameter members.
				InitParameters(blockInterfaceDataView.Children.GetBySection(convertedSection), CreateIdentFC, predicate);
			}

			// Done.
			return true;
		}

		/// <summary>
		/// This function iterates over the complete subtree on the passed member and calls <see cref="InitParameter"/> for every sub member.
		/// </summary>
		/// <param name="member">The start member from where to call the specific initialization.</param>
		/// <param name="identCreationFunc">The delegate used to create the corresponding symbol ident.</param>
		/// <param name="predicate">An optional predicate that is used to filter the members to initialize.</param>
		private void InitParameters(IMember member, Func<IMember, IIdent> identCreationFunc, Func<IMember, bool> predicate = null)
		{
			// Always check for valid passed member.
			if (member == null)
			{
				// A null here can only come from the top call, when the interface has no member
				// for the requested section. Recursive calls pass enumerated sub members, so the
				// section being missing is treated as an error rather than as empty.
				throw new ArgumentNullException("member");
			}

			// Check for any array or reference (possible only for top parameters).
			if (!member.TypeData.IsArray && !member.TypeData.IsReference)
			{
				// Iterate over all sub members.
				foreach (IMember subMember in member)
				{
					// Recursion!
					InitParameters(subMember, identCreationFunc, predicate);
				}
			}

			// Check for non initialized NIL reference and predicate.
			// As this if condition refers to predicate != null, no null reference exception can occur.
			if (predicate == null || predicate(member) || member.TypeData.RefTo != RefToKind.None)
			{
				// Initialize member - special variants like any and nil references (wich have no input parameters otherwise) are initialized by TEXT-parameters with "null" in AWL.
				InitParameter(member, identCreationFunc);
			}
		}

		/// <summary>
		/// Initializes the passed member.
		/// </summary>
		/// <param name="member">Member which will be initialized.</param>
		/// <param name="identCreationFunc">The delegate used to create the corresponding symbol ident.</param>
		private void InitParameter(IMember member, Func<IMember, IIdent> identCreationFunc)
		{
			// First: we need to aquire, then if/else we can add the statements.
			TypeClass memberType = member.TypeData.OperandType;
			// A reference of any operand type takes the NIL branch below, so this is computed once
			// and checked before the type filter. A STRING or WSTRING reference is also set to
			// NIL, even outside a DB.
			bool isReference = member.TypeData.RefTo != RefToKind.None;
			// The value stays null when no start value is stored or it could not be converted. In
			// that case the type default string is used instead.
			Value memberValue = null;
			// Holds either the start value text or the type default text. It is converted to a
			// constant of memberType in the next step.
			string strValue = null;
			IConstant memberConst = null;
			IIdent memberIdent = null;
			// Every path below adds statements with AddFirst, so the final list is the reverse of
			// the order of calls. Sub members are handled before their parent, so the parent's
			// statement ends up ahead of its children. In the same way, the return value ends up
			// ahead of the outputs.
			IPlusStatement moveStatement = null;

			// Check for FBT and its slot numbers.
			if (PlusExpandUtilities.IsRefToFBT(member))
			{
				// Get pointer to regarding slot numbers.
				IBlockSlotPointer slotPointer = member.MemoryLayout.BlockSlotPointer;

				// Distinct operand scope for TEMP refernce or IN/OUT/IN_OUT refernce.
				OperandScope operandScope = (member.Section == Section.Temp) ? OperandScope.LocalStatic : OperandScope.Paramter;

				// Init the slot numbers with zero.
				CreateSlotIdent(operandScope, slotPointer);
			}
			else if ((memberType == TypeClass.STRING_OF_C || memberType == TypeClass.WSTRING_OF_C) || isReference)
			{
				// A non-reference WSTRING_OF_C member is only initialized when it is located in a DB.
				if (!isReference && memberType == TypeClass.WSTRING_OF_C && (member.MemoryLayout.Member == null || member.MemoryLayout.Member.SlotType != Location.DB))
				{
					// Nothing to do.
					return;
				}

				// Create ident to initialize.
				IIdent identToInit = CreateIdentVariant(member);

				// Create MOVE NIL statement
				PlusStatement moveNilStatement = CreateNaddrNil(identToInit);

				// IMPORTANT: statement list must be in reverse order (instead we could also reverse the existing order).
				m_StatementList.AddFirst(moveNilStatement);

				// Done here.
				return;
			}

			// Check if type supported - for example "Target" is not allowed.
			if (!IsAllowedType(memberType) || member.TypeData.BitSize == 0)
			{
				// Done here.
				return;
			}

			// No initialization for arrays of ANY.
			if (member.TypeData.IsArray && member.TypeData.OperandType == TypeClass.ANY)
			{
				// ANY maps to an allowed base type in IsAllowedType, so an array of ANY would get
				// a move here without this return.
				return;
			}

			// Statement for blocks; check for initialized value content - otherwise use default.
			// Remember: IPlusStatement does not provide such static infos; them belong to IPlusBlock.

			// Check valid value content, no deleted value is returned; for example because "-2" can not be converted to "unsigned char".
			memberValue = member.GetValueContent(ValueSource.Default);

			// Check for value content, overwrite default value.
			strValue = memberValue == null ? member.TypeData.TypeDefaultValue : memberValue.GetStringValue();

			// Create constant.
			memberConst = NewConstant(memberType, strValue);

			// NOTE: normal TEMP initialization is done by a separate procedure and a different identifier retrieval function.
			if (identCreationFunc == new Func<IMember, IIdent>(CreateIdentTemp)
				// Do not initialize 0 - the procedure before already dealt with it.
				&& memberConst.ConstantValue.IsEqual(0UL))
			{
				// Done here.
				return;
			}

			// Get the ident for the parameter.
			memberIdent = identCreationFunc(member);

			// No ident available - nothing to initialize.
			if (memberIdent == null)
			{
				// The ident delegate may return null for members it cannot address. Such members
				// are skipped silently, and no statement is added.
				return;
			}

			// Finally create move statement.
			// NOTE: use the externally calculated size for arrays.
			moveStatement = CreateMoveStatement(member.TypeData, memberIdent, memberConst, (uint)member.ChildrenCount);

			// AWL statements need to be prepended.
			m_StatementList.AddFirst(moveStatement);
		}

		#endregion

		#region Helper Functions

		/// <summary>
		/// Accepts all basic types and filters out the vaild types for parameter initialization.
		/// </summary>
		/// <param name="constType">The type to verify.</param>
		/// <returns>Returns <c>true</c> if the type can be used for parameter init and <c>false</c> otherwise.</returns>
		private static bool IsAllowedType(TypeClass constType)
		{
			// Check for types derived from WSTRING_OF_C (which are not allowed for parameter initialization).
			if (HWOperandTypeMapping.IsDerivedFrom(constType, TypeClass.WSTRING_OF_C))
			{
				// Types derived from WSTRING_OF_C are rejected before the base type mapping below.
				// Without this check they would map to an allowed base type and get a move
				// statement.
				return false;
			}

			// Also no complete ARRAY. Only simple parameters or components can be initialized.
			if (constType == TypeClass.CONST_ARRAY_BASE)
			{
				// Do not support to initialize actual="ARR_PNT" in IN_OUT like P#10.0 BYTE 120.
				return false;
			}

			// Check for supported types.
			switch (HWOperandTypeMapping.HWTypeToBaseType(constType))
			{
				// Dummie custom init was used as fallback in COMLIB. Was never implemented what it does... not used.
				case TypeClass.DUMMY_CUSTOM:
				// These base types are listed explicitly so they return false even if the default
				// case changes.
				case TypeClass.INT_REF:
					// Returning false here means members of these types are skipped without any
					// statement, not rejected with an error.
					return false;

				// Regular types with IN, OUT, IN_OUT. Word also for STRING length of 0.
				case TypeClass.BOOL_AS_BIT:
				// The switch runs on the base type from HWOperandTypeMapping, so hardware-specific
				// variants of these types are accepted as well.
				case TypeClass.BOOL_TYPE:
				case TypeClass.BYTE_TYPE:
				case TypeClass.CHAR_TYPE:
				case TypeClass.DATE_TYPE:
				case TypeClass.DINT_TYPE:
				case TypeClass.DT_TYPE:
				case TypeClass.DWORD_TYPE:
				case TypeClass.INT_TYPE:
				case TypeClass.REAL_TYPE:
				case TypeClass.S5TIME_TYPE:
				case TypeClass.TIME_OF_DAY_TYPE:
				case TypeClass.TIME_TYPE:
				case TypeClass.WORD_TYPE:
				case TypeClass.USINT_TYPE:
				case TypeClass.SINT_TYPE:
				case TypeClass.UINT_TYPE:
				case TypeClass.UDINT_TYPE:
				case TypeClass.LINT_TYPE:
				case TypeClass.ULINT_TYPE:
				case TypeClass.LREAL_TYPE:
				case TypeClass.LWORD_TYPE:
				case TypeClass.WCHAR_TYPE:
				case TypeClass.LTOD_TYPE:
				case TypeClass.LTIME_OF_DAY_TYPE:
				case TypeClass.LTIME_TYPE:
				case TypeClass.LDT_TYPE:
				// WSTRING_OF_C type.
				case TypeClass.WSTRING_OF_C:
				// ONEBYTE_INT_TYPE is a one-byte integer and gets a move of its start value or
				// type default like the other elementary types.
				case TypeClass.ONEBYTE_INT_TYPE:
				// ANY type.
				case TypeClass.ANY:
					// True only means the type is accepted. The caller still skips members with a
					// bit size of 0 and arrays of ANY.
					return true;

				// No initialization for all other types.
				default:
					// A TypeClass not listed above never gets a move statement. A new elementary
					// type stays uninitialized until it is added to the true cases.
					return false;
			}
		}

		/// <summary>
		/// This function creates a NADDR that initializes the slot numbers of BLOCK_FB and BLOCK_DB.
		/// </summary>
		/// <param name="operandScope">The operand scope of the slot numbers.</param>
		/// <param name="slotPointer">The pointer to the slot numbers.</param>
		private void CreateSlotIdent(OperandScope operandScope, IBlockSlotPointer slotPointer)
		{
			// NOTE: ALWAYS insert in reverse order.
			// Classic is its initial reference in the corresponding scope.
			m_StatementList.AddFirst(CreateNaddrNilStatement(operandScope, slotPointer.ClassicSlotNumber));

			// Retain is the multi instance data slot which is a byte.
			m_StatementList.AddFirst(CreateNaddrNilStatement(operandScope, slotPointer.RetainSlotNumber));

			// Volatile is the local instance data slot number which can be >255.
			m_StatementList.AddFirst(CreateNaddrNilStatement(operandScope, slotPointer.VolatileSlotNumber));
		}

		/// <summary>
		/// Creates a statement to init a slot number.
		/// </summary>
		/// <param name="operandScope">The operand scope.</param>
		/// <param name="slotNumber">The slot number to init.</param>
		/// <returns>The statement.</returns>
		private PlusStatement CreateNaddrNilStatement(OperandScope operandScope, int slotNumber)
		{
			// Create operand and ident.
			INativeIdent operand = m_IdentFactory.CreateNativeIdent(Location.DB, operandScope, slotNumber);

			// Create NADDR NIL.
			return CreateNaddrNil(operand);
		}

		#endregion

		#region Fields

		/// <summary>
		/// The language level of the current processed block.
		/// </summary>
		private readonly long m_LanguageLevel;

		#endregion
	}
}
