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
		// Names the block logic's statements and code generation give.
		Temporary = Local,
		TEMP = Local,
		Temp = Local,
		VIRTUAL = 22,
		LOCAL = Local,
		REFERENCE_STAT = 23,
		FromOperandScope = 24,
		TLGlobal = 25,
		DBPointer = 26,
		Global_Memory = 27,
		Parameter = 28,
		BLOCKLOCAL = 29,
		LocalWhole = 30,
		COMPILER = 31,
		Ptr = 32,
		LocalIn = 33,
		Virtual = VIRTUAL,
		DB = 34,
		GlobalTemp = 35,
		Call = 36,
		Block = 37,
		BlockInputData = 38,
		STATIC = 39,
		LABEL = Label,
		STORAGE = 40,
		FC_BLOCK = 41,
		InstanceVariable = 42,
		MW = 43,
		NONE = None,
		PM = 44,
		RealLStack = 45,
		LibraryWithConst = 46,
		IDB = 47,
		REFERENCE = 48,
		DBPointerLocal = 49,
		VIRTUAL_FIXED = 50,
		PreferredAccessPtr = 51,
		ScopeLocal = 52,
		ScopeGlobal = 53,
		LOCAL_REAL = 54,
		NativeIndirect = 55,
		Trap = 56,
		Paramter = 57,
		LocalStatic = 58,
		Simple = 59,
		Address = 60,
		PointerIndirect = 61,
		InstanceDBDevice = 62,
		INPUT = 63,
		GLOBAL = Global,
		INTERN = 64,
		BlockOutputData = 65,
		LocalStack = 66,
		LocalVar = 67,
		VariableInInterfaceDB = 68,
		STACK = 69,
		SLOTSTORAGE = 70,
		TEMPORARY_CONSTANT = 71,
		FB_BLOCK = 72,
		LocalIec = 73,
		Pointer = 74,
		Codeblock = 75,
		IntermediateAccessPtr = 76,
		Param = 77,
		DBPtr = 78,
		Symbol = 79,
		Scratch = 80,
		NORMAL = 81,
		TEMPORARY = Temporary,
		PUBLIC = 82,
		TopLevel = 83,
		AbsoluteGlobal = 84,
		GlobalConstant = 85,
		DBOther = 86,
		Module = 87,
		LibraryGlobals = 88,
		Scope_LocalTemp = 89,
		Scope_PlcDependent = 90,
		IMPORTED = 91,
		Vbvp = 92,
		// Names the STL lexers and instructions give.
		CONSTANT = Constant,
		INTERNAL_SECTION = 93,
		SymbolicVariable = 94,
		Value = 95,
		// Names the STL lexer gives.
		Undefined = Undef,
		LocalValue = 96,
		GlobalValue = 97,
	}
}
