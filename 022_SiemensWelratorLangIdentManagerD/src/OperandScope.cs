using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	/// <summary>
	/// Specify the scope of an operand.
	/// </summary>
	[PublicUse]
	public enum OperandScope
	{
		/// <summary>
		/// Unspecified.
		/// </summary>
		Undef = 0,

		/// <summary>
		/// Scope is global, e.g. a global variable or a PLC I/O address.
		/// </summary>
		Global,

		/// <summary>
		/// Scope is local, e.g. a formal block parameter or a method local variable.
		/// </summary>
		Local,

		/// <summary>
		/// Scope is constant.
		/// </summary>
		Number,

		/// <summary>
		/// Label used by LAD/FBD.
		/// </summary>
		Label,

		/// <summary>
		/// Native context local variable.
		/// </summary>
		NativeLocal,

		/// <summary>
		/// Native context global variable.
		/// </summary>
		NativeGlobal,

		/// <summary>
		/// Native context call.
		/// </summary>
		NativeCall,

		/// <summary>
		/// Native context block, which acts as a workspace memory for call execution.
		/// </summary>
		NativeBlock,

		/// <summary>
		/// Native context system working space.
		/// </summary>
		NativeSystem = 10,

		/// <summary>
		/// Constant.
		/// </summary>
		Constant,

		/// <summary>
		/// Block interface info.
		/// </summary>
		BlockInterfaceInfo,

		/// <summary>
		/// Expression.
		/// </summary>
		Expression,

		/// <summary>
		/// Constant, but only relevant for structures.
		/// </summary>
		StructureRelevantConstant,

		/// <summary>
		/// Scope is constant AWL instruction.
		/// </summary>
		Instruction,

		/// <summary>
		/// Type.
		/// </summary>
		Type,

		/// <summary>
		/// Native context virtual variable.
		/// </summary>
		NativeVirtual,

		/// <summary>
		/// Procedure.
		/// </summary>
		Procedure,
		/// <summary>Names its users give: no scope (Undef), a symbolic name and a literal.</summary>
		SymbolicName,
		Literal,
		None = Undef,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		Instance = 21,
		AUTOMATION = 22,
		Absolute = 23,
		Any = 24,
		Block = 25,
		BlockInterface = 26,
		CAsFormalParameterOfBlock = 27,
		DB = 28,
		Data = 29,
		DataInstruction = 30,
		Database = 31,
		Default = 32,
		Direct = 33,
		DirectLiteral = 34,
		Dynamic = 35,
		ENone = 36,
		GlobalConstant = 37,
		GlobalScope = 38,
		GlobalSymbol = 39,
		GlobalVar = 40,
		IecLocal = 41,
		Immediate = 42,
		Internal = 43,
		IoPlane = 44,
		LocalBlock = 45,
		LocalConstant = 46,
		LocalDB = 47,
		LocalSymbol = 48,
		NamedValueTypeScope = 49,
		Parameter = 50,
		Permanent = 51,
		PlcCode = 52,
		ProgramOrGlobal = 53,
		Public = 54,
		ScopeGlobal = Global,
		ScopeLocal = Local,
		Scope_DB_NAME_FIELD = 57,
		StructureClient = 58,
		System = 59,
		Tag = 60,
		Temporary = 61,
		ThisBlock = 62,
		TypeDecl = 63,
		Undefined = 64,
		UnitGlobal = 65,
		Unknown = 66,
		Unscoped = 67,
		Variable = 68,
		bData = 69,
		constVal = 70,
		globalOp = 71,
		local = Local,
		All = 72,
		GlobalOnly = 73,
		Remote = 74,
		TEMP = Local,
		Temp = Local,
		VIRTUAL = 75,
		LOCAL = Local,
		REFERENCE_STAT = 76,
		TLGlobal = 78,
		DBPointer = 79,
		Global_Memory = 80,
		BLOCKLOCAL = 81,
		LocalWhole = 82,
		COMPILER = 83,
		Ptr = 84,
		LocalIn = 85,
		Virtual = VIRTUAL,
		GlobalTemp = 86,
		Call = 87,
		BlockInputData = 88,
		STATIC = 89,
		LABEL = Label,
		STORAGE = 90,
		FC_BLOCK = 91,
		InstanceVariable = 92,
		MW = 93,
		NONE = None,
		PM = 94,
		RealLStack = 95,
		LibraryWithConst = 96,
		IDB = 97,
		REFERENCE = 98,
		DBPointerLocal = 99,
		VIRTUAL_FIXED = 100,
		PreferredAccessPtr = 101,
		LOCAL_REAL = 102,
		NativeIndirect = 103,
		Trap = 104,
		Paramter = 105,
		LocalStatic = 106,
		Simple = 107,
		Address = 108,
		PointerIndirect = 109,
		InstanceDBDevice = 110,
		INPUT = 111,
		GLOBAL = Global,
		INTERN = 112,
		BlockOutputData = 113,
		LocalStack = 114,
		LocalVar = 115,
		VariableInInterfaceDB = 116,
		STACK = 117,
		SLOTSTORAGE = 118,
		TEMPORARY_CONSTANT = 119,
		FB_BLOCK = 120,
		LocalIec = 121,
		Pointer = 122,
		Codeblock = 123,
		IntermediateAccessPtr = 124,
		Param = 125,
		DBPtr = 126,
		Symbol = 127,
		Scratch = 128,
		NORMAL = 129,
		TEMPORARY = Temporary,
		PUBLIC = 130,
		TopLevel = 131,
		AbsoluteGlobal = 132,
		DBOther = 133,
		Module = 134,
		LibraryGlobals = 135,
		Scope_LocalTemp = 136,
		Scope_PlcDependent = 137,
		IMPORTED = 138,
		Vbvp = 139,
		CONSTANT = Constant,
		INTERNAL_SECTION = 140,
		SymbolicVariable = 141,
		Value = 142,
		LocalValue = 143,
		GlobalValue = 144,
		Var = 145,
		Interrupt = 146,
		Timer = 147,
		Counter = 148,
		Unspecified = 149,
		OrgBlock = 150,
		// Names the LAD/FBD checks, generators and text LAD give (aliases of the same members, or values after the highest).
		BlockLocal = Local,
		Const = Constant,
		DataBlock = DB,
		DataBlockName = Scope_DB_NAME_FIELD,
		GlobalOperand = Global,
		LITERAL_CONSTANT = Literal,
		LStackScope = LocalStack,
		LocalTag = Local,
		NATIVE_GLOBAL = NativeGlobal,
		ProgramGlobal = Global,
		ScopeLabel = Label,
		LabelName = Label,
		ScopeNone = None,
		ConstantBlock = 151,
		DataBlockDependent = 152,
		GlobalInstance = 153,
		InputOutput = 154,
		Instruction3zs = 155,
		LocalInstance = 156,
		LocalTempVarOperand = 157,
		NATIVE_INSTANCE = 158,
		Native = 159,
		NativeMC7 = 160,
		NullConstant = 161,
		OS_LOCAL = 162,
		OS_INSTANCE = 163,
		OWN = 164,
		Peripheral = 165,
		ProgramTemp = 166,
		ProgramUnitColumn = 167,
		REGISTER = 168,
		ScopeRedundantIO = 169,
		UDT = 170,
		// The scope the safety editors' syntax check rules (055) name for an access to local data: the local scope.
		AccessToLocalData = Local,
		// The scope of a project information operand (the safety compiler's F_Param takes it before the operand's type); a value after the highest.
		ProjectInformation = 171,
	}
}
