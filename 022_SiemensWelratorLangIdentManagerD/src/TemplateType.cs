using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	/// <summary>
	/// Type of a template field.
	/// </summary>
	[PublicUse]
	public enum TemplateType
	{
		/// <summary>
		/// Undefined type.
		/// </summary>
		Undef = 0,

		/// <summary>
		/// Type field.
		/// </summary>
		Type = 1,

		/// <summary>
		/// Cardinality field.
		/// </summary>
		Cardinality = 2,

		/// <summary>
		/// Operation field.
		/// </summary>
		Operation = 3,
		// Names the block logic's STL templates give.
		DATATYPE = Type,
		DType = Type,
		OperationType = Operation,
		LOperation = Operation,
		None = Undef,
		CONDITION_DATATYPE = 4,
		ParameterType = 5,
		Data = 6,
		Integer = 7,
		Constant = 8,
		Number = 9,
		Cardinal = 10,
		Operand = 11,
		Parameter = 12,
		S7PARA = 13,
		Auto = 14
	}
}
