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
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		AnyInteger = 4,
		CARDINALITY = Cardinality,
		CARDINALITY_PARAMETER = 5,
		CardinalityTemplate = 6,
		CardinalityType = 7,
		DataType = 8,
		OPERATION = Operation,
		OPERATION_PARAMETER = 9,
		OperationTemplate = 10,
		OperationType = 11,
		Raw = 12,
		TYPE = Type,
		TypeCardinality = 13,
		TypeOperation = 14,
		TypeTemplate = 15,
		TypeType = 16,
		VARIABLE_PARAMETER = 17,
		eCardinality = 18,
		ePlcOperation = 19,
		eType = 20,
		Operations = 21,
		String = 22,
		Types = 23,
		cardinality = Cardinality,
		operation = Operation,
		type = Type,
		undef = Undef,
		DATATYPE = Type,
		DType = Type,
		LOperation = Operation,
		None = Undef,
		CONDITION_DATATYPE = 24,
		ParameterType = 25,
		Data = 26,
		Integer = 27,
		Constant = 28,
		Number = 29,
		Cardinal = 30,
		Operand = 31,
		Parameter = 32,
		S7PARA = 33,
		Auto = 34,
		template_type = 35,
		// Names the LAD/FBD part attributes, serialization and checks give the three kinds (aliases).
		TY = Type,
		TypeVariable = Type,
		TemplateType = Type,
		TEMPLATE_TYPE = Type,
		PortType = Type,
		TemplateTypeAssignment = Type,
		ValueTypeTemplate = Type,
		VariableType = Type,
		IsTypeName = Type,
		TypeClass = Type,
		TimeTemplate = Type,
		Pointer = Type,
		FBLib = Type,
		Card = Cardinality,
		CARD = Cardinality,
		VT = Cardinality,
		TEMPLATE_CARDINALITY = Cardinality,
		TemplateCardinality = Cardinality,
		TemplateTypeCardinality = Cardinality,
		PortCardinality = Cardinality,
		PartTemplate = Cardinality,
		Template = Cardinality,
		Int = Cardinality,
		NumericValue = Cardinality,
		Value = Cardinality,
		EQUATION = Cardinality,
		ConstantStringSingle = Cardinality,
		Op = Operation,
		OP = Operation,
		Operator = Operation,
		Condition = Operation,
		TemplateOperation = Operation,
		TypeOplist = Operation,
		Case = Operation,
		SWITCH_BOX = Operation,
		ELAType = Operation,
		ConstantStringMulti = Operation,
		Instruction = 36,
	}
}
