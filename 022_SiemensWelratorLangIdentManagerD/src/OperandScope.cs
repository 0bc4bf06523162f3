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
		// Names the block logic's statements and code generation give.
		Temporary = Local,
		TEMP = Local,
		Temp = Local,
		VIRTUAL = 21,
		LOCAL = Local,
		REFERENCE_STAT = 22,
		FromOperandScope = 23,
		TLGlobal = 24,
		DBPointer = 25,
		Global_Memory = 26,
		Parameter = 27,
		BLOCKLOCAL = 28,
		LocalWhole = 29,
		COMPILER = 30,
		Ptr = 31,
		LocalIn = 32,
		Virtual = VIRTUAL,
		DB = 33,
		GlobalTemp = 34,
		Call = 35,
		Block = 36,
		BlockInputData = 37,
		STATIC = 38,
		LABEL = Label,
		STORAGE = 39,
		FC_BLOCK = 40,
		InstanceVariable = 41,
		MW = 42,
		NONE = None,
		PM = 43,
		RealLStack = 44,
		LibraryWithConst = 45,
		IDB = 46,
		REFERENCE = 47,
		DBPointerLocal = 48,
		VIRTUAL_FIXED = 49,
		PreferredAccessPtr = 50,
		ScopeLocal = 51,
		ScopeGlobal = 52,
		LOCAL_REAL = 53,
		NativeIndirect = 54,
		Trap = 55,
		Paramter = 56,
		LocalStatic = 57,
		Simple = 58,
		Address = 59,
		PointerIndirect = 60,
		InstanceDBDevice = 61,
		INPUT = 62,
		GLOBAL = Global,
		INTERN = 63,
		BlockOutputData = 64,
		LocalStack = 65,
		LocalVar = 66,
		VariableInInterfaceDB = 67,
		STACK = 68,
		SLOTSTORAGE = 69,
		TEMPORARY_CONSTANT = 70,
		FB_BLOCK = 71,
		LocalIec = 72,
		Pointer = 73,
		Codeblock = 74,
		IntermediateAccessPtr = 75,
		Param = 76,
		DBPtr = 77,
		Symbol = 78,
		Scratch = 79,
		NORMAL = 80,
		TEMPORARY = Temporary,
		PUBLIC = 81,
		TopLevel = 82,
		AbsoluteGlobal = 83,
		GlobalConstant = 84,
		DBOther = 85,
		Module = 86,
		LibraryGlobals = 87,
		Scope_LocalTemp = 88,
		Scope_PlcDependent = 89,
		IMPORTED = 90,
		Vbvp = 91,
		// Names the STL lexers and instructions give.
		CONSTANT = Constant,
		INTERNAL_SECTION = 92,
		SymbolicVariable = 93,
		Value = 94,
		// Names the STL lexer gives.
		Undefined = Undef,
		LocalValue = 95,
		GlobalValue = 96
	}
}
