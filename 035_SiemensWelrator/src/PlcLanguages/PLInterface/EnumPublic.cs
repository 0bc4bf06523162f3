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
		InOut = 4,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		DataflowOutput = 5,
		IN = 6,
		INOUT = 7,
		IN_OUT = 8,
		InstanceInput = 9,
		NONE = 10,
		OUT = 11,
		Undefined = 12,
		Unknown = 13,
		UselessInput = 14,
		UselessOutput = 15,
		UselessReference = 16,
		// An input pin that also writes its operand (the safety editors, 055, count it as written and as a call
		// instance, apart from InOut): a value of its own.
		InputWithOutput = 17,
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
		LabelNotFound = 3,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		FlError = 4,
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
		SemicolonPos = 10,
		// The names the STL statements give these positions (AwlStatement's 11-slot arrays, in the order of STLLex's
		// LEXERROR_CONTEXT): each takes the value of the position it names.
		BegIndirect = IndirectStartPos,
		Colon = LableColonPos,
		Comma = CommaPos,
		EndIndirect = IndirectEndPos,
		IDB = IDBPos,
		IndirectIdent = ARPos,
		Label = LablePos,
		LabelColon = LableColonPos,
		LeftAccessBrace = IndirectStartPos,
		Operand = OperandPos,
		Operation = OperationPos,
		PosMethod = CommaPos,
		Range = RangePos,
		RangeBrace = IndirectStartPos,
		RightAccessBrace = IndirectEndPos,
		Statement = RangePos,
		StatementOperation = OperationPos,
		Termination = SemicolonPos,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		AutomaticNumbering = 29,
		BRIVOBEXBlk_INSTRUCTION_OPEN_PARENTHESIS = 30,
		BrivobexCallInfo = 31,
		BrivobexFirstNumber = 32,
		CrTextInformationReferences = 33,
		DotCr = 34,
		EMPTY_BRIVOBEX = 35,
		FBDBlk_INSTRUCTION_COMMA = 36,
		Instruction = 37,
		KeyValue = 38,
		NumBlCrIndexUndefinied = 39,
		OpeningBracket = 40,
		RegisterIndirect = 41,
		StlCallInfo = 42,
		Token = 43,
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
		Flag = 4,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		ICONST,
		Identifier,
		OPERAND,
		Operand,
		Output,
		ParamCount,
		Parameter,
		Pointer,
		TEMPLATE,
		Variable,
		stBlock,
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
		ReadOnlyBlockInterfaceItemsInStaticSection = 4096,
		// Members the PLC languages name that this copy lacked (values follow the last one). Those the auto-completion
		// contributors test as flags are the kinds above that they complete (the keyword contributor tests Keyword, the
		// label contributor Label ...; the call target match Called), or bits of their own; None is Undef.
		// The text editor's intellisense and the predefined assignment set these as the scope the contributors test with
		// HasFlag: the block editor's search is the default scope its solution provider starts with ((SearchKind)223), the
		// symbols are the tags, the constants the symbolic constants, the DB names the data blocks; the defined blocks have
		// a free bit (their sequence values set other kinds' bits).
		BlockEditorIntellisense = Tags | BlockInterfaceItems | Datablocks | Labels | CallTargets | SymbolicConstants | LibraryElements,
		Called = CallTargets,
		CodeBlock = 1 << 13,
		Constant = SymbolicConstants,
		Constants = SymbolicConstants,
		CustomSolutions = Custom,
		DataBlock = Datablocks,
		DefinedBlocks = 1 << 21,
		Instruction = LibraryElements,
		Keyword = Keywords,
		Label = Labels,
		Local = 1 << 14,
		MethodBlock = 1 << 15,
		NamesDB = Datablocks,
		None = Undef,
		OrganizationBlock = OrganizationBlocks,
		PlcTagByName = 1 << 16,
		SigDef = 1 << 17,
		SlrcCallableFB = 1 << 18,
		SlrcConfigureFurnish = 1 << 19,
		Symbols = Tags,
		Tag = Tags,
		All = 8191,
		// Members the trace editor's S7-1500 device side (076) names, as aliases of the kinds they search: the trigger
		// tag in tags (Variable) and block interface items (Input, Output, InOut), the sample event in organization
		// blocks (Block), the signals in tags, block interface items and data blocks (Signals).
		Variable = Tags,
		Input = BlockInterfaceItems,
		Output = BlockInterfaceItems,
		InOut = BlockInterfaceItems,
		Block = OrganizationBlocks,
		Signals = Tags | BlockInterfaceItems | Datablocks,
		SearchAll = All,
		// As the auto-completion's constant namespaces (006) name it, on a bit no member above takes.
		SortedAndFlattenedUsage = 1 << 20,
		// The controller's default unit, as the auto-completion's program unit context (006) names it: the search in the unit.
		DefaultUnit = InUnit,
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
		Exp_seq_end = 11,
		// Names the block logic gives.
		CALL = 12,
		Call = CALL,
		StatementWithCallInfo = 13,
		AwlCallcOperatorStatement = 14,
		POP = 15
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
		Call = 2,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		CallExtern = 3,
		Code = 4,
		Ecl = 5,
		Empty = 6,
		FUNCTION = 7,
		FUNCTION_BLOCK = 8,
		GeneratedInterFace = 9,
		IEC = 10,
		InstructionSequence = 11,
		Library = 12,
		NONE = 13,
		None = 14,
		Nothing = 15,
		LibraryInstruction = 16,
		CallInstructionImplementation = 17,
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
		IECCheckChange = 10,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		ArrayIndexOutOfRange = 11,
		BlockPartialRename = 12,
		BlockStructureNotUpdated = 13,
		CallUpdate = 14,
		CheckModules = 15,
		Compile = 16,
		CompileUnitSyntaxChecked = 17,
		CopyPaste = 18,
		Edit = 19,
		ElementWrongDatatype = 20,
		IdentMerged = 21,
		IdentModified = 22,
		IdentsMerged = 23,
		ImportFromIEC = 24,
		LabelHasChanged = 25,
		LocalSymbolOutOfDate = 26,
		Modified = 27,
		NewCreatedByImportFile = 28,
		None = 29,
		Open = 30,
		OperandUpdate = 31,
		OtherEdit = 32,
		Paste = 33,
		PropertyChanged = 34,
		ReplacedByTargetLocal = 35,
		Save = 36,
		StringWrongElementLength = 37,
		SymbolOrTypeMerge = 38,
		TypeCheckOptionChanged = 39,
		TypesChanged = 40,
		UserCheck = 41,
		ValueChangeWithoutNotification = 42,
		XRef_ReferencingIdentChanged = 43,
		ParseOnOpen = 44,
		OperandMerged = 45,
		RefIdValid = 46,
		IdentAttributeChange = 47,
		IdentMerge = 48,
		// As the S7-1500 trace (076) names them (aliases, or values after the highest).
		DeclarationSolved = 49,
		// The reason the block logic tests as a flag (ReplaceRefIdsInXML: Reason & REFACTORING_CHANGE) where it maps an old
		// RefId to a new one: a bit that no member above holds.
		REFACTORING_CHANGE = 1 << 6,
		// No particular reason, as the safety editors' module info update (055) passes it: undefined.
		Unknown = Undef,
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
		InComplete = (1 << 7),
		// The name 020's unit compiler tests for a statement in an invalid power flow segment.
		OpErrAW = AllWrong,
		// Members the PLC languages name that this copy lacked (values follow the last one). Those the statement lists test
		// as bits: OK and Success are Valid, Inactive is Deactivated; Error and OP_SYMBOL have bits of their own.
		ABSOLUTE_VAR = 129,
		AwlForC = 130,
		CONST = 131,
		CONSTANT = 132,
		Dereference = 133,
		EDITABLE = 134,
		ErrBlockNotAvail = 135,
		ErrValueNotAvail = 136,
		Erroneous = 137,
		Error = 1 << 8,
		INVALID = 139,
		Inactive = Deactivated,
		Incorrect = 141,
		IncorrectCall = 142,
		// The statement lists set these as a statement's or operand's Valid and test it with "& OK": each has a free bit,
		// as their sequence values held the Valid bit and so passed that test.
		Invalid = 1 << 10,
		IsNotValid = 144,
		IsNotValidInFB = 145,
		IsNotValidLabel = 146,
		IsNotValidOperand = 1 << 11,
		IsValid = Valid,
		LV = 149,
		MISSING = 150,
		MissingMandatory = 151,
		NO_ERROR = 152,
		NoWorkflow = 153,
		NotSuccess = 154,
		NotUsed = 155,
		NotValid = 156,
		OK = Valid,
		OP_ARRAY = 158,
		OP_ID = 159,
		OP_SIZE_CONST = 160,
		OP_STRUCT = 161,
		OP_SYMBOL = 1 << 9,
		Operand = 163,
		PropertyMultInstanceNotFoundError = 164,
		ReservedWord = 165,
		STAT_KOP_FBD = 166,
		STAT_OK = 167,
		SYNTAX_ERROR = 168,
		StorageInvalid = 1 << 12,
		Success = Valid,
		TOP_BAD = 1 << 13,
		TOP_DETAIL_BAD = 172,
		UNKNOWN = 173,
		Undefined = 174,
		VALID = Valid,
		VAR_OR_CONST = 176,
		WARNING = 177,
		WV = 178,
		// The F-compiler's (050) mark of a call whose supply is complete: valid.
		Complete = Valid,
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

		TemplateOperation = 23,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		CMLComment = 24,
		CSLComment = 25,
		STLOperation = 26,
		eCommentBlock = 27,
		eCommentLine = 28,
		// Names the block logic's tokenizer and STL editor give.
		Punctuator = 4097,
		Separator = 4098,
		InstanceAbsolute = 4099,
		Operator = 4100,
		Device = 4101,
		Comment = 4102,
		Macro = 4103,
		OPERATOR = Operator,
		CMNT = 4104,
		CMNT_ENDOFLINE = 4105,
		LC = 4106,
		AccessModifierAndUnknown = 4107,
		Reference = 4108,
		COMMENTLINE = 4109,
		OPERATION = Operation,
		KEYWORD = Keyword,
		TEMPLET_TYPE = 4110,
		TEMPLET_CARDINALITY = 4111,
		TEMPLET_OPERATION = 4112,
		TEMPLET_COMPILER = 4113,
		Abort = 4114,
		WHITESPACE = Whitespace,
		DelimitedComment = 4115,
		LOP = 4116,
		IDF = 4117,
		GlobalIdent = 4118,
		LocalIdent = 4119,
		ARITHMETIC_OPERATOR = 4120,
		Delimiter = 4121,
		COMMENTBLOCK = CommentBlock,
		String = 4122,
		DB = 4123,
		CMNTBLOCK = 4124,
		CMNTLINE = 4125,
		ABSADR = 4126,
		MODIFIER = Modifier,
		UNDEFINED = 4127,
		WSPACE = 4128,
		STR = 4129,
		RESW = 4130,
		PFC = 4131,
		PARTIALKW = 4132,
		LTAR = 4133,
		Literal = 4134,
		TimerCounter = 4135,
		LabelDefinition = 4136,
		TemplateParameterType = 4137,
		TemplateParameterCardinality = 4138,
		TemplateParameterCompiler = 4139,
		TemplateParameterOperation = 4140,
		UserToken = 4141,
		CommentFollowing = 4142,
		COMMENT = Comment,
		BRACKET_OPEN = 4143,
		IDENTIFIER = Identifier,
		USER_DEFINED = 4144,
		PARAEXPR_RESULT = 4145,
		// Names the block logic's tokenizer and STL editor give.
		Keyword = 4150,
		CONST = 4146,
		Instruction = 4147,
		INVALID = 4148,
		OPERAND = 4149,
		Operand = OPERAND,
		// As the FLD diagrams' operand checks (020) name them (aliases where a token kind stands under another name).
		ABS_CLADDR = ABSADR,
		NAME = Identifier,
		INDIRECT = 4151,
		INT_NUMBER = 4152,
		DOUBLEINT_NUMBER = 4153,
		DOT = 4154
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
		ArrayMember = 3,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		ArrayValue = 4,
		BracketedSubchain = 5,
		NewChainMember = 6,
		NoSubChain = 7,
		RepeatedSequence = 8,
		RepeatedSubChain = 9,
		StartValue = 10,
		StructValue = 11,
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
		System = 4,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		KH_V70 = 5,
		KH_V75 = 6,
		ReadWriteProtected = 7,
		WriteProtected = 8,
	}
}
