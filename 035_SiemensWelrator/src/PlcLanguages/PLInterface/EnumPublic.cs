using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
	/// <summary>
	/// Values defined in IDENT_CLIENT.H
	/// </summary>
	[PublicUse]
	public enum IdentClientSyntaxCheckExtensionDataflowDirection
	{
		/// <summary>
		/// The members are consecutive codes 0 to 4, not bit flags. The enum is public, so
		/// renumbering changes what every compiled caller passes. Undef = 0 is also what an
		/// unassigned field of this type holds.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Undef = 0,
		Instance = 1,
		Input = 2,
		Output = 3,
		/// <summary>
		/// InOut has its own value and cannot be built by combining others: Input | Output = 2 | 3
		/// = 3, which is just Output.
		/// </summary>
		InOut = 4
	}

	/// <summary>
	/// Language error constants for the CLR interface built from existing sldion error constants
	/// </summary>
	[PublicUse]
	public enum LanguageError
	{
		/// <summary>
		/// None.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		None = 0,

		/// <summary>
		/// Error when using a label.
		/// </summary>
		Label = 1,

		/// <summary>
		/// Label should not be redundantly defined.
		/// </summary>
		IllegalLabelString = Label,

		/// <summary>
		/// Label should have a name besides the colon.
		/// </summary>
		EmptyLabel = 2,

		/// <summary>
		/// Label is not existing.
		/// </summary>
		LabelNotFound = 3
	}

	/// <summary>
	/// Defines the index position for syntax number block array crNumBlCrInt
	/// </summary>
	[PublicUse]
	public enum NumBlCrIndex
	{
		/// <summary>
		/// Each member is an index into the array named in the summary, so the values must stay
		/// unique and within 0 to 10. An array holding every position needs 11 elements.
		/// </summary>
		LablePos = 0,
		LableColonPos = 1,
		OperationPos = 2,
		RangePos = 3,
		/// <summary>
		/// IndirectStartPos (4) and IndirectEndPos (8) enclose ARPos, CommaPos and OperandPos.
		/// Adding a position in that span means renumbering every later member and every array
		/// filled with the old indices.
		/// </summary>
		IndirectStartPos = 4,
		ARPos = 5,
		CommaPos = 6,
		OperandPos = 7,
		IndirectEndPos = 8,
		IDBPos = 9,
		SemicolonPos = 10
	}

	/// <summary>
	/// Enum representing the possible parameter types.
	/// </summary>
	[PublicUse]
	public enum PlusParamType
	{
		#pragma warning disable CS1591
		/// <summary>
		/// Undef = 0 is what an unassigned PlusParamType holds. The named kinds start at 1, so 0
		/// never names a kind.
		/// </summary>
		Undef = 0,
		#pragma warning restore CS1591

		/// <summary>
		/// Type parameter.
		/// </summary>
		Type = 1,

		/// <summary>
		/// Ident parameter.
		/// </summary>
		Ident = 2,

		/// <summary>
		/// Condition parameter.
		/// </summary>
		Condition = 3,

		/// <summary>
		/// Flag parameter.
		/// </summary>
		Flag = 4
	}

	/// <summary>
	/// Consts for the search function
	/// </summary>
	[PublicUse]
	[Flags]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags")] // Mark enums with FlagsAttribute - this is a bug in FXCop
	public enum SearchKind
	{
		/// <summary>
		/// Undefined search kind.
		/// </summary>
		#pragma warning disable CS1591
		Undef = 0,
		#pragma warning restore CS1591

		/// <summary>
		/// Search Tags
		/// </summary>
		Tags = 1,

		/// <summary>
		/// Search BlockInterfaceItems
		/// </summary>
		BlockInterfaceItems = 2,

		/// <summary>
		/// Search Datablocks
		/// </summary>
		Datablocks = 4,

		/// <summary>
		/// Search Labels
		/// </summary>
		Labels = 8,

		/// <summary>
		/// Search CallTargets
		/// </summary>
		CallTargets = 16,

		/// <summary>
		/// Search Keywords
		/// </summary>
		Keywords = 32,

		/// <summary>
		/// Search SymbolicConstants
		/// </summary>
		SymbolicConstants = 64,

		/// <summary>
		/// Search LibraryElements
		/// </summary>
		LibraryElements = 128,

		/// <summary>
		/// Search OrganizationBlocks
		/// </summary>
		OrganizationBlocks = 256,

		/// <summary>
		/// Search Custom
		/// </summary>
		Custom = 512,

		/// <summary>
		/// Search InUnit
		/// </summary>
		InUnit = 1024,

		/// <summary>
		/// Search BlockInterfaceItems dont search constants 
		/// </summary>
		BlockInterfaceItems_Without_Constants = 2050,

		/// <summary>
		/// Search BlockInterfaceItems in static section which are read only
		/// </summary>
		ReadOnlyBlockInterfaceItemsInStaticSection = 4096
	}

	/// <summary>
	/// Statement type constants
	/// </summary>
	[PublicUse]
	public enum StatementType
	{
		/// <summary>
		/// Non-statement.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		#pragma warning disable CS1591
		No_statement = 0,
		#pragma warning restore CS1591

		/// <summary>
		/// Simple statement.
		/// </summary>
		Simple_statement = 1,

		/// <summary>
		/// Call statement
		/// </summary>
		Call_statement = 2,

		/// <summary>
		/// Comment line.
		/// </summary>
		Comment_line = 3,

		/// <summary>
		/// Language construct start.
		/// </summary>
		Exp_seq_start = 10,

		/// <summary>
		/// Language construct end.
		/// </summary>
		Exp_seq_end = 11
	}

	/// <summary>
	/// Code generation types
	/// <seealso cref="Siemens.Welrator.PlcLanguages.Public.BlockInterface.IInterface.GetMemorySegments"/>
	/// </summary>
	[PublicUse]
	public enum TypeOfCodeGeneration
	{
		/// <summary>
		/// Invalid code generation type.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Invalid = 0,

		/// <summary>
		/// Sequence code.
		/// </summary>
		Sequence = 1,

		/// <summary>
		/// Call instruction code.
		/// </summary>
		Call = 2
	}

	/// <summary>
	/// Symbol Table Reason constants.
	/// </summary>
	[PublicUse]
	public enum SyntaxCheckReason
	{
		/// <summary>
		/// Invalid reason.
		/// </summary>
		Undef = 0,

		/// <summary>
		/// Exchaned Block re-check.
		/// </summary>
		Exchange = 1,

		/// <summary>
		/// re-check Block after operand change.
		/// </summary>
		Recheck = 2,

		/// <summary>
		/// New block syntax check.
		/// </summary>
		NewContent = 4,

		/// <summary>
		/// New block syntax check.
		/// </summary>
		User = 5,

		/// <summary>
		/// re-check Block after Undo/Redo.
		/// </summary>
		UndoRedo = 6,

		/// <summary>
		/// External check..
		/// </summary>
		External = 7,

		/// <summary>
		/// Check STL for unknow mnemonic.
		/// </summary>
		MnemonicChange = 8,

		/// <summary>
		/// Local symbol has been changed.
		/// </summary>
		LocalSymbolChanged = 9,

		/// <summary>
		/// IEC Check reason.
		/// </summary>
		IECCheckChange = 10
	}

	/// <summary>
	/// TokenProperty constants.
	/// </summary>
	[PublicUse]
	[Flags]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags", Justification = "Already marked...")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags")] // Mark enums with FlagsAttribute - this is a bug in FXCop
	public enum TokenProperty
	{
		/// <summary>
		/// Valid operand or constant
		/// </summary>
		Valid = (1 << 0),

		/// <summary>
		/// Symboltype mismatch
		/// </summary>
		SymTypeMismatch = (1 << 1),

		/// <summary>
		/// Syntax wrong
		/// </summary>
		SymInvalid = (1 << 2),

		/// <summary>
		/// Not existing in projekttable
		/// </summary>
		SymNotExisting = (1 << 3),

		/// <summary>
		/// Warning
		/// </summary>
		Warning = (1 << 4),

		/// <summary>
		/// KOP consistence error - command in invalid power flow segment
		/// </summary>
		AllWrong = (1 << 5),

		/// <summary>
		/// Deactivated symbol
		/// </summary>
		Deactivated = (1 << 6),

		/// <summary>
		/// Incomplete code segment
		/// </summary>
		InComplete = (1 << 7)
	}

	/// <summary>
	/// TokenType constants.
	/// </summary>
	[PublicUse]
	public enum TokenType
	{
		/// <summary>
		/// Undefined token.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags", Justification = "values defined in syntax check")]
		Unknown = 0,

		/// <summary>
		/// Structuring keyword.
		/// </summary>
		StructuringKeyword = 1,

		/// <summary>
		/// Reserved word.
		/// </summary>
		ReservedWord = 2,

		/// <summary>
		/// Language operation.
		/// </summary>
		LanguageOperation = 3,

		/// <summary>
		/// Standard function.
		/// </summary>
		StandardFunction = 4,

		/// <summary>
		/// Identifier.
		/// </summary>
		Identifier = 5,

		/// <summary>
		/// Basic or parameterized type.
		/// </summary>
		SKZ = 6,

		/// <summary>
		/// Constant.
		/// </summary>
		Constant = 7,

		/// <summary>
		/// Whitespace.
		/// </summary>
		Whitespace = 8,

		/// <summary>
		/// Block comment.
		/// </summary>
		CommentBlock = 9,

		/// <summary>
		/// Line comment.
		/// </summary>
		LineComment = 10,

		/// <summary>
		/// Absolute operand.
		/// </summary>
		AbsoluteOperand = 11,

		/// <summary>
		/// Partial keyword.
		/// </summary>
		PartialKeyword = 12,

		/// <summary>
		/// Operation.
		/// </summary>
		Operation = 13,

		/// <summary>
		/// The members from here to TemplateOperation have no doc comments but continue the
		/// numbering 14 to 23 without a gap. A new member should take 24 so the existing codes keep
		/// their meaning.
		/// </summary>
		LabelTarget = 14,

		Modifier = 15,

		DataType = 16,

		EOS = 17,

		TemplateType = 18,

		LinkingWord = 19,

		ParaExpression = 20,

		TemplateCardinality = 21,

		TemplateCompiler = 22,

		TemplateOperation = 23
	}

	/// <summary>
	/// VarsArea constants
	/// </summary>
	[PublicUse]
	public enum VarsArea
	{
		/// <summary>
		/// Data area.
		/// </summary>
		VarsAreaData = 0,

		/// <summary>
		/// Local area.
		/// </summary>
		VarsAreaLocal = 1,

		/// <summary>
		/// Parameter area.
		/// </summary>
		VarsAreaPara = 2
	}

	/// <summary>
	/// SubChainType
	/// </summary>
	/// <remarks>
	/// Output infos concearning the consisted chain during initialisation
	/// </remarks>
	[PublicUse]
	public enum InitInfoSubChainType
	{
		/// <summary>
		/// Undefined subchain type.
		/// </summary>
		NotUsed = 0,

		/// <summary>
		/// Repeat sequence.
		/// </summary>
		RepeatSequence = 1,

		/// <summary>
		/// Struct member.
		/// </summary>
		StructMember = 2,

		/// <summary>
		/// Array member.
		/// </summary>
		ArrayMember = 3
	}

	/// <summary>
	/// KH protection constants.
	/// </summary>
	[PublicUse]
	public enum KHProtection
	{
		/// <summary>
		/// No protection.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags", Justification = "Values defined by unmanaged code base.")]
		None = 0,

		/// <summary>
		/// KH read only.
		/// </summary>
		ReadOnly = 1,

		/// <summary>
		/// KH level 1.
		/// </summary>
		Level1 = 2,

		/// <summary>
		/// KH level 2.
		/// </summary>
		Level2 = 3,

		/// <summary>
		/// System KH protection.
		/// </summary>
		System = 4
	}
}
