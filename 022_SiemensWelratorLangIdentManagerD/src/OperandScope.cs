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
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Var = 22,
		Interrupt = 23,
		Timer = 24,
		Counter = 25,
		Block = 26,
		Symbol = 27,
		Unspecified = 28,
		OrgBlock = 29,
	}
}
