/*
 * Names the kind of each token in a graph action; the checker and XML utilities take these
 * alongside a parallel list of token strings, so each type describes the token string at the same
 * position.
 */
namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
#pragma warning disable 1591 // Missing XML comment warning

	/// <summary>
	/// Types of the tokens of a graph action.
	/// </summary>
	public enum ActionTokenType
	{
		/// <summary>
		/// Values are implicit, starting at zero, so inserting or reordering a member shifts every
		/// later value.
		/// </summary>
		Assign,
		AssignOut,
		BinaryFunc,
		Blank,
		BlockInterfaceInfoRefId,
		BracketClose,
		BracketOpen,
		Call,
		Callee,
		CallStatement,
		CodeBlock,
		Comma,
		ComplexStatement,
		ConstantOperand,
		DataBlock,
		DefaultValue,
		DictId,
		EmptyStatement,
		Event,
		FillWord,
		FPara,
		FParaNum,
		Identifier,
		IncorrectStatement,
		Interlock,
		LineComment,
		MissingToken,
		NewLine,
		Operator,
		PartialCall,
		Placeholder,
		Qualifier,
		RefId,
		S_ALL,
		SimpleStatement,
		TemplateOperation,
		TemplateParameterType,
		UId,
		UnaryFunc,
		UnknownDataBlock,
		UnknownOperand,
		UnknownStep,
		UnknownToken,
		XMLRoot
	}

#pragma warning restore 1591 // Missing XML comment warning
}
